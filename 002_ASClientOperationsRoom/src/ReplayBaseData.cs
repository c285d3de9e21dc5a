/*
 * Stores the replay header (battle id, room type and two version numbers) and converts it to and
 * from a fixed 13-byte record (8+1+2+2) in the platform's byte order through BitConverter.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room
{
	public class ReplayBaseData : CommunicationSerializer
	{
		public ulong battleId;
		public byte roomType;
		public ushort gameCtrlVersion;
		public ushort replayVersion;
		/// <summary>
		/// Reads the four fields in the same order Serialize writes them and returns the index just
		/// past them, so a caller can go on reading the next section; on a short or null array the
		/// flag turns false and the returned index stays at the field whose read failed.
		/// </summary>
		public override int Deserialize (byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			successFlg = true;
			int readIndex = readStartIndexNum;
			try{
				battleId = BitConverter.ToUInt64(byteArray, readIndex);
				readIndex += sizeof(ulong);
				roomType = byteArray [readIndex];
				readIndex += sizeof(byte);
				gameCtrlVersion = BitConverter.ToUInt16(byteArray, readIndex);
				readIndex += sizeof(ushort);
				replayVersion = BitConverter.ToUInt16(byteArray, readIndex);
				readIndex += sizeof(ushort);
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
			byteList.AddRange (BitConverter.GetBytes(battleId));
			byteList.Add (roomType);
			byteList.AddRange (BitConverter.GetBytes(gameCtrlVersion));
			byteList.AddRange (BitConverter.GetBytes(replayVersion));
			return byteList.ToArray();
		}
		public override void Clear ()
		{
			battleId = 0;
			roomType = 0;
			gameCtrlVersion = 0;
			replayVersion = 0;
			isClear = true;
		}
	}
}
