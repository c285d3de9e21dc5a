/*
 * Shows a web page in a popup and keeps its back/forward buttons and load progress in step with
 * the native view through WebMediator's flags. A Builder collects a URL, a title and request
 * parameters. Init turns them into a start URL whose parameters travel as one encrypted query
 * value, and OnPostShow opens the web view with that URL. Every frame while the view is visible, a
 * load error closes the popup and opens an alert; otherwise the flags move from loading to loaded.
 * OnPreClose hides the web view and OnPostClose calls the close listener.
 */
using UnityEngine;
using System.Collections;
using Communication.Cryptography;
using UnityEngine.UI;

public class WebViewPopup : BasePopupView
{
	private const float MOVE_TITLE_ICON_SIZE = 238;
	private const float MOVE_TITLE_ICON_MARGIN = 32;
	[SerializeField]
	private WebView m_Webview;
	[SerializeField]
	private RectTransform m_ViewArea;
	[SerializeField]
	private Text m_TitleText;
	[SerializeField]
	private GameObject m_EnableBackButton;
	[SerializeField]
	private GameObject m_DisableBackButton;
	[SerializeField]
	private GameObject m_EnableForwardButton;
	[SerializeField]
	private GameObject m_DisableForwardButton;
	[SerializeField]
	private RectTransform m_TitleLeftIcon;
	[SerializeField]
	private RectTransform m_TitleRightIcon;

	/// <summary>
	/// Reset to 0 when a load starts and set to m_MaxProgress when the load ends.
	/// </summary>
	private float m_Progress;
	private float m_MaxProgress;
	string m_StartUrl;
	private System.Action m_OnCloseListener;
	/// <summary>
	/// True from the start of a load until its end is seen; while it is false, the navigation
	/// buttons are refreshed every frame.
	/// </summary>
	private bool m_StartLoadUrl;

