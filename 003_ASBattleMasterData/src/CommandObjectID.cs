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
		/// <summary>
		/// Names the battle code uses for the members above; each takes the value of the member
		/// it names.
		/// </summary>
		AirStep = THUNDER_BALL,
		BransKit = BURNING_WAVE,
		CMD_GUARD = ROCK,
		COMMAND_OBJECT_0 = NONE,
		COMMAND_OWL_WINDSTORM_MOVE_OBJ = WINDSTORM,
		CastleLightningPunishInformOrder = WINDSTORM,
		DRAGOON_DRAGON_SHOUT = DRAGON_SHOUT,
		FREEZING_ZONE = SHIELD_FREEZING_ZONE,
		ICE_SHIELD_FREEZING_ZONE = SHIELD_FREEZING_ZONE,
		INVALID = NONE,
		SING_EFFECT = SONG_ARIA,
		SONG_AREA = SONG_ARIA,
		S_LANCER_KNIGHT = DRAGON_SHOUT,
		ShortTimeKill = PARALYSIS_PORTION,
		SnowField = SHIELD_FREEZING_ZONE,
		UNSET = NONE,
		WINDSTORM_VORTEX = WINDSTORM,
		_000020 = TOMAHAWK,
		/// <summary>
		/// Further members the battle code uses; one its code pairs with a member above takes it
		/// (the pairing is on its line); the rest, which no master row or cast numbers, follow the
		/// existing ones.
		/// </summary>
		ASSASSINATION_KNIFE = 25,
		BALLOON_APPEAR = 26,
		BANANA = 27,
		CANNONBALL = 28,
		CAREFUL_WATCH_APPEAR = 29,
		COLUMBUS_EGG = 30,
		DARK_CROW = 31,
		DARK_STRIKE_UFO = 32,
		DRACONEW_ROAR_ACTION = DRAGON_SHOUT, // runs DragonShoutExecution (GameCtrlBase.CharacterCommandsStrategistToJoker.cs)
		DUMMY_BOMB = 34,
		EXPLOSION_BOMB = 35,
		FLW_BURN = BURNING_WAVE, // FlamewitchBurningExecution places it; CommandObject000021 names FLAMEWITCH_BURNING
		FOURTNIGHT_BOMB = 37,
		FUSUIN_HIKOU = 38,
		IMINIDO_SCAREDSHOW_ACTION = SONG_ARIA, // runs SongAreaExecution (GameCtrlBase.CharacterCommandsStrategistToJoker.cs)
		LAND_TYPE_MINE_APPEAR = 40,
		LAVA_FIELD_FIRE_WAVE_ACTION_AREA = BURNING_WAVE, // runs BurningWaveExecution (GameCtrlBase.CharacterCommandsStrategistToJoker.cs)
		MAGICAL_STONE_HEDGE_ICE_FIELD_ACTION_AREA = SHIELD_FREEZING_ZONE, // runs ShieldFreezingZoneExecution (GameCtrlBase.CharacterCommandsStrategistToJoker.cs)
		NAVIGATOR = SONG_ARIA, // ShamanSongExecution places it; CommandObject000016 names SHAMAN_SONG
		OBJ_EXPLODE_ARROW_BLAST = 44,
		OBJ_EXPLODE_ARROW_FIERCE = 45,
		OBJ_EXPLODE_ARROW_FLAME = 46,
		OBJ_EXPLODE_ARROW_GROUND = 47,
		OBJ_EXPLODE_ARROW_POISON = 48,
		OBJ_EXPLODE_ARROW_SHOCK = 49,
		POISON_NEEDLE = 50,
		SHEPHERD_SHEEP_TACKLE_BOMB = 51,
		SHEPHERD_SHEEP_TACKLE_BOMB_2 = 52,
		SHEPHERD_SHEEP_TACKLE_BOMB_3 = 53,
		SHEPHERD_SHEEP_TACKLE_BOMB_4 = 54,
		SHEPHERD_SHEEP_TACKLE_BOMB_5 = 55,
		SHEPHERD_SHEEP_TACKLE_BOMB_6 = 56,
		SHEPHERD_SHEEP_TACKLE_BOMB_7 = 57,
		THUNDER_APPEAR = 58,
		WOLF = 59,
	}
}
