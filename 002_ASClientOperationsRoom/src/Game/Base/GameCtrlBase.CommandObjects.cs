/*
 * Runs the per-tick life of command objects: each object is moved, tested against teams for
 * collisions, has its wait and break timers counted down, and is handed to type-specific
 * activation hooks that are empty virtual methods here. The sign checks decide, team by team,
 * whether to reserve a TEAM_HIT activation through SetCommandObjectReservation. That method fills
 * a slot in the fixed reservation array, adds it to the active list and raises the activation
 * callback, and RemoveCommandObjectReservation undoes all of this. The execution methods later
 * turn a reservation into a CommandResultBaseData listing damage, effects to add and effects to
 * remove. Every execution method first clears and then fills the same mCommandResData and
 * mCmdExeHitTeamList, so a returned result holds only until the next execution call. Within a
 * tick, CommandObjectProcess does moves and collisions first, then reservation processing, then
 * removal.
 */
#region using
using System;
using System.Collections.Generic;
using ASBattleMasterData;
using System.Linq;
#endregion
namespace ASClientOperations.Room.Game.Base
{
	public partial class GameCtrlBase : ReuseObject
    {
		#region メソッド

		#region コマンドオブジェクトベース処理

		/// <summary>
		/// SearchAndSet is given the fixed array and the set data and returns an index. A negative
		/// index is treated as no free slot: it is logged as a capacity overrun and the method
		/// returns false.
		/// </summary>
		private bool SetCommandObjectReservation(object cmdObjResSetData)
        {
            int ii;

            ii = SearchAndSet(mCommandObjectReservationArray, cmdObjResSetData);
            if (ii >= 0)
            {
            	// The command object is looked up from the index stored in the filled slot. The
            	// slot is put in the active list before the callback fires, so an override already
            	// finds it listed.
            	var co = GetCommandObject(mCommandObjectReservationArray[ii].CommandObjectIndex);
				mCommandObjectReservationList.Add(mCommandObjectReservationArray[ii]);
            	CallbackActivateCommandObject(co, mCommandObjectReservationArray[ii]);
                return true;
            }
            // The sign checks in this file discard the return value, so a full array is only
            // visible through this log line.
            Log(LogLevel.ERROR, "[SetCommandObjectReservation]CommandObjectReservation Array Capacity Over.");
            return false;
        }

		/// <summary>
		/// コマンドオブジェクト発動イベント.
		/// </summary>
		/// <param name="cmdObj">発動したコマンドオブジェクト</param>
		/// <param name="cmdObjRes">削除したコマンドオブジェクト予約情報</param>
		protected virtual void CallbackActivateCommandObject(CommandObject cmdObj, CommandObjectReservation cmdObjRes)
        {
        }

        /// <summary>
        /// コマンドオブジェクト実行イベント.
        /// </summary>
        /// <param name="commandObjectReservationIndex">コマンドオブジェクトインデックス</param>
        /// <param name="myTeam">自軍部隊オブジェクト</param>
		protected virtual void CallbackCommandObjectExecution(CommandObjectID commandObjectId, uint commandObjectReservationIndex, ActivateType activeType, Vector3 position, Vector3 rotate, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData cmdObjData)
        {
        }

		/// <summary>
		/// コマンドオブジェクト予約削除.
		/// </summary>
		/// <param name="cmdObjRes">削除したコマンドオブジェクト予約情報</param>
		protected void RemoveCommandObjectReservation(CommandObjectReservation cmdObjRes)
        {
            // The callback runs first, while the reservation still holds its data. Release and
            // Init below wipe that data.
            CallbackRemoveCommandObjectReservation(cmdObjRes);
            // Only the first result whose CommandObjectReservationIndex matches is cleared. The
            // break matters because the list has just been changed inside the loop.
            for (int i = 0; i < mCommandObjectResultList.Count; i++)
            {
            	if (mCommandObjectResultList[i].CommandObjectReservationIndex == cmdObjRes.CommandObjectReservationIndex)
                {
            		mCommandObjectResultList[i].Release();
					mCommandObjectResultList[i].Init();
					mCommandObjectResultList.Remove(mCommandObjectResultList[i]);
                    break;
                }
            }
            
			// 未使用時の情報に初期化.
			cmdObjRes.Release();
			// After Init the slot stays in mCommandObjectReservationArray. Only the reference in
			// the active list is dropped on the next line.
			cmdObjRes.Init();
			mCommandObjectReservationList.Remove(cmdObjRes);
        }

		/// <summary>
        /// コマンドオブジェクト削除イベント.
        /// </summary>
		/// <param name="cmdObjResData">コマンドオブジェクト予約情報</param>
		protected virtual void CallbackRemoveCommandObjectReservation(CommandObjectReservation cmdObjResData)
        {
        }

        /// <summary>
		/// コマンドオブジェクト破棄送信イベント.
        /// </summary>
		/// <param name="commandObjectIndex">コマンドオブジェクトインデックス</param>
		/// <param name="removeCon">削除条件</param>
		protected virtual void CallbackSendCommandObjectRemove(uint commandObjectIndex, RemoveCondition removeCon)
        {
        }

		#region サイン
		#region 歌エリア使用時

		/// <summary>
		/// Decides for one team and a song-area sign whether to reserve a hit. The sign's own team
		/// is skipped. A team is also skipped if it carries a SIGN_HIGH_POWER move effect from the
		/// same team and user with mRefEffectIndex 0, or any common effect whose raw id is 100055.
		/// Every other team gets a TEAM_HIT reservation.
		/// </summary>
		protected void SongAreaObjectExecution(CommandObject cmdObj, TeamCtrl team)
		{
			//サイン自身は除外
			if (team.TeamId == cmdObj.mSetTeamId)
			{
				return;
			}

			//自軍(使用者)は除外
			bool isMine = team.mMoveEffectList.Exists(e =>
				e.mEffectGroupId == EffectGroupID.SIGN_HIGH_POWER &&
				e.mSetTeamId == cmdObj.mSetTeamId &&
				e.mSetUserId == cmdObj.mSetUserId &&
				e.mRefEffectIndex == 0
			);
			// The effect id is cast to int and compared with a literal, so this test matches on
			// the numeric id alone, whatever its group.
			bool isTap = team.mCommonEffectList.Exists(e => (int)e.mEffectId == 100055);	//スナイプモードタップ時除外
			if (isMine || isTap)
			{
				return;
			}

			// countdownMs is zero, so the reservation carries no delay of its own.
			var cmdObjResSetData = new CommandObjectReservationSetData()
			{
			    commandObjectIndex = cmdObj.mIndex,
			    activateType = ActivateType.TEAM_HIT,
			    activateTeamId = team.TeamId,
			    countdownMs = 0
			};

			SetCommandObjectReservation(cmdObjResSetData);
		}

