/*
 * Effect built as a plain prefab hierarchy with no Animator. Init collects its active renderers
 * and swaps their materials' shaders. Play marks the effect fired, either at once or after a delay
 * counted down in UpdateEffect. Once fired, UpdateEffect advances an elapsed time that is fed to
 * an optional update callback, and runs the timed DelayListeners. SetSpeed only sets a rate used
 * for elapsed time and the UV controllers. OnDestroy reports the end if the effect had fired, then
 * calls the destroy listener, then destroys the material copies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// エフェクトをアニメーションではなくプレハブで制作されている場合用のクラス
/// </summary>
public class EffectObjectInvoker : AbEffectInvoker
{
    /// <summary>再生までの遅延秒数</summary>
    private float mDelay;
    /// <summary>再生までの遅延秒数はスロウを無視する</summary>
    private bool mDelayIgnoreSlow;
    // エフェクト
    private GameObject mEffect;
    /// <summary>発動している状態かどうか</summary>
    private bool mFired;
    // エフェクトの固有ID
    public uint m_Index = 0;
    /// <summary>再生開始時に呼び出すリスナー</summary>
    private Action m_OnPlayListener;
    private Renderer[] m_RendererList;
    private bool m_IsVisible = true;
    /// <summary>指定した秒数後に実行するリスナー</summary>
    private List<DelayListener> m_OnDelayListenerList = new List<DelayListener>();
    /// <summary>更新処理</summary>
    private Action<EffectObjectInvoker, float> m_OnUpdateListener;
    /// <summary>経過時間</summary>
    private float m_ElapsedTime;
    /// <summary>マテリアルのインスタンス一覧</summary>
    private List<Material> m_MaterialList = new List<Material>();

    /// <summary>
    /// Applied only to elapsed time and the UV controllers; the delay countdowns use the battle
    /// slow rate and master play speed instead.
    /// </summary>
    private float m_SpeedRate = 1f;
    /// <summary>速度倍率</summary>
    public float SpeedRate { get { return m_SpeedRate; } }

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
        //エフェクトが終了する対応
        if (mFired == true)
        {
            // The end listener runs before the destroy listener, and only for an effect that
            // actually started.
            OnEndEffect();
        }
        OnDestroyEffect();

        for (int i = 0; i < m_MaterialList.Count; i++)
        {
            Material material = m_MaterialList[i];
            if (material != null)
            {
                Destroy(material);
            }
        }
    }

    /// <summary>
    /// エフェクト初期化
    /// エフェクトのレイヤー設定を行う
    /// </summary>
    /// <param name="effect"></param>
    public void Init(GameObject effect)
    {
        mEffect = effect;
        // Without the includeInactive flag, renderers under inactive objects are not collected;
        // unlike in EffectInvoker, these renderers are also not disabled during Init.
        m_RendererList = mEffect.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < m_RendererList.Length; i++)
        {
            foreach (Material material in m_RendererList[i].materials)
            {
                // Each renderer's materials are per-renderer instances, so they are kept for
                // destruction in OnDestroy.
                material.shader = ShaderConst.GetShader(material.shader.name);
                m_MaterialList.Add(material);
            }
        }
    }

    public void SetOnUpdateListener( Action<EffectObjectInvoker, float> onUpdaetListener )
    {
        m_OnUpdateListener = onUpdaetListener;
    }

    public override void SetOnPlayListener( Action onPlayListener )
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

    public override void SetSpeed(float speed)
    {
        m_SpeedRate = speed;


        if (null != m_UvAnimControllers)
        {
            for (int i = 0; i < m_UvAnimControllers.Length; i++)
            {
                m_UvAnimControllers[i].SetSpeed(m_SpeedRate);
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
                m_UvAnimControllers[i].SetSpeed(m_SpeedRate);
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

        // Before Init only the flag is stored; PlayInternal reapplies it when playback starts.
        if (m_RendererList == null)
        {
            return;
        }

        for (int i = 0, length = m_RendererList.Length; i < length; i++)
        {
            m_RendererList[i].enabled = isVisible;
        }
    }

    /// <summary>
    /// エフェクトの再生処理
    /// </summary>
    /// <param name="delay">再生までの遅延秒数</param>
    /// <param name="delayIgnoreSlow">再生までの遅延秒数はスロウを無視する</param>
    /// <param name="animStartTimeRate">このクラスでは使用しない</param>
    public override void Play(float delay = 0, bool delayIgnoreSlow = false, float animStartTimeRate = float.NegativeInfinity)
    {
        // The start-rate argument is ignored, since there is no Animator to position.
        mDelay = delay;
        mDelayIgnoreSlow = delayIgnoreSlow;
        if (mDelay <= 0f)
        {
            PlayInternal();
        }
    }

    private void PlayInternal()
    {

        mFired = true;

        // Reapplies the last visibility request at the moment playback starts.
        SetVisible(m_IsVisible);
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
            // Checked before the decrement, so the effect fires on the call after the delay runs
            // out.
            if (mDelay <= 0f)
            {
                PlayInternal();
            }

            // スロウの影響を受けるかどうか
            if (!mDelayIgnoreSlow)
            {
                frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.SlowRate;
            }
            // 必要なら再生速度を変更する
            frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;

            mDelay -= frameTime;
        }
        else
        {
            // 経過状況を進める
            m_ElapsedTime += SpeedRate * Time.deltaTime;
            // 更新処理が登録されているなら実行
            if (m_OnUpdateListener != null)
            {
                // Elapsed time grows by SpeedRate × Time.deltaTime, e.g. 0.032 for rate 2 and a
                // 0.016 s frame, regardless of slow rate and master speed. The callback receives
                // the running total.
                m_OnUpdateListener(this, m_ElapsedTime);
            }

            // スロウの影響を受けるかどうか
            if (!mDelayIgnoreSlow)
            {
                frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.SlowRate;
            }
            // 必要なら再生速度を変更する
            frameTime *= SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;

            // Same backward walk as in EffectInvoker: each due listener runs once and is then
            // removed.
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

        UpdateTransform();
    }

    /// <summary>
    /// エフェクトが終了したときに呼び出す
    /// 終了通知をする
    /// </summary>
    private void OnEndEffect()
    {
        if (mOnEndListener != null)
        {
            mOnEndListener(this);
        }
    }

    /// <summary>
    /// 経過時間を初期化
    /// </summary>
    public void ResetElapsedTime()
    {
        // Lets the update callback see time restart from zero; the fired state is not changed.
        m_ElapsedTime = 0.0f;
    }
}
