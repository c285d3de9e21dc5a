/*
 * Works out hits and damage between teams and then applies a finished result set to them.
 * CollisionSphereRange finds the playing teams that a sphere touches. DamageCalculation turns one
 * attacker's parameters and the merged give and receive effects into a ResultDamageInfo for one
 * receiving team, covering damage, knockback, shield cut and effects to remove. When a result
 * container is passed, it also adds shield counter damage against the attacker.
 * ExecutionReflectionProcess later takes a whole CommandResultBaseData, adds server-only chain
 * knockback and counter heals, and syncs pre-result HP between server and client. It then runs
 * ability triggers and hands each team's entry to ExecutionReflectionTeam, own team first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ASClientOperations.Room.Event;

using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base {
    public partial class GameCtrlBase:ReuseObject {

		/// <summary>
        /// 球体の当たり判定チェック
        /// </summary>
        /// <param name="myTeam">自チーム</param>
        /// <param name="position">射程位置</param>
        /// <param name="range">射程</param>
        /// <param name="targetTeam">ターゲットチーム</param>
        /// <param name="isMyTeamHit">自チームにもヒットさせるかどうか</param>
        /// <returns>あたったチーム</returns>
        public TeamCtrl[] CollisionSphereRange(TeamCtrl myTeam, Vector3 position, Vector3 range, TeamCtrl targetTeam, bool isMyTeamHit = false)
        {
			// A null myTeam returns null, so callers must handle null both here and for "no hit".
			if(myTeam == null){
				// サーバがまだとれていない時はnullになる
				return null;
			}
			// チームリストを取得
			List<TeamCtrl> teamList = GetTargetTeamList(myTeam);

			// あたったチーム
			List<TeamCtrl> hitTeam = new List<TeamCtrl>();

			// myTeam's state is checked inside the loop, so a myTeam that is not in PLAY_QUEST
			// skips every team and the method returns null.
			foreach(TeamCtrl team in teamList){
                if (myTeam.MyState != TeamState.PLAY_QUEST)
                {
                    continue;
                }
                if (team.MyState != TeamState.PLAY_QUEST)
                {
                    continue;
                }
                else
                {
                    // The attacker's own team is skipped unless isMyTeamHit is set. A non-null
                    // targetTeam narrows the hit to that single team id.
                    if (!isMyTeamHit && team.TeamId == myTeam.TeamId)
                    {
                        continue;
                    }
                    if (targetTeam != null && team.TeamId != targetTeam.TeamId)
                    {
                        continue;
                    }
                }

				// チームの位置を取得
				Vector3 pos = team.Vehicle.Position + team.mVehicle.mCollisionPosition;
                
				// チームの中心があたっていたらあたったとする（距離計算が少なくて済むので）
				if(pos.X - team.mVehicle.mHitScale.X/2 <= position.X 
                    && pos.Y - team.mVehicle.mHitScale.Y/2 <= position.Y 
                    && pos.Z - team.mVehicle.mHitScale.Z/2 <= position.Z 
                    && pos.X + team.mVehicle.mHitScale.X/2 >= position.X 
                    && pos.Y + team.mVehicle.mHitScale.Y/2 >= position.Y 
                    && pos.Z + team.mVehicle.mHitScale.Z/2 >= position.Z)
				{
					// A sphere centre inside the team's box counts as a hit with no sphere test.
					// For example, with box centre (0,0,0) and mHitScale (2,4,2), the box spans
					// -1..1, -2..2 and -1..1, so a centre at (0.5,1,0) hits.
					hitTeam.Add(team);
				}
				else{
					// AABBの範囲で計算する

					// XYZそれぞれの長さを半分にする
					double x = team.mVehicle.mHitScale.X/2;
					// x, y and z are half-extents of mHitScale, measured around pos, which is the
					// vehicle position plus its collision offset.
					double y = team.mVehicle.mHitScale.Y/2;
					double z = team.mVehicle.mHitScale.Z/2;

                    // XマイナスAABB
                    AABB aabbXMinus = new AABB
                    {
                        min = new Vector3(pos.X + x, pos.Y - y, pos.Z - z),
                        max = new Vector3(pos.X + x, pos.Y + y, pos.Z + z),
                    };
					// Each of the six AABBs below is flat in one axis, so together they are the
					// box's faces. Only range.X is passed as the sphere radius; range.Y and
					// range.Z are not used.
					if(Vector3.SphereAABB(position, range.X, aabbXMinus)){
						hitTeam.Add(team);
						// continue stops after the first face that touches, so a team is added at
						// most once.
						continue;
					}

					// XプラスAABB
                    AABB aabbXPlus = new AABB
                    {
                        min = new Vector3(pos.X - x, pos.Y - y, pos.Z - z),
                        max = new Vector3(pos.X - x, pos.Y + y, pos.Z + z),
                    };
					if(Vector3.SphereAABB(position, range.X, aabbXPlus)){
						hitTeam.Add(team);
						continue;
					}

					// ZマイナスAABB
                    AABB aabbZMinus = new AABB
                    {
                        min = new Vector3(pos.X - x, pos.Y - y, pos.Z + z),
                        max = new Vector3(pos.X + x, pos.Y + y, pos.Z + z),
                    };
					if(Vector3.SphereAABB(position, range.X, aabbZMinus)){
						hitTeam.Add(team);
						continue;
					}

					// ZプラスAABB
                    AABB aabbZPlus = new AABB
                    {
                        min = new Vector3(pos.X - x, pos.Y - y, pos.Z - z),
                        max = new Vector3(pos.X + x, pos.Y + y, pos.Z - z),
                    };
					if(Vector3.SphereAABB(position, range.X, aabbZPlus)){
						hitTeam.Add(team);
						continue;
					}

					// 上
                    AABB aabbTop = new AABB
                    {
                        min = new Vector3(pos.X - x, pos.Y + y, pos.Z - z),
                        max = new Vector3(pos.X + x, pos.Y + y, pos.Z + z),
                    };
					if(Vector3.SphereAABB(position, range.X, aabbTop)){
						hitTeam.Add(team);
						continue;
					}

					// 下
                    AABB aabbBottom = new AABB
                    {
                        min = new Vector3(pos.X - x, pos.Y - y, pos.Z - z),
                        max = new Vector3(pos.X + x, pos.Y - y, pos.Z + z),
                    };
					if(Vector3.SphereAABB(position, range.X, aabbBottom)){
						hitTeam.Add(team);
						continue;
					}
				}
			}
			// 一つもヒットしていない場合はnullを返す
			if(hitTeam.Count <= 0){
				// An empty hit list gives null, not an empty array.
				return null;
			}
			return hitTeam.ToArray();
		}

        /// <summary>
        /// Fills receiveData's damage entry for attackTeam with the damage against receiveTeam. The
        /// steps run in a fixed order and later overrides win. Base damage comes first, then the
        /// damage type, then the rate multipliers and ice. After that come invalid-damage and
        /// invalid-attack clamps, then damage cut and shield cut, then knockback handling, then the
        /// hit-count floor. The -1, through-damage and reinforced-shield overrides follow, and the
        /// counter damage is last. receiveEffect and giveDamageParam are written to along the way.
        /// </summary>
        protected ResultTeamInfo DamageCalculation(
            TeamCtrl attackTeam,
            Player attackPlayer,
            TeamCtrl receiveTeam,
            DamageParameters giveDamageParam,
            EffectMixGive giveEffect,
            EffectMixReceive receiveEffect,
            ResultTeamInfo receiveData,
            CommandResultBaseData resultData
        ) {

            // This entry is keyed by the attacker's team id, so each attacker gets its own record
            // on the receiving team.
            ResultDamageInfo resultDamageInfo = receiveData.GetDamageInfo(attackTeam.TeamId);

            // ヒット数1以下は1に調整
            if (giveDamageParam.hitCount <= 1) {
                // hitCount is forced to at least 1 here. This keeps the later damage_result /
                // hitCount division from dividing by zero.
                giveDamageParam.hitCount = 1;
            }

            // 無敵チェック
            if (receiveEffect.invincible) {
                // An invincible target returns early, with only the effect bits copied. Damage,
                // vector and counter are not set on the entry.
                resultDamageInfo.effectBitArray = receiveEffect.effectBitArray;
                return receiveData;
            }

            float atkParam = 0.0f;
            // Normal attacks use the level-based basic attack value. Skills use the player's Atk,
            // or the reversed parameter when either side has reverseAttackParam.
            if (giveDamageParam.damageType == DamageType.NORMAL_ATTACK) {
                // 通常ダメージ計算
                atkParam = CommonMethods.GetBasicParam(ParamKind.ATTACK, attackPlayer.Level);

            }
            else {
                // スキルダメージ計算
                // 与えるダメージ加算で与えるダメージが逆に回復してしまうことがあるので、
                // 回復させないために下限を0とする修正を過去に入れているが
                // バフ演出として、与えるダメージがプラスになる指定で与えるダメージ加算になっているケースがあるため
                // 加算を適用するされないの判定は後ほど判定する
                if (giveEffect.reverseAttackParam || receiveEffect.reverseAttackParam) {
                    atkParam = CommonMethods.GetReverseParam(attackPlayer.ParamType, ParamKind.ATTACK, attackPlayer.Level);
                }
                else {
                    atkParam = attackPlayer.Atk;
                }
            }

			float damage = 0.0f;
			// Damage adds one base value per player on the receiving team, each using that
			// player's Def and attribute. A team of three players therefore takes about three
			// single-player hits.
			for(int i = 0; i < receiveTeam.mPlayerList.Count; ++i){
				damage = damage + DamageCalculationBase(atkParam, receiveTeam.mPlayerList[i].Def, attackPlayer.AttrKind, receiveTeam.mPlayerList[i].AttrKind);
			}
			// RATE replaces the summed damage with the receiver's full MaxHP, before the
			// multipliers are applied. DIRECT uses baseDamage, or 1 when baseDamage is 0 or less.
			// Other types keep the summed value.
			switch (giveDamageParam.damageType){
				case DamageType.RATE:	// ダメージ割合
				damage = receiveTeam.MaxHP;
				break;

				case DamageType.DIRECT:	// 直接ダメージ
				damage = (giveDamageParam.baseDamage > 0) ? giveDamageParam.baseDamage : 1;
				break;
			}

            // 天罰覚醒者はシールドを無効にする
            if (IsEffect(receiveTeam, EffectID.TENBATSU_KAKUSEI_TEAM)) {
                // Zeroing the shield count before the multiplier step lets the ice bonus apply and
                // leaves the shield loop nothing to compound. The multiplier is damageFactor × (1
                // + damageUpRate − damageDownRate + receiveDamageRateUp). For example, damage 100
                // with factor 1.5 and rates 0.2, 0 and 0.1 gives 100 × 1.5 × 1.3 = 195.
                receiveEffect.shieldCount = 0;
            }

            // 与えたダメージ倍率の補正と与えたダメージ倍率アップとダメージダウンの加算
            float damageCalulated = damage * giveDamageParam.damageFactor * (1.0f + (giveEffect.damageUpRate - giveEffect.damageDownRate + receiveEffect.receiveDamageRateUp));

            // 凍結(氷塊) : シールドにダメージを与えられない
            if (receiveEffect.shieldCount <= 0) {
                // 凍結 : ダメージ倍率補正加算
                damageCalulated += damage * giveDamageParam.damageFactor * receiveEffect.iceDamageRate;
            }

            // 無効ダメージ : ダメージ軽減率を無視してダメージを与える
            if (damageCalulated > 0.0f && receiveEffect.invalidDamage && !giveEffect.invalidReceiveDamageCut && !receiveEffect.throughDamage) {

                // 無効分のダメージを割り出す
                damageCalulated = 1;

                // Invalid damage drops any positive damage to 1. It also queues the matching
                // TSUMEARI effects from both the common and move effect lists for NATURE removal.
                receiveData.removeEffectList.AddRange(receiveTeam.mCommonEffectList.Where(a => a.EffectId == EffectID.DEKAKUTOU202_IIPAN_TSUMEARI).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.NATURE }));
                receiveData.removeEffectList.AddRange(receiveTeam.mMoveEffectList.Where(a => a.EffectId == EffectID.DEKAKUTOU202_IIPAN_TSUMEARI).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.NATURE }));
            }
            // 無効（スキル）：ダメージを与えないエフェクト
            if (damageCalulated > 0.0f) {
                // invalidAttack on the giving side also drops any positive damage to 1. Zero or
                // negative damage is left alone.
                if (giveEffect.invalidAttack) {
                    // ダメージ1 を与えるフラグ
                    damageCalulated = 1;
                }
            }
            
            float shieldDamageCutRate = 0.0f;
            float shieldDamageVecCutRate = 0.0f;

            // A single shield's cut rate is the base rate minus the attack's penetration, plus the
            // receiver's cut-up, minus the attacker's cut-down. It is capped at 1 above but has no
            // lower bound.
            float singleShieldDamageCutRate = CommonMethods.SHIELD_DAMAGE_CUT_RATE_BASE - giveDamageParam.penetration + (receiveEffect.shieldDamageCutRateUp - giveEffect.shieldDamageCutRateDown);
            if (singleShieldDamageCutRate > 1.0f) {
                singleShieldDamageCutRate = 1.0f;
            }

            // Each shield compounds on the last, so n shields give 1 − (1 − s)^n. For example, s =
            // 0.5 with two shields gives 0.75. The vector cut compounds the same way using the
            // fixed base rate.
            for (int i = 0; i < receiveEffect.shieldCount; i++) {
                shieldDamageCutRate = (1.0f - ((1.0f - shieldDamageCutRate) * (1.0f - singleShieldDamageCutRate)));
                shieldDamageVecCutRate = (1.0f - ((1.0f - shieldDamageVecCutRate) * (1.0f - CommonMethods.SHIELD_DAMAGE_VECTOR_CUT_RATE_BASE)));
            }

            // 天罰覚醒者はシールドを無効にする

            if (IsEffect(receiveTeam, EffectID.TENBATSU_KAKUSEI_TEAM)) {
                shieldDamageCutRate = 0;
                shieldDamageVecCutRate = 0;
            }

            // ダメージ軽減率を無視してダメージを与える
            if (giveEffect.invalidReceiveDamageCut) {
                // Zeroing damageCutRate on receiveEffect lets the next step pass the full damage
                // through the plain cut.
                receiveEffect.damageCutRate = 0.0f;
            }

            // いったんダメージ軽減を差し引いて、そこからシールドの軽減を差し引く
            float tempDamage = damageCalulated * (1.0f - receiveEffect.damageCutRate);

            // The plain damage cut is applied first, then the shield cut, with rounding away from
            // zero. For example, 195 with a damage cut of 0.2 gives 156. With a shield cut of 0.75
            // that becomes 39, and a value of 38.5 would round to 39.
            int damage_result = (int)Math.Round(tempDamage * (1.0f - shieldDamageCutRate), 0, MidpointRounding.AwayFromZero);

            // Both sides' vector cut rates combine multiplicatively, and damageVecCutRate is the
            // fraction that remains. For example, 0.5 and 0.5 give a combined cut of 0.75, leaving
            // 0.25 of the vector and of the stop count.
            float dvCutRate = (1.0f - ((1.0f - giveEffect.damageVecCutRate) * (1.0f - receiveEffect.damageVecCutRate)));
            float damageVecCutRate = 1.0f - dvCutRate;

            Vector3 damageVector = giveDamageParam.damageVector * damageVecCutRate;
            float damageStopCount = giveDamageParam.damageStopCount * damageVecCutRate;

            // ダメージ結果を算出してターゲットの現HP-算出ダメージ > 0
            if (receiveTeam.mCurrentHP - damage_result > 0) {
                // ダメージベクトル・強制移動停止フレーム数・制動力が一つでも指定されているか
                if (damageVector.X != 0 || damageVector.Y != 0 || damageVector.Z != 0 || giveDamageParam.damageBrake != 0) {
                    // 貫通ダメージ
                    if (!receiveEffect.throughDamage) {
                        // ダメージベクトルを無効にする
                        if (receiveEffect.invalidDamageVec) {
                            // ベクトルが0だとエラーが出るので極小値を指定
                            damageVector = new Vector3(0.000000001, 0, 0);
                            // For the invalidated vector, the stop count and brake are zeroed, the
                            // FUKITOBASHI_MUKOU effects are queued for removal, and bit 10 is set.
                            // All of this happens only when the hit leaves the target alive and
                            // some knockback or brake was given.
                            damageStopCount = 0;
                            giveDamageParam.damageBrake = 0;

                            receiveData.removeEffectList.AddRange(receiveTeam.mCommonEffectList.Where(a => a.mEffectId == EffectID.DEKAKUTOU202_IIPAN_FUKITOBASHI_MUKOU).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.NATURE }));
                            receiveData.removeEffectList.AddRange(receiveTeam.mMoveEffectList.Where(a => a.mEffectId == EffectID.DEKAKUTOU202_IIPAN_FUKITOBASHI_MUKOU).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.NATURE }));


                            // ダメージ無効
                            receiveEffect.effectBitArray |= (1 << 10);
                        }
                        else if (receiveEffect.reverseDamageVec) {
                            // A reversed vector starts again from the unscaled damageVector in the
                            // parameters, so the vector cut computed above is dropped on this
                            // path.
                            damageVector = new Vector3(giveDamageParam.damageVector);

                            damageVector.X = -damageVector.X;

                            if (giveDamageParam.damageStopCount > 0) {
                                // When the attack had a stop count, X is pushed a further 0.2 the
                                // other way. Under shields, that 0.2 is reduced by the remaining
                                // shield vector fraction. The local damageStopCount was already
                                // taken from the parameter, so zeroing the parameter here does not
                                // change the stored stop count.
                                damageVector.X -= (receiveEffect.shieldCount > 0) ? 0.2f * (1.0f - shieldDamageVecCutRate) : 0.2f;
                                giveDamageParam.damageStopCount = 0;
                            }

                            if (giveDamageParam.damageBrake > 0) {
                                // A positive brake is lowered by 1.5 and may end up negative.
                                giveDamageParam.damageBrake -= 1.5f;
                            }

                            // The HANDOU_SAKI effects are queued for NATURE removal when the
                            // vector is reversed.
                            receiveData.removeEffectList.AddRange(receiveTeam.mCommonEffectList.Where(a => a.mEffectId == EffectID.DEKAKUTOU202_IPAN_HANDOU_SAKI).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.NATURE }));
                            receiveData.removeEffectList.AddRange(receiveTeam.mMoveEffectList.Where(a => a.mEffectId == EffectID.DEKAKUTOU202_IPAN_HANDOU_SAKI).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.NATURE }));
                        }
                    }
                }
            }

            // ヒット数補正
            if (damage_result / giveDamageParam.hitCount <= 1) {
                // The hit-count floor uses integer division. With hitCount 3 and damage 5, 5/3 is
                // 1, so damage becomes 3. Any result of 0 or below is also raised to hitCount, so
                // each hit deals at least 1.
                damage_result = giveDamageParam.hitCount;
            }
            // ダメージ無効
            if (giveDamageParam.damageFactor <= 0.0f) {
                // A damageFactor of 0 or less marks the hit as no damage with -1. The later
                // through-damage or reinforced-shield overrides can still replace that with 0.
                damage_result = -1;
            }
            // 貫通ダメージ
            if (receiveEffect.throughDamage) {
                // Through damage zeroes damage and knockback and queues the REFLECT effects with
                // ACTIVATE, not NATURE, removal. It also clears bit 10 and sets bit 11, so the
                // no-damage bit set earlier on the vector path is undone.
                damage_result = 0;
                damageVector = new Vector3(0.000000001, 0, 0);
                damageStopCount = 0;
                giveDamageParam.damageBrake = 0;

                receiveData.removeEffectList.AddRange(receiveTeam.mCommonEffectList.Where(a => a.mEffectId == EffectID.DEKAKUTOU202_KWS1_TURST_KWS2_REFLECT).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.ACTIVATE }));
                receiveData.removeEffectList.AddRange(receiveTeam.mMoveEffectList.Where(a => a.mEffectId == EffectID.DEKAKUTOU202_KWS1_TURST_KWS2_REFLECT).Select(a => new RemoveEffectInfo { effectIndex = a.mEffectIndex, removeType = eRemoveType.ACTIVATE }));


                // ダメージ無効
                receiveEffect.effectBitArray &= unchecked((ushort)~(1 << 10));
                // 貫通ダメージ
                receiveEffect.effectBitArray |= (1 << 11);
            }
            // シールド補強
            if (receiveEffect.reinforceShield && receiveEffect.shieldCount > 0) {
                // A reinforced shield absorbs the whole hit whenever at least one shield remains,
                // whatever the earlier steps produced.
                damage_result = 0;
                damageVector = new Vector3(0.000000001, 0, 0);
                damageStopCount = 0;
                giveDamageParam.damageBrake = 0;
                // damageFactorが-1(ダメージ0)スキル影響時は
                // 0 - (x ダメージ) として計算してしまって、回復してしまうので
                // +エフェクトでダメージ無効(-1と0)が表示されないようにする(svn:30836で不具合が表面化)
                if(damageCalulated > 0.0f)
                {
                    receiveEffect.effectBitArray |= (1 << 13);       // シールド補強
                }
            }

            resultDamageInfo.damage = damage_result;
            // The knockback, stop count and brake stored in the result are all reduced by the
            // remaining shield vector fraction. The stop count is truncated to ushort.
            resultDamageInfo.damageVec = damageVector * (1.0f - shieldDamageVecCutRate);
            resultDamageInfo.damageStopCount = (ushort)(damageStopCount * (1.0f - shieldDamageVecCutRate));
            resultDamageInfo.brakePower = (giveDamageParam.damageBrake) * (1.0f - shieldDamageVecCutRate);
            if (damage_result > -1 && receiveEffect.shieldCount > 0) {
                // damageCutValue records how much the shields absorbed, rounded away from zero.
                // With a reinforced shield it is the whole post-cut damage. It is skipped when the
                // result is -1.
                resultDamageInfo.damageCutValue = (int)Math.Round(tempDamage * shieldDamageCutRate, 0, MidpointRounding.AwayFromZero);
                // シールド補強
                if (receiveEffect.reinforceShield == true) {
                    resultDamageInfo.damageCutValue = (int)Math.Round(tempDamage, 0, MidpointRounding.AwayFromZero);
                }
            }
            // シールドによる軽減あり
            if (receiveEffect.shieldCount > 0) {
                // Bit 0 marks a shield reduction only if the attack carried damage, a vector or a
                // brake.
                if (giveDamageParam.damageFactor > 0 || giveDamageParam.damageVector != Vector3.ZERO || giveDamageParam.damageBrake > 0) {
                    receiveEffect.effectBitArray |= (1 << 0);
                }
            }

            resultDamageInfo.effectBitArray = receiveEffect.effectBitArray;
            // The stored bits are the receiver's bits OR'ed with the giver's, so bits from either
            // side are kept.
            resultDamageInfo.effectBitArray |= giveEffect.effectBitArray;

            // The return value of ReflectDamage gates the defensive ability below. That ability is
            // skipped when the return value is 0 or negative.
            int lastHitPoint = ReflectDamage(false, receiveTeam, resultDamageInfo);
            if (lastHitPoint > 0) {
                // 防御側のアビリティ処理
                foreach (var player in receiveTeam.mPlayerList) {
                    if (player.IsAbility(AbilityID.REAKUTO_BOUTOU)) {
                        // IsHitRandom(5) is true for one of five possible draws. When it is, the
                        // entry's heal grows by a quarter of the final damage, cast to short, for
                        // each player with the ability.
                        if (IsHitRandom(5)) {
                            resultDamageInfo.heal += (short)(resultDamageInfo.damage * 0.25f);
                        }
                    }
                }
            }

            if (resultData == null) {
                // With no resultData the counter step is skipped and only receiveData is filled.
                return receiveData;
            }

            // シールドがあった場合に反射ダメージがあって反射条件に当てはまるか
            if (receiveEffect.shieldCount > 0 && receiveEffect.shieldCounterCount > 0 && giveDamageParam.damageFactor > 0) {

                // The counter is written into the attacker's team entry, under a damage record
                // keyed by the receiving team's id.
                ResultTeamInfo giveResultData = GetAndSetTeamInfo(resultData, attackTeam.TeamId);
                // 攻撃側の結果
                ResultDamageInfo giveResultDamageInfo = giveResultData.GetDamageInfo(receiveTeam.TeamId);

                // シールド補強はシールドを無視してダメージ
                if (receiveEffect.reinforceShield) {
                    // With a reinforced shield, the counter uses a rate of 1, so the full post-cut
                    // damage is reflected for each counter.
                    singleShieldDamageCutRate = 1;
                }

                if (giveResultDamageInfo.damage < 0) {
                    // 反射ダメージ加算を入れるために０を指定
                    giveResultDamageInfo.damage = 0;
                }
                // 反射ダメージ加算
                giveResultDamageInfo.damage = giveResultDamageInfo.damage + (int)Math.Round(tempDamage * singleShieldDamageCutRate * receiveEffect.shieldCounterCount, 0, MidpointRounding.AwayFromZero);
                // 最低ダメージを1にして反射ダメージが与えられるように調整
                if (giveResultDamageInfo.damage < 1) {
                    // A -1 already stored is reset to 0 before adding. The counter is
                    // round(tempDamage × single rate × shieldCounterCount), so 100 × 0.5 × 2 adds
                    // 100, and the total is raised to at least 1.
                    giveResultDamageInfo.damage = 1;
                }
                // Each counter adds the medium damage vector's X to the attacker's knockback.
                giveResultDamageInfo.damageVec.X += CommonMethods.DAMAGE_VECTOR_MEDIUM.X;

                // 反射ダメージを与えてターゲットが死んでしまうかどうか
                if (attackTeam.mCurrentHP - giveResultDamageInfo.damage <= 0) {
                    // HPがゼロになるのをさけるために１ダメージ残るように修正
                    giveResultDamageInfo.damage = attackTeam.mCurrentHP - 1;

                    // 倒した倒された処理はここでは加算しない
                }
            }

            return receiveData;
        }

        /// <summary>
        /// Base damage is max(0, (atk − def) × 0.5) + atk / 3, multiplied by the attribute factor.
        /// For example, atk 300 and def 100 give 100 + 100 = 200. With def 400 the first part is 0,
        /// which leaves 100.
        /// </summary>
        private float DamageCalculationBase(float atkParam, float defParam, AttributeKind giveAttr, AttributeKind receiveAttr) {
            float damageBase = 0.0f;
            float tempDamageBase = atkParam / 3.0f;
            // 基礎攻撃力 = (攻撃力 - 防御力) * 0.5
            damageBase = (atkParam - defParam) * 0.5f;
            // 基礎攻撃力が0以下になった場合
            if (damageBase <= 0.0f) {
                // ダメージ値 = 攻撃力 / 3
                damageBase = 0.0f;
            }
            float factor = GetAttributeDamageFactor(giveAttr, receiveAttr);
            return (damageBase + tempDamageBase) * factor;
        }
        private bool IsHitRandom(int n) {
            // Returns true when GetRand().Next(0, n) yields 0, which is one of the n values from 0
            // up to n − 1.
            return (GetRand().Next(0, n) == 0);
        }
        /// <summary>
        /// 属性ダメージ係数取得
        /// </summary>
        /// <param name="giveAttr"></param> 与ダメージ属性
        /// <param name="receiveAttr"></param> 被ダメージ属性
        /// <returns>属性ダメージ係数</returns>
        private float GetAttributeDamageFactor(AttributeKind giveAttr, AttributeKind receiveAttr) {
            // The attributes form a cycle: FIRE beats WOOD, WOOD beats WATER, and WATER beats
            // FIRE. The second ternary in each case keeps the first result unless it matches the
            // losing pairing.
            float factor = 0.0f;
            switch (giveAttr) {
                case AttributeKind.NONE: {
                        factor = 0.0f;
                        break;
                    }
                case AttributeKind.FIRE: {
                        factor = (receiveAttr == AttributeKind.WOOD) ? CommonMethods.UNIT_ATTRIBUTE_ADVANTAGE : factor;
                        factor = (receiveAttr == AttributeKind.WATER) ? -CommonMethods.UNIT_ATTRIBUTE_ADVANTAGE : factor;
                        break;
                    }
                case AttributeKind.WATER: {
                        factor = (receiveAttr == AttributeKind.FIRE) ? CommonMethods.UNIT_ATTRIBUTE_ADVANTAGE : factor;
                        factor = (receiveAttr == AttributeKind.WOOD) ? -CommonMethods.UNIT_ATTRIBUTE_ADVANTAGE : factor;
                        break;
                    }
                case AttributeKind.WOOD: {
                        factor = (receiveAttr == AttributeKind.WATER) ? CommonMethods.UNIT_ATTRIBUTE_ADVANTAGE : factor;
                        factor = (receiveAttr == AttributeKind.FIRE) ? -CommonMethods.UNIT_ATTRIBUTE_ADVANTAGE : factor;
                        break;
                    }
            }
            // The result is 1 + advantage, 1 − advantage, or 1. The last covers NONE, matching
            // attributes and any attribute not listed.
            return factor + 1;
        }

        /// <summary>
        /// 反射ダメージ処理
        /// </summary>
        /// <param name="myTeam"></param>
        /// <param name="myPlayer"></param>
        /// <param name="resultData">ダメージ結果格納場所</param>
        /// <param name="cmdRes">指令予約情報</param>
        /// <param name="cmdObjRes">オブジェクト予約情報</param>
        /// <param name="effectData">エフェクトデータ</param>
        protected void ExecutionReflectionProcess(
            TeamCtrl myTeam,
            Player myPlayer,
            CommandResultBaseData resultData,
            CommandReservation cmdRes = null,
            CommandObjectReservation cmdObjRes = null,
            EffectData effectData = null) {

            // Without a result container or a receive list, nothing is applied and no abilities
            // are triggered.
            if (resultData == null) {
                return;
            }
            if(resultData.receiveTeamInfoList == null){
                return;
            }

            // 指令
            CommandID cmdId = ((cmdRes == null) ? 0 : cmdRes.CommandId);
            // The command object id is found by matching the reservation's index in
            // mCommandObjectList. It stays 0 when no entry matches.
            CommandObjectID cmdObjId = 0;
            if (cmdObjRes != null) {
                for (int i = 0, max = mCommandObjectList.Count; i < max; i++) {
                    if (mCommandObjectList[i].mIndex == cmdObjRes.CommandObjectIndex) {
                        cmdObjId = mCommandObjectList[i].CommandObjectId;
                        break;
                    }
                }
            }

            // エフェクトID
            EffectID efId = ((effectData == null) ? 0 : effectData.mEffectId);
            // エフェクトグループID
            EffectGroupID efGroupId = ((effectData == null || effectData.mAbilityNumber != 0) ? 0 : effectData.mEffectGroupId);

            // The reflection checks, chain knockback sharing and counter heals below run only on
            // the server. Their results travel in resultData.
            if (GameParameters.Instance.IsServer) {

				// ダメージ反射判定
				List<ResultTeamInfo> emitterDrData = null;
				foreach (ResultTeamInfo receiveTeamInfo in resultData.receiveTeamInfoList) {

					TeamCtrl receiveTeam = GetTeam(receiveTeamInfo.teamId);

					ResultDamageInfo receiveDamageInfo = receiveTeamInfo.GetDamageInfoAll();

					// Chain knockback is shared only when ReflectDamage returns nonzero, the team
					// has chain teams, and its entry carries some vector, stop count or brake.
					int hitCount = ReflectDamage(false, receiveTeam, receiveDamageInfo, cmdId, cmdObjId, efId);
					if (hitCount != 0) {

						// 反射者のチェイントームチェック
						if (receiveTeam.mChainTeamList.Count != 0) {
							if (!((receiveDamageInfo.damageVec == Vector3.ZERO) && (receiveDamageInfo.damageStopCount == 0) && (receiveDamageInfo.brakePower == 0))) {
								// Only chain teams that are also in the KAKUSEI_NAKAMA_KAJURA
								// target list receive the shared knockback.
								List<TeamCtrl> target = GetAllChainTeamListWithResultData(receiveTeam, EffectID.KAKUSEI_NAKAMA_KAJURA, resultData);
								if (emitterDrData == null) {
									emitterDrData = new List<ResultTeamInfo>();
								}
								foreach (TeamCtrl chainTeam in receiveTeam.mChainTeamList) {
									if (target.Exists(a => a.TeamId == chainTeam.TeamId)) {
										// Knockback from several receivers to the same chain team
										// is summed into one pending entry under damage key 0.
										ResultTeamInfo drTeam = emitterDrData.FirstOrDefault(t => t.teamId == chainTeam.TeamId);
										if (drTeam == null) {
											ResultTeamInfo addEmitterDrData = new ResultTeamInfo { teamId = chainTeam.TeamId };
											ResultDamageInfo drInfo = addEmitterDrData.GetDamageInfo(0);
											drInfo.damageVec = new Vector3(receiveDamageInfo.damageVec);
											drInfo.damageStopCount = receiveDamageInfo.damageStopCount;
											drInfo.brakePower = receiveDamageInfo.brakePower;
											emitterDrData.Add(addEmitterDrData);
										}
										else {
											ResultDamageInfo drInfo = drTeam.GetDamageInfo(0);
											drInfo.damageVec += receiveDamageInfo.damageVec;
											drInfo.damageStopCount += receiveDamageInfo.damageStopCount;
											drInfo.brakePower += receiveDamageInfo.brakePower;
										}
									}
								}
							}
						}
					}
				}

				// チェイントーム分のダメージ反射判定(結果の上書き)
				if (emitterDrData != null) {
					foreach (ResultTeamInfo copyInfo in emitterDrData) {
						ResultDamageInfo copy = copyInfo.GetDamageInfoAll();
						ResultTeamInfo team = resultData.receiveTeamInfoList.FirstOrDefault(t => t.teamId == copyInfo.teamId);
						if (team == null) {
							// A chain team with no entry in the results gets a new one with the
							// summed knockback, and bit 5 is set on it. An existing entry has the
							// sums added onto its key-0 record.
							ResultDamageInfo drInfo = GetAndSetTeamInfo(resultData, copyInfo.teamId).GetDamageInfo(0);
							drInfo.damageVec.X = copy.damageVec.X;
							drInfo.damageVec.Y = copy.damageVec.Y;
							drInfo.damageVec.Z = copy.damageVec.Z;
							drInfo.damageStopCount = copy.damageStopCount;
							drInfo.brakePower = copy.brakePower;
							drInfo.effectBitArray |= (1u << 5);
						}
						else {
							ResultDamageInfo drInfo = team.GetDamageInfo(0);
							drInfo.damageVec += copy.damageVec;
							drInfo.damageStopCount += copy.damageStopCount;
							drInfo.brakePower += copy.brakePower;
						}
					}
				}

				if(myPlayer != null){
					if(myPlayer.IsAbility(AbilityID.IMPACT_COUNTER)){
                        // IMPACT_COUNTER counts the receiving teams for which ReflectDamage
                        // returns 0. Each counted team adds a quarter of myTeam's MaxHP to
                        // myTeam's own heal, so MaxHP 1000 with two teams adds 500.
                        int impactCounterCount = resultData.receiveTeamInfoList.Count(resultTeamInfo => ReflectDamage(false, GetTeam(resultTeamInfo.teamId), resultTeamInfo.GetDamageInfoAll(), cmdId, cmdObjId, efId) == 0);
						if(impactCounterCount > 0){
							ResultTeamInfo resultTeamInfo = GetAndSetTeamInfo(resultData, myTeam.TeamId);
							for(int i = 0; i < impactCounterCount; ++i){
                                ResultDamageInfo resultDamageInfo = resultTeamInfo.GetDamageInfo(myTeam.TeamId, true);
								// A heal of -1 is treated as "no heal" and reset to 0 before
								// adding, so the sum is not one short.
								if(resultDamageInfo.heal == -1){
									resultDamageInfo.heal = 0;
								}
								// カウンター回復
								resultDamageInfo.heal += (short)(myTeam.MaxHP * 0.25f);
							}
						}
					}
				}


				// トレジャー所持者のチェック
				ResultTeamInfo treasureOwnerResult = resultData.receiveTeamInfoList.FirstOrDefault(a => a.teamId == mTreasure.mOwnerTeamId);
				// The treasure heal applies only when the treasure owner is among the receivers
				// and ReflectDamage returns 0 for it. Each of myTeam's players with
				// TREASURE_GUARD_HEAL then adds a quarter of MaxHP.
				if (treasureOwnerResult != null) {
                    ResultDamageInfo ownerDamageInfo = treasureOwnerResult.GetDamageInfoAll();
                    if (ReflectDamage(false, GetTeam(treasureOwnerResult.teamId), ownerDamageInfo, cmdId, cmdObjId, efId) == 0) {
						
						ResultDamageInfo resultDamageInfo = GetAndSetTeamInfo(resultData, myTeam.TeamId).GetDamageInfo(myTeam.TeamId, true);
                        foreach (Player player in myTeam.mPlayerList.Where(player => player.mAbilityList.Exists(abilityData => abilityData.mAbilityId == AbilityID.TREASURE_GUARD_HEAL))) {
                            if (resultDamageInfo.heal == -1) {
                                resultDamageInfo.heal = 0;
                            }
                            resultDamageInfo.heal += (short)(myTeam.MaxHP * 0.25f);
                        }
					}
				}
			}

            // 反映前HPの保存・復元
            if (cmdRes != null || cmdObjRes != null) {
                // For command and command-object results, the server records each receiver's HP
                // before applying, and the client restores HP from that record. This way both
                // sides apply damage from the same starting HP.
                foreach (ResultTeamInfo receiveTeamInfo in resultData.receiveTeamInfoList) {
                    TeamCtrl receiveTeam = GetTeam(receiveTeamInfo.teamId);
                    if (GameParameters.Instance.IsServer) {
                        receiveTeamInfo.beforeHp = receiveTeam.mCurrentHP;
                    }
                    else {
                        receiveTeam.mCurrentHP = receiveTeamInfo.beforeHp;
                    }
                }
            }

            // 特性処理
            if (cmdRes != null) {
                // Only one ability trigger runs, in priority order: command, then command object,
                // then repeat effect. The trigger runs before any team result is applied.
                AbilityProcess(eTriggerType.COMMAND_RESULT, null, resultData, cmdRes.CommandReservationIndex);
            } else if (cmdObjRes != null) {
                AbilityProcess(eTriggerType.COMMAND_OBJECT_RESULT, null, resultData, cmdObjRes.CommandObjectReservationIndex);
            } else if (effectData != null){
                AbilityProcess(eTriggerType.REPEAT_EFFECT, null, resultData, 0);
            }

            int count = resultData.receiveTeamInfoList.Count;

            // myTeam's own entry is applied first, and only the first match is used. The other
            // teams' entries follow in list order.
            for (int i = 0; i < count; i++) {
                if (resultData.receiveTeamInfoList[i].teamId == myTeam.TeamId) {
                    // 自チーム結果反映処理
                    ExecutionReflectionTeam(myTeam, myPlayer, resultData.receiveTeamInfoList[i], cmdId, cmdObjId, efGroupId, efId);
                    break;
                }
            }
            for (int i = 0; i < count; i++) {
                if (resultData.receiveTeamInfoList[i].teamId != myTeam.TeamId) {
                    // 他チーム結果反映処理
                    ExecutionReflectionTeam(myTeam, myPlayer, resultData.receiveTeamInfoList[i], cmdId, cmdObjId, efGroupId, efId);
                }
            }
        }

        /// <summary>
        /// 結果反映処理
        /// </summary>
        /// <param name="myTeam"></param>
        /// <param name="resultTeamInfo"></param>
        private void ExecutionReflectionTeam(
            TeamCtrl myTeam,
            Player myPlayer,
            ResultTeamInfo resultTeamInfo,
            CommandID commandId = 0,
            CommandObjectID commandObjectId = 0,
            EffectGroupID effectGroupId = 0,
            EffectID effectId = 0
        ) {

            // A result for an unknown team id is logged as fatal and skipped without touching any
            // state.
            TeamCtrl targetTeam = GetTeam(resultTeamInfo.teamId);
			if (targetTeam == null) {
				Log(LogLevel.FATAL, "[ExecutionReflectionTeam]Result Team Id is Null. cmdId:{0}, cmdObjId:{1}, efId:{2}", commandId, commandObjectId, effectId);
				return;
			}

			// ダメージ
			foreach (ResultDamageInfo resultDamageInfo in resultTeamInfo.damageInfoList) {
                TeamCtrl attackTeam = GetTeam(resultDamageInfo.giveTeamId);
                // Each damage record is applied with the attacker team found from its giveTeamId.
                ReceiveDamage(resultDamageInfo, targetTeam, attackTeam, myPlayer, commandId, commandObjectId, effectGroupId, effectId);
			}

			// 戦闘不能かどうか
			if (targetTeam.IsRetire() || targetTeam.IsRestart()) {
				// When the target is retired or restarting and there is an acting team, the defeat
				// is counted for it. MORI_NO_KENJA also resets every command's reuse counter to 0
				// and reports each reset.
				if (myTeam != null) {

					// アビリティ判定
                    if (myPlayer != null) {
                        if (myPlayer.IsAbility(AbilityID.MORI_NO_KENJA)) {
                            for (int i = 0; i < myPlayer.CommandStateArray.Count; ++i) {
                                myPlayer.CommandStateArray[i].mReuseCounterMs = 0;
                                CallbackResetCoolTime(myTeam, myPlayer, myPlayer.CommandStateArray[i].CommandNumber);
                            }
                        }
                    }

					// 撃破数
					ActionCounter(myTeam, ActionId.DEFEATED_ENEMY_COUNT, 1);
				}
			}

			// トレジャー所持のチェック
			if (mTreasure.OwnerTeamId == targetTeam.TeamId) {
				// 戦闘不能かどうか
				if (targetTeam.IsRetire() || targetTeam.IsRestart()) {
                    // If the treasure owner went down with no live acting team, ownership moves to
                    // the first team returned by SortTeamPositionX. Otherwise the acting team
                    // takes the treasure and StealTreasure runs.
                    if (myTeam == null || myTeam.IsRetire() || myTeam.IsRestart()) {

                        List<TeamCtrl> teamList = SortTeamPositionX();
                        foreach (TeamCtrl team in teamList) {
                            // X座標の最大チームのトレジャー所持者に変更
                            mTreasure.ChangeOwner(team.TeamId);
                            break;
                        }
                    }
                    else {
                        // トレジャー所持者をダメージを与えたチームに変更
                        mTreasure.ChangeOwner(myTeam.TeamId);
                        // 不意打ち : ２名が戦闘不能になるとトレジャー奪取
                        StealTreasure(myTeam, targetTeam);
                    }
				}
			}

			// バフ効果があるかどうか
			bool isBuffEffect = false;
			// Only mCommonEffectList is scanned for damage-down effects, despite the variable
			// name.
			int moveEffectCount = targetTeam.mCommonEffectList.Count;
			if(moveEffectCount > 0){
				for(int i = 0; i < moveEffectCount; ++i){
					EffectGroupID EffectGroupID = targetTeam.mCommonEffectList[i].mEffectGroupId;

					// 与ダメージダウンが入っていたらダメージを与えたかどうかと敵対チームかどうか、さらに命中しているかどうか
					if(EffectGroupID == EffectGroupID.DAMAGE_DOWN_RATE && resultTeamInfo.teamId != myTeam.TeamId && resultTeamInfo.GetDamageInfoAll().damage >= 0){
						// A damage-down effect on a team other than myTeam counts as a buff only
						// for command or command-object results whose summed damage is not
						// negative. A -1 "no damage" result does not count.
						if(commandId != 0 || commandObjectId != 0 ){
							isBuffEffect = true;

							// 継承の場合
							if(commandId == CommandID.BUFF_INHERIT){
								// 助手が動作を行った場合
								CheckAbilityAndSetEffect(AbilityID.CITY_COMBAT_COMMAND_PLAYER1, targetTeam, targetTeam.mCommonEffectList[i].mUserId, 0);
								// For BUFF_INHERIT, each of the four helper abilities is checked
								// against the player who applied the effect.
								CheckAbilityAndSetEffect(AbilityID.CITY_COMBAT_COMMAND_PLAYER2, targetTeam, targetTeam.mCommonEffectList[i].mUserId, 0);
								CheckAbilityAndSetEffect(AbilityID.CITY_COMBAT_COMMAND_PLAYER3, targetTeam, targetTeam.mCommonEffectList[i].mUserId, 0);
								CheckAbilityAndSetEffect(AbilityID.CITY_COMBAT_COMMAND_PLAYER4, targetTeam, targetTeam.mCommonEffectList[i].mUserId, 0);

								// 継承を付与したプレイヤーが「戦闘の訓練」を持っているかどうか
								Player player = targetTeam.GetPlayer(targetTeam.mCommonEffectList[i].mUserId);
								if(player != null){
									// 戦闘の訓練を持っていたらLVを取得する
									byte lv = player.IsCommand(CommandID.COMBAT_TRAINING);
									// IsCommand returns the COMBAT_TRAINING level, and 0 means the
									// player lacks the command. The level is passed on to the
									// effect.
									if(lv > 0){
										CheckAbilityAndSetEffect(AbilityID.COMBAT_TRAINING_COMBAT_COMMAND, targetTeam, targetTeam.mCommonEffectList[i].mUserId, lv);
									}
								}
							}
						}
					}
				}
			}

			// 一回でもバフ効果がかかっていて継承が実行されたらまず０人目の戦闘の訓練を持つプレイヤーのコマンド使用済み判定
			if(isBuffEffect && commandId == CommandID.BUFF_INHERIT){
				// The team-level COMBAT_TRAINING check runs once after the scan, using myPlayer's
				// id, however many effects matched.
				CheckAbilityAndSetEffect(AbilityID.COMBAT_TRAINING_TEAM, myTeam, myPlayer.UserId, 0);
			}

			// エフェクト付与情報反映
			if(resultTeamInfo.addEffectList != null){
				foreach(ASClientOperations.Room.Event.EventEffectSync addEffect in resultTeamInfo.addEffectList){
					// Effects are added before removals are applied. The removal list includes
					// entries queued by DamageCalculation.
					AddEffect(targetTeam, addEffect, commandId);
				}
			}

			// エフェクト解除情報
			if(resultTeamInfo.removeEffectList != null){
				foreach(RemoveEffectInfo removeEffect in resultTeamInfo.removeEffectList){
					// Each removal uses the effect index and removal type recorded in the result,
					// such as NATURE or ACTIVATE.
					RemoveEffect(targetTeam, removeEffect.effectIndex, removeEffect.removeType);
				}
			}

        }
    }
}
