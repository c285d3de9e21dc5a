/*
 * Treasure-chest asset table parsed from JSON. It holds a list of dungeons, each with a list of
 * chests, and each chest points at bundle data for the chest and for its light. After
 * deserialization each level builds a dictionary: dungeons keyed by kind, chests keyed by type.
 * GetTreasureData resolves the dungeon first, then the chest, and returns null if either is
 * missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Treasure.json【非公開クラス】.
/// </summary>
[Serializable]
public class TreasureJsonData : ISerializationCallbackReceiver
{
    /// <summary>宝箱の種類(treasureType). 通常0, レア1</summary>
    public const byte TYPE_TREASURE_NORMAL = 0;
    /// <summary>
    /// These values are compared against TreasureData.TreasureType when a chest is looked up.
    /// </summary>
    public const byte TYPE_TREASURE_RARE = 1;

    /// <summary>
    /// Dungeonデータ.
    /// </summary>
    [SerializeField]
    DungeonData[] dungeonList;

    /// <summary>
    /// Rebuilt from dungeonList on every deserialization and read by GetDungeonData.
    /// </summary>
    Dictionary<ulong, DungeonData> mDungeonDict = new Dictionary<ulong, DungeonData>();

    #region ISerializationCallbackReceiver 実装
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        mDungeonDict.Clear();
        for (int i = 0; i < dungeonList.Length; ++i)
        {
            DungeonData data = dungeonList[i];
            // Indexer assignment means a duplicate dungeonKind replaces the earlier entry, so the
            // last one wins. A null dungeonList throws at Length.
            mDungeonDict[data.DungeonKind] = data;
        }
    }
    #endregion //ISerializationCallbackReceiver 実装

    /// <summary>
    /// Private; outside code goes through GetTreasureData.
    /// </summary>
    DungeonData GetDungeonData(ulong dungeonKind)
    {
        if (mDungeonDict.ContainsKey(dungeonKind) == true)
            return mDungeonDict[dungeonKind];
        return null;
    }

    /// <summary>
    /// For example, GetTreasureData(3, TYPE_TREASURE_RARE) returns null if there is no dungeon of
    /// kind 3, or if that dungeon has no chest of type 1.
    /// </summary>
    public TreasureData GetTreasureData(ulong dungeonKind, byte treasureType)
    {
        DungeonData t = GetDungeonData(dungeonKind);
        if (t != null)
            return t.GetTreasureData(treasureType);
        return null;
    }

    /// <summary>
    /// ダンジョンデータ.
    /// </summary>
    [Serializable]
    public class DungeonData : ISerializationCallbackReceiver
    {
        /// <summary>
        /// ダンジョン種別.
        /// </summary>
        [SerializeField]
        ulong dungeonKind;
        /// <summary>
        /// ダンジョン種別.
        /// </summary>
        public ulong DungeonKind { get { return dungeonKind; } }

        /// <summary>
        /// 宝箱リスト.
        /// </summary>
        [SerializeField]
        TreasureData[] treasureList;

        /// <summary>
        /// Per-dungeon chest map built from treasureList in this class's OnAfterDeserialize.
        /// </summary>
        Dictionary<byte, TreasureData> mTreasureDict = new Dictionary<byte, TreasureData>();

        /// <summary>
        /// Parameterless constructor used for deserialization; the fields stay at these values
        /// until JSON fills them.
        /// </summary>
        public DungeonData()
        {
            dungeonKind = 0;
            treasureList = null;
        }

        #region ISerializationCallbackReceiver 実装
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            mTreasureDict.Clear();
            // Same rule as the outer map: duplicate treasureType entries overwrite earlier ones,
            // and a null treasureList throws.
            for (int i = 0; i < treasureList.Length; ++i)
            {
                TreasureData data = treasureList[i];
                mTreasureDict[data.TreasureType] = data;
            }
        }
        #endregion //ISerializationCallbackReceiver 実装

        public TreasureData GetTreasureData(byte treasureType)
        {
            if (mTreasureDict.ContainsKey(treasureType) == true)
                return mTreasureDict[treasureType];
            return null;
        }
    }

    /// <summary>
    /// 宝箱データ.
    /// </summary>
    [Serializable]
    public class TreasureData
    {
        /// <summary>
        /// 宝箱種別.
        /// </summary>
        [SerializeField]
        byte treasureType;
        /// <summary>
        /// Chest bundle, returned by GetTreasureBundleData.
        /// </summary>
        [SerializeField]
        BundleData treasure;
        /// <summary>
        /// Light bundle, returned by GetLightBundleData. Both bundles stay null unless the JSON
        /// supplies them.
        /// </summary>
        [SerializeField]
        BundleData light;

        public TreasureData()
        {
            treasureType = 0;
            treasure = null;
            light = null;
        }

        /// <summary>
        /// 宝箱種別.
        /// </summary>
        public byte TreasureType { get { return treasureType; } }

        public BundleData GetTreasureBundleData() { return treasure;}
        public BundleData GetLightBundleData() { return light; }
    }

    /// <summary>
    /// Bundle読み込みに使うデータ.
    /// </summary>
    [Serializable]
    public class BundleData
    {
        /// <summary>
        /// リソース種別.
        /// </summary>
        [SerializeField]
        byte resourceType;
        /// <summary>
        /// BundlePath.
        /// </summary>
        [SerializeField]
        string bundlePath;
        /// <summary>
        /// Tag.
        /// </summary>
        [SerializeField]
        string tag;
        /// <summary>
        /// resId.
        /// </summary>
        [SerializeField]
        int resId;

        public BundleData()
        {
            resourceType = 0;
            bundlePath = string.Empty;
            tag = string.Empty;
            // resId is stored as int and exposed as uint through ResId, so a serialized -1 would
            // read as 4294967295.
            resId = 0;
        }

        /// <summary>
        /// リソース種別.
        /// </summary>
        public byte ResourceType { get { return resourceType; } }
        /// <summary>
        /// BundlePath.
        /// </summary>
        public string BundlePath { get { return bundlePath; } }
        /// <summary>
        /// Tag.
        /// </summary>
        public string Tag { get { return tag; } }
        /// <summary>
        /// resId.
        /// </summary>
        public uint ResId { get { return (uint)resId; } }
    }
}
