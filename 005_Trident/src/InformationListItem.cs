/*
 * Shows one notice row and opens its detail page. Initialize stores the AdminInfoData, picks the
 * important background when kind is 2 and the normal one otherwise, and fills the title, subtitle,
 * date and button label. A button press runs a maintenance check behind a tap guard. Only a
 * response without maintenance opens a web view popup pointed at the notice's detail URL. An error
 * closes the guard and shows an alert.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// お知らせ情報.
/// </summary>
public class InformationListItem : MonoBehaviour, ListView.IListItem
{
	/// <summary>お知らせタイトルテキスト.</summary>
	[SerializeField]
	private Text m_InfoTitle;

	/// <summary>お知らせサブタイトルテキスト.</summary>
	[SerializeField]
	private Text m_InfoSubTitle;

	/// <summary>お知らせ投稿日時テキスト.</summary>
	[SerializeField]
	private Text m_DateValue;

	/// <summary>遷移ボタンテキスト.</summary>
	[SerializeField]
	private Text m_DetailButtonText;
	
	/// <summary>重要度：通常用の背景.</summary>
	[SerializeField]
	GameObject m_NormalBG;

	/// <summary>重要度：重要用の背景.</summary>
	[SerializeField]
	GameObject m_InportantBG;
	
	/// <summary>
	/// 管理画面からのお知らせ情報構造体.
	/// </summary>
	private AdminInfoData m_AdminInfoData;

    /// <summary>
    /// メンテナンスの確認.
    /// </summary>
    private NetworkAPI_UserCheckMaintenance m_CheckMaintenance = new NetworkAPI_UserCheckMaintenance();

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public void Initialize(AdminInfoData _data) {
		m_AdminInfoData = _data;

		// Only kind 2 uses the important background. Every other value falls to the normal one.
		if (m_AdminInfoData.kind == 2) {
			m_InportantBG.SetActive(true);
			m_NormalBG.SetActive(false);
		} else {
			m_InportantBG.SetActive(false);
			m_NormalBG.SetActive(true);
		}
		
		//インフォメーション情報。
		m_InfoTitle.text = m_AdminInfoData.title;
		m_InfoSubTitle.text = m_AdminInfoData.subTitle;
		m_DateValue.text = m_AdminInfoData.date;
		m_DetailButtonText.text = TextGetter.Get("Detail_Button_Text");
	}

	/// <summary>
	/// ボタンが押された際の挙動
	/// </summary>
	public void OnClickButton() {

        MenuManager.OpenTapGuard(0, false);

        // The same request object, created with the row, is reused on every press.
        m_CheckMaintenance.Run(
            (NetworkAPI_Base api) => {

                MenuManager.CloseTapGuard();

                // When maintenance is reported, the guard is closed and nothing else happens here.
                if (!api.responce.IsMaintenance) {
                    OpenWebViewPopup();
                }
            },
            (NetworkAPI_Base api) => {

                MenuManager.CloseTapGuard();

                // The button uses the server's label when the popup data has a non-empty one, and
                // the localized OK text otherwise.
                string leftButtonText = string.Empty;
                if (api != null && api.GetPopupData() != null && !string.IsNullOrEmpty(api.GetPopupData().leftBtnName))
                {
                    leftButtonText = api.GetPopupData().leftBtnName;
                }
                else
                {
                    leftButtonText = TextGetter.Get("Popup_Ok");
                }

                // The message comes from GetResCodeMsg, not from the popup data used for the
                // button label.
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                    TextGetter.Get("Popup_Head_Error"),
                    api.GetResCodeMsg(),
                    leftButtonText,
                    (AlertDialog alert, AlertDialog.eButton which) => {
                        alert.Dismiss();
                        return;
                    });
            }
            );
    }

    /// <summary>
    /// WevViewPopupを開く.
    /// </summary>
    private void OpenWebViewPopup() {

        // 情報を作成
        WebViewPopup.Builder builder = new WebViewPopup.Builder()
            .SetTitle(TextGetter.Get("Notice_Title_Text"))
            .SetUrl(m_AdminInfoData.detailUrl);

        // ポップアップを開く.
        MenuManager.OpenPopup<WebViewPopup>(
             (WebViewPopup v) => {
                 // The builder created above is applied to the popup inside its open callback.
                 v.Init(builder);
             }, 
             Vector3.zero,
             0.85f
        );
    }
}
