// Stands in for the Unity engine: UnityEngine.AssetBundle over files on this machine. A bundle file is a
// zip archive (or a folder) whose entries are the assets; a file of any other form loads as an empty bundle.
// An entry "AssetBundleManifest" lists bundle names, one a line, and loads as an AssetBundleManifest.
// Objects the host builds in code (prefabs) can be placed in a bundle under an asset name with Provide.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        static readonly Dictionary<string, Object> s_Provided = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, (string ext, byte[] data)> m_Entries = new Dictionary<string, (string, byte[])>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        // Puts an object the host made into the bundle file at path under an asset name, as if the bundle held it
        // there; the object leaves the scene as Resources.Provide's do.
        public static void Provide(string path, string assetName, Object asset)
        {
            (asset as GameObject ?? (asset as Component)?.gameObject)?.MakeAsset();
            s_Provided[Key(path, assetName)] = asset;
        }

        internal static void ClearProvided() => s_Provided.Clear();

        static string Key(string path, string assetName) => Path.GetFullPath(path) + "|" + AssetFiles.Strip(Path.GetFileName(assetName));

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (s_Loaded.Exists(b => b.name == path)) { Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            var ab = new AssetBundle { name = path };
            if (Directory.Exists(path))
            {
                foreach (var f in Directory.GetFiles(path, "*", SearchOption.AllDirectories)) ab.Add(f, File.ReadAllBytes(f));
            }
            else if (File.Exists(path))
            {
                try
                {
                    using (var zip = ZipFile.OpenRead(path))
                        foreach (var e in zip.Entries)
                        {
                            if (e.FullName.EndsWith("/")) continue;
                            using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); ab.Add(e.FullName, ms.ToArray()); }
                        }
                }
                catch (InvalidDataException) { }
            }
            else if (!s_Provided.Keys.Any(k => k.StartsWith(Path.GetFullPath(path) + "|"))) return null;
            s_Loaded.Add(ab);
            return ab;
        }

        void Add(string path, byte[] data) => m_Entries[AssetFiles.Strip(Path.GetFileName(path))] = (Path.GetExtension(path), data);

        public Object mainAsset => LoadAllAssets().Length > 0 ? LoadAllAssets()[0] : null;

        public Object LoadAsset(string name, Type type)
        {
            if (s_Provided.TryGetValue(Key(this.name, name), out var o) && type.IsInstanceOfType(o)) return o;
            if (!m_Entries.TryGetValue(AssetFiles.Strip(Path.GetFileName(name)), out var e)) return null;
            if (type == typeof(AssetBundleManifest))
                return new AssetBundleManifest(new TextAsset("", e.data).text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            return AssetFiles.Make(AssetFiles.Strip(Path.GetFileName(name)), e.ext, e.data, type);
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type)
        {
            var list = new List<Object>();
            foreach (var kv in m_Entries)
            {
                var o = AssetFiles.Make(kv.Key, kv.Value.ext, kv.Value.data, type);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync() => AssetBundleRequest.Done(LoadAllAssets());
        public AssetBundleRequest LoadAllAssetsAsync<T>() => AssetBundleRequest.Done(LoadAllAssets(typeof(T)));

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            m_Entries.Clear();
            m_Destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; private set; }

        internal static AssetBundleRequest Done(Object[] assets)
        {
            var r = new AssetBundleRequest { allAssets = assets };
            r.Complete();
            return r;
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly string[] m_Bundles;

        internal AssetBundleManifest(string[] bundles) { m_Bundles = bundles; name = "AssetBundleManifest"; }

        public string[] GetAllAssetBundles() => (string[])m_Bundles.Clone();
    }
}
