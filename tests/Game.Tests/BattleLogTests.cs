using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>
    /// In the battle collection, whose tests run one at a time because GameParameters is one static
    /// instance per process.
    /// </summary>
    [Collection("battle")]
    public class BattleLogTests
    {
        readonly ITestOutputHelper m_Out;
        public BattleLogTests(ITestOutputHelper output) { m_Out = output; }

        /// <summary>
        /// MyUser is MyTeam times ten, the same teamId * 10 rule that BattleRig.UseCommand uses for
        /// a team's user.
        /// </summary>
        const ulong MyTeam = 100001, MyUser = 1000010;

        /// <summary>The room server's record of team 100001's battle (quest, snapshot, then each frame and what went out).</summary>
        static byte[] Record(out uint start, out List<int> hp)
        {
            var quest = BattleRig.Quest(BattleRig.Team(1, MyTeam, CommandID.NORMAL_ATTACK), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK));
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(quest);
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            // Team 100002 is placed 2 behind MyTeam so that its attack can reach MyTeam from the
            // first frame.
            BattleRig.SideBySide(s, 100002, MyTeam);
            var rec = new TeamReplayDataCtrl();
            rec.Init();
            rec.Set();
            // The start frame is the server's total once every team plays the quest. It is the
            // recorder's base and is handed back through the out parameter, so the test can expect
            // Init to return it.
            start = rec.mStartUpdateCountTotal = s.UpdateCountTotal;
            rec.AddEventAndSerialize(new ReplayData { updateCount = start, sendType = SendType.MY_USER, teamId = MyTeam, userId = MyUser, opCode = EventOperationCode.EVENT, eventCode = EventCode.GET_QUEST_DATA, data = BattleRoomRig.Entry(EventCode.GET_QUEST_DATA, start, quest) });
            rec.AddEventSyncAllAndSerialize(new ReplayData { updateCount = start, sendType = SendType.MY_USER, teamId = MyTeam, userId = MyUser, opCode = EventOperationCode.EVENT, eventCode = EventCode.GAME_SYNC_ALL, data = BattleRoomRig.Entry(EventCode.GAME_SYNC_ALL, start, BattleRig.SyncAll(s)) });
            // Team 100002 uses command 1 on MyTeam, so MyTeam's HP should change during the
            // recording.
            s.SetMessage(BattleRig.UseCommand(100002, 1, MyTeam));
            // The loop runs 300 frames past the start. sent counts how many entries of s.Out are
            // already recorded, so each outgoing event is added once, after its frame's update
            // count.
            for (int sent = 0; s.UpdateCountTotal < start + 300; )
            {
                rec.AddUpdateCountAndSerialize((ushort)s.Update(1000, true));
                for (; sent < s.Out.Count; sent++)
                    rec.AddEventAndSerialize(new ReplayData { updateCount = s.Out[sent].Frame, sendType = SendType.ALL_USER, opCode = EventOperationCode.EVENT, eventCode = s.Out[sent].Code, data = BattleRig.Wire(s.Out[sent]) });
            }
            // HP is read after the last frame, in TeamCtrlArray order, which the client's list is
            // later compared against.
            hp = s.TeamCtrlArray.Select(t => t.CurrentHP).ToList();
            return rec.Serialize();
        }

        /// <summary>
        /// Battle ID 77 here matches the file name the first test serves and the ID the download is
        /// asked for.
        /// </summary>
        static ReplayBattleData Log(byte[] replay, ushort version)
        {
            // as BattleLogShowPopup hands it to the battle scene
            return (ReplayBattleData)new ReplayBattleData().SetBattleId(77).SetRoomType(eBattleRoomType.Normal).SetReplayVersion(version)
                .SetReplayData(replay).SetTeamId(MyTeam).SetUserId(MyUser).SetBattleKind(eBattleKind.NormalBattle);
        }

        // The battle log's replay is fetched (UserReplayDownload gives the folder, the file follows) and
        // BattleReplayManager plays it back over ReplayDataCtrl into a client controller: the same battle comes out.
        [Fact]
        public void ReplayFromTheBattleLogPlaysTheRecordedBattle()
        {
            // A fresh folder per run, made the persistent data path through the environment
            // variable, keeps runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "replay-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
            uint start;
            List<int> hp;
            byte[] recorded = Record(out start, out hp);
            LocalGameServer server = null;
            // server starts as null so the lambda can read server.Url once it exists. Only
            // user/replayDownload gets an answer, the folder URL, and every other call gets null.
            server = new LocalGameServer(call => call.Path == "user/replayDownload" ? new Dictionary<string, object> { { "url", server.Url + "/replay/" } } : null);
            // The file sits under the name PathConst gives battle 77, in the folder the reply
            // names.
            server.Files["/replay/" + PathConst.GetReplayFormat(77)] = recorded;
            try
            {
                BattleRoomRig.Common(dir);
                FrameDriver.Step(); // the popup is on screen: a frame has run
                var owner = new GameObject("BattleLogShowPopup").AddComponent<BattleLogShowPopup>();
                byte[] got = null;
                bool failed = false;
                new NetworkAPI_UserReplayDownload().Run(owner, 77, 3, bytes => got = bytes, () => failed = true);
                // Frames are pumped until either callback fires, with at most 300 frames.
                FrameDriver.RunUntil(() => got != null || failed, 300);
                Assert.False(failed);
                // Exactly one call may reach the server, and it must carry battle ID 77.
                var call = Assert.Single(server.Calls);
                Assert.Equal(77L, Convert.ToInt64(call.Params["battleId"]));
                Assert.Equal(recorded, got);

                var errors = new List<string>();
                var replay = new BattleReplayManager();
                replay.SetOnErrorListener(errors.Add);
                // Init returns the recording's start frame and reports no errors for a replay of
                // the current version.
                Assert.Equal(start, replay.Init(Log(got, GameParameters.Instance.GameCtrlReplayVersion)));
                Assert.Empty(errors);

                // as BattleManager's replay: quest data and snapshot past their 6-byte header, then each frame's events
                var c = new NormalClient();
                BattleRig.Start(c, false, replay: true);
                Assert.Equal((int)SetError.SETQUEST_SUCCESS, c.SetQuestData(replay.GetQuestData(MyTeam), (int)Header.ReadType.CodeAndTotalCount));
                c.ChangeState(GameCtrlState.IDLE);
                Assert.True(c.SyncAll(replay.GetSyncAllData(MyTeam), (int)Header.ReadType.CodeAndTotalCount));
                // The same 300 frames as the recording. A frame without recorded events gives
                // null, and the client then only updates with the replay's interval for that
                // frame.
                for (uint frame = start; frame < start + 300; frame++)
                {
                    var events = replay.GetEventData(frame, MyTeam, MyUser);
                    if (events != null)
                        foreach (var data in events[EventOperationCode.EVENT].Parameters.Values) BattleRig.Deliver(c, (byte[])data);
                    c.Update(replay.GetIntervalMs(frame, false), false);
                }
                m_Out.WriteLine("{0} bytes from {1}; hp live {2}, replay {3}", got.Length, start, string.Join(",", hp), string.Join(",", c.TeamCtrlArray.Select(t => t.CurrentHP)));
                // Equal HP lists show the client reached the same outcome from the replay alone.
                Assert.Equal(hp, c.TeamCtrlArray.Select(t => t.CurrentHP).ToList());
                Assert.NotEqual(1000 + 500, hp[0]); // the recorded attack hit
            }
            finally
            {
                // Cleanup undoes each piece of shared state: the server, the environment variable,
                // MenuRig's registrations and the temporary folder.
                server.Dispose();
                Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
                MenuRig.Reset();
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        // A battle log row wears the played frame and button once its replay has been watched, the
        // not-played ones before.
        [Theory]
        [InlineData(true, "info_Frame_FF822E", "btn_frame_FF822E")]
        [InlineData(false, "info_frame_DDC5A8", "button_type_07_BfFrame")]
        public void LogRowFrameFollowsWhetherItWasPlayed(bool played, string frame, string button)
        {
            try
            {
                var atlas = new UnityUI.AlphaSplitAtlas();
                // The atlas holds both the played and not-played sprites, so the row must pick
                // them by name.
                MenuRig.Set(atlas, "m_Sprites", new[] { "info_frame_DDC5A8", "info_Frame_FF822E", "button_type_07_BfFrame", "btn_frame_FF822E" }.Select(n => new Sprite { name = n }).ToArray());
                Func<UnityUI.AlphaSplitImage> image = () => MenuRig.Make<UnityUI.AlphaSplitImage>(i => MenuRig.Set(i, "m_Atlas", atlas));
                var item = MenuRig.Make<BattleLogListItem>(i =>
                {
                    SocialRig.Fill(i);
                    MenuRig.Set(i, "m_RootResults", new GameObject[0]);
                    MenuRig.Set(i, "m_ImgFrames", new[] { image() });
                    MenuRig.Set(i, "m_ImgButtonFrames", new[] { image() });
                });
                // A minimal log, battle 77 with room type 1 and no teams, is enough for the row to
                // initialize.
                var log = JsonUtility.FromJson<BattleLogData>("{\"battleId\":\"77\",\"roomType\":1,\"entryData\":{\"mapId\":1,\"entryTeamList\":[]}}");
                log.SetPlayStatus(played);
                item.Initialize(0, log, null, null, null, null, null);
                // Only the first frame image and the first button image are provided, so index 0
                // is the one the row sets.
                Assert.Equal(frame, ((UnityUI.AlphaSplitImage[])MenuRig.Get(item, "m_ImgFrames"))[0].CurrentSprite.name);
                Assert.Equal(button, ((UnityUI.AlphaSplitImage[])MenuRig.Get(item, "m_ImgButtonFrames"))[0].CurrentSprite.name);
            }
            finally { MenuRig.Reset(); }
        }

        // A replay of another version is refused before it is read; a broken one is refused when it is read.
        [Theory]
        [InlineData(true, "old replay")]
        [InlineData(false, "broken replay")]
        public void ReplayOfAnotherVersionOrBrokenIsRefused(bool otherVersion, string message)
        {
            // The folder is not created here, so the finally deletes it only if something under
            // the test made it.
            string dir = Path.Combine(Path.GetTempPath(), "replay-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
            try
            {
                BattleRoomRig.Common(dir);
                uint start;
                List<int> hp;
                byte[] recorded = Record(out start, out hp);
                ushort version = GameParameters.Instance.GameCtrlReplayVersion;
                // For another version the full recording is used, and the version passed in is
                // bumped by one. For a broken replay the last 3 bytes are cut and the current
                // version is kept.
                byte[] replayData = otherVersion ? recorded : recorded.Take(recorded.Length - 3).ToArray();
                var errors = new List<string>();
                var replay = new BattleReplayManager();
                replay.SetOnErrorListener(errors.Add);
                // A refused replay makes Init return 0, and errors must then hold exactly the one
                // expected message.
                Assert.Equal(0u, replay.Init(Log(replayData, otherVersion ? (ushort)(version + 1) : version)));
                Assert.Equal(new[] { message }, errors);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
                MenuRig.Reset();
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
