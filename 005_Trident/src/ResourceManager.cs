/*
 * Caches loaded assets under 64-bit keys that pack group, sub-group, resource ID, resource type
 * and file type, and counts how many holders reference each entry. A load coroutine first stores a
 * null placeholder under the key, so later requests for the same key wait and share the result
 * instead of loading again. When the load finishes, the asset is wrapped in a ResourceObj subclass
 * chosen by the key's resource type and stored with a count of one. Each GetRes call adds a holder
 * and each Release removes one; when the count reaches zero the entry is dropped and the
 * subclass's OnRelease unloads or destroys the payload.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
/// <summary>
/// Base wrapper for a cached payload: it keeps the packed key it is stored under and reads key
/// fields from it, while subclasses supply the payload and its count.
/// </summary>
public class ResourceObj
{
    public ResourceObj( ulong uFlg, string fileName )
    {
        m_uFlg = uFlg;
        m_FileName = fileName;
    }
    public ResourceObj( ulong uFlg, string fileName, string filePath )
        : this( uFlg, fileName )
    {
        m_FilePath = filePath;
    }

    /// <summary>
    /// The packed key; ResourceManager.Release finds the cache entry by this value, so it must
    /// equal the key the object was stored under.
    /// </summary>
    public ulong m_uFlg
    {
        get;
        private set;
    }
    public string m_FileName
    {
        get;
        private set;
    }
    /// <summary>
    /// For bundle-backed entries this holds the dirPath given to LoadAssetAsync, which OnRelease
    /// later passes to UnloadAssetBundle; it stays null when the two-argument constructor is used.
    /// </summary>
    public string m_FilePath
    {
        get;
        private set;
    }

    public uint GetFileType()
    {
        return GetParseValue( m_uFlg, 0 ); 
    }
    public uint GetResourceType()
    {
        return GetParseValue( m_uFlg, SHIFT_RESOURCE_TYPE );
    }
    public uint GetResourceID()
    {
        return GetParseValue( m_uFlg, SHIFT_RESOURCE_ID );
    }
    public uint GetSubGroupID()
    {
        return GetParseValue( m_uFlg, SHIFT_SUB_GROUP_ID );
    }
    public uint GetGroupID()
    {
        return GetParseValue( m_uFlg, SHIFT_GROUP_ID );
    }

    /// <summary>
    /// Shifts the key right and masks by the field's width: 32 bits for the resource ID, 16 for the
    /// sub-group, 8 for the group, and 4 for any other shift, which covers file type and resource
    /// type. For key 0x0100020000000345, shift 40 gives 0x010002 masked to 2, and shift 4 gives
    /// 0x010002000000034 masked to 4.
    /// </summary>
    public static uint GetParseValue( ulong uKey, int nShift )
    {
        uint uRetValue = 0xF;
        switch( nShift )
        {
            case SHIFT_RESOURCE_ID:
            {
                uRetValue = 0xFFFFFFFF;
            }
            break;
            case SHIFT_SUB_GROUP_ID:
            {
                uRetValue = 0xFFFF;
            }
            break;
            case SHIFT_GROUP_ID:
            {
                uRetValue = 0xFF;
            }
            break;

        }
        return ( uint )( ( ( uKey >> nShift ) & uRetValue ) );
    }

    /// <summary>
    /// Inverse of GetParseValue. Inputs are not masked, so each must fit its field width or it
    /// spills into the next field. For example (1, 2, 3, 4, 5) gives 0x0100020000000345, which
    /// GetParseValue splits back into the same five values.
    /// </summary>
    public static ulong MakeResourceFlg( uint uGourpId, uint uSubGourpId, uint uResourceId, uint uResourceType, uint uFileType )
    {
        return ( ( ( ulong )( uGourpId ) << SHIFT_GROUP_ID ) |
                    ( ( ulong )( uSubGourpId ) << SHIFT_SUB_GROUP_ID ) |
                    ( ulong )( uResourceId ) << SHIFT_RESOURCE_ID |
                    uResourceType << SHIFT_RESOURCE_TYPE |
                    uFileType << SHIFT_FILE_TYPE );

    }


    /// <summary>
    /// The base has no payload; subclasses return theirs, and IsError and OnRelease read it through
    /// this method.
    /// </summary>
    public virtual System.Object GetRes( int nIdx = 0 )
    {
        return null;
    }
    
    // ジェネリック型対応
    public virtual T GetRes<T>( int nIdx = 0 )
    {
        return default( T );
    }


    public AssetBundle GetAssetBundle( int nIdx = 0 )
    {
        return GetRes( nIdx ) as AssetBundle;
    }
    
    
    /// <summary>
    /// Reads the payload at index 0 as a bundle and returns the UnityUIAtlas on its mainAsset; null
    /// when the payload is not an AssetBundle or the main asset is not a GameObject.
    /// </summary>
    public UnityUIAtlas GetAtlas( int nIdx = 0)
    {
        AssetBundle assetBundle = GetAssetBundle();
        if ( assetBundle == null )
        {
            return null;
        }

        GameObject go = assetBundle.mainAsset as GameObject;
        if ( go )
        {
            return go.GetComponent<UnityUIAtlas>();
        }
        
        return null;
    }

    public virtual int GetResCount()
    {
        return 0;
    }

    /// <summary>
    /// An object with no payload (a null single payload, an empty array or one already cleared)
    /// counts as an error, and OnRelease then skips all unloading.
    /// </summary>
    public bool IsError()
    {
        return GetResCount() == 0;
    }

    /// <summary>
    /// ResourceManager.Release returns true when the entry was removed or no entry was found, so
    /// only the last holder reaches OnRelease and unloads the payload.
    /// </summary>
    public virtual void Release()
    {
        if ( ResourceManager.Release( this ) == true )
        {
            OnRelease();
        }
    }

    /// <summary>
    /// Removes the cache entry whatever its remaining count, then unloads.
    /// </summary>
    public void ReleaseForce()
    {
        if ( ResourceManager.Release( this, true ) )
        {
            OnRelease();
        }
    }

    /// <summary>
    /// Picks the unload step from the key's resource type field. It must run before a subclass
    /// clears its payload, because it reads GetRes and IsError.
    /// </summary>
    protected virtual void OnRelease()
    {
        if ( IsError() )
        {
            return;
        }

        switch ( GetResourceType() )
        {
            case (uint)eResType.AssetBundle:
                AssetBundles.AssetBundleManager.UnloadAssetBundle( m_FilePath );
                break;
            case (uint)eResType.AssetBundleTexture:
            case (uint)eResType.AssetBundleComposite:
                {
                    AssetBundle assetBundle = GetRes( 0 ) as AssetBundle;
                    if( assetBundle != null )
                    {
                        assetBundle = null;

                        AssetBundles.AssetBundleManager.UnloadAssetBundle( m_FilePath );
                    }
                }
                break;
            case (uint)eResType.Texture2D:
                {
                    Texture2D www = GetRes(0) as Texture2D;
                    if ( www )
                    {
                        UnityEngine.MonoBehaviour.Destroy( www );
                    }
                }
                break;
            // No unload step for these types; the subclass only drops its reference.
            case (uint)eResType.AudioClip:
            case (uint)eResType.Resources_LoadAll:
            default:
                break;
        }
    }

    public override string ToString()
    {
        return string.Format( "ID: {0}", GetResourceID() );
    }

    public const int SHIFT_FILE_TYPE = 0;                                                           // 下位４bit：ファイルタイプ。

    public const int SHIFT_RESOURCE_TYPE = 4;                                                       // 次のシフト：リソースタイプ

    /// <summary>
    /// Together with the masks in GetParseValue: resource ID in bits 8 to 39, sub-group in bits 40
    /// to 55, group in bits 56 to 63.
    /// </summary>
    public const int SHIFT_RESOURCE_ID = 8;                                                         // 次のシフト：リソースID

    public const int SHIFT_SUB_GROUP_ID = 40;                                                       // 次のシフト：サブグループID

    public const int SHIFT_GROUP_ID = 56;                                                           // 次のシフト：グループID

}

/// <summary>
/// Holds one payload of any type; its count is 1 while the payload is non-null, 0 otherwise.
/// </summary>
public class ResourceOne : ResourceObj
{

    public ResourceOne( ulong uKey, string fileName, System.Object res )
        : base( uKey, fileName )
    {
        m_Res = res;
    }

    public ResourceOne( ulong uKey, string fileName, string filePath, System.Object res )
        : base( uKey, fileName, filePath )
    {
        m_Res = res;
    }

    public override object GetRes( int nIdx = 0 )
    {
        return m_Res;
    }


    public override int GetResCount()
    {
        return ( ( m_Res == null ) ? 0 : 1 );
    }

    /// <summary>
    /// Calls the base first so the payload is still visible to IsError and the unload switch;
    /// clearing it first would make IsError true and skip the unload.
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
        m_Res = null;
    }

    private System.Object m_Res;

}

/// <summary>
/// Holds its own copy of the given array, so later changes to the caller's array do not affect it.
/// res must not be null, and an empty array makes the object report IsError.
/// </summary>
public class ResourceArray : ResourceObj
{

    public ResourceArray( ulong uKey, string fileName, System.Object[] res )
        : base( uKey, fileName )
    {
        int nCnt = res.Length;

        m_ResArray = new System.Object[ nCnt ];
        for ( int nLp = 0; nLp < nCnt; nLp++ )
        {
            m_ResArray[ nLp ] = res[ nLp ];
        }
    }

    /// <summary>
    /// An out-of-range index returns null rather than throwing.
    /// </summary>
    public override object GetRes( int nIdx = 0 )
    {
        if ( nIdx >= 0 && nIdx < GetResCount() )
        {
            return ( m_ResArray[ nIdx ] );
        }
        return null;
    }

    public override int GetResCount()
    {
        if ( m_ResArray == null )
        {
            return ( 0 );
        }
        return ( m_ResArray.Length );
    }

    /// <summary>
    /// Same order as in ResourceOne: the base must still see the array to unload.
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
        m_ResArray = null;
    }

    private System.Object[] m_ResArray;

}

/// <summary>
/// Wraps a fresh clone of another entry's first payload, made with Object.Instantiate, and reuses
/// that entry's key and file name; GetRes ignores the index.
/// </summary>
public class ResourceCopy : ResourceObj
{

    public ResourceCopy( ResourceObj originObj ) :
        base( originObj.m_uFlg, originObj.m_FileName )
    {
        m_OriginObj = originObj;
        m_CopiedObj = UnityEngine.GameObject.Instantiate( m_OriginObj.GetRes(0) as UnityEngine.Object );
    }


    public override object GetRes( int nIdx = 0 )
    {
        return ( m_CopiedObj );
    }

    public override int GetResCount()
    {
        return ( ( m_CopiedObj == null ) ? 0 : 1 );
    }

    /// <summary>
    /// Empty, so ReleaseForce on a copy removes the shared cache entry but neither destroys the
    /// clone nor unloads anything.
    /// </summary>
    protected override void OnRelease()
    {
        // ここでは何もしない
    }

    /// <summary>
    /// Drops the original's holder count first, which may unload the original, then destroys the
    /// clone; the copy itself is not looked up in the cache on this path.
    /// </summary>
    public override void Release()
    {
        m_OriginObj.Release();

        m_OriginObj = null;

        UnityEngine.Object.Destroy( m_CopiedObj );
    }

    private ResourceObj         m_OriginObj;    // コピー元
    private UnityEngine.Object  m_CopiedObj;    // コピーしたインスタンス

}

/// <summary>
/// Keeps the bundle as its single payload plus a lookup of its textures by name. textures must hold
/// only Texture2D objects, and a later texture with a name already seen replaces the earlier one.
/// </summary>
public class ResourceTextures : ResourceOne
{

    public ResourceTextures( ulong uKey, string fileName, string filePath, System.Object res, UnityEngine.Object[] textures )
        : base( uKey, fileName, filePath, res )
    {
        AssetBundle ab = res as AssetBundle;

        // クラスキャスト
        for ( int cnt = 0; cnt < textures.Length; ++cnt )
        {
            Texture2D texture = textures[cnt] as Texture2D;
            m_Textures[texture.name] = texture;
        }
    }

    /// <summary>
    /// Returns null for a name not in the bundle.
    /// </summary>
    public UnityEngine.Texture2D GetTexture( string name )
    {
        Texture2D texture = null;
        if ( ! m_Textures.TryGetValue( name, out texture ) )
        {
            return null;
        }

        return texture;
    }

    /// <summary>
    /// Clears the lookup before the base unloads the bundle, so no texture from it stays reachable
    /// through this object.
    /// </summary>
    protected override void OnRelease()
    {
        m_Textures.Clear();
        base.OnRelease();
    }

    private Dictionary<string, Texture2D> m_Textures = new Dictionary<string, Texture2D>();

}

/// <summary>
/// One entry of a batch load: key, asset name, directory or bundle name and shader flag, passed
/// unchanged to the single-item load.
/// </summary>
public class ResourceRequestData
{
    public ResourceRequestData() { }

    public ResourceRequestData( ulong uKey, string fileName, string filePath = null )
    {
        m_uKey = uKey;
        m_strFileName = fileName;
        m_strFilePath = filePath;
        m_isResetShader = false;    // default: don't reset shader
    }

    public ResourceRequestData( ulong uKey, string fileName, bool isResetShader, string filePath = null )
    {
        m_uKey = uKey;
        m_strFileName = fileName;
        m_strFilePath = filePath;
        m_isResetShader = isResetShader;
    }
    
    public ulong m_uKey
    {
        get;
        set;
    }
    public string m_strFileName
    {
        get;
        set;
    }    
    public string m_strFilePath
    {
        get;
        set;
    }
    public bool m_isResetShader
    {
        get;
        set;
    }
}

/// <summary>
/// Singleton host for the load coroutines; the cache is static but is only created in Awake.
/// </summary>
public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
    public enum eShaderType
    {
        ToonBasicOutline = 0,
        ToonCharacterChangeableColor,
    }

    public enum eSubGroupId
    {
        None,
        Unit,
        Map,
        Item,
        UnitModel,
        Sprite,
        MapChip,
        MapBackground,
        MapObject,
        TreasureModel,
        ShopItem,
        PresentItem,
        CommandObjectModel,
        DungeonBackground,
        UserIcon,
        Guild,
        WebImage,
        BattleStamp,
        UnitPiece,
        Dungeon,
        EnemyIcon,
        ChatStamp,
    }

    /// <summary>
    /// Next ID handed out by GenerateWebUrlId; starts at 0.
    /// </summary>
    private uint m_WebImageReferenceIdCounter;
    private Dictionary<string, uint> m_WebImageReferenceIdDict = new Dictionary<string, uint>();

    /// <summary>
    /// Set by an AssetBundleShader load to the async request for every asset in the shader bundle.
    /// It is not awaited there, so readers must wait for it to finish themselves.
    /// </summary>
    public AssetBundleRequest m_Shaders
    {
        get;
        private set;
    }

    /// <summary>
    /// isInstance is read before base.Awake so that only the object that becomes the instance
    /// during this call keeps itself across scenes and creates the cache; a later duplicate does
    /// not reset it.
    /// </summary>
    private void Awake()
    {
        bool Initialized = ( SingletonMonoBehaviour<ResourceManager>.isInstance );
        base.Awake();
        if ( !Initialized && SingletonMonoBehaviour<ResourceManager>.isInstance )
        {
            GameObject.DontDestroyOnLoad( this );
            s_Resources = new Dictionary<ulong, ResourceData>();
        }
    }


    /// <summary>
    /// Json and Txt both map to ".txt"; Invalid or unknown types add no extension.
    /// </summary>
    private static string GetExtension( eResFileType fileType )
    {
        switch ( fileType )
        {
            case eResFileType.Json: return ".txt";
            case eResFileType.AssetBundle: return ".unity3d";
            case eResFileType.Png: return ".png";
            case eResFileType.Tga: return ".tga";
            case eResFileType.Txt: return ".txt";
            case eResFileType.Wav: return ".wav";
            case eResFileType.Invalid:
            default: break;
        }
        return string.Empty;
    }

    public static IEnumerator LoadFormResources( string path, ulong uKey, bool isResetShader, System.Action<ResourceObj> callback )
    {
        // dirPath is null here, so path alone names the Resources asset; yielding on the started
        // coroutine makes the caller wait until the callback has run.
        yield return ResourceManager.Instance.StartCoroutine( load( path, uKey, null, true, isResetShader, callback ) );
    }

    public static IEnumerator LoadFormWWW( string path, ulong uKey, string dirPath, bool isResetShader, System.Action<ResourceObj> callback )
    {
        // dirPath is the bundle name for bundle types and the URL prefix for Texture2D and Txt.
        yield return ResourceManager.Instance.StartCoroutine( load( path, uKey, dirPath, false, isResetShader, callback ) );
    }


    public static IEnumerator LoadFormResources( List<ResourceRequestData> request_list, System.Action<List<ResourceObj>> callback )
    {
        yield return ResourceManager.Instance.StartCoroutine( load( request_list, true, callback ) );
    }

    public static IEnumerator LoadFormWWW( List<ResourceRequestData> request_list, System.Action<List<ResourceObj>> callback )
    {
        yield return ResourceManager.Instance.StartCoroutine( load( request_list, false, callback ) );
    }

    /// <summary>
    /// Starts one load per request, a frame apart, and collects results in completion order, not
    /// request order. It then polls each frame until one result per request has arrived, which
    /// happens only once every per-item load has called its callback. With no callback, every
    /// result is released at once.
    /// </summary>
    private static IEnumerator load( List<ResourceRequestData> request_list, bool isResourcesFolder, System.Action<List<ResourceObj>> callback )
    {
        List<ResourceObj> resource_obj_list = new List<ResourceObj>();


        for ( int i = 0; i < request_list.Count; i++ )
        {
            ResourceRequestData data = request_list[i];
            ResourceManager.Instance.StartCoroutine( load( data.m_strFileName, data.m_uKey, data.m_strFilePath, isResourcesFolder, data.m_isResetShader, ( ResourceObj obj ) =>
            {
                resource_obj_list.Add(obj);
            } ) );
            yield return null;
        }
        
        while ( resource_obj_list.Count != request_list.Count )
        {
            yield return null;
        }


        if( callback != null )
        {
            callback( resource_obj_list );
        }
        else
        {
            for( int i = 0; resource_obj_list.Count > i; i++ )
            {
                resource_obj_list[i].Release();
            }
        }

    }


    /// <summary>
    /// The outer loop lets a caller that was waiting on another load start over as the loader when
    /// the key vanishes.
    /// </summary>
    private static IEnumerator load( string path, ulong uKey, string dirPath, bool isResourcesFolder, bool isResetShader, System.Action<ResourceObj> callback )
    {
        ResourceObj res = null;

        while ( true )
        {
            //既にロード済みかをチェック
            if ( ! ( IsRequest( uKey ) ) )
            {
                // The placeholder marks the key as in flight: IsRequest becomes true while GetRes
                // still returns null until the final store below.
                s_Resources.Add( uKey, null );

                // ロード開始

                string fileName = Util.GetFileName( path );

                // The resource type field of the key chooses both the load path and the wrapper
                // class.
                eResType resType = ( eResType )ResourceObj.GetParseValue( uKey, ResourceObj.SHIFT_RESOURCE_TYPE );

                if ( isResourcesFolder == true )
                {
                    // リソース

                    switch( resType )
                    {
                        case eResType.Resources_LoadAll:
                        {
                            // Loads everything under dirPath; path only supplies the stored file
                            // name.
                            UnityEngine.Object[] origin_obj = Resources.LoadAll( dirPath );

                            res = new ResourceArray( uKey, fileName, origin_obj );
                        }
                        break;
                        case eResType.Txt:
                        {
                            path = dirPath + path;//ex Txt/TxtTestName_1
                            //拡張子なしで取得、拡張子取れている事もある
                            TextAsset txtAsset = Resources.Load(path) as TextAsset;
                            // A missing text asset stores an entry with a null payload, like a
                            // failed download.
                            res = new ResourceOne(uKey, fileName, txtAsset != null ? txtAsset.text : null);
                        }
                        break;
                        default:
                        { 
                            path = dirPath + path;//ex Sprite/Texture/TxTestName_1


                            //3dタグがあると拡張子が取れないと判断し、拡張子なしで画像取得、拡張子取れている事もある
                            UnityEngine.Object origin_obj = Resources.Load( path );
                            res = new ResourceOne( uKey, fileName, origin_obj );
                        }
                        break;
                    }
                }
                else
                {
                    // The file type field picks the extension, e.g. AssetBundle appends
                    // ".unity3d". Only the WWW cases use the extended path; bundle loads use
                    // dirPath and the fileName taken earlier.
                    path += GetExtension( ( eResFileType )ResourceObj.GetParseValue( uKey, ResourceObj.SHIFT_FILE_TYPE ) );
                    switch ( resType )
                    {
                        case eResType.AssetBundle:
                        {
                            // dirPath is the bundle and fileName the asset inside it; the payload
                            // is the prefab, and dirPath is kept as file path so OnRelease can
                            // unload the bundle.
                            var request = AssetBundles.AssetBundleManager.LoadAssetAsync(dirPath, fileName, typeof( GameObject ) );
                            if (request == null)
                            {
                                // An entry with a null payload is stored, so the callback runs
                                // and later requests for this key do not wait.
                                res = new ResourceOne( uKey, string.Empty, dirPath, null );
                                break;
                            }
                            yield return ResourceManager.Instance.StartCoroutine(request);
                            GameObject prefab = request.GetAsset<GameObject>();
                            res = new ResourceOne( uKey, string.Empty, dirPath, prefab );
                        }
                        break;
                        case eResType.AssetBundleShader:
                        {
                            var request = AssetBundles.AssetBundleManager.LoadAssetAsync( dirPath, fileName, typeof( Shader ) );
                            if(request == null)
                            {
                                // Ends the coroutine without replacing the placeholder or calling
                                // the callback.
                                yield break;
                            }
                            yield return ResourceManager.Instance.StartCoroutine( request );

                            AssetBundle ab = request.GetAssetBundle();
                            // Starts loading every asset in the bundle and stores the request
                            // without waiting; the stored payload is the bundle itself.
                            ResourceManager.Instance.m_Shaders = ab.LoadAllAssetsAsync();

                            res = new ResourceOne( uKey, string.Empty, dirPath, ab );
                        }
                        break;
                        case eResType.AssetBundleTexture:
                        {
                            // The asset loaded by this request is not read; only its bundle is
                            // used, and the textures come from LoadAllAssetsAsync<Texture2D>
                            // below.
                            var request = AssetBundles.AssetBundleManager.LoadAssetAsync( dirPath, fileName, typeof( Shader ) );
                            if(request == null)
                            {
                                // A wrapper with a null bundle has count 0, so it reports IsError.
                                res = new ResourceTextures( uKey, fileName, dirPath, null, new UnityEngine.Object[0] );
                                break;
                            }
                            yield return ResourceManager.Instance.StartCoroutine( request );

                            AssetBundle ab = request.GetAssetBundle();
                            AssetBundleRequest Ope = ab.LoadAllAssetsAsync<Texture2D>();
                            // 非同期読み込み完了待ち
                            yield return Ope;

                            res = new ResourceTextures( uKey, fileName, dirPath, ab, Ope.allAssets );
                        }
                        break;
                        case eResType.AssetBundleComposite:
                        {
                            var request = AssetBundles.AssetBundleManager.LoadAssetAsync(dirPath, fileName, typeof(UnityEngine.Object));
                            if(request == null)
                            {
                                // Same early end as in the shader case.
                                yield break;
                            }
                            yield return ResourceManager.Instance.StartCoroutine(request);

                            AssetBundle ab = request.GetAssetBundle();
                            // The payload is the bundle; for this type OnRelease unloads by
                            // dirPath only when the payload is an AssetBundle.
                            res = new ResourceOne(uKey, fileName, dirPath, ab);
                        }
                        break;
                        case eResType.Texture2D:
                        // Texture2Dを取得するのにもWWWクラスを使っていたので差し込み
                        case eResType.Txt:
                        {
                            // The escaped URL is built from dirPath plus the path with its
                            // extension, and it also becomes the stored file name.
                            string file = Uri.EscapeUriString(dirPath + path);

                            using (WWW www = new WWW(file))
                            {
                                yield return www;
                                System.Object wwwObject = null;
                                if (www != null)
                                {
                                    // On a WWW error the payload stays null, giving a wrapper
                                    // whose count is 0.
                                    if (string.IsNullOrEmpty(www.error))
                                    {
                                        switch (resType)
                                        {
                                            case eResType.Txt:
                                            {
                                                wwwObject = www.text;
                                            }
                                            break;
                                            case eResType.Texture2D:
                                            {
                                                Texture2D t2D = www.texture;

                                                // Copies into a new texture of the same size and
                                                // format, without mipmaps and with clamp wrapping,
                                                // then destroys the texture WWW created so only the
                                                // copy survives.
                                                var tex = new Texture2D(t2D.width, t2D.height, t2D.format, false);
                                                tex.wrapMode = TextureWrapMode.Clamp;
                                                www.LoadImageIntoTexture(tex);
                                                GameObject.Destroy(t2D);

                                                wwwObject = tex;
                                            }
                                            break;
                                            default:
                                            break;
                                        }
                                    }
                                }
                                res = new ResourceOne(uKey, file, wwwObject);
                            }
                        }
                        break;
                        // Other resource types leave res null; the stored entry then has no
                        // object, and IsLoadCompleate stays false for the key.
                        default:
                            break;
                    }
                }
                // Replaces the placeholder; ResourceData counts this loader as the first holder
                // when res is non-null.
                s_Resources[ uKey ] = new ResourceData( res );
            }
            else
            {
                bool isRetry = false;

                //ロード終わるまで待ち続ける。
                while (true)
                {
                    //何かのエラーでリクエストされた、キーが抜けている場合リトライ

                    if ( ! ( IsRequest( uKey ) ) )
                    {
                        isRetry = true;
                        break;
                    }

                    // GetRes adds this waiter as a holder, so each caller owns one reference.
                    res = GetRes( uKey );
                    if( res != null)
                    {
                        break;
                    }
                    yield return null;
                }

                if ( isRetry )
                {
                    continue;
                }
            }
            break;
        }

        // The callback takes over the caller's reference and must Release it later; without a
        // callback the reference is dropped at once.
        if( callback != null )
        {
            callback( res );
        }
        else
        {
            res.Release();
        }
    }

    #region static
    /// <summary>
    /// A cache entry: the loaded object plus how many holders reference it.
    /// </summary>
    private class ResourceData
    {

        /// <summary>
        /// With an object, the count starts at 1 for its loader; with null it starts at 0.
        /// </summary>
        public ResourceData( ResourceObj res )
        {
            m_Res = res;
            if ( m_Res != null )
            {
                Increment();
            }
        }

        public int m_nCount
        {
            get;
            private set;
        }
        public ResourceObj m_Res
        {
            get;
            private set;
        }

        public void Increment()
        {
            ++m_nCount;
        }
        /// <summary>
        /// Clamped at zero so extra Release calls never make the count negative.
        /// </summary>
        public void Decrement()
        {
            if ( 0 > --m_nCount )
            {
                m_nCount = 0;
            }
        }
    }

    /// <summary>
    /// Null until the singleton's Awake; a key maps to null while its load is in flight.
    /// </summary>
    private static Dictionary<ulong, ResourceData> s_Resources = null;

    /// <summary>
    /// Returns null when there is no manager, the key is absent, or the key still holds its loading
    /// placeholder.
    /// </summary>
    private static ResourceData GetResData( ulong uKey )
    {
        ResourceData retData;
        if( ( SingletonMonoBehaviour<ResourceManager>.isInstance ) &&
            ( s_Resources.TryGetValue( uKey, out retData ) ) )
        {
            return ( retData );
        }

        return null;
    }
    /// <summary>
    /// Each successful call increments the holder count, so every call must be paired with a
    /// Release; it returns null while the key is still loading.
    /// </summary>
    public static ResourceObj GetRes( ulong uKey )
    {
       if( SingletonMonoBehaviour<ResourceManager>.isInstance )
	    { 
            ResourceData resData = GetResData( uKey );
            if ( ( resData != null ) &&
                    ( resData.m_Res != null ) )
            {
                resData.Increment();
                return ( resData.m_Res );
            }
        }
        return ( null );
    }
    public static int GetCount()
    {
        if( ! ( SingletonMonoBehaviour<ResourceManager>.isInstance ) )
        { 
            return( 0 );
        }

        // Includes keys whose loads are still in flight.
        return s_Resources.Count;
    }

    /// <summary>
	/// リソースがリクエスト済みかチェックする
	/// </summary>
	/// <returns><c>true</c> リクエスト済み<c>false</c> 未リクエスト</returns>
	/// <param name="uKey">U key.</param>
	public static bool IsRequest( ulong uKey )
    {
        if( ! ( SingletonMonoBehaviour<ResourceManager>.isInstance ) )
        {
            return false;
        }
        return s_Resources.ContainsKey( uKey );
    }
    public static bool IsLoadCompleate( ulong uKey )
    {
        if( ! ( IsRequest( uKey ) ) )
        {
            return false;
        }
        ResourceData resData = GetResData( uKey );
        // A stored wrapper counts as complete even if its payload is null after a failed load.
        return (
            ( resData != null ) &&
            ( resData.m_Res != null )
        );
    }
    /// <summary>
    /// With two holders, the first Release drops the count to 1 and returns false, keeping the
    /// payload; the second drops it to 0, removes the entry and returns true, so the caller's
    /// OnRelease unloads. It also returns true when there is no manager or no entry, and false for
    /// null res.
    /// </summary>
    public static bool Release( ResourceObj res, bool isForce = false )
    {
        if ( res == null )
        {
            return ( false );
        }
        if( ( SingletonMonoBehaviour<ResourceManager>.isInstance ) )
        {

            ResourceData resData = GetResData( res.m_uFlg );
            if ( resData != null )
            {
                resData.Decrement();
                if ( ( resData.m_nCount <= 0 ) || ( isForce ) )
                {
                    resData = null;

                    s_Resources.Remove( res.m_uFlg );
                }
                else
                {
                    return ( false );
                }
            }
        }

        return ( true );

    }
    public static void AllReleaseForce()
    {
        if( ! ( SingletonMonoBehaviour<ResourceManager>.isInstance ) )
        {
            return;
        }

        // Copies the values and clears the cache first; each ReleaseForce then finds no entry, so
        // Release returns true and OnRelease runs for every loaded object. Placeholders are
        // skipped, and waiting loads see their key gone and restart.
        ResourceData[] ret = s_Resources.Values.ToArray();

        s_Resources.Clear();

        for( int nLp = 0; nLp < ret.Length; nLp++ )
        {
            if ( ( ret[nLp] != null ) &&
                 ( ret[nLp].m_Res != null ) )
            {
                ret[nLp].m_Res.ReleaseForce();
            }
        }

    }

    /// <summary>
    /// Calls to this method are removed at compile time unless CL_DEBUG is defined.
    /// </summary>
    [Conditional("CL_DEBUG")]
    public static void Log()
    {
        if ( SingletonMonoBehaviour<ResourceManager>.isInstance )
        {
            ResourceData[] ret = s_Resources.Values.ToArray();
            for ( int nLp = 0; nLp < ret.Length; nLp++ )
            {
            }
        }
    }

    #endregion

    // Web画像（リモート）の保持するユニークなIDを生成する機能
    // url に対して一意の識別子を生成する。
    public uint GenerateWebUrlId(string path)
    {
        // The first time a path is seen, it gets the current counter value and the counter
        // advances; a repeat returns the stored value. Paths A, B, A give 0, 1, 0.
        if (!m_WebImageReferenceIdDict.ContainsKey(path))
        {
            m_WebImageReferenceIdDict[path] = m_WebImageReferenceIdCounter;
            m_WebImageReferenceIdCounter++;
        }

        return GetWebUrlId(path);
    }

    // すでに生成された site_url_texture_id ユニークID を取り出す
    // ID が取得できなかった場合は 0 を返す
    public uint GetWebUrlId(string path)
    {
        uint webImageReferenceId = 0;
        m_WebImageReferenceIdDict.TryGetValue(path, out webImageReferenceId);
        return webImageReferenceId;
    }

    // Web上の画像(Texture2Dのみ)ロード
    // 読み込み完了後、textureに読み込んだ画像が入る
    public void HttpLoadTexture(string url, RawImage image, Texture defoultTexture = null)
    {
        // The coroutine runs on MenuManager.Instance, so Unity stops it if that object is
        // destroyed or deactivated.
        MenuManager.Instance.StartCoroutine(HttpLoadTextureCoroutine(url, image, defoultTexture));
    }

    // Web画像を非同期読み込みするコルーチン
    private IEnumerator HttpLoadTextureCoroutine(string url, RawImage image, Texture defoultTexture = null)
    {
        WWW www = new WWW(url);
        yield return www;

        // 画像が壊れてる場合
        if (www == null)
        {
            if (defoultTexture != null)
            {
                image.texture = defoultTexture;
            }

            yield break;
        }

        // On a download error the fallback texture is applied when one is given; otherwise the
        // image keeps its current texture.
        if (!string.IsNullOrEmpty(www.error))
        {
            if (defoultTexture != null)
            {
                image.texture = defoultTexture;
            }

            yield break;
        }

        try
        {
            // textureNonReadable keeps no CPU-side pixel copy. The color is reset to white so the
            // image is shown untinted, and any exception here falls back to the default texture.
            image.texture = www.textureNonReadable;
            image.color = Color.white;
        }
        catch
        {
            if (defoultTexture != null)
            {
                image.texture = defoultTexture;
            }
        }
    }

}
