/*
 * Drives push registration, chat delivery, pause and resume bookkeeping and analytics logging by
 * adding a TorokkoManager and stepping frames through FrameDriver. Each test instance points the
 * game's four storage folders at its own temporary directory, and the constructor clears the
 * static registration flag and both FirebaseMessaging event fields so that handlers from an
 * earlier boot cannot answer. Unity log lines are collected in m_Log, and TuneLog reads back the
 * ones the analytics calls wrote. Raise and PushData invoke the event fields by reflection, in
 * place of the push service, and Dispose undoes the hooks and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Firebase.Messaging;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Push and analytics. NativeCommunicationManager and TuneManager as TorokkoManager adds them.
    // The Firebase stand-in raises nothing by itself: a test raises its events as the push service would.
    [Collection("frames")]
    public class PushTests : IDisposable
    {
        /// <summary>
        /// Set to subfolders of m_Dir in the constructor and back to null in Dispose, so files
        /// written in one test are never read by the next.
        /// </summary>
        static readonly string[] Folders = { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };
        /// <summary>
        /// Static and instance, public and private, so one mask reaches private fields such as
        /// s_IsRegist and the compiler-backed event fields alike.
        /// </summary>
        const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// A new GUID per test instance, so no two runs share a folder.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "push-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Both OnLog and TuneLog lock the list before touching it.
        /// </summary>
        readonly List<string> m_Log = new List<string>();

        public PushTests()
        {
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, Path.Combine(m_Dir, f));
            // A fresh process: no push handlers registered yet.
            typeof(AndroidPush).GetField("s_IsRegist", Any).SetValue(null, false);
            // Nulling the backing fields drops every handler subscribed earlier, so the
            // single-handler checks in the second test count only this boot's registration.
            typeof(FirebaseMessaging).GetField("TokenReceived", Any).SetValue(null, null);
            typeof(FirebaseMessaging).GetField("MessageReceived", Any).SetValue(null, null);
            // Subscribed before FrameDriver starts so that lines logged during boot, such as
            // Tune.Init, are captured.
            Application.logMessageReceived += OnLog;
            FrameDriver.Start();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            MenuRig.Reset();
            // Put back to real-time pacing for the next test in the collection.
            FrameDriver.PaceRealTime = true;
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, null);
            // Recursive delete removes everything the game wrote under the four folders.
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        void OnLog(string text, string stack, LogType type)
        {
            lock (m_Log) m_Log.Add(text);
        }

        List<string> TuneLog()
        {
            // FindAll returns a new list, so a test can index the result while logging goes on.
            lock (m_Log) return m_Log.FindAll(l => l.StartsWith("Tune."));
        }

        /// <summary>
        /// Reads the event's backing delegate and invokes it with a null sender; when nothing is
        /// subscribed the field is null and the call does nothing.
        /// </summary>
        static void Raise(string name, EventArgs args)
        {
            ((Delegate)typeof(FirebaseMessaging).GetField(name, Any).GetValue(null))?.DynamicInvoke(null, args);
        }

        static void PushData(string key, string value)
        {
            // One key/value pair in the message's Data; the chat handler reads only the "chat"
            // key.
            Raise("MessageReceived", new MessageReceivedEventArgs(new FirebaseMessage { Data = new Dictionary<string, string> { { key, value } } }));
        }

        [Fact]
        public void TheDeviceTokenAndAPushedChatMessageReachTheGame()
        {
            // One Step lets the manager start registration, so the status is Registering before
            // any token arrives.
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            FrameDriver.Step();
            BasePush push = NativeCommunicationManager.Instance.Push;
            Assert.Equal(BasePush.eStatus.Registering, push.Status);

            // Raising the token event must both set Success and store the token string.
            Raise("TokenReceived", new TokenReceivedEventArgs("fcm-token-1"));
            Assert.Equal(BasePush.eStatus.Success, push.Status);
            Assert.Equal("fcm-token-1", push.DeviceToken);

            // A chat screen listening, as BaseChatMenu sets it.
            var got = new List<ChatData>();
            NativeCommunicationManager.Instance.SetRecieveChatDataDelegate(got.Add);
            // The JSON uses single quotes, and the name and message both contain colons, which
            // must reach the ChatData intact.
            PushData("chat", "{'chatGroupId':7,'userId':9,'name':'A:B','kind':1,'message':'see you at 10:30','chatId':55}");
            Assert.Single(got);
            Assert.Equal(55UL, got[0].ChatId);
            Assert.Equal("see you at 10:30", got[0].Message);
            Assert.Equal("A:B", got[0].Name);

            // A non-chat key, a message with no data, and a chat push after the delegate is
            // cleared each leave got at its single entry.
            PushData("news", "{'chatId':56}");                                    // other keys are not chat
            Raise("MessageReceived", new MessageReceivedEventArgs(new FirebaseMessage()));
            NativeCommunicationManager.Instance.ClearRecieveChatDataDelegate();
            PushData("chat", "{'chatId':57}");
            Assert.Single(got);
        }

        [Fact]
        public void TheHandlersAreAttachedOnceAndATitleRestartKeepsThem()
        {
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            FrameDriver.Step();
            BasePush push = NativeCommunicationManager.Instance.Push;
            // Calling Regist again must not subscribe a second time; each invocation list below
            // holds exactly one handler only because the constructor emptied both fields.
            push.Regist();                                                         // TitleMenu registers again
            Assert.Single(((Delegate)typeof(FirebaseMessaging).GetField("TokenReceived", Any).GetValue(null)).GetInvocationList());
            Assert.Single(((Delegate)typeof(FirebaseMessaging).GetField("MessageReceived", Any).GetValue(null)).GetInvocationList());
            // A failure after success sets Failed and clears the token to an empty string.
            push.OnFailedGetDeviceToken("no service");
            Assert.Equal(BasePush.eStatus.Failed, push.Status);
            Assert.Equal(string.Empty, push.DeviceToken);
        }

        // The app's pause and resume reach NativeCommunicationManager's activity listener through the device's
        // activity: the running-task count it keeps in the app's preferences goes 1 (the start), 0, 1.
        [Fact]
        public void PauseAndResumeReachTheActivityListener()
        {
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            FrameDriver.Step();
            // The taskRunning preference reads 1 after start, 0 after pause and 1 after resume.
            Assert.Equal(1, TaskRunning());
            FrameDriver.Pause(true);
            Assert.Equal(0, TaskRunning());
            FrameDriver.Pause(false);
            Assert.Equal(1, TaskRunning());
        }

        static int TaskRunning()
        {
            // Reads key "taskRunning" from the preferences through the application context,
            // defaulting to 0 when the key is absent.
            var context = AndroidActivity.current.Call<AndroidJavaObject>("getApplicationContext");
            return new AndroidJavaClass("jp.beldarel.lib.util.PreferenceUtil").CallStatic<AndroidJavaObject>("getInstance", context).Call<int>("getValue", "taskRunning", 0);
        }

        [Fact]
        public void AnalyticsCountSessionsOnStartAndResumeAndTheEventsTheServerAndShopReport()
        {
            int invite10 = 1;
            // The reply closure reads invite10 at each call, so setting it to 0 later changes the
            // second reply.
            using (var server = new LocalGameServer(c => new Dictionary<string, object> { { "invite10Flag", invite10 } }))
            {
                new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
                Program.LogView();
                FrameDriver.Step();
                // Boot writes exactly two lines: the init, then one session measurement.
                Assert.Equal(new[] { "Tune.Init advertiserId=YOUR_TUNE_ADVERTISER_ID", "Tune.MeasureSession" }, TuneLog());

                FrameDriver.Pause(true);
                // Pausing measures nothing; only the resume adds the second session at index 2.
                Assert.Equal(2, TuneLog().Count);
                FrameDriver.Pause(false);
                Assert.Equal("Tune.MeasureSession", TuneLog()[2]);

                // The invitation API cannot start until the server URL is known; up to 300 frames
                // are allowed. The player set next gives it a current user.
                Assert.True(FrameDriver.RunUntil(() => LineConnectManager.GameServerUrl() != null, 300));
                typeof(PlayerManager).GetField("mMyData", Any).SetValue(PlayerManager.Instance, new MyUserData(100000123UL));
                bool done = false;
                new NetworkAPI_LineInvitation().Run("line-friend", a => done = true, a => done = true);
                Assert.True(FrameDriver.RunUntil(() => done, 300));
                Assert.Equal("user/invitationMessage", server.Calls[0].Path);
                // An invite10Flag of 1 in the reply logs invite_10 as the fourth line; with the
                // flag at 0 the second invitation adds nothing and the count stays 4.
                Assert.Equal("Tune.MeasureEvent invite_10", TuneLog()[3]);

                invite10 = 0;
                done = false;
                new NetworkAPI_LineInvitation().Run("line-friend", a => done = true, a => done = true);
                Assert.True(FrameDriver.RunUntil(() => done, 300));
                Assert.Equal(4, TuneLog().Count);

                // One purchase logs two events in order: the purchase with revenue and currency,
                // then pay_user, taking the count from 4 to 6.
                TuneManager.PostTunePurchaseAndPayUser(120.0, "JPY");
                Assert.Equal(6, TuneLog().Count);
                Assert.Equal("Tune.MeasureEvent purchase revenue=120 JPY", TuneLog()[4]);
                Assert.Equal("Tune.MeasureEvent pay_user", TuneLog()[5]);
            }
        }
    }
}
