/*
 * Shared Trident constants: four callback delegate shapes for profile and graph-key queries, and
 * enums for server phase, log level, language, service, login provider, data-migration choice and
 * cache policy. It also holds negative error-code enums split by subsystem. Enums without explicit
 * values number from 0 in declaration order, so inserting a member shifts every later value.
 */
namespace Trident
{
/// <summary>
/// All four callbacks share one parameter order: isSuccess, isCache, the result object, then Error.
/// </summary>
public delegate void GetUserProfileCallbackDelegate(bool isSuccess, bool isCache, UserProfile userProfile, Error error);
public delegate void GetUserProfilesCallbackDelegate(bool isSuccess, bool isCache, UserProfileList userProfileList, Error error);
public delegate void GetPagingUserKeysCallbackDelegate(bool isSuccess, bool isCache, GraphKeyResponse graphKeyResponse, Error error);
public delegate void GetPagingUserProfilesCallbackDelegate(bool isSuccess, bool isCache, GraphProfileResponse graphProfileResponse, Error error);

// Trident Common
public enum Phase
{
	SandboxPhase = 0,
	StagingPhase,
	ReleasePhase
}

public enum DebugLevel
{
	/// <summary>
	/// Levels run from Trace 0 to Off 6 in declaration order, with Off the highest value.
	/// </summary>
	DebugLevelTrace = 0,
	DebugLevelDebug,
	DebugLevelInfo,
	DebugLevelWarn,
	DebugLevelErr,
	DebugLevelCritical,
	DebugLevelOff
}

public enum TridentLanguage
{
	TridentEnglish = 0,			//	英語
	TridentSpanish = 1,			//	スペイン語
	TridentJapanese = 2,		//	日本語
	TridentKorean = 3,			//	韓国語
	TridentThai = 4,			//	タイ語
	TridentChineseSimplified =5,	//	中国語（簡体字）
	TridentChineseTraditional=6,	//	中国語（繁体字）
}

public enum ServiceType
{
	/// <summary>
	/// Unknow is 0, so a default ServiceType is Unknow; the rest count up to InGameNotice 10.
	/// </summary>
	ServiceTypeUnknow = 0,
	ServiceAuth,				// 認証リソース
	ServiceLitmus,
	ServiceLAN,
	ServiceBilling,				// 課金リソース
	ServiceGraph,				// グラフサービスAPIのバインディング
	ServiceGrowthy,				// グロースサービスAPIのバインディング
	ServiceRanking,				// ランキングリソース
	ServicePush,				// プッシュリソース
	ServiceNelo,
	ServiceInGameNotice				// アプリ内お知らせリソース
}

public enum AuthProvider
{
	/// <summary>
	/// First and None share 0, and LAST is another name for Google 5, so First through LAST spans
	/// all six providers, 0 to 5.
	/// </summary>
	AuthProviderFirst = 0,

	AuthProviderNone = 0,
	AuthProviderGuest = 1,
	AuthProviderFACEBOOK = 2,
	AuthProviderLINE = 3,
	AuthProviderNaver = 4,
	AuthProviderGoogle = 5,

	AuthProviderLAST = AuthProviderGoogle,
}

public enum AuthUserDataMigrationOption {
	AuthLoadExistingUserData,
	AuthMigrateCurrentUserData,
	AuthMigrationUserCancel
}

/// <summary>
/// Both this enum and the migration option take implicit values; here AlwaysNetwork is 0 and
/// AlwaysCache is 3.
/// </summary>
public enum CacheLoadControl
{
	AlwaysNetwork,
	PreferNetwork,
	PreferCache,
	AlwaysCache
}

// Error Code
public enum ApiError
{
    /// <summary>
    /// No code value repeats across the error enums shown, so a raw int code matches at most one
    /// member name.
    /// </summary>
    BadRequestError = -3840,
    ServerInternalError = -3841,
    NetworkError = -3842,
    InvalidMessageError = -3843,
    AccessTokenExpiredError = -3856,
    InvalidAccessTokenError = -3857,
    ApiUnknownError = -4080
}

public enum CredentialsProviderError
{
    /// <summary>
    /// The first three codes sit at -61984 to -61986 and the adapter codes at -62080 and -62081;
    /// the identity codes fall between them, at -62016 to -62019.
    /// </summary>
    CredentialsProviderAlreadyAuthorizingError = -61984,
    CredentialsProviderFailedToChangeProviderError = -61985,
    CredentialsProviderAuthAdapterUnavailableError = -61986,
    CredentialsProviderAuthAdapterFailedError = -62080,
    CredentialsProviderAuthAdapterUserCanceledError = -62081
}

public enum IdentityProviderError
{
    IdentityProviderAlreadyAuthorizingError = -62016,
    IdentityProviderInvalidProviderError = -62017,
    IdentityProviderInvalidAccessTokenError = -62018,
    IdentityProviderUserCanceledMigrationError = -62019
}

public enum AuthError
{
    /// <summary>
    /// Auth codes come in bands: request and server at -512 to -515, authentication at -528 to
    /// -533, and authorization at -544 to -546.
    /// </summary>
    AuthInvalidRequestParameterError = -512,
    AuthProviderNotSupportedError = -514,
    AuthServerInternalError = -515,

    AuthenticationProviderAccessTokenExpiredError = -528,
    AuthenticationProviderInvalidAccessTokenError = -529,
    AuthenticationAccessTokenExpiredError = -531,
    AuthenticationProviderChangeFailedError = -532,
    AuthenticationProviderTokenNotRefreshable = -533,

    AuthorizationAccessTokenPurgedError = -544,
    AuthorizationInvalidAccessTokenError = -545,
    AuthorizationAccessTokenExpiredError = -546
}

public enum BillingError
{
    /// <summary>
    /// Billing codes band by stage: setup from -62208, market from -62224, reservation from -62240,
    /// store from -62272 and verification from -62304.
    /// </summary>
    BillingInitializedError = -62208,
    BillingAuthorizedError = -62209,
    BillingInvalidParameterError = -62224,
    BillingAlreadyInProgressError = -62225,
    BillingCanNotUseMarketError = -62226,
    BillingMarketConnectionError = -62227,
    BillingUnknownError = -62228,
    BillingReservationFailError = -62240,
    BillingReservationRefusalError = -62241,
    BillingReservationNetworkError = -62242,
    BillingReservationServerError = -62243,
    BillingReservationAuthorizationError = -62244,
    BillingReservationUnexpectedResponseError = -62245,
    BillingAppStoreFailError = -62272,
    BillingAppStoreCancelError = -62273,
    BillingAppStoreUnexpectedResponseError = -62274,
    BillingDeferredState = -62275,
    BillingVerificationFailError = -62304,
    BillingVerificationRefusalError = -62305,
    BillingVerificationNetworkError = -62306,
    BillingVerificationServerError = -62307,
    BillingVerificationAuthorizationError = -62308,
    BillingVerificationUnexpectedResponseError = -62309
}
}
