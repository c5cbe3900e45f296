// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are build actions registered by the driver.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static string pending;

        public static void LoadScene(string sceneName)
        {
            if (scenes.FindIndex(s => s.name == sceneName) < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return; }
            pending = sceneName; // as in Unity, the load happens at the end of the frame
        }

        // Destroys every root object not kept by DontDestroyOnLoad, then builds the scene with Awake deferred to its end.
        internal static void RunPending()
        {
            if (pending == null) return;
            string name = pending; pending = null;
            foreach (var go in Engine.roots.ToArray()) if (!go.m_DontDestroy) Engine.DestroyNow(go);
            int index = scenes.FindIndex(s => s.name == name);
            EngineHost.Build(scenes[index].build);
        }

        internal static void Reset() { scenes.Clear(); pending = null; }
    }
}
