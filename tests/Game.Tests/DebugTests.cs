/*
 * Drives the debug popup and the debug scene's menu in a scene set up as after login. The
 * constructor points the game's data folders at a new temp directory through environment
 * variables. It then starts a LocalGameServer that answers through m_Answer, which each test may
 * replace, builds TorokkoManager, an EventSystem, the system views and MenuManager, and sets the
 * player's user data. Finally it loads a one-line text file and steps frames until the texts and
 * the game server URL are ready. Dispose undoes each step, because the environment variables and
 * singletons outlive a test. AlertAfter and Press step frames around every alert the popup opens,
 * and Calls copies the server's record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.MenuRig;

namespace Game.Tests
{
    // The debug menu. DebugPopup opened as MainMenu's debug button opens it, its commands going to
    // the game server's dummy/* calls on a LocalGameServer; the scene after login: TorokkoManager's managers,
    // MenuManager with its root canvases, and the popup, tap guard and alert prefabs the code loads.
    [Collection("frames")]
    public class DebugTests : IDisposable
    {
        /// <summary>
        /// Environment variables the game reads its folders from. Each is set to a subfolder of
        /// m_Dir and cleared again in Dispose.
        /// </summary>
        static readonly string[] Folders = { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };
        const ulong MyUserId = 100000321;
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own directory from the
        /// GUID.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "debug-" + Guid.NewGuid().ToString("N"));
        readonly LocalGameServer m_Server;
        /// <summary>
        /// By default every call is answered with null. The server's lambda reads this field on
        /// each call, so a test can set it after the server has started.
        /// </summary>
        Func<LocalGameServer.Call, object> m_Answer = c => null;

        public DebugTests()
        {
            // Set before anything in the game reads the folder paths.
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, Path.Combine(m_Dir, f));
            m_Server = new LocalGameServer(c => m_Answer(c));
            FrameDriver.Start();
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // Sets EventSystem.current explicitly. The drag threshold check reads it, and Dispose
            // clears it.
            EventSystem.current = (EventSystem)UnityEngine.Object.FindObjectOfType(typeof(EventSystem));

            Program.SystemViews();
            Resources.Provide("Common/Popup/View/DebugPopup", DebugPopupPrefab());

            MenuRig.Menu();
            // Places user data with MyUserId in PlayerManager's private field. The debug commands
            // send this id as userId, and their results are written back into it.
            Set(PlayerManager.Instance, "mMyData", new MyUserData(MyUserId));
            // The texts, as the title has loaded them.
            Directory.CreateDirectory(m_Dir);
            string text = Path.Combine(m_Dir, "text.txt");
            // One text entry in key=value form, written where TextGetter will read it.
            FileManager.Write(text, w => w.Write((object)"Popup_Head_Error=Error\n"));
            bool textDone = false;
            TextGetter.Initialize(text, ok => textDone = true);
            // Waits up to 300 frames for both the text load callback and the server URL.
            Assert.True(FrameDriver.RunUntil(() => textDone && LineConnectManager.GameServerUrl() != null, 300));
        }

        public void Dispose()
        {
            m_Server.Dispose();
            MenuRig.Reset();
            EventSystem.current = null;
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, null);
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        // The popup as its prefab would hold it: the item, level and drag threshold fields, the three
        // dropdowns and the native keyboard buttons.
        static DebugPopup DebugPopupPrefab()
        {
            // Every Child call adds an object of the needed type under the popup, and Set puts it
            // into the named private field.
            var view = Inactive<DebugPopup>("DebugPopup");
            Transform t = view.transform;
            foreach (string f in new[] { "m_ItemDropdown", "m_DifficultyDropdown", "m_TutorialStateDropdown" }) Set(view, f, Child<Dropdown>(t));
            foreach (string f in new[] { "m_ItemValue", "m_DragThreasInput", "m_ChangeLevelValue", "m_ChangePlayerLevelValue" }) Set(view, f, Child<InputField>(t));
            foreach (string f in new[] { "m_ItemObjNativeKeyboardBtn", "m_DragThreasObjNativeKeyboardBtn", "m_LevelobjNativeKeyboardBtn", "m_PlayerLevelobjNativeKeyboardBtn" })
                Set(view, f, Child<RectTransform>(t).gameObject);
            // SliderInput is a nested class held by the popup, so it is filled on its own and then
            // set as m_DragThresholdDebug.
            var slider = new DebugPopup.SliderInput();
            Set(slider, "m_Slider", Child<Slider>(t));
            Set(slider, "m_Input", Child<InputField>(t));
            Set(slider, "m_NativeKeyboardButton", Child<Button>(t));
            Set(view, "m_DragThresholdDebug", slider);
            return view;
        }

        DebugPopup OpenDebugPopup()
        {
            // Runs Init in the open callback, as the main menu's debug button does. Ten frames
            // then let the popup open.
            DebugPopup popup = MenuManager.OpenPopup<DebugPopup>((v) => { v.Init(); }, null);     // MainMenu.OnClickDebugPopup
            FrameDriver.Step(10);
            return popup;
        }

        List<LocalGameServer.Call> Calls()
        {
            // Copies the list under its own lock, so each assertion works on a snapshot.
            lock (m_Server.Calls) return new List<LocalGameServer.Call>(m_Server.Calls);
        }

        // Does what the tester does, then steps frames until an alert opens (at most 300 frames); gives it.
        static AlertDialog AlertAfter(Action act)
        {
            List<AlertDialog> before = Alerts();
            act();
            AlertDialog opened = null;
            // Only an alert that was not open before act counts. The assignment inside the
            // condition keeps the one found when the wait ends.
            FrameDriver.RunUntil(() => (opened = Alerts().Find(a => !before.Contains(a))) != null, 300);
            Assert.NotNull(opened);
            return opened;
        }

        static void Press(AlertDialog alert, AlertDialog.eButton button)
        {
            MenuRig.Press(alert, button);
            // Steps ten frames after the press so the alert has closed before the test acts again.
            FrameDriver.Step(10);
        }


        [Fact]
        public void DebugCommandsChangeTheUsersDifficultyAndLevelOnTheServerAndInTheGame()
        {
            // Only dummy/changeUserLevel gets a reply, carrying level 12 and a message.
            // dummy/changeDifficulty is answered with null and still succeeds.
            m_Answer = c => c.Path == "dummy/changeUserLevel"
                ? new Dictionary<string, object> { { "userData", new Dictionary<string, object> { { "userId", MyUserId.ToString() }, { "userName", "tester" }, { "level", 12 } } }, { "message", "level set" } }
                : null;
            DebugPopup popup = OpenDebugPopup();

            ((Dropdown)Get(popup, "m_DifficultyDropdown")).value = 2;
            // Dropdown index 2 is sent as difficulty 3, one more than the index, and that value is
            // then held in myData.
            AlertDialog done = AlertAfter(popup.OnClickChangeDifficulty);
            Assert.Equal("変更しました", done.m_MessageTxt.text);
            Assert.Equal("dummy/changeDifficulty", Calls()[0].Path);
            Assert.Equal("3", Calls()[0].Params["difficulty"].ToString());
            Assert.Equal(MyUserId.ToString(), Calls()[0].Params["userId"].ToString());
            Assert.Equal(3u, PlayerManager.Instance.myData.difficulty);
            Press(done, AlertDialog.eButton.Positive);

            ((InputField)Get(popup, "m_ChangePlayerLevelValue")).text = "12";
            // Changing the player level first opens a confirmation. Calls stays at one entry until
            // Positive is pressed.
            AlertDialog confirm = AlertAfter(popup.OnClickPlayerLevelChange);
            Assert.Equal("プレイヤーレベルを12に変更します", confirm.m_MessageTxt.text);
            Assert.Single(Calls());
            // The press happens inside AlertAfter, so the alert returned is the result alert,
            // which shows the reply's message field.
            done = AlertAfter(() => Press(confirm, AlertDialog.eButton.Positive));
            Assert.Equal("level set", done.m_MessageTxt.text);
            Assert.Equal("dummy/changeUserLevel", Calls()[1].Path);
            Assert.Equal("12", Calls()[1].Params["level"].ToString());
            // The level from the reply's userData is applied to the player's data.
            Assert.Equal(12, (int)PlayerManager.Instance.myData.level);

            // The drag threshold slider sets the whole app's threshold.
            ((Slider)Get(Get(popup, "m_DragThresholdDebug"), "m_Slider")).value = 25;
            // The slider's value goes straight to the current EventSystem's pixelDragThreshold.
            Assert.Equal(25, EventSystem.current.pixelDragThreshold);
        }

        [Fact]
        public void LevelsOutsideTheirRangeAndAnEmptyCountAreRefusedBeforeAnyCall()
        {
            DebugPopup popup = OpenDebugPopup();
            var unitLevel = (InputField)Get(popup, "m_ChangeLevelValue");
            AlertDialog alert;
            // 11 is above the range, 0 is below it, and "x" is not a number. All three give the
            // same range alert and make no call.
            foreach (string text in new[] { "11", "0", "x" })
            {
                unitLevel.text = text;
                alert = AlertAfter(popup.OnClickLevelChange);
                Assert.Equal("1〜10の数値を入力してください", alert.m_MessageTxt.text);
                Press(alert, AlertDialog.eButton.Positive);
            }
            // 10 is the top of the range and reaches the confirmation. Negative cancels it, so no
            // call is made.
            unitLevel.text = "10";
            alert = AlertAfter(popup.OnClickLevelChange);
            Assert.Equal("所持している全てのキャラの\nレベルを10に変更します", alert.m_MessageTxt.text);
            Press(alert, AlertDialog.eButton.Negative);

            ((InputField)Get(popup, "m_ChangePlayerLevelValue")).text = "0";
            alert = AlertAfter(popup.OnClickPlayerLevelChange);
            Assert.Equal("正しい数値を入力してください", alert.m_MessageTxt.text);
            Press(alert, AlertDialog.eButton.Positive);

            ((InputField)Get(popup, "m_ItemValue")).text = " ";
            Assert.Equal("個数を入力してください", AlertAfter(popup.OnClickCureItem).m_MessageTxt.text);
            FrameDriver.Step(10);
            // None of the refused or cancelled commands reached the server.
            Assert.Empty(Calls());
        }

        [Fact]
        public void AnItemGrantSendsThePickedItemAndShowsTheServersMessage()
        {
            // dummy/cureItem returns an empty item list and a message. user/createToken returns a
            // token for the player, which the grant asks for before its own call.
            m_Answer = c => c.Path == "dummy/cureItem" ? new Dictionary<string, object> { { "userItemList", new List<object>() }, { "message", "granted 5" } }
                : c.Path == "user/createToken" ? new Dictionary<string, object> { { "token", "t1" }, { "expireDate", "2030/01/01 00:00:00" }, { "userId", MyUserId.ToString() } }
                : null;
            DebugPopup popup = OpenDebugPopup();
            ((Dropdown)Get(popup, "m_ItemDropdown")).value = 3;
            ((InputField)Get(popup, "m_ItemValue")).text = "5";
            AlertDialog confirm = AlertAfter(popup.OnClickCureItem);
            Assert.Equal("以下のアイテム数を更新します\n\nItemId: 202 バトルメダル 5個", confirm.m_MessageTxt.text);
            Assert.Equal("granted 5", AlertAfter(() => Press(confirm, AlertDialog.eButton.Positive)).m_MessageTxt.text);
            Assert.Contains(Calls(), c => c.Path == "user/createToken");            // a new token is asked for first
            LocalGameServer.Call call = Calls().Find(c => c.Path == "dummy/cureItem");
            Assert.Equal("202", call.Params["itemId"].ToString());
            Assert.Equal("5", call.Params["count"].ToString());
        }

        [Fact]
        public void ARefusedCommandShowsTheServersMessageAndLeavesTheGameAsItWas()
        {
            // Code 10 makes every call refused, and every reply carries popupData with the message
            // to show.
            m_Server.Code = 10;
            m_Answer = c => new Dictionary<string, object> { { "popupData", new Dictionary<string, object> { { "message", "not on this server" }, { "leftBtnName", "OK" } } } };
            DebugPopup popup = OpenDebugPopup();
            ((Dropdown)Get(popup, "m_DifficultyDropdown")).value = 3;
            AlertDialog alert = AlertAfter(popup.OnClickChangeDifficulty);
            Assert.Equal("not on this server", alert.m_MessageTxt.text);
            Assert.Equal("4", Calls()[0].Params["difficulty"].ToString());
            Assert.NotEqual(4u, PlayerManager.Instance.myData.difficulty);
            // Reads MenuManager's private system view dictionary to check that no TapGuard is left
            // open after the refused call.
            foreach (BaseSystemView view in ((Dictionary<int, BaseSystemView>)Get(MenuManager.Instance, "mSystemViewDict")).Values)
                Assert.False(view is TapGuard && view.isOpen);
        }

        [Fact]
        public void TheDebugScenesLanguageButtonCyclesTheGamesLanguage()
        {
            // Built inactive so the fields can be set first. Activating it then shows the current
            // language.
            DebugMenu menu = Inactive<DebugMenu>("DebugMenu");
            menu.screenState = eScreenId.DebugMenu;
            Text language = Child<Text>(menu.transform);
            Set(menu, "m_LanguageText", language);
            Wire(menu, "m_EnvironmentButtonText", "m_EnvironmentInfoText");
            menu.gameObject.SetActive(true);
            Assert.Equal("日本語", language.text);
            // Each press moves to the next of three languages, and the fourth state is the first
            // again. PlayerManager.languageCode follows the choice.
            menu.OnClickSwitchLanguage();
            Assert.Equal("英語", language.text);
            Assert.Equal("en", PlayerManager.languageCode);
            menu.OnClickSwitchLanguage();
            Assert.Equal("中国語", language.text);
            menu.OnClickSwitchLanguage();
            Assert.Equal("日本語", language.text);
            Assert.Equal("jp", PlayerManager.languageCode);
        }

        // The log view keeps the lines logged as BattleManager logs its states: the newest 100, the first
        // row showing the oldest kept as "[number time] text" in its colour.
        [Fact]
        public void TheLogViewKeepsTheNewestHundredLines()
        {
            // The list view's item prefab gets a LogListItem with its text before the frames step,
            // so the rows built from it can show lines.
            DebugLogView log = Program.LogView();
            object list = Get(log, "m_ListView");
            var prefab = (RectTransform)Get(list, "m_PrefabListItem");
            Set(prefab.gameObject.AddComponent<LogListItem>(), "m_Text", Child<Text>(prefab));
            FrameDriver.Step(45);
            for (int i = 1; i <= 101; i++) DebugLogView.Instance.AddLog("状態 " + i + " に遷移.", Color.yellow);
            Assert.Equal(100, (int)Get(list, "mListItemCount"));
            var first = (Text)Get(((List<RectTransform>)Get(list, "mListItemList"))[0].GetComponent<LogListItem>(), "m_Text");
            // The number in brackets is the line's own running number, 2, not its row index.
            Assert.Matches(@"^\[2 \d\d:\d\d:\d\d\] 状態 2 に遷移\.$", first.text);
            Assert.Equal(Color.yellow, first.color);
        }
    }
}
