/*
 * Caches icon atlases that load on demand, so lookups never block. The first request for an atlas
 * name records a placeholder, starts a load coroutine on the supplied MonoBehaviour and returns
 * null. Later requests return the sprite or atlas once the coroutine has stored it. There are two
 * separate caches: resource objects holding an atlas prefab, loaded by sub-group id, and
 * alpha-split atlases, loaded by asset type. Each finished load fires the loaded callback so the
 * owner can repeat its lookup, and Release frees both caches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IconResource
{
	/// <summary>一覧のアイコンのサブグループ. SMALLはユーザーアイコン, MIDDLEはユニットアイコン</summary>
	public enum eResSubGroup : uint { SMALL = eResourceSubId.USER_ICON, MIDDLE = eResourceSubId.UNIT }

	private Action m_OnLoadedResource;
	private Action m_OnNotFoundImage;
	/// <summary>
	/// Hosts every load coroutine. Unity stops them if its GameObject is deactivated or it is
	/// destroyed.
	/// </summary>
	private MonoBehaviour m_CoroutineCareer;
	/// <summary>
	/// A null value marks a load in progress; the loaded ResourceObj replaces it.
	/// </summary>
	private Dictionary<string, ResourceObj> m_LoadDict = new Dictionary<string, ResourceObj>();
	private Dictionary<string, AtlasBundle> m_LoadAlphaSplitDict = new Dictionary<string, AtlasBundle>();
	/// <summary>
	/// Bundles that actually finished loading, which Release unloads by name.
	/// </summary>
	private List<string> m_LoadAlphaSplitBundleNames = new List<string>();

	GameObject m_GameObject;

	/// <summary>
	/// 管理しているResSubGroupId
	/// </summary>
	public uint ResSubGroupId { get { return m_ResSubGroupId; } }

	private uint m_ResSubGroupId;
	eAssetType m_AssetType;

	public IconResource( uint _resSubGroupId, MonoBehaviour _coroutineCareer, Action _onLoadedResource, GameObject _gameObject) :
		this(_resSubGroupId, _coroutineCareer, _onLoadedResource, null, _gameObject)
	{
	}

	public IconResource(uint _resSubGroupId, MonoBehaviour _coroutineCareer, Action _onLoadedResource, Action _onNotFoundImage, GameObject _gameObject )
	{
		this.m_ResSubGroupId = _resSubGroupId;
		this.m_CoroutineCareer = _coroutineCareer;
		this.m_OnLoadedResource = _onLoadedResource;
		this.m_OnNotFoundImage = _onNotFoundImage;
		this.m_GameObject = _gameObject;
	}

	/// <summary>
	/// Sets only the asset type and leaves ResSubGroupId at 0. The uint constructors leave the
	/// asset type at its default, which LoadAtlas(string) then passes on.
	/// </summary>
	public IconResource(eAssetType type, MonoBehaviour _coroutineCareer, Action _onLoadedResource, Action _onNotFoundImage, GameObject _gameObject)
	{
		this.m_AssetType = type;
		this.m_CoroutineCareer = _coroutineCareer;
		this.m_OnLoadedResource = _onLoadedResource;
		this.m_OnNotFoundImage = _onNotFoundImage;
		this.m_GameObject = _gameObject;
	}

	/// <summary>
	/// Frees every cached resource and asset bundle; an atlas still loading is unloaded when it
	/// arrives, while an icon still loading is written into the emptied dictionary afterwards.
	/// </summary>
	public void Release()
	{
		foreach( ResourceObj _res in this.m_LoadDict.Values )
		{
			if( _res != null )
			{
				_res.Release();
			}
		}
		this.m_LoadDict.Clear();

		for( int i = 0; i < this.m_LoadAlphaSplitBundleNames.Count; i++ )
		{
			TorokkoResource.Release( this.m_LoadAlphaSplitBundleNames[i] );
		}
		this.m_LoadAlphaSplitBundleNames.Clear();

		this.m_LoadAlphaSplitDict.Clear();
	}

	public Sprite GetSprite( string _spriteName, string _atlasName )
	{
		Sprite _sprite = null;
		if( this.m_LoadDict.ContainsKey( _atlasName ) )
		{
			if( this.m_LoadDict[ _atlasName ] != null )
			{
				GameObject _tempGO = this.m_LoadDict[ _atlasName ].GetRes( 0 ) as GameObject;
				if( _tempGO != null )
				{
					UnityUIAtlas _atlas = _tempGO.GetComponent<UnityUIAtlas>();
					_sprite = _atlas.GetSprite( _spriteName );
				}
				// Used when the atlas has no such sprite or the resource is not a GameObject:
				// return the shared no-image sprite and notify.
				if( _sprite == null )
				{
					_sprite = Resources.Load<Sprite>( "Common/NoneSprite/NoImage" );
					if( this.m_OnNotFoundImage != null )
					{
						this.m_OnNotFoundImage();
					}
				}
			}
			else
			{
				//ロード中
			}
		}
		else
		{
			uint _resId = TorokkoUtil.GetResourceIDFormAtlasName( _atlasName );

			// The placeholder is added before the coroutine starts, so calls made during the load
			// return null and start no second load.
			this.m_LoadDict.Add( _atlasName, null );
			this.m_CoroutineCareer.StartCoroutine( LoadIcon( _resId, _spriteName, _atlasName ) );
		}
		return _sprite;
	}

	public UnityUI.AlphaSplitAtlas LoadAtlas( string _atlasName )
	{
		return LoadAtlas( _atlasName, this.m_AssetType );
	}

	public UnityUI.AlphaSplitAtlas LoadAtlas( string _atlasName, eAssetType _type )
	{
		UnityUI.AlphaSplitAtlas _alphaSplitAtlas = null;

		if( this.m_LoadAlphaSplitDict.ContainsKey( _atlasName ) )
		{
			AtlasBundle _atlas = this.m_LoadAlphaSplitDict[ _atlasName ];
			if( !_atlas.IsLoading )
			{
				//ロード終了
				_alphaSplitAtlas = _atlas.Atlas;
				// A finished entry with no atlas calls the not-found callback on every lookup.
				if( _alphaSplitAtlas == null && this.m_OnNotFoundImage != null )
				{
					//NotFoundコール
					this.m_OnNotFoundImage();
				}
			}
			else
			{
				//ロード中
			}
		}
		else
		{
			AtlasBundle _asset = new AtlasBundle();
			_asset.IsLoading = true;
			this.m_LoadAlphaSplitDict.Add( _atlasName, _asset );
			// A new entry's Atlas is null, so the first call always returns null. The atlas is
			// available after the loaded callback fires.
			this.m_CoroutineCareer.StartCoroutine( LoadAlphaSplitAtlas( _atlasName, _type ) );

			//このメソッドではIEnumeratorで受け取れないので、ここでAlphaSplitを返す
			return this.m_LoadAlphaSplitDict[ _atlasName ].Atlas;
		}

		return _alphaSplitAtlas;
	}

	private IEnumerator LoadIcon( uint _resId, string _spriteName, string _atlasName )
	{
		yield return this.m_CoroutineCareer.StartCoroutine( TorokkoResource.SetResourceRequestAndLoad( ResSubGroupId, _resId, string.Empty,
			( obj ) =>
			{
				// Replaces the null placeholder so the next GetSprite call finds the prefab.
				m_LoadDict[ _atlasName ] = obj;

				if( this.m_OnLoadedResource != null )
				{
					this.m_OnLoadedResource();
				}
			}
		)	);
	}

	/// <summary>
	/// AlphaSplitAtlasをロードするコルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadAlphaSplitAtlas( string _atlasName, eAssetType type )
	{
		uint _id = TorokkoUtil.GetResourceIDFormAtlasName( _atlasName );

		yield return this.m_CoroutineCareer.StartCoroutine( TorokkoResource.LoadAssets<UnityUI.AlphaSplitAtlas>(
			( string assetName, UnityUI.AlphaSplitAtlas data ) => 
			{
				// Released while loading: the bundle is unloaded at once and no callback runs.
				AtlasBundle _asset;
				if( !this.m_LoadAlphaSplitDict.TryGetValue( _atlasName, out _asset ) )
				{
					TorokkoResource.Release( assetName );
					return;
				}
				// Recorded so Release can unload this bundle later.
				this.m_LoadAlphaSplitBundleNames.Add( assetName );
				_asset.Atlas = data;
				_asset.IsLoading = false;
				data.MarkAssetBundle();
				if( this.m_OnLoadedResource != null )
				{
					this.m_OnLoadedResource();
				}
			},
			type, this.m_GameObject, _id
		)	);
	}

	/// <summary>
	/// Cache entry whose IsLoading is true from the first request until the load callback fills
	/// Atlas.
	/// </summary>
	private class AtlasBundle
	{
		public AtlasBundle()
		{
			this.Atlas = null;
			this.IsLoading = false;
		}

		public UnityUI.AlphaSplitAtlas Atlas { get; set; }

		public bool IsLoading { get; set; }
	}
}
