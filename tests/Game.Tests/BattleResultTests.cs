using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BattleResultTests
    {
        readonly ITestOutputHelper m_Out;
        public BattleResultTests(ITestOutputHelper output) { m_Out = output; }

        /// <summary>A bare prefab the code loads from Resources: built inactive, provided, then active as an asset.</summary>
        static T Prefab<T>(string path, params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            foreach (var f in fields) BattleRoomRig.Set(c, f.field, f.value);
            Resources.Provide(path, go);
            go.SetActive(true);
            return c;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>MenuManager with what its system views (tap guard, tips, fade) and canvases need.</summary>
        static void Menus()
        {
            var guard = new GameObject("TapGuard");
            guard.SetActive(false);
            var tapGuard = guard.AddComponent<TapGuard>();
            BattleRoomRig.Set(tapGuard, "m_MaskImage", Child(guard, "Mask").AddComponent<Image>());
            BattleRoomRig.Set(tapGuard, "m_ClickMessage", Child(guard, "Message"));
            Resources.Provide("Common/Popup/TapGuard", guard);
            guard.SetActive(true);
            var tips = new GameObject("Tips");
            tips.SetActive(false);
            BattleRoomRig.Set(tips.AddComponent<TipsPopup>(), "rootTips", Child(tips, "Root").transform);
            Resources.Provide("Common/Popup/Tips", tips);
            tips.SetActive(true);
            var fade = new GameObject("FadeView");
            fade.SetActive(false);
            BattleRoomRig.Set(fade.AddComponent<FadeView>(), "background", fade.AddComponent<Image>());
            Resources.Provide("Common/Popup/FadeView", fade);
            fade.SetActive(true);

            var root = new GameObject("Menus");
            root.SetActive(false);
            var menus = root.AddComponent<MenuManager>();
            var roots = Enumerable.Range(0, 5).Select(i => (Transform)Child(root, "Root" + i).AddComponent<RectTransform>()).ToList();
            BattleRoomRig.Set(menus, "m_RootList", roots);
            BattleRoomRig.Set(menus, "m_RootGraphicRaycasterList", roots.Select(r => r.gameObject.AddComponent<GraphicRaycaster>()).ToArray());
            BattleRoomRig.Set(menus, "m_Background", Child(root, "Background").AddComponent<Image>());
            BattleRoomRig.Set(menus, "m_ScreenRaycaster", Child(root, "Screen").AddComponent<GraphicRaycaster>());
            BattleRoomRig.Set(menus, "m_ScreenMask", Child(root, "ScreenMask").AddComponent<Image>());
            root.SetActive(true);
        }

        // The battle's result panel (BattleMenu.ShowResult) and the rematch check list the players
        // BattleTeam.GetUserPlayer gives: each user's own rider, the MAIN that 002 reads from the quest data.
        [Fact]
        public void ResultPanelListsEachUsersMainRider()
        {
            try
            {
                var team = MenuRig.Inactive<BattleTeam>("Team");
                var riders = (List<BattlePlayer>)MenuRig.Get(team, "m_PlayerList");
                var types = new[] { ASClientOperations.Room.Game.Base.PlayerType.MAIN, ASClientOperations.Room.Game.Base.PlayerType.SUB };
                for (byte no = 1; no <= 4; no++)
                {
                    var data = new ASClientOperations.Room.Game.Base.Player();
                    Assert.True(data.Set(new ASClientOperations.Room.Event.EventPlayerBase { no = no, userId = 100u + no, uniqueUserId = 100u + (no + 1u) / 2, playerType = types[(no - 1) % 2] }));
                    var rider = MenuRig.Inactive<BattlePlayer>("Rider" + no);
                    rider.SetInitData(data, team);
                    riders.Add(rider);
                }
                var listed = team.GetUserPlayer();
                m_Out.WriteLine("listed: {0}", string.Join(", ", listed.Select(p => p.UserId + " " + p.PlayerType)));
                Assert.Equal(new ulong[] { 101, 103 }, listed.Select(p => p.UserId));
            }
            finally { MenuRig.Reset(); }
        }

        // The campaign's battle-set result (BattleCampaignResult opens it): a reply whose battleSetList is empty
        // goes straight to the point count, and the popup then takes the tap that closes it.
        [Fact]
        public void CampaignPointPopupWithoutSetsCountsAndTakesTheTap()
        {
            try
            {
                FrameDriver.Start();
                var popup = MenuRig.Make<BCPointResultPopup>(p =>
                {
                    MenuRig.Wire(p, "m_img1stResultIcon", "m_img2ndResultIcon", "m_img3rdResultIcon", "m_imgResultIconRoot", "m_imgKurukuruEffect",
                        "m_txtBattlePoint", "m_imgBPIcon");
                    Type digit = typeof(BCPointResultPopup).GetNestedType("NumberDegit", System.Reflection.BindingFlags.NonPublic);
                    var digits = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(digit));   // the tens and ones columns
                    for (int i = 0; i < 2; i++)
                    {
                        object d = Activator.CreateInstance(digit, true);
                        MenuRig.Set(d, "m_BeforeText", Child(p.gameObject, "Before" + i).AddComponent<Text>());
                        MenuRig.Set(d, "m_AfterText", Child(p.gameObject, "After" + i).AddComponent<Text>());
                        digits.Add(d);
                    }
                    MenuRig.Set(p, "m_NumberList", digits);
                });
                popup.Init(new BattleCampaignPointData(new Dictionary<string, object> { { "beforePoint", 12 }, { "afterPoint", 13 }, { "battleSetList", new List<object>() } }));
                Assert.True(FrameDriver.RunUntil(() => (bool)MenuRig.Get(popup, "m_IsTapEnable"), 300));
                Assert.True(((GameObject)MenuRig.Get(popup, "m_TapScreen")).activeSelf);
            }
            finally { MenuRig.Reset(); }
        }

        // The result menu asks TeamGetResult for the last battle, keeps the guild bingo figures and puts up
        // the result view of the battle's kind (its content is the prefab's; it is not built here).
        [Theory]
        [InlineData((int)eBattleKind.NormalBattle, "NormalBattleResult")]
        [InlineData((int)eBattleKind.TournamentBattle, "BattleArenaResult")]
        [InlineData((int)eBattleKind.DebugBattle, "NormalBattleResult")]
        public void ResultMenuShowsTheResultViewOfTheBattlesKind(int battleKind, string view)
        {
            string dir = Path.Combine(Path.GetTempPath(), "result-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
            using (var server = new LocalGameServer(call => new Dictionary<string, object> {
                { "battleKind", battleKind }, { "guildBingoCount", 3 }, { "guildBingoResultFlag", 1 } }))
            {
                try
                {
                    BattleRoomRig.Common(dir);
                    new GameObject("SceneControl").AddComponent<SceneControlManager>();
                    Menus();
                    Prefab<NormalBattleResult>("BattleResult/NormalBattleResult");
                    Prefab<BattleArenaResult>("BattleResult/BattleArenaResult");
                    // the battle scene the result screen opens in (its own Start would lay out screens; the test sets it current)
                    var sceneGo = new GameObject("BattleScene");
                    var scene = sceneGo.AddComponent<global::BattleScene>();
                    scene.enabled = false;
                    BattleRoomRig.Set(SceneControlManager.Instance, "mCurrentScene", scene);
                    FrameDriver.Step();
                    var menuGo = new GameObject("BattleResultMenu");
                    menuGo.SetActive(false);
                    var menu = menuGo.AddComponent<BattleResultMenu>();
                    menu.screenState = eScreenId.BattleResultMenu;
                    menuGo.SetActive(true);
                    menu.InitializeEnable();
                    FrameDriver.RunUntil(() => menu.transform.childCount > 0, 300);
                    Assert.Equal("team/getResult", Assert.Single(server.Calls).Path);
                    Assert.Equal(view + "(Clone)", menu.transform.GetChild(0).name);
                    Assert.Equal(3, PlayerManager.GuildBingoCount);
                }
                finally
                {
                    // The result view's content is not built here: its Initialize throws inside the request's coroutine,
                    // which then never takes its Server off the list that Server.requestNum counts (MenuRig.Reset clears it).
                    Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
                    MenuRig.Reset();
                    if (Directory.Exists(dir)) Directory.Delete(dir, true);
                }
            }
        }
    }
}
