/*
 * Wraps a Photon TCP peer that first connects to a lobby to get a room server address, then
 * connects to that room server for play. It acts as its own Photon listener. Status changes drive
 * a small connection state that decides which error to report, and operation responses go to a
 * callback stored per operation code. Incoming event packets are split by a leading 2-byte code
 * and 4-byte update count and forwarded to the ITorokkoPhotonPeerListener set with SetListener.
 * With no listener set, nothing is reported and events are dropped.
 */
using System.Collections.Generic;

using System;
using System.Diagnostics;
using ExitGames.Client.Photon;

using ASClientOperations;
using ASClientOperations.Room;
using ASClientOperations.Lobby;
using ASClientOperations.Room.RequestEvent;
using ASClientOperations.Room.Request;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game;

using Debug = UnityEngine.Debug;
using UnityEngine;

public class TorokkoPhotonPeer : PhotonPeer, IPhotonPeerListener
{
	private enum eState
	{
		Disconnected,
		ConnectLobby,
		ConnectRoom,
		Connected,
		Error
	}

	#region public method
	public TorokkoPhotonPeer() : base(ConnectionProtocol.Tcp)
	{
		// Photon delivers status, response and event callbacks to this object, which forwards them
		// to m_Listener.
		this.Listener = this;
		
		// 流れるイベントの分岐のためのコードを格納する用
		this.m_CodeArray = new byte[2];
		// Scratch buffers for each event's 2-byte code and 4-byte update count. They are
		// overwritten by every event parsed.
		this.m_UpdateCntTotalArray = new byte[4];
		this.m_SendCommand = new SendCommand();
		this.m_SendPhrase = new SendPhrase();
		this.m_RematchState = new SendRematchState();

		// Photon measures DisconnectTimeout in milliseconds, so a silent server is treated as lost
		// after 3 seconds.
		this.DisconnectTimeout = 3000;
	}


	public bool isConnected
	{
		get
		{
			// Reads Photon's own peer state, not m_State, so this is true for lobby and room
			// connections alike.
			return (PeerState == PeerStateValue.Connected);
		}
	}


	// ----
	public void SetListener(ITorokkoPhotonPeerListener listener)
	{
		this.m_Listener = listener;
	}


	public void ConnectLobby()
	{
		// The state is set before Connect so that OnStatusChanged knows which success callback to
		// raise. If Connect refuses to start, the error is reported at once.
		m_State = eState.ConnectLobby;
		if ( !this.Connect(SystemManager.LobbyURL, APPLICATION_NAME) )
		{
			m_State = eState.Error;
			if ( m_Listener != null )
			{
				m_Listener.OnPhotonError(ePeerErrorCode.ErrorConnectLobby, "Invalid format");
			}
		}
	}


	public void ConnectRoom(string serverAddress)
	{
		m_State = eState.ConnectRoom;
		// A fixed port is appended to the host given by the lobby.
		if ( !this.Connect(serverAddress + ":" + 4510, APPLICATION_NAME) )
		{
			m_State = eState.Error;
			if ( m_Listener != null )
			{
				m_Listener.OnPhotonError(ePeerErrorCode.ErrorConnectRoom, "Invalid format");
			}
		}
	}


