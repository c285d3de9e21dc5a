/*
 * A status badge icon whose sprite is set by name. The Animator stays off from Awake until
 * StartRemoveAnimation stores a callback and starts the removal animation at the current race
 * speed. An animation event then calls OnAnimationEndCallback, which runs the stored callback.
 */
using System;
using UnityEngine;
using UnityUI;



public class ConditionIconItem : MonoBehaviour
{
    [SerializeField]
    private AlphaSplitImage m_ImgObject;
    [SerializeField]
    private Animator m_Animator;
    private Action m_OnEndCallback;



    private void Awake()
    {
        // Keeps the removal animation from playing until StartRemoveAnimation.
        this.m_Animator.enabled = false;
    }

    /// <summary> 状態アイコン初期化 </summary>
    public void Initialize(string _iconName)
    {
        m_ImgObject.SetSprite(_iconName);
    }

    /// <summary> 状態アイコン更新 </summary>
    public void IconUpdate(string _iconName)
    {
        m_ImgObject.SetSprite(_iconName);
    }

    /// <summary> バッジの除去アニメーションを開始させる </summary>
    public void StartRemoveAnimation(Action _onEndCallback)
    {
        this.m_OnEndCallback = _onEndCallback;
        this.m_Animator.enabled = true;
        // Speed is master play speed times slow rate; for example, 2 times 0.5 plays the animation
        // at 1.
        this.m_Animator.speed = SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate;
    }

    /// <summary> レースの再生速度を設定する </summary>
    public void SetSpeed(float speed)
    {
        // Lets the caller follow later race speed changes while the animation runs.
        m_Animator.speed = speed;
    }
    

    /// <summary>AnimationEventから呼び出される。バッジ除去アニメーション終了コールバック</summary>
    private void OnAnimationEndCallback()
    {
        // Does nothing if the animation ends before any callback was stored.
        if(this.m_OnEndCallback!=null)
        {
            this.m_OnEndCallback();
        }
    }
}
