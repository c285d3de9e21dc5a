namespace ASBattleMasterData {
	/// <summary>
	/// Stored as a byte; NONE is zero, so an unset field reads as no shape.
	/// </summary>
	public enum HitShape : byte {
		NONE = 0,
		SPHERE = 1,
		BOX = 2,
	}
}
