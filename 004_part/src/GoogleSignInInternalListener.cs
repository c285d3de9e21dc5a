/*
 * Exposes the Java listener interface through a proxy, so each Java callback runs the method with
 * its exact name here and is relayed to the managed listener; with a null listener every callback
 * does nothing.
 */
using UnityEngine;

public class GoogleSignInInternalListener : AndroidJavaProxy {
    private GoogleSignInListener m_Listener;

    public GoogleSignInInternalListener(GoogleSignInListener listener) : base("jp.clinks.lib.base.google.GoogleSignInListener") {
        m_Listener = listener;
    }

    public void onSignIn(string id) {
        if (m_Listener != null) {
            m_Listener.OnSignIn(id);
        }
    }

    public void onSignOut() {
        if (m_Listener != null) {
            m_Listener.OnSignOut();
        }
    }

    public void onResponse(int code) {
        if (m_Listener != null) {
            m_Listener.OnResponse(code);
        }
    }
}
