using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The main menu (MainMenu) as the Main scene shows it after login.
    public class MainMenuTests
    {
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
                "m_DungeonListButtonTransform", "m_BtnBarTransform", "m_objBattleFrontBadge", "m_txtBattleFrontBadge", "m_ObjDungeonTeamOfferParent",
                "m_ObjDungeonGuildTeamOfferBadge", "m_ObjDungeonFriendTeamOfferBadge", "m_ObjDungeonLineFriendTeamOfferBadge", "m_ObjBattleNowBadge");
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
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_GROUPING_DUNGEON_INFO_POP, false) != null), "no grouping transfer");
                Assert.Equal("team/battlemodeselect", rig.Server.Calls[2].Path);
                Assert.Equal(eBattleKind.NormalBattle, SingletonMonoBehaviour<PlayerManager>.Instance.preBattleModeSelectInfoData.BattleKind);
                Assert.Equal(eScreenId.BattleModeSelectMenu, SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_GROUPING_BACKMENU, false));
                Assert.Empty(rig.PathErrors());
            }
        }
    
        // A finished battle whose result the player declines to view: the result is fetched
        // (team/getResult), the player's data and gold follow it, and the startup popups go on.
        [Fact]
        public void DecliningThePendingResultFetchesItAndUpdatesThePlayer()
        {
            using (var rig = new MenuRig(call => {
                switch (call.Path)
                {
                    case "user/login": return LoginReply((int)eTutorialState.TutorialEnd);
                    case "mypage/info": return D("newInfoFlag", 0, "presentCount", 0, "battleKind", (int)eBattleKind.NormalBattle, "rentalUnitReturnFeasibleFlag", 0, "battleResultFlag", TorokkoConst.API_RESPONSE_FLAG_TRUE_VALUE);
                    case "team/getResult": return D("mapId", 1203, "userData", D("userId", 77, "level", 6), "paidKeen", 10, "freeKeen", 5, "userUnitList", new List<object>(), "userItemList", new List<object>());
                }
                return null;
            }))
            {
                rig.Login();
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(AlertDialog)).Length > 0), "no result question");
                Assert.Equal(eBattleKind.NormalBattle, PlayerManager.BattleKind);

                MenuRig.Press(AlertDialog.eButton.Negative);
                var me = SingletonMonoBehaviour<PlayerManager>.Instance.myData;
                Assert.True(rig.RunUntil(() => me.level == 6), "result not applied");
                Assert.Equal("77", rig.Server.Calls.Find(c => c.Path == "team/getResult").Params["userId"].ToString());
                Assert.Equal(eBattleKind.NoneBattle, PlayerManager.BattleKind);
                Assert.Equal(15, me.gold);
                Assert.Empty(rig.PathErrors());
            }
        }
    
        // The battle front button: locked during the tutorial (a tap only toggles the hint, nothing is
        // sent); after it, battlefront/info is fetched and a free player goes to the battle front top
        // with the fetched info.
        [Fact]
        public void BattleFrontAsksTheServerOnlyAfterTheTutorial()
        {
            using (var rig = new MenuRig(call => {
                switch (call.Path)
                {
                    case "user/login": return LoginReply((int)eTutorialState.TutorialEnd);
                    case "mypage/info": return D("newInfoFlag", 0, "presentCount", 0, "battleKind", 0, "rentalUnitReturnFeasibleFlag", 0);
                    case "battlefront/info": return D("battleKind", (int)eBattleKind.NoneBattle, "battleCampaignResultFlag", 1);
                }
                return null;
            }))
            {
                rig.Login();
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult != null), "no mypage reply");
                var menu = SceneControlManager.AsCurrentMenuType<MainMenu>();
                var scenes = SingletonMonoBehaviour<SceneControlManager>.Instance;

                MenuRig.Wire(menu, "m_BattleFrontUnlockText", "m_BattleFrontLockIcon");
                SingletonMonoBehaviour<PlayerManager>.Instance.myData.UpdateTutorial(eTutorialState.Gacha4End);
                menu.OnClickBattleFront();
                rig.RunUntil(() => false, 10);
                Assert.DoesNotContain(rig.Server.Calls, c => c.Path == "battlefront/info");

                SingletonMonoBehaviour<PlayerManager>.Instance.myData.UpdateTutorial(eTutorialState.TutorialEnd);
                menu.OnClickBattleFront();
                Assert.True(rig.RunUntil(() => scenes.GetTransferData(KeyConst.KEY_FROM_MAINMENU_TO_BATTLEFRONT, false) != null), "no battle front transfer");
                var info = (BattleFrontInfoData)scenes.GetTransferData(KeyConst.KEY_FROM_MAINMENU_TO_BATTLEFRONT, false);
                Assert.Equal(eBattleKind.NoneBattle, info.BattleKind);
                Assert.Same(info, SingletonMonoBehaviour<PlayerManager>.Instance.preBattleFrontInfoData);
                Assert.True(rig.RunUntil(() => (int)MenuRig.Get(scenes, "mTransitionScreenId") == (int)eScreenId.BattleFrontTopMenu), "not to the battle front top");
                Assert.Empty(rig.PathErrors());
            }
        }

        // Back from the battle mode select screen, mypage/info fails: closing its alert goes back to the
        // mode select screen (its scene, BattleModeSelect), with the back flag handed over.
        [Fact]
        public void AFailedMypageAfterTheModeSelectGoesBackToIt()
        {
            using (var rig = new MenuRig(call => call.Path == "user/login" ? LoginReply((int)eTutorialState.TutorialEnd) : null))
            {
                rig.Login();
                var scenes = SingletonMonoBehaviour<SceneControlManager>.Instance;
                MenuRig.Set(scenes, "mOldScreenId", (int)eScreenId.BattleModeSelectMenu);   // the screen the player left for the main menu
                rig.Server.Code = 1;
                rig.LoadScene<MainScene>("m_ScreenUserRegistPrefabList", Prefab());
                Assert.True(rig.RunUntil(() => MenuRig.Alerts().Count > 0), "no mypage error");
                Assert.Equal("mypage/info", rig.Server.Calls[rig.Server.Calls.Count - 1].Path);

                MenuRig.Press(AlertDialog.eButton.Positive);
                Assert.True(rig.RunUntil(() => (int)MenuRig.Get(scenes, "mTransitionScreenId") == (int)eScreenId.BattleModeSelectMenu), "not to the mode select");
                Assert.Equal(1, scenes.GetTransferData(KeyConst.KEY_PRE_BATTLEMODESELECT, false));
                Assert.True(rig.RunUntil(() => MenuRig.Get(scenes, "mTransitionState").ToString() is "SceneLoadWait" or "Error"), "no scene load");
                Assert.Equal("SceneLoadWait", MenuRig.Get(scenes, "mTransitionState").ToString());
            }
        }
    }
}
