using ASBattleMasterData;
using Xunit;

namespace Game.Tests
{
    public class MasterDataTests
    {
        [Fact]
        public void RowsAreFoundAfterSetByTheNamesTheBattleCodeUses()
        {
            // Set ignores its argument; the battle code looks rows up by its own spellings
            Assert.True(MstCommandData.Instance.Set(null));
            Assert.True(MstEffectData.Instance.Set(null));
            Assert.True(MstCommandObjectData.Instance.Set(null));
            Assert.True(MstVehicleData.Instance.Set(null));

            // The row looked up by EXE_ATTACK carries NORMAL_ATTACK as its own id, so the lookup
            // key and the stored id need not match.
            MstCommandInfo cmd = MstCommandData.Instance.GetData(CommandID.EXE_ATTACK);
            Assert.Equal(CommandID.NORMAL_ATTACK, cmd.CommandId);
            Assert.Equal(CommandType.MELEE_ATTACK, cmd.CommandType);
            Assert.Equal(HitAreaType.ATTACK, cmd.HitAreaType);
            Assert.Equal(CreateAreaType.YOUR_TEAM_ONESIDE, cmd.CreateAreaType);
            Assert.Equal(5000, cmd.CoolTimeMs);
            // a command with no row comes back as the empty row, not an exception
            Assert.Equal(CommandID.NONE, MstCommandData.Instance.GetData(CommandID.CANCEL).CommandId);

            // The lookup uses the group EFG_200001, but the row found reports SHIELD as its group.
            MstEffectInfo eff = MstEffectData.Instance.GetData(EffectGroupID.EFG_200001, EffectID.EFFECT_100001);
            Assert.Equal(EffectGroupID.SHIELD, eff.EffectGroupId);
            Assert.Equal(EffectType.SHIELD, eff.EffectType);
            Assert.Equal(1000, eff.EffectTime);

            MstCommandObjectInfo obj = MstCommandObjectData.Instance.GetData(CommandObjectID.SONG_AREA);
            Assert.Equal(CommandObjectType.AREA_ENABLE_SERVER, obj.Type);
            // This is an exact float comparison with no precision, so the stored value must be
            // exactly the literal 11.2f.
            Assert.Equal(11.2f, obj.CollisionScaleX);
            Assert.Equal(1, obj.WaitCount);

            MstVehicleInfo veh = MstVehicleData.Instance.GetMstData(VehicleID.MOLE_RIDER);
            Assert.Equal(VehicleID.MOLE_RIDER, veh.VehicleId);
            Assert.Equal(1.75f, veh.CollisionOffsetY);
            Assert.Equal(4.9f, veh.HitScaleX);
        }
    }
}
