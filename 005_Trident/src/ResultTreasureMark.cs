/*
 * Shows a treasure mark on the result screen by instantiating one of four prefabs under this
 * object: an animated "get" box or a static "miss" box, each in a regular or fairy-lantern form.
 * For a get, the instance's Animator is frozen at speed 0 until PlayAnimation sets speed 1 and
 * stores the caller's callback. A timed clip event reaches a CallbackReceiver on the instance,
 * which forwards it to OnFinishedAnimation; that runs the callback once. Skip runs the callback at
 * once and speeds the animator up, while a miss calls back immediately from PlayAnimation.
 */
using System;
using UnityEngine;

public class ResultTreasureMark : MonoBehaviour
{
    // -------------------------
    // constants

    /// <summary>コールバック呼出関数名</summary>
    private const string CALLBACK_FUNC_NAME = "OnFinishedAnimation";
    /// <summary>宝箱アニメーション名</summary>
    private const string CALLBACK_TREASURE_ANIMATION_NAME = "uef_treasureBox_a";
    /// <summary>フェアリーランタンアニメーション名</summary>
    private const string CALLBACK_FAIRYLANTHANUM_ANIMATION_NAME = "uef_treasureBox_fLantern_a";
    /// <summary>フェアリーランタンスキップした時の再生アニメーション名</summary>
    private const string FAIRY_ANIMATION_WHEN_SKIPED = "uef_treasureBox_fLantern_fairy_loop_a";
    /// <summary>妖精オブジェクト名</summary>
    private const string FAILY_ANIM_OBJECT_NAME = "fairy";
    /// <summary>宝箱コールバックを呼び出す時間</summary>
    private const float TERASURE_CALLBACK_TIME = 1.8f;
    /// <summary>フェアリーランタンコールバックを呼び出す時間</summary>
    private const float FAIRYLANTHANUM_FINISH_CALLBACK_TIME = 1.7f;
    /// <summary>スキップアニメ終了速度</summary>
    private const float ANIMATION_SKIP_SPEED = 100f;


    // -------------------------

    [SerializeField] private GameObject m_MissTreasurePrefab = null;  // ミス宝箱プレハブ
    [SerializeField] private Animator m_GetTreasurePrefab = null;  // 獲得宝箱プレハブ
    [SerializeField] private GameObject m_MissFairyLanthanumPrefab = null;  // ミスフェアリーランタンプレハブ
    [SerializeField] private Animator m_GetFairyLanthanumPrefab = null;  // 獲得フェアリーランタンプレハブ

    /// <summary>
    /// Set only by PlayAnimation for a get; cleared after its single call by Skip or
    /// OnFinishedAnimation, whichever comes first.
    /// </summary>
    private Action m_OnFinishedAnimation;
    private bool m_DoGetTreasure = false;   // 獲得演出再生中かどうか
    /// <summary>
    /// Stays null for a miss, which is why Skip and OnFinishedAnimation check it before touching
    /// the animator.
    /// </summary>
    private Animator m_GetTreasure = null;  // 獲得宝箱のインスタンスハンドラ
    private GameObject m_MissTreasure = null;  // ミス宝箱のインスタンスハンドラ
    private bool m_IsFairyLanthanum = false; // フェアリーランタンかどうか
    private bool m_SkipFlag = false;

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="doGet">true:獲得演出、false:ミス演出.</param>
    /// <param name="isRare">true:フェアリーランタン.</param>
    public void Initialize(bool doGet, bool isRare)
    {
        // Initialize has to run before PlayAnimation or Skip, since both read the fields it sets.
        m_DoGetTreasure = doGet;
        m_IsFairyLanthanum = isRare;

        if (m_DoGetTreasure)
        {
            // 獲得演出
            if (isRare)
            {
                m_GetTreasure = Instantiate(m_GetFairyLanthanumPrefab);
                m_GetTreasure.transform.AttachParent(this.transform);
                // Speed 0 holds the instance on its first frame until PlayAnimation resumes it.
                m_GetTreasure.speed = 0f;
                // コールバック受取用のガワ
                if (m_GetTreasure.GetComponent<CallbackReceiver>() == null)
                {
                    // Animation events call methods on the Animator's own GameObject, not on this
                    // parent, so a receiver is added there to relay the event; it is added only if
                    // the prefab lacks one.
                    CallbackReceiver scr = m_GetTreasure.gameObject.AddComponent<CallbackReceiver>();
                    scr.EndCallback = OnFinishedAnimation;
                }
                // 時間にコールバックイベントを貼る
                AnimationClip treasureClip = AnimationUtility.GetAnimationClip(m_GetTreasure, CALLBACK_FAIRYLANTHANUM_ANIMATION_NAME);
                // The Find check keeps a second callback event from being added when the clip
                // already carries one, for example from an earlier instance of the same prefab.
                if (treasureClip.events.Find(CALLBACK_FUNC_NAME, (e, n) => { return e.functionName.Equals(n); }) == null)
                {
                    // The event is placed at 1.7 s into the fairy-lantern clip, not at its end.
                    AnimationUtility.AddEvent(treasureClip, CALLBACK_FUNC_NAME, FAIRYLANTHANUM_FINISH_CALLBACK_TIME);
                }

            }
            else
            {
                m_GetTreasure = Instantiate(m_GetTreasurePrefab);
                m_GetTreasure.transform.AttachParent(this.transform);
                m_GetTreasure.speed = 0f;
                // コールバック受取用のガワ
                if (m_GetTreasure.GetComponent<CallbackReceiver>() == null)
                {
                    CallbackReceiver scr = m_GetTreasure.gameObject.AddComponent<CallbackReceiver>();
                    scr.EndCallback = OnFinishedAnimation;
                }
                // 時間にコールバックイベントを貼る
                AnimationClip treasureClip = AnimationUtility.GetAnimationClip(m_GetTreasure, CALLBACK_TREASURE_ANIMATION_NAME);
                if (treasureClip.events.Find(CALLBACK_FUNC_NAME, (e, n) => { return e.functionName.Equals(n); }) == null)
                {
                    // For the regular box the event is placed at 1.8 s into the clip.
                    AnimationUtility.AddEvent(treasureClip, CALLBACK_FUNC_NAME, TERASURE_CALLBACK_TIME);
                }
            }
        }
        else
        {
            // ミス
            m_MissTreasure = Instantiate(isRare? m_MissFairyLanthanumPrefab : m_MissTreasurePrefab);
            // A miss mark has no Animator here and no receiver, so it never produces a finish
            // event.
            m_MissTreasure.transform.AttachParent(this.transform);
        }
    }

