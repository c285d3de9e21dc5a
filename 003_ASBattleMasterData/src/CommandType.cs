namespace ASBattleMasterData {
	/// <summary>
	/// Categories are grouped by the leading digits, for example 40000 to 40002 for energy attacks
	/// and 60000 to 60003 for movement; 60002 is not used.
	/// </summary>
	public enum CommandType : uint {
		NONE = 0,
		SYSTEM = 1,
		MELEE_ATTACK = 10000,
		NEAR_ARIA_ATTACK = 10001,
		REMOTE_ARIA_ATTACK = 15001,
		SHIELD = 20000,
		SHIELD_BREAK = 30000,
		ENERGY_F = 40000,
		ENERGY_R = 40001,
		ENERGY_TARGET = 40002,
		HEAL = 50000,
		ONE_DAMAGE_UP = 51000,
		FRONT_MOVE = 60000,
		BACK_MOVE = 60001,
		FRONT_MOVE_ANOTHER = 60003,
		/// <summary>
		/// Further members the battle code uses; no master row or cast gives their numbers, so
		/// they follow the existing ones.
		/// </summary>
		NORMAL = 60004,
		Passive = 60005,
		STRONG = 60006,
	}
}
