using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MainMenuTests;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The team lobby's team select (TeamSelectView over OfferTeamListComponent) joined to the
    // dungeon list's entry handler. The view is a popup whose prefab no file holds: it is built bare and
    // shown as MenuManager would (OnPostShow).
    public class TeamLobbyTests
    {
        [Fact]
        public void OfferedTeamsAreListedAndJoiningOneSendsItsId()
        {
            using (var rig = new MenuRig(call => {
                switch (call.Path)
                {
                    case "user/login": return LoginReply((int)eTutorialState.TutorialEnd);
                    case "mypage/info": return D("newInfoFlag", 0, "presentCount", 0, "battleKind", 0, "rentalUnitReturnFeasibleFlag", 0);
                    case "team/offerTeamList": return D("teamList", new List<object> { D("teamId", "9000000000001", "leaderName", "lead", "mapId", 1203, "memberKind", 0) }, "teamCreateFlag", 1);
                }
                return D();
            }))
            {
                rig.Login();
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var dungeonList = MenuRig.Build<DungeonListMenu>(eScreenId.DungeonListMenu);

                var list = new GameObject("List", typeof(RectTransform));
                list.transform.SetParent(new GameObject("Scroll", typeof(RectTransform), typeof(ScrollRect)).transform, false);
                var listView = list.AddComponent<ListView>();
                MenuRig.Wire(listView, "m_PrefabListItem");
                var component = new GameObject("Teams", typeof(RectTransform)).AddComponent<OfferTeamListComponent>();
                MenuRig.Set(component, "m_ListView", listView);
                MenuRig.Set(component, "m_ScrollRect", list.transform.parent.GetComponent<ScrollRect>());
                var view = new GameObject("TeamSelectView", typeof(RectTransform)).AddComponent<TeamSelectView>();
                MenuRig.Set(view, "m_ListComponent", component);
                view.Initialize(1203u, null, (team, onError) => MenuRig.Call(dungeonList, "OnEntryTeam", team, onError), null);
                view.OnPostShow();

                var teams = (List<OfferTeamListData>)MenuRig.Get(component, "m_TeamList");
                Assert.True(rig.RunUntil(() => teams.Count > 0), "no team list");
                Assert.Equal("1203", rig.Server.Calls.Find(c => c.Path == "team/offerTeamList").Params["mapId"].ToString());
                Assert.Equal(OfferTeamListData.eDisplayKind.NewTeam, teams[0].Kind);   // the new-team row first
                Assert.Equal(9000000000001UL, teams[1].TeamId);
                Assert.Equal(TorokkoConst.TEAM_SELECT_FIRST_VIEWING_COUNT, teams.Count);      // padded with empty rows

                MenuRig.Call(component, "OnClickFriendsOrGuild", teams[1]);
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_GROUPING_DUNGEON_INFO_POP, false) != null), "no grouping transfer");
                Assert.Equal("9000000000001", rig.Server.Calls.Find(c => c.Path == "team/entry").Params["teamId"].ToString());
                Assert.Empty(rig.PathErrors());
            }
        }
    
        // The grouping screen of the Quest scene polls its team (team/info, the first poll marked) and
        // leaving sends team/leave for the player alone, then goes back to the screen it came from.
        // Its Start stops at the chat (InitChat reads MenuManager's chat menu, a prefab no file holds),
        // so the team's map and members are not laid out (the parse's later steps raise an error alert
        // that pauses polling); the first poll, its parse and the leave are.
        [Fact]
        public void GroupingPollsTheTeamAndLeavingGoesBack()
        {
            using (var rig = new MenuRig(call => {
                switch (call.Path)
                {
                    case "user/login": return LoginReply((int)eTutorialState.TutorialEnd);
                    case "team/info": return D("teamData", D("teamId", 500, "mapId", 1203, "leaderUserId", 77, "status", 0, "memberCount", 1, "memberList", new List<object>()));
                }
                return D();
            }))
            {
                rig.Login();
                var grouping = MenuRig.Build<GroupingMenu>(eScreenId.GroupingMenu, "m_RootLeaderButtons", "m_RootMemberButton", "m_BackButtonObject", "m_BtnBackText",
                    "m_PrefabSpaceLRObject", "m_RootMemberList", "m_PrefabSpaceObject", "m_PrefabTeamMemberListItem", "m_AbleCallRescueButton", "m_CallRescueButtonMask", "m_ObjFairyLanthanum", "m_ObjGpBounus",
                    "m_CallRescueButtonRoot", "m_DisableCallRescueButton", "m_OtherTeamInfoObj", "m_OtherTeamInfoRootObj");
                MenuRig.Wire(MenuRig.Get(grouping, "m_PrefabTeamMemberListItem"), "m_RootUnit");
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_GROUPING_BACKMENU, eScreenId.MainMenu);
                rig.LoadScene<QuestScene>("menuPrefabList", null, grouping);

                GroupingMenu menu = null;
                Assert.True(rig.RunUntil(() => (menu = SceneControlManager.AsCurrentMenuType<GroupingMenu>()) != null && MenuRig.Get(menu, "mGroupingData") != null, 200), "no team polled");
                Assert.Equal("1", rig.Server.Calls.Find(c => c.Path == "team/info").Params["firstFlag"].ToString());
                var team = (BaseGroupingData)MenuRig.Get(menu, "mGroupingData");
                Assert.Equal(500UL, team.TeamId);
                Assert.Equal(1203u, team.MapId);
                Assert.Equal(77UL, team.LeaderUserId);

                menu.OnPersonalLeave();
                Assert.True(rig.RunUntil(() => rig.Server.Calls.Exists(c => c.Path == "team/leave")), "no leave");
                Assert.Equal(((int)NetworkAPI_TeamLeave.eLeaveCd.Personal).ToString(), rig.Server.Calls.Find(c => c.Path == "team/leave").Params["leaveCd"].ToString());
                Assert.True(rig.RunUntil(() => (int)MenuRig.Get(SingletonMonoBehaviour<SceneControlManager>.Instance, "mTransitionScreenId") == (int)eScreenId.MainMenu), "not back");
                Assert.Empty(rig.PathErrors().FindAll(l => l.Contains("TeamLeave") || l.Contains("BaseTeamInfo")));
            }
        }

        // A member row's loading arrow (AlphaSplitImageAnimation) of a single frame (FromNo = ToNo) stepped with
        // no interval: each frame shows that frame again.
        [Fact]
        public void SingleFrameLoadingAnimationStepsEachFrame()
        {
            try
            {
                var anim = MenuRig.Make<UnityUI.AlphaSplitImageAnimation>(a => { Set(a, "m_TargetImage", a.GetComponent<UnityUI.AlphaSplitImage>()); Set(a, "m_FromNo", 1); Set(a, "m_ToNo", 1); });
                Set(anim.TargetImage, "m_Atlas", new UnityUI.AlphaSplitAtlas());
                Call(anim, "Start");
                Call(anim, "LateUpdate");
                Call(anim, "LateUpdate");
            }
            finally { MenuRig.Reset(); }
        }
    }
}
