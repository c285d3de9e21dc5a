/*
 * Each test starts FrontRig with an answer function keyed on the called path, where every other
 * path gets null, then opens a menu and drives frames with FrameDriver and FrontRig.WaitFor. The
 * battle front tests build the hub with BattleFrontTests.MakeTop, store transfer data naming the
 * first sub menu and only then activate it; the lobby tests build FreeBattleGroupingMenu directly
 * with FrontRig.Build. Results are read from private fields through MenuRig.Get and from the
 * recorded calls in FrontRig.Calls. The userId 42 the tests expect is the player FrontRig.Start
 * sets, and Finish in each finally tears the scene, server and temp folder down even when an
 * assertion fails.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Free battle rooms.
    public class FreeBattleTests
    {
        // Free battle top → join room → the number typed is sent to freebattle/entryRoom and the
        // room the server answers is handed to the room popup.
        [Fact]
        public void Join_room_sends_number_and_opens_room_popup_with_reply()
        {
            try
            {
                // Only entryRoom is answered; the roomNo 12345 and mapId 7 of this reply are the
                // values the popup's room data must later hold.
                FrontRig.Start(c => c.Path == "freebattle/entryRoom"
                    ? new Dictionary<string, object> { { "roomNo", 12345 }, { "mapId", 7 }, { "entryCount", 1 }, { "maxEntryCount", 4 } }
                    : null);
                // The popup's prefab is registered before the join, so MenuManager can load it
                // when the reply arrives.
                FrontRig.ProvideView<FreeBattleRoomPopup>();
                var top = BattleFrontTests.MakeTop();
                // The transfer data is stored before the hub is activated, so it is already in
                // place when the hub starts and picks its first sub menu.
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
                top.gameObject.SetActive(true);
                // Two frames let the hub's start-up run before its sub menus are used.
                FrameDriver.Step(2);
                // The sub menus sit in a private array indexed by their eBattleFrontMenu value.
                var subs = (BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_BattleFrontMenuList");
                ((FreeBattleRoomTopMenu)subs[(int)eBattleFrontMenu.FreeBattleTop]).OnClickJoinRoom();
                // Ten frames let the hub switch from the top to the join menu.
                FrameDriver.Step(10);
                var join = (FreeBattleJoinRoomMenu)subs[(int)eBattleFrontMenu.FreeBattleJoinRoom];
                // The text goes through the same handler the input field calls, as a string.
                join.OnInputChangeRoomNoValue("12345");
                join.OnClickJoinRoom();
                FreeBattleRoomPopup popup = null;
                // The wait also needs m_RoomInfo set, since the popup object can exist before the
                // reply is handed to it; the assignment inside the condition keeps the popup found
                // for the checks below.
                Assert.True(FrontRig.WaitFor(() => (popup = (FreeBattleRoomPopup)Object.FindObjectOfType(typeof(FreeBattleRoomPopup))) != null && MenuRig.Get(popup, "m_RoomInfo") != null));
                var room = (FreeBattleRoomData)MenuRig.Get(popup, "m_RoomInfo");
                // The reply's roomNo 12345 and mapId 7 arrive as unsigned values in the room data.
                Assert.Equal(12345u, room.RoomNo);
                Assert.Equal(7u, room.MapId);
                var call = FrontRig.Calls.Find(c => c.Path == "freebattle/entryRoom");
                // Convert.ToInt64 compares the parameter whatever numeric or text form it was
                // recorded in.
                Assert.Equal(12345L, System.Convert.ToInt64(call.Params["roomNo"]));
                Assert.Equal(42L, System.Convert.ToInt64(call.Params["userId"]));
            }
            finally { FrontRig.Finish(); }
        }

        // The free battle lobby polls freeBattle/teamInfo, the first poll flagged, and reads the
        // other teams of the room from the reply.
        [Fact]
        public void Grouping_polls_team_info_and_reads_other_teams()
        {
            try
            {
                // The reply holds one other team (teamId 9) with an empty member list and the
                // player's own team 8, so m_OtherTeamList reaching one entry shows the reply was
                // read.
                FrontRig.Start(c => c.Path == "freeBattle/teamInfo"
                    ? new Dictionary<string, object> { { "otherTeamList", new List<object> { new Dictionary<string, object> { { "teamId", 9 }, { "status", 1 }, { "memberList", new List<object>() } } } },
                        { "teamData", new Dictionary<string, object> { { "teamId", 8 } } } }
                    : null);
                // Build leaves the menu inactive with its unset serialized fields given bare
                // objects.
                var menu = FrontRig.Build<FreeBattleGroupingMenu>("FreeBattleGroupingMenu");
                menu.screenState = eScreenId.FreeBattleGroupingMenu;
                MenuRig.Set(menu, "mGroupingMenuObject", menu.gameObject);
                // Activating the menu starts its polling.
                menu.gameObject.SetActive(true);
                Assert.True(FrontRig.WaitFor(() => ((System.Collections.ICollection)MenuRig.Get(menu, "m_OtherTeamList")).Count > 0));
                var call = FrontRig.Calls.Find(c => c.Path == "freeBattle/teamInfo");
                // Find returns the earliest recorded teamInfo call, the first poll.
                Assert.Equal(1L, System.Convert.ToInt64(call.Params["firstFlag"]));
                Assert.Equal(42L, System.Convert.ToInt64(call.Params["userId"]));
            }
            finally { FrontRig.Finish(); }
        }

        // Pressing ready in the free battle lobby sends team/setReadyFlag with the ready state asked
        // for: 1 while not yet ready, 0 (a cancel) once ready.
        [Theory]
        [InlineData(eReadyKind.Ready, 1L)]
        [InlineData(eReadyKind.OK, 0L)]
        public void Grouping_ready_sends_the_ready_state(eReadyKind kind, long flag)
        {
            try
            {
                // The player's team carries readyKind1 from the theory's data, with the player
                // (42) listed as member no 1.
                FrontRig.Start(c => c.Path == "freeBattle/teamInfo"
                    ? new Dictionary<string, object> { { "otherTeamList", new List<object>() },
                        { "teamData", new Dictionary<string, object> { { "teamId", 8 }, { "readyKind1", (int)kind },
                            { "memberList", new List<object> { new Dictionary<string, object> { { "userId", 42 }, { "no", 1 } } } } } } }
                    : null);
                var menu = FrontRig.Build<FreeBattleGroupingMenu>("FreeBattleGroupingMenu");
                menu.screenState = eScreenId.FreeBattleGroupingMenu;
                MenuRig.Set(menu, "mGroupingMenuObject", menu.gameObject);
                // Four team objects stand in place of the empty array Build leaves in this field.
                MenuRig.Set(menu, "m_OtherTeamInfoObj", new[] { new GameObject("Team1"), new GameObject("Team2"), new GameObject("Team3"), new GameObject("Team4") });
                menu.gameObject.SetActive(true);
                // Ready is pressed only after mGroupingData is set, once the teamInfo reply has
                // been read.
                Assert.True(FrontRig.WaitFor(() => MenuRig.Get(menu, "mGroupingData") != null));
                menu.OnClickBattleReady();
                Assert.True(FrontRig.WaitFor(() => FrontRig.Calls.Exists(c => c.Path == "team/setReadyFlag")));
                // Traced through the data: Ready gives readyFlag 1, OK gives 0.
                Assert.Equal(flag, System.Convert.ToInt64(FrontRig.Calls.Find(c => c.Path == "team/setReadyFlag").Params["readyFlag"]));
            }
            finally { FrontRig.Finish(); }
        }

        // A room number that is not a whole number is refused with an alert; nothing is sent.
        [Fact]
        public void Join_room_refuses_a_number_it_cannot_read()
        {
            try
            {
                // No path is answered; the test expects no call at all.
                FrontRig.Start(c => null);
                var top = BattleFrontTests.MakeTop();
                // Here the hub opens directly on the join menu.
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleJoinRoom));
                top.gameObject.SetActive(true);
                FrameDriver.Step(2);
                var join = (FreeBattleJoinRoomMenu)((BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_BattleFrontMenuList"))[(int)eBattleFrontMenu.FreeBattleJoinRoom];
                // -12 is fed through the input handler as text the menu must refuse.
                join.OnInputChangeRoomNoValue("-12");
                join.OnClickJoinRoom();
                // Thirty frames give time for the alert to open and for any request to be sent.
                FrameDriver.Step(30);
                Assert.NotNull(Object.FindObjectOfType(typeof(AlertDialog)));
                Assert.Empty(FrontRig.Calls);
            }
            finally { FrontRig.Finish(); }
        }

        /// <summary>
        /// Builds one map master row; only mapId, mapKind, difficulty and battleKind vary,
        /// dungeonKind is always 5, and the dates, weekdays and hours keep the map open at any time
        /// a test runs.
        /// </summary>
        static Dictionary<string, object> Map(int mapId, int mapKind, int difficulty, int battleKind) => new Dictionary<string, object> {
            { "mapId", mapId }, { "sortNo", 0 }, { "dungeonId", 1 }, { "difficulty", difficulty }, { "dungeonKind", 5 }, { "battleKind", battleKind },
            { "mapKind", mapKind }, { "unlockTrophyCount", 0 }, { "mapName", "Forest " + mapId }, { "startDate", "2000/01/01" }, { "endDate", "2100/01/01" },
            { "weekKinds", "0,1,2,3,4,5,6" }, { "startTime", "00:00:00" }, { "endTime", "23:59:59" }, { "roomType", 0 }, { "multiFlag", 1 }, { "limitedKindCsv", "" } };

        // The battle front opened on the free battle top, whose create button opens the room creation menu.
        static FreeBattleCreateRoomMenu OpenCreateRoom()
        {
            // The room popup's prefab must be in place before the create request is answered.
            FrontRig.ProvideView<FreeBattleRoomPopup>();
            var top = BattleFrontTests.MakeTop();
            var create = (FreeBattleCreateRoomMenu)((BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_BattleFrontMenuList"))[(int)eBattleFrontMenu.FreeBattleCreateRoom];
            // These image fields get AlphaSplitImage objects here because FrontRig's Fill only
            // adds components from UnityEngine namespaces and leaves them null.
            foreach (var name in new[] { "m_SelectDungeonArrow", "m_SelectBattleArrow", "m_SelectLimitedBattleArrow", "m_DungeonIcon", "m_DungeonSymbol" })
                MenuRig.Set(create, name, FrontRig.Build(new GameObject(name), typeof(UnityUI.AlphaSplitImage)));
            // Fill gives the dropdowns but not their caption texts, which the menu writes when a
            // row is picked.
            foreach (var name in new[] { "m_SelectDungeonDropDown", "m_SelectBattleModeDropDown", "m_SelectLimitedBattleKindDropDown" })
                ((UnityEngine.UI.Dropdown)MenuRig.Get(create, name)).captionText = new GameObject("Caption").AddComponent<UnityEngine.UI.Text>();
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
            top.gameObject.SetActive(true);
            FrameDriver.Step(2);
            ((FreeBattleRoomTopMenu)((BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_BattleFrontMenuList"))[(int)eBattleFrontMenu.FreeBattleTop]).OnClickCreateRoom();
            FrameDriver.Step(10);
            // The creation menu read before activation is the same object the hub then shows.
            return create;
        }

        // Creating a room for a dungeon and a mode asks to confirm, then sends the free battle map
        // of that dungeon, mode and the fixed difficulty with the highest id.
        [Fact]
        public void Create_room_sends_the_highest_matching_free_battle_map()
        {
            try
            {
                // The createRoom reply echoes the mapId sent, so the popup gets the map that was
                // asked for.
                FrontRig.Start(c => c.Path == "freebattle/createRoom" ? new Dictionary<string, object> { { "roomNo", 777 }, { "mapId", c.Params["mapId"] } } : null);
                // Releasing before CreateFromJson drops any master a previous test left.
                MasterDungeonSymbol.Release();
                MasterDungeonSymbol.CreateFromJson(MiniJSON.Json.Serialize(new List<object> { new Dictionary<string, object> {
                    { "dungeonKind", 5 }, { "unlockTrophyCount", 0 }, { "name", "Forest" }, { "startDate", "2000/01/01" }, { "endDate", "2100/01/01" } } }));
                // the limited battle list the game downloads with its text data (none limited here)
                Util.CreateDownloadDataDirectory("Text/freebattle");
                // An empty limitedModeList leaves no limited battles to offer.
                FileManager.Write(Util.MakeDownloadDataPath("limited_mode.json", "Text/freebattle"), w => w.Write("{\"limitedModeList\":[]}"));
                MasterMap.Release();
                // Worked through: 301, 305 and 303 have mapKind 11, difficulty 4 and battleKind
                // 30; 309 differs in mapKind, 310 in difficulty and 311 in battleKind. Of the
                // three that match, 305 has the highest id, though it stands between the others in
                // the list.
                MasterMap.CreateFromJson(MiniJSON.Json.Serialize(new List<object> {
                    Map(301, 11, 4, 30), Map(305, 11, 4, 30), Map(303, 11, 4, 30), Map(309, 2, 4, 30), Map(310, 11, 3, 30), Map(311, 11, 4, 10) }));
                var create = OpenCreateRoom();
                // Row 0 is Forest, the only dungeon in the symbol master.
                create.OnValueChangedDungeonKind(0);
                create.OnValueChangedBattleModeKind(1);
                create.OnClickCreateRoom();
                // Exactly one alert, the confirmation: nothing has been sent yet.
                Assert.Single(Object.FindObjectsOfType(typeof(AlertDialog)));
                Assert.True(FrontRig.PressAlert());
                Assert.True(FrontRig.WaitFor(() => FrontRig.Calls.Count == 1));
                // Only 305 passes, as traced in the master above.
                Assert.Equal(305L, System.Convert.ToInt64(FrontRig.Calls[0].Params["mapId"]));
                // The popup opens with the room of the reply.
                Assert.True(FrontRig.WaitFor(() => Object.FindObjectOfType(typeof(FreeBattleRoomPopup)) != null));
            }
            finally { MasterDungeonSymbol.Release(); MasterMap.Release(); FrontRig.Finish(); }
        }

        // The dungeon dropdown lists each name once: the row picked is the dungeon of that name, whatever
        // duplicates stand before it in the master.
        [Fact]
        public void Create_room_sends_the_map_of_the_dungeon_named_in_the_picked_row()
        {
            try
            {
                FrontRig.Start(c => c.Path == "freebattle/createRoom" ? new Dictionary<string, object> { { "roomNo", 777 }, { "mapId", c.Params["mapId"] } } : null);
                MasterDungeonSymbol.Release();
                var symbols = new List<object>();
                // Cave appears twice (kinds 3 and 4) before Forest (kind 5); every map from Map
                // has dungeonKind 5.
                foreach (var (kind, name) in new[] { (3, "Cave"), (4, "Cave"), (5, "Forest") })
                    symbols.Add(new Dictionary<string, object> { { "dungeonKind", kind }, { "unlockTrophyCount", 0 }, { "name", name }, { "startDate", "2000/01/01" }, { "endDate", "2100/01/01" } });
                MasterDungeonSymbol.CreateFromJson(MiniJSON.Json.Serialize(symbols));
                Util.CreateDownloadDataDirectory("Text/freebattle");
                FileManager.Write(Util.MakeDownloadDataPath("limited_mode.json", "Text/freebattle"), w => w.Write("{\"limitedModeList\":[]}"));
                MasterMap.Release();
                // The single map 305 belongs to Forest, so reading row 1 as the second master
                // entry (Cave, kind 4) would find no map.
                MasterMap.CreateFromJson(MiniJSON.Json.Serialize(new List<object> { Map(305, 11, 4, 30) }));
                var create = OpenCreateRoom();
                create.OnValueChangedDungeonKind(1); // rows: Cave, Forest
                create.OnValueChangedBattleModeKind(1);
                create.OnClickCreateRoom();
                Assert.True(FrontRig.PressAlert());
                Assert.True(FrontRig.WaitFor(() => FrontRig.Calls.Exists(c => c.Path == "freebattle/createRoom")));
                // Row 1 leads to Forest and so to map 305.
                Assert.Equal(305L, System.Convert.ToInt64(FrontRig.Calls.Find(c => c.Path == "freebattle/createRoom").Params["mapId"]));
            }
            finally { MasterDungeonSymbol.Release(); MasterMap.Release(); FrontRig.Finish(); }
        }
    }
}
