using Trident;

/// @ingroup Config
/// @{

namespace Trident
{
	/// <summary>
	/// Global Game Settings
	/// </summary>
	public static class GameInfo
	{
		/// <summary>
		/// ApplicationID
		/// </summary>
		/// <notice>Must be a UInt value</notice>
		public const string ApplicationId = "YOUR_APPLICATION_ID";

		/// <summary>
		/// Channel ID
		/// </summary>
		/// <notice>Must be a UInt value</notice>
		public const string ChannelId = "YOUR_CHANNEL_ID";

		/// <summary>
		/// Application Phase
		/// </summary>
		public const Phase AppPhase = Phase.ReleasePhase;

		/// <summary>
		/// Operate in offline mode
		/// </summary>
		public const bool OfflineMode = false;

		/// <summary>
		/// Trikku debug level
		/// </summary>
		public const DebugLevel AppDebugLevel = DebugLevel.DebugLevelOff;

		/// <summary>
		/// Timeout for notice server [in second]
		/// </summary>
		public const int NoticeTimeoutSeconds = 30;
	
		/// <summary>
		/// Timeout for LineAdapter [in second]
		/// </summary>
		public const int LineAdapterTimeoutSeconds = 30;

		/// <summary>
		/// network operation timeout [in second]
		/// </summary>
		public const int NetworkTimeoutSeconds = 30;

		/// <summary>
		/// network maximum request in parallel
		/// </summary>
		/// <remarks>this may have a minor effect, please do not change without reason</remarks>
		public const int NetworkMaxOperationNumber = 4;

		/// <summary>
		/// Client network cache size in bytes
		/// </summary>
		public const int NetworkMaxCacheSizeInBytes = 5 * 1024 * 1024;

		/// <summary>
		/// Enable Graph connection
		/// </summary>
		public const bool UseGraph = true;

		/// <summary>
		/// Enable Growthy connection
		/// </summary>
		public const bool UseGrowthy = true;

		/// <summary>
		/// Enable Ranking connection
		/// </summary>
		public const bool UseRanking = false;

		/// <summary>
		/// Enable Push connection
		/// </summary>
		public const bool UsePush = false;

		/// <summary>
		/// These are const values, so their values are compiled into every caller. A change takes
		/// effect only after the callers are rebuilt. Port 443 is the standard HTTPS port.
		/// </summary>
		public const string NeloProjectName = "LGTRK-Client-real";
		public const string NeloServerDomain = "nelo2-col.lantezo.com";
		public const int NeloServerPort = 443;
		public const string NeloStabilityKey = "StabilityCode";

		public const string AndroidPackageName = "com.lantezo.LGTRK";
		public const string AndroidPushTitle = "";
		public const bool AndroidUsePushSample = true;
		public const string GcmProjectNumber = "";

		public const TridentLanguage Language = TridentLanguage.TridentJapanese;

		public const bool UseFacebook = false;
		public const string FacebookAppId = "";
		public const string FacebookDisplayName = "";
		public const bool UseFacebookGraph = false;

		public const bool UseNaver = false;
		public const string NaverConsumerKey = "";
		public const string NaverConsumerSecret = "";

		public const bool UseGPG = false;
		public const string GPGApplicationId = "";
		public const string GPGClientId = "";

		public const bool UseInGameNotice = false;

		public const int GuestResetTimeLimitInHours = 0;

		public const bool AllowInternalStorage = true;

		/// <summary>
		/// 韓国語の規約を表示するかどうかのフラグ.
		/// コンテンツによっては、Linetalkのトークルーム規約のみを表示し、Lineの規約は非表示にしたい場合がある
		/// </summary>
		public const bool UseKoreanTerms = false;

		/// <summary>
		/// The array is empty, so no host is listed. It is static readonly, not const, so its
		/// elements can still be changed at run time.
		/// </summary>
		public static readonly string[] ValidHostsForLAN = new string[ 0 ];
	}
}
/// @}
