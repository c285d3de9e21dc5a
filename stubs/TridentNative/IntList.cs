// Stand-in for the Trident SDK's native layer: a native list of ints.
using System;
using System.Collections.Generic;

namespace Trident
{
    public class IntList : IDisposable
    {
        private readonly List<int> items;
        private IntPtr cPtr;
        private bool cMemoryOwn;

        internal IntList(IntPtr cPtr, bool cMemoryOwn)
        {
            items = NativeObjects.Get<List<int>>(cPtr) ?? new List<int>();
            this.cPtr = cPtr;
            this.cMemoryOwn = cMemoryOwn;
        }

        public int Count { get { return items.Count; } }

        public int this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// Unlike SWIG, the pointer stays set afterwards.
        /// </summary>
        public void Dispose()
        {
            if (cMemoryOwn)
            {
                cMemoryOwn = false;
                NativeObjects.Delete(cPtr);
            }
        }
    }
}
