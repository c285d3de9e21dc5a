/*
 * Jumping slash command that picks front or back variants of its animations from where the target
 * lies on the Z axis, and plays a slash effect at cut-in. Activate caches the target transform in
 * m_TargetTrans, and Execute, Hit, Guard, Miss and Remove each read it to choose between front and
 * back. Cancel stops the slash effect if Execute started one, and OnCancelLand resets the
 * animation.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.Assertions;

public class Command000014 : BaseCommandAction
{
	private const int KEY_EFFECT_ID = 1401;

	/// <summary>
	/// Set in Execute and kept so that Cancel can stop the effect early.
	/// </summary>
	private EffectInvoker m_SlashEffect;
    /// <summary>
    /// Left unchanged when Activate gets no target team; a null value counts as in front in every
    /// comparison below.
    /// </summary>
    private Transform m_TargetTrans;
    public Command000014() : base()
    {
    }

    //------------------------------------------------------------------------------------------
    public override  bool DoLoadFromResources()
    {
        //エフェクトリストで個別で読みこむため自動リソース読み込み無効
		return false;
    }

    //------------------------------------------------------------------------------------------
    /// <summary>
	/// 使用するエフェクト一覧を返す
	/// </summary>
	/// <returns></returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> result = new Dictionary<int, string>();
        result.Add(KEY_EFFECT_ID, "ef_breakSlash");
		return result;
	}
    //------------------------------------------------------------------------------------------
    protected override bool isJump
    {
        get { return true; }
    }
    //------------------------------------------------------------------------------------------
    // 行動宣言時に実行
    public override void Activate(BattleTeam targetTeam)
    {
        // Without a target team, SetAnimTarget is skipped and m_TargetTrans keeps whatever value
        // it had.
        if(targetTeam != null){
            m_TargetTrans = targetTeam.CachedTransform;
            m_Player.SetAnimTarget(m_TargetTrans);
        }
        // Only the RIGHT team chooses by position; any other team always uses BreakBack. For
        // example, on the RIGHT team a target at Z 3 against a player at Z 5 gives BreakFront, Z 7
        // gives BreakBack, and no target gives BreakFront.
        BattlePlayer.eAction anim = BattlePlayer.eAction.BreakBack;
        if(m_Player.Team.TeamType == TeamType.RIGHT){
            if(m_TargetTrans == null || m_TargetTrans.GetWorldPosZ() < m_Player.transform.GetWorldPosZ() ){
                anim = BattlePlayer.eAction.BreakFront;
            }else{
                anim = BattlePlayer.eAction.BreakBack;
            }
        }
        m_Player.PlayPlayerAnimation( (int)anim, false, 1.0f );
        // Lets the player face left or right toward the target, passing null when there is none.
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.Left | AnimationJsonData.ActionData.DirectionFlag.Right, targetTeam != null ? targetTeam.CachedTransform : null);
    }

    //------------------------------------------------------------------------------------------
    // カットイン時に実行
	protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        Vector3 slashOffset = Vector3.zero;
        
        // Unlike the animation choice, the slash offset is picked for every team type. A target
        // with a smaller Z than the player's team, or no target at all, gets the front offset.
        if(m_TargetTrans == null || m_TargetTrans.GetWorldPosZ() < m_Player.Team.transform.GetWorldPosZ() ){
            slashOffset = TorokkoConst.FRONT_BREAK_POSITION_OFFSET;
        }else{
            slashOffset = TorokkoConst.BACK_BREAK_POSITION_OFFSET;
        }

        // The sound waits for the effect's play callback so that it lines up with the downward
        // swing rather than with the start of the cut-in.
        m_SlashEffect = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                    .SetCode(KEY_EFFECT_ID)
                    .SetRelativePosition(m_Player.Team.CachedTransform, slashOffset)
                    .SetOnPlayListener(()=>{
                        //斬撃の振り下ろしの瞬間に音再生
                        TorokkoSound.PlayCommandActivateSe(CommandID.BREAK, GetPosition());
                    })
        );
    }

	// ヒット時のイベント用
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        // Uses the same front/back rule as Activate, measured against the team's transform; teams
        // other than RIGHT always get the back hit animation.
        BattlePlayer.eAction anim = BattlePlayer.eAction.BreakBackHit;
        if(m_Player.Team.TeamType == TeamType.RIGHT){
            if(m_TargetTrans == null || m_TargetTrans.GetWorldPosZ() < m_Player.Team.transform.GetWorldPosZ() ){
                anim = BattlePlayer.eAction.BreakFrontHit;
            }else{
                anim = BattlePlayer.eAction.BreakBackHit;
            }
        }
		m_Player.PlayPlayerAnimation( (int)anim, false, 1.0f );
    }
    // ガード時のイベント用
    protected override void Guard(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        // Guard reuses the hit animations with the same selection rule.
        BattlePlayer.eAction anim = BattlePlayer.eAction.BreakBackHit;
        if(m_Player.Team.TeamType == TeamType.RIGHT){
            if(m_TargetTrans == null || m_TargetTrans.GetWorldPosZ() < m_Player.Team.transform.GetWorldPosZ() ){
                anim = BattlePlayer.eAction.BreakFrontHit;
            }else{
                anim = BattlePlayer.eAction.BreakBackHit;
            }
        }
		m_Player.PlayPlayerAnimation( (int)anim, false, 1.0f );
    }
    // ミス時のイベント用
    protected override void Miss(Vector3 position)
    {
        // Miss and Remove both choose between the two miss animations using the same rule.
        BattlePlayer.eAction anim = BattlePlayer.eAction.BreakBackMiss;
        if(m_Player.Team.TeamType == TeamType.RIGHT){
            if(m_TargetTrans == null || m_TargetTrans.GetWorldPosZ() < m_Player.Team.transform.GetWorldPosZ() ){
                anim = BattlePlayer.eAction.BreakFrontMiss;
            }else{
                anim = BattlePlayer.eAction.BreakBackMiss;
            }
        }
		m_Player.PlayPlayerAnimation( (int)anim, false, 1.0f );
    }
	public override void Remove(RemoveCondition removeCon = RemoveCondition.EXECUTION)
    {
        BattlePlayer.eAction anim = BattlePlayer.eAction.BreakBackMiss;
        if(m_Player.Team.TeamType == TeamType.RIGHT){
            if(m_TargetTrans == null || m_TargetTrans.transform.GetWorldPosZ() < m_Player.Team.transform.GetWorldPosZ() ){
                anim = BattlePlayer.eAction.BreakFrontMiss;
            }else{
                anim = BattlePlayer.eAction.BreakBackMiss;
            }
        }
		m_Player.PlayPlayerAnimation( (int)anim, false, 1.0f );
    }
    protected override void Cancel()
	{
        // Null when Cancel comes before Execute, and then there is nothing to stop.
        if(m_SlashEffect != null)
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffectImmediate(m_SlashEffect);
        }
    }

    protected override void OnCancelLand()
	{
        // The animation reset happens here on landing, not in Cancel.
        m_Player.SetAnimationToDefault();
    }
}