		#endregion
		#region 龍の怒号使用時

		/// <summary>
		/// Unlike the song area, a team already carrying this caster's dragon-shout move effect is
		/// not skipped outright. It is reserved again only when its X lies on the side that the
		/// sign of the effect's param1 points to. The tap test applies only to teams without that
		/// effect.
		/// </summary>
		protected void DragonShoutObjectExecution(CommandObject cmdObj, TeamCtrl team)
		{
			//サイン自身は除外
			if (team.TeamId == cmdObj.mSetTeamId)
			{
				return;
			}

			// isCommand collects the outcome of both branches below, so that a single reservation
			// call is made.
			bool isCommand = false;

			//自軍(使用者)は除外
			var signMoveEffect = team.mMoveEffectList.FirstOrDefault(e =>
				e.mEffectGroupId == EffectGroupID.SIGN_DRAGON_SHOUT &&
				e.mSetTeamId == cmdObj.mSetTeamId &&
				e.mSetUserId == cmdObj.mSetUserId &&
				e.mRefEffectIndex == 0
			);

			//スナイプモードタップ時除外
			bool isTap = team.mCommonEffectList.Exists(e => (int)e.mEffectId == 100055);	

			// The team's X is compared with the sign's X. Example with the sign at X=100: a team
			// at X=80 with param1 +0.0015 is hit (80<100 and >0), and so is a team at X=120 with
			// param1 -0.0015. A team at X=80 with -0.0015 is not hit. DragonShoutExecution sets
			// param1 to -0.0015 for a team left of the sign, so the team re-triggers only after
			// crossing to the other side.
			if (signMoveEffect != null)
			{
				//正方向でサインの方が大きい場合(サインに当たる)
				//負方向でサインの方が小さい場合(サインに当たる)
				if (team.mVehicle.mPosition.X < cmdObj.mPosition.X && signMoveEffect.mParam1 > 0 ||
				    team.mVehicle.mPosition.X >= cmdObj.mPosition.X && signMoveEffect.mParam1 < 0)
				{
					isCommand = true;
				}
			}
			//自分ではない時はタップ時以外チェック
			else if (!isTap)
			{
				// A team without the caster's effect is reserved unless it carries the common
				// effect with id 100055.
				isCommand = true;
			}

			if (isCommand)
			{
				var cmdObjResSetData = new CommandObjectReservationSetData()
				{
				    commandObjectIndex = cmdObj.mIndex,
				    activateType = ActivateType.TEAM_HIT,
				    activateTeamId = team.TeamId,
				    countdownMs = 0
				};

				SetCommandObjectReservation(cmdObjResSetData);
			}
		}

		#endregion
		#region 氷絶結界使用時

		/// <summary>
		/// Unlike the other sign checks, the placing team is not excluded. Any team is reserved
		/// unless it already has a SIGN_FREEZING_ZONE common effect from this team and user with
		/// mRefEffectIndex 0, so each team holds at most one such application from a given caster
		/// at a time.
		/// </summary>
		protected void ShieldFreezingZoneObjectExecution(CommandObject cmdObj, TeamCtrl team)
		{
			//効果適用済みは除外
			bool isSet = team.mCommonEffectList.Exists(e =>
				e.mEffectGroupId == EffectGroupID.SIGN_FREEZING_ZONE &&
				e.mSetTeamId == cmdObj.mSetTeamId &&
				e.mSetUserId == cmdObj.mSetUserId &&
				e.mRefEffectIndex == 0
			);
			if (isSet)
			{
				return;
			}

            SetCommandObjectReservation(new CommandObjectReservationSetData()
			{
			    commandObjectIndex = cmdObj.mIndex,
			    activateType = ActivateType.TEAM_HIT,
			    activateTeamId = team.TeamId,
			    countdownMs = 0
			});
		}

		#endregion

		#region 広域回転体使用時

		/// <summary>
		/// Follows the same rules as the song-area check, but tests for a SIGN_WINDMILL move effect
		/// from the same team and user.
		/// </summary>
		protected void WindstormObjectExecution(CommandObject cmdObj, TeamCtrl team)
		{
			//サイン自身は除外
			if (team.TeamId == cmdObj.mSetTeamId)
			{
				return;
			}
			
			//自軍(使用者)は除外
			bool isMine = team.mMoveEffectList.Exists(e =>
				e.mEffectGroupId == EffectGroupID.SIGN_WINDMILL &&
				e.mSetTeamId == cmdObj.mSetTeamId &&
				e.mSetUserId == cmdObj.mSetUserId &&
				e.mRefEffectIndex == 0
			);
			bool isTap = team.mCommonEffectList.Exists(e => (int)e.mEffectId == 100055);	//スナイプモードタップ時除外
			if (isMine || isTap)
			{
				return;
			}

			var cmdObjResSetData = new CommandObjectReservationSetData()
			{
			    commandObjectIndex = cmdObj.mIndex,
			    activateType = ActivateType.TEAM_HIT,
			    activateTeamId = team.TeamId,
			    countdownMs = 0
			};

			SetCommandObjectReservation(cmdObjResSetData);
		}

		#endregion
		#endregion
		#region 爆弾使用時

