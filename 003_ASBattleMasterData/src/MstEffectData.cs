/*
 * Holds the battle effect master table as one shared instance: Set clears an internal list and
 * refills it with fixed MstEffectInfo rows, Release empties it, and GetData and GetDataList search
 * it linearly by effect group and effect ID. Set must run before any lookup; until then, or after
 * Release, GetData returns a zero-filled MstEffectInfo and GetDataList an empty list. One group
 * can own several rows with different effect IDs, so GetDataList is how all parts of one group are
 * collected. MstEffectInfo is an immutable struct whose values are fixed by its constructor and
 * read through properties.
 */
using System.Collections.Generic;

namespace ASBattleMasterData {
	// マスタデータ
	public class MstEffectData {
		// ローカル(マスタ)データ
		private List<MstEffectInfo> mMstEffectInfoList
			= new List<MstEffectInfo>();

		// ----------------------------------
		// ## アクセッサ ############
		// ----------------------------------
		
		public static MstEffectData Instance = new MstEffectData();

		// ----------------------------------
		// ## コンストラクタ・デストラクタ ############
		// ----------------------------------

		private MstEffectData() {
		}

		// ####################################################
		// ### I/Oメソッド ######################################
		// ####################################################

		// ----------------------------------
		// ## 設定処理 ############
		// ----------------------------------
		public bool Set(string jsonData) {
			// ローカル(マスタ)データ
			mMstEffectInfoList.Clear();
			// The Clear above keeps repeated Set calls from stacking copies: a List accepts
			// duplicates, so without it GetDataList would return every row of a group twice after
			// a second call. Each row passes all nine constructor arguments in the order group,
			// effect, type, kind, time, passive, exclusive, parent, invisible, so the
			// constructor's default values never apply here.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
				EffectGroupID.NONE, EffectID.NONE, EffectType.NONE, EffectKind.COMMON,
				0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
				EffectGroupID.DAMAGE_STOP, EffectID.DAMAGE_STOP, EffectType.DAMAGE_STOP, EffectKind.MOVE,
				0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
				EffectGroupID.INVINCIBLE, EffectID.INVINCIBLE, EffectType.INVINCIBLE, EffectKind.COMMON,
				0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SYSTEM_MINI_DASH, EffectID.SYSTEM_MINI_DASH, EffectType.SYSTEM_FRONT_MOVE, EffectKind.MOVE,
				5, false, false, true, false));
			// Reading a row through that order: PARALYSIS gives EffectType STATUS_AILMENT,
			// EffectKind COMMON, EffectTime 20000, PassiveFlg false, ExclusiveFlg true, ParentFlg
			// true and InvisibleFlg true; ICECRACK and POISON below carry the same values.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.PARALYSIS, EffectID.PARALYSIS, EffectType.STATUS_AILMENT, EffectKind.COMMON,
					20000, false, true, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.ICECRACK, EffectID.ICECRACK, EffectType.STATUS_AILMENT, EffectKind.COMMON,
					20000, false, true, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.POISON, EffectID.POISON, EffectType.STATUS_AILMENT, EffectKind.COMMON,
					20000, false, true, true, true));
			// EffectType NONE with a time of 3000, unlike the three ailment rows above it, which
			// have STATUS_AILMENT and 20000.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.PARALYSIS_DELAY, EffectID.PARALYSIS_DELAY, EffectType.NONE, EffectKind.COMMON,
					3000, false, true, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SHIELD, EffectID.SHIELD, EffectType.SHIELD, EffectKind.COMMON,
					1000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.DASH, EffectID.DASH, EffectType.FRONT_MOVE, EffectKind.MOVE,
					1, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.BRAKE, EffectID.BRAKE, EffectType.BACK_MOVE, EffectKind.MOVE,
					1, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.INVISIBLE, EffectID.INVISIBLE, EffectType.INVISIBLE, EffectKind.COMMON,
					15000, false, false, true, false));
			// Group and effect IDs need not share a name: this row is found only by
			// GetData(DARKNESS_HIDING, STEALTH_COMMAND), and pairing DARKNESS_HIDING with any
			// other effect ID returns the zero-filled default.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.DARKNESS_HIDING, EffectID.STEALTH_COMMAND, EffectType.NONE, EffectKind.COMMON,
					15000, false, false, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.DRUNK_TANGO, EffectID.RECEIVE_DAMAGE_UP, EffectType.DEBUFF, EffectKind.COMMON,
					15000, false, false, true, false));
			// PRAYER_OF_BLOW and LIGHTNING_CHARGE both use the effect ID
			// ONE_ATTACK_DAMAGE_UP_TEAM; because GetData matches on the pair, each row is reached
			// only through its own group.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.PRAYER_OF_BLOW, EffectID.ONE_ATTACK_DAMAGE_UP_TEAM, EffectType.BUFF, EffectKind.COMMON,
					0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.LIGHTNING_CHARGE, EffectID.ONE_ATTACK_DAMAGE_UP_TEAM, EffectType.BUFF, EffectKind.COMMON,
					0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.HOWLING, EffectID.INVALID_ONE_ATTACK, EffectType.DEBUFF, EffectKind.COMMON,
					0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.IRON_BODY, EffectID.INVALID_DAMAGE_VEC, EffectType.BUFF, EffectKind.COMMON,
					5000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.IRON_WALL, EffectID.INVALID_DAMAGE_ONCE, EffectType.BUFF, EffectKind.COMMON,
					0, true, false, true, false));
			// BERSERK spans three consecutive rows; GetDataList(BERSERK) returns them in this
			// order: ATTACK_DAMAGE_UP, INVALID_SHIELD, ATTACK_ENEMY_SHIELD_CUT_DOWN. Only the
			// middle row has ParentFlg true, so rows of one group can differ in flags and each row
			// has to be read on its own.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.BERSERK, EffectID.ATTACK_DAMAGE_UP, EffectType.BUFF, EffectKind.COMMON,
					5000, false, true, false, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.BERSERK, EffectID.INVALID_SHIELD, EffectType.BUFF, EffectKind.COMMON,
					5000, false, true, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.BERSERK, EffectID.ATTACK_ENEMY_SHIELD_CUT_DOWN, EffectType.BUFF, EffectKind.COMMON,
					5000, false, true, false, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SHIMENAWA, EffectID.SUB_PACE, EffectType.PACE_CHANGE, EffectKind.MOVE,
					5000, false, true, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.GRAVITY_X, EffectID.ATTRACT, EffectType.FRONT_MOVE, EffectKind.MOVE,
					0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.TREASURE_MARCH, EffectID.ADD_PACE, EffectType.PACE_CHANGE, EffectKind.MOVE,
					5000, false, true, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.MAGMA_COUNTER, EffectID.SHIELD_COUNTER, EffectType.BUFF, EffectKind.COMMON,
					0, true, false, true, false));
			// HINOGOTOSHI pairs GIVE_DAMAGE_UP with RECEIVE_DAMAGE_UP; the two rows differ only in
			// ParentFlg, true on this one and false on the next.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.HINOGOTOSHI, EffectID.GIVE_DAMAGE_UP, EffectType.BUFF, EffectKind.COMMON,
					5000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.HINOGOTOSHI, EffectID.RECEIVE_DAMAGE_UP, EffectType.BUFF, EffectKind.COMMON,
					5000, false, false, false, false));
			// YAMANOGOTOSHI has four rows, all with time 15000; of them only RECEIVE_DAMAGE_CUT
			// has ParentFlg true.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.YAMANOGOTOSHI, EffectID.GIVE_DAMAGE_DOWN, EffectType.BUFF, EffectKind.COMMON,
					15000, false, false, false, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.YAMANOGOTOSHI, EffectID.RECEIVE_DAMAGE_CUT, EffectType.BUFF, EffectKind.COMMON,
					15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.YAMANOGOTOSHI, EffectID.ATTACK_DAMAGE_VEC_CUT, EffectType.BUFF, EffectKind.COMMON,
					15000, false, false, false, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.YAMANOGOTOSHI, EffectID.RECEIVE_ATTACK_DAMAGE_VEC_CUT, EffectType.BUFF, EffectKind.COMMON,
					15000, false, false, false, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.INCAPACITATE, EffectID.INCAPACITATE, EffectType.NONE, EffectKind.COMMON,
					5000, false, false, true, false));
			// FIREBOOST mixes kinds: this row is COMMON with INVALID_DAMAGE_VEC and ParentFlg
			// false, the next is MOVE with ADD_PACE and ParentFlg and InvisibleFlg true; both are
			// passive and exclusive with time 0.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
				    EffectGroupID.FIREBOOST, EffectID.INVALID_DAMAGE_VEC, EffectType.INVALID_DAMAGE_VEC, EffectKind.COMMON,
					0, true, true, false, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
				    EffectGroupID.FIREBOOST, EffectID.ADD_PACE, EffectType.PACE_CHANGE, EffectKind.MOVE,
					0, true, true, true, true));
			// The same CHAIN_HOLD effect is listed under a source group and a destination group
			// with identical values, so the group ID passed to GetData decides which row comes
			// back.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
				    EffectGroupID.CHAIN_HOLD_SOURCE, EffectID.CHAIN_HOLD, EffectType.NONE, EffectKind.COMMON,
					8000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.CHAIN_HOLD_DESTINATION, EffectID.CHAIN_HOLD, EffectType.NONE, EffectKind.COMMON,
					8000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.CHARM_KISS, EffectID.ATTRACT, EffectType.NONE, EffectKind.MOVE,
					3000, false, true, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.ATTRACT_YAMI, EffectID.ATTRACT, EffectType.NONE, EffectKind.MOVE,
					3000, false, true, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.DRAGON_SHOUT, EffectID.BLOWING_AWAY, EffectType.NONE, EffectKind.MOVE,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.PROTECT_CIRCLE, EffectID.RECEIVE_DAMAGE_CUT, EffectType.BUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.LIGHT_SHIELD, EffectID.RECEIVE_DAMAGE_CUT, EffectType.BUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SCOOP_UP_FATE, EffectID.GIVE_DAMAGE_UP, EffectType.BUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.POWER_OF_KONGOU, EffectID.INVALID_RECEIVE_DAMAGE_CUT, EffectType.BUFF, EffectKind.COMMON,
				    5000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SWORD_BREAKER, EffectID.INVALID_ATTACK, EffectType.NONE, EffectKind.COMMON,
				    3000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.USHIONIS_OBSTINACY, EffectID.INVALID_DAMAGE_VEC_ONCE, EffectType.BUFF, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.IVY_ZONE, EffectID.PULL_AWAY, EffectType.NONE, EffectKind.MOVE,
				    5000, false, true, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.MANIPULATE, EffectID.CHANGE_PACE, EffectType.PACE_CHANGE, EffectKind.MOVE,
				    0, true, true, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.HEALING_FEATHER, EffectID.REGENE, EffectType.BUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SHIELD_FREEZING, EffectID.CRACK_SHIELD, EffectType.NONE, EffectKind.COMMON,
				    0, true, false, true, false));
			// SNAKE_SIGHT has two DEBUFF rows with time 15000; only this first one has ParentFlg
			// true.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SNAKE_SIGHT, EffectID.INVALID_DAMAGE_VEC, EffectType.DEBUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SNAKE_SIGHT, EffectID.INVALID_MOVE_EFFECT, EffectType.DEBUFF, EffectKind.COMMON,
				    15000, false, false, false, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.BURY_MUD, EffectID.GIVE_DAMAGE_DOWN, EffectType.DEBUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SUPER_ANNEAL, EffectID.EXTEND_HITAREA_UNIQUE, EffectType.BUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.TYPE_OF_THROUGH, EffectID.THROUGH_ATTACK, EffectType.NONE, EffectKind.COMMON,
				    2000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.BREAK_GUARD, EffectID.BREAK_GUARD, EffectType.BUFF, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.WINDSTORM, EffectID.ATTRACT, EffectType.FRONT_MOVE, EffectKind.MOVE,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SHURA_FACE, EffectID.ADD_PACE, EffectType.PACE_CHANGE, EffectKind.MOVE,
				    5000, false, true, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.MOFUMOFU_GUARD, EffectID.REINFORCE_SHIELD, EffectType.BUFF, EffectKind.COMMON,
				    15000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.REVOLUTION, EffectID.REVOLUTION, EffectType.BUFF, EffectKind.COMMON,
				    5000, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.REVERSE_DAMAGE_VEC, EffectID.REVERSE_DAMAGE_VEC_ONCE, EffectType.BUFF, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.POISON_RESIST_PASSIVE, EffectID.POISON_RESIST, EffectType.NONE, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.PARALYSIS_RESIST_PASSIVE, EffectID.PARALYSIS_RESIST, EffectType.NONE, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.ICECRACK_RESIST_PASSIVE, EffectID.ICECRACK_RESIST, EffectType.NONE, EffectKind.COMMON,
				    0, true, false, true, false));
			// Among the rows below it, this is the one with both PassiveFlg and ExclusiveFlg true.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.STRADDLE_HP_1, EffectID.STRADDLE_HP_1, EffectType.BUFF, EffectKind.COMMON,
				    0, true, true, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.KEEP_TREASURE_REGENE, EffectID.REGENE, EffectType.NONE, EffectKind.COMMON,
				    0, true, false, true, true));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.ENEMY_SHIELD_CUT_DOWN, EffectID.ENEMY_SHIELD_CUT_DOWN, EffectType.BUFF, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.COMBO_STAR, EffectID.COMBO_STAR, EffectType.NONE, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.GIVE_DAMAGE_UP, EffectID.GIVE_DAMAGE_UP, EffectType.BUFF, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.RECEIVE_DAMAGE_CUT, EffectID.RECEIVE_DAMAGE_CUT, EffectType.BUFF, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.ONE_ATTACK_DAMAGE_UP_TEAM, EffectID.ONE_ATTACK_DAMAGE_UP_TEAM, EffectType.BUFF, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.INVALID_DAMAGE_ONCE, EffectID.INVALID_DAMAGE_ONCE, EffectType.BUFF, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.INVALID_DAMAGE_VEC_ONCE, EffectID.INVALID_DAMAGE_VEC_ONCE, EffectType.BUFF, EffectKind.COMMON,
				    0, false, false, true, false));
			// Three EFFECTIVE_ATTACK groups share the effect ID GIVE_DAMAGE_UP with EffectType
			// NONE; they are told apart only by group.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.EFFECTIVE_ATTACK_POISON, EffectID.GIVE_DAMAGE_UP, EffectType.NONE, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.EFFECTIVE_ATTACK_PARALYSIS, EffectID.GIVE_DAMAGE_UP, EffectType.NONE, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.EFFECTIVE_ATTACK_ICERACK, EffectID.GIVE_DAMAGE_UP, EffectType.NONE, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.RESIST_STATUS_AILMENT, EffectID.RESIST_STATUS_AILMENT, EffectType.NONE, EffectKind.COMMON,
				    0, false, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.ONE_ATTACK_DAMAGE_50RATE_UP, EffectID.ONE_ATTACK_DAMAGE_UP_TEAM, EffectType.BUFF, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.SYSTEM_WINNING_RUN, EffectID.ADD_PACE, EffectType.NONE, EffectKind.MOVE,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.ONE_ATTACK_DAMAGE_DOWN, EffectID.ONE_ATTACK_DAMAGE_DOWN, EffectType.DEBUFF, EffectKind.COMMON,
				    0, true, false, true, false));
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.MOLE_ESCAPE, EffectID.MOLE_ESCAPE, EffectType.FRONT_MOVE, EffectKind.MOVE,
				    15000, false, false, true, false));
			// Last row; GetDataList returns rows in insertion order, so a row appended here comes
			// last within its group.
			mMstEffectInfoList.Add(
				new MstEffectInfo(
					EffectGroupID.MOLE_DAMAGE_ESCAPE, EffectID.MOLE_DAMAGE_ESCAPE, EffectType.FRONT_MOVE, EffectKind.MOVE,
				    550, false, false, true, false));
			// Always returns true; the body has no failure path.
			return true;
		}
		// ----------------------------------
		// ## 解放処理 ############
		// ----------------------------------
		public void Release() {
			// ローカル(マスタ)データ
			mMstEffectInfoList.Clear();
		}

		// ####################################################
		// ####################################################
		private List<MstEffectInfo> mGetDataList 
			= new List<MstEffectInfo>();
		/// <summary>
		/// Scans the table from its start and returns the first row whose group and effect ID both
		/// match, so lookup cost grows with the number of rows. For example, GetData(HINOGOTOSHI,
		/// RECEIVE_DAMAGE_UP) skips the GIVE_DAMAGE_UP row of the same group and returns the one
		/// after it.
		/// </summary>
		public MstEffectInfo GetData(EffectGroupID groupId,EffectID effectId)
		{
			foreach (MstEffectInfo effectInfo in mMstEffectInfoList)
			{
				if( effectInfo.EffectGroupId == groupId && 
				    effectInfo.EffectId      == effectId)
				{
					return effectInfo;
				}
			}
			
			// No match, including a call before Set or after Release, yields new MstEffectInfo(),
			// which bypasses the declared constructor: every field is zero, so EffectTime is 0 and
			// all flags, ParentFlg included, are false even though the constructor defaults
			// ParentFlg to true.
			return new MstEffectInfo();
		}
		/// <summary>
		/// Collects every row of one group, in insertion order, into the single shared mGetDataList
		/// and returns that same list object on every call. The next call clears and refills it, so
		/// a reference kept across calls sees its contents replaced. A group with no rows gives an
		/// empty list; GetDataList(YAMANOGOTOSHI) gives four rows and GetDataList(SHIELD) one.
		/// </summary>
		public List<MstEffectInfo> GetDataList(EffectGroupID groupId)
		{
			// Clearing drops the previous call's results; without it rows from earlier groups
			// would accumulate in the returned list.
			mGetDataList.Clear();
			
			foreach (MstEffectInfo effectInfo in mMstEffectInfoList)
			{
				if(effectInfo.EffectGroupId == groupId)
				{
					mGetDataList.Add(effectInfo);
				}
			}
			
			return mGetDataList;
		}
	}

	/// <summary>
	/// One master row: the constructor sets each readonly field once and the properties only return
	/// them. As a struct it is passed and returned by value, and its default value holds zero in
	/// every field.
	/// </summary>
	public struct MstEffectInfo{
		// ## メンバ ############
		private readonly EffectGroupID mEffectGroupId;//!<エフェクトグループID
		private readonly EffectID mEffectId;//!<エフェクトID
		private readonly EffectType mEffectType;//!<エフェクトタイプ
		private readonly EffectKind mEffectKind;//Effectカテゴリ
		private readonly int mEffectTime;	//!<エフェクト効果時間
		private readonly bool mPassiveFlg;	//!<パッシブエフェクトフラグ true:パッシブ falseアクティブ
		private readonly bool mExclusiveFlg;//!<排他エフェクトフラグ true排他 false非排他
		private readonly bool mParentFlg;//!<親が持つフラグ true親が持つ false召還獣が持つ
		/// <summary>
		/// Set from the ninth constructor argument, which is false when omitted; read through
		/// InvisibleFlg.
		/// </summary>
		private readonly bool mInvisibleFlg;

		// ## アクセッサ ############
		
		public EffectGroupID EffectGroupId {
			get {
				return mEffectGroupId;
			}
		}

		public EffectID EffectId {
			get {
				return mEffectId;
			}
		}

		public EffectType EffectType {
			get{
				return mEffectType;
			}
		}

		public EffectKind EffectKind {
			get {
				return mEffectKind;
			}
		}

		public int EffectTime {
			get {
				return mEffectTime;
			}
		}

		public bool PassiveFlg {
			get {
				return mPassiveFlg;
			}
		}
		
		public bool ExclusiveFlg {
			get {
				return mExclusiveFlg;
			}
		}

		public bool ParentFlg {
			get {
				return mParentFlg;
			}
		}
		public bool InvisibleFlg {
			get {
				return mInvisibleFlg;
			}
		}

		// ## コンストラクタ・デストラクタ ############
		
		public MstEffectInfo(
			EffectGroupID groupId
			,EffectID id
			,EffectType type
			, EffectKind kind
			,int effectTime
			,bool passiveFlg
			,bool exclusiveFlg
		    ,bool parentFlg = true
		    ,bool invisibleFlg = false
		){
			// メンバ
			mEffectGroupId = groupId;
			mEffectId = id;
			mEffectType = type;
			mEffectKind = kind;
			mEffectTime = effectTime;
			mPassiveFlg = passiveFlg;
			mExclusiveFlg = exclusiveFlg;
			// A struct constructor must assign every field; invisibleFlg is stored before
			// parentFlg, the reverse of the parameter order, which has no effect on the result.
			mInvisibleFlg = invisibleFlg;
			mParentFlg = parentFlg;
		}

	}
}
