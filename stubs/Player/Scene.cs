// Stand-in for the Unity player and the game's scene: builds in code what the scene would hold,
// with its fields set as the scene sets them, and runs the player loop with a fixed frame time on
// typed commands (see README.md). Every prefab is a blank placeholder kept out of the scene.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SYMENIA;
using UnityEngine;
using UnityEngine.UIElements;

public class Scene
{
    /// <summary>
    /// Unlike Unity's player, which measures each frame's real duration for Time.deltaTime, every
    /// frame here lasts exactly 1/16 second.
    /// </summary>
    public const float FrameTime = 1f / 16;

    public readonly GameManager gameManager;
    public readonly UIController uiController;
    public readonly StructureManager structureManager;
    public readonly PlacementManager placementManager;
    public readonly RoadManager roadManager;
    public readonly CameraMovement cameraMovement;
    private readonly UIDocument uiDocument;

    /// <summary>Loads the scene and runs its first frame.</summary>
    public Scene()
    {
        PlayerLoop.NewScene();
        new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };

        var rig = new GameObject("CameraRig");
        rig.transform.position = new Vector3(7, 0, 7);
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.parent = rig.transform;
        camera.transform.localPosition = new Vector3(0, 10, 6);
        cameraMovement = rig.AddComponent<CameraMovement>();
        cameraMovement.cameraTransform = camera.transform;
        cameraMovement.normalSpeed = 0.5f;
        cameraMovement.fastSpeed = 2f;
        cameraMovement.movementTime = 5f;
        cameraMovement.rotationAmount = 1f;
        cameraMovement.zoomAmount = new Vector3(0, -1, 1);

        var ui = new GameObject("UI");
        uiDocument = ui.AddComponent<UIDocument>();
        uiDocument.uxmlPath = Path.Combine(AppContext.BaseDirectory, "UI", "GameUI.uxml");
        uiController = ui.AddComponent<UIController>();
        typeof(UIController).GetField("uiDocument", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(uiController, uiDocument);

        var audio = new GameObject("AudioPlayer");
        var audioPlayer = audio.AddComponent<AudioPlayer>();
        audioPlayer.audioSource = audio.AddComponent<AudioSource>();
        audioPlayer.placementSound = new AudioClip { name = "placement" };

        placementManager = new GameObject("PlacementManager").AddComponent<PlacementManager>();
        placementManager.width = placementManager.height = 15;
        roadManager = new GameObject("RoadManager").AddComponent<RoadManager>();
        roadManager.placementManager = placementManager;
        placementManager.roadManager = roadManager;
        roadManager.deadEnd = Prefab("RoadDeadEnd");
        roadManager.roadStraight = Prefab("RoadStraight");
        roadManager.corner = Prefab("RoadCorner");
        roadManager.threeWay = Prefab("Road3Way");
        roadManager.fourWay = Prefab("Road4Way");

        structureManager = new GameObject("StructureManager").AddComponent<StructureManager>();
        structureManager.placementManager = placementManager;
        foreach (FieldInfo field in typeof(StructureManager).GetFields().Where(f => f.FieldType == typeof(StructurePrefabs)))
        {
            field.SetValue(structureManager, new StructurePrefabs { prefab = Prefab(field.Name) });
        }

        var inputManager = new GameObject("InputManager").AddComponent<InputManager>();
        gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.cameraMovement = cameraMovement;
        gameManager.roadManager = roadManager;
        gameManager.inputManager = inputManager;
        gameManager.uiController = uiController;
        gameManager.structureManager = structureManager;
        structureManager.gameManager = gameManager;

        PlayerLoop.Frame(FrameTime);
    }

    private static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<Renderer>().materials = new[] { new Material(Shader.Find("Standard")) };
        PlayerLoop.MakeAsset(prefab);
        return prefab;
    }

    /// <summary>Runs one typed command; what it answers goes to output.</summary>
    public void Run(string line, TextWriter output)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        float Number(int i, float fallback) => words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : fallback;
        int frames = 1;
        KeyCode? heldKey = null;
        switch (words[0])
        {
            case "click":
                Button button = uiDocument.rootVisualElement.Q<Button>(words[1]);
                if (button == null)
                    output.WriteLine($"no button {words[1]}");
                else if (!Shown(button))
                    output.WriteLine($"refused: {words[1]} is not shown");
                else
                    button.Click();
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(1, 0), Number(2, 0), 0);
                break;
            case "down":
                Input.Press(KeyCode.Mouse0 + (int)Number(1, 0));
                break;
            case "up":
                Input.Release(KeyCode.Mouse0 + (int)Number(1, 0));
                break;
            case "key":
                if (!Enum.TryParse(words[1], out KeyCode key) || !Enum.IsDefined(key))
                {
                    output.WriteLine($"no key {words[1]}");
                    break;
                }
                Input.Press(key);
                heldKey = key;
                frames = Math.Max(1, (int)Number(2, 1));
                break;
            case "scroll":
                Input.mouseScrollDelta = new Vector2(0, Number(1, 0));
                break;
            case "wait":
                frames = Math.Max(1, (int)MathF.Round(Number(1, 0) / FrameTime));
                break;
            case "show":
                Show(output);
                return;
            default:
                output.WriteLine($"unknown command {words[0]}");
                return;
        }
        for (int i = 0; i < frames; i++)
            PlayerLoop.Frame(FrameTime);
        if (heldKey.HasValue)
            Input.Release(heldKey.Value);
    }

    private static bool Shown(VisualElement element)
    {
        for (; element != null; element = element.parent)
        {
            if (element.style.display == DisplayStyle.None)
                return false;
        }
        return true;
    }

    private void Show(TextWriter output)
    {
        ShowElement(uiDocument.rootVisualElement, output);
        foreach (Renderer renderer in PlayerLoop.Scene.Select(g => g.GetComponent<Renderer>()).Where(r => r != null))
        {
            Transform t = renderer.transform;
            float alpha = renderer.materials.Select(m => m.color.a).DefaultIfEmpty(1).Min();
            output.WriteLine($"{renderer.gameObject.name} at {Format(t.position)} turn {Turn(t.rotation)}" + (alpha < 1 ? $" alpha {alpha:0.##}" : ""));
        }
        Transform rig = cameraMovement.transform;
        output.WriteLine($"camera at {Format(rig.position)} turn {Turn(rig.rotation)} zoom {Format(cameraMovement.cameraTransform.localPosition)}");
    }

    private static void ShowElement(VisualElement element, TextWriter output)
    {
        if (element.style.display == DisplayStyle.None)
            return;
        if (element is Label label)
            output.WriteLine(label.text);
        else if (element is Button)
            output.WriteLine($"button {element.name}");
        foreach (VisualElement child in element.Children())
            ShowElement(child, output);
    }

    private static string Format(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);

    /// <summary>The turn about Y in whole degrees, 0 to 359.</summary>
    public static int Turn(Quaternion q)
    {
        double degrees = Math.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y)) * 180 / Math.PI;
        return ((int)Math.Round(degrees) % 360 + 360) % 360;
    }
}
