/*
 * Gathers what a battle replay needs: a header, a start frame number, one millisecond interval per
 * frame, and the recorded action records. One side fills it with AddBaseData, AddUpdateCount and
 * AddEvent and calls Serialize; the other side calls Deserialize on those bytes and then queries
 * it with GetQuestData, GetGameSyncAll, GetStartUpdateCountTotal, GetEventData and GetIntervalMs.
 * Instances are reused through ReuseObject, with Init and Release emptying the lists between uses.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room
{
	/// <summary>
	/// リプレイに使用するデータまとめ
	/// </summary>
	public class ReplayDataCtrl : ReuseObject
	{
		private static readonly int REPLAY_EVENT_DATA_COUNT_BASE = 512;
		public static readonly int MOVE_COUNT_MS = 11;
		private static readonly int SUM_FRAME_COUNT_BASE = 16384;
		/// <summary>ベースデータ</summary>
		protected ReplayBaseData mReplayBaseData;
		/// <summary>スタートのフレーム番号</summary>
		public uint mStartUpdateCountTotal;
		/// <summary>フレームカウントリスト</summary>
		protected List<ushort> mUpdateCountList;
		/// <summary>リプレイイベントデータリスト</summary>
		protected List<ReplayData> mEventDataList;
		protected DateTime mOldTime;

		public ReplayDataCtrl()
		{
			mReplayBaseData = new ReplayBaseData();
			mStartUpdateCountTotal = 0;
			mUpdateCountList = new List<ushort> (SUM_FRAME_COUNT_BASE );
			//フレームデータ数×生データ数
			mEventDataList = new List<ReplayData> (REPLAY_EVENT_DATA_COUNT_BASE);
		}
		public override void Init(){
			// Returns early while the object is already in the INIT state; otherwise it resets the
			// header, start frame and both lists before the base Init runs.
			if (ReuseState == ReuseState.INIT) return;
			mReplayBaseData.Clear ();
			mStartUpdateCountTotal = 0;
			mUpdateCountList.Clear ();
			mEventDataList.Clear ();
			base.Init ();
		}
		public override bool Set(object value = null){
			mOldTime = DateTime.Now;
			return base.Set (value);
		}
		/// <summary>
		/// Empties both lists but keeps the header and start frame; only Init resets those.
		/// </summary>
		public override void Release(){
			mUpdateCountList.Clear ();
			mEventDataList.Clear ();
			base.Release ();
		}
		public virtual void AddEvent(ReplayData setData){
			mEventDataList.Add (setData);
		}
		public virtual void AddUpdateCount(ushort useMs){
			mUpdateCountList.Add (useMs);
		}
		public void AddBaseData(ReplayBaseData data){
			// Keeps the given reference rather than a copy, so later changes to that object show
			// up in Serialize.
			mReplayBaseData = data;
		}
		/// <summary>
		/// 情報をシリアライズする( S側で使用 )
		/// </summary>
		/// <returns>The serialize.</returns>
		public virtual byte[] Serialize(){
			// Layout: 13-byte header, 4-byte start frame, 4-byte interval count and then 2 bytes
			// per interval, 4-byte record count and then each ReplayData record; e.g. 2 intervals
			// and no records give 13+4+4+4+4 = 29 bytes.
			List<byte> byteList = new List<byte> ();
			byteList.AddRange (mReplayBaseData.Serialize ());
			byteList.AddRange (BitConverter.GetBytes(mStartUpdateCountTotal));
			//リストの数
			int cnt = mUpdateCountList.Count;
			byteList.AddRange (BitConverter.GetBytes(cnt));
			//リストの内容
			for (int i=0; i < cnt; i++) {
				byteList.AddRange (BitConverter.GetBytes (mUpdateCountList [i]));
			}
			//リストの数
			cnt = mEventDataList.Count;
			byteList.AddRange (BitConverter.GetBytes(cnt));
			//リストの内容
			for (int i=0; i < cnt; i++) {
				byteList.AddRange (mEventDataList [i].Serialize ());
			}
			return byteList.ToArray();
		}
		/// <summary>
		/// 情報をデシリアライズする( C側で使用 )
		/// </summary>
		/// <returns>The deserialize.</returns>
		/// <param name="byteArray">Byte array.</param>
		/// <param name="teamId">Team id.</param>
		public bool Deserialize(byte[] byteArray, ulong teamId = 0){
			// Reads the Serialize layout in order, appending to the existing lists rather than
			// replacing them, and returns false at the first section that is short or malformed.
			bool success = true;
			int readIndex = 0;
			
			try{
				//BaseData
				readIndex = mReplayBaseData.Deserialize(byteArray, readIndex, out success);
				if (!success) {
					return false;
				}
				//StartUpdateCountTotal
				mStartUpdateCountTotal = BitConverter.ToUInt32(byteArray, readIndex);
				readIndex+=4;
				//リストの数分読み込んでいく
				int cnt = BitConverter.ToInt32(byteArray, readIndex);
				readIndex+=4;
				// Caps the interval count by the bytes left at two per entry, so a corrupted count
				// cannot drive a long loop; e.g. 10 remaining bytes allow at most 5.
				if (cnt < 0 || cnt > (byteArray.Length - readIndex) / sizeof(ushort)) {
					return false;
				}
				for (int i=0; i < cnt; i++) {
					ushort useMs = BitConverter.ToUInt16(byteArray, readIndex);
					readIndex+=2;
					mUpdateCountList.Add(useMs);
				}
				//リストの数分読み込んでいく
				cnt = BitConverter.ToInt32(byteArray, readIndex);
				readIndex+=4;
				// Here the record count is checked only for sign; each record's own Deserialize
				// reports when the bytes run out.
				if (cnt < 0) {
					return false;
				}
				for (int i=0; i < cnt; i++) {
					ReplayData replayData = new ReplayData();
					readIndex = replayData.Deserialize(byteArray, readIndex, out success);
					if (!success) {
						return false;
					}
					mEventDataList.Add(replayData);
				}
			}
			catch( ArgumentOutOfRangeException ) {
				success = false;
			}			
			catch( ArgumentNullException ) {
				success = false;
			}
			catch( ArgumentException ) {
				success = false;
			}
			catch( IndexOutOfRangeException ) {
				success = false;
			}
			if (!success) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// 指定のupdateCountと一致するイベントをReplayEventData用に返す
		/// 返すだけで内部的には削除しない
		/// </summary>
		/// <returns>The event data.</returns>
		/// <param name="updateCountTotal">updateCountTotalナンバー</param>
		/// <param name="teamId">チーム番号</param>
		/// <param name="userId">ユーザー番号</param>
		public Dictionary<EventOperationCode, EventReplayData> GetEventData(uint updateCountTotal, ulong teamId, ulong userId){
			Dictionary<EventOperationCode, EventReplayData> replayDic = null;
			EventReplayData replayData = null;
			int paramIndex = 0;
			if (mEventDataList.Count <= 0) return null;
			//対象となるチームのクエストを取得するまでは使わない
			bool isStart = false;
			for (int i=0; i<mEventDataList.Count; i++) {
				//開始位置指定
				if (mEventDataList [i].eventCode == EventCode.GET_QUEST_DATA ||
					mEventDataList [i].eventCode == EventCode.GAME_SYNC_ALL) {
					if (mEventDataList[i].teamId == teamId) {
						isStart = true;
					}
				} else if (isStart) {
					//対象のUpdatecountに該当するデータだけ返す
					if (mEventDataList [i].updateCount == updateCountTotal ||
						(mEventDataList [i].updateCount <= 0 && updateCountTotal == 0)) {
						//送る対象に自分がいるか確認
						bool isAdd = false;
						// ALL_USER and ALL_TEAM always match, MY_TEAM needs the team,
						// MY_TEAM_EXCEPT_ME needs the team and a different user, and MY_USER needs
						// the user; any other send type is dropped.
						switch (mEventDataList [i].sendType) {
						case SendType.ALL_USER:
						case SendType.ALL_TEAM:
							isAdd = true;
							break;
						case SendType.MY_TEAM:
							if (mEventDataList [i].teamId == teamId) {
								isAdd = true;
							}
							break;
						case SendType.MY_TEAM_EXCEPT_ME:
							if (mEventDataList [i].teamId == teamId && mEventDataList [i].userId != userId) {
								isAdd = true;
							}
							break;
						case SendType.MY_USER:
							if (mEventDataList [i].userId == userId) {
								isAdd = true;
							}
							break;
						}
						if (isAdd) {
							if (replayDic == null) {
								replayDic = new Dictionary<EventOperationCode, EventReplayData>();
							}
							EventOperationCode opCode = mEventDataList [i].opCode;
							switch (opCode) {
							case EventOperationCode.EVENT:
								//ディクショナリに複数EventCodeが入ると検索に失敗するので、Eventで統一(Queston GameSyncAllは別で管理)
								if (replayData == null) {
									// All matching EVENT payloads go into one EventReplayData
									// keyed 0, 1, 2 in list order, so the keys never collide.
									replayData =  new EventReplayData();
								}
								//重複防止
								replayData.Parameters.Add((byte)paramIndex, mEventDataList [i].data);
								paramIndex++;
								break;
							default:
								break;
							}
						}
					}

				}
			}
			// Returns null when no record passed the filter; if some passed but none had the EVENT
			// operation code, the result is an empty dictionary.
			if (replayDic == null) return null;
			if (replayData != null) {
				replayDic.Add (EventOperationCode.EVENT, replayData);
			}
			return replayDic;
		}
		/// <summary>
		/// Returns the first GET_QUEST_DATA record for the team, with its operation code as Code
		/// and its payload under key 0, or null; GetGameSyncAll does the same for GAME_SYNC_ALL.
		/// </summary>
		public EventReplayData GetQuestData(ulong teamId){
			if (mEventDataList.Count <= 0) return null;
			for (int i=0; i<mEventDataList.Count; i++) {
				//対象の該当
				if (mEventDataList [i].eventCode == EventCode.GET_QUEST_DATA && mEventDataList [i].teamId == teamId) {
					EventReplayData replayData = new EventReplayData ();
					replayData.Code = (byte)(mEventDataList [i].opCode);
					replayData.Parameters = new Dictionary<byte, object> ();
					replayData.Parameters.Add (0, mEventDataList [i].data);
					return replayData;
				}
			}
			return null;
		}
		public EventReplayData GetGameSyncAll(ulong teamId){
			if (mEventDataList.Count <= 0) return null;
			for (int i=0; i<mEventDataList.Count; i++) {
				//対象の該当
				if (mEventDataList [i].eventCode == EventCode.GAME_SYNC_ALL && mEventDataList [i].teamId == teamId) {
					EventReplayData replayData = new EventReplayData ();
					replayData.Code = (byte)(mEventDataList [i].opCode);
					replayData.Parameters = new Dictionary<byte, object> ();
					replayData.Parameters.Add (0, mEventDataList [i].data);
					return replayData;
				}
			}
			return null;
		}
		/// <summary>
		/// 指定の時間
		/// </summary>
		/// <returns>The interval ms.</returns>
		/// <param name="updateCountTotal">updateCountTotalナンバー</param>
		public int GetIntervalMs(uint updateCountTotal, bool isSlow = false){
			// Indexes the interval list by the frame's offset from the start frame; e.g. with
			// start 100 and 50 intervals, frame 120 reads entry 20, while frame 150 falls back to
			// 11 ms, or to 11 divided by SlowRate when slow (5 for a rate of 2).
			if (updateCountTotal < 0)
				return -1;
			//ないときは標準値を返す
			if (mUpdateCountList.Count <= updateCountTotal - mStartUpdateCountTotal) {
				if (isSlow) {
					return (int)(MOVE_COUNT_MS /  GameParameters.Instance.SlowRate);
				}
				return MOVE_COUNT_MS;
			} else {
				return mUpdateCountList [(int)(updateCountTotal - mStartUpdateCountTotal)];
			}
		}
		/// <summary>
		/// Gives the frame count of the first GET_QUEST_DATA record for the team, or 0 when there
		/// is none.
		/// </summary>
		public uint GetStartUpdateCountTotal(ulong teamId){
			if (mEventDataList.Count <= 0) return 0;
			for (int i=0; i<mEventDataList.Count; i++) {
				//対象の該当
				if(mEventDataList [i].eventCode == EventCode.GET_QUEST_DATA && mEventDataList [i].teamId == teamId){
					return mEventDataList [i].updateCount;
				}
			}
			return 0;
		}
	}
}
