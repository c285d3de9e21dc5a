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
		/// <summary>
		/// Names the battle code uses for the members above; each takes the value of the member
		/// it names.
		/// </summary>
		AREA_ENABLE = AREA_EFFECT,
		AREA_ENABLE_SERVER = AREA_EFFECT_SERVER,
		/// <summary>
		/// Further members the battle code uses; no master row or cast gives their numbers, so
		/// they follow the existing ones.
		/// </summary>
		EXPLOSION = 6,
		EXPLOSION_IN_WATER = 7,
		OBJECT = 8,
		WAVE = 9,
	}
}
