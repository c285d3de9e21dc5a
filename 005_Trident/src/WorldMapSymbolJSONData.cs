/*
 * Holds world-map symbol placement data read from a JSON file. Load reads the file under the
 * download data path, parses it with JsonUtility and passes the result to a callback. JsonUtility
 * only handles the arrays, so both this class and WorldData implement
 * ISerializationCallbackReceiver. They rebuild lookup dictionaries after parsing and refill the
 * arrays from those dictionaries before writing. Worlds are then found by world id and symbols
 * within a world by dungeon kind, with null returned for an unknown key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static FileIO;
using System.IO;

[Serializable]
public class WorldMapSymbolJSONData : ISerializationCallbackReceiver
{
    [Serializable]
    public class WorldData : ISerializationCallbackReceiver
    {
        [SerializeField]
        int worldId;
        /// <summary>
        /// The stored int is cast to uint unchecked, so a negative id such as -1 becomes
        /// 4294967295.
        /// </summary>
        public uint WorldId { get { return (uint)worldId; } }

        [SerializeField]
        SymbolData[] symbolList;

        Dictionary<uint, SymbolData> m_SymbolDict = new Dictionary<uint, SymbolData>();
        /// <summary>
        /// Reads only from m_SymbolDict, which is filled in OnAfterDeserialize, and returns null
        /// rather than throwing for an unknown dungeon kind.
        /// </summary>
        public SymbolData this[uint dungeonKind]
        {
            get
            {
                SymbolData data;
                if (!m_SymbolDict.TryGetValue(dungeonKind, out data))
                {
                    return null;
                }
                return data;
            }
        }

        [SerializeField]
        string bgName;
        public string BgName { get { return bgName; } }

        [SerializeField]
        string worldName;
        public string WorldName { get { return worldName; } }

        public WorldData()
        {
            worldId = 0;
            symbolList = new SymbolData[] { };
        }

        public void OnBeforeSerialize()
        {
            // The array is rebuilt from the dictionary values, so its order follows dictionary
            // enumeration rather than the order in the file.
            symbolList = new SymbolData[m_SymbolDict.Count];
            int i = 0;
            foreach (var data in m_SymbolDict.Values)
            {
                symbolList[i] = data;
                i++;
            }
        }

        public void OnAfterDeserialize()
        {
            m_SymbolDict.Clear();
            for (var i = 0; i < symbolList.Length; i++)
            {
                var data = symbolList[i];
                // Index assignment lets a later symbol with the same dungeon kind replace an
                // earlier one instead of throwing.
                m_SymbolDict[data.DungeonKind] = data;
            }
        }

    }
    [Serializable]
    public class SymbolData
    {
        [SerializeField]
        int dungeonKind;
        public uint DungeonKind { get { return (uint)dungeonKind; } }

        [SerializeField]
        Vector3 position;
        public Vector3 Position { get { return position; } }

        [SerializeField]
        Vector3 balloonPosition;
        public Vector3 BalloonPosition { get { return balloonPosition; } }

        [SerializeField]
        Vector3 scale;
        public Vector3 Scale { get { return scale; } }

        [SerializeField]
        Vector3 rotate;
        public Vector3 Rotate { get { return rotate; } }

        [SerializeField]
        Vector3 colliderScale;
        public Vector3 ColliderScale { get { return colliderScale; } }

        [SerializeField]
        string prefabName;
        public string PrefabName { get { return prefabName; } }

        [SerializeField]
        protected int areaNo;
        public uint AreaNo { get { return (uint)areaNo; } }

        public SymbolData()
        {
            dungeonKind = 0;
            position = Vector3.zero;
            balloonPosition = Vector3.zero;
            scale = Vector3.zero;
            rotate = Vector3.zero;
            colliderScale = Vector3.zero;

            prefabName = null;
            areaNo = 0;
        }
    }

    [SerializeField]
    WorldData[] worldList;
    Dictionary<uint, WorldData> m_WorldDict = new Dictionary<uint, WorldData>();
    public WorldData this[uint id]
    {
        get
        {
            WorldData data;
            if (!m_WorldDict.TryGetValue(id, out data))
            {
                return null;
            }
            return data;
        }
    }

    public WorldMapSymbolJSONData()
    {
        worldList = new WorldData[] { };
    }

    public static void Load(Action<WorldMapSymbolJSONData> onLoaded)
    {
        // With no callback there is nothing to deliver the data to, so the file is not read at
        // all.
        if (onLoaded == null)
        {
            return;
        }
        var pathBase = Util.GetDownloadDataPath();
        var path = Path.Combine(pathBase, "Text/worldmap/world_symbol.json");
        FileManager.Read(path, delegate(IFileReader reader)
        {
            var json = reader.ReadToEnd();
            // JsonUtility calls OnAfterDeserialize during this parse, so the indexers of the
            // returned object work as soon as the callback receives it.
            var data = JsonUtility.FromJson<WorldMapSymbolJSONData>(json);
            onLoaded(data);
        }
        );
    }

    public void OnBeforeSerialize()
    {
        worldList = new WorldData[m_WorldDict.Count];
        var i = 0;
        foreach (var data in m_WorldDict.Values)
        {
            worldList[i] = data;
            i++;
        }
    }

    public void OnAfterDeserialize()
    {
        // Clearing first keeps entries from an earlier deserialization from surviving into the new
        // lookup.
        m_WorldDict.Clear();
        for (var i = 0; i < worldList.Length; i++)
        {
            var data = worldList[i];
            // Same rule as for symbols: when a world id appears twice, the last world in the array
            // is the one kept.
            m_WorldDict[data.WorldId] = data;
        }
    }
}
