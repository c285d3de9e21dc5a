/*
 * Drives a single native web view through WebMediator. Show makes this component current, loads
 * the address, applies margins and shows the view. While the view is visible, Update takes one
 * message per frame and dispatches it by path; unhandled paths go to the receiver in the active
 * WebViewData. Hide runs the close callback and clears the current view.
 */
using UnityEngine;
using System.Collections.Generic;

public class WebView : MonoBehaviour 
{
	private static WebView s_Current;

	private WebViewData m_WebViewData;

	internal readonly static char READONLY_DELIMITER = ',';
	public static WebView Current{
		get{ return s_Current; }
	}

	public string Url{
		get{ return m_WebViewData.Url; }
	}

	public bool isVisible{
		get{ return WebMediator.IsVisible(); }
	}

	void Awake()
	{
		WebMediator.Install();
	}
	
	void Update()
	{
		// Only the current, visible instance polls, so several WebView components do not consume
		// one another's messages.
		if( WebMediator.IsVisible() && s_Current == this )
		{
			PollMessage();
		}
	}

	void OnDestroy()
	{
	}

	private void PollMessage()
	{
		WebMediatorMessage message_ = WebMediator.PollMessage();
		if(message_ == null){
			// Falls back to a message string held by NativeCommunicationManager and clears it, so
			// that message is handled once.
			string message = SingletonMonoBehaviour<NativeCommunicationManager>.Instance.m_PollMessage;
			SingletonMonoBehaviour<NativeCommunicationManager>.Instance.m_PollMessage =null;
			if(message == null){
				return;
			}
			message_ = new WebMediatorMessage(message);
		}

		var   op = message_.path;
		var args = message_.args;
		switch (op)
		{
		case "/PlaySE":
			float rate;
			bool isLoop;
			// rate defaults to 1.0 and isLoop to false when absent; "name" must be present.
			if (args.ContainsKey("rate")){ rate = float.Parse(args["rate"]); } else { rate = 1.0f; }
			if (args.ContainsKey("isLoop")){ isLoop = bool.Parse(args["isLoop"]); } else { isLoop = false; }
			SoundManager.PlaySE(args["name"], rate, isLoop);
			break;
		case "/PlayBGM":
			List<MusicData> musicList = new  List<MusicData>();
			musicList.Add(new MusicData( args["name"], 1.0f ));
			SoundManager.PlayBGM(musicList);
			break;
		case "/LoadScene":
			string url = args["url"];
			if(url.Substring(0, 1).Equals("W")){
				url = url.Replace("WebView", "http");
				this.m_WebViewData.Url = url;
				this.Show(m_WebViewData);
			}else{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(url);
			}
			break;
		case "/SetAuthKey":
			SingletonMonoBehaviour<PlayerManager>.Instance.SetAuthKey(args["authKey"]);
			SingletonMonoBehaviour<PlayerManager>.Instance.Save();
			break;
		case "/SetGooglePlusMigrateData":
			// On code 0 the signed-in id is appended to the given url with "&" and loaded; any
			// other code loads the transfer error page. The Exec case below appends with "?".
			SingletonMonoBehaviour<NativeCommunicationManager>.Instance.SignInGoogle((code, id)=>{
				if(code == 0){
				 	string migrateUrl = args["url"] + "&googlePlusId=" + id;
					this.m_WebViewData.Url = migrateUrl;
					this.Show(m_WebViewData);
				}else{
					this.m_WebViewData.Url = SystemManager.WebPageURL + "transfer/error?errorCode=231";
					this.Show(m_WebViewData);
				}
			});
			break;
		case "/ExecGooglePlusMigrateData":
			SingletonMonoBehaviour<NativeCommunicationManager>.Instance.SignInGoogle((code, id)=>{
				if(code == 0){
				    string migrateUrl = args["url"] + "?googlePlusId=" + id;
					this.m_WebViewData.Url = migrateUrl;
					this.Show(m_WebViewData);
				}else{
					this.m_WebViewData.Url = SystemManager.WebPageURL + "transfer/error?errorCode=231";
					this.Show(m_WebViewData);
				}
			});
			break;
		case "/Close": 
			Hide(); 
			break;

		default:
			// 指定のデリゲートがあれば、波しれっとなげちゃう。
			if( m_WebViewData.Reciever != null ){
				m_WebViewData.Reciever( op, args );
			}
			break;
		}
	}

	private string[] SeparateMessageArgument(string arg)
	{
		return arg.Split(READONLY_DELIMITER);
	}

	public void Show( WebViewData webViewData )
	{
		this.m_WebViewData = webViewData;

		s_Current = this;
		WebMediator.LoadUrl(m_WebViewData.Url);
		WebMediator.SetMargin( m_WebViewData.Offset.left , m_WebViewData.Offset.top , m_WebViewData.Offset.right , m_WebViewData.Offset.bottom );
		WebMediator.Show();
	}

	public void Reload()
	{
		Show( m_WebViewData );
	}

	public void Hide()
	{
		// Calls on a non-current instance do nothing, so only the active data's close callback
		// runs.
		if( Current != this ){ return; }
		if( m_WebViewData.OnClose != null ){
			m_WebViewData.OnClose();
		}

		s_Current = null;
		WebMediator.Hide(true);
	}
}
