/*
 * Builds and scrolls a side-view battle map made of ground chips, three decoration layers
 * (background, back and front) and a goal model. The chips come from the dungeon's part list, and
 * the layers come from master data. SetDatas supplies the dungeon and parses the layer tables.
 * Load then fetches missing resources one at a time in a coroutine, FirstSetup moves layer entries
 * forward to the camera, and UpdateObject is called repeatedly to rebuild what is in range. Layers
 * scroll at different rates through a shift of (camera X + OffsetX) * (1 - speedRate), and live
 * objects are reused by number through the shared mCacheList.
 */
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.UI;

public class BattleMap : MonoBehaviour
{
    /// <summary>
    /// Key of the ground chip layer; chips have resources and live objects under this key but no
    /// master table.
    /// </summary>
    private const byte MAP_CHIP_INDEX = (byte)eObjectType.MapChip;

    /// <summary>
    /// Layer keys shared by the three dictionaries, mEndPosXArray and rootList; the values run 0 to
    /// 3 and MaxCount sizes the arrays.
    /// </summary>
    enum eObjectType : byte
    {
        MapChip = 0,
        Background,
        BackObject,
        FrontObject,
        MaxCount,
    }

    /// <summary>コルーチン</summary>
    private Coroutine mLoadCoroutine;

    /// <summary>
    /// Parents for created objects: index 0 holds chips and indexes 1 to 3 hold the layer with that
    /// eObjectType value, so four entries are needed.
    /// </summary>
    [SerializeField]
    private List<Transform> rootList;

    /// <summary>
    /// Master entries per layer, keys 1 to 3 only, filled by SetDatas; entries are shifted in
    /// place, so their positions keep growing as the map scrolls.
    /// </summary>
    private Dictionary<byte, MasterMapObjectData[]> mMstDict;
    /// <summary>
    /// Loaded resources per key, appended by LoadCoroutine and released by DeleteObject.
    /// </summary>
    private Dictionary<byte, List<ResourceObj>> mResDict;
    /// <summary>
    /// Live objects per key; after each update a list holds exactly the objects that update kept.
    /// </summary>
    private Dictionary<byte, List<BattleObject>> mMapObjectDict;
    private GameObject mObjGoal;
    private List<UVAnimController> m_UVAnimationList = new List<UVAnimController>();
    private string mLoadAssetBundleGoalModelName;
    private List<string> mAssetNameList = new List<string>();
    /// <summary>
    /// Wrap distance per layer: the x of the last master entry's position, recorded by
    /// FirstSetupMapObject and added to an entry each time it is moved ahead.
    /// </summary>
    private float[] mEndPosXArray = new float[(byte)eObjectType.MaxCount];
    /// <summary>
    /// Scratch list shared by UpdateMapChip and UpdateMapObject; each fills it with the objects it
    /// keeps and empties it before returning.
    /// </summary>
    private List<BattleObject> mCacheList = new List<BattleObject>(32);
    private Dungeon mDungeon;
    public int DebugMapChipCount;
    public int DebugMapFrontObjectCount;
    public int DebugMapBackObjectCount;

    /// <summary>
    /// Creates an empty resource list and live-object list for every key 0 to 3, so later lookups
    /// by key need no existence check; mMstDict stays empty until SetDatas.
    /// </summary>
    void Awake()
    {
        var objectTypeMaxCount = (byte)eObjectType.MaxCount;
        mMstDict = new Dictionary<byte, MasterMapObjectData[]>();
        mResDict = new Dictionary<byte, List<ResourceObj>>();
        mMapObjectDict = new Dictionary<byte, List<BattleObject>>();
        for (byte i = 0; i < objectTypeMaxCount; i++)
        {
            mResDict.Add(i, new List<ResourceObj>());
            mMapObjectDict.Add(i, new List<BattleObject>());
        }
    }

    // Use this for initialization
    void Start()
    {
        this.transform.SetLayer("3D");
    }

