/*
 * Plays the splash shot command. Activate only starts the Action1 animation. The activate sound
 * comes from the animation callback registered under SPLASHSHOT for the atk2 clip. Execute spawns
 * the same effect three times around the resolved position, relative to the player's team and
 * staggered by small delays; only the first of the three plays the execute sound. Hit runs the
 * base handling and then plays the hit sound.
 */
using ASBattleMasterData;

// 【000087】スプラッシュショット
public class Command000087 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 8701;

    protected override bool isJump
    {
        get { return true; }
    }

    protected override float landDelay
    {
        get { return 0.2f; }
    }

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "ef_cleaveBlue");
        return dictionary;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // Each offset pairs with the delay at the same index: splash 0 at Z +1.55 after 0.01
        // seconds, splash 1 at -1.41 after 0.05 seconds, splash 2 at -4.37 after 0.1 seconds. The
        // loop takes its bound from relativeOffsets, so both arrays must keep the same length.
        var relativeOffsets = new[]
        {
            new UnityEngine.Vector3(0f, -1.4f, 1.55f),
            new UnityEngine.Vector3(0f, -1.4f, -1.41f),
            new UnityEngine.Vector3(0f, -1.4f, -4.37f)
        };
        var playDelays = new[]
        {
            0.01f, 0.05f, 0.1f
        };

        // 3回吹きかけ発動
        var hitPosition = resultData.position;

        for (var i = 0; i < relativeOffsets.Length; i++)
        {
            // Declared inside the loop so each closure captures its own copy. Only the closure for
            // i == 0 sees true, which gives one execute sound per use rather than three.
            var isPlaySe = i == 0;

            // 結果となる位置にエフェクト再生
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
                SetCode(KEY_EFFECT_ID).
                SetRelativePosition(m_Player.Team.CachedTransform, hitPosition, relativeOffsets[i]).
                SetDelay(playDelays[i]).
                SetOnPlayListener(() =>
                {
                    if (isPlaySe)
                        TorokkoSound.PlayCommandExecuteSe(m_CommandId, hitPosition);
                }));
        }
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
        // The callback is keyed by SPLASHSHOT and tied to the atk2 clip; it plays the activate
        // sound at the position GetPosition returns when it runs.
        dictionary.Add("SPLASHSHOT", new AnimationCallbackData("atk2",
            0.28f,
            () =>
            {
                // 効果音再生
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            }));

        return dictionary;
    }
}
