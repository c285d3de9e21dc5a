// Stand-in for the TUNE analytics SDK (TuneSDK.Tune): an analytics service, so each call is logged and
// nothing is sent anywhere.
using UnityEngine;

namespace TuneSDK
{
    public static class Tune
    {
        public static void Init(string advertiserId, string conversionKey)
        {
            Debug.Log("Tune.Init advertiserId=" + advertiserId);
        }

        public static void MeasureSession()
        {
            Debug.Log("Tune.MeasureSession");
        }

        public static void MeasureEvent(string eventName)
        {
            Debug.Log("Tune.MeasureEvent " + eventName);
        }

        public static void MeasureEvent(TuneEvent tuneEvent)
        {
            Debug.Log("Tune.MeasureEvent " + tuneEvent.name + " revenue=" + tuneEvent.revenue + " " + tuneEvent.currencyCode);
        }
    }
}