    // Update is called once per frame
    void Update()
    {
        // Live object counts shown for inspection; the background layer has no counter.
        DebugMapChipCount = mMapObjectDict[MAP_CHIP_INDEX].Count;
        DebugMapFrontObjectCount = mMapObjectDict[(byte)eObjectType.FrontObject].Count;
        DebugMapBackObjectCount = mMapObjectDict[(byte)eObjectType.BackObject].Count;
    }

    /// <summary>
    /// Must run before FirstSetup, Load and UpdateObject, which all read mDungeon or mMstDict; each
    /// string is parsed by its own layer's master class.
    /// </summary>
    public void SetDatas(Dungeon dungeon, string frontObjectJsonString, string backObjectJsonString, string backGroundObjectJsonString)
    {
        mDungeon = dungeon;
        mMstDict[(byte)eObjectType.BackObject] = MasterMapBackObject.GetData(backObjectJsonString);
        mMstDict[(byte)eObjectType.FrontObject] = MasterMapFrontObject.GetData(frontObjectJsonString);
        mMstDict[(byte)eObjectType.Background] = MasterMapBackground.GetData(backGroundObjectJsonString);
    }

    public void FirstSetup()
    {
        // The first part's left edge is the reference for all setup, so nothing happens when the
        // dungeon has no parts.
        if (mDungeon.DungeonPartsArray != null && mDungeon.DungeonPartsArray.Count > 0)
        {
            // Same rate and offset pairs as UpdateObject; a lower rate gives a larger camera-based
            // shift, so that layer appears farther away.
            FirstSetupMapObject(eObjectType.Background, 0.25f, 40.0f);
            FirstSetupMapObject(eObjectType.BackObject, 0.5f, 20.0f);
            FirstSetupMapObject(eObjectType.FrontObject, 1.0f, 10.0f);
        }
    }
    /// <summary>
    /// Example: camera X + OffsetX = 100 gives posX 75 for Background (rate 0.25) and 0 for
    /// FrontObject (rate 1.0). Every entry is moved right by the wrap distance until the last
    /// entry's right edge plus posX passes the first chip's left edge. With a wrap of 50, a right
    /// edge of 10, posX 0 and a chip edge at 100, the edge goes 10, 60, 110, so two passes run.
    /// info is the last array entry itself, so each pass advances the loop condition.
    /// </summary>
    private void FirstSetupMapObject(eObjectType objType, float speedRate, float invisibleOffset)
    {
        var offsetX = SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
        var posX = (BattleCamera.Instance.transform.GetWorldPosX() + offsetX) * (1.0f - speedRate);
        var mapChip = mDungeon.DungeonPartsArray[0];
        var mMasterArray = mMstDict[(byte)objType];
        var info = mMasterArray[mMasterArray.Length - 1];
        mEndPosXArray[(byte)objType] = info.position.x;
        while (info.heightMap[1].x + posX <= mapChip.heightMap[0].X)
        {
            for (int i = 0; i < mMasterArray.Length; i++)
            { 
                var data = mMasterArray[i];
                var conf = data.position;
                data.AddPosition(new Vector3(mEndPosXArray[(byte)objType], conf.y, conf.z));
                data.heightMap[0].x += mEndPosXArray[(byte)objType];
                data.heightMap[1].x += mEndPosXArray[(byte)objType];
            }
        }
    }
    /// <summary>
    /// Moves ahead by one wrap distance only the entries whose right edge plus posX is at or left
    /// of the first chip's left edge. Entries still in range keep their place.
    /// </summary>
    private void UpdateMstMapObject(eObjectType objType, float speedRate, float invisibleOffset)
    {
        var offsetX = SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
        var posX = (BattleCamera.Instance.transform.GetWorldPosX() + offsetX) * (1.0f - speedRate);
        var mapChip = mDungeon.DungeonPartsArray[0];
        var mMasterArray = mMstDict[(byte)objType];
        var info = mMasterArray[mMasterArray.Length - 1];
        for (int index = 0; index < mMasterArray.Length; index++)
        {
            if (mMasterArray[index].heightMap[1].x + posX <= mapChip.heightMap[0].X)
            {
                var data = mMasterArray[index];
                var conf = data.position;
                data.AddPosition(new Vector3(mEndPosXArray[(byte)objType], conf.y, conf.z));
                data.heightMap[0].x += mEndPosXArray[(byte)objType];
                data.heightMap[1].x += mEndPosXArray[(byte)objType];
            }
        }
    }
    /// <summary>
    /// A call made while a load is still running is ignored; onComplete runs only when the
    /// coroutine finishes.
    /// </summary>
    public void Load(System.Action onComplete)
    {
        if (mLoadCoroutine != null)
        {
            return;
        }
        mLoadCoroutine = StartCoroutine(LoadCoroutine(onComplete));
    }

