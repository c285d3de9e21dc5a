// Stand-in for the Trident SDK's native layer: the network part of the SDK's settings.
namespace Trident
{
    public class NetworkConfiguration
    {
        internal int maximumOperationNumber, timeout;
        internal long maximumCacheSize;

        public NetworkConfiguration setMaximumOperationNumber(int value) { maximumOperationNumber = value; return this; }
        public NetworkConfiguration setTimeout(int value) { timeout = value; return this; }
        public NetworkConfiguration setMaximumCacheSize(long value) { maximumCacheSize = value; return this; }
    }
}
