// Stand-in for the missing half of Unity's AssetBundleManager sample (AssetBundleManager): loads asset
// bundles from the download folder (Util.GetDownloadDataPath() + the platform folder) through the engine's
// AssetBundle, keeps each loaded bundle with a reference count until it is unloaded, and remembers the
// bundles that failed to load until ClearErrors.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        private static readonly Dictionary<string, LoadedAssetBundle> loaded = new Dictionary<string, LoadedAssetBundle>();
        private static readonly List<string> errors = new List<string>();
        private static AssetBundleManifest manifest;

        private class LoadAssetOperation : AssetBundleLoadAssetOperation
        {
            private readonly AssetBundle bundle;
            private readonly string assetName;
            private readonly string error;

            public LoadAssetOperation(AssetBundle bundle, string assetName, string error)
            {
                this.bundle = bundle;
                this.assetName = assetName;
                this.error = error;
            }

            /// <summary>
            /// Always done at once, whereas the sample's operation finishes over later frames.
            /// </summary>
            public override bool IsDone()
            {
                return true;
            }

            public override T GetAsset<T>()
            {
                return bundle == null ? null : bundle.LoadAsset<T>(assetName);
            }

            public override AssetBundle GetAssetBundle()
            {
                return bundle;
            }

            public override string GetErrorText()
            {
                return error;
            }
        }

        private static string BundlePath(string assetBundleName)
        {
            return Path.Combine(Util.GetDownloadDataPath() + Utility.GetPlatformPath(), assetBundleName);
        }

        public static bool IsManifestLoaded { get { return manifest != null; } }

        /// <summary>Reads the platform's manifest bundle, when it has been downloaded.</summary>
        public static void StartInitialize()
        {
            string path = BundlePath(Utility.GetPlatformName() ?? string.Empty);
            AssetBundle bundle = AssetBundle.LoadFromFile(path);
            if (bundle == null) return;
            manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            bundle.Unload(false);
        }

        /// <summary>
        /// The type argument is unused and no manifest dependencies are loaded, unlike the sample,
        /// which loads them before the asset.
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            LoadedAssetBundle entry;
            if (loaded.TryGetValue(assetBundleName, out entry))
            {
                entry.m_ReferencedCount++;
                return new LoadAssetOperation(entry.m_AssetBundle, assetName, null);
            }
            string path = BundlePath(assetBundleName);
            AssetBundle bundle = AssetBundle.LoadFromFile(path);
            if (bundle == null)
            {
                if (!errors.Contains(assetBundleName)) errors.Add(assetBundleName);
                return new LoadAssetOperation(null, assetName, "Failed to load asset bundle " + assetBundleName + " (" + path + ")");
            }
            loaded.Add(assetBundleName, new LoadedAssetBundle(bundle, 0));
            return new LoadAssetOperation(bundle, assetName, null);
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            LoadedAssetBundle entry;
            if (!loaded.TryGetValue(assetBundleName, out entry)) return;
            if (--entry.m_ReferencedCount > 0) return;
            entry.m_AssetBundle.Unload(false);
            loaded.Remove(assetBundleName);
        }

        /// <summary>Unloads every loaded bundle.</summary>
        public static void EndRelease()
        {
            foreach (LoadedAssetBundle entry in loaded.Values)
            {
                entry.m_AssetBundle.Unload(false);
            }
            loaded.Clear();
        }

        public static List<string> GetErrorAssets()
        {
            return new List<string>(errors);
        }

        public static void ClearErrors()
        {
            errors.Clear();
        }
    }
}
