using UnityEngine;

/// <summary>
/// エフェクト用クラス
/// </summary>
public class MecanimEffectInvoker : EffectInvoker
{
    /// <summary>
    /// エフェクトの再生処理
    /// 発動済みなら何もしない
    /// </summary>
    /// <param name="delay">再生までの遅延秒数</param>
    /// <param name="delayIgnoreSlow">再生までの遅延秒数はスロウを無視する</param>
    /// <param name="animStartTimeRate">再生開始時間の割合</param>
    public override void Play(float delay = 0, bool delayIgnoreSlow = false, float animStartTimeRate = float.NegativeInfinity)
    {
        // Guards against restarting; without it, calling Play a second time would restart the
        // Animator and call the play listener again.
        if (IsFired)
        {
            return;
        }

        base.Play(delay, delayIgnoreSlow, animStartTimeRate);
    }
}
