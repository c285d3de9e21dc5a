// Stand-in for the Trident SDK's native layer: a native list of user profiles.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Trident
{
    public class UserProfileList : IDisposable
    {
        private readonly List<object> items;
        private HandleRef swigCPtr;

        internal UserProfileList(IntPtr cPtr, bool cMemoryOwn)
        {
            items = NativeObjects.Get<List<object>>(cPtr) ?? new List<object>();
            swigCPtr = new HandleRef(this, NativeObjects.Ptr(items));
        }

        public UserProfileList(UserProfileList rhs) : this(NativeObjects.Ptr(new List<object>(rhs.items)), true)
        {
        }

        internal static HandleRef getCPtr(UserProfileList obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        public int Count { get { return items.Count; } }

        public void Dispose()
        {
        }
    }
}
