/*
 * Runs the per-team vehicle physics of the game controller, and holds its public accessors and
 * reusable event buffers. The constructor fills fixed-size pools for teams, reservations and
 * results up front. SetZLine gives each active team a Z lane (mZlineId) around the team holding
 * the treasure, and GetZLineMovePower turns that lane into a clamped Z step. UpdateBaseAccTeam
 * sets each vehicle's mBaseAccel and mMaxAccel from its move effects, and AddVehicleAccel reads
 * them. VehicleMove and MoleHomingMove combine momentum, gravity and terrain collision, then write
 * the new position and the grounded flag back onto the vehicle.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.RequestEvent;

namespace ASClientOperations.Room.Game.Base {

	//	ゲーム制御基底クラス
	public partial class GameCtrlBase : ReuseObject {
		//	変数定義

		private readonly object		mutexQueue = new object();

		public bool IsSetQuestCreated{ get; private set; }

		public int BattlePoint{ get{ return mBattlePoint; } }
		public GameCtrlState MyState{ get{ return mState; } }
		public Dungeon Dungeon{ get{ return mDungeon; } }
		public Treasure Treasure{ get{ return mTreasure; } }
		/// <summary>
		/// Looked up through GetTeam on every read, using the treasure's current owner id; nothing
		/// is cached.
		/// </summary>
		public TeamCtrl TreasureTeam{ get{ return GetTeam(mTreasure.mOwnerTeamId); } }
		public TeamCtrl MaxDamageTeam{ get{ return mMaxDamageTeam; } }
		public TeamCtrl LargestShieldTeam{ get{ return mLargestShieldTeam; } }
		public List<TeamCtrl> TeamCtrlArray{ get{ return mTeamCtrlList; } }
		public NpcTeamCtrl[] NpcTeamCtrlArray{ get{ return mNpcTeamCtrlArray; } }
		public List<CommandReservation> CommandReservationArray{ get{ return mCommandReservationList; } }
		public List<CommandResult> CommandResultArray{ get{ return mCommandResultList; } }
		public List<CommandObject> CommandObjectArray{ get{ return mCommandObjectList; } }
		public List<CommandObjectReservation> CommandObjectReservationArray{ get{ return mCommandObjectReservationList; } }
		/// <summary>
		/// Slow play is active only while the countdown is above zero, so zero or a negative value
		/// both read as not slow.
		/// </summary>
		public bool IsSlowPlay{ get{ return mSlowPlayCountdownMs > 0; } }
		public int SlowPlayCountdownMs{ get{ return mSlowPlayCountdownMs; } }
		public double OffsetXTotal{ get{ return mOffsetXTotal; } }
		public int LatencyMs{ get{ return mLatencyMs; } }
		public int MoveCount{ get{ return mMoveCount; } }
		public int IntervalMs{ get{ return mIntervalMs; } }
		public int CountMs{ get{ return mCountMs; } }
		public int MoveCountTotal{ get{ return mMoveCountTotal; } }
		public uint UpdateCountTotal{ get{ return mUpdateCountTotal; } }
		public bool IsMaintenance{ get{ return mIsMaintenance; } set{ mIsMaintenance = value; } }

		//アップデートにかかった時間
		public Stopwatch	mUpdateWatch = new Stopwatch();
		public Stopwatch	mUpdateAllWatch = new Stopwatch();

		public ProcessChecker[] maxCheck = new ProcessChecker[4];

		//	リクエストイベント使いまわし
		protected SendCommand				mCommandData = new SendCommand();
		protected SendPhrase				mPhraseData = new SendPhrase();
		//JoinWait
		protected EventJoinWait				mEventJoinWait = new EventJoinWait();
		//BattleWin
		protected EventBattleWin			mEventBattleWin = new EventBattleWin();
		//ChangePlaymode
		protected SendChangePlaymode		mChangePlaymode = new SendChangePlaymode();
		//キャンセル
		protected EventCancel				mEventCancel = new EventCancel();
		//途中参加勇者情報
		protected EventTeamBase				mEventTeamBase = new EventTeamBase();
		//参加送信時の戻りデータ
		protected EventJoinNewTeam			mEventJoinNewTeam = new EventJoinNewTeam();
		//EventQuestData
		protected EventQuestData			mEventQuestData = new EventQuestData();
		//EventGameSync
		protected EventGameSync				mEventGameSyncAll = new EventGameSync();
		/// <summary>
		/// A separate instance from mEventGameSyncAll, so the two sync events can be filled
		/// independently without overwriting each other.
		/// </summary>
		protected EventGameSync				mEventGameSync = new EventGameSync();
		//追加イベント用
		protected EventCommandResult		mEventCmdRes = new EventCommandResult();
		//エフェクトリザルトイベント用
		protected EventEffectResult			mEventEffectResult = new EventEffectResult();
		//EventCommandResult_Position
		protected CommandResultPositionData	mCommandPosResData = new CommandResultPositionData();
		//EventCommandResult_CommandIds
		protected CommandResultCommandIds	mCommandResCmdIdsData = new CommandResultCommandIds();
		//EventCommandResult_TeamPos
		protected CommandResultTeamPos		mCommandResTeamPosData = new CommandResultTeamPos();
		//EventCommandEbjectActivated
		protected EventCommandObjectActivated	mEventCmdObjAct = new EventCommandObjectActivated();
		//EventCommandEbjectResult
		protected EventCommandObjectResult	mEventCmdObjRes = new EventCommandObjectResult();
		//EventCommandEbjectRemove
		protected EventCommandObjectRemove	mEventCmdObjRem = new EventCommandObjectRemove();
		//EventGetMiniTreasure
		protected EventGetMiniTreasure		mEventGetMiniTre = new EventGetMiniTreasure();
		//EventChangeTutorialState
		protected EventChangeTutorialState	mEventChangeTutorial = new EventChangeTutorialState();

		//	ゲーム制御全般の変数定義(ここから)

		//	毒･バーサク強制結果
		protected CommandResultBaseData		mPoisonResData = new CommandResultBaseData();

		//コマンド使用後の結果
		protected CommandResultBaseData		mCommandResData = new CommandResultBaseData();
		
		//チームが生存しているかの判定用データ
		protected CommandResultCommandNumber	mCommandResCmdNumData = new CommandResultCommandNumber();

		//	コンボ数
		protected CommandResultCombo	mCommandResComboData = new CommandResultCombo();

		//	その他エフェクト結果イベント
		protected EffectResultBaseData	mEffectResultData = new EffectResultBaseData();

		//	排他効果
		protected List<EffectGroupExclusive>		mExclEffectList = new List<EffectGroupExclusive>();

		//	ゲーム制御全般の変数定義(ここまで)

		//	コンストラクタ

		public GameCtrlBase(){
			//	木、宝箱

			mDungeon = new Dungeon();
			// Every pool array below is filled with instances at construction, so its slots are
			// never null; each matching List starts empty.
			mTreasure = new Treasure();
			
			//チーム
			mTeamCtrlArray = new TeamCtrl[MAX_TEAM_CTRL_COUNT];
			for(int i = 0; i < MAX_TEAM_CTRL_COUNT; ++i){
				mTeamCtrlArray[i] = new TeamCtrl();
			}

			mNpcTeamCtrlArray = new NpcTeamCtrl[MAX_NPC_TEAM_CTRL_COUNT];
			for(int i = 0; i < MAX_NPC_TEAM_CTRL_COUNT; ++i){
				mNpcTeamCtrlArray[i] = new NpcTeamCtrl();
			}

			// Unlike the fixed team arrays, the team list starts empty and is filled elsewhere.
			mTeamCtrlList = new List<TeamCtrl>();

			//コマンドリザベーション
			mCommandReservationArray = new CommandReservation[MAX_COMMAND_RESERVATION_COUNT];
			for(int i = 0; i < MAX_COMMAND_RESERVATION_COUNT; ++i){
				mCommandReservationArray[i] = new CommandReservation();
			}
			mCommandReservationList = new List<CommandReservation>();

			//キャラ発動リザルト
			mCommandResultArray = new CommandResult[MAX_COMMAND_RESULT_COUNT];
			for(int i = 0; i < MAX_COMMAND_RESULT_COUNT; ++i){
				mCommandResultArray[i] = new CommandResult();
			}
			mCommandResultList = new List<CommandResult>();

			//エフェクト結果
			mEffectResultArray = new EffectResult[MAX_EFFECT_RESULT_COUNT];
			for(int i = 0; i < MAX_EFFECT_RESULT_COUNT; ++i){
				mEffectResultArray[i] = new EffectResult();
			}
			mEffectResultList = new List<EffectResult>();

			//	ゲームオブジェクト(クラス)データ
			mCommandObjectArray = new CommandObject[MAX_COMMAND_OBJECT_COUNT];
			for(int i = 0; i < MAX_COMMAND_OBJECT_COUNT; ++i){
				mCommandObjectArray[i] = new CommandObject();
			}
			mCommandObjectList = new List<CommandObject>();

			//	コマンド発動時のゲームオブジェクト(クラス)予約
			mCommandObjectReservationArray = new CommandObjectReservation[MAX_COMMAND_OBJECT_RESERVATION_COUNT];
			for(int i = 0; i < MAX_COMMAND_OBJECT_RESERVATION_COUNT; ++i){
				mCommandObjectReservationArray[i] = new CommandObjectReservation();
			}
			mCommandObjectReservationList = new List<CommandObjectReservation>();

			//	ゲームオブジェクト(クラス)発動リザルト
			mCommandObjectResultArray = new CommandObjectResult[MAX_COMMAND_OBJECT_RESULT_COUNT];
			for(int i = 0; i < MAX_COMMAND_OBJECT_RESULT_COUNT; ++i){
				mCommandObjectResultArray[i] = new CommandObjectResult();
			}
			mCommandObjectResultList = new List<CommandObjectResult>();

			//	ゲームオブジェクト(クラス)終了リザルト
			mCommandObjectRemoveArray = new CommandObjectRemove[MAX_COMMAND_OBJECT_REMOVE_COUNT];
			for(int i = 0; i < MAX_COMMAND_OBJECT_REMOVE_COUNT; ++i){
				mCommandObjectRemoveArray[i] = new CommandObjectRemove();
			}
			mCommandObjectRemoveList = new List<CommandObjectRemove>();

			//途中参加勇者情報
			mKeepTeamBaseList = new List<EventTeamBase>();
			//Queue
			mOpGameMessageQueue = new Queue<OperationGameMessage>(MAX_MESSAGE_COUNT);

			//ソート用リスト
			mSortXPosTeamList = new List<TeamCtrl>(MAX_PLAY_TEAM_COUNT);

			// These capacities are only initial sizes; the lists can still grow past them.
			mCmdExeHitTeamList = new List<TeamCtrl>(MAX_PLAY_TEAM_COUNT);

			mDispCreateAreaList = new List<CreateHitArea>(4);
			mDispHitAreaList = new List<DispHitArea>(4);

			mPoisonResData.Clear();
			// The receiving-team list is assigned after Clear() and starts with room for one
			// entry.
			mPoisonResData.receiveTeamInfoList = new List<ResultTeamInfo>(1);

			// Baseline timestamp taken in local time when the controller is created.
			mOldTime = DateTime.Now;
		}

		//	[PROTECTED]

		//Zライン検査(相手の自軍の位置によってZラインを移動させる)
		protected virtual void SetZLine()
		{
			// Two bands around the treasure holder's X: an inner band of ±4.8 and an outer band of
			// ±5.8.
			double kakudo1 = 4.8; //角度分のオフセット
			double kakudo2 = 5.8; //角度分のオフセット

			// With no treasure holder found, the method returns before any lane is changed.
			TeamCtrl targetTeam = GetTeam(Treasure.OwnerTeamId);
			if (targetTeam == null)
			{
				return;
			}

			//宝物の持ち主のオフセット座標
			double treasureOffsetrX_Max = targetTeam.mVehicle.mPosition.X + kakudo1;
			double treasureOffsetrX_Min = targetTeam.mVehicle.mPosition.X - kakudo1;

			double treasureOffsetrX2_Max = targetTeam.mVehicle.mPosition.X + kakudo2;
			double treasureOffsetrX2_Min = targetTeam.mVehicle.mPosition.X - kakudo2;

			// Count the teams already on each side, so that unplaced teams can later be sent to
			// the emptier side.
			int minusTeamCount = 0;
			int plusTeamCount = 0;

			//空き枠がある場合
			int kakuchouTeamCount = 0; //基準カウント

			// Teams outside both bands, still waiting for a lane.
			List<TeamCtrl> kakuchouTeamList = new List<TeamCtrl>();

			// Only teams in PLAY_QUEST, BATTLE_WIN, LEAVE or JOIN_WAIT take part; teams in any
			// other state keep their lane unchanged.
			foreach (TeamCtrl team in mTeamCtrlList)
			{
				if (team.MyState != TeamState.PLAY_QUEST && team.MyState != TeamState.BATTLE_WIN &&
					team.MyState != TeamState.LEAVE && team.MyState != TeamState.JOIN_WAIT)
				{
					continue;
				}
				// The holder always drives on the zero lane and is left out of every count.
				if (team.TeamId == targetTeam.TeamId)
				{
					targetTeam.mVehicle.mZlineId = ZLineId.Z_ZERO;
					continue;
				}
				// Counts every active team other than the holder, including the ones placed in the
				// bands below, so the later average covers all of them.
				kakuchouTeamCount++;

				// Inside the inner band the lane follows the current Z sign; Z exactly 0 goes to
				// the minus lane.
				if (team.mVehicle.mPosition.X >= treasureOffsetrX_Min && team.mVehicle.mPosition.X <= treasureOffsetrX_Max)
				{
					if (team.mVehicle.mPosition.Z > 0)
					{
						team.mVehicle.mZlineId = ZLineId.Z_PLUS;
						plusTeamCount++;
					}
					else
					{
						team.mVehicle.mZlineId = ZLineId.Z_MINUS;
						minusTeamCount++;
					}
				}
				else if ((team.mVehicle.mPosition.X <= treasureOffsetrX2_Max && (team.mVehicle.mPosition.X > treasureOffsetrX_Max)) ||
					    (team.mVehicle.mPosition.X >= treasureOffsetrX2_Min && (team.mVehicle.mPosition.X < treasureOffsetrX_Min)))
				{
					// In the ring between the bands a team keeps its current plus or minus lane,
					// so it does not flip back and forth near the edge. For example, with the
					// holder at X=100 a team at 105.2 is in this ring. A team on the zero lane
					// here is placed by its Z sign instead.
					if (team.mVehicle.mZlineId == ZLineId.Z_PLUS)
					{
						plusTeamCount++;
					}
					else if (team.mVehicle.mZlineId == ZLineId.Z_MINUS)
					{
						minusTeamCount++;
					}
					else if (team.mVehicle.mPosition.Z > 0)
					{
						team.mVehicle.mZlineId = ZLineId.Z_PLUS;
						plusTeamCount++;
					}
					else
					{
						team.mVehicle.mZlineId = ZLineId.Z_MINUS;
						minusTeamCount++;
					}
				}
				else
				{
					// Teams farther out are placed one by one below.
					kakuchouTeamList.Add(team);
				}
			}

			//空き枠の数が0ではない場合は空き枠を右(+)と左(-)ライインに入れていく
			if (kakuchouTeamList.Count <= 0)
			{
				return;
			}

			// kakuchouTeamCount / 2 is integer division and is already truncated before Floor
			// runs; for example 5 teams gives 2.
			double totalCount = Math.Floor((double)(kakuchouTeamCount / 2)); //平均をだす

			for (int i = 0, n = kakuchouTeamList.Count; i < n; ++i)
			{
				//平均チーム数から引いて空いている方に入れる
				ZLineId changeZ;
				// (t - plus) <= (t - minus) is the same as plus >= minus, so a tie goes to the
				// minus lane. Example: plus=1 and minus=1 gives Z_MINUS.
				if ((totalCount - plusTeamCount) <= (totalCount - minusTeamCount))
				{
					changeZ = ZLineId.Z_MINUS;
				}
				else
				{
					changeZ = ZLineId.Z_PLUS;
				}

				//不足枠のチームを格納していく
				double kankaku = GetZLinePosition(changeZ);
				// 99999 is the starting "no candidate yet" distance; a team is only picked if its
				// Z gap is within it.
				double minSa = 99999f;
				double maxSa = 0;
				TeamCtrl targetKakuchoTeam = null;
				foreach (TeamCtrl team in kakuchouTeamList)
				{
					double kankakuSa_pl = Math.Abs(
						team.mVehicle.mPosition.Z - kankaku);

					double kyoriSa_pl = Math.Abs(
						team.mVehicle.mPosition.X - targetTeam.mVehicle.mPosition.X);

					// Picks the team whose Z is closest to the chosen lane. On an exact tie it
					// picks the one farther from the holder in X.
					if (kankakuSa_pl <= minSa)
					{
						if (kankakuSa_pl == minSa)
						{
							if (kyoriSa_pl > maxSa)
							{
								//順位が高い人を格納していく
								maxSa = kyoriSa_pl;
								minSa = kankakuSa_pl;
								targetKakuchoTeam = team;
							}
						}
						else
						{
							minSa = kankakuSa_pl;
							maxSa = kyoriSa_pl;
							targetKakuchoTeam = team;
						}
					}
				}

				if (targetKakuchoTeam != null)
				{
					targetKakuchoTeam.mVehicle.mZlineId = changeZ;

					if (changeZ == ZLineId.Z_PLUS)
					{
						++plusTeamCount;
					}
					else
					{
						++minusTeamCount;
					}
					// n is fixed before the loop starts. Each pass places at most one team,
					// removes it from the list and updates the side counts, so the next pass
					// balances against the new totals.
					kakuchouTeamList.Remove(targetKakuchoTeam);
				}
			}
		}
		/// <summary>
		/// Returns the Z change for one step toward the team's lane. Teams outside the four active
		/// states get 0.
		/// </summary>
		private double GetZLineMovePower(TeamCtrl team)
		{
			if (team.MyState != TeamState.PLAY_QUEST && team.MyState != TeamState.BATTLE_WIN &&
				team.MyState != TeamState.LEAVE && team.MyState != TeamState.JOIN_WAIT)
			{
				return 0;
			}

			double zPower = 0;

			double zLinePos = GetZLinePosition(team.mVehicle.mZlineId);
			// Within TreasureApproachZ of the lane, the exact remaining gap is returned, so the
			// team lands on the lane without overshooting. Farther away, the step is limited to
			// ±TreasureApproachZ. Example with TreasureApproachZ 0.1, Z 2.5 and lane 2.96: the gap
			// is -0.46, which is below the lane, so the result is +0.1.
			if(Math.Abs(team.mVehicle.mPosition.Z - zLinePos) <= GameParameters.Instance.TreasureApproachZ)
			{
				zPower = -(team.mVehicle.mPosition.Z - zLinePos);
			}
			else if(team.mVehicle.mPosition.Z - zLinePos > 0)
			{
				zPower = -GameParameters.Instance.TreasureApproachZ;
			}
			else
			{
				zPower = GameParameters.Instance.TreasureApproachZ;
			}
			return zPower;
		}
		/// <summary>
		/// Lane Z positions are ±2.96 and 0. An id not listed in the switch also maps to 0.
		/// </summary>
		protected virtual double GetZLinePosition(ZLineId id)
		{
			double	posZ = 0f;
			switch (id)
			{
			case ZLineId.Z_MINUS:
				posZ = -2.96;
				break;
			case ZLineId.Z_PLUS:
				posZ = 2.96;
				break;
			case ZLineId.Z_ZERO:
				posZ = 0.0f;
				break;
			}

			return posZ;
		}

		//加速度或ベース加速度を戻す
		private void UpdateBaseAcc()
		{
			for (int i = 0, n = mTeamCtrlList.Count; i < n; ++i)
			{
				//チームのベース加速度を変動させる
				UpdateBaseAccTeam(mTeamCtrlList[i]);
			}
		}
		//特定のチームの加速度の動きを変動させる
		private void UpdateBaseAccTeam(TeamCtrl team)
		{
			// Teams at GOAL keep whatever acceleration they already have.
			if (team.MyState == TeamState.GOAL)
			{
				return;
			}

			//player
			if (team.MyState != TeamState.PLAY_QUEST && team.MyState != TeamState.BATTLE_WIN &&
				team.MyState != TeamState.LEAVE && team.MyState != TeamState.JOIN_WAIT)
			{
				// Inactive teams are reset to the default base and max acceleration from
				// GameParameters.
				team.mVehicle.mBaseAccel = GameParameters.Instance.VehicleBaseAccel;

				//通常の加速度に戻す
				team.mVehicle.mMaxAccel = GameParameters.Instance.VehicleMaxAccel;
				return;
			}

			List<EffectGroupExclusive> existGroup = null;
			double effectBaseAccel = 0;
			double effectMaxAccel = 0;

			double baseBaseAccel = GameParameters.Instance.VehicleBaseAccel;
			// An effect counts only when IsAlreadyUseExclusiveEffect sets alreadyFlag. existGroup
			// is passed back in on each call, so the exclusive-group list carries over from one
			// effect to the next.
			for (int i = 0, n = team.mMoveEffectList.Count; i < n; ++i)
			{
				bool alreadyFlag = false;
				existGroup = IsAlreadyUseExclusiveEffect( existGroup, team.mMoveEffectList[i], out alreadyFlag);
				if(alreadyFlag)
				{
					EffectData tempData = team.mMoveEffectList[i];
					switch(tempData.mEffectId)
					{
					// VEHICLE_TRANS and VEHICLE_TRANS_MAX each keep only their highest value. PARK
					// instead overwrites the base value with its own parameter, even a lower one,
					// and a later effect in the list can overwrite it again.
					case ASBattleMasterData.EffectID.VEHICLE_TRANS:
						if (tempData.mParam1 > effectBaseAccel)
						{
							//一番数値の高い値を適用
							effectBaseAccel = tempData.mParam1;
						}
						break;
					case ASBattleMasterData.EffectID.VEHICLE_TRANS_MAX:
						if (tempData.mParam1 > effectMaxAccel)
						{
							//一番数値の高い値を適用
							effectMaxAccel = tempData.mParam1;
						}
						break;
					case ASBattleMasterData.EffectID.PARK:
						effectBaseAccel = tempData.mParam1;
						break;
					}
				}
			}
			// The raw difference (base effect minus max effect) is converted with the same *1000 /
			// (3600 * MoveVehicleSecounds) * (1 - attenuation) scaling used across this file.
			// Example: a difference of 20, with MoveVehicleSecounds 1 and attenuation 0, gives
			// 20000 / 3600 ≈ 5.56 added to the base.
			double exAcc = (effectBaseAccel - effectMaxAccel) * 1000 / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);

			// The max acceleration takes the same difference without conversion.
			team.mVehicle.mMaxAccel = GameParameters.Instance.VehicleMaxAccel + (effectBaseAccel - effectMaxAccel);
			team.mVehicle.mBaseAccel = baseBaseAccel + exAcc;
		}

		//ミニダッシュの発生条件チェック
		private int IsChangeBaseAccelTrigger(int miniDashIndex, double positionX,
			out double baseAccel, out double maxAccel, bool miniDashIndexAccel = false)
		{
			// Distance still left to the goal, measured after adding mOffsetXTotal to the local X.
			double remainX = mDungeon.mGoalPosX - (positionX + mOffsetXTotal);

			//初期条件
			if (miniDashIndex < 0)
			{
				//0
				if (remainX < 100)
				{
					// Index below 0 means no stage yet. The stage is chosen straight from the
					// distance band: under 100 gives stage 5 (65), under 200 gives 4 (60), and so
					// on down to under 500, which gives 1 (45). At 500 or more the defaults are
					// used and 0 is returned. Example: remainX 250 sets 55 and returns 3.
					maxAccel = (65);
					baseAccel = (65 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					return 5;
				}
				//1
				else if (remainX < 200)
				{
					maxAccel = (60);
					baseAccel = (60 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					return 4;
				}
				//2
				else if (remainX < 300)
				{
					maxAccel = (55);
					baseAccel = (55 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					return 3;
				}
				//3
				else if (remainX < 400)
				{
					maxAccel = (50);
					baseAccel = (50 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					return 2;
				}
				//4
				else if (remainX < 500)
				{
					maxAccel = (45);
					baseAccel = (45 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					return 1;
				}
				//通常の加速度に戻す
				maxAccel = GameParameters.Instance.VehicleMaxAccel;
				baseAccel = (GameParameters.Instance.VehicleMaxAccel * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
				return 0;
			}

			// From a known stage, advance by at most one step, either when its distance threshold
			// is passed or when miniDashIndexAccel forces it. The return is the next index, or -1
			// when nothing changes; the out values then hold the defaults. Example: index 2 with
			// remainX 280 sets 55 and returns 3.
			int nextDashIndex = -1;
			baseAccel = GameParameters.Instance.VehicleBaseAccel;
			maxAccel = GameParameters.Instance.VehicleMaxAccel;

			switch (miniDashIndex)
			{
			case 0:
				if (remainX < 500 || miniDashIndexAccel == true)
				{
					//チームのベース加速度を変動させる
					maxAccel = (45);
					baseAccel = (45 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					nextDashIndex = miniDashIndex + 1;
				}
				break;
			case 1:
				if (remainX < 400 || miniDashIndexAccel == true)
				{
					//チームのベース加速度を変動させる
					maxAccel = (50);
					baseAccel = (50 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					nextDashIndex = miniDashIndex + 1;
				}
				break;
			case 2:
				if (remainX < 300 || miniDashIndexAccel == true)
				{
					//チームのベース加速度を変動させる
					maxAccel = (55);
					baseAccel = (55 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					nextDashIndex = miniDashIndex + 1;
				}
				break;
			case 3:
				if (remainX < 200 || miniDashIndexAccel == true)
				{
					//チームのベース加速度を変動させる
					maxAccel = (60);
					baseAccel = (60 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					nextDashIndex = miniDashIndex + 1;
				}
				break;
			case 4:
				if (remainX < 100 || miniDashIndexAccel == true)
				{
					//チームのベース加速度を変動させる
					maxAccel = (65);
					baseAccel = (65 * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate);
					nextDashIndex = miniDashIndex + 1;
				}
				break;
			case 5:
				// Stage 5 is the last one, so it always returns -1. Any index above 5 also falls
				// through to -1.
				break;
			}
			return nextDashIndex; //変更なし
		}

		//チームの加速バリューが起動するかの判定
		protected virtual bool IsAccel(TeamCtrl team)
		{
			// Returns true here, so acceleration is always allowed; an override can switch it off
			// per team.
			return true;
		}


		//チームのベース加速度を決定する
		private Vector2 AddVehicleAccel(TeamCtrl team, TeamCtrl targetTeam, EffectMixMove effectParams)
		{
			// The result is mNorAccelVector scaled by accelPower. Only a vehicle on the ground
			// that passes IsAccel gets the fluctuating part; an airborne one receives only
			// effectParams.addAccel.
			Vehicle vehicle = team.mVehicle;
			double accelPower = 0;
			if (vehicle.mGroundHitFlg && IsAccel(team))
			{
				//地べたの場合だけ加速する

				if (targetTeam == null || team.TeamId == targetTeam.TeamId || team.MyState == TeamState.BATTLE_WIN || team.MyState == TeamState.JOIN_WAIT ||
						 (team.MyState == TeamState.GOAL && team.mGoalProgress == GoalProgressState.REACTION) )
				{
					//自分が宝物を持っていないとき
					vehicle.mFluctAccelPower = vehicle.mBaseAccel;
				}
				else
				{
					#region 上下加速波

					// These tuning constants scale with BattleSpeedRate; floatG2 is divided by it
					// instead.
					double floatG = 1.0f * GameParameters.Instance.BattleSpeedRate;
					double floatG2 = 110 / GameParameters.Instance.BattleSpeedRate;
					double floatRandomG = 30;

					double maxG = 1.4;
					double rakkaAcc = 2 * 1.0f;

					double sa_p = 0.0000002 * GameParameters.Instance.BattleSpeedRate;
					double sa_pn = 0.00009 * GameParameters.Instance.BattleSpeedRate;
					double sa_pp = 0.0000008 * GameParameters.Instance.BattleSpeedRate;

					//動く方向が違えば正負をかける
					if (vehicle.mPosition.X < targetTeam.mVehicle.mPosition.X)
					{
						sa_pn = sa_pn;
						sa_pp = sa_pp;
						rakkaAcc = rakkaAcc;
						floatG = floatG;
						floatG2 = floatG2;
					}
					else
					{
						// The signs stay positive when this vehicle is behind the target in X. At
						// equal X, or when it is ahead, they flip.
						sa_pn = -sa_pn;
						sa_pp = -sa_pp;
						rakkaAcc = -rakkaAcc;
						floatG = -floatG;
						floatG2 = -floatG2;
					}

					// Target is not the treasure holder. Behind it, the power is capped at base +
					// sa_pn and otherwise rises by sa_pp each call. Ahead of it, the power is
					// floored at base + sa_pn (a negative sa_pn here) and otherwise falls by
					// sa_pp.
					if (targetTeam.TeamId != mTreasure.mOwnerTeamId)
					{
						if (vehicle.mPosition.X < targetTeam.mVehicle.mPosition.X)
						{
							//自分のほうが疾走している場合は加速抑える
							if (vehicle.mFluctAccelPower > (vehicle.mBaseAccel + sa_pn))
							{
								vehicle.mFluctAccelPower = (vehicle.mBaseAccel + sa_pn);
							}
							else
							{
								vehicle.mFluctAccelPower += sa_pp;
							}
						}
						else
						{
							if (vehicle.mFluctAccelPower < (vehicle.mBaseAccel + sa_pn))
							{
								vehicle.mFluctAccelPower = (vehicle.mBaseAccel + sa_pn);
							}
							else
							{
								vehicle.mFluctAccelPower += sa_pp;
							}
						}
					}
					else
					{
						double temp_distanceX = targetTeam.Vehicle.mPosition.X - vehicle.mPosition.X;

						// Within 1.4 X units of the holder, the power moves by sa_p per call
						// toward the converted value of (mMaxAccel ± 2). This avoids a sudden
						// jump.
						if (Math.Abs(targetTeam.mVehicle.mPosition.X - vehicle.mPosition.X) <= maxG)
						{
							//急激な変動を抑えるため加速を強制冷却
							if ((vehicle.mMaxAccel + rakkaAcc) * 1000 / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate) > vehicle.mFluctAccelPower)
							{
								vehicle.mFluctAccelPower += sa_p;
							}
							else
							{
								vehicle.mFluctAccelPower -= sa_p;
							}
						}
						else
						{
							//チームのベース加速度を変動させる
							double addVehicleAccel = vehicle.mMaxAccel + floatG + ((temp_distanceX * temp_distanceX) / floatG2);

							if (addVehicleAccel > (GameParameters.Instance.VehicleMaxAccel + floatRandomG))
							{
								addVehicleAccel = (GameParameters.Instance.VehicleMaxAccel + floatRandomG);
							}
							if (addVehicleAccel < (GameParameters.Instance.VehicleMaxAccel - floatRandomG))
							{
								addVehicleAccel = (GameParameters.Instance.VehicleMaxAccel - floatRandomG);
							}

							double tempFluctAccelPower = (double)((addVehicleAccel * 1000) / ((60 * 60) * GameParameters.Instance.MoveVehicleSecounds) * (1.0f - GameParameters.Instance.MoveVehicleAttenuationRate));

							vehicle.mFluctAccelPower = tempFluctAccelPower;
						}
					}

					#endregion
				}

				// The damage-stop flag removes the fluctuating part for this call.
				if(effectParams.damageStopFlg == false)
				{
					accelPower += vehicle.mFluctAccelPower;
				}

				// These effect groups replace the whole sum with the plain base acceleration.
				if (IsEffectGroup(team, ASBattleMasterData.EffectGroupID.TREE_HIT_BASE_ACC, null) ||
					IsEffectGroup(team, ASBattleMasterData.EffectGroupID.SHIELD_PARALYSIS, null))
				{
					//上下加速の解除(上下加速により、高速で直進してしまう不具合を修正)
					accelPower = vehicle.mBaseAccel;
				}
			}

			//常時発動効果
			accelPower += effectParams.addAccel;

			// The always-on effect acceleration is added even when the vehicle is airborne or
			// cannot accelerate.
			return vehicle.mNorAccelVector * accelPower;
		}

		//移動情報設定
		private void VehicleMove(TeamCtrl team, TeamCtrl targetTeam, EffectMixMove effectParams, double targetApproachZ)
		{
			// Moves the vehicle one step. It builds the candidate position from momentum,
			// acceleration and gravity, clamps it against terrain and the area limits, then stores
			// the new momentum, position and grounded flag.
			Vehicle vehicle = team.mVehicle;

			//加速度ベクトル値
			Vector3 moveVector = new Vector3(vehicle.mMoveVector);

			//加速度
			Vector2 accelVec = AddVehicleAccel(team, targetTeam, effectParams);

			//水平の動きを取得
			Vector2 mIVec2 = InterpolationProcess(team);

			// Braking scales the carried momentum plus acceleration, but not the interpolation
			// added next.
			moveVector.X = (moveVector.X + accelVec.X) * effectParams.brakePower;
			moveVector.Y = (moveVector.Y + accelVec.Y) * effectParams.brakePower;

			// Interpolation moves the position this step only; it is subtracted again before
			// momentum is stored, so it never builds up.
			moveVector.X += mIVec2.X;
			moveVector.Y += mIVec2.Y;

			// While CLEAR, the ground attenuation drops by 0.000065 per call until it goes below
			// 0.9. Starting from 1.0, that takes about 1539 calls.
			if (team.MyState == TeamState.CLEAR && team.mVehicle.mMoveAttenuationRate >= 0.9)
			{
				team.mVehicle.mMoveAttenuationRate -= 0.000065;
			}

			//重力加速度を地面に当たっていないとき設定する
			moveVector.Y += GameParameters.Instance.Gravity * vehicle.mMassRate;

			//位置情報
			Vector3 beforeVector = new Vector3(vehicle.mPosition.X, vehicle.mPosition.Y, vehicle.mPosition.Z);

			//地形情報(仮)
			Vector3 afterVector = new Vector3(vehicle.mPosition.X + moveVector.X, vehicle.mPosition.Y + moveVector.Y, vehicle.mPosition.Z + moveVector.Z);

			//衝突判定変数
			bool isHit = false; //衝突しているかどうかの判定変数

			//反射だったら
			bool reflection = false;

			//法線ベクトル
			Vector2 norVecter = new Vector2(0, 0);

			//反射の軸方向のベクトル
			Vector2 remnantVec = new Vector2(0, 0);

			//地形との当たり判定     (Yは仮値なのでZだけ処理する)
			afterVector = TerrainCollisionCal(beforeVector,		//現在値
				afterVector,									//移動ベクトル適用後
				vehicle.GroundHitFlg,							//すでに地面に接地してるか
				out isHit,										//衝突しているかどうか
				out remnantVec,									//残存する軸の数値	
				out reflection,									//反射したか
				out norVecter,									//法線ベクトル
				vehicle.mFluctAccelPower,						//上下加速の値
				team.MyState);									//チームの状態

			//画面外に行こうとした場合に処理を変える
			afterVector = CheckOutsideArea(team, beforeVector, afterVector, isHit);

			//法線を取得
			if (remnantVec != Vector2.ZERO)
			{
				// Only a non-zero remnant replaces the acceleration direction; otherwise the last
				// direction stays for the next AddVehicleAccel.
				vehicle.mNorAccelVector = remnantVec;
			}

			//地形情報に関しての移動準備
			if (isHit == true)
			{
				//接触して、まだ移動する余地がある
				vehicle.mGroundHitCounter++;
				// On reflection, the X/Y momentum is replaced by the normal vector the collision
				// returned.
				if (reflection == true)
				{
					//反射移動(ベクトル)
					vehicle.mMoveVector.X = norVecter.X;
					vehicle.mMoveVector.Y = norVecter.Y;

					// Z guidance is added after momentum is settled, so it moves the position
					// without entering the stored momentum. The same holds in the two branches
					// below.
					afterVector.Z += targetApproachZ; //誘導力;
					team.mVehicle.mReflectFrameFlg = true;

					// Dot of a vector with itself is its squared length, so this compares against
					// a squared threshold to decide whether to fire the landing callback.
					if (Vector2.Dot(norVecter, norVecter) >= 0.023043239999999996)
					{
						//着弾コール
						CallbackLandingVehicle(team);
					}
				}
				else
				{
					// The momentum is the step actually taken after collision, minus
					// interpolation, scaled by the ground attenuation and the effect multiplier.
					Vector3 stepVector = (afterVector - beforeVector);
					stepVector.X -= mIVec2.X;
					stepVector.Y -= mIVec2.Y;

					//減衰割合の決定
					vehicle.mMoveVector = stepVector * (vehicle.mMoveAttenuationRate * effectParams.mulAttenuationRate);

					afterVector.Z += targetApproachZ; //誘導力
				}
			}
			else
			{
				//接触もないので
				vehicle.mGroundHitCounter = 0;
				// In the air, the counter resets and the air attenuation rate is used instead.
				Vector3 stepVector = (afterVector - beforeVector);
				stepVector.X -= mIVec2.X;
				stepVector.Y -= mIVec2.Y;

				//減衰割合の決定
				vehicle.mMoveVector = stepVector * (vehicle.mMoveAirAttenuationRate * effectParams.mulAttenuationRate);
				afterVector.Z += targetApproachZ; //誘導力
			}

			//位置情報を更新
			vehicle.mPosition.X = afterVector.X;
			vehicle.mPosition.Y = afterVector.Y;
			vehicle.mPosition.Z = afterVector.Z;

			//ベクトル情報に接地情報を反映する
			vehicle.mGroundHitFlg = isHit;
		}

		//もぐらたたきでホーミングアタック中の移動情報
		private void MoleHomingMove(TeamCtrl team,
			EffectMixMove effectParams, double targetApproachZ)
		{
			// The cast throws InvalidCastException unless the current move data is an ImpactMove,
			// so this applies only during that move type.
			Vehicle vehicle = team.mVehicle;
			ImpactMove move = (ImpactMove)vehicle.mMoveData;

			//加速度ベクトル値
			Vector3 moveVector = new Vector3(move.mMoveVector);

			//重力加速度を地面に当たっていないとき設定する
			if (moveVector.Y > 0)
			{
				// While the Y component is positive, a lighter gravity multiplier is used. Once it
				// is zero or below, mWaitMoveCount counts down first, with no gravity added, and
				// only then is the heavier multiplier applied.
				moveVector.Y += GameParameters.Instance.Gravity * 13.5f;
			}
			// 誤差防止の待機時間
			else if (move.mWaitMoveCount > 0)
			{
				move.mWaitMoveCount--;
			}
			else
			{
				moveVector.Y += GameParameters.Instance.Gravity * 18.5f;
			}

			// Stored back so the next call continues from the updated vector.
			move.mMoveVector = moveVector;

			//位置情報
			Vector3 beforeVector = new Vector3(vehicle.mPosition.X, vehicle.mPosition.Y, vehicle.mPosition.Z);

			//地形情報(仮)
			Vector3 afterVector = new Vector3(vehicle.mPosition.X + moveVector.X, vehicle.mPosition.Y + moveVector.Y, vehicle.mPosition.Z + moveVector.Z);

			//衝突判定変数
			bool isHit = false; //衝突しているかどうかの判定変数

			//法線ベクトル
			Vector2 norVecter = new Vector2(0, 0);

			//反射だったら
			bool reflection = false;

			//反射の軸方向のベクトル
			Vector2 remnantVec = new Vector2(0, 0);
			// Both vectors stay zero and are passed to SetShadow as they are.
			Vector2 crossVec = new Vector2(0, 0);
			Vector2 shadowVec = new Vector2(0, 0);

			//地形との当たり判定     (Yは仮値なのでZだけ処理する)
			afterVector = TerrainCollisionCal(beforeVector,		//現在値
														afterVector,							//移動ベクトル適用後
														vehicle.GroundHitFlg,					//すでに地面に接地してるか
														out isHit,								//衝突しているかどうか
														out remnantVec,							//残存する軸の数値
														out reflection,							//反射したか
														out norVecter,							//法線ベクトル
														vehicle.mFluctAccelPower,				//上下加速の値
														TeamState.INIT);						//チームの状態

			//画面外に行こうとした場合に処理を変える
			afterVector = CheckOutsideArea(team, beforeVector, afterVector, isHit);

			//法線を取得
			if (remnantVec != Vector2.ZERO)
			{
				vehicle.mNorAccelVector = remnantVec;
			}

			//触ったら
			if (isHit == true)
			{
				// The collision call above is given TeamState.INIT rather than the team's own
				// state.
				vehicle.mGroundHitCounter++;
						
				//反射したら
				if (reflection == true)
				{
					for (int j = 0; j < team.mPlayerList.Count; j++)
					{
						// Only the first player with UnitId 100 gets the MOLETATAKI_HOMING_DIE
						// command.
						if (team.mPlayerList[j].UnitId == 100)
						{
							//死に際コマンド
							SetActivateCommand(team, team.mPlayerList[j], ASBattleMasterData.CommandID.MOLETATAKI_HOMING_DIE, 
								null, 0, 0f, 0f, 0f);
							break;
						}
					}

					// A reflection ends the homing move: the landing callback may fire, and the
					// move type switches back to VEHICLE.
					vehicle.mReflectFrameFlg = true;

					if (Vector2.Dot(norVecter, norVecter) >= 0.03535)
					{
						//着弾コール
						CallbackLandingVehicle(team);
					}

					//車に戻す
					ChangeMoveType(team, MoveType.VEHICLE, null);
				}
			}
			else
			{
				vehicle.mGroundHitCounter = 0;
			}

			//誘導力
			afterVector.Z += targetApproachZ;

			//位置情報を更新
			vehicle.mPosition.X = afterVector.X;
			vehicle.mPosition.Y = afterVector.Y;
			vehicle.mPosition.Z = afterVector.Z;

			//ベクトル情報に接地情報を反映する
			vehicle.mGroundHitFlg = isHit;

			// Called on every step, whether or not the vehicle hit anything.
			SetShadow( team, crossVec, shadowVec );
		}

		//一番近いチームを宝箱チームに取得する
		private TeamCtrl GetTreasureTeamNearestPlayerTeam(TeamCtrl treasureTeam)
		{
			//なければ処理を抜ける
			if (treasureTeam == null)
			{
				// Returns the closest other team by X distance, or null when there is no holder or
				// no team qualifies.
				return null;
			}
			
			// Teams 9999 or more units away are never chosen. On equal distances, the first team
			// in list order wins.
			double sa = 9999;
			TeamCtrl returnTeam = null;

			foreach (TeamCtrl team in mTeamCtrlList)
			{
				// The holder itself and any team that is neither PLAYER nor NPC are skipped.
				if (team.TeamId == treasureTeam.TeamId ||
						(team.TeamType != TeamType.PLAYER && team.TeamType != TeamType.NPC) )
				{
					continue;
				}

				// When the state is LEAVE, the != JOIN_WAIT check is always true. The qualifying
				// states are therefore PLAY_QUEST, BATTLE_WIN and LEAVE; JOIN_WAIT is excluded
				// here, unlike in the lane code.
				if (team.MyState == TeamState.PLAY_QUEST ||
						team.MyState == TeamState.BATTLE_WIN ||
						(team.MyState == TeamState.LEAVE && team.MyState != TeamState.JOIN_WAIT) )
				{
					double distance =
							Math.Abs(treasureTeam.Vehicle.Position.X - team.Vehicle.Position.X);

					if (distance < sa)
					{
						//そのチームを宝箱の近くのところに設定する
						sa = distance;
						returnTeam = team;
					}
				}
			}

			return returnTeam;
		}
	}
}
