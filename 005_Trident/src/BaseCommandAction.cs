using System;
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// コマンド時の挙動アクションの基底クラス
/// </summary>
public class BaseCommandAction : BaseBattleEffect {

	/// <summary>
	/// 実行時の挙動プレイヤー
	/// </summary>
	protected BattlePlayer m_Player;
	/// <summary>
	/// コマンドID
	/// </summary>
	protected ASBattleMasterData.CommandID m_CommandId;

	/// <summary>
	/// 自身が対象のチーム
	/// </summary>
	protected BattleTeam m_TargetTeam;
	/// <summary>
	/// ヒットエリア
	/// </summary>
	private List<BattleHitArea> m_HitAreaList = new List<BattleHitArea>();

	/// <summary>
	/// 複合コマンドの場合はサブコマンドIDを、そうでないなら0を取得する
	/// </summary>
	public virtual ASBattleMasterData.CommandID subCommandId
	{
		// UNSET marks a command with no sub-command; CreateSubCommandInstance returns null for
		// this value.
		get { return ASBattleMasterData.CommandID.UNSET; }
	}

	/// <summary>
	/// ジャンプするかどうか
	/// </summary>
	protected virtual bool isJump
	{
		get { return false; }
	}

	/// <summary>
	/// 地上攻撃の警告から着地までの予測時間(秒)
	/// </summary>
	protected const float BATTLE_GROUND_WARNING_PREDICTION_TIME = 0.2f;

	/// <summary>
	/// 着地挙動の遅延時間
	/// </summary>
	protected virtual float landDelay
	{
		get { return 0f; }
	}

	/// <summary>
	/// 初期化を行う
	/// </summary>
	/// <param name="commandId">コマンドID</param>
	/// <param name="player">プレイヤー</param>
	public void Initialize(ASBattleMasterData.CommandID commandId, BattlePlayer player)
	{
		m_CommandId = commandId;
		m_Player = player;
	}

	/// <summary>
	/// コマンド発動時の初期挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	public virtual void Activate(BattleTeam targetTeam)
	{
	}

	/// <summary>
	/// コマンドの予約情報を取得する
	/// </summary>
	/// <value>コマンドの予約情報</value>
	protected Results.CommandReservation CommandReservationData { private set; get; }

	/// <summary>
	/// 発動時の挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	/// <param name="cmdRes">コマンド予約情報、なければnull</param>
	public void SetActivateData(BattleTeam targetTeam, Results.CommandReservation cmdRes = null)
	{
		// Jump runs before Activate, so a subclass animation started in Activate plays on top of
		// the jump pose.
		Jump();
		// Set before Activate so that overrides of Activate can read the reservation; it stays
		// null when the caller passes none.
		CommandReservationData = cmdRes;
		Activate(targetTeam);
	}

	/// <summary>
	/// 同期予約時の挙動を行う
	/// </summary>
	/// <param name="cmdRes">コマンド予約情報</param>
	protected virtual void SyncCommandReservation(Results.CommandReservation cmdRes)
	{
	}

	/// <summary>
	/// 同期予約時の挙動を行う
	/// </summary>
	/// <param name="cmdRes">コマンド予約情報</param>
	public void SetSyncCommandReservation(Results.CommandReservation cmdRes)
	{
		// Stored before the hook runs, so SyncCommandReservation sees the same data through
		// CommandReservationData.
		CommandReservationData = cmdRes;
		SyncCommandReservation(cmdRes);
	}

	/// <summary>
	/// 実行時の挙動を行う
	/// </summary>
	/// <param name="data">実行情報</param>
	public void SetExecuteData(Results.CommandResultBaseData data)
	{
		// Land runs first so the landing starts before any execute effects are queued.
		Land();
		// The raw result is wrapped once here and handed on to SetExecuteInternalData.
		ResultData resultData = new ResultData(data);
		SetExecuteInternalData(resultData);
	}

	/// <summary>
	/// キャンセル時の挙動を行う
	/// </summary>
	public void SetCancelData()
	{
		// The listener fires only when isJump is true, because Land does nothing otherwise; a
		// non-jumping command never gets OnCancelLand.
		Land(
			(BaseActionMotion motion) =>
			{
				OnCancelLand();
			}
		);
		// Cancel runs at once, while OnCancelLand waits for the landing motion to finish.
		Cancel();
	}

	/// <summary>
	/// 削除時の挙動を行う
	/// </summary>
	/// <param name="removeCon">削除条件</param>
	public void SetRemoveData(Results.RemoveCondition removeCon = Results.RemoveCondition.ALL_PLAYER)
	{
		Land();
		// Removal always plays the miss behaviour at the origin, so a Miss override here gets
		// Vector3.zero, not a real hit position.
		Miss(Vector3.zero);
		Remove(removeCon);
	}

