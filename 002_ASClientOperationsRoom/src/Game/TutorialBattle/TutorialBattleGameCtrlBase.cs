/*
 * Runs a scripted tutorial battle as a state machine over eTutorialState, layered on the shared
 * game controller. ChangeTutorialState is the single entry point for a new state: the sync and
 * change events call it, and so does the per-update monitor; it also loads a wait time for the new
 * state. GetUseGameCtrlTime stores each update's interval in mTutorialIntervalMs.
 * UpdateTutorialMonitor subtracts that interval from the wait and advances the state once the wait
 * runs out or the treasure changes owner. The monitor reads mPlayerTeam, so SetCreateTeam must
 * have registered the player team before it runs.
 */
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.TutorialBattle
{
	public class TutorialBattleGameCtrlBase : GameCtrlClientBase
	{
		/// <summary>
		/// Masks myState with the bits of eTutorialState.FREEPLAY before comparing, so bits outside
		/// that mask are ignored. It returns true only when the masked value equals checkState
		/// exactly.
		/// </summary>
		public static bool CheckTutorialState(eTutorialState myState, eTutorialState checkState)
		{
			if ((myState&eTutorialState.FREEPLAY) == checkState)
			{
				return true;
			}
			return false;
		}
		public eTutorialState TutorialState{get{return mTutorialState;}}
		/// <summary>
		/// Written only through ChangeTutorialState, which also loads the matching wait and fires
		/// the callback.
		/// </summary>
		public eTutorialState mTutorialState;
		/// <summary>
		/// Milliseconds left before a timed state may advance. ChangeTutorialState loads it, and
		/// UpdateTutorialMonitor counts it down to 0, never below.
		/// </summary>
		int mWaitIntervalMs;
		/// <summary>
		/// Interval of the latest update, taken from GetUseGameCtrlTime. The monitor subtracts it
		/// from mWaitIntervalMs.
		/// </summary>
		int mTutorialIntervalMs;
		protected sealed override void TutorialSyncAll(EventGameSync eventData)
		{
			// Goes through ChangeTutorialState rather than assigning the field, so a synced state
			// also gets its wait time and triggers the callback.
			ChangeTutorialState((eTutorialState)eventData.tutorialState);
		}
		TeamCtrl mEnemyTeam;
		TeamCtrl mPlayerTeam;
		protected sealed override void UpdateTutorialMonitor()
		{
			// The wait does not drain while the player team is counting down. Outside countdown it
			// drains in every team state, even where no step can advance.
			if(mPlayerTeam.MyState == TeamState.COUNTDOWN) return;
			// A negative interval is ignored. Example: a wait of 3000 with 16 ms updates reaches
			// -8 on the 188th call and is clamped to 0.
			if(mTutorialIntervalMs >=0 && mWaitIntervalMs > 0) {
				mWaitIntervalMs -= mTutorialIntervalMs;
				if(mWaitIntervalMs <= 0) {
					mWaitIntervalMs = 0;
				}
			}
			if(mPlayerTeam.MyState == TeamState.PLAY_QUEST || mPlayerTeam.MyState == TeamState.BATTLE_WIN) {
				// At most one transition happens per call, because the switch reads the state from
				// the start of the call. States with no case here, such as the *_1_3 and *_1_2 end
				// steps, stay put until an event changes them.
				switch(mTutorialState) {
				// Timed steps chain: 1_1_0 waits 3000, then 1_1_1 loads 4000, then 1_1_2 loads
				// 4000, then it lands on 1_1_3.
				case eTutorialState.STEP_1_1_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_1_1_1);break;
				case eTutorialState.STEP_1_1_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_1_1_2);break;
				case eTutorialState.STEP_1_1_2:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_1_1_3);break;
				// No wait check here, so this step moves on at the next monitor call made during
				// PLAY_QUEST or BATTLE_WIN.
				case eTutorialState.STEP_1_2_0:ChangeTutorialState(eTutorialState.STEP_1_2_1);break;
				case eTutorialState.STEP_1_3_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_1_3_1);break;
				case eTutorialState.STEP_2_1_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_2_1_1);break;
				case eTutorialState.STEP_2_1_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_2_1_2);break;
				case eTutorialState.STEP_2_1_2:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_2_1_3);break;
				case eTutorialState.STEP_2_3_0:ChangeTutorialState(eTutorialState.STEP_2_3_1);break;
				case eTutorialState.STEP_2_4_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_2_4_1);break;
				case eTutorialState.STEP_3_1_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_3_1_1);break;
				case eTutorialState.STEP_3_1_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_3_1_2);break;
				case eTutorialState.STEP_3_2_0:ChangeTutorialState(eTutorialState.STEP_3_2_1);break;
				case eTutorialState.STEP_4_1_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_4_1_1);break;
				case eTutorialState.STEP_4_1_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_4_1_2);break;
				case eTutorialState.STEP_4_1_2:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_4_1_3);break;
				// ChangeTutorialState loads a wait of 0 for STEP_4_2_0, so it advances at the
				// first monitor call made in a play state.
				case eTutorialState.STEP_4_2_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_4_2_1);break;
				// Explicitly idle. Only an outside ChangeTutorialState call leaves this state.
				case eTutorialState.STEP_4_2_1:
					break;
				case eTutorialState.STEP_4_5_0:
					if(mWaitIntervalMs > 0)break;
					ChangeTutorialState(eTutorialState.STEP_4_5_1);
					break;
				case eTutorialState.STEP_4_6_0:
					if(mWaitIntervalMs > 0)break;
					ChangeTutorialState(eTutorialState.STEP_4_6_1);
					break;
				case eTutorialState.STEP_5_1_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_5_1_1);break;
				case eTutorialState.STEP_5_1_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_5_1_2);break;
				case eTutorialState.STEP_5_1_2:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_5_1_3);break;
				case eTutorialState.STEP_5_4_0:ChangeTutorialState(eTutorialState.STEP_5_4_1);break;
				case eTutorialState.STEP_6_1_0:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_6_1_1);break;
				case eTutorialState.STEP_6_1_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_6_1_2);break;
				case eTutorialState.STEP_6_1_2:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_6_1_3);break;
				case eTutorialState.STEP_6_2_0:ChangeTutorialState(eTutorialState.STEP_6_2_1);break;
				case eTutorialState.STEP_6_6_0:ChangeTutorialState(eTutorialState.STEP_6_6_1);break;
				case eTutorialState.STEP_6_8_0:ChangeTutorialState(eTutorialState.STEP_6_8_1);break;
				case eTutorialState.STEP_6_11_0:ChangeTutorialState(eTutorialState.STEP_6_11_1);break;
				case eTutorialState.STEP_6_12_0:ChangeTutorialState(eTutorialState.STEP_6_12_1);break;
				case eTutorialState.STEP_6_15_0:ChangeTutorialState(eTutorialState.STEP_6_15_1);break;
				case eTutorialState.STEP_6_15_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_6_15_2);break;
				case eTutorialState.STEP_6_17_0:ChangeTutorialState(eTutorialState.STEP_6_17_1);break;
				case eTutorialState.STEP_6_17_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.STEP_6_17_2);break;
				// Written the other way round from its neighbours, but it has the same effect: it
				// advances once the wait reaches 0.
				case eTutorialState.STEP_6_19_0:if(mWaitIntervalMs <= 0)ChangeTutorialState(eTutorialState.STEP_6_19_1);break;
				case eTutorialState.FREEPLAY_1_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_1_2);break;
				case eTutorialState.FREEPLAY_1_2:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_1_3);break;
				case eTutorialState.FREEPLAY_1_3:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_1_4);break;
				// Waits for the player team to own the treasure rather than for a timer.
				case eTutorialState.FREEPLAY_1_4:if(Treasure.OwnerTeamId != mPlayerTeam.TeamId)break;ChangeTutorialState(eTutorialState.FREEPLAY_1_5);break;
				case eTutorialState.FREEPLAY_2_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_2_2);break;
				case eTutorialState.FREEPLAY_3_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_3_2);break;
				// FREEPLAY_3_2 and 3_3 toggle as the treasure passes to and from the player team.
				// Each return to 3_2 reloads a 3000 wait, which 3_2 itself does not check.
				case eTutorialState.FREEPLAY_3_2:if(Treasure.OwnerTeamId != mPlayerTeam.TeamId)break;ChangeTutorialState(eTutorialState.FREEPLAY_3_3);break;
				case eTutorialState.FREEPLAY_3_3:if(Treasure.OwnerTeamId == mPlayerTeam.TeamId)break;ChangeTutorialState(eTutorialState.FREEPLAY_3_2);break;
				case eTutorialState.FREEPLAY_4_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_4_2);break;
				case eTutorialState.FREEPLAY_4_2:if(Treasure.OwnerTeamId != mPlayerTeam.TeamId)break;ChangeTutorialState(eTutorialState.FREEPLAY_4_3);break;
				case eTutorialState.FREEPLAY_4_3:if(Treasure.OwnerTeamId == mPlayerTeam.TeamId)break;ChangeTutorialState(eTutorialState.FREEPLAY_4_2);break;
				case eTutorialState.FREEPLAY_5_1:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_5_2);break;
				case eTutorialState.FREEPLAY_5_2:if(mWaitIntervalMs > 0)break;ChangeTutorialState(eTutorialState.FREEPLAY_5_3);break;
				case eTutorialState.FREEPLAY_5_3:if(Treasure.OwnerTeamId != mPlayerTeam.TeamId)break;ChangeTutorialState(eTutorialState.FREEPLAY_5_4);break;
				case eTutorialState.FREEPLAY_5_4:if(Treasure.OwnerTeamId == mPlayerTeam.TeamId)break;ChangeTutorialState(eTutorialState.FREEPLAY_5_3);break;
				case eTutorialState.FREEPLAY_2_2:break;
				}
			}
		}
		protected sealed override void SetCountdownTimer( TeamCtrl team)
		{
			// The state is masked first, so this check matches STEP_2_1_0 however the other bits
			// are set. In that step the player team's countdown is 1 ms, while other teams get the
			// normal parameter value.
			if(CheckTutorialState(mTutorialState,eTutorialState.STEP_2_1_0)) {
				team.mCountdownTimeMs = team.TeamType == TeamType.PLAYER ?1:GameParameters.Instance.TeamCountdownTimeMs;
				return;
			}
			base.SetCountdownTimer(team);
		}
		public sealed override System.Collections.Generic.List<TeamCtrl> GetTargetTeamList(TeamCtrl myTeam)
		{
			// These sealed pass-throughs keep the base behaviour and stop subclasses from
			// overriding it.
			return base.GetTargetTeamList(myTeam);
		}
		protected sealed override bool IsAccel(TeamCtrl team)
		{
			// Vehicles accelerate in these four states. In GOAL they accelerate only during the
			// REACTION goal progress, and in every other state they do not.
			if(team.MyState == TeamState.PLAY_QUEST || team.MyState == TeamState.BATTLE_WIN || team.MyState == TeamState.LEAVE || team.MyState == TeamState.JOIN_WAIT) {
				return true;
			} else if(team.MyState == TeamState.GOAL) {
				if(team.mGoalProgress == GoalProgressState.REACTION) {
					return true;
				}
				return false;
			}
			return false;
		}
		protected override void ReActionTrigger(TeamCtrl team)
		{
			// Targets the point 17 units past the dungeon goal, measured against the vehicle X
			// plus mOffsetXTotal. The distance is clamped to ±30, scaled by 0.888931, and spread
			// over MoveVehicleSecounds.
			double movemas = GameParameters.Instance.MoveVehicleSecounds * 1d;
			double setAccel;
			double setSpeed = 0;
			double change;
			double after;
			double shotSpeed = 30;
			double nowPos = team.mVehicle.mPosition.X + mOffsetXTotal;
			after = Dungeon.GoalPosition + 17d;
			setSpeed = after -nowPos;
			// Example: goal 100 and nowPos 50 give a distance of 67, clamped to 30 and scaled to
			// 26.66793, so the new goal position is 76.66793. With 2 seconds this gives an accel
			// of 13.333965. At an attenuation rate of 0.25, the move vector X is 3.33349 and the
			// base accel is 10.00047.
			if(setSpeed > shotSpeed) {
				setSpeed = shotSpeed;
			} else if(setSpeed < -shotSpeed) {
				setSpeed = -shotSpeed;
			}
			setSpeed *= 0.888931;
			after = nowPos + setSpeed;
			setAccel = setSpeed / movemas;
			change = setAccel * (1d-GameParameters.Instance.MoveVehicleAttenuationRate);
			team.mVehicle.mMoveVector.X = setAccel * GameParameters.Instance.MoveVehicleAttenuationRate;
			team.mVehicle.mBaseAccel = change;		
			team.mVehicle.mMyGoalPosition = after;
		}
		protected sealed override bool SetCreateTeam(object value, ulong teamId)
		{
			// Returns true whenever the base succeeds and the team is found, whatever its type. A
			// later team of the same type replaces the cached one.
			if(base.SetCreateTeam(value,teamId)) {
				TeamCtrl team = GetTeam(teamId);
				if(team != null) {
					if(team.TeamType == TeamType.PLAYER) {
						mPlayerTeam = team;
					} else if(team.TeamType == TeamType.MOB) {
						mEnemyTeam = team;
					}
					return true;
				}
			}
			return false;
		}
		protected sealed override void SetZLine()
		{
			base.SetZLine();
		}
		protected sealed override void ReceiveDamageBoss(float damage, Vector3 damageVec, TeamCtrl receiveTeam, TeamCtrl giveTeam, ASBattleMasterData.CommandID commandId =default(ASBattleMasterData.CommandID))
		{
			// The caller's commandId is not forwarded; the base always receives
			// default(CommandID).
			base.ReceiveDamageBoss(damage,damageVec,receiveTeam,giveTeam,default(ASBattleMasterData.CommandID));
		}
		protected sealed override double GetZLinePosition(ZLineId id)
		{
			return base.GetZLinePosition(id);
		}
		protected sealed override bool IsReadyCommandException(TeamCtrl team,Player player,CommandState commandState)
		{
			return base.IsReadyCommandException(team,player,commandState);
		}
		protected sealed override float DefaultAttackDirection()
		{
			return base.DefaultAttackDirection();
		}
		protected sealed override GameCtrlTime GetUseGameCtrlTime(double canUseMs, bool isStrongUpdate)
		{
			GameCtrlTime ret = base.GetUseGameCtrlTime(canUseMs,isStrongUpdate);
			// Switches on the masked state. The listed steps get a zeroed move count and interval
			// fields with notLoop false before the result is returned.
			switch(mTutorialState & eTutorialState.FREEPLAY) {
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
				ret.notLoop = false;
				ret.moveCount = 0;
				ret.intervalMs = 0;
				ret.countMs = 0;
				ret.countMsSlow = 0;
				break;
			}
			// Read after the adjustments above, and used by the next UpdateTutorialMonitor call as
			// the amount to subtract from the wait.
			mTutorialIntervalMs = ret.returnIntervalMs;
			return ret;
		}
		public void ChangeTutorialState(eTutorialState state)
		{
			var oldState = mTutorialState;
			// Sets the wait before the state changes. States not listed keep whatever
			// mWaitIntervalMs remains, so an event that arrives mid-wait can carry leftover time
			// into the new state.
			switch(state) {
			case eTutorialState.STEP_1_1_0:mWaitIntervalMs = 3000;break;
			case eTutorialState.STEP_1_1_1:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_1_1_2:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_1_3_0:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_2_1_0:mWaitIntervalMs = 12000;break;
			case eTutorialState.STEP_2_1_1:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_2_1_2:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_2_4_0:mWaitIntervalMs = 3000;break;
			case eTutorialState.STEP_3_1_0:mWaitIntervalMs = 2000;break;
			case eTutorialState.STEP_3_1_1:mWaitIntervalMs = 3000;break;
			case eTutorialState.STEP_4_1_0:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_4_1_1:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_4_1_2:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_4_2_0:mWaitIntervalMs = 0;break;
			case eTutorialState.STEP_4_5_0:mWaitIntervalMs = 50;break;
			case eTutorialState.STEP_4_6_0:mWaitIntervalMs = 2000;break;
			case eTutorialState.STEP_5_1_0:mWaitIntervalMs = 2000;break;
			case eTutorialState.STEP_5_1_1:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_5_1_2:mWaitIntervalMs = 4000;break;
			case eTutorialState.STEP_6_1_0:mWaitIntervalMs = 2000;break;
			case eTutorialState.STEP_6_1_1:mWaitIntervalMs = 3000;break;
			case eTutorialState.STEP_6_1_2:mWaitIntervalMs = 3000;break;
			case eTutorialState.STEP_6_15_1:mWaitIntervalMs = 3000;break;
			case eTutorialState.STEP_6_17_1:mWaitIntervalMs = 3000;break;
			case eTutorialState.STEP_6_19_0:mWaitIntervalMs = 4000;break;
			case eTutorialState.FREEPLAY_1_1:mWaitIntervalMs = 4000;break;
			case eTutorialState.FREEPLAY_1_2:mWaitIntervalMs = 4000;break;
			case eTutorialState.FREEPLAY_2_1:mWaitIntervalMs = 5000;break;
			case eTutorialState.FREEPLAY_3_1:mWaitIntervalMs = 1000;break;
			case eTutorialState.FREEPLAY_3_2:mWaitIntervalMs = 3000;break;
			case eTutorialState.FREEPLAY_4_1:mWaitIntervalMs = 1500;break;
			case eTutorialState.FREEPLAY_4_2:mWaitIntervalMs = 3000;break;
			case eTutorialState.FREEPLAY_5_1:mWaitIntervalMs = 5000;break;
			case eTutorialState.FREEPLAY_5_2:mWaitIntervalMs = 4000;break;
			}
			mTutorialState = state;
			Log(LogLevel.INFO,"stateChange[{0}],[{1}]",mTutorialState,oldState);
			// Runs even when the new state equals the old one. The log and the callback both pass
			// the new state first.
			CallbackChangeTutorialState(mTutorialState,oldState);
		}
		public void ChangeTutorialState(EventChangeTutorialState eventData)
		{
			ChangeTutorialState((eTutorialState)eventData.state);
		}
		/// <summary>
		/// Empty hook that subclasses override to react to each state change.
		/// </summary>
		protected virtual void CallbackChangeTutorialState(eTutorialState state,eTutorialState oldState)
		{
		}
		protected sealed override bool SetCreateDungeon(object value=null,byte treasureType=0)
		{
			if(value == null) {
				return false;
			}
			// Only a client sets the treasure type here.
			if(!GameParameters.Instance.IsServer) {
				TreasureSetData treasureSetData = new TreasureSetData();
				treasureSetData.type = treasureType;
				mTreasure.Set(treasureSetData);
			}
			mDungeon.Init();
			if(mDungeon.Set(value)) {
				// On success, resets the goal read fields to -1, -1 and false before the callback
				// runs.
				mDungeon.mGoalPosX = -1f;
				mDungeon.mGoalPartsReadIndex = -1;
				mDungeon.mReadGoalFlag = false;
				CallbackSetCreateDungeon(mDungeon,mDungeon.mFrontObjectJsonString,mDungeon.mBackObjectJsonString,mDungeon.mBackGroundObjectJsonString);
				// The JSON strings are handed to the callback once and then cleared, so they
				// cannot be read from mDungeon afterwards.
				mDungeon.mFrontObjectJsonString = null;
				mDungeon.mBackObjectJsonString = null;
				mDungeon.mBackGroundObjectJsonString = null;
				return true;
			}
			Log(LogLevel.FATAL,mDungeon.DebugString.ToString());
			return false;
		}
		protected sealed override void BattleWin(EventBattleWin eventBattleWin)
		{
			// Uses the team without a null check, so the event's teamId must match a created team.
			TeamCtrl team = GetTeam(eventBattleWin.teamId);
			team.mWinCount = eventBattleWin.winCount;
			team.ChangeState(TeamState.BATTLE_WIN);
			// A goal win records the goal read index and X position. Any other win puts the
			// treasure back into WAIT.
			if(eventBattleWin.isGoal) {
				mDungeon.SetReadGoalIndex(eventBattleWin.goalReadIndex,eventBattleWin.goalPosX);
			} else {
				mTreasure.ChangeState(TreasureState.WAIT);
			}
			CallbackBattleWin(team,team.mWinCount,eventBattleWin.isGoal);
	
		}
	}
}
