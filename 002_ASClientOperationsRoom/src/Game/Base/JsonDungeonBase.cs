/*
 * Describes one dungeon as a data contract whose public fields a DataContract serializer fills and
 * writes by member name.
 */
using System;
using System.Runtime.Serialization;

namespace ASClientOperations.Room.Game.Base
{
    [DataContract]
    public class JsonDungeonBase
    {
        //== メンバ変数 ==//
        [DataMember]
        public UInt64 dungeonId;
        [DataMember]
        public int dungeonRank;
        [DataMember]
        public byte terrainId;
        [DataMember]
        public float startPosX;
        [DataMember]
        public float goalPosX;
        [DataMember]
        public float disableJoin;
        [DataMember]
        public int gimmickCnt;
        /// <summary>
        /// The serialized key is partsIds, not the field name, so incoming data must use partsIds
        /// for this array to be filled.
        /// </summary>
        [DataMember(Name = "partsIds")]
        public UInt16[] dungeonPartsIdList;


        //== メソッド ==//
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public JsonDungeonBase() { }
    }
}
