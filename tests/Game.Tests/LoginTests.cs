using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Title and login, terms and registration: the title scene's objects through the frame driver, the game
    // server a LocalGameServer on this machine answering each "area/action" from the test's table.
    [Collection("frames")]
    public class LoginTests
    {
        static readonly string[] Folders = { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };

        internal static Dictionary<string, object> Token(ulong userId, double minutes = 60) => new Dictionary<string, object> {
            { "token", "tok" + userId }, { "expireDate", DateTime.Now.AddMinutes(minutes).ToString("yyyy/MM/dd HH:mm:ss") }, { "userId", userId } };

        // Runs the title scene with the server answering from answers (path -> reply's result; a missing path
        // answers an empty result), hands the test the server and the names of the scenes loaded so far.
        internal static void RunTitle(Func<LocalGameServer.Call, object> answer, Action<LocalGameServer, List<string>> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "login-" + Guid.NewGuid().ToString("N"));
            foreach (string s in Folders) Environment.SetEnvironmentVariable(s, Path.Combine(dir, s));
            var loaded = new List<string>();
            Action<Scene, LoadSceneMode> recorder = (scene, mode) => loaded.Add(scene.name);
            using (var server = new LocalGameServer(answer))
            try
            {
                FrameDriver.Start();
                Program.SystemViews();
                SceneManager.sceneLoaded += LoadScene;
                SceneManager.sceneLoaded += recorder;
                SceneManager.LoadScene("Title");
                FrameDriver.Step(2);
                test(server, loaded);
                // no request left in flight: each call has its own queue object, which outlives the frame driver's reset
                Assert.True(FrameDriver.RunUntil(() => Server.requestNum == 0, 30 * 5), "requests left unanswered");
            }
            finally
            {
                SceneManager.sceneLoaded -= LoadScene;
                SceneManager.sceneLoaded -= recorder;
                MenuRig.Reset();
                foreach (string s in Folders) Environment.SetEnvironmentVariable(s, null);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        internal static TitleMenu Title => (TitleMenu)UnityEngine.Object.FindObjectOfType(typeof(TitleMenu));

        internal static string[] Paths(LocalGameServer server) { lock (server.Calls) return server.Calls.Select(c => c.Path).ToArray(); }

        static string AlertMessage()
        {
            var alert = (AlertDialog)UnityEngine.Object.FindObjectOfType(typeof(AlertDialog));
            return alert == null ? null : alert.m_MessageTxt.text;
        }

        [Fact]
        public void TitleStartLogsInAndOpensTheDownloadScene()
        {
            RunTitle(call => call.Path == "user/createToken" ? Token(42) : call.Path == "user/login" ? new Dictionary<string, object> { { "termsFlag", 0 } } : null, (server, loaded) =>
            {
                // splash, copy, SDK and Line maintenance checks, then the start button shows
                Assert.True(FrameDriver.RunUntil(() => Title.TitleGameStartEnable(), 30 * 10), "the start button never showed");
                Title.OnClickGameStart();
                Assert.True(FrameDriver.RunUntil(() => loaded.Count > 1, 30 * 5), "no scene followed the title");

                Assert.Equal(new[] { "user/checkMaintenance", "user/createToken", "user/login" }, Paths(server));
                Assert.Equal("1", server.Calls[1].Params["firstFlag"]);
                Assert.Equal("42", server.Calls[2].Params["userId"]);
                Assert.Equal("tok42", server.Calls[2].Params["t"]);
                Assert.Equal(42ul, PlayerManager.UserId);
                Assert.Equal(new[] { "Title", "Download" }, loaded);   // no finished download: 3000
            });
        }

        // A download finished before (its check file is there): the start goes to the main scene (4000).
        [Fact]
        public void FinishedDownloadStartsInTheMainScene()
        {
            RunTitle(call => call.Path == "user/createToken" ? Token(42) : call.Path == "user/login" ? new Dictionary<string, object> { { "termsFlag", 0 } } : null, (server, loaded) =>
            {
                Directory.CreateDirectory(PathConst.LOCAL_DLVER_PATH);
                File.WriteAllText(Path.Combine(PathConst.LOCAL_DLVER_PATH, "dllist.txt"), "");
                Title.OnClickGameStart();
                Assert.True(FrameDriver.RunUntil(() => loaded.Count > 1, 30 * 5), "no scene followed the title");
                Assert.Equal("Main", loaded[1]);
            });
        }

        // Terms: the login asks for terms version 3; the start waits on an alert; the terms popup's start
        // sends that version for the user, and the login is run again and goes on to the main scene.
        [Fact]
        public void TermsAskedAtLoginAreAcceptedThenTheGameStarts()
        {
            int logins = 0;
            RunTitle(call =>
            {
                if (call.Path == "user/createToken") return Token(42);
                if (call.Path == "user/login") return ++logins == 1
                    ? new Dictionary<string, object> { { "termsFlag", 1 }, { "termsVersion", 3 }, { "termsTitle", "Terms" }, { "termsMsg", "Read me" } }
                    : new Dictionary<string, object> { { "termsFlag", 0 } };
                return null;
            }, (server, loaded) =>
            {
                Title.OnClickGameStart();
                Assert.True(FrameDriver.RunUntil(() => AlertMessage() != null, 30 * 5), "no terms alert");
                Assert.True(PlayerManager.Instance.TermsFlag);
                Assert.Single(loaded);

                new GameObject("TermsOfChatPopup").AddComponent<TermsOfChatPopup>().OnClickStart();
                Assert.True(FrameDriver.RunUntil(() => loaded.Count > 1, 30 * 5), "no scene followed the terms");

                LocalGameServer.Call[] calls = server.Calls.Where(c => c.Path != "user/checkMaintenance").ToArray();
                Assert.Equal(new[] { "user/createToken", "user/login", "user/setTermsVersion", "user/createToken", "user/login" }, calls.Select(c => c.Path));
                Assert.Equal("3", calls[2].Params["termsVersion"]);
                Assert.Equal("42", calls[2].Params["userId"]);
                Assert.False(PlayerManager.Instance.TermsFlag);
                Assert.Equal("Main", loaded[1]);
            });
        }

        // Registration: a user without an account (user 0, as the title leaves it) registers the name
        // entered in the registration menu; the new user's id and token are kept and the download scene follows.
        [Fact]
        public void NewUserRegistersTheNameEntered()
        {
            RunTitle(call => call.Path == "user/regist" ? new Dictionary<string, object> { { "userId", 43 }, { "token", "tok43" } } : null, (server, loaded) =>
            {
                var go = new GameObject("UserRegistMenu");
                go.SetActive(false);
                UserRegistMenu regist = go.AddComponent<UserRegistMenu>();
                MenuRig.Set(regist, "input", new GameObject("Input").AddComponent<InputField>());
                MenuRig.Set(regist, "m_objNativeKeyboardBtn", new GameObject("Keyboard"));
                go.SetActive(true);
                regist.OnInputChangeUserName("Rider");
                regist.OnClickRegist();
                Assert.True(FrameDriver.RunUntil(() => loaded.Count > 1, 30 * 5), "no scene followed the registration");

                LocalGameServer.Call sent = server.Calls.Single(c => c.Path == "user/regist");
                Assert.Equal("Rider", sent.Params["name"]);
                Assert.Equal(43ul, PlayerManager.UserId);
                Assert.Equal("tok43", PlayerManager.Instance.GetApiToken());
                Assert.Equal("Download", loaded[1]);
            });
        }

        // The player's data from a login reply with several maps: each map is kept under its map id.
        [Fact]
        public void LoginKeepsEachMapOfTheReply()
        {
            var reply = (Dictionary<string, object>)MainMenuTests.LoginReply((int)eTutorialState.TutorialEnd);
            reply["userMapList"] = new List<object> { MenuRig.D("mapId", 1001, "useFlag", 1), MenuRig.D("mapId", 1002, "useFlag", 0) };
            using (var rig = new MenuRig(call => call.Path == "user/login" ? reply : null))
            {
                rig.Login();
                var maps = PlayerManager.Instance.userMapList;
                Assert.Equal(new ulong[] { 1001, 1002 }, maps.Keys.OrderBy(k => k));
                Assert.True(maps[1001].useFlag);
                Assert.False(maps[1002].useFlag);
                Assert.Empty(rig.PathErrors());
            }
        }

        // Codes the web API path handles itself: token expired or account reset (54/57), app update (90/91), fatal
        // (-101/-102). Each opens its alert and neither the login's own success nor its error callback runs.
        [Theory]
        [InlineData(57, "Log in again")]
        [InlineData(91, "Update the app")]
        [InlineData(-102, null)]
        public void ServerCodesOpenTheirOwnAlerts(int code, string message)
        {
            RunTitle(call => new Dictionary<string, object> { { "popupData", new Dictionary<string, object> { { "message", message ?? "" }, { "leftBtnName", "OK" }, { "leftBtnUrl", "TitleMenu" } } } }, (server, loaded) =>
            {
                server.Code = code;
                int callbacks = 0;
                PlayerManager.Instance.UserLogin(api => callbacks++, api => callbacks++);
                Assert.True(FrameDriver.RunUntil(() => AlertMessage() != null, 30 * 5), "no alert");
                FrameDriver.Step(5);
                Assert.Equal(0, callbacks);
                if (message != null) Assert.Equal(message, AlertMessage());
            });
        }

        // An alert's button whose action keeps the alert open and unlocks its buttons (SetButtonsEnable, as the
        // app update alert does) leaves them pressable.
        [Fact]
        public void AlertActionThatKeepsItOpenUnlocksItsButtons()
        {
            using (var rig = new MenuRig(call => null))
            {
                AlertDialog alert = MenuManager.Instance.OpenAlert("", "retry?", "Retry", (a, which) => a.SetButtonsEnable());
                MenuRig.Press(alert, AlertDialog.eButton.Positive);
                Assert.True(alert.GetButtonObject(AlertDialog.eButton.Positive).GetComponent<Button>().interactable);
            }
        }

        // The back key presses an alert's cancel button only when the alert was built cancelable (the default).
        [Theory]
        [InlineData(null, 1)]
        [InlineData(false, 0)]
        public void BackKeyCancelsAnAlertOnlyWhenBuiltCancelable(bool? cancelable, int cancels)
        {
            using (var rig = new MenuRig(call => null))
            {
                int pressed = 0;
                var builder = new AlertDialog.Builder().SetMessage("leave?").SetNegativeButton("No", (a, which) => pressed++);
                if (cancelable != null) builder.SetCancelable(cancelable.Value);
                builder.Show().BackKeyPressed();
                Assert.Equal(cancels, pressed);
            }
        }

        // An error reply without popup data to a call that gave no error callback opens the generic error alert.
        [Fact]
        public void ErrorWithoutPopupDataOpensTheGenericAlert()
        {
            RunTitle(call => null, (server, loaded) =>
            {
                Assert.True(FrameDriver.RunUntil(() => Title.TitleGameStartEnable(), 30 * 10), "the start button never showed");
                server.Code = 1;
                int callbacks = 0;
                PlayerManager.Instance.UserLogin(api => callbacks++, null);
                Assert.True(FrameDriver.RunUntil(() => AlertMessage() != null, 30 * 5), "no alert");
                Assert.Equal(0, callbacks);
                Assert.Equal(TextGetter.Get("Popup_ApiError"), AlertMessage());
            });
        }

        // A token is fetched again in the background from three minutes before it expires, once the title has
        // started the game with it.
        [Fact]
        public void TokenNearItsExpiryIsFetchedAgain()
        {
            RunTitle(call => call.Path == "user/createToken" ? Token(42, 2) : call.Path == "user/login" ? new Dictionary<string, object> { { "termsFlag", 0 } } : null, (server, loaded) =>
            {
                Title.OnClickGameStart();
                Assert.True(FrameDriver.RunUntil(() => Paths(server).Count(p => p == "user/createToken") == 2, 30 * 5), "the token was not fetched again");
                Assert.Equal("0", server.Calls.Last(c => c.Path == "user/createToken").Params["firstFlag"]);
            });
        }

        // A guest signed in through the SDK: the sign-in clears the game token (user/clearToken); the title asks the
        // game server whether the SDK's access token still holds (sent in the accessToken header); it holds: the
        // SDK login is refreshed and the game login panel shows; it doesn't: the Line login panel shows.
        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        public void SignedInGuestIsCheckedAtTheTitle(int successFlag, bool gameLogin)
        {
            RunTitle(call => call.Path == "user/checkAccessToken" ? new Dictionary<string, object> { { "successFlag", successFlag } } : null, (server, loaded) =>
            {
                try
                {
                    LineConnectManager.LineGuestLogin(() => { }, error => { });
                    string token = LineConnectManager.AccessToken();
                    Assert.True(FrameDriver.RunUntil(() => Title.TitleGameStartEnable(), 30 * 10), "the start button never showed");

                    Assert.False(string.IsNullOrEmpty(token));
                    Assert.Contains("user/clearToken", Paths(server));
                    Assert.Equal(token, server.Calls.Single(c => c.Path == "user/checkAccessToken").Headers["accessToken"]);
                    Assert.Equal(gameLogin, Get<GameObject>(Title, "m_GameLoginParent").activeSelf);
                    Assert.Equal(!gameLogin, Get<GameObject>(Title, "m_LineLoginParent").activeSelf);
                }
                finally { LineConnectManager.LineSignOut(); }
            });
        }

        // Back from the background away from the title, a signed-in user's items are fetched again (user/onResume)
        // and the trophies the reply lists reach the player's data.
        [Fact]
        public void ResumeFetchesTheItemsAgain()
        {
            var items = new List<object> { new Dictionary<string, object> { { "id", 1 }, { "itemId", TorokkoConst.ITEM_TROPHY_ID }, { "count", 12 } } };
            RunTitle(call => call.Path == "user/createToken" ? Token(42) : call.Path == "user/login" ? new Dictionary<string, object> { { "termsFlag", 0 } }
                : call.Path == "user/onResume" ? new Dictionary<string, object> { { "userItemList", items } } : null, (server, loaded) =>
            {
                try
                {
                    LineConnectManager.LineGuestLogin(() => { }, error => { });
                    Title.OnClickGameStart();
                    Assert.True(FrameDriver.RunUntil(() => loaded.Count > 1 && SceneControlManager.currentMenu != null, 30 * 5), "no scene followed the title");
                    FrameDriver.Pause(true);
                    FrameDriver.Pause(false);
                    Assert.True(FrameDriver.RunUntil(() => PlayerManager.Instance.myData.trophyCount == 12, 30 * 5), "the items were not updated");
                    Assert.Equal("42", server.Calls.Single(c => c.Path == "user/onResume").Params["userId"]);
                }
                finally { LineConnectManager.LineSignOut(); }
            });
        }

        static T Get<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        // The scenes' objects as each scene would hold them: MenuRig's MenuManager, DebugLogView and
        // TutorialController in every scene;
        // in the title scene also the managers and TitleMenu's panels, texts and gauge that the login path reads.
        static void LoadScene(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "Title") new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            MenuRig.Menu();
            Program.LogView();
            new GameObject("TutorialController").AddComponent<TutorialController>();
            if (scene.name == "Download") DownloadTests.LoadDownloadScene();
            if (scene.name != "Title") return;
            TitleMenu title = MenuRig.Inactive<TitleMenu>("TitleMenu");
            title.screenState = eScreenId.TitleMenu;
            foreach (string name in new[] { "m_TitleParent", "m_LineLogoParent", "m_LogoParent", "m_GameStartRoot", "m_Mask", "m_GaugeRoot", "m_LineLoginParent", "m_GameLoginParent" })
                MenuRig.Set(title, name, MenuRig.Child<RectTransform>(title.transform).gameObject);
            MenuRig.Set(title, "m_GaugeForegroundImg", MenuRig.Child<Image>(title.transform));
            foreach (string name in new[] { "m_StepInfoTxt", "m_AppInfoTxt", "m_GameStartTxt" })
                MenuRig.Set(title, name, MenuRig.Child<Text>(title.transform));
            new GameObject("TitleScene").AddComponent<TitleScene>().m_ScreenTitlePrefabList.Add(title);
        }
    }
}
