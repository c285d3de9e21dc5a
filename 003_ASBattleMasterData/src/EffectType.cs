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
	}
}
