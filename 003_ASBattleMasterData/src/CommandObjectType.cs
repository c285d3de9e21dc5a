namespace ASBattleMasterData {
	/// <summary>
	/// Stored as ushort; AREA_EFFECT_SERVER is a separate value from AREA_EFFECT, so code can tell
	/// the two apart.
	/// </summary>
	public enum CommandObjectType : ushort {
		NONE = 0,
		HIT_GROUND = 1,
		HIT_TEAM = 2,
		AREA_DAMAGE = 3,
		AREA_EFFECT = 4,
		AREA_EFFECT_SERVER = 5,
	}
}
