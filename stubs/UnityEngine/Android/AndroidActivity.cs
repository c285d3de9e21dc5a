// Stands in for the Unity player's Android activity (UnityPlayer.currentActivity) on a device with no Java VM.
// setListener keeps the proxy; the host or a test moves the activity through its lifecycle, and each step
// calls the kept proxy by its Java method name. getApplicationContext gives the application; any other method
// does nothing and returns the default.
namespace UnityEngine
{
    public class AndroidActivity : AndroidJavaObject
    {
        public static readonly AndroidActivity current = new AndroidActivity();

        AndroidJavaProxy m_Listener;

        AndroidActivity() : base("com.unity3d.player.UnityPlayerActivity") { }

        internal override object OnCall(string methodName, object[] args)
        {
            if (methodName == "setListener")
                m_Listener = (AndroidJavaProxy)args[0];
            if (methodName == "getApplicationContext")
                return new AndroidJavaObject("android.app.Application");
            return null;
        }

        public void Start() { Step("onStart"); }
        public void Restart() { Step("onRestart"); }
        public void Resume() { Step("onResume"); }
        public void PostResume() { Step("onPostResume"); }
        public void Pause() { Step("onPause"); }
        public void Stop() { Step("onStop"); }
        public void ActivityResult(int requestCode, int resultCode, AndroidJavaObject data) { Step("onActivityResult", requestCode, resultCode, data); }
        public void NewIntent(AndroidJavaObject intent) { Step("onNewIntent", intent); }
        public void ReceiveUrlScheme(string url) { Step("onReceiveUrlScheme", url); }

        void Step(string methodName, params object[] args)
        {
            if (m_Listener != null)
                m_Listener.Invoke(methodName, args);
        }
    }
}
