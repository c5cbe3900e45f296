// Test harness: boots the game as the start does (GameScene.Boot), on a new data folder, against the game server
// stand-in on loopback, and drives its frames. The game keeps static state, as in the engine: tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>The game server stand-in for all tests; the first account registered in the run is a moderator.</summary>
    public static readonly GameServer server = StartServer();
    public static readonly List<string> log = new List<string>();

    static GameServer StartServer()
    {
        var s = new GameServer(0, "1");
        s.Start();
        return s;
    }

    /// <summary>Loads the splash and runs until the App scene has started; returns the data folder.</summary>
    public static string Boot(string data = null, string api = null)
    {
        EngineHost.Reset();
        // As at a relaunch: the static events of the last run's objects, the login state and the volume start anew.
        foreach (var e in new[] { "onChangeCoins", "onChangeXp", "onChangeLevel" })
            typeof(GameManager).GetField(e, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        foreach (var f in new[] { "_serverTimeLogin", "_elapsedTime", "isLogin", "accountId", "isModerator" })
        {
            var field = typeof(OrgNetworkManager).GetField(f, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }
        AudioListener.volume = 1;
        lock (log) log.Clear();
        EngineHost.log = s => { lock (log) log.Add(s); };
        data ??= Path.Combine(Path.GetTempPath(), "org-test-" + Guid.NewGuid().ToString("N"));
        GameScene.Boot(api ?? server.Url, data);
        SaveSystem.Load();
        Run(2.5f);
        return data;
    }

    /// <summary>Runs frames of 50 ms game time.</summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f)
            EngineHost.Step(0.05f);
    }

    /// <summary>Runs frames in real time, as the engine does, until cond holds (web answers arrive in real time);
    /// false after the time is up.</summary>
    public static bool Until(Func<bool> cond, float seconds = 10)
    {
        var start = DateTime.Now;
        var last = start;
        while (!cond())
        {
            if ((DateTime.Now - start).TotalSeconds > seconds) return false;
            Thread.Sleep(5);
            var now = DateTime.Now;
            EngineHost.Step(Math.Min((float)(now - last).TotalSeconds, 0.05f));
            last = now;
        }
        return true;
    }

    /// <summary>A typed command of the start (call, touch, release, key, type, show, wait).</summary>
    public static void Do(string command) => Commands.Run(command);

    public static GameObject Find(string path) => SceneKit.Find(path);
    public static T Find<T>(string path) => SceneKit.Find(path).GetComponent<T>();

    public static bool Logged(string text)
    {
        lock (log) return log.Exists(l => l.Contains(text));
    }
}
