/*
 * Runs the battle front hub, its sub menus and the guild competition popup against a scripted
 * server. FrontRig.Start takes a function from each recorded call to its reply dictionary, and
 * FrontRig.Finish in each test's finally clears the rig. The PlayerManager and SceneControlManager
 * singletons carry data into a menu, so a test sets that data before the menu becomes active.
 * After that the test steps frames or waits on a condition, then checks the menu's private fields
 * and the recorded calls' paths and parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Battle front hub, campaign, promotion exam.
    public class BattleFrontTests
    {
        // The hub as its prefab holds it: five title roots and the sub menus in eBattleFrontMenu order,
        // inactive until the test starts it. The guild competition entry stays empty (its
        // menu instantiates prefab content that is not here).
        internal static BattleFrontTopMenu MakeTop()
        {
            var top = FrontRig.Build<BattleFrontTopMenu>("BattleFrontTopMenu");
            top.screenState = eScreenId.BattleFrontTopMenu;
            var titles = new List<GameObject>();
            // Five title roots, named Title0 to Title4.
            for (int i = 0; i < 5; i++) titles.Add(new GameObject("Title" + i));
            MenuRig.Set(top, "m_TitleRootList", titles);
            var subs = new BaseBattleFrontSubMenu[(int)eBattleFrontMenu.Num];
            // Slot i of the array belongs to eBattleFrontMenu value i, so this list must keep the
            // enum's order; six types fill the first six slots.
            var types = new[] { typeof(BattleFrontOperatorMenu), typeof(PromotionExamMenu), typeof(BattleCampaignMenu), typeof(FreeBattleRoomTopMenu), typeof(FreeBattleCreateRoomMenu), typeof(FreeBattleJoinRoomMenu) };
            for (int i = 0; i < types.Length; i++)
            {
                var go = new GameObject(types[i].Name);
                // Parented under the hub, so they stay inactive in the hierarchy until the hub is
                // activated.
                go.transform.SetParent(top.transform, false);
                subs[i] = (BaseBattleFrontSubMenu)FrontRig.Build(go, types[i]);
            }
            MenuRig.Set(top, "m_BattleFrontMenuList", subs);
            return top;
        }

        /// <summary>
        /// The front info reply shape: battleKind 0 and one talk whose message is the given text.
        /// It serves both as a server reply and as the data handed over from the main menu.
        /// </summary>
        static Dictionary<string, object> Talk(string text) =>
            new Dictionary<string, object> { { "battleKind", 0 }, { "talkList", new List<object> { new Dictionary<string, object> { { "message", text } } } } };

        // From the main menu (which hands over the front info it fetched) to the campaign and back:
        // each sub menu asks the server for its own data, the hub refetches the front info.
        [Fact]
        public void Hub_opens_campaign_and_back_refetches_front_info()
        {
            try
            {
                // Only the front info and campaign info paths get a reply here; every other path
                // gets null.
                FrontRig.Start(c => c.Path == "battlefront/info" ? Talk("again")
                    : c.Path == "battlecampaign/info" ? new Dictionary<string, object> { { "battleCampaignData", new Dictionary<string, object> {
                        { "name", "Spring" }, { "startTime", "2000/01/01 00:00:00" }, { "endTime", "2000/01/02 00:00:00" } } } }
                    : null);
                // The dictionary goes through JSON into a BattleFrontInfoData, and its
                // post-deserialization step is called explicitly before the data is handed over.
                var first = JsonUtility.FromJson<BattleFrontInfoData>(MiniJSON.Json.Serialize(Talk("welcome")));
                first.OnAfterDeserialize();
                SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleFrontInfoData(first);
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_MAINMENU_TO_BATTLEFRONT, first);
                var top = MakeTop();
                top.gameObject.SetActive(true);
                // Two frames let the hub start on the handed-over data. The final path list shows
                // that the hub made no request for it.
                FrameDriver.Step(2);
                Assert.Equal(new[] { "welcome" }, top.TalkList);

                var subs = (BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_BattleFrontMenuList");
                ((BattleFrontOperatorMenu)subs[(int)eBattleFrontMenu.Operator]).OnClickBattleCampaign();
                // m_InfoData stays null until the campaign reply has been read into it.
                Assert.True(FrontRig.WaitFor(() => MenuRig.Get(subs[(int)eBattleFrontMenu.BattleCampaign], "m_InfoData") != null));
                var info = (BattleCampaignResultData)MenuRig.Get(subs[(int)eBattleFrontMenu.BattleCampaign], "m_InfoData");
                Assert.Equal("Spring", info.BattleCampaignData.Name);
                // The reply's endTime "2000/01/02 00:00:00" comes back as midnight on 2 January
                // 2000.
                Assert.Equal(new System.DateTime(2000, 1, 2), info.BattleCampaignData.EndTime);

                top.OnClickBack();
                Assert.True(FrontRig.WaitFor(() => top.TalkList.Contains("again")));
                // The refetched talk replaces the old one rather than being added to it: only
                // "again" remains.
                Assert.Equal(new[] { "again" }, top.TalkList);
                Assert.Equal("again", SingletonMonoBehaviour<PlayerManager>.Instance.preBattleFrontInfoData.TalkList[0].Message);
                // Every recorded request carries userId 42.
                foreach (var call in FrontRig.Calls) Assert.Equal(42L, System.Convert.ToInt64(call.Params["userId"]));
                Assert.Equal(new[] { "battlecampaign/info", "battlefront/info" }, FrontRig.Calls.ConvertAll(c => c.Path));
            }
            finally { FrontRig.Finish(); }
        }

        // A failed front info fetch on the way back opens the error alert; closing it returns to
        // the sub menu that was open before (the campaign), as it was, without fetching again.
        [Fact]
        public void Failed_front_info_returns_to_the_previous_sub_menu()
        {
            try
            {
                // Only campaign info is answered; the front info fetch will be failed by the error
                // code set below.
                FrontRig.Start(c => c.Path == "battlecampaign/info" ? new Dictionary<string, object> { { "battleCampaignData", new Dictionary<string, object> { { "name", "Spring" } } } } : null);
                SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleFrontInfoData(JsonUtility.FromJson<BattleFrontInfoData>("{}"));
                // The transfer data makes the hub open straight onto the campaign sub menu instead
                // of the operator.
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.BattleCampaign));
                var top = MakeTop();
                top.gameObject.SetActive(true);
                // The campaign fetch is the first call; the ten frames let the sub menu finish
                // opening.
                Assert.True(FrontRig.WaitFor(() => FrontRig.Calls.Count == 1));
                FrameDriver.Step(10);

                // A non-zero code makes the front info fetch fail, which opens the alert.
                FrontRig.Server.Code = 1;
                top.OnClickBack();
                Assert.True(FrontRig.WaitFor(() => FrontRig.Calls.Count == 2 && Object.FindObjectOfType(typeof(AlertDialog)) != null));
                // The code goes back to 0 before the alert is closed; the final path list shows
                // that no request follows it.
                FrontRig.Server.Code = 0;
                Assert.True(FrontRig.PressAlert());
                // Right after the alert closes, the hub is on the operator menu; it moves on to
                // the campaign within later frames.
                Assert.Equal(eBattleFrontMenu.Operator, MenuRig.Get(top, "m_eMenuType"));
                Assert.True(FrontRig.WaitFor(() => eBattleFrontMenu.BattleCampaign.Equals(MenuRig.Get(top, "m_eMenuType"))));
                Assert.Equal(new[] { "battlecampaign/info", "battlefront/info" }, FrontRig.Calls.ConvertAll(c => c.Path));
            }
            finally { FrontRig.Finish(); }
        }

        // The campaign's battle history left before its reply arrives: the reply, taken or refused,
        // still releases the tap guard the request put up.
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void History_left_before_its_reply_releases_the_tap_guard(int code)
        {
            try
            {
                // Every call gets a null reply; only the code changes between the two cases.
                FrontRig.Start(c => null);
                FrontRig.Server.Code = code;
                var go = new GameObject("History", typeof(RectTransform));
                var history = (BattleCampaignHistoryMenu)FrontRig.Build(go, typeof(BattleCampaignHistoryMenu));
                // Fields the history menu needs, each given its own RectTransform object.
                foreach (string f in new[] { "m_objParent", "m_ItemBG" }) MenuRig.Set(history, f, new GameObject(f, typeof(RectTransform)));
                MenuRig.Set(history, "m_ListComponent", FrontRig.Build(new GameObject("List"), typeof(BattleCampaignChallengeHistoryListComponent)));
                // Initialize sends the history request and raises the tap guard at once.
                history.Initialize(null, null);
                Assert.True(MenuRig.TapGuardOpen());
                // The menu is deactivated before the reply can arrive.
                go.SetActive(false);
                Assert.True(FrontRig.WaitFor(() => FrontRig.Calls.Count == 1 && !MenuRig.TapGuardOpen()));
                Assert.Equal("battlecampaign/challengeHistory", FrontRig.Calls[0].Path);
            }
            finally { FrontRig.Finish(); }
        }

        // The pre-start menu popup over the guild competition, on the guild's own page while the competition
        // runs: the page's move to grouping fades to the grouping screen with the dungeon info flagged.
        [Fact]
        public void Competition_popup_character_choice_goes_to_grouping()
        {
            try
            {
                // The window runs from one hour before now to one hour after, so the competition
                // is running. The times use the same "yyyy/MM/dd HH:mm:ss" format as the other
                // replies.
                var now = System.DateTime.Now;
                FrontRig.Start(c => c.Path == "guildCompetition/info" ? new Dictionary<string, object> { { "competitionData", new Dictionary<string, object> {
                    { "guildCompetitionId", 4 }, { "name", "Cup" }, { "mapId", 1 },
                    { "startTime", now.AddHours(-1).ToString("yyyy/MM/dd HH:mm:ss") }, { "endTime", now.AddHours(1).ToString("yyyy/MM/dd HH:mm:ss") } } } } : null);
                var top = MenuRig.Inactive<BAGuildCompetitionTopMenu>("BAGuildCompetitionTopMenu");
                System.Type[] pages = { typeof(GuildCompetitionInfoMenu), typeof(GuildCompetitionMyInfoMenu), typeof(GuildCompetitionRankingMenu), typeof(GuildCompetitionMemberMenu), typeof(GuildCompetitionPreResultMenu) };
                // Each page prefab is an inactive RectTransform object with its page component
                // added and filled by SocialRig.
                MenuRig.Set(top, "m_GuildWarAgainstMenuPrefabs", System.Array.ConvertAll(pages, p => (BaseBattleFrontSubMenu)SocialRig.Fill(MenuRig.Inactive<RectTransform>(p.Name).gameObject.AddComponent(p))));
                SocialRig.Fill(top);
                top.gameObject.SetActive(true);
                var popup = FrontRig.Build<BAGuildCompetitionMenuPopup>("BAGuildCompetitionMenuPopup");
                // The popup's m_BattleFrontMenuList field takes the competition hub itself.
                MenuRig.Set(popup, "m_BattleFrontMenuList", top);
                popup.gameObject.SetActive(true);
                popup.Init();
                // Done once the info call is recorded and the loading indicator is hidden.
                Assert.True(FrontRig.WaitFor(() => FrontRig.Calls.Count == 1 && !((GameObject)MenuRig.Get(top, "m_objIndicator")).activeSelf));
                Assert.Equal("guildCompetition/info", FrontRig.Calls[0].Path);
                // With the competition running, the hub opens on its MyInfo page.
                Assert.Equal(BAGuildCompetitionTopMenu.eMenuType.MyInfo, MenuRig.Get(top, "m_eMenuType"));

                // The hub's m_GuildCompetitionMenuList is indexed by eMenuType.
                var page = ((BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_GuildCompetitionMenuList"))[(int)BAGuildCompetitionTopMenu.eMenuType.MyInfo];
                // OnTransitionGrouping is invoked by name through MenuRig.Call.
                MenuRig.Call(page, "OnTransitionGrouping");
                var scenes = SingletonMonoBehaviour<SceneControlManager>.Instance;
                Assert.True(FrontRig.WaitFor(() => (int)MenuRig.Get(scenes, "mTransitionScreenId") == (int)eScreenId.GroupingMenu), "not to grouping");
                // The grouping dungeon info flag is read with false as its default, so true here
                // means the page set it.
                Assert.Equal(true, scenes.GetTransferData(KeyConst.KEY_GROUPING_DUNGEON_INFO_POP, false));
            }
            finally { FrontRig.Finish(); }
        }

        // The operator's promotion exam button: the exam menu asks promotionexam/detail for the
        // courses open now and keeps them, each with the end the server gave it.
        [Fact]
        public void Promotion_exam_fetches_its_courses()
        {
            try
            {
                // The detail reply holds one friend offer and one guerrilla map, both for map 301.
                FrontRig.Start(c => c.Path == "promotionexam/detail"
                    ? new Dictionary<string, object> {
                        { "friendOfferList", new List<object> { new Dictionary<string, object> { { "mapId", 301 }, { "memberKind", 2 } } } },
                        { "guerrillaMapList", new List<object> { new Dictionary<string, object> { { "mapId", 301 }, { "endTime", "2000/01/02 12:34:56" } } } } }
                    : null);
                // Empty front info, so the hub has data to start on without a fetch.
                SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleFrontInfoData(JsonUtility.FromJson<BattleFrontInfoData>("{}"));
                var top = MakeTop();
                var exam = (PromotionExamMenu)((BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_BattleFrontMenuList"))[(int)eBattleFrontMenu.PromotionExam];
                // Components the exam menu uses while showing its courses.
                MenuRig.Set(exam, "m_imgDungeonIcon", FrontRig.Build(new GameObject("Icon"), typeof(UnityUI.AlphaSplitImage)));
                MenuRig.Set(exam, "m_EnemyListItemPrefab", FrontRig.Build(new GameObject("Enemy"), typeof(EnemyListItem)));
                MenuRig.Set(exam, "m_DetailList", FrontRig.Build(new GameObject("List"), typeof(PromotionExamDetailList)));
                top.gameObject.SetActive(true);
                // Two frames let the hub start before the operator button is pressed.
                FrameDriver.Step(2);
                ((BattleFrontOperatorMenu)((BaseBattleFrontSubMenu[])MenuRig.Get(top, "m_BattleFrontMenuList"))[(int)eBattleFrontMenu.Operator]).OnClickPromotionExam();
                // m_GuerrillaMapList stays null until the detail reply has been read.
                Assert.True(FrontRig.WaitFor(() => MenuRig.Get(exam, "m_GuerrillaMapList") != null));
                var maps = (List<BaseMapData>)MenuRig.Get(exam, "m_GuerrillaMapList");
                Assert.Equal(301u, Assert.Single(maps).mapId);
                // The single endTime string "2000/01/02 12:34:56" fills both endDate (the full
                // date and time) and endTime (the time of day, 12:34:56).
                Assert.Equal(new System.DateTime(2000, 1, 2, 12, 34, 56), maps[0].endDate);
                Assert.Equal(new System.TimeSpan(12, 34, 56), maps[0].endTime);
                // The detail request carries userId 42 like the other tests' calls.
                Assert.Equal(42L, System.Convert.ToInt64(FrontRig.Calls.Find(c => c.Path == "promotionexam/detail").Params["userId"]));
            }
            finally { FrontRig.Finish(); }
        }
    }
}
