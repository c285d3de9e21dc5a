// Stand-in for the Trident SDK's native layer: the settings the game gives the SDK before initializing it.
namespace Trident
{
    public class TridentConfiguration
    {
        internal readonly string appId;
        internal Phase phase;
        internal DebugLevel debugLevel;
        internal bool offLineMode;
        internal TridentLanguage uiLanguage;
        internal int lcNoticeTimeoutSeconds, lineAdapterTimeoutSeconds, guestResetTimeLimit;
        private readonly NetworkConfiguration network = new NetworkConfiguration();

        public TridentConfiguration(string appId)
        {
            this.appId = appId;
        }

        public TridentConfiguration setApplicationPhase(Phase value) { phase = value; return this; }
        public TridentConfiguration setDebugLevel(DebugLevel value) { debugLevel = value; return this; }
        public TridentConfiguration setOffLineMode(bool value) { offLineMode = value; return this; }
        public TridentConfiguration setUILanguage(TridentLanguage value) { uiLanguage = value; return this; }
        public TridentConfiguration setLCNoticeTimeoutSeconds(int value) { lcNoticeTimeoutSeconds = value; return this; }
        public TridentConfiguration setLineAdapterTimeoutSeconds(int value) { lineAdapterTimeoutSeconds = value; return this; }
        public TridentConfiguration setGuestResetTimeLimit(int value) { guestResetTimeLimit = value; return this; }

        public NetworkConfiguration networkConfiguration()
        {
            return network;
        }
    }
}
