/*
 * Each test runs inside a SocialRig whose answer function picks the reply by path and may set
 * SocialRig.CurrentServer.Code to make the server refuse a call; disposing the rig ends the test.
 * Menus are built inactive with MenuRig.Inactive, their private fields wired with MenuRig.Set or
 * SocialRig.Fill, then activated. rig.RunUntilCalls is given a call count and a condition and
 * drives frames until the test may check them. Results are read back from private fields through
 * MenuRig.Get, and the calls from rig.Calls in the order they were sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Guild. GuildMenu as the guild scene's screen: guild/info, the guild chat, guild/loginMemberList.
    [Collection("frames")]
    public class GuildTests
    {
        /// <summary>
        /// A guild member row with fixed kinds and level; only the id and the name vary.
        /// </summary>
        static Dictionary<string, object> Member(uint id, string name)
        {
            return new Dictionary<string, object> { { "userId", id }, { "name", name }, { "guildMemberKind", 1 }, { "memberKind", 0 }, { "level", 10 } };
        }

        /// <summary>
        /// Guild 77 named Rails, ranking 5, class kind 2, two pending requests, and two members:
        /// Bob and the player at SocialRig.MyUserId.
        /// </summary>
        static Dictionary<string, object> GuildInfo()
        {
            return new Dictionary<string, object> {
                { "guildData", new Dictionary<string, object> { { "guildId", 77 }, { "name", "Rails" }, { "iconId", 3 }, { "classKind", 2 }, { "ranking", 5 }, { "masterUserName", "Bob" } } },
                { "requestCount", 2 },
                { "guildMemberList", new List<object> { Member(2000001, "Bob"), Member((uint)SocialRig.MyUserId, "Me") } } };
        }

        /// <summary>
        /// Builds the guild screen inactive: name, member count and request badge texts, the guild
        /// and rank icons, the member list with its ListView and row prefab, and the chat menu with
        /// its input. The chat menu is handed back through out so tests can read its chat state.
        /// </summary>
        static GuildMenu GuildMenuOnScreen(out GuildChatMenu chat)
        {
            var menu = MenuRig.Inactive<GuildMenu>("GuildMenu");
            menu.screenState = eScreenId.GuildTopMenu;
            Transform t = menu.transform;
            MenuRig.Set(menu, "m_TxtGuildName", MenuRig.Child<Text>(t));
            MenuRig.Set(menu, "m_TxtGuildMemberCount", MenuRig.Child<Text>(t));
            MenuRig.Set(menu, "m_TxtRequestBadge", MenuRig.Child<Text>(t));
            MenuRig.Set(menu, "m_ObjRequestBadge", MenuRig.Child<RectTransform>(t).gameObject);
            var icon = MenuRig.Child<IconComponent>(t);
            MenuRig.Set(icon, "m_IconImage", MenuRig.Child<Image>(icon.transform));
            MenuRig.Set(menu, "m_GuildIcon", icon);
            MenuRig.Set(menu, "m_GuildRankIcon", MenuRig.Child<GuildRankIconComponent>(t));
            var members = MenuRig.Child<GuildChatMemberListComponent>(t);
            var list = MenuRig.Child<ListView>(MenuRig.Child<ScrollRect>(members.transform).transform);
            // The ListView's row prefab is the RectTransform of an inactive GuildMemberListItem.
            MenuRig.Set(list, "m_PrefabListItem", MenuRig.Inactive<GuildMemberListItem>("GuildMemberListItem").GetComponent<RectTransform>());
            MenuRig.Set(members, "m_ListView", list);
            MenuRig.Set(menu, "m_GuildChatMemberListComp", members);
            // The chat menu sits under the guild menu's own transform.
            chat = MenuRig.Child<GuildChatMenu>(t);
            MenuRig.Set(chat, "m_InputField", MenuRig.Child<InputField>(chat.transform));
            MenuRig.Set(chat, "m_InputDisabler", MenuRig.Child<Image>(chat.transform));
            MenuRig.Set(menu, "m_GuildChatMenu", chat);
            return menu;
        }

        [Fact]
        public void GuildMenuShowsTheGuildStartsItsChatAndPollsWhoIsOnline()
        {
            using (var rig = new SocialRig(c =>
            {
                switch (c.Path)
                {
                    case "guild/info": return GuildInfo();
                    // Two chat groups: the all group (id 0) and the guild's group (id 55, kind 1).
                    case "chat/groupList": return ChatTests.Groups(ChatTests.Group(0, 0, "All"), ChatTests.Group(55, 1, "Rails"));
                    case "chat/list": return new Dictionary<string, object> { { "chatList", new List<object> { ChatTests.Message(55, 3, "gm") } } };
                    // The online poll reports Bob as logged in.
                    case "guild/loginMemberList": return new Dictionary<string, object> { { "loginMemberList", new List<object> { new Dictionary<string, object> { { "userId", 2000001 } } } } };
                    default: return null;
                }
            }))
            {
                // A TutorialController is put in the scene before the menu starts.
                new GameObject("TutorialController").AddComponent<TutorialController>();
                GuildMenu menu = GuildMenuOnScreen(out GuildChatMenu chat);
                menu.gameObject.SetActive(true);

                // The first call is guild/info, and the name from its reply reaches the screen.
                Assert.True(rig.RunUntilCalls(1, () => ((Text)MenuRig.Get(menu, "m_TxtGuildName")).text == "Rails"));
                Assert.Equal("guild/info", rig.Calls[0].Path);
                // By three calls the chat has loaded its one message and the online poll has been
                // sent.
                Assert.True(rig.RunUntilCalls(3, () => rig.Calls.Exists(c => c.Path == "guild/loginMemberList") && chat.ChatDataList.Count == 1));
                // The chat settles on the guild's group 55, not the all group.
                Assert.Equal(55UL, chat.CurrentChatGroupId);
                Assert.Equal("gm", chat.ChatDataList[0].Message);
                // The poll carries the guildId 77 read from guild/info; ToString compares it
                // whatever type was recorded.
                Assert.Equal("77", rig.Calls.Find(c => c.Path == "guild/loginMemberList").Params["guildId"].ToString());
                // requestCount 2 shows in the badge, and the badge object is switched on.
                Assert.Equal("2", ((Text)MenuRig.Get(menu, "m_TxtRequestBadge")).text);
                Assert.True(((GameObject)MenuRig.Get(menu, "m_ObjRequestBadge")).activeSelf);
            }
        }

        // A member no longer in the guild gets 346 from the online-member poll: the server's message is shown
        // and the polling stops.
        [Fact]
        public void GuildMenuStopsPollingWhenThePlayerIsOutOfTheGuild()
        {
            using (var rig = new SocialRig(c =>
            {
                // Only the poll is refused, with 346; guild/info and the chat calls succeed with
                // 0.
                SocialRig.CurrentServer.Code = c.Path == "guild/loginMemberList" ? 346 : 0;
                switch (c.Path)
                {
                    case "guild/info": return GuildInfo();
                    case "chat/groupList": return ChatTests.Groups(ChatTests.Group(0, 0, "All"), ChatTests.Group(55, 1, "Rails"));
                    // The popupData message is the text the alert must show.
                    case "guild/loginMemberList": return new Dictionary<string, object> { { "popupData", new Dictionary<string, object> { { "message", "you left" } } } };
                    default: return null;
                }
            }))
            {
                new GameObject("TutorialController").AddComponent<TutorialController>();
                GuildMenu menu = GuildMenuOnScreen(out GuildChatMenu chat);
                menu.gameObject.SetActive(true);

                Assert.True(rig.RunUntilCalls(2, () => MenuRig.Alerts().Exists(a => a.m_MessageTxt.text == "you left")));
                // IsAbleToConnect false means the menu no longer polls.
                Assert.False((bool)MenuRig.Get(menu, "IsAbleToConnect"));
                // A single poll was recorded: the refusal led to no further poll.
                Assert.Single(rig.Calls.FindAll(c => c.Path == "guild/loginMemberList"));
            }
        }

        // The guild ranking popup heads with the player's guild: its rank, and its class in the class field.
        [Fact]
        public void GuildRankingShowsTheGuildsRankAndClass()
        {
            // Every call is answered with an empty guild list.
            using (var rig = new SocialRig(c => new Dictionary<string, object> { { "guildList", new List<object>() } }))
            {
                var view = SocialRig.Fill(MenuRig.Inactive<GuildViewRanking>("GuildViewRanking"));
                // The guild icon's component gets an empty atlas in its m_CommonAtlas field.
                MenuRig.Set(MenuRig.Get(view, "m_GuildIcon"), "m_CommonAtlas", new UnityUI.AlphaSplitAtlas());
                view.gameObject.SetActive(true);
                // The view is given the guildData of GuildInfo: ranking 5 and classKind 2.
                view.Ininitialize(new GuildData((Dictionary<string, object>)GuildInfo()["guildData"]));

                Assert.Equal("5", ((Text)MenuRig.Get(view, "m_TodayRanking")).text);
                // Class kind 2 shows as A.
                Assert.Equal("A", ((Text)MenuRig.Get(view, "m_TodayClassKind")).text);
            }
        }

        // The recruit tab sends a settings change and is left (the Info tab shown) before the server refuses it:
        // the tap guard opened for the request closes, so the guild options take taps again.
        [Fact]
        public void GuildRecruitSettingRefusedAfterTheTabIsLeftClosesTheTapGuard()
        {
            // Every call is refused with code 1 and answered with null.
            using (var rig = new SocialRig(c => { SocialRig.CurrentServer.Code = 1; return null; }))
            {
                var recruit = SocialRig.Fill(MenuRig.Inactive<GuildOptionRecruitMenu>("GuildOptionRecruitMenu"), 1);
                recruit.gameObject.SetActive(true);
                recruit.OnClickRecruitFree();
                // Sending the setting opens the tap guard.
                Assert.True(MenuRig.TapGuardOpen());
                // The tab is left before any frame runs, so the reply comes in after it.
                recruit.gameObject.SetActive(false);

                // One call, and the guard has closed after the refused reply.
                Assert.True(rig.RunUntilCalls(1, () => !MenuRig.TapGuardOpen()));
                Assert.Equal("guild/setting", rig.Calls[0].Path);
            }
        }

        /// <summary>
        /// A stamp at cell grid by member 2000000 + grid, confirmed (displayStatus 2) unless
        /// changed, lucky as asked.
        /// </summary>
        static Dictionary<string, object> Stamp(int grid, bool lucky)
        {
            return new Dictionary<string, object> { { "userId", 2000000 + grid }, { "gridNo", grid }, { "luckyFlag", lucky ? 1 : 0 }, { "displayStatus", 2 }, { "name", "M" + grid }, { "iconId", 1 } };
        }

        // The bingo card with its 25 cells, 12 line marks, icon prefab and the three effects it loads.
        static GuildBingo BingoOnScreen()
        {
            // Each of the 25 cells has a root and a temporary root; there are 12 line roots.
            var bingo = MenuRig.Inactive<GuildBingo>("GuildBingo");
            var cells = new List<GameObject>();
            var temp = new List<GameObject>();
            var lines = new List<GameObject>();
            for (int i = 0; i < 25; i++) { cells.Add(MenuRig.Child<RectTransform>(bingo.transform).gameObject); temp.Add(MenuRig.Child<RectTransform>(bingo.transform).gameObject); }
            for (int i = 0; i < 12; i++) lines.Add(MenuRig.Child<RectTransform>(bingo.transform).gameObject);
            MenuRig.Set(bingo, "m_IconRootList", cells);
            MenuRig.Set(bingo, "m_TempIconRootList", temp);
            MenuRig.Set(bingo, "m_BingoLineRootList", lines);
            MenuRig.Set(bingo, "m_BingoIconPrefab", SocialRig.Fill(MenuRig.Inactive<BingoIcon>("BingoIcon")));
            SocialRig.Fill(bingo);
            // Each BlinkGraphic under the card or under the icon prefab gets an Image on its own
            // object.
            foreach (GameObject root in new[] { bingo.gameObject, ((BingoIcon)MenuRig.Get(bingo, "m_BingoIconPrefab")).gameObject })
                foreach (BlinkGraphic blink in root.GetComponentsInChildren<BlinkGraphic>(true)) blink.gameObject.AddComponent<Image>();
            var stamp = MenuRig.Inactive<AnimatorCallbackReceiver>("stamp");
            stamp.gameObject.AddComponent<Animator>();
            // The effects are registered under their Resources paths; the bingo effect is a filled
            // GuildBingoEffectComponent, the others bare AnimatorCallbackReceivers.
            Resources.Provide("Effects/SingleEffects/uef_Bingo_stamp/Prefab/uef_Bingo_stamp", stamp.gameObject);
            Resources.Provide("Effects/SingleEffects/uef_Bingo_bingo/Prefab/uef_Bingo_bingo", SocialRig.Fill(MenuRig.Inactive<GuildBingoEffectComponent>("bingo")).gameObject);
            foreach (string effect in new[] { "uef_Bingo_reach", "uef_Bingo_LuckyChance", "uef_Bingo_arrow" })
                Resources.Provide("Effects/SingleEffects/" + effect + "/Prefab/" + effect, MenuRig.Inactive<AnimatorCallbackReceiver>(effect).gameObject);
            return bingo;
        }

        // guildbingo/info's stamps fill the card: the confirmed stamps and the free cell in the bingo bits, every
        // stamped member in the member bits, the lucky count and the prices the score is reckoned with. (The
        // card's drawing stops at the first member icon, which wants the user icon atlas from the asset bundles.)
        [Fact]
        public void GuildBingoReadsTheCardFromTheServersStamps()
        {
            // The stamp at cell 0 is only pending (displayStatus 1).
            var pending = Stamp(0, false);
            pending["displayStatus"] = 1;
            // Confirmed stamps at cells 10 (lucky), 11, 13 and 14; with the free cell 12 they make
            // row 2 of the card.
            using (var rig = new SocialRig(c => new Dictionary<string, object> {
                { "guildBingoList", new List<object> { Stamp(10, true), Stamp(11, false), Stamp(13, false), Stamp(14, false), pending } },
                { "priceData", new Dictionary<string, object> { { "lighting", 10 }, { "bingo", 30 }, { "lucky", 15 } } } }))
            {
                GuildBingo bingo = BingoOnScreen();
                bingo.gameObject.SetActive(true);
                bool? cancelable = null;
                // The third callback reports whether the card may be cancelled.
                bingo.Initialize(false, () => { }, b => cancelable = b);

                // The light price reaching 10 shows the reply was read.
                Assert.True(rig.RunUntilCalls(1, () => (int)MenuRig.Get(bingo, "m_LightPrice") == 10));
                Assert.Equal("guildbingo/info", rig.Calls[0].Path);
                Assert.False(cancelable);
                // Worked through: bits 10, 11, 13 and 14 from the confirmed stamps, 12 for the
                // free cell; the pending cell 0 is left out.
                Assert.Equal((1u << 10) | (1u << 11) | (1u << 12) | (1u << 13) | (1u << 14), (uint)MenuRig.Get(bingo, "m_BingoBit"));
                // The member bits hold the same cells plus 0, the pending stamp's member.
                Assert.Equal((1u << 0) | (1u << 10) | (1u << 11) | (1u << 12) | (1u << 13) | (1u << 14), (uint)MenuRig.Get(bingo, "m_UserExistBit"));
                // Cell 10 is the one lucky stamp.
                Assert.Equal(1, (int)MenuRig.Get(bingo, "m_LuckyCount"));
                Assert.Equal(30, (int)MenuRig.Get(bingo, "m_BingoPrice"));
                Assert.Equal(15, (int)MenuRig.Get(bingo, "m_LuckyBonusPrice"));
            }
        }

        // More than a day left on the bingo: the remaining time follows the clock past the day's turn (24 h 29 min
        // left, an hour later 23 h 29 min).
        [Fact]
        public void GuildBingoRemainingTimeFollowsTheClockPastADay()
        {
            // The end time is 24 h 30 min ahead, in the text form the server sends.
            using (var rig = new SocialRig(c => new Dictionary<string, object> {
                { "guildBingoList", new List<object>() },
                { "priceData", new Dictionary<string, object> { { "lighting", 10 }, { "bingo", 30 }, { "lucky", 15 } } },
                { "guildBingoEndTime", DateTime.Now.AddHours(24).AddMinutes(30).ToString("yyyy/MM/dd HH:mm:ss") } }))
            {
                // A temp text file with a unique name holds only the format strings the remaining
                // time needs.
                string text = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bingo-" + Guid.NewGuid().ToString("N") + ".txt");
                FileManager.Write(text, w => w.Write((object)("GuildBingo_EndLimitFormat={0}\nCommon_Format_TwoDigit_ZeroFilled=00\n" +
                    "Common_RemainingTime_DaysAndHours_Japanese={0}d{1}h\nCommon_RemainingTime_HoursAndMinuts_Japanese={0}h{1}m\n")));
                bool textDone = false;
                // The text loads across frames, so the test waits for its callback before deleting
                // the file.
                TextGetter.Initialize(text, ok => textDone = true);
                Assert.True(FrameDriver.RunUntil(() => textDone, 300));
                System.IO.File.Delete(text);
                GuildBingo bingo = BingoOnScreen();
                bingo.gameObject.SetActive(true);
                bingo.Initialize(false, () => { }, b => { });
                Text left = (Text)MenuRig.Get(bingo, "m_BingoEndTimeText");

                // With a day and under an hour left, the days-and-hours format gives 1 day 0
                // hours, each part filled to two digits.
                Assert.True(rig.RunUntilCalls(1, () => left.text == "01d00h"));
                // Setting the end time directly stands for an hour passing; the extra 30 seconds
                // keep it at 30 minutes once the frame has run.
                MenuRig.Set(bingo, "m_BingoEndTime", DateTime.Now.AddHours(23).AddMinutes(30).AddSeconds(30));
                FrameDriver.Step(1);
                Assert.Equal("23h30m", left.text);
            }
        }

        // A ranking row the list reuses: a guild out of the ranking hides the rank number, the next guild's rank
        // shows it again.
        [Fact]
        public void GuildCompetitionRankingRowShowsTheRankAgainWhenReused()
        {
            // Every call is answered with null.
            using (var rig = new SocialRig(c => null))
            {
                var row = SocialRig.Fill(MenuRig.Inactive<GuildCompetitionRankingListItem>("GuildCompetitionRankingListItem"));
                MenuRig.Set(MenuRig.Get(row, "m_Icon"), "m_CommonAtlas", new UnityUI.AlphaSplitAtlas());
                foreach (string image in new[] { "m_BG", "m_BorderTop", "m_BorderUnder", "m_RankingIcon" })
                    MenuRig.Set(MenuRig.Get(row, image), "m_Atlas", new UnityUI.AlphaSplitAtlas());
                row.gameObject.SetActive(true);
                Text rank = (Text)MenuRig.Get(row, "m_RankingValue");
                // The same row is used twice: ranking 0 must hide the rank, 5 must show it again.
                foreach (var (ranking, shown) in new[] { (0u, false), (5u, true) })
                {
                    var data = new GuildCompetitionRankingData();
                    // The ranking is written into the data through its field by name.
                    MenuRig.Set(data, "ranking", ranking);
                    row.Initialize(0, data, o => { }, atlas => null);
                    Assert.Equal(shown, rank.gameObject.activeSelf);
                }
                // The reused row shows the second guild's rank.
                Assert.Equal("5", rank.text);
            }
        }

        /// <summary>
        /// A competition reply (id 4, map 1) running from start to end, with the times in the
        /// server's text form.
        /// </summary>
        static Dictionary<string, object> Competition(DateTime start, DateTime end)
        {
            return new Dictionary<string, object> { { "competitionData", new Dictionary<string, object> {
                { "guildCompetitionId", 4 }, { "name", "Cup" }, { "mapId", 1 }, { "startTime", start.ToString("yyyy/MM/dd HH:mm:ss") }, { "endTime", end.ToString("yyyy/MM/dd HH:mm:ss") } } } };
        }

        // guildCompetition/info decides the first page: while the competition runs (by the server's time) the
        // guild's own page, else the info page.
        [Fact]
        public void GuildCompetitionOpensOnTheRunningOrTheInfoPage()
        {
            DateTime now = DateTime.Now;
            // One reply per pass, taken in order: first a competition running now (from an hour
            // ago to an hour ahead), then one starting tomorrow; a third call would find the queue
            // empty.
            var replies = new Queue<object>(new[] { Competition(now.AddHours(-1), now.AddHours(1)), Competition(now.AddDays(1), now.AddDays(2)) });
            using (var rig = new SocialRig(c => replies.Dequeue()))
            {
                foreach (var expected in new[] { GuildCompetitionTopMenu.eMenuType.MyInfo, GuildCompetitionTopMenu.eMenuType.Info })
                {
                    var top = MenuRig.Inactive<GuildCompetitionTopMenu>("GuildCompetitionTopMenu");
                    // The five page types, in the order they fill m_GuildWarAgainstMenuPrefabs.
                    Type[] pages = { typeof(GuildCompetitionInfoMenu), typeof(GuildCompetitionMyInfoMenu), typeof(GuildCompetitionRankingMenu), typeof(GuildCompetitionMemberMenu), typeof(GuildCompetitionPreResultMenu) };
                    // Each page is an inactive RectTransform object with the page component added
                    // and filled.
                    MenuRig.Set(top, "m_GuildWarAgainstMenuPrefabs", Array.ConvertAll(pages, p => (BaseBattleFrontSubMenu)SocialRig.Fill(MenuRig.Inactive<RectTransform>(p.Name).gameObject.AddComponent(p))));
                    SocialRig.Fill(top);
                    top.gameObject.SetActive(true);    // Awake builds the pages and hides the menu
                    top.gameObject.SetActive(true);    // the battle front hub shows it as it opens it
                    var navi = SocialRig.Fill(MenuRig.Inactive<BattleFrontTopMenu>("BattleFrontTopMenu"), 1);
                    // Counting the calls first lets each pass check only its own
                    // guildCompetition/info call.
                    int before = rig.Calls.Count;
                    top.Initialize(navi, new GuildCompetitionTopMenu.CharaSelectTransition(() => { }));

                    // The indicator hides once the info reply has been handled.
                    Assert.True(rig.RunUntilCalls(before + 1, () => !((GameObject)MenuRig.Get(top, "m_objIndicator")).activeSelf));
                    FrameDriver.Step(2);
                    Assert.Equal("guildCompetition/info", rig.Calls[before].Path);
                    Assert.Equal(expected, (GuildCompetitionTopMenu.eMenuType)MenuRig.Get(top, "m_eMenuType"));
                    // The hub given to Initialize records GuildCompetition as its previous menu.
                    Assert.Equal(eBattleFrontMenu.GuildCompetition, (eBattleFrontMenu)MenuRig.Get(navi, "m_OldMenuType"));
                }
            }
        }
    }
}