	// ======
	public void OnStatusChanged(StatusCode statusCode)
	{
		SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("StatusChanged:" + statusCode, UtilColor.White);

		switch (statusCode)
		{
			// A lobby connect leaves m_State at ConnectLobby; only a room connect moves it to
			// Connected. Later errors on a lobby connection are therefore still reported as
			// ErrorConnectLobby.
			case StatusCode.Connect:
				// 接続成功
				if ( m_State == eState.ConnectLobby )
				{
					if ( m_Listener != null )
					{
						m_Listener.OnConnectLobby();
					}
				}
				else if ( m_State == eState.ConnectRoom )
				{
					m_State = eState.Connected;
					if ( m_Listener != null )
					{
						m_Listener.OnConnectRoom();
					}
				}
				break;

			// ----
			case StatusCode.Disconnect:
				// A plain disconnect only records the state; the listener is not told.
				m_State = eState.Disconnected;
				break;
			
			case StatusCode.SecurityExceptionOnConnect:
			case StatusCode.ExceptionOnConnect:
			case StatusCode.Exception:
			case StatusCode.ExceptionOnReceive:
			case StatusCode.TimeoutDisconnect:
			case StatusCode.DisconnectByServerTimeout:
			case StatusCode.DisconnectByServerUserLimit:
			case StatusCode.DisconnectByServerLogic:
				// The error code depends on the phase. From Disconnected, or after an earlier
				// error has set Error, it stays None, so a second error status in a row is
				// reported with None.
				ePeerErrorCode errCode = ePeerErrorCode.None;

				if ( m_State == eState.ConnectLobby )
				{
					errCode = ePeerErrorCode.ErrorConnectLobby;
				}
				else if ( m_State == eState.ConnectRoom )
				{
					errCode = ePeerErrorCode.ErrorConnectRoom;
				}
				else if ( m_State == eState.Connected )
				{
					// ゲーム中
					errCode = ePeerErrorCode.Error;
				}
				
				m_State = eState.Error;

				if ( m_Listener != null )
				{
					m_Listener.OnPhotonError(errCode, statusCode.ToString());
				}

				break;

			default:
				// それ以外はここでは使わないので無視する
				break;
		}
	}
	
	private void SendOperation(byte code, byte[] arrayData, bool sendReliable, Action<OperationResponse> callback = null)
	{
		Dictionary<byte, object> parameters = new Dictionary<byte, object>();
		// The payload always goes under ParameterCode.Data, and is null for operations that carry
		// none.
		parameters[(byte)ParameterCode.Data] = arrayData;

		// コールバックを保持しておく
		m_OperationCallbackDict[code] = callback;
		// Callbacks are keyed only by operation code. A later send with the same code, even one
		// without a callback, replaces the pending entry, and the lobby and room requests both use
		// codes 1 and 2.
		OpCustom(code, parameters, sendReliable);
	}
	
	public void OnOperationResponse(OperationResponse operationResponse)
	{
		Action<OperationResponse> callback = null;
		// Responses whose code has no stored callback are ignored. The entry is removed after it
		// runs, so each registration handles one response.
		m_OperationCallbackDict.TryGetValue(operationResponse.OperationCode, out callback);

		if(callback != null)
		{
			callback(operationResponse);
			m_OperationCallbackDict.Remove(operationResponse.OperationCode);
		}
	}


	#region lobby
	public void OpCreateGetRoomServerIp()
	{
		SendOperation(1, null, true, OnReceiveRoomServerIp);
	}


	public void OpJoinGetRoomServerIp(uint roomServerId, short roomId)
	{
		ASClientOperations.Lobby.OperationRequestJoinRoom operation = new ASClientOperations.Lobby.OperationRequestJoinRoom();
		operation.roomServerId = roomServerId;
		operation.roomId = roomId;
		SendOperation(2, operation.Serialize(), true, OnReceiveRoomServerIp);
	}


	private void OnReceiveRoomServerIp(OperationResponse operationResponse)
	{
		// Any return code other than NONE is reported as ErrorGetRoomIp with the server's debug
		// message.
		if( (ErrorCode)operationResponse.ReturnCode == ErrorCode.NONE)
		{
			// ok
			OperationResponseRoomServer response = new OperationResponseRoomServer();
			// The room server address is read from the Data parameter of the response.
			response.TryDeserialize((byte)ParameterCode.Data, operationResponse.Parameters);
			string serverAddress = response.roomServerIPAddress;

			if ( m_Listener != null )
			{
				m_Listener.OnGetRoomServerIp(serverAddress);
			}
		}
		else
		{
			// operation error
			if ( m_Listener != null )
			{
				m_Listener.OnPhotonError(ePeerErrorCode.ErrorGetRoomIp, operationResponse.DebugMessage);
			}
		}
	}
	#endregion


	#region room
	public void OpCreateJoinRoom(ulong teamId, short roomType)
	{
		OperationRequestCreateRoom operation = new OperationRequestCreateRoom();
		operation.roomType = roomType;
		// The user id comes from PlayerManager, not from the caller.
		operation.userId = PlayerManager.UserId;
		operation.teamId = teamId;
		SendOperation(1, operation.Serialize(), true, OnRoomJoin);
	}


