// Stand-in for the Trident SDK's native layer: the app's store info in a notice answer (none here).
using System.Collections.Generic;

namespace Trident
{
    public class NotificationAppInfo
    {
        private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public string getVersion() { return string.Empty; }
        public string getMarketAppLink() { return string.Empty; }
        public string getMarketBrowserLink() { return string.Empty; }
        public Dictionary<string, string> getExtras() { return extras; }
    }
}
