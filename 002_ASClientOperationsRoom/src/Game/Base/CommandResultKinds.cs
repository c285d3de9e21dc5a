/*
 * Defines command-result payload types that extend CommandResultBaseData, plus a team-position
 * record, each able to write itself to bytes and read itself back. The Deserialize overrides of
 * the CommandResult classes first let the base class read its part and stop if that fails. They
 * then read their own fields in the order Serialize appends them, returning the advanced index so
 * the caller can keep parsing after them. Caught argument exceptions become successFlg = false
 * instead of propagating. Types holding lists reuse preallocated instances and append on each
 * read, so Clear must run before an object is read again; multi-byte values follow BitConverter's
 * machine byte order.
 */
using System;
using System.Collections.Generic;

namespace ASClientOperations.Room.Game.Base
{
	#region 結果ごとに用意しているクラス群
	/// <summary>
	/// 継続コンボ数の通知用のコマンド結果のクラス.
	/// </summary>
	public class CommandResultCombo : CommandResultBaseData
	{
		public byte combo;
		/// <summary>
		/// バイナリデータからデシリアライズする.
		/// </summary>
		/// <returns>処理を終了した読み取り開始位置.</returns>
		/// <param name="byteArray">バイナリデータの配列.</param>
		/// <param name="readStartIndexNum">デシリアライズの読み取り開始位置.</param>
		/// <param name="successFlg">データ取得に成功したか.</param>
		public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			// successFlg starts true and is cleared only by a base failure or a caught exception;
			// isClear is set false even after a caught exception, but not on the early return
			// after a base failure.
			successFlg = true;
			int readIndex = readStartIndexNum;
			try {
				// 基底クラスの処理
				readIndex = base.Deserialize(byteArray, readIndex, out successFlg);
				if (!successFlg) {
					return readIndex;
				}

				combo = byteArray[readIndex];	// 継続コンボ数
				readIndex++;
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
		/// <returns>バイナリデータ配列</returns>
		public override byte[] Serialize()
		{
			List <byte> byteList = new List<byte>();

			// 基底クラスの処理
			byteList.AddRange(base.Serialize());

			byteList.AddRange(BitConverter.GetBytes((Int16)combo));	// 継続コンボ数
			isClear = false;
			return byteList.ToArray();
		}

		/// <summary>
		/// メモリのクリア.
		/// </summary>
		public override void Clear()
		{
			combo = 0;
			base.Clear();
		}
	}

	/// <summary>
	/// コマンド番号のみの通知用のコマンド結果のクラス.
	/// </summary>
	public class CommandResultCommandNumber : CommandResultBaseData
	{
		public ulong						userId;			//! ユーザーID
		public byte							commandNumber;	//! コマンド番号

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
				// 基底クラスの処理
				readIndex = base.Deserialize(byteArray, readIndex, out successFlg);
				if (!successFlg) {
					return readIndex;
				}

				// userId takes 8 bytes and commandNumber one, so after a base read ending at index
				// n this returns n + 9.
				userId = BitConverter.ToUInt64(byteArray, readIndex);	// ユーザーID
				readIndex += sizeof(UInt64);
				commandNumber = byteArray[readIndex];	// 技の順番
				readIndex++;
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
		/// <returns>バイナリデータ配列</returns>
		public override byte[] Serialize()
		{
			List <byte> byteList = new List<byte>();

			// 基底クラスの処理
			byteList.AddRange(base.Serialize());

			byteList.AddRange(BitConverter.GetBytes(userId));						// ユーザーID
			byteList.AddRange(BitConverter.GetBytes((UInt16)commandNumber));	// コマンド番号
			isClear = false;
			return byteList.ToArray();
		}

		/// <summary>
		/// メモリのクリア.
		/// </summary>
		public override void Clear()
		{
			userId = 0;
			commandNumber = 0;
			base.Clear();
		}
	}
	/// <summary>
	/// チームの座標情報の通知用のコマンド結果のクラス.
	/// </summary>
	public class CommandResultTeamPos : CommandResultBaseData
	{
		public List<ResultTeamPos>			receiveTeamDiffPosList;
		public ResultTeamPos[]				receiveTeamDiffPosArray;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CommandResultTeamPos()
		{
			// One slot per team, up to GameCtrlBase.MAX_PLAY_TEAM_COUNT, is allocated once;
			// Deserialize reuses these slots instead of allocating, and the list points only at
			// the slots that have been filled.
			receiveTeamDiffPosArray = new ResultTeamPos[GameCtrlBase.MAX_PLAY_TEAM_COUNT];
			for (int i = 0; i < GameCtrlBase.MAX_PLAY_TEAM_COUNT; i++) {
				receiveTeamDiffPosArray[i] = new ResultTeamPos();
			}

			receiveTeamDiffPosList = new List<ResultTeamPos>();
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
				// 基底クラスの処理
				readIndex = base.Deserialize(byteArray, readIndex, out successFlg);
				if (!successFlg) {
					return readIndex;
				}

				// A leading count byte gives the number of team entries; a count larger than the
				// slot array fails before any entry is read, returning the index just after the
				// count byte.
				byte cnt = byteArray[readIndex];
				readIndex++;
				if (cnt > receiveTeamDiffPosArray.Length) {
					successFlg = false;
					return readIndex;
				}
				if (cnt > 0) {
					for (int i = 0; i < cnt; i++) {
						// Entries fill slots 0 to cnt-1 in order; the list is appended to, not
						// reset, so entries from an earlier read stay unless Clear ran in between.
						readIndex = receiveTeamDiffPosArray[i].Deserialize(byteArray, readIndex, out successFlg);
						if (!successFlg) {
							return readIndex;
						}
						receiveTeamDiffPosList.Add(receiveTeamDiffPosArray[i]);
					}
				}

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
		/// <returns>バイナリデータ配列</returns>
		public override byte[] Serialize()
		{
			List <byte> byteList = new List<byte>();

			// 基底クラスの処理
			byteList.AddRange(base.Serialize());

			// The count is written as a single byte, so the format carries at most 255 entries; a
			// null list writes a count of 0 and no entries.
			int cnt = 0;
			if (receiveTeamDiffPosList != null) {
				cnt = receiveTeamDiffPosList.Count;
			}
			byteList.Add((byte)cnt);
			for (int i = 0; i < cnt; i++) {
				byteList.AddRange(receiveTeamDiffPosList[i].Serialize());
			}
			isClear = false;
			return byteList.ToArray();
		}

		/// <summary>
		/// メモリのクリア.
		/// </summary>
		public override void Clear()
		{
			// Only slots reachable through the list are cleared; the other slots keep their values
			// until a later read overwrites them.
			for (int i = 0; i < receiveTeamDiffPosList.Count; i++) {
				receiveTeamDiffPosList[i].Clear();
			}
			receiveTeamDiffPosList.Clear();
			base.Clear();
		}
	}

