/*
 * Rising command balloon that animates itself frame by frame once its owner calls UpdateData.
 * CreateObject instantiates the Battle/CommandBalloon prefab, and the base Show calls OnShow,
 * which resets alpha, scale and position, applies the side's material and sprite, and enters
 * ShowRising. UpdateData then moves it up to DISMISS_LINE, holds it for STOPPING_COUNT move
 * counts, fades it over DISMISS_TIME and calls DismissImmediate. Cancel switches to a faster fade
 * that also shrinks the balloon, then plays an effect and dismisses the balloon when that effect
 * ends.
 */
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityUI;

/// <summary>
/// コマンド宣言の吹き出し
/// </summary>
public class CommandBalloon : BaseCommandBalloon
{
    /// <summary>
    /// Initial upward step; each move count multiplies it by 0.72 before applying it. From y 0 the
    /// steps run 0.356, 0.257, 0.185, 0.133, 0.096 and so on, until they fall below
    /// LIMIT_MOVE_VECTOR, which then holds them at 0.03 until the root reaches DISMISS_LINE.
    /// </summary>
    private static readonly Vector3 MOVE_VECTOR = new Vector3(0, 0.495f, 0);
    private static readonly float DECREASE_RATE_MOVE_VECTOR = 0.28f;
    private static readonly float LIMIT_MOVE_VECTOR = 0.03f;
    private static readonly float DISMISS_LINE = 1.4f;
    /// <summary>
    /// Hold length in BattleManager move counts, which AddElapsedTime adds once per UpdateData
    /// call.
    /// </summary>
    private static readonly int STOPPING_COUNT = (int)(24 * TorokkoConst.BASE_MOVE_COUNT);

    private static readonly float MAX_SCALE = 0.84f;
    private static readonly Vector3 MAX_SCALE_VECTOR = new Vector3(MAX_SCALE, MAX_SCALE, MAX_SCALE);

    /// <summary>
    /// Seconds for alpha to fall from 1 to 0 at a MasterPlaySpeed of 1; at 60 frames per second
    /// each frame removes about 0.042, so the fade takes about 24 frames. CANCEL_TIME works the
    /// same way and takes about 6 frames.
    /// </summary>
    private static readonly float DISMISS_TIME = 0.4f;

    private static readonly float CANCEL_TIME = 0.1f;
    /// <summary>
    /// Scale reached when a cancel fade hits alpha 0; Vector3.Lerp clamps its factor, so a negative
    /// alpha still yields this scale.
    /// </summary>
    private static readonly Vector3 CANCEL_END_SCALE = new Vector3(0.5f, 0.5f, 1);

    /// <summary>
    /// 現在のアニメの状態
    /// </summary>
    public enum eState
    {
        /// <summary> 初期化 </summary>
        Init,
        /// <summary> 表示・吹き出しが浮かぶ  </summary>
        ShowRising,
        /// <summary> 表示・吹き出しが浮いている  </summary>
        ShowStopping,
        /// <summary> 非表示にする </summary>
        Dismiss,
        /// <summary> 非表示になった </summary>
        Dismissing,
        /// <summary> キャンセルされる </summary>
        Cancel,
        /// <summary> キャンセルになった </summary>
        Canceling
    }

    /// <summary>
    /// Indexed with the materialIndex the base class derives from the atlas arrays, so each
    /// material array must match its atlas array in order and length.
    /// </summary>
    [SerializeField]
    private Material[] m_MyMaterialArray;       // 味方の時に使うマテリアル
    [SerializeField]
    private Material[] m_EnemyMaterialArray;    // 敵の時に使うマテリアル
    [SerializeField]
    private Material[] m_YamiMaterialArray;     // モブ＝闇討ちの時に使うマテリアル

    [SerializeField]
    protected SpriteRenderer m_Foreground;              // 前景のスプライト
    private eState mState;                              // 現在の表示状態
    /// <summary>
    /// Recorded in OnShow from TimeManager and exposed through properties.
    /// </summary>
    private float mActivateTime;                        // 表示時の時間
    private int m_ActivateFrame;                        // 表示時のフレーム
    private Vector3 mMoveVector;                        // 徐々に移動していく量
    private int mAnimationElapsedCount;                 // アニメーションの経過カウント
    private int mId;                                    // ID

