/*
 * Drives a jumping command that spawns one effect when the hit area is created and moves it onto
 * each target that is hit. Activate plays the animation and the activate sound, at the target
 * team's position or at GetPosition() when there is no target. Execute keeps the base behaviour
 * and adds the execute sound. Hit depends on CreateHitArea having stored m_Invoker first; while it
 * is null, a hit neither moves the effect nor plays a sound.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンド名「兇悪無比の一角」[56]用クラス.
/// </summary>
public class Command000056 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 5601;

    /// <summary>
    /// Used both for the first placement relative to the hit area and for the later absolute
    /// placement at the target, so the effect keeps the same offset from whatever it follows.
    /// </summary>
    private static readonly Vector3 OFFSET = new Vector3(-3.5f, 0f, -1.3f);

    /// <summary>
    /// Set in CreateHitArea and read in Hit. It stays null until a hit area has been created.
    /// </summary>
    private EffectInvoker m_Invoker;

    protected override bool isJump {
        get {
            return true;
        }
    }

    protected override float landDelay {
        get {
            return 0.4f;
        }
    }

    /// <summary>
    /// リソースの読み込みの有無.
    /// </summary>
    /// <returns></returns>
    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> effectPath = new Dictionary<int, string>();
        effectPath.Add (KEY_EFFECT_ID, "ef_hornCharge");
        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        if (targetTeam != null)
        {
            // 対象に対する演出に鳴らす
            TorokkoSound.PlayCommandActivateSe(m_CommandId,targetTeam.Position);
        }
        else {
            // 荒野を走る演出に鳴らす
            TorokkoSound.PlayCommandActivateSe(m_CommandId,GetPosition());
        }
    }   

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        base.Execute(resultData);
        TorokkoSound.PlayCommandExecuteSe(m_CommandId,resultData.position);
    }

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        m_Invoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID).SetRelativePosition(hitArea.CachedTransform, OFFSET));
    }

    //ヒット時エフェクト再生(仮)
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {

        // The hit sound sits inside this check as well, so it only plays once an invoker exists.
        if(m_Invoker != null)
        {
            m_Invoker.SetAbsolutePosition(target.Position, OFFSET);
            TorokkoSound.PlayCommandHitSe(m_CommandId,target.Position);
        }
    }

}
