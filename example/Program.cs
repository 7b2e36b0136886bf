// The example host: does Unity's part for the game's scripts. It registers the scene builders, loads
// the scene named on the command line, then reads typed input lines and runs frames.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    /** Length of one frame, in seconds */
    public const float FRAME = 0.02f;

    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MonsterMakerScene";
        Start(scene, Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"));
        bool quit = false;
        Application.quitting += () =>
        {
            Console.WriteLine("application quit");
            quit = true;
        };
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            if (!Run(line)) break;
        }
        return 0;
    }

    /** Resets the engine, registers the scenes and loads the first one; a line is printed per scene loaded or unloaded */
    public static void Start(string scene, string persistentDataFolder)
    {
        Engine.Reset(persistentDataFolder);
        Scenes.Register();
        SceneManager.sceneLoaded += (s, mode) => Console.WriteLine("scene loaded: " + s.name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
        SceneManager.sceneUnloaded += s => Console.WriteLine("scene unloaded: " + s.name);
        SceneManager.LoadScene(scene);
    }

    /** Runs frames for the given seconds */
    public static void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Ceiling(seconds / FRAME - 1e-4));
        for (int i = 0; i < frames; i++) Engine.Frame(FRAME);
    }

    /** Pointer down on the Nth active object of that name (0 first), as the event system sends it */
    public static bool Click(string name, int index = 0)
    {
        GameObject target = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).Skip(index).FirstOrDefault();
        if (target == null) return false;
        PointerEventData data = new PointerEventData(null) { pointerCurrentRaycast = new RaycastResult { gameObject = target } };
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            IPointerDownHandler[] handlers = t.gameObject.GetComponents<IPointerDownHandler>();
            if (handlers.Length == 0) continue;
            foreach (IPointerDownHandler handler in handlers) handler.OnPointerDown(data);
            break;
        }
        return true;
    }

    /** The text of every active TMP_Text, as a player reads the screen */
    public static string Screen() =>
        string.Join("\n", Object.FindObjectsOfType<TMP_Text>().Where(t => t.isActiveAndEnabled).Select(t => t.name + ": " + t.text));

    /** Runs one typed line; false on quit */
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        float number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "press":
                InputSystem.Press(words[1]);
                break;
            case "release":
                InputSystem.Release(words[1]);
                break;
            case "value":
                InputSystem.SetValue(words[1], new Vector2(number(2), number(3)));
                break;
            case "click":
                if (!Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0)) Console.WriteLine("no active object named " + words[1]);
                break;
            case "wait":
                Wait(number(1));
                break;
            case "screen":
                Console.WriteLine(Screen());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: press PATH, release PATH, value PATH X Y, click NAME [N], wait SECONDS, screen, quit");
                break;
        }
        return true;
    }
}
