/*
 * Up-and-down motion for a game object. OnExecute records the current position and sets fixed
 * limits of Y 0 and 1 with a speed of 9 units per second. In the Activate state it raises Y each
 * update until it reaches 1. In the Execute state it lowers Y until it reaches 0. At either limit
 * it clamps Y, switches to mNextState and calls the state-change listener.
 */
using UnityEngine;

/// <summary>
/// 上昇、下降アクションモーション.
/// </summary>
public class JumpActionMotion : BaseActionMotion
{
    /// <summary>
    /// 座標
    /// </summary>
    private Vector3 mPosition;
    
    /// <summary>
    /// 移動速度
    /// </summary>
    private float mSpeed;
    
    /// <summary>
    /// 移動終了地点Y
    /// </summary>
    private float mMaxPosY;
    
    /// <summary>
    /// 移動開始地点Y
    /// </summary>
    private float mMinPosY;
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="target">ゲームオブジェクト</param>
    //**********************************************************************
    public JumpActionMotion(GameObject target) : base(target)
    {
    }

    /// <summary>
    /// 実行開始.
    /// </summary>
    /// <param name="target">ゲームオブジェクト</param>
    /// <param name="state">ステータス</param>
    //**********************************************************************
    protected override void OnExecute( GameObject target, eActionMotionState state)
    {
        // X and Z are taken from the starting position and are never changed, so only the height
        // moves.
        mPosition = target.transform.GetPos();
        mMinPosY = 0f;
        mMaxPosY = 1f;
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
                
                // With deltaTime 0.016 and both rates at 1, Y rises 0.144 per update. From 0 it
                // passes 1 on the seventh update (1.008) and is clamped to 1.
                mPosition.y += mSpeed * deltaTime * slowRate * playSpeed;
                mTarget.transform.SetPos( mPosition);
                
                if( mPosition.y >= mMaxPosY)
                {
                    mPosition.y = mMaxPosY;
                    mTarget.transform.SetPos( mPosition);
                    
                    // The state is switched before the listener runs, so the listener already sees
                    // the next state.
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
                
                mPosition.y -= mSpeed * deltaTime * slowRate * playSpeed;
                mTarget.transform.SetPos( mPosition);
                
                // When falling, the same step is subtracted. Starting from 1, Y reaches 0 on the
                // seventh update and is clamped there.
                if( mPosition.y <= mMinPosY)
                {
                    mPosition.y = mMinPosY;
                    mTarget.transform.SetPos( mPosition);
                    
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
