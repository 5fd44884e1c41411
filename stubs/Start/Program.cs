// The start: a console stand-in for the engine's player (there is no Unity here). It creates
// Global, loads the intro level, runs frames at a fixed step and plays the commands read from
// standard input, one a line, as a finger and a keyboard would:
//   tap NAME           touch the object named NAME (or a path such as AttacksSylvania/BtnMissle)
//                      where it shows on the screen, then lift the finger
//   drag NAME DX DY    touch it, move DX, DY screen pixels (y up) over a few frames, lift
//   type TEXT          type on the on-screen keyboard or into the text field
//   wait SECONDS       run frames for that much game time
//   screen             print the section, the open popup and every visible text
// Lines starting with # are comments. With no input it plays the intro and stops on Title.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1f / 30;

    static int Main()
    {
        Boot();
        int commands = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            commands++;
            Run(line);
        }
        if (commands == 0)
        {
            Run("wait 5.5");
            Run("screen");
        }
        return 0;
    }

    /// <summary>Creates Global and loads the first level, as the engine's player does.</summary>
    public static void Boot()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.LevelBuilder = Scenes.Build;
        GameObject global = new GameObject("Global");
        global.tag = "Global";
        global.AddComponent(typeof(Global));
        Application.LoadLevel("SyteNia");
        Frames(1);
    }

    /// <summary>Runs one command line.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        try
        {
            switch (words[0])
            {
                case "tap": Touch(rest, new Vector2(0, 0)); break;
                case "drag":
                    string[] drag = rest.Split(' ');
                    Touch(string.Join(" ", drag.Take(drag.Length - 2)), new Vector2(float.Parse(drag[drag.Length - 2]), float.Parse(drag[drag.Length - 1])));
                    break;
                case "type": Host.typedText = rest; Frames(3); break;
                case "wait": Frames((int)Math.Round(float.Parse(rest) / FrameTime)); break;
                case "screen": Print(); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
        catch (Exception e) { Console.WriteLine(line + ": " + e.Message); }
    }

    /// <summary>Runs frames; each takes at least 2 ms of real time, so that web requests (the
    /// top-score server) can answer within a few frames of game time.</summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Step(FrameTime);
            System.Threading.Thread.Sleep(2);
        }
    }

    /// <summary>A finger down on the object, moved by move over ten frames when it is a drag,
    /// then lifted. An object not yet on the screen or still moving (sliding in) is waited for, up
    /// to 5 s.</summary>
    static void Touch(string name, Vector2 move)
    {
        Vector2 point = new Vector2(0, 0), before = new Vector2(-1, -1);
        for (int waited = 0; !Shown(name, ref point) || (point - before).magnitude > 0.5f; waited++)
        {
            if (waited == 150) { Console.WriteLine("not on the screen: " + name); return; }
            before = Shown(name, ref point) ? point : new Vector2(-1, -1);
            Frames(1);
        }
        Host.SetTouch(point);
        Frames(2);
        if (move.magnitude > 0)
            for (int i = 1; i <= 10; i++)
            {
                Host.SetTouch(point + new Vector2(move.x * i / 10, move.y * i / 10));
                Frames(1);
            }
        Frames(1);
        Host.SetTouch(null);
        Frames(2);
    }

    /// <summary>Finds an active object of that name (or path) whose centre a camera shows.</summary>
    static bool Shown(string name, ref Vector2 point)
    {
        IEnumerable<GameObject> found = name.Contains("/")
            ? new[] { GameObject.Find(name) }.Where(go => go)
            : Host.SceneObjects.Where(go => go.activeInHierarchy && go.name == name);
        foreach (GameObject go in found)
        {
            Vector3 centre = go.collider ? go.collider.bounds.center : go.transform.position;
            Vector3? p = OnScreen(centre);
            if (p.HasValue) { point = p.Value; return true; }
        }
        return false;
    }

    /// <summary>The screen point of a world point, through the frontmost camera that shows it.</summary>
    static Vector3? OnScreen(Vector3 world)
    {
        foreach (Camera camera in Camera.allCameras.OrderByDescending(c => c.depth))
        {
            Vector3 p = camera.WorldToScreenPoint(world);
            if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height) return p;
        }
        return null;
    }

    static void Print()
    {
        GameObject global = GameObject.Find("Global");
        string section = global ? ((Global)global.GetComponent(typeof(Global))).GetCurrentSceneName() : "none";
        Console.WriteLine("section: " + section + (section == Application.loadedLevelName ? string.Empty : " (level " + Application.loadedLevelName + ")"));
        List<string> popups = Host.SceneObjects
            .Where(go => go.activeInHierarchy && go.GetComponents(typeof(MonoBehaviour)).Any(c => c.GetType().Name.StartsWith("Popup") && !(c is PopupManager)))
            .Select(go => go.name).ToList();
        Console.WriteLine("popup: " + (popups.Count == 0 ? "none" : string.Join(", ", popups)));
        var texts = new List<KeyValuePair<Vector3, string>>();
        foreach (GameObject go in Host.SceneObjects)
        {
            TextMesh text = go.activeInHierarchy ? go.GetComponent<TextMesh>() : null;
            Renderer renderer = go.renderer;
            if (!text || string.IsNullOrEmpty(text.text) || renderer && (!renderer.enabled || renderer.material.color.a <= 0)) continue;
            Vector3? p = OnScreen(go.transform.position);
            if (p.HasValue) texts.Add(new KeyValuePair<Vector3, string>(p.Value, "  " + go.name + ": " + text.text.Replace("\n", " / ")));
        }
        foreach (var t in texts.OrderBy(t => -Math.Round(t.Key.y / 10)).ThenBy(t => t.Key.x)) Console.WriteLine(t.Value);
    }
}
