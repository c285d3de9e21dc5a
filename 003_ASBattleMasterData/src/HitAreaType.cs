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
	}
}
