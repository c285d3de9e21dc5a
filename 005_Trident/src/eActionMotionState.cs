public enum eActionMotionState
{
	/// <summary>
	/// None is zero so a default-initialised field reads as no motion.
	/// </summary>
	None = 0,

	Activate,       // 発動モーション
	Execute,        // 実行モーション
	Wait            // 待機状態
}
