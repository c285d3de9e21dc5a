/*
 * Animator-driven effect. Init wraps the Animator's SpriteRenderers, which start disabled, and
 * swaps their materials' shaders. Play either starts the Animator at once or leaves a delay for
 * UpdateEffect to count down. Once fired, UpdateEffect runs the timed DelayListeners and reapplies
 * the relative position. Delay and listener timing are scaled by the BattleManager slow rate
 * unless slow is ignored, and always by its master play speed. The material copies made in Init
 * are destroyed in OnDestroy after the destroy listener runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// エフェクト用クラス
/// </summary>
public class EffectInvoker : AbEffectInvoker
{
    [SerializeField]
    private Animator mEffect;
    [SerializeField]
    private List<RendererInfo> mRendererList;

    private float mDelay;
    /// <summary>再生までの遅延秒数</summary>
    public float Delay { get { return mDelay; } }
    /// <summary>再生までの遅延秒数はスロウを無視する</summary>
    private bool mDelayIgnoreSlow;
    /// <summary>エフェクトの再生開始時間の割合</summary>
    private float mAnimStartTimeRate;
    /// <summary>
    /// Set by PlayInternal and never cleared in this class, so once played the effect stays fired.
    /// </summary>
    private bool mFired;
    /// <summary>発動している状態かどうか</summary>
    public bool IsFired { get { return mFired; } }
    /// <summary>再生開始時に呼び出すリスナー</summary>
    private Action m_OnPlayListener;
    /// <summary>
    /// Remembered so PlayInternal can reapply the last SetVisible value, since RendererInfo
    /// disables every renderer during Init.
    /// </summary>
    private bool m_IsVisible = true;
    /// <summary>指定した秒数後に実行するリスナー</summary>
    private List<DelayListener> m_OnDelayListenerList = new List<DelayListener>();
    /// <summary>Init で生成したマテリアルのインスタンス</summary>
    private List<Material> mMaterialInstances = new List<Material>();

    public Vector3 Position
    {
        get
        {
            if (mEffect != null)
            {
                return mEffect.transform.GetPos();
            }
            else
            {
                return Vector3.zero;
            }
        }
    }

    private void OnDestroy()
    {
        OnDestroyEffect();
        for (int i = 0; i < mMaterialInstances.Count; i++)
        {
            if (mMaterialInstances[i] != null)
            {
                Destroy(mMaterialInstances[i]);
            }
        }
        mMaterialInstances.Clear();
    }

    /// <summary>
    /// エフェクトの初期化
    /// エフェクトのレイヤー設定を行う
    /// </summary>
    /// <param name="effect"></param>
    public void Init(Animator effect)
    {
        mEffect = effect;

        // Passing true includes inactive children, so renderers under disabled objects are also
        // sorted and toggled.
        SpriteRenderer[] renderers = mEffect.GetComponentsInChildren<SpriteRenderer>(true);
        mRendererList = new List<RendererInfo>();
        for (int i = 0; i < renderers.Length; i++)
        {
            mRendererList.Add(new RendererInfo(renderers[i]));
            foreach (Material material in renderers[i].materials)
            {
                // Reading materials yields per-renderer instances, so each one is recorded for
                // destruction in OnDestroy. The shader is replaced by the one ShaderConst returns
                // for the same name.
                material.shader = ShaderConst.GetShader(material.shader.name);
                mMaterialInstances.Add(material);
            }
        }
    }

    public override void SetOnPlayListener(Action onPlayListener)
    {
        m_OnPlayListener = onPlayListener;
    }

    public override void SetOnDelayListenerList(List<DelayListener> onDelayListenerList)
    {
        m_OnDelayListenerList.Clear();
        for (int i = 0; i < onDelayListenerList.Count; i++)
        {
            m_OnDelayListenerList.Add(onDelayListenerList[i]);
        }
    }

    /// <summary>
    /// エフェクト用のソートレイヤー名を設定
    /// </summary>
    /// <param name="sortingLayerName"></param>
    public void SetSortingLayerName(string sortingLayerName)
    {
        for (int i = 0; i < mRendererList.Count; i++)
        {
            RendererInfo info = mRendererList[i];
            info.SetSortingLayerName(sortingLayerName);
        }
    }


    /// <summary>
    /// ソートレイヤーの順位を指定
    /// </summary>
    /// <param name="orderInLayer"></param>
    /// <returns></returns>
    public int SetOrderInLayer(int orderInLayer)
    {
        // Returns the highest resulting order. Example: base orders 0 and 3 with orderInLayer 10
        // become 10 and 13, and 13 is returned. Because the running maximum starts at 0, an
        // all-negative result returns 0.
        int maxOrderInLayer = 0;
        for (int i = 0; i < mRendererList.Count; i++)
        {
            RendererInfo info = mRendererList[i];
            info.SetOrderInLayer(orderInLayer);

            if (maxOrderInLayer < info.OrderInLayer)
            {
                maxOrderInLayer = info.OrderInLayer;
            }
        }

        return maxOrderInLayer;
    }

    public override void SetSpeed(float speed)
    {
        if (mEffect != null)
        {
            // When slow is ignored, the argument is discarded and the battle master play speed is
            // used instead.
            if( mIgnoreSlow == false )
            {
                mEffect.speed = speed;
            }
            else
            {
                mEffect.speed = SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
            }
        }

        if (null != m_UvAnimControllers)
        {
            for (int i = 0; i < m_UvAnimControllers.Length; i++)
            {
                // The UV controllers follow the Animator's final speed rather than the argument.
                m_UvAnimControllers[i].SetSpeed(mEffect.speed);
            }
        }
    }

    public override void SetUvAnimation(bool isUvAnimation)
    {
        // 必要なければ何もしない
        if (isUvAnimation == false)
        {
            m_UvAnimControllers = null;
            return;
        }

        // UVアニメーションの制御クラスを取得
        m_UvAnimControllers = GetComponentsInChildren<UVAnimController>(true);
        if (null != m_UvAnimControllers)
        {
            for (int i = 0; i < m_UvAnimControllers.Length; i++)
            {
                m_UvAnimControllers[i].LoadParameter();
                if(mEffect != null)
                {
                    m_UvAnimControllers[i].SetSpeed(mEffect.speed);
                }
            }
        }
    }

    /// <summary>
    /// エフェクトの非/表示
    /// </summary>
    /// <param name="isVisible"></param>
    public override void SetVisible(bool isVisible)
    {

        m_IsVisible = isVisible;

        // Before Init there are no renderers, so the flag is only stored and PlayInternal applies
        // it later.
        if (mRendererList == null)
        {
            return;
        }

        for (int i = 0, length = mRendererList.Count; i < length; i++)
        {
            mRendererList[i].SetEnable(isVisible);
        }
    }

    /// <summary>
    /// エフェクトの再生処理
    /// </summary>
    /// <param name="delay">再生までの遅延秒数</param>
    /// <param name="delayIgnoreSlow">再生までの遅延秒数はスロウを無視する</param>
    /// <param name="animStartTimeRate">再生開始時間の割合</param>
    public override void Play(float delay = 0, bool delayIgnoreSlow = false, float animStartTimeRate = float.NegativeInfinity)
    {
        mDelay = delay;
        mDelayIgnoreSlow = delayIgnoreSlow;
        mAnimStartTimeRate = animStartTimeRate;
        // A delay of zero or less plays immediately; otherwise UpdateEffect starts playback once
        // the countdown reaches zero.
        if (mDelay <= 0f)
        {
            PlayInternal();
        }
    }

    private void PlayInternal()
    {

        mFired = true;

        SetVisible(m_IsVisible);
        mEffect.enabled = true;
        // Layer -1 and the stored start rate are passed straight to Animator.Play; the rate is
        // whatever the last Play call received.
        mEffect.Play(0, -1, mAnimStartTimeRate);

        if (m_OnPlayListener != null)
        {
            m_OnPlayListener();
        }
    }

    /// <summary>
    /// エフェクト更新
    /// </summary>
    public override void UpdateEffect()
    {
        float frameTime = Time.deltaTime;

        if (mFired == false)
        {
            // The check comes before the decrement, so playback starts on the first call after
            // mDelay reaches zero, not on the call that reaches it.
            if (mDelay <= 0f)
            {
                PlayInternal();
            }

            // スロウの影響を受けるかどうか
            if (!mDelayIgnoreSlow)
            {
                // Example: with SlowRate 0.5 and MasterPlaySpeed 1, each frame counts half, so a
                // 1-second delay takes 2 real seconds.
                frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.SlowRate;
            }
            // 必要なら再生速度を変更する
            frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;

            mDelay -= frameTime;
        }
        else
        {
            // スロウの影響を受けるかどうか
            if (!mDelayIgnoreSlow)
            {
                frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.SlowRate;
            }
            // 必要なら再生速度を変更する
            frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;

            // Walks backward so that RemoveAt does not skip the next entry; each listener fires
            // once and is then removed. Listener timing uses the same delay-slow flag as the start
            // delay.
            for (int i = m_OnDelayListenerList.Count - 1; i >= 0; i--)
            {
                if (m_OnDelayListenerList[i].DelayTime(frameTime))
                {
                    m_OnDelayListenerList[i].onDelayListener();

                    // 実行したら削除
                    m_OnDelayListenerList.RemoveAt(i);
                }
            }
        }

        // Runs in both branches, so a relative effect follows its observer even while it is still
        // waiting to play.
        UpdateTransform();
    }


    private void OnEndEffect()
    {
        if (mOnEndListener != null)
        {
            mOnEndListener(this);
        }
    }

    #region アニメーション用のパラメータ操作

    public void SetFloatParameter(int hash, float value)
    {
        mEffect.SetFloat(hash, value);
    }

    #endregion
}
