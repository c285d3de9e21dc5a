/*
 * Turns numeric resource ids, or an asset type plus parameters, into asset names, paths and 64-bit
 * keys, and hands the load to a coroutine whose result comes back through callbacks. One route
 * builds a ResourceRequestData through a per-type builder and loads it with
 * ResourceManager.LoadFormWWW or LoadFormResources, both run on the ResourceManager instance. The
 * other route resolves a bundle name and asset name in SetAssetNames and loads them with
 * AssetBundleManager in LoadAssetsInternal, run on the TorokkoManager instance. On that route a
 * caller that gives no error listener gets OnCommonErrorListener, which marks the failed assets in
 * the local list and sends the player back to the title scene. All members are static and the
 * class keeps no state of its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using AssetBundles;
using System.IO;

/// <summary>
/// Torokkoで使用するアセットのロード系統等をまとめたクラス
/// </summary>
public class TorokkoResource
{
    /// <summary>
    /// Copies the request's file name, key, path and reset-shader flag into
    /// ResourceManager.LoadFormWWW and starts it on the ResourceManager singleton, so that object
    /// owns the running load. The outer yield waits until that load finishes. The result goes only
    /// to callback.
    /// </summary>
    static System.Collections.IEnumerator LoadDLCoroutine(ResourceRequestData request_datas, Action<ResourceObj> callback)
    {
        yield return ResourceManager.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas.m_strFileName, request_datas.m_uKey, request_datas.m_strFilePath,request_datas.m_isResetShader,callback));
    }

    private static void SetResourceRequest(ref List<ResourceRequestData> list, uint cd, uint resId, uint pos, string fileName, int avatar = 0)
    {
        // Adds exactly one request for each matched cd. If cd matches no case, the list is left
        // unchanged.
        switch (cd)
        {
            case (uint)eResourceSubId.UNIT: //Unit
                list.Add(MakeUnitRequestData(resId));
                break;
            case (uint)eResourceSubId.ITEM:
                list.Add(MakeItemRequestData(resId));
                break;
            case (uint)eResourceSubId.MAP:
                list.Add(MakeMapRequestData(resId));
                break;
            case (uint)eResourceSubId.UNIT_MODEL:
                // Unit models are the only requests that use avatar, and one of the few that use
                // pos.
                list.Add(MakeUnitModelRequestData(resId, pos, avatar));
                break;
            case (uint)eResourceSubId.MAPCHIP:
                // For map chips, pos is passed as the dungeon id.
                list.Add(MakeMapChipRequestData(resId, pos));
                break;
            case (uint)eResourceSubId.MAP_BACKGROUND:
                // Map backgrounds ignore resId and use pos as the dungeon id.
                list.Add(MakeMapBackgroundRequestData(pos));
                break;
            case (uint)eResourceSubId.MAP_OBJECT:
                list.Add(MakeMapObjectRequestData(resId, pos));
                break;
            case (uint)eResourceSubId.USER_ICON:
                list.Add(MakeUserRequestData(resId));
                break;
            case (uint)eResourceSubId.GUILD_ICON:
                list.Add(MakeGuildRequestData(resId));
                break;
            case (uint)eResourceSubId.BATTLE_STAMP:
                list.Add(MakeBattleStampRequestData(resId));
                break;
            case (uint)eResourceSubId.PIECE:
                list.Add(MakeUnitPieceRequestData(resId));
                break;
            case (uint)eResourceSubId.DUNGEON_ATLAS:
                list.Add(MakeDungeonRequestData(resId));
                break;
            case (uint)eResourceSubId.ENEMY_ICON:
                list.Add(MakeEnemyIconRequestData(resId));
                break;
            case (uint)eResourceSubId.CHAT_STAMP:
                list.Add(MakeChatStampRequestData(resId));
                break;
        }
    }

    public static IEnumerator SetResourceRequestAndLoad(uint cd, uint resId, string fileName, Action<ResourceObj> callback, int avatar = 0)
    {
        // Forwards with pos 0. For the position-dependent types (map chip, background, map object,
        // unit model), 0 becomes the dungeon id or battle position.
        yield return SetResourceRequestAndLoad(cd, resId, 0, fileName, callback, avatar);
    }

    public static IEnumerator SetResourceRequestAndLoad(uint cd, uint resId, uint pos, string fileName, Action<ResourceObj> callback,int avatar =0)
    {
        // Builds a one-element list and loads its first entry. cd must be a type that
        // SetResourceRequest handles; otherwise the list stays empty and reqList[0] throws
        // ArgumentOutOfRangeException before any load starts.
        List<ResourceRequestData> reqList = new List<ResourceRequestData>();
        SetResourceRequest(ref reqList, cd, resId, pos, fileName, avatar);

        yield return LoadDLCoroutine(reqList[0],callback);
    }

    #region ResourceKeyの作り方

    static ulong MakeUkey(uint cd, uint subId, uint resource_id)
    {
        // General key helper, used by every icon, unit model, map and dungeon builder below. The
        // other key helpers take the same cd, subId and resource_id and differ only in the two
        // trailing constants passed to ResourceObj.MakeResourceFlg.
        return ResourceObj.MakeResourceFlg(cd, subId, resource_id, 3u, 2u);
    }

    /// <summary>
    /// Vehicle専用キー
    /// </summary>
    static ulong MakeUkeyVehicle(uint cd, uint subId, uint resource_id)
    {
        return ResourceObj.MakeResourceFlg(cd, subId, resource_id, 6u, 2u);
    }

    /// <summary>
    /// Shader専用キー
    /// </summary>
    static ulong MakeUkeyShader(uint cd, uint subId, uint resource_id)
    {
        return ResourceObj.MakeResourceFlg(cd, subId, resource_id, 4u, 2u);
    }
    /// <summary>
    /// Texture2D専用キー
    /// </summary>
    static ulong MakeUkeyTex(uint cd, uint subId, uint resource_id)
    {
        return ResourceObj.MakeResourceFlg(cd, subId, resource_id, 7u, 3u);
    }

    /// <summary>
    /// Prefab専用キー
    /// </summary>
    static ulong MakeUkeyRes(uint cd, uint subId, uint resource_id)
    {
        // Used for treasure models whose resourceType is not ASSET_BUNDLE, so that route gets a
        // key built with a different trailing pair than MakeUkey.
        return ResourceObj.MakeResourceFlg(cd, subId, resource_id, 9u, 7u);
    }
    #endregion

    #region Unit
    static ResourceRequestData MakeUnitRequestData(uint resource_id)
    {
        uint id = resource_id;
        // Pads to three digits: resource_id 7 gives "unit_007" in "icon/unit_007". Ids of 1000 or
        // more print in full, for example 1234 gives "unit_1234".
        string fileName = string.Format("unit_{0:000}", resource_id);
        string path = string.Format("{0}/unit_{1:000}", "icon", resource_id);

        // The key comes from the ICON category and the UNIT sub id. The item, map, user, guild,
        // battle stamp, chat stamp, enemy and piece builders follow the same name, path and key
        // pattern, changing only the prefix, the folder and the sub id.
        return new ResourceRequestData(GetUnitResourceKey(id), fileName, true, path);
    }

    static ulong GetUnitResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.UNIT, resource_id);
    }
    #endregion

    #region Item
    static ResourceRequestData MakeItemRequestData(uint resource_id)
    {
        uint id = resource_id;
        // Item icon: resource_id 15 gives "item_015" in "icon/item_015".
        string fileName = string.Format("item_{0:000}", resource_id);
        string path = string.Format("{0}/item_{1:000}", "icon", resource_id);

        return new ResourceRequestData(GetItemResourceKey(id), fileName, true, path);
    }
    static ulong GetItemResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.ITEM, resource_id);
    }
    #endregion

    #region Field
    static ResourceRequestData MakeMapRequestData(uint resource_id)
    {
        uint id = resource_id;
        // This is the icon for the map, not the field map itself: resource_id 3 gives "map_003" in
        // "icon/map_003".
        string fileName = string.Format("map_{0:000}", resource_id);
        string path = string.Format("{0}/map_{1:000}", "icon", resource_id);

        return new ResourceRequestData(GetMapResourceKey(id), fileName, true, path);
    }
    static ulong GetMapResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.MAP, resource_id);
    }
    #endregion

    #region UnitModel
    static ResourceRequestData MakeUnitModelRequestData(uint resource_id, uint pos, int avatar)
    {
        // The menu position keys by the bare id. Any other position folds pos into the last
        // decimal digit, so resource_id 123 with pos 2 gives 1232, and each battle position of one
        // character gets its own key while pos is below 10. resource_id * 10 wraps in the default
        // unchecked context once resource_id exceeds 429496729.
        uint resKey = pos == (uint)eCharaBattlePosition.MENU ? resource_id : resource_id * 10 + pos;

        // Example: resource_id 12, avatar 1, pos 3 gives "ch_00012_1_3". The menu position gives
        // "ch_00012_1".
        string fileName = pos == (uint)eCharaBattlePosition.MENU
                                    ? string.Format("ch_{0:00000}_{1}", resource_id, avatar)
                                    : string.Format("ch_{0:00000}_{1}_{2}", resource_id, avatar, pos);

        string subPath = pos == (uint)eCharaBattlePosition.MENU ? "chara/" : "chara/battle/";
        // The path leaves out pos, so every battle position of a character loads from the same
        // "chara/battle/ch_00012_1" path and only the file name differs.
        string path = string.Format("{0}ch_{1:00000}_{2}", subPath, resource_id, avatar);

        return new ResourceRequestData(GetUnitModelResourceKey(resKey, pos), fileName, true, path);
    }
    static ulong GetUnitModelResourceKey(uint resource_id, uint pos)
    {
        // The key is built from the resource_id argument alone. pos reaches it only because
        // callers pass resKey, which already contains pos.
        return MakeUkey((uint)eResourceCategory.MODEL, (uint)eResourceSubId.UNIT_MODEL, resource_id);
    }
    #endregion

    #region Fieldmap
    static ResourceRequestData MakeMapChipRequestData(uint resourceId, uint dungeonId)
    {
        // Chip assets sit in a per-dungeon folder inside the dungeon's path: dungeonId 5 and
        // resourceId 12 give "cs_0005/cs_0012" under "dungeon/dg_0005". The key is built from
        // resourceId alone.
        string fileName = string.Format("cs_{0:0000}/cs_{1:0000}", dungeonId, resourceId);
        string filePath = string.Format("dungeon/dg_{0:0000}", dungeonId);
        return new ResourceRequestData(GetMapChipResouceKey(resourceId), fileName,filePath);
    }
    static ulong GetMapChipResouceKey(uint resourceId)
    {
        return MakeUkey((uint)eResourceCategory.MAPCHIP, (uint)eResourceSubId.MAPCHIP, resourceId);
    }

    static ResourceRequestData MakeMapBackgroundRequestData(uint dungeonId)
    {
        // Format item {0} is used twice, so dungeonId 5 gives "bg_0005/bg_0005". The background is
        // the only dungeon builder here that passes true to the constructor.
        string fileName = string.Format("bg_{0:0000}/bg_{0:0000}", dungeonId);
        string filePath = string.Format("dungeon/dg_{0:0000}", dungeonId);
        return new ResourceRequestData(GetMapBackgroundResouceKey(dungeonId), fileName,true,filePath);
    }
    static ulong GetMapBackgroundResouceKey(uint resourceId)
    {
        return MakeUkey((uint)eResourceCategory.MAP_BACKGROUND, (uint)eResourceSubId.MAP_BACKGROUND, resourceId);
    }

    static ResourceRequestData MakeMapObjectRequestData(uint resourceId, uint dungeonId)
    {
        // Same layout as map chips with the "oj" prefix: dungeonId 5 and resourceId 40 give
        // "oj_0005/oj_0040" in "dungeon/dg_0005".
        string fileName = string.Format("oj_{0:0000}/oj_{1:0000}", dungeonId, resourceId);
        string filePath = string.Format("dungeon/dg_{0:0000}", dungeonId);
        return new ResourceRequestData(GetMapObjectResouceKey(resourceId), fileName, filePath);
    }
    static ulong GetMapObjectResouceKey(uint resourceId)
    {
        return MakeUkey((uint)eResourceCategory.MAP_OBJECT,(uint)eResourceSubId.MAP_OBJECT,resourceId);
    }
    #endregion

    #region User
    static ResourceRequestData MakeUserRequestData(uint resource_id)
    {
        uint id = resource_id;
        string fileName = string.Format("usericon_{0:000}", resource_id);
        string path = string.Format("{0}/usericon_{1:000}", "icon", resource_id);

        return new ResourceRequestData(GetUserResourceKey(id), fileName, true, path);
    }
    static ulong GetUserResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.USER_ICON, resource_id);
    }
    #endregion

    #region Guild
    static ResourceRequestData MakeGuildRequestData(uint resource_id)
    {
        uint id = resource_id;
        string fileName = string.Format("guild_{0:000}", resource_id);
        string path = string.Format("{0}/guild_{1:000}", "icon", resource_id);

        return new ResourceRequestData(GetGuildResourceKey(id), fileName, true, path);
    }
    static ulong GetGuildResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.GUILD_ICON, resource_id);
    }
    #endregion

    #region バトルスタンプ
    static ResourceRequestData MakeBattleStampRequestData(uint resource_id)
    {
        uint id = resource_id;
        string fileName = string.Format("battlestamp_{0:000}", resource_id);
        // Battle stamps use the "stamp" folder instead of "icon", giving "stamp/battlestamp_004"
        // for id 4. The key still uses the ICON category.
        string path = string.Format("{0}/battlestamp_{1:000}", "stamp", resource_id);

        return new ResourceRequestData(GetBattleStampResourceKey(id), fileName, true, path);
    }
    static ulong GetBattleStampResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.BATTLE_STAMP, resource_id);
    }
    #endregion

    #region チャットスタンプ
    static ResourceRequestData MakeChatStampRequestData(uint resource_id)
    {
        uint id = resource_id;
        string fileName = string.Format("chatstamp_{0:000}", resource_id);
        // Chat stamps also use the "stamp" folder, giving "stamp/chatstamp_010" for id 10.
        string path = string.Format("{0}/chatstamp_{1:000}", "stamp", resource_id);
        // Writes the id to the Unity log at error level every time a chat stamp request is built.
        Debug.LogError(resource_id);
        return new ResourceRequestData(GetChatStampResourceKey(id), fileName, true, path);
    }
    static ulong GetChatStampResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.CHAT_STAMP, resource_id);
    }
    #endregion

    #region Enemy
    static ResourceRequestData MakeEnemyIconRequestData(uint resource_id)
    {
        uint id = resource_id;
        string fileName = string.Format("enemy_{0:000}", resource_id);
        string path = string.Format("{0}/enemy_{1:000}", "icon", resource_id);

        return new ResourceRequestData(GetEnemyIconResourceKey(id), fileName, true, path);
    }
    static ulong GetEnemyIconResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.ENEMY_ICON, resource_id);
    }
    #endregion

    #region UnitPiece
    static ResourceRequestData MakeUnitPieceRequestData(uint resource_id)
    {
        uint id = resource_id;
        // Unit piece icons use the "unitparts" prefix, not "piece": id 9 gives
        // "icon/unitparts_009".
        string fileName = string.Format("unitparts_{0:000}", resource_id);
        string path = string.Format("{0}/unitparts_{1:000}", "icon", resource_id);

        return new ResourceRequestData(GetUnitPieceResourceKey(id), fileName, true, path);
    }
    static ulong GetUnitPieceResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.PIECE, resource_id);
    }
    #endregion

    #region dungeon
    static ResourceRequestData MakeDungeonRequestData(uint resource_id)
    {
        uint id = resource_id;
        // Pads to seven digits in the "worldmap" folder: id 1002 gives "worldmap/dungeon_0001002".
        string fileName = string.Format("dungeon_{0:0000000}", resource_id);
        string path = string.Format("{0}/dungeon_{1:0000000}", "worldmap", resource_id);

        return new ResourceRequestData(GetDungeonResourceKey(id), fileName, true, path);
    }
    static ulong GetDungeonResourceKey(uint resource_id)
    {
        return MakeUkey((uint)eResourceCategory.ICON, (uint)eResourceSubId.DUNGEON_ATLAS, resource_id);
    }
    #endregion

    #region TreasurModel
    static ResourceRequestData MakeTreasureModelRequestData(byte resourceType, uint dungeonKind, string fileName, string tag)
    {
        // Argument order matters here: tag goes into the constructor's file-name slot and fileName
        // into its path slot. LoadTreasureModel passes its bundleName as fileName, so the bundle
        // name becomes the path and tag becomes the file name.
        return new ResourceRequestData(GetTreasureModelResourceKey(resourceType, dungeonKind), tag, fileName);
    }

    static ulong GetTreasureModelResourceKey(byte resourceType, uint resId)
    {
        // The key helper is chosen by load route. ASSET_BUNDLE uses MakeUkey and any other type
        // uses MakeUkeyRes, so one resId yields two separate keys across the two routes.
        if (resourceType == (byte)eResourceUseType.ASSET_BUNDLE)
        {
            return MakeUkey((uint)eResourceCategory.CAMPAIGN_BOX, (uint)eResourceSubId.CAMPAIGN_BOX, resId);
        }
        else
        {
            return MakeUkeyRes((uint)eResourceCategory.CAMPAIGN_BOX, (uint)eResourceSubId.CAMPAIGN_BOX, resId);
        }
    }

    /// <summary>
    ///  宝箱モデル呼び出し
    /// </summary>
    public static IEnumerator LoadTreasureModel(byte resourceType,uint resId, string bundleName, string tag, Action<ResourceObj> callback)
    {
        ResourceRequestData request = MakeTreasureModelRequestData(resourceType, resId, bundleName, tag);
        if (resourceType == (byte)eResourceUseType.ASSET_BUNDLE)
        {
            // The asset bundle route passes both the file name (tag) and the path (bundleName) to
            // the WWW loader.
            yield return ResourceManager.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request.m_strFileName, request.m_uKey, request.m_strFilePath, request.m_isResetShader, callback));
        }
        else
        {
            // The Resources route passes only the file name (tag). The bundle name is not used on
            // this branch.
            yield return ResourceManager.Instance.StartCoroutine(ResourceManager.LoadFormResources(request.m_strFileName, request.m_uKey, request.m_isResetShader, callback));
        }
    }
    #endregion

    #region Item
    /// <summary>
    /// アイテム呼び出し
    /// </summary>
    public static IEnumerator LoadItemModel(ulong mstId, Action<ResourceObj> callback)
    {
        // mstId 3 gives "it_0003" and the Resources path
        // "Debug/Model/Item/it_0003/Prefab/it_0003". The name uses the full ulong, but the key
        // uses mstId cast to uint, which drops the upper 32 bits.
        string itemName = string.Format("it_{0:0000}", mstId);
        string path = string.Format("Debug/Model/Item/{0}/Prefab/{0}", itemName);
        ulong ukey = ResourceObj.MakeResourceFlg((uint)eResourceCategory.MODEL,
                                                (uint)eResourceSubId.ITEM, (uint)mstId,
                                                9u, 9u);

        // 良く見るLoadを実行
        yield return ResourceManager.Instance.StartCoroutine(LoadModel(path, ukey, callback));
    }

    /// <summary>
    ///  アイテムエフェクト呼び出し
    /// </summary>
    public static IEnumerator LoadItemEffectModel(ulong effectMstId, ulong itemMstId, Action<ResourceObj> callback)
    {
        string itemName = string.Format("it_{0:0000}", itemMstId);               // アイテム名　it_0001
        string effectName = string.Format("it_{0:0000}", effectMstId);           //  アイテムエフェクト付きのアイテム名　it_0002

        // The effect prefab sits inside the base item's folder: itemMstId 1 and effectMstId 2 give
        // "Debug/Model/Item/it_0001/Prefab/it_0002". Only effectMstId goes into the key.
        string path = string.Format("Debug/Model/Item/{0}/Prefab/{1}", itemName, effectName);
        ulong ukey = ResourceObj.MakeResourceFlg((uint)eResourceCategory.MODEL,
                                                (uint)eResourceSubId.ITEM, (uint)effectMstId,
                                                9u, 9u);

        // 良く見るLoadを実行
        yield return ResourceManager.Instance.StartCoroutine(LoadModel(path, ukey, callback));
    }
    #endregion

    #region DungonBackground
    /// <summary>
    /// ダンジョン背景
    /// <param name="_dungeonKind">ダンジョン種別</param>
    /// </summary>
    public static IEnumerator LoadDungeonBackground(uint _dungeonKind, Action<ResourceObj> callback)
    {
        // The file name and directory come from PathConst, so the naming for this asset is defined
        // there and not here.
        string fileName = PathConst.GetDungeonBackgroundFileName(_dungeonKind);// ステージXXXXのファイル名
        string path = PathConst.GetDungeonBackgroundDirPath() + "/" + fileName;// パス付きの文字列にして結合

        // Key作る
        ulong ukey = ResourceObj.MakeResourceFlg((uint)eResourceCategory.EFFECT,
                                                (uint)eResourceSubId.EFFECT, _dungeonKind,
                                                5u, 2u);

        ResourceRequestData data = new ResourceRequestData(ukey, fileName, path);

        // Goes through the WWW route: LoadDLCoroutine starts a second coroutine on
        // ResourceManager, and this yield waits for both to finish.
        yield return ResourceManager.Instance.StartCoroutine(LoadDLCoroutine(data,callback));
    }
    #endregion

    #region Model
    static IEnumerator LoadModel(string path, ulong ukey, Action<ResourceObj> callback)
    {
        // Wraps callback in a lambda so a null callback is skipped instead of invoked. The
        // reset-shader flag is always false on this route.
        yield return ResourceManager.Instance.StartCoroutine(ResourceManager.LoadFormResources(path, ukey, false, (ResourceObj asset) =>
        {
            if (callback != null) callback(asset);
        }));
    }
    #endregion

    #region Sprite
    public static System.Collections.IEnumerator LoadSprites(string path, uint key, Action<ResourceObj> callback)
    {
        // The caller picks the numeric key, and path goes straight to the Resources loader. Two
        // different paths given the same key produce the same ResourceObj key.
        ulong ukey = ResourceObj.MakeResourceFlg((uint)eResourceCategory.SPRITE,
                                            (uint)eResourceSubId.SPRITE, key,
                                            9u, 3u);

        yield return ResourceManager.Instance.StartCoroutine(ResourceManager.LoadFormResources(path, ukey, false, callback));
    }
    #endregion

    #region Webから画像DL
    public static System.Collections.IEnumerator LoadWebImage(string url, uint resId, Action<ResourceObj> callback)
    {
        ulong ukey = ResourceObj.MakeResourceFlg((uint)eResourceCategory.WEB_IMAGE,
                                            (uint)eResourceSubId.WEB_IMAGE, resId,
                                            7u, 3u);


        // For a URL ending in "img/banner.png", fileName becomes "banner". Replace then removes
        // every "banner.png" and leaves the directory prefix ending in "img/". If the URL does not
        // end in ".png", nothing is removed and dirPath is the whole URL.
        string fileName = Path.GetFileNameWithoutExtension(url);
        string dirPath = url.Replace(fileName + ".png", string.Empty);

        yield return ResourceManager.Instance.StartCoroutine(ResourceManager.LoadFormWWW(fileName, ukey, dirPath, false, callback));

    }
    #endregion Webから画像DL


    /// <summary>
    /// Resolves the bundle and asset names from assetType and param, then runs the loader on the
    /// TorokkoManager singleton. The outer yield waits for it to finish. The three overloads below
    /// only fix T to GameObject, substitute OnCommonErrorListener for the error listener, or both.
    /// </summary>
    public static IEnumerator LoadAssets<T>(Action<string, T> onSuccessListener, Action<string> onErrorListener, eAssetType assetType, GameObject gameObj, params object[] param) where T : UnityEngine.Object
    {
        string assetBundleName = string.Empty;
        string assetName = string.Empty;
        // Both names start empty. If assetType has no case in SetAssetNames, they stay empty and
        // are still passed on to AssetBundleManager.
        SetAssetNames(assetType, ref assetBundleName, ref assetName, param);
        yield return TorokkoManager.Instance.StartCoroutine(LoadAssetsInternal<T>(onSuccessListener, onErrorListener, assetBundleName, assetName, gameObj));
    }

    public static IEnumerator LoadAssets(Action<string, GameObject> onSuccessListener, Action<string> onErrorListener, eAssetType assetType, GameObject gameObj, params object[] param)
    {
        yield return TorokkoManager.Instance.StartCoroutine(LoadAssets<GameObject>(onSuccessListener, onErrorListener, assetType, gameObj, param));
    }

    // 汎用処理
    public static IEnumerator LoadAssets<T>(Action<string, T> onSuccessListener, eAssetType assetType, GameObject gameObject, params object[] param) where T : UnityEngine.Object
    {
        // With no error listener supplied, any load failure falls through to
        // OnCommonErrorListener, which leads to the title scene.
        yield return TorokkoManager.Instance.StartCoroutine(LoadAssets<T>(onSuccessListener, OnCommonErrorListener, assetType, gameObject, param));
    }

    public static IEnumerator LoadAssets(Action<string, GameObject> onSuccessListener, eAssetType assetType, GameObject gameObject, params object[] param)
    {
        yield return TorokkoManager.Instance.StartCoroutine(LoadAssets<GameObject>(onSuccessListener, OnCommonErrorListener, assetType, gameObject, param));
    }

    /// <summary>
    /// Ignores the error text and works from AssetBundleManager.GetErrorAssets. For each failed
    /// asset it looks up the local-list entry under "/" + platform path + "/" + asset name and sets
    /// its fileVersion to 0. Names not in the list are skipped. It then saves the list, marks the
    /// player's files broken, and shows an alert whose button and close handlers both return to the
    /// title scene.
    /// </summary>
    public static void OnCommonErrorListener(string error)
    {
        //ローカルリストのアセットバージョンを書き換える処理
        var localListDictionary = DownloadManager.LoadLocalList();
        object value;
        foreach (var asset in AssetBundleManager.GetErrorAssets())
        {
            var list_key = "/" + Utility.GetPlatformPath() + "/" + asset;

            if (localListDictionary.TryGetValue(list_key, out value))
            {
                // The cast throws InvalidCastException if an entry is not a Dictionary<string,
                // object>. Because the cast keeps the same dictionary reference, the change below
                // updates localListDictionary itself and is written by SaveLocalList.
                var assetInfo = (Dictionary<string, object>)value;
                assetInfo["fileVersion"] = 0;
            }
        }
        // Saves even when no failed asset matched an entry.
        DownloadManager.SaveLocalList(localListDictionary);

        //プレイヤーマネージャーのローカルリストを破損状態にマーク
        PlayerManager.Instance.SetFileBroken();

        //ローカルリストが破損した場合はダイアログを表示しタイトルに戻す
        MenuManager.Instance.OpenSystemAlert(
            TextGetter.Get("Popup_Head_Error"),  //エラー
            TextGetter.Get("Popup_Message_ErrorFileCorrupted"),
            TextGetter.Get("Popup_Ok"),
            (AlertDialog alert, AlertDialog.eButton which) =>
            {
                // Both the button handler and the dialog-close handler dismiss first and then move
                // to the title scene, so the player leaves the scene however the alert is closed.
                alert.Dismiss();
                SceneControlManager.Instance.ScreenTransitionFoward((uint)eScene.TITLE_SCENE, false);
            },
            (Dialog dialog) =>
            {
                dialog.Dismiss();
                SceneControlManager.Instance.ScreenTransitionFoward((uint)eScene.TITLE_SCENE, false);
            });
    }

    //ロード終わったアセットの解放。ちゃんと使えよ？
    public static void Release(string assetBundleName)
    {
        // Unloads by bundle name. LoadAssetsInternal calls this itself when gameObj is null. On
        // success the bundle stays loaded, and the caller should release it with the bundle name
        // it received in onSuccessListener.
        AssetBundleManager.UnloadAssetBundle(assetBundleName);
    }

    private static IEnumerator LoadAssetsInternal<T>(Action<string, T> onSuccessListener, Action<string> onErrorListener, string assetBundleName, string assetName, GameObject gameObj) where T : UnityEngine.Object
    {
        // Requests the asset as typeof(T). A null operation is reported as "Operation is null" and
        // ends the coroutine with nothing loaded.
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));

        if (operation == null)
        {
            if (onErrorListener != null) onErrorListener("Operation is null");
            yield break;
        }
        while (operation.MoveNext()) yield return null;

        // Error text is checked before the asset is fetched, so a failed load never reaches
        // GetAsset.
        string errorStr = operation.GetErrorText();

        if (!string.IsNullOrEmpty(errorStr))
        {
            if (onErrorListener != null) onErrorListener(errorStr);
            yield break;
        }

        // A load with no error text can still return null, for example when the asset is missing
        // or is not of type T. That case is reported as "Prefab is null".
        T prefab = operation.GetAsset<T>();

        if (prefab == null)
        {
            if (onErrorListener != null) onErrorListener("Prefab is null");
            yield break;
        }

        // If the loaded object is an AlphaSplitAtlas, it is flagged through MarkAssetBundle before
        // the gameObj check, so the flag is set even when the bundle is then released.
        UnityUI.AlphaSplitAtlas atlas = prefab as UnityUI.AlphaSplitAtlas;

        if (atlas != null)
        {
            atlas.MarkAssetBundle();
        }

        // gameObj is compared with UnityEngine.Object's == operator, so a destroyed GameObject
        // also counts as null. In that case the bundle is unloaded and neither listener is called.
        if (gameObj == null)
        {
            Release(assetBundleName);
            yield break;
        }
        // The bundle name is passed along with the asset so the caller can later call Release with
        // it.
        if (onSuccessListener != null) onSuccessListener(assetBundleName, prefab);
    }

    private static void SetAssetNames(eAssetType assetType, ref string assetBundleName, ref string assetName, params object[] param)
    {
        // Most types read only param[0]. MenuCharaModel reads two elements, BattleCharaModel
        // three, and the second-id map types and ItemModel two. A shorter array throws
        // IndexOutOfRangeException. The padding formats apply only to numeric arguments; a string
        // argument is inserted unpadded.
        switch (assetType)
        {
            case eAssetType.CharaIcon:
                // Example: param 7 gives bundle "icon/unit_007" and asset "unit_007", the same
                // names MakeUnitRequestData uses.
                assetBundleName = string.Format("icon/unit_{0:000}", param[0]);
                assetName = string.Format("unit_{0:000}", param[0]);
                break;
            case eAssetType.CharaPicture:
                assetBundleName = string.Format("icon/unit_pic_{0:000}", param[0]);
                assetName = string.Format("unit_pic_{0:000}", param[0]);
                break;
            case eAssetType.CharaAvatar:
                assetBundleName = string.Format("icon/unitavatar_{0:000}", param[0]);
                assetName = string.Format("unitavatar_{0:000}", param[0]);
                break;
            case eAssetType.Item:
                assetBundleName = string.Format("icon/item_{0:000}", param[0]);
                assetName = string.Format("item_{0:000}", param[0]);
                break;
            case eAssetType.Map:
                assetBundleName = string.Format("icon/map_{0:000}", param[0]);
                assetName = string.Format("map_{0:000}", param[0]);
                break;
            case eAssetType.VehicleModel:
                assetBundleName = string.Format("vehicle/tr_{0:0000}", param[0]);
                assetName = string.Format("tr_{0:0000}", param[0]);
                break;
            case eAssetType.VehicleIcon:
                assetBundleName = string.Format("icon/vehicleavatar_{0:000}", param[0]);
                assetName = string.Format("vehicleavatar_{0:000}", param[0]);
                break;
            case eAssetType.MenuCharaModel:
                assetBundleName = string.Format("chara/ch_{0:00000}_{1}", param[0], param[1]);
                assetName = string.Format("ch_{0:00000}_{1}", param[0], param[1]);
                break;
            case eAssetType.BattleCharaModel:
                // param (12, 1, 3) gives bundle "chara/battle/ch_00012_1" and asset
                // "ch_00012_1_3". All battle positions share one bundle, as in
                // MakeUnitModelRequestData.
                assetBundleName = string.Format("chara/battle/ch_{0:00000}_{1}", param[0], param[1]);
                assetName = string.Format("ch_{0:00000}_{1}_{2}", param[0], param[1], param[2]);
                break;
            case eAssetType.MenuEnemyModel:
                assetBundleName = string.Format("enemy/en_{0:0000}", param[0]);
                assetName = string.Format("en_{0:0000}", param[0]);
                break;
            case eAssetType.BattleEnemyModel:
                assetBundleName = string.Format("enemy/battle/en_{0:0000}", param[0]);
                assetName = string.Format("en_{0:0000}_{1}", param[0], param[1]);
                break;
            case eAssetType.MenuBossModel:
                assetBundleName = string.Format("enemy/er_{0:0000}", param[0]);
                assetName = string.Format("er_{0:0000}", param[0]);
                break;
            case eAssetType.BattleBossModel:
                assetBundleName = string.Format("enemy/battle/er_{0:0000}", param[0]);
                assetName = string.Format("er_{0:0000}_{1}", param[0], param[1]);
                break;
            case eAssetType.MapChip:
                // Map chips, backgrounds, objects and goals all load from the single per-dungeon
                // bundle "dungeon/dg_NNNN" and differ only in asset name.
                assetBundleName = string.Format("dungeon/dg_{0:0000}", param[0]);
                assetName = string.Format("cs_{0:0000}/cs_{1:0000}", param[0], param[1]);
                break;
            case eAssetType.MapBackground:
                assetBundleName = string.Format("dungeon/dg_{0:0000}", param[0]);
                assetName = string.Format("bg_{0:0000}/bg_{0:0000}", param[0]);
                break;
            case eAssetType.MapObject:
                assetBundleName = string.Format("dungeon/dg_{0:0000}", param[0]);
                assetName = string.Format("oj_{0:0000}/oj_{1:0000}", param[0], param[1]);
                break;
            case eAssetType.Goal:
                assetBundleName = string.Format("dungeon/dg_{0:0000}", param[0]);
                // The goal asset name is built from the dungeon id alone: dungeon 5 gives
                // "gl_0005".
                assetName = string.Format("gl_{0:0000}", param[0]);
                break;
            case eAssetType.UserIcon:
                assetBundleName = string.Format("icon/usericon_{0:000}", param[0]);
                assetName = string.Format("usericon_{0:000}", param[0]);
                break;
            case eAssetType.GuildIcon:
                assetBundleName = string.Format("icon/guild_{0:000}", param[0]);
                assetName = string.Format("guild_{0:000}", param[0]);
                break;
            case eAssetType.BattleStamp:
                assetBundleName = string.Format("stamp/battlestamp_{0:000}", param[0]);
                assetName = string.Format("battlestamp_{0:000}", param[0]);
                break;
            case eAssetType.ChatStamp:
                assetBundleName = string.Format("stamp/chatstamp_{0:000}", param[0]);
                assetName = string.Format("chatstamp_{0:000}", param[0]);
                break;
            case eAssetType.CharaPiece:
                assetBundleName = string.Format("icon/unitparts_{0:000}", param[0]);
                assetName = string.Format("unitparts_{0:000}", param[0]);
                break;
            case eAssetType.DungeonAtlas:
                assetBundleName = string.Format("worldmap/dungeon_{0:0000000}", param[0]);
                assetName = string.Format("dungeon_{0:0000000}", param[0]);
                break;
            case eAssetType.EnemyIcon:
                assetBundleName = string.Format("icon/enemy_{0:000}", param[0]);
                assetName = string.Format("enemy_{0:000}", param[0]);
                break;
            case eAssetType.WeaponModel:
                assetBundleName = string.Format("weapon/wp_{0:0000}", param[0]);
                assetName = string.Format("wp_{0:0000}", param[0]);
                break;
            case eAssetType.ItemModel:
                // The bundle is named after param[0] and the asset after param[1], so several item
                // assets can come from one item bundle.
                assetBundleName = string.Format("item/it_{0:0000}", param[0]);
                assetName = string.Format("it_{0:0000}", param[1]);
                break;
            case eAssetType.Effect:
                // param[0] must be a string. A non-string or null value leaves assetName null and
                // ToLower throws NullReferenceException. Only the bundle name is lowercased:
                // "FxHit" gives bundle "effect/fxhit" and asset "FxHit".
                assetName = param[0] as string;
                assetBundleName = string.Format("effect/{0}", assetName.ToLower());
                break;
            default:
                // An unhandled type only logs a message and leaves both names as the caller passed
                // them.
                Debug.Log("Unexpected type :" + assetType);
                break;
        }
    }
}
