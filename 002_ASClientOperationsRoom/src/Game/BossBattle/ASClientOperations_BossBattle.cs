/*
 * Boss team setup data pairs a boss type and kind with the shared team set data; MOLE_RIDER is the
 * only BossType.
 */
namespace ASClientOperations.Room.Game.BossBattle
{
    /// <summary>
    /// ボス同期用：ボスチームのセットデータクラス
    /// </summary>
    public struct BossTeamSetData
    {
        public uint bossType;
        public uint bossKind;
        public ASClientOperations.Room.Game.Base.TeamSetData baseData;
    }

    public enum BossType : uint
    {
        MOLE_RIDER = 10001,  // モグラライダー
    }
}
