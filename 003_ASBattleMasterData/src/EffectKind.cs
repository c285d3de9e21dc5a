namespace ASBattleMasterData {
	/// <summary>
	/// Stored as a byte; only two kinds exist, and COMMON is the zero default.
	/// </summary>
	public enum EffectKind : byte {
		COMMON = 0,
		MOVE = 1,
	}
}
