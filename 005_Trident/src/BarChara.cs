/*
 * Drives the bar character's animations. Start registers a looping "before" idle and one-shot
 * "jump" and "after" clips, keyed by clip name, then starts the AnimationController on the idle
 * clip. PlayJumpAnimation force-plays the jump and stores a completion action, which
 * OnEndJumpAnimation calls when the jump's end callback fires. PlayJumpAnimation depends on Start
 * having created the controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>バーのキャラ</summary>
public class BarChara : MonoBehaviour {

    #region Anim Data

    private static readonly string ANIM_NAME_JUMP		= "jump";
    private static readonly string ANIM_NAME_BEFORE	    = "before";
    private static readonly string ANIM_NAME_AFTER 		= "after";

    [SerializeField]
    private Animation	            m_Animation;
    private AnimationController	    m_AnimController;
    private System.Action	        m_OnFinishedJumpAnimation;

    /// <summary>
    /// Maps each clip name to the sequence of AnimationData that Play accepts; each entry here
    /// holds exactly one clip.
    /// </summary>
    private Dictionary<string, IEnumerable<AnimationData>>	m_AnimationDict = new Dictionary<string, IEnumerable<AnimationData>>();

    #endregion


    #region NativeMethod

    void Start() {
        
        // A null action leaves the start or end callback of a clip empty; only the jump clip gets
        // an end handler.
        System.Action<AnimationData> ignoreAction = null;

        AnimationData animationData_Before = new AnimationData(
                ANIM_NAME_BEFORE,
                WrapMode.Loop,
                ignoreAction,
                ignoreAction);

        AnimationData animationData_Jump = new AnimationData(
                ANIM_NAME_JUMP,
                WrapMode.Once,
                ignoreAction,
                OnEndJumpAnimation );

        AnimationData animationData_After = new AnimationData(
                ANIM_NAME_AFTER,
                WrapMode.Once,
                ignoreAction,
                ignoreAction );

        // アニメーション辞書.
        m_AnimationDict.Add( animationData_Before.Anim, new[]{ animationData_Before } );
        m_AnimationDict.Add( animationData_Jump.Anim, new[]{ animationData_Jump } );
        m_AnimationDict.Add( animationData_After.Anim, new[]{ animationData_After } );

        // キャラアニメーション生成 idleね.
        m_AnimController        = new AnimationController(m_Animation, animationData_Before);
        m_AnimController.Update();
    }
    #endregion


    #region Public Method

    /// <summary>ジャンプアニメーションをします</summary>
    public void PlayJumpAnimation(System.Action onFinished)
    {
        // A null argument is replaced with a no-op, so OnEndJumpAnimation can call the stored
        // action without checking it.
        if (onFinished == null) {
            m_OnFinishedJumpAnimation = () => { };
        } else {
            m_OnFinishedJumpAnimation = onFinished;
        }
        
        m_AnimController.Play( m_AnimationDict[ANIM_NAME_JUMP], isForce: true );
    }
    
    #endregion


    #region Callback

    /// <summary>
    /// Only the most recent action passed to PlayJumpAnimation runs, because a second jump request
    /// before the first ends overwrites it.
    /// </summary>
    private void OnEndJumpAnimation( AnimationData animData ) {
        m_OnFinishedJumpAnimation();
    }
    
    #endregion
}
