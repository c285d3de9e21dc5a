/*
 * Opens the battle mode select, arena and dungeon battle menus against a fake server and checks
 * what each one requests and keeps. It also checks the fallback to the main menu when the mode
 * select fetch fails. FrontRig supplies the server, builds the menus and records every call.
 * Activating a menu triggers its fetch, and WaitFor polls until the reply appears in the menu or
 * in PlayerManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Mode select, arena/tournament, dungeon battle.
    public class BattleModeSelectTests
    {
        /// <summary>
        /// Builds an arena info reply with the given point and fixed stamina, ranking and class-up
        /// name, so the two arena fetches differ only in nowPoint.
        /// </summary>
        static Dictionary<string, object> Arena(int point) => new Dictionary<string, object> {
            { "nowPoint", point }, { "nowStamina", 2 }, { "maxStamina", 3 }, { "ranking", 5 }, { "maxRanking", 100 },
            { "classupData", new Dictionary<string, object> { { "classupName", "Silver" } } } };

        // Mode select opens with no handed-over data: it fetches team/battlemodeselect and keeps
        // the reply for the next visit; the arena and dungeon battle screens fetch their own info.
        [Fact]
        public void Mode_select_arena_and_dungeon_battle_fetch_their_info()
        {
            try
            {
                // Answers the three paths the menus ask for and returns null for anything else;
                // the unlock list repeats index 3 to check that it unlocks only once.
                FrontRig.Start(c => c.Path == "team/battlemodeselect"
                    ? new Dictionary<string, object> { { "weeklyCampaignId", 3 }, { "userBattleArenaData", Arena(1200) }, { "unlockBattleModeList", new List<object> { 1, 3, 3 } } }
                    : c.Path == "battlearena/info" ? new Dictionary<string, object> { { "userBattleArenaData", Arena(1300) } }
                    : c.Path == "team/normalDungeonInfo" ? new Dictionary<string, object> { { "normalDungeonData", new Dictionary<string, object> { { "dungeonKind", 1000004 }, { "mapName", "Cave" }, { "mapIdSolo", 11 } } } }
                    : null);
                var menu = FrontRig.Build<BattleModeSelectMenu>("BattleModeSelectMenu");
                menu.screenState = eScreenId.BattleModeSelectMenu;
                menu.gameObject.SetActive(true);
                var pm = SingletonMonoBehaviour<PlayerManager>.Instance;
                // Mode select keeps its reply on PlayerManager, not on the menu, so later visits
                // can reuse it.
                Assert.True(FrontRig.WaitFor(() => pm.preBattleModeSelectInfoData != null));
                Assert.Equal(3, pm.preBattleModeSelectInfoData.WeeklyCampaignId);
                Assert.Equal(1200, pm.preBattleModeSelectInfoData.UserBattleArenaData.NowPoint);
                Assert.Equal("Silver", pm.preBattleModeSelectInfoData.UserBattleArenaData.ClassupData.ClassupName);
                // battle mode indexes 1 and 3 unlock the arena and the guild contest kinds, once each
                Assert.Equal(new uint[] { 1000001, 1000003 }, System.Linq.Enumerable.Select(pm.GetUnlockDungeonList(), u => u.dungeonKind));
                // The menu turns the unlock list into its own flag, read here through MenuRig.
                Assert.True((bool)MenuRig.Get(menu, "m_IsUnlockDungeon"));

                var arena = FrontRig.Build<BattleArenaMenu>("BattleArenaMenu");
                arena.screenState = eScreenId.BattleArenaMenu;
                arena.gameObject.SetActive(true);
                // The arena menu makes its own battlearena/info fetch; its point of 1300 differs
                // from the 1200 that mode select kept.
                Assert.True(FrontRig.WaitFor(() => MenuRig.Get(arena, "m_data") != null));
                var data = (BattleArenaInfoData)MenuRig.Get(arena, "m_data");
                Assert.Equal(1300, data.UserBattleArenaData.NowPoint);
                Assert.Equal(2u, data.UserBattleArenaData.NowStamina);

                var dungeon = FrontRig.Build<DungeonBattleMenu>("DungeonBattleMenu");
                dungeon.screenState = eScreenId.DungeonBattleMenu;
                dungeon.gameObject.SetActive(true);
                Assert.True(FrontRig.WaitFor(() => MenuRig.Get(dungeon, "m_data") != null));
                var normal = ((BattleModeSelectNormalDungeonInfo)MenuRig.Get(dungeon, "m_data")).NormalDungeonData;
                Assert.Equal("Cave", normal.MapName);
                Assert.Equal(11u, normal.MapIdSolo);
                // Calls are checked in order with one call per path, so no menu refetched what
                // another already held.
                Assert.Equal(new[] { "team/battlemodeselect", "battlearena/info", "team/normalDungeonInfo" }, FrontRig.Calls.ConvertAll(c => c.Path));
                // Every request carries userId 42.
                foreach (var call in FrontRig.Calls) Assert.Equal(42L, System.Convert.ToInt64(call.Params["userId"]));
            }
            finally { FrontRig.Finish(); }
        }

        // With no mode select data to show, closing the error alert goes back to the main menu.
        [Fact]
        public void Mode_select_fetch_error_goes_back_to_main_menu()
        {
            try
            {
                // Every path returns null and Code 1 turns each reply into an error, so mode
                // select has nothing to keep.
                FrontRig.Start(c => null);
                FrontRig.Server.Code = 1;
                var menu = FrontRig.Build<BattleModeSelectMenu>("BattleModeSelectMenu");
                menu.screenState = eScreenId.BattleModeSelectMenu;
                menu.gameObject.SetActive(true);
                Assert.True(FrontRig.WaitFor(() => Object.FindObjectOfType(typeof(AlertDialog)) != null));
                Assert.Null(SingletonMonoBehaviour<PlayerManager>.Instance.preBattleModeSelectInfoData);
                Assert.True(FrontRig.PressAlert());
                // Once the alert closes, the KEY_PRE_MAINMENU transfer value reads 1.
                Assert.Equal(1, SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_PRE_MAINMENU, false));
            }
            finally { FrontRig.Finish(); }
        }
    }
}
