// Stand-in for the Unity engine (the scene and the player loop): the objects of the scene, and one
// frame of Awake and OnEnable, Start and Update for every script of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>The live objects of the scene, children included, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Scene => objects;

        /// <summary>Destroys the scene that was loaded before, so a new one can be built.</summary>
        public static void NewScene()
        {
            foreach (GameObject g in objects.ToArray())
            {
                Object.Destroy(g);
            }
            Input.Reset();
        }

        /// <summary>Keeps a prefab and its children out of the scene: only copies of it are drawn or run.</summary>
        public static void MakeAsset(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>())
            {
                objects.Remove(t.gameObject);
            }
        }

        /// <summary>
        /// Scripts new to the scene get Awake and OnEnable, then Start, and every script gets
        /// Update; one that is destroyed on the way is skipped.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour[] scripts = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Call(script, "Awake");
                Call(script, "OnEnable");
            }
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in scripts)
            {
                Call(script, "Update");
            }
            Input.EndFrame();
        }

        private static void Call(MonoBehaviour script, string message)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && script.IsAlive)
            {
                ((Action)method.CreateDelegate(typeof(Action), script))();
            }
        }
    }
}