	/// <summary>
	/// チームの座標結果.
	/// </summary>
	public class ResultTeamPos : CommunicationSerializer
	{
		public ulong						teamId;
		public Vector3						diffPos;

		/// <summary>
		/// バイナリデータからデシリアライズする.
		/// </summary>
		/// <returns>処理を終了した読み取り開始位置.</returns>
		/// <param name="byteArray">バイナリデータの配列.</param>
		/// <param name="readStartIndexNum">デシリアライズの読み取り開始位置.</param>
		/// <param name="successFlg">データ取得に成功したか.</param>
		public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
		{
			// The layout is an 8-byte team ID followed by whatever diffPos.Deserialize consumes;
			// there is no base-class part and no count byte.
			successFlg = true;
			int readIndex = readStartIndexNum;
			try {
				teamId = BitConverter.ToUInt64(byteArray, readIndex);
				readIndex += sizeof(UInt64);

				readIndex = diffPos.Deserialize(byteArray, readIndex, out successFlg);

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
		/// <returns>バイナリデータ配列</returns>
		public override byte[] Serialize()
		{
			List <byte> byteList = new List<byte>();

			byteList.AddRange(BitConverter.GetBytes(teamId));
			byteList.AddRange(diffPos.Serialize());
			isClear = false;
			return byteList.ToArray();
		}

		/// <summary>
		/// メモリのクリア.
		/// </summary>
		public override void Clear()
		{
			isClear = true;
			teamId = 0;
			diffPos = Vector3.ZERO;
			base.Clear();
		}
	}

	/// <summary>
	/// コマンド予約の応答情報のクラス.
	/// </summary>
	public class CommandResultCommandIds : CommandResultBaseData
	{
		/// <summary>
		/// Stays null until a read with a nonzero count fills it or a caller sets it; Clear sets it
		/// back to null.
		/// </summary>
		public UInt32[]			commandResIndexArray;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CommandResultCommandIds()
		{
			commandResIndexArray = null;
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
				// 基底クラスの処理
				readIndex = base.Deserialize(byteArray, readIndex, out successFlg);
				if (!successFlg) {
					return readIndex;
				}

				// A count byte is followed by cnt 4-byte values. For cnt 3, after a base read
				// ending at n, the values come from n+1, n+5 and n+9 and the method returns n +
				// 13; a count of 0 allocates nothing.
				byte cnt = byteArray[readIndex];
				readIndex++;
				if (cnt > 0) {
					commandResIndexArray = new UInt32[cnt];
					for (int i = 0; i < cnt; i++) {
						commandResIndexArray[i] = BitConverter.ToUInt32(byteArray, readIndex);
						readIndex += sizeof(UInt32);
					}
				}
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
		/// <returns>バイナリデータ配列</returns>
		public override byte[] Serialize()
		{
			List <byte> byteList = new List<byte>();

			// 基底クラスの処理
			byteList.AddRange(base.Serialize());

			// A null array writes a count of 0; as with the other counts it is a single byte.
			int cnt = 0;
			if (commandResIndexArray != null) {
				cnt = commandResIndexArray.Length;
			}
			byteList.Add((byte)cnt);
			if (cnt > 0) {
				for (int i = 0; i < cnt; i++) {
					byteList.AddRange(BitConverter.GetBytes(commandResIndexArray[i]));
				}
			}
			isClear = false;
			return byteList.ToArray();
		}

		/// <summary>
		/// メモリのクリア.
		/// </summary>
		public override void Clear()
		{
			commandResIndexArray = null;
			base.Clear();
		}
	}

	/// <summary>
	/// Only Clear is overridden here, so reading and writing use whatever CommandResultBaseData
	/// provides.
	/// </summary>
	public class CommandResultPositionData : CommandResultBaseData
	{
		public Vector3  position;

		/// <summary>
		/// メモリのクリア.
		/// </summary>
		public override void Clear()
		{
			position = Vector3.ZERO;
			base.Clear();
		}
	}

	#endregion
}
