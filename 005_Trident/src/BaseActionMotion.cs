/*
 * Runs one timed motion step for a target object. Execute records the current and next state plus
 * a delay and calls the subclass OnExecute at once. Each Update call then counts the delay down by
 * battle-scaled time and forwards to OnUpdate only once it reaches zero.
 */
using System;
using UnityEngine;

///<summary>機能名：プレイヤーモーションモーションAI用の共通クラス</summary>
///<remarks>説明：共通の部分をこの基底クラスで持っていく。</remarks>
public abstract class BaseActionMotion
{
    protected eActionMotionState mState;
    protected eActionMotionState mNextState;
    /// <summary>
    /// Seconds left before OnUpdate starts. For example, 0.5 with a deltaTime of 0.016 and both
    /// battle rates at 1 lasts about 32 frames, and halving SlowRate doubles that.
    /// </summary>
    private float mDelay;

    protected GameObject mTarget;

    protected System.Action<BaseActionMotion> m_OnStateChangeListener;

    public BaseActionMotion(GameObject target)
    {
        mTarget = target;
    }

    public void Execute(eActionMotionState state, eActionMotionState nextState, float delay = 0f)
    {
        mState = state;
        mNextState = nextState;
        mDelay = delay;

        OnExecute(mTarget, mState);
    }

    // 継承クラスで実際の処理をもります。
    protected abstract void OnExecute(GameObject target, eActionMotionState state);

    public void SetOnStateChangeListener(System.Action<BaseActionMotion> onStateChangeListener)
    {
        m_OnStateChangeListener = onStateChangeListener;
    }

    public void Update()
    {
        if (mDelay > 0)
        {
            mDelay -= Time.deltaTime * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
        }
        else
        {
            OnUpdate();
        }
    }

    // 継承クラスで実際の処理をもります。
    protected abstract void OnUpdate();
}
