/*
 * Static facade over an Android-side security SDK that is reached through AndroidJavaClass calls.
 * Each static entry point goes through a lazily created singleton component, and its Imp method
 * attaches the thread to JNI and calls a static Java method. AirInitialize has to run first,
 * because it stores the listener. After that, colon-separated strings passed to CallbackProxy are
 * parsed by AirCallBackInternal and handed to that listener as typed events. Unity pause and focus
 * events are forwarded to the SDK as background/foreground and active/inactive calls.
 */
using UnityEngine;
using System;

namespace ArmorSdk.Unity
{
    public class Api : MonoBehaviour
    {
        public interface IAirCallbackListener
        {
            void OnCallback(EAirCallbackType type, int id, string msg);
        }

        private class AirCallBackInternal
        {
            private IAirCallbackListener delegator_;
            public AirCallBackInternal(IAirCallbackListener delegator)
            {
                delegator_ = delegator;
            }
            /// <summary>
            /// Splits "type:id:message" on ':' and passes the pieces on. For example, "5:12:abc"
            /// gives AIR_CALLBACK_DETECTED_SUSPICIOUS_TOOL, id 12 and "abc". A message with fewer
            /// than three parts, or with a non-numeric type or id, is dropped without notice. A
            /// message such as "5:12:a:b" passes only "a", because later segments are ignored.
            /// </summary>
            public void OnCallback(string msg)
            {
                string[] rawSplitData = msg.Split(':');
                int id = -1;
                string param = string.Empty;

                if (rawSplitData.Length < 3)
                {
                    return;
                }
                EAirCallbackType type;
                try
                {
                    // The cast does not check the range, so an unknown number such as 42 reaches
                    // the listener as an undefined enum value.
                    type = (EAirCallbackType)int.Parse(rawSplitData[0]);
                    id = int.Parse(rawSplitData[1]);
                }
                catch (System.FormatException)
                {
                    return;
                }
                param = rawSplitData[2];
                this.delegator_.OnCallback(type, id, param);
            }
        }

        /// <summary>
        /// Once this is non-null, it marks the SDK as initialized and routes every incoming
        /// callback string.
        /// </summary>
        private static volatile AirCallBackInternal Callback_ = null;

        /// <summary>
        /// AIR SDK 콜백 종류 열거형
        /// </summary>
        public enum EAirCallbackType
        {
            AIR_CALLBACK_NONE = 0,

            AIR_CALLBACK_FAILED_CALLING = 1,
            AIR_CALLBACK_MODIFIED_FILE = 2,
            AIR_CALLBACK_MODIFIED_VARIABLE = 3,
            AIR_CALLBACK_DETECTED_ROOTING = 4,
            AIR_CALLBACK_DETECTED_SUSPICIOUS_TOOL = 5,
            AIR_CALLBACK_REPACKAGED_SUSPICIOUS_APP = 6,
            AIR_CALLBACK_DETECTED_EMULATOR = 7,
            AIR_CALLBACK_DETECTED_DEBUGGER = 8,
            AIR_CALLBACK_INSTALLED_SUSPICIOUS_TOOL = 9,

            AIR_CALLBACK_RESERVED_01 = 501,
            AIR_CALLBACK_RESERVED_02 = 502,

            AIR_CALLBACK_DONE = -1
        }

        /// <summary>
        /// AIR Phase 종류 열거형
        /// </summary>
        public enum EAirPhase
        {
            AIR_PHASE_RELEASE = 0,
            AIR_PHASE_DEBUG = 1,
        }

        /// <summary>
        /// Callback_ is set before the native call and is never reset, so any later call returns 0
        /// at once. It neither re-runs native initialization nor replaces the listener.
        /// </summary>
        public static int AirInitialize(IAirCallbackListener callback, int reserved)
        {
            if(Callback_ != null)
            {
                return 0;
            }
            Callback_ = new AirCallBackInternal(callback);
            return GetInstance().AirIntializeImp(reserved);
        }

        public static int AirSetUserId(string id)
        {
            return GetInstance().AirSetUserIdImp(id);
        }

        public static string AirSdkVersion()
        {
            return GetInstance().AirSdkVersionImp();
        }

        public static int AirSetPhase(EAirPhase phase)
        {
            return GetInstance().AirSetPhaseImp(phase);
        }

        public static int AirCheck(int id, int reserved)
        {
            return GetInstance().AirCheckImp(id, reserved);
        }

        private static Api Instance_ = null;

        /// <summary>
        /// シングルトン
        /// </summary>
        public static Api GetInstance()
        {
            if (Instance_ == null)
            {
                var obj = new GameObject();
                Instance_ = obj.AddComponent(typeof(Api)) as Api;
                Instance_.name = "ArmorApi";
                DontDestroyOnLoad(Instance_);
            }
            return Instance_;
        }

        /// <summary>
        /// Messages that arrive before AirInitialize are discarded.
        /// </summary>
        public void CallbackProxy(string Msg)
        {
            if (Callback_ != null)
            {
                Callback_.OnCallback(Msg);
            }
        }
        
        /// <summary>
        /// The int returned by the Java side is ignored, and a new AndroidJavaClass is created on
        /// each call.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.Api");
                clsCtx.CallStatic<int>("AirBackground");
            }
            else
            {
                AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.Api");
                clsCtx.CallStatic<int>("AirForeground");
            }
        }

        public void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.Api");
                clsCtx.CallStatic<int>("AirActive");
            }
            else
            {
                AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.Api");
                clsCtx.CallStatic<int>("AirInactive");
            }
        }
       
        /// <summary>
        /// AttachCurrentThread lets the JNI call work from whatever thread invokes it.
        /// Initialization and phase go to the UnityApi class, and the other calls go to the Api
        /// class.
        /// </summary>
        public int AirIntializeImp(int reserved)
        {
            int result = 0;

            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.UnityApi");
            result = clsCtx.CallStatic<int>("InitializeFromUnity", reserved);
         
            return result;
        }

        public int AirSetUserIdImp(string id)
        {
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.Api");
            return clsCtx.CallStatic<int>("AirSetUserId", id);
        }

        public string AirSdkVersionImp()
        {
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.Api");
            return clsCtx.CallStatic<string>("AirSdkVersion");
        }

        public int AirSetPhaseImp(EAirPhase phase)
        {
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.UnityApi");
            // AIR_PHASE_DEBUG maps to 1, and every other value maps to 0.
            return clsCtx.CallStatic<int>("AirSetPhase", phase == EAirPhase.AIR_PHASE_DEBUG ? 1 : 0);
        }

        public int AirCheckImp(int id, int reserved)
        {
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass clsCtx = new AndroidJavaClass("com.linecorp.air.sdk.Api");
            return clsCtx.CallStatic<int>("AirCheck", id, reserved);
        }
    }
}
