using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Job 4: the main menu (MainMenu) as the Main scene shows it after login.
    public class MainMenuTests
    {
        internal static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        internal static object LoginReply(int tutorialState) => D(
            "userData", D("userId", 77, "name", "tester", "tutorialState", tutorialState, "level", 5),
            "userUnitList", new List<object>(), "userItemList", new List<object>(), "releaseSetList", new List<object>());

        // The MainMenu prefab with the serialized fields the mypage path reads.
        internal static MainMenu Prefab()
        {
            var menu = MenuRig.Build<MainMenu>(eScreenId.MainMenu, "m_ObjDebugPopupBtn", "m_BtnBar", "m_BarLockIconRoot", "m_BtnBattleFront",
                "m_BattleFrontLockIconRoot", "m_BtnGuild", "m_GuildLockIconRoot", "m_InformationMiniBoard", "m_ObjBalloon", "m_TxtBalloonName",
                "m_TxtBalloonMessage", "m_StampImage", "m_MiniIconImage", "m_PresentBadge", "m_PresentCountText", "m_InfoBadge", "m_FriendBadge",
                "m_ObjLoginBonusBadge", "m_ObjLoginBonusBadgeCast", "m_ObjLoginBonusJump", "m_ObjLoginBonusWait", "m_ObjDailyMissionGetBalloon",
                "m_ObjDailyMissionAddBalloon", "m_ObjDailyMissionPost", "m_ObjDailyMissionEmptyPost", "m_HunterBadge", "m_ItemBadge",
                "m_DungeonListButtonTransform", "m_BtnBarTransform");
            foreach (var b in (GameObject[])MenuRig.Get(menu, "m_ObjBalloon")) b.SetActive(false);   // hidden until chat fills them
            return menu;
        }

        [Fact]
        public void MypageFillsTheBadgesAndTheWorldMapButtonOpensGrouping()
        {
            using (var rig = new MenuRig(call => {
                switch (call.Path)
                {
                    case "user/login": return LoginReply((int)eTutorialState.TutorialEnd);
                    case "mypage/info": return D("newInfoFlag", 1, "presentCount", 3, "battleKind", 0, "rentalUnitReturnFeasibleFlag", 0);
                    case "team/battlemodeselect": return D("battleKind", (int)eBattleKind.NormalBattle);
                }
                return null;
            }))
            {
                rig.Login();
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var menu = SceneControlManager.AsCurrentMenuType<MainMenu>();

                Assert.Equal(new[] { "user/login", "mypage/info" }, rig.Server.Calls.ConvertAll(c => c.Path));
                Assert.Equal("77", rig.Server.Calls[1].Params["userId"].ToString());
                Assert.Equal(3, SingletonMonoBehaviour<PlayerManager>.Instance.PresentCount);
                Assert.True(((GameObject)MenuRig.Get(menu, "m_PresentBadge")).activeSelf);
                Assert.Equal("3", ((Text)MenuRig.Get(menu, "m_PresentCountText")).text);
                Assert.True(((GameObject)MenuRig.Get(menu, "m_InfoBadge")).activeSelf);
                Assert.False(((GameObject)MenuRig.Get(menu, "m_BattleFrontLockIconRoot")).activeSelf);   // tutorial over: unlocked

                menu.OnClickWorldMap();
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("DUNGEON_INFO_POP", false) != null), "no grouping transfer");
                Assert.Equal("team/battlemodeselect", rig.Server.Calls[2].Path);
                Assert.Equal(eBattleKind.NormalBattle, SingletonMonoBehaviour<PlayerManager>.Instance.preBattleModeSelectInfoData.BattleKind);
                Assert.Equal(eScreenId.BattleModeSelectMenu, SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_GROUPING_BACKMENU", false));
                Assert.Empty(rig.PathErrors());
            }
        }
    }
}