	public void OpJoinRoom(ulong teamId, short roomId)
	{
		ASClientOperations.Room.Request.OperationRequestJoinRoom operation = new ASClientOperations.Room.Request.OperationRequestJoinRoom();
		operation.roomId = roomId;
		operation.userId = PlayerManager.UserId;
		operation.teamId = teamId;
		SendOperation(2, operation.Serialize(), true, OnRoomJoin);
	}


	/// <summary>
	/// Room create and room join share this result handler.
	/// </summary>
	private void OnRoomJoin(OperationResponse operationResponse)
	{
		if( (ErrorCode)operationResponse.ReturnCode == ErrorCode.NONE)
		{
			// ok
			if ( m_Listener != null )
			{
				m_Listener.OnJoinedRoom();
			}
		}
		else
		{
			// operation error
			if ( m_Listener != null )
			{
				m_Listener.OnPhotonError(ePeerErrorCode.ErrorJoinRoom, operationResponse.DebugMessage);
			}
		}
	}
	#endregion


	#region game
	public void OpGetQuestData()
	{
		// Sent reliably with no callback, so any operation response for it is ignored.
		SendOperation((byte)OperationCodeClientRoom.GET_QUEST_DATA, null, true);
	}


	public void OpGetGameSyncAll()
	{
		SendOperation((byte)OperationCodeClientRoom.GET_GAMESYNC_ALL, null, true);
	}


	public void OpSendCommand(ulong userId, byte commandNumber)
	{
		m_SendCommand.Clear();
		// Reservation index and target team are always sent as 0; only the command number and user
		// id vary.
		m_SendCommand.commandReservationIndex = 0;
		m_SendCommand.commandNumber = commandNumber;
		m_SendCommand.targetTeamId = 0;
		m_SendCommand.userId = userId;
		
		// 先頭2バイトにイベント種別を付与
		byte[] eventTypeArray = BitConverter.GetBytes((short)OperationCodeRoomCommand.USE_COMMAND);
		int eventTypeArrayL = eventTypeArray.Length;
		byte[] sendCommandBattleArray = m_SendCommand.Serialize();
		// A 2-byte sub-code plus, for example, a 30-byte serialized command gives a 32-byte
		// buffer, and the server reads the sub-code first.
		byte[] buff = new byte[eventTypeArrayL + sendCommandBattleArray.Length];
		Buffer.BlockCopy(eventTypeArray, 0, buff, 0, eventTypeArrayL);
		Buffer.BlockCopy(sendCommandBattleArray, 0, buff, eventTypeArrayL, sendCommandBattleArray.Length);

		SendOperation((byte)OperationCodeClientRoom.ROOM_COMMAND, buff, true);
	}


	public SendPhrase OpSendPhrase(PhraseType phraseType, byte phraseNumber, ulong userId)
	{
		m_SendPhrase.Clear();
		m_SendPhrase.type = phraseType;
		m_SendPhrase.phraseNumber = phraseNumber;
		m_SendPhrase.userId = userId;

		SendOperation((byte)OperationCodeClientRoom.SEND_PHRASE, m_SendPhrase.Serialize(), true);
		
		// Returns the shared instance, which the next OpSendPhrase clears and refills, so a caller
		// that keeps it must copy it first.
		return m_SendPhrase;
	}


	public void OpSendRematchState(RematchState state, ulong userId)
	{
		m_RematchState.Clear();
		// Only the state is written into the serialized object.
		m_RematchState.state = state;

		SendOperation((byte)OperationCodeClientRoom.SEND_REMATCH_STATE, m_RematchState.Serialize(), true);
	}


	public void OpChangeSendChangeTutorialState()
	{
		SendChangeTutorialState sendData = new SendChangeTutorialState();
		
		// 先頭2バイトにイベント種別を付与
		byte[] eventTypeArray = BitConverter.GetBytes((short)OperationCodeRoomCommand.CHANGE_TUTORIAL_STATE);
		int eventTypeLength = eventTypeArray.Length;
		byte[] sendCommandBattleArray = sendData.Serialize();
		byte[] buff = new byte[eventTypeLength + sendCommandBattleArray.Length];
		Buffer.BlockCopy(eventTypeArray, 0, buff, 0, eventTypeLength);
		Buffer.BlockCopy(sendCommandBattleArray, 0, buff, eventTypeLength, sendCommandBattleArray.Length);

		SendOperation((byte)OperationCodeClientRoom.ROOM_COMMAND, buff, true);
	}
	


