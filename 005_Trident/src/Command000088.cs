/*
 * Plays the ice spike command. It follows the same three-splash pattern as the splash shot, with
 * its own effect and the Action2 animation. Execute spawns the effect three times around the
 * resolved position, relative to the player's team, each with its own offset, scale and delay, and
 * only the first plays the execute sound. The activate sound comes from the ICESPIKE animation
 * callback on the atk3 clip. The landing delay is 0.1 seconds.
 */
using ASBattleMasterData;

// 【000088】アイススパイク
public class Command000088 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 8801;

    protected override bool isJump
    {
        get { return true; }
    }

    /// <summary>
    /// Overrides the base landing delay with a fixed 0.1 seconds.
    /// </summary>
    protected override float landDelay
    {
        get { return 0.1f; }
    }

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "ef_iceSpike");
        return dictionary;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action2);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        var relativeOffsets = new[]
        {
            new UnityEngine.Vector3(0f, -1.4f, 1.55f),
            new UnityEngine.Vector3(0f, -1.4f, -1.41f),
            new UnityEngine.Vector3(0f, -1.4f, -4.37f)
        };

        // The scales shrink by splash: 1.6, then 1.5, then 1.4 on X and Y, with Z kept at 1.
        var splashScales = new[]
        {
            new UnityEngine.Vector3(1.6f, 1.6f, 1f),
            new UnityEngine.Vector3(1.5f, 1.5f, 1f),
            new UnityEngine.Vector3(1.4f, 1.4f, 1f)
        };

        // The three arrays are read by the same index, and the loop bound comes from
        // relativeOffsets, so all three must keep the same length.
        var playDelays = new[]
        {
            0.01f, 0.05f, 0.1f
        };

        // 3回吹きかけ発動
        var hitPosition = resultData.position;

        for (var i = 0; i < relativeOffsets.Length; i++)
        {
            // Declared inside the loop so each closure captures its own flag; only the first
            // splash plays the execute sound.
            var isPleySe = i == 0;

            // 結果となる位置にエフェクト再生
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
                SetCode(KEY_EFFECT_ID).
                SetRelativePosition(m_Player.Team.CachedTransform, hitPosition, relativeOffsets[i]).
                SetScale(splashScales[i]).
                SetDelay(playDelays[i]).
                SetOnPlayListener(() =>
                {
                    if (isPleySe)
                        TorokkoSound.PlayCommandExecuteSe(m_CommandId, hitPosition);
                }));
        }
    }

    public override System.Collections.Generic.Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
    {
        var dictionary = new System.Collections.Generic.Dictionary<string, AnimationCallbackData>();
        // Registered under ICESPIKE for the atk3 clip; the callback plays the activate sound at
        // the position GetPosition returns when it runs.
        dictionary.Add("ICESPIKE", new AnimationCallbackData("atk3",
            0.48f,
            () =>
            {
                // 効果音再生
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            }));

        return dictionary;
    }
}
