/*
 * Turns the server's encrypted reply into a status object. Parse decrypts and deserializes the
 * reply, then reads the code, maintenance state, server time, download flag, result and popup
 * data. CreateErrorResponse builds an object for a failed request from a given status and message.
 * Only code 0 counts as success, and a parsed server time is also pushed into NetworkAPI's shared
 * clock.
 */
using System;
using System.Collections.Generic;
using CLMiniJSON;
using Communication;
using Communication.Cryptography;

public class ResponseData
{
	/// <summary>
	/// The client sets the negative values itself: -101 and -102 in Parse, and -201 in
	/// CreateErrorResponse. Zero and positive values are read from the reply's code field.
	/// </summary>
	public enum eApiResponseCode
	{
        // 通信失敗
        DataIsNull = -101,      // データがnull
        InvalidJson = -102,     // jsonではない

        // アプリサーバ失敗
        ServerError = -201,     // サーバーエラー 

		// アプリAPIレスポンスコード
		Success = 0, 			// 成功
		TokenExpired = 54, 		// トークンの有効期限が切れています
		AccoutReset = 57, 		// アカウントはリセットされています
		BattleMentenance =80,	// バトルメンテナンス中
		TeamNone = 201,			// チームが存在しません。
		TeamMemberOver = 204,	// チームの人数がオーバーしています。
		TeamKickOut = 210,		// キックアウトされています
		TeamDissolution = 211,	// チームが存在しません
		MapExpired = 221,		// 進入可能期限が過ぎています。
		NoneGuildJoin = 258,	// フリーバトルに参加しているギルドがありません。
		FriendRequestDelete = 246,	// フレンドリクエストが削除されました
		FreeBattleRoomAutoDissolution = 312,	// フリーバトルルームが自動解散されました
		FreeBattleRoomNoneJoin = 331,	// フリーバトルに参加しているルームがありません。
		FreeBattleRoomDissolution = 333,	// フリーバトルルームが存在しません
		NonParticipationTreatment = 340,	// 不在中にバトルが終了したメンバーは不戦勝扱い
		PresentExpired = 343,	// プレゼントの受取期限が過ぎている。
		GuildKickout = 346,     // ギルドから脱退させられている

		TeamCreateErrorWorldMap = 400,	// ワールドマップ進行中なのでチームを作れませんでした。
		TeamCreateErrorRankUpTest = 401,// 進行中の昇級試験があるためチームを作れませんでした。
		TeamCreateErrorBattleCampain = 402,// キャンペーン進行中のためチームを作れませんでした。

		TeamJoinErrorWorldMap = 410,	// ワールドマップ進行中なので参加できませんでした。
		TeamJoinErrorRankUpTest= 411,	// 進行中の昇級試験があるため参加できませんでした。
		TeamJoinErrorBattleCampain = 412,// キャンペーン進行中のためチームに参加できませんでした。
	}

	private int mCode;
	private bool mMaintenance;
	private DateTime mServerTime;
	private bool mDownloadFlag;
	private Dictionary<string, System.Object> mResult;
	private PopupData mPopupData;

	/// <summary>
	/// Always 200 for a parsed reply; only CreateErrorResponse stores another status.
	/// </summary>
	private long mStatus;
	private string mMessage;

	/// <summary>
	/// Private, so every instance comes from CreateResponse or CreateErrorResponse.
	/// </summary>
	private ResponseData() {
	}

	/// <summary>
	/// API resposeCode
	/// </summary>
	public int ApiResponseCode {
		get { return mCode; }
	}

	/// <summary>
	/// セッション切れ
	/// </summary>
	public bool IsTokenExpired {
		get {
			// Both code 54 and code 57 count as an expired session.
			return (mCode == (int)eApiResponseCode.TokenExpired
				|| mCode == (int)eApiResponseCode.AccoutReset);
		}
	}

	/// <summary>
	/// メンテ
	/// </summary>
	public bool IsMaintenance {
		get { return mMaintenance; }
	}

