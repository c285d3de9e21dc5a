/*
 * Plays the beast roar command. Activate only starts the roar animation state on the player. The
 * static PlayEffect needs no command instance: it spawns the roar effect at the given target,
 * plays the command's execute sound there at once, and then starts a buff effect that fires the
 * caller's listener when it appears. Both invokers are returned so the caller can manage them.
 */
using UnityEngine;

// 【000038】ビーストロア
public class Command000038 : BaseCommandAction
{
    // テスト用エフェクトID
    private const int KEY_EFFECT_ID = 3801;

    // バフエフェクトID
    private const int BUFF_EFFECT_KEY = 14;

    // 咆哮アニメーションのステート
    private const int ROAR_ANIMATION_STATE = 19;

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        // Returning false goes with the bare effect name in GetEffectPaths; commands here that
        // return true give full resource paths instead.
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        // A new dictionary is built on every call, so a caller can change the result without
        // affecting later calls.
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "ef_tigerRoar");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation(ROAR_ANIMATION_STATE);
    }

    public static System.Collections.Generic.List<AbEffectInvoker> PlayEffect(GameObject target, System.Action onBuffListener)
    {
        var effectInvokers = new System.Collections.Generic.List<AbEffectInvoker>();
        
        // エフェクト再生
        var invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetSortLayer(eEffectSortLayer.Oneshot)
                .SetRelativePosition(target.transform, TorokkoConst.BEAST_ROAR_2D_POSITION_OFFSET)
        );
        effectInvokers.Add(invoker);

        // The execute sound plays as soon as PlayEffect is called, at the target's position at
        // that moment, without waiting for either effect to start.
        TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.BeastRoar, target.transform.position);

        // 演出と同時にバフのエフェクトを再生
        invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(BUFF_EFFECT_KEY)
                .SetSortLayer(eEffectSortLayer.Oneshot)
                .SetRelativePosition(target.transform, TorokkoConst.BEAST_ROAR_BUFF_2D_POSITION_OFFSET)
                .SetDelay(0.25f)
                .SetOnPlayListener(() =>
                {
                    // The listener may be null. It runs only when the delayed buff effect actually
                    // starts, 0.25 seconds after the call, not when PlayEffect returns.
                    if (onBuffListener != null)
                        onBuffListener();
                })
        );
        effectInvokers.Add(invoker);

        // Index 0 is the roar effect and index 1 the buff effect, in the order they were spawned.
        return effectInvokers;
    }
}
