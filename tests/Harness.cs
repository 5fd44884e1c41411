// Test harness: each test plays the game through the start (its levels and its tap, drag, type,
// wait and screen commands) on a fresh engine, with its own PlayerPrefs file and an unpaid store.
using System;
using System.IO;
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

    /// <summary>From Title to Home, with the first-visit name popup answered.</summary>
    public Game Home(string name = "TESTER")
    {
        Run("tap BtnLaunch", "wait 2", "type " + name, "wait 1");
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