	/// <summary>
	/// サーバ時刻
	/// </summary>
	public DateTime ServerTime {
		get { return mServerTime; }
	}

	/// <summary>
	/// ダウンロード可能フラグ
	/// </summary>
	public bool IsDownloadAvailable {
		get { return mDownloadFlag; }
	}

	/// <summary>
	/// API共通でよく使うやつ
	/// </summary>
	public PopupData PopupData {
		get { return mPopupData; }
	}

	/// <summary>
	/// http status
	/// </summary>
	public long HttpStatus {
		get { return mStatus; }
	}

	/// <summary>
	/// Flags if error occurred.
	/// </summary>
	public bool IsError {
		// Any nonzero code is an error, including the client-set -101, -102 and -201.
		get { return mCode != (int)eApiResponseCode.Success; }
	}

	/// <summary>
	/// Message to show to the user.
	/// </summary>
	public string Message {
		get { return mMessage; }
	}

	/// <summary>
	/// [APIサーバ] Static instance generator
	/// </summary>
	public static ResponseData CreateResponse(string json)
	{
		var res = new ResponseData();
		res.Parse(json);
		return res;
	}

	private void Parse(string json) {

		// Decryption comes first, so the emptiness and JSON checks below see only the decrypted
		// text.
		json = Aes.Decrypt(json, TorokkoConst.AesPassword);
		
		mStatus = 200;
		// An empty decrypted string gives DataIsNull (-101) and stops here, leaving the result and
		// popup null.
		if (string.IsNullOrEmpty(json)) {
			mCode = (int)eApiResponseCode.DataIsNull;
			return;
		}

		// JSONテキストを解析
		var jsonObj = (Json.Deserialize(json)) as Dictionary<string, System.Object>;
		// Valid JSON whose top level is not an object, such as [1,2], also ends up here because
		// the cast yields null.
		if (jsonObj == null) {
			mCode = (int)eApiResponseCode.InvalidJson;
			return;
		}

		// コードをパース
		mCode = DataGetter.GetDictData<int>(jsonObj, "code", false);

		// メンテナンス状態
		int maintenance = DataGetter.GetDictData<int>(jsonObj, "maintenance", false);
		// Only the value 1 means maintenance; 0 or 2 do not.
		mMaintenance = (maintenance == 1);

		// サーバ時刻
		if (jsonObj.ContainsKey("serverTime"))
		{
			// DateTime.Parse throws on text it cannot read, so a malformed serverTime stops
			// parsing here.
			DateTime serverTime = DateTime.Parse(DataGetter.GetDictData<string>(jsonObj, "serverTime", false));
			// Updates the shared clock and local offset before this response is returned to its
			// caller.
			NetworkAPI.SetServerTime(serverTime);
			mServerTime = serverTime;
		}

		// ダウンロードフラグ
		if (jsonObj.ContainsKey("downloadFlag"))
		{
			int downloadFlag = DataGetter.GetDictData<int>(jsonObj, "downloadFlag", false);
			mDownloadFlag = (downloadFlag == 1);
		}
		else
		{
			// A missing downloadFlag reads as false; when the flag is present, only 1 means true.
			mDownloadFlag = false;
		}

		// 結果をパース
		object resultObj;
		// Both a missing result and a result that is not an object leave mResult null, so callers
		// of GetResult get null.
		mResult = jsonObj.TryGetValue("result", out resultObj) ? resultObj as Dictionary<string, Object> : null;
		if (mResult != null && mResult.ContainsKey("popupData"))
		{
			mPopupData = new PopupData(DataGetter.GetDictData<Dictionary<string, System.Object>>(mResult, "popupData", false));
		}
	}

	/// <summary>
	/// [APIサーバ] Static instance generator
	/// </summary>
	public static ResponseData CreateErrorResponse(long status, string message)
	{
		// Carries the given HTTP status and message with code -201, and has no result, popup or
		// server time.
		return new ResponseData() { mStatus = status, mCode = (int)eApiResponseCode.ServerError, mMessage = message };
	}

	public Dictionary<string, System.Object> GetResult() {
		return mResult;
	}
}
