namespace ASBattleMasterData {
	/// <summary>
	/// Values from 1001 are movement types, kept apart from the general types 1 to 15 so new
	/// general types can be added below 1001.
	/// </summary>
	public enum EffectType : ushort {
		NONE = 0,
		SHIELD = 1,
		ONCE_ATTACK = 2,
		STATUS_AILMENT = 3,
		INVINCIBLE = 4,
		STATUS_AILMENT_RESIST = 5,
		INVISIBLE = 6,
		BUFF = 7,
		DEBUFF = 8,
		INVALID = 9,
		INVALID_DAMAGE = 10,
		INVALID_DAMAGE_VEC = 11,
		ONCE_DAMAGE = 12,
		ONCE_DAMAGE_VEC = 13,
		DAMAGE_STOP = 14,
		PACE_CHANGE = 15,
		FRONT_MOVE = 1001,
		BACK_MOVE = 1002,
		SYSTEM_FRONT_MOVE = 1003,
		/// <summary>
		/// Further members the battle code uses; no master row or cast gives their numbers, so
		/// they follow the existing ones.
		/// </summary>
		ACTION = 16,
		ATK_STATUS = 17,
		BACKGROUND = 18,
		CHANGE_STATUS_AILMENT_ENEMY_TEAM_ALL = 19,
		CONDITION = 20,
		FIKADAN = 21,
		HEAL_STATUS = 22,
		INJECTION = 23,
		LV_DOWN = 24,
		LV_UP = 25,
		MAP_EFFECT = 26,
		NATURAL = 27,
		POISON = 28,
		RANGE_UP = 29,
		RECEIVE_DAMAGE = 30,
		REVERSE_ATTACK_INVALID = 31,
		SHEILD_BREAK = 32,
		SPEED = 33,
		TRANSFORMATION = 34,
	}
}