    /// <summary>
    /// 演出の再生
    /// </summary>
    /// <param name="callback">演出終了時のコールバック.</param>
    public void PlayAnimation(Action callback)
    {
        // For a get, the callback is kept for the clip event; for a miss it is called immediately
        // and not stored.
        if (m_DoGetTreasure)
        {
            m_GetTreasure.speed = 1f;
            m_OnFinishedAnimation = callback;
        }
        else
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// アニメがあったらスキップ
    /// </summary>
    public void Skip()
    {
        m_SkipFlag = true;

        if (m_OnFinishedAnimation != null)
        {
            // Reports completion immediately and clears the callback, so the clip event that fires
            // later finds nothing to call.
            m_OnFinishedAnimation();
            m_OnFinishedAnimation = null;
        }

        if (m_IsFairyLanthanum && m_GetTreasure != null)
        {
            // The instance is reactivated if it was turned off, so its animator can still run.
            if (!m_GetTreasure.gameObject.activeSelf)
            {
                m_GetTreasure.gameObject.SetActive(true);
            }
            // At speed 100 the rest of the clip plays about a hundred times faster; for example,
            // 1.7 s left takes about 0.017 s.
            m_GetTreasure.speed = ANIMATION_SKIP_SPEED;
            var fairy = m_GetTreasure.transform.Find(FAILY_ANIM_OBJECT_NAME);
            var animater = fairy == null ? null : fairy.GetComponent<Animator>();
            if (animater != null)
            {
                // Puts the fairy child straight into its loop state, when a child named "fairy"
                // with an Animator exists.
                animater.Play(FAIRY_ANIMATION_WHEN_SKIPED);
            }
        }
        else if (m_GetTreasure != null)
        {
            m_GetTreasure.speed = ANIMATION_SKIP_SPEED;
        }
    }

    /// <summary>
    /// アニメーション終了時のコールバック
    /// </summary>
    private void OnFinishedAnimation()
    {
        if (m_OnFinishedAnimation != null)
        {
            m_OnFinishedAnimation();
            m_OnFinishedAnimation = null;
        }
        if (m_GetTreasure != null)
        {
            // Returns the animator to normal speed once the event fires, so after a skip the
            // remainder plays at speed 1 again.
            m_GetTreasure.speed = 1f;
        }
    }

    /// <summary>
    /// Sits on the instantiated animator object and relays its OnFinishedAnimation clip event to
    /// whatever EndCallback the mark assigned.
    /// </summary>
    public class CallbackReceiver : MonoBehaviour
    {
        public Action EndCallback { get; set; }

        /// <summary>
        /// アニメーション終了時のコールバック
        /// </summary>
        private void OnFinishedAnimation()
        {
            if (EndCallback != null) { EndCallback(); }
        }
    }
}
