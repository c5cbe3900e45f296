// Stand-in for the Unity engine: the driver that the start and the tests use to run frames, scenes and input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> log = Console.WriteLine;
        public static Action onFrame;
        public static bool quitRequested;

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.scenes.RemoveAll(s => s.name == name);
            SceneManager.scenes.Add((name, build));
        }
        // Like SceneManager.LoadScene; outside a frame (the start, tests) the scene is loaded at once.
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            if (!Engine.inStep) SceneManager.RunPending();
        }

        // Runs build with Awake/OnEnable held back until it returns, as a scene is wired before it wakes.
        public static void Build(Action build)
        {
            var outer = Engine.deferred;
            var list = Engine.deferred = new List<Component>();
            try { build?.Invoke(); }
            finally { Engine.deferred = outer; }
            if (outer != null) outer.AddRange(list); else Engine.RunDeferred(list);
        }

        public static void Step(float deltaTime) => Engine.Frame(deltaTime);

        public static void Run()
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!quitRequested)
            {
                try { onFrame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                if (quitRequested) break;
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Max(now - last, 0.0));
                last = now;
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double wait = 1.0 / fps - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void ApplicationQuit() => SendAll("OnApplicationQuit", null);
        public static void ApplicationFocus(bool focus) => SendAll("OnApplicationFocus", focus);
        static void SendAll(string message, object arg)
        {
            foreach (var c in Engine.components.ToArray())
                if (!c.m_Destroyed && c.m_Live) Engine.Call(c, message, arg);
        }

        public static void Touch(Vector2 screenPos) => Input.Press(screenPos);
        public static void Release() => Input.Release();
        public static void PressKey(KeyCode k) => Input.Key(k);

        public static void Reset()
        {
            Engine.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            quitRequested = false;
            onFrame = null;
        }
    }
}
