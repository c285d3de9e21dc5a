/*
 * Plays the Magic animation on activation. On execution it plays one effect anchored to the
 * player's team, with the execute sound timed to that effect. The effect is registered through
 * GetEffectPaths under KEY_EFFECT_ID, and Execute asks the effect manager for the same key.
 */
using UnityEngine;
using System.Collections.Generic;
using ASBattleMasterData;

// マグマカウンター
public class Command000062 : BaseCommandAction
{
    /// <summary>
    /// This value is shared by GetEffectPaths and the SetCode call in Execute, so the two must stay
    /// equal.
    /// </summary>
    private const int KEY_EFFECT_ID = 6201; // エフェクト

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(KEY_EFFECT_ID, "ef_magmaCounter");
        return effectDataDic;
    }

    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Magic, false);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // マグマカウンターのエフェクトを再生する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetRelativePosition(m_Player.Team.CachedTransform, new Vector3(0, 2.1f, -1.6f))
                .SetOnPlayListener(()=>
                {
                    // The sound starts from the play listener, so it begins when the effect
                    // appears rather than when Execute is called.
                    TorokkoSound.PlayCommandExecuteSe(m_CommandId, m_Player.Team.Position);
                })
            );
    }
}
