using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MainMenuTests;

namespace Game.Tests
{
    // Job 7: the team lobby's team select (TeamSelectView over OfferTeamListComponent) joined to the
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
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("DUNGEON_INFO_POP", false) != null), "no grouping transfer");
                Assert.Equal("9000000000001", rig.Server.Calls.Find(c => c.Path == "team/entry").Params["teamId"].ToString());
                Assert.Empty(rig.PathErrors());
            }
        }
    }
}
