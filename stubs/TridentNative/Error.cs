// Stand-in for the Trident SDK's native layer: an error (code and message) handed to callbacks.
using System;

namespace Trident
{
    /// <summary>
    /// Keeps code and message managed; an unknown pointer gives code 0, message null.
    /// </summary>
    public class Error : IDisposable
    {
        internal class Record
        {
            public int code;
            public string message;
        }

        private readonly Record record;

        internal Error(IntPtr cPtr, bool cMemoryOwn)
        {
            record = NativeObjects.Get<Record>(cPtr) ?? new Record();
        }

        public Error(Error rhs)
        {
            record = new Record { code = rhs.record.code, message = rhs.record.message };
        }

        public int getCode()
        {
            return record.code;
        }

        public string getMessage()
        {
            return record.message;
        }

        public void Dispose()
        {
        }
    }
}
