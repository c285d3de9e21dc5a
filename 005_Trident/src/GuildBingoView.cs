/*
 * Hosts the guild bingo contents and keeps the back and help buttons non-interactable until those
 * contents report that initialization has finished. The contents can also switch whether this view
 * is cancelable and can ask it to close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 個別用 View </summary>
public class GuildBingoView : BasePopupView
{
    //----------------------------------------------------------------------
    // SerializeField 変数

    [SerializeField]
    TorokkoButton m_BackButton = null;              // 戻るボタン

    [SerializeField]
    TorokkoButton m_HelpButton = null;              // ヘルプボタン

    [SerializeField]
    GuildBingo m_GuildBingoContents = null;         // ギルドビンゴ本体

    //----------------------------------------------------------------------
    void Start()
    {
    }

    //----------------------------------------------------------------------
    void Update()
    {
    }

    //----------------------------------------------------------------------
    void OnDestroy()
    {
    }

    //----------------------------------------------------------------------
    // BasePopupViewメソッド
    //----------------------------------------------------------------------
    public override void OnPreShow() { }
    public override void OnPostShow() { }
    public override void OnPreClose() { }
    public override void OnPostClose() { }

    //----------------------------------------------------------------------
    /// <summary> ヘルプID </summary>
    public override int HelpId
    {
        get { return 10132; }
    }

    //----------------------------------------------------------------------
    /// <summary> 初期化処理 </summary>
    public void Initialize( bool _result)
    {
        // _resultがフェッチ用の関数になる。フェッチを行わない場合はtrue、行う場合はfalse
        m_BackButton.gameObject.SetActive(!_result);
        // Both buttons are hidden when _result is true; when shown, they stay non-interactable
        // until the completion callback below runs.
        m_BackButton.interactable = false;
        m_HelpButton.gameObject.SetActive(!_result);
        m_HelpButton.interactable = false;

        // 後の初期化を実行する
        m_GuildBingoContents.Initialize(_result, ()=> 
        {
            // 初期化完了後にボタンを有効にする。
            m_BackButton.interactable = true;
            m_HelpButton.interactable = true;
        }, (bool _flg) =>
        {
            // Lets the bingo contents turn cancelling of this view on or off.
            SetCancelable(_flg);
        }, () =>
        {
            // Cancelling is turned back on before the view dismisses itself at the request of the
            // contents.
            SetCancelable(true);
            Dismiss();
        });
    }
}
