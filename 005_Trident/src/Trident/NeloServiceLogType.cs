namespace Trident
{
	/// <summary>
	/// Neloのログレベル
	/// </summary>
	public enum NeloServiceLogType
	{
		/// <summary>
		/// 情報
		/// </summary>
		NeloServiceLogInfo  = 0,

		/// <summary>
		/// 警告
		/// </summary>
		NeloServiceLogWarn  = 1,

		/// <summary>
		/// デバッグ
		/// </summary>
		NeloServiceLogDebug = 2,

		/// <summary>
		/// 異常
		/// </summary>
		NeloServiceLogError = 3,

		/// <summary>
		/// 致命的異常
		/// </summary>
		NeloServiceLogFatal = 4,
	}
}
