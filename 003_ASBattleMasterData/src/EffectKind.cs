namespace ASBattleMasterData {
	/// <summary>
	/// Stored as a byte; only two kinds exist, and COMMON is the zero default.
	/// </summary>
	public enum EffectKind : byte {
		COMMON = 0,
		MOVE = 1,
		/// <summary>
		/// The kind the resist rows (PARALYSIS/ICECRACK/POISON_RESIST_PASSIVE,
		/// RESIST_STATUS_AILMENT) carry.
		/// </summary>
		RESIST = COMMON,
	}
}
