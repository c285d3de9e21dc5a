/*
 * Collects the combined effect values a team currently receives. The EffectMixReceive struct holds
 * team-wide rates, counts and flags, and EffectMixReceivePlayer holds per-player attack and
 * defense rates keyed by user ID. Init must run before Clear, because Clear walks the player
 * dictionary that Init creates.
 */
using System.Collections.Generic;

namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	/// エフェクト受け済みの結果.
	/// </summary>
	public struct EffectMixReceive
	{
		/** AdditionEffectGroup相当 **/
		public float 													damageCutRate;
		public float 													shieldDamageCutRateUp;
		public float													receiveDamageRateUp;
		public float													damageVecCutRate;
		public int 														shieldCount;
		public bool 													invincible;					//! KO無効か.
		public ulong													effectBitArray;				//! 睡眠・恐慌・麻痺・氷結・石化・火傷・毒・祝福・AP強化・AP低下・DP強化・DP低下.
		public float													iceDamageRate;
		public bool 													invalidDamage;
		public bool 													invalidDamageVec;			// 飛ばせないように
		public int 														shieldCounterCount;
		public bool 													throughDamage;
		public bool 													invalidShieldBreak;
		public bool 													reinforceShield;
		public bool 													reverseAttackParam;
		public bool 													reverseDamageVec;

		/** AdditionEffectGroupPlayer 相当 **/
		public Dictionary<ulong, EffectMixReceivePlayer> 				playerHashArray;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(ulong[] userIds)
		{
			// Dictionary.Add throws ArgumentException on a duplicate user ID, and a null array
			// throws on Length; an empty array gives an empty dictionary.
			playerHashArray = new Dictionary<ulong, EffectMixReceivePlayer>(userIds.Length);
			for(int i = 0; i < userIds.Length; i++) {
				playerHashArray.Add(userIds[i], new EffectMixReceivePlayer());
				playerHashArray[userIds[i]].Clear();
			}
		}

		/// <summary>
		/// クリア.
		/// </summary>
		public void Clear()
		{
			damageCutRate = 0.0f;
			damageVecCutRate = 0.0f;
			shieldDamageCutRateUp = 0.0f;
			iceDamageRate = 0.0f;
			shieldCount = 0;
			invincible = false;
			invalidDamage = false;
			invalidDamageVec = false;
			effectBitArray = 0;
			receiveDamageRateUp = 0.0f;
			shieldCounterCount = 0;
			throughDamage = false;
			invalidShieldBreak = false;
			reinforceShield = false;
			reverseAttackParam = false;
			reverseDamageVec = false;

			// プレイヤー毎の処理.
			foreach(ulong id in playerHashArray.Keys) {
				// Only the player values are reset, not the set of keys; because the struct holds
				// the dictionary by reference, every copy of the struct sees the same reset.
				playerHashArray[id].Clear();
			}
        }
	}

	/// <summary>
	/// エフェクト受け済みの結果(プレイヤー毎の効果).
	/// </summary>
	public class EffectMixReceivePlayer
	{
		/** AdditionEffectGroupPlayer 相当 **/
		public float attackParamUpRate;
		public float attackParamDownRate;
		public float defenseParamUpRate;
		public float defenseParamDownRate;

		/// <summary>
		/// クリア.
		/// </summary>
		public void Clear()
		{
			attackParamUpRate = 0.0f;
			attackParamDownRate = 0.0f;
			defenseParamUpRate = 0.0f;
			defenseParamDownRate = 0.0f;
		}
	}
}