    IEnumerator LoadCoroutine(System.Action onComplete)
    {
        // Distinct part IDs with no resource of that ID yet, so a repeated Load only fetches new
        // parts; ToList fixes the set before any load appends to mResDict.
        IEnumerable<ulong> mapChipList = mDungeon.DungeonPartsIdArray.Select(dat => (ulong)dat).Distinct().Where(id => mResDict[MAP_CHIP_INDEX].Exists(r => r.GetResourceID() == (uint)id) == false);

        List<ulong> mapChipList2 = mapChipList.ToList();

        if (mapChipList2.Count > 0)
        {
            for (int index = 0; index < mapChipList2.Count; index++)
            {
                Coroutine task;
                // The requests run one after another, because each request's coroutine is awaited
                // before the next one starts; the callback files the result under the chip key.
                task = StartCoroutine(TorokkoResource.SetResourceRequestAndLoad(6, (uint)mapChipList2[index], SingletonMonoBehaviour<BattleManager>.Instance.dungeonData.modelId, string.Empty,
                    (asset) =>
                    {
                        mResDict[MAP_CHIP_INDEX].Add(asset);
                    }));

                yield return task;
            }
        }
        // Same filtering for the background layer, using the partsId of its master entries.
        var backgroundList = mMstDict[(byte)eObjectType.Background].Select(dat => (ulong)dat.partsId).Distinct().Where(id => mResDict[(byte)eObjectType.Background].Exists(r => r.GetResourceID() == (uint)id) == false);

        List<ulong> backgroundList2 = backgroundList.ToList();

        if (backgroundList2.Count > 0)
        {
            for (int index = 0; index < backgroundList2.Count; index++)
            {
                Coroutine task;
                // This call passes each distinct background id as the resource id, one request
                // per id.
                task = StartCoroutine(TorokkoResource.SetResourceRequestAndLoad(7, (uint)backgroundList2[index], SingletonMonoBehaviour<BattleManager>.Instance.dungeonData.modelId, string.Empty,
                    (asset) =>
                    {
                        mResDict[(byte)eObjectType.Background].Add(asset);
                    }));

                yield return task;
            }
        }

        // Same filtering for the back object layer.
        var backObjectList = mMstDict[(byte)eObjectType.BackObject].Select(dat => (ulong)dat.partsId).Distinct().Where(id => mResDict[(byte)eObjectType.BackObject].Exists(r => r.GetResourceID() == (uint)id) == false);

        List<ulong> backObjectList2 = backObjectList.ToList();

        if (backObjectList2.Count > 0)
        {
            for (int index = 0; index < backObjectList2.Count; index++)
            {
                Coroutine task;
                task = StartCoroutine(TorokkoResource.SetResourceRequestAndLoad(8, (uint)backObjectList2[index], SingletonMonoBehaviour<BattleManager>.Instance.dungeonData.modelId, string.Empty,
                    (asset) =>
                    {
                        mResDict[(byte)eObjectType.BackObject].Add(asset);
                    }));

                yield return task;
            }
        }

        // Front objects use the same request code as back objects but are checked only against
        // their own list, so a part used by both layers is loaded once for each layer.
        var frontObjectList = mMstDict[(byte)eObjectType.FrontObject].Select(dat => (ulong)dat.partsId).Distinct().Where(id => mResDict[(byte)eObjectType.FrontObject].Exists(r => r.GetResourceID() == (uint)id) == false);

        List<ulong> frontObjectList2 = frontObjectList.ToList();

        if (frontObjectList2.Count > 0)
        {
            for (int index = 0; index < frontObjectList2.Count; index++)
            {
                Coroutine task;
                task = StartCoroutine(TorokkoResource.SetResourceRequestAndLoad(8, (uint)frontObjectList2[index], SingletonMonoBehaviour<BattleManager>.Instance.dungeonData.modelId, string.Empty,
                    (asset) =>
                    {
                        mResDict[(byte)eObjectType.FrontObject].Add(asset);
                    }));

                yield return task;
            }
        }

        // ゴール
        if (mObjGoal == null)
        {
            // The goal is loaded only while mObjGoal is null, so later Loads keep the existing
            // instance.
            object task;
            task = StartCoroutine(TorokkoResource.LoadAssets((assetBundleName, asset) =>
                {
                    if (!string.IsNullOrEmpty(mLoadAssetBundleGoalModelName))
                    {
                        //次リエスト時にアセットバンドルのゴール解放(これはUnload(false)なのでゴールオブジェクトの状態保持)
                        TorokkoResource.Release(mLoadAssetBundleGoalModelName);
                        mLoadAssetBundleGoalModelName = null;
                    }
                    // The bundle name is kept so the next goal load can release it.
                    mLoadAssetBundleGoalModelName = assetBundleName;
                    // Starts inactive under this map; UpdateMapChip activates and places it once a
                    // chip containing the goal position is built.
                    mObjGoal = Instantiate(asset);
                    mObjGoal.SetActive(false);
                    mObjGoal.transform.SetParent(this.transform, false);
                    mObjGoal.transform.SetLayer("3D");
                    var controller = mObjGoal.GetComponent<UVAnimController>();
                    if (controller != null)
                    {
                        // Initial speed is SlowRate * MasterPlaySpeed; registering the controller
                        // lets SetSpeedRate change it later.
                        controller.SetSpeed(SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed);
                        m_UVAnimationList.Add(controller);
                    }
                    if(mObjGoal!=null)
                    {
                        foreach (Renderer r in mObjGoal.GetComponentsInChildren<Renderer>(true))
                        {
                            for (int index = 0; index < r.materials.Length; index++)
                            {
                                Material mtr = r.materials[index];
                                // Each material's shader, including those on inactive children, is
                                // replaced by the one ShaderConst returns for the current shader
                                // name.
                                mtr.shader = ShaderConst.GetShader(mtr.shader.name);
                            }
                        }
                    }
                }, (error) =>
                {
                    SingletonMonoBehaviour<BattleManager>.Instance.OnLoadResourceErrorListener(error);
                }
                , eAssetType.Goal, this.gameObject, SingletonMonoBehaviour<BattleManager>.Instance.dungeonData.modelId));

            yield return task;
        }

        if (onComplete != null)
        {
            onComplete();
        }
        // Cleared only after onComplete runs, so a Load call made from inside onComplete is
        // ignored.
        mLoadCoroutine = null;
    }

