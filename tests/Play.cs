/*
 * Holds the helpers the tests share. Play starts the built host as a separate dotnet process,
 * passes it a data folder, and slices the text it prints. Engine holds one in-process simulated
 * world, booted once by its static constructor. EngineCollection stops the tests in the "engine"
 * collection from running in parallel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Runs the host as a player does: a boot scene, typed commands, printed screens.</summary>
public static class Play
{
    /// <summary>
    /// Found once by walking up from the test binaries to the first folder holding
    /// Perimeter.csproj; if none is found, the first use throws.
    /// </summary>
    public static readonly string Root = FindRoot();
    public const string ToSelect = "wait 0.2;tap Img_Start;wait 0.5";

    static string FindRoot()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "Perimeter.csproj"))) return dir.FullName;
        throw new DirectoryNotFoundException("Perimeter.csproj");
    }

    public static string NewData()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each call returns a new, empty
        // folder.
        var dir = Path.Combine(Path.GetTempPath(), "perimeter-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Commands are separated by ';'. Fails on any exception the game logged.</summary>
    public static string Run(string data, string commands, string args = "--offline")
    {
        var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Root };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Perimeter.Host.dll"));
        // --data always comes first. For example, args "" passes just "--data" and the folder,
        // while the default adds "--offline" as a third argument.
        foreach (var a in ("--data " + data + " " + args).Split(' ', StringSplitOptions.RemoveEmptyEntries)) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi);
        // Each ';' becomes a line, and the added quit line lets the host exit. Closing stdin ends
        // the input.
        p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
        p.StandardInput.Close();
        // The output is read to its end before WaitForExit, so the host never blocks on a full
        // output pipe while the test waits for it to exit.
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("no active object", output);
        return output;
    }

    /// <summary>What the last 'screen' printed.</summary>
    public static string Screen(string output) => output.Substring(output.LastIndexOf("> screen", StringComparison.Ordinal));

    /// <summary>One panel's part of a screen.</summary>
    public static string Panel(string screen, string name)
    {
        // A panel's section runs from its "] name" header line up to the next line starting with
        // '[', or to the end of the screen; the method returns null when the header is missing.
        int start = screen.IndexOf("] " + name + "\n", StringComparison.Ordinal);
        if (start < 0) return null;
        int end = screen.IndexOf("\n[", start, StringComparison.Ordinal);
        return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
    }

    public static CacheData Progress(string data) => JsonConvert.DeserializeObject<CacheData>(File.ReadAllText(Path.Combine(data, "CacheData.json")));

    /// <summary>A save as the game writes it: the guide done and the first levels unlocked.</summary>
    public static string Saved(int unlocked = 14, int adType = 1, int platform = 2, Action<CacheData> edit = null)
    {
        // Always writes 14 points; the first `unlocked` of them are unlocked. edit runs before the
        // cache is written, so a test can change any field.
        var data = NewData();
        var cache = new CacheData { IsNeedGuide = false };
        for (int i = 0; i < 14; i++) cache.AllPointList.Add(new PointData { IsUnLock = i < unlocked, Int_ChaCount = 3, Int_VedioCount = 2 });
        edit?.Invoke(cache);
        File.WriteAllText(Path.Combine(data, "CacheData.json"), JsonConvert.SerializeObject(cache));
        var set = new GameSet { Int_AdType = adType, Int_AdPlatform = platform, Str_Version = "1.0.0" };
        File.WriteAllText(Path.Combine(data, "GameSet.json"), JsonConvert.SerializeObject(set));
        return data;
    }
}

/// <summary>In-process engine for the component tests: they share one simulated world.</summary>
public static class Engine
{
    /// <summary>
    /// Runs once per test process and boots the world from the src folder with a fresh data folder.
    /// The empty Boot method exists only so tests can trigger this constructor.
    /// </summary>
    static Engine() => PlayerLoop.Boot(Path.Combine(Play.Root, "src"), Play.NewData(), true);

    public static void Boot() { }

    /// <summary>
    /// Inactive children are searched too. First throws when no object has the name.
    /// </summary>
    public static GameObject Find(Transform root, string name) =>
        root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
}

/// <summary>
/// DisableParallelization also keeps this collection from running alongside any other collection.
/// </summary>
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }
