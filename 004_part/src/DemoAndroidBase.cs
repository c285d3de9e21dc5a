/*
 * Registers itself as the activity listener in Awake and appends the name of each lifecycle
 * callback it receives to an on-screen Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoAndroidBase : MonoBehaviour, ActivityListener 
{
	[SerializeField] private Text m_Text;
	private string mMessage;
	
	void Awake()
	{
        ActivityHelper.Prepare(this);
	}

    public void SetUI(string message)
    {	
		Debug.Log("SetUI: " + message);
        // Names accumulate with a trailing space: OnPause then OnResume gives "OnPause OnResume ".
        // mMessage starts null, which concatenates as empty.
        mMessage = mMessage + message + " ";
		m_Text.text = mMessage;
    }
	
	public void OnRestart()
	{
		SetUI("OnRestart");
	}
	
	public void OnStart()
	{
		SetUI("OnStart");
	}
	
	public void OnResume()
	{
		SetUI ("OnResume");
	}
	
	public void OnPause()
	{
		SetUI("OnPause");
	}
	
	public void OnPostResume()
	{
		SetUI ("OnPostResume");
	}
	
	public void OnStop()
	{
		SetUI("OnStop");
	}
	
	public void OnActivityResult(int requestCode, int resultCode, AndroidJavaObject data)
	{	
		SetUI("OnActivityResult");
	}
	
	/// <summary>
	/// The intent and URL callbacks are empty, so they add nothing to the display.
	/// </summary>
	public void OnNewIntent(AndroidJavaObject intent)
	{
	}
	
	public void OnReceiveUrlScheme(string url)
	{
	}
}
