/*
 * Managed handle for a native container that holds a BillingProductInfoVector of products. It
 * follows the same ownership rules as BillingProductInfo: public constructors own the native
 * object, Dispose or the finalizer deletes it only when owned, and setters and copies rethrow
 * exceptions recorded by native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Trident
{
    public class BillingProductInfoList : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal BillingProductInfoList(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        public BillingProductInfoList() : this(TridentPINVOKE.new_BillingProductInfoList__SWIG_0(), true)
        {
        }

        /// <summary>
        /// Copies rhs on the native side. A null rhs becomes a zero handle.
        /// </summary>
        public BillingProductInfoList(BillingProductInfoList rhs) : this(TridentPINVOKE.new_BillingProductInfoList__SWIG_1(BillingProductInfoList.getCPtr(rhs)), true)
        {
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }

        internal static HandleRef getCPtr(BillingProductInfoList obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~BillingProductInfoList()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    // Deletes the native container only when owned, clearing the flag first so it
                    // is never deleted twice.
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        TridentPINVOKE.delete_BillingProductInfoList(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        public BillingProductInfoList CopyData(BillingProductInfoList rhs)
        {
            BillingProductInfoList ret = new BillingProductInfoList(TridentPINVOKE.BillingProductInfoList_CopyData(swigCPtr, BillingProductInfoList.getCPtr(rhs)), false);
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public BillingProductInfoVector productList()
        {
            // The vector wrapper is created with ownership false, so disposing it never deletes
            // the native vector.
            BillingProductInfoVector ret = new BillingProductInfoVector(TridentPINVOKE.BillingProductInfoList_productList(swigCPtr), false);
            return ret;
        }

        public BillingProductInfoVector getProductList()
        {
            // Also non-owning. It behaves the same as productList as far as managed ownership is
            // concerned.
            BillingProductInfoVector ret = new BillingProductInfoVector(TridentPINVOKE.BillingProductInfoList_getProductList(swigCPtr), false);
            return ret;
        }

        public void setProductList(BillingProductInfoVector value)
        {
            // Passes the vector's handle (a zero handle for null) and rethrows any exception the
            // native setter records.
            TridentPINVOKE.BillingProductInfoList_setProductList(swigCPtr, BillingProductInfoVector.getCPtr(value));
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }
    }
}
