// Stand-in for the Trident SDK's native layer: a native list of strings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Trident
{
    public class StringList : IEnumerable<string>, IDisposable
    {
        private readonly List<string> items;
        private HandleRef swigCPtr;
        private bool swigCMemOwn;

        internal StringList(IntPtr cPtr, bool cMemoryOwn)
        {
            items = NativeObjects.Get<List<string>>(cPtr) ?? new List<string>();
            swigCPtr = new HandleRef(this, NativeObjects.Ptr(items));
            swigCMemOwn = cMemoryOwn;
        }

        public StringList(int capacity) : this(NativeObjects.Ptr(new List<string>(capacity)), true)
        {
        }

        internal static HandleRef getCPtr(StringList obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        public int Count { get { return items.Count; } }

        public string this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(string x)
        {
            // Null is stored; SWIG's string wrapping throws ArgumentNullException.
            items.Add(x);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            if (swigCMemOwn)
            {
                swigCMemOwn = false;
                NativeObjects.Delete(swigCPtr.Handle);
            }
            swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
    }
}
