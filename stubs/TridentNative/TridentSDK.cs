// Stand-in for the Trident SDK's native layer: the SDK itself. Initialization succeeds with no notice
// and no maintenance; the server URLs come from settings (environment variables) that point at this
// machine unless set otherwise: TRIDENT_GAME_SERVER_URL, TRIDENT_SECURE_GAME_SERVER_URL, TRIDENT_CDN_SERVER_URL.
using System;

namespace Trident
{
    public class TridentSDK : IDisposable
    {
        public delegate void InitializeCallbackDelegate(bool isSuccess, NotificationPayload payload, Error error);

        public static string SdkVersion { get { return "stand-in"; } }

        private static TridentConfiguration configuration;
        private static bool initializing, initialized;
        private static readonly string uuid = Guid.NewGuid().ToString();

        public static TridentSDK getInstance()
        {
            return new TridentSDK();
        }

        public bool isInitializing()
        {
            return initializing;
        }

        public bool isInitialized()
        {
            return initialized;
        }

        public void initialize(TridentConfiguration config, InitializeCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            configuration = config;
            initializing = true;
            NativeObjects.Reply(dispatchCallbackOnUnityThread, () =>
            {
                initializing = false;
                initialized = true;
                callback(true, new NotificationPayload(), null);
            });
        }

        private static string Setting(string name, string value)
        {
            string set = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(set) ? value : set;
        }

        public string getGameServerUrl() { return Setting("TRIDENT_GAME_SERVER_URL", "http://127.0.0.1:8080"); }
        public string getSecureGameServerUrl() { return Setting("TRIDENT_SECURE_GAME_SERVER_URL", "https://127.0.0.1"); }
        public string getCdnServerUrl() { return Setting("TRIDENT_CDN_SERVER_URL", "http://127.0.0.1:8080"); }
        public string getPreferedProxyServerHost() { return string.Empty; }

        public string getAppId() { return configuration == null ? null : configuration.appId; }
        public Phase getPhase() { return configuration == null ? Phase.SandboxPhase : configuration.phase; }
        public TridentLanguage getUILanguage() { return configuration == null ? TridentLanguage.TridentEnglish : configuration.uiLanguage; }
        public string getUUID() { return uuid; }
        public long getCurrentNetworkCacheSize() { return 0; }
        public long getMaxNetworkCacheSize() { return configuration == null ? 0 : configuration.networkConfiguration().maximumCacheSize; }

        public void Dispose()
        {
        }
    }
}
