/*
 * Drives one team's battle presence in a Unity scene: a vehicle with its riders, the team's
 * trigger events, and its on-screen feedback, all fed from a server-side TeamCtrl snapshot that
 * SetInitData supplies and SetUpdateData replaces. OnResourceLoad builds the centre object, the
 * vehicle and one BattlePlayer per member, and OnInit applies the play speed and hides the roots
 * until a trigger shows them. Each tick, UpdateTrigger turns TeamState changes into one-shot
 * trigger bits that call listener actions, and UpdateObject moves and turns the model. The Notify
 * methods mostly run only while the object is Idle and the id matches this team, then pass the
 * call to every rider. The class also places command balloons in three lanes, spreads and staggers
 * damage and heal numbers, counts invisibility effects and queues regene heals.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[SelectionBase]
public class BattleTeam : BattleObject
{
	protected const float DAMAGE_DELAY_MIN = 0.001f;
	protected const float DAMAGE_DELAY_MAX = 0.03f;
	/// <summary>
	/// Base gap between Attack or Guard numbers in GetDelay; HEAL_DELAY is the gap for Heal
	/// numbers, and DELAY_RATE is subtracted from the hit index when GetDelay builds its divisor.
	/// </summary>
	protected const float DAMAGE_DELAY = 0.04f;
	protected const float HEAL_DELAY = 0.4f;
	protected const float DELAY_RATE = 0.25f;

	/// <summary>
	/// Each value is a single bit, so several triggers can be held at once in muTrigger; a set bit
	/// means that event has already fired and must not fire again until the bit is cleared.
	/// </summary>
	private enum eTrigger : uint
	{
		None = 0u,
		PlayStart = 1u,
		TraceStart = 2u,
		Goal = 4u,
		Retire = 8u,
		PassGoalLine = 16u,
		Restarting = 64u,
		Standby = 128u,
		Countdown = 256u,
		BattleWin = 512u,
		PlayStartLoop = 1024u,
		JoinWait = 2048u,
	}

	//=============================================================================
	//Serialized Member Field.
	//=============================================================================
	[SerializeField]
	protected Transform m_Root2D = null;
	//=============================================================================
	//Private Member Field.
	//=============================================================================
	private uint muTrigger = (uint)eTrigger.None;									// トリガー
	/// <summary>
	/// Shared by every debug log line in this class; each user sets Length to 0 before appending,
	/// so no text carries over between messages.
	/// </summary>
	private StringBuilder m_DebugeBuilder = new StringBuilder();
	/// <summary>
	/// Teamのデータ
	/// </summary>
	private ASClientOperations.Room.Game.Base.TeamCtrl mData;
	/// <summary>
	/// Playerリスト
	/// </summary>
	private List<BattlePlayer> m_PlayerList = new List<BattlePlayer>();
	/// <summary>
	/// チームの中心点
	/// </summary>
	private Transform mCenterObjectTransform;
	/// <summary>
	/// チームのステータス
	/// </summary>
	private BattleTeamStatus mTeamStatus;
	/// <summary>
	/// VehicleModel
	/// </summary>
	private BattleVehicle mVehicle = null;
	/// <summary>
	/// 管理中のUVAnimリスト
	/// </summary>
	private List<UVAnimController> mManagingUVAnimList = new List<UVAnimController>();
	/// <summary>
	/// リザルト時のアニメ再生があるか
	/// </summary>
	private bool	mIsResultAnimated = false;
	/// <summary>
	/// 回転量をなめらかにする
	/// 
	/// アバターのぶれを修正
	/// </summary>
	private Vector3 mCurrentVec = Vector3.zero;

	/// <summary>
	/// Parent for every balloon placed by AttachCommandBalloon; the lane positions below are set in
	/// its local space.
	/// </summary>
	[SerializeField]
	private Transform	m_RootCommandBalloon;
	/// <summary>
	/// Lane anchors: left at x -1.2, centre at x 0 and right at x 1.2, all at height 4.
	/// </summary>
	private static readonly Vector3 mLeftLanePos		= new Vector3(-1.2f, 4.0f, 0f);
	private static readonly Vector3 mCenterLanePos		= new Vector3( 0.0f, 4.0f, 0f);
	private static readonly Vector3 mRightLanePos		= new Vector3( 1.2f, 4.0f, 0f);
	/// <summary>
	/// Lane maps keyed by balloon Id. AttachCommandBalloon puts a balloon in exactly one lane, and
	/// DetachBalloon removes it from the first lane that holds the Id.
	/// </summary>
	private Dictionary<int, CommandBalloon> mLeftLaneDict   = new Dictionary<int, CommandBalloon>();
	private Dictionary<int, CommandBalloon> mCenterLaneDict = new Dictionary<int, CommandBalloon>();
	private Dictionary<int, CommandBalloon> mRightLaneDict  = new Dictionary<int, CommandBalloon>();

	/// <summary>
	/// Raised by SetInvisible with the visibility, not the invisibility, so true means the team is
	/// now shown.
	/// </summary>
	public delegate void ChangedVisibleStatusDelegate(bool isVisible);
	public event ChangedVisibleStatusDelegate OnChangedVisibleStatus;

	// 狙われ効果が乗った時に表示しないエフェクトを内部で管理
	// NotifyAddEffectで乗った時に足す NotifyRemoveEffectで外れた時に消す
	private HashSet<uint> mInvisibleEffectIds = new HashSet<uint>();

	/// <summary>
	/// Live damage numbers for each of the five screen slots; CalcDamagePosition reads their counts
	/// to pick the emptiest slot, and RemoveDamageEffect empties them as effects end.
	/// </summary>
	private List<EffectInvoker> m_CenterDamageList = new List<EffectInvoker>();
	private List<EffectInvoker> m_LeftTopDamageList = new List<EffectInvoker>();
	private List<EffectInvoker> m_RightBottomDamageList = new List<EffectInvoker>();
	private List<EffectInvoker> m_RightTopDamageList = new List<EffectInvoker>();
	private List<EffectInvoker> m_LeftBottomDamageList = new List<EffectInvoker>();

	/// <summary>
	/// Every live damage, guard and heal number in play order; GetDelay uses the count and the
	/// Delay of the last entry to stagger the next number.
	/// </summary>
	private List<EffectInvoker> m_DamageHealList = new List<EffectInvoker>();

	/// <summary>
	/// The regene effect that is playing now; while it is non-null, new regene heals wait in
	/// m_WaitRegeneHeal instead of playing at once.
	/// </summary>
	private EffectInvoker m_RegeneInvokerNextAnimStop;

	private Queue<int> m_WaitRegeneHeal = new Queue<int>();

	[SerializeField]
	private Transform	m_RootPoisonDamage;
	/// <summary>
	/// Red 241/255, green 0, blue 1, used for the poison damage number.
	/// </summary>
	private static readonly Color POISON_COLOR = new Color(241.0f / 255.0f, 0, 1);

	//=============================================================================
	//Public Event.
	//=============================================================================
	public Action<BattleTeam>	OnGoalListener = null;							// ゴールリスナー
	/// <summary>
	/// Each listener is called from OnTriggerAction when its trigger bit is set; a null listener is
	/// skipped, so subscribing is optional.
	/// </summary>
	public Action<BattleTeam>	OnPassGoalLineListener = null;					// ゴールライン通過リスナー
	public Action<BattleTeam>	OnCountdownStartListener = null;				// スタートリスナー
	public Action<BattleTeam>	OnStandbyListener = null;						// スタンバイリスナー
	public Action<BattleTeam>	OnCountdownEndListener = null;					// カウントダウン終了リスナー(スタート地点に来た時)
	public Action<BattleTeam>	OnPlayStartLoopListener = null;					// プレイスタートループリスナー
	public Action<BattleTeam>	OnChaseListener = null;							// 追跡リスナー
	public Action<BattleTeam>	OnRetireListener = null;						// リタイヤリスナー
	public Action<BattleTeam>	OnBattleWinListener = null;						// バトル勝利リスナー
	public Action<BattleTeam>	OnJoinWaitListener = null;						// 途中侵入置き状態遷移リスナー

	//=============================================================================
	//Public Functions.
	//=============================================================================
	public ASClientOperations.Room.Game.Base.TeamCtrl GetData()
	{
		return mData;
	}

	//=============================================================================
	//[Property].
	//=============================================================================
	/// <summary>
	/// チームの中心点
	/// </summary>
	public Transform CenterObjectTransform
	{
		get{ return mCenterObjectTransform; }
	}

	public ulong TeamId
	{
		// Like the other mData-backed properties, this returns a zero value until SetInitData has
		// supplied the data.
		get{ return (mData != null) ? mData.TeamId : 0; }
	}

	public byte TeamNumber
	{
		get{ return (mData != null) ? mData.TeamNumber : (byte)0; }
	}

	public bool IsMyTeam
	{
		// True only when this team's id equals the local player's team id held by BattleManager.
		get{ return (mData != null) ? mData.TeamId == BattleManager.Instance.myTeamId : false;}
	}

	public ASClientOperations.Room.Game.Base.TeamState TeamState
	{
		get{ return (mData != null) ? mData.MyState : 0; }
	}

	public ASClientOperations.Room.Game.Base.TeamState OldTeamState
	{
		get; private set;
	}

	public int Hp
	{
		get{ return (mData != null) ? mData.CurrentHP : 0; }
	}

	public int MaxHp
	{
		get{ return (mData != null) ? mData.MaxHP : 0; }
	}

	public ASClientOperations.Room.Game.Base.TeamType TeamType
	{
		get{ return (mData != null) ? mData.TeamType : 0; }
	}

	public int CountDownTimer
	{
		get{ return (mData != null) ? mData.CountdownTimer : 0; }
	}

	public bool IsGroundHit
	{
		get{ return (mData != null) ? mData.Vehicle.GroundHitFrameFlg : false; }
	}

	public Vector3 Position
	{
		// Server coordinates are converted per component to float to build a Unity vector.
		get{ return (mData != null) ? new Vector3((float)mData.Vehicle.Position.X, (float)mData.Vehicle.Position.Y, (float)mData.Vehicle.Position.Z) : Vector3.zero; }
	}
	public Vector3 OldPosition {
		get { return (mData != null) ? new Vector3((float)mData.Vehicle.OldPosition.X, (float)mData.Vehicle.OldPosition.Y, (float)mData.Vehicle.OldPosition.Z) : Vector3.zero; }
	}

	public Vector3 Rotation
	{
		// Degrees derived from RotateRadian; Rotate feeds this into Quaternion.Euler.
		get{ return this.RotateRadian *  Mathf.Rad2Deg; }
	}

	public Vector3 RotateRadian
	{
		get{ return (mData != null) ? new Vector3((float)mData.Vehicle.Rotate.X, (float)mData.Vehicle.Rotate.Y, (float)mData.Vehicle.Rotate.Z) : Vector3.zero; }
	}

	public float SpeedRate
	{
		get {
			// The number of move steps behind the latest position; zero makes the property return
			// 0 and avoids dividing by zero below.
			int moveCount = BattleManager.Instance.moveCount; 
			if (mData == null ||
			   mData.Vehicle == null ||
			   moveCount == 0)
				return 0f;

			// Example: MaxAccel 108 gives 108 × 1000 / 60 / 60 / 30 = 1, so accel is 1/30; a move
			// of 1/30 on x with moveCount 1 returns a rate of 1.
			float maxAccel = ((float)mData.Vehicle.MaxAccel * 1000f / 60f / 60f / 30f);
			float accel = maxAccel / 30f;
			float move = ((float)mData.Vehicle.Position.X - (float)mData.Vehicle.OldPosition.X);
			// Only the x distance between OldPosition and Position is used, so vertical movement
			// does not change the rate.
			return move / (accel * moveCount);
		}
	}

	public BattleTeamStatus teamStatus{ get{ return mTeamStatus; } }
	public BattleVehicle Vehicle{ get{ return mVehicle; } }
	public List<BattlePlayer> PlayerList{ get{ return m_PlayerList; } }

	/// <summary>
	/// リザルト時のアニメ再生があるか
	/// </summary>
	public bool IsResultAnimated
	{
		get{ return mIsResultAnimated; }
	}

	public bool IsInvisible {
		// Set only by SetInvisible; PlayPoisonDamageEffect and PlayRegeneHealEffect use it to
		// suppress numbers for an invisible enemy team.
		get{ return mIsInvisible; }
	}

	//Unityの仕様により親を消してもOnDestroyが最初に呼ばれない可能性がある
	//必要なら破棄処理を呼ぶ
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Drops the status reference so a destroyed team no longer holds on to its status panel.
		mTeamStatus = null;
	}
	
	public void SetInitData(ASClientOperations.Room.Game.Base.TeamCtrl data)
	{
		// Must be called before OnResourceLoad, which reads the vehicle avatar number and the
		// player array from this data.
		mData = data;
	}

	#region -> Create
	protected override System.Collections.IEnumerator OnResourceLoad()
	{
		// センターオブジェクト作成
		GameObject	centerObject = new GameObject("CenterObject");
		// The centre object is parented to the team's own transform, and UpdateObject pins its
		// world z to 0 every frame.
		mCenterObjectTransform = centerObject.transform;
		mCenterObjectTransform.SetParent(CachedTransform);

		//管理リスト
		mManagingUVAnimList.Clear();

		// Vehicle作成
		// バトルで使用するAvatarNoはmData.Vehicle.AvatarNoを使用する
		mVehicle = BattleVehicle.CreateObject();
		// worldPositionStays is false, so the vehicle takes its local placement under the 3D root
		// instead of keeping its world pose.
		mVehicle.CachedTransform.SetParent(m_Root3D.transform, false);
		mVehicle.SetTeam(this);
		mVehicle.SetAvatarNo(mData.Vehicle.AvatarNo);
		mVehicle.InitObject();
		// Riders are seated only after the vehicle reports ready, because the loop below places
		// each one on it.
		while(mVehicle.IsReady == false)
			yield return null;

		// PlayerList (味方チーム、敵チームの順)
		List<ASClientOperations.Room.Game.Base.Player> memberDataList = new List<ASClientOperations.Room.Game.Base.Player>();
		List<ASClientOperations.Room.Game.Base.Player> playerArray = mData.PlayerArray;
		// Sorts the shared PlayerArray in place by No, ascending; the team data's own list is
		// reordered, not a copy.
		playerArray.Sort(
			(ASClientOperations.Room.Game.Base.Player p1, ASClientOperations.Room.Game.Base.Player p2) => {
				return p1.No - p2.No;
			}
		);
		// For the local team, every rider owned by the local user goes first and the rest follow,
		// each group keeping its No order; other teams keep plain No order.
		if (this.IsMyTeam)
		{
			List<ASClientOperations.Room.Game.Base.Player> myPlayerList = new List<ASClientOperations.Room.Game.Base.Player>();
			List<ASClientOperations.Room.Game.Base.Player> otherPlayerList = new List<ASClientOperations.Room.Game.Base.Player>();
			for (int i = 0; i < playerArray.Count; ++i)
			{
				ASClientOperations.Room.Game.Base.Player player = playerArray[i];
				if (player.UniqueUserId == BattleManager.Instance.UserId) {
					myPlayerList.Add(player);
				} else {
					otherPlayerList.Add(player);
				}
			}
			memberDataList.AddRange(myPlayerList);
			memberDataList.AddRange(otherPlayerList);
		}
		else
		{
			memberDataList.AddRange(playerArray);
		}

		int count = memberDataList.Count;
		for(int i = 0; i < count; ++i)
		{
			ASClientOperations.Room.Game.Base.Player data	= memberDataList[i];
			BattlePlayer					bplayer	= null;
			// Existing BattlePlayer objects are reused by index and only missing ones are created,
			// so a reload with the same member count creates nothing new.
			if(i < m_PlayerList.Count)
			{
				bplayer = m_PlayerList[i];
			}
			else
			{
				bplayer = BattlePlayer.CreateObject();
				m_PlayerList.Add(bplayer);
			}

			// player位置を保存
			int pos = this.SetUnitPosition(i, count);

			// SetUnitPosition returns a 1-based seat, and the player gets it zero-based: with
			// three members, index 0 gets seat 2 and is passed 1.
			bplayer.SetInitData(data, this, pos - 1);
			bplayer.InitObject();
			// Each rider is finished before the next starts, so riders become ready one at a time
			// in list order.
			while(bplayer.IsReady == false)
				yield return null;

			//Vehicleに配置する処理
			mVehicle.SetPosition(bplayer, pos);
		}

		// Clearing these bits lets BattleWin, JoinWait and PlayStartLoop fire again after a
		// reload.
		OldTeamState = 0;

		SetTriggerOff(eTrigger.BattleWin);
		SetTriggerOff(eTrigger.JoinWait);
		SetTriggerOff(eTrigger.PlayStartLoop);
	}
	/// <summary>
	/// Maps a member index to a seat from 1 to 4 for the given team size; any index outside 0 to 3
	/// returns 0. Sizes other than 1 and 3 use the default table.
	/// </summary>
	private int SetUnitPosition(int idx, int memberCount)
	{
		int pos = 0;
		switch (memberCount)
		{
		// 1人はポジションは固定ではない
		case 1:
			// With one member only index 0 occurs: it sits in seat 2 on the tutorial map named by
			// TUTORIAL_2_MAP_ID and in seat 1 on any other map.
			if (BattleManager.Instance.MapId == TorokkoConst.TUTORIAL_2_MAP_ID)
			{
				switch (idx) {
				case 0: pos = 2; break;
				case 1: pos = 1; break;
				case 2: pos = 3; break;
				case 3: pos = 4; break;
				}
			} else {
				switch (idx) {
				case 0: pos = 1; break;
				case 1: pos = 2; break;
				case 2: pos = 3; break;
				case 3: pos = 4; break;
				}
			}
			break;

		case 3:
			// Three members fill seats 2, 1 and 4 in that order, leaving seat 3 empty.
			switch (idx) {
			case 0: pos = 2; break;
			case 1: pos = 1; break;
			case 2: pos = 4; break;
			case 3: pos = 3; break;
			}
			break;

		default:
			// Two or four members fill seats 2, 1, 3 and 4 in order, so two members take seats 2
			// and 1.
			switch (idx) {
			case 0: pos = 2; break;
			case 1: pos = 1; break;
			case 2: pos = 3; break;
			case 3: pos = 4; break;
			}
			break;
		}
		
		return pos;
	}

	#region -> OnInit
	protected override System.Collections.IEnumerator OnInit()
	{
		// The combined slow rate and master speed is pushed to the vehicle, riders, status and UV
		// animations through SetSpeedRate.
		SetSpeedRate(BattleManager.Instance.SlowRate * BattleManager.Instance.MasterPlaySpeed);

		// Both roots stay inactive until a trigger such as PlayStart, Goal or Restarting calls
		// Show.
		Hide();

		yield return null;
	}
	#endregion
	#endregion

	#region -> Upadte
	#region -> Upadte Request
	public void SetTeamStatus(BattleTeamStatus teamStatus)
	{
		// SetSpeedRate, NotifyAddEffect, NotifyRemoveEffect, SetInvisible and HasEffect all use
		// this status, so it has to be set before they run.
		mTeamStatus = teamStatus;
	}

	public void SetUpdateData(ASClientOperations.Room.Game.Base.TeamCtrl data)
	{
		// Only the reference is replaced; every property reads from whichever snapshot was passed
		// last.
		mData = data;
	}
	#endregion
	#region -> UpdateTrigger
	/// <summary>
	/// TeamStateを監視して情報を更新する
	/// </summary>
	public void UpdateTrigger()
	{
		// Triggers are read only while the object is Idle; in any other state, changes to
		// TeamState are ignored and OldTeamState is not updated.
		if(m_State == eState.Idle)
		{
			switch(TeamState)
			{
			//スタンバイ(スタート終了した直後)
			case ASClientOperations.Room.Game.Base.TeamState.STANDBY:
				// Every state below fires its trigger at most once, until something clears the bit
				// again.
				if(!this.IsTriggerOn(eTrigger.Standby))
					this.OnTriggerAction(eTrigger.Standby);
				break;
			//カウントダウン
			case ASClientOperations.Room.Game.Base.TeamState.COUNTDOWN:
				if(!this.IsTriggerOn(eTrigger.Countdown))
					this.OnTriggerAction(eTrigger.Countdown);
				
				break;
			//プレイ開始
			case ASClientOperations.Room.Game.Base.TeamState.PLAY_QUEST:
				if(!this.IsTriggerOn(eTrigger.PlayStart))
					this.OnTriggerAction(eTrigger.PlayStart);

				// PLAY_QUEST fires both PlayStart and PlayStartLoop; only the loop bit is cleared
				// again by JoinWait, so a return to PLAY_QUEST fires the loop listener again but
				// not PlayStart.
				if(!this.IsTriggerOn(eTrigger.PlayStartLoop)) {
					OnTriggerAction(eTrigger.PlayStartLoop);
				}
				
				break;
			//ゴール
			case ASClientOperations.Room.Game.Base.TeamState.GOAL:
				if(!this.IsTriggerOn(eTrigger.Goal))
					this.OnTriggerAction(eTrigger.Goal);

				break;
			//リタイヤ
			case ASClientOperations.Room.Game.Base.TeamState.RETIRE:
				if(!this.IsTriggerOn(eTrigger.Retire))
					this.OnTriggerAction(eTrigger.Retire);

				break;
			//リスタート中
			case ASClientOperations.Room.Game.Base.TeamState.RESTARTING:
				if(!this.IsTriggerOn(eTrigger.Restarting))
					this.OnTriggerAction(eTrigger.Restarting);

				break;
			case ASClientOperations.Room.Game.Base.TeamState.BATTLE_WIN:
				if(!this.IsTriggerOn(eTrigger.BattleWin))
					this.OnTriggerAction(eTrigger.BattleWin);

				break;
			case ASClientOperations.Room.Game.Base.TeamState.JOIN_WAIT:
				if(!this.IsTriggerOn(eTrigger.JoinWait))
					this.OnTriggerAction(eTrigger.JoinWait);

				break;
			default:
				break;
			}

			//自チームが追跡開始したら追跡開始アクションを実行する
			if(IsMyTeam)
			{
				//プレイ開始後
				if(IsTriggerOn(eTrigger.PlayStart) && !IsTriggerOn(eTrigger.TraceStart))
				{
					// With no countdown seen, the chase starts at once after PlayStart; after a
					// countdown it waits until the vehicle touches ground and its x reaches the
					// camera's CenterX, where the OffsetX added to both sides cancels out.
					if(!IsTriggerOn(eTrigger.Countdown))
					{
						OnTriggerAction(eTrigger.TraceStart);
					}
					else if(IsGroundHit && Position.x + BattleManager.Instance.OffsetX >= BattleCamera.Instance.CenterX + BattleManager.Instance.OffsetX)
					{
						OnTriggerAction(eTrigger.TraceStart);
					}
				}
			}

			//ゴールラインの設定
			if(!IsTriggerOn(eTrigger.PassGoalLine) && BattleManager.Instance.goalPosition >= 0.0f)
			{
				//自チームがゴールライン通過したら通過アクションを実行する
				if(this.Position.x + BattleManager.Instance.OffsetX >= BattleManager.Instance.goalPosition)
					OnTriggerAction(eTrigger.PassGoalLine);
			}


			// Before this line, the goal-line check fires PassGoalLine once, and only when
			// goalPosition is zero or more and the team's x plus OffsetX reaches it.
			OldTeamState = TeamState;
		}
	}

	public override void UpdateObject()
	{
		if(m_State == eState.Idle)
		{
			// The vehicle is updated before the riders, then Rotate places and turns the whole
			// team.
			mVehicle.UpdateObject();

			for(int i = 0; i < m_PlayerList.Count; ++i)
			{
				m_PlayerList[i].UpdateObject();
			}
			//進行方向に向く処理(ベクトルを調べる)
			Rotate();
		}

		// centerObject
		Vector3 centerPos = mCenterObjectTransform.position;
		// Runs in every state, keeping the centre object's world z at 0 while its x and y follow
		// its parent.
		centerPos.z = 0;
		mCenterObjectTransform.SetWorldPos(centerPos);
	}
	#endregion
	#region -> Trigger
	private void OnTriggerAction(eTrigger trigger)
	{
		// The bit is set before any listener runs, so a listener that reaches UpdateTrigger again
		// will not fire the same trigger a second time.
		SetTriggerOn(trigger);
		switch(trigger)
		{
			//カウントダウン
			case eTrigger.Countdown:
			if(OnCountdownStartListener != null)
				OnCountdownStartListener(this);
			break;
			//スタンバイ
			case eTrigger.Standby:
			if(OnStandbyListener != null)
				OnStandbyListener(this);
			break;

			//プレイ開始
			case eTrigger.PlayStart:
			// CountdownEnd is raised only if a Countdown trigger fired earlier in this play.
			if(IsTriggerOn(eTrigger.Countdown) && OnCountdownEndListener != null)
			{
				OnCountdownEndListener(this);
			}
			Show ();

			break;

			case eTrigger.PlayStartLoop:
				// Starting the loop re-arms BattleWin and JoinWait, and JoinWait re-arms the loop,
				// so the team can move between these states repeatedly.
				SetTriggerOff(eTrigger.BattleWin);
				SetTriggerOff(eTrigger.JoinWait);
				if(OnPlayStartLoopListener != null) {
					OnPlayStartLoopListener(this);
				}
				Show ();
				
				break;

			// 追跡開始
			case eTrigger.TraceStart:
			if(OnChaseListener != null)
				OnChaseListener(this);

			break;

			// ゴール
			case eTrigger.Goal:
			Show();
			if (IsMyTeam) {
				BattleManager.Instance.menu.PlayTeamReachGoalEffect( TeamId );
				BattleEffectManager.Instance.PlayGoalLanthanumEffect();				
			}
			// Checked later through IsResultAnimated to see whether this team has a result
			// animation to play.
			mIsResultAnimated = true;

			if(OnGoalListener != null) {
				OnGoalListener(this);
			}

			break;

			// ゴールライン通過
			case eTrigger.PassGoalLine:
			if(OnPassGoalLineListener != null)
				OnPassGoalLineListener(this);

			break;

			case eTrigger.Retire:
			// A retired team is taken out of the team list on the main view before the retire
			// listener runs.
			BattleManager.Instance.menu.MainView.TeamSimplicityList.RemoveTeamData(TeamId);

			if(OnRetireListener != null)
				OnRetireListener(this);

			break;

			// リスタート中
			case eTrigger.Restarting:
				Show();
				PlayRestartingAction();

				break;
				// Battle win
			case eTrigger.BattleWin:
				Show();
				if(OnBattleWinListener != null) {
					OnBattleWinListener(this);
				}
				break;
			case eTrigger.JoinWait:
				Show ();
				SetTriggerOff(eTrigger.PlayStartLoop);
				if(OnJoinWaitListener != null) {
					OnJoinWaitListener(this);
				}
				break;

			default: break;
		}
	}
	#endregion
	#endregion

	private void Rotate()
	{
		//なめらかに差し換える処理
		Vector3 vec = mCurrentVec;

		//位置をセットするのは必ず行う
		CachedTransform.SetPos(Position);

		vec = Rotation;

		if (vec != mCurrentVec)
			mCurrentVec = vec;

		// Each call turns the 3D root a fraction of the way to the target rotation: at
		// MasterPlaySpeed 1 it closes 10% of the remaining angle per frame.
		m_Root3D.rotation = Quaternion.Slerp(m_Root3D.rotation, Quaternion.Euler(mCurrentVec), 0.1f * BattleManager.Instance.MasterPlaySpeed);
	}

	private void LateUpdate()
	{
		if(m_State == eState.Idle)
		{
			// The 2D root faces the same way as the camera, so its contents turn with the camera.
			m_Root2D.forward = BattleCamera.Instance.transform.forward;

			float rot = BattleCamera.Instance.DegreeX;

			int top = 10;
			// Places the 2D root on a circle of radius 10 set by the camera's x angle: at 0° it
			// sits at (0, 0, -10), and at 30° at about (0, 5, -8.66).
			m_Root2D.localPosition = new Vector3(0f, -top * Mathf.Sin(-(rot) * Mathf.Deg2Rad), -top * Mathf.Cos(-(rot) * Mathf.Deg2Rad));
		}
	}

	public void PlayRestartingAction() {
		//リタイヤ時に炸裂音を出す
		Invoke("PlayReteireBreakSe", 0.2f);
		mVehicle.NotifyVehicleRestarting();
	}

	private void PlayReteireBreakSe() {
		TorokkoSound.PlayRetireBreakSe (Position);
	}

	public void PlayRestartAction()
	{
		// Clearing the bit lets the next RESTARTING state fire the restarting action again.
		SetTriggerOff(eTrigger.Restarting);

		if(IsMyTeam)
			TorokkoSound.PlayReturnSe(Position);

		mVehicle.NotifyVehicleRestart();
	}

	#region -> Trigger
	private void SetTriggerOn(eTrigger trigger)
	{
		// All three helpers work on muTrigger with the single-bit values of eTrigger.
		Util.SetBit(ref muTrigger, (uint)trigger);
	}

	private bool IsTriggerOn(eTrigger trigger)
	{
		return Util.IsBit(muTrigger, (uint)trigger);
	}

	private void SetTriggerOff(eTrigger trigger)
	{
		Util.ResetBit(ref muTrigger, (uint)trigger);
	}
	#endregion
	#region -> [Override関数].
	public override void SetSpeedRate(float speedRate)
	{
		// Speed changes outside Idle are dropped; nothing stores them for later.
		if(m_State == eState.Idle)
		{
			mVehicle.SetSpeedRate(speedRate);

			for(int i = 0; i < m_PlayerList.Count; ++i)
			{
				m_PlayerList[i].SetSpeedRate(speedRate);
			}

			mTeamStatus.SetSpeed(speedRate);

			for(int i = 0; i < mManagingUVAnimList.Count; ++i)
			{
				mManagingUVAnimList[i].SetSpeed(speedRate);
			}
		}
	}
	#endregion	// [Override関数].
	private void Show()
	{
		// The activeSelf checks avoid calling SetActive when the root is already in the wanted
		// state.
		if(!m_Root2D.gameObject.activeSelf)
			m_Root2D.gameObject.SetActive(true);
		if(!m_Root3D.gameObject.activeSelf)
			m_Root3D.gameObject.SetActive(true);
	}

	private void Hide()
	{
		if(m_Root2D.gameObject.activeSelf)
			m_Root2D.gameObject.SetActive(false);
		if(m_Root3D.gameObject.activeSelf)
			m_Root3D.gameObject.SetActive(false);
	}

	public BattlePlayer GetPlayerByUserId(ulong userId)
	{
		// Returns the first rider whose UserId matches, or null if there is none.
		for(int i = 0; i < m_PlayerList.Count; ++i)
		{
			BattlePlayer player = m_PlayerList[i];
			if(player.UserId == userId)
			{
				return player;
			}
		}
		return null;
	}

	public List<BattlePlayer> GetUserPlayer()
	{
		// Keeps only riders with the User player type, returning a new list each call.
		var list = m_PlayerList.Where (e => e.PlayerType == ASClientOperations.Room.Game.Base.PlayerType.User);
		return list.ToList ();
	}

	/// <summary>
	/// 指定したユーザーの搭乗者を取得(ユーザーは複数搭乗できる)
	/// </summary>
	/// <returns>The player list by unique user identifier.</returns>
	/// <param name="uniqueUserId">Unique user identifier.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public List<T> GetPlayerListByUniqueUserId<T>(ulong uniqueUserId) where T : BattlePlayer
	{	
		// Collects every rider whose UniqueUserId matches, in seating order, since one user can
		// ride several seats.
		List<T> returnList = new List<T>();
		
		for(int i = 0; i < m_PlayerList.Count ;++i)
		{
			T player = m_PlayerList[i] as T;
			if(player.UniqueUserId == uniqueUserId)
			{
				returnList.Add(player);
			}
		}
		
		return returnList;
	}

	public List<T> GetOtherPlayerList<T>() where T : BattlePlayer
	{	
		List<T> returnList = new List<T>();
		
		for(int i = 0; i < m_PlayerList.Count ;++i)
		{
			T player = m_PlayerList[i] as T;
			// Leaves out every rider owned by the local user.
			if(player.UniqueUserId != BattleManager.Instance.UserId)
			{
				returnList.Add(player);
			}
		}
		
		return returnList;
	}

	public override void DeleteObject() {
		// Deleting an object already in End state does nothing, so a second call is harmless.
		if (this.m_State != eState.End) {
			base.DeleteObject();

			// Riders are destroyed from the last to the first, each after its own DeleteObject,
			// and the list is then cleared; the vehicle goes last.
			for (int i = m_PlayerList.Count-1; i >= 0; i--) {
				BattlePlayer player = m_PlayerList[i];
				if (player != null) {
					player.DeleteObject ();
					DestroyImmediate (player.gameObject);
				}
			}
			m_PlayerList.Clear ();
			// Vehicle
			if (mVehicle != null) {
				mVehicle.DeleteObject ();
				DestroyImmediate (mVehicle.gameObject);
				mVehicle = null;
			}
		}
	}

	public void NotifyActivateCommand(ASClientOperations.Room.Game.Base.CommandReservation cmdRes, BattleTeam target) {
		// Like most Notify methods, this ignores calls outside Idle and calls for other teams,
		// then passes the call on to every rider.
		if (m_State != eState.Idle) {
			return;
		}
		if (cmdRes.TeamId != TeamId) {
			return;
		}

		for (int i = 0; i < m_PlayerList.Count; i++) {
			m_PlayerList [i].NotifyActivateCommand (cmdRes, target);
		}
	}

	public void NotifyCreateCommandHitArea(BattleHitArea hitArea) {
		if (m_State != eState.Idle) {
			return;
		}
		if (hitArea.teamId != TeamId) {
			return;
		}

		for (int i = 0; i < m_PlayerList.Count; i++) {
			m_PlayerList [i].NotifyCreateCommandHitArea (hitArea);
		}
	}

	public void NotifyRemoveCommandHitArea(BattleHitArea hitArea) {
		if (m_State != eState.Idle) {
			return;
		}
		if (hitArea.teamId != TeamId) {
			return;
		}

		for (int i = 0; i < m_PlayerList.Count; i++) {
			m_PlayerList [i].NotifyRemoveCommandHitArea (hitArea);
		}
	}

	public void NotifyExecuteCommand(ulong teamId, ulong userId , ASBattleMasterData.CommandID commandId, ASClientOperations.Room.Game.Base.CommandResultBaseData resultData) {
		if (m_State != eState.Idle) {
			return;
		}
		if (TeamId != teamId) {
			return;
		}

		for (int i = 0; i < m_PlayerList.Count; i++) {
			m_PlayerList [i].NotifyExecuteCommand (userId, commandId , resultData);
		}
	}

	public void NotifyCommandCanceled(uint commandReservationIndex) {
		if (m_State != eState.Idle) {
			return;
		}

		// The balloon is found through the rider's reservation, so it is cancelled before the
		// rider is told of the cancel.
		for (int i = 0; i < m_PlayerList.Count; i++) {
			BattlePlayer player = m_PlayerList[i];
			CommandBalloonCancel(player, commandReservationIndex);

			player.NotifyCancelCommand (commandReservationIndex);
		}
	}

	public void NotifyRemoveCommand(uint commandReservationIndex,
	                                ASClientOperations.Room.Game.Base.RemoveCondition removeCon = ASClientOperations.Room.Game.Base.RemoveCondition.NONE) {
		// Unlike the other Notify methods, this runs in any state and for any team's reservation
		// index.
		for (int i = 0; i < m_PlayerList.Count; i++) {
			BattlePlayer player = m_PlayerList [i];
			CommandBalloonCancel(player, commandReservationIndex);

			player.NotifyRemoveCommand (commandReservationIndex, removeCon);
		}
	}

	private CommandBalloon FindCommandBalloon(ASBattleMasterData.CommandID commandId, ulong findUserId) {
		// Returns the first balloon with the same user and command id, checking the left lane,
		// then the right lane, then the centre lane.
		Func<ASBattleMasterData.CommandID, ulong, Dictionary<int, CommandBalloon>, CommandBalloon> find = delegate(ASBattleMasterData.CommandID cmdId, ulong userId, Dictionary<int, CommandBalloon> dict) {
			foreach(CommandBalloon balloon2 in dict.Values) {
				if (balloon2.UserId == userId && balloon2.commandId == cmdId) {
					return balloon2;
				}
			}
			return null;
		};

		CommandBalloon balloon = find (commandId, findUserId, mLeftLaneDict);
		if (balloon != null) {
			return balloon;
		}
		balloon = find (commandId, findUserId, mRightLaneDict);
		if (balloon != null) {
			return balloon;
		}
		balloon = find (commandId, findUserId, mCenterLaneDict);
		if (balloon != null) {
			return balloon;
		}
		return null;
	}

	/*
	 * 何かコマンドが当たったので反射するか
	 */
	public bool BendBack(ASBattleMasterData.CommandID commandId, ulong activateTeamId, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo) {
		// Reflection rules: the angel command never reflects; a hit from this team's own command
		// reflects only for the shield command; a hit from another team reflects for every command
		// except evade and destroy-foothold. When it reflects, every rider is told of the hit.
		bool bendBack = false;

		// 神の加護は自分チームのみ
		// 破壊足場は自分の攻撃で破壊した場合

		if (commandId == ASBattleMasterData.CommandID.LASTING_COMMAND_ANGEL) {
		} else if (activateTeamId == hitInfo.teamId) {

			if (commandId == ASBattleMasterData.CommandID.LASTING_COMMAND_SHIELD)
			{
				bendBack = true;
			}
		} else {
			//相手チームだったら基本反応する
			switch (commandId) {
			case ASBattleMasterData.CommandID.LASTING_COMMAND_EVADE:
			case ASBattleMasterData.CommandID.LASTING_COMMAND_DESTROY_FOOTHOLD:
				break;
			default:
				bendBack = true;
				break;
			}
		}

		if (bendBack) {
			for (int i = 0; i < m_PlayerList.Count; i++) {
				m_PlayerList [i].NotifyCommandHit (commandId, hitInfo);
			}
		}
		return bendBack;
	}

	public void NotifyEffectExecution(ASClientOperations.Room.Game.Base.EffectData effectData, ASClientOperations.Room.Game.Base.TeamCtrl myTeam, ASClientOperations.Room.Game.Base.CommandResultBaseData resultData) {
		if (m_State != eState.Idle) {
			return;
		}
		// Without a result or a receiver list there is nothing to show, so the method returns.
		if (resultData == null) {
			return;
		}

		List<ASClientOperations.Room.Game.Base.ResultTeamInfo> targetInfoList = resultData.receiveTeamInfoList;
		if (targetInfoList == null) {
			return;
		}

		for (int i = 0; i < targetInfoList.Count; i++) {
			ASClientOperations.Room.Game.Base.ResultTeamInfo targetInfo = targetInfoList [i];
			if (targetInfo.teamId == TeamId) {
				// Only poison damage entries aimed at this team produce a number; other effect
				// groups pass through without output.
				if (effectData.EffectGroupId == ASBattleMasterData.EffectGroupID.EFFECT_POISON_DAMAGE) {
					PlayPoisonDamageEffect (targetInfo.GetDamageInfoAll().damage);
				}
			}
		}
	}

	/// <summary>
	/// リザルト演出で狙われた際のエフェクト座標取得
	/// </summary>
	public UnityEngine.Vector3 GetCommandObjectOffset(ulong userId) {
		
		BattlePlayer player = GetPlayerByUserId(userId);
		
		// An unknown user id gives a zero offset instead of an error.
		if(player == null) {
			return Vector3.zero;
		}
		
		return player.GetCommandObjectOffset();
	}

	/// <summary>
	/// 毒ダメージの数字演出
	/// </summary>
	/// <param name="damageNum">Damage.</param>
	private void PlayPoisonDamageEffect(int damageNum) {

		// Negative damage is skipped, but zero damage is still shown.
		if (damageNum < 0) {
			return;
		}

		// An invisible enemy team shows no poison number; the local team always does.
		if (!IsMyTeam && IsInvisible) {
			return;
		}

		PoisonDamage poisonObject = BattleManager.Instance.GetPoisonDamage();
		Vector3 offset = new Vector3(0f, 0f, -40f);
		Vector3 pos = new Vector3(100f, -60f, -1.5f);
		poisonObject.SetDamage(m_RootPoisonDamage, pos, offset,
		                       new DamageBase.InitData(damageNum, 0.0f, 0.5f, POISON_COLOR));
		poisonObject.Play();
	}

	public void NotifyCommandObjectHit(ASBattleMasterData.CommandObjectID commandObjectId , ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo) {
		if (m_State != eState.Idle) {
			return;
		}
		if (hitInfo.teamId != TeamId) {
			return;
		}

		// Passing CommandID.NONE means the hit is shown as one number, with no multi-hit split.
		ShowDamageOrGuard (ASBattleMasterData.CommandID.NONE, hitInfo);

		for (int i = 0; i < m_PlayerList.Count; i++) {
			m_PlayerList [i].NotifyCommandObjectHit (commandObjectId , hitInfo);
		}
	}

	public void NotifyAddEffect(ulong teamId, ASClientOperations.Room.Game.Base.EffectData effectData, bool isSync) {
		// Hidden effects and effects for other teams are ignored; unlike NotifyRemoveEffect, this
		// also runs outside Idle.
		if (teamId != TeamId || effectData.IsHide) {
			return;
		}

		// Ability effects go to the team status only when their master entry asks to be shown on
		// the team; other effects are sorted by effect group below.
		if (effectData.AbilityNumber > 0) {
			uint abilityId = (uint)BattleManager.Instance.GetAbilityIdByEffectData(mData, effectData);
			MasterAbility.MasterAbilityData mAbilityData = MasterAbility.Get(abilityId.ToString());

			if (mAbilityData != null && mAbilityData.showTeamFlag) {
				mTeamStatus.AddAbility(effectData, mAbilityData);
			}
		} else {
			
			//プレイヤーが効果持続を持ってたらコマンドの状態表示のをつける
			if (BattleManager.Instance.myTeamId == TeamId) {
				BattleManager.Instance.menu.MainView.SetBattleCommandConditionEffect(effectData, TeamId);
			}

			switch (effectData.EffectGroupId) {
			case ASBattleMasterData.EffectGroupID.EFFECT_INVISIBLE:
				// The sound plays only when the first invisibility effect arrives live, not when
				// synced state restores it.
				if (mInvisibleEffectIds.Count <= 0 && !isSync) {
					// 未発動な時
					TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.LASTING_COMMAND_INVISIBLE, Position);
				}

				// The set is keyed by EffectIndex, so adding the same index twice counts once and
				// one remove brings it back to zero.
				mInvisibleEffectIds.Add(effectData.EffectIndex);
				m_DebugeBuilder.Length = 0;
				m_DebugeBuilder.Append("Invisible Add TeamId:");
				m_DebugeBuilder.Append(TeamId.ToString());
				m_DebugeBuilder.Append(" EffectCount:");
				m_DebugeBuilder.Append(mInvisibleEffectIds.Count.ToString());
				m_DebugeBuilder.Append(" index:");
				m_DebugeBuilder.Append(effectData.EffectIndex.ToString());
				DebugLogView.Instance.AddLog(m_DebugeBuilder.ToString(), new Color(0.5f, 1f, 0.5f));
				SetInvisible(true);
				break;

			case ASBattleMasterData.EffectGroupID.EFFECT_BADGE_BEAST:
				MasterAbility.MasterAbilityData data = MasterAbility.Get(((uint)ASBattleMasterData.AbilityID.WILD_BEAK_TEAM).ToString());
				mTeamStatus.AddAbility(effectData, data);
				break;
			}
		}
	}

	public void NotifyRemoveEffect(ulong teamId, ASClientOperations.Room.Game.Base.EffectData effectData, bool isForce, bool isBadgeForce) {
		if (m_State != eState.Idle) {
			return;
		}
		if (teamId != TeamId || effectData.IsHide) {
			return;
		}

		if (effectData.AbilityNumber > 0) {
			uint abilityId = (uint)BattleManager.Instance.GetAbilityIdByEffectData(mData, effectData);
			MasterAbility.MasterAbilityData mAbilityData = MasterAbility.Get(abilityId.ToString());

			if (mAbilityData != null) {
				mTeamStatus.RemoveAbility(effectData, mAbilityData, isBadgeForce);
			}
		} else {

			if (BattleManager.Instance.myTeamId == TeamId) {
				BattleManager.Instance.menu.MainView.RemoveBattleCommandConditionEffect(effectData, TeamId);
			}

			switch (effectData.EffectGroupId) {
			case ASBattleMasterData.EffectGroupID.EFFECT_INVISIBLE: 

				// Only after the last invisibility index is removed does the team reappear, after
				// the reappear effect and a 0.2-second delay in battle time.
				mInvisibleEffectIds.Remove(effectData.EffectIndex);
				if (mInvisibleEffectIds.Count <= 0) {
					Command000031.PlayEffect(this.gameObject);
					StartCoroutine(Delay(0.2f, delegate {
						SetInvisible(false);
					}));
				}
					
				m_DebugeBuilder.Length = 0;
				m_DebugeBuilder.Append("Invisible Remove TeamId:");
				m_DebugeBuilder.Append(TeamId.ToString());
				m_DebugeBuilder.Append(" EffectCount:");
				m_DebugeBuilder.Append(mInvisibleEffectIds.Count.ToString());
				m_DebugeBuilder.Append(" index:");
				m_DebugeBuilder.Append(effectData.EffectIndex.ToString());
				DebugLogView.Instance.AddLog(m_DebugeBuilder.ToString(), new Color(0.5f, 1f, 0.5f));

				break;

			case ASBattleMasterData.EffectGroupID.EFFECT_BADGE_BEAST: 
				MasterAbility.MasterAbilityData data = MasterAbility.Get(((uint)ASBattleMasterData.AbilityID.WILD_BEAK_TEAM).ToString());
				mTeamStatus.RemoveAbility(effectData, data, isBadgeForce);
				break;
			}
		}
		// For the rider who owns the effect, losing a run effect plays a stagger animation: the
		// text version when forced, the version without text otherwise.
		for (int i = 0; i < m_PlayerList.Count; i++) {
			BattlePlayer player = m_PlayerList[i];
			if (player.UserId == effectData.UserId) {
				switch ((int)effectData.EffectGroupId) {
				case (int)ASBattleMasterData.EffectGroupID.EFFECT_RUN:
					if (isForce) {
						player.PlayPlayerAnimation( BattlePlayer.eAnimId.STAGGER);
					} else {
						player.PlayPlayerAnimation(BattlePlayer.eAnimId.STAGGER_NO_TEXT);
					}
					break;
				}
			}
		}
	}

	public void NotifyVehicleLanded(ulong teamId) {
		if (m_State != eState.Idle) {
			return;
		}

		// Only the vehicle of the matching team is told it has landed.
		if (teamId == TeamId) {
			mVehicle.NotifyVehicleLanded(teamId);
		}
	}

	public CommandBalloon AttachCommandBalloon(ulong userId, CommandBalloon balloon) {
		
		//ポジション毎で右か左のレーンに一列のみならべる
		//両方使用している時は中央レーンがいっぱいになるまで配置する
		/*
			レーン棚
			 [center] ---------------- 中央一列
			 [left] ------------------ 左二列目
			 [right] ----------------- 右二列目
		*/
		
		Vector3 pos = Vector3.zero;
		// Riders in seats 0 and 3 use the right lane, and every other seat uses the left; either
		// side can fall back to the centre lane.
		BattlePlayer player = GetPlayerByUserId(userId);
		//左サイド
		if(player.Position == 0 || player.Position == 3) { 
			// When CalculateCommandBalloonLane returns false the balloon goes to the centre lane;
			// otherwise it goes to the side lane.
			if(!CalculateCommandBalloonLane(mRightLaneDict, mCenterLaneDict)) {
				//中央ポジションに処理を移す
				mCenterLaneDict[balloon.Id] = balloon;
				pos = mCenterLanePos;
			}
			else {
				//右ポジションで進める
				mRightLaneDict[balloon.Id] = balloon;
				pos = mRightLanePos;
			}
		} else {
			if(!CalculateCommandBalloonLane(mLeftLaneDict, mCenterLaneDict)) {
				mCenterLaneDict[balloon.Id] = balloon;
				pos = mCenterLanePos;
			}
			else {
				mLeftLaneDict[balloon.Id] = balloon;
				pos = mLeftLanePos;
			}
		}

		// worldPositionStays is false, so pos is applied within the balloon root's space.
		balloon.transform.SetParent(m_RootCommandBalloon, false);
		balloon.transform.SetPos(pos);

		return balloon;
	}
	
	/// <summary>
	/// Returns true to use the side lane. An empty side lane always wins; if the side lane is busy
	/// but the centre lane is empty, the centre is used.
	/// </summary>
	private bool CalculateCommandBalloonLane(Dictionary<int, CommandBalloon> first, Dictionary<int, CommandBalloon> second) {
		
		//一番最初の指示はそれぞれのサイドへいくようにする
		if(first.Count <= 0)
			return true;

		//片方がなければいい
		if(second.Count <= 0)
			return false;

		// With both lanes busy, this takes the latest ActivateTime in the side lane; the next loop
		// finds no balloon later than it, so the side lane is chosen.
		float maxRange = float.MinValue;
		foreach(CommandBalloon balloon in first.Values)
		{
			float time     = balloon.ActivateTime;
			if(maxRange < time) {
				maxRange = time;
			}
		}
		
		foreach(CommandBalloon balloon in first.Values)
		{
			if(maxRange < balloon.ActivateTime) {
				return false;
			}
		}

		return true;
	}
	
	public void DetachBalloon(BaseCommandBalloon baseBalloon) {
		// The cast assumes every balloon passed here is a CommandBalloon.
		CommandBalloon balloon = (CommandBalloon)baseBalloon;
		
		// Removes the Id from the first lane that holds it; an unknown Id changes nothing.
		if(mLeftLaneDict.ContainsKey(balloon.Id))
		{
			mLeftLaneDict.Remove(balloon.Id);
		}
		else if(mCenterLaneDict.ContainsKey(balloon.Id))
		{
			mCenterLaneDict.Remove(balloon.Id);
		}
		else if(mRightLaneDict.ContainsKey(balloon.Id))
		{
			mRightLaneDict.Remove(balloon.Id);
		}
	}

	//コマンド指示吹き出しをキャンセルする処理を行う
	private void CommandBalloonCancel(BattlePlayer player, uint commandReservationIndex) {

		ASClientOperations.Room.Game.Base.CommandReservation commandReservation = player.GetCommandReservation(commandReservationIndex);

		// A reservation index the rider does not know cancels no balloon.
		if (commandReservation != null) {

			CommandBalloonCancel (player.UserId, commandReservation.CommandId);
		}
	}

	public void CommandBalloonCancel(ulong userId, ASBattleMasterData.CommandID commandId) {
		// Cancels only the first balloon that FindCommandBalloon returns for this user and
		// command.
		CommandBalloon balloon = FindCommandBalloon(commandId, userId);
		
		if(balloon != null) {
			balloon.Cancel();
		}
	}

	private void SetInvisible(bool isInvisible) {
		mIsInvisible = isInvisible;
		
		// False for the local team and true for any other team, passed on to every MakeInvisible
		// call below.
		bool isTargetMeshRenderer = !IsMyTeam;
		m_DebugeBuilder.Length = 0;
		m_DebugeBuilder.Append("TeamId:");
		m_DebugeBuilder.Append(TeamId.ToString());
		m_DebugeBuilder.Append(" isInvisible:");
		m_DebugeBuilder.Append(isInvisible.ToString());
		m_DebugeBuilder.Append(" isTargetMeshRenderer:");
		m_DebugeBuilder.Append(isTargetMeshRenderer.ToString());
		DebugLogView.Instance.AddLog(m_DebugeBuilder.ToString(), new Color(0.5f, 1f, 0.5f));
		
		Vehicle.MakeInvisible(isInvisible, isTargetMeshRenderer);
		for (int i = 0, i_max = PlayerList.Count; i < i_max; ++i) {
			PlayerList[i].MakeInvisible(isInvisible, isTargetMeshRenderer);
		}
		
		//お宝は自チームには表示される
		if (BattleManager.Instance.treasureOwnerTeamId == mData.TeamId) {
			BattleManager.Instance.BattleTreasure.MakeInvisible(isInvisible, isTargetMeshRenderer);
		}

		//自ステータスの能力発動表示切替
		if (!IsMyTeam) {
			// Only enemy teams hide their status display while invisible.
			mTeamStatus.SetStatusDisplay(!isInvisible);
		}

		if (OnChangedVisibleStatus != null) {
			OnChangedVisibleStatus(!isInvisible);
		}
	}

	private System.Collections.IEnumerator Delay(float seconds, Action process)
	{
		float elapsedTime = 0.0f;
		//カウントダウン中は停止してもらいたいが本体が止められないのでしかたなくインスタンスのデルタタイムとスローレートを使用します
		while(elapsedTime < seconds) {
			yield return null;
			// Example: at deltaTime 1/60 with both rates at 1, a 0.2-second delay ends after 12
			// frames; the first frame is always waited before counting starts.
			elapsedTime += BattleManager.Instance.SlowRate * BattleManager.Instance.deltaTime * BattleManager.Instance.MasterPlaySpeed;
		}

		process();
	}

	public bool HasEffect(ASBattleMasterData.EffectGroupID effectGroupId) {
		// Delegates to the team status, which must already be set.
		return mTeamStatus.HasEffect(effectGroupId);
	}

	public void NotifyGetReward() {
		for (int i = 0; i < m_PlayerList.Count; i++) {
			// Every rider plays its win reaction; NotifyNoneReward below plays the lose reaction
			// in the same way.
			m_PlayerList [i].NotifyWin();
		}
	}

	public void NotifyNoneReward() {
		for (int i = 0; i < m_PlayerList.Count; i++) {
			m_PlayerList [i].NotifyLose();
		}
	}
	
	public void NotifyStopAnimation() {
		for (int i = 0; i < m_PlayerList.Count; i++) {
			// Every rider goes back to its default state, with false passed to NotifyDefault.
			m_PlayerList [i].NotifyDefault(false);
		}
	}

	/*
	 * 出す位置を抽選する
	 * position		:	位置
	 * offset		:	オフセット
	 */
	private void CalcDamagePosition(ref TorokkoConst.eDamagePosition position, ref Vector3 offset) {
		
		// 手前視点のみで処理を行う処理
		
		// center  [正面]
		if (m_CenterDamageList.Count == 0) {
			
			// The first empty slot wins, in the order Center, LeftTop, RightBottom, RightTop,
			// LeftBottom; offsets come from the front-view offset table.
			offset = TorokkoConst.FRONT_DAMAGE_POSITION_OFFSET_ARRAY [(int)TorokkoConst.eDamagePosition.Center];
			position = TorokkoConst.eDamagePosition.Center;
			
		}
		// LeftTop [左上]
		else if (m_LeftTopDamageList.Count == 0) {
			
			offset = TorokkoConst.FRONT_DAMAGE_POSITION_OFFSET_ARRAY [(int)TorokkoConst.eDamagePosition.LeftTop];
			position = TorokkoConst.eDamagePosition.LeftTop;
			
		}
		// RightBottom [右下]
		else if (m_RightBottomDamageList.Count == 0) {
			
			offset = TorokkoConst.FRONT_DAMAGE_POSITION_OFFSET_ARRAY [(int)TorokkoConst.eDamagePosition.RightBottom];
			position = TorokkoConst.eDamagePosition.RightBottom;
			
		}
		// RightTop [右上]
		else if (m_RightTopDamageList.Count == 0) {
			
			offset = TorokkoConst.FRONT_DAMAGE_POSITION_OFFSET_ARRAY [(int)TorokkoConst.eDamagePosition.RightTop];
			position = TorokkoConst.eDamagePosition.RightTop;
			
		}
		// LeftBottom [左下]
		else if (m_LeftBottomDamageList.Count == 0) {
			
			offset = TorokkoConst.FRONT_DAMAGE_POSITION_OFFSET_ARRAY [(int)TorokkoConst.eDamagePosition.LeftBottom];
			position = TorokkoConst.eDamagePosition.LeftBottom;
			
		}
		// 全てが使われている場合
		else {
			
			// 1番使用数が少ない位置を探す
			int min = m_CenterDamageList.Count;
			// When every slot is busy, the one with the fewest live numbers wins; the strict
			// comparison keeps the earlier slot on a tie. Example: counts 2, 1, 1, 3, 1 pick
			// LeftTop. If Center ties for fewest, position keeps the value passed in.
			if (min > m_LeftTopDamageList.Count) {
				min = m_LeftTopDamageList.Count;
				position = TorokkoConst.eDamagePosition.LeftTop;
			}
			if (min > m_RightBottomDamageList.Count) {
				min = m_RightBottomDamageList.Count;
				position = TorokkoConst.eDamagePosition.RightBottom;
			}
			if (min > m_RightTopDamageList.Count) {
				min = m_RightTopDamageList.Count;
				position = TorokkoConst.eDamagePosition.RightTop;
			}
			if (min > m_LeftBottomDamageList.Count) {
				min = m_LeftBottomDamageList.Count;
				position = TorokkoConst.eDamagePosition.LeftBottom;
			}
			
			offset = TorokkoConst.FRONT_DAMAGE_POSITION_OFFSET_ARRAY [(int)position];
			
		}
		
	}

	/*
	 * 減る数字演出
	 * type						:	Attack(ダメージ) or Guard(防御) or Heal(回復)
	 * value					:	数値
	 */
	private void PlayDamageCountEffect(int value, BattleEffectManager.eDamageType type, float delay, ulong specialAttackEffectBitArray = 0x0, int combo = 0) {

		// 出現座標を取得する
		TorokkoConst.eDamagePosition position = TorokkoConst.eDamagePosition.Center;
		Vector3 offset = Vector3.zero;
		// The slot is chosen before playing, and the invoker is then added to that slot's list so
		// later numbers avoid it.
		CalcDamagePosition(ref position, ref offset);

		EffectInvoker invoker = null;
		
		// 再生する
		invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayDamage(value, type, transform, offset, RemoveDamageEffect, delay, specialAttackEffectBitArray, combo);
		
		switch(position) {
			case TorokkoConst.eDamagePosition.Center: m_CenterDamageList.Add(invoker); break;
			case TorokkoConst.eDamagePosition.LeftTop: m_LeftTopDamageList.Add(invoker); break;
			case TorokkoConst.eDamagePosition.RightBottom: m_RightBottomDamageList.Add(invoker); break;
			case TorokkoConst.eDamagePosition.RightTop: m_RightTopDamageList.Add(invoker); break;
			case TorokkoConst.eDamagePosition.LeftBottom: m_LeftBottomDamageList.Add(invoker); break;
		}

		m_DamageHealList.Add(invoker);

		if (type == BattleEffectManager.eDamageType.Attack || type == BattleEffectManager.eDamageType.Guard) {

			// Attack and Guard numbers also make the treasure react, but only when this team is
			// the current treasure team.
			if (TeamId == BattleManager.Instance.treasureTeam.TeamId) {
				BattleManager.Instance.BattleTreasure.Damage(type);
			}

		}

	}
	
	/**
	 * ダメージまたは防御の数字演出を出す
	 */
	public void ShowDamageOrGuard(ASBattleMasterData.CommandID commandId, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, object clientSetParam = null) {
		// A MISS flag shows a number even when damage is negative.
		bool hasEvasionBitFlag = Util.IsBit((uint)hitInfo.GetDamageInfoAll().effectBitArray, (uint)ASClientOperations.Room.Game.Base.EffectBitFlg.MISS);

		if(hitInfo.GetDamageInfoAll().damage >= 0 || hasEvasionBitFlag) {
			int hitNum = 1;
			int attackSearchNum = 0;
			switch (commandId) {
			case ASBattleMasterData.CommandID.COMMAND_FLUTTER_RAKESEED_SPIN:
			case ASBattleMasterData.CommandID.COMMAND_FLUTTER_THUNDER_NET:
				// Multi-hit commands split the damage across at least one number by integer
				// division: damage 100 with param1 3 shows three numbers of 33.
				hitNum = Mathf.Max(1, (int)hitInfo.param1);
				break;
			case ASBattleMasterData.CommandID.COMMAND_SAY_CLOWN_DISCO_TRAP1:
				if (clientSetParam != null) {
					// For the disco trap command, the value the client supplies is passed to the
					// damage effect as its combo count.
					attackSearchNum = (int)clientSetParam;
				}
				break;
			}

			for (int i = 0; i < hitNum; i++) {
				int value = hitInfo.GetDamageInfoAll().damage / hitNum;

				BattleEffectManager.eDamageType type = BattleEffectManager.eDamageType.Attack;
				
				// A miss is always shown as Attack, even if the shield flag is also set.
				if (!hasEvasionBitFlag) {
					if(Util.IsBit((uint)hitInfo.GetDamageInfoAll().effectBitArray, (uint)ASClientOperations.Room.Game.Base.EffectBitFlg.SHIELD)) {
						// 防御の表示を違う形にしたい
						type = BattleEffectManager.eDamageType.Guard;
					}
				}

				// Hit numbers start at 1, so GetDelay spaces each later hit further out.
				PlayDamageCountEffect(value, type, GetDelay(type, i + 1), hitInfo.GetDamageInfoAll().effectBitArray, attackSearchNum);
			}
		}
	}

	/*
	 * 生成しているエフェクトリストから消す
	 */
	private void RemoveDamageEffect(EffectInvoker invoker) {

		// List.Remove does nothing when the invoker is absent, so clearing every list is safe.
		m_CenterDamageList.Remove(invoker);
		m_LeftTopDamageList.Remove(invoker);
		m_RightBottomDamageList.Remove(invoker);
		m_RightTopDamageList.Remove(invoker);
		m_LeftBottomDamageList.Remove(invoker);
		
		m_DamageHealList.Remove(invoker);

	}
	
	private float GetDelay(BattleEffectManager.eDamageType _type, int _hitNum) {
		
		float before = 0;
		float after = 0;
		
		// The next number starts after the last live number's delay; with no live numbers and a
		// single hit, it plays at once.
		if (m_DamageHealList.Count - 1 >= 0) {
			
			EffectInvoker invoker = m_DamageHealList [m_DamageHealList.Count - 1];
			if (invoker != null) {
				before = invoker.Delay;
			}

		} else {
			if (_hitNum <= 1) {
				return 0;
			}
		}
	
		// Example: two live numbers, the last with Delay 0.04, and hit 1 give rate 2 + 0.75 = 2.75
		// and an Attack delay of 0.04 + 0.04 / 2.75 ≈ 0.055. With none live and hit 2, rate is
		// 1.75 and the delay about 0.046.
		float rate = m_DamageHealList.Count + (_hitNum - DELAY_RATE);
		// The divisor is kept at 1 or more so the added gap never exceeds the base delay times the
		// hit number.
		if (rate < 1f) {
			rate = 1f;
		}
		
		switch (_type) {
			
		case BattleEffectManager.eDamageType.Attack:
		case BattleEffectManager.eDamageType.Guard:
			after = before + (DAMAGE_DELAY * _hitNum / rate);
			break;
		case BattleEffectManager.eDamageType.Heal:
			after = before + (HEAL_DELAY * _hitNum / rate);
			break;
		// Any other damage type returns 0, not the previous delay.
		default:
			break;
		}
		
		return after;
	}

	/*
	 * 回復
	 */
	public void NotifyRecoveryHpExecuted(ulong teamId , int heal, bool isTextEffect) {
		if (TeamId == teamId) {
			// Text heals go through the regene queue one at a time; plain heals are shown at once
			// as a Heal number.
			if (!isTextEffect) {
				PlayNormalHealEffect(heal);
			} else {
				QueueRegeneHealEffect(heal);
			}
		}
	}

	private void PlayNormalHealEffect(int heal) {
		PlayDamageCountEffect(heal, BattleEffectManager.eDamageType.Heal, GetDelay(BattleEffectManager.eDamageType.Heal, 1));
	}

	private void NextRegeneEffectStart(EffectInvoker invoker) {
		// Only the regene effect being tracked can release the next queued heal; a late callback
		// from an older effect is ignored.
		if (m_RegeneInvokerNextAnimStop == invoker) {
			m_RegeneInvokerNextAnimStop = null;
			if (m_WaitRegeneHeal.Count > 0) {
				int heal = m_WaitRegeneHeal.Dequeue();
				PlayRegeneHealEffect(heal);
			}
		}
	}

	private void QueueRegeneHealEffect(int heal) {
		if (m_RegeneInvokerNextAnimStop != null) {
			// Heals that arrive while a regene plays are kept in arrival order and played one at a
			// time.
			m_WaitRegeneHeal.Enqueue(heal);
		} else {
			PlayRegeneHealEffect(heal);
		}
	}

	private void PlayRegeneHealEffect(int heal) {

		// An invisible enemy team records no invoker, so the next heal is not held back.
		if (!IsMyTeam && IsInvisible) {
			return;
		}

		EffectInvoker invoker = null;
		// The delegate reads invoker only when the 0.3-second listener fires, by which point
		// PlayRegene below has assigned it.
		AbEffectInvoker.DelayListener nextStartTry = new AbEffectInvoker.DelayListener(0.3f , delegate() {
			NextRegeneEffectStart(invoker);
		});
		List<AbEffectInvoker.DelayListener> delayList = new List<AbEffectInvoker.DelayListener>();
		delayList.Add(nextStartTry);
		invoker = BattleEffectManager.Instance.PlayRegene(heal, transform, TorokkoConst.FRONT_REGENE_POSITION_OFFSET,
			null, 0, delayList);
		m_RegeneInvokerNextAnimStop = invoker;
	}

	/*
	 * グラサングマ演出 ゴールリアクション
	 */
	public void StartGoalReaction(ulong firstTeamId , ulong secondTeamId) {

		// Only the two named teams react; the vehicle's x move direction picks reaction 1 for
		// positive and reaction 2 for negative, and zero plays nothing.
		if (TeamId == firstTeamId || TeamId == secondTeamId) {

			BaseEffectGroupAction effectGroupAction = null;
			
			if (mData.Vehicle.MoveVector.X > 0) {
				// 右上
				effectGroupAction = BattleManager.Instance.effectGroupObserver.GetEffectGroupAction(ASBattleMasterData.EffectGroupID.EFFECT_GOAL_REACTION1);
			} else if(mData.Vehicle.MoveVector.X < 0) {
				// 左上
				effectGroupAction = BattleManager.Instance.effectGroupObserver.GetEffectGroupAction(ASBattleMasterData.EffectGroupID.EFFECT_GOAL_REACTION2);
			}

			if (effectGroupAction != null) {
				effectGroupAction.PlayDemo(TeamId);
			}

		}
	}

	/*
	 * グラサングマ演出 ゴールリアクション終了
	 */
	public void EndGoalReaction() {

		BaseEffectGroupAction effectGroupAction = null;

		// The ending is mapped the other way round from StartGoalReaction: positive x picks
		// reaction 2 and negative picks reaction 1. No team check is made here.
		if (mData.Vehicle.MoveVector.X > 0) {
			// 右上
			effectGroupAction = BattleManager.Instance.effectGroupObserver.GetEffectGroupAction(ASBattleMasterData.EffectGroupID.EFFECT_GOAL_REACTION2);
		} else if(mData.Vehicle.MoveVector.X < 0) {
			// 左上
			effectGroupAction = BattleManager.Instance.effectGroupObserver.GetEffectGroupAction(ASBattleMasterData.EffectGroupID.EFFECT_GOAL_REACTION1);
		}
		
		if (effectGroupAction != null) {
			effectGroupAction.PlayDemo(TeamId);
		}

	}
}
