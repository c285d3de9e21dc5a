/*
 * Activate plays player animation 22 and a guard effect placed 2 units up from the team's
 * transform. Execute only plays the execute sound at GetPosition(). KEY_EFFECT_ID is public and
 * static, so it can be read without an instance.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンド名「ひつじ光壁（180のみ使用する。LvLimitが0なのでステータスになくてもよい）」[144]用クラス
/// </summary>
public class Command000144 : BaseCommandAction
{

    public static readonly int KEY_EFFECT_ID = 14401;

    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> effectPath = new Dictionary<int, string>();
        effectPath.Add(KEY_EFFECT_ID, "ef_mohuGuard");
        return effectPath;
    }

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation (22, false, 1f);

        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID).SetRelativePosition(m_Player.Team.transform, new Vector3(0f,2f, -1.3f))
            .SetOnPlayListener(()=>{
            }));

    }   
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
    }
}
