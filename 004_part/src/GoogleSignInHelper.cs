/*
 * Wraps a Java sign-in object built on Unity's current Android activity, and forwards lifecycle
 * events, activity results and sign-in or sign-out requests to it by Java method name. Prepare
 * must run first: each other method checks the shared static reference for null and does nothing
 * until it is set. Results reach the caller through the listener given to Prepare, wrapped in a
 * proxy that the Java side calls back.
 */
using UnityEngine;

public sealed class GoogleSignInHelper {
    private static AndroidJavaObject m_GoogleSignIn;

    public static void Prepare(GoogleSignInListener listener) {
        // The using blocks release the local handles to the player class and activity once the
        // Java object has been built.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject playerActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
                // Calling Prepare again replaces the stored object.
                m_GoogleSignIn = new AndroidJavaObject("jp.clinks.lib.base.google.GoogleSignIn", playerActivity, new GoogleSignInInternalListener(listener));
            }
        }
    }

    public static void OnStart() {
        if (m_GoogleSignIn != null) {
            m_GoogleSignIn.Call("onStart");
        }
    }

    public static void OnStop() {
        if (m_GoogleSignIn != null) {
            m_GoogleSignIn.Call("onStop");
        }
    }

    public static void OnActivityResult(int requestCode, int resultCode, AndroidJavaObject data) {
        if (m_GoogleSignIn != null) {
            // The request code given to SignIn is the one expected back here.
            m_GoogleSignIn.Call("onActivityResult", requestCode, resultCode, data);
        }
    }

    public static void SignIn(int requestCode) {
        if (m_GoogleSignIn != null) {
            m_GoogleSignIn.Call("signIn", requestCode);
        }
    }

    public static void SignOut() {
        if (m_GoogleSignIn != null) {
            m_GoogleSignIn.Call("signOut");
        }
    }
}
