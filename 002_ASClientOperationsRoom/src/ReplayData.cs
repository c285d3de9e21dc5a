/*
 * Encodes one recorded action as a 28-byte header (frame count, send type, team, user, operation
 * code, event code, payload length) followed by the payload bytes. Serialize and Deserialize must
 * keep the same field order and widths, because ReplayDataCtrl reads these records back to back
 * using the index Deserialize returns.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room
{
	public class ReplayData : CommunicationSerializer
	{
		/// <summary>プレイ時点のグローバルフレームカウント</summary>
		public uint updateCount;
		/// <summary>アクションの種類</summary>
		public SendType sendType;
		public ulong teamId;
		/// <summary>アクションを送るユーザー</summary>
		public ulong userId;
		public EventOperationCode opCode;
		public EventCode eventCode;
		/// <summary>送信する生データ</summary>
		public byte[] data;
		public override int Deserialize (byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			successFlg = true;
			int readIndex = readStartIndexNum;
			try{
				//UInt32を解体しながら読み込む
				updateCount = BitConverter.ToUInt32 (byteArray, readIndex);
				readIndex+=4;
				//enumにキャストすること
				sendType = (SendType)byteArray [readIndex];
				readIndex++;
				teamId = BitConverter.ToUInt64 (byteArray, readIndex);
				readIndex+=8;
				userId = BitConverter.ToUInt64 (byteArray, readIndex);
				readIndex+=8;
				opCode = (EventOperationCode)byteArray [readIndex];
				readIndex++;
				eventCode = (EventCode)BitConverter.ToUInt16 (byteArray, readIndex);
				readIndex+=2;
				uint dataLength = BitConverter.ToUInt32 (byteArray, readIndex);
				readIndex+=4;
				// Rejects a declared payload length larger than the bytes left before allocating
				// anything; e.g. with 5 bytes remaining a length of 6 fails. A length of 0 leaves
				// data as it was and does not move the index.
				if (dataLength > (uint)(byteArray.Length - readIndex)) {
					successFlg = false;
				} else if (dataLength > 0) {
					data = new byte[dataLength];
					//0からdataLength分をコピー
					Array.Copy(byteArray, readIndex, data, 0, dataLength);
					readIndex+=(int)dataLength;
				}
			}
			catch( ArgumentOutOfRangeException ) {
				successFlg = false;
			}
			catch( ArgumentNullException ) {
				successFlg = false;
			}
			catch( ArgumentException ) {
				successFlg = false;
			}
			return readIndex;
		}

		public override byte[] Serialize ()
		{
			List<byte> byteList = new List<byte> ();
			byteList.AddRange (BitConverter.GetBytes(updateCount));
			//enumはbyteにキャスト
			byteList.Add ((byte)sendType);
			byteList.AddRange (BitConverter.GetBytes(teamId));
			byteList.AddRange (BitConverter.GetBytes(userId));
			byteList.Add ((byte)opCode);
			byteList.AddRange (BitConverter.GetBytes((ushort)eventCode));
			// A null payload is written as length 0 with no bytes after it, so a 3-byte payload
			// gives a 31-byte record and a null one gives 28.
			byteList.AddRange (BitConverter.GetBytes((uint)(data == null ? 0 : data.Length)));
			if (data != null) {
				byteList.AddRange (data);
			}
			return byteList.ToArray();
		}

		public override void Clear ()
		{
			updateCount = 0;
			sendType = SendType.NONE;
			teamId = 0;
			userId = 0;
			opCode = EventOperationCode.NONE;
			eventCode = EventCode.NONE;
			data = null;
			isClear = true;
		}
	}
}
