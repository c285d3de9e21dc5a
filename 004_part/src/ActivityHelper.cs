/*
 * Passes a C# listener to Unity's current Android activity by wrapping it in a Java proxy and
 * calling the activity's setListener.
 */
using UnityEngine;

public class ActivityHelper
{
    public static void Prepare(ActivityListener listener)
    {
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("setListener", new ActivityInternalListener(listener));
            }
        }
    }
}
