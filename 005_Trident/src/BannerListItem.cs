/*
 * Shows one campaign banner and handles taps on it. Initialize strips the leading slash and any
 * query string from the image path and loads the image from the local download area. A tap either
 * opens an external browser, jumps to an in-app screen or, after a maintenance check, opens a web
 * view popup, depending on the link's prefix. A tap guard covers the waits for the browser delay
 * and the maintenance API.
 */
using System.Collections;
using UnityEngine;
using UnityUI;
public class BannerListItem : MonoBehaviour
{
    [SerializeField] private WebImage m_WebImage;

    private CampaignData m_CampaignData;

    /// <summary>
    /// One API object is created with the item and reused for every tap.
    /// </summary>
    readonly NetworkAPI_UserCheckMaintenance m_CheckMaintenance = new NetworkAPI_UserCheckMaintenance();

    public void Initialize(CampaignData campaignData)
    {
        m_CampaignData = campaignData;
        // The id is built from the full path, query string included, before the path is trimmed.
        uint urlId = ResourceManager.Instance.GenerateWebUrlId(m_CampaignData.boardImgPath);

        var path = m_CampaignData.boardImgPath.TrimStart('/');


        //	とりあえず、クエリストリングは除外して処理する。
        var pathQuery = path.Split('?');

        var path_part = Util.MakeDownloadDataPath(pathQuery[0]);

        m_WebImage.LoadLocalImage(path_part, urlId, null);

    }
	
	//AppLayer.MinigameRetry 用
    public void Initialize(string url, uint id)
    {
        url = url.TrimStart('/');

        //	とりあえず、クエリストリングは除外して処理する。
        var pathQuery = url.Split('?');
        
        var path_part = Util.MakeDownloadDataPath(pathQuery[0]);

        m_WebImage.LoadLocalImage(path_part, id, null);

    }
	
    public void OnClickItem()
    {
        if (m_CampaignData == null)
        {
            return;
        }
        TorokkoSound.PlaySubmitSe();

        // Only the prefix is checked: "http" also matches "https", and any other text goes to the
        // maintenance check and web view.
        if (m_CampaignData.linkUrl.StartsWith("http"))
        {
            StartCoroutine(OpenBrowser(m_CampaignData.linkUrl));
        }
        else if (m_CampaignData.linkUrl.StartsWith("AppLayer"))
        {
            SceneControlManager.Instance.ScreenTransitionAppLayer(m_CampaignData.linkUrl);
        }
        else
        {
            // The guard blocks input while the check runs, and both callbacks close it.
            MenuManager.OpenTapGuard();
            // Jubeat-1516 メンテナンス判定API使用
            m_CheckMaintenance.Run(
                onSuccess: api =>
                {
                    MenuManager.CloseTapGuard();
                    // During maintenance nothing is opened here once the guard is closed.
                    if (api.responce.IsMaintenance == false)
                    {
                        OpenWebViewPopup();
                    }
                },
                onError: api =>
                {
                    MenuManager.CloseTapGuard();
                    string btnName = string.Empty;
                    // The alert button uses the API's own left button label if one is given,
                    // otherwise the generic OK text.
                    if (api != null && api.GetPopupData() != null && !string.IsNullOrEmpty(api.GetPopupData().leftBtnName))
                    {
                        btnName = api.GetPopupData().leftBtnName;
                    }
                    else
                    {
                        btnName = TextGetter.Get("Popup_Ok");
                    }
                    MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(),
                        btnName,
                        (alert, ok) => { alert.Dismiss(); });
                }
            );
        }
    }

    private IEnumerator OpenBrowser(string url)
    {
        MenuManager.OpenTapGuard();
        // The guard stays up through the half-second wait, so the banner cannot be tapped again
        // before the browser opens.
        yield return new WaitForSeconds(0.5f);
        Application.OpenURL(url);
        MenuManager.CloseTapGuard();
    }

    private void OpenWebViewPopup()
    {
        var builder = new WebViewPopup.Builder()
            .SetTitle(TextGetter.Get("Campaign_Title_Text"))
            .SetUrl(m_CampaignData.baseUrl + m_CampaignData.linkUrl)
            // 他サーバーにアクセスするのでjubeat.metadataのPlayerBasicAuth値はセットしない
            .SetRequestParam("userId", PlayerManager.Instance.myData.userId)
            .SetRequestParam("t", PlayerManager.Instance.GetApiToken());

        MenuManager.OpenPopup<WebViewPopup>((v) => { v.Init(builder); }, Vector3.zero);
    }

}