		/// <summary>
		/// Explodes a bomb object. Every non-owner team whose capsule lies within range is hit,
		/// or only targetTeam when one is given. Damage and the status effect for the arrow type
		/// are then applied, and reflect handling follows.
		/// </summary>
		protected virtual CommandResultBaseData BombBreakExecution(CommandObject cmdObj,
		                                                           CommandObjectReservation cmdObjRes,
		                                                           CommandObjectResult cmdObjResult,
		                                                           TeamCtrl myTeam, Player myPlayer,
		                                                           TeamCtrl targetTeam)
        {
            ASBattleMasterData.MstEffectInfo pMstEffectInfo;
            ResultTeamInfo pResultTeamInfo;
            // pCmdExeResData is the shared mCommandResData, not a new object. The caller receives
            // this same instance.
            CommandResultBaseData pCmdExeResData = mCommandResData;
            EffectMixGive pEffectMixGive, pEffectMixGiveTmp;
            EffectMixReceive pEffectMixReceive;
			DamageParameters pDamageParameters;
			ExplosionData pExplosionData;
			ResultDamageInfo pResultDamageInfo;

			#region 爆発処理
			// 必要情報入力.
			pCmdExeResData.Clear();
			// Both shared buffers are emptied first so that hits and results from an earlier
			// execution are not reported again.
			mCmdExeHitTeamList.Clear();

			// マスタから、判定位置、取得半径を設定する.
			pEffectMixGive = GetEffectMixGive(myTeam, myPlayer, CommandID.NONE, cmdObj.mId);

			// 発生場所、判定距離を取得.
			pExplosionData = (ExplosionData)cmdObj.mCommandObjectData;
			// The owner's team is never hit. A null targetTeam lets every other team be tested;
			// otherwise only the team with the matching TeamId is tested. The test takes the
			// squared distance from the object's position to the capsule segment between the front
			// and rear points. It compares that with (half of CollisionScale.Y plus
			// mExplosionRange) squared, which avoids a square root. Example: scale Y 4 and range
			// 10 give a limit of 12²=144, so a squared distance of 100 (10 units) counts as a hit.
			foreach (TeamCtrl pTeamCtrl in mTeamCtrlList)
			{
				if (pTeamCtrl.TeamId != myTeam.TeamId)
				{
					if (targetTeam == null ||
						pTeamCtrl.TeamId == targetTeam.TeamId)
					{
						// 爆発処理判定.
						if (Vector3.SqDistPointSegment(((CollisionCapsuleModelData)pTeamCtrl.Vehicle.mModelCollisionData).mFrontPoint,
							((CollisionCapsuleModelData)pTeamCtrl.Vehicle.mModelCollisionData).mRearPoint, cmdObj.Position) < (pTeamCtrl.Vehicle.CollisionScale.Y / 2 + pExplosionData.mExplosionRange) * (pTeamCtrl.Vehicle.CollisionScale.Y / 2 + pExplosionData.mExplosionRange))
						{
							// 対象チームに追加.
							mCmdExeHitTeamList.Add(pTeamCtrl);
							// With a single target team given, the scan stops once it is found.
							if (targetTeam != null)
							{
								break;
							}
						}
					}
				}
			}
			
			// 爆発範囲にいるチームのダメージ処理.
			if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
			{
                // Only ARROW_GROUND and ARROW_BLAST get the small factor and medium vector and
                // stop values. Every other id is damaged with a default-constructed
                // DamageParameters.
                pDamageParameters = new DamageParameters();

				switch (cmdObj.mId)
				{
					case CommandObjectID.OBJ_EXPLODE_ARROW_GROUND:
					case CommandObjectID.OBJ_EXPLODE_ARROW_BLAST:
                        pDamageParameters.damageFactor = CommonMethods.DAMAGE_FACTOR_SMALL;
                        pDamageParameters.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        pDamageParameters.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
						break;
				}
                
				foreach (TeamCtrl pTeamCtrl in mCmdExeHitTeamList)
				{
					// For each hit team, in this order: its result entry is fetched or created; a
					// give mix for that target is derived from the base give mix; the target's
					// receive mix is taken; the give mix is refined again with the three-argument
					// overload; and DamageCalculation returns the updated team info.
					pResultTeamInfo = GetAndSetTeamInfo(pCmdExeResData, pTeamCtrl.TeamId);
					pEffectMixGiveTmp = GetEffectMixGive(pEffectMixGive, myTeam, myPlayer, pTeamCtrl, CommandID.NONE, cmdObj.mId);
					pEffectMixReceive = GetEffectMixReceive(pTeamCtrl, myTeam, CommandID.NONE);

					pEffectMixGiveTmp = GetEffectMixGive (pEffectMixGiveTmp, myTeam, myPlayer);
					
					pResultTeamInfo = DamageCalculation(myTeam, myPlayer, pTeamCtrl, pDamageParameters,
					                                    pEffectMixGiveTmp, pEffectMixReceive,
					                                    pResultTeamInfo, pCmdExeResData);
					// This fetches the damage record keyed by the attacker's team id, and the
					// status bits below are OR'ed into it.
					pResultDamageInfo = pResultTeamInfo.GetDamageInfo(myTeam.TeamId, false);

					// The shock and poison condition below simplifies to "not both": the status is
					// skipped only when the team has the fire safety-measure effect and also some
					// effect of type MAP_EFFECT.
					bool isSafetyMeasures  = pTeamCtrl.mCommonEffectList.Exists(
					                                      	a => a.mEffectId == EffectID.EFC_MAP_FIRE_SAFETY_MEASURE);

					bool hasMapEffect = pTeamCtrl.mCommonEffectList.Any(a => a.mEffectType == EffectType.MAP_EFFECT);

					var resEffectSetData = new EffectSetData();

					// 爆発から発生する状異効果処理.
					switch (cmdObj.mId)
					{
						case CommandObjectID.OBJ_EXPLODE_ARROW_SHOCK:
						if (!isSafetyMeasures || (isSafetyMeasures && !hasMapEffect))
						{
							resEffectSetData = CreateParalysisEffectData(pTeamCtrl);
							// The paralysis effect is added only when CreateParalysisEffectData
							// returns an id other than NONE. The PARALYSIS bit on the next lines
							// is set even when it returns NONE.
							if (resEffectSetData.effectId != EffectID.NONE)
							{
								SetAddEffectData(resEffectSetData, pResultTeamInfo);
							}

							pResultDamageInfo.effectBitArray |= (ulong)EffectBitFlg.PARALYSIS;
						}
						break;
					
						// The fierce arrow always adds a SPEED_DOWN effect under group
						// AITEM1_BALISTICS, with its duration read from master data. It has no
						// safety-measure test and sets no effect bit.
						case CommandObjectID.OBJ_EXPLODE_ARROW_FIERCE:
						resEffectSetData = new EffectSetData()
						{
							effectGroupId = EffectGroupID.AITEM1_BALISTICS,
							effectId = EffectID.SPEED_DOWN,
							userId = 0,
							setTeamId = myTeam.TeamId,
							setUserId = myPlayer.UserId,
							countdownMs = ASBattleMasterData.MstEffectData.Instance.GetData(EffectGroupID.AITEM1_BALISTICS, EffectID.SPEED_DOWN).EffectTime,
							passiveFlg = false
						};

						SetAddEffectData(resEffectSetData, pResultTeamInfo);
						break;
					
						// Poison follows the same rules as shock: the effect is added only if its
						// id is not NONE, and the POISON bit is set whenever the condition passes.
						case CommandObjectID.OBJ_EXPLODE_ARROW_POISON:
						if (!isSafetyMeasures || (isSafetyMeasures && !hasMapEffect))
						{
							resEffectSetData = CreatePoisonEffectData(pTeamCtrl, myTeam, myPlayer);
							if (resEffectSetData.effectId != EffectID.NONE)
							{
								SetAddEffectData(resEffectSetData, pResultTeamInfo);
							}

							pResultDamageInfo.effectBitArray |= (ulong)EffectBitFlg.POISON;
						}
						break;
					}
				}
			}
			#endregion
			
            // コマンドオブジェクトリフレクト処理.
			CommonExecutionReflect(cmdObj, cmdObjRes, pCmdExeResData, cmdObj.Position, cmdObj.Rotate, myTeam, myPlayer, targetTeam);

			// CommonExecutionReflect receives the same buffer before it is returned, so whatever
			// it writes is part of the result.
			return pCmdExeResData;
        }

