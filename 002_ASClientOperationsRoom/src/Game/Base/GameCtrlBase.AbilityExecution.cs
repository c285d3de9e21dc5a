/*
 * Turns the abilities that players have equipped into battle effects, in one of two ways: by
 * filling an EffectResultBaseData with effects to add, or by adding and removing effects on a team
 * directly. The handlers for low HP, status ailment, treasure pickup, restart and goal distance
 * walk each player's ability list and build at most one EffectSetData per ability. Each one they
 * build goes through GetAndSetTeamInfo and SetAddEffectData into the result entry for that team.
 * AbilityExecutionStart adds start-of-attack effects straight away. AbilityExecutionMonitoring
 * re-checks its conditions across mTeamCtrlList and lets CheckAbility switch each effect on or
 * off. Nearly every add is guarded by IsEffectGroupWithSetUserId, keyed by effect group, setting
 * user, ability number and target team; AbilityExecutionStart is the exception.
 */
using System;

using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
	public partial class GameCtrlBase : ReuseObject
	{
		#region 能力処理（リザルト依存系）

		// 自分s mPlayerはリストアップされてるだけ。
		protected void AbilityExecutionWhenMyHpNotGreaterThan25Rate(EffectResultBaseData resultData, TeamCtrl myTeam)
		{

			// Low-HP trigger for myTeam: every player on the team is scanned, not only one player,
			// and nothing here reads HP. The method only maps the five matching ability ids to
			// effect data and collects the effects into resultData.
			foreach (Player player in myTeam.mPlayerList)
			{

				// Each ability is handled on its own, so a player holding two matching abilities
				// can add two effects in a single call.
				foreach (AbilityData abilityData in player.mAbilityList)
				{

					// If no case replaces this default instance, the effectId check after the
					// switch compares its effectId with EffectID.NONE to decide that nothing is
					// added.
					EffectSetData effectSetData = new EffectSetData();

					// Every case first calls IsEffectGroupWithSetUserId with this player's user
					// id, ability number and target team 0. If that group is already registered,
					// effectSetData stays at its default, so a repeated trigger while the effect
					// is active adds no second copy.
					switch (abilityData.mAbilityId)
					{

						// 攻撃力ドーピン(自HP25%以下) effectID 19 ４人
						case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_MY_HP_25_RATE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									effectId = EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.15f,
								};
							}
							// Timed cases such as this one use passiveFlg false with countdownMs
							// 30000 (30 s); passive cases use passiveFlg true with countdownMs 0.
							break;

						// 防御力アップ(自HP25%以下) effectID 28 ４人
						case AbilityID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
									param1 = 0.15f,
								};
							}
							break;

						// 被ダメージ減(自HP25%以下)  effectID 22 ４人
						case AbilityID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.15f,
								};
							}
							break;

						// 機動力アップ(自HP25%以下)  effectID 32 ４人
						case AbilityID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
								};
							}
							// The mobility and regeneration cases set no param1, so they carry
							// whatever EffectSetData holds by default for that field.
							break;

						// 体力再生(自HP25%以下)  effectID 52 ４人
						case AbilityID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
								};
							}
							break;
					}

					// Only a case that built new data passes this check. The team entry is fetched
					// from resultData by myTeam.TeamId for each added effect, so effects from
					// several players and abilities all go through the same team id.
					if (effectSetData.effectId != EffectID.NONE)
					{
						EffectResultTeamInfo teamInfo = GetAndSetTeamInfo(resultData, myTeam.TeamId);
						SetAddEffectData(effectSetData, teamInfo);
					}
				}
			}
		}

		//---------------------------------------------------------------------------
		// 自分sの状態異常付与で発動する能力
		//---------------------------------------------------------------------------
		protected void AbilityExecutionWhenGetStatusAilment(EffectResultBaseData resultData, TeamCtrl myTeam)
		{

			// Status-ailment trigger for myTeam, with the same loop shape as the low-HP handler
			// but param1 0.1 for the strength and defense cases.
			foreach (Player player in myTeam.mPlayerList)
			{

				foreach (AbilityData abilityData in player.mAbilityList)
				{

					EffectSetData effectSetData = new EffectSetData();

					// The defense-up ability here registers under the
					// CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P group, and ignore-defense
					// registers under
					// CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P. Each therefore
					// shares its duplicate check with any other ability that uses that group with
					// the same user id and ability number.
					switch (abilityData.mAbilityId)
					{

						// 攻撃力ドーピン(状態異常時) effectID 19 ４人
						case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_GET_STATUS_AILMENT_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									effectId = EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.1f,
								};
							}
							break;

						// 防御力アップ(状態異常時) effectID 22 ４人
						case AbilityID.CHARM_DEFENSE_UP_WHEN_GET_STATUS_AILMENT_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.1f,
								};
							}
							break;

						// 防御無視(状態異常時)  effectID 47 ４人
						case AbilityID.CHARM_IGNORE_DEFENSE_WHEN_GET_STATUS_AILMENT_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P,
									effectId = EffectID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.15f,
								};
							}
							break;
					}

					// Nothing is added when the switch built nothing, for example when the group
					// was already present.
					if (effectSetData.effectId != EffectID.NONE)
					{
						EffectResultTeamInfo teamInfo = GetAndSetTeamInfo(resultData, myTeam.TeamId);
						SetAddEffectData(effectSetData, teamInfo);
					}
				}
			}
		}

		// 宝を取得時
		protected void AbilityExecutionWhenGetTreasure(EffectResultBaseData resultData, TeamCtrl myTeam)
		{

			// Treasure-pickup trigger for myTeam, covering six abilities. Each reuses a group and
			// effect id pair that the low-HP and status-ailment handlers also use, so an effect
			// already active from one of those handlers blocks this one when user id and ability
			// number match.
			foreach (Player player in myTeam.mPlayerList)
			{

				foreach (AbilityData abilityData in player.mAbilityList)
				{

					EffectSetData effectSetData = new EffectSetData();

					// The strength and ignore-defense cases are timed (30000 ms). Defense-up,
					// mobility and regeneration are passive with countdownMs 0; damage reduction
					// is timed.
					switch (abilityData.mAbilityId)
					{

						// 攻撃上昇UP（宝所持時 effectID 19 ４人
						case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_MY_TEAM_GET_TREASURE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									effectId = EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.1f,
								};
							}
							break;

						// 防御力アップ(宝所持時 effectID 28 ４人
						case AbilityID.CHARM_DEFENSE_UP_WHEN_MY_TEAM_GET_TREASURE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
									param1 = 0.1f,
								};
							}
							break;

						// 被ダメージ減(宝所持時)  effectID 22 ４人
						case AbilityID.CHARM_DAMAGE_REDUCTION_WHEN_MY_TEAM_GET_TREASURE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.1f,
								};
							}
							break;

						// 機動力アップ(宝所持時)  effectID 32 ４人
						case AbilityID.CHARM_MOB_POWER_UP_WHEN_MY_TEAM_GET_TREASURE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
								};
							}
							break;

						// 体力再生(宝所持時)  effectID 52 ４人
						case AbilityID.CHARM_REGENERATION_WHEN_MY_TEAM_GET_TREASURE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
								};
							}
							break;

						// 防御無視(宝所持時)  effectID 47 ４人
						case AbilityID.CHARM_IGNORE_DEFENSE_WHEN_GET_TREASURE_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P,
									effectId = EffectID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.15f,
								};
							}
							break;
					}

					// The same add step as in the other result-based handlers: an EffectSetData
					// left at its default is dropped here.
					if (effectSetData.effectId != EffectID.NONE)
					{
						EffectResultTeamInfo teamInfo = GetAndSetTeamInfo(resultData, myTeam.TeamId);
						SetAddEffectData(effectSetData, teamInfo);
					}
				}
			}
		}

		// 灰になって再開
		protected void AbilityExecutionWhenRestart(EffectResultBaseData resultData, TeamCtrl myTeam)
		{

			// Restart trigger for myTeam, mapping seven abilities to effects. Three more ids from
			// other triggers are listed only so that they fall through to nothing.
			foreach (Player player in myTeam.mPlayerList)
			{

				foreach (AbilityData abilityData in player.mAbilityList)
				{

					EffectSetData effectSetData = new EffectSetData();

					switch (abilityData.mAbilityId)
					{

						// 落とし物ドロップ(灰になった時) effectID 45 ４人
						case AbilityID.CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P,
									effectId = EffectID.CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
								};
							}
							// The drop-item case sets passiveFlg true and no countdownMs or
							// param1. AbilityExecutionStart also adds this same group and effect
							// pair for the same ability.
							break;

						// 攻撃力ドーピン(灰になった時) effectID 19  ４人
						case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									effectId = EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.1f,
								};
							}
							break;

						// 防御力アップ(灰になった時) effectID 28 ４人
						case AbilityID.CHARM_DEFENSE_UP_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
									param1 = 0.1f,
								};
							}
							break;

						// 被ダメージ減(灰になった時)  effectID 22 ４人
						case AbilityID.CHARM_DAMAGE_REDUCTION_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.1f,
								};
							}
							break;

						// 機動力アップ(灰になった時)  effectID 32 ４人
						case AbilityID.CHARM_MOB_POWER_UP_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
								};
							}
							break;

						// 体力再生(灰になった時)  effectID 52 ４人
						case AbilityID.CHARM_REGENERATION_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P,
									effectId = EffectID.CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									countdownMs = 0,
								};
							}
							break;

						// 防御無視(灰になった時)  effectID 47 ４人
						case AbilityID.CHARM_IGNORE_DEFENSE_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P,
									effectId = EffectID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = false,
									countdownMs = 30000,
									param1 = 0.15f,
								};
							}
							break;

						// 能力封印防止(灰になった時) effectID 28 ４人
						case AbilityID.CHARM_UNSEAL_ABILITY_WHEN_REBORN_ASH_4P:

							// 効果グループがいない場合
							if (!IsEffectGroupWithSetUserId(myTeam, EffectGroupID.CHARM_BLOCK_ABILITY_WHEN_REBORN_ASH_4P, player.UserId, abilityData.mAbilityNumber, 0))
							{
								// エフェクトデータを詰める
								effectSetData = new EffectSetData()
								{
									effectGroupId = EffectGroupID.CHARM_BLOCK_ABILITY_WHEN_REBORN_ASH_4P,
									effectId = EffectID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P,
									setTeamId = myTeam.TeamId,
									setUserId = player.UserId,
									abilityNumber = abilityData.mAbilityNumber,
									passiveFlg = true,
									param1 = 0.5f,
								};
							}
							// The unseal ability registers under group
							// CHARM_BLOCK_ABILITY_WHEN_REBORN_ASH_4P with effect id
							// CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P and param1 0.5, which is the
							// same pairing that AbilityExecutionStart adds for this ability.
							break;

						// These three ids belong to the status-ailment and treasure handlers.
						// Listing them here only ends the switch with effectSetData unchanged, so
						// nothing is added for them on restart.
						case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_GET_STATUS_AILMENT_4P:
						case AbilityID.CHARM_DEFENSE_UP_WHEN_GET_STATUS_AILMENT_4P:
						case AbilityID.CHARM_IGNORE_DEFENSE_WHEN_GET_TREASURE_4P:
							break;
					}

					// Each effect that was built is added to the resultData entry for
					// myTeam.TeamId.
					if (effectSetData.effectId != EffectID.NONE)
					{
						EffectResultTeamInfo teamInfo = GetAndSetTeamInfo(resultData, myTeam.TeamId);
						SetAddEffectData(effectSetData, teamInfo);
					}
				}
			}
		}

		// 攻撃開始時
		protected void AbilityExecutionStart(TeamCtrl team)
		{

			// Runs only on the server or when mIsSyncAll is set; otherwise it returns before
			// touching the team.
			if (!GameParameters.Instance.IsServer && !mIsSyncAll)
				return;

			// Unlike the result-based handlers, this adds effects directly through AddEffect and
			// makes no IsEffectGroupWithSetUserId check first. Calling it twice for the same team
			// reaches AddEffect twice for each matching ability.
			foreach (Player player in team.mPlayerList)
			{

				foreach (AbilityData abilityData in player.mAbilityList)
				{

					switch (abilityData.mAbilityId)
					{

						// 帰還時HP回復
						case AbilityID.RETURN_TO_BASE_HP_REGENE:
							// Only this case passes the player's user id as AddEffect's second
							// argument. The other cases pass 0 there and give player.UserId only
							// in the fourth position, and they add param1 0.5 where one is given.
							AddEffect(team, player.UserId, team.TeamId, player.UserId, abilityData.mAbilityNumber,
								EffectGroupID.RETURN_TO_BASE_HP_REGENE, EffectID.RETURN_TO_BASE_HP_REGENE, true, 0);
							break;

						// アイテムドロップ率増
						case AbilityID.INCREASED_ITEM_DROP_RATE:
							AddEffect(team, 0, team.TeamId, player.UserId, abilityData.mAbilityNumber,
								EffectGroupID.INCREASED_ITEM_DROP_RATE, EffectID.INCREASED_ITEM_DROP_RATE, true, 0, 0.5f);
							break;

						// アイテムレア度アップ
						case AbilityID.INCREASED_ITEM_RARITY:
							AddEffect(team, 0, team.TeamId, player.UserId, abilityData.mAbilityNumber,
								EffectGroupID.INCREASED_ITEM_RARITY, EffectID.INCREASED_ITEM_RARITY, true, 0, 0.5f);
							break;

						// マテリアル獲得数アップ
						case AbilityID.INCREASED_MATERIAL:
							AddEffect(team, 0, team.TeamId, player.UserId, abilityData.mAbilityNumber,
								EffectGroupID.INCREASED_MATERIAL, EffectID.INCREASED_MATERIAL, true, 0, 0.5f);
							break;

						// 落とし物ドロップ(灰になった時)
						case AbilityID.CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P:
							// This group and effect pair is the same one the restart handler
							// builds for this ability, here with no param1 argument.
							AddEffect(team, 0, team.TeamId, player.UserId, abilityData.mAbilityNumber,
								EffectGroupID.CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P, EffectID.CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P, true, 0);
							break;

						// 能力封印防止(灰になった時)
						case AbilityID.CHARM_UNSEAL_ABILITY_WHEN_REBORN_ASH_4P:
							// The unseal ability is added with group
							// CHARM_BLOCK_ABILITY_WHEN_REBORN_ASH_4P and effect id
							// CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P, matching the restart
							// handler.
							AddEffect(team, 0, team.TeamId, player.UserId, abilityData.mAbilityNumber,
								EffectGroupID.CHARM_BLOCK_ABILITY_WHEN_REBORN_ASH_4P, EffectID.CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P, true, 0, 0.5f);
							break;

						// レベルスタートレベル倍
						case AbilityID.CHARM_LEVEL_START_LEVEL_DOUBLE_1P:
							// The level-start ability is added with no extra parameter. Every case
							// in this switch passes true and 0 after the effect id.
							AddEffect(team, 0, team.TeamId, player.UserId, abilityData.mAbilityNumber,
								EffectGroupID.CHARM_LEVEL_START_LEVEL_DOUBLE_1P, EffectID.CHARM_LEVEL_START_LEVEL_DOUBLE_1P, true, 0);
							break;
					}

				}
			}
		}

		// 継続的に効果がかかる処理
		protected void AbilityExecutionMonitoring()
		{

			// Each call checks every team, player and ability again. CheckAbility adds an effect
			// when its condition is true and the effect is missing, and removes it when the
			// condition is false and the effect is present, so each call brings the effects in
			// line with the current state.
			foreach (TeamCtrl team in mTeamCtrlList)
			{

				foreach (Player player in team.mPlayerList)
				{

					foreach (AbilityData abilityData in player.mAbilityList)
					{

						switch (abilityData.mAbilityId)
						{

							// HP回復量アップ
							case AbilityID.CHARM_HP_REGENE_UP_1P:
								// Regeneration amount = basic HP for the player's level ×
								// REGENE_FACTOR × team size ÷ (standby command cool time in
								// seconds), rounded half away from zero. For example, with basic
								// HP 1000, a factor of 0.01, 4 players and a 2000 ms cool time:
								// 1000 × 0.01 × 4 ÷ 2 = 20. A result of 20.5 would become 21.
								int item1Value = (int)Math.Round(CommonMethods.GetBasicParam(ParamKind.HP, player.Level) * CommonMethods.REGENE_FACTOR * (team.mPlayerList.Count) / (MstCommandData.Instance.GetData(ASBattleMasterData.CommandID.STANDBY_OPERATION).CoolTimeMs / 1000), MidpointRounding.AwayFromZero);
								// The condition is that this team owns the treasure; the int
								// amount is passed as param1, which is a float parameter.
								CheckAbility(team, player, abilityData, (team.TeamId == mTreasure.OwnerTeamId), EffectGroupID.CHARM_HP_REGENE_UP_1P, EffectID.CHARM_HP_REGENE_UP_1P, item1Value);
								break;

							// 攻撃力ドーピン（宝所持時）
							case AbilityID.CHARM_STRENGTH_DOUBLE_WHILE_MY_TEAM_HOLD_TREASURE_4P:
								// Held and not-held variants differ only in == versus != against
								// mTreasure.OwnerTeamId, so at any moment exactly one of the two
								// conditions is true for a given team.
								CheckAbility(team, player, abilityData, (team.TeamId == mTreasure.OwnerTeamId),
									EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.1f);
								break;

							// 防御力アップ（宝所持時）
							case AbilityID.CHARM_DEFENSE_UP_WHILE_MY_TEAM_HOLD_TREASURE_4P:
								CheckAbility(team, player, abilityData, (team.TeamId == mTreasure.OwnerTeamId),
									EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, 0.05f);
								break;

							// 攻撃力ドーピン（宝未所持時）
							case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_ENEMY_TEAM_GET_TREASURE_4P:
								CheckAbility(team, player, abilityData, (team.TeamId != mTreasure.OwnerTeamId),
									EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.1f);
								break;

							// 防御力アップ（宝未所持時）
							case AbilityID.CHARM_DEFENSE_UP_WHEN_ENEMY_TEAM_GET_TREASURE_4P:
								CheckAbility(team, player, abilityData, (team.TeamId != mTreasure.OwnerTeamId),
									EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, 0.05f);
								break;

							// 攻撃力ドーピン（味方全員状態異常時）
							case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_GET_STATUS_AILMENT_ALL_TEAM:
								// The condition comes from IsEffectType on the player's own team
								// with type CHANGE_STATUS_AILMENT_ENEMY_TEAM_ALL; the strength
								// variant uses param1 0.2.
								CheckAbility(team, player, abilityData, IsEffectType(team, EffectType.CHANGE_STATUS_AILMENT_ENEMY_TEAM_ALL),
									EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.2f);
								break;

							// 防御力アップ（味方全員状態異常時）
							case AbilityID.CHARM_DEFENSE_UP_WHEN_GET_STATUS_AILMENT_ALL_TEAM:
								CheckAbility(team, player, abilityData, IsEffectType(team, EffectType.CHANGE_STATUS_AILMENT_ENEMY_TEAM_ALL),
									EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, 0.1f);
								break;

							// 1P所持中の敵はスキル発動不可
							case AbilityID.CHARM_SKILL_DENY_STAT_AILMENT_ALL_ENEMY_1P:
								// These three abilities go through
								// SetWhenEnemyStatusAilmentAbility, which evaluates a separate
								// condition against each other team rather than one condition for
								// this team.
								SetWhenEnemyStatusAilmentAbility(team, player, abilityData, EffectID.CHARM_SKILL_DENY_STAT_AILMENT_ALL_ENEMY_1P);
								break;

							// 1P所持中の敵は防御機能が機能しない
							case AbilityID.CHARM_UNDEFENSED_STAT_AILMENT_ALL_ENEMY_1P:
								SetWhenEnemyStatusAilmentAbility(team, player, abilityData, EffectID.CHARM_UNDEFENSED_STAT_AILMENT_ALL_ENEMY_1P);
								break;

							// 1P所持中の敵は被害特効を受ける
							case AbilityID.CHARM_WEAK_DAMAGE_STAT_AILMENT_ALL_ENEMY_1P:
								SetWhenEnemyStatusAilmentAbility(team, player, abilityData, EffectID.CHARM_WEAK_DAMAGE_STAT_AILMENT_ALL_ENEMY_1P);
								break;

							// 防御無視15％（宝所持中）＿ないものねだる
							case AbilityID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P:
								CheckAbility(team, player, abilityData, (team.TeamId == mTreasure.OwnerTeamId),
									EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, EffectID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, 0.15f);
								break;

							// 防御無視15％（宝未所持中）
							case AbilityID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_ENEMY_TEAM_GET_TREASURE_1P:
								// !(a == b) is the same test as the != used by the other not-held
								// cases.
								CheckAbility(team, player, abilityData, !(team.TeamId == mTreasure.OwnerTeamId),
									EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, EffectID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, 0.15f);
								break;

							// 防御無視25％（味方全員状態異常時）
							case AbilityID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_GET_STAT_AILMENT_ALL_TEAM_1P:
								// This ability uses the same group as the two 15 percent
								// ignore-defense cases, but passes param1 0.25.
								CheckAbility(team, player, abilityData, IsEffectType(team, EffectType.CHANGE_STATUS_AILMENT_ENEMY_TEAM_ALL),
									EffectGroupID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, EffectID.CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P, 0.25f);
								break;

							// 攻撃力ドーピン（満タン時のみ）
							case AbilityID.CHARM_MOB_POWER_UP_WHEN_MAX_HP_ONLY_4P:
								// Full HP means mCurrentHP exactly equals mMaxHP on the team, so
								// any damage makes the condition false and removes the effect on
								// the next call.
								CheckAbility(team, player, abilityData, (team.mCurrentHP == team.mMaxHP),
									EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.15f);
								break;

							// 防御力アップ（満タン時のみ）
							case AbilityID.CHARM_DEFENSE_UP_WHEN_MAX_HP_ONLY_4P:
								CheckAbility(team, player, abilityData, (team.mCurrentHP == team.mMaxHP),
									EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, 0.075f);
								break;

							// 攻撃力ドーピン（自HP２０％以下時）
							case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_MY_HP_NOT_GREATER_2_RATE_4P:
								// The threshold is team HP against 20 % of team max HP. For
								// example, with mMaxHP 1000 the limit is 200: an HP of 200 keeps
								// the effect, while 201 removes it.
								CheckAbility(team, player, abilityData, (team.mCurrentHP <= team.mMaxHP * 0.2f),
									EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.15f);
								break;

							// 防御力アップ（自HP２０％以下時）
							case AbilityID.CHARM_DEFENSE_UP_WHEN_MY_HP_NOT_GREATER_2_RATE_4P:
								CheckAbility(team, player, abilityData, (team.mCurrentHP <= team.mMaxHP * 0.2f),
									EffectGroupID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, EffectID.CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P, 0.075f);
								break;

							// 定期的に落とし物ドロップ
							case AbilityID.CHARM_DROP_ITEM_AFTER_SECOND_TIEM_1P:
								// The remaining cases only break, so these abilities add or remove
								// nothing in this method.
								break;

							// 防御力アップ（自HP２０％以下時まで）
							case AbilityID.CHARM_DEFENSE_UP_UNTIL_MY_HP_25_RATE_4P:
								break;

							// 被ダメージ減（自HP２０％以下時まで）
							case AbilityID.CHARM_DAMAGE_REDUCTION_UNTIL_MY_HP_25_RATE_4P:
								break;

							// 機動力アップ（自HP２０％以下時まで）
							case AbilityID.CHARM_MOB_POWER_UP_UNTIL_MY_HP_25_RATE_4P:
								break;

							// 帰還時HP回復
							case AbilityID.RETURN_TO_BASE_HP_REGENE:
								break;

							// アイテムドロップ率増（灰になるまで）
							case AbilityID.INCREASED_ITEM_DROP_RATE_UNTIL_REBORN_ASH:
								break;

						}
					}
				}
			}

		}

		// 距離関係の能力
		protected void AbilityExecutionDistance(EffectResultBaseData resultData)
		{

			// Distance abilities are checked for every team in mTeamCtrlList; each added effect
			// goes to the resultData entry for the owning team.
			foreach (TeamCtrl team in mTeamCtrlList)
			{

				foreach (Player player in team.mPlayerList)
				{

					foreach (AbilityData abilityData in player.mAbilityList)
					{

						EffectSetData effectSetData = new EffectSetData();

						switch (abilityData.mAbilityId)
						{

							// 帰還幅攻撃力UP(ゴール-200)
							case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_RETURN_TO_BASE_200_1P:
								// Fires only on the frame the vehicle crosses 200 units before the
								// goal, both positions shifted by OffsetXTotal. For example, with
								// goal 1000 the line is 800: old 790 and new 805 fires, and the
								// next frame (old 805) does not. A GoalPosition of -1 or lower
								// skips the check, and an existing group also blocks the add.
								if ((mDungeon.GoalPosition > -1f) &&
									(team.Vehicle.mOldPosition.X + OffsetXTotal < (Dungeon.GoalPosition - 200f)) &&
									(team.Vehicle.Position.X + OffsetXTotal >= (Dungeon.GoalPosition - 200f)) &&
									(!IsEffectGroupWithSetUserId(team, EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, player.UserId, abilityData.mAbilityNumber, 0)))
								{

									// The crossing grants a timed effect of 30000 ms with param1
									// 0.2, using the same group as the other strength effects, so
									// it is skipped while such an effect is active for this user
									// and ability number.
									effectSetData = new EffectSetData()
									{
										effectGroupId = EffectGroupID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
										effectId = EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P,
										setTeamId = team.TeamId,
										setUserId = player.UserId,
										abilityNumber = abilityData.mAbilityNumber,
										passiveFlg = false,
										countdownMs = 30000,
										param1 = 0.2f,
									};
								}
								break;

						}

						// Nothing is added when the position did not cross the line this frame.
						if (effectSetData.effectId != EffectID.NONE)
						{
							EffectResultTeamInfo teamInfo = GetAndSetTeamInfo(resultData, team.TeamId);
							SetAddEffectData(effectSetData, teamInfo);
						}
					}
				}
			}
		}

		// 効果チェック処理
		protected void CheckAbility(TeamCtrl team, Player player, AbilityData abilityData, bool condition, EffectGroupID effectGroupID, EffectID effectID, float param1 = 0, float param2 = 0, ulong targetTeamId = 0)
		{
			// Brings one effect in line with a boolean. When the condition is true, it adds the
			// effect only if the group is missing for this team, setting user, ability number and
			// targetTeamId; when false, it removes the effect only if present. Repeated calls with
			// an unchanged condition therefore change nothing. Adds pass player.UserId as both
			// second and fourth AddEffect arguments, then true and 0, then param1, param2 and
			// targetTeamId.
			if (condition)
			{
				// エフェクトを発動
				if (!IsEffectGroupWithSetUserId(team, effectGroupID, player.UserId, abilityData.mAbilityNumber, targetTeamId))
				{
					// 効果グループがいなく新しく増やす
					AddEffect(team, player.UserId, team.TeamId, player.UserId, abilityData.mAbilityNumber, effectGroupID, effectID, true, 0, param1, param2, targetTeamId);
				}
			}
			else
			{
				// 効果を削除
				if (IsEffectGroupWithSetUserId(team, effectGroupID, player.UserId, abilityData.mAbilityNumber, targetTeamId))
				{
					// 効果グループがいて削除
					RemoveEffectWithSetUserId(team, effectGroupID, player.UserId, abilityData.mAbilityNumber, targetTeamId);
				}
			}
		}

		// 状態異常のとき
		protected void SetWhenEnemyStatusAilmentAbility(TeamCtrl myTeam, Player player, AbilityData abilityData, EffectID statusAilment)
		{

			// Runs the check once per other team, skipping myTeam by TeamId; with only one team in
			// mTeamCtrlList, nothing happens.
			foreach (TeamCtrl team in mTeamCtrlList)
			{

				if (team.TeamId != myTeam.TeamId)
				{

					// The effect id passed in is looked up on the enemy team. The effect added to
					// myTeam instead uses EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P with
					// param1 0.5.
					bool isStatusAilment = IsEffect(team, statusAilment);

					// アタック中のみ有効
					if (team.MyState != TeamState.PLAY_QUEST)
					{
						// An enemy not in TeamState.PLAY_QUEST counts as unaffected, so leaving
						// that state removes the effect for that target on the next call.
						isStatusAilment = false;
					}

					// 相手を対象
					switch (abilityData.mAbilityId)
					{

						// 能力発動不能
						case AbilityID.CHARM_SKILL_DENY_STAT_AILMENT_ALL_ENEMY_1P:
							// Passing team.TeamId as targetTeamId keys a separate effect per
							// enemy. With two afflicted enemies, myTeam holds two instances of
							// this group, and each is removed on its own when its enemy recovers.
							CheckAbility(myTeam, player, abilityData, isStatusAilment,
								EffectGroupID.CHARM_SKILL_DENY_STAT_AILMENT_ALL_ENEMY_1P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.5f, 0, team.TeamId);
							break;

						// 防御無効
						case AbilityID.CHARM_UNDEFENSED_STAT_AILMENT_ALL_ENEMY_1P:
							CheckAbility(myTeam, player, abilityData, isStatusAilment,
								EffectGroupID.CHARM_UNDEFENSED_STAT_AILMENT_ALL_ENEMY_1P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.5f, 0, team.TeamId);
							break;

						// 被害特効
						case AbilityID.CHARM_WEAK_DAMAGE_STAT_AILMENT_ALL_ENEMY_1P:
							CheckAbility(myTeam, player, abilityData, isStatusAilment,
								EffectGroupID.CHARM_WEAK_DAMAGE_STAT_AILMENT_ALL_ENEMY_1P, EffectID.WHEN_MY_HP_NOT_GREATER_THAN_25_RATE_4P, 0.5f, 0, team.TeamId);
							break;
					}
				}
			}
		}

		// チーム攻撃力、被攻撃力による能力発動
		protected void SetTeamTriggerAbility(TeamCtrl team, Player player, AbilityData data, byte commandNumber = 0)
		{

			// 味方対象
			switch (data.mAbilityId)
			{

				// 防御力アップ・改（我進軍時）
				case AbilityID.CHARM_DEFENSE_UP_WHEN_WE_MOVE:
					// Every case in this switch breaks immediately, so a call changes no state;
					// the result of CheckAbilityAndSetEffect depends only on whether a matching
					// player was found.
					break;

				// 防御力アップ（我進軍時）
				case AbilityID.CHARM_DEFENSE_UP_WHEN_WE_MOVE_4P:
					break;

				// 機動力アップ（我進軍時）
				case AbilityID.CHARM_MOB_POWER_UP_WHEN_WE_MOVE_4P:
					break;

				// 攻撃力ドーピン（攻撃成功時）
				case AbilityID.CHARM_STRENGTH_DOUBLE_WHEN_ATACK_SUCCESS_1P:
					break;

				// 被ダメージ減（攻撃を受けない間）
				case AbilityID.CHARM_DAMAGE_REDUCTION_UNTIL_RECIEVE_DAMAGE_1P:
					break;

				// 被ダメージ減（帰還時HP75％まで）
				case AbilityID.CHARM_DAMAGE_REDUCTION_MY_TEAM_RETURN_TO_BASE_MUCH_75_RATE_4P:
					break;

				// 防御力アップ（我進軍時）
				case AbilityID.CHARM_SHIMMERING_SHIELD_IN_ATTACK_4P:
					break;

				// 被ダメージ減（サブ格納戻り時）
				case AbilityID.CHARM_DAMAGE_REDUCTION_MY_TEAM_RETURN_TO_SUB_4P:
					break;

				// ダメージ減（防御成功時）
				case AbilityID.CHARM_DAMAGE_REDUCTION_THANKS_TO_DEFENSE_SUCCESS_4P:
					break;

				// アイテムドロップ率増（宝所持時）
				case AbilityID.INCREASED_ITEM_DROP_RATE_POSSES_TREASURE:
					break;

				// ファイター陣逆転
				case AbilityID.SWITCH_FIGHTER_FORMATION:
					break;

				// ガンナー陣逆転
				case AbilityID.SWITCH_GUNNER_FORMATION:
					break;

				// レンジャー陣逆転
				case AbilityID.SWITCH_RANGER_FORMATION:
					break;

				// 防御機能封印・改
				case AbilityID.CHARM_DEFENSE_SEAL_KAI_4P:
					break;

				// 状態異常中防御機能封印・改
				case AbilityID.CHARM_DEFENSE_SEAL_WHEN_STATUS_AILMENT_KAI_4P:
					break;

				// マジシャン陣逆転
				case AbilityID.SWITCH_MAGICIAN_FORMATION:
					break;

				// GRの絆（一時停止コマンド）
				case AbilityID.CHARM_GR_BOND_COMMAND_1P:
					break;

				// 能力回復（キャラ退却時）
				case AbilityID.CHARM_RECOVER_ABILITY_WHEN_GET_POINT_4P:
					break;

				// 能力回復（一時停止コマンド）
				case AbilityID.CHARM_RECOVER_ABILITY_COMMAND_4P:
					break;

				// 妨害強化
				case AbilityID.CHARM_INCREASE_INHIBIT_4P:
					break;

				// 妨害強化
				case AbilityID.CHARM_INHIBIT_UP_MULTIPLE_TIMES_4P:
					break;

				// 能力回復（足切り）
				case AbilityID.CHARM_RECOVER_ABILITY_CUT_OFF_4P:
					break;

				// 転送強化打
				case AbilityID.CHARM_TRANSMIT_HIT_4P:
					break;

				// 転送効果時間延長（4P装着で解禁）
				case AbilityID.CHARM_EXTEND_TRANSMIT_EFECT_HOUR_4P:
					break;

				// レセプション返し（4P装着で解禁）
				case AbilityID.CHARM_RESEPTION_BACK_4P:
					break;

				// 転送補給強化
				case AbilityID.CHARM_TRANSMIT_SUPPLY_UP_4P:
					break;

				// 転送補給時間延長
				case AbilityID.CHARM_EXTEND_TRANSMIT_SUPPLY_HOUR_4P:
					break;

				// レセプション回復強化
				case AbilityID.CHARM_RESEPTION_HEAL_UP_4P:
					break;
			}
		}

		// 任意の能力発動チェック＆能力実効処理
		protected bool CheckAbilityAndSetEffect(AbilityID abilityId, TeamCtrl team, ulong userId = 0, byte commandNumber = 0)
		{

			// Players are scanned in list order. The first eligible player holding abilityId is
			// passed to SetTeamTriggerAbility, and the search then stops.
			for (int playerCount = team.mPlayerList.Count, index1 = 0; index1 < playerCount; index1++)
			{

				bool conditionFlg = false;

				// キャラクター指定能力発動チェック条件
				if (userId != 0)
				{

					// Four abilities aim at other players: for those, a non-zero userId excludes
					// that user instead of selecting them.
					bool opponentFlg = false;

					switch (abilityId)
					{

						// 防御機能封印・改
						case AbilityID.CHARM_DEFENSE_SEAL_KAI_4P:
							// 状態異常中防御機能封印・改
						case AbilityID.CHARM_DEFENSE_SEAL_WHEN_STATUS_AILMENT_KAI_4P:
							// 妨害強化
						case AbilityID.CHARM_INCREASE_INHIBIT_4P:
							// 妨害強化
						case AbilityID.CHARM_INHIBIT_UP_MULTIPLE_TIMES_4P:
							opponentFlg = true;
							break;

						default:
							opponentFlg = false;
							break;
					}

					if (!opponentFlg)
					{
						// For abilities other than those four, only the player whose UserId equals
						// userId is considered. For example, userId 5 on a team with users 3, 5
						// and 7 checks user 5 alone.
						if (team.mPlayerList[index1].UserId == userId) { conditionFlg = true; }
					}
					else
					{
						// For the opponent-type abilities the same example checks users 3 and 7
						// and skips user 5.
						if (team.mPlayerList[index1].UserId != userId) { conditionFlg = true; }
					}
				}
				else
				{
					// A userId of 0 means no player filter, so every player on the team is
					// checked.
					conditionFlg = true;
				}

				// キャラクター指定によるチェック
				if (conditionFlg)
				{

					// 対象キャラクターの能力の数回す
					for (int abilityCount = team.mPlayerList[index1].mAbilityList.Count, index2 = 0; index2 < abilityCount; index2++)
					{

						// 該当する能力を持っている
						if (team.mPlayerList[index1].mAbilityList[index2].mAbilityId == abilityId)
						{

							// 対象キャラクターを渡す
							SetTeamTriggerAbility(team, team.mPlayerList[index1], team.mPlayerList[index1].mAbilityList[index2], commandNumber);
							// Returns on the first match, so even if several players hold the
							// ability, only one is passed on.
							return true;
						}
					}
				}
			}
			// False means no eligible player on the team holds abilityId, including when the
			// player list is empty.
			return false;
		}
		#endregion
	}
}
