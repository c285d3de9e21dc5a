/*
 * Provides small result records for hit outcomes. ResultVectorData serializes a hit position plus
 * per-team damage vectors, ResultHitData serializes a list of hit team IDs, and ResultEffectData
 * just groups ResultEffectInfo entries with no serialization of its own. Each list is written as
 * one count byte followed by fixed-size entries, and Deserialize allocates a fresh array sized by
 * that count.
 */
using System;

namespace ASClientOperations.Room.Game.Base
{

	/// <summary>
	/// キャンセルベクター情報データ.
	/// </summary>
	public class ResultVectorData : CommunicationSerializer
	{
		public Vector3			hitPosition;		// ヒット座標.
		public ResultVectorInfo[]	hitInfoArray;

		public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			successFlg = true;
			int readIndex = readStartIndexNum;
			// These three float reads are inside the try block, so a buffer that is too short
			// sets successFlg instead of throwing to the caller.
			try {
			hitPosition.X = BitConverter.ToSingle(byteArray, readIndex);
			readIndex += sizeof(Single);
			hitPosition.Y = BitConverter.ToSingle(byteArray, readIndex);
			readIndex += sizeof(Single);
			hitPosition.Z = BitConverter.ToSingle(byteArray, readIndex);
			readIndex += sizeof(Single);
				// After the 12-byte position come a count byte and then 20 bytes per entry (8-byte
				// team ID, three 4-byte floats); for cnt 2 the record spans 12 + 1 + 40 = 53
				// bytes. A count of 0 allocates nothing.
				byte cnt = byteArray[readIndex];
				readIndex++;
				if (cnt > 0) {
					hitInfoArray = new ResultVectorInfo[cnt];
					for (int i = 0; i < cnt; i++) {
						hitInfoArray[i] = new ResultVectorInfo();
						hitInfoArray[i].teamId = BitConverter.ToUInt64(byteArray, readIndex);
						readIndex += sizeof(UInt64);
						hitInfoArray[i].damageVec.X = BitConverter.ToSingle(byteArray, readIndex);
						readIndex += sizeof(Single);
						hitInfoArray[i].damageVec.Y = BitConverter.ToSingle(byteArray, readIndex);
						readIndex += sizeof(Single);
						hitInfoArray[i].damageVec.Z = BitConverter.ToSingle(byteArray, readIndex);
						readIndex += sizeof(Single);
					}
				}
			} catch (ArgumentOutOfRangeException) {
				successFlg = false;
			} catch (ArgumentNullException) {
				successFlg = false;
			} catch (ArgumentException) {
				successFlg = false;
			} catch (IndexOutOfRangeException) {
				successFlg = false;
			}
			// After a failure the returned index points where reading stopped, not at the end of
			// the record.
			return readIndex;
		}

		public override byte[] Serialize()
		{
			System.Collections.Generic.List<byte> byteList = new System.Collections.Generic.List<byte>();
			byteList.AddRange(BitConverter.GetBytes(hitPosition.X));
			byteList.AddRange(BitConverter.GetBytes(hitPosition.Y));
			byteList.AddRange(BitConverter.GetBytes(hitPosition.Z));
			// A null hitInfoArray writes a count of 0; the count is one byte, so at most 255
			// entries fit the format.
			int cnt = 0;
			if (hitInfoArray != null) {
				cnt = hitInfoArray.Length;
			}
			byteList.Add((byte)cnt);
			if (cnt > 0) {
				foreach (var hitInfo in hitInfoArray) {
					ResultVectorInfo info = hitInfo;
					byteList.AddRange(BitConverter.GetBytes(info.teamId));
					byteList.AddRange(BitConverter.GetBytes(info.damageVec.X));
					byteList.AddRange(BitConverter.GetBytes(info.damageVec.Y));
					byteList.AddRange(BitConverter.GetBytes(info.damageVec.Z));
				}
			}
			return byteList.ToArray();
		}
	}

	/// <summary>
	/// エフェクトデータ.
	/// </summary>
	public class ResultEffectData
	{
		public ResultEffectInfo[]		effectArray;
	}

	/// <summary>
	/// ヒットデータ.
	/// </summary>
	public class ResultHitData : CommunicationSerializer
	{
		public ulong[]			hitTeamArray;

		public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			successFlg = true;
			int readIndex = readStartIndexNum;
			try {
				// The layout is a count byte followed by 8 bytes per team ID, so 3 teams take 1 +
				// 24 = 25 bytes; a buffer that ends early is caught and reported through
				// successFlg.
				byte cnt = byteArray[readIndex];
				readIndex++;
				if (cnt > 0) {
					hitTeamArray = new ulong[cnt];
					for (int i = 0; i < cnt; i++) {
						hitTeamArray[i] = BitConverter.ToUInt64(byteArray, readIndex);
						readIndex += sizeof(UInt64);
					}
				}
			} catch (ArgumentOutOfRangeException) {
				successFlg = false;
			} catch (ArgumentNullException) {
				successFlg = false;
			} catch (ArgumentException) {
				successFlg = false;
			} catch (IndexOutOfRangeException) {
				successFlg = false;
			}
			return readIndex;
		}

		public override byte[] Serialize()
		{
			System.Collections.Generic.List<byte> byteList = new System.Collections.Generic.List<byte>();
			int cnt = 0;
			if (hitTeamArray != null) {
				cnt = hitTeamArray.Length;
			}
			// Written in the order Deserialize reads: the count first, then each ID.
			byteList.Add((byte)cnt);
			if (cnt > 0) {
				foreach (ulong hitTeamId in hitTeamArray) {
					byteList.AddRange(BitConverter.GetBytes(hitTeamId));
				}
			}
			return byteList.ToArray();
		}
	}
}
