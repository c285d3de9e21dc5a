// Stands in for the Unity engine's AndroidJavaObject on a device with no Java VM behind it.
// Known Java classes: com.unity3d.player.UnityPlayer (static field currentActivity gives AndroidActivity.current),
// jp.clinks.lib.base.google.GoogleSignIn(activity, listener) answering as a device with no Google account,
// jp.clinks.lib.base.google.GoogleUtil.getAndroidId(activity) reading the GAME_ANDROID_ID environment variable,
// android.os.StatFs(path) telling the free space of this machine's drive that holds the path (4 KiB blocks),
// jp.beldarel.lib.util.PreferenceUtil.getInstance(context) the app's preferences (getValue, setValue; kept in memory).
// Any other class, method or field: the call does nothing and returns the type's default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // CommonStatusCodes.SIGN_IN_REQUIRED of Google Play services: no account is signed in on this device
        const int SignInRequired = 4;
        const string Preferences = "jp.beldarel.lib.util.PreferenceUtil";
        static readonly Dictionary<string, object> s_Preferences = new Dictionary<string, object>();

        readonly string m_ClassName;
        readonly object[] m_Args;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Args = args;
        }

        public void Call(string methodName, params object[] args) { OnCall(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return OnCall(methodName, args) is T t ? t : default(T); }

        public void CallStatic(string methodName, params object[] args) { }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = m_ClassName == "jp.clinks.lib.base.google.GoogleUtil" && methodName == "getAndroidId"
                ? Environment.GetEnvironmentVariable("GAME_ANDROID_ID")
                : m_ClassName == Preferences && methodName == "getInstance" ? new AndroidJavaObject(Preferences) : null;
            return result is T t ? t : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            object result = m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? AndroidActivity.current : null;
            return result is T t ? t : default(T);
        }

        internal virtual object OnCall(string methodName, object[] args)
        {
            if (m_ClassName == "jp.clinks.lib.base.google.GoogleSignIn")
            {
                AndroidJavaProxy listener = (AndroidJavaProxy)m_Args[1];
                if (methodName == "signIn")
                    listener.Invoke("onResponse", new object[] { SignInRequired });
                else if (methodName == "signOut")
                    listener.Invoke("onSignOut", new object[0]);
            }
            if (m_ClassName == "android.os.StatFs" && (methodName == "getAvailableBlocks" || methodName == "getBlockSize"))
                return methodName == "getBlockSize" ? 4096 : (int)Math.Min(int.MaxValue, new System.IO.DriveInfo(System.IO.Path.GetFullPath((string)m_Args[0])).AvailableFreeSpace / 4096);
            if (m_ClassName == Preferences)
                lock (s_Preferences)
                {
                    if (methodName == "setValue") s_Preferences[(string)args[0]] = args[1];
                    if (methodName == "getValue") return s_Preferences.TryGetValue((string)args[0], out var value) ? value : args[1];
                }
            return null;
        }

        public void Dispose() { }
    }
}
