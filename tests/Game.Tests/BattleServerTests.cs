/*
 * Runs a two-team normal battle on the server-side GameCtrl and checks the events it puts out in
 * order: team 100002's attack on 100001 yields one ACTIVATED_COMMAND and a COMMAND_RESULT whose
 * damage matches the target's HP loss. Team 100001's own command 2 on itself then yields a result
 * carrying a SHIELD effect. The battle then runs on to both goals, in rank order, with no FATAL or
 * ERROR log lines.
 */
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.NormalBattle;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>
    /// GameParameters is one static instance per process, so tests in this collection run one at a
    /// time.
    /// </summary>
    [Collection("battle")]
    public class BattleServerTests
    {
        readonly ITestOutputHelper output;
        public BattleServerTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void NormalBattleOnTheServerSendsResultEffectAndGoal()
        {
            var s = new NormalServer();
            BattleRig.Start(s, true);
            Assert.Equal(0, s.SetQuestData(BattleRig.Quest( // 005's BattleManager takes anything but 0 as failure
                BattleRig.Team(1, 100001, CommandID.NORMAL_ATTACK, CommandID.SHIELD), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK))));
            s.ChangeState(GameCtrlState.IDLE);
            // Commands are only sent once every team has reached PLAY_QUEST.
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            BattleRig.Frames(s, 100);
            // Puts the attacker 2 behind its target, closing the gap a joining team starts at.
            BattleRig.SideBySide(s, 100002, 100001);
            var target = s.GetTeam(100001);
            int hpBefore = target.CurrentHP;

            // Command number 1 from team 100002, aimed at team 100001.
            s.SetMessage(BattleRig.UseCommand(100002, 1, 100001));
            BattleRig.Until(s, () => s.Out.Any(e => e.Code == EventCode.COMMAND_RESULT));

            // Single also proves the attack was activated exactly once.
            var activated = s.Out.Single(e => e.Code == EventCode.ACTIVATED_COMMAND);
            var result = new EventCommandResult();
            Assert.True(result.TryDeserialize(s.Out.Single(e => e.Code == EventCode.COMMAND_RESULT).Data));
            var hit = result.commandResultData.receiveTeamInfoList.Single();
            int damage = hit.GetDamageInfoAll().damage;
            output.WriteLine("activated {0} at frame {1}; result {2}: team {3} damage {4}, effects [{5}]; hp {6} -> {7}",
                activated.TeamId, activated.Frame, result.commandId, hit.teamId, damage,
                string.Join(",", hit.addEffectList.Select(x => x.effectId)), hpBefore, target.CurrentHP);
            Assert.Equal(100002UL, activated.TeamId);
            Assert.Equal(100001UL, hit.teamId);
            Assert.True(damage > 0);
            // The reported damage is what the server's own team state lost.
            Assert.Equal(hpBefore - damage, target.CurrentHP);
            // Team 100001 aims its second command at itself; the wait counts results because the
            // first one is already in the log.
            s.SetMessage(BattleRig.UseCommand(100001, 2, 100001));
            BattleRig.Until(s, () => s.Out.Count(e => e.Code == EventCode.COMMAND_RESULT) == 2);
            var shield = new EventCommandResult();
            Assert.True(shield.TryDeserialize(s.Out.Last(e => e.Code == EventCode.COMMAND_RESULT).Data));
            foreach (var ti in shield.commandResultData.receiveTeamInfoList) output.WriteLine("shield {0} -> team {1} effects [{2}]", shield.commandId, ti.teamId, string.Join(",", ti.addEffectList.Select(x => x.effectId + "/" + x.effectGroupId)));
            Assert.Contains(shield.commandResultData.receiveTeamInfoList, ti => ti.teamId == 100001 && ti.addEffectList.Any(x => x.effectGroupId == EffectGroupID.SHIELD));

            // Reaching the goal takes far more frames than a command, hence the cap of 40000
            // instead of the default 5000.
            BattleRig.Until(s, () => s.Out.AllGoal > 0, 40000);
            var goals = s.Out.Where(e => e.Code == EventCode.GOAL).Select(e => { var g = new EventGoal(); g.TryDeserialize(e.Data); return g; }).ToList();
            foreach (var g in goals) output.WriteLine("goal team {0} rank {1}", g.teamId, g.rank);
            // GOAL events come out in finishing order, ranks 1 then 2.
            Assert.Equal(new[] { 1, 2 }, goals.Select(g => g.rank));
            Assert.All(s.TeamCtrlArray, t => Assert.Equal(TeamState.GOAL, t.MyState));
            Assert.DoesNotContain(s.Out.Lines, l => l.StartsWith("FATAL") || l.StartsWith("ERROR"));
        }
    }
}
