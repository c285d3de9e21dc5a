/*
 * Runs a jumping command that plays Unique2 on Activate. When the hit area is created, it plays a
 * hammer effect after 0.32 s, relative to the hit area. Only once the hammer starts playing does
 * its listener queue two hit effects with a further 0.25 s delay, one in front and one behind. Hit
 * keeps the base behaviour and adds the hit sound at the target.
 */
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンド名「右ホームラン」[124]用クラス
/// </summary>
public class Command000124 : BaseCommandAction
{

    private const int KEY_HAMMER_EFFECT_ID = 12401;
    private const int KEY_HIT_EFFECT_ID2 = 12402;
    private const float HAMMER_EFFECT_DELAY_TIME = 0.32f;
    /// <summary>
    /// Counted from when the hammer effect starts, because these effects are queued inside its play
    /// listener. That puts them about 0.32 + 0.25 = 0.57 s after CreateHitArea.
    /// </summary>
    private const float HAMMER_HIT_EFFECT_DELAY_TIME = 0.25f;

    private readonly Vector3 HAMMER_2D_POSITION_OFFSET =  new Vector3(-0.6f, -0.05f, -1.6f);
    /// <summary>
    /// The front and depth offsets differ only in z (-6.1 and 1.6), so the two hit effects line up
    /// on either side along that axis.
    /// </summary>
    private readonly Vector3 HAMMER_HIT_FRONT_2D_POSITION_OFFSET = new Vector3(-0.23f, -0.05f, -6.1f);
    private readonly Vector3 HAMMER_HIT_DEPTH_2D_POSITION_OFFSET = new Vector3(-0.23f, -0.05f, 1.6f);

    protected override bool isJump {
        get {
            return true;
        }
    }

    protected override float landDelay {
        get {
            return 0.14f;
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
        effectPath.Add(KEY_HAMMER_EFFECT_ID, "ef_hammerHomeRun");
        effectPath.Add(KEY_HIT_EFFECT_ID2, "ef_hammerHomeRun_hit");
        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false, 1f);
    }   

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // Captured once, so the nested listener places the hit effects relative to the same
        // transform as the hammer.
        var trans = hitArea.CachedTransform;
        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().
            SetCode(KEY_HAMMER_EFFECT_ID).SetDelay(HAMMER_EFFECT_DELAY_TIME).SetRelativePosition(trans, HAMMER_2D_POSITION_OFFSET).
            SetOnPlayListener(()=>{
                BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().SetDelay(HAMMER_HIT_EFFECT_DELAY_TIME).SetCode(KEY_HIT_EFFECT_ID2).SetRelativePosition(trans, HAMMER_HIT_FRONT_2D_POSITION_OFFSET));
                BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().SetDelay(HAMMER_HIT_EFFECT_DELAY_TIME).SetCode(KEY_HIT_EFFECT_ID2).SetRelativePosition(trans, HAMMER_HIT_DEPTH_2D_POSITION_OFFSET));
            }));
    }

    //ヒット時エフェクト再生(仮)
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        base.Hit(target, hitInfo, position);
        TorokkoSound.PlayCommandHitSe(m_CommandId,target.Position);
    }

}
