/*
 * Static helper that reads the Android ID through a Java class, passing Unity's current activity
 * to its static getAndroidId method.
 */
using UnityEngine;

public class GoogleUtil {

    private static AndroidJavaClass s_Class = null;

    static GoogleUtil()
    {
        if (s_Class == null)
        {
            s_Class = new AndroidJavaClass("jp.clinks.lib.base.google.GoogleUtil");
        }
    }

    public static string GetAndroidId()
    {
        if (s_Class != null)
        {
            // The activity is fetched again on each call, and both Java references are disposed
            // before returning.
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    return s_Class.CallStatic<string>("getAndroidId", currentActivity);
                }
            }
        }
        return null;
    }


}
