/// <summary>
/// Adds the battle id, room type, replay version and raw replay bytes to the base battle data, each
/// set through a setter that returns this instance. The replay setters return ReplayBattleData but
/// the base ones return BaseBattleData, so a chain keeps the derived type only while replay setters
/// come first. The byte array is stored as the reference given.
/// </summary>
public class ReplayBattleData : BaseBattleData
{
    private ulong m_BattleId;
    private eBattleRoomType m_RoomType;
    private ushort m_ReplayVersion;
    private byte[] m_ReplayData;

    public ReplayBattleData() { }

    public ulong battleId { get { return this.m_BattleId; } }
    public eBattleRoomType roomType { get { return this.m_RoomType; } }
    public ushort replayVersion { get { return this.m_ReplayVersion; } }
    public byte[] replayData { get { return this.m_ReplayData; } }

    public ReplayBattleData SetBattleId(ulong battleId)
    {
        this.m_BattleId = battleId;
        return this;
    }

    public ReplayBattleData SetRoomType(eBattleRoomType roomType)
    {
        this.m_RoomType = roomType;
        return this;
    }

    public ReplayBattleData SetReplayVersion(ushort replayVersion)
    {
        this.m_ReplayVersion = replayVersion;
        return this;
    }

    public ReplayBattleData SetReplayData(byte[] replayData)
    {
        this.m_ReplayData = replayData;
        return this;
    }
}
