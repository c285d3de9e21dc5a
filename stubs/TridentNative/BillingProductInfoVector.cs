// Stand-in for the Trident SDK's native layer: the native vector of product records in a product list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Trident
{
    public class BillingProductInfoVector : IEnumerable<BillingProductInfo>, IDisposable
    {
        private readonly List<TridentPINVOKE.ProductRecord> items;
        private HandleRef swigCPtr;

        internal BillingProductInfoVector(IntPtr cPtr, bool cMemoryOwn)
        {
            items = NativeObjects.Get<List<TridentPINVOKE.ProductRecord>>(cPtr) ?? new List<TridentPINVOKE.ProductRecord>();
            swigCPtr = new HandleRef(this, NativeObjects.Ptr(items));
        }

        internal static HandleRef getCPtr(BillingProductInfoVector obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        public int Count { get { return items.Count; } }

        public IEnumerator<BillingProductInfo> GetEnumerator()
        {
            foreach (TridentPINVOKE.ProductRecord item in items)
            {
                yield return new BillingProductInfo(NativeObjects.Ptr(item), false);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Frees nothing and keeps the handle, unlike SWIG, which deletes owned memory.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
