/*
 * Checks single battle rules on a NormalServer with two teams: damage, shields and their timing,
 * thorn armor, sword breaker, dragon shout, attack reach, retire and ranking, and every failure
 * SetQuestData reports. It then checks that short buffers fail to deserialize and that a team sync
 * round-trips byte for byte. Hit and Use build the common setup: set the quest, go to IDLE, wait
 * for PLAY_QUEST, run 200 more frames, place the teams and queue the command. Damage reads the
 * total damage from the last normal attack result among the server's sent events.
 */
using System;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.RequestEvent;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>The rules a battle rests on: damage, effects, hit areas, goal and retire, quest setup.</summary>
    [Collection("battle")]
    public class BattleRuleTests
    {
        readonly ITestOutputHelper output;
        public BattleRuleTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>Team 100001 (optionally shielded) is hit by team 100002's normal attack from the given distance.</summary>
        static NormalServer Hit(byte level = 10, float atk = 100, bool shield = false, double gap = 2, AbilityID ability = 0)
        {
            var s = new NormalServer();
            BattleRig.Start(s, true);
            var attacker = BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK);
            attacker.playerInstanceArray[0].level = level;
            attacker.playerInstanceArray[0].atk = atk;
            var target = BattleRig.Team(1, 100001, CommandID.SHIELD);
            // An ability id of 0 means none; otherwise the target's first ability slot gets number
            // 1 and that id, and is added to its ability list.
            if (ability != 0)
            {
                var a = target.playerInstanceArray[0].abilityInstanceArray[0];
                a.abilityNumber = 1; a.abilityId = ability;
                target.playerInstanceArray[0].abilityDataArray.Add(a);
            }
            s.SetQuestData(BattleRig.Quest(target, attacker));
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            // 200 more frames let the joining team land before positions are set.
            BattleRig.Frames(s, 200);
            // Puts the attacker gap units behind the target along X; at 2 the attack lands, at 6
            // it does not.
            s.GetTeam(100002).mVehicle.mPosition.X = s.GetTeam(100001).mVehicle.mPosition.X - gap;
            if (shield)
            {
                // The target shields itself, and the helper waits up to 100 frames for the shield
                // group to be on it.
                s.SetMessage(BattleRig.UseCommand(100001, 1, 100001));
                BattleRig.Until(s, () => s.IsEffectGroup(s.GetTeam(100001), EffectGroupID.SHIELD), 100);
            }
            s.SetMessage(BattleRig.UseCommand(100002, 1, 100001));
            // Waits up to 200 frames for a COMMAND_RESULT whose four bytes at offset 4 hold
            // NORMAL_ATTACK's id.
            BattleRig.Until(s, () => s.Out.Any(e => e.Code == EventCode.COMMAND_RESULT && BitConverter.ToUInt32(e.Data, 4) == (uint)CommandID.NORMAL_ATTACK), 200);
            return s;
        }

        /// <summary>
        /// Reads a sent event as a command result; for a normal attack it gives the first
        /// receiver's total damage, and for any other command null.
        /// </summary>
        static ResultDamageInfo Damage(Sent e)
        {
            var r = new EventCommandResult();
            r.TryDeserialize(e.Data);
            return r.commandId == CommandID.NORMAL_ATTACK ? r.commandResultData.receiveTeamInfoList.FirstOrDefault()?.GetDamageInfoAll() : null;
        }

        /// <summary>
        /// The last normal attack damage the server sent, or null if none has gone out; tests poll
        /// this to wait for a hit.
        /// </summary>
        static ResultDamageInfo Damage(NormalServer s) { return s.Out.Select(Damage).LastOrDefault(d => d != null); }

        /// <summary>
        /// Attack power 300 deals the same damage as 100, while level 30 deals more. Unshielded
        /// damage comes straight off 1500 HP. A shield cuts damage to at least 1 but below the
        /// plain hit, sets the SHIELD effect bit and counts one successful shield.
        /// </summary>
        [Fact]
        public void NormalAttackDamageFollowsLevelNotAttackAndAShieldCutsIt()
        {
            var plain = Hit();
            var strong = Hit(atk: 300);
            var higher = Hit(level: 30);
            var shielded = Hit(shield: true);
            output.WriteLine("lv10 atk100 {0}, lv10 atk300 {1}, lv30 {2}, shielded {3} (bits {4})",
                Damage(plain).damage, Damage(strong).damage, Damage(higher).damage, Damage(shielded).damage, Damage(shielded).effectBitArray);
            Assert.Equal(Damage(plain).damage, Damage(strong).damage);
            Assert.True(Damage(higher).damage > Damage(plain).damage);
            Assert.Equal(1500 - Damage(plain).damage, plain.GetTeam(100001).CurrentHP);
            // The attacker is recorded as the team that dealt the most damage.
            Assert.Equal(plain.GetTeam(100002), plain.MaxDamageTeam);
            Assert.InRange(Damage(shielded).damage, 1, Damage(plain).damage - 1);
            Assert.Equal((ulong)EffectBitFlg.SHIELD, Damage(shielded).effectBitArray & (ulong)EffectBitFlg.SHIELD);
            Assert.Equal(1, shielded.GetTeam(100001).ActionCountArray[(int)ActionId.SUCCESS_SHIELD_COUNT]);
            Assert.Equal(0, plain.GetTeam(100001).ActionCountArray[(int)ActionId.SUCCESS_SHIELD_COUNT]);
            Assert.Equal(shielded.GetTeam(100001), shielded.LargestShieldTeam);
            // With no shield used, no team is the largest shield team.
            Assert.Null(plain.LargestShieldTeam);
        }

        [Fact]
        public void ThornArmorHitsTheAttackerForATenthOfTheDamageDealt()
        {
            // The target carries the ability that reflects a tenth of attack damage back to the
            // attacker.
            var s = Hit(ability: AbilityID.USE_ENEMY_ATTACK_DAMAGE_10RATE_REVERSE);
            var r = new EventCommandResult();
            Assert.True(r.TryDeserialize(s.Out.Last(e => e.Code == EventCode.COMMAND_RESULT).Data));
            // Damage to 100001 from 100002, and the damage back to 100002 from 100001, both come
            // from the same result event.
            int dealt = r.commandResultData.receiveTeamInfoList.Single(t => t.teamId == 100001).GetDamageInfo(100002).damage;
            int back = r.commandResultData.receiveTeamInfoList.Single(t => t.teamId == 100002).GetDamageInfo(100001).damage;
            output.WriteLine("dealt {0}, thorns {1}; attacker hp {2}", dealt, back, s.GetTeam(100002).CurrentHP);
            Assert.True(dealt >= 10);
            // The reflected share is truncated: dealt 57 gives (int)(5.7) = 5, and requiring dealt
            // >= 10 keeps it above zero.
            Assert.Equal((int)(dealt * 0.1f), back);
            // The attacker also starts at 1500 HP, so its HP shows exactly the reflected damage.
            Assert.Equal(1500 - back, s.GetTeam(100002).CurrentHP);
        }

        [Fact]
        public void ShieldEffectEndsAfterItsMasterTime()
        {
            var s = Hit(shield: true);
            var team = s.GetTeam(100001);
            var effect = team.mCommonEffectList.Single(e => e.mEffectGroupId == EffectGroupID.SHIELD);
            // The shield's duration comes from the master data for the effect actually applied.
            int ms = MstEffectData.Instance.GetData(EffectGroupID.SHIELD, effect.mEffectId).EffectTime;
            output.WriteLine("shield {0} lasts {1} ms", effect.mEffectId, ms);
            Assert.True(ms > 0);
            // Runs ms / 11 + 10 frames, for example 282 frames for 3000 ms; the shield must be
            // gone by then.
            BattleRig.Frames(s, ms / 11 + 10);
            Assert.False(s.IsEffectGroup(team, EffectGroupID.SHIELD));
        }

        [Fact]
        public void AShieldBreakLiftsTheShieldItHits()
        {
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(BattleRig.Quest(BattleRig.Team(1, 100001, CommandID.SHIELD), BattleRig.Team(2, 100002, CommandID.SHIELD_BREAK)));
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            BattleRig.Frames(s, 200); // the joining team lands
            s.SetMessage(BattleRig.UseCommand(100001, 1, 100001));
            BattleRig.Until(s, () => s.IsEffectGroup(s.GetTeam(100001), EffectGroupID.SHIELD), 100);
            var shield = s.GetTeam(100001).mCommonEffectList.Single(e => e.mEffectGroupId == EffectGroupID.SHIELD);
            // The breaker is placed beside the shielded team before it uses its SHIELD_BREAK.
            BattleRig.SideBySide(s, 100002, 100001);
            s.SetMessage(BattleRig.UseCommand(100002, 1, 100001));
            int left = 0; // the shield's time left on the last frame it stood
            BattleRig.Until(s, () =>
            {
                // Updated on every frame the shield still stands, so left ends as the time
                // remaining just before the break.
                if (s.IsEffectGroup(s.GetTeam(100001), EffectGroupID.SHIELD)) left = shield.CountdownMs;
                return s.Out.Any(e => e.Code == EventCode.COMMAND_RESULT && BitConverter.ToUInt32(e.Data, 4) == (uint)CommandID.SHIELD_BREAK);
            }, 100);
            output.WriteLine("shield had {0} ms left when broken; shield up after: {1}", left, s.IsEffectGroup(s.GetTeam(100001), EffectGroupID.SHIELD));
            // At least 200 ms were left, so the break removed the shield rather than the shield
            // running out.
            Assert.InRange(left, 200, int.MaxValue);
            Assert.False(s.IsEffectGroup(s.GetTeam(100001), EffectGroupID.SHIELD));
        }

        /// <summary>Team 100001 uses its command on team 100002 (armed with a normal attack) from just behind it.</summary>
        static NormalServer Use(CommandID command)
        {
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(BattleRig.Quest(BattleRig.Team(1, 100001, command), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK)));
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            BattleRig.Frames(s, 200);
            // Team 100001 is placed beside 100002 so that the command reaches it.
            BattleRig.SideBySide(s, 100001, 100002);
            // The command is only queued; callers run the frames and wait for its effect.
            s.SetMessage(BattleRig.UseCommand(100001, 1, 100002));
            return s;
        }

        [Fact]
        public void ASwordBreakerLeavesTheTeamItHitsANormalAttackOfOne()
        {
            var s = Use(CommandID.MINOTAUR_SWORD_BREAKER);
            // Once the sword breaker effect is on 100002, 100002 moves beside 100001 and attacks
            // back.
            BattleRig.Until(s, () => s.IsEffectGroup(s.GetTeam(100002), EffectGroupID.SWORD_BREAKER), 100);
            BattleRig.SideBySide(s, 100002, 100001);
            s.SetMessage(BattleRig.UseCommand(100002, 1, 100001));
            BattleRig.Until(s, () => Damage(s) != null, 100);
            output.WriteLine("broken sword hits for {0}", Damage(s).damage);
            // The broken sword's normal attack deals exactly 1.
            Assert.Equal(1, Damage(s).damage);
        }

        [Fact]
        public void ADragonShoutAreaBlowsTheTeamInIt()
        {
            var s = Use(CommandID.DRAGOON_DRAGON_SHOUT);
            // Waits for the dragon shout to put a move effect on 100002; any FATAL line logged
            // along the way is printed and fails the test.
            BattleRig.Until(s, () => s.GetTeam(100002).mMoveEffectList.Any(e => e.mEffectGroupId == EffectGroupID.DRAGON_SHOUT), 100);
            output.WriteLine(string.Join("\n", s.Out.Lines.Where(l => l.StartsWith("FATAL")).Distinct()));
            Assert.DoesNotContain(s.Out.Lines, l => l.StartsWith("FATAL"));
        }

        [Fact]
        public void NormalAttackReachesANeighbourButNotATeamSixAway()
        {
            var near = Hit(gap: 2);
            var far = Hit(gap: 6);
            output.WriteLine("gap 2: hp {0}; gap 6: hp {1}, receivers {2}", near.GetTeam(100001).CurrentHP, far.GetTeam(100001).CurrentHP, Damage(far)?.damage);
            Assert.True(near.GetTeam(100001).CurrentHP < 1500);
            // The far target's HP stays at the full 1500.
            Assert.Equal(1500, far.GetTeam(100001).CurrentHP);
        }

        [Fact]
        public void ARetiredTeamStopsCountingAndTheOtherTakesFirstPlace()
        {
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(BattleRig.Quest(BattleRig.Team(1, 100001), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK)));
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            // The retire is applied directly, not through a message; the team enters RETIRE and
            // its retire count becomes 1.
            s.RetireTeam(new EventRetire { teamId = 100002 }, false);
            Assert.Equal(TeamState.RETIRE, s.GetTeam(100002).MyState);
            Assert.Equal(1, s.GetTeam(100002).ActionCountArray[(int)ActionId.RETIRE_COUNT]);
            // A command queued by the retired team is never activated.
            s.SetMessage(BattleRig.UseCommand(100002, 1, 100001));
            BattleRig.Frames(s, 100);
            Assert.DoesNotContain(s.Out, e => e.Code == EventCode.ACTIVATED_COMMAND);
            // Waits up to 10000 frames for a goal, then runs 2000 more frames so any second goal
            // would show up.
            BattleRig.Until(s, () => s.Out.Any(e => e.Code == EventCode.GOAL), 10000);
            BattleRig.Frames(s, 2000);
            output.WriteLine("goals: {0}; rank 1 = {1}", string.Join(",", s.Out.Where(e => e.Code == EventCode.GOAL).Select(e => e.TeamId)), s.GetTeamFromRank(1)?.TeamId);
            // Only 100001 reaches the goal and ranks first; no team holds rank 2.
            Assert.Equal(new[] { 100001UL }, s.Out.Where(e => e.Code == EventCode.GOAL).Select(e => e.TeamId));
            Assert.Equal(s.GetTeam(100001), s.GetTeamFromRank(1));
            Assert.Null(s.GetTeamFromRank(2));
        }

        /// <summary>
        /// Serves whatever course text a test sets, including null.
        /// </summary>
        class NoCourse : NormalServer
        {
            public string Course;
            protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return Course; }
        }

        [Fact]
        public void SetQuestDataReportsEachFailure()
        {
            var quest = BattleRig.Quest(BattleRig.Team(1, 100001));
            // Starts a fresh server for each case, so earlier quest data never carries over.
            int Try(string course, byte[] data)
            {
                var s = new NoCourse { Course = course };
                BattleRig.Start(s, true);
                return s.SetQuestData(data);
            }
            // The rig's course with every row that mentions partsId 107 removed; dungeon setup is
            // expected to fail on it.
            string noGoal = string.Join("<br>", BattleRig.Course().Split("<br>").Where(row => !row.Contains("\"partsId\":107")));
            var ok = new NoCourse { Course = BattleRig.Course() };
            BattleRig.Start(ok, true);
            Assert.Equal((int)SetError.SETQUEST_SUCCESS, ok.SetQuestData(quest));
            // Setting quest data a second time on the same server reports SETQUEST_CREATED.
            Assert.Equal((int)SetError.SETQUEST_CREATED, ok.SetQuestData(quest));
            Assert.Equal((int)SetError.SETQUEST_NOT_EXIST_DUNGEONFILEDATA, Try(null, quest));
            Assert.Equal((int)SetError.SETQUEST_FAILED_DUNGEONSETUP, Try(noGoal, quest));
            // Only the first six bytes of the quest are passed: the course loads, but the data
            // cannot be read.
            Assert.Equal((int)SetError.SETQUEST_NOT_DESERIALIZE, Try(BattleRig.Course(), quest.Take(6).ToArray()));
            // Two teams share id 100001, which fails team setup.
            Assert.Equal((int)SetError.SETQUEST_FAILED_TEAMSETUP, Try(BattleRig.Course(), BattleRig.Quest(BattleRig.Team(1, 100001), BattleRig.Team(2, 100001))));
        }

        /// <summary>
        /// Each buffer is shorter than a full part; out ok turns false or TryDeserialize returns
        /// false, and nothing throws.
        /// </summary>
        [Fact]
        public void CutShortPartsReportFailureInsteadOfThrowing()
        {
            bool ok;
            new ResultVectorData().Deserialize(new byte[12], 0, out ok); // position, no hit count
            Assert.False(ok);
            new ResultVectorData().Deserialize(new byte[4], 0, out ok);
            Assert.False(ok);
            new ResultHitData().Deserialize(new byte[0], 0, out ok);
            Assert.False(ok);
            new ResultTeamInfo().Deserialize(new byte[13], 0, out ok); // team, hp, no damage list, no effect count
            Assert.False(ok);
            Assert.False(new SendChangePlaymode().TryDeserialize(new byte[0]));
            Assert.False(new ParalysisData().TryDeserialize(new byte[0]));
        }

        [Fact]
        public void SyncPartsReadBackWholeThroughTheBaseSerializer()
        {
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(BattleRig.Quest(BattleRig.Team(1, 100001, CommandID.NORMAL_ATTACK)));
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.GetTeam(100001).MyState == TeamState.PLAY_QUEST);
            BattleRig.Frames(s, 50);
            // The team's sync event as built for sending, held through the base serializer type.
            ASClientOperations.CommunicationSerializer sent = s.GetTeam(100001).GetEventTeamSync(true);
            var bytes = sent.Serialize();
            var back = new EventTeamSync();
            Assert.True(back.TryDeserialize(bytes));
            // Serializing the read-back copy gives the same bytes, so the round trip loses
            // nothing.
            Assert.Equal(bytes, back.Serialize());
            Assert.Equal(s.GetTeam(100001).mVehicle.mPosition.X, back.vehicleSync.position.X);
            Assert.Equal(TeamState.PLAY_QUEST, back.teamState);
        }
    }
}