        #endregion
        #region 紅蓮刃使用時

        /// <summary>
        /// Damages the single team named by the reservation instead of searching by distance, then
        /// runs the common reflect step. An unknown TeamId leaves the hit list empty, and then no
        /// damage is calculated.
        /// </summary>
        protected virtual CommandResultBaseData BurningWaveExecution(CommandObject cmdObj,
		                                                             CommandObjectReservation cmdObjRes,
		                                                             CommandObjectResult cmdObjResult,
		                                                             TeamCtrl myTeam, Player myPlayer,
		                                                             TeamCtrl targetTeam)
        {
            int ilen;

            ASBattleMasterData.MstEffectInfo pMstEffectInfo;
            ResultTeamInfo pResultTeamInfo;
			CommandResultBaseData pCmdExeResData = mCommandResData;
            EffectMixGive pEffectMixGive, pEffectMixGiveTmp;
            EffectMixReceive pEffectMixReceive;
			DamageParameters pDamageParameters;

			#region 爆発処理
			// 必要情報入力.
			pCmdExeResData.Clear();
			mCmdExeHitTeamList.Clear();

			// マスタから、判定位置、取得半径を設定する.
			pEffectMixGive = GetEffectMixGive(myTeam, myPlayer, CommandID.NONE, cmdObj.mId);

            // GetTeam returning null is the only case in which the hit list stays empty.
            TeamCtrl hitTeam = GetTeam(cmdObjRes.TeamId);
            if (hitTeam != null)
            {
                // 対象チームに追加.
				mCmdExeHitTeamList.Add(hitTeam);
            }
			
			// 爆発範囲にいるチームのダメージ処理.
			if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
			{
                pDamageParameters = new DamageParameters();

				// Only OBJ_EXPLODE_ARROW_FLAME scales its factor, to 7.5% of DAMAGE_FACTOR_LARGE.
				// Other ids keep the default parameters.
				switch (cmdObj.mId)
				{
					case CommandObjectID.OBJ_EXPLODE_ARROW_FLAME:
                        pDamageParameters.damageFactor = CommonMethods.DAMAGE_FACTOR_LARGE * 0.075f;
						break;
				}
                
				// The count is read once. The list is not changed inside the loop, so the cached
				// length stays valid.
				ilen = mCmdExeHitTeamList.Count;
                for (int i = 0; i < ilen; ++i)
				{
                    pResultTeamInfo = GetAndSetTeamInfo(pCmdExeResData, mCmdExeHitTeamList[i].TeamId);
                    pEffectMixGiveTmp = GetEffectMixGive(pEffectMixGive, myTeam, myPlayer, mCmdExeHitTeamList[i], CommandID.NONE, cmdObj.mId);
					pEffectMixReceive = GetEffectMixReceive(mCmdExeHitTeamList[i], myTeam, CommandID.NONE);

					pEffectMixGiveTmp = GetEffectMixGive(pEffectMixGiveTmp, myTeam, myPlayer);
					
					pResultTeamInfo = DamageCalculation(myTeam, myPlayer, mCmdExeHitTeamList[i], pDamageParameters,
					                                    pEffectMixGiveTmp, pEffectMixReceive, pResultTeamInfo, pCmdExeResData);
				}
			}
			#endregion
			
            // コマンドオブジェクトリフレクト処理.
			CommonExecutionReflect(cmdObj, cmdObjRes, pCmdExeResData, cmdObj.Position, cmdObj.Rotate, myTeam, myPlayer, targetTeam);

			return pCmdExeResData;
        }
        #endregion
        #region 歌エリア使用時

