/*
 * Handles a jumping command with no landing delay and three effects. CreateHitArea spawns the main
 * effect and keeps its invoker; that effect's play listener sounds the activate SE at the team's
 * position. Execute then moves the main effect to the result position, plays three hit effects
 * along a line and sounds the execute SE. The activate sound waits for the effect to start
 * playing, not for the call to CreateHitArea.
 */
using System.Collections.Generic;
using ASClientOperations.Room.Game;
using UnityEngine;

/// <summary>
/// コマンド名「ヒュドラの毒牙」[98]用クラス
/// </summary>
public class Command000098 : BaseCommandAction
{
    private const int KEY_EFFECT_ID1 = 9801;
    private const int KEY_EFFECT_ID2 = 9802;
    private const int KEY_EFFECT_ID3 = 9803;

    private EffectInvoker m_Invoker;

    protected override bool isJump {
        get {
            return true;
        }
    }

    protected override float landDelay {
        get {
            return 0f;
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
        effectPath.Add(KEY_EFFECT_ID1, "ef_dragonPoison");
        effectPath.Add(KEY_EFFECT_ID2, "ef_dragonPoison_hit");
        effectPath.Add(KEY_EFFECT_ID3, "ef_dragonPoison_hit_2");
        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false, 1f);
    }   

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // The z offset 7.64 is the same one Execute uses when it repositions this effect; only the
        // height drops, by 1.3.
        m_Invoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID1).
            SetRelativePosition(hitArea.transform, new Vector3(0f, 0f, 7.64f)).
            SetOnPlayListener(()=>{
                TorokkoSound.PlayCommandActivateSe(m_CommandId,m_Player.Team.Position);
            }));
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        if(m_Invoker != null)
        {
            // Skipped when CreateHitArea has not run, in which case only the hit effects and the
            // sound below are played.
            m_Invoker.SetRelativePosition(m_Player.Team.transform, resultData.position, new Vector3(0f, -1.3f, 7.64f));
        }

        // keys, positions and delays are read by the same index. The key pattern ID2, ID3, ID2
        // alternates the two hit variants at z 1.55, -1.41 and -4.37, each with a 0.1 s delay.
        int[] keys = new[]{ KEY_EFFECT_ID2, KEY_EFFECT_ID3, KEY_EFFECT_ID2};
        Vector3[] positions = new[] { new Vector3(0f, 0f, 1.55f), new Vector3(0f, 0f, -1.41f), new Vector3(0f, 0f, -4.37f)};
        float[] delays = new[] { 0.1f, 0.1f,0.1f};
        for (int i = 0; i < keys.Length; ++i)
        {
            BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
                .SetCode(keys[i]).SetRelativePosition(m_Player.Team.CachedTransform, resultData.position, positions[i]).SetDelay(delays[i]));
        }

        TorokkoSound.PlayCommandExecuteSe(m_CommandId,resultData.position);
    }
}
