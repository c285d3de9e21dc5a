namespace ASBattleMasterData {
	/// <summary>
	/// Stored as uint IDs in master data; new objects take the next free number after 24.
	/// </summary>
	public enum CommandObjectID : uint {
		NONE = 0,
		LANDMINE = 10,
		SEAMINE = 11,
		CRASH_PANEL = 12,
		BOMB = 13,
		PARALYSIS_BOMB = 14,
		POISON_BOMB = 15,
		SONG_ARIA = 16,
		THUNDER_BALL = 17,
		ROCK = 18,
		PARALYSIS_PORTION = 19,
		TOMAHAWK = 20,
		BURNING_WAVE = 21,
		DRAGON_SHOUT = 22,
		SHIELD_FREEZING_ZONE = 23,
		WINDSTORM = 24,
	}
}
