// Test harness: each test plays the game through the start (its levels and its tap, drag, type,
// wait and screen commands) on a fresh engine, with its own PlayerPrefs file and an unpaid store.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    /// <summary>Boots the game; unless intro is asked for, plays the intro through to Title.</summary>
    public Game(bool intro = false)
    {
        Host.Reset();
        PlayerPrefs.path = prefs;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        ObjectiveC.SetPurchasedForTest("fullversion", false);
        ObjectiveC.SetPurchasedForTest("horde", false);
        ObjectiveC.requests.Clear();
        Program.Boot();
        if (!intro) Run("wait 5.5");
    }

    /// <summary>Runs command lines and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { foreach (string line in lines) Program.Run(line); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public string Screen() { return Run("screen"); }

    /// <summary>Runs the game a frame at a time until the condition holds: sockets and the web
    /// answer in real time, so this gives it up to 30 s of that.</summary>
    public void Until(Func<bool> condition)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 30) Run("wait 0.03");
        Assert.True(condition(), "still not so after 30 s: " + string.Join("; ", Host.Errors.Select(e => e.Message)));
    }

    /// <summary>From Title to Home, with the first-visit name popup answered.</summary>
    public Game Home(string name = "TESTER")
    {
        Run("tap BtnLaunch", "wait 2", "type " + name, "wait 1");
        return this;
    }

    /// <summary>From Home to a single-player game against the computer.</summary>
    public Game VsComputer()
    {
        Run("tap BtnSinglePlayer", "wait 1", "tap BtnSinglePlayerMenu", "wait 3");
        return this;
    }

    public string Section { get { return Find<Global>("Global").GetCurrentSceneName(); } }

    /// <summary>The script T on the active object of that name.</summary>
    public static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go, name + " is not in the scene");
        return go.GetComponent<T>();
    }

    public void Dispose()
    {
        if (Network.isServer || Network.isClient) Network.Disconnect();
        Host.Reset();
        File.Delete(prefs);
    }
}

/// <summary>Sets an environment variable and restores it when disposed.</summary>
public class Setting : IDisposable
{
    readonly string name, old;
    public Setting(string name, string value) { this.name = name; old = Environment.GetEnvironmentVariable(name); Environment.SetEnvironmentVariable(name, value); }
    public virtual void Dispose() { Environment.SetEnvironmentVariable(name, old); }
}

/// <summary>A fresh master server folder (MASTERSERVER_DIR) for online play, deleted when disposed.</summary>
public sealed class MasterServerDir : Setting
{
    public readonly string Dir;
    public MasterServerDir() : this(Path.Combine(Path.GetTempPath(), "ms-" + Guid.NewGuid().ToString("N"))) { }
    MasterServerDir(string dir) : base("MASTERSERVER_DIR", dir) { Dir = dir; }
    public override void Dispose() { base.Dispose(); if (Directory.Exists(Dir)) Directory.Delete(Dir, true); }
}
