/*
 * Abstract base for effect objects. It stores the settings every effect kind shares: a unique id,
 * a sort order, a slow flag, end and destroy listeners, and UV animation controllers. Playback,
 * visibility, speed and per-frame update are left to subclasses. An effect is either placed once
 * at a fixed point or kept at a stored offset from an observer Transform, and UpdateTransform
 * reapplies that offset whenever it is called. The nested Builder is a fluent holder whose fields
 * mirror the invoker setters, and DelayListener is a countdown paired with a callback that
 * subclasses run during their update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクト用クラス
/// </summary>
public abstract class AbEffectInvoker : MonoBehaviour
{
    /// <summary>
    /// エフェクト終了時の通知
    /// </summary>
    protected Action<AbEffectInvoker> mOnEndListener = null;

    /// <summary>
    /// Called with no arguments by OnDestroyEffect; like the end listener this is a single slot, so
    /// a later setter call replaces the earlier listener and null clears it.
    /// </summary>
    protected Action mOnDestroyListener = null;

    /// <summary>エフェクトのソートレイヤーの番号</summary>
    public int SortLayerOrder { get; protected set; }
    /// <summary>エフェクトの固有ID</summary>
    private uint mId;
    /// <summary>
    /// Returns whatever was last passed to SetIndex and zero before that; uniqueness is not checked
    /// anywhere in this class.
    /// </summary>
    public uint Id { get { return mId; } }
    /// <summary>スロウに影響されないか</summary>
    protected bool mIgnoreSlow;

    #region 相対描画

    /// <summary>相対位置を計算する親Transform</summary>
    private Transform m_RelativeObserver;
    /// <summary>相対位置</summary>
    private Vector3 m_RelativePosition;

    #endregion // 相対描画

    /// <summary>
    /// Filled by a subclass's SetUvAnimation(true) and set back to null by SetUvAnimation(false);
    /// the SetSpeed implementations skip it while it is null.
    /// </summary>
    protected UVAnimController[] m_UvAnimControllers;

    /// <summary>
    /// スロウに影響されないかを設定
    /// </summary>
    public void SetIgnoreSlow(bool ignoreSlow)
    {
        // Only stored here; EffectInvoker.SetSpeed reads it to choose between its speed argument
        // and the battle master play speed.
        mIgnoreSlow = ignoreSlow;
    }
    /// <summary>
    /// ソートオーダーを設定
    /// </summary>
    /// <param name="sortOrder"></param>
    public void SetSortOrder(int sortOrder)
    {
        // Only recorded and exposed through SortLayerOrder; this class does not push the value to
        // any renderer.
        SortLayerOrder = sortOrder;
    }
    /// <summary>
    /// エフェクトが終了したときのアクションを登録します
    /// </summary>
    /// <param name="onEndListener"></param>
    public void SetOnEndListener(Action<AbEffectInvoker> onEndListener)
    {
        // Single slot: a new call replaces the previous listener rather than adding to it, and
        // passing null removes it.
        mOnEndListener = onEndListener;
    }

    public void SetOnDestroyListener(Action onDestroyListener)
    {
        mOnDestroyListener = onDestroyListener;
    }

    /// <summary>
    /// エフェクト用の固有IDを設定
    /// </summary>
    /// <param name="index"></param>
    public void SetIndex(uint index)
    {
        mId = index;
    }

    #region 描画

    /// <summary>
    /// エフェクトの再生処理
    /// </summary>
    /// <param name="delay">再生までの遅延秒数</param>
    /// <param name="delayIgnoreSlow">再生までの遅延秒数はスロウを無視する</param>
    /// <param name="animStartTimeRate">再生時間を指定、progress指定が-Infinityなら無視</param>
    public abstract void Play(float delay = 0f, bool delayIgnoreSlow = false, float animStartTimeRate = float.NegativeInfinity);

    /// <summary>
    /// エフェクトの非/表示
    /// </summary>
    /// <param name="isVisible"></param>
    public abstract void SetVisible(bool isVisible);

    public abstract void SetSpeed(float speed);

    public abstract void SetOnPlayListener(Action onPlayListener);

    /// <summary>
    /// Implementations copy the entries into their own list, so the caller may clear its list
    /// afterwards, but the DelayListener objects and their remaining time are shared with it.
    /// </summary>
    public abstract void SetOnDelayListenerList(List<DelayListener> onDelayListenerList);

    /// <summary>
    /// Passing false drops any controllers; passing true looks them up among the children and loads
    /// their parameters.
    /// </summary>
    public abstract void SetUvAnimation(bool isUvAnimation);

    #endregion // 描画

    #region 相対描画

    /// <summary>
    /// Anchors on the observer's current world position, so the stored relative position reduces to
    /// just the offset and the effect sits at observer + offset.
    /// </summary>
    public void SetRelativePosition(Transform relativeObserver, Vector3 offset)
    {
        SetRelativePosition(relativeObserver, relativeObserver.GetWorldPos(), offset);
    }

    /// <summary>
    /// 相対位置を設定
    /// </summary>
    /// <param name="relativeObserver"></param>
    public void SetRelativePosition(Transform relativeObserver, Vector3 position, Vector3 offset)
    {
        // 相対位置を計算も可能です
        Vector3 observerPosition = relativeObserver.GetWorldPos();
        // Example: observer at (1,0,0), position (3,0,0), offset (0,1,0) gives (2,1,0), so the
        // effect starts at (3,1,0) and moves to (7,1,0) once the observer reaches (5,0,0).
        Vector3 localPosition = (position - observerPosition) + offset;

        // 保持
        m_RelativeObserver = relativeObserver;
        m_RelativePosition = localPosition;
        // 設定
        SetPosition(m_RelativeObserver.GetWorldPos(), m_RelativePosition);
    }

    /// <summary>
    /// Clears the observer so UpdateTransform stops following it; the effect is placed once at
    /// position + offset.
    /// </summary>
    public void SetAbsolutePosition(Vector3 position, Vector3 offset)
    {
        m_RelativeObserver = null;
        SetPosition(position, offset);
    }

    /// <summary>
    /// 位置更新
    /// </summary>
    public void UpdateTransform()
    {
        // 相対位置を更新
        if (m_RelativeObserver != null)
        {
            // Reapplied on every call so the effect tracks a moving observer; after absolute
            // placement the observer is null and the position is left untouched.
            SetPosition(m_RelativeObserver.GetWorldPos(), m_RelativePosition);
        }
    }

    /// <summary>
    /// 位置を設定
    /// </summary>
    /// <param name="position"></param>
    private void SetPosition(Vector3 position, Vector3 offset)
    {
        // The offset is added as a world-space vector, so the observer's rotation and scale have
        // no effect on it.
        position += offset;
        this.transform.SetPos(position);
    }

    #endregion // 相対描画

    /// <summary>
    /// 更新ロジック
    /// </summary>
    public abstract void UpdateEffect();

    //オブジェクト破棄
    protected void OnDestroyEffect()
    {
        // Does nothing when no listener is set; both subclasses call this from their Unity
        // OnDestroy.
        if (mOnDestroyListener != null)
        {
            mOnDestroyListener();
        }
    }

    /// <summary>構築クラス</summary>
    public class Builder
    {
        /// <summary>
        /// Starts from the same defaults that Clear restores, so a new builder and a cleared,
        /// reused one are equivalent.
        /// </summary>
        public Builder()
        {
            Clear();
        }

        /// <summary>
        /// Records which position setter was called last; None means neither has been called since
        /// Clear.
        /// </summary>
        public enum eTargetType
        {
            /// <summary>指定なし</summary>
            None,

            /// <summary>相対座標指定</summary>
            Relative,

            /// <summary>絶対座標指定</summary>
            Absolute,
        }

        //生成するエフェクトのコード
        private int m_Code;
        public int code { get { return m_Code; } }

        /// <summary>描画順ソートレイヤー</summary>
        private eEffectSortLayer m_SortLayer;
        /// <summary>
        /// Defaults to eEffectSortLayer.Attack after Clear.
        /// </summary>
        public eEffectSortLayer sortLayer { get { return m_SortLayer; } }

        /// <summary>指定する座標の種類</summary>
        private eTargetType m_TargetType;
        public eTargetType targetType { get { return m_TargetType; } }
        /// <summary>相対座標指定用のTransform</summary>
        private Transform m_RelativeObserver;
        /// <summary>
        /// Non-null only after SetRelativePosition; SetAbsolutePosition and Clear both reset it to
        /// null.
        /// </summary>
        public Transform relativeObserver { get { return m_RelativeObserver; } }
        /// <summary>生成座標</summary>
        private Vector3 m_Position;
        public Vector3 position { get { return m_Position; } }
        /// <summary>生成座標の補正分</summary>
        private Vector3 m_Offset;
        public Vector3 offset { get { return m_Offset; } }
        /// <summary>回転</summary>
        private Vector3 m_Rotation;
        public Vector3 rotation { get { return m_Rotation; } }
        /// <summary>拡大率</summary>
        private Vector3 m_Scale;
        /// <summary>
        /// Defaults to Vector3.one, unlike the other vectors, so an unset scale is identity rather
        /// than zero.
        /// </summary>
        public Vector3 scale { get { return m_Scale; } }

        /// <summary>再生までの遅延秒数</summary>
        private float m_Delay;
        public float delay { get { return m_Delay; } }
        /// <summary>再生までの遅延秒数はスロウを無視する</summary>
        private bool m_DelayIgnoreSlow;
        public bool delayIgnoreSlow { get { return m_DelayIgnoreSlow; } }
        /// <summary>スロウに影響を受けないかどうか</summary>
        private bool m_IgnoreSlow;
        public bool ignoreSlow { get { return m_IgnoreSlow; } }
        /// <summary>演出開始時に呼び出すリスナー</summary>
        private Action m_OnPlayListener;
        public Action onPlayListener { get { return m_OnPlayListener; } }
        /// <summary>ループ再生かどうか</summary>
        private bool m_IsLoop;
        public bool isLoop { get { return m_IsLoop; } }
        /// <summary>遅延秒数後に実行するリスナー</summary>
        private List<DelayListener> m_OnDelayListenerList = new List<DelayListener>();
        /// <summary>
        /// Returns the live list rather than a copy, so Clear and AddOnDelayListener change the
        /// same instance the caller holds.
        /// </summary>
        public List<DelayListener> onDelayListenerList { get { return m_OnDelayListenerList; } }
        private Action m_OnDestroyListener;
        public Action onDestroyListener { get { return m_OnDestroyListener; } }
        //エフェクト開始時の再生座標割合
        private float m_AnimStartTimeRate;
        /// <summary>
        /// Negative infinity after Clear, the value Play treats as "no start time given".
        /// </summary>
        public float animStartTimeRate { get { return m_AnimStartTimeRate; } }
        /// <summary>UVアニメーションを利用するか</summary>
        private bool m_IsUvAnimation;
        public bool isUvAnimation { get { return m_IsUvAnimation; } }

        /// <summary>パラメータのクリア</summary>
        public virtual void Clear()
        {
            m_Code = 0;
            m_SortLayer = eEffectSortLayer.Attack;
            m_TargetType = eTargetType.None;
            m_RelativeObserver = null;
            m_Position = Vector3.zero;
            m_Offset = Vector3.zero;
            m_Rotation = Vector3.zero;
            m_Scale = Vector3.one;
            m_Delay = 0f;
            m_DelayIgnoreSlow = false;
            m_IgnoreSlow = false;
            m_OnPlayListener = null;
            m_OnDestroyListener = null;
            m_IsLoop = false;
            // Empties the list in place instead of replacing it; invokers that have already copied
            // its entries keep them.
            m_OnDelayListenerList.Clear();
            m_AnimStartTimeRate = float.NegativeInfinity;
            m_IsUvAnimation = false;
        }

        /// <summary>エフェクトコードの設定</summary>
        public Builder SetCode(int code)
        {
            m_Code = code;
            return this;
        }
        /// <summary>ソートレイヤーの設定</summary>
        public Builder SetSortLayer(eEffectSortLayer sortLayer)
        {
            m_SortLayer = sortLayer;
            return this;
        }
        /// <summary>相対座標指定用の情報の設定</summary>
        public Builder SetRelativePosition(Transform relativeObserver, Vector3 offset)
        {
            // Anchors on the observer's current world position, so the relative part becomes just
            // the offset.
            return SetRelativePosition(relativeObserver, relativeObserver.GetWorldPos(), offset);
        }

        /// <summary>相対座標指定用の情報の設定</summary>
        public Builder SetRelativePosition(Transform relativeObserver, Vector3 position, Vector3 offset)
        {
            // Both position setters overwrite each other's fields; whichever is called last
            // decides targetType.
            m_TargetType = eTargetType.Relative;
            m_RelativeObserver = relativeObserver;
            m_Position = position;
            m_Offset = offset;
            return this;
        }
        /// <summary>絶対座標指定用の情報の設定</summary>
        public Builder SetAbsolutePosition(Vector3 position, Vector3 offset)
        {
            m_TargetType = eTargetType.Absolute;
            // Cleared so that an observer from an earlier SetRelativePosition call does not
            // linger.
            m_RelativeObserver = null;
            m_Position = position;
            m_Offset = offset;
            return this;
        }
        /// <summary>回転の設定</summary>
        public Builder SetRotation(Vector3 rotation)
        {
            m_Rotation = rotation;
            return this;
        }
        /// <summary>拡大率の設定</summary>
        public Builder SetScale(Vector3 scale)
        {
            m_Scale = scale;
            return this;
        }
        /// <summary>再生までの遅延秒数の設定</summary>
        public Builder SetDelay(float delay)
        {
            m_Delay = delay;
            return this;
        }
        /// <summary>再生までの遅延秒数はスロウを無視する</summary>
        public Builder SetDelayIgnoreSlow(bool delayIgnoreSlow)
        {
            m_DelayIgnoreSlow = delayIgnoreSlow;
            return this;
        }
        /// <summary>スロウを受けないかどうかの設定</summary>
        public Builder SetIgnoreSlow(bool ignoreSlow)
        {
            m_IgnoreSlow = ignoreSlow;
            return this;
        }
        /// <summary>演出開始時コールバックの設定</summary>
        public Builder SetOnPlayListener(Action onPlayListener)
        {
            m_OnPlayListener = onPlayListener;
            return this;
        }
        /// <summary>演出終了時コールバックの設定</summary>
        public Builder SetOnDestroyListener(Action onDestroyListener)
        {
            m_OnDestroyListener = onDestroyListener;
            return this;
        }
        /// <summary>ループ再生かどうかの設定</summary>
        public Builder SetLoop(bool isLoop)
        {
            m_IsLoop = isLoop;
            return this;
        }
        /// <summary>遅延秒数後に実行するリスナーを追加</summary>
        public Builder AddOnDelayListener(float delay, Action onDelayListener)
        {
            // Appends without checking for duplicates; each call creates a new DelayListener with
            // its own countdown.
            m_OnDelayListenerList.Add(new DelayListener(delay, onDelayListener));
            return this;
        }

        /// <summary>演出開始時の再生割合の設定</summary>
        public Builder SetAnimStartTimeRate(float animStartTimeRate)
        {
            m_AnimStartTimeRate = animStartTimeRate;
            return this;
        }

        /// <summary>動的にUVアニメーションをつけるかどうか</summary>
        public Builder SetUvAnimation(bool isUvAnimation)
        {
            m_IsUvAnimation = isUvAnimation;
            return this;
        }
    }

    /// <summary>
    /// A countdown paired with a callback. DelayTime changes the remaining time in place, so every
    /// list holding the same instance sees the same remaining time.
    /// </summary>
    public class DelayListener
    {
        private float m_Delay;
        private Action m_OnDelayListener;

        public DelayListener(float _delay, Action _onDelayListener)
        {
            m_Delay = _delay;
            m_OnDelayListener = _onDelayListener;
        }

        //指定した秒数後に実行するリスナー用の残時間
        public float delay
        {
            // This is the remaining time, not the original delay: it shrinks with each DelayTime
            // call and can go negative.
            get { return m_Delay; }
        }

        //指定した秒数後に実行するリスナー
        public Action onDelayListener
        {
            get { return m_OnDelayListener; }
        }

        /// <summary>
        /// Subtracts frameTime and reports whether the time has run out. Example: a delay of 0.5
        /// with frames of 0.25 returns false, then true. It keeps returning true on later calls,
        /// which is why the update loops remove an entry once it has fired.
        /// </summary>
        public bool DelayTime(float frameTime)
        {
            m_Delay -= frameTime;
            return m_Delay <= 0f;
        }
    }
}
