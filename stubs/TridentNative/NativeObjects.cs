// Stand-in for the Trident SDK's native layer: the native heap. Each object the SWIG wrappers hold by
// pointer is a managed object here, known by a stable number handed out as its IntPtr.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Trident
{
    internal static class NativeObjects
    {
        private static readonly Dictionary<IntPtr, object> byPtr = new Dictionary<IntPtr, object>();
        private static readonly Dictionary<object, IntPtr> byObject = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
        private static long last;

        public static IntPtr Ptr(object obj)
        {
            if (obj == null) return IntPtr.Zero;
            lock (byPtr)
            {
                IntPtr ptr;
                if (!byObject.TryGetValue(obj, out ptr))
                {
                    ptr = new IntPtr(++last);
                    byPtr.Add(ptr, obj);
                    byObject.Add(obj, ptr);
                }
                return ptr;
            }
        }

        public static T Get<T>(IntPtr ptr) where T : class
        {
            lock (byPtr)
            {
                object obj;
                byPtr.TryGetValue(ptr, out obj);
                return obj as T;
            }
        }

        public static T Get<T>(HandleRef handle) where T : class
        {
            return Get<T>(handle.Handle);
        }

        /// <summary>Runs a service's answer on the Unity thread when the caller asked for that, else at once.</summary>
        public static void Reply(bool dispatchCallbackOnUnityThread, Action answer)
        {
            if (dispatchCallbackOnUnityThread)
                ThreadDispatcherHelper.Dispatcher.Dispatch(answer);
            else
                answer();
        }

        public static void Delete(IntPtr ptr)
        {
            lock (byPtr)
            {
                object obj;
                if (byPtr.TryGetValue(ptr, out obj))
                {
                    byPtr.Remove(ptr);
                    byObject.Remove(obj);
                }
            }
        }
    }
}
