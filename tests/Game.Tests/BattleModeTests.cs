/*
 * Drives the tournament, tutorial, full-room, boss and guild boss controllers through BattleRig
 * and checks how each mode plays out. BossServer and GuildBossServer load the rig's course, load
 * dungeon data straight away, and record command results and log lines as text; the boss test
 * parses that text for the damage dealt. Every test follows the same order: Start, SetQuestData,
 * ChangeState to IDLE, then run frames, queue commands and assert on team state, sent events or
 * tutorial step. The tutorial room test also pushes the server's step into a BattleMenu to check
 * which buttons it forbids.
 */
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.BossBattle;
using ASClientOperations.Room.Game.GuildBossBattle;
using ASClientOperations.Room.RequestEvent;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    using eTutorialState = ASClientOperations.Room.Game.TutorialBattle.eTutorialState;
    /// <summary>
    /// Boss controller for tests: each command result becomes a line "result &lt;command&gt;
    /// &lt;team&gt;:&lt;damage&gt;,..." in Out, and each log becomes a "&lt;level&gt;
    /// &lt;message&gt;" line.
    /// </summary>
    public class BossServer : BossBattleGameCtrlServerBase
    {
        public readonly List<string> Out = new List<string>();
        protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRig.Course(); }
        /// <summary>
        /// Loads dungeon data inside the callback itself, so setup finishes without a separate
        /// loading step.
        /// </summary>
        protected override void CallbackSetCreateDungeon(Dungeon dungeon, string f, string b, string bg) { LoadingDungeonData(); }
        protected override void CallbackSendCommandResult(CommandID commandId, uint index, CommandResultBaseData data) { Out.Add("result " + commandId + " " + string.Join(",", data.receiveTeamInfoList.Select(t => t.teamId + ":" + t.GetDamageInfoAll().damage))); }
        public override void CallbackLog(LogLevel level, string message) { Out.Add(level + " " + message); }
    }

    /// <summary>
    /// Records the same way as BossServer, over the guild boss controller.
    /// </summary>
    public class GuildBossServer : GuildBossBattleGameCtrlServerBase
    {
        public readonly List<string> Out = new List<string>();
        protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRig.Course(); }
        protected override void CallbackSetCreateDungeon(Dungeon dungeon, string f, string b, string bg) { LoadingDungeonData(); }
        protected override void CallbackSendCommandResult(CommandID commandId, uint index, CommandResultBaseData data) { Out.Add("result " + commandId + " " + string.Join(",", data.receiveTeamInfoList.Select(t => t.teamId + ":" + t.GetDamageInfoAll().damage))); }
        public override void CallbackLog(LogLevel level, string message) { Out.Add(level + " " + message); }
    }

    /// <summary>
    /// Belongs to the "battle" collection, so xUnit never runs it in parallel with the other battle
    /// test classes.
    /// </summary>
    [Collection("battle")]
    public class BattleModeTests
    {
        readonly ITestOutputHelper output;
        public BattleModeTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>
        /// Summarises every team as id:state:hp for the test output.
        /// </summary>
        static string States(GameCtrlBase s) { return string.Join(" ", s.TeamCtrlArray.Select(t => t.TeamId + ":" + t.MyState + ":" + t.CurrentHP)); }

        /// <summary>
        /// Two teams each need one win. After one frame both stand by; after 1200 both play with no
        /// win yet; when 100002 retires, 100001 wins with a win count of one and a goal.
        /// </summary>
        [Fact]
        public void TournamentStartsFromStandbyAndTheLastPlayerStandingWins()
        {
            var s = new TournamentServer();
            var told = new List<string>();  // what 002 tells the room
            // Records the start and end notifications in arrival order; the end handler returns
            // true.
            s.delegateBattleStartNortify = () => told.Add("start");
            s.delegateBattleEndNotify = (isGoal, team) => { told.Add("end " + team.TeamId + " goal=" + isGoal); return true; };
            BattleRig.Start(s, true);
            var a = BattleRig.Team(2, 100001, CommandID.NORMAL_ATTACK); a.maxWinCount = 1;
            var b = BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK); b.maxWinCount = 1;
            s.SetQuestData(BattleRig.Quest(a, b));
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Frames(s, 1, false);
            Assert.All(s.TeamCtrlArray, t => Assert.Equal(TeamState.STANDBY, t.MyState));
            BattleRig.Frames(s, 1200, false);
            output.WriteLine("playing: {0} | {1}", States(s), string.Join(",", told));
            Assert.All(s.TeamCtrlArray, t => Assert.Equal(TeamState.PLAY_QUEST, t.MyState));
            // No win can go out while both teams are still playing.
            Assert.DoesNotContain(s.Out, e => e.Code == EventCode.BATTLE_WIN);

            s.RetireTeam(new EventRetire { teamId = 100002 }, false);
            // Two frames are enough for the retire to be processed and the win event to be sent.
            BattleRig.Frames(s, 2, false);
            var win = new EventBattleWin();
            // Exactly one BATTLE_WIN event was sent, and it deserializes.
            Assert.True(win.TryDeserialize(s.Out.Single(e => e.Code == EventCode.BATTLE_WIN).Data));
            output.WriteLine("after retire: {0} | {1}; win {2} count={3} goal={4}", States(s), string.Join(",", told), win.teamId, win.winCount, win.isGoal);
            Assert.Equal(TeamState.BATTLE_WIN, s.GetTeam(100001).MyState);
            Assert.Equal(new[] { "start", "end 100001 goal=True" }, told);
            Assert.Equal((100001UL, (byte)1, true), (win.teamId, win.winCount, win.isGoal));
        }

        /// <summary>
        /// From step 4_2_0, the tutorial ignores the player's first command and advances only on
        /// the second. The enemy answers with its shield about half a second later. The sub's
        /// attack then moves the step to 4_6_0, with one attack, one shield break and one enemy
        /// shield counted.
        /// </summary>
        [Fact]
        public void TutorialTakesOnlyTheStepsCommandAndTheEnemyAnswersOnCue()
        {
            var s = new TutorialServer();
            BattleRig.Start(s, true);
            s.mTutorialState = eTutorialState.STEP_4_2_0;
            var player = BattleRig.Team(1, 100001, CommandID.CID_ATK_02S, CommandID.CID_ATK_01S);
            // The second player instance is filled in by hand as a manual SUB under user 1000011,
            // with one command, CID_ATK_03S, numbered 1.
            var sub = player.playerInstanceArray[1]; // the SUB breaks the shield in step 4_5
            sub.no = 2; sub.userId = sub.uniqueUserId = 1000011; sub.playerType = PlayerType.SUB; sub.playmode = Playmode.MANUAL; sub.userName = "sub"; sub.hp = 500; sub.level = 10;
            var c = sub.commandInstanceArray[0]; c.commandNumber = c.dispNumber = 1; c.commandId = CommandID.CID_ATK_03S; c.useFlg = true; sub.commandInfoArray.Add(c);
            player.playerInfoArray.Add(sub);
            s.SetQuestData(BattleRig.Quest(player, BattleRig.Team(2, 10001, CommandID.CID_ATK_02S)));
            s.ChangeState(GameCtrlState.IDLE);
            // 1100 frames bring the teams into play before any command is sent.
            BattleRig.Frames(s, 1100, false);
            s.SetMessage(BattleRig.UseCommand(100001, 1, 10001));
            BattleRig.Frames(s, 100, false);
            // Command 1 is not the step's command, so nothing is sent and the step stays where it
            // was.
            Assert.Empty(s.Out);
            Assert.Equal(eTutorialState.STEP_4_2_0, s.TutorialState);

            s.SetMessage(BattleRig.UseCommand(100001, 2, 10001));
            // The frame the step's command went in, printed alongside the enemy's answer.
            uint asked = s.UpdateCountTotal;
            int ms = s.Update(1000, true); // the real time each frame takes: the tutorial's waits count it (frames stretch in slow play)
            Assert.Equal(eTutorialState.STEP_4_3_0, s.TutorialState);
            while (!s.Out.Any(e => e.TeamId == 10001) && ms < 5000) ms += s.Update(1000, true);
            var enemy = s.Out.Single(e => e.TeamId == 10001);
            var cmd = new SendCommand();
            Assert.True(cmd.TryDeserialize(enemy.Data));
            output.WriteLine("player's command at frame {0}; enemy {1} used its command {2} on {3} at frame {4}, {5} ms later; step {6}", asked, enemy.TeamId, cmd.commandNumber, cmd.targetTeamId, enemy.Frame, ms, s.TutorialState);
            Assert.Equal(1, cmd.commandNumber); // the enemy's CID_ATK_02S, its shield against the attack
            Assert.Equal(100001UL, cmd.targetTeamId);
            Assert.InRange(ms, 500, 600);

            // Waits up to 200 frames for the step in which the sub acts.
            BattleRig.Until(s, () => s.TutorialState == eTutorialState.STEP_4_5_0, 200);
            // The message is built by hand to send as the sub, user 1000011 of team 100001, using
            // its command 1 on the enemy.
            s.SetMessage(new OperationGameMessage(OperationGameCode.USE_COMMAND, new SendCommand { commandNumber = 1, userId = 1000011, targetTeamId = 10001 }.Serialize(), 1000011, 100001));
            BattleRig.Frames(s, 300, false);
            int[] mine = s.GetTeam(100001).ActionCountArray, enemys = s.GetTeam(10001).ActionCountArray;
            output.WriteLine("step {0}; player attacks {1}, shield breaks {2}; enemy shields {3}; {4}", s.TutorialState, mine[(int)ActionId.ATTACK_COUNT],
                mine[(int)ActionId.SHIELD_BREAK_COUNT], enemys[(int)ActionId.SHIELD_COUNT], string.Join(" | ", s.Out.Lines));
            Assert.Equal(eTutorialState.STEP_4_6_0, s.TutorialState);
            // Each of the three actions happened exactly once.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { mine[(int)ActionId.ATTACK_COUNT], mine[(int)ActionId.SHIELD_BREAK_COUNT], enemys[(int)ActionId.SHIELD_COUNT] });
            Assert.DoesNotContain(s.Out.Lines, l => l.StartsWith("FATAL"));
        }

        /// <summary>
        /// At step 1_1_0, putting the two teams side by side moves the tutorial to 1_2_0; cast to
        /// the menu's eTutorialState, that step makes the Attack button forbidden.
        /// </summary>
        [Fact]
        public void TutorialRoomsStepReachesItsBattleMenuStep()
        {
            try
            {
                var s = new TutorialServer();
                BattleRig.Start(s, true);
                s.mTutorialState = eTutorialState.STEP_1_1_0;
                s.SetQuestData(BattleRig.Quest(BattleRig.Team(1, 100001, CommandID.CID_ATK_01S), BattleRig.Team(2, 10001, CommandID.CID_ATK_02S)));
                s.ChangeState(GameCtrlState.IDLE);
                BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
                s.GetTeam(10001).mVehicle.mPosition.X = s.GetTeam(100001).mVehicle.mPosition.X; // side by side: the lesson's attack step
                BattleRig.Frames(s, 1, false);
                Assert.Equal(eTutorialState.STEP_1_2_0, s.TutorialState);

                // BattleManager.CtrlCallbackTutorialStateChanged hands the step on to the battle menu as 005's eTutorialState
                var button = MenuRig.Inactive<BattleCommandButton>("Attack");
                var menu = MenuRig.Inactive<BattleMenu>("BattleMenu");
                MenuRig.Set(menu, "m_TutorialUseButtonList", new List<BattleCommandButton> { button });
                // The server's steps are cast by value to the menu's enum and passed as the new
                // step, then the previous one.
                menu.SetTutorialStep((global::eTutorialState)s.TutorialState, (global::eTutorialState)eTutorialState.STEP_1_1_0);
                output.WriteLine("server step {0} -> menu step {1}; button forbidden {2}", s.TutorialState, (global::eTutorialState)s.TutorialState, MenuRig.Get(button, "m_Forbidden"));
                // The cast is by number, so this checks that this step's value means the player's
                // attack step in the menu's enum.
                Assert.Equal(global::eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_PlayCommand1, (global::eTutorialState)s.TutorialState);
                Assert.True((bool)MenuRig.Get(button, "m_Forbidden")); // the step's buttons wait for the prompt
            }
            finally { MenuRig.Reset(); }
        }

        [Fact]
        public void EveryStarterOfAFullRoomPlaysOnTheCourse()
        {
            // a room places up to four teams, each starter 17.6 behind the one before it
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(BattleRig.Quest(BattleRig.Team(1, 100001), BattleRig.Team(2, 100002), BattleRig.Team(3, 100003), BattleRig.Team(4, 100004)));
            s.ChangeState(GameCtrlState.IDLE);
            // 1200 frames are enough for all four starters to reach PLAY_QUEST from their
            // staggered start positions.
            BattleRig.Frames(s, 1200);
            output.WriteLine("{0}; start {1}", States(s), s.Dungeon.StartPosition);
            Assert.All(s.TeamCtrlArray, t => Assert.Equal(TeamState.PLAY_QUEST, t.MyState));
        }

        /// <summary>
        /// Same setup, one normal attack on the boss. A boss loses the damage from its HP and adds
        /// no battle points; a guild boss keeps its HP and the damage becomes battle points.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PlayersHitTheBossAndGuildBossDamageBecomesBattlePoints(bool guild)
        {
            GameCtrlBase s = guild ? new GuildBossServer() : new BossServer();
            BattleRig.Start(s, true);
            // Team 1 is made a MOLE_RIDER boss, both by boss type and by vehicle.
            var boss = BattleRig.Team(2, 1); boss.bossType = (uint)BossType.MOLE_RIDER; boss.vehicleInfo.vehicleId = VehicleID.MOLE_RIDER;
            s.SetQuestData(BattleRig.Quest(boss, BattleRig.Team(1, 100001, CommandID.NORMAL_ATTACK)));
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Frames(s, 1200, false);
            Assert.Equal(TeamType.BOSS, s.GetTeam(1).TeamType);
            int hp = s.GetTeam(1).CurrentHP;
            // Player 100001 is moved beside the boss so that the attack reaches it.
            BattleRig.SideBySide(s, 100001, 1);
            s.SetMessage(BattleRig.UseCommand(100001, 1, 1));
            BattleRig.Frames(s, 300, false);
            var outs = guild ? ((GuildBossServer)s).Out : ((BossServer)s).Out;
            string result = outs.Single(o => o.StartsWith("result"));
            // The damage is the number after "1:", boss team id 1, in the result line; for "result
            // NORMAL_ATTACK 1:120" it is 120.
            int damage = int.Parse(result.Substring(result.IndexOf("1:") + 2));
            output.WriteLine("{0}: {1}; boss hp {2} -> {3}, battle points {4}", guild ? "guild boss" : "boss", result, hp, s.GetTeam(1).CurrentHP, s.BattlePoint);
            Assert.True(damage > 0);
            Assert.Equal(guild ? hp : hp - damage, s.GetTeam(1).CurrentHP);
            Assert.Equal(guild ? damage : 0, s.BattlePoint);
        }
    }
}
