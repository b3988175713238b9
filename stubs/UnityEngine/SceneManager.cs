// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built by the host, loading and unloading.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>An operation completed by a later EngineLoop.Step. A scene load with allowSceneActivation
    /// false stops at progress 0.9 until it is set true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Run;
        internal int m_Frame = EngineLoop.s_Frame;

        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal bool Tick()
        {
            if (!allowSceneActivation) { progress = 0.9f; return false; }
            m_Run?.Invoke();
            progress = 1f;
            isDone = true;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        internal SceneManager.SceneData Data => SceneManager.Find(m_Handle);
        public string name => Data?.name;
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.loaded ?? false;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in EngineLoop.s_Objects)
                if (!go.m_Destroyed && !go.m_IsAsset && go.transform.parent == null && go.m_Scene == m_Handle) list.Add(go);
            return list.ToArray();
        }

        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle, buildIndex;
            public string name;
            public bool loaded;
        }

        /// <summary>Build settings: scene names by build index, filled by the host. Unlisted indices are named "Scene"+index.</summary>
        public static string[] BuildScenes = new string[0];
        /// <summary>Called to build a loaded scene; objects created meanwhile belong to it and wake up after it returns.</summary>
        public static Action<Scene> SceneBuilder;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active, s_Building, s_DontDestroy;
        static int s_NextHandle = 1;

        internal static SceneData Find(int handle)
        {
            if (handle == 0) return null;
            if (s_DontDestroy != null && s_DontDestroy.handle == handle) return s_DontDestroy;
            foreach (var s in s_Loaded) if (s.handle == handle) return s;
            return null;
        }

        static SceneData Active
        {
            get
            {
                if (s_Active == null)
                {
                    if (s_Loaded.Count == 0) s_Loaded.Add(new SceneData { handle = s_NextHandle++, buildIndex = -1, name = "Untitled", loaded = true });
                    s_Active = s_Loaded[0];
                }
                return s_Active;
            }
        }

        internal static int HandleForNewObject => (s_Building ?? Active).handle;

        internal static int DontDestroyOnLoadHandle
        {
            get
            {
                if (s_DontDestroy == null) s_DontDestroy = new SceneData { handle = s_NextHandle++, buildIndex = -1, name = "DontDestroyOnLoad", loaded = true };
                return s_DontDestroy.handle;
            }
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Active = s_Building = s_DontDestroy = null;
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() => new Scene(Active.handle);

        public static bool SetActiveScene(Scene scene)
        {
            var d = scene.Data;
            if (d == null || d == s_DontDestroy || !d.loaded) return false;
            s_Active = d;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in s_Loaded) if (s.name == name) return new Scene(s.handle);
            return default;
        }

        static string NameOf(int index) => index >= 0 && index < BuildScenes.Length ? BuildScenes[index] : "Scene" + index;
        static int IndexOf(string name)
        {
            int i = Array.IndexOf(BuildScenes, name);
            if (i >= 0) return i;
            return name != null && name.StartsWith("Scene") && int.TryParse(name.Substring(5), out i) && i >= BuildScenes.Length ? i : -1;
        }

        /// <summary>Loads at once (the host's entry point).</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
            => Queue(() => Load(sceneBuildIndex, mode));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
            => LoadSceneAsyncOrNow(sceneName, mode, true);

        static AsyncOperation LoadSceneAsyncOrNow(string sceneName, LoadSceneMode mode, bool async)
        {
            int index = IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            if (async) return Queue(() => Load(index, mode));
            Load(index, mode);
            return null;
        }

        static AsyncOperation Queue(Action run)
        {
            var op = new AsyncOperation { m_Run = run };
            EngineLoop.s_Operations.Add(op);
            return op;
        }

        /// <summary>
        /// This builds the scene during the call, so LoadScene returns with the scene already
        /// loaded. In Unity, a scene loaded with LoadScene is only finished in the next frame.
        /// </summary>
        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Loaded.ToArray()) Unload(s);
            var data = new SceneData { handle = s_NextHandle++, buildIndex = index, name = NameOf(index) };
            s_Loaded.Add(data);
            if (mode == LoadSceneMode.Single || s_Active == null) s_Active = data;
            var scene = new Scene(data.handle);
            var previous = s_Building;
            s_Building = data;
            EngineLoop.s_DeferDepth++;
            try
            {
                SceneBuilder?.Invoke(scene);
                data.loaded = true;
            }
            finally
            {
                s_Building = previous;
                EngineLoop.EndDefer();
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        static void Unload(SceneData data)
        {
            foreach (var go in new Scene(data.handle).GetRootGameObjects()) EngineLoop.DestroyNow(go);
            s_Loaded.Remove(data);
            data.loaded = false;
            if (s_Active == data) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadLater(scene.Data);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadLater(GetSceneByName(sceneName).Data);

        /// <summary>
        /// Nothing here stops the last loaded scene from being unloaded, unlike Unity, which
        /// refuses that. Afterwards, Active creates a fresh "Untitled" scene the next time it is
        /// read.
        /// </summary>
        static AsyncOperation UnloadLater(SceneData data)
        {
            if (data == null || data == s_DontDestroy)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            return Queue(() => { if (s_Loaded.Contains(data)) Unload(data); });
        }
    }
}
