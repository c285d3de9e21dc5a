// Stands in for the Unity engine: UnityEngine.Resources over a folder on this machine
// (GAME_RESOURCES_PATH, default ./GameData/Resources). A file "a/b.txt" loads as "a/b" (not as "a/b.txt"). Objects the host
// builds in code (prefabs) can be placed under a path with Provide. What isn't there loads as null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Provided = new Dictionary<string, Object>();

        static string Root
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "GameData", "Resources") : p);
            }
        }

        // Puts an object the host made under a resources path, as if it were an asset there. A GameObject
        // (with its hierarchy) leaves the scene: it gets no more messages and Instantiate copies it with its
        // own active flag, so build it inactive where its Awake must not run.
        public static void Provide(string path, Object asset)
        {
            (asset as GameObject ?? (asset as Component)?.gameObject)?.MakeAsset();
            s_Provided[Key(path)] = asset;
        }

        internal static void ClearProvided() => s_Provided.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var key = Key(path);
            if (s_Provided.TryGetValue(key, out var o) && o != null) return Pick(o, systemTypeInstance);
            var dir = Path.Combine(Root, Path.GetDirectoryName(key) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(key) + ".*"))
            {
                if (file.EndsWith(".meta") || Path.GetFileNameWithoutExtension(file) != Path.GetFileName(key)) continue;
                var asset = AssetFiles.Make(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }

        // As in the engine, a path names the asset without its file extension.
        static string Key(string path) => path.Replace('\\', '/');

        // A prefab asked for by one of its component types gives that component.
        static Object Pick(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var list = new List<Object>();
            var key = Key(path ?? "").TrimEnd('/');
            foreach (var kv in s_Provided)
                if ((key == "" || kv.Key.StartsWith(key + "/")) && kv.Value != null && Pick(kv.Value, systemTypeInstance) is Object p) list.Add(p);
            var dir = Path.Combine(Root, key);
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (file.EndsWith(".meta")) continue;
                    var asset = AssetFiles.Make(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), systemTypeInstance);
                    if (asset != null) list.Add(asset);
                }
            return list.ToArray();
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
