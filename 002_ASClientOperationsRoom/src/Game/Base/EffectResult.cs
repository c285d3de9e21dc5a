/*
 * Carries effect results between the battle logic and the wire. EffectResult is the pooled record
 * of when an effect fired, the reservation index of the triggering command and an
 * EffectResultBaseData payload taken from an EventEffectResult. The payload is a list of per-team
 * EffectResultTeamInfo entries, each listing effects to add and effects to remove. Both levels
 * reuse fixed-size preallocated instance arrays, and the GetEmpty methods hand out free slots to
 * fill before serialization. Serialize writes a count byte before each list and Deserialize reads
 * the same layout back by appending to the lists, so Clear is needed before reuse.
 */
using System;

using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	/// エフェクト結果データ.
	/// </summary>
	public class EffectResult : ReuseObject
	{
		private eTriggerType		mTriggerType;		//! 効果が発揚したタイミング種別.
		private uint				mReservationIndex;	//! 発揚タイミングコマンドのインデックス.
		private EffectResultBaseData	mEffectResultData;	//! エフェクトの情報を纏めたデータ.

		public eTriggerType TrigerType {
			get { return mTriggerType; }
		}

		public uint ReservationIndex {
			get { return mReservationIndex; }
		}

		public EffectResultBaseData EffectResultData {
			get { return mEffectResultData; }
		}

		/// <summary>
		/// エフェクト結果のインスタンスを生成.
		/// </summary>
		public EffectResult()
		{
			// Set swaps this for the event's payload object, so an Init after that clears the
			// event's object.
			mEffectResultData = new EffectResultBaseData();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			// 既に初期化済みの場合はスルー.
			if (ReuseState == ReuseState.INIT) {
				return;
			}

			mTriggerType = eTriggerType.NONE;
			mReservationIndex = 0;
			if (mEffectResultData != null) {
				mEffectResultData.Clear();
			}

			// 親クラスの初期化.
			base.Init();
		}

		/// <summary>
		/// データの設定を行います.
		/// </summary>
		/// <param name="value">パラメータ.</param>
		/// <returns><c>true</c>, 設定処理が実行出来た場合, <c>false</c> 設定処理が実行出来なかった場合.</returns>
		public override bool Set(object value = null)
		{
			// 引数のチェック
			if (value == null) {
				return false;
			}

			// キャストして設定
			EventEffectResult eventData = (EventEffectResult)value;

			// 無効な値なら登録しない
			if (eventData.triggerType == eTriggerType.NONE) {
				return false;
			}

			// Reached only for a non-null EventEffectResult whose trigger type is not NONE; a
			// rejected event returns false and keeps the previous values.
			mTriggerType = eventData.triggerType;
			mReservationIndex = eventData.reservationIndex;
			mEffectResultData = eventData.effectResultData;

			return base.Set(value);
		}

		/// <summary>
		/// オブジェクトのリリース.
		/// </summary>
		public override void Release()
		{
			base.Release();
		}
	}

	/// <summary>
	/// エフェクト結果情報を纏めたデータ.
	/// </summary>
	public class EffectResultBaseData : CommunicationSerializer
	{
		public EffectResultTeamInfo[]					receiveTeamInfoInstanceArray;
		public System.Collections.Generic.List<EffectResultTeamInfo>	receiveTeamInfoList;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public EffectResultBaseData()
		{
			// One team slot per GameCtrlBase.MAX_PLAY_TEAM_COUNT is allocated once and reused by
			// Deserialize and GetEmptyHitTeamInstance; the list holds the slots in use.
			receiveTeamInfoInstanceArray = new EffectResultTeamInfo[GameCtrlBase.MAX_PLAY_TEAM_COUNT];
			for (int i = 0; i < GameCtrlBase.MAX_PLAY_TEAM_COUNT; i++) {
				receiveTeamInfoInstanceArray[i] = new EffectResultTeamInfo();
			}
			receiveTeamInfoList = new System.Collections.Generic.List<EffectResultTeamInfo>(GameCtrlBase.MAX_PLAY_TEAM_COUNT);
		}

		/// <summary>
		/// バイナリデータからデシリアライズする.
		/// </summary>
		/// <returns>処理を終了した読み取り開始位置.</returns>
		/// <param name="byteArray">バイナリデータの配列.</param>
		/// <param name="readStartIndexNum">デシリアライズの読み取り開始位置.</param>
		/// <param name="successFlg">データ取得に成功したか.</param>
		public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			successFlg = true;
			int readIndex = readStartIndexNum;
			try {
				// The layout is one count byte, then that many team records back to back; a count
				// above the slot count fails right after the count byte. IndexOutOfRangeException
				// is caught here as well, so reading past the end of the buffer also yields
				// successFlg = false.
				byte cnt = byteArray[readIndex];
				readIndex++;
				if (cnt > receiveTeamInfoInstanceArray.Length) {
					successFlg = false;
					return readIndex;
				}
				if (cnt > 0) {
					for (int i = 0; i < cnt; i++) {
						readIndex = receiveTeamInfoInstanceArray[i].Deserialize(byteArray, readIndex, out successFlg);
						if (!successFlg) {
							return readIndex;
						}
						receiveTeamInfoList.Add(receiveTeamInfoInstanceArray[i]);
					}
				}
			} catch (IndexOutOfRangeException) {
				successFlg = false;
			} catch (ArgumentOutOfRangeException) {
				successFlg = false;
			} catch (ArgumentNullException) {
				successFlg = false;
			} catch (ArgumentException) {
				successFlg = false;
			}

			isClear = false;
			return readIndex;
		}

		/// <summary>
		/// バイナリデータにシリアライズする.
		/// </summary>
		/// <returns>バイナリデータ配列.</returns>
		public override byte[] Serialize()
		{
			System.Collections.Generic.List<byte> byteArray = new System.Collections.Generic.List<byte>();

			// チーム情報
			int cnt = 0;
			if (receiveTeamInfoList != null) {
				cnt = receiveTeamInfoList.Count;
			}
			byteArray.Add((byte)cnt);
			for (int i = 0; i < cnt; i++) {
				byteArray.AddRange(receiveTeamInfoList[i].Serialize());				// 全チーム情報
			}

			isClear = false;
			return byteArray.ToArray();
		}

		/// <summary>
		/// クリア.
		/// </summary>
		public override void Clear()
		{
			// Clearing a listed slot resets its teamId to 0 and its isClear to true, which makes
			// it free again for GetEmptyHitTeamInstance; slots not in the list are left as they
			// are.
			for (int i = 0; i < receiveTeamInfoList.Count; i++) {
				receiveTeamInfoList[i].Clear();
			}
			receiveTeamInfoList.Clear();
		}

		/// <summary>
		/// 空いているエフェクト結果を返す
		/// </summary>
		/// <returns>空いているエフェクト結果</returns>
		public EffectResultTeamInfo GetEmptyHitTeamInstance(ulong teamId = 0)
		{
			// Prefers a slot already holding teamId, then the first slot that is IsClear with
			// teamId 0, then null. A match ends the loop even if a free slot was seen earlier:
			// with slots [free, team 7] and teamId 7, slot 1 is returned. A teamId of 0 skips
			// matching and returns the first free slot.
			int backIndex = -1;
			int freeIndex = -1;

			for (int i = 0; i < receiveTeamInfoInstanceArray.Length; i++) {
				if (teamId != 0 && receiveTeamInfoInstanceArray[i].teamId == teamId) {
					backIndex = i;
					break;
				}
				else if (freeIndex == -1
				         && receiveTeamInfoInstanceArray[i].IsClear
				         && receiveTeamInfoInstanceArray[i].teamId == 0) {
					freeIndex = i;
				}
			}

			// 該当するインデックスがあればそれを返す
			if (backIndex >= 0) {
				return receiveTeamInfoInstanceArray[backIndex];
			}
			else if (freeIndex >= 0) {
				return receiveTeamInfoInstanceArray[freeIndex];
			}
			return null;
		}
	}

	/// <summary>
	/// エフェクト結果情報.
	/// </summary>
	public class EffectResultTeamInfo : CommunicationSerializer
	{
		public static readonly int MAX_ADD_EFFECT_CNT = 20;
		public static readonly int MAX_REMOVE_EFFECT_CNT = 20;
		public ulong 										teamId;					//! 受けているチームのID.
		public ASClientOperations.Room.Event.EventEffectSync[] 					addEffectInstanceArray;	//! チームに追加するエフェクトの情報配列.
		public System.Collections.Generic.List<EventEffectSync> 				addEffectList;			//! チームに追加するエフェクトの情報リスト.
		public System.Collections.Generic.List<RemoveEffectInfo> 				removeEffectList;		//! チームから除去するエフェクトの情報リスト.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public EffectResultTeamInfo()
		{
			// The add-effect slots are allocated once; Deserialize fills them by index,
			// GetEmptyAddEffectInstance hands them out, and addEffectList points at those in use.
			// Remove entries are created fresh on each read.
			addEffectInstanceArray = new ASClientOperations.Room.Event.EventEffectSync[ResultTeamInfo.MAX_ADD_EFFECT_CNT];
			for (int i = 0; i < ResultTeamInfo.MAX_ADD_EFFECT_CNT; i++) {
				addEffectInstanceArray[i] = new EventEffectSync();
			}
			addEffectList = new System.Collections.Generic.List<EventEffectSync>(ResultTeamInfo.MAX_ADD_EFFECT_CNT);
			removeEffectList = new System.Collections.Generic.List<RemoveEffectInfo>(ResultTeamInfo.MAX_REMOVE_EFFECT_CNT);
		}

		/// <summary>
		/// バイナリデータからデシリアライズする.
		/// </summary>
		/// <returns>処理を終了した読み取り開始位置.</returns>
		/// <param name="byteArray">バイナリデータの配列.</param>
		/// <param name="readStartIndexNum">デシリアライズの読み取り開始位置.</param>
		/// <param name="successFlg">データ取得に成功したか.</param>
		public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			successFlg = true;
			int readIndex = readStartIndexNum;
			try {
				// The layout is an 8-byte team ID, an add-count byte, the add records, a
				// remove-count byte, then 5 bytes per removal (4-byte effect index, 1-byte remove
				// type). With no adds and 2 removals a record is 8 + 1 + 1 + 10 = 20 bytes.
				teamId = BitConverter.ToUInt64(byteArray, readIndex);						// 受けているチームのID
				readIndex += 8;
				byte cnt = byteArray[readIndex];
				readIndex++;
				// The add count is checked against the slot array; a count over it fails right
				// after the count byte.
				if (cnt > addEffectInstanceArray.Length) {
					successFlg = false;
					return readIndex;
				}
				if (cnt > 0) {
					for (int i = 0; i < cnt; i++) {
						readIndex = addEffectInstanceArray[i].Deserialize(byteArray, readIndex, out successFlg);
						if (!successFlg) {
							return readIndex;
						}
						addEffectList.Add(addEffectInstanceArray[i]);
					}
				}


				byte removeCnt = byteArray[readIndex];
				readIndex++;
				if (removeCnt > 0) {
					for (int i = 0; i < removeCnt; i++) {
						RemoveEffectInfo info = new RemoveEffectInfo();
						info.effectIndex = BitConverter.ToUInt32(byteArray, readIndex);					// チームから除去するエフェクトのインデックス
						readIndex += 4;
						info.removeType = (eRemoveType)byteArray[readIndex];							// 除去する要因
						readIndex++;

						removeEffectList.Add(info);
					}
				}

			} catch (IndexOutOfRangeException) {
				successFlg = false;
			} catch (ArgumentOutOfRangeException) {
				successFlg = false;
			} catch (ArgumentNullException) {
				successFlg = false;
			} catch (ArgumentException) {
				successFlg = false;
			}

			isClear = false;
			return readIndex;
		}

		/// <summary>
		/// バイナリデータにシリアライズする.
		/// </summary>
		/// <returns>バイナリデータ配列.</returns>
		public override byte[] Serialize()
		{
			System.Collections.Generic.List<byte> byteArray = new System.Collections.Generic.List<byte>();

			// 受けているチームのID
			byteArray.AddRange(BitConverter.GetBytes(teamId));

			// 追加するエフェクトの情報リスト
			int cnt = 0;
			if (addEffectList != null) {
				cnt = addEffectList.Count;
			}
			byteArray.Add((byte)cnt);
			for (int i = 0; i < cnt; i++) {
				byteArray.AddRange(addEffectList[i].Serialize());
			}

			// 除去するエフェクトの情報リスト
			int removeCnt = 0;
			if (removeEffectList != null) {
				removeCnt = removeEffectList.Count;
			}
			byteArray.Add((byte)removeCnt);
			for (int i = 0; i < removeCnt; i++) {
				byteArray.AddRange(BitConverter.GetBytes(removeEffectList[i].effectIndex));
				byteArray.Add((byte)removeEffectList[i].removeType);
			}

			isClear = false;
			return byteArray.ToArray();
		}

		/// <summary>
		/// クリア.
		/// </summary>
		public override void Clear()
		{
			// isClear goes back to true so GetEmptyHitTeamInstance can treat this entry as free
			// once teamId is also 0; each listed add entry is cleared before the list is emptied.
			isClear = true;
			teamId = 0;
			for (int i = 0; i < addEffectList.Count; i++) {
				addEffectList[i].Clear();
			}
			addEffectList.Clear();
			removeEffectList.Clear();
		}

		/// <summary>
		/// 空いている追加エフェクトの情報を返す
		/// </summary>
		/// <returns>空いている追加エフェクトの情報</returns>
		public EventEffectSync GetEmptyAddEffectInstance()
		{
			// Returns the first slot that is IsClear and not already in addEffectList, or null
			// when no slot qualifies. The list check keeps a slot that is in use but still marked
			// clear from being handed out twice.
			for (int i = 0; i < addEffectInstanceArray.Length; i++) {
				if (addEffectInstanceArray[i].IsClear) {
					bool isAssign = false;
					for (int addListIndex = 0; addListIndex < addEffectList.Count; addListIndex++) {
						if (addEffectList[addListIndex] == addEffectInstanceArray[i]) {
							isAssign = true;
							break;
						}
					}

					if (!isAssign) {
						return addEffectInstanceArray[i];
					}
				}
			}

			return null;
		}
	}
}
