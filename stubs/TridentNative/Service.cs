// Stand-in for the Trident SDK's native layer: the base of the SDK's services (billing, notices, graph).
using System;
using System.Runtime.InteropServices;

namespace Trident
{
    public abstract class Service : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal Service(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        public virtual void Dispose()
        {
            swigCPtr = new HandleRef(null, IntPtr.Zero);
            GC.SuppressFinalize(this);
        }

        public abstract ServiceType type();
    }
}
