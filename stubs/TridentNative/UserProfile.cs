// Stand-in for the Trident SDK's native layer: a user's graph profile (none are ever answered here).
using System;

namespace Trident
{
    public class UserProfile : IDisposable
    {
        private readonly object record;

        internal UserProfile(IntPtr cPtr, bool cMemoryOwn)
        {
            record = NativeObjects.Get<object>(cPtr);
        }

        public UserProfile(UserProfile rhs)
        {
            record = rhs.record;
        }

        public void Dispose()
        {
        }
    }
}
