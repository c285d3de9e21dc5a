/*
 * Pairs a loaded AssetBundle with a reference count that starts at 1 plus addRefCount.
 */
using UnityEngine;


namespace AssetBundles
{
	public class LoadedAssetBundle {
		public AssetBundle m_AssetBundle;
		public int m_ReferencedCount;

		public LoadedAssetBundle(AssetBundle assetBundle, int addRefCount) {
			m_AssetBundle = assetBundle;
			// The holder itself counts as one reference, so addRefCount 2 gives 3.
			m_ReferencedCount = 1 + addRefCount;
		}
	}
}
