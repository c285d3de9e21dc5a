/*
 * Builds the server-side data for team-wide status effects (paralysis, poison, ice crack,
 * incapacitation), removes effects from a team's common and move lists, keeps chain links between
 * teams in sync, and runs ability triggers. The Create* methods only return an EffectSetData, or
 * default when nothing should be applied, and leave it to the caller to add it. Every removal
 * overload first collects its matches and then hands each one to RemoveEffect(TeamCtrl,
 * EffectData). That method deletes linked copies in chained teams, applies per-effect side effects
 * and then releases the EffectData. AbilityProcess fills the shared mEffectResultData buffer,
 * applies it through EffectReflectionProcess (which calls AddEffect and RemoveEffect) and then
 * passes it to CallbackSendEffectResult.
 */
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.Base
{
    public partial class GameCtrlBase : ReuseObject
    {
        /// <summary>麻痺エフェクトをチーム効果に設定</summary>
        protected EffectSetData CreateParalysisEffectData(TeamCtrl team)
        {
            // Only the server may build this effect. A client gets default, which callers can take
            // to mean that no effect is applied.
            if (!GameParameters.Instance.IsServer)
            {
                Log(LogLevel.ERROR, "[AddEffectParalysis]Not Call Client.");
                return default;
            }

            // 既に対象エフェクトがかかっていたら無視する
            for (var i = 0; i < team.mCommonEffectList.Count; ++i)
            {
                // Compares the raw integer id with 100005, so a team that already carries that
                // effect gets no second one.
                if ((int) team.mCommonEffectList[i].mEffectId == 100005) return default;
            }

            // commandNumber is reset for each head player below. commandNumberHeads collects one
            // byte per head player, placed by that player's No.
            byte commandNumber = 0;
            var commandNumberHeads = 0u;

            // Maps a group key to the user ids in that group. One head player will later be drawn
            // from each group.
            Dictionary<ulong, ulong[]> headUserIdList = new Dictionary<ulong, ulong[]>();
            if (team.TeamType == TeamType.PLAYER || team.TeamType == TeamType.NPC)
            {
                for (var i = 0; i < team.mPlayerList.Count; ++i)
                {
                    // For PLAYER and NPC teams, players are grouped by UniqueUserId. The first
                    // player seen for a key fills slot 0. Any later player with the same key
                    // overwrites slot 1, and the slot stays 0 if there is no later player.
                    if (headUserIdList.ContainsKey(team.mPlayerList[i].UniqueUserId) == false)
                    {
                        headUserIdList.Add(team.mPlayerList[i].UniqueUserId, new ulong[2]);
                        headUserIdList[team.mPlayerList[i].UniqueUserId][0] = team.mPlayerList[i].UserId;
                    }
                    else
                    {
                        headUserIdList[team.mPlayerList[i].UniqueUserId][1] = team.mPlayerList[i].UserId;
                    }
                }
            }
            else if (team.TeamType == TeamType.MOB)
            {
                var len = team.mPlayerList.Count;
                // MOB teams are split into consecutive pairs, keyed 0, 1, 2, and so on. With 5
                // players, groupNum = ceil(2.5) = 3. Groups 0 and 1 get two slots (5-2=3 and 5-4=1
                // are not negative). Group 2 gets one slot (5-6=-1), which holds player index 4.
                for (int groupNum = (int) System.Math.Ceiling(len / 2f), i = 0; i < groupNum; ++i)
                {
                    if (len - (i + 1) * 2 < 0)
                    {
                        headUserIdList.Add((ulong) i, new ulong[1]);
                    }
                    else
                    {
                        headUserIdList.Add((ulong) i, new ulong[2]);
                    }

                    for (var k = 0; k < 2; ++k)
                    {
                        // Guards the second slot of the last group: index i*2+1 may be past the
                        // end of the list.
                        if (i * 2 + k < len)
                        {
                            headUserIdList[(ulong) i][k] = team.mPlayerList[i * 2 + k].UserId;
                        }
                    }
                }
            }

            // ヘッドディテクター
            var headPlayerList = new List<Player>();
            foreach (var groupIndex in headUserIdList.Keys)
            {
                // A group with two or more slots picks one entry at random. A one-slot group
                // always uses its only entry.
                if (headUserIdList[groupIndex].Length >= 2)
                {
                    var rnd = GetRand();
                    headPlayerList.Add(team.GetPlayer(headUserIdList[groupIndex][rnd.Next(headUserIdList[groupIndex].Length)]));
                }
                else
                {
                    headPlayerList.Add(team.GetPlayer(headUserIdList[groupIndex][0]));
                }
            }

            var checkPlayer = new List<int>();

            for (var p = 0; p < headPlayerList.Count; ++p)
            {
                checkPlayer.Clear();
                commandNumber = 0;
                // Gathers the indices of the head player's commands whose id is COMMAND_10,
                // COMMAND_13 or COMMAND_14. One of them is picked at random.
                for (var j = 0; j < headPlayerList[p].CommandStateArray.Count; ++j)
                {
                    if (headPlayerList[p].CommandStateArray[j].CommandId == CommandID.COMMAND_10 ||
                        headPlayerList[p].CommandStateArray[j].CommandId == CommandID.COMMAND_13 ||
                        headPlayerList[p].CommandStateArray[j].CommandId == CommandID.COMMAND_14)
                    {
                        checkPlayer.Add(j);
                    }
                }

                if (checkPlayer.Count > 0)
                {
                    var rnd = GetRand().Next(0, checkPlayer.Count);
                    commandNumber = headPlayerList[p].CommandStateArray[checkPlayer[rnd]].CommandNumber;
                }

                // Puts the chosen CommandNumber into byte (No-1) of the packed value. For example,
                // head No 1 with number 3 and head No 2 with number 5 give 3 | (5 << 8) = 1283. A
                // head with no matching command adds 0.
                commandNumberHeads |= (uint) commandNumber << ((headPlayerList[p].No - 1) * 8);
            }

            // When every head scored 0, no effect is created and default is returned.
            if (commandNumberHeads > 0)
            {
                // Reinterprets the four bytes of the packed uint as a float, so that it fits in
                // the float field param1. The same round trip on the other side recovers the
                // bytes.
                var packedCommandNumbers = System.BitConverter.ToSingle(System.BitConverter.GetBytes(commandNumberHeads), 0);
                var effectData = new EffectSetData()
                {
                    effectGroupId = EffectGroupID.EFFECT_101001,
                    effectId = EffectID.EFFECT_100005,
                    userId = 0ul,
                    countdownMs = MstEffectData.Instance.GetData(EffectGroupID.EFFECT_101001,
                        EffectID.EFFECT_100005).EffectTime,
                    passiveFlg = false,
                    param1 = packedCommandNumbers,
                };
                // The finished data passes through CheckAndSetResist with the target team before
                // it is returned.
                effectData = CheckAndSetResist(effectData, team);
                return effectData;
            }

            return default;
        }

        /// <summary>毒エフェクトをチーム効果に設定</summary>
        protected EffectSetData CreatePoisonEffectData(TeamCtrl hitTeam, TeamCtrl giveTeam, Player givePlayer)
        {
            if (!GameParameters.Instance.IsServer)
            {
                Log(LogLevel.ERROR, "[AddEffectPoison]Not Call Client.");
                return default;
            }

            // 既に対象エフェクトがかかっていたら無視する
            for (var i = 0; i < hitTeam.mCommonEffectList.Count; ++i)
            {
                // No new poison is built while an effect with integer id 100008 is already in the
                // team's common list.
                if ((int) hitTeam.mCommonEffectList[i].mEffectId == 100008) return default;
            }

            // 攻撃力、防御力計算（攻撃者、防御側共通）
            var attack = CommonMethods.GetBasicParam(ParamKind.ATTACK, givePlayer.Level);
            // Attack and defense both come from the giver's level, and both attributes are NONE,
            // so the base damage depends only on givePlayer.Level.
            var defense = CommonMethods.GetBasicParam(ParamKind.DEFENCE, givePlayer.Level);
            var poisonDamage = DamageCalculationBase(attack, defense, AttributeKind.NONE, AttributeKind.NONE);

            // The per-tick poison damage is the base damage times the team size, divided by the
            // number of ticks in the effect's duration. For example, poisonDamage=30 with 4 players, a 10000
            // ms duration and 1000 ms ticks gives 30*4/10 = 12. A tick length larger than the
            // duration would make the divisor zero.
            poisonDamage = poisonDamage * hitTeam.mPlayerList.Count /
                (MstEffectData.Instance.GetData(EffectGroupID.EFFECT_101003, EffectID.EFFECT_100008).EffectTime /
                 GameParameters.Instance.PoisonOneDamageCountMs);

            // setTeamId and setUserId record who applied the poison. param2 carries the per-tick
            // damage computed above.
            var effectData = new EffectSetData()
            {
                effectGroupId = EffectGroupID.EFFECT_101003,
                effectId = EffectID.EFFECT_100008,
                userId = 0ul,
                countdownMs = MstEffectData.Instance.GetData(EffectGroupID.EFFECT_101003,
                    EffectID.EFFECT_100008).EffectTime,
                passiveFlg = false,
                setTeamId = giveTeam.TeamId,
                setUserId = givePlayer.UserId,
                param1 = 0,
                param2 = poisonDamage,
            };
            effectData = CheckAndSetResist(effectData, hitTeam);
            return effectData;
        }

        /// <summary>氷結エフェクトをチーム効果に設定</summary>
        protected EffectSetData CreateIceCrackEffectData(TeamCtrl team)
        {
            if (!GameParameters.Instance.IsServer)
            {
                Log(LogLevel.ERROR, "[AddEffectPoison]Not Call Client.");
                return default;
            }

            // 既に対象エフェクトがかかっていたら無視する
            for (var i = 0; i < team.mCommonEffectList.Count; ++i)
            {
                // Skips creation when an effect with integer id 100007 is already present on the
                // team.
                if ((int) team.mCommonEffectList[i].mEffectId == 100007) return default;
            }

            // param1 is a fixed 0.5f and param2 is 0. The values come from this code, not from
            // master data.
            var effectData = new EffectSetData()
            {
                effectGroupId = EffectGroupID.EFFECT_101002,
                effectId = EffectID.EFFECT_100007,
                userId = 0ul,
                countdownMs = MstEffectData.Instance.GetData(EffectGroupID.EFFECT_101002,
                    EffectID.EFFECT_100007).EffectTime,
                passiveFlg = false,
                param1 = 0.5f,
                param2 = 0f,
            };
            effectData = CheckAndSetResist(effectData, team);
            return effectData;
        }

        /// <summary>行動不能エフェクトをチーム効果に設定</summary>
        protected EffectSetData CreateIncapacitateEffectData(TeamCtrl team)
        {
            if (!GameParameters.Instance.IsServer)
            {
                Log(LogLevel.ERROR, "[AddEffectIncapacitate]Not Call Client.");
                return default;
            }

            // チームの行動不能を調べて行動不能者を選定する
            List<Player> alreadyIncapacitatedPlayers = new List<Player>();
            // Reads CommonEffectArray and collects the owner of each effect with integer id
            // 100049. A player appears once per such effect.
            for (var i = 0; i < team.CommonEffectArray.Count; ++i)
            {
                var effect = team.CommonEffectArray[i];
                if ((int) effect.EffectId != 100049) continue;
                alreadyIncapacitatedPlayers.Add(team.GetPlayer(effect.UserId));
            }

            List<Player> freePlayers = new List<Player>();
            for (var i = 0; i < team.mPlayerList.Count; ++i)
            {
                var userId = team.mPlayerList[i].UserId;
                var player = team.GetPlayer(userId);
                // freePlayers holds every team member who does not carry that effect yet.
                if (alreadyIncapacitatedPlayers.Contains(player) == false) freePlayers.Add(player);
            }

            // Free players are preferred. Only when every member is already affected is the target
            // drawn again from the affected list, where a player with several such effects has a
            // higher chance.
            var candidates = (freePlayers.Count > 0) ? freePlayers : alreadyIncapacitatedPlayers;

            // 下がり続けて累積でかぶると変なことになると思うので、基本的にはユーザランダムで問題ないはず
            var rnd = GetRand().Next(candidates.Count);
            var incapacitatedPlayer = candidates[rnd];

            var mstEffect = MstEffectData.Instance.GetData(EffectGroupID.EFFECT_201016,
                EffectID.EFFECT_100049);
            // Unlike the other Create methods, this one targets a single user id. It takes the
            // group, id, time and passive flag from master data and does not call
            // CheckAndSetResist.
            var effectData = new EffectSetData()
            {
                effectGroupId = mstEffect.EffectGroupId,
                effectId = mstEffect.EffectId,
                userId = incapacitatedPlayer.UserId,
                countdownMs = mstEffect.EffectTime,
                passiveFlg = mstEffect.PassiveFlg,
            };

            return effectData;
        }

        /// <summary>
        /// Rebuilds the chain for every team that can be reached from myTeam through effects of
        /// effectId. Each team in the chain gets a list of all the other teams in it. When isSync
        /// is false, the old copied move effects (non-zero mRefEffectIndex) are removed and the
        /// originals are copied again between every pair of chained teams.
        /// </summary>
        private void UpdateChainTeamList(TeamCtrl myTeam, EffectID effectId, bool isSync = false)
        {
            // allTeams holds only the teams reached by following links. myTeam is in it only if
            // some link leads back to it.
            List<TeamCtrl> allTeams = GetAllChainTeamList(myTeam, effectId);
            myTeam.mChainTeamList.Clear();
            myTeam.mChainTeamList.AddRange(allTeams.Where(t => t.TeamId != myTeam.TeamId));
            if (!isSync)
            {
                // The matches are copied with ToList first, because RemoveEffect removes entries
                // from mMoveEffectList while the loop runs.
                var removeEffects = myTeam.mMoveEffectList.Where(e => e.mRefEffectIndex != 0).ToList();
                foreach (var ef in removeEffects)
                {
                    RemoveEffect(myTeam, ef);
                }
            }
            
            foreach (TeamCtrl team in myTeam.mChainTeamList)
            {
                team.mChainTeamList.Clear();
                team.mChainTeamList.AddRange(allTeams.Where(t => t.TeamId != team.TeamId));
                
                if (!isSync)
                {
                    var removeEffects = team.mMoveEffectList.Where(e => e.mRefEffectIndex != 0).ToList();
                    foreach (var ef in removeEffects)
                    {
                        RemoveEffect(team, ef);
                    }
                }
            }

            // In sync mode only the chain lists are rebuilt. The existing copies stay and no new
            // ones are made.
            if (isSync) return;
            
            // 連鎖チーム間でコピーエフェクトを付与する
            foreach (var copyTeam in allTeams)
            {
                foreach (var targetTeam in copyTeam.mChainTeamList)
                {
                    if (targetTeam.TeamId == copyTeam.TeamId) continue;
                    foreach (EffectData effectData in copyTeam.mMoveEffectList)
                    {
                        // Only original move effects are copied. Existing copies, ability effects
                        // and EFFECT_1 are skipped.
                        if (effectData.mRefEffectIndex != 0 || effectData.mAbilityNumber != 0 || effectData.mEffectId == EffectID.EFFECT_1) continue; // 移動中の効果で、パラメータ変化、アビリティ、リフレクト以外なら対象
                        AddCopyEffect(targetTeam, copyTeam, effectData);
                    }

                    // Copying runs in both directions for each pair, so each team receives the
                    // other team's originals.
                    foreach (EffectData effectData in targetTeam.mMoveEffectList)
                    {
                        if (effectData.mRefEffectIndex != 0 || effectData.mAbilityNumber != 0 || effectData.mEffectId == EffectID.EFFECT_1) continue; // 移動中の効果で、パラメータ変化、アビリティ、リフレクト以外なら対象
                        AddCopyEffect(copyTeam, targetTeam, effectData);
                    }
                }
            }
        }

        /// <summary>
        /// A depth-first walk over effects that match effectId. It follows each effect's
        /// mTargetTeamId and collects every reachable team once. For example, links A→B, B→C and
        /// C→A give [B, C, A] when the walk starts at A. The check against retList stops cycles
        /// from recursing forever.
        /// </summary>
        private List<TeamCtrl> GetAllChainTeamList(TeamCtrl team, EffectID effectId, List<TeamCtrl> allChainTeamList = null)
        {
            // retList is one accumulator shared by all recursive calls, so a team added deep in
            // the recursion is seen as visited higher up.
            var retList = (allChainTeamList) ?? new List<TeamCtrl>();
            for (var i = 0; i < team.mCommonEffectList.Count; ++i)
            {
                var effectData = team.mCommonEffectList[i];
                if (effectData.EffectId != effectId) continue;

                var targetTeam = GetTeam(effectData.mTargetTeamId);
                if (retList.Exists(t => t.TeamId == targetTeam.TeamId)) continue;
                retList.Add(targetTeam);

                retList = GetAllChainTeamList(targetTeam, effectId, retList);
            }

            return retList;
        }

        /// <summary>
        /// Same walk as GetAllChainTeamList, with one difference: a link is not followed when
        /// resultData already lists that effect index in removeEffectList for this team. The chain
        /// then reflects the state after the result is applied.
        /// </summary>
        private List<TeamCtrl> GetAllChainTeamListWithResultData(TeamCtrl team, EffectID effectId, CommandResultBaseData resultData, List<TeamCtrl> allChainTeamList = null)
        {
            var retList = (allChainTeamList) ?? new List<TeamCtrl>();
            for (var i = 0; i < team.mCommonEffectList.Count; ++i)
            {
                var effectData = team.mCommonEffectList[i];
                // Finds the receiving-team entry for the current team. When there is none (null),
                // no link is skipped because of pending removals.
                var teamResult = resultData.receiveTeamInfoList.FirstOrDefault(a => a.teamId == team.TeamId);
                if (effectData.EffectId != effectId ||
                    (teamResult != null &&
                     teamResult.removeEffectList.Exists(a => a.effectIndex == effectData.mEffectIndex))) continue;

                var targetTeam = GetTeam(effectData.mTargetTeamId);
                if (retList.Exists(t => t.TeamId == targetTeam.TeamId)) continue;
                retList.Add(targetTeam);

                retList = GetAllChainTeamListWithResultData(targetTeam, effectId, resultData, retList);
            }

            return retList;
        }

        /// <summary>
        /// Removes a single effect and releases it. Callers must not use effectData after this
        /// returns, because Release and Init are called at the end.
        /// </summary>
        protected void RemoveEffect(TeamCtrl team, EffectData effectData,
            eRemoveType type = eRemoveType.NATURE)
        {
            Log(LogLevel.DEBUG, "[RemoveEffect][teamId]{0}[effectIndex]{1}[effectID]{2}", team.TeamId,
                effectData.mEffectIndex, effectData.mEffectId.ToString());

            // 同期用のエフェクトを削除
            if (effectData.mRefEffectIndex == 0) // 一般エフェクトの削除
            {
                // For an original effect (ref index 0), this first removes every copy in chained
                // teams that points back to it: same ref index, set by this team. Each copy is
                // removed through this same method.
                for (int i = 0; i < team.mChainTeamList.Count; i++) // 連鎖チームのループ
                {
                    List<EffectData> syncalableEffects = team.mChainTeamList[i].mMoveEffectList
                        .Where(a =>
                            a.mRefEffectIndex == effectData.mEffectIndex && a.mSetTeamId == team.TeamId)
                        .ToList();
                    // syncalableEffects is a snapshot, so the recursive calls can change the
                    // chained team's move list without disturbing this loop.
                    for (int k = 0; k < syncalableEffects.Count; k++) // 参照エフェクトのループ
                    {
                        EffectData refEffect = syncalableEffects[k];

                        // 一旦mRefIndexを下げるフィルタに引っかからないように4つ目の判定を適当にいれてる
                        if (refEffect.mRefEffectIndex == effectData.mEffectIndex && refEffect.mSetTeamId == team.TeamId)
                        {
                            RemoveEffect(team.mChainTeamList[i], refEffect);
                        }
                    }
                }
            }

            // エフェクト削除
            if (MstEffectData.Instance.GetData(effectData.mEffectGroupId, effectData.mEffectId)
                .EffectKind == EffectKind.COMMON) // 一般エフェクトの削除
            {
                var effectType = effectData.mEffectId;

                switch (effectType)
                {
                    // This branch only sets mPassiveFlg false on effects with integer id 100039 or
                    // 100058 whose mParam1 is positive. It does not call Remove on
                    // mCommonEffectList.
                    case EffectID.EFFECT_100001: // ヘイストエフェクトにメッセージを送り、DOTエフェクトの期限を終了させる
                        for (int i = 0; i < team.mCommonEffectList.Count; ++i)
                        {
                            if ((int) team.mCommonEffectList[i].mEffectId == 100039 &&
                                team.mCommonEffectList[i].mParam1 > 0)
                                team.mCommonEffectList[i].mPassiveFlg = false; // フィニッシュフラグを立たせて消し飛ばす
                            else if ((int) team.mCommonEffectList[i].mEffectId == 100058 &&
                                     team.mCommonEffectList[i].mParam1 > 0)
                                team.mCommonEffectList[i].mPassiveFlg = false; // フィニッシュフラグを立たせて消し飛ばす
                        }

                        break;
                    // The effect is removed before the chain is rebuilt. Otherwise
                    // GetAllChainTeamList would still follow the link being dropped. With isSync
                    // false, the rebuild also redoes every copied move effect.
                    case EffectID.EFFECT_100050:
                        team.mCommonEffectList.Remove(effectData);
                        UpdateChainTeamList(team, effectData.mEffectId);
                        break;
                    default:
                        team.mCommonEffectList.Remove(effectData);
                        break;
                }

                // アビリティ効果付与の場合クールタイムを100ミリ秒にする
                if (effectData.mEffectGroupId == EffectGroupID.EFFECT_201036)
                {
                    // The player is looked up in the team that holds the effect, by mSetUserId.
                    // The MOVE branch below uses mSetTeamId to find the player instead.
                    var player = team.GetPlayer(effectData.mSetUserId);
                    player.mAllCommandReuseCounterMs = 100;
                    player.mMaxAllCommandReuseCounterMs = player.mAllCommandReuseCounterMs;
                }

                RemoveEffectiveAttackEffect(team, effectData);
            }
            else if (MstEffectData.Instance.GetData(effectData.mEffectGroupId, effectData.mEffectId)
                .EffectKind == EffectKind.MOVE) // 移動中エフェクトの削除
            {
                switch (effectData.mEffectId)
                {
                    case EffectID.EFFECT_100037:
                    case EffectID.EFFECT_100038:
                        // 加速度を戻す（初速度は保持してるので初速度にある状態まで戻す）
                        team.mVehicle.mFluctAccelPower = (GameParameters.Instance.VehicleMaxAccel * 1000d) / (3600 * GameParameters.Instance.MoveVehicleSecounds) *
                                                  (1.0 - GameParameters.Instance.MoveVehicleAttenuationRate);

                        break;
                    default:
                        team.mMoveEffectList.Remove(effectData);
                        break;
                }
                
                // アビリティ効果付与の場合クールタイムをコマンドの全体クールタイムにする
                if (effectData.mEffectGroupId == EffectGroupID.EFFECT_201017)
                {
                    // The cooldown goes to the player who set the effect, looked up through
                    // mSetTeamId. It is set to COMMAND_103's AllCoolTimeMs, and the max counter is
                    // set to match.
                    var player = GetTeam(effectData.mSetTeamId).GetPlayer(effectData.mSetUserId);
                    player.mAllCommandReuseCounterMs = MstCommandData.Instance.GetData(CommandID.COMMAND_103).AllCoolTimeMs;
                    player.mMaxAllCommandReuseCounterMs = player.mAllCommandReuseCounterMs;
                }
            }

            if (effectData.mParentFlg)
            {
                // Only effects flagged as parent trigger the callback. It runs before Release, so
                // an override can still read effectData.
                CallbackRemoveEffect(team.TeamId, effectData, type);
            }

            effectData.Release();
            effectData.Init();
        }

        protected virtual void CallbackRemoveEffect(ulong teamId, EffectData effectData, eRemoveType type)
        {
        }

        /// <summary>
        /// Removes the effects in effectGroupId from both lists. userId 0 matches any user. A
        /// non-zero userId matches only effects with that same non-zero mUserId. abilityNum 0
        /// matches any effect, and a non-zero value needs an equal non-zero mAbilityNumber.
        /// </summary>
        protected void RemoveEffect(TeamCtrl team, EffectGroupID effectGroupId, ulong userId = 0, ulong abilityNum = 0,
            eRemoveType removeType = eRemoveType.NATURE)
        {
            List<EffectData> removeEffect = null;
            var len = team.mCommonEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mCommonEffectList[i].mEffectGroupId == effectGroupId)
                {
                    if ((team.mCommonEffectList[i].mUserId != 0 &&
                         team.mCommonEffectList[i].mUserId == userId) ||
                        userId == 0)
                    {
                        if (abilityNum == 0 || (team.mCommonEffectList[i].mAbilityNumber != 0 &&
                                                team.mCommonEffectList[i].mAbilityNumber == abilityNum))
                        {
                            if (removeEffect == null)
                            {
                                removeEffect = new List<EffectData>();
                            }

                            removeEffect.Add(team.mCommonEffectList[i]);
                        }
                    }
                }
            }

            len = team.mMoveEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mMoveEffectList[i].mEffectGroupId == effectGroupId)
                {
                    if ((team.mMoveEffectList[i].mUserId != 0 &&
                         team.mMoveEffectList[i].mUserId == userId) ||
                        userId == 0)
                    {
                        if (abilityNum == 0 || (team.mMoveEffectList[i].mAbilityNumber != 0 &&
                                                team.mMoveEffectList[i].mAbilityNumber == abilityNum))
                        {
                            if (removeEffect == null)
                            {
                                removeEffect = new List<EffectData>();
                            }

                            removeEffect.Add(team.mMoveEffectList[i]);
                        }
                    }
                }
            }

            // Matches are removed only after both scans have finished, because RemoveEffect
            // changes the lists being scanned.
            if (removeEffect != null)
            {
                len = removeEffect.Count;
                for (int i = 0; i < len; ++i)
                {
                    RemoveEffect(team, removeEffect[i], removeType);
                }
            }
        }

        /// <summary>
        /// Like the group overload, but it filters on the setter (mSetUserId), the ability number
        /// and mTargetTeamId, with 0 as a wildcard for each. Removal always uses the default NATURE
        /// type.
        /// </summary>
        protected void RemoveEffectWithSetUserId(TeamCtrl team, EffectGroupID effectGroupId, ulong setUserId = 0,
            ulong abilityNum = 0, ulong targetTeamId = 0)
        {
            List<EffectData> removeEffect = null;
            var len = team.mCommonEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mCommonEffectList[i].mEffectGroupId == effectGroupId)
                {
                    if (setUserId == 0 ||
                        (team.mCommonEffectList[i].mSetUserId == setUserId))
                    {
                        if (abilityNum == 0 || (team.mCommonEffectList[i].mAbilityNumber == abilityNum))
                        {
                            if (targetTeamId == 0 || (team.mCommonEffectList[i].mTargetTeamId == targetTeamId))
                            {
                                if (removeEffect == null)
                                {
                                    removeEffect = new List<EffectData>();
                                }

                                removeEffect.Add(team.mCommonEffectList[i]);
                            }
                        }
                    }
                }
            }

            len = team.mMoveEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mMoveEffectList[i].mEffectGroupId == effectGroupId)
                {
                    if (setUserId == 0 ||
                        (team.mMoveEffectList[i].mSetUserId == setUserId))
                    {
                        if (abilityNum == 0 ||
                            (team.mMoveEffectList[i].mAbilityNumber == abilityNum))
                        {
                            if (targetTeamId == 0 || (team.mMoveEffectList[i].mTargetTeamId == targetTeamId))
                            {
                                if (removeEffect == null)
                                {
                                    removeEffect = new List<EffectData>();
                                }

                                removeEffect.Add(team.mMoveEffectList[i]);
                            }
                        }
                    }
                }
            }

            if (removeEffect != null)
            {
                len = removeEffect.Count;
                for (int i = 0; i < len; ++i)
                {
                    RemoveEffect(team, removeEffect[i]);
                }
            }
        }

        /// <summary>
        /// Selects effects by mEffectType rather than by group. The user filter works as in the
        /// group overload. withoutAbility true leaves every effect with a non-zero ability number
        /// in place.
        /// </summary>
        protected void RemoveEffectType(TeamCtrl team, EffectType type, ulong userId = 0, bool withoutAbility = false, eRemoveType removeType = eRemoveType.NATURE)
        {
            List<EffectData> removeEffect = null;
            var len = team.mCommonEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (withoutAbility && (team.mCommonEffectList[i].mAbilityNumber != 0)) continue;
                
                if (team.mCommonEffectList[i].mEffectType == type)
                {
                    if ((team.mCommonEffectList[i].mUserId != 0 &&
                         team.mCommonEffectList[i].mUserId == userId) ||
                        userId == 0)
                    {
                        if (removeEffect == null)
                        {
                            removeEffect = new List<EffectData>();
                        }

                        removeEffect.Add(team.mCommonEffectList[i]);
                    }
                }
            }

            len = team.mMoveEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (withoutAbility && (team.mMoveEffectList[i].mAbilityNumber != 0)) continue;
                if (team.mMoveEffectList[i].mEffectType == type)
                {
                    if ((team.mMoveEffectList[i].mUserId != 0 &&
                         team.mMoveEffectList[i].mUserId == userId) ||
                        userId == 0)
                    {
                        if (removeEffect == null)
                        {
                            removeEffect = new List<EffectData>();
                        }

                        removeEffect.Add(team.mMoveEffectList[i]);
                    }
                }
            }

            if (removeEffect != null)
            {
                len = removeEffect.Count;
                for (int i = 0; i < len; ++i)
                {
                    RemoveEffect(team, removeEffect[i], removeType);
                }
            }
        }

        /// <summary>
        /// Clears a team's effects with exceptions. In the common list, ability effects in groups
        /// 300001, 300002, 300003 and 300016 are kept. Group 300007 is kept with both params reset
        /// to 0. Every other common effect is removed. In the move list, only non-ability effects
        /// are removed.
        /// </summary>
        protected void RemoveEffectAll(TeamCtrl team)
        {
            List<EffectData> removeEffect = null;
            var len = team.mCommonEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mCommonEffectList[i].mAbilityNumber != 0)
                {
                    EffectGroupID effectGroupId = team.mCommonEffectList[i].mEffectGroupId;

                    // アビリティ・ミッションエフェクトは削除しない
                    switch (effectGroupId)
                    {
                        case EffectGroupID.EFFECT_300001:
                        case EffectGroupID.EFFECT_300002:
                        case EffectGroupID.EFFECT_300003:
                        case EffectGroupID.EFFECT_300016:
                            continue;
                        case EffectGroupID.EFFECT_300007:
                            team.mCommonEffectList[i].mParam1 = 0;
                            team.mCommonEffectList[i].mParam2 = 0;
                            continue;
                    }
                }

                if (removeEffect == null)
                {
                    removeEffect = new List<EffectData>();
                }

                removeEffect.Add(team.mCommonEffectList[i]);
            }

            len = team.mMoveEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mMoveEffectList[i].mAbilityNumber == 0)
                {
                    if (removeEffect == null)
                    {
                        removeEffect = new List<EffectData>();
                    }

                    removeEffect.Add(team.mMoveEffectList[i]);
                }
            }

            if (removeEffect != null)
            {
                len = removeEffect.Count;
                for (int i = 0; i < len; ++i)
                {
                    RemoveEffect(team, removeEffect[i]);
                }
            }
        }

        /// <summary>
        /// Removes every effect with this mEffectIndex from both lists and passes removeType
        /// through. EffectReflectionProcess uses it to apply removal entries.
        /// </summary>
        protected void RemoveEffect(TeamCtrl team, uint effectIndex, eRemoveType removeType = eRemoveType.NATURE)
        {
            List<EffectData> removeEffect = null;
            var len = team.mCommonEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mCommonEffectList[i].mEffectIndex == effectIndex)
                {
                    if (removeEffect == null)
                    {
                        removeEffect = new List<EffectData>();
                    }

                    removeEffect.Add(team.mCommonEffectList[i]);
                }
            }

            len = team.mMoveEffectList.Count;
            for (int i = 0; i < len; ++i)
            {
                if (team.mMoveEffectList[i].mEffectIndex == effectIndex)
                {
                    if (removeEffect == null)
                    {
                        removeEffect = new List<EffectData>();
                    }

                    removeEffect.Add(team.mMoveEffectList[i]);
                }
            }

            if (removeEffect != null)
            {
                len = removeEffect.Count;
                for (int i = 0; i < len; ++i)
                {
                    RemoveEffect(team, removeEffect[i], removeType);
                }
            }
        }

        /// <summary>
        /// チームモニタリングアビリティ（戦闘中、状態異常の付与をモニターする）
        /// </summary>
        protected void SetTeamMonitoringAbility()
        {
            // Effects are processed first, then monitoring abilities, then distance abilities.
            // Each AbilityProcess call clears and refills the shared result buffer.
            EffectProcess();
            AbilityProcess(eTriggerType.MONITORING);
            AbilityProcess(eTriggerType.DISTANCE);
        }

        protected virtual void CallbackSendEffectResult(eTriggerType triggerType, uint reservationIndex, EffectResultBaseData effectData)
        {
        }

        protected virtual void AbilityProcess(eTriggerType triggerType, TeamCtrl myTeam = null, CommandResultBaseData resultData = null, uint reservationIndex = 0)
        {
            // mEffectResultData is one instance reused on every call, so Clear drops whatever the
            // previous trigger left in it.
            var effectResultData = mEffectResultData;
            effectResultData.Clear();

            switch (triggerType)
            {
                case eTriggerType.COMMAND_RESULT:
                case eTriggerType.COMMAND_OBJECT_RESULT:
                    if (resultData != null)
                    {
                        CheckAbilityCommand(effectResultData, resultData);
                    }
                    break;
                case eTriggerType.RESTART:
                    AbilityExecutionWhenRestart(effectResultData, myTeam);
                    break;
                case eTriggerType.GET_TREASURE:
                    AbilityExecutionWhenGetTreasure(effectResultData, myTeam);
                    break;
                case eTriggerType.START:
                    // The START and MONITORING handlers are not given the buffer, so for those
                    // triggers it stays as cleared unless the handlers write to the field
                    // directly.
                    AbilityExecutionStart(myTeam);
                    break;
                case eTriggerType.MONITORING:
                    AbilityExecutionMonitoring();
                    break;
                case eTriggerType.DISTANCE:
                    AbilityExecutionDistance(effectResultData);
                    break;
                case eTriggerType.REPEAT_EFFECT:
                    if (resultData != null)
                    {
                        CheckAbilityRepeatEffect(effectResultData, resultData);
                    }

                    break;
            }

            // Results are applied locally and then sent, and only when some team has entries.
            // REPEAT_EFFECT results are reported under NO_WAIT. Every other trigger is reported
            // under its own type.
            if (effectResultData.receiveTeamInfoList != null && effectResultData.receiveTeamInfoList.Count > 0)
            {
                EffectReflectionProcess(effectResultData);
                if (triggerType == eTriggerType.REPEAT_EFFECT)
                {
                    CallbackSendEffectResult(
                        eTriggerType.NO_WAIT,
                        reservationIndex,
                        effectResultData
                    );
                }
                else
                {
                    CallbackSendEffectResult(triggerType, reservationIndex, effectResultData);
                }
            }
        }

        protected virtual void EffectProcess()
        {
        }

        protected void EffectReflectionProcess(EffectResultBaseData effectResultData)
        {
            // For each receiving team, additions are applied before removals. Either list may be
            // null and is then skipped.
            foreach (var res in effectResultData.receiveTeamInfoList)
            {
                TeamCtrl team = GetTeam(res.teamId);

                if (res.addEffectList != null)
                {
                    foreach (EventEffectSync a in res.addEffectList)
                    {
                        AddEffect(team, a);
                    }
                }

                if (res.removeEffectList != null)
                {
                    foreach (RemoveEffectInfo a in res.removeEffectList)
                    {
                        RemoveEffect(team, a.effectIndex, a.removeType);
                    }
                }
            }
        }

        protected void CheckAbilityCommand(EffectResultBaseData effectResultData, CommandResultBaseData commandResultData)
        {
            foreach (var aRes in commandResultData.receiveTeamInfoList)
            {
                // Entries with teamId 0 are skipped.
                if (aRes.teamId == 0) continue;

                TeamCtrl oTeam = GetTeam(aRes.teamId);
                var aDmgInfo = aRes.GetDamageInfoAll();
                // The returned value is the team's HP after this damage. Abilities are checked
                // only when it is above 0.
                int aLstHitPoint = ReflectDamage(false, oTeam, aDmgInfo, CommandID.COMMAND_0, CommandObjectID.COMMAND_OBJECT_0, EffectID.EFFECT_0);
                if (aLstHitPoint > 0)
                {
                    // Fires only when HP crosses the 25% line. With mMaxHP 1000, a value of 400
                    // read from mCurrentHP here and a result of 200 fire the ability. If
                    // mCurrentHP is already 240, nothing fires.
                    if (oTeam.mCurrentHP > oTeam.mMaxHP * 0.25f && aLstHitPoint  <= oTeam.mMaxHP * 0.25f)
                    {
                        AbilityExecutionWhenMyHpNotGreaterThan25Rate(effectResultData, oTeam);
                    }

                    // 状態異常
                    bool hasPoisonResist = oTeam.mCommonEffectList.Where(a => a.mEffectId == EffectID.POISON_RESIST)
                        .Sum(a => a.mParam1) >= 1;
                    bool hasParalysisResist = oTeam.mCommonEffectList.Where(a => a.mEffectId == EffectID.PARALYSIS_RESIST)
                        .Sum(a => a.mParam1) >= 1;
                    bool hasIceCrackResist = oTeam.mCommonEffectList.Where(a => a.mEffectId == EffectID.ICECRACK_RESIST)
                        .Sum(a => a.mParam1) >= 1;

                    // Bit 8 is paired with poison resistance, bit 4 with paralysis and bit 16 with
                    // ice crack. The ailment ability runs once if any set bit is not resisted.
                    if (((aDmgInfo.effectBitArray & 8) != 0 && !hasPoisonResist) || ((aDmgInfo.effectBitArray & 4) != 0 && !hasParalysisResist) ||
                        ((aDmgInfo.effectBitArray & 16) != 0 && !hasIceCrackResist))
                    {
                        AbilityExecutionWhenGetStatusAilment(effectResultData, oTeam);
                    }
                }
            }
        }

        /// <summary>
        /// 連撃処理の結果からアビリティをチェック
        /// </summary>
        protected void CheckAbilityRepeatEffect(EffectResultBaseData effectResultData, CommandResultBaseData commandResultData)
        {
            // Unlike CheckAbilityCommand, this does not skip teamId 0 and checks only the 25% HP
            // crossing, not status ailments.
            foreach (var aRes in commandResultData.receiveTeamInfoList)
            {
                TeamCtrl oTeam = GetTeam(aRes.teamId);
                var aDmgInfo = aRes.GetDamageInfoAll();
                int aLstHitPoint = ReflectDamage(false, oTeam, aDmgInfo, CommandID.COMMAND_0, CommandObjectID.COMMAND_OBJECT_0, EffectID.EFFECT_0);
                if (aLstHitPoint > 0)
                {
                    if (oTeam.mCurrentHP > oTeam.mMaxHP * 0.25f && aLstHitPoint <= oTeam.mMaxHP * 0.25f)
                    {
                        AbilityExecutionWhenMyHpNotGreaterThan25Rate(effectResultData, oTeam);
                    }
                }
            }
        }
    }
}
