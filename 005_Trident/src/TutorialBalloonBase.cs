/*
 * Lays out and animates a tutorial speech balloon. Show sizes the background to the text and
 * places the pointer and its shadow on the side named by eTutorialBalloonPosition. After a delay
 * it enables the Animator, which Awake disabled, and plays its default state. Close waits its own
 * delay and fires the Close trigger; OnClose hands the balloon to the listener given to Close,
 * once. Delays are counted with TimeManager.deltaTime, and OnDestroy stops any delay still
 * pending.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBalloonBase : MonoBehaviour
{
    /// <summary>　Animator Close </summary>
    private static readonly int ANIMATOR_CLOSE_HASH = Animator.StringToHash("Close");
    /// <summary>Background更新時に 足りないぶんのサイズ</summary>
    private const float BACKGROUND_PARTS_PLUS = 3f;
    /// <summary>Background更新時に 足りないぶんのサイズ</summary>
    private const float BG_WIDTH_DIFF = 46f;
    /// <summary>
    /// Width and height margins added to the text's preferred size to get the background size; for
    /// example, text of 200×40 gives a 246×77 background.
    /// </summary>
    private const float BG_HEIGHT_DIFF = 37f;


    /// <summary> Text </summary>
    [SerializeField]
    protected Text m_Text = null;
    /// <summary> Animator </summary>
    [SerializeField]
    protected Animator m_Animator = null;
    /// <summary> Background </summary>
    [SerializeField]
    private HorizontalLayoutGroup m_BgLayouts = null;
    /// <summary> Background </summary>
    [SerializeField]
    private RectTransform m_Background = null;
    /// <summary> Opening (風船部分のmesh)</summary>
    [SerializeField]
    private RectTransform m_OpeningBalloon = null;
    /// <summary> Opening (風船部分のmesh)</summary>
    [SerializeField]
    private RectTransform m_OpeningBalloonShadow = null;
    /// <summary> CanvasGroup </summary>
    [SerializeField]
    protected CanvasGroup m_CanvasGroup = null;

    /// <summary>キャッシュトランスフォーム.</summary>
    private RectTransform m_CachedTransform;

    private Coroutine m_Coroutine;
    /// <summary>閉じたときのコールバック</summary>
    private Action<TutorialBalloonBase> m_OnCloseListener;
    /// <summary>開くコルーチン</summary>
    protected Coroutine m_ShowCoroutine = null;
    /// <summary>閉じるコルーチン</summary>
    protected Coroutine m_CloseCoroutine = null;



    /// <summary>
    /// This is null when m_BgLayouts is unassigned; SetDisplayObject uses it without a check, so
    /// the layout group has to be assigned before Show.
    /// </summary>
    private RectTransform RectBgLayout { get { return this.m_BgLayouts == null ? null : this.m_BgLayouts.gameObject.GetRectTransform(); } }
    /// <summary>キャッシュトランスフォーム.</summary>
    public RectTransform CachedTransform
    {
        get
        {
            if (this.m_CachedTransform == null)
            {
                this.m_CachedTransform = this.GetRectTransform();
            }
            return this.m_CachedTransform;
        }
    }


    /// <summary>
    /// 初回実行 .
    /// </summary>
    private void Awake()
    {
        m_Animator.enabled = false;
    }

    /// <summary>
    /// Stops any show or close delay still pending and clears their handles.
    /// </summary>
    private void OnDestroy()
    {
        if (this.m_ShowCoroutine != null)
        {
            this.StopCoroutine(this.m_ShowCoroutine);
            this.m_ShowCoroutine = null;
        }
        if (this.m_CloseCoroutine != null)
        {
            this.StopCoroutine(this.m_CloseCoroutine);
            this.m_CloseCoroutine = null;
        }
    }

    /// <summary>
    /// 表示する.
    /// </summary>
    public void Show(float delay)
    {
        // Replays the open animation after the delay without redoing the layout. Calling again
        // before the first delay ends replaces the stored handle, while the earlier coroutine
        // keeps running.
        this.m_ShowCoroutine = this.StartCoroutine(this.Wait(delay, () =>
        {
            this.m_Animator.enabled = true;
            this.m_Animator.Play(0);
            this.m_ShowCoroutine = null;
        }));
    }

    /// <summary>
    /// Balloon表示.
    /// </summary>
    public void Show(string text, eTutorialBalloonPosition position, float pivot, float delay, TextAnchor textAnchor = TextAnchor.UpperLeft, bool isShow = true)
    {
        this.SetText(text, textAnchor);

        // The balloon is made fully transparent while the layout is applied; this class never
        // raises the alpha again itself.
        m_CanvasGroup.alpha = 0;
        Vector3 angle = Vector3.zero;
        Vector2 arrowPosition = Vector2.zero;
        Vector2 anchorMin = Vector2.zero;
        Vector2 anchorMax = Vector2.one;
        Vector2 pivotPos = Vector2.zero;
        Vector2 bgPosition = Vector2.zero;

        // Each side rotates the pointer, anchors the pointer and background at the opposite edge's
        // midpoint, and uses pivot to slide the background along that edge. For example, Left
        // anchors at (1, 0.5) with x pivot 1, so the background extends leftwards from the anchor,
        // shifted 35 units further left.
        switch (position)
        {
            case eTutorialBalloonPosition.Left:
                angle.z = 90f;
                arrowPosition.x = 9f;
                // The pointer offset along the edge follows the pivot: (pivot − 0.5) times the
                // text height plus vertical padding, minus the background's y. For example, pivot
                // 0.75 with a height of 40 and padding of 10 + 10 gives 0.25 × 60 = 15, less the
                // background y.
                arrowPosition.y = ((pivot - 0.5f) * (m_Text.rectTransform.sizeDelta.y + m_BgLayouts.padding.top + m_BgLayouts.padding.bottom)) - this.m_Background.GetPosY();
                anchorMin = new Vector2(1, 0.5f);
                anchorMax = new Vector2(1, 0.5f);
                pivotPos.x = 1f;
                pivotPos.y = pivot;
                bgPosition.x = -35f;
                bgPosition.y = 0f;
                break;
            case eTutorialBalloonPosition.Right:
                angle.z = -90f;
                arrowPosition.x = -9f;
                arrowPosition.y = ((pivot - 0.5f) * (m_Text.rectTransform.sizeDelta.y + m_BgLayouts.padding.top + m_BgLayouts.padding.bottom)) - this.m_Background.GetPosY();
                anchorMin = new Vector2(0f, 0.5f);
                anchorMax = new Vector2(0f, 0.5f);
                pivotPos.x = 0f;
                pivotPos.y = pivot;
                bgPosition.x = 35f;
                bgPosition.y = 0f;
                break;
            case eTutorialBalloonPosition.Bottom:
                angle.z = 180f;
                // Bottom and Top apply the same formula along x, using the text width and
                // horizontal padding.
                arrowPosition.x = ((pivot - 0.5f) * (m_Text.rectTransform.sizeDelta.x + m_BgLayouts.padding.right + m_BgLayouts.padding.left)) - this.m_Background.GetPosX();
                arrowPosition.y = 9f;
                anchorMin = new Vector2(0.5f, 1f);
                anchorMax = new Vector2(0.5f, 1f);
                pivotPos.x = pivot;
                pivotPos.y = 1f;
                bgPosition.x = 0f;
                bgPosition.y = -29f;
                break;
            case eTutorialBalloonPosition.Top:
                angle.z = 0f;
                arrowPosition.x = ((pivot - 0.5f) * (m_Text.rectTransform.sizeDelta.x + m_BgLayouts.padding.right + m_BgLayouts.padding.left)) - this.m_Background.GetPosX();
                arrowPosition.y = -9f;
                anchorMin = new Vector2(0.5f, 0f);
                anchorMax = new Vector2(0.5f, 0f);
                pivotPos.x = pivot;
                pivotPos.y = 0f;
                bgPosition.x = 0f;
                bgPosition.y = 24f;
                break;
            // Center hides the pointer and its shadow and leaves angle and offset at zero; no
            // other case reactivates them, so a reused instance stays pointerless.
            case eTutorialBalloonPosition.Center:
                this.m_OpeningBalloon.gameObject.SetActive(false);
                this.m_OpeningBalloonShadow.gameObject.SetActive(false);
                anchorMin = new Vector2(0.5f, 0.5f);
                anchorMax = new Vector2(0.5f, 0.5f);
                pivotPos.x = 0.5f;
                pivotPos.y = 0.5f;
                bgPosition = Vector2.zero;
                break;
            // An unlisted value keeps anchors (0,0)–(1,1), which stretch across the parent, with
            // pivot, rotation and offsets all at zero.
            default:
                break;
        }

        this.SetDisplayObject(angle, arrowPosition, anchorMin, anchorMax, pivotPos, bgPosition);

        // With isShow false the balloon is laid out but the Animator stays disabled; Show(float)
        // can start it later.
        if (isShow)
        {
            this.m_ShowCoroutine = this.StartCoroutine(this.Wait(delay, () =>
            {
                this.m_Animator.enabled = true;
                this.m_Animator.Play(0);
                this.m_ShowCoroutine = null;
            }));
        }
    }

    /// <summary>
    /// テキストを設定.
    /// </summary>
    private void SetText(string text, TextAnchor textAnchor = TextAnchor.UpperLeft)
    {
        this.m_Text.text = text;

        // 今は改行コードが入っていない前提.
        this.m_Text.rectTransform.sizeDelta = new Vector2(m_Text.preferredWidth, m_Text.preferredHeight);

        // preferredHeightが実際より少ない高さになるので、もう一度更新.
        this.m_Text.rectTransform.sizeDelta = new Vector2(m_Text.preferredWidth, m_Text.preferredHeight);
        this.m_Background.SetWidth(m_Text.preferredWidth + BG_WIDTH_DIFF);
        this.m_Background.SetHeight(m_Text.preferredHeight + BG_HEIGHT_DIFF);

        float harfWidth = (this.m_Background.GetWidth() / 2f);
        if (harfWidth > BACKGROUND_PARTS_PLUS)
        {
            harfWidth += BACKGROUND_PARTS_PLUS;
        }
        float harfHeight = (this.m_Background.GetHeight() / 2f);
        if (harfHeight > BACKGROUND_PARTS_PLUS)
        {
            harfHeight += BACKGROUND_PARTS_PLUS;
        }

        this.m_Text.alignment = textAnchor;
    }

    /// <summary>
    /// 背景のパーツサイズを設定.
    /// </summary>
    private void SetBgPartsSize(RectTransform bgParts, eBackGroundType type, float width, float height)
    {
        // TopRight and BottomLeft parts swap width and height; every other value, Num included,
        // takes them as given.
        switch (type)
        {
            case eBackGroundType.TopLeft:
            case eBackGroundType.BottomRight:
                bgParts.SetWidth(width);
                bgParts.SetHeight(height);
                break;
            case eBackGroundType.TopRight:
            case eBackGroundType.BottomLeft:
                bgParts.SetWidth(height);
                bgParts.SetHeight(width);
                break;
            default:
                bgParts.SetWidth(width);
                bgParts.SetHeight(height);
                break;
        }
    }

    /// <summary>
    /// 矢印と背景の表示位置を設定する.
    /// </summary>
    private void SetDisplayObject(Vector3 angle, Vector2 arrowPosition, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot, Vector2 position)
    {
        // The pointer and shadow get identical rotation, anchors and offset so the shadow tracks
        // the pointer; the background layout gets the same anchors with its own pivot and offset.
        this.m_OpeningBalloon.localEulerAngles = angle;
        this.m_OpeningBalloon.anchorMin = anchorMin;
        this.m_OpeningBalloon.anchorMax = anchorMax;
        this.m_OpeningBalloon.anchoredPosition = arrowPosition;
        this.m_OpeningBalloonShadow.localEulerAngles = angle;
        this.m_OpeningBalloonShadow.anchorMin = anchorMin;
        this.m_OpeningBalloonShadow.anchorMax = anchorMax;
        this.m_OpeningBalloonShadow.anchoredPosition = arrowPosition;
        var rect = this.RectBgLayout;
        rect.pivot = pivot;
        rect.anchorMin = anchorMin;
        rect.anchorMax = anchorMax;
        rect.anchoredPosition = position;
    }

    public void Close(Action<TutorialBalloonBase> onCloseListener, float delay = 0f)
    {
        // A second Close before OnClose runs replaces this listener, and only the latest one is
        // called.
        this.m_OnCloseListener = onCloseListener;

        this.m_CloseCoroutine = this.StartCoroutine(this.Wait(delay, () =>
        {
            this.m_Animator.SetTrigger(ANIMATOR_CLOSE_HASH);
            this.m_CloseCoroutine = null;
        }));
    }

    /// <summary>
    /// wait
    /// </summary>
    protected IEnumerator Wait(float delay, Action callback)
    {
        // Accumulates TimeManager.deltaTime one frame at a time until it reaches the delay. For
        // example, 0.1 s with 0.033 s frames calls back after four frames. A delay of zero or less
        // calls back at once, inside the StartCoroutine call.
        var elapsedTime = 0f;
        while (elapsedTime < delay)
        {
            yield return null;
            elapsedTime += TimeManager.deltaTime;
        }

        callback();
    }

    private void OnClose()
    {
        // The listener is cleared after the call, so a repeated OnClose does nothing until Close
        // sets a new one.
        if (this.m_OnCloseListener != null)
        {
            this.m_OnCloseListener(this);
            this.m_OnCloseListener = null;
        }
    }

    enum eBackGroundType
    {
        // 上部左
        TopLeft,
        // 上部右
        TopRight,
        // 下部左
        BottomLeft,
        // 下部右
        BottomRight,
        /// <summary>
        /// Num follows the four parts and falls to the default branch of SetBgPartsSize.
        /// </summary>
        Num,
    }
}