        /// <summary>
        /// Turns a song-area reservation into effect changes for the reserved team. TEAM_HIT adds a
        /// speed-up, and TEAM_LEAVE queues removal of that speed-up. The team entry in the result
        /// is created even for other activation types, which add nothing.
        /// </summary>
        protected virtual CommandResultBaseData SongAreaExecution(CommandObject cmdObj,
		                                                          CommandObjectReservation cmdObjRes,
		                                                          CommandObjectResult cmdObjResult,
		                                                          TeamCtrl myTeam, Player myPlayer,
		                                                          TeamCtrl targetTeam)
        {
            ASBattleMasterData.MstEffectInfo pMstEffectInfo;
            ResultTeamInfo pResultTeamInfo;
			CommandResultBaseData pCmdExeResData = mCommandResData;
            EffectMixGive pEffectMixGive, pEffectMixGiveTmp;
            EffectMixReceive pEffectMixReceive;
			DamageParameters pDamageParameters;
			#region 爆発処理
			// 必要情報入力.
			pCmdExeResData.Clear();
			mCmdExeHitTeamList.Clear();

            TeamCtrl hitTeam = GetTeam(cmdObjRes.TeamId);
            if (hitTeam != null)
            {
                // 対象チームに追加.
				mCmdExeHitTeamList.Add(hitTeam);
            }
			
			// 歌エリアにいるチームへの処理.
			if (mCmdExeHitTeamList != null)
			{
                // The null check does not test for emptiness. An empty list just makes the loop
                // run zero times, and the reflect step still runs.
                pDamageParameters = new DamageParameters();
                
				foreach (TeamCtrl pTeamCtrl in mCmdExeHitTeamList)
				{
					pResultTeamInfo = GetAndSetTeamInfo(pCmdExeResData, pTeamCtrl.TeamId);
					
					switch (cmdObjRes.ActivateType)
					{
						case ActivateType.TEAM_HIT:
						{
							// Duration and passive flag come from master data, while param1 is
							// fixed at 0.0004. targetTeamId and setTeamId are both the caster's
							// team.
							var masterData = ASBattleMasterData.MstEffectData.Instance.GetData(EffectGroupID.SIGN_HIGH_POWER, EffectID.SPEED_UP);
							var effectSetData = new EffectSetData()
							{
						        effectGroupId = EffectGroupID.SIGN_HIGH_POWER,
						        effectId = EffectID.SPEED_UP,
								countdownMs = masterData.EffectTime,
			                    passiveFlg = masterData.PassiveFlg,
                                targetTeamId = myTeam.TeamId,
						        setTeamId = myTeam.TeamId,
						        setUserId = myPlayer.UserId,
                                param1 = 0.0004f
						    };

							SetAddEffectData(effectSetData, pResultTeamInfo);
							break;
						}

						// Removal is queued by effect index with type NATURE. It covers both the
						// common and the move effect lists, since either may hold the effect. Only
						// effects from this caster's team and user with mRefEffectIndex 0 match.
						case ActivateType.TEAM_LEAVE:
						{
							//自軍(使用者)のみ除外
							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mCommonEffectList.Where(a => 
								a.EffectGroupId == EffectGroupID.SIGN_HIGH_POWER &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));

							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mMoveEffectList.Where(a =>
								a.EffectGroupId == EffectGroupID.SIGN_HIGH_POWER &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));
							break;
						}
					}
				}
			}
			#endregion
			
            // コマンドオブジェクトリフレクト処理.
			CommonExecutionReflect(cmdObj, cmdObjRes, pCmdExeResData, cmdObj.Position, cmdObj.Rotate, myTeam, myPlayer, targetTeam);

