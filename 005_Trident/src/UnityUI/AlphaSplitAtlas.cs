/*
 * A serialized asset pairing one material with a set of sprites. Sprites are found by name through
 * a dictionary built on the first GetSprite call, and Contains uses the same lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityUI
{
	/// <summary>
	/// アルファ分離したテクスチャのスプライト群と, それを描くマテリアル
	/// </summary>
	public class AlphaSplitAtlas : ScriptableObject
	{
		[SerializeField]
		private Material m_Material = null;

		[SerializeField]
		private Sprite[] m_Sprites = null;

		/// <summary>
		/// Built only once, so later changes to m_Sprites are not seen.
		/// </summary>
		private Dictionary<string, Sprite> m_SpriteTable;

		// AssetBundleから読んだものか
		private bool m_IsAssetBundle;

		public Material Material
		{
			get { return m_Material; }
		}

		public void MarkAssetBundle()
		{
			m_IsAssetBundle = true;
		}

		/// <summary>
		/// 名前からスプライトを返す. 無ければnull
		/// </summary>
		public Sprite GetSprite(string spriteName)
		{
			if (m_SpriteTable == null)
			{
				m_SpriteTable = new Dictionary<string, Sprite>();
				if (m_Sprites != null)
				{
					foreach (Sprite sprite in m_Sprites)
					{
						if (sprite != null)
						{
							// Null entries are skipped, and if two sprites share a name the later
							// one wins.
							m_SpriteTable[sprite.name] = sprite;
						}
					}
				}
			}

			Sprite ret;
			m_SpriteTable.TryGetValue(spriteName, out ret);
			return ret;
		}

		public bool Contains(string spriteName)
		{
			return GetSprite(spriteName) != null;
		}
	}
}
