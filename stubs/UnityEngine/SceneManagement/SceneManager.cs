// Stands in for the Unity engine: UnityEngine.SceneManagement. Scenes hold nothing; loading one destroys
// the objects not kept by DontDestroyOnLoad and raises sceneLoaded, where the caller builds the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads wait in a queue until RunPending runs them; a Single load destroys the root objects
    /// not kept on load, then raises the scene events.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int handle) { this.name = name; buildIndex = -1; this.handle = handle; }
        public string name { get; }
        public int buildIndex { get; }
        internal int handle { get; }
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene("", 0);
        static int s_Handles;
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_Pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => s_Active;

        // As in the engine, the load finishes at the start of the next frame.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_Pending.Add((sceneName, mode, null));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            // Progress reads 0.9 at once here, while in Unity it rises from 0 and holds at 0.9
            // only while allowSceneActivation is false.
            op.progress = 0.9f;
            s_Pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void ClearPending() => s_Pending.Clear();

        internal static void RunPending()
        {
            for (int i = 0; i < s_Pending.Count; i++)
            {
                var p = s_Pending[i];
                if (p.op != null && !p.op.allowSceneActivation) continue;
                s_Pending.RemoveAt(i--);
                Load(p.name, p.mode);
                p.op?.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var old = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.s_All.ToArray())
                    if (go.transform.parent == null && !go.m_KeepOnLoad) Object.DestroyImmediate(go);
                if (old.name != "") sceneUnloaded?.Invoke(old);
            }
            var scene = new Scene(name, ++s_Handles);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(old, scene);
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
