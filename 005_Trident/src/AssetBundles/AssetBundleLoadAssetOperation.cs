using UnityEngine;


namespace AssetBundles
{
	/// <summary>
	/// アセットの読み込みOperation.
	/// </summary>
	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		/// <summary>
		/// アセットの取得.
		/// </summary>
		/// <returns>The asset.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public abstract T GetAsset<T>() where T : UnityEngine.Object;

		/// <summary>
		/// アセットバンドルの取得.
		/// </summary>
		/// <returns>The asset bundle.</returns>
		public abstract AssetBundle GetAssetBundle();

		/// <summary>
		/// By default there is no error text (null). Subclasses override this to describe a failed
		/// load.
		/// </summary>
		public virtual string GetErrorText(){
			return null;
		}
	}
}
