using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼント画面Viewクラス
/// </summary>
public class PresentView : BasePopupView
{
    /// <summary>
    /// 表示されなかった時
    /// </summary>
    [SerializeField]
    private Text m_txtMessage;

    /// <summary>
    /// ハンター&一括受取ボタンViewコンポーネント
    /// </summary>
    [SerializeField]
    private PresentPopupComponent m_Component;
    /// <summary>
    /// スクロールビュー
    /// </summary>
    [SerializeField]
    private ScrollRect m_ScrollRect;   
                      
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_popupData">ポップアップ情報</param>
    public void Init(PresentPopupData _popupData)
    {
        // An empty message from the server leaves the text blank.
        m_txtMessage.text = _popupData.message;
    }

    /// <summary>
    /// 表示される時に呼ばれる
    /// </summary>
    public override void OnPreShow()
    {
        // Vertical scrolling is held off while the open animation plays and is re-enabled once
        // showing finishes.
        m_ScrollRect.vertical = false;
    }

    /// <summary>
    /// 表示された後に呼ばれる
    /// </summary>
    public override void OnPostShow()
    {
        m_ScrollRect.vertical = true;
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
}
