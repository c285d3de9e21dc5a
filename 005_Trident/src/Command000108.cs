/*
 * Runs a jumping command that plays Unique2 on Activate. On Execute it places one wave effect at
 * an absolute offset from the result position. The execute sound plays when that effect actually
 * starts, not when Execute is called. Hit keeps the base behaviour and adds the hit sound at the
 * target's position.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;

/// <summary>
/// コマンド名「志葉流瀑砕」[108]用クラス
/// </summary>
public class Command000108 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 10801;

    private static readonly Vector3 OFFSET = new Vector3(-3.5f, 0, -1.3f);

    protected override bool isJump {
        get {
            return true;
        }
    }

    protected override float landDelay {
        get {
            return 0.2f;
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
        effectPath.Add (KEY_EFFECT_ID, "ef_wave_a");
        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false, 1f);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID).SetAbsolutePosition(resultData.position, OFFSET).
            SetOnPlayListener(()=>{
                // The lambda captures resultData, so the delayed sound still uses the position
                // that was passed to Execute.
                TorokkoSound.PlayCommandExecuteSe(m_CommandId,resultData.position);
            }));
    }

    //ヒット時エフェクト再生(仮)
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // The base hit handling runs before the sound is played.
        base.Hit(target, hitInfo, position);
        TorokkoSound.PlayCommandHitSe(m_CommandId,target.Position);
    }

}
