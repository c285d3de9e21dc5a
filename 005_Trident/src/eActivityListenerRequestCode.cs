/// <summary>
/// アクティビティーリスナーリクエストコード
/// </summary>
public enum eActivityListenerRequestCode : byte
{
	/// <summary>
	/// Values are request codes shared with the native activity listener, so changing one breaks
	/// matching of results.
	/// </summary>
	Purchase = 10,		// 課金
    GoogleSignIn = 20,  // googleSignIn
}
