// Stand-in for the Unity engine (UnityEngine): Resources (data files next to the executable; placeholders for art), TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text => new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal string m_Path;
        internal Type m_Type;
        public Object asset => Resources.Load(m_Path, m_Type);
    }

    /// <summary>Reads Resources/&lt;path&gt;.txt|.csv|.json|.bytes beside the executable as TextAssets. Other types get a
    /// blank placeholder named after the path (a prefab asset GameObject for prefabs); a ScriptableObject is filled
    /// from &lt;path&gt;.json when there is one.</summary>
    public static class Resources
    {
        /// <summary>Optional host hook consulted first: (path, requested type) → asset, or null.</summary>
        public static Func<string, Type, Object> Provider;

        static readonly string[] s_DataExtensions = { ".txt", ".csv", ".json", ".bytes" };
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => s_Cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var key = (path, type);
            if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
            var asset = Provider?.Invoke(path, type) ?? Create(path, type);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        /// <summary>
        /// Where no data file exists, this still returns a new blank object of the requested type.
        /// That can be a prefab GameObject, an added component, a ScriptableObject or a created
        /// instance. Unity's Resources.Load instead returns null when no asset lies at the path.
        /// </summary>
        static Object Create(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type);
                if (file != null && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    JsonConvert.PopulateObject(File.ReadAllText(file), so);
                so.name = name;
                return so;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                EngineLoop.MakePrefab(go);
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return type.IsAbstract ? null : go.AddComponent(type);
            }
            if (type.IsAbstract) return null;
            var o = (Object)ObjectCloner.Create(type);
            o.name = name;
            return o;
        }

        /// <summary>Finds the data file for a Resources path (no extension), ignoring case as Unity does.</summary>
        static string FindFile(string path)
        {
            string dir = Root;
            var parts = path.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Match(dir, parts[i], true);
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            foreach (var ext in s_DataExtensions)
            {
                var f = Match(dir, parts[parts.Length - 1] + ext, false);
                if (f != null) return f;
            }
            return null;
        }

        static string Match(string dir, string entry, bool directory)
        {
            var exact = Path.Combine(dir, entry);
            if (directory ? Directory.Exists(exact) : File.Exists(exact)) return exact;
            if (!Directory.Exists(dir)) return null;
            foreach (var e in directory ? Directory.EnumerateDirectories(dir) : Directory.EnumerateFiles(dir))
                if (string.Equals(Path.GetFileName(e), entry, StringComparison.OrdinalIgnoreCase)) return e;
            return null;
        }

        /// <summary>The asset is ready (isDone) after the next EngineLoop.Step.</summary>
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { m_Path = path, m_Type = type };
            EngineLoop.s_Operations.Add(request);
            return request;
        }

        /// <summary>
        /// This only forgets the cache entries that hold this object, so a later Load creates a new
        /// one. The object itself is left untouched, whereas Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<(string, Type), Object>>(s_Cache))
                if (ReferenceEquals(pair.Value, assetToUnload)) s_Cache.Remove(pair.Key);
        }

        /// <summary>
        /// The queued operation completes on a later step and frees nothing, unlike Unity, which
        /// unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            EngineLoop.s_Operations.Add(op);
            return op;
        }
    }
}
