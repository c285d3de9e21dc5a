/*
 * Builds one course's terrain from a text file and then feeds it out piece by piece. Set passes a
 * DungeonSetData to CreateMap, which splits the file on "<br>" into a base JSON, three raw object
 * JSON strings, gimmick pairs and part JSON lines, and sorts the part lines into a regular list
 * and a goal list. ReadDungeonParts turns those strings into DungeonParts one at a time, joining
 * each new part's lowest-X vertex to the previous part's highest-X vertex and cycling through the
 * active list. Offset keeps a window of parts around the team, and SetReadGoalIndex fixes the map
 * number after which reading switches to the goal list. ReadGimmick hands out each gimmick once
 * the team comes near it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace ASClientOperations
{
    using Room.Event;
    using Room.Game.Base;

    namespace Room
    {
        namespace Game.Base
        {
            /// <summary>
            /// ダンジョンを表すクラス
            /// </summary>
            public class Dungeon : ReuseObject
            {
                //----------基本情報----------
                /// <summary>
                /// ダンジョンのjsonファイルのフォルダ名
                /// </summary>
                private String mDungeonFileDirectory;
                /// <summary> 挑戦可能クラス </summary>
                private uint mDungeonKind;
                /// <summary> チームが走る背景(地形チップ)の種類 </summary>
                private uint mTerrainId;
                ///<summary>クリア対象パーツのIDをまとめた配列。これらからクリア対象パーツを決定して、jsonから読み込む。</summary>
                private ushort[] mDungeonPartsIdArray;

                /// <summary>
                /// These three values come from the startPosX, goalPosX and disableJoin keys of the
                /// file's first segment; mGoalPosX is -1 after Init and SetReadGoalIndex may
                /// overwrite it later.
                /// </summary>
                public float mStartPosX;
                public float mGoalPosX;
                public float mDisableJoin;

                //ギミックの数
                public int mGimmickCnt;

                /// <summary> 重力方向 /// </summary>
                public Vector3 mGravityVector;
                //----------地形チップ----------

                // 初回に読み込まれるDungeonPartsのString配列
                public List<String> mJsonDungeonPartsStringList;
                // 読み込まれるまでのパーツデータ terrains
                public List<DungeonParts> mDungeonPartsList;
                //----------ギミック----------

                public List<DungeonGimmick> mJsonDungeonGimmickList;

                //----------Goal地点の最初に読み込むゴールパーツのリスト----------

                public List<String> mJsonDungeonGoalPartsStringList;

                /// <summary> ダンジョン最初の地形番号　/// </summary>
                public ushort mDungeonSetFrontNumber;
                /// <summary> ダンジョン最後の地形番号 /// </summary>
                public ushort mDungeonSetRearNumber;
                /// <summary> ダンジョンの最後の地形番号  /// </summary>
                public ushort mDungeonNumberLast;
                //実際に読み込んだダンジョンの地形の序所番号
                public int mDungeonPartsReadIndex;
                /// <summary> ゴールパーツを読み込み始める地形番号 /// </summary>
                public int mGoalPartsReadIndex;
                /// <summary> ゴールパーツを読み込んでいるかどうかのフラグ /// </summary>
                public bool mReadGoalFlag;

                /// <summary>
                /// These hold the second, third and fourth "&lt;br&gt;" segments as raw JSON text,
                /// stored without parsing.
                /// </summary>
                public String mFrontObjectJsonString;
                public String mBackObjectJsonString;
                public String mBackGroundObjectJsonString;

                /// <summary>
                /// This is set to true only at the end of a CreateMap that found at least one
                /// regular part and one goal part; Set, Offset and IsCreated depend on it.
                /// </summary>
                private bool mCreateSuccessFlg;
                /// <summary>
                /// This holds the text of the last failure: a parse message, exception text, or the
                /// CheckTerrainVector report.
                /// </summary>
                private String mDebugString;

                /// <summary>最初に読み込むDungeonPartsの個数</summary>
                public static readonly int FirstReadDungeonPartsCount = 10;
                /// <summary> ダンジョンの最後の地形番号から何パーツ後にゴールパーツを読み込むのか</summary>
                public static readonly int ReadGoalIndexMarginCount = 3;
                public uint DungeonKind
                {
                    get { return mDungeonKind; }
                }

                public uint TerrainId { get { return mTerrainId; } }

                public float StartPosition { get { return mStartPosX; } }

                public float GoalPosition
                {
                    get { return mGoalPosX; }
                }

                public float DisableJoin { get { return mDisableJoin; } }

                public Vector3 GravityVector { get { return mGravityVector; } }
                /// <summary>
                /// This returns the live list, not a copy, so callers that add or remove entries
                /// change what Offset and ReadDungeonParts work on.
                /// </summary>
                public List<DungeonParts> DungeonPartsArray { get { return mDungeonPartsList; } }

                /// <summary>
                /// Init sets both numbers to 1. Each part read raises the front number, and each
                /// part dropped by Offset raises the rear number. While the list changes only
                /// through those two methods, front minus rear equals the list count.
                /// </summary>
                public UInt16 DungeonSetFrontNumber { get { return mDungeonSetFrontNumber; } }

                public UInt16 DungeonSetRearNumber { get { return mDungeonSetRearNumber; } }

                public UInt16[] DungeonPartsIdArray { get { return mDungeonPartsIdArray; } }

                public bool ReadGoalFlg { get { return mReadGoalFlag; } }

                public bool IsCreated { get { return mCreateSuccessFlg; } }

                public String DebugString { get { return mDebugString; } }
                /// <summary>
                /// コンストラクタ
                /// </summary>
                public Dungeon()
                {
                    // The collections are created once here and Init only clears them, so a reused
                    // instance keeps the same list objects.
                    mJsonDungeonPartsStringList = new List<string>();
                    mDungeonPartsIdArray = null;
                    mDungeonPartsList = new List<DungeonParts>();
                    mJsonDungeonGimmickList = new List<DungeonGimmick>();
                    mJsonDungeonGoalPartsStringList = new List<string>();
                    mGravityVector = new Vector3();
                }
                /// <summary>
                /// 初期化
                /// </summary>
                public override void Init()
                {
                    mJsonDungeonPartsStringList.Clear();

                    mJsonDungeonGimmickList.Clear();

                    mJsonDungeonGoalPartsStringList.Clear();

                    mDungeonPartsList.Clear();

                    mDungeonFileDirectory = string.Empty;

                    mDungeonPartsIdArray = null;

                    // Map numbers start at 1, and ReadDungeonParts increments before it assigns,
                    // so the first part read gets mapNumber 2.
                    mDungeonSetFrontNumber = 1;
                    mDungeonSetRearNumber = 1;

                    mGravityVector = Vector3.ZERO;

                    mStartPosX = 0.0f;
                    // A value of -1 marks the goal X as not set; SetReadGoalIndex treats a
                    // goalPosX argument of -1 the same way.
                    mGoalPosX = -1.0f;
                    mDisableJoin = 0.0f;

                    mDungeonNumberLast = 1;

                    mGimmickCnt = 0;

                    mTerrainId = 0;

                    mCreateSuccessFlg = false;

                    mDungeonPartsReadIndex = 0;
                    // A value of -1 means no goal index yet. SetReadGoalIndex acts only while this
                    // is -1 or lower, so a second goal index needs an Init in between.
                    mGoalPartsReadIndex = -1;
                    mReadGoalFlag = false;

                    mDebugString = string.Empty;

                    // Base initialisation runs after this class's fields are reset.
                    base.Init();
                }
                /// <summary>
                /// value：生成に必要なデータを流し込む
                /// </summary>
                public override bool Set(object value = null)
                {
                    // Null input fails before the cast; a value that is not a DungeonSetData makes
                    // the cast throw.
                    if (value == null)
                    {
                        return false;
                    }

                    DungeonSetData data = (DungeonSetData)value;

                    mDungeonKind = data.dungeonKind;
                    mTerrainId = data.terrainId;
                    // An empty or null file string skips CreateMap and leaves mCreateSuccessFlg as
                    // it was (false after Init), so Set then returns false.
                    if (data.fileDataString != null && data.fileDataString != String.Empty)
                        CreateMap(data.fileDataString);

                    if (!mCreateSuccessFlg)
                    {
                        return false;
                    }

                    // base.Set runs only after a successful map build.
                    return base.Set(value);
                }
                /// <summary>
                /// 破棄
                /// </summary>
                public override void Release()
                {
                    base.Release();
                }
                /// <summary>
                /// jsonファイルデータからダンジョンのインスタンスを生成
                /// </summary>
                /// <param name="fileDataString">ロードしたjsonファイルデータ</param>
                private void CreateMap(String fileDataString)
                {
                    //dataの分割
                    String[] dungeonStringList = fileDataString.Split(new string[] { "<br>" }, StringSplitOptions.None);

                    //dataの解析
                    int dungeonCnt = 0;

                    Dictionary<String, object> jsonDungeonBase = null;

                    int gimmickIndex = 0;

                    // The segment order is: 0 the base JSON, 1 to 3 the object JSON strings, then
                    // mGimmickCnt pairs of an X line and a JSON line, then part lines. Example:
                    // with gimmickCnt 2, segments 4-5 and 6-7 are gimmicks and parts start at
                    // segment 8.
                    for (int i = 0; i < dungeonStringList.Length; ++i)
                    {
                        //これやった方が管理が一元化されていい感じ
                        dungeonCnt = i + 1;

                        //0行目はダンジョンのベースの情報
                        if (dungeonCnt == 1)
                        {
                            String jsonStr = String.Empty;

                            // A first segment that does not yield a JSON object ends the build as
                            // failed, with the raw text kept in mDebugString.
                            jsonDungeonBase = MiniJSON.Json.Deserialize(dungeonStringList[i]) as Dictionary<String, object>;

                            if (jsonDungeonBase == null)
                            {
                                mDebugString = "jsonDungeonBase is Null.[stringData]" + dungeonStringList[i];

                                mCreateSuccessFlg = false;
                                return;
                            }

                            try
                            {
                                // A missing startPosX, goalPosX or disableJoin key throws, and the
                                // catch below turns that into a failed build; gimmickCnt and
                                // partsIds are optional.
                                mStartPosX = Convert.ToSingle(jsonDungeonBase["startPosX"]);
                                mGoalPosX = Convert.ToSingle(jsonDungeonBase["goalPosX"]);
                                mDisableJoin = Convert.ToSingle(jsonDungeonBase["disableJoin"]);
                                if (jsonDungeonBase.ContainsKey("gimmickCnt"))
                                {
                                    mGimmickCnt = Convert.ToInt32(jsonDungeonBase["gimmickCnt"]);
                                }
                                else
                                {
                                    mGimmickCnt = 0;
                                }
                                //クリア対象パーツのリスト
                                if (jsonDungeonBase.ContainsKey("partsIds"))
                                {
                                    // A partsIds value that is not a JSON array yields null here,
                                    // so the Count access throws into the catch.
                                    List<System.Object> partsIds = jsonDungeonBase["partsIds"] as List<System.Object>;
                                    mDungeonPartsIdArray = new ushort[partsIds.Count];
                                    int cnt = 0;
                                    foreach (var partsId in partsIds)
                                    { 
                                        mDungeonPartsIdArray[cnt]=Convert.ToUInt16(partsId);
                                        ++cnt;
                                    }
                                }
                                // Gravity is not read from the file; Y is set to a fixed value
                                // whenever the base fields parse.
                                mGravityVector.Y = -0.0042;
                                
                            }
                            catch (Exception ex)
                            {
                                // The exception text is kept so callers can read the reason
                                // through DebugString.
                                mDebugString = ex.ToString();

                                mCreateSuccessFlg = false;

                                return;
                            }
                        }
                        //1行目は第一障害物のjson
                        else if (dungeonCnt == 2)
                        {
                            mFrontObjectJsonString = dungeonStringList[i];
                        }
                        //2行目は第ニ障害物のjson
                        else if (dungeonCnt == 3)
                        {
                            mBackObjectJsonString = dungeonStringList[i];
                        }
                        //3行目は背景障害物のjson
                        else if (dungeonCnt == 4)
                        {
                            mBackGroundObjectJsonString = dungeonStringList[i];
                        }
                        //4行目はギミック
                        else if (gimmickIndex < mGimmickCnt)
                        {
                            // Each gimmick consumes two segments: the X line, then, after i is
                            // advanced, the JSON line. This code is outside any try, so a
                            // non-numeric X line makes float.Parse throw out of CreateMap and Set.
                            DungeonGimmick gimmick = new DungeonGimmick();
                            gimmick.x = float.Parse(dungeonStringList[i]);
                            ++i;
                            gimmick.jsonData = dungeonStringList[i];

                            mJsonDungeonGimmickList.Add(gimmick);
                            ++gimmickIndex;
                        }
                        //それ以降はダンジョンパーツ
                        else
                        {
                            // Empty segments, such as the one after a trailing "<br>", are
                            // skipped.
                            if (dungeonStringList[i] != String.Empty && dungeonStringList[i] != null)
                            {
                                Dictionary<String, object> jsonDungeonParts = null;

                                try
                                {
                                    jsonDungeonParts = MiniJSON.Json.Deserialize(dungeonStringList[i]) as Dictionary<String, object>;
                                }
                                catch (Exception)
                                {
                                    jsonDungeonParts = null;
                                }

                                // One unparsable part line fails the whole build. Lines without
                                // partsId, or with a partsId that is not an integer, are dropped
                                // without error.
                                if (jsonDungeonParts == null)
                                {
                                    mCreateSuccessFlg = false;
                                    
                                    return;
                                }

                                if (jsonDungeonParts.ContainsKey("partsId"))
                                {
                                    int id = 0;
                                    bool ret = int.TryParse(jsonDungeonParts["partsId"].ToString(), out id);
                                    if (ret)
                                    {
                                        // These eight IDs go to the goal list, and every other
                                        // integer ID goes to the regular list, each keeping file
                                        // order.
                                        if (id == 107 || id == 108
                                            || id == 207 || id == 208
                                            || id == 307 || id == 308
                                            || id == 407 || id == 408)
                                        {
                                            mJsonDungeonGoalPartsStringList.Add(dungeonStringList[i]);
                                        }
                                        else
                                        {
                                            mJsonDungeonPartsStringList.Add(dungeonStringList[i]);
                                        }
                                    }
                                }
                            }

                        }
                    }

                    //パーツのリストにデータがなかったら失敗とする
                    if (mJsonDungeonPartsStringList.Count <= 0
                        || mJsonDungeonGoalPartsStringList.Count <= 0)
                    {
                        // Both lists must be non-empty, because ReadDungeonParts indexes the
                        // regular list before the goal switch and the goal list after it.
                        mDebugString = "partsList count is 0.";

                        mCreateSuccessFlg = false;

                        return ;
                    }

                    mCreateSuccessFlg = true;
                }

                /// <summary>
                /// パーツを読み込んで、パーツリストに入れる
                /// </summary>
                /// <param name="count">読み込むパーツの数</param>
                /// <returns>1つ以上読み込めたらtrue</returns>
                public bool ReadDungeonParts(int count = 1)
                {
                    // cnt counts finished iterations. A break on an empty list leaves it short,
                    // and cnt 0 makes the method return false; a count of 0 or less also returns
                    // false.
                    int cnt = 0;
                    for (; cnt < count; ++cnt)
                    {
                        // The switch to goal parts happens once, at the start of an iteration,
                        // when a goal index is set and the last map number has reached it.
                        // Example: with goal index 15, the switch happens when mDungeonNumberLast
                        // is 15, before the part that will get mapNumber 16 is read.
                        if (mGoalPartsReadIndex > -1
                            && mDungeonNumberLast >= mGoalPartsReadIndex
                            && mReadGoalFlag == false)
                        {
                            // Reading restarts at the first goal part; from here on only the goal
                            // list is used until Init.
                            mReadGoalFlag = true;

                            //読み込むやつのindex最初からにする
                            mDungeonPartsReadIndex = 0;
                        }

                        String jsonDPStr = String.Empty;

                        if (mReadGoalFlag == true)
                        {
                            if (mJsonDungeonGoalPartsStringList.Count <= 0)
                                break;

                            // mDungeonPartsReadIndex stays in range because it is reset on the
                            // switch and wrapped below after every read.
                            jsonDPStr = mJsonDungeonGoalPartsStringList[mDungeonPartsReadIndex];
                        }
                        else
                        {
                            if (mJsonDungeonPartsStringList.Count <= 0)
                                break;

                            jsonDPStr = mJsonDungeonPartsStringList[mDungeonPartsReadIndex];
                        }

                        String debugStr = String.Empty;

                        Dictionary<String, object> jsonDPParse = null;

                        try
                        {
                            // A parse or SetJsonData failure returns false at once, even if
                            // earlier iterations of this call already added parts.
                            jsonDPParse = MiniJSON.Json.Deserialize(jsonDPStr) as Dictionary<String, object>;
                        }
                        catch (Exception)
                        {
                            jsonDPParse = null;
                        }
                        if (jsonDPParse == null)
                        {
                            return false;
                        }

                        DungeonParts dungeonParts = new DungeonParts();
                        String outputStr = String.Empty;
                        if (!dungeonParts.SetJsonData(jsonDPParse, out outputStr))
                        {
                            mDebugString = outputStr;
                            return false;
                        }

                        if (dungeonParts == null)
                        {
                            return false;
                        }

                        //残っている場合、最終パーツ情報については、位置は絶対位置。
                        //jsonにも絶対位置なのでそのまま保持して、読み込んだときに相対位置にして渡してやる
                        if (mDungeonPartsList.Count > 0)
                        {
                            // Only parts after the first are moved; the first part keeps the
                            // coordinates from its JSON. A part with an empty heightMap is not
                            // moved but still goes through the terrain check.
                            if (dungeonParts.heightMap.Length != 0)
                            {
                                // The min/max indices must be set before MinXVertex is read;
                                // otherwise both would point at vertex 0.
                                dungeonParts.SetMinMaxVertex();

                                Vector2 toriaezuMinXVertex = dungeonParts.MinXVertex;

                                //現在のターゲットのpositionから最小値を引いたベクトル
                                Vector2 placingVector = dungeonParts.position - toriaezuMinXVertex;

                                Vector2 backDungeonMaxXVertex = mDungeonPartsList[mDungeonPartsList.Count - 1].MaxXVertex;

                                Vector2 backDungeonVecFromMaxPosition = backDungeonMaxXVertex - mDungeonPartsList[mDungeonPartsList.Count - 1].position;

                                // The sum reduces to lastMax + (position - minV), so position and
                                // every height vertex shift by lastMax - minV. Example: previous
                                // max vertex (10,2), new min vertex (0,0), position (1,0). The new
                                // position is (11,2), every vertex moves by (10,2), and the new
                                // min vertex lands on (10,2).
                                dungeonParts.position =
                                    new Vector2((mDungeonPartsList[mDungeonPartsList.Count - 1]).position
                                    + backDungeonVecFromMaxPosition
                                    + placingVector);

                                for (int heightIndex = 0; heightIndex < dungeonParts.heightMap.Length; ++heightIndex)
                                {
                                    dungeonParts.heightMap[heightIndex] -= toriaezuMinXVertex;

                                    dungeonParts.heightMap[heightIndex] += backDungeonMaxXVertex;
                                }
                            }

                            var debugTerrainCheckStr = String.Empty;

                            // The previous part's heightMap is compared with the shifted one. A
                            // failed check throws with its report instead of returning false, so
                            // the exception reaches whoever called this method or Offset.
                            bool checkRet = CommonMethods.CheckTerrainVector(
                                eTerrainCheckType.CHECK_V2LIST,
                                mDungeonPartsList[mDungeonPartsList.Count - 1].heightMap,
                                dungeonParts.heightMap,
                                out debugTerrainCheckStr
                                );

                            if (!checkRet)
                            {
                                //形状が不正です。ダンジョンおかしい場合データのエラー
                                mDebugString = debugTerrainCheckStr;
                                throw new Exception(mDebugString);
                            }
                        }

                        // Both counters rise together, and the new part's mapNumber is the
                        // incremented mDungeonNumberLast.
                        ++mDungeonSetFrontNumber;
                        ++mDungeonNumberLast;

                        dungeonParts.mapNumber = mDungeonNumberLast;

                        // Min/max are recomputed after the shift so MinXVertex and MaxXVertex hold
                        // the new positions for the next join and for Offset.
                        dungeonParts.SetMinMaxVertex();

                        // The read index wraps at the end of the active list, so parts repeat in a
                        // cycle. With 5 regular parts, reads go 0, 1, 2, 3, 4, 0, 1 and so on.
                        ++mDungeonPartsReadIndex;

                        //読み込みインデックスが末尾に達したら先頭に戻してループ読み込み

                        if (mReadGoalFlag == true)
                        {
                            if (mDungeonPartsReadIndex == mJsonDungeonGoalPartsStringList.Count)
                            {
                                mDungeonPartsReadIndex = 0;
                            }
                        }
                        else
                        {
                            if (mDungeonPartsReadIndex == mJsonDungeonPartsStringList.Count)
                            {
                                mDungeonPartsReadIndex = 0;

                            }

                        }



                        //マップに追加
                        mDungeonPartsList.Add(dungeonParts);
                    }

                    if (cnt <= 0)
                    {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// ギミックデータを読み込む
                /// </summary>
                /// <param name="minTeamPosXAbs">読み込む範囲の最小値</param>
                /// <param name="maxTeamPosXAbs">読み込む範囲の最大値</param>
                public CommandObjectSetData[] ReadGimmick(double minTeamPosXAbs, double maxTeamPosXAbs)
                {
                    // The lists are created lazily, so the method returns null rather than an
                    // empty array when no gimmick is in range.
                    List<CommandObjectSetData> objDatas = null;
                    List<DungeonGimmick> delGimmicks = null;
                    CommandObjectSetData objData;
                    bool firstRead = true;
                    foreach (var gimmick in mJsonDungeonGimmickList)
                    {
                        // A gimmick is due when its x is at or before maxTeamPosXAbs plus
                        // OutsideAreaBorderLineFrontX. There is no lower bound, so gimmicks
                        // already behind the team also qualify.
                        if (gimmick.x <= (maxTeamPosXAbs + GameParameters.Instance.OutsideAreaBorderLineFrontX))
                        {
                            if (firstRead)
                            { 
                                firstRead = false;
                                objDatas = new List<CommandObjectSetData>();
                                delGimmicks = new List<DungeonGimmick>();
                            }

                            var debugStr = String.Empty;
                            // The gimmick JSON becomes a CommandObjectSetData, and its
                            // commandObjData is then filled according to the command object ID.
                            objData = (CommandObjectSetData)CommonMethods.getObjectFromJson(gimmick.jsonData, typeof(CommandObjectSetData), out debugStr);
                            objData.commandObjData = ReadCommandObjectData(objData);
                            objDatas.Add(objData);
                            // Delivered gimmicks are collected and removed after the loop, because
                            // removing inside the foreach would break enumeration; each gimmick is
                            // therefore returned at most once.
                            delGimmicks.Add(gimmick);
                        }
                    }
                    //読み込んだのを削除
                    if (delGimmicks != null)
                        foreach (var delGimmick in delGimmicks)
                        { mJsonDungeonGimmickList.Remove(delGimmick); }


                    if (objDatas != null)
                        return objDatas.ToArray();
                    else
                        return null;
                }

                /// <summary>
                /// Only EXPLOSION_BOMB gets data, an ExplosionData with its defaults; every other
                /// ID yields null.
                /// </summary>
                private object ReadCommandObjectData(CommandObjectSetData setData)
                {
                    object data = null;
                    var type = setData.commandObjectId;
                    switch (type)
                    {
                        case ASBattleMasterData.CommandObjectID.EXPLOSION_BOMB:
                            data = new ExplosionData();
                            ((ExplosionData)data).SetDefaultData();
                            break;
                    }
                    return data;
                }

                /// <summary>
                /// データの整理
                /// </summary>
                /// <param name="minTeamPosXAbs"></param>
                /// <param name="maxTeamPosXAbs"></param>
                public void Offset(double minTeamPosXAbs, double maxTeamPosXAbs)
                {
                    // Nothing happens until CreateMap has succeeded.
                    if (!mCreateSuccessFlg)
                    {
                        return;
                    }

                    int readIndex = mDungeonPartsList.Count - 1;

                    // At least two parts must be loaded; with zero or one part nothing is added or
                    // removed, so the first parts have to come from a direct ReadDungeonParts
                    // call.
                    if (readIndex > 0)
                    {
                        //読み込んでいるダンジョンを範囲外のX軸を見ている場合読み込む
                        if (mDungeonPartsList[readIndex].MinXVertex.X < (maxTeamPosXAbs + GameParameters.Instance.OutsideAreaBorderLineFrontX))
                        {
                            // A part is added while the last part's min X is short of
                            // maxTeamPosXAbs plus the front border. Each call adds at most one
                            // part and removes at most one, so the window catches up over repeated
                            // calls.
                            ReadDungeonParts(count: 1);
                        }

                        //先頭が走者よりも後ろにあるなら、データを削除
                        if (mDungeonPartsList[0].MaxXVertex.X < (minTeamPosXAbs - GameParameters.Instance.OutsideAreaBorderLineRearX))
                        {
                            // The first part is dropped once its max X lies behind minTeamPosXAbs
                            // minus the rear border, and the rear map number follows.
                            mDungeonPartsList.RemoveAt(0);

                            ++mDungeonSetRearNumber;
                        }
                    }
                }

                /// <summary>
                /// パーツの末尾がループだったらtrueを返す
                /// </summary>
                /// <returns>ループならtrue</returns>
                public bool IsLoopNextParts()
                {
                    //開始地点と同じならTrue
                    if (mDungeonNumberLast+ReadGoalIndexMarginCount == mJsonDungeonPartsStringList.Count)
                    {
                        // This is true when the last map number plus ReadGoalIndexMarginCount
                        // equals the regular part count. Example: with 13 regular parts it holds
                        // at mDungeonNumberLast 10.
                        return true;
                    }

                    return false;
                }

                /// <summary>
                /// ゴールパーツを読み込み始める地形番号とゴール位置を設定する
                /// </summary>
                /// <param name="goalIndex">goalPartsが読み込まれるirndex</param>
                /// <param name="goalPosX">goalがどの位置から始まるか</param>
                public void SetReadGoalIndex(int goalIndex = -1, float goalPosX = -1)
                {
                    // Only the first call after Init takes effect; once a goal index is set, later
                    // calls change nothing.
                    if (mGoalPartsReadIndex <= -1)
                    {
                        if (goalIndex > -1)
                        {
                            mGoalPartsReadIndex = goalIndex;
                        }
                        else
                        {
                            // The default goal index is ReadGoalIndexMarginCount past the last map
                            // number. Example: last 12 gives 15, so parts 13 to 15 are still
                            // regular and goal parts start at 16.
                            mGoalPartsReadIndex = mDungeonNumberLast + ReadGoalIndexMarginCount;
                        }

                        //直接の場所指定があればそれを使う　
                        if (goalPosX > -1)
                        {
                            // An explicit goal X is used as given and skips the simulation below.
                            mGoalPosX = goalPosX;
                        }
                        else
                        {
                            // With no parts loaded and no explicit X, mGoalPosX is left as it was.
                            if (mDungeonPartsList.Count > 0)
                            {
                                DungeonParts lastParts = mDungeonPartsList[mDungeonPartsList.Count - 1];
                                // The upcoming regular parts are built on a copy of the read index
                                // and chained from the last loaded part. They are not added to the
                                // list; they only find where the last regular part before the goal
                                // will end.
                                int partsIndex = mDungeonPartsReadIndex;

                                // The iteration count is the number of regular parts still to come
                                // before the switch. An explicit goalIndex at or below the last
                                // map number gives zero iterations, and the goal X becomes the
                                // last loaded part's max X.
                                int iterations = mGoalPartsReadIndex - mDungeonNumberLast;
                                for (int cnt = 0; cnt < iterations; ++cnt)
                                {
                                    //読み込まれるまでのデータリストにまだデータがある場合は詰め込む
                                    String jsonDPStr = String.Empty;

                                    if (mJsonDungeonPartsStringList.Count > 0)
                                    {
                                        jsonDPStr = mJsonDungeonPartsStringList[partsIndex];
                                    }
                                    else
                                    {
                                        // Any early return in this loop leaves mGoalPartsReadIndex
                                        // already set but mGoalPosX unchanged.
                                        return;
                                    }

                                    String debugStr = String.Empty;

                                    Dictionary<String, object> jsonDPParse = null;

                                    try
                                    {
                                        jsonDPParse = MiniJSON.Json.Deserialize(jsonDPStr) as Dictionary<String, object>;
                                    }
                                    catch (Exception)
                                    {
                                        jsonDPParse = null;
                                    }
                                    if (jsonDPParse == null)
                                    {
                                        return;
                                    }

                                    DungeonParts dungeonParts = new DungeonParts();
                                    String outputStr = String.Empty;
                                    if (!dungeonParts.SetJsonData(jsonDPParse, out outputStr))
                                    {
                                        mDebugString = outputStr;
                                        return;
                                    }

                                    if (dungeonParts == null)
                                    {
                                        return;
                                    }

                                    //データを末尾同士合わせてつなげる形にオフセットさせる。
                                    //残っている場合、最終パーツ情報については、位置は絶対位置。
                                    //jsonにも絶対位置なのでそのまま保持して、読み込んだときに相対位置にして渡してやる
                                    if (dungeonParts.heightMap.Length != 0)
                                    {
                                        // The anchor here is heightMap[0] rather than the min-X
                                        // vertex; SetMinMaxVertex runs for this part only after
                                        // the shift and the check.
                                        var toriaezuMinXVertex = dungeonParts.heightMap[0];

                                        //現在のターゲットのpositionから最小値を引いたベクトル
                                        var placingVector = dungeonParts.position - toriaezuMinXVertex;

                                        var backDungeonMaxXVertex = lastParts.MaxXVertex;

                                        var backDungeonVecFromMaxPosition = backDungeonMaxXVertex - lastParts.position;

                                        dungeonParts.position = new Vector2(lastParts.position + backDungeonVecFromMaxPosition + placingVector);

                                        for (int heightIndex = 0; heightIndex < dungeonParts.heightMap.Length; ++heightIndex)
                                        {
                                            dungeonParts.heightMap[heightIndex] -= toriaezuMinXVertex;

                                            dungeonParts.heightMap[heightIndex] += backDungeonMaxXVertex;
                                        }
                                    }

                                    var debugTerrainCheckStr = String.Empty;

                                    bool checkRet = CommonMethods.CheckTerrainVector(
                                        eTerrainCheckType.CHECK_V2LIST,
                                        lastParts.heightMap,
                                        dungeonParts.heightMap,
                                        out debugTerrainCheckStr
                                        );

                                    if (!checkRet)
                                    {
                                        //形状が不正です。
                                        mDebugString = debugTerrainCheckStr;
                                        // A shape failure throws here just as in ReadDungeonParts.
                                        throw new Exception(mDebugString);
                                    }

                                    //dungeonParts生成後に行う
                                    dungeonParts.SetMinMaxVertex();

                                    // The copied index wraps the same way as
                                    // mDungeonPartsReadIndex, so the simulation follows the order
                                    // real reads will take.
                                    ++partsIndex;

                                    if (partsIndex == mJsonDungeonPartsStringList.Count)
                                    {
                                        partsIndex = 0;
                                    }

                                    // The simulated part becomes the join target for the next
                                    // iteration.
                                    lastParts = dungeonParts;
                                }

                                // The goal X is the highest-X vertex of the last simulated part.
                                mGoalPosX = (float)lastParts.MaxXVertex.X;
                            }
                        }
                    }
                }
                /// <summary>
                /// ダンジョンの最後のパーツを返す
                /// </summary>
                /// <returns>ダンジョンの最後のパーツ。パーツがないならnull</returns>
                public DungeonParts GetLastDungeonParts()
                {
                    // This returns the element at index 0, the end that Offset removes from, or
                    // null when the list is empty.
                    if (mDungeonPartsList.Count > 0)
                    {
                        return mDungeonPartsList[0];
                    }
                    else
                    {
                        return null;
                    }
                }

            }

            [DataContract]
            public class DungeonParts
            {
                /// <summary>
                /// mapNumber is not a DataMember, so it is left out of data-contract serialization.
                /// ReadDungeonParts assigns it, and the sync event carries it.
                /// </summary>
                public UInt16 mapNumber;

                [DataMember(Name = "partsId")]
                public UInt64 partsId;

                [DataMember(Name = "pos")]
                public Vector2 position;

                [DataMember(Name = "sca")]
                public Vector2 scale;

                [DataMember(Name = "rot")]
                public float rotate;

                /// <summary>
                /// These are the terrain vertices; ReadDungeonParts and SetReadGoalIndex shift them
                /// into place when joining parts.
                /// </summary>
                [DataMember(Name = "hm")]
                public Vector2[] heightMap;

                //探すのを楽にする。初めからセットする。
                private int mMinXVertexIndex;
                /// <summary>
                /// Both indices default to 0, so MinXVertex and MaxXVertex return vertex 0 until
                /// SetMinMaxVertex has run.
                /// </summary>
                private int mMaxXVertexIndex;

                public Vector2 MinXVertex
                {
                    get { return heightMap[mMinXVertexIndex]; }
                }
                public Vector2 MaxXVertex
                {
                    get { return heightMap[mMaxXVertexIndex]; }
                }

                /// <summary>
                /// GetFirstVertex and GetLastVertex use array order, not X order, and throw on an
                /// empty heightMap.
                /// </summary>
                public Vector2 GetFirstVertex()
                {
                    return heightMap[0];
                }
                public Vector2 GetLastVertex()
                {
                    return heightMap[heightMap.Length-1];
                }

                /// <summary>
                /// jsonデータからパーツ情報を設定する
                /// </summary>
                /// <param name="jsonData">パーツのjsonデータ</param>
                /// <param name="debugStr">失敗時の例外情報</param>
                /// <returns>成功したらtrue</returns>
                public bool SetJsonData(Dictionary<String, object> jsonData, out String debugStr)
                {
                    debugStr = String.Empty;

                    // Every field is read inside one try. A missing key, a pos or sca that is not
                    // an object, an hm that is not an array, or a non-numeric value throws and is
                    // reported as false with the exception text. Fields set before the failure
                    // keep their new values.
                    try
                    {
                        //partsIdの設定
                        partsId = Convert.ToUInt64(jsonData["partsId"]);

                        //positionの設定
                        {
                            var position = jsonData["pos"] as Dictionary<String, object>;
                            this.position.X = Convert.ToDouble(position["x"]);
                            this.position.Y = Convert.ToDouble(position["y"]);
                        }

                        //scaleの設定
                        {
                            var scale = jsonData["sca"] as Dictionary<String, object>;
                            this.scale.X = Convert.ToDouble(scale["x"]);
                            this.scale.Y = Convert.ToDouble(scale["y"]);
                        }

                        //rotate
                        rotate = Convert.ToSingle(jsonData["rot"]);


                        //heightMap
                        {
                            List<System.Object> heightList = jsonData["hm"] as List<System.Object>;
                            heightMap = new Vector2[heightList.Count];
                            for (int cnt = 0; cnt < heightList.Count; ++cnt)
                            {
                                var height = heightList[cnt] as Dictionary<String, object>;
                                heightMap[cnt].X = Convert.ToDouble(height["x"]);
                                heightMap[cnt].Y = Convert.ToDouble(height["y"]);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        debugStr = exp.ToString();
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// heightMapから最小および最大座標を決める。
                /// </summary>
                public void SetMinMaxVertex()
                {
                    // Large sentinels start the scan, and the strict comparisons keep the first
                    // index on ties. Example: X values 0, 5, 5, -1 give min index 3 and max index
                    // 1.
                    double minX = 9999999.9;
                    int minIndex = -1;
                    double maxX = -9999999;
                    int maxIndex = -1;

                    for(int cnt = 0; cnt < heightMap.Length; ++cnt)
                    {
                        if(heightMap[cnt].X < minX)
                        {
                            minX = heightMap[cnt].X;
                            minIndex = cnt;
                        }

                        if(heightMap[cnt].X > maxX)
                        {
                            maxX = heightMap[cnt].X;
                            maxIndex = cnt;
                        }
                    }

                    //見つかったら代入
                    if(maxIndex >= 0 && minIndex >= 0)
                    {
                        // An empty heightMap finds no index, so the previous indices are kept.
                        mMinXVertexIndex = minIndex;
                        mMaxXVertexIndex = maxIndex;
                    }
                }

                /// <summary>
                /// A new heightMap array is built with a new Vector2 per vertex, so the event and
                /// this part do not share the array.
                /// </summary>
                public EventDungeonPartsSync GetEventDungeonPartsSync()
                {
                    EventDungeonPartsSync eventData = new EventDungeonPartsSync();
                    eventData.mapNumber = mapNumber;
                    eventData.partsId = partsId;
                    eventData.position = position;
                    eventData.scale = scale;
                    eventData.rotate = rotate;
                    eventData.heightMap = new Vector2[heightMap.Length];
                    for (int i = 0; i < heightMap.Length; ++i)
                    {
                        eventData.heightMap[i] = new Vector2(heightMap[i]);
                    }
                    return eventData;
                }
                public void SetPartsData(EventDungeonPartsSync data)
                {
                    mapNumber = data.mapNumber;
                    partsId = data.partsId;
                    position = data.position;
                    scale = data.scale;
                    rotate = data.rotate;
                    heightMap = new Vector2[data.heightMap.Length];
                    for (int i = 0; i < data.heightMap.Length; ++i)
                    {
                        heightMap[i] = new Vector2(data.heightMap[i]);
                    }

                    // The min/max indices are not part of the event, so they are recomputed from
                    // the received heightMap.
                    SetMinMaxVertex();

                }
            }

            /// <summary>
            /// A gimmick waiting to be delivered: ReadGimmick compares x with the team's front, and
            /// jsonData is the raw CommandObjectSetData JSON.
            /// </summary>
            public class DungeonGimmick
            {
                public double x;
                public String jsonData;
            }

            
        }
    }
}
