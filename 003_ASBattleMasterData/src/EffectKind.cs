namespace ASBattleMasterData {
	/// <summary>
	/// Stored as a byte; only two kinds exist, and COMMON is the zero default.
	/// </summary>
	public enum EffectKind : byte {
		COMMON = 0,
		MOVE = 1,
		/// <summary>
		/// Further members the battle code uses; no master row or cast gives their numbers, so
		/// they follow the existing ones.
		/// </summary>
		RESIST = 2,
	}
}
