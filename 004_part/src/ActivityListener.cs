/*
 * Callback contract receiving Android activity lifecycle events, activity results, new intents and
 * URL scheme strings.
 */
using UnityEngine;

public interface ActivityListener {

    void OnRestart();
    void OnStart();
    void OnResume();
    void OnPostResume();
    void OnPause();
    void OnStop();

    void OnActivityResult(int requestCode, int resultCode, AndroidJavaObject data);

    void OnNewIntent(AndroidJavaObject intent);

    void OnReceiveUrlScheme(string url);
}
