/*
 * Configuration for WebView: address, screen margins, a receiver for unhandled messages and a
 * close callback. Two factories build it, one taking margins directly and one deriving them from a
 * RectTransform's screen rectangle.
 */
using UnityEngine;

public class WebViewData
{
	public string Url{ get; set; }

	public RecieveWebViewMessage Reciever{ get; set; }

	public RectOffset Offset{ get; set; }

	private WebViewData( string url , RectOffset offset , RecieveWebViewMessage reciever , System.Action onClose = null )
	{
		Url = url;
		Offset = offset;
		Reciever = reciever;
		OnClose = onClose;
	}

	public delegate void RecieveWebViewMessage( string op , System.Collections.Generic.Dictionary< string , string > args );

	/// <summary>
	/// The getter is internal, so only code in the same assembly, such as WebView.Hide, can read
	/// the callback.
	/// </summary>
	public System.Action OnClose{ internal get; set; }
	
	public static WebViewData CreateData( string url , RectOffset offset , RecieveWebViewMessage reciever , System.Action onClose = null  )
	{
		return new  WebViewData(url , offset , reciever , onClose);
	}

	public static WebViewData CreateData(string url, RectTransform rectTrans, RecieveWebViewMessage reciever = null, System.Action onClose = null)
	{
		Canvas canvas = rectTrans.GetComponentInParent<Canvas>();
		Vector3 min = Vector3.zero; 
		Vector3 max = Vector3.zero;
		min.x = rectTrans.rect.xMin;
		min.y = rectTrans.rect.yMin;
		max.x = rectTrans.rect.xMax;
		max.y = rectTrans.rect.yMax;
		
		// The rect's corners go from local to world space, then to screen space through the canvas
		// camera.
		Vector3 worldMin = rectTrans.TransformPoint(min);
		Vector3 worldMax = rectTrans.TransformPoint(max);
		
		Vector3 screenMin = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera ,worldMin );
		Vector3 screenMax = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera ,worldMax );
		
		RectOffset offset = new RectOffset();
		offset.left   = ( int ) screenMin.x;
		offset.bottom = ( int ) screenMin.y;
		// Screen coordinates start at the bottom left, so right and top are measured back from the
		// width and height. On a 1080x1920 screen, a rect from (40,100) to (1040,1800) gives left
		// 40, bottom 100, right 40 and top 120.
		offset.right  = ( int ) ( Screen.width - screenMax.x );
		offset.top    = ( int ) ( Screen.height - screenMax.y );
		
		return new  WebViewData(url , offset , reciever  , onClose);
	}
}
