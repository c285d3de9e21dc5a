/*
 * Plays the rock spike command. Activate starts the Action2 animation. The activate sound comes
 * from the ROCKSPIKE animation callback on the atk3 clip. Execute spawns the rock effect at the
 * resolved position, slightly raised, and plays the execute sound when it appears. Hit runs the
 * base handling and then plays the hit sound. The command jumps and lands with a 0.3 second delay.
 */
using ASBattleMasterData;

// 【000102】ロックスパイク
public class Command000102 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 10201;

    protected override bool isJump
    {
        get { return true; }
    }

    protected override float landDelay
    {
        // Overrides the base landing delay with a fixed 0.3 seconds.
        get { return 0.3f; }
    }

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "ef_rockSpike");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action2);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // Vector3 is a struct, so hitPosition is a copy captured by the closure for the execute
        // sound.
        var hitPosition = resultData.position;

        // 結果となる位置にエフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID).
            SetAbsolutePosition(resultData.position, new UnityEngine.Vector3(0f, 0.2f, -1.6f)).
            SetOnPlayListener(() =>
            {
                TorokkoSound.PlayCommandExecuteSe(m_CommandId, hitPosition);
            }));
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // Base handling runs first, then the sound for this command.
        base.Hit(target, hitInfo, position);
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

    public override System.Collections.Generic.Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
    {
        var dictionary = new System.Collections.Generic.Dictionary<string, AnimationCallbackData>();
        // Registered under ROCKSPIKE for the atk3 clip; the callback plays the activate sound at
        // the position GetPosition returns when it runs.
        dictionary.Add("ROCKSPIKE", new AnimationCallbackData("atk3",
            0.56f,
            () =>
            {
                // 効果音再生
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            }));

        return dictionary;
    }
}
