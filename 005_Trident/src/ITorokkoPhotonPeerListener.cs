using ASClientOperations.Room.Event;

using UnityEngine;

/// <summary>
/// トロッコイベント系のPhotonのイベントコールバック.
/// </summary>
public interface ITorokkoPhotonPeerListener
{
	#region Callback method.
	/// <summary>
	/// Photonリソースのエラー通知.
	/// </summary>
	/// <param name="errorCode">ePeerErrorCode</param>
	void OnPhotonError(ePeerErrorCode errorCode, string message);

	/// <summary>
	/// ロビー接続完了
	/// </summary>
	void OnConnectLobby();

	/// <summary>
	/// ルーム接続完了
	/// </summary>
	void OnConnectRoom();

	/// <summary>
	/// roomServerAddress : ルームサーバーのアドレス取得
	/// </summary>
	/// <param name="roomServerAddress">ルームサーバーのアドレス</param>
	void OnGetRoomServerIp(string roomServerAddress);

	/// <summary>
	/// ジョインルーム完了
	/// </summary>
	void OnJoinedRoom();

	/// <summary>
	/// トロッコイベント : ゲームシンク情報
	/// </summary>
	/// <param name="torokkoState">トロッコの状態</param>
	/// <param name="syncData">シンク情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackGameSync(byte torokkoState, byte[] syncData, uint updateCntTotal);

	/// <summary>
	/// トロッコイベント : ゲームシンク情報(全キャラ)
	/// </summary>
	/// <param name="stream">全キャラのシンク情報が格納された配列</param>
	/// <param name="readStartIndex">配列の読み込み開始位置</param>
	void PhotonCallbackGameSyncAll(byte[] stream, int readStartIndex);

	/// <summary>
	/// 再加入情報受信.
	/// </summary>
	/// <param name="stream">user,team,character情報</param>
	/// <param name="readStartIndex">配列の読み込み開始位置</param>
	void PhotonCallbackJoinNewTeam(byte[] stream, int readStartIndex);

	/// <summary>
	/// クエスト情報受信.
	/// </summary>
	/// <param name="stream">クエスト情報</param>
	/// <param name="readStartIndex">配列の読み込み開始位置</param>
	void PhotonCallbackReceiveQuestData(byte[] stream, int readStartIndex);

	/// <summary>
	/// ゴール情報受信.
	/// </summary>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackReceiveGoal(EventGoal eventData, uint updateCntTotal);

	/// <summary>
	/// リタイア情報受信.
	/// </summary>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackReceiveRetire(EventRetire eventData, uint updateCntTotal);

	/// <summary>
	/// クリア情報受信.
	/// </summary>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackReceiveClear(EventClear eventData, uint updateCntTotal);

	/// <summary>
	/// コマンドミッション情報受信.
	/// </summary>
	void PhotonCallbackReceiveCommandMission();

	/// <summary>
	/// ゲーム終了.
	/// </summary>
	void PhotonCallbackReceiveEndGame();

	/// <summary>
	/// エラー情報受信.
	/// </summary>
	void PhotonCallbackError(EventError eventError);

	/// <summary>
	/// キャンセル受信.
	/// </summary>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	void PhotonCallbackReceiveCancel(EventCancel eventData);

	/// <summary>
	/// 再出撃(出撃開始)情報受信.
	/// </summary>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackReceiveFromRestart(EventFromRestarting eventData, uint updateCntTotal);

	/// <summary>
	/// 再出撃(再スポーンへ向けた処理開始)情報受信.
	/// </summary>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackReceiveToRestart(EventToRestarting eventData, uint updateCntTotal);

	/// <summary>
	/// コマンド(能力)発動情報受信.
	/// </summary>
	/// <param name="userId">ユーザID</param>
	/// <param name="teamId">チームID</param>
	/// <param name="stream">コマンド発動情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackActivatedCommand(ulong userId, ulong teamId, byte[] stream, uint updateCntTotal);

	/// <summary>
	/// コマンド評価スコア情報受信.
	/// </summary>
	/// <param name="stream">評価スコア</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackCommandResult(byte[] stream, uint updateCntTotal);

	/// <summary>
	/// ボス設置コマンド設置情報受信.
	/// </summary>
	/// <param name="stream">設置物情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackActivatedCommandObject(byte[] stream, uint updateCntTotal);

	/// <summary>
	/// ボス設置コマンド入手情報受信.
	/// </summary>
	/// <param name="stream">設置物情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackCommandObjectResult(byte[] stream, uint updateCntTotal);

	/// <summary>
	/// ボス設置オブジェクト削除情報受信.
	/// </summary>
	/// <param name="stream">設置物情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackCommandObjectRemove(byte[] stream, uint updateCntTotal);

	/// <summary>
	/// セリフ情報受信.
	/// </summary>
	/// <param name="userId">ユーザID</param>
	/// <param name="teamId">チームID</param>
	/// <param name="stream">セリフ情報</param>
	/// <param name="readStartIndex">配列の読み込み開始位置</param>
	void PhotonCallbackReceivePhrase(ulong userId, ulong teamId, byte[] stream, int readStartIndex);

	/// <summary>
	/// チュートリアル状態変更情報受信.
	/// </summary>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	void PhotonCallbackReceiveChangeTutorialState(EventChangeTutorialState eventData);

	/// <summary>
	/// プレイモード状態変更情報受信.
	/// </summary>
	/// <param name="teamId">チームID</param>
	/// <param name="userId">ユーザID</param>
	/// <param name="stream">操作状態情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackReceiveChangePlayMode(ulong teamId, ulong userId, byte[] stream, uint updateCntTotal);

	/// <summary>
	/// エフェクト情報受信.
	/// </summary>
	/// <param name="stream">エフェクト情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackReceiveEffect(byte[] stream, uint updateCntTotal);

	/// <summary>
	/// 再戦操作状態情報受信.
	/// </summary>
	/// <param name="userId">ユーザID</param>
	/// <param name="teamId">チームID</param>
	/// <param name="eventData">イベント情報が格納されているクラス</param>
	void PhotonCallbackReceiveRematchState(ulong userId, ulong teamId, ASClientOperations.Room.RequestEvent.SendRematchState eventData);

	/// <summary>
	/// 勝利情報受信.
	/// </summary>
	/// <param name="stream">勝利情報</param>
	/// <param name="updateCntTotal">送信処理が重なる可能性があるので、最新の送信だけを処理させる</param>
	void PhotonCallbackBattleWin(byte[] stream, uint updateCntTotal);

	/// <summary>
	/// Last member without a doc comment; like the other update-counted callbacks, updateCntTotal
	/// lets the listener handle only the newest of overlapping sends.
	/// </summary>
	void PhotonCallbackJoinWait(byte[] stream, uint updateCntTotal);
	#endregion
}