	void Update()
	{
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
		if (m_Webview.isVisible)
		{
			if (WebMediator.IsLoadError())
			{
				Dismiss();
				// The error flags are cleared after dismissing, so a later check does not react to
				// the same error again.
				WebMediator.SetFalseLoadEnd();
				WebMediator.SetFalseNowLoading();
				WebMediator.SetFalseLoadError();

				SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
					string.Empty,
					TextGetter.Get("Popup_SystemConnectionError"),
					TextGetter.Get("Popup_Ok"),
					(d, b) => {
						d.Dismiss ();
					}
				);
				return;
			}

			// Converts the mediator's page-loaded state into the NowLoading and LoadEnd flags that
			// the steps below read.
			if (!WebMediator.IsNowLoading() && !WebMediator.GetPageLoaded())
			{
				WebMediator.SetTrueNowLoading();
			}
			if (!WebMediator.IsLoadEnd() && WebMediator.GetPageLoaded())
			{
				WebMediator.SetTrueLoadEnd();
			}

			if (m_Progress >= m_MaxProgress) {
				m_Progress = 0f;
			}
			// Catches a load started from the page itself rather than from the buttons, and sets
			// up the same state as StartLoadUrl.
			if (!m_StartLoadUrl && WebMediator.IsNowLoading()) {
				m_StartLoadUrl = true;
				WebMediator.SetFalseLoadEnd();
				m_Progress = 0f;
			}
			if (m_StartLoadUrl && WebMediator.IsNowLoading())
			{
				m_Progress = WebMediator.GetProgress();
			}
			if (m_StartLoadUrl && WebMediator.IsLoadEnd())
			{
				m_StartLoadUrl = false;
				WebMediator.SetFalseNowLoading();
				UpdateBackForwardButton();
				m_Progress = m_MaxProgress;
			}

			if (!m_StartLoadUrl)
			{
				UpdateBackForwardButton();
			}
		}
	}

	private void UpdateBackForwardButton()
	{
		bool _canBack = WebMediator.CanGoBack();
		m_EnableBackButton.SetActive(_canBack);
		m_DisableBackButton.SetActive(!_canBack);

		bool _canForward = WebMediator.CanGoForward();
		m_EnableForwardButton.SetActive(_canForward);
		m_DisableForwardButton.SetActive(!_canForward);
	}

	public void Init(Builder builder)
	{
		m_MaxProgress = 100f;
		WebMediator.setBackgroundTransparent();

		if(m_TitleText != null)
		{
			m_TitleText.text = builder.title;

			// A title at least MOVE_TITLE_ICON_SIZE wide pushes the side icons outward; for
			// example, a 300-wide title puts them at -182 and 182.
			float _titleSpace = m_TitleText.preferredWidth;

			if (_titleSpace >= MOVE_TITLE_ICON_SIZE)
			{
				float _potision = _titleSpace / 2f;
				m_TitleLeftIcon.SetPosX(-(_potision + MOVE_TITLE_ICON_MARGIN));
				m_TitleRightIcon.SetPosX(_potision + MOVE_TITLE_ICON_MARGIN);
			}
		}

		m_StartUrl = builder.ToPostUrlWithRequestParam();
		m_OnCloseListener = builder.onCloseListener;
	}

	/// <summary>
	/// Marks a load as started and clears the end flag, so only the end of the coming navigation
	/// finishes it, not an earlier one.
	/// </summary>
	private void StartLoadUrl()
	{
		m_StartLoadUrl = true;
		WebMediator.SetFalseLoadEnd();
		m_Progress = 0f;
	}

	public void Reload()
	{
		m_Webview.Reload();
	}

	public void SetOnCloseListener(System.Action _callback)
	{
		m_OnCloseListener = _callback;
	}

	public override void OnPostShow()
	{
		WebViewData _webViewData = WebViewData.CreateData(m_StartUrl, m_ViewArea);
		m_Webview.Show(_webViewData);
	}

	public void OnClickBackButton()
	{
		StartLoadUrl();
		WebMediator.GoBack();
	}

	public void OnClickFowardButton()
	{
		StartLoadUrl();
		WebMediator.GoFoward();
	}

	public override void OnPreClose()
	{
		m_Webview.Hide();
	}

	public override void OnPostClose()
	{
		if (m_OnCloseListener != null)
		{
			m_OnCloseListener();
		}
	}

	public class Builder
	{
		string m_Url;
		Hashtable m_RequestParam;
		string m_Anchor;

		string m_Title;
		System.Action m_OnCloseListener;

		public Builder()
		{
			m_RequestParam = new Hashtable();
		}

		public string title
		{
			get
			{
				return m_Title;
			}
		}

		public System.Action onCloseListener
		{
			get
			{
				return m_OnCloseListener;
			}
		}

		public Builder SetTitle(string title)
		{
			m_Title = title;

			return this;
		}

		/// <summary>
		/// Keeps the URL's path part and copies the query pairs into the request parameters,
		/// overwriting any earlier value under the same name. For example, a=1&amp;b=2 adds a and
		/// b, a= stores an empty value, and a=b=c stores only b. A URL that fails to parse is kept
		/// whole, and no parameters are taken from it.
		/// </summary>
		public Builder SetUrl(string originalUrl)
		{
			try {
				System.Uri _uri = new System.Uri(originalUrl);
				m_Url = _uri.GetLeftPart(System.UriPartial.Path); // クエリパラメータとフラグメント以外のURLを取ってくる
				string _queryParam = _uri.Query; // クエリ文字列
				if (_queryParam.StartsWith("?")) { // ?から始まる文字列ならば分解する
					string _extract = _queryParam.Substring(1);
					if (_extract.Contains("&"))
					{
						string[] _queryParams = _extract.Split('&');
						foreach (string _query in _queryParams)
						{
							if (_query.Contains("="))
							{
								string[] _params = _query.Split('=');
								if (_params.Length > 1)
								{
									m_RequestParam[_params[0]] = _params[1];
								}
							}
						}
					}
					else if (_extract.Contains("="))
					{
						string[] _queryParams = _extract.Split('=');
						if (_queryParams.Length > 1)
						{
							m_RequestParam[_queryParams[0]] = _queryParams[1];
						}
					}
				}
				// The fragment is appended after the encrypted parameter.
				m_Anchor = _uri.Fragment;
			} catch  {
				m_Url = originalUrl;
			}
			return this;
		}

		public Builder SetRequestParam(string key, string value)
		{
			m_RequestParam[key] = value;
			return this;
		}

		public Builder SetRequestParam(string key, int value)
		{
			m_RequestParam[key] = value;
			return this;
		}

		public Builder SetRequestParam(string key, ulong value)
		{
			m_RequestParam[key] = value;
			return this;
		}

		public Builder SetOnCloseListener(System.Action onCloseListener)
		{
			m_OnCloseListener = onCloseListener;
			return this;
		}

		/// <summary>
		/// Builds the path plus ?p= plus the encryption of the whole parameter table, followed by
		/// any fragment. With no parameters set, the empty table is still encrypted and sent as p.
		/// </summary>
		public string ToPostUrlWithRequestParam()
		{
			string _ret = m_Url;
			_ret += "?p=" + Aes.Encrypt(m_RequestParam, TorokkoConst.AesPassword);
			_ret += m_Anchor;
			return _ret;
		}
	}
}
