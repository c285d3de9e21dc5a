/*
 * Constants for the in-app notice service: notice kinds, board categories and negative error
 * codes.
 */
namespace Trident
{
// サービスカテゴリーを示すenum
public enum LCNoticeServiceType
{
	LCNoticeForceUpdate = 0,        // 強制アップデート
	LCNoticeMaintenance = 1,        // メンテナンス
	LCNoticeUpdate = 2,             // 通知アップデート
	LCNoticeSystem = 3,             // システム通知
	LCNoticePage = 4,               // ページ案内
	/// <summary>
	/// Unknown sits at 99, apart from the contiguous kinds 0 to 4.
	/// </summary>
	LCNoticeUnknown = 99,           // 不明
}

// 掲示板カテゴリーを示す型
public enum LCNoticeServiceBoardCategory : int {
	LCNoticeBoardNotice = 0,	// お知らせリスト
	LCNoticeBoardHelp = 1,		// ヘルプ＆FAQリスト
	LCNoticeBoardTerms = 2,		// 利用規約
}

// お知らせサービスのエラー定義
public enum LCNoticeServiceError
{
	LCNoticeInitializedError = -63745,
	LCNoticeNetworkError     = -63746,
	LCNoticeServerError      = -63747,
	LCNoticeParameterError   = -63748,
	LCNoticeNoDataError      = -63749,
	/// <summary>
	/// UnknownError is -63744, above the others, which run from -63745 down to -63749.
	/// </summary>
	LCNoticeUnknownError     = -63744
}
}