    [SerializeField]
    private Transform m_Root;                           // アニメーションする親
    /// <summary>
    /// Current sprite alpha, written only by SetSpritesAlpha; the Dismiss and Cancel fades subtract
    /// from it on each call and may take it below 0.
    /// </summary>
    private float m_Alpha;                              // 現在のアルファ
    [SerializeField]
    protected SpriteRenderer[] m_Sprites;               // アルファ変更するスプライト

    /// <summary>
    /// 表示状態
    /// </summary>
    public eState state
    {
        get
        {
            return mState;
        }
    }
    /// <summary>
    /// 表示時の時間
    /// </summary>
    public float ActivateTime
    {
        get
        {
            return mActivateTime;
        }
    }
    /// <summary>
    /// 表示時のフレーム
    /// </summary>
    public int activateFrame
    {
        get
        {
            return m_ActivateFrame;
        }
    }
    /// <summary>
    /// ソートオーダー
    /// </summary>
    public int SortingOrder
    {
        get
        {
            // Sorting order is read from and written to the foreground only; without a foreground,
            // reads give 0 and writes are dropped.
            if (m_Foreground == null)
            {
                return 0;
            }
            return m_Foreground.sortingOrder;
        }
        set
        {
            if (m_Foreground != null)
            {
                m_Foreground.sortingOrder = value;
            }
        }
    }
    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
        get
        {
            return mId;
        }
    }
    protected override GameObject rootCommandIcon
    {
        get
        {
            // Makes the base CheckBlind hide the foreground sprite when the balloon becomes blind.
            return m_Foreground.gameObject;
        }
    }

    /// <summary>
    /// 作成する
    /// </summary>
    public static CommandBalloon CreateObject()
    {
        var prefab = Resources.Load<CommandBalloon>("Battle/CommandBalloon");
        return Instantiate(prefab);
    }

    /// <summary>
    /// IDを設定する
    /// </summary>
    public void SetId(int id)
    {
        mId = id;
    }

    /// <summary>
    /// 状態を初期化する
    /// </summary>
    private void Init()
    {
        mState = eState.Init;

        SetSpritesAlpha(1f);

        // Scale 0 keeps the balloon invisible until the first ShowRising update sets MAX_SCALE.
        m_Root.SetScale(0);
        mMoveVector = MOVE_VECTOR;
    }

    /// <summary>
    /// スプライトの表示を設定する
    /// </summary>
    protected override void OnShow(AlphaSplitAtlas atlas, string spriteName, int materialIndex)
    {
        Init();

        // Each show restarts the rise from the root's origin, with the fresh step that Init set.
        m_Root.SetPos(Vector3.zero);

        Material mat = null;
        if (isMob)
        {
            mat = m_YamiMaterialArray[materialIndex];
        }
        else if (isMyTeam)
        {
            mat = m_MyMaterialArray[materialIndex];
        }
        else
        {
            mat = m_EnemyMaterialArray[materialIndex];
        }

        m_Foreground.material = mat;

        m_Foreground.sprite = atlas.GetSprite(spriteName);

        mActivateTime = TimeManager.realtimeSinceStartup;
        m_ActivateFrame = TimeManager.frameCount;

        mState = eState.ShowRising;
    }

    /// <summary>
    /// コマンドのポジションを計算する
    /// </summary>
    public void UpdateData()
    {
        // Must be called once per frame by the owner; Canceling, Dismissing and Init do nothing
        // here.
        switch (mState)
        {
            case eState.ShowRising:
                m_Root.SetScale(MAX_SCALE);
                // Several move steps may run in one call when BattleManager reports a moveCount
                // above 1, so the rise keeps pace with the battle speed.
                int moveCount = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
                for (int i = 0; i < moveCount; ++i)
                {
                    mMoveVector *= (1f - DECREASE_RATE_MOVE_VECTOR);

                    if (mMoveVector.y < LIMIT_MOVE_VECTOR)
                    {
                        mMoveVector.y = LIMIT_MOVE_VECTOR;
                    }

                    if (m_Root.GetPosY() - mMoveVector.y > DISMISS_LINE)
                    {
                        mMoveVector.y = DISMISS_LINE - m_Root.GetPosY();
                    }
                    m_Root.AddPos(mMoveVector);
                }

                // Reaching the line ends the rise and starts counting the hold from 0.
                if (m_Root.GetPosY() >= DISMISS_LINE)
                {
                    mState = eState.ShowStopping;
                    ResetElapsedCount();
                }
                break;
            case eState.ShowStopping:
                AddElapsedTime();
                if (mAnimationElapsedCount >= STOPPING_COUNT)
                {
                    ResetElapsedCount();
                    mState = eState.Dismiss;
                }
                break;
            case eState.Cancel:
                // The new alpha comes from m_Alpha, which OnUpdateDismissAnimation then stores, so
                // the next call continues from it; the scale shrinks from MAX_SCALE toward
                // CANCEL_END_SCALE as alpha falls.
                float cancelAlpha = m_Alpha - (TimeManager.deltaTime / CANCEL_TIME) * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
                Vector3 scale = Vector3.Lerp(CANCEL_END_SCALE, MAX_SCALE_VECTOR, cancelAlpha);
                m_Root.SetScale(scale);
                OnUpdateDismissAnimation(cancelAlpha);
                // Checked after the update, so the state changes on the same call that takes alpha
                // to 0 or below.
                if (m_Alpha <= 0)
                {
                    m_Root.SetScale(1);
                    // Own-team balloons and other balloons play different effect codes.
                    int code = isMyTeam ? 24 : 25;
                    EffectInvoker effect = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                        SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(code)
                        .SetSortLayer(eEffectSortLayer.CommandBalloonEffect)
                        .SetRelativePosition(m_Root.transform, Vector3.zero));
                    // The balloon stays in Canceling, doing nothing, until this end callback stops
                    // the effect and dismisses it.
                    effect.SetOnEndListener(e =>
                    {
                        SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(effect);
                        DismissImmediate();
                    });
                    mState = eState.Canceling;
                }
                break;
            case eState.Canceling:
                break;
            case eState.Dismiss:
                // The same fade as Cancel, but over DISMISS_TIME and without scaling.
                float alpha = m_Alpha - (TimeManager.deltaTime / DISMISS_TIME) * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
                OnUpdateDismissAnimation(alpha);
                if (m_Alpha <= 0)
                {
                    // Dismissing is set before DismissImmediate so later UpdateData calls do
                    // nothing.
                    mState = eState.Dismissing;
                    DismissImmediate();
                }
                break;
            case eState.Dismissing:
                break;
        }
    }

    /// <summary>
    /// 内部時間を追加する
    /// </summary>
    private void AddElapsedTime()
    {
        mAnimationElapsedCount += SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
    }

    /// <summary>
    /// 内部時間をリセットする
    /// </summary>
    private void ResetElapsedCount()
    {
        mAnimationElapsedCount = 0;
    }

    /// <summary>
    /// 破棄中にアニメーションする
    /// </summary>
    private void OnUpdateDismissAnimation(float alpha)
    {
        SetSpritesAlpha(alpha);
    }
    /// <summary>
    /// ワールドポジションを返す
    /// </summary>
    public Vector3 GetWorldPosition()
    {
        return (m_Foreground.transform.GetWorldPos());
    }

    /// <summary>
    /// キャンセルする
    /// </summary>
    public void Cancel()
    {
        // Takes effect on the next UpdateData call, from whatever state and alpha the balloon has.
        mState = eState.Cancel;
    }

    private void SetSpritesAlpha(float alpha)
    {
        m_Alpha = alpha;
        for (int i = 0; i < m_Sprites.Length; i++)
        {
            Color color = m_Sprites[i].color;
            color.a = alpha;
            m_Sprites[i].color = color;
        }
    }
}
