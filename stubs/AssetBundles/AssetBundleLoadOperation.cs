// Stand-in for the missing half of Unity's AssetBundleManager sample (AssetBundleLoadOperation): a load
// that a coroutine can wait on; it runs until IsDone.
using System.Collections;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public abstract bool IsDone();
    }
}
