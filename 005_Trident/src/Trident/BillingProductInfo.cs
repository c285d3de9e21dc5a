/*
 * Managed handle for a native product record with string fields for product id, currency, price,
 * display price and store location. Objects made with either public constructor own their native
 * record and delete it in Dispose, or in the finalizer if Dispose was never called. Objects
 * created internally with ownership false only drop their handle. Each setter and the copy paths
 * check for an exception recorded by the native call and rethrow it in managed code.
 */
using System;
using System.Runtime.InteropServices;

namespace Trident
{
    public class BillingProductInfo : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal BillingProductInfo(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        /// <summary>
        /// Creates a new native record that this wrapper owns.
        /// </summary>
        public BillingProductInfo() : this(TridentPINVOKE.new_BillingProductInfo__SWIG_0(), true)
        {
        }

        /// <summary>
        /// Copies rhs on the native side. A null rhs is passed as a zero handle, and any exception
        /// native code records is rethrown after construction.
        /// </summary>
        public BillingProductInfo(BillingProductInfo rhs) : this(TridentPINVOKE.new_BillingProductInfo__SWIG_1(BillingProductInfo.getCPtr(rhs)), true)
        {
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }

        internal static HandleRef getCPtr(BillingProductInfo obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Safety net when Dispose was never called. Dispose suppresses it afterwards.
        /// </summary>
        ~BillingProductInfo()
        {
            Dispose();
        }

        /// <summary>
        /// Safe to call more than once. After the first call the handle is zero, so later calls
        /// skip deletion.
        /// </summary>
        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        // The flag is cleared before the delete, so the native record cannot be
                        // deleted twice.
                        swigCMemOwn = false;
                        TridentPINVOKE.delete_BillingProductInfo(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        public BillingProductInfo CopyData(BillingProductInfo rhs)
        {
            // The returned wrapper is created with ownership false, so disposing it never deletes
            // the native object it points to.
            BillingProductInfo ret = new BillingProductInfo(TridentPINVOKE.BillingProductInfo_CopyData(swigCPtr, BillingProductInfo.getCPtr(rhs)), false);
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public string getProductId()
        {
            string ret = TridentPINVOKE.BillingProductInfo_getProductId(swigCPtr);
            return ret;
        }

        public void setProductId(string value)
        {
            TridentPINVOKE.BillingProductInfo_setProductId(swigCPtr, value);
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }

        public string getCurrency()
        {
            string ret = TridentPINVOKE.BillingProductInfo_getCurrency(swigCPtr);
            return ret;
        }

        public void setCurrency(string value)
        {
            TridentPINVOKE.BillingProductInfo_setCurrency(swigCPtr, value);
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }

        public string getPrice()
        {
            string ret = TridentPINVOKE.BillingProductInfo_getPrice(swigCPtr);
            return ret;
        }

        public void setPrice(string value)
        {
            TridentPINVOKE.BillingProductInfo_setPrice(swigCPtr, value);
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }

        public string getDisplayPrice()
        {
            string ret = TridentPINVOKE.BillingProductInfo_getDisplayPrice(swigCPtr);
            return ret;
        }

        public void setDisplayPrice(string value)
        {
            TridentPINVOKE.BillingProductInfo_setDisplayPrice(swigCPtr, value);
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }

        public string getStoreLocation()
        {
            string ret = TridentPINVOKE.BillingProductInfo_getStoreLocation(swigCPtr);
            return ret;
        }

        public void setStoreLocation(string value)
        {
            TridentPINVOKE.BillingProductInfo_setStoreLocation(swigCPtr, value);
            if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
        }
    }
}
