/*
 * Grow-and-shrink motion for a game object, applying one uniform scale to all three axes.
 * OnExecute starts from the object's current Y scale with a minimum of 1 and a speed of 9 per
 * second. Activate grows the scale up to the constructor's maximum, and Execute shrinks it back to
 * 1. At either limit it clamps, switches to mNextState and calls the state-change listener.
 */
using UnityEngine;

/// <summary>
/// 拡張・縮小アクションモーション.
/// </summary>
public class ScaleActionMotion : BaseActionMotion
{
    /// <summary>
    /// スケール.
    /// </summary>
    private float mScale;
    
    /// <summary>
    /// 移動速度
    /// </summary>
    private float mSpeed;
    
    /// <summary>
    /// 移動終了スケール.
    /// </summary>
    private float mMaxScale;
    
    /// <summary>
    /// 移動開始スケール.
    /// </summary>
    private float mMinScale;

    /// <summary>
    /// 真ゲームオブジェクトターゲット
    /// </summary>
    private Transform mTargetTransform;
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="target">ゲームオブジェクト</param>
    /// <param name="scale">スケール</param>
    //**********************************************************************
    public ScaleActionMotion(GameObject target, float scale = 1.5f) : base(target)
    {
        // The transform is captured once here and used for all later reads and writes. The maximum
        // defaults to 1.5.
        mTargetTransform = target.transform;
        mMaxScale = scale;
    }
    
    /// <summary>
    /// 実行開始.
    /// </summary>
    /// <param name="target">ゲームオブジェクト</param>
    /// <param name="state">ステータス</param>
    //**********************************************************************
    protected override void OnExecute( GameObject target, eActionMotionState state)
    {
        // Only the Y scale is read. From the first update onward, all axes are set to that single
        // value.
        mScale = mTargetTransform.GetScaleY();
        mMinScale = 1f;
        mSpeed = 9f;
    }
    
    /// <summary>
    /// 実行更新.
    /// </summary>
    //**********************************************************************
    protected override void OnUpdate()
    {
        switch( mState)
        {
            case eActionMotionState.Activate:
                float slowRate = BattleManager.Instance.SlowRate;
                float playSpeed = BattleManager.Instance.MasterPlaySpeed;
                float deltaTime = BattleManager.Instance.deltaTime;
                
                // With deltaTime 0.016 and both rates at 1, the scale grows 0.144 per update. From
                // 1 it passes 1.5 on the fourth update (1.576) and is clamped to 1.5. If the scale
                // already exceeds the maximum, the first update clamps it down to the maximum.
                mScale += mSpeed * deltaTime * slowRate * playSpeed;
                mTargetTransform.SetScale(new Vector3( mScale, mScale, mScale));
                
                if( mScale >= mMaxScale)
                {
                    mScale = mMaxScale;
                    mTargetTransform.SetScale(new Vector3( mScale, mScale, mScale));
                    mState = mNextState;
                    
                    if( m_OnStateChangeListener != null)
                    {
                        m_OnStateChangeListener( this);
                    }
                }
                break;
            case eActionMotionState.Execute:
                slowRate = BattleManager.Instance.SlowRate;
                playSpeed = BattleManager.Instance.MasterPlaySpeed;
                deltaTime = BattleManager.Instance.deltaTime;
                
                // Shrinking subtracts the same step. From 1.5 it reaches 1.0 after four updates
                // (0.924 before clamping).
                mScale -= mSpeed * deltaTime * slowRate * playSpeed;
                mTargetTransform.SetScale( new Vector3( mScale, mScale, mScale));
                
                if( mScale <= mMinScale)
                {
                    mScale = mMinScale;
                    mTargetTransform.SetScale( new Vector3( mScale, mScale, mScale));
                    
                    // The state is switched before notifying, so the listener reads the new state.
                    mState = mNextState;
                    
                    if( m_OnStateChangeListener != null)
                    {
                        m_OnStateChangeListener( this);
                    }
                }
                break;
        }
    }
}
