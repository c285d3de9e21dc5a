/*
 * Runs a scripted tutorial battle as a state machine over eTutorialState. On each tick,
 * GetUseGameCtrlTime records the elapsed interval, and UpdateTutorialMonitor counts down a wait
 * timer, moving timed steps on or checking the gap between the player and enemy vehicles.
 * CheckTutorialUseCommand gates the player's commands: each waiting step allows only the command
 * it asks for and moves the state on when that command is used. ChangeTutorialState sets the next
 * wait and, for some steps, makes the enemy team use a command. SetCreateTeam must store the
 * player and enemy teams before the monitor or any state change runs, because both read those
 * teams directly.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;

using ASClientOperations.Room.Game;
using ASClientOperations.Room.Game.Base;

using ASClientOperations.Room.RequestEvent;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.TutorialBattle
{
	#region TutorialBattleGameCtrlServerBase

	public class TutorialBattleGameCtrlServerBase : GameCtrlServerBase
	{
		#region delegate
		#endregion
		// ==================== public変数 ====================

		public eTutorialState mTutorialState;


		// ==================== private 変数 ====================

		const CommandID ENEMY_SP_COMMAND_ID = (CommandID)400010;

		/// <summary>
		/// Milliseconds left before a timed step may advance. ChangeTutorialState sets it, and
		/// UpdateTutorialMonitor counts it down and clamps it at 0.
		/// </summary>
		int mWaitIntervalMs;
		/// <summary>
		/// Interval of the latest tick, copied from returnIntervalMs in GetUseGameCtrlTime and
		/// subtracted from mWaitIntervalMs by the monitor.
		/// </summary>
		int mTutorialIntervalMs;

		/// <summary>
		/// Enemy (MOB) and player teams, stored by SetCreateTeam and read by the distance checks
		/// and by the scripted enemy commands.
		/// </summary>
		TeamCtrl mEnemyTeam;
		TeamCtrl mPlayerTeam;
		/// <summary>
		/// Time spent in steps that wait for player input. GetUseGameCtrlTime adds to it, and every
		/// state change resets it to 0.
		/// </summary>
		int mStrongEndIntervalMs;


		// ==================== delegate ====================

		#region delegate

		#endregion

		// ==================== accesser ====================

		/// <summary>
		/// mTutorialState
		/// </summary>
		public eTutorialState TutorialState
		{
			get
			{
				return mTutorialState;
			}
		}

		/// <summary>
		/// True once more than 180 seconds (180000 ms) have built up in input-waiting steps since
		/// the last state change.
		/// </summary>
		public bool IsStrongEnd
		{
			get
			{
				if ( mStrongEndIntervalMs > 180*1000 ) return true;

				return false;
			}
		}


		/// <summary>
		/// Masks myState with the FREEPLAY value before comparing, so only the bits the two share
		/// decide the match; GetUseGameCtrlTime applies the same mask.
		/// </summary>
		public static bool CheckTutorialState(eTutorialState myState, eTutorialState checkState)
		{
			if( (myState & eTutorialState.FREEPLAY) == checkState )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 処理監視関数
		/// </summary>
		protected sealed override void UpdateTutorialMonitor()
		{
			// Nothing runs while the player team is in its countdown, so waits do not shrink
			// during that time.
			if ( mPlayerTeam.MyState == TeamState.COUNTDOWN ) return;

			// A negative tick interval is ignored. Otherwise the wait shrinks by the interval and
			// is clamped at 0: with a 400 ms wait and 300 ms ticks, the first tick leaves 100, the
			// next gives -200 which becomes 0, and the step advances on that same call.
			if ( mTutorialIntervalMs >= 0 )
			{
				if ( mWaitIntervalMs > 0 ) 
				{
					mWaitIntervalMs -= mTutorialIntervalMs;

					if ( mWaitIntervalMs <= 0 )
					{
						mWaitIntervalMs = 0;
					}
				}
			}

			// STEP_1_1_0, STEP_2_1_0, STEP_4_1_0 and STEP_6_1_0 advance on vehicle distance. Every
			// other listed step advances once the wait set by ChangeTutorialState has run out.
			// States not listed are not advanced here.
			switch( mTutorialState )
			{
			case eTutorialState.STEP_1_1_0:
				UpdateStep110();
				break;

			case eTutorialState.STEP_1_3_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.FREEPLAY_1_1);
				break;

			case eTutorialState.STEP_2_1_0:
				UpdateStep210();
				break;

			case eTutorialState.STEP_2_2_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_2_3_0);
				break;

			case eTutorialState.STEP_2_4_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.FREEPLAY_2_1);
				break;

			case eTutorialState.STEP_3_1_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_3_2_0);
				break;

			case eTutorialState.STEP_4_1_0:
				UpdateStep410();
				break;

			case eTutorialState.STEP_4_3_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_4_4_0);
				break;

			case eTutorialState.STEP_4_4_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_4_5_0);
				break;

			case eTutorialState.STEP_4_6_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.FREEPLAY_4_1);
				break;

			case eTutorialState.STEP_5_1_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_5_2_0);
				break;

			case eTutorialState.STEP_5_3_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_5_4_0);
				break;

			case eTutorialState.STEP_6_1_0:
				UpdateStep610();
				break;

			case eTutorialState.STEP_6_3_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_4_0);
				break;

			case eTutorialState.STEP_6_4_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_5_0);
				break;

			case eTutorialState.STEP_6_5_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_6_0);
				break;

			case eTutorialState.STEP_6_7_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_8_0);
				break;

			case eTutorialState.STEP_6_9_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_10_0);
				break;

			case eTutorialState.STEP_6_10_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_11_0);
				break;

			case eTutorialState.STEP_6_12_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_13_0);
				break;

			case eTutorialState.STEP_6_13_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_14_0);
				break;

			case eTutorialState.STEP_6_14_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_15_0);
				break;

			case eTutorialState.STEP_6_16_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_17_0);
				break;

			case eTutorialState.STEP_6_18_0:
				if ( mWaitIntervalMs > 0 ) break;
				ChangeTutorialState(eTutorialState.STEP_6_19_0);
				break;
			}
		}

		void UpdateStep110()
		{
			// Both teams must be in PLAY_QUEST and their vehicles closer than 1.0 on X. For
			// example, X values 10.0 and 10.8 differ by 0.8 and pass, while 10.0 and 11.5 do not.
			if( mPlayerTeam.MyState == TeamState.PLAY_QUEST &&
				mEnemyTeam.MyState == TeamState.PLAY_QUEST &&
				Math.Abs(mPlayerTeam.mVehicle.mPosition.X - mEnemyTeam.mVehicle.mPosition.X) < 1.0
			)
			{
				ChangeTutorialState(eTutorialState.STEP_1_2_0);
			}
		}

		void UpdateStep210()
		{
			// Same test as UpdateStep110 with a threshold of 2.1, so a gap of 1.5 passes here.
			if( mPlayerTeam.MyState == TeamState.PLAY_QUEST &&
				mEnemyTeam.MyState == TeamState.PLAY_QUEST &&
				Math.Abs(mPlayerTeam.mVehicle.mPosition.X - mEnemyTeam.mVehicle.mPosition.X) < 2.1f
			)
			{
				ChangeTutorialState(eTutorialState.STEP_2_2_0);
			}
		}

		void UpdateStep410()
		{
			// Same test with a threshold of 2.4.
			if( mPlayerTeam.MyState == TeamState.PLAY_QUEST &&
				mEnemyTeam.MyState == TeamState.PLAY_QUEST &&
				Math.Abs(mPlayerTeam.mVehicle.mPosition.X - mEnemyTeam.mVehicle.mPosition.X) < 2.4f
			)
			{
				ChangeTutorialState(eTutorialState.STEP_4_2_0);
			}
		}

		void UpdateStep610()
		{
			// Same test with a threshold of 1.2.
			if( mPlayerTeam.MyState == TeamState.PLAY_QUEST &&
				mEnemyTeam.MyState == TeamState.PLAY_QUEST &&
				Math.Abs(mPlayerTeam.mVehicle.mPosition.X - mEnemyTeam.mVehicle.mPosition.X) < 1.2f
			)
			{
				ChangeTutorialState(eTutorialState.STEP_6_2_0);
			}
		}

		/// <summary>
		/// 指定したコマンド使用を判定する
		/// </summary>
		protected sealed override bool CheckTutorialUseCommand(TeamCtrl team, Player player, CommandID commandId)
		{
			// A null team or player rejects the command.
			if( team == null || player == null ) return false;

			// エネミー、モブのコマンド使用はチェックしない
			if( team.TeamType == TeamType.MOB ||
				player.PlayerType == PlayerType.NPC
			) return true;

			// Each branch below covers one step that waits for a command. The expected command is
			// allowed and moves the tutorial on, so the state already holds the next step when
			// that command runs. In steps 1, 2 and 4, any other command is rejected.
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_1_2_0) )
			{
				if ( commandId == CommandID.CID_ATK_01S )
				{
					ChangeTutorialState(eTutorialState.STEP_1_3_0);
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_2_3_0) )
			{
				if ( commandId == CommandID.CID_ATK_02S )
				{
					ChangeTutorialState(eTutorialState.STEP_2_4_0);
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_4_2_0) )
			{
				if ( commandId == CommandID.CID_ATK_01S )
				{
					ChangeTutorialState(eTutorialState.STEP_4_3_0);
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_4_5_0) )
			{
				if ( commandId == CommandID.CID_ATK_03S )
				{
					ChangeTutorialState(eTutorialState.STEP_4_6_0);
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_5_2_0) )
			{
				// The test is inverted here: CID_BLT_B is not allowed and falls through to the
				// final false, while any other command is allowed and advances to STEP_5_3_0.
				if ( commandId == CommandID.CID_BLT_B )
				{
				}
				else
				{
					ChangeTutorialState(eTutorialState.STEP_5_3_0);
					return true;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_6_2_0) )
			{
				// The step 6 branches also check which player used the command, MAIN or SUB; a
				// mismatch falls through to the final false.
				if ( commandId == CommandID.CID_ATK_01S && player.PlayerType == PlayerType.MAIN )
				{
					ChangeTutorialState(eTutorialState.STEP_6_3_0);
					return true;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_6_6_0) )
			{
				if ( commandId == CommandID.CID_ATK_02S && player.PlayerType == PlayerType.MAIN )
				{
					ChangeTutorialState(eTutorialState.STEP_6_7_0);
					return true;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_6_8_0) )
			{
				if ( commandId == CommandID.CID_ATK_01S && player.PlayerType == PlayerType.MAIN )
				{
					ChangeTutorialState(eTutorialState.STEP_6_9_0);
					return true;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_6_11_0) )
			{
				if ( commandId == CommandID.CID_ATK_03S && player.PlayerType == PlayerType.SUB )
				{
					ChangeTutorialState(eTutorialState.STEP_6_12_0);
					return true;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_6_15_0) )
			{
				if ( commandId == CommandID.CID_ATK_00L && player.PlayerType == PlayerType.MAIN )
				{
					ChangeTutorialState(eTutorialState.STEP_6_16_0);
					return true;
				}
			}
			else
			if ( CheckTutorialState(mTutorialState, eTutorialState.STEP_6_17_0) )
			{
				if ( commandId == CommandID.CID_SP_PLAYER1_2 && player.PlayerType == PlayerType.SUB )
				{
					ChangeTutorialState(eTutorialState.STEP_6_18_0);
					return true;
				}
			}

			// Also reached by any state that matches none of the branches.
			return false;
		}

		/// <summary>
		/// すべてのデータを同期するイベント受付
		/// </summary>
		protected sealed override void TutorialSyncAll(EventGameSync eventData)
		{
			// Sealed pass-throughs like this one keep the base behaviour and stop further
			// subclasses from overriding it.
			base.TutorialSyncAll(eventData);
		}

		#region オーバーライド関数

		// ゲームコントロール用

		/// <summary>
		/// 敵対象のチームリストを返却(プレイヤー＞エネミー、エネミー＞プレイヤー)
		/// </summary>
		public sealed override List<TeamCtrl> GetTargetTeamList(TeamCtrl myTeam)
		{
			return base.GetTargetTeamList(myTeam);
		}

		/// <summary>
		/// 指定チームの加速状態か
		/// </summary>
		protected sealed override bool IsAccel( TeamCtrl team )
		{
			// These four states always count as accelerating.
			if(	team.MyState == TeamState.PLAY_QUEST ||
				team.MyState == TeamState.BATTLE_WIN ||
				team.MyState == TeamState.LEAVE ||
				team.MyState == TeamState.JOIN_WAIT
			) return true;

			if( team.MyState == TeamState.GOAL )
			{
				// In GOAL, acceleration stops once the vehicle's absolute X (position plus
				// OffsetXTotal) reaches the goal position plus 7. With the goal at 100, X 105
				// still accelerates and X 107 does not.
				if (team.Vehicle.Position.X + OffsetXTotal >= Dungeon.GoalPosition + 7)
				{
					return false;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// 再行動までの移動方向と加速度を取得（デフォルト値）
		/// </summary>
		protected override void ReActionTrigger(TeamCtrl team)
		{
			// The step time is MoveVehicleSecounds; the multiply and divide by 1 leave it
			// unchanged.
			double delta = GameParameters.Instance.MoveVehicleSecounds * 1 / (1);
			double nextV, nextA;
			double moveX = 0;
			double vehicleX, maxX = 30;

			vehicleX = team.mVehicle.mPosition.X + mOffsetXTotal;
			// Aims 17 units past the goal, caps the move at 30 units either way, then scales it by
			// 0.888931. For example, goal 100 with the vehicle at 80 gives 37, capped to 30 and
			// scaled to 26.66793, so the stored goal position becomes 106.66793.
			moveX = (Dungeon.GoalPosition + 17) - vehicleX;

			if( moveX > maxX ) moveX = maxX;
			else
			if( moveX < -maxX ) moveX = -maxX;

			moveX *= 0.888931; // 誤差 (ゴール値を調整

			vehicleX += moveX;

			// The velocity covers moveX in one step time. The move vector takes the
			// attenuation-rate share of it, and the base acceleration takes the remaining share.
			nextV = moveX / delta;
			nextA = nextV * (1 - GameParameters.Instance.MoveVehicleAttenuationRate);

			team.mVehicle.mMoveVector.X = nextV * GameParameters.Instance.MoveVehicleAttenuationRate;
			team.mVehicle.mBaseAccel = nextA;

			team.mVehicle.mMyGoalPosition = vehicleX;
		}

		/// <summary>
		/// チームの作成設定
		/// </summary>
		protected sealed override bool SetCreateTeam(object value, ulong teamId)
		{
			// The team is sorted into the player or enemy slot only after the base class has
			// created it. A failed base call or a missing team returns false, while a found team
			// of any other type still returns true.
			if( base.SetCreateTeam(value, teamId) )
			{
				TeamCtrl team = GetTeam(teamId);

				if( team != null )
				{
					if( team.TeamType == TeamType.PLAYER )
					{
						mPlayerTeam = team;

						// Exact comparison, not the masked CheckTutorialState: only STEP_1_1_0
						// halves the player team's current HP.
						if( this.mTutorialState == eTutorialState.STEP_1_1_0 )
						{
							team.mCurrentHP = team.mCurrentHP / 2;
						}
					}
					else
					if( team.TeamType == TeamType.MOB )
					{
						mEnemyTeam = team;

						for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
						{
							// In STEP_2_1_0, each enemy player holding CID_ATK_01S has it removed
							// and set again with the values below. An IsCommand result of 0 is
							// treated as the command being absent.
							if( this.mTutorialState == eTutorialState.STEP_2_1_0 )
							{
								byte index = mEnemyTeam.mPlayerList[i].IsCommand(CommandID.CID_ATK_01S);
								if ( index > 0 )
								{
									mEnemyTeam.mPlayerList[i].RemoveCommand(index);
									mEnemyTeam.mPlayerList[i].SetCommand(CommandID.CID_ATK_01S, 17000, 0, true, 0);
								}
							}
						}
					}

					return true;
				}

				return false;
			}

			return false;
		}

		/// <summary>
		/// チーム作成時のカウントダウンタイマーを設定する
		/// </summary>
		protected sealed override void SetCountdownTimer( TeamCtrl team )
		{
			if( TutorialBattleGameCtrlBase.CheckTutorialState(this.mTutorialState, eTutorialState.STEP_2_1_0) )
			{	// 当たるのが早すぎるためword表示前にぶつからないようにする
				if( team.TeamType == TeamType.PLAYER )
				{
					team.mCountdownTimeMs = 1;
				}
				else
				{
					team.mCountdownTimeMs = GameParameters.Instance.TeamCountdownTimeMs;
				}
			}
			else
			{
				base.SetCountdownTimer( team );
			}
		}

		/// <summary>
		/// z軸Lineの位置を設定する
		/// </summary>
		protected sealed override void SetZLine()
		{
			base.SetZLine();
		}

		/// <summary>
		/// Bossに対して撃墜を行う.
		/// </summary>
		/// <param name="damage">ダメージ値.</param>
		/// <param name="damageVec">ダメージを与えた方向ベクトル.</param>
		/// <param name="receiveTeam">受け手のチームデータ.</param>
		/// <param name="giveTeam">与え手のチームデータ.</param>
		/// <param name="commandId">攻撃を行ったコマンドId</param>
		protected sealed override void ReceiveDamageBoss(float damage, Vector3 damageVec, TeamCtrl receiveTeam, TeamCtrl giveTeam, CommandID commandId = 0)
		{
			// The caller's command id is dropped, and the base call always receives 0.
			base.ReceiveDamageBoss(damage, damageVec, receiveTeam, giveTeam, 0);
		}

		/// <summary>
		/// Zライン上の指定したIDの座標位置を返す.
		/// </summary>
		/// <param name="id">ID.</param>
		protected sealed override double GetZLinePosition( ZLineId id )
		{
			return base.GetZLinePosition( id );
		}

		/// <summary>
		/// 専用コマンドの準備完了状態を無視した使用かどうかの判定
		/// </summary>
		protected sealed override bool IsReadyCommandException(TeamCtrl team, Player player, CommandState commandState )
		{
			return base.IsReadyCommandException(team, player, commandState);
		}

		/// <summary>
		/// チーム内の突撃する術者が攻撃したエネミー/ボスの方角
		/// </summary>
		protected sealed override float DefaultAttackDirection()
		{
			return base.DefaultAttackDirection();
		}

		protected sealed override GameCtrlTime GetUseGameCtrlTime(double canUseMs, bool isStrongUpdate)
		{
			GameCtrlTime time = base.GetUseGameCtrlTime(canUseMs, isStrongUpdate);

			// Uses the masked state, as CheckTutorialState does. In the listed steps, which wait
			// for input, the tick's interval is first added to the strong-end total, and then the
			// time's interval, counts and move count are zeroed.
			switch ( this.mTutorialState & eTutorialState.FREEPLAY )
			{
				case eTutorialState.STEP_1_2_0:
				case eTutorialState.STEP_2_3_0:
				case eTutorialState.STEP_3_2_0:
				case eTutorialState.STEP_4_5_0:
				case eTutorialState.STEP_5_4_0:
				case eTutorialState.STEP_6_2_0:
				case eTutorialState.STEP_6_6_0:
				case eTutorialState.STEP_6_8_0:
				case eTutorialState.STEP_6_11_0:
				case eTutorialState.STEP_6_15_0:
				case eTutorialState.STEP_6_17_0:
					mStrongEndIntervalMs += time.intervalMs;
					time.notLoop = false;
					time.moveCount = 0;
					time.intervalMs = 0;
					time.countMs = 0;
					time.countMsSlow = 0;
					break;
			}

			// returnIntervalMs is left untouched above, so UpdateTutorialMonitor still counts
			// waits down in every state.
			mTutorialIntervalMs = time.returnIntervalMs;

			return time;
		}

		public void ChangeTutorialState(eTutorialState state)
		{
			eTutorialState oldState = this.mTutorialState;
			byte commandNumber = 0;
			Player player = null;
			SendCommand sendCommand = null;

			// Every call restarts the strong-end total, even when the new state equals the old
			// one.
			mStrongEndIntervalMs = 0;

			// Switches on the new state while mTutorialState still holds the old one. Timed steps
			// get a wait in ms that UpdateTutorialMonitor counts down before moving on.
			switch( state )
			{
				case eTutorialState.STEP_1_3_0:
					mWaitIntervalMs = 6000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_2_2_0:
					commandNumber = 0;
					player = null;

					// Takes the first enemy player holding CID_ATK_01S and makes it use that
					// command on the player team by queuing a USE_COMMAND message from the enemy
					// team; the search expects such a player to exist. After 400 ms the monitor
					// moves to STEP_2_3_0, where the player must answer with CID_ATK_02S.
					for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
					{
						commandNumber = mEnemyTeam.mPlayerList[i].IsCommand(CommandID.CID_ATK_01S);
						if ( commandNumber > 0 )
						{
							player = mEnemyTeam.mPlayerList[i];
							break;
						}
					}

					sendCommand = new SendCommand
					{
						targetTeamId = mPlayerTeam.TeamId,
						userId = player.UserId,
						commandNumber = commandNumber
					};

					OperationGameMessage message = new OperationGameMessage(OperationGameCode.USE_COMMAND, sendCommand.Serialize(), player.UserId, mEnemyTeam.TeamId);
	
					SetMessage( message );

					mWaitIntervalMs = 400;
					break;

				case eTutorialState.STEP_2_4_0:
					mWaitIntervalMs = 4000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_3_1_0:
					mWaitIntervalMs = 10000; // コマンド使用の猶予
					break;

				case eTutorialState.STEP_4_3_0:
					mWaitIntervalMs = 500; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_4_4_0:
					commandNumber = 0;
					player = null;

					// Same pattern with CID_ATK_02S. After the 400 ms wait, the monitor moves from
					// STEP_4_4_0 to STEP_4_5_0.
					for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
					{
						commandNumber = mEnemyTeam.mPlayerList[i].IsCommand(CommandID.CID_ATK_02S);
						if ( commandNumber > 0 )
						{
							player = mEnemyTeam.mPlayerList[i];
							break;
						}
					}

					sendCommand = new SendCommand
					{
						targetTeamId = mPlayerTeam.TeamId,
						userId = player.UserId,
						commandNumber = commandNumber
					};

					message = new OperationGameMessage(OperationGameCode.USE_COMMAND, sendCommand.Serialize(), player.UserId, mEnemyTeam.TeamId);
	
					SetMessage( message );

					mWaitIntervalMs = 400;
					break;

				case eTutorialState.STEP_4_6_0:
					mWaitIntervalMs = 7000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_5_1_0:
					mWaitIntervalMs = 15000; // コマンド使用の猶予
					break;

				case eTutorialState.STEP_5_3_0:
					mWaitIntervalMs = 400; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_6_3_0:
					mWaitIntervalMs = 7000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_6_4_0:
					commandNumber = 0;
					player = null;

					// IsCommandIsReady is used instead of IsCommand, so only a player whose
					// ENEMY_SP_COMMAND_ID command is ready is picked.
					for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
					{
						commandNumber = mEnemyTeam.mPlayerList[i].IsCommandIsReady(ENEMY_SP_COMMAND_ID);
						if ( commandNumber > 0 )
						{
							player = mEnemyTeam.mPlayerList[i];
							break;
						}
					}

					sendCommand = new SendCommand
					{
						targetTeamId = mPlayerTeam.TeamId,
						userId = player.UserId,
						commandNumber = commandNumber
					};

					message = new OperationGameMessage(OperationGameCode.USE_COMMAND, sendCommand.Serialize(), player.UserId, mEnemyTeam.TeamId);
	
					SetMessage( message );
					mWaitIntervalMs = 3000;
					break;

				case eTutorialState.STEP_6_5_0:
					commandNumber = 0;
					player = null;

					for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
					{
						commandNumber = mEnemyTeam.mPlayerList[i].IsCommandIsReady(CommandID.CID_ATK_01S);
						if ( commandNumber > 0 )
						{
							player = mEnemyTeam.mPlayerList[i];
							break;
						}
					}

					sendCommand = new SendCommand
					{
						targetTeamId = mPlayerTeam.TeamId,
						userId = player.UserId,
						commandNumber = commandNumber
					};

					message = new OperationGameMessage(OperationGameCode.USE_COMMAND, sendCommand.Serialize(), player.UserId, mEnemyTeam.TeamId);
	
					SetMessage( message );

					mWaitIntervalMs = 400;
					break;

				case eTutorialState.STEP_6_7_0:
					mWaitIntervalMs = 7000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_6_9_0:
					mWaitIntervalMs = 500; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_6_10_0:
					commandNumber = 0;
					player = null;

					for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
					{
						commandNumber = mEnemyTeam.mPlayerList[i].IsCommandIsReady(CommandID.CID_ATK_02S);
						if ( commandNumber > 0 )
						{
							player = mEnemyTeam.mPlayerList[i];
							break;
						}
					}

					sendCommand = new SendCommand
					{
						targetTeamId = mPlayerTeam.TeamId,
						userId = player.UserId,
						commandNumber = commandNumber
					};

					message = new OperationGameMessage(OperationGameCode.USE_COMMAND, sendCommand.Serialize(), player.UserId, mEnemyTeam.TeamId);
	
					SetMessage( message );

					mWaitIntervalMs = 400;
					break;

				case eTutorialState.STEP_6_12_0:
					mWaitIntervalMs = 8000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_6_13_0:
					commandNumber = 0;
					player = null;

					for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
					{
						commandNumber = mEnemyTeam.mPlayerList[i].IsCommandIsReady(ENEMY_SP_COMMAND_ID);
						if ( commandNumber > 0 )
						{
							player = mEnemyTeam.mPlayerList[i];
							break;
						}
					}

					sendCommand = new SendCommand
					{
						targetTeamId = mPlayerTeam.TeamId,
						userId = player.UserId,
						commandNumber = commandNumber
					};

					message = new OperationGameMessage(OperationGameCode.USE_COMMAND, sendCommand.Serialize(), player.UserId, mEnemyTeam.TeamId);
	
					SetMessage( message );
					mWaitIntervalMs = 600;
					break;

				case eTutorialState.STEP_6_14_0:
					commandNumber = 0;
					player = null;

					for (int i = 0; i < mEnemyTeam.mPlayerList.Count; i++)
					{
						commandNumber = mEnemyTeam.mPlayerList[i].IsCommandIsReady(CommandID.CID_ATK_01S);
						// Besides holding a ready CID_ATK_01S, the chosen player must also report
						// IsAllCommandReady.
						if ( commandNumber > 0 && mEnemyTeam.mPlayerList[i].IsAllCommandReady )
						{
							player = mEnemyTeam.mPlayerList[i];
							break;
						}
					}

					sendCommand = new SendCommand
					{
						targetTeamId = mPlayerTeam.TeamId,
						userId = player.UserId,
						commandNumber = commandNumber
					};

					message = new OperationGameMessage(OperationGameCode.USE_COMMAND, sendCommand.Serialize(), player.UserId, mEnemyTeam.TeamId);
	
					SetMessage( message );

					mWaitIntervalMs = 600;
					break;

				case eTutorialState.STEP_6_16_0:
					mWaitIntervalMs = 6000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_6_18_0:
					mWaitIntervalMs = 3000; // Step 終了時にゲーム上の処理で次のコマンドが実行されてしまうため待つ
					break;

				case eTutorialState.STEP_6_19_0:
					// Final step: calls SetReadGoalIndex with -1 and -1f, then passes the
					// dungeon's goal index and goal X to CallbackSendBattleWin as a win of count 1
					// with the goal flag set, for the player team.
					mDungeon.SetReadGoalIndex(-1, -1f);
					CallbackSendBattleWin(mPlayerTeam.TeamId, 1, true, mDungeon.mGoalPartsReadIndex, mDungeon.mGoalPosX);
					break;
			}

			// Assigned only after the switch; the callback then receives both the new and the old
			// state.
			this.mTutorialState = state;

			CallbackChangeTutorialState(this.mTutorialState, oldState);
		}

		/// <summary>
		/// Empty hooks for subclasses, so a win or a state change does nothing more at this level.
		/// </summary>
		protected virtual void CallbackSendBattleWin(ulong teamId, byte winCount, bool isGoal, int goalReadIndex, float goalPosX )
		{
		}

		protected virtual void CallbackChangeTutorialState( eTutorialState state, eTutorialState oldState )
		{

		}

		protected sealed override void ReceiveChangeTutorialState(object data)
		{
			SendChangeTutorialState result = new SendChangeTutorialState();

			// Only the success of the deserialization is checked, and the current state decides
			// the move. Only STEP_3_2_0 and STEP_5_4_0 lead to free play, and they are matched
			// exactly rather than masked.
			if ( result.TryDeserialize((byte[])data, 0 ) )
			{
				switch( this.mTutorialState )
				{
					case eTutorialState.STEP_3_2_0:
						ChangeTutorialState(eTutorialState.FREEPLAY_3_1);
						break;

					case eTutorialState.STEP_5_4_0:
						ChangeTutorialState(eTutorialState.FREEPLAY_5_1);
						break;
				}
			}
		}

		/// <summary>
		/// チーム作成用ダンジョンデータを作成する.
		/// (サーバー)
		/// </summary>
		/// <returns>作成に成功したか.</returns>
		/// <param name="value">ダンジョンデータ.</param>
		/// <param name="treasureType">宝箱の種類.</param>
		protected sealed override bool SetCreateDungeon(object value = null, byte treasureType = 0 )
		{
			// Null dungeon data fails at once.
			if( value == null ) return false;

			// The treasure type is applied only on a client.
			if( !GameParameters.Instance.IsServer )
			{
				TreasureSetData treasureSetData = new TreasureSetData();
				treasureSetData.type = treasureType;
				mTreasure.Set(treasureSetData);
			}

			mDungeon.Init();

			if( mDungeon.Set(value) )
			{
				// After a successful Set, the goal X, read index and flag are reset to -1, -1 and
				// false.
				mDungeon.mGoalPosX = -1f;
				mDungeon.mGoalPartsReadIndex = -1;
				mDungeon.mReadGoalFlag = false;

				CallbackSetCreateDungeon(mDungeon, mDungeon.mFrontObjectJsonString, mDungeon.mBackObjectJsonString, mDungeon.mBackGroundObjectJsonString );

				// The three JSON strings are handed to CallbackSetCreateDungeon and then cleared,
				// so only that callback sees them.
				mDungeon.mFrontObjectJsonString = null;
				mDungeon.mBackObjectJsonString = null;
				mDungeon.mBackGroundObjectJsonString = null;

				return true;
			}

			// Set failed, so the dungeon's debug text is logged at FATAL.
			Log(LogLevel.FATAL, mDungeon.DebugString.ToString() );

			return false;
		}

		#endregion
	}

	#endregion
}
