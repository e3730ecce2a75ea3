// Stand-in for the Unity engine (time, log, input, camera, physics, rendering and audio): only
// what the game's scripts and the player stand-in call. The camera is a plain top-down view: the
// screen point (x, y) looks straight down onto the ground plane y = 0 at world (x, 0, y).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        A, B, D, E, F, Q, R, S, W,
        UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, RightShift, Escape,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>
    /// The state that the player sets each frame: keys and mouse buttons held, pressed or released
    /// this frame, the pointer and the wheel.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                pressed.Add(key);
            }
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                released.Add(key);
            }
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => released.Contains(KeyCode.Mouse0 + button);

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            mouseScrollDelta = new Vector2(0, 0);
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public class Camera : Component
    {
        /// <summary>The first camera of the scene.</summary>
        public static Camera main => PlayerLoop.objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>A ray from the camera's height straight down onto world (x, 0, y).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, transform.position.y, position.y), new Vector3(0, -1, 0));
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class LayerMask
    {
        private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }

    public static class Physics
    {
        /// <summary>
        /// The ground plane y = 0 is hit when an object of the scene lies on a layer of the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool ground = PlayerLoop.objects.Any(g => (layerMask & 1 << g.layer) != 0);
            if (!ground || !new Plane(Vector3.up, Vector3.zero).Raycast(ray, out float enter) || enter > maxDistance)
            {
                return false;
            }
            hitInfo.point = ray.GetPoint(enter);
            return true;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1);

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
    }

    /// <summary>A drawn object; a copy made by Instantiate gets copies of the materials.</summary>
    public class Renderer : Component
    {
        public Material[] materials { get; set; } = new Material[0];

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Renderer)base.CloneFor(owner);
            copy.materials = materials.Select(m => new Material(m)).ToArray();
            return copy;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"Sound: {clip.name}");
    }
}