	/// <summary>
	/// ジャンプ挙動
	/// </summary>
	private void Jump()
	{
		if (isJump)
		{
			// The jump and scale motions are driven together, so both have to be undone by Land
			// with the same delay.
			m_Player.SetJumpAction(eActionMotionState.Activate, eActionMotionState.Wait);
			m_Player.SetScaleAction(eActionMotionState.Activate, eActionMotionState.Wait);
		}
	}

	/// <summary>
	/// 着地挙動
	/// </summary>
	private void Land(Action<BaseActionMotion> onLandListener = null)
	{
		if (isJump)
		{
			// landDelay holds the landing back, so execute effects queued just before it can start
			// while the player is still in the air.
			m_Player.SetJumpAction(eActionMotionState.Execute, eActionMotionState.None, onLandListener, landDelay);
			m_Player.SetScaleAction(eActionMotionState.Execute, eActionMotionState.None, landDelay);
		}
	}

	/// <summary>
	/// 当たった時の挙動を行う
	/// </summary>
	/// <param name="target">当たったチーム</param>
	/// <param name="hitInfo">当たったチーム情報</param>
	/// <param name="position">コマンドの坐標</param>
	protected override void BaseHit(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
		// The subclass Hit runs before the damage display and knockback on the target.
		Hit(target, hitInfo, position);
		target.ShowDamageOrGuard(m_CommandId, hitInfo);
		target.BendBack(m_CommandId, m_Player.Team.TeamId, hitInfo);
	}

	/// <summary>
	/// ガードされた時の挙動を行う
	/// </summary>
	/// <param name="target">ガードされたチーム</param>
	/// <param name="hitInfo">ガードされたチーム情報</param>
	/// <param name="position">コマンドの坐標</param>
	protected override void BaseGuard(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
		Guard(target, hitInfo, position);
		// Guard ends with the same damage-or-guard display and knockback as a hit; only the
		// subclass hook differs.
		target.ShowDamageOrGuard(m_CommandId, hitInfo);
		target.BendBack(m_CommandId, m_Player.Team.TeamId, hitInfo);
	}

	/// <summary>
	/// 当たった時の挙動に対応する
	/// </summary>
	/// <param name="target">当たったチーム</param>
	/// <param name="hitInfo">当たったチーム情報</param>
	/// <param name="position">コマンドの坐標</param>
	protected virtual void Hit(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
	}

	/// <summary>
	/// ガードされた時の挙動に対応する
	/// </summary>
	/// <param name="target">ガードされたチーム</param>
	/// <param name="hitInfo">ガードされたチーム情報</param>
	/// <param name="position">コマンドの坐標</param>
	protected virtual void Guard(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
	}

	/// <summary>
	/// 削除時の挙動に対応する
	/// </summary>
	/// <param name="removeCon">削除条件</param>
	public virtual void Remove(Results.RemoveCondition removeCon = Results.RemoveCondition.ALL_PLAYER)
	{
	}

	/// <summary>
	/// 準備状態をキャンセルする
	/// </summary>
	protected virtual void Cancel()
	{
	}

	/// <summary>
	/// キャンセル着地挙動を処理する
	/// </summary>
	protected virtual void OnCancelLand()
	{
	}

	/// <summary>
	/// 坐標を取得する
	/// </summary>
	/// <returns>自チームの坐標を返す</returns>
	protected Vector3 GetPosition()
	{
		// This is the position of the acting player's own team, not the target team.
		return m_Player.Team.Position;
	}

	/// <summary>
	/// An animation name, a time in seconds and the action to run at that time.
	/// </summary>
	public class AnimationCallbackData
	{
		private string m_AnimationName;
		private float m_Time;
		private Action m_Callback;

		public AnimationCallbackData(string animName, float time, Action callback)
		{
			m_AnimationName = animName;
			m_Time = time;
			m_Callback = callback;
		}

		public string animName
		{
			get { return m_AnimationName; }
		}

		public float time
		{
			get { return m_Time; }
		}

		public Action callback
		{
			get { return m_Callback; }
		}
	}

	public virtual Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
	{
		// A null return means the command has no animation callbacks.
		return null;
	}

	/// <summary>
	/// ヒットエリアを追加する
	/// </summary>
	/// <param name="hitArea">ヒットエリア</param>
	public void AddHitArea(BattleHitArea hitArea)
	{
		m_HitAreaList.Add(hitArea);

		// The listener unhooks itself on its first update, so CreateHitArea runs only once for
		// each added area.
		hitArea.SetOnUpdateListener(
			(BattleHitArea area) =>
			{
				area.SetOnUpdateListener(null);
				CreateHitArea(area);
			}
		);
	}

	/// <summary>
	/// ヒットエリアを削除する
	/// </summary>
	/// <param name="hitArea">ヒットエリア</param>
	public void RemoveHitArea(BattleHitArea hitArea)
	{
		// The hook runs while the area is still in the list, so overrides can still find it there.
		OnRemovedHitArea(hitArea);

		m_HitAreaList.Remove(hitArea);
	}
	/// <summary>
	/// ヒットエリア生成時の挙動に対応する
	/// </summary>
	/// <param name="hitArea">ヒットエリア</param>
	protected virtual void CreateHitArea(BattleHitArea hitArea)
	{
	}

