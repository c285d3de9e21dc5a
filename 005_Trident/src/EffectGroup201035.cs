/*
 * Plays a stat-up effect, loaded from a full folder path, one second after each EffectTeam call. A
 * sound fires when the effect starts, and the invoker is handed to the base class via
 * AddEffectInvoker.
 */
using System.Collections.Generic;
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// ステータス変化UP(ID:20103501).
/// </summary>
public class EffectGroup201035 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		get { return "icon_st_command_014"; }
	}

	/// <summary>
	/// 上昇エフェクトキー
	/// </summary>
	private const int KEY_EFFECT_ID = 20103501;

	/// <summary>
	/// エフェクトリソースパス取得.
	/// </summary>
	/// <returns>パス</returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> paths = new Dictionary<int, string>();
		paths.Add( KEY_EFFECT_ID, "Effects/CommonEffects/ef_stateUpEXT/Prefab/ef_stateUpEXT");
		return paths;
	}

	/// <summary>
	/// 外部リソース読み込み判定取得.
	/// </summary>
	/// <returns><c>true</c>, if from resources was doed, <c>false</c> otherwise.</returns>
	public override bool DoLoadFromResources()
	{
		// True goes with the full folder path that GetEffectPaths returns, unlike the bare names
		// used by groups returning false.
		return true;
	}

	/// <summary>
	/// チームに対して効果を再生する
	/// </summary>
	protected override void EffectTeam( BattleTeam team, EffectData data, bool isSync)
	{
		// Runs the same way whether or not the call is a sync, and the 1.0 s delay applies to
		// both.
		EffectInvoker invoker = BattleEffectManager.Instance.PlayEffect(
			BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).
			SetRelativePosition( team.CachedTransform, TorokkoConst.BUFF_2D_POSITION_OFFSET).
			SetOnPlayListener(delegate() {
				// team.Position is read when playback begins, after the delay.
				TorokkoSound.PlayEffectSe( EffectGroupID.ABILITY_UP_STATE, team.Position);
			}).SetDelay(1.0f)
		);
		this.AddEffectInvoker( invoker);
	}
}
