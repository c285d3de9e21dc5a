namespace ASBattleMasterData {
	/// <summary>
	/// Stored in a byte. The HARF spelling is part of the identifiers and must be kept, because
	/// code refers to these names.
	/// </summary>
	public enum HitAreaType : byte {
		NONE = 0,
		NORMAL_BOX = 1,
		NORMAL_LINE_BOX = 2,
		HARF_SHORT_LINE_BOX = 3,
		SHORT_LINE_BOX = 4,
		HARF_MIDDLE_LINE_BOX = 5,
		MIDDLE_LINE_BOX = 6,
		HARF_LONG_LINE_BOX = 7,
		LONG_LINE_BOX = 8,
		SUPER_LONG_LINE_BOX = 9,
		/// <summary>
		/// SPHERE variants from 10 upward differ only in which targets they select, which comes
		/// from the name suffix.
		/// </summary>
		SHORT_SPHERE = 10,
		SHORT_SPHERE_TREASURE = 11,
		SHORT_SPHERE_TARGET = 12,
		SHORT_SPHERE_ALL_TEAM = 13,
		SHORT_SPHERE_ALL_OTHER_TEAM = 14,
		/// <summary>
		/// Names the battle code uses for the members above; each takes the value of the member
		/// it names.
		/// </summary>
		ALL_TEAM = SHORT_SPHERE_ALL_TEAM,
		ALL_TEAM_EXCEPT_MINE = SHORT_SPHERE_ALL_OTHER_TEAM,
		AREA_NONE = NONE,
		ATTACK = NORMAL_BOX,
		KEROKERO_3 = SHORT_LINE_BOX,
		MY_TEAN_ONESIDE = SHORT_SPHERE,
		MY_TEAN_TREASURE_OWNER = SHORT_SPHERE_TREASURE,
		ONE_TARGET_SEARCH = SHORT_SPHERE_TARGET,
		OWNER_TREASURE = SHORT_SPHERE_TREASURE,
		PATAPATAPATA_1 = NORMAL_LINE_BOX,
		PATAPATAPATA_2 = HARF_SHORT_LINE_BOX,
		PATAPATAPATA_3 = HARF_MIDDLE_LINE_BOX,
		PATAPATAPATA_4 = MIDDLE_LINE_BOX,
		WAN_WAN_WAN_WAN_3 = HARF_LONG_LINE_BOX,
		WAN_WAN_WAN_WAN_4 = LONG_LINE_BOX,
		/// <summary>
		/// Further members the battle code uses; no master row or cast gives their numbers, so
		/// they follow the existing ones.
		/// </summary>
		CHARACTER_OTHER = 15,
		CHARACTER_OTHER_WIDE = 16,
	}
}
