/*
 * Receives Java activity callbacks through an AndroidJavaProxy and forwards each one with its
 * arguments to the C# listener given at construction; each callback does nothing if that listener
 * is null.
 */
using UnityEngine;

/*
 * Androidにあるプラグインから呼び出される実装クラス
 */
public class ActivityInternalListener : AndroidJavaProxy
{
	private ActivityListener mListener;
	
    /// <summary>
    /// The base constructor names the Java interface this proxy implements, and proxy calls reach
    /// the lower-case methods below only when their names match that interface's methods.
    /// </summary>
    public ActivityInternalListener(ActivityListener listener) : base("jp.beldarel.lib.base.ActivityListener")
	{
		mListener = listener;
	}
	
	public void onRestart()
	{
		if (mListener != null)
		{
			mListener.OnRestart();
		}
	}
	
	public void onStart()
	{
		if (mListener != null)
		{
			mListener.OnStart();
		}
	}
	
	public void onResume()
	{
		if (mListener != null)
		{
			mListener.OnResume();
		}
	}
	
	public void onPostResume()
	{
		if (mListener != null)
		{
			mListener.OnPostResume();
		}
	}
	
	public void onPause()
	{
		if (mListener != null)
		{
			mListener.OnPause();
		}
	}	
	
	public void onStop()
	{
		if (mListener != null)
		{
			mListener.OnStop();
		}
	}
	
	public void onActivityResult(int requestCode, int resultCode, AndroidJavaObject data)
	{
		if (mListener != null)
		{
			mListener.OnActivityResult(requestCode, resultCode, data);
		}
	}
	
	public void onNewIntent(AndroidJavaObject intent)
	{
		if (mListener != null)
		{
			mListener.OnNewIntent(intent);
		}
	}
	
	public void onReceiveUrlScheme(string url)
	{
		if (mListener != null)
		{
			mListener.OnReceiveUrlScheme(url);
		}
	}
}
