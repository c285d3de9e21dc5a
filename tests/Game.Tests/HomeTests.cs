/*
 * Each test builds the main scene's home objects with HomeScene.Build, answers the game's requests
 * from a LocalGameServer whose handler is a lambda, then drives frames with FrameDriver until the
 * expected calls are recorded. Assertions read the recorded call paths and parameters, private
 * fields pulled out by reflection through Get, the alerts on screen and the web view state in
 * WebMediator. Every test pairs Build with Clear in a finally block inside a using on the server,
 * so the folder variables, the temporary folder and the menu rig are reset even when an assertion
 * fails. The xUnit collection attribute keeps these tests from running in parallel with others in
 * the same collection, which matters because PlayerManager.Instance, MenuRig, FrameDriver and the
 * environment variables are shared static state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using static Game.Tests.HomeScene;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // Presents, login bonus, daily missions, news; profile, rare treasure, settings; web view and
    // maintenance. Each runs from its view on the main scene's objects (HomeScene) against LocalGameServer.
    [Collection("frames")]
    public class HomeTests
    {
        /// <summary>
        /// xUnit's per-test output; the server calls and the web view addresses are written here so
        /// a failed run shows what was sent.
        /// </summary>
        readonly ITestOutputHelper m_Out;
        public HomeTests(ITestOutputHelper output) { m_Out = output; }

        /// <summary>
        /// Wraps the answer so each call's path and its parameters, serialized as JSON, are logged
        /// before the answer is computed. The caller owns the returned server and disposes it
        /// through its using block.
        /// </summary>
        LocalGameServer Serve(Func<LocalGameServer.Call, object> answer)
        {
            return new LocalGameServer(call => { m_Out.WriteLine("CALL " + call.Path + " " + MiniJSON.Json.Serialize(call.Params)); return answer(call); });
        }

        /// <summary>
        /// Steps frames until at least the given number of calls were recorded and
        /// Server.requestNum is back at 0, so a recorded call alone does not end the wait. The
        /// count is read under a lock on the list the server records into. The limit passed to
        /// RunUntil is 300 (30 * 10), and callers put the result in Assert.True.
        /// </summary>
        static bool Answered(LocalGameServer server, int calls)
        {
            return FrameDriver.RunUntil(() => { lock (server.Calls) return server.Calls.Count >= calls && Server.requestNum == 0; }, 30 * 10);
        }

        /// <summary>
        /// Invokes an instance method by name, public or not, so private handlers such as
        /// PostPresentReceive can be driven directly. A wrong name leaves GetMethod with null and
        /// Invoke then throws; an exception inside the method arrives wrapped in a
        /// TargetInvocationException.
        /// </summary>
        static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        // The present box as PagingPresentComponent opens it (page 0 of the gifts not received),
        // then a claim of one gift that returned a unit.
        [Fact]
        public void PresentBox()
        {
            // The list request gets a count of 23 and no rows; any other path gets the claim
            // reply, whose getList holds one unit with id 11.
            using (var server = Serve(call => call.Path == "present/list"
                ? D("count", 23, "presentList", new List<object>())
                : D("presentCount", 22, "rewardList", new List<object>(), "getList", new List<object> { D("unitId", 11) }, "userData", D("userId", 7, "userName", "P"))))
            {
                // The player id 7 matches the userId in the claim reply's userData.
                string dir = Build(7);
                try
                {
                    // The component stays inactive until its fields are set, and is only activated
                    // once its list view and children are in place.
                    PresentListComponent list = Inactive<PresentListComponent>("PresentList");
                    Wire(list, "m_NotreceivedText", "m_NotreceivedCountText", "m_Indicator", "m_LeftPageText", "m_RightPageText",
                        "m_PageNumberRoot", "m_LeftButton", "m_RightButton", "m_ReceiveAllButton", "m_ListObject", "m_NoneObject", "m_ListNoneText");
                    // The list view sits under a ScrollRect under the list, and a bare
                    // RectTransform child is given as its item prefab.
                    ListView view = Child<ListView>(Child<ScrollRect>(list.transform).transform);
                    Set(view, "m_PrefabListItem", Child<RectTransform>(list.transform));
                    Set(list, "m_ListView", view);
                    list.gameObject.SetActive(true);
                    // Starts at -1 so the later check on 3 proves the page-count callback ran.
                    int pages = -1;
                    List<GetUnitData> got = null;
                    // The third callback receives the page count and the fourth the units the
                    // claim returned; its completion callback is never called here.
                    list.Initialize(() => { }, p => { }, p => pages = p, (u, done) => got = u, null);
                    // Page 0 is asked for, and the request must carry page 0 and receiveFlag 0.
                    list.UpdatePresentList(0);
                    Assert.True(Answered(server, 1));
                    Assert.Equal("present/list", server.Calls[0].Path);
                    Assert.Equal("0", server.Calls[0].Params["page"].ToString());
                    Assert.Equal("0", server.Calls[0].Params["receiveFlag"].ToString());
                    // A count of 23 is expected to give 3 pages, shown as 1 of 3, with the right
                    // button active because later pages exist.
                    Assert.Equal(3, pages);
                    Assert.Equal("1", ((Text)Get(list, "m_LeftPageText")).text);
                    Assert.Equal("3", ((Text)Get(list, "m_RightPageText")).text);
                    Assert.True(((GameObject)Get(list, "m_RightButton")).activeSelf);
                    // The player's present count is taken from the list reply's count, not from
                    // the claim reply's 22.
                    Assert.Equal(23, PlayerManager.Instance.PresentCount);
                    // The gift's id 5 is what the claim request must carry in ids.
                    var gift = new PresentData(D("id", 5, "rewardKind", 3, "rewardId", 1, "rewardCount", 2, "message", "gift", "sendDate", "2026/12/01 10:00:00", "limitDate", "2027/01/01 00:00:00"), DateTime.Now);
                    // PostPresentReceive is not public, so it is reached through Call.
                    Call(list, "PostPresentReceive", gift);
                    Assert.True(Answered(server, 2));
                    Assert.Equal("present/receive", server.Calls[1].Path);
                    Assert.Equal("5", server.Calls[1].Params["ids"].ToString());
                    // The one unit in the reply's getList reaches the fourth callback with its id
                    // 11.
                    Assert.Equal(11ul, Assert.Single(got).unitId);
                }
                finally { Clear(dir); }
            }
        }

        // The login bonus popup claims today's bonus; the player's present count and the caller's
        // present badge follow the reply.
        [Fact]
        public void LoginBonus()
        {
            // Every call gets the same reply; its presentCount of 4 becomes the player's count.
            using (var server = Serve(call => D("loginCount", 2, "presentCount", 4, "receiveFlag", 1, "loginBonusList", new List<object>(), "userItemList", new List<object>())))
            {
                string dir = Build(7);
                try
                {
                    LoginBonusView view = Inactive<LoginBonusView>("LoginBonusView");
                    // An empty item array leaves no grid items to fill from the empty bonus list.
                    Set(view, "m_LoginBonusItems", new LoginBonusGridItem[0]);
                    view.gameObject.SetActive(true);
                    bool got = false, badge = false;
                    // The bonus id 3 must go out as loginBonusId, and both callbacks must run
                    // after the reply.
                    view.Init(3, () => got = true, () => badge = true);
                    Assert.True(Answered(server, 1));
                    Assert.Equal("3", server.Calls[0].Params["loginBonusId"].ToString());
                    Assert.True(got && badge);
                    Assert.Equal(4, PlayerManager.Instance.PresentCount);
                }
                finally { Clear(dir); }
            }
        }

        // The daily mission popup; a cleared mission not yet received lights its tab's badge.
        [Fact]
        public void DailyMissions()
        {
            // A mission with clearFlag true and receiveFlag false is the case that should light a
            // tab badge.
            var mission = D("id", 1, "rewardId", 1, "rewardKind", 3, "rewardImg", "", "rewardCount", 1, "missionName", "win", "count", 1, "countMax", 1, "endDate", "0", "clearFlag", true, "receiveFlag", false);
            // Only the battle list holds the mission; the login, guild and hunter lists are empty,
            // so only the battle badge may light.
            using (var server = Serve(call => D("loginMissionData", D("missionInfoList", new List<object>()), "battleMissionData", D("missionInfoList", new List<object> { mission }),
                "guildMissionData", D("missionInfoList", new List<object>()), "hunterMissionData", D("missionInfoList", new List<object>()))))
            {
                string dir = Build(7);
                try
                {
                    // A prefab is provided under this resource path so that a lookup of
                    // ClientEffect/EffectUnitGet finds one.
                    var effect = Inactive<UnitLevelupEffectComponent>("EffectUnitGet");
                    Resources.Provide("ClientEffect/EffectUnitGet", effect.gameObject);
                    DailyMissionView view = Inactive<DailyMissionView>("DailyMissionView");
                    Wire(view, "m_LoadingObject", "m_RootPowerUp");
                    // One DailyMissionComponent per tab, sized by the enum's Num member, so
                    // indexes by the enum's members line up with the arrays.
                    var parts = new DailyMissionComponent[(int)DailyMissionView.eDailyMissionViewMenu.Num];
                    // Each of the four tab arrays gets Num fresh children, one per tab.
                    foreach (string name in new[] { "m_ActiveTabArray", "m_ActiveTabNoticeBadgeArray", "m_NonActiveTabArray", "m_NonActiveTabNoticeBadgeArray" })
                    {
                        var objs = new GameObject[(int)DailyMissionView.eDailyMissionViewMenu.Num];
                        for (int i = 0; i < (int)DailyMissionView.eDailyMissionViewMenu.Num; i++) objs[i] = Child<RectTransform>(view.transform).gameObject;
                        Set(view, name, objs);
                    }
                    // Each tab's component is a child of the view with its own loading object
                    // wired.
                    for (int i = 0; i < (int)DailyMissionView.eDailyMissionViewMenu.Num; i++) { parts[i] = Child<DailyMissionComponent>(view.transform); Wire(parts[i], "m_LoadingObject"); }
                    Set(view, "m_ComponentArray", parts);
                    view.gameObject.SetActive(true);
                    // The notice kind passed to the callback is ignored here; the badges are read
                    // from the view instead.
                    view.Initialize(k => { }, null);
                    Assert.True(Answered(server, 1));
                    // Only the non-active tab badges are checked: Login must be off and Battle on.
                    var badges = (GameObject[])Get(view, "m_NonActiveTabNoticeBadgeArray");
                    Assert.False(badges[(int)DailyMissionView.eDailyMissionViewMenu.Login].activeSelf);
                    Assert.True(badges[(int)DailyMissionView.eDailyMissionViewMenu.Battle].activeSelf);
                }
                finally { Clear(dir); }
            }
        }

        // The daily mission list refused, opened as MainMenu opens it: the server's message; its OK closes
        // the popup, whose close still reports the badge (none: no list came) to the main menu.
        [Fact]
        public void DailyMissionsRefused()
        {
            // The variable is declared first so the answer can set Code on this same server; a
            // code of 1 with popupData makes the client show the server's message.
            LocalGameServer server = null;
            server = Serve(call => { server.Code = 1; return D("popupData", D("message", "no missions now", "leftBtnName", "OK")); });
            using (server)
            {
                string dir = Build(7);
                try
                {
                    // The effect prefab and the view prefab are registered before OpenPopup, which
                    // loads the view from Common/Popup/View/.
                    Resources.Provide("ClientEffect/EffectUnitGet", Inactive<UnitLevelupEffectComponent>("EffectUnitGet").gameObject);
                    View<DailyMissionView>("m_LoadingObject", "m_RootPowerUp");
                    // Starts at -1 so the check on None proves the close callback ran.
                    var badge = (DailyMissionView.eDailyMissionNoticeKind)(-1);
                    // Opened the way the comment above describes, with a 0.85 scale value and a
                    // fade-only animation.
                    MenuManager.OpenPopup<DailyMissionView>(v => v.Initialize(k => badge = k, null), Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
                    Assert.True(Answered(server, 1));
                    AlertDialog alert = Assert.Single(Alerts());
                    Assert.Equal("no missions now", alert.m_MessageTxt.text);
                    // The OK press closes the popup; the 30 frames after it let the close finish
                    // and report the badge.
                    Press(alert, AlertDialog.eButton.Positive);
                    FrameDriver.Step(30);
                    Assert.Equal(DailyMissionView.eDailyMissionNoticeKind.None, badge);
                }
                finally { Clear(dir); }
            }
        }

        // The news list, then a notice's detail: the maintenance check, then the web view
        // opened on the notice's address with the game's encrypted ?p=.
        [Fact]
        public void NewsToWebView()
        {
            LocalGameServer server = null;
            // The list reply's url points back at this server's /info/detail, and its single
            // notice has id 9 and kind 2.
            server = Serve(call => call.Path == "board/info"
                ? D("maxPage", 2, "url", server.Url + "/info/detail", "infoList", new List<object> { D("infoId", 9, "kind", 2, "title", "T", "startTime", "2026/12/01 10:00:00") })
                : D());
            // Both pages get a one-byte body so the web view can load the notice and the page the
            // LoadScene message goes to.
            server.Files["/info/detail"] = server.Files["/next"] = new byte[] { 0x20 };
            using (server)
            {
                string dir = Build(7);
                try
                {
                    InformationListComponent list = Inactive<InformationListComponent>("InformationList");
                    Wire(list, "m_Indicator", "m_LeftPageText", "m_RightPageText", "m_PageNumberRoot", "m_LeftButton", "m_RightButton", "m_ListObject", "m_NoneObject", "m_ListNoneText");
                    ListView view = Child<ListView>(Child<ScrollRect>(list.transform).transform);
                    // A row prefab with its own fields wired, so the list can instantiate rows
                    // that show the title and background.
                    InformationListItem row = Inactive<InformationListItem>("InformationListItem");
                    Wire(row, "m_InfoTitle", "m_InfoSubTitle", "m_DateValue", "m_DetailButtonText", "m_NormalBG", "m_InportantBG");
                    Set(view, "m_PrefabListItem", (RectTransform)row.transform);
                    Set(list, "m_ListView", view);
                    list.gameObject.SetActive(true);
                    int maxPage = -1;
                    list.Initialize(p => maxPage = p, b => { });
                    list.UpdateInfoList(0);
                    Assert.True(Answered(server, 1));
                    // Ten more frames let the list build its rows after the reply.
                    FrameDriver.Step(10);
                    Assert.Equal(2, maxPage);
                    InformationListItem shown = null;
                    // FindObjectsOfType(Type) returns only active objects, so the inactive row
                    // prefab is passed over and the shown row is kept.
                    foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(InformationListItem))) shown = (InformationListItem)o;
                    Assert.Equal("T", ((Text)Get(shown, "m_InfoTitle")).text);
                    // The notice's kind 2 is expected to show m_InportantBG.
                    Assert.True(((GameObject)Get(shown, "m_InportantBG")).activeSelf);
                    WebViewPopup web = View<WebViewPopup>("m_ViewArea", "m_EnableBackButton", "m_DisableBackButton", "m_EnableForwardButton", "m_DisableForwardButton");
                    Set(web, "m_Webview", Child<WebView>(web.transform));
                    // The detail tap first asks the server for the maintenance state, which is the
                    // second recorded call.
                    shown.OnClickButton();
                    Assert.True(Answered(server, 2));
                    FrameDriver.Step(30);
                    Assert.Equal("user/checkMaintenance", server.Calls[1].Path);
                    string url = WebMediator.Url;
                    m_Out.WriteLine("url " + url);
                    Assert.StartsWith(server.Url + "/info/detail?p=", url);
                    // The ?p= value is everything after its three characters; it is AES-decrypted
                    // with TorokkoConst.AesPassword and parsed as JSON. It must carry the user id
                    // 7 from Build, the notice id 9 and the api token set by Build.
                    var p = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Communication.Cryptography.Aes.Decrypt(url.Substring(url.IndexOf("?p=") + 3), TorokkoConst.AesPassword));
                    Assert.Equal("7", p["userId"].ToString());
                    Assert.Equal("9", p["infoId"].ToString());
                    Assert.Equal("tok", p["t"].ToString());
                    // The page talks back through the web view's messages: a key to keep, a page to go to, close.
                    WebMediator.QueueMessage("/SetAuthKey?authKey=k%2B1");
                    // The URL-escaped %2B must arrive decoded, so the kept key is k+1.
                    FrameDriver.Step(2);
                    Assert.Equal("k+1", PlayerManager.AuthKey);
                    // The address in the message uses the WebView scheme in place of http, and the
                    // web view is expected to load the plain http form of it.
                    WebMediator.QueueMessage("/LoadScene?url=" + server.Url.Replace("http", "WebView") + "/next");
                    FrameDriver.Step(2);
                    Assert.Equal(server.Url + "/next", WebMediator.Url);
                    // Close must hide the web view.
                    WebMediator.QueueMessage("/Close");
                    FrameDriver.Step(2);
                    Assert.False(WebMediator.IsVisible());
                }
                finally { Clear(dir); }
            }
        }
    
        // A page asks to move the data through Google: the sign-in goes through 004's helper; the
        // device has no Google account, so the web view goes on to the transfer error page, served here.
        [Fact]
        public void GoogleTransferWithoutAccountShowsTheTransferErrorPage()
        {
            // Every game server call gets an empty reply; the test is about the web view's
            // handling of the message.
            using (var server = Serve(call => D()))
            {
                string dir = Build(7);
                try
                {
                    // The pages are served under /torokko/ to match the addresses built from
                    // SystemManager.WebPageURL below.
                    server.Files["/torokko/transfer/index"] = System.Text.Encoding.UTF8.GetBytes("<html>transfer</html>");
                    server.Files["/torokko/transfer/error"] = System.Text.Encoding.UTF8.GetBytes("<html>error</html>");
                    WebViewPopup web = View<WebViewPopup>("m_ViewArea", "m_EnableBackButton", "m_DisableBackButton", "m_EnableForwardButton", "m_DisableForwardButton");
                    Set(web, "m_Webview", Child<WebView>(web.transform));
                    var builder = new WebViewPopup.Builder().SetUrl(SystemManager.WebPageURL + "transfer/index");
                    MenuManager.OpenPopup<WebViewPopup>(v => v.Init(builder));
                    FrameDriver.Step(30);
                    // The target address is escaped with EscapeDataString because its own ?a=1
                    // would otherwise be read as part of the message's query.
                    WebMediator.QueueMessage("/SetGooglePlusMigrateData?url=" + Uri.EscapeDataString(SystemManager.WebPageURL + "transfer/exec?a=1"));
                    string error = SystemManager.WebPageURL + "transfer/error?errorCode=231";
                    // Waits for both the expected error address, with errorCode 231, and a
                    // finished page load, with a limit of 300.
                    Assert.True(FrameDriver.RunUntil(() => WebMediator.Url == error && WebMediator.GetPageLoaded(), 30 * 10));
                    m_Out.WriteLine("url " + WebMediator.Url);
                    Assert.True(WebMediator.IsVisible());
                }
                finally { Clear(dir); }
            }
        }

        // A campaign banner's page on an address where nothing listens: the web view reports the load
        // error, and the popup closes and tells of the connection error.
        [Fact]
        public void WebPageUnreachable()
        {
            using (var server = Serve(call => D()))
            {
                // The texts file holds one key=value line, giving the connection error alert its
                // text.
                string dir = Build(7, "Popup_SystemConnectionError=no connection");
                try
                {
                    // Port 0 lets the system pick a free port; stopping the listener then leaves
                    // an address where nothing listens, so the page load has to fail.
                    var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                    probe.Start();
                    // The link is relative and is joined to the base address set next.
                    var campaign = new CampaignData(D("linkUrl", "/campaign/1"));
                    campaign.SetBaseUrl("http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port);
                    probe.Stop();
                    ClickBanner(campaign);
                    // One game server call is awaited before the page load is tried.
                    Assert.True(Answered(server, 1));
                    Assert.True(FrameDriver.RunUntil(() => Alerts().Count > 0, 30 * 10));
                    m_Out.WriteLine("url " + WebMediator.Url);
                    // The address still carries the encrypted ?p= even though the load failed.
                    Assert.StartsWith(campaign.baseUrl + "/campaign/1?p=", WebMediator.Url);
                    Assert.Equal("no connection", Assert.Single(Alerts()).m_MessageTxt.text);
                    // Once the alert is up the web view is hidden and no load error is reported
                    // any more.
                    Assert.False(WebMediator.IsVisible());
                    Assert.False(WebMediator.IsLoadError());
                }
                finally { Clear(dir); }
            }
        }

        // a campaign banner tapped, with the web view popup it opens
        static void ClickBanner(CampaignData campaign)
        {
            // Registers a web view popup prefab, makes an active banner, sets its campaign through
            // reflection and taps it.
            WebViewPopup web = View<WebViewPopup>("m_ViewArea", "m_EnableBackButton", "m_DisableBackButton", "m_EnableForwardButton", "m_DisableForwardButton");
            Set(web, "m_Webview", Child<WebView>(web.transform));
            BannerListItem banner = Inactive<BannerListItem>("Banner");
            banner.gameObject.SetActive(true);
            Set(banner, "m_CampaignData", campaign);
            banner.OnClickItem();
        }

        // A campaign banner whose link has a fragment but no query: the page opens with the game's
        // encrypted ?p= before the fragment.
        [Fact]
        public void BannerLinkWithAFragmentOnly()
        {
            using (var server = Serve(call => D()))
            {
                string dir = Build(7);
                try
                {
                    // The page is served at the address without the fragment.
                    server.Files["/campaign/1"] = new byte[] { 0x20 };
                    var campaign = new CampaignData(D("linkUrl", "/campaign/1#top"));
                    campaign.SetBaseUrl(server.Url);
                    ClickBanner(campaign);
                    Assert.True(Answered(server, 1));
                    FrameDriver.Step(30);
                    m_Out.WriteLine("url " + WebMediator.Url);
                    // The ?p= is placed after the path and before the fragment, which must stay at
                    // the end.
                    Assert.StartsWith(server.Url + "/campaign/1?p=", WebMediator.Url);
                    Assert.EndsWith("#top", WebMediator.Url);
                }
                finally { Clear(dir); }
            }
        }

        // A news page the server refuses: its message in an alert, the list stays hidden behind the indicator.
        [Fact]
        public void NewsRefused()
        {
            LocalGameServer server = null;
            // Every call is refused with code 1 and a popup message.
            server = Serve(call => { server.Code = 1; return D("popupData", D("message", "no news today", "leftBtnName", "OK")); });
            using (server)
            {
                string dir = Build(7);
                try
                {
                    InformationListComponent list = Inactive<InformationListComponent>("InformationList");
                    Wire(list, "m_Indicator", "m_LeftPageText", "m_RightPageText", "m_PageNumberRoot", "m_LeftButton", "m_RightButton", "m_ListObject", "m_NoneObject", "m_ListNoneText");
                    ListView view = Child<ListView>(Child<ScrollRect>(list.transform).transform);
                    Set(view, "m_PrefabListItem", Child<RectTransform>(list.transform));
                    Set(list, "m_ListView", view);
                    list.gameObject.SetActive(true);
                    int maxPage = -1;
                    list.Initialize(p => maxPage = p, b => { });
                    list.UpdateInfoList(0);
                    Assert.True(Answered(server, 1));
                    Assert.Equal("no news today", Assert.Single(Alerts()).m_MessageTxt.text);
                    // Still -1: the page-count callback never ran for the refused page.
                    Assert.Equal(-1, maxPage);
                    // The list stays hidden and the indicator stays shown.
                    Assert.False(((GameObject)Get(list, "m_ListObject")).activeSelf);
                    Assert.True(((GameObject)Get(list, "m_Indicator")).activeSelf);
                }
                finally { Clear(dir); }
            }
        }

        // A new name typed on the profile screen is screened, confirmed in the alert, sent, and kept
        // with the server's time (which starts the next 30-day wait); a new icon is equipped; the player id is
        // copied to the clipboard.
        [Fact]
        public void ProfileNameAndCopy()
        {
            using (var server = Serve(call => D()))
            {
                string dir = Build(7);
                try
                {
                    ProfileMenuView view = Inactive<ProfileMenuView>("ProfileMenuView");
                    // Only the player id text is wired, enough for the copy check at the end.
                    Wire(view, "m_PlayerId");
                    view.gameObject.SetActive(true);
                    // The view is given the player's own data and an old name of Old to compare a
                    // new name against.
                    Set(view, "m_MyUserData", PlayerManager.Instance.myData);
                    Set(view, "m_OldUserName", "Old");
                    // The keyboard callback is private and is driven as a closed keyboard with OK;
                    // the space in New Name is dropped, so NewName is what the server screens.
                    Call(view, "UserNameNativeKeyboardCallback", new InputManager.KeyBoardCallbackInfo { state = InputManager.KeyBoardCallbackInfo.eState.CloseOK, text = "New Name" });
                    Assert.True(Answered(server, 1));
                    FrameDriver.Step(2);
                    Assert.Equal("user/checkNgWord", server.Calls[0].Path);
                    Assert.Equal("NewName", server.Calls[0].Params["word"]);
                    // The last alert is the confirmation; its OK sends the change.
                    Press(Alerts()[Alerts().Count - 1], AlertDialog.eButton.Positive);
                    // The reply's handler stops at the user info panel (a prefab part) after the name is kept.
                    Assert.True(FrameDriver.RunUntil(() => PlayerManager.Instance.myData.userName == "NewName", 30 * 10));
                    Assert.Equal("user/changeName", server.Calls[1].Path);
                    Assert.Equal("NewName", server.Calls[1].Params["name"]);
                    // The kept change time must equal the server time, which is what the 30-day
                    // check reads later.
                    Assert.Equal(NetworkAPI.GetServerTime(), PlayerManager.Instance.myData.changeNameTime);
                    // The icon: the change popup opens on the equipped icon; a new one chosen (the icon list itself is
                    // prefab content) is sent and equipped.
                    View<UserIconChangeView>("m_ScrollRect");
                    // Opens the icon change popup; two frames let it appear.
                    view.OnClickUserIconChangeButton();
                    FrameDriver.Step(2);
                    UserIconChangeView icons = null;
                    // Only the opened popup has a parent, so the prefab registered by View is
                    // skipped.
                    foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UserIconChangeView))) if (((Component)o).transform.parent != null) icons = (UserIconChangeView)o;
                    // Setting the selection directly stands for choosing an icon from the list.
                    Set(icons, "m_SelectIconData", 5u);
                    icons.OnClickOkButton();
                    // The icon id 5 must be sent as the third call and be equipped on the player's
                    // data.
                    Assert.True(FrameDriver.RunUntil(() => PlayerManager.Instance.myData.iconId == 5, 30 * 10));
                    Assert.Equal("user/changeIcon", server.Calls[2].Path);
                    Assert.Equal("5", server.Calls[2].Params["iconId"].ToString());
                    ((Text)Get(view, "m_PlayerId")).text = "123456";
                    view.OnClickCopyButton();
                    Assert.Equal("123456", UniClipboard.GetText());
                }
                finally { Clear(dir); }
            }
        }

        // The profile screen of a player at the top level still shows the arena rank badge.
        [Fact]
        public void ProfileAtMaxLevelShowsTheRankBadge()
        {
            using (var server = Serve(call => D()))
            {
                string dir = Build(7);
                try
                {
                    // The level table is emptied and rebuilt with two levels, so level 2 with 100
                    // exp is the top level.
                    MasterLevel.Release();
                    MasterLevel.CreateFromJson("[{\"level\":1,\"exp\":0},{\"level\":2,\"exp\":100}]");
                    PlayerManager.Instance.UpdateMyData(D("level", 2, "exp", 100, "firstClass", 40, "secondClass", 2));
                    ProfileMenuView view = Inactive<ProfileMenuView>("ProfileMenuView");
                    // Wiring m_UserInfoView creates the info view, which is then read back and
                    // wired in turn.
                    Wire(view, "m_TitleText", "m_TitleSubText", "m_BackButtonText", "m_IconChangeButtonText", "m_NameChangeButtonText", "m_CommentChangeButtonText", "m_PlayerIdText", "m_PlayerId", "m_HunterPossessionListButtonText", "m_UserInfoView");
                    var info = (UserInfoView)Get(view, "m_UserInfoView");
                    Set(info, "m_UserIcon", Make<IconComponent>(i => Set(i, "m_BgImage", null)));
                    Wire(info, "m_ClassBadge", "m_UserName", "m_AffiliationGuildName", "m_CommentText", "m_PlayerLevel", "m_ExpPercentage", "m_PlayerExpValue", "m_CenterText", "m_NextLevelExpValue", "m_ExpRoot", "m_RankBadge");
                    Set(info, "m_ExpBar", Make<StatusBar>());
                    var badge = (ArenaRankBadgeComponent)Get(info, "m_RankBadge");
                    // Each badge image gets an atlas of its own.
                    foreach (string f in new[] { "m_ImgRankingBg", "m_ImgRankingFront", "m_ImgRankingStr", "m_ImgRankingNum" })
                        Set(badge, f, Make<UnityUI.AlphaSplitImage>(i => Set(i, "m_Atlas", new UnityUI.AlphaSplitAtlas())));
                    // The badge starts inactive so the final check proves OnPreShow shows it at
                    // the top level.
                    badge.gameObject.SetActive(false);
                    view.gameObject.SetActive(true);
                    view.OnPreShow();
                    Assert.Equal("2", ((Text)Get(info, "m_PlayerLevel")).text);
                    Assert.True(badge.gameObject.activeSelf);
                }
                finally { MasterLevel.Release(); Clear(dir); }
            }
        }

        // The name rules before any request: a second change within 30 days is refused, a name that only
        // differs by spaces is no change, and one over 8 letters is refused.
        [Fact]
        public void ProfileNameRules()
        {
            using (var server = Serve(call => D()))
            {
                // Two texts, one per line; the {0} in the wait text takes a value, so only its
                // start is checked.
                string dir = Build(7, "Name_Change_Popup_NotChnage_Message=wait {0}\nProfile_Over_Character_Count=too long");
                try
                {
                    ProfileMenuView view = Inactive<ProfileMenuView>("ProfileMenuView");
                    view.gameObject.SetActive(true);
                    Set(view, "m_MyUserData", PlayerManager.Instance.myData);
                    Set(view, "m_OldUserName", "Old");
                    // With the last change 29 days before the server time, the 30-day wait is not
                    // over, so opening the keyboard must only show the wait alert.
                    NetworkAPI.SetServerTime(DateTime.Now);
                    PlayerManager.Instance.SetNameChangeTime(DateTime.Now.AddDays(-29));
                    view.OnClickUserNameNativeKeyboard();
                    Assert.StartsWith("wait ", Assert.Single(Alerts()).m_MessageTxt.text);
                    Assert.False(InputManager.Instance.isOpenKeyboard);
                    // O l d with its spaces dropped equals the old name, so it is no change;
                    // NineChars has nine letters, one over the limit of 8, and gets the too long
                    // alert.
                    Call(view, "UserNameNativeKeyboardCallback", new InputManager.KeyBoardCallbackInfo { state = InputManager.KeyBoardCallbackInfo.eState.CloseOK, text = "O l d" });
                    Call(view, "UserNameNativeKeyboardCallback", new InputManager.KeyBoardCallbackInfo { state = InputManager.KeyBoardCallbackInfo.eState.CloseOK, text = "NineChars" });
                    Assert.Equal("too long", Alerts()[Alerts().Count - 1].m_MessageTxt.text);
                    // After a few frames no request may have been sent by any of the three
                    // attempts.
                    FrameDriver.Step(5);
                    Assert.Empty(server.Calls);
                }
                finally { Clear(dir); }
            }
        }

        // The rare treasure popup opens as a battle result opens it (on the line friends' tab) and
        // goes to the chosen friend after the player confirms; with nobody chosen nothing is sent.
        [Fact]
        public void RareTreasure()
        {
            using (var server = Serve(call => D()))
            {
                string dir = Build(7, "FairyLanthanum_SelectUser_Send_Success=sent to {0}\nFairyLanthanum_SelectUser_None=choose");
                try
                {
                    // The popup prefab, with its named fields as bare children, registered for
                    // OpenPopup.
                    FairyLanthanumView prefab = View<FairyLanthanumView>("m_ScrollRect", "m_Title", "m_Tab", "m_TabFrames", "m_TabBgs", "m_TabBtns", "m_BtnNoSendText", "m_BtnOkText");
                    var atlas = new UnityUI.AlphaSplitAtlas();
                    // Every image in the two tab arrays shares one atlas.
                    foreach (string f in new[] { "m_TabFrames", "m_TabBgs" }) foreach (UnityUI.AlphaSplitImage image in (UnityUI.AlphaSplitImage[])Get(prefab, f)) Set(image, "m_Atlas", atlas);
                    // Three tabs, each with one Image whose color the view changes.
                    var tabs = new FairyLanthanumView.ColorChangeObjectList[3];
                    for (int i = 0; i < 3; i++) tabs[i] = new FairyLanthanumView.ColorChangeObjectList(new List<Image> { Child<Image>(prefab.transform) });
                    Set(prefab, "m_TabColorChangeObjects", tabs);
                    Set(prefab, "m_ListParts", ListPart<FairyLanthanumListComponent>());
                    // The friend has id 42 and isSend 0; the user data is built from this
                    // dictionary.
                    var friend = new FairyLanthanumUserData(D("userId", 42, "name", "Ann", "level", 3, "iconId", 1, "isSend", 0, "kind", 1, "badgeClass", 0, "badgeRanking", 0, "memberKind", 0));
                    // The friend goes in the first list, the other two lists are empty, and the
                    // title is treasure.
                    FairyLanthanumView view = MenuManager.OpenPopup<FairyLanthanumView>(v => v.Initialize(new List<FairyLanthanumUserData> { friend }, new List<FairyLanthanumUserData>(), new List<FairyLanthanumUserData>(), "treasure"), 0f);
                    FrameDriver.Step(30);
                    Assert.Equal("treasure", ((Text)Get(view, "m_Title")).text);
                    // The third tab's button is not interactable, and its color object is white.
                    Assert.False(((TorokkoButton[])Get(view, "m_TabBtns"))[2].interactable);
                    Assert.Equal((Color)UtilColor.White, ((FairyLanthanumView.ColorChangeObjectList[])Get(view, "m_TabColorChangeObjects"))[2].m_ColorObjectList[0].color);
                    // With nobody chosen, OK only shows the choose alert and nothing is sent.
                    view.OnClickOk();
                    Assert.Equal("choose", Assert.Single(Alerts()).m_MessageTxt.text);
                    // Choosing the friend by setting the selected id to 42; OK then asks for
                    // confirmation, and its press sends the request.
                    Set(view, "m_SelectUserId", 42ul);
                    view.OnClickOk();
                    FrameDriver.Step(2);
                    Press(Alerts()[Alerts().Count - 1], AlertDialog.eButton.Positive);
                    Assert.True(Answered(server, 1));
                    FrameDriver.Step(2);
                    Assert.Equal("raretreasure/regist", server.Calls[0].Path);
                    Assert.Equal("42", server.Calls[0].Params["sendUserId"].ToString());
                    // The success text takes the friend's name for its {0}.
                    Assert.Equal("sent to Ann", Alerts()[Alerts().Count - 1].m_MessageTxt.text);
                }
                finally { Clear(dir); }
            }
        }

        // The rare treasure's time left as the menus count it down (TimerView) on a device whose culture
        // writes a decimal comma: 2.5 s left are told as 2.5 s, then the count goes on to zero and the end.
        [Fact]
        public void RareTreasureTimeLeftOnACommaCulture()
        {
            // The current culture is saved first because it is changed for the whole thread and
            // must be put back.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Only the frame driver is started; no scene is built, so the finally block resets the
            // menu rig itself.
            FrameDriver.Start();
            try
            {
                // de-DE writes decimals with a comma, so a value read back from text through the
                // current culture would come out wrong.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                TimerView timer = new GameObject("Timer").AddComponent<TimerView>();
                var told = new List<TimeSpan>();
                bool ended = false;
                // 2.5 seconds with a 1-second step; every reported time is collected, and the end
                // callback stops the wait.
                timer.StartTimer(2.5f, 1f, t => told.Add(t), () => ended = true);
                Assert.True(FrameDriver.RunUntil(() => ended, 30 * 5));
                Assert.Equal(TimeSpan.FromSeconds(2.5), told[0]);
                Assert.Equal(TimeSpan.Zero, told[told.Count - 1]);
            }
            finally
            {
                // The culture is restored even when an assertion fails, so later tests run in the
                // culture they started with.
                System.Globalization.CultureInfo.CurrentCulture = culture;
                MenuRig.Reset();
            }
        }

        // Settings: push turned off on the server, chat balloons off and the music volume (its plus button
        // locked at the top), all kept in the saved settings that the next start loads.
        [Fact]
        public void SettingsSavedAndLoaded()
        {
            using (var server = Serve(call => D()))
            {
                string dir = Build(7);
                try
                {
                    ConfigView view = Inactive<ConfigView>("ConfigView");
                    var names = new List<string>();
                    // Collects the names of the view's own non-public instance fields marked with
                    // SerializeField and wires all of them.
                    foreach (FieldInfo f in typeof(ConfigView).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsDefined(typeof(SerializeField), false)) names.Add(f.Name);
                    Wire(view, names.ToArray());
                    ((Slider)Get(view, "m_BGMSlider")).maxValue = 10;
                    view.gameObject.SetActive(true);
                    view.OnPreShow();
                    // Turning push off sends the change to the server, whose call is awaited
                    // before the local settings are changed.
                    view.OnClickPushOFFButton();
                    Assert.True(Answered(server, 1));
                    view.OnClickChatBalloonAllOffButton();
                    Slider bgm = (Slider)Get(view, "m_BGMSlider");
                    // At the slider's maximum of 10 the plus button must lock; at 3 it must unlock
                    // again.
                    bgm.value = 10;
                    view.MasterBGMVolumeAdjustment();
                    Assert.False(((Button)Get(view, "m_BGMPlusButton")).interactable);
                    bgm.value = 3;
                    view.MasterBGMVolumeAdjustment();
                    Assert.True(((Button)Get(view, "m_BGMPlusButton")).interactable);
                    Assert.Equal("user/changePushFlag", server.Calls[0].Path);
                    Assert.Equal("0", server.Calls[0].Params["pushFlag"].ToString());
                    // A new settings object reads the saved settings back, as the next start
                    // would; the volume 3 of a maximum of 10 is expected as 0.3, to three decimal
                    // places.
                    var loaded = new UserConfigData(null);
                    Assert.False(loaded.GetLocalPushValidity());
                    Assert.False(loaded.GetChatBalloonAllValidity());
                    Assert.Equal(0.3f, loaded.GetMasterVolumeBGM(), 3);
                }
                finally { Clear(dir); }
            }
        }

        // A web call answered "in maintenance" away from the title opens the maintenance alert, whose
        // dismissal sends the player back to the title.
        [Fact]
        public void MaintenanceAnswer()
        {
            using (var server = Serve(call => D()))
            {
                string dir = Build(7, "Popup_SystemMaintenance=in maintenance");
                try
                {
                    // From here on every reply is marked as in maintenance.
                    server.Maintenance = 1;
                    bool called = false;
                    // Both callbacks set the same flag; after a maintenance reply neither may run.
                    new NetworkAPI_RareTreasureRegist().Run(new FairyLanthanumUserData(D("userId", 1)), a => called = true, a => called = true);
                    Assert.True(Answered(server, 1));
                    FrameDriver.Step(2);
                    Assert.False(called);
                    Assert.Equal("in maintenance", Assert.Single(Alerts()).m_MessageTxt.text);
                }
                finally { Clear(dir); }
            }
        }
    
        // A gift that expired before its claim (code 343): after the error alert the reply's count is
        // applied, an emptied last page steps back one, and that page is fetched again.
        [Fact]
        public void PresentExpiredClaimStepsBackAPage()
        {
            LocalGameServer server = null;
            // Only the claim gets code 343; the list reply carries 21 gifts and the claim reply a
            // present count of 20.
            server = Serve(call =>
            {
                server.Code = call.Path == "present/receive" ? 343 : 0;
                return call.Path == "present/list" ? D("count", 21, "presentList", new List<object>()) : D("presentCount", 20);
            });
            using (server)
            {
                string dir = Build(7);
                try
                {
                    PresentListComponent list = Inactive<PresentListComponent>("PresentList");
                    Wire(list, "m_NotreceivedText", "m_NotreceivedCountText", "m_Indicator", "m_LeftPageText", "m_RightPageText",
                        "m_PageNumberRoot", "m_LeftButton", "m_RightButton", "m_ReceiveAllButton", "m_ListObject", "m_NoneObject", "m_ListNoneText");
                    ListView view = Child<ListView>(Child<ScrollRect>(list.transform).transform);
                    Set(view, "m_PrefabListItem", Child<RectTransform>(list.transform));
                    Set(list, "m_ListView", view);
                    list.gameObject.SetActive(true);
                    int opened = -1;
                    // The second callback records the page opened; the fourth completes the claim
                    // at once.
                    list.Initialize(() => { }, p => opened = p, p => { }, (u, done) => done(), null);
                    // The expectations here fit ten gifts a page: 21 gifts fill pages 0 to 2,
                    // while 20 fill only pages 0 and 1, so page 2 is left empty and page 1 is
                    // asked for.
                    list.UpdatePresentList(2);
                    Assert.True(Answered(server, 1));
                    Call(list, "PostPresentReceive", new PresentData(D("id", 5, "rewardKind", 3, "rewardId", 1, "rewardCount", 2, "message", "gift", "sendDate", "2026/12/01 10:00:00", "limitDate", "2027/01/01 00:00:00"), DateTime.Now));
                    Assert.True(Answered(server, 2));
                    FrameDriver.Step(2);
                    // Pressing the error alert's OK is what goes on to fetch the page again.
                    Press(Alerts()[Alerts().Count - 1], AlertDialog.eButton.Positive);
                    Assert.True(Answered(server, 3));
                    Assert.Equal(1, opened);
                    Assert.Equal("present/list", server.Calls[2].Path);
                    Assert.Equal("1", server.Calls[2].Params["page"].ToString());
                }
                finally { Clear(dir); }
            }
        }

        // At the title, a reply "in maintenance" opens the maintenance web view on the address it
        // carries; "update" asks again and, still in maintenance, reloads the page.
        [Fact]
        public void MaintenanceAtTitle()
        {
            LocalGameServer server = null;
            // Every call is answered with a url that has its own lang query and a #now fragment.
            server = Serve(call => D("url", server.Url + "/maint?lang=ja#now"));
            server.Files["/maint"] = new byte[] { 0x20 };
            using (server)
            {
                string dir = Build(7);
                try
                {
                    // The private static screen state is set to the title so the maintenance reply
                    // is handled as at the title; the finally block sets it back to None.
                    typeof(SceneControlManager).GetField("s_CurrentScreenState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, eScreenId.TitleMenu);
                    // The maintenance popup prefab with a web view child, registered for the reply
                    // to open.
                    MaintenancePopup popup = View<MaintenancePopup>("m_ViewArea", "m_EnableBackButton", "m_DisableBackButton", "m_EnableForwardButton", "m_DisableForwardButton");
                    Set(popup, "m_Webview", Child<WebView>(popup.transform));
                    server.Maintenance = 1;
                    new NetworkAPI_UserCheckMaintenance().Run(a => { }, a => { });
                    Assert.True(Answered(server, 1));
                    FrameDriver.Step(30);
                    string url = WebMediator.Url;
                    m_Out.WriteLine("url " + url);
                    Assert.True(MenuManager.Instance.IsMaintenanceDialogOpen);
                    Assert.StartsWith(server.Url + "/maint?p=", url);
                    Assert.EndsWith("#now", url);
                    // The length drops 3 characters for ?p= and 4 for #now, so only the encrypted
                    // value is decrypted; the original lang query must be found inside it as ja.
                    var p = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Communication.Cryptography.Aes.Decrypt(url.Substring(url.IndexOf("?p=") + 3, url.Length - url.IndexOf("?p=") - 7), TorokkoConst.AesPassword));
                    Assert.Equal("ja", p["lang"]);
                    MaintenancePopup shown = null;
                    // Only the opened popup has a parent, so the registered prefab is skipped.
                    foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MaintenancePopup))) if (((Component)o).transform.parent != null) shown = (MaintenancePopup)o;
                    // Update hides the web view while it asks again; after the second maintenance
                    // reply it is shown again and the dialog stays open.
                    shown.OnClickUpdate();
                    Assert.False(WebMediator.IsVisible());
                    Assert.True(Answered(server, 2));
                    Assert.Equal("user/checkMaintenance", server.Calls[1].Path);
                    Assert.True(WebMediator.IsVisible());
                    Assert.True(MenuManager.Instance.IsMaintenanceDialogOpen);
                    // the reloaded page is answered here, not by the next test's server
                    Assert.True(FrameDriver.RunUntil(WebMediator.GetPageLoaded, 30 * 10));
                }
                finally
                {
                    typeof(SceneControlManager).GetField("s_CurrentScreenState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, eScreenId.None);
                    Clear(dir);
                }
            }
        }
    }
}