	/// <summary>
	/// ヒットエリア削除時の挙動に対応する
	/// </summary>
	/// <param name="hitArea">ヒットエリア</param>
	protected virtual void OnRemovedHitArea(BattleHitArea hitArea)
	{
	}

	/// <summary>
	/// コマンドオブジェクトIDを取得する
	/// </summary>
	public virtual ASBattleMasterData.CommandObjectID commandObjectId
	{
		get
		{
			return ASBattleMasterData.CommandObjectID.UNSET;
		}
	}

	public virtual bool IsRelevantEffectGroupId(ASBattleMasterData.EffectGroupID effectGroupId)
	{
		return false;
	}

	/// <summary>
	/// コマンドオブジェクトが生成されたかを通知する
	/// </summary>
	/// <param name="target">生成向けオブジェクト</param>
	/// <param name="commandObjectAction">コマンドオブジェクト動作用コンポーネント</param>
	public void NotifyCommandObjectCreate(GameObject target, BaseCommandObjectAction commandObjectAction)
	{
		CommandObjectCreate(target, commandObjectAction);
	}

	/// <summary>
	/// コマンドオブジェクトが生成された時の挙動
	/// </summary>
	/// <param name="target">生成向けオブジェクト</param>
	/// <param name="commandObjectAction">コマンドオブジェクト動作用コンポーネント</param>
	protected virtual void CommandObjectCreate(GameObject target, BaseCommandObjectAction commandObjectAction)
	{
	}

	/// <summary>
	/// コマンドオブジェクトが削除されたのを通知する
	/// </summary>
	public void NotifyCommandObjectEnd()
	{
		CommandObjectEnd();
	}

	/// <summary>
	/// コマンドオブジェクトが削除された時の挙動
	/// </summary>
	protected virtual void CommandObjectEnd()
	{
	}

	/// <summary>
	/// エフェクトグループの効果が終了したことを通知する
	/// </summary>
	/// <param name="effectGroupId">エフェクトグループID</param>
	public void NotifyEffectGroupEnd(ASBattleMasterData.EffectGroupID effectGroupId)
	{
		EffectGroupEnd(effectGroupId);
	}

	/// <summary>
	/// エフェクトグループの効果が終了した時の挙動
	/// </summary>
	/// <param name="effectGroupId">エフェクトグループID</param>
	protected virtual void EffectGroupEnd(ASBattleMasterData.EffectGroupID effectGroupId)
	{
	}

	/// <summary>
	/// エフェクトグループが開始したことを通知する
	/// </summary>
	/// <param name="teamId">エフェクトグループを受けたチームのチームID</param>
	/// <param name="effectData">開始したエフェクトグループのエフェクトデータ</param>
	/// <param name="isSync">同期処理であるか</param>
	public void NotifyEffectGroupBegin(ulong teamId, Results.EffectData effectData, bool isSync)
	{
		EffectGroupBegin(teamId, effectData, isSync);
	}

	/// <summary>
	/// エフェクトグループが開始された時の挙動
	/// </summary>
	/// <param name="teamId">エフェクトグループを受けたチームのチームID</param>
	/// <param name="effectData">開始したエフェクトグループのエフェクトデータ</param>
	/// <param name="isSync">同期処理であるか</param>
	protected virtual void EffectGroupBegin(ulong teamId, Results.EffectData effectData, bool isSync)
	{
	}

	/// <summary>
	/// 処理を更新する
	/// </summary>
	public virtual void Update()
	{
	}

	public virtual string GetBalloonSpriteName(bool isMyTeam)
	{
		return TorokkoUtil.GetCommandBalloonSpriteName(m_CommandId, isMyTeam);
	}

	/// <summary>
	/// サブコマンドのインスタンス生成を行う
	/// </summary>
	/// <param name="commandId">コマンドID</param>
	/// <param name="player">プレイヤー</param>
	/// <returns>生成したインスタンス</returns>
	public static BaseCommandAction CreateSubCommandInstance(ASBattleMasterData.CommandID commandId, BattlePlayer player)
	{
		BaseCommandAction subCommandAction = null;
		if (commandId == ASBattleMasterData.CommandID.UNSET)
		{
			return subCommandAction;
		}
		uint id = (uint) commandId;
		// The type name is the command number padded to six digits, so ID 69 looks for
		// "Command000069"; an ID with no matching class gives null.
		Type t = Type.GetType(string.Format ("Command{0:000000}", id));
		if (t == null) {
			return subCommandAction;
		}
		var obj = Activator.CreateInstance(t);
		if (obj == null) {
			return subCommandAction;
		}
		// This cast throws if the type that was found does not derive from BaseCommandAction.
		subCommandAction = (BaseCommandAction)obj;
		subCommandAction.Initialize(commandId, player);
		return subCommandAction;
	}
}
