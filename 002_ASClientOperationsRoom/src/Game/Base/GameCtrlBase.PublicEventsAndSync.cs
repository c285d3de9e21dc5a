/*
 * Keeps the room's game state consistent when a team leaves, when players send phrases or command
 * requests, and when the client receives server snapshots. The public event methods log the event
 * and then pass the team id to overloads that share their names. Quest setup and late joins share
 * mKeepTeamBaseList: teams that arrive before the dungeon exists are held there until SetQuestData
 * builds the dungeon and then the teams. On the client, SyncAll overwrites state from a full
 * snapshot. SyncBeforeUpdate checks the server's counters against the ring log of recent frames to
 * set mDiffMoveCountTotal and the per-vehicle X correction. AfterUpdateSync then applies HP and
 * reuse counters and clears mEventGameSync. The deserialization targets (mEventQuestData,
 * mEventJoinNewTeam, mEventGameSyncAll, mPhraseData) are reused fields, so each new call
 * overwrites the result of the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.RequestEvent;

namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	/// ゲームコントローラー基盤.
	/// </summary>
	public partial class GameCtrlBase : ReuseObject
	{
#region リセット処理用
		/// <summary>
		/// 予約されている情報のリセット
		/// </summary>
		protected void RemoveReservation(TeamCtrl team, bool withoutExistResultCommand=false)
		{
			// Each of the three lists is walked over a ToArray snapshot, so the loops still work
			// if the remove calls change the underlying list while they run.
			if (mCommandReservationList.Count > 0)
			{
				CommandReservation[] crList = mCommandReservationList.ToArray();
				for (int i = 0; i < crList.Length; i++)
				{
					if (crList[i].TeamId == team.TeamId)
					{
						// With withoutExistResultCommand set, a reservation stays if
						// mCommandResultList already holds an entry with the same
						// CommandReservationIndex. For example, reservation 5 is kept when a
						// result with index 5 exists, and only reservations without a result are
						// removed.
						if (withoutExistResultCommand)
						{
							bool isExist = false;
							for (int j = 0; j < mCommandResultList.Count; j++)
							{
								if (mCommandResultList[j].CommandReservationIndex == crList[i].CommandReservationIndex)
								{
									isExist = true;
									break;
								}
							}
							if (!isExist)
							{
								// The removal reason is set on the reservation before
								// RemoveCommand is called, so the reservation already carries
								// NOT_PLAY_TEAM when it is removed.
								crList[i].SetRemoveCondition(RemoveCondition.NOT_PLAY_TEAM);
								RemoveCommand(crList[i]);
							}
						}
						else
						{
							crList[i].SetRemoveCondition(RemoveCondition.NOT_PLAY_TEAM);
							RemoveCommand(crList[i]);
						}
					}
				}
			}
			if (mCommandObjectReservationList.Count > 0)
			{
				CommandObjectReservation[] corList = mCommandObjectReservationList.ToArray();
				for (int i = 0; i < corList.Length; i++)
				{
					// An object reservation has no team id of its own, so its owner is found
					// through the command object it points to. A reservation whose object can't be
					// found (null) is left in place.
					CommandObject comObj = GetCommandObject(corList[i].CommandObjectIndex);
					if (comObj != null
						&& comObj.mSetTeamId == team.TeamId)
					{
						RemoveCommandObjectReservation(corList[i]);
					}
				}
			}
			if (mCommandObjectList.Count > 0)
			{
				CommandObject[] coList = mCommandObjectList.ToArray();
				for (int i = 0; i < coList.Length; i++)
				{
					if (coList[i].mSetTeamId == team.TeamId)
					{
						// Command objects placed by the team are marked NOT_PLAY_TEAM before
						// removal, the same way as the reservations above.
						coList[i].mRemoveCon = RemoveCondition.NOT_PLAY_TEAM;
						RemoveCommandObject(coList[i]);
					}
				}
			}
		}
		protected void CancelTeam(ulong teamId)
		{
			// An unknown team id is ignored.
			TeamCtrl team = GetTeam(teamId);
			if (team != null)
			{
				team.SetCancel();
			}
		}
		private System.Random GetRand()
		{
			// A new Random is seeded from mRandTickCnt, and the counter then moves up by one. A
			// counter of 10 seeds 10 and the next call seeds 11, so the same starting counter and
			// the same sequence of calls give the same numbers.
			System.Random rnd = new System.Random(mRandTickCnt);
			mRandTickCnt++;
			return rnd;
		}

#endregion //リセット処理用
#region NPC処理
		/// <summary>
		/// NPC処理.
		/// </summary>
		/// <param name='countMs'>
		/// Count ms.
		/// </param>
		protected virtual void NpcProcess(Int32 countMs)
		{
		}
#endregion //NPC
#region フレーズ処理
		/// <summary>
		/// フレーズ送信時
		/// </summary>
		/// <param name='userId'>
		/// User identifier.
		/// </param>
		protected void SendPhrase(SendPhrase phraseData, ulong userId, ulong teamId)
		{
			// An unknown team ends the call silently. The phrase is forwarded only when it matches
			// something the named player owns, and only once because of the break. Any type other
			// than STAMP or COMMAND_PHRASE is dropped.
			TeamCtrl team = GetTeam(teamId);
			if (team == null)
			{
				return;
			}
			if (phraseData.type == PhraseType.STAMP)
			{
				// For a stamp, the sender (userId) must own a phrase whose PhraseNumber equals
				// phraseNumber.
				Player player = team.GetPlayer(userId);
				if (player == null)
				{
					return;
				}
				for (int i = 0; i < player.PhraseArray.Count; i++)
				{
					if (player.PhraseArray[i].PhraseNumber == phraseData.phraseNumber)
					{
						CallbackSendPhrase(phraseData, userId, teamId);
						break;
					}
				}
			}
			else if (phraseData.type == PhraseType.COMMAND_PHRASE)
			{
				// For a command phrase, the player comes from phraseData.userId, which can differ
				// from the sender, and phraseNumber is matched against that player's CommandNumber
				// values.
				Player player = team.GetPlayer(phraseData.userId);
				if (player == null)
				{
					return;
				}
				for (int i = 0; i < player.CommandStateArray.Count; i++)
				{
					if (player.CommandStateArray[i].CommandNumber == phraseData.phraseNumber)
					{
						CallbackSendPhrase(phraseData, userId, teamId);
						break;
					}
				}
			}
		}
		/// <summary>
		/// コールバックフレーズ送信.
		/// </summary>
		protected virtual void CallbackSendPhrase(SendPhrase phraseData, ulong userId, ulong teamId)
		{
		}
		/// <summary>
		/// アクティベート指令を出す
		/// </summary>
		protected bool SetActivateCommand(TeamCtrl team, Player player, CommandID id, TeamCtrl targetTeam=null, byte repeatCount=0, float param1=0.0f, float param2=0.0f, float addHitAreaX=0.0f)
		{
			// Runs only on the server. The command is not run here. It is queued as a USE_COMMAND
			// message through SetMessage, so true means the message was queued, not that the
			// command took effect.
			if (!GameParameters.Instance.IsServer)
			{
				return false;
			}
			var cmdData = new ASClientOperations.Room.RequestEvent.SendCommand();
			// Command number and reservation index are zeroed, and the command is identified by
			// commandId with sendCommandIdFlg set. targetTeamId stays 0 when no target team is
			// given.
			cmdData.commandNumber = 0;
			cmdData.commandReservationIndex = 0;
			cmdData.targetTeamId = 0;
			cmdData.userId = player.UserId;
			cmdData.commandId = id;
			cmdData.param1 = param1;
			cmdData.param2 = param2;
			cmdData.addHitAreaX = addHitAreaX;
			cmdData.sendCommandIdFlg = true;
			cmdData.repeatCount = repeatCount;
			if (targetTeam != null)
			{
				cmdData.targetTeamId = targetTeam.TeamId;
			}
			SetMessage(new OperationGameMessage(OperationGameCode.USE_COMMAND,
				cmdData.Serialize(), player.UniqueUserId, team.TeamId));
			return true;
		}
		public TeamCtrl GetTeamFromRank(int rank)
		{
			// Scans every team and keeps the last one in list order that has reached GOAL and
			// whose GOAL_RANKING action count equals rank. If two teams share a rank, the later
			// one wins. If none match, the result is null.
			int cnt = mTeamCtrlList.Count;
			TeamCtrl result = null;
			for (int i = 0; i < cnt; i++)
			{
				if (mTeamCtrlList[i].EndType == TeamState.GOAL
					&& mTeamCtrlList[i].mActionCountArray[(int)ActionId.GOAL_RANKING] == rank)
				{
					result = mTeamCtrlList[i];
				}
			}
			return result;
		}

		/// <summary>
		/// リタイアに伴う移動停止時
		/// </summary>
		/// <param name='team'>
		/// ターゲットチーム
		/// </param>
		protected virtual void CallbackRetireMoveStop(TeamCtrl team)
		{
			// The base version only logs a warning. Subclasses override it to react.
			Log(LogLevel.WARN, "[CallbackRetireMoveStop]teamId[{0}]", team.TeamId);
		}
#endregion //外向き設定用
#region 公開用
#region シリアライズ・デシリアライズ
		/// <summary>
		/// デシリアライズ
		/// </summary>
		/// <returns>
		/// The deserialize.
		/// </returns>
		/// <param name='stream'>
		/// Stream.
		/// </param>
		private bool DeserializeEvent(CommunicationSerializer data, Byte[] stream, Int32 readStartIndex=0)
		{
			// A null or empty stream is rejected before data is touched.
			if (stream == null || stream.Length == 0)
			{
				Log(LogLevel.ERROR, "[Deserialize]Null StreamData.[{0}]", data);
				return false;
			}
			bool result = false;
			// data is cleared first because the target objects are reused fields, so values from
			// an earlier packet can't remain in it.
			data.Clear();
			data.Deserialize(stream, readStartIndex, out result);
			if (!result)
			{
				Log(LogLevel.ERROR, "[Deserialize]Deserialize Error.[{0}]", data);
				return false;
			}
			return true;
		}
#endregion //シリアライズ・デシリアライズ
#region ゲーム進行用
		/// <summary>
		/// リタイア処理
		/// </summary>
		/// <param name='eventData'>
		/// リタイアさせるチームの情報
		/// </param>
		public void RetireTeam(ASClientOperations.Room.Event.EventRetire eventData, bool isStopLoad)
		{
			Log(LogLevel.INFO, "[RetireTeam]teamId[{0}]", eventData.teamId);
			// mStopLoadFlg can only be switched on here. Once it is set, a later call with
			// isStopLoad false leaves it true.
			if (isStopLoad && !mStopLoadFlg)
			{
				mStopLoadFlg = isStopLoad;
			}
			RetireTeam(eventData.teamId);
		}
		/// <summary>
		/// 道中からリスタートエリアへ移る処理
		/// </summary>
		/// <param name='eventData'>
		/// 移動させるチームの情報
		/// </param>
		public void ToRestartingTeam(EventToRestarting eventData)
		{
			Log(LogLevel.INFO, "[ToRestartingTeam]");
			ToRestartingTeam(eventData.teamId);
		}
		/// <summary>
		/// リスタートエリアから道中へ移る処理
		/// </summary>
		/// <param name='eventData'>
		/// 移動させるチームの情報
		/// </param>
		public void FromRestartingTeam(EventFromRestarting eventData)
		{
			Log(LogLevel.INFO, "[FromRestartingTeam]");
			FromRestartingTeam(eventData.teamId);
		}
		/// <summary>
		/// ゴール処理
		/// </summary>
		/// <param name='eventData'>
		/// ゴールさせるチームの情報
		/// </param>
		public void GoalTeam(EventGoal eventData)
		{
			Log(LogLevel.INFO, "[GoalTeam]");
			// The rank is taken from the event and passed on with the team id.
			GoalTeam(eventData.teamId, eventData.rank);
		}
		public void ClearTeam(EventClear eventData)
		{
			Log(LogLevel.INFO, "[ClearTeam]");
			ClearTeam(eventData.teamId);
		}
		public void CancelTeam(EventCancel eventData)
		{
			Log(LogLevel.INFO, "[CancelTeam]");
			CancelTeam(eventData.teamId);
		}
		/// <summary>
		/// ゲーム終了を知らせ終了指定に入ります
		/// </summary>
		public void EndGameTrigger()
		{
			// Every object reservation and every command object is removed, whatever team owns it,
			// and objects are marked BREAK. Command reservations and command results are left as
			// they are.
			var corArr = mCommandObjectReservationList.ToArray();
			for (int i = 0; i < corArr.Length; i++)
			{
				RemoveCommandObjectReservation(corArr[i]);
			}
			var coArr = mCommandObjectList.ToArray();
			for (int i = 0; i < coArr.Length; i++)
			{
				coArr[i].mRemoveCon = RemoveCondition.BREAK;
				RemoveCommandObject(coArr[i]);
			}
		}
		/// <summary>
		/// イベントクエスト用初期設定
		/// </summary>
		public Int32 SetQuestData(Byte[] stream, Int32 readStartIndex = 0)
		{
			// The result is an int form of SetError. Once a quest has been created, any further
			// call returns SETQUEST_CREATED without reading the stream.
			if (IsSetQuestCreated)
			{
				return (int)SetError.SETQUEST_CREATED;
			}
			// ByteDataを解凍してEventQuestを取り出す
			if (DeserializeEvent(mEventQuestData, stream, readStartIndex))
			{
				// ダンジョンのファイルデータを取得
				var fileStr = CallbackSetQuestData(mEventQuestData.dungeonKind, mEventQuestData.terrainId);
				if (fileStr == null)
				{
					Log(LogLevel.ERROR, "[SetQuestData]Not Exsist File Data.");
					return (int)SetError.SETQUEST_NOT_EXIST_DUNGEONFILEDATA;
				}
				DungeonSetData dsData = new DungeonSetData()
				{
					dungeonKind = mEventQuestData.dungeonKind
					, terrainId = mEventQuestData.terrainId
					, fileDataString = fileStr
				};
				if (!SetCreateDungeon(dsData, mEventQuestData.treasureType))
				{
					Log(LogLevel.ERROR, "[SetQuestData]Failed to Create Dungeon Data.");
					return (int)SetError.SETQUEST_FAILED_DUNGEONSETUP;
				}
				// Teams held earlier by SetJoinNewTeam are replaced by the quest's entry with the
				// same teamId, so the quest data wins over the held copy.
				for (int i = 0; i < mKeepTeamBaseList.Count; i++)
				{
					for (int j = 0; j < mEventQuestData.teamBaseArray.Count; j++)
					{
						if (mEventQuestData.teamBaseArray[j].teamId == mKeepTeamBaseList[i].teamId)
						{
							mKeepTeamBaseList[i] = mEventQuestData.teamBaseArray[j];
						}
					}
				}
				// Quest teams not yet held are then added. Entries that the loop above copied in
				// are the same objects, so they match and aren't added twice. Example: held
				// [A-old, C] and quest [A-new, B] become [A-new, C, B], and teams are created in
				// that order.
				for (int i = 0; i < mEventQuestData.teamBaseArray.Count; i++)
				{
					bool isExist = false;
					for (int j = 0; j < mKeepTeamBaseList.Count; j++)
					{
						if (mKeepTeamBaseList[j] == mEventQuestData.teamBaseArray[i])
						{
							isExist = true;
							break;
						}
					}
					if (!isExist)
					{
						mKeepTeamBaseList.Add(mEventQuestData.teamBaseArray[i]);
					}
				}
				for (int i = 0; i < mKeepTeamBaseList.Count; i++)
				{
					// The first team that fails stops the setup. Teams created before it remain,
					// mKeepTeamBaseList is not cleared and IsSetQuestCreated stays false.
					if (!SetCreateTeam(mKeepTeamBaseList[i], mKeepTeamBaseList[i].teamId))
					{
						Log(LogLevel.ERROR, "[SetQuestData]Failed to Create Team Data.");
						return (int)SetError.SETQUEST_FAILED_TEAMSETUP;
					}
				}
				// The held list is emptied and the created flag is set only on full success.
				mKeepTeamBaseList.Clear();
				IsSetQuestCreated = true;
				return (int)SetError.SETQUEST_SUCCESS;
			}
			return (int)SetError.SETQUEST_NOT_DESERIALIZE;
		}
		protected virtual String CallbackSetQuestData(UInt32 dungeonKind, UInt32 terrainId)
		{
			return null;
		}
		public bool SetJoinNewTeam(Byte[] stream, Int32 readStartIndex = 0)
		{
			// Once the dungeon exists, the team is created immediately. Otherwise it is held until
			// SetQuestData runs.
			if (mDungeon.IsCreated)
			{
				// ByteDataを解凍してEventJoinNewTeamを取り出す
				if (DeserializeEvent(mEventJoinNewTeam, stream, readStartIndex))
				{
					if (SetCreateTeam(mEventJoinNewTeam.teamData, mEventJoinNewTeam.teamData.teamId))
					{
						// The old treasure type is saved before ChangeType so the callback can
						// receive both types. The callback fires only when ChangeType returns
						// true, and the join still returns true when no change happens.
						TreasureType oldYype = mTreasure.TreasureType;
						if (mTreasure.ChangeType((TreasureType)mEventJoinNewTeam.treasureType))
						{
							CallbackChangeTreasure(oldYype, mTreasure.TreasureType);
						}
						return true;
					}
					return false;
				}
				return false;
			}
			// ByteDataを解凍してEventJoinNewTeamを取り出す
			if (DeserializeEvent(mEventJoinNewTeam, stream, readStartIndex))
			{
				// The held copy is built by serializing teamData and deserializing it into a new
				// EventTeamBase. This gives an entry that doesn't share an object with the reused
				// mEventJoinNewTeam, which the next join overwrites.
				EventTeamBase teamBaseData = new EventTeamBase();
				if (DeserializeEvent(teamBaseData, mEventJoinNewTeam.teamData.Serialize()))
				{
					this.mKeepTeamBaseList.Add(teamBaseData);
					return true;
				}
				return false;
			}
			return false;
		}
		protected virtual void CallbackChangeTreasure(TreasureType oldTreasureType, TreasureType newTreasureType)
		{
		}
		/// <summary>
		/// 全体情報のシンク
		/// </summary>
		/// <returns>
		/// The all.
		/// </returns>
		public bool SyncAll(Byte[] stream, Int32 readStartIndex = 0)
		{
			// Runs only on the client. Messages already queued are only logged, not dropped.
			if (GameParameters.Instance.IsServer)
			{
				return false;
			}
			if (mOpGameMessageQueue.Count > 0)
			{
				Log(LogLevel.INFO, "MessageData before SyncAll");
			}
			// ByteDataを解凍してEventGameSyncを取り出す
			if (!DeserializeEvent(mEventGameSyncAll, stream, readStartIndex))
			{
				return false;
			}
			EventGameSync eventGameSyncAll = mEventGameSyncAll;
			bool result = true;
			// A snapshot without syncAllFlg returns false and leaves mIsSyncAll unset.
			if (eventGameSyncAll.syncAllFlg)
			{
				mBattlePoint = eventGameSyncAll.battlePoint;
				// The time base is restarted at the moment of sync and the carried milliseconds
				// are zeroed, so time that passed before the snapshot isn't added to the restored
				// counters.
				mOldTime = DateTime.Now;
				mCarryOverMs = 0;
				mMoveCountTotal = eventGameSyncAll.moveCountTotal;
				mRealTimeCountTotal = eventGameSyncAll.realTimeCountTotal;
				mUpdateCountTotal = eventGameSyncAll.updateCountTotal;
				mOffsetXTotal = eventGameSyncAll.offsetXTotal;
				mSlowPlayCountdownMs = eventGameSyncAll.slowCountdownMs;
				// The play rate is chosen after the slow countdown has been restored from the
				// snapshot.
				if (IsSlowPlay)
				{
					mPlayRate = GameParameters.Instance.SlowRate;
				}
				else
				{
					mPlayRate = 1.0f;
				}

				// The dungeon is rebuilt from the server's last part alone. The front and rear
				// parts are then loaded, and gimmicks are removed using the max X of whatever part
				// is last in the list after loading.
				DungeonParts workParts = new DungeonParts();
				workParts.SetPartsData(eventGameSyncAll.dungeonLastParts);
				mDungeon.mDungeonPartsList.Clear();
				mDungeon.mDungeonPartsList.Add(workParts);
				mDungeon.mGoalPartsReadIndex = eventGameSyncAll.dungeonGoalPartsReadIndex;
				mDungeon.mGoalPosX = eventGameSyncAll.dungeonGoalPosX;
				LoadingDungeonData(eventGameSyncAll.dungeonPartsFrontNumber, eventGameSyncAll.dungeonPartsRearNumber);
				RemoveDungeonGimmick(mDungeon.mDungeonPartsList.Last().MaxXVertex.X);
				if (eventGameSyncAll.treasure != null)
				{
					mTreasure.Sync(eventGameSyncAll.treasure);
				}
				if (eventGameSyncAll.teamArray != null
					&& eventGameSyncAll.teamArray.Count > 0)
				{
					foreach (var team in eventGameSyncAll.teamArray)
					{
						if (team != null)
						{
							// Teams the client doesn't know are skipped. This method doesn't
							// create teams.
							TeamCtrl clientTeam = GetTeam(team.teamId);
							if (clientTeam != null)
							{
								clientTeam.ChangeState(team.teamState);
								clientTeam.mCountdownTimeMs = team.countdownMs;
								clientTeam.mCurrentHP = team.currentHP;
								if (team.teamState == TeamState.RESTARTING)
								{
									// The restart countdown is copied only for teams the server
									// reports as RESTARTING.
									clientTeam.mRestartCountdownMs = team.restartCountdownMs;
								}
								clientTeam.mVehicle.mPosition = team.vehicleSync.position;
								clientTeam.mVehicle.mMoveVector = team.vehicleSync.moveVector;
								clientTeam.mVehicle.mNorAccelVector = team.vehicleSync.norAccelVector;
								clientTeam.mVehicle.mFluctAccelPower = team.vehicleSync.fluctAccelPower;
								clientTeam.mVehicle.mGroundHitFlg = team.vehicleSync.groundHitFlg;
								clientTeam.mVehicle.mMoveType = team.vehicleSync.moveType;
								clientTeam.mVehicle.mMoveData = team.vehicleSync.moveData;
								if (team.vehicleSync.groundHitFlg)
								{
									clientTeam.mVehicle.mGroundHitCounter = Vehicle.FIX_GROUND_COUNT_FRAME * GameParameters.Instance.MoveVehicleSecounds / GameParameters.Instance.Fps;
								}
								else
								{
									clientTeam.mVehicle.mGroundHitCounter = 0;
								}
								// Base and max acceleration are reset from GameParameters, not
								// taken from the snapshot.
								clientTeam.mVehicle.mBaseAccel = GameParameters.Instance.VehicleBaseAccel;
								clientTeam.mVehicle.mMaxAccel = GameParameters.Instance.VehicleMaxAccel;
								// Effects, action counts, damage and shield flags and win counts
								// all sit inside this block, so they are applied only when
								// playerSyncArray is non-null.
								if (team.playerSyncArray != null)
								{
									foreach (var player in team.playerSyncArray)
									{
										if (player != null)
										{
											Player cPlayer = clientTeam.GetPlayer(player.userId);
											// A player whose commandStateArray is null is skipped
											// completely, including its play mode.
											if (cPlayer != null
												&& player.commandStateArray != null)
											{
												cPlayer.TryChangePlaymode((Playmode)player.mode);
												cPlayer.mAllCommandReuseCounterMs = player.allCommandReuseCounterMs;
												cPlayer.mMaxAllCommandReuseCounterMs = player.maxAllCommandReuseCounterMs;
												cPlayer.invalidSlowMode = player.invalidSlowMode;
												foreach (var cstate in player.commandStateArray)
												{
													if (cstate != null)
													{
														CommandState state = cPlayer.GetCommandState(cstate.commandNumber);
														if (state != null)
														{
															state.mReuseCounterMs = cstate.reuseCounterMs;
														}
													}
												}
											}
										}
									}
									// エフェクトの再生タイミングはEventTeam内
									if (team.effectSyncArray != null
										&& team.effectSyncArray.Length > 0)
									{
										foreach (var cEffort in team.effectSyncArray)
										{
											AddEffect(clientTeam, cEffort);
										}
									}
									// The loop runs over the server array's length, so the
									// client's mActionCountArray must be at least that long.
									for (int i = 0; i < team.actionCountArray.Length; i++)
									{
										clientTeam.mActionCountArray[i] = team.actionCountArray[i];
									}
									clientTeam.isMaxDamage = team.isMaxDamage;
									// mMaxDamageTeam and mLargestShieldTeam are only ever set
									// here, never cleared. When no team has the flag the earlier
									// value remains, and when several do the last one wins.
									if (clientTeam.isMaxDamage)
									{
										mMaxDamageTeam = clientTeam;
									}
									clientTeam.isLargestShield = team.isLargestShield;
									if (clientTeam.isLargestShield)
									{
										mLargestShieldTeam = clientTeam;
									}
									clientTeam.mWinCount = team.winCount;
									clientTeam.mMaxWinCount = team.maxWinCount;
								}
							}
						}
					}
				}
				// Client teams missing from the snapshot are moved to END. A null teamArray ends
				// every team.
				if (eventGameSyncAll.teamArray != null)
				{
					for (int i = 0; i < mTeamCtrlList.Count; i++)
					{
						bool recordExsist = false;
						for (int j = 0; j < eventGameSyncAll.teamArray.Count; j++)
						{
	 						if (mTeamCtrlList[i].TeamId == eventGameSyncAll.teamArray[j].teamId)
							{
								 recordExsist = true;
								break;
							}
						}
		 				if (!recordExsist)
						{
							mTeamCtrlList[i].ChangeState(TeamState.END);
						}
					}
				}
				else
				{
					for (int i = 0; i < mTeamCtrlList.Count; i++)
					{
						mTeamCtrlList[i].ChangeState(TeamState.END);
					}
				}
				if (eventGameSyncAll.cmdResArray != null
					&& eventGameSyncAll.cmdResArray.Length > 0)
				{
					for (int i = 0; i < eventGameSyncAll.cmdResArray.Length; i++)
					{
						// Each active command result from the server is started again locally with
						// its hit areas.
						SetCommandActivate(eventGameSyncAll.cmdResArray[i]
							, false
							, true
							, eventGameSyncAll.cmdResArray[i].hitAreaArray);
					}
				}
				if (eventGameSyncAll.cmdObjArray != null
					&& eventGameSyncAll.cmdObjArray.Length > 0)
				{
					for (int i = 0; i < eventGameSyncAll.cmdObjArray.Length; i++)
					{
						SetCommandObject(eventGameSyncAll.cmdObjArray[i]);
					}
				}
				// The tutorial hook runs last, after all shared state has been restored.
				TutorialSyncAll(eventGameSyncAll);
			}
			else
			{
				return false;
			}
			mIsSyncAll = true;
			return result;
		}
		protected virtual void TutorialSyncAll(EventGameSync eventData)
		{

		}
		/// <summary>
		/// リアルタイムのみを正常に持っていながら座標の確認をする処理
		/// </summary>
		/// <returns><c>true</c>, if realtime sync was synced, <c>false</c> otherwise.</returns>
		/// <param name="realTimeCntT">Real time cnt t.</param>
		private bool SyncRealTime(uint realTimeCntT, uint moveCntT)
		{
			// Finds the log entry for the server's real-time count and counts how many entries are
			// newer than it. Counting starts just before mTimeLogRingToken and wraps from 0 to
			// MAX_TIMELOG_STOCK - 1.
			int find = FindTimeLogIndex(realTimeCntT);
			if (find >= 0)
			{
				int ringIndex = mTimeLogRingToken;
				int lastDiffIndex = 0;
				for (int i = 0; i < MAX_TIMELOG_STOCK; i++)
				{
					ringIndex--;
					if (ringIndex < 0)
					{
						ringIndex = MAX_TIMELOG_STOCK - 1;
					}
					if (mTimeLogRingArray[ringIndex].realTimeCountTotal == realTimeCntT)
					{
						break;
					}
					lastDiffIndex++;
				}
				// If an adjustment is already in progress, nothing is changed and only a FATAL log
				// is written.
				if (mTimeLogRingArray[find].isAdjusting
					|| mDiffMoveCountTotal != 0)
				{
					Log(LogLevel.FATAL, "[データ調整中]");
				}
				else
				{
					if (mTimeLogRingArray[find].moveCountTotal >= moveCntT)
					{
						// A match 9 entries back gives floor(9 / 4) * 3 = 6. This method returns
						// true on every path.
						mDiffMoveCountTotal = (int)(Math.Floor(lastDiffIndex / 4.0)) * 3;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// 更新処理前のデータでのシンク
		/// 誤差収集用
		/// </summary>
		/// <returns>
		/// The before update.
		/// </returns>
		protected bool SyncBeforeUpdate(EventGameSync eventData)
		{
			// Runs only on the client. It returns false when the client can't use this snapshot,
			// and in that case the Z-order and play-rate steps below are skipped.
			if (GameParameters.Instance.IsServer)
			{
				return false;
			}
			// まだ古い場合、シンクしてゲーム進行させる
			int find = FindTimeLogIndex(eventData.realTimeCountTotal);
			if (find < 0)
			{
				int ringIndex = mTimeLogRingToken;
				ringIndex--;
				if (ringIndex < 0)
				{
					ringIndex = MAX_TIMELOG_STOCK - 1;
				}
				// If the server's time is newer than every log entry, the client is behind. It
				// jumps to the server counters, clears the log and sets X corrections. If the time
				// is older or missing from the log, the game is reloaded.
				if (mTimeLogRingArray[ringIndex].realTimeCountTotal < eventData.realTimeCountTotal)
				{
					mRealTimeCountTotal = eventData.realTimeCountTotal;
					mMoveCountTotal = eventData.moveCountTotal;
					mDiffMoveCountTotal = 0;
					ClearTimeLog();
					foreach (var teamData in eventData.teamArray)
					{
						TeamCtrl team = GetTeam(teamData.teamId);
						if (team != null)
						{
							if (team.MyState == TeamState.COUNTDOWN)
							{
								team.mCountdownTimeMs = teamData.countdownMs;
							}
							if (team.MyState == TeamState.PLAY_QUEST
								|| team.MyState == TeamState.BATTLE_WIN
								|| team.MyState == TeamState.LEAVE
								|| team.MyState == TeamState.JOIN_WAIT)
							{
								team.mVehicle.ClearOldPositionList();
								// The correction compares absolute X including both offsets.
								// Example: server 100 + 50 = 150 and client 120 + 20 = 140 give a
								// correction of 10.
								double tPosXDiff = (teamData.vehicleSync.position.X + eventData.offsetXTotal)-(team.mVehicle.mPosition.X + mOffsetXTotal);
								team.mVehicle.mSyncDiffVector.X = tPosXDiff;
							}
						}
					}
					// mCountMs is subtracted from the server's slow countdown.
					mSlowPlayCountdownMs = eventData.slowCountdownMs - mCountMs;
				}
				else
				{
					CallbackGameReload();
					return false;
				}
			}
			else
			{
				int ringIndex = mTimeLogRingToken;
				int lastDiffIndex = 0;
				for (int i = 0; i < MAX_TIMELOG_STOCK; i++)
				{
					ringIndex--;
					if (ringIndex < 0)
					{
						ringIndex = MAX_TIMELOG_STOCK - 1;
					}
					if (mTimeLogRingArray[ringIndex].realTimeCountTotal == eventData.realTimeCountTotal)
					{
						break;
					}
					lastDiffIndex++;
				}
				// When the matched entry was recorded mid-adjustment, the part of the adjustment
				// already applied since then is removed. Example: logged diff 5 and current diff 2
				// give 3. Logged move 110 against server 100 gives 10, so the new diff is 10 - 3 =
				// 7.
				if (mTimeLogRingArray[find].isAdjusting)
				{
					int beforeSyncDiffMoveCountTotal = mTimeLogRingArray[find].diffMoveCountTotal - mDiffMoveCountTotal;
					mDiffMoveCountTotal = (int)mTimeLogRingArray[find].moveCountTotal - eventData.moveCountTotal;
					mDiffMoveCountTotal -= beforeSyncDiffMoveCountTotal;
				}
				else if (mDiffMoveCountTotal != 0)
				{
					// This sets the diff to the logged move minus the server move. Example: logged
					// 110, server 100 and current 4 give addDiff 6 and a diff of 10.
					int addDiff = (int)mTimeLogRingArray[find].moveCountTotal - eventData.moveCountTotal - mDiffMoveCountTotal;
					mDiffMoveCountTotal += addDiff;
				}
				else
				{
					// If the client's logged move count is behind the server's, a negative diff is
					// stored and the method returns false. Example: 95 against 100 stores -5.
					if (mTimeLogRingArray[find].moveCountTotal < eventData.moveCountTotal)
					{
						mDiffMoveCountTotal = (int)mTimeLogRingArray[find].moveCountTotal - eventData.moveCountTotal;
						return false;
					}
					mDiffMoveCountTotal = (int)mTimeLogRingArray[find].moveCountTotal - eventData.moveCountTotal;
					foreach (var team in eventData.teamArray)
					{
						TeamCtrl clientTeam = GetTeam(team.teamId);
						if (clientTeam != null)
						{
							if (clientTeam.MyState == TeamState.PLAY_QUEST
								|| clientTeam.MyState == TeamState.BATTLE_WIN
								|| clientTeam.MyState == TeamState.LEAVE
								|| clientTeam.MyState == TeamState.JOIN_WAIT)
							{
								// The correction is measured against the position the client held
								// at the server's move count. If no entry is found, the team is
								// skipped when the entry at mOldPositionRingToken is already at or
								// beyond that count. Otherwise the method returns false.
								int findIndex = FindTeamOldPositionIndex(clientTeam, (uint) eventData.moveCountTotal);
								if (findIndex < 0)
								{
									if (clientTeam.mVehicle.mOldPositionRingArray[clientTeam.mVehicle.mOldPositionRingToken].mMoveCount >= eventData.moveCountTotal)
									{
										continue;
									}
									return false;
								}
								// Here the server X includes its offset, but the logged client X
								// is used as it is, without mOffsetXTotal.
								double tPosXDiff = (team.vehicleSync.position.X + eventData.offsetXTotal)-clientTeam.mVehicle.mOldPositionRingArray[findIndex].mPosition.X;
								clientTeam.mVehicle.mSyncDiffVector.X = tPosXDiff;

							}
						}
					}
				}
			}
			bool orderChanged = false;
			// Only when the server and client Z ordering differ are the active teams' Z values
			// snapped to the server's values.
			if (SyncBeforeUpdateCheckOrderZ(eventData.teamArray))
			{
				orderChanged = true;
			}
			foreach (var team in eventData.teamArray)
			{
				TeamCtrl clientTeam = GetTeam(team.teamId);
				if (clientTeam != null)
				{
					if (clientTeam.MyState == TeamState.PLAY_QUEST
						|| clientTeam.MyState == TeamState.BATTLE_WIN
						|| clientTeam.MyState == TeamState.LEAVE
						|| clientTeam.MyState == TeamState.JOIN_WAIT)
					{
						// Teams the server reports in VEHICLE mode are switched back to VEHICLE.
						if (team.vehicleSync.moveType == MoveType.VEHICLE)
						{
							ChangeMoveType(clientTeam, MoveType.VEHICLE);
						}
						if (orderChanged)
						{
							clientTeam.mVehicle.mPosition.Z = team.vehicleSync.position.Z;
						}
					}
				}
			}
			if (IsSlowPlay)
			{
				mPlayRate = GameParameters.Instance.SlowRate;
			}
			else
			{
				mPlayRate = 1.0f;
			}
			return true;
		}
		protected void AfterUpdateSync(EventGameSync eventData)
		{
			// Runs only on the client. It does nothing unless mEventGameSync holds data, and it
			// clears mEventGameSync at the end, so a stored sync is applied once.
			if (GameParameters.Instance.IsServer)
			{
				return;
			}
			if (mEventGameSync.IsClear)
			{
				return;
			}
			mBattlePoint = eventData.battlePoint;
			if (eventData.treasure != null)
			{
				mTreasure.Sync(eventData.treasure);
			}
			foreach (var team in eventData.teamArray)
			{
				if (team != null)
				{
					TeamCtrl clientTeam = GetTeam(team.teamId);
					if (clientTeam != null)
					{
						// Teams that are finished (CLEAR, GOAL or RETIRE) keep their HP. A FATAL
						// log records the server HP when the client's HP is 0 or below.
						if (clientTeam.MyState == TeamState.CLEAR
							|| clientTeam.MyState == TeamState.GOAL
							|| clientTeam.MyState == TeamState.RETIRE)
						{
							if (clientTeam.mCurrentHP <= 0)
							{
								Log(LogLevel.FATAL, "[AfterUpdateSync]id[{0}], AfterHP[{1}]", clientTeam.TeamId, team.currentHP);
							}
						}
						else
						{
							// Other teams take the server HP, except when the server reports
							// RESTARTING.
							if (team.teamState != TeamState.RESTARTING)
							{
								clientTeam.mCurrentHP = team.currentHP;
							}
						}
						if (team.playerSyncArray != null)
						{
							foreach (var player in team.playerSyncArray)
							{
								Player cPlayer = clientTeam.GetPlayer(player.userId);
								if (cPlayer != null
									&& player.commandStateArray != null)
								{
									for (int i = 0; i < player.commandStateArray.Count; i++)
									{
										var command = cPlayer.GetCommandState(player.commandStateArray[i].commandNumber);
										if (command != null)
										{
											// A ready command is overwritten only when the server
											// reports at least 500 ms left. With 300 ms it stays
											// ready, and with 800 ms its counter becomes 800. A
											// command that isn't ready always takes the server
											// value.
											if (command.IsReady)
											{
												if (player.commandStateArray[i].reuseCounterMs >= 500)
												{
													command.mReuseCounterMs = player.commandStateArray[i].reuseCounterMs;
												}
											}
											else
											{
												command.mReuseCounterMs = player.commandStateArray[i].reuseCounterMs;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			mEventGameSync.Clear();
		}
		public bool SyncBeforeUpdateCheckOrderZ(List<EventTeamSync> serverTeamArray)
		{
			// Builds the server and client lists of teams in the four active states. When their
			// sizes differ the result is false, meaning no Z fix is made.
			List<TeamCtrlOrder> serverOrderZ = new List<TeamCtrlOrder>();
			List<TeamCtrlOrder> clientOrderZ = new List<TeamCtrlOrder>();
			if (serverTeamArray != null && serverTeamArray.Count > 0)
			{
				foreach (var server in serverTeamArray)
				{
					TeamCtrl clientTeam = GetTeam(server.teamId);
					if (clientTeam != null)
					{
						if (clientTeam.MyState == TeamState.PLAY_QUEST
							|| clientTeam.MyState == TeamState.BATTLE_WIN
							|| clientTeam.MyState == TeamState.LEAVE
							|| clientTeam.MyState == TeamState.JOIN_WAIT)
						{
							serverOrderZ.Add(new TeamCtrlOrder()
								{
									teamId = server.teamId
									,posZ = server.vehicleSync.position.Z
									,number = 0
								});
						}
					}
				}
			}
			if (mTeamCtrlList.Count > 0)
			{
				foreach (var client in mTeamCtrlList)
				{
					if (client.MyState == TeamState.PLAY_QUEST
						|| client.MyState == TeamState.BATTLE_WIN
						|| client.MyState == TeamState.LEAVE
						|| client.MyState == TeamState.JOIN_WAIT)
					{
						clientOrderZ.Add(new TeamCtrlOrder()
						{
							teamId = client.TeamId
							,posZ = client.mVehicle.Position.Z
							,number = 0
						});
					}
				}
			}
			if (serverOrderZ.Count != clientOrderZ.Count)
			{
				return false;
			}
			// The sorts are lazy and run again on each enumeration. OrderByDescending is stable
			// and works on the same TeamCtrlOrder objects each time, so numbers set in the first
			// pass are still there in the comparison loop below.
			var ordServerList = serverOrderZ.ToArray().OrderByDescending(s => s.posZ);
			var ordClinetList = clientOrderZ.ToArray().OrderByDescending(s => s.posZ);
			double cmpPosZ = 0;
			int order = 0;
			foreach (var ordIni in ordServerList)
			{
				// Ranks start with cmpPosZ at 0. A new value takes the current order and then
				// increments it, while a tie takes the already incremented order. For example, Z
				// values 5, 5, 3 become 0, 1, 1. The server side treats values within EPSHILON as
				// ties, while the client side uses exact equality.
				if (cmpPosZ - Vector3.EPSHILON > ordIni.posZ
					|| cmpPosZ + Vector3.EPSHILON < ordIni.posZ)
				{
					ordIni.number = order;
					cmpPosZ = ordIni.posZ;
					order++;
				}
				else
				{
					ordIni.number = order;
				}
			}
			cmpPosZ = 0;
			order = 0;
			foreach (var ordIni in ordClinetList)
			{
				if (cmpPosZ != ordIni.posZ)
				{
					ordIni.number = order;
					cmpPosZ = ordIni.posZ;
					order++;
				}
				else
				{
					ordIni.number = order;
				}
			}
			foreach (var serIni in ordServerList)
			{
				foreach (var cliIni in ordClinetList)
				{
					// Any team whose rank differs between the two lists counts as a changed order.
					if (cliIni.teamId == serIni.teamId)
					{
						if (cliIni.number != serIni.number)
						{
							Log(LogLevel.WARN, "[SyncBeforeUpdateCheckOrderZ]Modification Z Position.");
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion //ゲーム進行用
		/// <summary>
		/// パケットロス・タイムオーバー時
		/// </summary>
		public void SetLatency(Int32 latencyMs)
		{
		}
		/// <summary>
		/// フレーズ取得.
		/// </summary>
		/// <returns>
		/// The phrase.
		/// </returns>
		/// <param name='stream'>
		/// Stream.
		/// </param>
		public ResultPhraseData GetPhrase(ulong teamId, ulong userId, Byte[] stream, Int32 readStartIndex = 0)
		{
			// Works like SendPhrase, but reads from the stream into mPhraseData and returns the
			// data. Any failure gives an empty ResultPhraseData.
			TeamCtrl team = GetTeam(teamId);
			if (team == null)
			{
				return new ResultPhraseData();
			}
			if (!DeserializeEvent(mPhraseData, stream, readStartIndex))
			{
				return new ResultPhraseData();
			}
			if (mPhraseData.type == PhraseType.STAMP)
			{
				Player player = team.GetPlayer(userId);
				if (player == null)
				{
					return new ResultPhraseData();
				}
				for (int i = 0; i < player.PhraseArray.Count; i++)
				{
					// A stamp returns the phrase text of the player named by userId.
					if (player.PhraseArray[i].PhraseNumber == mPhraseData.phraseNumber)
					{
						return new ResultPhraseData()
						{
							type = mPhraseData.type
							,message = player.PhraseArray[i].mPhraseString
						};
					}
				}
			}
			else if (mPhraseData.type == PhraseType.COMMAND_PHRASE)
			{
				Player usePlayer = team.GetPlayer(mPhraseData.userId);
				if (usePlayer == null)
				{
					return new ResultPhraseData();
				}
				for (int i = 0; i < usePlayer.CommandStateArray.Count; i++)
				{
					// A command phrase returns the command id and the user id from the packet.
					if (usePlayer.CommandStateArray[i].CommandNumber == mPhraseData.phraseNumber)
					{
						return new ResultPhraseData()
						{
							type = mPhraseData.type
							,cmdId = usePlayer.CommandStateArray[i].CommandId
							,userId = mPhraseData.userId
						};
					}
				}
			}
			return new ResultPhraseData();
		}
		/// <summary>
		/// ゲーム中スローフォース
		/// </summary>
		public void ForcingSlow(int slowMs)
		{
			// Has no effect unless the debug flag is set.
			if (GameParameters.Instance.IsDebug)
			{
				mSlowPlayCountdownMs = slowMs;
				mPlayRate = GameParameters.Instance.SlowRate;
			}
		}

		/// <summary>
		/// チームの特定対象のチームで最も近いチームを取得
		/// </summary>
		/// <param name="myTeam">自身</param>
		/// <param name="types">TeamTypeの配列</param>
		/// <returns>指定状態に近しい対象チーム</returns>
		public TeamCtrl GetNearestTeam(TeamCtrl myTeam, params TeamType[] types)
		{
			// The caller must be in PLAY_QUEST, and only other PLAY_QUEST teams from
			// GetTargetTeamList are considered.
			if (myTeam == null
				|| myTeam.MyState != TeamState.PLAY_QUEST)
			{
				return null;
			}
			double min = 9999;
			TeamCtrl result = null;
			List<TeamCtrl> tList = GetTargetTeamList(myTeam);
			if (tList != null)
			{
				foreach (var team in tList)
				{
					if (team.MyState == TeamState.PLAY_QUEST
						&& team.TeamId != myTeam.TeamId)
					{
						// With no types given, params passes an empty array, so every team fails
						// the match and the result is null. An explicit null turns the filter off.
						// NONE entries never match.
						if (types != null)
						{
							bool match = false;
							foreach (var type in types)
							{
								if (type != TeamType.NONE
									&& team.TeamType == type)
								{
									match = true;
									break;
								}
							}
							if (!match)
							{
								continue;
							}
						}
						// Distance is measured on X only, and a tie keeps the first team found. A
						// team 9999 or more away on X is never chosen.
						double distanceX = Math.Abs(team.Vehicle.Position.X - myTeam.Vehicle.Position.X);
						if (distanceX < min)
						{
							result = team;
							min = distanceX;
						}
					}
				}
			}
			return result;
		}
#endregion //公開用
	}
}
