/*
 * Holds a fixed table of battle command rows, keyed by unsigned command number and reached through
 * one shared instance. Set and DebugMode each clear the dictionary and then add the same
 * hard-coded list of MstCommandInfo rows, so the table has content only after one of them has run.
 * GetData turns a CommandID into its numeric key and returns the stored row, or a newly
 * constructed default MstCommandInfo when the key is absent. Release empties the dictionary again,
 * after which every lookup falls back to that default until the table is refilled.
 */
using System;
using System.Collections.Generic;

namespace ASBattleMasterData
{
    /// <summary>
    /// The only instance is the static Instance field, created when the type is first used. Its
    /// dictionary starts empty, so callers must run Set or DebugMode before GetData returns
    /// anything other than defaults. The dictionary is private and no shown member enumerates it,
    /// so a key lookup is the only way to read it.
    /// </summary>
    public class MstCommandData
    {
        /// <summary>
        /// Because this constructor is private, code outside the class can reach the table only
        /// through Instance. The constructor does no work: the dictionary field has its own
        /// initializer, and rows are added later by Set or DebugMode rather than at construction.
        /// </summary>
        private MstCommandData()
        {
        }

        //データ設定(サーバからの取得情報)
        public bool Set(string jsonData)
        {
            // Clearing first makes Set repeatable. Dictionary.Add throws ArgumentException when a
            // key already exists, so without this step a second call would fail at the key-0 row.
            // It also discards rows left by DebugMode, so rows from the two fills never mix.
            mMstCommandInfoList.Clear();
            // Key 0 holds the NONE row, with every number zero and both flags false. GetData
            // returns it only when the CommandID passed casts to 0. A lookup on an absent key
            // returns a new MstCommandInfo() from the catch block instead of this stored row.
            mMstCommandInfoList.Add(0, new MstCommandInfo(CommandID.NONE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 0, 0, 0, 0, false, false, 0, 0, 0, 0, 0, 0));
            // Each row passes, in order, a CommandID, a CommandType, a HitAreaType, a
            // CreateAreaType, four integers, two booleans and six trailing integers. GetData
            // matches the separate dictionary key against the numeric value of the CommandID it is
            // given. A row is therefore reachable through GetData only when its key equals that
            // value: GetData(CommandID.NORMAL_ATTACK) returns this row only if
            // (uint)CommandID.NORMAL_ATTACK is 10.
            mMstCommandInfoList.Add(10, new MstCommandInfo(CommandID.NORMAL_ATTACK, CommandType.MELEE_ATTACK, HitAreaType.NORMAL_BOX, CreateAreaType.MYTEAM_ONE_SIDE_RANGE_ADJUST, 625, 925, 5000, 1000, true, true, 2000, 100, 0, 0, 6800, 0));
            // NORMAL_ATTACK, SHIELD and SHIELD_BREAK are the only rows below key 400000 whose last
            // three trailing integers are not all zero. Every other row in that range ends 0, 0,
            // 0. SHIELD ends 253, 286, 4, and SHIELD_BREAK below ends 121, 154, 4.
            mMstCommandInfoList.Add(13, new MstCommandInfo(CommandID.SHIELD, CommandType.SHIELD, HitAreaType.NONE, CreateAreaType.NONE, 250, 1450, 5000, 0, true, false, 1500, 100, 0, 253, 286, 4));
            // Keys need not be added in ascending order: 13 and 14 are added before 12 and 11. A
            // Dictionary finds rows by key, so GetData gives the same result whatever order these
            // Add lines run in. Only the uniqueness of each key matters; a repeated key throws at
            // its Add.
            mMstCommandInfoList.Add(14, new MstCommandInfo(CommandID.SHIELD_BREAK, CommandType.SHIELD_BREAK, HitAreaType.NORMAL_BOX, CreateAreaType.MYTEAM_ONE_SIDE_RANGE_ADJUST, 200, 400, 5000, 0, true, false, 1500, 100, 0, 121, 154, 4));
            // DASH and the BRAKE row below differ in CommandType (FRONT_MOVE against BACK_MOVE)
            // and in the third integer, 45000 here against 35000. Every other number is the same.
            // The trailing 5000, 50, 5000 start seen here recurs on many later rows.
            mMstCommandInfoList.Add(12, new MstCommandInfo(CommandID.DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 45000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(11, new MstCommandInfo(CommandID.BRAKE, CommandType.BACK_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 35000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            // LANDMINE is one of three rows whose first boolean is false; the others are key 0 and
            // SYSTEM_MINI_DASH at 900001. Its first two integers are equal (500 and 500), and its
            // only nonzero trailing integer is the first one, 1000.
            mMstCommandInfoList.Add(15, new MstCommandInfo(CommandID.LANDMINE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 500, 500, 25000, 0, false, false, 1000, 0, 0, 0, 0, 0));
            // The CommandID and CommandType arguments are set independently of each other. Here
            // the NEAR_ARIA_ATTACK ID is paired with CommandType.MELEE_ATTACK, while rows such as
            // KNIGHT_CLEAVE at key 28 use CommandType.NEAR_ARIA_ATTACK. To know a row's type, read
            // its second argument rather than inferring it from the ID name.
            mMstCommandInfoList.Add(16, new MstCommandInfo(CommandID.NEAR_ARIA_ATTACK, CommandType.MELEE_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            // ENERGY_BOMB_F and ENERGY_BOMB_R differ only in CommandID, in CommandType (ENERGY_F
            // against ENERGY_R) and in CreateAreaType (NEAR_FRONT against NEAR_BACK). Both carry
            // 2000 as the second trailing integer, and their other trailing integers are zero.
            mMstCommandInfoList.Add(17, new MstCommandInfo(CommandID.ENERGY_BOMB_F, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 2000, 0, 0, 0, 0));
            mMstCommandInfoList.Add(18, new MstCommandInfo(CommandID.ENERGY_BOMB_R, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 2000, 0, 0, 0, 0));
            // Keys 30, 34, 68 and 400003 repeat this row's CommandType and numbers under other
            // CommandIDs. Key 55 has the same numbers with CommandType.NONE, and key 84 keeps HEAL
            // but zeros its trailing integers. Each Add constructs its own MstCommandInfo, so
            // editing one of these rows leaves the others unchanged.
            mMstCommandInfoList.Add(19, new MstCommandInfo(CommandID.HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            // ONE_DAMAGE_UP uses the common 10000, 50, 5000 trailing start.
            // ENEMY_ONE_DAMAGE_UP_TEAM at 400004 has the same CommandType but uses 2000, 100, 0,
            // the start used by the HEAL rows.
            mMstCommandInfoList.Add(20, new MstCommandInfo(CommandID.ONE_DAMAGE_UP, CommandType.ONE_DAMAGE_UP, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            // TARGET_ALLOW and the three TARGET_*_ALLOW rows after it share type, hit area, create
            // area and the first six values. TARGET_ALLOW has all-zero trailing integers, while
            // keys 22 to 24 start theirs with 10000, 50, 5000.
            mMstCommandInfoList.Add(21, new MstCommandInfo(CommandID.TARGET_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            // The same three CommandIDs reappear at keys 400007 to 400009, with the first trailing
            // integer at 5000 and the fifth at 6000. GetData derives its key from the CommandID,
            // so a given ID selects exactly one key. Which of the two rows it returns depends on
            // the enum's numeric value.
            mMstCommandInfoList.Add(22, new MstCommandInfo(CommandID.TARGET_POISON_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(23, new MstCommandInfo(CommandID.TARGET_PARALYSIS_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(24, new MstCommandInfo(CommandID.TARGET_ICE_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            // From here on, rows are grouped by the shared prefix of their CommandID names,
            // usually in consecutive keys. Values are set row by row, so two rows with the same
            // prefix can use different types, hit areas and create areas.
            mMstCommandInfoList.Add(25, new MstCommandInfo(CommandID.PIRATES_RANDOM_SHOOTING, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            // PIRATES_BRAKE has 200 as its second integer, against 400 for BRAKE at key 11. Its
            // trailing integers are all zero, and its third integer is 25000 rather than 35000.
            mMstCommandInfoList.Add(26, new MstCommandInfo(CommandID.PIRATES_BRAKE, CommandType.BACK_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 200, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            // KNIGHT_CHARGE and BEASTTIMER_DASH at key 37 are FRONT_MOVE rows that match each
            // other apart from CommandID. Both use 100, 400, 25000 with zero trailing integers,
            // whereas DASH at key 12 uses 45000 and starts its trailing integers with 5000, 50,
            // 5000.
            mMstCommandInfoList.Add(27, new MstCommandInfo(CommandID.KNIGHT_CHARGE, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            // KNIGHT_CLEAVE, VALKYRIE_SPLASH_SHOT (87) and KUNGFUOLDMAN_GALE_THRUST (136) are the
            // only rows with 325 and 525 as their first two integers. The row at key 16, which has
            // the same hit area and create area, uses 625 and 825.
            mMstCommandInfoList.Add(28, new MstCommandInfo(CommandID.KNIGHT_CLEAVE, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 325, 525, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(29, new MstCommandInfo(CommandID.AQUA_WITCH_ICE_BALL, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(30, new MstCommandInfo(CommandID.AQUA_WITCH_HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            // Most rows with CommandType.NONE, HitAreaType.NONE and CreateAreaType.NONE have a
            // false second boolean and zero as the fourth integer. They vary mainly in the third
            // integer (15000 or 25000) and in whether the trailing integers are all zero or start
            // 10000, 50, 5000. MARIONETTEGIRL_MANIPULATE (119) and STRATEGIST_MUCHUTENCHI (133)
            // break that pattern.
            mMstCommandInfoList.Add(31, new MstCommandInfo(CommandID.CHAMELEON_INVISIBLE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(32, new MstCommandInfo(CommandID.CHAMELEON_POISON_BREATH, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            // The SUPER_LONG_RANGE create areas appear on only four rows: ELF_SNIPE_ALLOW,
            // GUNMAN_WEAK_POINT_SHOT, ARCHER_FORE_SNIPE and ARCHER_BACK_SNIPE. The NEAR_BACK
            // variant is used here and by ARCHER_BACK_SNIPE; the NEAR_FRONT variant is used by the
            // other two.
            mMstCommandInfoList.Add(33, new MstCommandInfo(CommandID.ELF_SNIPE_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(34, new MstCommandInfo(CommandID.ELF_AILMENT_CURE, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            // CommandType.NONE does not imply an empty hit area. This row sets SHORT_LINE_BOX and
            // MYTEAM_RANGE_ADJUST with both flags true. Several later NONE-typed rows, such as
            // KOMAINU_IMPACT and NINJA_SHURIKEN, also name a hit area and a create area.
            mMstCommandInfoList.Add(35, new MstCommandInfo(CommandID.EXORCIST_COMMAND_CANCELLER, CommandType.NONE, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, true, 2000, 100, 0, 0, 0, 0));
            // Among the SHORT_SPHERE rows, this is the only one with a false second boolean and
            // 1000 as the fourth integer. The other SHORT_SPHERE rows with a false second boolean
            // (keys 47, 52, 61, 73 and 76) all use 1500.
            mMstCommandInfoList.Add(36, new MstCommandInfo(CommandID.EXORCIST_ATK_DOWN, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(37, new MstCommandInfo(CommandID.BEASTTIMER_DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(38, new MstCommandInfo(CommandID.BEASTTIMER_BERSERK, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            // SHAMAN_BOMB is the first of the CommandType.NONE, SHORT_SPHERE rows that use 250,
            // 450, 15000 and 1500 with trailing 10000, 50, 5000. RAIZIN_THUNDER_BALL,
            // GOLEM_ROCK_THROWING, MAGUSHI_PARALYSIS_PORTION and BERSERKER_TOMAHAWK repeat those
            // values and change only the CreateAreaType.
            mMstCommandInfoList.Add(39, new MstCommandInfo(CommandID.VIKING_IRON_WALL, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            // LONG_LINE_BOX is used here and by keys 98, 137 and 139, each with
            // MYTEAM_RANGE_ADJUST. SHAMAN_SONG and OWL_WINDSTORM have a false second flag and a
            // fourth integer of 0; the other two have true and 1000.
            mMstCommandInfoList.Add(40, new MstCommandInfo(CommandID.VIKING_IRON_BODY, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(41, new MstCommandInfo(CommandID.ONMYOJI_RESTRAINT, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(42, new MstCommandInfo(CommandID.ONMYOJI_SHIKIGAMI, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            // MIDDLE_LINE_BOX appears on KOMAINU_IMPACT, MINSTREL_DRUNK_TANGO (60) and
            // FLAMEWITCH_BURNING (83). KOMAINU_IMPACT and FLAMEWITCH_BURNING share every value up
            // to the booleans. They differ only in the trailing integers: 10000, 50, 5000 here,
            // all zero on key 83.
            mMstCommandInfoList.Add(43, new MstCommandInfo(CommandID.KOMAINU_IMPACT, CommandType.NONE, HitAreaType.MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(44, new MstCommandInfo(CommandID.KOMAINU_DAMAGE_CUT, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            
            // There are no keys 50, 58, 72, 74, 85, 86, 94, 110, 120 or 500108. GetData for a
            // CommandID whose value is one of these numbers falls into its catch block and returns
            // a default MstCommandInfo rather than any stored row.
            mMstCommandInfoList.Add(45, new MstCommandInfo(CommandID.GUNMAN_WEAK_POINT_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(46, new MstCommandInfo(CommandID.GUNMAN_RELOAD, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(47, new MstCommandInfo(CommandID.SHAMAN_BOMB, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(48, new MstCommandInfo(CommandID.SHAMAN_SONG, CommandType.NONE, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(49, new MstCommandInfo(CommandID.FUZIN_WHIRLWIND, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            // The hit area variants ending in ALL_TEAM, ALL_OTHER_TEAM, TREASURE and TARGET are
            // chosen row by row. This is the only row that uses SHORT_SPHERE_ALL_TEAM.
            // SHORT_SPHERE_ALL_OTHER_TEAM appears on keys 91, 121, 134 and 138.
            mMstCommandInfoList.Add(51, new MstCommandInfo(CommandID.RAIZIN_THUNDER_FIST, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_TEAM, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(52, new MstCommandInfo(CommandID.RAIZIN_THUNDER_BALL, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(53, new MstCommandInfo(CommandID.MONK_PALM_BLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(54, new MstCommandInfo(CommandID.MONK_FLYING_KICK, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            // DRUID_HEAL keeps the numbers of the HEAL row at key 19 but sets CommandType.NONE.
            // Its type value therefore compares unequal to CommandType.HEAL, even though every
            // numeric argument matches.
            mMstCommandInfoList.Add(55, new MstCommandInfo(CommandID.DRUID_HEAL, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(56, new MstCommandInfo(CommandID.DRUID_HORN_CHARGE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(57, new MstCommandInfo(CommandID.VAMPIRE_CHARM_KISS, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            mMstCommandInfoList.Add(59, new MstCommandInfo(CommandID.MINSTREL_TREASURE_MARCH, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            // The rows typed NEAR_ARIA_ATTACK use several hit areas: MIDDLE_LINE_BOX here,
            // NORMAL_LINE_BOX on key 28, SHORT_LINE_BOX on key 69, HARF_SHORT_LINE_BOX on key 100
            // and LONG_LINE_BOX on key 137. The HARF_ ones pair with
            // MYTEAM_NEAR_BACK_RANGE_ADJUST; the others pair with MYTEAM_RANGE_ADJUST.
            mMstCommandInfoList.Add(60, new MstCommandInfo(CommandID.MINSTREL_DRUNK_TANGO, CommandType.NEAR_ARIA_ATTACK, HitAreaType.MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(61, new MstCommandInfo(CommandID.GOLEM_ROCK_THROWING, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(62, new MstCommandInfo(CommandID.GOLEM_MAGMA_COUNTER, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(63, new MstCommandInfo(CommandID.ASSASSIN_DARKNESS_HIDING, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(64, new MstCommandInfo(CommandID.ASSASSIN_ICE_KNIFE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            // Every ENERGY_F row uses HARF_SHORT_LINE_BOX with MYTEAM_NEAR_FRONT_RANGE_ADJUST.
            // Every ENERGY_R row below key 500000 uses MYTEAM_NEAR_BACK_RANGE_ADJUST. The two rows
            // here show that split. The MOLE bombs at 500104 and 500105 are typed ENERGY_R but
            // have CreateAreaType.NONE.
            mMstCommandInfoList.Add(65, new MstCommandInfo(CommandID.ZORO_THOUSAND_THRUST, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(66, new MstCommandInfo(CommandID.ZORO_ZSLASH, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            // HARF_MIDDLE_LINE_BOX appears only on PALADIN_LANCE and VALKYRIE_ICE_SPIKE (88). Both
            // are ENERGY_R rows with identical numbers, so a change meant for both has to be made
            // on each.
            mMstCommandInfoList.Add(67, new MstCommandInfo(CommandID.PALADIN_LANCE, CommandType.ENERGY_R, HitAreaType.HARF_MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(68, new MstCommandInfo(CommandID.PALADIN_HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(69, new MstCommandInfo(CommandID.WIZARD_THUNDERBOLT, CommandType.NEAR_ARIA_ATTACK, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            // WIZARD_ATTACKBOOST has 825 as its second integer. The other ONE_DAMAGE_UP rows, keys
            // 20 and 400004, use 250 and 450.
            mMstCommandInfoList.Add(70, new MstCommandInfo(CommandID.WIZARD_ATTACKBOOST, CommandType.ONE_DAMAGE_UP, HitAreaType.NONE, CreateAreaType.NONE, 250, 825, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(71, new MstCommandInfo(CommandID.PANDA_PALM, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            // MAGUSHI_PARALYSIS_PORTION and MAGUSHI_PARALYSIS_PORTION_FIRE at key 900003 are
            // separate rows. The 900003 row has all-zero numbers and no hit or create area, so it
            // carries none of this row's values.
            mMstCommandInfoList.Add(73, new MstCommandInfo(CommandID.MAGUSHI_PARALYSIS_PORTION, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(75, new MstCommandInfo(CommandID.BERSERKER_CALL_BEAR, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(76, new MstCommandInfo(CommandID.BERSERKER_TOMAHAWK, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));

            // From key 77 onward, most rows have all-zero trailing integers, whereas many earlier
            // skill rows start theirs with 10000, 50, 5000. The only exceptions up to key 146 are
            // VALKYRIE_ICE_SPIKE (88), WAREWOLF_HOWLING (105) and WAREWOLF_CROSS_CLAW (106).
            mMstCommandInfoList.Add(77, new MstCommandInfo(CommandID.SHINGEN_HINOGOTOSHI, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(78, new MstCommandInfo(CommandID.SHINGEN_YAMANOGOTOSHI, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));

            // CreateAreaType values with a _Z suffix appear only here
            // (MYTEAM_NEAR_BACK_LONG_RANGE_Z) and on BIRDMAN_QUICK_ASSAULT at key 125
            // (MYTEAM_LONG_RANGE_Z).
            mMstCommandInfoList.Add(79, new MstCommandInfo(CommandID.NINJA_STEALTHY_STEPS, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE_Z, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            // NINJA_SHURIKEN has the hit area, create area, 625, 825, 15000, 1000 and both true
            // flags of many ENERGY_TARGET rows, but its CommandType is NONE. Anything that reads
            // the second argument will treat it differently from those rows.
            mMstCommandInfoList.Add(80, new MstCommandInfo(CommandID.NINJA_SHURIKEN, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            // Rows with 250, 450, 25000 and 1000 and both flags true include this one and keys 91,
            // 99, 125 and 131. DARKKNIGHT_DARKNESS, SINDBAD_ROBBERY and STRATEGIST_BURY_MUD_ATTACK
            // use the same pattern with 15000 as the third integer. MYTEAM_SHORT_RANGE appears
            // here and on key 89.
            mMstCommandInfoList.Add(81, new MstCommandInfo(CommandID.TENGU_SPIRITED_AWAY, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_SHORT_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(82, new MstCommandInfo(CommandID.TENGU_CROSS_OVER, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(83, new MstCommandInfo(CommandID.FLAMEWITCH_BURNING, CommandType.NONE, HitAreaType.MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(84, new MstCommandInfo(CommandID.FLAMEWITCH_AILMENT_CURE, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(87, new MstCommandInfo(CommandID.VALKYRIE_SPLASH_SHOT, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 325, 525, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(88, new MstCommandInfo(CommandID.VALKYRIE_ICE_SPIKE, CommandType.ENERGY_R, HitAreaType.HARF_MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(89, new MstCommandInfo(CommandID.VAMPIREHUNTER_DEVIL_SEAL_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_SHORT_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(90, new MstCommandInfo(CommandID.VAMPIREHUNTER_EXPLOSION_BOLT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(91, new MstCommandInfo(CommandID.FORTUNETELLER_LOSE_POWER, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(92, new MstCommandInfo(CommandID.FORTUNETELLER_SCOOP_UP_FATE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(93, new MstCommandInfo(CommandID.DARKKNIGHT_DARKNESS, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            // GENERAL_HOLY_BLADE_CHARGE has the largest first integer of any row below key 400000
            // (5000), a fourth integer of 0 and a false second flag. GENERAL_HOLY_BLADE_ATTACK at
            // 900002 instead carries 625, 825 and 1000, with both flags true and a third integer
            // of 0.
            mMstCommandInfoList.Add(95, new MstCommandInfo(CommandID.GENERAL_HOLY_BLADE_CHARGE, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 5000, 5825, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(96, new MstCommandInfo(CommandID.GENERAL_SHIELD_OF_LIGHT, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(97, new MstCommandInfo(CommandID.DRAGOON_DRAGON_SHOUT, CommandType.NONE, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(98, new MstCommandInfo(CommandID.DRAGOON_POISON_DRAGON_BREATH, CommandType.NONE, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(99, new MstCommandInfo(CommandID.GLADIATOR_CHAIN_HOLD, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            // GLADIATOR_JERK_CHAIN and WAREWOLF_CROSS_CLAW (106) are the NEAR_ARIA_ATTACK rows
            // that use HARF_SHORT_LINE_BOX with MYTEAM_NEAR_BACK_RANGE_ADJUST. That hit area and
            // create area otherwise belong to ENERGY_R rows. They differ from each other only in
            // CommandID and trailing integers.
            mMstCommandInfoList.Add(100, new MstCommandInfo(CommandID.GLADIATOR_JERK_CHAIN, CommandType.NEAR_ARIA_ATTACK, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(101, new MstCommandInfo(CommandID.AMAZONESS_SLASH_AXE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(102, new MstCommandInfo(CommandID.AMAZONESS_ROCK_SPIKE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            // BARRELROBOT_FIREBOOST is the only row whose first two integers are 100 and 300. Its
            // third integer, 25000, and zero trailing integers match KNIGHT_CHARGE.
            mMstCommandInfoList.Add(103, new MstCommandInfo(CommandID.BARRELROBOT_FIREBOOST, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 100, 300, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(104, new MstCommandInfo(CommandID.BARRELROBOT_FLAMERADIATION, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(105, new MstCommandInfo(CommandID.WAREWOLF_HOWLING, CommandType.NEAR_ARIA_ATTACK, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(106, new MstCommandInfo(CommandID.WAREWOLF_CROSS_CLAW, CommandType.NEAR_ARIA_ATTACK, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            mMstCommandInfoList.Add(107, new MstCommandInfo(CommandID.SINDBAD_ROBBERY, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(108, new MstCommandInfo(CommandID.SINDBAD_BRING_WAVE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(109, new MstCommandInfo(CommandID.MUSCLEGIRL_POWER_OF_KONGOU, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(111, new MstCommandInfo(CommandID.PRIEST_PROTECTION_OF_HOLYMOTHER, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(112, new MstCommandInfo(CommandID.PRIEST_REJECTION_PRAY, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(113, new MstCommandInfo(CommandID.MINOTAUR_SWORD_BREAKER, CommandType.NEAR_ARIA_ATTACK, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(114, new MstCommandInfo(CommandID.MINOTAUR_USHIONIS_OBSTINACY, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(115, new MstCommandInfo(CommandID.ALCHEMIST_FLORAL_CURE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            // MYTEAM_MIDDLE_RANGE is used by keys 116, 130, 134, 143 and 900005. All of them use
            // SHORT_SPHERE or SHORT_SPHERE_ALL_OTHER_TEAM with both flags true.
            mMstCommandInfoList.Add(116, new MstCommandInfo(CommandID.ALCHEMIST_IVY_ZONE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            // YETI_FORE_BREAK_THROW and YETI_REAR_BREAK_THROW are the only rows besides key 14
            // typed SHIELD_BREAK. They reuse its 200, 400, 5000 and zero fourth integer. Unlike
            // key 14, they use SHORT_SPHERE, a true second flag and zero trailing integers.
            mMstCommandInfoList.Add(117, new MstCommandInfo(CommandID.YETI_FORE_BREAK_THROW, CommandType.SHIELD_BREAK, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 200, 400, 5000, 0, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(118, new MstCommandInfo(CommandID.YETI_REAR_BREAK_THROW, CommandType.SHIELD_BREAK, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 200, 400, 5000, 0, true, true, 0, 0, 0, 0, 0, 0));

            // MARIONETTEGIRL_MANIPULATE has no hit area or create area, yet both flags are true.
            // It is the only NONE/NONE/NONE row with a true second flag.
            mMstCommandInfoList.Add(119, new MstCommandInfo(CommandID.MARIONETTEGIRL_MANIPULATE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 625, 825, 25000, 0, true, true, 0, 0, 0, 0, 0, 0));

            // MYTEAM_REMOTE_FRONT_LONG_RANGE appears only on CANNONEER_BOMBER_SHOT. That row also
            // uses SHORT_SPHERE_ALL_OTHER_TEAM, whereas CANNONEER_MAGIC_ARM below uses plain
            // SHORT_SPHERE.
            mMstCommandInfoList.Add(121, new MstCommandInfo(CommandID.CANNONEER_BOMBER_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_REMOTE_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(122, new MstCommandInfo(CommandID.CANNONEER_MAGIC_ARM, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(123, new MstCommandInfo(CommandID.BLACKSMITH_SUPER_ANNEAL, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(124, new MstCommandInfo(CommandID.BLACKSMITH_HAMMER_HOMERUN, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            // SHORT_SPHERE_TREASURE appears only on this row and on the two ARCHER rows at 127 and
            // 128. This row uses 250, 450, 25000, while the ARCHER rows use 625, 825, 15000.
            mMstCommandInfoList.Add(125, new MstCommandInfo(CommandID.BIRDMAN_QUICK_ASSAULT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TREASURE, CreateAreaType.MYTEAM_LONG_RANGE_Z, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(126, new MstCommandInfo(CommandID.BIRDMAN_HEALING_FEATHER, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(127, new MstCommandInfo(CommandID.ARCHER_FORE_SNIPE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TREASURE, CreateAreaType.MYTEAM_NEAR_FRONT_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(128, new MstCommandInfo(CommandID.ARCHER_BACK_SNIPE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TREASURE, CreateAreaType.MYTEAM_NEAR_BACK_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(129, new MstCommandInfo(CommandID.ICEGENERAL_SHIELD_FREEZING_ZONE, CommandType.NONE, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(130, new MstCommandInfo(CommandID.ICEGENERAL_FRIGID_CALL, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(131, new MstCommandInfo(CommandID.MEDUSA_SNAKE_SIGHT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(132, new MstCommandInfo(CommandID.MEDUSA_SNAKE_ATTACK, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            // STRATEGIST_MUCHUTENCHI is the only NONE/NONE/NONE row with a nonzero fourth integer
            // (1000). Its second flag stays false.
            mMstCommandInfoList.Add(133, new MstCommandInfo(CommandID.STRATEGIST_MUCHUTENCHI, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 625, 825, 25000, 1000, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(134, new MstCommandInfo(CommandID.STRATEGIST_BURY_MUD_ATTACK, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_MIDDLE_RANGE, 250, 450, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            // KUNGFUOLDMAN_TYPE_OF_THROUGH pairs 250 with 2350. That gap between the first two
            // integers is wider than on the other 250-starting NONE rows, which use 450.
            mMstCommandInfoList.Add(135, new MstCommandInfo(CommandID.KUNGFUOLDMAN_TYPE_OF_THROUGH, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 2350, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(136, new MstCommandInfo(CommandID.KUNGFUOLDMAN_GALE_THRUST, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 325, 525, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(137, new MstCommandInfo(CommandID.INDIAN_EAGLE_THROW, CommandType.NEAR_ARIA_ATTACK, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(138, new MstCommandInfo(CommandID.INDIAN_BISON_TACKLE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(139, new MstCommandInfo(CommandID.OWL_WINDSTORM, CommandType.NONE, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(140, new MstCommandInfo(CommandID.OWL_BREAK_GUARD, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            // ASURA_SWORD_DANCE (8325) and SHEPHERD_SHEEP_TACKLE (9825) have much larger second
            // integers than the 825 on rows that otherwise match them. Each also has a _REPEAT row
            // in the 900000 range (900004 and 900005) whose first integer, 2500, exceeds its
            // second, 200.
            mMstCommandInfoList.Add(141, new MstCommandInfo(CommandID.ASURA_SWORD_DANCE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 8325, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(142, new MstCommandInfo(CommandID.ASURA_SHURA_FACE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            // The sheep tackle appears in three keys: this row, SHEPHERD_SHEEP_TACKLE_REPEAT at
            // 900005 and SHEPHERD_SHEEP_TACKLE_REPEAT_DELAY at 900006. Each is a separate entry,
            // so GetData returns one of them only for the matching CommandID.
            mMstCommandInfoList.Add(143, new MstCommandInfo(CommandID.SHEPHERD_SHEEP_TACKLE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 625, 9825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(144, new MstCommandInfo(CommandID.SHEPHERD_MOFUMOFU_GUARD, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(145, new MstCommandInfo(CommandID.JOKER_DAMAGE_VEC_REVERSE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            // JOKER_REVOLUTION at 146 is the highest key below 400000. The next key added is
            // 400001, and nothing shown requires keys to be contiguous.
            mMstCommandInfoList.Add(146, new MstCommandInfo(CommandID.JOKER_REVOLUTION, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));

            // Keys 400001 to 400010 form a separate block. ENEMY_DASH repeats DASH (key 12) except
            // for its third integer, 35000 instead of 45000. ENEMY_BRAKE repeats BRAKE at key 11
            // exactly, apart from its CommandID.
            mMstCommandInfoList.Add(400001, new MstCommandInfo(CommandID.ENEMY_DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 35000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(400002, new MstCommandInfo(CommandID.ENEMY_BRAKE, CommandType.BACK_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 35000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(400003, new MstCommandInfo(CommandID.ENEMY_HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(400004, new MstCommandInfo(CommandID.ENEMY_ONE_DAMAGE_UP_TEAM, CommandType.ONE_DAMAGE_UP, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            // Keys 400005 to 400009 all end with the trailing integers 5000, 50, 5000, 0, 6000, 0.
            // They are the only rows outside the MOLE block, other than NORMAL_ATTACK, with 6000
            // in the fifth trailing slot; NORMAL_ATTACK has 6800 there.
            mMstCommandInfoList.Add(400005, new MstCommandInfo(CommandID.ENEMY_WEAK_POINT_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400006, new MstCommandInfo(CommandID.ENEMY_CHARM_KISS, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            // These three rows are the only entries whose CommandID is also stored under another
            // key. Dictionary keys must be unique but values need not be, so these Add calls
            // succeed.
            mMstCommandInfoList.Add(400007, new MstCommandInfo(CommandID.TARGET_POISON_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400008, new MstCommandInfo(CommandID.TARGET_PARALYSIS_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400009, new MstCommandInfo(CommandID.TARGET_ICE_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            // FRONT_MOVE_ANOTHER is used only here. Its first trailing integer, 35000, is the
            // largest value in that slot in the table; the next largest is 10000.
            mMstCommandInfoList.Add(400010, new MstCommandInfo(CommandID.ENEMY_DASH_ANOTHER, CommandType.FRONT_MOVE_ANOTHER, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 15000, 0, true, false, 35000, 100, 0, 0, 0, 0));

            // Keys 500101 to 500110 are the MOLE rows. Their trailing integers follow a pattern
            // different from the player rows: the third trailing slot holds 100 on every MOLE row
            // except 500107 and 500109, where everything is zero.
            mMstCommandInfoList.Add(500101, new MstCommandInfo(CommandID.MOLE_ATTACK, CommandType.MELEE_ATTACK, HitAreaType.NORMAL_BOX, CreateAreaType.MYTEAM_ONE_SIDE_RANGE_ADJUST, 625, 1000, 25000, 1000, true, true, 0, 2000, 100, 0, 0, 2500));
            // MOLE_SHIELD is the only MOLE row with a nonzero first trailing integer (200). Like
            // SHIELD at key 13, it has CommandType.SHIELD with no hit or create area.
            mMstCommandInfoList.Add(500102, new MstCommandInfo(CommandID.MOLE_SHIELD, CommandType.SHIELD, HitAreaType.NONE, CreateAreaType.NONE, 250, 1250, 25000, 0, true, false, 200, 1500, 100, 0, 200, 200));
            // MOLE_BOMB and MOLE_PARALYSIS_BOMB match apart from CommandID. MOLE_IMPACT at 500103
            // shares their 55000 third integer and the 6000 in the fourth and sixth trailing
            // slots. It differs in type (MELEE_ATTACK), in its first integer (1 against 250) and
            // in its fourth (1000 against 1500).
            mMstCommandInfoList.Add(500104, new MstCommandInfo(CommandID.MOLE_BOMB, CommandType.ENERGY_R, HitAreaType.NONE, CreateAreaType.NONE, 250, 1000, 55000, 1500, true, false, 0, 2000, 100, 6000, 0, 6000));
            mMstCommandInfoList.Add(500105, new MstCommandInfo(CommandID.MOLE_PARALYSIS_BOMB, CommandType.ENERGY_R, HitAreaType.NONE, CreateAreaType.NONE, 250, 1000, 55000, 1500, true, false, 0, 2000, 100, 6000, 0, 6000));
            // MOLE_ESCAPE has the largest first two integers in the MOLE block, 2000 and 6000. It
            // has 5000 in the fourth and sixth trailing slots, where the bombs have 6000.
            mMstCommandInfoList.Add(500106, new MstCommandInfo(CommandID.MOLE_ESCAPE, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 2000, 6000, 60000, 0, true, false, 0, 2000, 100, 5000, 0, 5000));
            // MOLE_AUTO_ESCAPE has 1 as both its first and third integers, 1500 as its second and
            // zero trailing integers. Its third integer is the smallest nonzero one in the table.
            mMstCommandInfoList.Add(500107, new MstCommandInfo(CommandID.MOLE_AUTO_ESCAPE, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 1, 1500, 1, 0, true, false, 0, 0, 0, 0, 0, 0));
            // Key 500103 is added after 500107. As with keys 11 to 14, the insertion order has no
            // effect on what GetData returns.
            mMstCommandInfoList.Add(500103, new MstCommandInfo(CommandID.MOLE_IMPACT, CommandType.MELEE_ATTACK, HitAreaType.NONE, CreateAreaType.NONE, 1, 1000, 55000, 1000, true, false, 0, 2000, 100, 6000, 0, 6000));
            // MOLE_IMPACT2 has every number zero except its first integer, 1, which therefore
            // exceeds its second integer, 0.
            mMstCommandInfoList.Add(500109, new MstCommandInfo(CommandID.MOLE_IMPACT2, CommandType.MELEE_ATTACK, HitAreaType.NONE, CreateAreaType.NONE, 1, 0, 0, 0, true, false, 0, 0, 0, 0, 0, 0));
            // MOLE_DASH and PIRATES_BRAKE are the only rows whose first two integers are 100 and
            // 200. MOLE_DASH's third integer, 60000, ties with MOLE_ESCAPE for the largest third
            // integer in the table.
            mMstCommandInfoList.Add(500110, new MstCommandInfo(CommandID.MOLE_DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 200, 60000, 0, true, false, 0, 5000, 100, 6000, 0, 0));

            //指令IDの衝突をさけるため900000番台は特別指令(システム必須指令)の範囲
            mMstCommandInfoList.Add(900001, new MstCommandInfo(CommandID.SYSTEM_MINI_DASH, CommandType.SYSTEM, HitAreaType.NONE, CreateAreaType.NONE, 0, 0, 0, 0, false, false, 0, 0, 0, 0, 0, 0));

            //オトマ専用(スキルボタン接続SE再生制御がどーしても実装ずらかったので専用指令にて操作する)
            mMstCommandInfoList.Add(900002, new MstCommandInfo(CommandID.GENERAL_HOLY_BLADE_ATTACK, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 0, 1000, true, true, 0, 0, 0, 0, 0, 0));

            //魔刀の麻痺斧の演出指令(内部処理は別指令から)
            mMstCommandInfoList.Add(900003, new MstCommandInfo(CommandID.MAGUSHI_PARALYSIS_PORTION_FIRE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 0, 0, 0, 0, true, false, 0, 0, 0, 0, 0, 0));

            //アスラ剣舞の連撃(自動ターゲット必要なのでTARGET版にしておく)
            mMstCommandInfoList.Add(900004, new MstCommandInfo(CommandID.ASURA_SWORD_DANCE_REPEAT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TARGET, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 2500, 200, 0, 0, true, true, 0, 0, 0, 0, 0, 0));

            //羊飼いのタックル(リアルタイムで登録できなかったので連撃用特殊指令を使う方式に変更)
            mMstCommandInfoList.Add(900005, new MstCommandInfo(CommandID.SHEPHERD_SHEEP_TACKLE_REPEAT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 2500, 200, 0, 0, true, true, 0, 0, 0, 0, 0, 0));
            // SHEPHERD_SHEEP_TACKLE_REPEAT_DELAY is typed NONE with no hit or create area, while
            // its neighbour at 900005 is ENERGY_TARGET with SHORT_SPHERE. Both have zero third and
            // fourth integers, and a first integer larger than the second (500 against 200 here).
            mMstCommandInfoList.Add(900006, new MstCommandInfo(CommandID.SHEPHERD_SHEEP_TACKLE_REPEAT_DELAY, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 500, 200, 0, 0, true, false, 0, 0, 0, 0, 0, 0));

            // Set returns true whenever it gets this far. A repeated key earlier in the list
            // throws ArgumentException out of Set instead, leaving the rows added before it in the
            // dictionary. A caller therefore never sees false.
            return (true);
        }

        //デバッグ用
        public void DebugMode()
        {
            // テスト用
            mMstCommandInfoList.Clear();
            // DebugMode clears the dictionary and rebuilds the same rows that Set adds, with the
            // same keys and values, and takes no input. Any change to a row must be made in both
            // lists; otherwise the table will depend on which method filled it.
            mMstCommandInfoList.Add(0, new MstCommandInfo(CommandID.NONE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 0, 0, 0, 0, false, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(10, new MstCommandInfo(CommandID.NORMAL_ATTACK, CommandType.MELEE_ATTACK, HitAreaType.NORMAL_BOX, CreateAreaType.MYTEAM_ONE_SIDE_RANGE_ADJUST, 625, 925, 5000, 1000, true, true, 2000, 100, 0, 0, 6800, 0));
            mMstCommandInfoList.Add(13, new MstCommandInfo(CommandID.SHIELD, CommandType.SHIELD, HitAreaType.NONE, CreateAreaType.NONE, 250, 1450, 5000, 0, true, false, 1500, 100, 0, 253, 286, 4));
            mMstCommandInfoList.Add(14, new MstCommandInfo(CommandID.SHIELD_BREAK, CommandType.SHIELD_BREAK, HitAreaType.NORMAL_BOX, CreateAreaType.MYTEAM_ONE_SIDE_RANGE_ADJUST, 200, 400, 5000, 0, true, false, 1500, 100, 0, 121, 154, 4));
            // As in Set, keys 13 and 14 are added before 12 and 11. Keeping both lists in the same
            // order lets them be compared line by line when one is edited.
            mMstCommandInfoList.Add(12, new MstCommandInfo(CommandID.DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 45000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(11, new MstCommandInfo(CommandID.BRAKE, CommandType.BACK_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 35000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(15, new MstCommandInfo(CommandID.LANDMINE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 500, 500, 25000, 0, false, false, 1000, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(16, new MstCommandInfo(CommandID.NEAR_ARIA_ATTACK, CommandType.MELEE_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(17, new MstCommandInfo(CommandID.ENERGY_BOMB_F, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 2000, 0, 0, 0, 0));
            mMstCommandInfoList.Add(18, new MstCommandInfo(CommandID.ENERGY_BOMB_R, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 2000, 0, 0, 0, 0));
            mMstCommandInfoList.Add(19, new MstCommandInfo(CommandID.HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(20, new MstCommandInfo(CommandID.ONE_DAMAGE_UP, CommandType.ONE_DAMAGE_UP, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(21, new MstCommandInfo(CommandID.TARGET_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(22, new MstCommandInfo(CommandID.TARGET_POISON_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(23, new MstCommandInfo(CommandID.TARGET_PARALYSIS_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(24, new MstCommandInfo(CommandID.TARGET_ICE_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(25, new MstCommandInfo(CommandID.PIRATES_RANDOM_SHOOTING, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(26, new MstCommandInfo(CommandID.PIRATES_BRAKE, CommandType.BACK_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 200, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(27, new MstCommandInfo(CommandID.KNIGHT_CHARGE, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(28, new MstCommandInfo(CommandID.KNIGHT_CLEAVE, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 325, 525, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(29, new MstCommandInfo(CommandID.AQUA_WITCH_ICE_BALL, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(30, new MstCommandInfo(CommandID.AQUA_WITCH_HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(31, new MstCommandInfo(CommandID.CHAMELEON_INVISIBLE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(32, new MstCommandInfo(CommandID.CHAMELEON_POISON_BREATH, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(33, new MstCommandInfo(CommandID.ELF_SNIPE_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(34, new MstCommandInfo(CommandID.ELF_AILMENT_CURE, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(35, new MstCommandInfo(CommandID.EXORCIST_COMMAND_CANCELLER, CommandType.NONE, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, true, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(36, new MstCommandInfo(CommandID.EXORCIST_ATK_DOWN, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(37, new MstCommandInfo(CommandID.BEASTTIMER_DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(38, new MstCommandInfo(CommandID.BEASTTIMER_BERSERK, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(39, new MstCommandInfo(CommandID.VIKING_IRON_WALL, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(40, new MstCommandInfo(CommandID.VIKING_IRON_BODY, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(41, new MstCommandInfo(CommandID.ONMYOJI_RESTRAINT, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(42, new MstCommandInfo(CommandID.ONMYOJI_SHIKIGAMI, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(43, new MstCommandInfo(CommandID.KOMAINU_IMPACT, CommandType.NONE, HitAreaType.MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(44, new MstCommandInfo(CommandID.KOMAINU_DAMAGE_CUT, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            
            mMstCommandInfoList.Add(45, new MstCommandInfo(CommandID.GUNMAN_WEAK_POINT_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(46, new MstCommandInfo(CommandID.GUNMAN_RELOAD, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(47, new MstCommandInfo(CommandID.SHAMAN_BOMB, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(48, new MstCommandInfo(CommandID.SHAMAN_SONG, CommandType.NONE, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(49, new MstCommandInfo(CommandID.FUZIN_WHIRLWIND, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(51, new MstCommandInfo(CommandID.RAIZIN_THUNDER_FIST, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_TEAM, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(52, new MstCommandInfo(CommandID.RAIZIN_THUNDER_BALL, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(53, new MstCommandInfo(CommandID.MONK_PALM_BLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(54, new MstCommandInfo(CommandID.MONK_FLYING_KICK, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(55, new MstCommandInfo(CommandID.DRUID_HEAL, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(56, new MstCommandInfo(CommandID.DRUID_HORN_CHARGE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(57, new MstCommandInfo(CommandID.VAMPIRE_CHARM_KISS, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            mMstCommandInfoList.Add(59, new MstCommandInfo(CommandID.MINSTREL_TREASURE_MARCH, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(60, new MstCommandInfo(CommandID.MINSTREL_DRUNK_TANGO, CommandType.NEAR_ARIA_ATTACK, HitAreaType.MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(61, new MstCommandInfo(CommandID.GOLEM_ROCK_THROWING, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(62, new MstCommandInfo(CommandID.GOLEM_MAGMA_COUNTER, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(63, new MstCommandInfo(CommandID.ASSASSIN_DARKNESS_HIDING, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(64, new MstCommandInfo(CommandID.ASSASSIN_ICE_KNIFE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            mMstCommandInfoList.Add(65, new MstCommandInfo(CommandID.ZORO_THOUSAND_THRUST, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(66, new MstCommandInfo(CommandID.ZORO_ZSLASH, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(67, new MstCommandInfo(CommandID.PALADIN_LANCE, CommandType.ENERGY_R, HitAreaType.HARF_MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(68, new MstCommandInfo(CommandID.PALADIN_HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(69, new MstCommandInfo(CommandID.WIZARD_THUNDERBOLT, CommandType.NEAR_ARIA_ATTACK, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(70, new MstCommandInfo(CommandID.WIZARD_ATTACKBOOST, CommandType.ONE_DAMAGE_UP, HitAreaType.NONE, CreateAreaType.NONE, 250, 825, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(71, new MstCommandInfo(CommandID.PANDA_PALM, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            mMstCommandInfoList.Add(73, new MstCommandInfo(CommandID.MAGUSHI_PARALYSIS_PORTION, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(75, new MstCommandInfo(CommandID.BERSERKER_CALL_BEAR, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(76, new MstCommandInfo(CommandID.BERSERKER_TOMAHAWK, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 250, 450, 15000, 1500, true, false, 10000, 50, 5000, 0, 0, 0));

            mMstCommandInfoList.Add(77, new MstCommandInfo(CommandID.SHINGEN_HINOGOTOSHI, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(78, new MstCommandInfo(CommandID.SHINGEN_YAMANOGOTOSHI, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(79, new MstCommandInfo(CommandID.NINJA_STEALTHY_STEPS, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE_Z, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(80, new MstCommandInfo(CommandID.NINJA_SHURIKEN, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(81, new MstCommandInfo(CommandID.TENGU_SPIRITED_AWAY, CommandType.NONE, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_SHORT_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(82, new MstCommandInfo(CommandID.TENGU_CROSS_OVER, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(83, new MstCommandInfo(CommandID.FLAMEWITCH_BURNING, CommandType.NONE, HitAreaType.MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(84, new MstCommandInfo(CommandID.FLAMEWITCH_AILMENT_CURE, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(87, new MstCommandInfo(CommandID.VALKYRIE_SPLASH_SHOT, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 325, 525, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(88, new MstCommandInfo(CommandID.VALKYRIE_ICE_SPIKE, CommandType.ENERGY_R, HitAreaType.HARF_MIDDLE_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(89, new MstCommandInfo(CommandID.VAMPIREHUNTER_DEVIL_SEAL_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_SHORT_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(90, new MstCommandInfo(CommandID.VAMPIREHUNTER_EXPLOSION_BOLT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(91, new MstCommandInfo(CommandID.FORTUNETELLER_LOSE_POWER, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(92, new MstCommandInfo(CommandID.FORTUNETELLER_SCOOP_UP_FATE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(93, new MstCommandInfo(CommandID.DARKKNIGHT_DARKNESS, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(95, new MstCommandInfo(CommandID.GENERAL_HOLY_BLADE_CHARGE, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 5000, 5825, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(96, new MstCommandInfo(CommandID.GENERAL_SHIELD_OF_LIGHT, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(97, new MstCommandInfo(CommandID.DRAGOON_DRAGON_SHOUT, CommandType.NONE, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(98, new MstCommandInfo(CommandID.DRAGOON_POISON_DRAGON_BREATH, CommandType.NONE, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(99, new MstCommandInfo(CommandID.GLADIATOR_CHAIN_HOLD, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(100, new MstCommandInfo(CommandID.GLADIATOR_JERK_CHAIN, CommandType.NEAR_ARIA_ATTACK, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(101, new MstCommandInfo(CommandID.AMAZONESS_SLASH_AXE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(102, new MstCommandInfo(CommandID.AMAZONESS_ROCK_SPIKE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(103, new MstCommandInfo(CommandID.BARRELROBOT_FIREBOOST, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 100, 300, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(104, new MstCommandInfo(CommandID.BARRELROBOT_FLAMERADIATION, CommandType.ENERGY_F, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_FRONT_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(105, new MstCommandInfo(CommandID.WAREWOLF_HOWLING, CommandType.NEAR_ARIA_ATTACK, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(106, new MstCommandInfo(CommandID.WAREWOLF_CROSS_CLAW, CommandType.NEAR_ARIA_ATTACK, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 10000, 50, 5000, 0, 0, 0));

            mMstCommandInfoList.Add(107, new MstCommandInfo(CommandID.SINDBAD_ROBBERY, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(108, new MstCommandInfo(CommandID.SINDBAD_BRING_WAVE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(109, new MstCommandInfo(CommandID.MUSCLEGIRL_POWER_OF_KONGOU, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(111, new MstCommandInfo(CommandID.PRIEST_PROTECTION_OF_HOLYMOTHER, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(112, new MstCommandInfo(CommandID.PRIEST_REJECTION_PRAY, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(113, new MstCommandInfo(CommandID.MINOTAUR_SWORD_BREAKER, CommandType.NEAR_ARIA_ATTACK, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(114, new MstCommandInfo(CommandID.MINOTAUR_USHIONIS_OBSTINACY, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(115, new MstCommandInfo(CommandID.ALCHEMIST_FLORAL_CURE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(116, new MstCommandInfo(CommandID.ALCHEMIST_IVY_ZONE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(117, new MstCommandInfo(CommandID.YETI_FORE_BREAK_THROW, CommandType.SHIELD_BREAK, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 200, 400, 5000, 0, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(118, new MstCommandInfo(CommandID.YETI_REAR_BREAK_THROW, CommandType.SHIELD_BREAK, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 200, 400, 5000, 0, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(119, new MstCommandInfo(CommandID.MARIONETTEGIRL_MANIPULATE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 625, 825, 25000, 0, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(121, new MstCommandInfo(CommandID.CANNONEER_BOMBER_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_REMOTE_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(122, new MstCommandInfo(CommandID.CANNONEER_MAGIC_ARM, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(123, new MstCommandInfo(CommandID.BLACKSMITH_SUPER_ANNEAL, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(124, new MstCommandInfo(CommandID.BLACKSMITH_HAMMER_HOMERUN, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(125, new MstCommandInfo(CommandID.BIRDMAN_QUICK_ASSAULT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TREASURE, CreateAreaType.MYTEAM_LONG_RANGE_Z, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(126, new MstCommandInfo(CommandID.BIRDMAN_HEALING_FEATHER, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(127, new MstCommandInfo(CommandID.ARCHER_FORE_SNIPE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TREASURE, CreateAreaType.MYTEAM_NEAR_FRONT_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(128, new MstCommandInfo(CommandID.ARCHER_BACK_SNIPE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TREASURE, CreateAreaType.MYTEAM_NEAR_BACK_SUPER_LONG_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(129, new MstCommandInfo(CommandID.ICEGENERAL_SHIELD_FREEZING_ZONE, CommandType.NONE, HitAreaType.SHORT_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(130, new MstCommandInfo(CommandID.ICEGENERAL_FRIGID_CALL, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(131, new MstCommandInfo(CommandID.MEDUSA_SNAKE_SIGHT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 250, 450, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(132, new MstCommandInfo(CommandID.MEDUSA_SNAKE_ATTACK, CommandType.ENERGY_R, HitAreaType.HARF_SHORT_LINE_BOX, CreateAreaType.MYTEAM_NEAR_BACK_RANGE_ADJUST, 625, 825, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));

            mMstCommandInfoList.Add(133, new MstCommandInfo(CommandID.STRATEGIST_MUCHUTENCHI, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 625, 825, 25000, 1000, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(134, new MstCommandInfo(CommandID.STRATEGIST_BURY_MUD_ATTACK, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_MIDDLE_RANGE, 250, 450, 15000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(135, new MstCommandInfo(CommandID.KUNGFUOLDMAN_TYPE_OF_THROUGH, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 2350, 15000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(136, new MstCommandInfo(CommandID.KUNGFUOLDMAN_GALE_THRUST, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 325, 525, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(137, new MstCommandInfo(CommandID.INDIAN_EAGLE_THROW, CommandType.NEAR_ARIA_ATTACK, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(138, new MstCommandInfo(CommandID.INDIAN_BISON_TACKLE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_ALL_OTHER_TEAM, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(139, new MstCommandInfo(CommandID.OWL_WINDSTORM, CommandType.NONE, HitAreaType.LONG_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(140, new MstCommandInfo(CommandID.OWL_BREAK_GUARD, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(141, new MstCommandInfo(CommandID.ASURA_SWORD_DANCE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 8325, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(142, new MstCommandInfo(CommandID.ASURA_SHURA_FACE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(143, new MstCommandInfo(CommandID.SHEPHERD_SHEEP_TACKLE, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 625, 9825, 25000, 1000, true, true, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(144, new MstCommandInfo(CommandID.SHEPHERD_MOFUMOFU_GUARD, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(145, new MstCommandInfo(CommandID.JOKER_DAMAGE_VEC_REVERSE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(146, new MstCommandInfo(CommandID.JOKER_REVOLUTION, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 25000, 0, true, false, 0, 0, 0, 0, 0, 0));




            // The blank lines above this block have no effect. The 400000-range keys follow key
            // 146 directly, just as they do in Set.
            mMstCommandInfoList.Add(400001, new MstCommandInfo(CommandID.ENEMY_DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 35000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(400002, new MstCommandInfo(CommandID.ENEMY_BRAKE, CommandType.BACK_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 35000, 0, true, false, 5000, 50, 5000, 0, 0, 0));
            mMstCommandInfoList.Add(400003, new MstCommandInfo(CommandID.ENEMY_HEAL, CommandType.HEAL, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(400004, new MstCommandInfo(CommandID.ENEMY_ONE_DAMAGE_UP_TEAM, CommandType.ONE_DAMAGE_UP, HitAreaType.NONE, CreateAreaType.NONE, 250, 450, 15000, 0, true, false, 2000, 100, 0, 0, 0, 0));
            mMstCommandInfoList.Add(400005, new MstCommandInfo(CommandID.ENEMY_WEAK_POINT_SHOT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400006, new MstCommandInfo(CommandID.ENEMY_CHARM_KISS, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_NEAR_BACK_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400007, new MstCommandInfo(CommandID.TARGET_POISON_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400008, new MstCommandInfo(CommandID.TARGET_PARALYSIS_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400009, new MstCommandInfo(CommandID.TARGET_ICE_ALLOW, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_LONG_RANGE, 625, 825, 15000, 1000, true, true, 5000, 50, 5000, 0, 6000, 0));
            mMstCommandInfoList.Add(400010, new MstCommandInfo(CommandID.ENEMY_DASH_ANOTHER, CommandType.FRONT_MOVE_ANOTHER, HitAreaType.NONE, CreateAreaType.NONE, 100, 400, 15000, 0, true, false, 35000, 100, 0, 0, 0, 0));

            // The MOLE block here repeats the MOLE block in Set, including 500103 added after
            // 500107 and the absence of 500108.
            mMstCommandInfoList.Add(500101, new MstCommandInfo(CommandID.MOLE_ATTACK, CommandType.MELEE_ATTACK, HitAreaType.NORMAL_BOX, CreateAreaType.MYTEAM_ONE_SIDE_RANGE_ADJUST, 625, 1000, 25000, 1000, true, true, 0, 2000, 100, 0, 0, 2500));
            mMstCommandInfoList.Add(500102, new MstCommandInfo(CommandID.MOLE_SHIELD, CommandType.SHIELD, HitAreaType.NONE, CreateAreaType.NONE, 250, 1250, 25000, 0, true, false, 200, 1500, 100, 0, 200, 200));
            mMstCommandInfoList.Add(500104, new MstCommandInfo(CommandID.MOLE_BOMB, CommandType.ENERGY_R, HitAreaType.NONE, CreateAreaType.NONE, 250, 1000, 55000, 1500, true, false, 0, 2000, 100, 6000, 0, 6000));
            mMstCommandInfoList.Add(500105, new MstCommandInfo(CommandID.MOLE_PARALYSIS_BOMB, CommandType.ENERGY_R, HitAreaType.NONE, CreateAreaType.NONE, 250, 1000, 55000, 1500, true, false, 0, 2000, 100, 6000, 0, 6000));
            mMstCommandInfoList.Add(500106, new MstCommandInfo(CommandID.MOLE_ESCAPE, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 2000, 6000, 60000, 0, true, false, 0, 2000, 100, 5000, 0, 5000));
            mMstCommandInfoList.Add(500107, new MstCommandInfo(CommandID.MOLE_AUTO_ESCAPE, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 1, 1500, 1, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(500103, new MstCommandInfo(CommandID.MOLE_IMPACT, CommandType.MELEE_ATTACK, HitAreaType.NONE, CreateAreaType.NONE, 1, 1000, 55000, 1000, true, false, 0, 2000, 100, 6000, 0, 6000));
            mMstCommandInfoList.Add(500109, new MstCommandInfo(CommandID.MOLE_IMPACT2, CommandType.MELEE_ATTACK, HitAreaType.NONE, CreateAreaType.NONE, 1, 0, 0, 0, true, false, 0, 0, 0, 0, 0, 0));
            mMstCommandInfoList.Add(500110, new MstCommandInfo(CommandID.MOLE_DASH, CommandType.FRONT_MOVE, HitAreaType.NONE, CreateAreaType.NONE, 100, 200, 60000, 0, true, false, 0, 5000, 100, 6000, 0, 0));

            //指令IDの衝突をさけるため900000番台は特別指令(システム必須指令)の範囲
            mMstCommandInfoList.Add(900001, new MstCommandInfo(CommandID.SYSTEM_MINI_DASH, CommandType.SYSTEM, HitAreaType.NONE, CreateAreaType.NONE, 0, 0, 0, 0, false, false, 0, 0, 0, 0, 0, 0));

            //オトマ専用(スキルボタン接続SE再生制御がどーしても実装ずらかったので専用指令にて操作する)
            mMstCommandInfoList.Add(900002, new MstCommandInfo(CommandID.GENERAL_HOLY_BLADE_ATTACK, CommandType.NEAR_ARIA_ATTACK, HitAreaType.NORMAL_LINE_BOX, CreateAreaType.MYTEAM_RANGE_ADJUST, 625, 825, 0, 1000, true, true, 0, 0, 0, 0, 0, 0));

            //魔刀の麻痺斧の演出指令(内部処理は別指令から)
            mMstCommandInfoList.Add(900003, new MstCommandInfo(CommandID.MAGUSHI_PARALYSIS_PORTION_FIRE, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 0, 0, 0, 0, true, false, 0, 0, 0, 0, 0, 0));

            //アスラ剣舞の連撃(自動ターゲット必要なのでTARGET版にしておく)
            mMstCommandInfoList.Add(900004, new MstCommandInfo(CommandID.ASURA_SWORD_DANCE_REPEAT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE_TARGET, CreateAreaType.MYTEAM_NEAR_FRONT_LONG_RANGE, 2500, 200, 0, 0, true, true, 0, 0, 0, 0, 0, 0));

            //羊飼いのタックル(リアルタイムで登録できなかったので連撃用特殊指令を使う方式に変更)
            mMstCommandInfoList.Add(900005, new MstCommandInfo(CommandID.SHEPHERD_SHEEP_TACKLE_REPEAT, CommandType.ENERGY_TARGET, HitAreaType.SHORT_SPHERE, CreateAreaType.MYTEAM_MIDDLE_RANGE, 2500, 200, 0, 0, true, true, 0, 0, 0, 0, 0, 0));
            // This is the last row DebugMode adds, so the 900000-range rows end the table in both
            // fills.
            mMstCommandInfoList.Add(900006, new MstCommandInfo(CommandID.SHEPHERD_SHEEP_TACKLE_REPEAT_DELAY, CommandType.NONE, HitAreaType.NONE, CreateAreaType.NONE, 500, 200, 0, 0, true, false, 0, 0, 0, 0, 0, 0));

            // DebugMode returns no value, unlike Set. A repeated key would still throw
            // ArgumentException out of it, leaving the rows added up to that point in the
            // dictionary.
            return;
        }

        //データ開放
        public void Release()
        {
            // Release only empties the dictionary; Instance stays in place, so a later Set or
            // DebugMode refills the same object. Until then, GetData returns a default
            // MstCommandInfo for every ID, including NONE.
            mMstCommandInfoList.Clear();
            return;
        }

        //マスターデータ情報取得
        public MstCommandInfo GetData(CommandID commandId)
        {
            // The try block turns a lookup miss into a default row instead of an exception. The
            // dictionary indexer throws KeyNotFoundException when the key is absent, and the catch
            // below handles it.
            try
            {
                // The CommandID is cast to uint to match the dictionary's key type, so the lookup
                // depends only on the enum's numeric value, not its name. For example, if
                // CommandID.DASH has the value 12, the cast yields 12 and the DASH row added under
                // key 12 is returned.
                uint uiCommandId = (uint)commandId;
                // A hit returns the value stored under that key by the most recent Set or
                // DebugMode call.
                return (mMstCommandInfoList[uiCommandId]);
            }
            catch (System.Exception)
            {
                // Any exception thrown in the try block lands here, not only a missing key, and
                // the method returns an MstCommandInfo built with its parameterless constructor.
                // The result is not the stored key-0 NONE row, and each miss constructs another
                // one.
                return (new MstCommandInfo());
            }
        }

        #region Field
        //シングルトン
        public static MstCommandData Instance = new MstCommandData();
        //マスターデータ情報
        private Dictionary<uint, MstCommandInfo> mMstCommandInfoList = new Dictionary<uint, MstCommandInfo>();
        #endregion
    }
}
