/*
 * Wraps TuneSDK tracking in a singleton MonoBehaviour. OnAwake initializes the SDK with the
 * advertiser ID and conversion key and starts session measurement, and returning from pause
 * measures a session again. Static helpers post named events, each first logged in green to
 * DebugLogView.
 */
using UnityEngine;

public class TuneManager : SingletonMonoBehaviour<TuneManager>
{
	string TUNE_ADVERTISER_ID = "YOUR_TUNE_ADVERTISER_ID";
	string TUNE_CONVERSION_KEY = "YOUR_TUNE_CONVERSION_KEY";
	string TUNE_PACKAGE_NAME = "com.example.racinggame";

	public TuneManager()
	{
	}

	override protected void OnAwake()
	{
		Debug.Log("TuneManager Awake");
		TuneSDK.Tune.Init( TUNE_ADVERTISER_ID, TUNE_CONVERSION_KEY );

		// セッション計測を開始
		TuneSDK.Tune.MeasureSession();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Unity passes false when the app returns to the foreground, so each resume is measured as
		// a session; pausing sends nothing.
		if(pauseStatus==false)
		{	// セッション計測を再開
			TuneSDK.Tune.MeasureSession();
		}
	}

	public static void PostTuneInvite10()
	{//招待したよで投げるイベント
		SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("TUNE invite_10 post", Color.green);
		TuneSDK.Tune.MeasureEvent( "invite_10" ) ;
	 }

	public static void PostTuneGame1()
	{//任意のタイミングで投げるイベント
		SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("TUNE game_1 post", Color.green);
		TuneSDK.Tune.MeasureEvent( "game_1" ) ;
	}

	//課金したら
	public static void PostTunePurchaseAndPayUser(double _revenue, string _currencyCode)
	{
		// Each purchase sends two events: a "purchase" event carrying the revenue and currency
		// code, then a plain "pay_user" event. Each is logged to DebugLogView before it is sent.
		TuneSDK.TuneEvent tuneEvent = new TuneSDK.TuneEvent( "purchase" );
		tuneEvent.revenue = _revenue;
		tuneEvent.currencyCode = _currencyCode;

		SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("TUNE purchase post", Color.green);
		TuneSDK.Tune.MeasureEvent( tuneEvent );

		SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("TUNE pay_user post", Color.green);
		TuneSDK.Tune.MeasureEvent( "pay_user" ) ;
	}

	public static void PostTuneRegistration()
	{//会員登録したよで投げるイベント
		SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("TUNE registration post", Color.green);
		TuneSDK.Tune.MeasureEvent( "registration" ) ;
	}
}
