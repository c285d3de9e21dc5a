/*
 * Plays a stat-down effect on the team, with a sound when it starts, unless isAbility is true. The
 * invoker is registered with the base class through AddEffectInvoker.
 */
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// ステータス変化反撃(ID:20103401).
/// </summary>
public class EffectGroup201034 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		get { return "icon_st_command_019"; }
	}

	/// <summary>
	/// チームに対して効果を再生する
	/// </summary>
	protected override void EffectTeam( BattleTeam team, EffectData result, bool isSync)
	{
		//パラメータ変化技ならスキップ
		if( isAbility == false) {
			// 下降エフェクト.
			EffectInvoker invoker = BattleEffectManager.Instance.PlayEffect(
				BattleEffectManager.Instance.GetBuilder().SetCode((int)eEffectCd.AtkDown).
					SetRelativePosition( team.CachedTransform, TorokkoConst.DOWN_BUFF_2D_POSITION_OFFSET).
					SetOnPlayListener(delegate() {
						// The sound is placed at team.transform.position as read when the effect
						// starts playing, not when it is requested.
						TorokkoSound.PlayEffectSe( EffectGroupID.ST_STATE_CHANGE_REFLECTION, team.transform.position);
					})
			);
			this.AddEffectInvoker( invoker);
		}
	}
}
