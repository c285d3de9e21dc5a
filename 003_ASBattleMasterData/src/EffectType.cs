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
		/// Names the battle code uses for the types above, each taking the type its code means:
		/// the ailments (the cure, dispel and "all allies ailing" checks, the ailment copy that
		/// switches on PARALYSIS/POISON/ICE_CRACK) are STATUS_AILMENT; the attack/heal "DOWN"
		/// removals, the debuff cure, DEF_DOWN and a level down are DEBUFF; the erase card and a
		/// level up are BUFF; a shield break hits teams holding a SHIELD; melt (effect 100012,
		/// whose row has type NONE) is FIKADAN.
		/// </summary>
		ACTION = STATUS_AILMENT,
		ATK_STATUS = DEBUFF,
		CHANGE_STATUS_AILMENT_ENEMY_TEAM_ALL = STATUS_AILMENT,
		CONDITION = STATUS_AILMENT,
		FIKADAN = NONE,
		HEAL_STATUS = DEBUFF,
		INJECTION = STATUS_AILMENT,
		LV_DOWN = DEBUFF,
		LV_UP = BUFF,
		POISON = STATUS_AILMENT,
		RANGE_UP = BUFF,
		RECEIVE_DAMAGE = DEBUFF,
		SHEILD_BREAK = SHIELD,
		SPEED = DEBUFF,
		/// <summary>
		/// Further members the battle code uses; no master row or cast gives their numbers, so
		/// they follow the existing ones.
		/// </summary>
		BACKGROUND = 18,
		MAP_EFFECT = 26,
		NATURAL = 27,
		REVERSE_ATTACK_INVALID = 31,
		TRANSFORMATION = 34,
	}
}
