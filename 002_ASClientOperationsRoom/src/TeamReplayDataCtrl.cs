/*
 * Builds the same byte layout as ReplayDataCtrl.Serialize, but incrementally for one team. Each
 * Add...AndSerialize call converts its item to bytes at once and bumps a counter, and Serialize
 * only joins the header, start frame, counters and collected bytes. Serialize reads only these
 * byte lists and counters, not the inherited mUpdateCountList and mEventDataList, so data added
 * through AddEvent or AddUpdateCount is not written.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room
{
	/// <summary>
	/// リプレイに使用するデータまとめ
	/// ※パフォーマンス強化のためReplayDataCtrlを1つのチーム用に分割
	/// </summary>
	public class TeamReplayDataCtrl : ReplayDataCtrl
	{
		private List<byte> mUpdateCountByteList;
		private int mUpdateCountListCount;//直接Addする@Serialize用
		private List<byte> mEventDataByteList;
		private int mEventDataListCount;//直接Addする@Serialize用
		/// <summary>
		/// Set by the first AddEventSyncAllAndSerialize call; later calls are ignored and not
		/// counted until Init or Release clears it.
		/// </summary>
		private bool isSetSyncAll;//このデータの中で複数GameSyncALLの送信をしない
		public TeamReplayDataCtrl()
		{
			// The base constructor has already run, and these assignments replace its presized
			// lists with empty ones.
			mReplayBaseData = new ReplayBaseData();
			mUpdateCountList = new List<ushort> ();
			mEventDataList = new List<ReplayData> ();
			mUpdateCountByteList = new List<byte> ();
			mEventDataByteList = new List<byte> ();
			isSetSyncAll = false;
		}
		public override void Init(){
			if (ReuseState == ReuseState.INIT) return;
			mReplayBaseData.Clear ();
			mStartUpdateCountTotal = 0;
			mUpdateCountList.Clear ();
			mEventDataList.Clear ();
			mUpdateCountListCount = 0;
			mEventDataListCount = 0;
			mUpdateCountByteList.Clear ();
			mEventDataByteList.Clear ();
			isSetSyncAll = false;
			base.Init ();
		}
		public override bool Set(object value = null){
			mOldTime = DateTime.Now;
			return base.Set (value);
		}
		/// <summary>
		/// Unlike the base Release, this also resets the header, start frame, counters and sync
		/// flag.
		/// </summary>
		public override void Release(){
			mReplayBaseData.Clear ();
			mStartUpdateCountTotal = 0;
			mUpdateCountList.Clear ();
			mEventDataList.Clear ();
			mUpdateCountListCount = 0;
			mEventDataListCount = 0;
			mUpdateCountByteList.Clear ();
			mEventDataByteList.Clear ();
			isSetSyncAll = false;
			base.Release ();
		}
		public void AddEventAndSerialize(ReplayData setData){
			//シリアライズに使用
			mEventDataListCount++;
			mEventDataByteList.AddRange (setData.Serialize ());
		}
		public void AddEventSyncAllAndSerialize(ReplayData setData){
			if(!isSetSyncAll){
				mEventDataListCount++;
				mEventDataByteList.AddRange (setData.Serialize ());
				isSetSyncAll = true;
			}
		}
		public void AddUpdateCountAndSerialize(ushort useMs){
			mUpdateCountListCount++;
			mUpdateCountByteList.AddRange (BitConverter.GetBytes (useMs));
		}

		public override byte[] Serialize ()
		{
			//最大値は決めているが、実際にデータで使用するのはADDされた分だけ
			List<byte> byteList = new List<byte> ();
			// The counts are written as 4-byte ints, matching the Int32 reads in
			// ReplayDataCtrl.Deserialize, and each byte list follows its count unchanged.
			byteList.AddRange (mReplayBaseData.Serialize ());
			//スタートのフレームカウントデータ
			byteList.AddRange (BitConverter.GetBytes(mStartUpdateCountTotal));
			//リストの数
			byteList.AddRange (BitConverter.GetBytes(mUpdateCountListCount));
			//リストの内容
			byteList.AddRange (mUpdateCountByteList);
			//リストの数
			byteList.AddRange (BitConverter.GetBytes(mEventDataListCount));
			//リストの内容
			byteList.AddRange (mEventDataByteList);
			return byteList.ToArray();
		}
	}
}
