/*
 * Shows a news item as a popup with a title, a scrollable body and an OK button whose press runs
 * the callback given to Init. On Start the body and content heights are set from the body text's
 * preferred height, and scrolling is turned on only when the body does not fit the scroll view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせ詳細ポップアップクラス
/// </summary>
public class NewsDetailPopup : BasePopupView
{
    /// <summary>
    /// Inspector references; every member below uses them without null checks.
    /// </summary>
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_BodyText;
    [SerializeField]
    private Text m_OkBtnText;
    [SerializeField]
    private ScrollRect m_Scroll;
    [SerializeField]
    private GameObject m_Contents;

    /// <summary>
    /// Set by Init and run by OnClickOk.
    /// </summary>
    private System.Action m_OnOk;
    /// <summary>
    /// Sizing uses whatever text m_BodyText holds when Start runs; text set later is not measured
    /// again.
    /// </summary>
    private void Start()
    {
        // 一旦全文でサイズを取るので、初回でサイズをセットする処理
        m_BodyText.rectTransform.sizeDelta = new Vector2(m_BodyText.rectTransform.sizeDelta.x, m_BodyText.preferredHeight);

        float bodyTextSizeX = m_BodyText.rectTransform.sizeDelta.x;
        // Adds 10 units of padding. Example: a preferred height of 400 gives a content height of
        // 410; with a scroll view 300 high, 400 < 280 is false, so scrolling stays on, while a
        // body of 250 would disable it.
        float newContentSizeY = m_BodyText.rectTransform.sizeDelta.y + 10;

        // サイズセット
        m_Contents.GetRectTransform().sizeDelta = new Vector2(m_Contents.GetRectTransform().sizeDelta.x, newContentSizeY);

        // 本文が、スクロールビュー以下の再はスクロール不可
        m_Scroll.enabled = m_BodyText.rectTransform.sizeDelta.y < m_Scroll.gameObject.GetRectTransform().sizeDelta.y - 20 ? false : true;
    }
    /// <summary>
    /// 表示される時に呼ばれる
    /// </summary>
    public override void OnPreShow()
    {
    }

    /// <summary>
    /// 表示された後に呼ばれる
    /// </summary>
    public override void OnPostShow()
    {
    }

    /// <summary>
    /// 閉じられる時に呼ばれる
    /// </summary>
    public override void OnPreClose()
    {
    }

    /// <summary>
    /// 閉じられた後に呼ばれる
    /// </summary>
    public override void OnPostClose()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(NewsData _data, System.Action _onClickOk)
    {
        // OnClickOk calls this without a null check, so Init must receive a non-null action before
        // OK can be pressed.
        m_OnOk = _onClickOk;

        // The title comes from the news data.
        m_TitleText.text = _data.title;
        // The button label is looked up by key from the text table.
        m_OkBtnText.text = TextGetter.Get("Popup_Ok");
        m_BodyText.text = "装備を変更します\n以前の装備は消失します\nよろしいですか？\n\nあ\nあ\nあ\n\n\n\n\nあ\nあ\nあ\n\n\n\n\nあ\nあ\nあ\nあ\n\nあ";


    }

    /// <summary>
    /// Passes the given sound-effect name straight to SoundManager.
    /// </summary>
    public void PlaySE(string se)
    {
        SoundManager.PlaySE(se);
    }

    public void OnClickOk()
    {
        // Runs the caller's action; this method does not close the popup itself.
        m_OnOk();
    }
}
