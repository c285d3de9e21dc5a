using System;
using System.Linq;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.RequestEvent;
using Xunit;

namespace Game.Tests
{
    // GameParameters (IsServer among it) is one static instance per process: battle tests run one at a time.
    [CollectionDefinition("battle", DisableParallelization = true)]
    public class BattleCollection { }

    /// <summary>
    /// The tests' part around a GameCtrl: a player's command, waiting on a condition, placing teams, and what the
    /// client peer makes of an event. The room server's part (quest data, side, time, what goes out) is the room
    /// server stand-in's BattleRoom (stubs/RoomServer), reached through this class under the same names.
    /// </summary>
    public abstract class BattleRig : BattleRoom
    {
        /// <summary>A player's USE_COMMAND as the room server hands it on.</summary>
        public static OperationGameMessage UseCommand(ulong teamId, byte commandNumber, ulong targetTeamId)
        {
            var data = new SendCommand { commandNumber = commandNumber, userId = teamId * 10, targetTeamId = targetTeamId }.Serialize();
            return new OperationGameMessage(OperationGameCode.USE_COMMAND, data, teamId * 10, teamId);
        }

        public static void Until(GameCtrlBase ctrl, Func<bool> done, int max = 5000)
        {
            for (int i = 0; i < max && !done(); i++) Frames(ctrl, 1);
            Assert.True(done());
        }

        /// <summary>Setup: a joining team starts 17.6 behind the last one; put the attacker 2 behind its target.</summary>
        public static void SideBySide(GameCtrlBase ctrl, ulong attackerId, ulong targetId)
        {
            ctrl.GetTeam(attackerId).mVehicle.mPosition.X = ctrl.GetTeam(targetId).mVehicle.mPosition.X - 2;
        }

        /// <summary>The client peer's part: an event from the server (as BattleRoom.Wire puts it) becomes a message for the client's GameCtrl.</summary>
        public static void Deliver(GameCtrlBase client, byte[] wire)
        {
            var code = (EventCode)BitConverter.ToUInt16(wire, 0);
            var data = wire.Skip((int)Header.ReadType.CodeAndTotalCount).ToArray();
            switch (code)
            {
                case EventCode.ACTIVATED_COMMAND:
                    client.SetMessage(new OperationGameMessage(OperationGameCode.ACTIVATE_COMMAND, data.Skip(16).ToArray(), BitConverter.ToUInt64(data, 0), BitConverter.ToUInt64(data, 8)));
                    break;
                case EventCode.COMMAND_RESULT:
                    client.SetMessage(new OperationGameMessage(OperationGameCode.COMMAND_RESULT, data));
                    break;
                case EventCode.GOAL:
                    var goal = new EventGoal();
                    Assert.True(goal.TryDeserialize(data));
                    client.GoalTeam(goal);
                    break;
            }
        }
    }
}