			return pCmdExeResData;
        }
        #endregion
        #region 龍の怒号使用時

        /// <summary>
        /// Applies or removes the dragon-shout effect on the reserved team. On a hit, param1
        /// records which side of the sign the team stood on. Earlier effects from the same caster
        /// with a different param1 are queued for removal, so only the effect for the current side
        /// is meant to remain.
        /// </summary>
        protected virtual CommandResultBaseData DragonShoutExecution(CommandObject cmdObj,
		                                                             CommandObjectReservation cmdObjRes,
		                                                             CommandObjectResult cmdObjResult,
		                                                             TeamCtrl myTeam, Player myPlayer,
		                                                             TeamCtrl targetTeam)
        {
            ASBattleMasterData.MstEffectInfo pMstEffectInfo;
            ResultTeamInfo pResultTeamInfo;
            CommandResultBaseData pCmdExeResData = mCommandResData;
            EffectMixGive pEffectMixGive, pEffectMixGiveTmp;
            EffectMixReceive pEffectMixReceive;
			DamageParameters pDamageParameters;
			#region 爆発処理
			// 必要情報入力.
			pCmdExeResData.Clear();
			mCmdExeHitTeamList.Clear();

            TeamCtrl hitTeam = GetTeam(cmdObjRes.TeamId);
            if (hitTeam != null)
            {
                // 対象チームに追加.
				mCmdExeHitTeamList.Add(hitTeam);
            }
			
			// 爆発範囲にいるチームのダメージ処理.
			if (mCmdExeHitTeamList != null)
			{
                pDamageParameters = new DamageParameters();
                
				foreach (TeamCtrl pTeamCtrl in mCmdExeHitTeamList)
				{
					pResultTeamInfo = GetAndSetTeamInfo(pCmdExeResData, pTeamCtrl.TeamId);
					
					switch (cmdObjRes.ActivateType)
					{
						case ActivateType.TEAM_HIT:
						{
							// Example with the sign at X=100: a team at X=80 gets -0.0015 and a
							// team at X=100 or beyond gets +0.0015. This is the value that
							// DragonShoutObjectExecution later tests the sign of.
							var paramValue = pTeamCtrl.mVehicle.mPosition.X < cmdObj.mPosition.X ? -0.0015f : 0.0015f;
							
							var masterData = ASBattleMasterData.MstEffectData.Instance.GetData(EffectGroupID.SIGN_DRAGON_SHOUT, EffectID.DRAGONS_FURY_STAN);
                            var effectSetData = new EffectSetData()
							{
						        effectGroupId = EffectGroupID.SIGN_DRAGON_SHOUT,
						        effectId = EffectID.DRAGONS_FURY_STAN,
								countdownMs = masterData.EffectTime,
				                passiveFlg = masterData.PassiveFlg,
						        setTeamId = myTeam.TeamId,
						        setUserId = myPlayer.UserId,
                                param1 = paramValue
						    };

							// The new effect is added first, and then the opposite-side effects
							// are queued for removal. An existing effect with the same param1 is
							// not queued, because the inequality excludes it.
							SetAddEffectData(effectSetData, pResultTeamInfo);
							//指定されたエフェクトIDではない同属性のデバフは破棄
							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mCommonEffectList.Where(a => 
								a.EffectGroupId == EffectGroupID.SIGN_DRAGON_SHOUT &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0 &&
								a.mParam1 != paramValue).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));

							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mMoveEffectList.Where(a =>
								a.EffectGroupId == EffectGroupID.SIGN_DRAGON_SHOUT &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0 &&
								a.mParam1 != paramValue).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));
							break;
						}

						// Leaving removes every dragon-shout effect from this caster, whatever its
						// param1.
						case ActivateType.TEAM_LEAVE:
						{
							//自軍(使用者)のみ除外
							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mCommonEffectList.Where(a => 
								a.EffectGroupId == EffectGroupID.SIGN_DRAGON_SHOUT &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));

							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mMoveEffectList.Where(a =>
								a.EffectGroupId == EffectGroupID.SIGN_DRAGON_SHOUT &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));
							break;
						}
					}
				}
			}
			#endregion
			
            // コマンドオブジェクトリフレクト処理.
			CommonExecutionReflect(cmdObj, cmdObjRes, pCmdExeResData, cmdObj.Position, cmdObj.Rotate, myTeam, myPlayer, targetTeam);

			return pCmdExeResData;
        }
        #endregion
        #region 氷絶結界使用時

        /// <summary>
        /// Applies or removes the freezing-zone effect on the reserved team, whichever team that
        /// is. A TEAM_HIT sets no targetTeamId and no param1, so those keep their initializer
        /// defaults.
        /// </summary>
        protected virtual CommandResultBaseData ShieldFreezingZoneExecution(CommandObject cmdObj,
		                                                                    CommandObjectReservation cmdObjRes,
		                                                                    CommandObjectResult cmdObjResult,
		                                                                    TeamCtrl myTeam, Player myPlayer,
		                                                                    TeamCtrl targetTeam)
        {
            ASBattleMasterData.MstEffectInfo pMstEffectInfo;
            ResultTeamInfo pResultTeamInfo;
            CommandResultBaseData pCmdExeResData = mCommandResData;
            EffectMixGive pEffectMixGive, pEffectMixGiveTmp;
            EffectMixReceive pEffectMixReceive;
			DamageParameters pDamageParameters;
			#region 爆発処理
			// 必要情報入力.
			pCmdExeResData.Clear();
			mCmdExeHitTeamList.Clear();

            TeamCtrl hitTeam = GetTeam(cmdObjRes.TeamId);
            if (hitTeam != null)
            {
                // 対象チームに追加.
				mCmdExeHitTeamList.Add(hitTeam);
            }
			
			// 使用者、違うチームだった場合.
			if (mCmdExeHitTeamList != null)
			{
                pDamageParameters = new DamageParameters();
                
				foreach (TeamCtrl pTeamCtrl in mCmdExeHitTeamList)
				{
					pResultTeamInfo = GetAndSetTeamInfo(pCmdExeResData, pTeamCtrl.TeamId);
					
					switch (cmdObjRes.ActivateType)
					{
						case ActivateType.TEAM_HIT:
						{
							// Duration and passive flag are read from master data under the
							// SIGN_FREEZING_ZONE group and the FREEZINGZONE id.
							var masterData = ASBattleMasterData.MstEffectData.Instance.GetData(EffectGroupID.SIGN_FREEZING_ZONE, EffectID.FREEZINGZONE);
							var effectSetData = new EffectSetData()
							{
						        effectGroupId = EffectGroupID.SIGN_FREEZING_ZONE,
						        effectId = EffectID.FREEZINGZONE,
								countdownMs = masterData.EffectTime,
			                    passiveFlg = masterData.PassiveFlg,
						        setTeamId = myTeam.TeamId,
						        setUserId = myPlayer.UserId,
						    };

							SetAddEffectData(effectSetData, pResultTeamInfo);
							break;
						}

						// Removal matches this caster's freezing-zone effects with mRefEffectIndex
						// 0 in both effect lists.
						case ActivateType.TEAM_LEAVE:
						{
							//自軍(使用者)のみ除外
							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mCommonEffectList.Where(a =>
								a.EffectGroupId == EffectGroupID.SIGN_FREEZING_ZONE &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));

							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mMoveEffectList.Where(a =>
								a.EffectGroupId == EffectGroupID.SIGN_FREEZING_ZONE &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));
							break;
						}
					}
				}
			}
			#endregion
			
            // コマンドオブジェクトリフレクト処理.
			CommonExecutionReflect(cmdObj, cmdObjRes, pCmdExeResData, cmdObj.Position, cmdObj.Rotate, myTeam, myPlayer, targetTeam);

			return pCmdExeResData;
        }
        #endregion
        #region 広域回転体使用時

        /// <summary>
        /// Follows the same rules as SongAreaExecution, but under group SIGN_WINDMILL: a speed-up
        /// with param1 0.0004 on a hit, and removal of this caster's windmill effects on leaving.
        /// </summary>
        protected virtual CommandResultBaseData WindstormExecution(CommandObject cmdObj,
		                                                           CommandObjectReservation cmdObjRes,
		                                                           CommandObjectResult cmdObjResult,
		                                                           TeamCtrl myTeam, Player myPlayer,
		                                                           TeamCtrl targetTeam)
        {
            ASBattleMasterData.MstEffectInfo pMstEffectInfo;
            ResultTeamInfo pResultTeamInfo;
            CommandResultBaseData pCmdExeResData = mCommandResData;
            EffectMixGive pEffectMixGive, pEffectMixGiveTmp;
            EffectMixReceive pEffectMixReceive;
			DamageParameters pDamageParameters;
			#region 爆発処理
			// 必要情報入力.
			pCmdExeResData.Clear();
			mCmdExeHitTeamList.Clear();

            TeamCtrl hitTeam = GetTeam(cmdObjRes.TeamId);
            if (hitTeam != null)
            {
                // 対象チームに追加.
				mCmdExeHitTeamList.Add(hitTeam);
            }
			
			// 使用者、違うチームだった場合.
			if (mCmdExeHitTeamList != null)
			{
                pDamageParameters = new DamageParameters();
                
				foreach (TeamCtrl pTeamCtrl in mCmdExeHitTeamList)
				{
					pResultTeamInfo = GetAndSetTeamInfo(pCmdExeResData, pTeamCtrl.TeamId);
					
					switch (cmdObjRes.ActivateType)
					{
						case ActivateType.TEAM_HIT:
						{
							// The master lookup uses SIGN_WINDMILL with SPEED_UP, so its duration
							// can differ from the song area's.
							var masterData = ASBattleMasterData.MstEffectData.Instance.GetData(EffectGroupID.SIGN_WINDMILL, EffectID.SPEED_UP);
							var effectSetData = new EffectSetData()
							{
						        effectGroupId = EffectGroupID.SIGN_WINDMILL,
						        effectId = EffectID.SPEED_UP,
								countdownMs = masterData.EffectTime,
			                    passiveFlg = masterData.PassiveFlg,
                                targetTeamId = myTeam.TeamId,
						        setTeamId = myTeam.TeamId,
						        setUserId = myPlayer.UserId,
                                param1 = 0.0004f
						    };

							SetAddEffectData(effectSetData, pResultTeamInfo);
							break;
						}

						case ActivateType.TEAM_LEAVE:
						{
							//自軍(使用者)のみ除外
							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mCommonEffectList.Where(a => 
								a.EffectGroupId == EffectGroupID.SIGN_WINDMILL &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));

							pResultTeamInfo.removeEffectList.AddRange(pTeamCtrl.mMoveEffectList.Where(a =>
								a.EffectGroupId == EffectGroupID.SIGN_WINDMILL &&
								a.mSetTeamId == myTeam.TeamId &&
								a.mSetUserId == myPlayer.UserId &&
								a.mRefEffectIndex == 0).Select(
								a => new RemoveEffectInfo()
							{
								effectIndex = a.mEffectIndex,
								removeType = eRemoveType.NATURE
							}));
							break;
						}
					}
				}
			}
			#endregion
			
            // コマンドオブジェクトリフレクト処理.
			CommonExecutionReflect(cmdObj, cmdObjRes, pCmdExeResData, cmdObj.Position, cmdObj.Rotate, myTeam, myPlayer, targetTeam);

			return pCmdExeResData;
        }
        #endregion

        #endregion

        /// <summary>
		/// コマンドオブジェクト同期処理.
		/// </summary>
		/// <param name="moveCount">移動回数</param>
		/// <param name="countMs">更新カウント</param>
		protected void CommandObjectProcess(int moveCount, int countMs)
        {
			#region コマンドオブジェクト

            // Each tick handles every command object in one pass and then processes reservations
            // and removals. When the list is empty, the early return below skips reservation
            // processing and removal as well.
            int len;

            ASBattleMasterData.MstEffectInfo mstElementInfo;
            EffectData pEffectSetDataInfo;
            EffectData pEffectSetDataInfo1;
            ResultTeamInfo pResultTeamInfo;
            ResultEffectInfo pComEfcInfo;

            CommandObject pCommandObject;
            CommandObjectReservation pCommandObjectReservation;
            CommandObjectResult pCommandObjectResult;

			// コマンドオブジェクト用処理.
			len = mCommandObjectList.Count;
            if (len <= 0)
            {
                return;
            }
            
			// len is read once before the loop, so objects appended to mCommandObjectList during
			// this pass are not handled until the next tick.
			for (int i = 0; i < len; i++)
            {
				pCommandObject = mCommandObjectList[i];

				// コマンドオブジェクトの移動処理.
				if (pCommandObject.mMoveType != MoveType.NONE)
				{
					MoveProcess(pCommandObject, pCommandObject.mMoveType, pCommandObject.mMoveData, moveCount);

					// Collision data is refreshed and tested only for moving objects with no
					// removal condition yet. An object whose mMoveType is NONE never fills
					// mHitTeamList in this method.
					if (pCommandObject.mRemoveCon == RemoveCondition.NONE)
					{
						// 当たり判定更新.
						pCommandObject.SetCollisionData();
                        
						// 当たり判定処理.
						var teamCount = mTeamCtrlList.Count;
						for (int j = 0; j < teamCount; j++)
						{
							CheckCollisionTeamCommandObject(mTeamCtrlList[j], pCommandObject);
						}
					}
				}

				// While waiting, the object is neither activated nor counted toward its break.
				// countMs is narrowed to short. Example: a wait of 50 with countMs 33 becomes 17,
				// then -16, which is clamped to 0. Activation happens on the tick after that, in
				// the else branch.
				if (pCommandObject.mWaitCounter > 0)
				{
					pCommandObject.mWaitCounter -= (short)countMs;
					if (pCommandObject.mWaitCounter <= 0)
					{
						pCommandObject.mWaitCounter = 0;
					}
				}
                else
                {
                    // コマンドオブジェクトタイプ別処理.
                    switch (pCommandObject.mType)
                    {
						// The five hooks are empty virtual methods in this class, and any other
						// type falls through with no activation.
						case CommandObjectType.AREA_DAMAGE:        // 特定地点にダメージ領域を発生.
							ActivateCommandObjectAreaDamage(pCommandObject, countMs);
							break;
						case CommandObjectType.AREA_ENABLE:        // 特定地点に効果発揮領域を発生
							ActivateCommandObjectAreaEffect(pCommandObject);
							break;
						case CommandObjectType.AREA_ENABLE_SERVER: // サーバー側で効果発揮領域処理を行うように
							ActivateCommandObjectAreaEffectServer(pCommandObject);
							break;
						case CommandObjectType.HIT_GROUND:         // ﾓﾃﾞﾙと地形の当たり判定
							ActivateCommandObjectHitGround(pCommandObject);
							break;
						case CommandObjectType.HIT_TEAM:           // ﾓﾃﾞﾙとﾁｰﾑﾓﾃﾞﾙの当たり判定
							ActivateCommandObjectHitTeam(pCommandObject);
							break;
                        default:
                            break;
                    }

					// タイプ別対処処理.
					switch (pCommandObject.mType)
					{
							// エリア発生カウントダウン.
						case CommandObjectType.AREA_DAMAGE:
						// The area types count mBreakCounter down only on ticks after the wait has
						// ended. Example: 1000 with countMs 33 reaches -23 on the 31st such tick,
						// which is clamped to 0 and marked TIMEOUT. The inner switch has only a
						// default case, so every id gets TIMEOUT. HIT_GROUND and HIT_TEAM get no
						// timeout here.
						case CommandObjectType.AREA_ENABLE:
						case CommandObjectType.AREA_ENABLE_SERVER:                            
							// 破壊できないオブジェクトは時間経過で削除.
							pCommandObject.mBreakCounter -= (short)countMs;
							if (pCommandObject.mBreakCounter <= 0)
							{
								pCommandObject.mBreakCounter = 0;
								
								switch (pCommandObject.mId)
								{
									default:
										pCommandObject.mRemoveCon = RemoveCondition.TIMEOUT;
										break;
								}
							}
							break;
					}
                }

				// The hit list is cleared after the hooks have run, so each tick's hooks see only
				// the teams collected during that same tick.
				pCommandObject.mHitTeamList.Clear();
			}
            
			// コマンドオブジェクト予約処理.
			CommandObjectReservationProcess(countMs);
            
			// コマンドオブジェクト 削除処理.
			RemoveCommandObjectProcess();
			#endregion
        }

		/// <summary>
		/// コマンドオブジェクト 削除処理.
		/// </summary>
		protected virtual void RemoveCommandObjectProcess()
		{
		}

		#region 衝突判定メソッド

		/// <summary>
		/// ﾏｯﾌﾟ･ﾁｰﾑ・ｺﾏﾝﾄﾞｵﾌﾞｼﾞｪｸﾄの当たり判定処理（ｺﾏﾝﾄﾞｵﾌﾞｼﾞｪｸﾄ側）
		/// </summary>
		/// <param name="team">ﾁｰﾑ</param>
		/// <param name="cmdObj">当たり判定を行うｺﾏﾝﾄﾞｵﾌﾞｼﾞｪｸﾄ</param>
		/// <returns>true:衝突あり false:衝突なし</returns>
		private bool CheckCollisionTeamCommandObject(TeamCtrl team, CommandObject cmdObj)
		{
			// Only teams in PLAY_QUEST are tested. HIT_TEAM, AREA_DAMAGE and AREA_ENABLE_SERVER
			// are tested only when GameParameters reports a server, AREA_ENABLE is tested on both
			// sides, and any other type, HIT_GROUND included, never collides here.
			if (team.MyState != TeamState.PLAY_QUEST)
			{
				return false;
			}

			bool isCollision = false;

			switch (cmdObj.mType)
			{
				case CommandObjectType.HIT_TEAM:
				case CommandObjectType.AREA_DAMAGE:
				case CommandObjectType.AREA_ENABLE_SERVER:
					if (GameParameters.Instance.IsServer)
					{
						isCollision = IsCollision(team.mVehicle, cmdObj);
					}
					break;
				case CommandObjectType.AREA_ENABLE:
					isCollision = IsCollision(team.mVehicle, cmdObj);
					break;
			}
						
			if (isCollision)
			{
				// TeamId is checked against teams already listed, so a team appears at most once
				// per object per tick. The method still returns true for a team that was already
				// listed.
				bool isDefence = false;
				for (int i = 0; i < cmdObj.mHitTeamList.Count; i++)
				{
					if (cmdObj.mHitTeamList[i].TeamId == team.TeamId)
					{
						isDefence = true;
						break;
					}
				}

				if (!isDefence)
				{
					cmdObj.mHitTeamList.Add(team);
				}
			}
			return isCollision;
		}

		#endregion

		#region コマンドオブジェクトタイプ別処理

		/// <summary>
		/// コマンドオブジェクト特定地点にダメージ領域を発生(AREA_DAMAGE).
		/// </summary>
		/// <param name="cmdObj">コマンドオブジェクト</param>
		/// <param name="countMs">更新カウント</param>
		protected virtual void ActivateCommandObjectAreaDamage(CommandObject cmdObj, int countMs)
		{
		}

		/// <summary>
		/// コマンドオブジェクト特定地点に効果発揮領域を発生(AREA_ENABLE)
		/// </summary>
		/// <param name="cmdObj">コマンドオブジェクト</param>
		protected virtual void ActivateCommandObjectAreaEffect(CommandObject cmdObj)
		{
		}

		/// <summary>
		/// コマンドオブジェクト特定地点に効果発揮領域を発生(AREA_ENABLE_SERVER)
		/// </summary>
		/// <param name="cmdObj">コマンドオブジェクト</param>
		protected virtual void ActivateCommandObjectAreaEffectServer(CommandObject cmdObj)
		{
		}

		/// <summary>
		///  コマンドオブジェクトモデルと地形マップの当たり判定(HIT_GROUND)
		/// </summary>
		/// <param name="cmdObj">コマンドオブジェクト</param>
		protected virtual void ActivateCommandObjectHitGround(CommandObject cmdObj)
		{
		}

		/// <summary>
		/// コマンドオブジェクトモデルとチームモデルの当たり判定(HIT_TEAM)
		/// </summary>
		/// <param name="cmdObj">コマンドオブジェクト</param>
		protected virtual void ActivateCommandObjectHitTeam(CommandObject cmdObj)
		{
		}

		#endregion

		#region 移動

		/// <summary>
		/// コマンドオブジェクト移動処理.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="type"></param>
		/// <param name="moveBaseData"></param>
		/// <param name="moveCount"></param>
		protected void MoveProcess(ModelObject obj, MoveType type, MoveBaseData moveBaseData, int moveCount)
		{
			// 移動回数分繰り返す.
			for (int i = 0; i < moveCount; i++)
			{
				// The step runs moveCount times, so zero or a negative count leaves the object in
				// place, and an unlisted MoveType does nothing. moveBaseData must be the class
				// that matches type, or the cast throws InvalidCastException.
				switch (type)
				{
					// 目標放物線移動.
					case MoveType.TARGET_PARABOLA:
						TargetParabolaMoveProcess(obj, (MoveTargetParabola)moveBaseData);
						break;
					// 注視点移動.
					case MoveType.FOCUS:
						FocusMoveProcess(obj, (MoveFocus)moveBaseData);
						break;
				}
			}
		}

		/// <summary>
		/// 目標放物線移動ﾓｰﾄﾞ.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="moveData"></param>
		public void TargetParabolaMoveProcess(ModelObject obj, MoveTargetParabola moveData)
		{
			// currentPos keeps the start of the step, and it is given to the terrain check as the
			// origin of the segment.
			Vector3 currentPos = obj.mPosition;
			Vector3 pos = obj.mPosition;

			// X and Z advance by the stored vector. The Y velocity is changed in moveData itself
			// before Y is advanced, so the change carries over to the next step and the updated
			// speed is used in this one.
			pos.X += moveData.mMoveVector.X;
			// 速度が一定になるように重力加速度を+とする.
			moveData.mMoveVector.Y += GameParameters.Instance.Gravity * 3.2;
			pos.Y += moveData.mMoveVector.Y;
			pos.Z += moveData.mMoveVector.Z;
			
			bool isHitGround = false;

			bool isStageClear = false;
			Vector2 hitStageCenterPos = Vector2.ZERO;

			Vector2 localAdjuster = Vector2.ZERO;
			Vector2 hitGimmckCenterPos = Vector2.ZERO;

			// 地面との衝突処理(結果の位置が、苦戦関所に突入してないか)
			pos = TerrainCollisionCal(currentPos, pos, true, out isHitGround,
			              out localAdjuster, out isStageClear, out hitStageCenterPos,
			              0, TeamState.INIT);

			// Only the ground-hit flag and the adjusted position are kept. The other outputs of
			// TerrainCollisionCal are discarded.
			obj.mGroundHitFlg = isHitGround;
			obj.mPosition = pos;
		}

		#endregion

		#endregion;
	}
}