	#endregion


	// ----
	public void OnEvent(EventData photonEvent)
	{
		if (m_Listener == null) return;

		byte eventCode = photonEvent.Code;
		// Only packets with the EVENT code are parsed; one such packet can carry several game
		// events.
		if( eventCode != (byte)EventOperationCode.EVENT )
		{
			return;
		}

		ParseEvent(photonEvent.Parameters);


	}

	public void ParseEvent(Dictionary<byte, object> dataDict)
	{
		// ★ここが流れるイベントの分岐点
		int eventCount = dataDict.Count;

		// The parameter keys must be 0 through Count - 1, each holding one event's byte array,
		// since keys are looked up by this counter.
		for ( byte i = 0; i < eventCount; i ++ )
		{
			byte[] sourceArray = (byte[])dataDict[i];

			// 先頭4バイトから更新カウントを取得	現状(uint+short)
			Buffer.BlockCopy(sourceArray, 0, m_CodeArray, 0, m_CodeArray.Length);
			// The code is read in the platform's byte order by BitConverter.
			short code = BitConverter.ToInt16(m_CodeArray, 0);

			// 順番的に入れ替わる可能性があるかもしれないため
			Buffer.BlockCopy(sourceArray, m_CodeArray.Length, m_UpdateCntTotalArray, 0, m_UpdateCntTotalArray.Length);
			uint updateCntTotal = BitConverter.ToUInt32(m_UpdateCntTotalArray, 0);

			// 送られて来たイベントコードから分岐
			switch (code)
			{
				// 同期用パケット
				case (short)EventCode.GAME_SYNC_ALL:
					// 最初に一回分のイベントとして送られて来る
					m_Listener.PhotonCallbackGameSyncAll(sourceArray, (int)Header.ReadType.CodeAndTotalCount);
					break;


				case (short)EventCode.JOIN_NEW_TEAM:
					// 新規参加
					m_Listener.PhotonCallbackJoinNewTeam(sourceArray, (int)Header.ReadType.CodeAndTotalCount);
					break;


				case (short)EventCode.GET_QUEST_DATA:
					// クエストデータ
					m_Listener.PhotonCallbackReceiveQuestData(sourceArray, (int)Header.ReadType.CodeAndTotalCount);
					break;

					
				case (short)EventCode.END_GAME:
					m_Listener.PhotonCallbackReceiveEndGame();
					break;

				case (short)EventCode.ERROR:
					m_Listener.PhotonCallbackError(Deserialize<EventError>(sourceArray));
					break;

					// ==== キャラの操作用

				case (short)EventCode.CANCEL:
					m_Listener.PhotonCallbackReceiveCancel(Deserialize<EventCancel>(sourceArray));
					break;

				case (short)EventCode.GAME_SYNC:
					byte teamNo = 0;
					// The team number is the first body byte, or 0 if the packet holds only the
					// header.
					if( sourceArray.Length > (int)Header.ReadType.CodeAndTotalCount )
					{
						teamNo = sourceArray[(int)Header.ReadType.CodeAndTotalCount];
					}
					
					// The payload starts at offset 7, after the 2-byte code, the 4-byte count and
					// the team byte. A 20-byte packet yields a 13-byte payload.
					byte[] byteArray = new byte[sourceArray.Length - 7];
					Buffer.BlockCopy(sourceArray, 7, byteArray, 0, sourceArray.Length - 7);
					
					m_Listener.PhotonCallbackGameSync(teamNo, byteArray, updateCntTotal);
					break;

				case (short)EventCode.ACTIVATED_COMMAND:
					ulong userId;
					ulong teamId;
					byte[] resultArray;

					// Yields the user id, the team id and every byte after them.
					ReadBytes(sourceArray, out userId, out teamId, out resultArray);
					m_Listener.PhotonCallbackActivatedCommand(userId, teamId, resultArray, updateCntTotal);
					break;

				case (short)EventCode.COMMAND_RESULT:
					// コマンドの結果
					m_Listener.PhotonCallbackCommandResult(ReadBytes(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.ACTIVATED_COMMAND_OBJECT:
					m_Listener.PhotonCallbackActivatedCommandObject(ReadBytes(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.COMMAND_OBJECT_RESULT:
					m_Listener.PhotonCallbackCommandObjectResult(ReadBytes(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.COMMAND_OBJECT_REMOVE:
					m_Listener.PhotonCallbackCommandObjectRemove(ReadBytes(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.RECEIVE_PHRASE:
					// チャット文字発声
					// 先頭6バイト
					int index = (int)Header.ReadType.CodeAndTotalCount;

					// The user id and team id are 8 bytes each after the header. The listener gets
					// the whole array with the index just past them, where the phrase data begins.
					ulong userIdPhrase = BitConverter.ToUInt64(sourceArray, index);
					index += 8;
					
					ulong teamIdPhrase = BitConverter.ToUInt64(sourceArray, index);
					index += 8;

					//phrase
					m_Listener.PhotonCallbackReceivePhrase(userIdPhrase, teamIdPhrase, sourceArray, index);
					break;


				case (short)EventCode.GOAL:
					m_Listener.PhotonCallbackReceiveGoal(Deserialize<EventGoal>(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.FROM_RESTARTING:
					m_Listener.PhotonCallbackReceiveFromRestart(Deserialize<EventFromRestarting>(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.TO_RESTARTING:
					m_Listener.PhotonCallbackReceiveToRestart(Deserialize<EventToRestarting>(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.RETIRE:
					m_Listener.PhotonCallbackReceiveRetire(Deserialize<EventRetire>(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.CLEAR:
					m_Listener.PhotonCallbackReceiveClear(Deserialize<EventClear>(sourceArray), updateCntTotal);
					break;


				case (short)EventCode.COMMAND_MISSING:
					m_Listener.PhotonCallbackReceiveCommandMission();
					break;


				case (short)EventCode.CHANGE_TUTORIAL_STATE:
					m_Listener.PhotonCallbackReceiveChangeTutorialState(Deserialize<EventChangeTutorialState>(sourceArray));
					break;


				case (short)EventCode.CHANGE_PLAY_MODE:
					ulong userIdPlayMode;
					ulong teamIdPlayMode;
					byte[] resultArrayPlayMode;

					ReadBytes(sourceArray, out userIdPlayMode, out teamIdPlayMode, out resultArrayPlayMode);
					// The listener receives the team id before the user id.
					m_Listener.PhotonCallbackReceiveChangePlayMode(teamIdPlayMode, userIdPlayMode, resultArrayPlayMode, updateCntTotal);
					break;


				case (short)EventCode.EFFECT:
					m_Listener.PhotonCallbackReceiveEffect(ReadBytes(sourceArray), updateCntTotal);
					break;

				case (short)EventCode.RECEIVE_REMATCH_STATE:
					int indexRematchState = (int)Header.ReadType.CodeAndTotalCount;

					ulong userIdRematchState = BitConverter.ToUInt64(sourceArray, indexRematchState);
					indexRematchState += 8;
					
					ulong teamIdRematchState = BitConverter.ToUInt64(sourceArray, indexRematchState);
					indexRematchState += 8;
					
					byte[] bufferRematchState = null;
					// ReadBytes re-reads both ids from the same offsets and returns the bytes
					// after them as the state body.
					ReadBytes(sourceArray, out userIdRematchState, out teamIdRematchState, out bufferRematchState);
                    

					SendRematchState sendRematchState = new SendRematchState();
					bool canDeserializeRematchState;
					// The body is deserialized from its own offset 0 into a fresh object, not the
					// shared m_RematchState.
					sendRematchState.Deserialize(bufferRematchState,0,out canDeserializeRematchState);
					//state
					m_Listener.PhotonCallbackReceiveRematchState(userIdRematchState, teamIdRematchState, sendRematchState);
					break;

				case (short)EventCode.BATTLE_WIN:
					m_Listener.PhotonCallbackBattleWin(ReadBytes(sourceArray), updateCntTotal);
					break;

				case (short)EventCode.JOIN_WAIT:
					m_Listener.PhotonCallbackJoinWait(ReadBytes(sourceArray), updateCntTotal);
					break;
				default:
					break;
			}
		}
	}


	/// <summary>
	/// Deserializes from just past the header. An empty array returns a freshly constructed T with
	/// no data read.
	/// </summary>
	private T Deserialize<T>(byte[] sourceArray) where T : CommunicationSerializer, new()
	{
		int index = (int)Header.ReadType.CodeAndTotalCount;
		T result = new T();
		if(sourceArray.Length > 0)
			result.TryDeserialize( sourceArray, index );
		return result;
	}


	private byte[] ReadBytes(byte[] sourceArray, int readIndex = (int)Header.ReadType.CodeAndTotalCount)
	{
		// Copies everything from readIndex to the end; with the default index that is the event
		// body after the header.
		byte[] resultArray = new byte[sourceArray.Length - readIndex];
		Buffer.BlockCopy(sourceArray, readIndex, resultArray, 0, sourceArray.Length - readIndex);
		return resultArray;
	}


	private void ReadBytes(byte[] sourceArray, out ulong userId, out ulong teamId, out byte[] resultArray)
	{
		// Layout is header, 8-byte user id, 8-byte team id, then the rest, which is copied out as
		// resultArray.
		int index = (int)Header.ReadType.CodeAndTotalCount;
		userId = BitConverter.ToUInt64(sourceArray, index);
		index += 8;

		teamId = BitConverter.ToUInt64(sourceArray, index);
		index += 8;

		resultArray = new byte[sourceArray.Length - index];
		Buffer.BlockCopy(sourceArray, index, resultArray, 0, sourceArray.Length - index);
	}


	/// <summary>
	/// Photon debug messages are discarded.
	/// </summary>
	public void DebugReturn(DebugLevel level, string message)
	{
	}
	#endregion



	#region デバッグ用
	/// <summary>
	/// With Conditional, calls are compiled out unless CL_DEBUG is defined where they are made.
	/// These debug operations are sent unreliably.
	/// </summary>
	[Conditional("CL_DEBUG")]
	public void OpDebugDisableJoinTeam()
	{
		SendOperation((byte)OperationCodeClientRoom.DEBUG_DISABLE_JOIN_TEAM, null, false);
	}


	[Conditional("CL_DEBUG")]
	public void OpDebugNpcCommandExeSwitch()
	{
		SendOperation((byte)OperationCodeClientRoom.DEBUG_NPC_COMMAND_EXE_SWITCH, null, false);
	}

	
	[Conditional("CL_DEBUG")]
	public void OpDebugEnemyCommandExeSwitch()
	{
		SendOperation((byte)OperationCodeClientRoom.DEBUG_ENEMY_COMMAND_EXE_SWITCH, null, false);
	}


	[Conditional("CL_DEBUG")]
	public void OpDebugBossCommandExeSwitch()
	{
		SendOperation((byte)OperationCodeClientRoom.DEBUG_BOSS_COMMAND_EXE_SWITCH, null, false);
	}
	
	
	[Conditional("CL_DEBUG")]
	public void OpDebugEndQuest(Action<OperationResponse> callback)
	{
		// This is the only debug operation that registers a response callback.
		SendOperation( (byte)OperationCodeClientRoom.DEBUG_END_QUEST, null, false, callback );
	}
	#endregion


	#region private member
	private const string APPLICATION_NAME = "ASClient";

	/// <summary>
	/// Starts as Disconnected, the enum's first member, and changes only through the Connect calls
	/// and OnStatusChanged.
	/// </summary>
	private eState m_State;

	// Listenerだけどgetterでないので「Listener」は使用できない
	private ITorokkoPhotonPeerListener m_Listener;

	// 流れるイベントのコードの分岐のための用
	private byte[] m_CodeArray;
	private byte[] m_UpdateCntTotalArray;

	private SendCommand m_SendCommand;
	private SendPhrase m_SendPhrase;
	private SendRematchState m_RematchState;

	// コールバック予約
	Dictionary<byte, Action<OperationResponse>> m_OperationCallbackDict = new Dictionary<byte, Action<OperationResponse>>();
	#endregion
}
