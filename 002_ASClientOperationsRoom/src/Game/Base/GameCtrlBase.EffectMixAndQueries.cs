/*
 * Folds a team's active effect lists into summary values used when an attack is given or received,
 * when vehicles move, when resistances apply and when a command's hit area is sized, and advances
 * timed effects such as poison, regeneration, fire boost, manipulation and shield cracking. Each
 * GetEffectMix method clears the shared mExclEffectList and routes every candidate entry through
 * IsAlreadyUseExclusiveEffect, so an exclusive effect with the same group and effect id counts
 * once per call. The team-targeted GetEffectMixGive overload builds on the result of the basic
 * overload and returns early unless that result set targetEffectFlg. The poison, regen and
 * shield-crack processes share mPoisonResData, clearing it before each use and then passing it to
 * ExecutionReflectionProcess and CallbackEffectExecution.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ASClientOperations.Room.Event;

using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
	public partial class GameCtrlBase : ReuseObject
	{
		// 有効攻撃で効くエフェクト情報を取得
		EffectMixGive GetEffectMixGive(TeamCtrl team, Player player, CommandID commandId = 0, CommandObjectID cmdObjId = 0 )
		{
			// A fresh result is built on every call, so nothing carries over from an earlier
			// attack.
			EffectMixGive effectDataMixGive = new EffectMixGive();

			// mExclEffectList is a shared member; clearing it here limits exclusivity tracking to
			// this call, so calls that use it must not interleave.
			mExclEffectList.Clear();

			if ( team == null )
			{
				return effectDataMixGive;
			}

			// With no player the id stays 0, and IsReceiveMixEffect then accepts only entries
			// whose own mUserId is 0, the ones set for the whole team.
			UInt64 userId = 0;

			if ( player != null )
			{
				userId = player.UserId;
			}

			int listCnt = team.mCommonEffectList.Count;

			for ( int i=0; i<listCnt; ++i )
			{
				// ユーザーIDチェック
				if ( IsReceiveMixEffect( userId, team.mCommonEffectList[i] ) )
				{
					bool isOK = false;

					// 排他的に利用しているエフェクトばチェック
					mExclEffectList = IsAlreadyUseExclusiveEffect( mExclEffectList, team.mCommonEffectList[i], out isOK );

					// The exclusivity check runs before the target-team check, so a targeted
					// exclusive entry still records its group and effect id and blocks later
					// duplicates in this call.
					if ( isOK )
					{
						// 特定チームにかけられた特殊なエフェクト
						if ( team.mCommonEffectList[i].mTargetTeamId != 0 )
						{
							// Entries aimed at one team are left out of the general sum and only
							// raise the flag; the target-team overload adds them once the target
							// is known.
							effectDataMixGive.targetEffectFlg = true;
							continue;
						}


						// Most rates below add up linearly, so two ATTACK_PARAM_UP_RATE entries of
						// 0.1 and 0.2 give a damageUpRate increase of 0.3.
						switch ( team.mCommonEffectList[i].EffectId )
						{
						case EffectID.ATTACK_PARAM_UP_RATE:					// 攻撃力アップエフェクト
							effectDataMixGive.damageUpRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_A: 			// 弱攻撃倍率アップ
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_B: 			// 普攻撃倍率アップ
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_C: 			// 強攻撃倍率アップ
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_D:			// 強攻撃倍率アップ
							// 攻撃コマンドの場合のみ攻撃力アップエフェクト発動
							if ( commandId == CommandID.ATTACK )
							{
								effectDataMixGive.damageUpRate += team.mCommonEffectList[i].mParam1;
							}
							break;
						case EffectID.DAMAGE_VEC_CUT_RATE:						// ヒットしたときのダメージベクトルを削減
							// 攻撃コマンドの場合のみ攻撃力アップエフェクト発動
							if ( commandId == CommandID.ATTACK )
							{
								// Cuts combine multiplicatively rather than adding: an existing
								// 0.2 with a new 0.5 gives 1 - (0.8 * 0.5) = 0.6, which keeps the
								// total below 1 while each cut stays between 0 and 1.
								effectDataMixGive.damageVecCutRate = 1.0f - (( 1.0f - effectDataMixGive.damageVecCutRate ) * ( 1.0f - team.mCommonEffectList[i].mParam1 )) ;
							}
							break;
						case EffectID.ATTACK_PARAM_DOWN_RATE:					// 攻撃力ダウンエフェクト
							effectDataMixGive.damageDownRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.POWER_BASE_DAMAGE_DOWN_RATE_A: 			// 弱攻撃ダウン
						case EffectID.POWER_BASE_DAMAGE_DOWN_RATE_B: 			// 普攻撃ダウン
							// 攻撃コマンドの場合のみ攻撃力ダウンエフェクト発動
							if ( commandId == CommandID.ATTACK )
							{
								effectDataMixGive.damageDownRate += team.mCommonEffectList[i].mParam1;
							}
							break;
						case EffectID.ATTACK_PARAM_UP_RATE2:					// こちらの攻撃のアップ★v4ミックス
							effectDataMixGive.attackParamUpRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.ATTACK_PARAM_DOWN_RATE2:					// こちらの攻撃のダウン★v4ミックス
							effectDataMixGive.attackParamDownRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.HEAL_UP:									// 回復の効果を増幅 very slow
							effectDataMixGive.healPowerUp += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.ATTACK_BOOST_UP:							// 放電攻撃のボーナス値を倍増させる
							effectDataMixGive.attackBoostPowerUp += team.mCommonEffectList[i].mParam1;
							break;
						// The own-team variant counts only for the ATTACK command, while the
						// variant in the next case counts for any command.
						case EffectID.SHIELD_DAMAGE_CUT_RATE_DOWN_1:			// シールドカウンターによるダメージカット率無効（自チーム）
							// 有効攻撃の場合のみシールドカウンターによるダメージカットを無効にする
							if ( commandId == CommandID.ATTACK )
							{
								effectDataMixGive.shieldDamageCutRateDown += team.mCommonEffectList[i].mParam1;
							}
							break;
						case EffectID.SHIELD_DAMAGE_CUT_RATE_DOWN_2:			// シールドカウンターによるダメージカット率無効（敵チーム）
							effectDataMixGive.shieldDamageCutRateDown += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.INVALID_ATTACK:								// 有効攻撃を無効
							// 有効攻撃の場合のみ有効攻撃無効発動
							if ( commandId == CommandID.ATTACK )
							{
								effectDataMixGive.invalidAttack = true;
							}
							break;
						case EffectID.INVALID_RECEIVE_DAMAGE_CUT:				// 与ダメージ軽減効果を無効
							effectDataMixGive.invalidReceiveDamageCut = true;
							break;
						case EffectID.REVERSE_ATTACK_PARAM:						// 攻撃力に影響を与えるパラメータをリバースする★v6.4
							effectDataMixGive.reverseAttackParam = true;
							break;
						default:
							break;
						}


						// This second switch is independent of the first, so one entry can both
						// add a rate and set a bit; bits 6, 7 and 8 of effectBitArray are set
						// here.
						switch ( team.mCommonEffectList[i].EffectGroupId )
						{
						case EffectGroupID.UNIQUE_COMMAND_ATTRACT:			// ぐいぐい
							effectDataMixGive.effectBitArray |= 64ul;
							break;
						case EffectGroupID.UNIQUE_COMMAND_PULL_AWAY:		// ひきはなす
							effectDataMixGive.effectBitArray |= 128ul;
							break;
						case EffectGroupID.UNIQUE_COMMAND_DESPERATE:		// 乾坤一擲
							effectDataMixGive.effectBitArray |= 256ul;
							break;
						default:
							break;
						}
					}
				}
			}

			return effectDataMixGive;
		}


		// 有効攻撃で効くエフェクト情報を取得　ターゲットチーム固有版
		EffectMixGive GetEffectMixGive( EffectMixGive effectMix, TeamCtrl team, Player player, TeamCtrl targetTeam, CommandID commandId = 0, CommandObjectID cmdObjId = 0 )
		{
			// This overload adds onto effectMix, normally the result of the basic overload, and
			// hands it back; every early return leaves it unchanged.
			mExclEffectList.Clear();

			if ( team == null )
			{
				return effectMix;
			}

			if ( targetTeam == null )
			{
				return effectMix;
			}

			//特定チーム個別エフェクトがない場合、何もしない
			if ( !effectMix.targetEffectFlg )
			{
				return effectMix;
			}

			UInt64 userId = 0;

			if ( player != null )
			{
				userId = player.UserId;
			}

			int listCnt = team.mCommonEffectList.Count;

			for ( int i=0; i<listCnt; ++i )
			{
				// ユーザーIDチェック
				if ( IsReceiveMixEffect( userId, team.mCommonEffectList[i] ) )
				{
					bool isOK = false;

					// 排他的に利用しているエフェクトばチェック
					mExclEffectList = IsAlreadyUseExclusiveEffect( mExclEffectList, team.mCommonEffectList[i], out isOK );

					if ( isOK )
					{
						// ターゲットのチームが一致していない場合
						if ( team.mCommonEffectList[i].mTargetTeamId != targetTeam.TeamId )
						{
							continue;
						}

						switch ( team.mCommonEffectList[i].EffectId )
						{
						case EffectID.ATTACK_PARAM_UP_RATE:					// 攻撃力アップエフェクト
							effectMix.damageUpRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_A: 			// 弱攻撃倍率アップ
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_B: 			// 普攻撃倍率アップ
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_C: 			// 強攻撃倍率アップ
						case EffectID.POWER_BASE_DAMAGE_UP_RATE_D:			// 強攻撃倍率アップ
							// 攻撃コマンドの場合のみ攻撃力アップエフェクト発動
							if ( commandId == CommandID.ATTACK )
							{
								effectMix.damageUpRate += team.mCommonEffectList[i].mParam1;
							}
							break;
						case EffectID.DAMAGE_VEC_CUT_RATE:						// ヒットしたときのダメージベクトルを削減
							// 攻撃コマンドの場合のみ攻撃力アップエフェクト発動
							if ( commandId == CommandID.ATTACK )
							{
								effectMix.damageVecCutRate = 1.0f - (( 1.0f - effectMix.damageVecCutRate ) * ( 1.0f - team.mCommonEffectList[i].mParam1 )) ;
							}
							break;
						case EffectID.ATTACK_PARAM_DOWN_RATE:					// 攻撃力ダウンエフェクト
							effectMix.damageDownRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.POWER_BASE_DAMAGE_DOWN_RATE_A: 			// 弱攻撃ダウン
						case EffectID.POWER_BASE_DAMAGE_DOWN_RATE_B: 			// 普攻撃ダウン
							// 攻撃コマンドの場合のみ攻撃力ダウンエフェクト発動
							if ( commandId == CommandID.ATTACK )
							{
								effectMix.damageDownRate += team.mCommonEffectList[i].mParam1;
							}
							break;
						case EffectID.ATTACK_PARAM_UP_RATE2:					// こちらの攻撃のアップ★v4ミックス
							effectMix.attackParamUpRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.ATTACK_PARAM_DOWN_RATE2:					// こちらの攻撃のダウン★v4ミックス
							effectMix.attackParamDownRate += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.HEAL_UP:									// 回復の効果を増幅 very slow
							effectMix.healPowerUp += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.ATTACK_BOOST_UP:							// 放電攻撃のボーナス値を倍増させる
							effectMix.attackBoostPowerUp += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.SHIELD_DAMAGE_CUT_RATE_DOWN_1:			// シールドカウンターによるダメージカット率無効（自チーム）
							// 有効攻撃の場合のみシールドカウンターによるダメージカットを無効にする
							if ( commandId == CommandID.ATTACK )
							{
								effectMix.shieldDamageCutRateDown += team.mCommonEffectList[i].mParam1;
							}
							break;
						case EffectID.SHIELD_DAMAGE_CUT_RATE_DOWN_2:			// シールドカウンターによるダメージカット率無効（敵チーム）
							effectMix.shieldDamageCutRateDown += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.INVALID_ATTACK:								// 有効攻撃を無効
							// 有効攻撃の場合のみ有効攻撃無効発動
							if ( commandId == CommandID.ATTACK )
							{
								effectMix.invalidAttack = true;
							}
							break;
						case EffectID.INVALID_RECEIVE_DAMAGE_CUT:				// 与ダメージ軽減効果を無効
							effectMix.invalidReceiveDamageCut = true;
							break;
						case EffectID.REVERSE_ATTACK_PARAM:						// 攻撃力に影響を与えるパラメータをリバースする★v6.4
							effectMix.reverseAttackParam = true;
							break;
						default:
							break;
						}


						switch ( team.mCommonEffectList[i].EffectGroupId )
						{
						case EffectGroupID.UNIQUE_COMMAND_ATTRACT:			// ぐいぐい
							effectMix.effectBitArray |= 64ul;
							break;
						case EffectGroupID.UNIQUE_COMMAND_PULL_AWAY:		// ひきはなす
							effectMix.effectBitArray |= 128ul;
							break;
						case EffectGroupID.UNIQUE_COMMAND_DESPERATE:		// 乾坤一擲
							effectMix.effectBitArray |= 256ul;
							break;
						default:
							break;
						}
					}
				}
			}

			return effectMix;
		}


		// 有効攻撃で効くエフェクト情報を取得　アビリティ分
		EffectMixGive GetEffectMixGive( EffectMixGive effectMix, TeamCtrl team, Player player )
		{
			// Only the player's ability list is read here; team is checked for null but not
			// otherwise used.
			mExclEffectList.Clear();

			if ( team == null )
			{
				return effectMix;
			}

			AbilityID abilityId;

			//これは登録されているアビリティの数だけ回る
			foreach(AbilityData i in player.mAbilityList)
			{
				abilityId = i.mAbilityId;
				switch ( abilityId )
				{
					case AbilityID.FEI_MAD:  //FEIの特殊能力
						// The bonus applies only on calls where IsHitRandom(5) succeeds; it then
						// adds 0.5 to damageUpRate and sets bit 9 of effectBitArray.
						if ( IsHitRandom(5) )
						{
							effectMix.damageUpRate += 0.5f;
							effectMix.effectBitArray |= 512ul;
						}
						break;

					default:
						break;
				}
			}

			return effectMix;
		}


		// 有効攻撃時に影響するエフェクト情報を取得
		EffectMixReceive GetEffectMixReceive( TeamCtrl hitTeam, TeamCtrl giveTeam, CommandID commandId = CommandID.NONE )
		{
			// The returned object is the team's own mEffectReceiveData, cleared and refilled on
			// every call, so a caller holding an earlier result sees it overwritten. With no hit
			// team, a fresh empty object is returned instead.
			EffectMixReceive effectDataMixReceive = new EffectMixReceive();

			// Unlike the give side, no user-id filter is applied: every entry on the hit team is
			// considered.
			mExclEffectList.Clear();

			if ( hitTeam == null )
			{
				return effectDataMixReceive;
			}
			// Clearing the team-owned object before refilling it keeps values from the previous
			// hit from leaking into this one.
			hitTeam.mEffectReceiveData.Clear();
			effectDataMixReceive = hitTeam.mEffectReceiveData;

			int listCnt = hitTeam.mCommonEffectList.Count;

			for ( int i=0; i<listCnt; ++i )
			{
				bool isOK = false;

				// 排他的に利用しているエフェクトばチェック
				mExclEffectList = IsAlreadyUseExclusiveEffect( mExclEffectList, hitTeam.mCommonEffectList[i], out isOK );

				if ( isOK )
				{
					// Each continue in this switch moves straight to the next list entry, which
					// here has the same result as break because nothing follows the switch.
					switch ( hitTeam.mCommonEffectList[i].mEffectId )
					{
					case EffectID.INVINCIBLE:								// 無敵
						effectDataMixReceive.invincible = true;
						effectDataMixReceive.effectBitArray |= 2ul;
						break;
					case EffectID.INVALID_DAMAGE:							// ダメージ無効
					case EffectID.INVALID_DAMAGE_AND_HIT_BACK:				// ダメージ無効 + はね
						effectDataMixReceive.invalidDamage = true;
						break;
					case EffectID.INVALID_DAMAGE_VEC:						// ダメージベクトル無効
					case EffectID.INVALID_DAMAGE_VEC_OTHER_TEAM:			// 敵チームのみダメージベクトル無効
						// 自チームなら、ダメベク無効を適用しない
						if ( hitTeam.TeamId == giveTeam.TeamId )
						{
							continue;
						}

						effectDataMixReceive.invalidDamageVec = true;
						break;
					case EffectID.SHIELD:									// 攻撃回避シールド
						// shieldCount grows by one for each SHIELD entry, so stacked shields add
						// up.
						effectDataMixReceive.shieldCount++;
						break;
					case EffectID.SHIELD_PARAM_1:							// 攻撃回避＋カウンター（回避個数は複数でもあり得る範囲）
						if ( hitTeam.mCommonEffectList[i].mParam1 > 0 )
						{
							// This is set to 1 rather than incremented, so several counter shields
							// still give a count of 1.
							effectDataMixReceive.shieldCounterCount = 1;
						}
						break;
					case EffectID.SHIELD_DAMAGE_CUT_RATE_UP:				// シールド中の被ダメージをカットする
						effectDataMixReceive.shieldDamageCutRateUp += hitTeam.mCommonEffectList[i].mParam1;
						break;
					case EffectID.USER_DEFENSE_PARAM_UP_RATE:				// 防御力アップエフェクト
						// Defense changes are kept per user by indexing playerHashArray with the
						// entry's UserId, so each player's defense is adjusted separately.
						effectDataMixReceive.playerHashArray[hitTeam.mCommonEffectList[i].UserId].defenseParamUpRate += hitTeam.mCommonEffectList[i].mParam1;
						break;
					case EffectID.USER_DEFENSE_PARAM_DOWN_RATE:				// 防御力ダウンエフェクト
						effectDataMixReceive.playerHashArray[hitTeam.mCommonEffectList[i].UserId].defenseParamDownRate += hitTeam.mCommonEffectList[i].mParam1;
						break;
					case EffectID.RECEIVE_DAMAGE_UP_RATE:					// 被ダメージ増加
						effectDataMixReceive.receiveDamageRateUp += hitTeam.mCommonEffectList[i].mParam1;
						break;
					case EffectID.RECEIVE_DAMAGE_CUT_RATE:					// 被ダメージ減少
						// Same multiplicative stacking as the give-side cuts: 0.3 and 0.3 give 1 -
						// (0.7 * 0.7) = 0.51.
						effectDataMixReceive.damageCutRate = 1.0f - (( 1.0f - effectDataMixReceive.damageCutRate ) * ( 1.0f - hitTeam.mCommonEffectList[i].mParam1 )) ;
						break;
					case EffectID.RECEIVE_DAMAGE_CUT_RATE_BY_VEC:			// ベクトルノルムによる被ダメージ減少
						// Vector-based cuts, ice damage and through damage take effect only for
						// the ATTACK command; for any other command the entry is skipped.
						if ( commandId != CommandID.ATTACK )
						{
							continue;
						}
						effectDataMixReceive.damageVecCutRate = 1.0f - (( 1.0f - effectDataMixReceive.damageVecCutRate ) * ( 1.0f - hitTeam.mCommonEffectList[i].mParam1 )) ;
						break;
					case EffectID.FALL_ICE_CRACK:							// 氷地形ダメージ制御
						if ( commandId != CommandID.ATTACK )
						{
							continue;
						}
						// This is assigned, not summed, so with several ice entries the last one
						// in list order wins.
						effectDataMixReceive.iceDamageRate = hitTeam.mCommonEffectList[i].mParam1;
						break;
					case EffectID.THROUGH_DAMAGE:							// ダメージ貫通
						if ( commandId != CommandID.ATTACK )
						{
							continue;
						}
						effectDataMixReceive.throughDamage = true;
						break;
					case EffectID.INVALID_SHIELD_BREAK:						// ★v4ミックス：シールドブレイク無効化
						if ( hitTeam.mCommonEffectList[i].mParam1 > 0 )
						{
							effectDataMixReceive.invalidShieldBreak = true;
						}
						break;
					case EffectID.REINFORCE_SHIELD:							// 固定シールドを強化（攻撃２回に対する１回の回避⇒２回に対する２回の回避に変更する）
						effectDataMixReceive.reinforceShield = true;
						break;
					case EffectID.REVERSE_ATTACK_PARAM:						// 攻撃力に影響を与えるパラメータをリバースする★v6.4
						effectDataMixReceive.reverseAttackParam = true;
						break;
					case EffectID.REVERSE_DAMAGE_VEC_ME:					// 自チームはダメージベクトルを受けた時に反転させる
					case EffectID.REVERSE_DAMAGE_VEC_OTHER:					// 他チームはダメージベクトルを受けた時に反転させる
						// Both reverse-vector ids act only when attacker and hit team differ; hits
						// from the own team are never reversed here.
						if ( hitTeam.TeamId != giveTeam.TeamId )
						{
							effectDataMixReceive.reverseDamageVec = true;
						}
						break;
				
					default:
						break;
					}
				}
			}

			return effectDataMixReceive;
		}


		// 耐性アップエフェクト情報を取得
		EffectMixResist GetEffectMixResist( TeamCtrl team, Player player )
		{
			// A fresh result per call; the sums below start from it and are capped afterwards.
			EffectMixResist resistMix = new EffectMixResist();

			mExclEffectList.Clear();

			// team is read without a null check, so callers must pass a team.
			int listCnt = team.mCommonEffectList.Count;
			UInt64 userId = 0;

			if ( player != null )
			{
				userId = player.UserId;
			}

			for ( int i=0; i<listCnt; ++i )
			{
				// ユーザーIDチェック
				if ( IsReceiveMixEffect( userId, team.mCommonEffectList[i] ) )
				{
					bool isOK = false;

					// 排他的に利用しているエフェクトばチェック
					mExclEffectList = IsAlreadyUseExclusiveEffect( mExclEffectList, team.mCommonEffectList[i], out isOK );

					if ( isOK )
					{
						switch ( team.mCommonEffectList[i].mEffectId )
						{
						case EffectID.RESIST_PARALYSIS:							// 痺れ耐性
							resistMix.paralysisResist += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.RESIST_POISON:							// 毒耐性
							resistMix.poisonResist += team.mCommonEffectList[i].mParam1;
							break;
						case EffectID.RESIST_ICE_CRACK:							// 氷割れ耐性
							resistMix.iceCrackResist += team.mCommonEffectList[i].mParam1;
							break;
						default:
							break;
						}
					}
				}
			}

			// 耐性値調整
			if ( resistMix.paralysisResist > 1.0f )
			{
				resistMix.paralysisResist = 1.0f;
			}

			if ( resistMix.poisonResist > 1.0f )
			{
				resistMix.poisonResist = 1.0f;
			}

			if ( resistMix.iceCrackResist > 1.0f )
			{
				resistMix.iceCrackResist = 1.0f;
			}
			return resistMix;
		}


		// 移動時に影響を受けるエフェクト情報を取得
		EffectMixMove GetEffectMixMove( TeamCtrl team )
		{
			// The defaults set below leave movement unchanged: zero extra acceleration and
			// multipliers of 1.
			EffectMixMove effectDataMixMove = new EffectMixMove();

			mExclEffectList.Clear();

			effectDataMixMove.addAccel           = 0.0d;     // 車体に与えられる追加の加速度
			effectDataMixMove.brakePower         = 1.0d;     // ブレーキの倍率
			effectDataMixMove.mulAttenuationRate = 1.0d;     // 摩擦減衰の倍率
			effectDataMixMove.damageStopFlg      = false;    // ダメージ進行停止フラグ

			// 移動判定
			if ( !IsAccel(team) )
			{
				// When the team is not accelerating or not in PLAY_QUEST, the neutral defaults are
				// returned and no move effect is read.
				return effectDataMixMove;
			}

			// クエスト中以外は何もしない
			if ( team.MyState != TeamState.PLAY_QUEST )
			{
				return effectDataMixMove;
			}

			// Move effects come from mMoveEffectList, not the common list, and are not filtered by
			// user.
			int listCnt = team.mMoveEffectList.Count;

			for ( int i=0; i<listCnt; ++i )
			{
				bool isOK = false;

				// 排他的に利用しているエフェクトばチェック
				mExclEffectList = IsAlreadyUseExclusiveEffect( mExclEffectList, team.mMoveEffectList[i], out isOK );

				if ( isOK )
				{
					EffectData data = team.mMoveEffectList[i];

					TeamCtrl effectTeam = null;

					// mRefEffectIndex 0 means the effect is measured from the own team; any other
					// value uses the team that set the effect, looked up by mSetTeamId.
					switch ( data.mRefEffectIndex )
					{
					case 0:			// 自分のチーム
						effectTeam = team;
						break;
					default:		// ターゲットのチーム
						effectTeam = GetTeam( data.mSetTeamId );
						break;
					}

					switch ( data.mEffectId )
					{
					// All four acceleration ids simply add mParam1, so a negative parameter slows
					// the vehicle.
					case EffectID.ACCEL:								// 加速を増減
					case EffectID.DAMAGE_STOP_DECREASE_ACCEL:			// スキル発動中は徐々に減速
					case EffectID.DAMAGE_UP_ACCEL_DECREASE:				// ダメージが蓄積しているほど加速度が低下していくエフェクト（加速値減少）
					case EffectID.DAMAGE_UP_ACCEL_DECREASE_POINT:		// ダメージが蓄積しているほど加速度が低下していくエフェクト（加速値減少ポイント）
						effectDataMixMove.addAccel += data.mParam1;
						break;
					case EffectID.BRAKE_POWER:							// ブレーキの効き具合を変更
						// Brake factors multiply: 0.5 and 0.8 give 0.4. mulAttenuationRate is
						// never changed in this loop and keeps its default.
						effectDataMixMove.brakePower *= data.mParam1;
						break;
					case EffectID.DAMAGE_STOP:							// 減速停止エフェクト
						effectDataMixMove.damageStopFlg = true;
						break;
					case EffectID.ATTRACT:								// 相手がなんか引き寄せられる
						// The sign of the added acceleration depends on where effectTeam stands
						// relative to the target team, as computed by ReflectAttractEffect.
						effectDataMixMove.addAccel += ReflectAttractEffect( effectTeam, data.mParam1, data.mTargetTeamId );
						break;
					case EffectID.PULL_AWAY:							// 相手がなんか引き離される
						effectDataMixMove.addAccel += ReflectPullAwayEffect( effectTeam, data.mParam1, data.mTargetTeamId );
						break;
					case EffectID.UNIQUE_COMMAND_DESPERATE:
						// The DESPERATE id adds acceleration only when the entry also belongs to
						// the DESPERATE group.
						if ( data.EffectGroupId == EffectGroupID.DESPERATE ) // 乾坤一擲
						{
							effectDataMixMove.addAccel += data.mParam1;
						}
						break;
					}
				}
			}

			return effectDataMixMove;
		}

		/// <summary>
		/// Sums extra hit-area width for a command from the team's common effects that reach this
		/// player.
		/// </summary>
		public EffectMixScale GetEffectMixScale( TeamCtrl team, Player player, CommandID commandId = CommandID.NONE )
		{
			EffectMixScale effectMix = new EffectMixScale();

			// Commands whose area is created at the attack point get no scaling; this exit happens
			// before mExclEffectList is cleared.
			if ( commandId != CommandID.NONE && MstCommandData.Instance.GetData( commandId ).CreateAreaType == CreateAreaType.ATTACK_POINT )
			{
				return effectMix;
			}

			mExclEffectList.Clear();

			UInt64 userId = 0;

			if ( player != null )
			{
				userId = player.UserId;
			}

			int listCnt = team.mCommonEffectList.Count;

			for ( int i=0; i<listCnt; ++i )
			{
				// ユーザーIDチェック
				if ( IsReceiveMixEffect( userId, team.mCommonEffectList[i] ) )
				{
					bool isOK = false;

					// 排他的に利用しているエフェクトばチェック
					mExclEffectList = IsAlreadyUseExclusiveEffect( mExclEffectList, team.mCommonEffectList[i], out isOK );

					if ( isOK )
					{
						switch ( team.mCommonEffectList[i].EffectId )
						{
						case EffectID.ADD_CMD_HIT_SCALE_X:			// コマンド攻撃判定のX軸方向のサイズを変更する
							// Width is added only for commands that IsUniqueCommand accepts; other
							// commands leave addHitScaleX untouched.
							if ( IsUniqueCommand(commandId) )
							{
								effectMix.addHitScaleX += team.mCommonEffectList[i].mParam1;
							}
							break;
						default:
							break;
						}
					}
				}
			}

			return effectMix;
		}

		/// <summary>
		/// Returns power with a sign chosen from the X gap between team and target: team at 100 and
		/// target at 80 give a gap of 20 &gt; 0, so -power is returned; an equal or negative gap
		/// keeps power as is.
		/// </summary>
		double ReflectAttractEffect( TeamCtrl team, float power, UInt64 targetTeamId )
		{
			TeamCtrl targetTeam = GetTeam( targetTeamId );

			if ( team.mVehicle.mPosition.X - targetTeam.mVehicle.mPosition.X > 0.0d ) // 効果対象の方が背後にいるとき
			{
				power = -power;
			}
			else // 効果対象の方が前にいるとき
			{
				power = power;
			}

			return power;
		}

		/// <summary>
		/// The mirror of ReflectAttractEffect: a positive X gap keeps power and a zero or negative
		/// gap flips it, so the push acts the opposite way.
		/// </summary>
		double ReflectPullAwayEffect( TeamCtrl team, float power, UInt64 targetTeamId )
		{
			TeamCtrl targetTeam = GetTeam( targetTeamId );

			if ( team.mVehicle.mPosition.X - targetTeam.mVehicle.mPosition.X > 0.0d ) // 効果対象の方が背後にいるとき
			{
				power = power;
			}
			else
			{
				power = -power;
			}

			return power;
		}

		/// <summary>
		/// Chooses the sign exactly as ReflectPullAwayEffect does.
		/// </summary>
		double ReflectBlowingAwayEffect( TeamCtrl team, float power, UInt64 targetTeamId )
		{
			TeamCtrl targetTeam = GetTeam( targetTeamId );

			if ( team.mVehicle.mPosition.X - targetTeam.mVehicle.mPosition.X > 0.0d ) // 効果対象の方が背後にいるとき
			{
				power = power;
			}
			else // 効果対象の方が前にいるとき
			{
				power = -power;
			}

			return power;
		}




		// グループIDからエフェクトを取得
		protected EffectData GetEffect(TeamCtrl team, EffectGroupID groupId, Player player = null)
		{
			// The common list is searched before the move list, and the first match is returned;
			// with no player any user's entry matches.
			int listCnt = team.mCommonEffectList.Count;

			for ( int i=0; i<listCnt; ++i )
			{
				if ( team.mCommonEffectList[i].mEffectGroupId == groupId )
				{
					if ( player == null )
					{
						return team.mCommonEffectList[i];
					}
					else if ( team.mCommonEffectList[i].mUserId == player.UserId )
					{
						return team.mCommonEffectList[i];
					}
				}
			}

			listCnt = team.mMoveEffectList.Count;

			for ( int i=0; i<listCnt; ++i )
			{
				if ( team.mMoveEffectList[i].mEffectGroupId == groupId )
				{
					if ( player == null )
					{
						return team.mMoveEffectList[i];
					}
					else if ( team.mMoveEffectList[i].mUserId == player.UserId )
					{
						return team.mMoveEffectList[i];
					}
				}
			}

			// null means no entry in either list has the group for this player.
			return null;
		}

		// EffectDataから付与時の能力IDを取得
		public AbilityID GetAbilityIdFromEffectData( TeamCtrl team, EffectData effect )
		{
			// アビリティ起因でなければ、発動できない
			if ( effect.mAbilityNumber == 0 )
			{
				return AbilityID.NONE;
			}

			// The ability is resolved through the player who set the effect, looked up in the
			// setting team by mSetUserId.
			Player player = GetTeam( effect.mSetTeamId ).GetPlayer( effect.mSetUserId );
			// プレイヤーが見つかったとき
			if ( player != null )
			{
				return player.GetAbilityId( effect.mAbilityNumber );
			}
			// angel対策
			Log ( LogLevel.WARN, "[GetAbilityIdFromEffectData]player is null.effectGroupId[{0}], effectId[{1}], abilityNum[{2}]",
				effect.EffectGroupId, effect.EffectId, effect.AbilityNumber );

			return AbilityID.NONE;
		}

		protected void SetEffectResult( Room.Event.EventEffectResult effectResultData )
		{
			// A negative index means SearchAndSet stored nothing, and then nothing is queued.
			int index = SearchAndSet( mEffectResultArray, effectResultData );

			if ( index >= 0 )
			{
				// The element stored in the array is queued, not the argument itself.
				mEffectResultList.Add(mEffectResultArray[ index ]);
			}
		}

		// エフェクト取得時のユーザーIDを確認
		bool IsReceiveMixEffect( UInt64 userId, EffectData data )
		{
			// ユーザーIDセットがない場合は、無条件に対象
			if ( data.mUserId == 0 )
			{
				// An entry with no user id applies to every user in the team.
				return true;
			}

			// ユーザーIDが一致したとき
			if ( data.mUserId == userId )
			{
				return true;
			}

			// それ以外の場合
			return false;
		}

		// エフェクトの排他使用が用いているエフェクトかを判定する
		// すでに一個使っているとき：falseを返す
		// その他：true
		List<EffectGroupExclusive> IsAlreadyUseExclusiveEffect( List<EffectGroupExclusive> list, EffectData data, out bool isOK )
		{
			// Entries without the exclusive flag always pass and are not recorded.
			isOK = true;

			// 排他フラグがセットされていないとき、何もしない
			if ( !data.mExclusiveFlg )
			{
				return list;
			}

			// A null list is replaced by a new one, which is why callers assign the returned list
			// back.
			if ( list == null )
			{
				list = new List<EffectGroupExclusive>();
			}

			for ( int i=0; i<list.Count; ++i )
			{
				// Example: two exclusive entries with group G and effect E, the first passes and
				// the second is refused; an exclusive entry with group G and effect F still
				// passes.
				if ( list[i].groupId == data.mEffectGroupId && list[i].id == data.mEffectId  )
				{
					isOK = false;
					return list;
				}
			}

			// falseのとき登録しない
			list.Add( new EffectGroupExclusive{ groupId = data.EffectGroupId, id = data.EffectId } );

			return list;
		}

		/// <summary>
		/// True when either list holds an entry of the group; with no player any user matches,
		/// otherwise only that player's entries count.
		/// </summary>
		public bool IsEffectGroup( TeamCtrl team, EffectGroupID groupId, Player player = null )
		{
			// かけられたエフェクトにグループIDがあれば true
			foreach ( EffectData data in team.mCommonEffectList )
			{
				if ( data.mEffectGroupId == groupId )
				{
					if ( player == null )
					{
						return true;
					}
					else if ( data.mUserId == player.UserId )
					{
						return true;
					}
				}
			}

			// かけられた移動エフェクトにグループIDがあれば true
			foreach ( EffectData data in team.mMoveEffectList )
			{
				if ( data.mEffectGroupId == groupId )
				{
					if ( player == null )
					{
						return true;
					}
					else if ( data.mUserId == player.UserId )
					{
						return true;
					}
				}
			}


			return false;
		}


		bool IsEffectGroupWithSetUserId( TeamCtrl team, EffectGroupID groupId, UInt64 setUserId, byte abilityNumber = 0, UInt64 targetTeamId = 0 )
		{
			// A set-user id of 0 never matches, even if entries carry 0.
			if ( setUserId == 0 )
			{
				return false;
			}

			// かけられたエフェクトにグループIDがあれば true
			foreach ( EffectData data in team.mCommonEffectList )
			{
				if ( data.mEffectGroupId == groupId && data.mSetUserId == setUserId )
				{
					// abilityNumber 0 and targetTeamId 0 act as wildcards, so only the filters
					// given non-zero values narrow the search.
					if ( abilityNumber == 0 || data.mAbilityNumber == abilityNumber )
					{
						if ( targetTeamId == 0 || data.mTargetTeamId == targetTeamId )
						{
							return true;
						}
					}
				}
			}

			// かけられた移動エフェクトにグループIDがあれば true
			foreach ( EffectData data in team.mMoveEffectList )
			{
				if ( data.mEffectGroupId == groupId && data.mSetUserId == setUserId )
				{
					if ( abilityNumber == 0 || data.mAbilityNumber == abilityNumber )
					{
						if ( targetTeamId == 0 || data.mTargetTeamId == targetTeamId )
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks both lists for any entry of the given type.
		/// </summary>
		public bool IsEffectType( TeamCtrl team, EffectType type )
		{
			int cnt = team.mCommonEffectList.Count;

			for ( int i=0; i<cnt; ++i )
			{
				if ( team.mCommonEffectList[i].mEffectType == type )
				{
					return true;
				}
			}

			cnt = team.mMoveEffectList.Count;

			for ( int i=0; i<cnt; ++i )
			{
				if ( team.mMoveEffectList[i].mEffectType == type )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks both lists for any entry with the given effect id.
		/// </summary>
		public bool IsEffect( TeamCtrl team, EffectID effectId )
		{
			int cnt = team.mCommonEffectList.Count;

			for ( int i=0; i<cnt; ++i )
			{
				if ( team.mCommonEffectList[i].mEffectId == effectId )
				{
					return true;
				}
			}

			cnt = team.mMoveEffectList.Count;

			for ( int i=0; i<cnt; ++i )
			{
				if ( team.mMoveEffectList[i].mEffectId == effectId )
				{
					return true;
				}
			}

			return false;
		}

		EffectSetData CheckAndSetResist( EffectSetData data, TeamCtrl team )
		{
			// With no player, only resistances set for the whole team (user id 0) count.
			EffectMixResist effectMixResist = GetEffectMixResist( team, null );

			switch ( data.effectId )
			{
			case EffectID.FALL_POISON:
				// The countdown shrinks by the resistance and is truncated: 3000 ms with 0.25
				// poison resistance becomes 2250 ms.
				data.countdownMs = (int)( data.countdownMs * (1.0f - effectMixResist.poisonResist ) );
				break;
			case EffectID.FALL_DAMAGE:
				data.countdownMs = (int)( data.countdownMs * (1.0f - effectMixResist.paralysisResist ) );
				break;
			case EffectID.FALL_ICE_CRACK:
				data.countdownMs = (int)( data.countdownMs * (1.0f - effectMixResist.iceCrackResist ) );
				break;
			default:
				break;
			}

			return data;
		}

		void PoisonEffectProcess( TeamCtrl myTeam, EffectData effectData, int countMs )
		{
			// mParam1 holds the time gathered so far and mParam2 the damage per pulse; when no
			// full pulse is reached, the time is kept for the next call.
			effectData.mParam1 += countMs;
			int sumMs         = (int)effectData.mParam1;
			int oneDamage     = (int)Math.Round( effectData.mParam2, MidpointRounding.AwayFromZero );
			// Example with a 1000 ms interval: 700 ms stored plus 500 ms gives 1200, so one hit
			// with 200 ms carried over.
			int hitCnt        = sumMs / GameParameters.Instance.PoisonOneDamageCountMs;
			int remainMs      = sumMs % GameParameters.Instance.PoisonOneDamageCountMs;

			if ( hitCnt > 0 )
			{
				mPoisonResData.Clear();

				ResultTeamInfo resInfo = GetAndSetTeamInfo( mPoisonResData, myTeam.TeamId );
				ResultDamageInfo resDamage = resInfo.GetDamageInfo( effectData.mSetTeamId );

				// Only the leftover below one interval is kept, so all full intervals are paid out
				// in this single result.
				effectData.mParam1 = remainMs;
				resDamage.damage = hitCnt * oneDamage;
				// At least 1 damage is dealt, even when the per-pulse value rounds to 0 or below.
				if ( resDamage.damage <= 0 )
				{
					resDamage.damage = 1;
				}

				ExecutionReflectionProcess( myTeam, null, mPoisonResData, null, null, effectData );

				// 演出リストに追加
				CallbackEffectExecution( effectData, myTeam, mPoisonResData );
			}
		}

		void RegeneEffectProcess( TeamCtrl myTeam, EffectData effectData, int countMs )
		{
			effectData.mParam2 += countMs;

			// Here mParam2 gathers time and mParam1 is the heal amount, the reverse of poison; the
			// strict test means exactly one interval does not yet heal.
			if ( effectData.mParam2 / GameParameters.Instance.RegeneOneHealCountMs > 1.0f )
			{
				mPoisonResData.Clear();

				ResultTeamInfo resInfo = GetAndSetTeamInfo( mPoisonResData, myTeam.TeamId );
				ResultDamageInfo resDamage = resInfo.GetDamageInfo( effectData.mSetTeamId );

				// Example with a 1000 ms interval: 2500 ms gives one heal and keeps 500 ms, so
				// extra whole intervals are dropped rather than healed.
				int remainMs = (int)( effectData.mParam2 % GameParameters.Instance.RegeneOneHealCountMs );

				// The heal is truncated to short and raised to at least 1.
				resDamage.heal = (short)effectData.mParam1;
				if ( resDamage.heal <= 0 )
				{
					resDamage.heal = 1;
				}

				// 剰余は１パルス分制限
				effectData.mParam2 = remainMs;

				ExecutionReflectionProcess( myTeam, null, mPoisonResData, null, null, effectData );

				// 演出リストに追加
				CallbackEffectExecution( effectData, myTeam, mPoisonResData );
			}
		}

		void FireBoostEffectProcess( TeamCtrl myTeam, EffectData effectData )
		{
			//ファイアブーストは着弾の直前に強制的にゲージを100%にしなければならない。
			Player player = myTeam.GetPlayer( effectData.mSetUserId );

			// The reuse counters are raised on every call, even before the position test below
			// lets the effect end.
			player.mAllCommandReuseCounterMs = 100000;	// 100%回復の為、ここだけ特殊な回復
			player.mMaxAllCommandReuseCounterMs = 100000;
			
			// The effect continues until the vehicle comes within three quarters of a vehicle
			// length behind the treasure vehicle's X.
			if ( myTeam.mVehicle.mPosition.X < TreasureTeam.mVehicle.mPosition.X - CommonMethods.TOROKKO_SIZE.X * 0.75 )
			{
				return;
			}

			// A zero countdown and cleared passive flag end the effect; the counters are then
			// reset to the FIRE_BOOST command's full cool time.
			effectData.mCountdownMs = 0;
			effectData.mPassiveFlg = false;

			MstCommandInfo firebooData = MstCommandData.Instance.GetData( CommandID.FIRE_BOOST );
			player.mAllCommandReuseCounterMs = firebooData.AllCoolTimeMs;
			player.mMaxAllCommandReuseCounterMs = player.mAllCommandReuseCounterMs;
		}

		void ManipulateEffectProcess( TeamCtrl myTeam, EffectData effectData )
		{
			// 新しい着弾位置からクエスト終了位置の半分の距離
			if ( effectData.mParam1 > 0 )
			{
				if ( myTeam.mVehicle.mPosition.X < TreasureTeam.mVehicle.mPosition.X - CommonMethods.TOROKKO_SIZE.X * 0.5 )
				{
					return;
				}
			}
			else if ( effectData.mParam1 < 0 )
			{
				if ( myTeam.mVehicle.mPosition.X > TreasureTeam.mVehicle.mPosition.X + CommonMethods.TOROKKO_SIZE.X * 0.5 )
				{
					return;
				}
			}


			effectData.mCountdownMs = 0;
			effectData.mPassiveFlg = false;
		}

		// シールド中の被ダメージ
		void CrackShieldEffectProcess( TeamCtrl myTeam, EffectData effectData )
		{
			// GetAndSetTeamInfo supplies the result entry for this team in the shared buffer, into
			// which the removals are queued.
			mPoisonResData.Clear();
			ResultTeamInfo resTeamInfo = GetAndSetTeamInfo( mPoisonResData, myTeam.TeamId );

			// シールドタイプのエフェクトを全削除
			resTeamInfo.removeEffectList.AddRange( myTeam.mCommonEffectList.Where( (a) => a.EffectType == EffectType.SHIELD ).Select( (a) => new RemoveEffectInfo(){ effectIndex = a.mEffectIndex, removeType = eRemoveType.NATURE } ) ); 
			// Reflection and the callback run only when at least one shield entry was queued for
			// removal.
			if ( resTeamInfo.removeEffectList.Count > 0 )
			{
				ExecutionReflectionProcess( myTeam, null, mPoisonResData, null, null, null );

				// 演出リストに追加
				CallbackEffectExecution( effectData, myTeam, mPoisonResData );
			}
		}


		/// <summary>
		/// Does nothing in this class; a derived class can override it to react to each applied
		/// effect result.
		/// </summary>
		protected virtual void CallbackEffectExecution(EffectData effectData, TeamCtrl myTeam, CommandResultBaseData data) { }


		/// <summary>
		/// Recomputes mMaxHP for every team in mTeamCtrlList.
		/// </summary>
		void UpdateHpParam()
		{
			int teamCnt = mTeamCtrlList.Count;

			for ( int i=0; i<teamCnt; i++ )
			{
				SetHpParamTeam( mTeamCtrlList[i] );
			}
		}

		void SetHpParamTeam( TeamCtrl team )
		{
			// Each player's HP is scaled by its own max-HP effects: HP 1000 with +0.2 and -0.05
			// adds 1150.
			float maxHp = 0;
			int playerCnt = team.mPlayerList.Count;

			for ( int i=0; i<playerCnt; ++i )
			{
				float attEffect = 0;
				float defEffect = 0;

				int effCnt = team.mCommonEffectList.Count;
				for ( int j=0; j<effCnt; ++j )
				{
					// ユーザーごとっぽいので・・・
					if ( team.mCommonEffectList[j].UserId != team.mPlayerList[i].UserId )
					{
						continue;
					}

					switch ( team.mCommonEffectList[j].mEffectId )
					{
					case EffectID.USER_MAX_HP_UP_RATE:	// Maxのみ効果のHP上昇
						attEffect += team.mCommonEffectList[j].mParam1;
						break;
					case EffectID.USER_MAX_HP_DOWN_RATE: // Maxのみ効果のHP減少
						defEffect += team.mCommonEffectList[j].mParam1;
						break;
					default:
						break;
					}
				}

				maxHp += team.mPlayerList[i].HP * (1.0f + (attEffect - defEffect));
			}

			// The sum is truncated to int when stored.
			team.mMaxHP = (int)maxHp;
		}

	}
}
