/*
 * Converts the state of one command object to and from a flat byte layout for the room event
 * stream. The fixed part comes first: an index, an ID, six 3-component vectors, team and user IDs,
 * counters and mass. Then comes a movement block and, for explosion types only, an ExplosionData
 * block. Neither trailing block carries a type tag. The reader works out both from the master data
 * entry for commandObjectId. So the sender and receiver must resolve that ID to the same MoveType
 * and Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
    /// <summary>
    /// Each public field is one slot in the fixed layout, except moveData and commandObjectData,
    /// whose byte length depends on the master data entry for commandObjectId.
    /// </summary>
    public class EventCommandObjectSync : CommunicationSerializer
    {
        public uint commandObjectIndex;     //!< コマンドオブジェクトインデックス
        public CommandObjectID commandObjectId; //!< コマンドオブジェクトID
        public Vector3 position;            //!< 位置
        public Vector3 scale;               //!< スケール
        public Vector3 rotate;              //!< 回転
        public Vector3 collPosition;        //!< 当たり判定の位置
        public Vector3 collScale;           //!< 当たり判定のスケール
        public Vector3 collRotate;          //!< 当たり判定の回転
        public ulong teamId;                //!< チームID
        public ulong userId;                //!< ユーザーID
        public ulong targetTeamId;          //!< ターゲットチームID
        public short waitCount;             //!< 未発動カウント(60fps)
        public short breakCount;            //!< 破裂カウント(60fps)
        public float massRate;              //!< 質量

        /// <summary>
        /// On the wire this value sits after breakCount and before massRate, so its declared
        /// position here does not match its byte order.
        /// </summary>
        public int countdownMs;             //!< カウントダウン(msec)
        /// <summary>
        /// Holds a MoveBaseData, MoveTargetParabola or MoveFocus instance, picked by the master
        /// MoveType on read; it stays null for a MoveType with no case below.
        /// </summary>
        public MoveBaseData moveData;       //!< 移動データ
        /// <summary>
        /// Only ExplosionData is ever stored here, for EXPLOSION and EXPLOSION_IN_WATER; for any
        /// other master Type it is null.
        /// </summary>
        public System.Object commandObjectData; //!< コマンドオブジェクト固有情報

        #region "CommunicationSerializerより継承"

        /// <summary>
        /// バイト配列からデータ構造を作る
        /// </summary>
        /// <param name="byteArray">バイト配列</param>
        /// <param name="readStartIndexNum">バイト配列の読み込み開始位置</param>
        /// <param name="successFlg">成功ならtrue</param>
        /// <returns>返還データの読み込み終了位置</returns>
        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            // i moves forward only after a read succeeds. If an exception is caught, the returned
            // value is the offset of the field that failed, not the end of the record.
            int i = readStartIndexNum;

            try
            {
                commandObjectIndex = BitConverter.ToUInt32(byteArray, i);
                i += 4;
                UInt32 ui = BitConverter.ToUInt32(byteArray, i);
                i += 4;
                // An ID that is not in CommandObjectID stops decoding with false and returns the
                // offset just past the ID. All later fields keep whatever values they held before.
                if (Enum.IsDefined(typeof(CommandObjectID), ui))
                {
                    commandObjectId = (CommandObjectID)ui;
                }
                else
                {
                    successFlg = false;
                    return i;
                }
                // The fixed header is 4 + 4 + 72 (18 floats) + 24 (three ulongs) + 4 (two shorts)
                // + 4 + 4 = 116 bytes before the movement block.
                position.X = BitConverter.ToSingle(byteArray, i);
                i += 4;
                position.Y = BitConverter.ToSingle(byteArray, i);
                i += 4;
                position.Z = BitConverter.ToSingle(byteArray, i);
                i += 4;
                scale.X = BitConverter.ToSingle(byteArray, i);
                i += 4;
                scale.Y = BitConverter.ToSingle(byteArray, i);
                i += 4;
                scale.Z = BitConverter.ToSingle(byteArray, i);
                i += 4;
                rotate.X = BitConverter.ToSingle(byteArray, i);
                i += 4;
                rotate.Y = BitConverter.ToSingle(byteArray, i);
                i += 4;
                rotate.Z = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collPosition.X = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collPosition.Y = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collPosition.Z = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collScale.X = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collScale.Y = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collScale.Z = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collRotate.X = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collRotate.Y = BitConverter.ToSingle(byteArray, i);
                i += 4;
                collRotate.Z = BitConverter.ToSingle(byteArray, i);
                i += 4;
                teamId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                userId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                targetTeamId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                waitCount = BitConverter.ToInt16(byteArray, i);
                i += 2;
                breakCount = BitConverter.ToInt16(byteArray, i);
                i += 2;
                countdownMs = BitConverter.ToInt32(byteArray, i);
                i += 4;
                massRate = BitConverter.ToSingle(byteArray, i);
                i += 4;
                MoveBaseData tmpMoveData = null;
                // A MoveType with no case consumes no bytes and leaves successFlg true, with
                // moveData set to null. This matches Serialize writing nothing when moveData is
                // null.
                MoveType moveType = (MoveType)MstCommandObjectData.Instance.GetData(commandObjectId).MoveType;
                switch (moveType)
                {
                    case MoveType.FIRST_MOVE:
                        tmpMoveData = new MoveBaseData();
                        // Each nested Deserialize returns the next read offset, and assigning it
                        // back to i chains the blocks one after another.
                        i = tmpMoveData.Deserialize(byteArray, i, out successFlg);
                        break;

                    case MoveType.TARGET_PARABOLA:
                        tmpMoveData = new MoveTargetParabola();
                        i = tmpMoveData.Deserialize(byteArray, i, out successFlg);
                        break;

                    case MoveType.FOCUS:
                        tmpMoveData = new MoveFocus();
                        i = tmpMoveData.Deserialize(byteArray, i, out successFlg);
                        break;
                }
                // moveData is replaced only after a successful nested read, so a failed move block
                // leaves the previous moveData in place.
                if (!successFlg)
                {
                    return i;
                }
                moveData = tmpMoveData;

                System.Object objectData = null;

                // A second master lookup picks the trailing payload. Types other than the two
                // explosion kinds read nothing more and set commandObjectData to null.
                CommandObjectType type = MstCommandObjectData.Instance.GetData(commandObjectId).Type;
                switch (type)
                {
                    case CommandObjectType.EXPLOSION:
                    case CommandObjectType.EXPLOSION_IN_WATER:
                        objectData = new ExplosionData();
                        i = ((ExplosionData)objectData).Deserialize(byteArray, i, out successFlg);
                        break;
                }
                if (!successFlg)
                {
                    return i;
                }
                commandObjectData = objectData;
            }
            catch (ArgumentOutOfRangeException)
            {
                successFlg = false;
            }
            catch (ArgumentNullException)
            {
                successFlg = false;
            }
            catch (ArgumentException)
            {
                successFlg = false;
            }
            return i;
        }

        /// <summary>
        /// データ構造からバイト配列を作る
        /// </summary>
        /// <returns>バイト配列</returns>
        public override byte[] Serialize()
        {
            // Bytes are appended in exactly the order Deserialize reads them; any new field must
            // be added at the same place in both methods.
            List<byte> retByte = new List<byte>();

            retByte.AddRange(BitConverter.GetBytes(commandObjectIndex));
            retByte.AddRange(BitConverter.GetBytes((uint)commandObjectId));
            // The float casts keep each vector component at 4 bytes so that it matches the
            // ToSingle reads.
            retByte.AddRange(BitConverter.GetBytes((float)position.X));
            retByte.AddRange(BitConverter.GetBytes((float)position.Y));
            retByte.AddRange(BitConverter.GetBytes((float)position.Z));
            retByte.AddRange(BitConverter.GetBytes((float)scale.X));
            retByte.AddRange(BitConverter.GetBytes((float)scale.Y));
            retByte.AddRange(BitConverter.GetBytes((float)scale.Z));
            retByte.AddRange(BitConverter.GetBytes((float)rotate.X));
            retByte.AddRange(BitConverter.GetBytes((float)rotate.Y));
            retByte.AddRange(BitConverter.GetBytes((float)rotate.Z));
            retByte.AddRange(BitConverter.GetBytes((float)collPosition.X));
            retByte.AddRange(BitConverter.GetBytes((float)collPosition.Y));
            retByte.AddRange(BitConverter.GetBytes((float)collPosition.Z));
            retByte.AddRange(BitConverter.GetBytes((float)collScale.X));
            retByte.AddRange(BitConverter.GetBytes((float)collScale.Y));
            retByte.AddRange(BitConverter.GetBytes((float)collScale.Z));
            retByte.AddRange(BitConverter.GetBytes((float)collRotate.X));
            retByte.AddRange(BitConverter.GetBytes((float)collRotate.Y));
            retByte.AddRange(BitConverter.GetBytes((float)collRotate.Z));
            retByte.AddRange(BitConverter.GetBytes(teamId));
            retByte.AddRange(BitConverter.GetBytes(userId));
            retByte.AddRange(BitConverter.GetBytes(targetTeamId));
            // Both counters are shorts and produce 2 bytes each, matching the ToInt16 reads.
            retByte.AddRange(BitConverter.GetBytes(waitCount));
            retByte.AddRange(BitConverter.GetBytes(breakCount));
            retByte.AddRange(BitConverter.GetBytes(countdownMs));
            retByte.AddRange(BitConverter.GetBytes(massRate));

            // The move block is written without a type tag; the reader rebuilds the right class
            // from the master MoveType.
            if (moveData != null)
            {
                retByte.AddRange(moveData.Serialize());
            }

            if (commandObjectData != null)
            {
                // The same master Type switch as in Deserialize is used here. A commandObjectData
                // paired with a non-explosion ID is therefore not written.
                CommandObjectType type = MstCommandObjectData.Instance.GetData(commandObjectId).Type;
                switch (type)
                {
                    case CommandObjectType.EXPLOSION:
                    case CommandObjectType.EXPLOSION_IN_WATER:
                        ExplosionData tmpData = (ExplosionData)commandObjectData;
                        retByte.AddRange(tmpData.Serialize());
                        break;
                }
            }
            return retByte.ToArray();
        }

        #endregion // "CommunicationSerializerより継承"
    }
}
