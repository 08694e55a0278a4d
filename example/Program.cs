// The host: builds a boot scene as the game's scenes hold it, runs the engine stand-in's player
// loop and takes typed commands (tap, down, up, drag, wait, screen, quit), one a line.
using System;
using System.IO;
using System.Linq;
using QFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // Without --scene the perimeter game boots; only "ilkit" picks the other boot object.
        string scene = Arg(args, "--scene") ?? "perimeter";
        string data = Arg(args, "--data") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".perimeter");
        // The paths are set before BuildScene, whose SetActive(true) runs Awake on the boot
        // components.
        PlayerLoop.Boot(FindDataPath(), Path.GetFullPath(data), args.Contains("--offline"));
        // Set before any scene object exists, so every ad load sees it.
        ByteDance.Union.AdNative.NoFill = args.Contains("--nofill");
        BuildScene(scene);
        // One frame before reading input, so the boot components' Start has run when the first
        // command arrives.
        PlayerLoop.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            // Each command is echoed, so the output shows which command caused what follows it.
            Console.WriteLine("> " + line);
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // End of input also ends the loop and returns 0.
            if (words[0] == "quit") break;
            Run(words);
        }
        return 0;
    }

    static string Arg(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // A flag given last with no value counts as absent, so its default applies.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }

    /// <summary>Application.dataPath: the project's src/ folder, found upward from here.</summary>
    static string FindDataPath()
    {
        // The working directory is tried before the executable's folder; the nearest ancestor
        // holding src/Resources wins.
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
                    return Path.Combine(dir.FullName, "src");
        throw new DirectoryNotFoundException("src/Resources not found above " + Directory.GetCurrentDirectory());
    }

    /// <summary>The boot object's components are added while it is inactive, so a disabled one
    /// gets Awake but not OnEnable, as a scene loads it.</summary>
    static void BuildScene(string scene)
    {
        var boot = new GameObject("Boot");
        boot.SetActive(false);
        if (scene == "ilkit")
        {
            boot.AddComponent<QFramework.VersionCheck>();
            // Left disabled, so it gets Awake now but Start only once the version check enables
            // it.
            boot.AddComponent<ILKitBehaviour>().enabled = false;
        }
        else
        {
            boot.AddComponent<QFramework.PerimeterGame.VersionCheck>();
            boot.AddComponent<GameLogic>().enabled = false;
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraScale>();
        }
        boot.SetActive(true);
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" reads the same in every
                // locale.
                PlayerLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                return;
            case "screen":
                PrintScreen();
                return;
        }
        // Every command past this point needs an object name as its second word.
        var target = words.Length > 1 ? Find(words[1]) : null;
        if (target == null)
        {
            Console.WriteLine("no active object " + (words.Length > 1 ? words[1] : "named"));
            return;
        }
        switch (words[0])
        {
            case "tap":
                EventSystem.Press(target);
                EventSystem.Release(target);
                // Two frames' time after the release lets whatever the click starts run before the
                // next command.
                PlayerLoop.Run(2 * PlayerLoop.FrameTime);
                break;
            case "down":
                EventSystem.Press(target);
                // Down and up each run one frame, so a hold can be watched between them.
                PlayerLoop.Frame();
                break;
            case "up":
                EventSystem.Release(target);
                PlayerLoop.Frame();
                break;
            case "drag":
                EventSystem.Drag(target, float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                PlayerLoop.Run(2 * PlayerLoop.FrameTime);
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    /// <summary>An active object whose name, or path ending, is NAME: the topmost open panel first.</summary>
    static GameObject Find(string name)
    {
        // Panels are reversed so the most recently opened one is searched first; scene roots come
        // after all panels.
        var panels = UIManager.Instance.Panels.Reverse().Select(p => p.transform);
        foreach (var root in panels.Concat(PlayerLoop.Roots.Select(r => r.transform)))
        {
            // "/" + name matches a whole name or a path tail: "Btn" matches ".../Btn" but not
            // ".../MyBtn", and "Panel/Btn" also works.
            var hit = root.GetComponentsInChildren<Transform>().FirstOrDefault(t => ObjectPath(t).EndsWith("/" + name));
            if (hit != null) return hit.gameObject;
        }
        return null;
    }

    static string ObjectPath(Transform t) => t.parent == null ? "/" + t.name : ObjectPath(t.parent) + "/" + t.name;

    static void PrintScreen()
    {
        foreach (var panel in UIManager.Instance.Panels.Where(p => p.gameObject.activeInHierarchy))
        {
            Console.WriteLine("[" + panel.Level + "] " + panel.PanelName);
            Print(panel.transform, 1);
        }
        // Only sources that are playing are listed, from every object, not only from panels.
        foreach (var source in PlayerLoop.AllObjects().SelectMany(g => g.GetComponents<AudioSource>()).Where(s => s.isPlaying))
            Console.WriteLine("audio " + source.clip.name + (source.loop ? " loop" : "") + (source.mute ? " mute" : ""));
    }

    static void Print(Transform parent, int depth)
    {
        foreach (Transform child in parent)
        {
            // An inactive child hides its whole subtree from the printout.
            if (!child.gameObject.activeSelf) continue;
            var line = new string(' ', depth * 2) + child.name;
            var text = child.GetComponent<Text>();
            if (text != null && text.enabled) line += " \"" + text.text + "\"";
            var image = child.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) line += " sprite=" + image.sprite.name;
            var raw = child.GetComponent<RawImage>();
            if (raw != null && raw.enabled && raw.texture != null) line += " texture=" + raw.texture.name;
            // The material is printed even when the RawImage is disabled or has no texture.
            if (raw != null && raw.material != null) line += " material=" + raw.material.name;
            Console.WriteLine(line);
            Print(child, depth + 1);
        }
    }
}
