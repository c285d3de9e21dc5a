/*
 * Decides, for one player at a time, whether each of that player's command slots should be shown
 * lit as usable, and reports only the slots whose lit state changes. UpdateLightingCommandPlayer
 * first checks the team's state and each slot's readiness. It then uses the slot's CommandID to
 * pick either a fixed answer or one of the IsLighting* checks below. The per-slot flag
 * mIsUseEffective stores the last state sent to CallbackLightingCommand, so repeated updates with
 * no change make no callbacks. The area-based checks share the instance list mCmdExeHitTeamList:
 * each one clears and refills it, so after a check it holds only the teams that check found.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>ゲーム系クラスの基底</summary>
    public partial class GameCtrlBase : ReuseObject
    {
        #region メソッド
        #region UpdateLightingCommand
        /// <summary>プレイヤーカードが使用可能か判断</summary>
        /// <param name="myTeamCtrl">対象のチーム</param>
        /// <param name="myPlayer">対象のプレイヤー</param>
        private void UpdateLightingCommandPlayer(TeamCtrl myTeam, Player myPlayer)
        {
            // Without a team or a player there is nothing to compare or report, so the update
            // returns before any flag is touched.
            if (myTeam == null || myPlayer == null)
            {
                return;
            }
            // Outside TeamState.PLAY_QUEST no command may show as usable, so every lit slot is
            // turned off and the per-command checks are skipped.
            if (myTeam.MyState != TeamState.PLAY_QUEST)
            {
                for (int i = 0; i < myPlayer.CommandStateArray.Count; i++)
                {
                    // Only slots that are currently lit are reset, so slots that are already dark
                    // get no redundant off callback.
                    if (myPlayer.CommandStateArray[i].mIsUseEffective)
                    {
                        myPlayer.CommandStateArray[i].mIsUseEffective = false;
                        // The flag is cleared before the callback, so the callback receives false
                        // and mIsUseEffective already agrees with what it was told.
                        CallbackLightingCommand(myTeam, myPlayer, myPlayer.CommandStateArray[i].CommandNumber, myPlayer.CommandStateArray[i].mIsUseEffective); //エフェクトを消灯
                    }
                }
                return;
            }
            // This loop handles a team that is in PLAY_QUEST; each slot is handled on its own, and
            // a result for one slot never affects the others.
            for (int i = 0; i < myPlayer.CommandStateArray.Count; i++)
            {
                // A nonzero result from IsReadyCommand is treated as not usable, whatever the
                // reason code is; only zero goes on to the command-specific check below.
                if (IsReadyCommand(myTeam, myPlayer, myPlayer.CommandStateArray[i], true) != 0)
                {
                    if (myPlayer.CommandStateArray[i].mIsUseEffective == true)
                    {
                        myPlayer.CommandStateArray[i].mIsUseEffective = false;
                        CallbackLightingCommand(myTeam, myPlayer, myPlayer.CommandStateArray[i].CommandNumber, myPlayer.CommandStateArray[i].mIsUseEffective); //エフェクトを消灯
                    }
                    // A slot that is not ready skips the switch, so none of the hit-area checks
                    // run for it and mCmdExeHitTeamList is not rebuilt on its account.
                    continue;
                }
                // effective is the lit state wanted for this slot; the switch below always assigns
                // it, and default sets it to false.
                var effective = false;
                var id = myPlayer.CommandStateArray[i].CommandId;
                // Each case either sets true for commands that need no situational condition or
                // calls one predicate; several ids share the same predicate, so a new CommandID
                // must get its own case here or default leaves it dark.
                switch (myPlayer.CommandStateArray[i].CommandId)
                {
                    //---------------------------------------------------------------
                    // A
                    //---------------------------------------------------------------
                    case CommandID.C_ID_100_A_NORMAL:
                    case CommandID.T_ID_A_NORMAL:
                    case CommandID.T_ID_EX:
                        effective = true;
                        break;
                    case CommandID.C_ID_EX011:
                    case CommandID.T_ID_A_EX:
                        effective = true;
                        break;
                    case CommandID.C_ID_190_A_BERSERK:
                    case CommandID.T_ID_A_BERSERK:
                        // These two berserk ids light only when the team is missing HP, which is
                        // the same rule as the heal commands.
                        effective = IsLightingHealCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_200_A_DOLL:
                    case CommandID.T_ID_A_DOLL:
                        effective = true;
                        break;
                    //---------------------------------------------------------------
                    // B
                    //---------------------------------------------------------------
                    case CommandID.C_ID_170_B_BLIZZARD:
                        // Most area commands use this check: they light when at least one team
                        // that is not INVINCIBLE stands inside an area built for this command id.
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_180_B_THUNDER:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_210_B_FRANKEN:
                    case CommandID.C_ID_220_B_AMPUTATE:
                    case CommandID.C_ID_230_B_DISSECTION:
                    case CommandID.C_ID_240_B_FROZEN:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_250_B_FIREWALL:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_260_B_HPUP:
                        effective = true;
                        break;
                    case CommandID.C_ID_270_B_ATKUP:
                        effective = true;
                        break;
                    case CommandID.C_ID_280_B_SPURT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_290_B_INSTALLATION:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    // Plain heal lights only while team HP is below maximum; see
                    // IsLightingHealCommand.
                    case CommandID.C_ID_300_B_HEAL:
                        effective = IsLightingHealCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_310_B_MP_UP:
                        effective = true;
                        break;
                    case CommandID.C_ID_320_B_DEFUP:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_330_B_MAG_SHOOT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_340_B_CURE:
                        // Cure checks only the acting team's own mCommonEffectList for a POISON
                        // entry; it does not look at other teams.
                        effective = IsLightingAlimentCureCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_350_B_PICK_SHOOT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_360_B_WAKE_UP:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_370_B_QUEST_POINT_UP:
                        effective = true;
                        break;
                    case CommandID.C_ID_380_B_AP_UP:
                        effective = true;
                        break;
                    case CommandID.C_ID_390_B_CD_UP:
                        effective = true;
                        break;
                    case CommandID.C_ID_400_B_HNTD_SELL:
                        effective = true;
                        break;
                    case CommandID.C_ID_410_B_FLOATING:
                        // Floating is lit whenever the treasure's owner team is not the acting
                        // team.
                        effective = IsLightingTreasureAgainstCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_420_B_SLIP_DOWN:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_430_B_VORTEX:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_440_B_RANGE_UP:
                        effective = true;
                        break;
                    case CommandID.C_ID_450_B_DELAY_ATTACK:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_460_B_RELOAD:
                        // Reload lights when at least one other command on the same player is not
                        // ready, because resetting ready commands would have no effect.
                        effective = IsLightingReloadCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_470_B_STUN:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_480_B_ENERGY_UP:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX049:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_500_B_BURN:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_520_B_POISON:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_530_B_BLIND:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_540_B_SLOW:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_550_B_HEAL:
                        effective = IsLightingHealCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_560_B_SPEED:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_570_B_VAMPIRE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_580_B_TREASURE_HIT:
                        effective = IsLightingTreasureAgainstCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_590_B_BARRIER:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_600_B_FREEZE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_610_B_DAMAGECUT:
                        effective = true;
                        break;
                    case CommandID.C_ID_630_B_BONDS_GAUGE:
                        effective = true;
                        break;
                    //---------------------------------------------------------------
                    // C
                    //---------------------------------------------------------------
                    case CommandID.C_ID_640_C_SHOT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX065:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX066:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX067:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_650_C_FINGER:
                        effective = IsLightingHealCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX069:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_660_C_ACTIVE:
                        effective = true;
                        break;
                    case CommandID.C_ID_700_C_ABOLISHMENT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX073:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX075:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX076:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX079:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX080:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX082:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX081:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_780_C_SAVE:
                        effective = true;
                        break;
                    case CommandID.C_ID_2110_C_WARP:
                        effective = true;
                        break;
                    case CommandID.C_ID_850_C_WEAK:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_840_C_FRACTURE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2000_C_BUSY:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2010_C_SANCTUARY:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_860_C_ICE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_870_C_FIRE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.E_ID_C_ICE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX090:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_680_C_ERASE:
                        // Erase adds an effect condition on top of the area test: a hit team must
                        // carry a RANGE_UP effect whose mAbilityNumber is 0.
                        effective = IsLightingCanEraseEffect(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_690_C_RETRUE:
                        effective = true;
                        break;
                    case CommandID.C_ID_710_C_ROB:
                        // Rob uses the same area test as erase, but it accepts POISON, RANGE_UP or
                        // SPEED effects whose mAbilityNumber is 0.
                        effective = IsLightingCanRobEffect(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_730_C_POPUP:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_760_C_HIGH:
                        effective = true;
                        break;
                    case CommandID.C_ID_790_C_CHAOS:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_800_C_SHOT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_820_C_CHARM:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_810_C_LONELY:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_830_C_STAMPEDE:
                        // Stampede does not use an area; it compares vehicle X positions against
                        // the treasure owner's vehicle.
                        effective = IsLightingFireBoostCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2070_C_PAINFULSHOWER:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2230_C_DEVASTATION:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_880_C_CONFISCATE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_890_C_EXCHANGE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX098:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2020_C_DEEP_SMOKE:
                        effective = true;
                        break;
                    case CommandID.C_ID_2040_C_RECONSTRUCTION:
                        // Reconstruction looks at teammates who share this player's UniqueUserId,
                        // not at this player's own slots.
                        effective = IsLightingResetCoolTimeCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2220_C_WALLBREAK:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2050_C_UPROOT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2120_C_ANTIDOTE:
                        effective = true;
                        break;
                    case CommandID.C_ID_2140_C_GATHER:
                        // Gather lights when the acting team has a SPEED effect in either its
                        // common or its move effect list.
                        effective = IsLightingDebuffCureCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2060_C_EXPLOSION_SMALL:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2130_C_EXPLOSION:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2150_C_EXPLOSION_MIDDLE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2080_C_JUNK:
                        // Junk ignores distance; it lights if any other team in PLAY_QUEST does
                        // not own the treasure.
                        effective = IsLightingNonTreasureOtherTeam(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2090_C_TYRANT:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2100_C_HEST:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2210_C_BENGALESE:
                        effective = true;
                        break;
                    case CommandID.C_ID_2160_C_FACING:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2180_C_KICK_TREASURE:
                        effective = IsLightingTreasureAgainstCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2170_C_STRENGTHEN:
                        effective = IsLightingHealCommand(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2240_C_THIEF:
                        // Thief and catch count only hit teams that are not the acting team and
                        // that own the treasure, and unlike the plain area check they ignore
                        // INVINCIBLE.
                        effective = IsLightingTreasureTeamInHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2250_C_CATCH:
                        effective = IsLightingTreasureTeamInHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_2190_C_BAN:
                        effective = true;
                        break;
                    case CommandID.C_ID_2200_C_HITAWAY:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX131:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX132:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX133:
                        effective = true;
                        break;
                    case CommandID.C_ID_EX134:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX135:
                        effective = true;
                        break;
                    case CommandID.C_ID_EX136:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_3010_C_COOKING_EDIBLE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_3020_C_COOKING_INEDIBLE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_3030_C_COOKING_MALICE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_3031_C_COOKING_MALICE:
                        effective = true;
                        break;
                    case CommandID.C_ID_3040_COOKING_ABSORPTION:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_EX142:
                        effective = true;
                        break;
                    case CommandID.C_ID_3050_COOKING_ADVANTAGE:
                        effective = IsLightingHitCreateCommandArea(myTeam, myPlayer, id);
                        break;
                    case CommandID.C_ID_3060_COOKING_EXCELLENCE:
                        effective = true;
                        break;
                    case CommandID.C_ID_3070_C_COOKING_SENTIMENTALITY:
                        effective = true;
                        break;
                    case CommandID.C_ID_EX146:
                        effective = true;
                        break;
                    // Any CommandID not listed falls here and is never lit, even when
                    // IsReadyCommand reports it ready.
                    default:
                        effective = false;
                        break;
                }
                // The two branches make an edge trigger: the callback fires only on a change from
                // lit to dark or from dark to lit, never for a state that is already current.
                if (myPlayer.CommandStateArray[i].mIsUseEffective == true)
                {
                    if (effective == false)
                    {
                        // The stored flag is updated before the callback so that the flag and the
                        // reported value always match.
                        myPlayer.CommandStateArray[i].mIsUseEffective = false;
                        CallbackLightingCommand(myTeam, myPlayer, myPlayer.CommandStateArray[i].CommandNumber, myPlayer.CommandStateArray[i].mIsUseEffective); //エフェクトを消灯
                    }
                }
                else
                {
                    if (effective == true)
                    {
                        // This is the only place in this file that sets mIsUseEffective to true.
                        myPlayer.CommandStateArray[i].mIsUseEffective = true;
                        CallbackLightingCommand(myTeam, myPlayer, myPlayer.CommandStateArray[i].CommandNumber, myPlayer.CommandStateArray[i].mIsUseEffective); //エフェクトを点灯
                    }
                }
            }
        }

        /// <summary>アップデートライティングコマンド</summary>
        /// <param name="commandNumber">点灯or消灯するコマンド番号</param>
        /// <param name="isEffective">有効フラグ</param>
        protected virtual void CallbackLightingCommand(TeamCtrl myTeam, Player myPlayer, byte commandNumber, bool isEffective)
        {
            // Overridable hook through which lighting changes leave this class; the update loop
            // calls it only when a slot's flag has just flipped, passing the slot's CommandNumber
            // and the new flag, and this base version only looks up that slot's state.
            var state = myPlayer.GetCommandState(commandNumber);
        }

        /// <summary>体力回復コマンドが使用可能か</summary>
        /// <param name="myTeamCtrl">対象のチームコントローラー</param>
        /// <returns>使用可能ならtrue</returns>
        private bool IsLightingHealCommand(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // The comparison is strict, so a team at exactly mMaxHP, or above it, is not lit; for
            // example 80 of 100 gives true and 100 of 100 gives false.
            if (myTeam.mCurrentHP < myTeam.mMaxHP)
            {
                return true;
            }
            return false;
        }
        /// <summary>状態異常回復コマンドが使用可能か</summary>
        /// <param name="myTeamCtrl">対象のチームコントローラー</param>
        /// <returns>使用可能ならtrue</returns>
        private bool IsLightingAlimentCureCommand(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // An empty effect list gives false; the first POISON entry found ends the scan with
            // true.
            for (int i = 0; i < myTeam.mCommonEffectList.Count; i++)
            {
                if (myTeam.mCommonEffectList[i].EffectType == EffectType.POISON)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>宝輸送コマンドが使用可能か</summary>
        /// <param name="activeTeamCtrl"></param>
        /// <param name="myCommandState"></param>
        /// <returns></returns>
        private bool IsLightingTreasureAgainstCommand(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // The result is true for any OwnerTeamId other than the acting team's id, so the
            // command stays dark only while this team holds the treasure.
            if (Treasure.OwnerTeamId == myTeam.TeamId)
            {
                return false;
            }
            return true;
        }
        /// <summary>攻撃範囲内に敵チームが到達していリか判定</summary>
        /// <param name="commandId">コマンドID</param>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>攻撃範囲内に敵チームが到達していたらtrue</returns>
        public bool IsLightingHitCreateCommandArea(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // Both area types come from the command's master-data row, which is fetched once for
            // each field; commandId must therefore have an entry in MstCommandData.
            var hitAreaType = MstCommandData.Instance.GetData(commandId).HitAreaType;
            var createAreaType = MstCommandData.Instance.GetData(commandId).CreateAreaType;
            // The hit-area type sets the base range, and the create-area type decides where the
            // areas are placed around the acting team.
            var range = this.GetHitAreaRange(hitAreaType);
            // Effect scaling on the team or player can widen or narrow the area; only the X
            // components are used here.
            var mixScale = this.GetEffectMixScale(myTeam, myPlayer, commandId);
            // The net X scale is the added scale minus the reduced scale; for example,
            // addHitScaleX 0.3 and subHitScaleX 0.1 give 0.2, and equal values give 0.
            var effectScaleX = mixScale.addHitScaleX - mixScale.subHitScaleX;
            // A command may produce several areas, and each one is tested; the two trailing nulls
            // are passed through as given.
            var createHitAreas = this.GetCreateHitArea(commandId, range, effectScaleX, createAreaType, myTeam, myPlayer, null, null);
            // The shared list is reset at the start of every check, so it never carries teams from
            // an earlier command or an earlier update.
            this.mCmdExeHitTeamList.Clear();
            for (var i = 0; i < createHitAreas.Count; i++)
            {
                // Each area is tested separately against the acting team's frame; a null result
                // means no contact and is skipped, not treated as an error.
                var teamList = this.CollisionBoxShortRange(myTeam, createHitAreas[i].position, createHitAreas[i].range, effectScaleX, false);
                if (teamList != null)
                {
                    for (var j = 0; j < teamList.Length; j++)
                    {
                        var effectController = teamList[j];
                        // INVINCIBLE teams cannot be targets, so they do not count; the Contains
                        // test stops a team that overlaps two areas from being listed twice.
                        if (!this.IsEffectType(teamList[j], EffectType.INVINCIBLE) && !this.mCmdExeHitTeamList.Contains(effectController))
                        {
                            this.mCmdExeHitTeamList.Add(effectController);
                        }
                    }
                }
            }

            // One eligible team in any area is enough to light the command; the list is left
            // filled for any code that reads it afterwards.
            if (this.mCmdExeHitTeamList.Count > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>攻撃範囲内に敵×宝所持チームが到達していリか判定</summary>
        /// <param name="commandId">コマンドID</param>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>攻撃範囲内に敵×宝所持チームが到達していたらtrue</returns>
        private bool IsLightingTreasureTeamInHitCreateCommandArea(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // The area is built in the same way as in IsLightingHitCreateCommandArea, so the same
            // master-data and scale rules apply here.
            var hitAreaType = MstCommandData.Instance.GetData(commandId).HitAreaType;
            var createAreaType = MstCommandData.Instance.GetData(commandId).CreateAreaType;
            var range = this.GetHitAreaRange(hitAreaType);
            var mixScale = this.GetEffectMixScale(myTeam, myPlayer, commandId);
            var effectScaleX = mixScale.addHitScaleX - mixScale.subHitScaleX;
            var createHitAreas = this.GetCreateHitArea(commandId, range, effectScaleX, createAreaType, myTeam, myPlayer, null, null);
            this.mCmdExeHitTeamList.Clear();
            for (var i = 0; i < createHitAreas.Count; i++)
            {
                var teamList = this.CollisionBoxShortRange(myTeam, createHitAreas[i].position, createHitAreas[i].range, effectScaleX, false);
                if (teamList != null)
                {
                    for (var j = 0; j < teamList.Length; j++)
                    {
                        var effectController = teamList[j];
                        // A team counts only if it is an opponent and is the treasure's current
                        // owner; because there is no duplicate check, one team may be added once
                        // for each area it touches, which leaves the true or false result
                        // unchanged.
                        if (effectController.TeamId != myTeam.TeamId && effectController.TeamId == this.mTreasure.mOwnerTeamId)
                        {
                            this.mCmdExeHitTeamList.Add(effectController);
                        }
                    }
                }
            }
            // At most one team can match the owner id, so in practice the result says whether the
            // treasure owner is inside any area.
            if (this.mCmdExeHitTeamList.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>攻撃範囲内に敵×略奪対象チームが到達していリか判定</summary>
        /// <param name="commandId">コマンドID</param>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>攻撃範囲内に敵×略奪対象チームが到達していたらtrue</returns>
        private bool IsLightingCanRobEffect(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // The candidate teams are gathered exactly as in the plain area check, including the
            // INVINCIBLE exclusion and the duplicate guard.
            var hitAreaType = MstCommandData.Instance.GetData(commandId).HitAreaType;
            var createAreaType = MstCommandData.Instance.GetData(commandId).CreateAreaType;
            var range = this.GetHitAreaRange(hitAreaType);
            var mixScale = this.GetEffectMixScale(myTeam, myPlayer, commandId);
            var effectScaleX = mixScale.addHitScaleX - mixScale.subHitScaleX;
            var createHitAreas = this.GetCreateHitArea(commandId, range, effectScaleX, createAreaType, myTeam, myPlayer, null, null);
            this.mCmdExeHitTeamList.Clear();
            for (var i = 0; i < createHitAreas.Count; i++)
            {
                var teamList = this.CollisionBoxShortRange(myTeam, createHitAreas[i].position, createHitAreas[i].range, effectScaleX, false);
                if (teamList != null)
                {
                    for (var j = 0; j < teamList.Length; j++)
                    {
                        var effectController = teamList[j];
                        if (!this.IsEffectType(teamList[j], EffectType.INVINCIBLE) && !this.mCmdExeHitTeamList.Contains(effectController))
                        {
                            this.mCmdExeHitTeamList.Add(effectController);
                        }
                    }
                }
            }
            // Being in range is not enough; at least one listed team must also carry an effect
            // that can be taken.
            if (this.mCmdExeHitTeamList.Count > 0)
            {
                for (var i = 0; i < this.mCmdExeHitTeamList.Count; i++)
                {
                    var hitTeam = this.mCmdExeHitTeamList[i];
                    for (var j = 0; j < hitTeam.CommonEffectArray.Count; j++)
                    {
                        var effectData = hitTeam.CommonEffectArray[j];
                        // Only entries whose mAbilityNumber is 0 are considered, so effects with a
                        // nonzero ability number never light this command.
                        if (effectData.mAbilityNumber == 0)
                        {
                            var effectType = effectData.EffectType;
                            // The first match among POISON, RANGE_UP or SPEED returns true right
                            // away; other effect types are passed over, and if nothing matches the
                            // loops fall through to false.
                            switch (effectType)
                            {
                                case EffectType.POISON:
                                case EffectType.RANGE_UP:
                                case EffectType.SPEED:
                                    return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>攻撃範囲内に敵×消去対象チームが到達していリか判定</summary>
        /// <param name="commandId">コマンドID</param>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>攻撃範囲内に敵×消去対象チームが到達していたらtrue</returns>
        private bool IsLightingCanEraseEffect(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // The gathering step is the same as in IsLightingCanRobEffect; only the effect filter
            // that follows differs.
            var hitAreaType = MstCommandData.Instance.GetData(commandId).HitAreaType;
            var createAreaType = MstCommandData.Instance.GetData(commandId).CreateAreaType;
            var range = this.GetHitAreaRange(hitAreaType);
            var mixScale = this.GetEffectMixScale(myTeam, myPlayer, commandId);
            var effectScaleX = mixScale.addHitScaleX - mixScale.subHitScaleX;
            var createHitAreas = this.GetCreateHitArea(commandId, range, effectScaleX, createAreaType, myTeam, myPlayer, null, null);
            this.mCmdExeHitTeamList.Clear();
            for (var i = 0; i < createHitAreas.Count; i++)
            {
                var teamList = this.CollisionBoxShortRange(myTeam, createHitAreas[i].position, createHitAreas[i].range, effectScaleX, false);
                if (teamList != null)
                {
                    for (var j = 0; j < teamList.Length; j++)
                    {
                        var effectController = teamList[j];
                        if (!this.IsEffectType(teamList[j], EffectType.INVINCIBLE) && !this.mCmdExeHitTeamList.Contains(effectController))
                        {
                            this.mCmdExeHitTeamList.Add(effectController);
                        }
                    }
                }
            }
            if (this.mCmdExeHitTeamList.Count > 0)
            {
                for (var i = 0; i < this.mCmdExeHitTeamList.Count; i++)
                {
                    var hitTeam = this.mCmdExeHitTeamList[i];
                    for (var j = 0; j < hitTeam.CommonEffectArray.Count; j++)
                    {
                        var effectData = hitTeam.CommonEffectArray[j];
                        // Only RANGE_UP with mAbilityNumber 0 qualifies; a team that has only
                        // POISON or SPEED leaves this command dark.
                        if (effectData.mAbilityNumber == 0 && effectData.EffectType == EffectType.RANGE_UP)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>リロード使用可能判定</summary>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>使用可能ならtrue</returns>
        private bool IsLightingReloadCommand(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // Every slot on this player is scanned, and the first qualifying slot returns true.
            for (var i = 0; i < myPlayer.CommandStateArray.Count; i++)
            {
                // Slots with the reload command's own id are skipped, so a reload that is cooling
                // down cannot light itself; any other slot with the same id is skipped as well.
                if (myPlayer.CommandStateArray[i].CommandId != commandId)
                {
                    // For example, slots A (ready), B (cooling) and reload give true; if A and B
                    // are both ready the result is false.
                    if (myPlayer.CommandStateArray[i].IsReady == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>突撃の炎使用可能判定</summary>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>使用可能ならtrue</returns>
        private bool IsLightingFireBoostCommand(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // The treasure owner's team is looked up by id; its vehicle position is the reference
            // point for the comparison below.
            var treasureTeam = GetTeam(this.Treasure.OwnerTeamId);
            // The threshold sits three quarters of a vehicle length behind the owner; for example,
            // with the owner at X 100 and TOROKKO_SIZE.X 40 it is 70.
            var x = treasureTeam.Vehicle.Position.X - CommonMethods.TOROKKO_SIZE.X * 0.75;
            // This lights only for a team that does not hold the treasure and is behind the
            // threshold; in the example above, X 60 gives true and X 75 gives false.
            if (treasureTeam.TeamId != myTeam.TeamId && myTeam.Vehicle.Position.X < x)
            {
                return true;
            }
            return false;
        }
        /// <summary>バフ回収コマンド</summary>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>使用可能ならtrue</returns>
        private bool IsLightingDebuffCureCommand(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // Any() stops at the first SPEED entry, so the move list is read only when the common
            // list has none; if both lists are empty the result is false.
            return myTeam.mCommonEffectList.Any(e => e.EffectType == EffectType.SPEED)
                    || myTeam.mMoveEffectList.Any(e => e.EffectType == EffectType.SPEED);
        }

        /// <summary>クールタイムリセットコマンド</summary>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>使用可能ならtrue</returns>
        private bool IsLightingResetCoolTimeCommand(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // Every player on the acting team is checked, including the acting player, whom the
            // UserId test below excludes.
            for (int i = 0; i < myTeam.mPlayerArray.Count(); i++)
            {
                var player = myTeam.mPlayerArray[i];
                // A match needs the same UniqueUserId but a different UserId, and at least one
                // command that IsUniqueCommand accepts and that is still cooling down.
                if (player.UniqueUserId == myPlayer.UniqueUserId
                    && player.UserId != myPlayer.UserId
                    && player.CommandStateArray.Any(commandState => IsUniqueCommand(commandState) && !commandState.IsReady))
                {
                    // One such teammate is enough; players who share the UniqueUserId but have
                    // only ready commands do not count.
                    return true;
                }
            }

            return false;
        }
        /// <summary>invisible 使用可能判定</summary>
        /// <param name="myTeam">対象チーム</param>
        /// <param name="myPlayer">対象プレイヤー</param>
        /// <returns>使用可能ならtrue</returns>
        private bool IsLightingNonTreasureOtherTeam(TeamCtrl myTeam, Player myPlayer, CommandID commandId)
        {
            // Three conditions must all hold for some team: it is not the treasure owner, it is
            // not the acting team, and it is in PLAY_QUEST; teams in any other state never count.
            return mTeamCtrlList.Any(team => team.TeamId != Treasure.mOwnerTeamId
                    && team.TeamId != myTeam.TeamId
                    && team.MyState == TeamState.PLAY_QUEST);
        }
        #endregion UpdateLightingCommand
        #endregion メソッド
    }
}