    /// <summary>
    /// Does nothing until SetDatas has supplied a dungeon; UpdateMapObject also reads the first and
    /// last part, so the part list must not be empty.
    /// </summary>
    public void UpdateObject()
    {
        if (mDungeon != null)
        {
            UpdateMapChip();
            UpdateMapObject(eObjectType.Background, 0.25f, 40.0f);
            UpdateMapObject(eObjectType.BackObject, 0.5f, 20.0f);
            UpdateMapObject(eObjectType.FrontObject, 1.0f, 10.0f);
        }
    }

    /// <summary>
    /// Returns the first non-null, non-error resource with the ID, or null, and a null is passed on
    /// to the object as is.
    /// </summary>
    private ResourceObj FindResource(List<ResourceObj> list, uint id)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            var resource = list[i];
            if (resource == null)
            {
                continue;
            }
            if (resource.IsError() == false && resource.GetResourceID() == id)
            {
                return resource;
            }
        }
        return null;
    }

    /// <summary>
    /// Casts every entry to BattleMapChip and returns the first match, so this list must hold only
    /// chips.
    /// </summary>
    private BattleMapChip FindMapChip(List<BattleObject> list, int mapNumber)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            var mapChip = (BattleMapChip)list[i];
            if (mapChip.mapNumber == mapNumber)
            {
                return mapChip;
            }
        }
        return null;
    }

    private BattleMapObject FindMapObject(List<BattleObject> list, int number)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            var mapChip = (BattleMapObject)list[i];
            if (mapChip.number == number)
            {
                return mapChip;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when no entry has the number.
    /// </summary>
    private MasterMapObjectData FindMasterMapData(MasterMapObjectData[] list, int number)
    {
        for (int index = 0; index < list.Length; ++index)
        {
            MasterMapObjectData mapData = list[index];
            if (mapData.number == number)
            {
                return mapData;
            }
        }
        return null;
    }
    /// <summary>
    /// Each dungeon part reuses the live chip with the same mapNumber, taking it out of the live
    /// list, or gets a new one, and kept chips collect in mCacheList. Chips still left in the live
    /// list matched no part and are destroyed.
    /// </summary>
    private void UpdateMapChip()
    {
        var ResourceArray = mResDict[MAP_CHIP_INDEX];
        var mapChipArray = mMapObjectDict[MAP_CHIP_INDEX];
        var parent = rootList[0];

        for (int index = 0; index < mDungeon.DungeonPartsArray.Count; ++index)
        {
            DungeonParts data = mDungeon.DungeonPartsArray[index];
            // Can be null if the part's load failed or Load has not run.
            ResourceObj resource = FindResource(ResourceArray, (uint)data.partsId);
            BattleMapChip mapChip = FindMapChip(mapChipArray, data.mapNumber);
            if (mapChip != null)
            {
                mapChipArray.Remove(mapChip);
            }
            else
            {
                mapChip = BattleMapChip.CreateObject();
            }
            mapChip.SetDatas(parent, resource, data);
            mapChip.UpdateObject();

            var beginX = data.GetFirstVertex().X;
            var endX = data.GetLastVertex().X;
            // Example: a chip spanning x 10 to 30 and a goal at 25 match, because 25.1 lies within
            // 10 to 30.
            if (beginX <= mDungeon.GoalPosition + 0.1f && mDungeon.GoalPosition + 0.1f <= endX)
            {
                mObjGoal.SetActive(true);
                mObjGoal.transform.AttachParent(mapChip.transform);
                // Sets the goal's x relative to the chip's midpoint: 25 - 10 - (30 - 10) / 2 = 5.
                mObjGoal.transform.SetPosX((float)(mDungeon.GoalPosition - beginX - (float)(endX - beginX) / 2.0f));
                mObjGoal.transform.SetRotY(180.0f);
            }
            mCacheList.Add(mapChip);

        }
        // These chips matched no part in this update; they are destroyed at once, walking
        // backwards.
        for (var i = mapChipArray.Count - 1; i >= 0; --i)
        {
            var mapChip = mapChipArray[i];
            mapChip.DeleteObject();
            DestroyImmediate(mapChip.gameObject);
        }
        // The live list becomes the kept chips, and the cache is emptied for UpdateMapObject.
        mapChipArray.Clear();
        mapChipArray.AddRange(mCacheList);
        mCacheList.Clear();


    }

    /// <summary>
    /// Only entries that overlap the span from the first part's left edge to the last part's right
    /// edge, after the posX shift, get objects; others are matched and reused by number as with
    /// chips.
    /// </summary>
    private void UpdateMapObject(eObjectType objType, float speedRate, float invisibleOffset)
    {
        var offsetX = SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
        var posX = (BattleCamera.Instance.transform.GetWorldPosX() + offsetX) * (1.0f - speedRate);

        var mapChipBegin = mDungeon.DungeonPartsArray[0].heightMap[0].X;
        var mapChipEnd = mDungeon.DungeonPartsArray[mDungeon.DungeonPartsArray.Count - 1].heightMap[1].X;

        var mMasterArray = mMstDict[(byte)objType];
        var ResourceArray = mResDict[(byte)objType];
        var mapObjectArray = mMapObjectDict[(byte)objType];

        var info = mMasterArray[mMasterArray.Length - 1];
        var parent = rootList[(byte)objType];

        for (var i = 0; i < mMasterArray.Length; i++)
        {
            var data = mMasterArray[i];

            // Example: an entry spanning x 0 to 5 with posX 75 lies at 75 to 80; with parts
            // spanning 90 to 200, 80 < 90, so it is skipped and any live object it had is
            // destroyed below.
            if (data.heightMap[1].x + posX < mapChipBegin || data.heightMap[0].x + posX > mapChipEnd)
            {
                continue;
            }

            ResourceObj resource = FindResource(ResourceArray, data.partsId);
            BattleMapObject mapObject = FindMapObject(mapObjectArray, data.number);
            if (mapObject != null)
            {
                mapObjectArray.Remove(mapObject);
            }
            else
            {
                mapObject = BattleMapObject.CreateObject();
            }
            // posX and invisibleOffset are passed on for BattleMapObject to apply.
            mapObject.SetDatas(parent, resource, data, posX, invisibleOffset);
            mapObject.UpdateObject();
            mCacheList.Add(mapObject);
        }
        // Each destroyed object triggers one UpdateMstMapObject pass, whether it left on the left
        // or the right; a pass only moves entries that are past the left edge.
        for (var i = mapObjectArray.Count - 1; i >= 0; --i)
        {
            var mapObject = mapObjectArray[i];
            MasterMapObjectData info2 = FindMasterMapData(mMasterArray, ((BattleMapObject)mapObject).number);
            Vector3 loc = info2.position;
            mapObject.DeleteObject();
            DestroyImmediate(mapObject.gameObject);
            //再生成
            UpdateMstMapObject(objType, speedRate, invisibleOffset);
        }
        mapObjectArray.Clear();
        mapObjectArray.AddRange(mCacheList);
        mCacheList.Clear();
    }

    /// <summary>
    /// Releases every loaded resource under all four keys and stops a pending load, so its
    /// onComplete never runs. It then releases each name in mAssetNameList.
    /// </summary>
    public void DeleteObject()
    {
        foreach (KeyValuePair<byte, List<ResourceObj>> pair in mResDict)
        {
            var resourceArray = pair.Value;
            foreach (ResourceObj resource in resourceArray)
            {
                resource.Release();
            }
            resourceArray.Clear();
        }

        //コルーチンストップ
        if (mLoadCoroutine != null)
        {
            StopCoroutine(mLoadCoroutine);
            mLoadCoroutine = null;
        }

        for (int index = 0; index < mAssetNameList.Count; index++)
        {
            TorokkoResource.Release(mAssetNameList[index]);
        }
        mAssetNameList.Clear();
    }

    /// <summary>
    /// Forwards the rate to back and front layer objects and to registered UV controllers,
    /// replacing their earlier speed; background objects and chips are not updated here.
    /// </summary>
    public void SetSpeedRate(float speedRate)
    {
        var backObjArray = mMapObjectDict[(byte)eObjectType.BackObject];
        for (int i = 0; i < backObjArray.Count; i++)
        {
            var mapObject = (BattleMapObject)backObjArray[i];
            mapObject.SetSpeedRate(speedRate);
        }
        var frontObjArray = mMapObjectDict[(byte)eObjectType.FrontObject];
        for (int i = 0; i < frontObjArray.Count; i++)
        {
            var mapObject = (BattleMapObject)frontObjArray[i];
            mapObject.SetSpeedRate(speedRate);
        }
        for (int i = 0; i < m_UVAnimationList.Count; i++)
        {
            m_UVAnimationList[i].SetSpeed(speedRate);
        }
    }

    /// <summary>
    /// Null until the goal load callback has run.
    /// </summary>
    public GameObject GetGoalObject()
    {
        return mObjGoal;
    }
}
