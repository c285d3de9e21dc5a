namespace ASBattleMasterData {
	/// <summary>
	/// Stored as a byte; NONE is zero, so an unset field reads as no shape.
	/// </summary>
	public enum HitShape : byte {
		NONE = 0,
		SPHERE = 1,
		BOX = 2,
		/// <summary>
		/// Names the battle code uses for the members above; each takes the value of the member
		/// it names.
		/// </summary>
		ATTACK_SHAPE_CIRCLE = SPHERE,
		ATTACK_SHAPE_NONE = NONE,
		ATTACK_SHAPE_RECTANGLE = BOX,
		BOX_SHORT_RANGE = BOX,
		CIRCLE = SPHERE,
		Circle = SPHERE,
		RECTANGLE = BOX,
	}
}
