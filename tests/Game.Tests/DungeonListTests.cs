/*
 * Runs DungeonListMenu's map selection and random-team handlers against a MenuRig server. Its
 * Answer replies to login with the tutorial finished, gives a mypage info with nothing new, and
 * returns an empty dictionary for every other path. Each test logs in, loads MainScene with
 * MainMenuTests' prefab and waits for the mypage reply. It then builds the menu and calls a
 * private handler by name with a map and a failure callback. Finally it waits until
 * SceneControlManager holds the grouping transfer data, and checks the server call made and the
 * screen being moved to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game.Tests.MainMenuTests;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The quest/dungeon list (DungeonListMenu) — world info, team create, entry, auto matching.
    // The menu's Awake/Start build the dungeon carousel from its prefab's scroll and list content, which
    // no file holds; the menu is built as its prefab and its own handlers are run as its views call them.
    public class DungeonListTests
    {
        /// <summary>
        /// D, imported statically, builds a dictionary from key and value pairs. D() is empty, so
        /// team/create and team/autoMatching succeed with no fields.
        /// </summary>
        static object Answer(LocalGameServer.Call call)
        {
            switch (call.Path)
            {
                case "user/login": return LoginReply((int)eTutorialState.TutorialEnd);
                case "mypage/info": return D("newInfoFlag", 0, "presentCount", 0, "battleKind", 0, "rentalUnitReturnFeasibleFlag", 0);
            }
            return D();
        }

        [Fact]
        public void SelectingAMapCreatesTheTeamAndGoesToGrouping()
        {
            using (var rig = new MenuRig(Answer))
            {
                rig.Login();
                // Fills MainScene's m_ScreenUserRegistPrefabList with MainMenuTests' prefab so the
                // main menu can open.
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());   // the list is opened from the main menu
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var menu = MenuRig.Build<DungeonListMenu>(eScreenId.DungeonListMenu);
                var map = new UserMapData(D("mapId", 1203));

                // Calls the private handler by name with the map and no failure callback.
                MenuRig.Call(menu, "OnSelectMap", map, null);
                var scenes = SingletonMonoBehaviour<SceneControlManager>.Instance;
                Assert.True(rig.RunUntil(() => scenes.GetTransferData(KeyConst.KEY_GROUPING_DUNGEON_INFO_POP, false) != null), "no grouping transfer");
                var create = rig.Server.Calls.Find(c => c.Path == "team/create");
                Assert.Equal("1203", create.Params["mapId"].ToString());
                // teamId 0 is sent when a new team is created.
                Assert.Equal("0", create.Params["teamId"].ToString());
                Assert.Equal((int)eScreenId.GroupingMenu, (int)MenuRig.Get(scenes, "mTransitionScreenId"));
                Assert.Empty(rig.PathErrors());
            }
        }

        // The random team button: team/autoMatching for the map (the typed reply), then grouping.
        [Fact]
        public void RandomTeamEntryMatchesOnTheMapAndGoesToGrouping()
        {
            using (var rig = new MenuRig(Answer))
            {
                rig.Login();
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var menu = MenuRig.Build<DungeonListMenu>(eScreenId.DungeonListMenu);

                MenuRig.Call(menu, "OnEntryRandomTeam", new UserMapData(D("mapId", 1204)), null);
                var scenes = SingletonMonoBehaviour<SceneControlManager>.Instance;
                Assert.True(rig.RunUntil(() => scenes.GetTransferData(KeyConst.KEY_GROUPING_DUNGEON_INFO_POP, false) != null), "no grouping transfer");
                Assert.Equal("1204", rig.Server.Calls.Find(c => c.Path == "team/autoMatching").Params["mapId"].ToString());
                Assert.Equal((int)eScreenId.GroupingMenu, (int)MenuRig.Get(scenes, "mTransitionScreenId"));
                Assert.Empty(rig.PathErrors());
            }
        }

        // A team already made for the player (code 400 on team/create) is confirmed and then opened.
        [Fact]
        public void AnExistingTeamStillLeadsToGrouping()
        {
            using (var rig = new MenuRig(Answer))
            {
                rig.Login();
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var menu = MenuRig.Build<DungeonListMenu>(eScreenId.DungeonListMenu);
                bool failed = false;

                // Code 400 makes team/create refused, which opens an alert. Code goes back to 0
                // before Positive is pressed, so every call made after the confirmation succeeds.
                rig.Server.Code = 400;
                MenuRig.Call(menu, "OnSelectMap", new UserMapData(D("mapId", 1203)), (Action)(() => failed = true));
                Assert.True(rig.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(AlertDialog)).Length > 0), "no alert");
                rig.Server.Code = 0;
                MenuRig.Press(AlertDialog.eButton.Positive);
                var scenes = SingletonMonoBehaviour<SceneControlManager>.Instance;
                Assert.True(rig.RunUntil(() => scenes.GetTransferData(KeyConst.KEY_GROUPING_DUNGEON_INFO_POP, false) != null), "no grouping transfer");
                Assert.Equal((int)eScreenId.GroupingMenu, (int)MenuRig.Get(scenes, "mTransitionScreenId"));
                // The refused create still led to grouping, so the failure callback never ran.
                Assert.False(failed);
                Assert.Empty(rig.PathErrors());
            }
        }
    }
}
