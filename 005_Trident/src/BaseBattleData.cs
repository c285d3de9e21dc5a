/// <summary>
/// Holds the team, user, map and battle kind that identify one battle, filled through setters that
/// each return this same instance so calls can be chained. Setting the map id also looks up that
/// map's tutorial tips kinds. Because these setters return BaseBattleData, a derived type's own
/// setters must come first in a chain.
/// </summary>
public abstract class BaseBattleData
{
    private ulong m_TeamId;
    private ulong m_UserId;
    private uint m_MapId;
    private int[] m_TipsKind;
    private eBattleKind m_BattleKind;

    protected BaseBattleData() { }

    public ulong teamId { get { return this.m_TeamId; } }
    public ulong userId { get { return this.m_UserId; } }
    public uint mapId { get { return this.m_MapId; } }
    public int[] tipsKind { get { return this.m_TipsKind; } }
    public eBattleKind battleKind { get { return this.m_BattleKind; } }


    public BaseBattleData SetTeamId(ulong teamId)
    {
        this.m_TeamId = teamId;
        return this;
    }

    public BaseBattleData SetUserId(ulong userId)
    {
        this.m_UserId = userId;
        return this;
    }

    public BaseBattleData SetMapId(uint mapId)
    {
        this.m_MapId = mapId;
        // If the map id has no entry, TryGetValue still writes the out value, so tipsKind holds
        // the lookup's default rather than keeping an earlier map's array.
        TorokkoConst.TUTORIAL_TIPS_KINDS.TryGetValue(this.m_MapId, out this.m_TipsKind);
        return this;
    }

    public BaseBattleData SetBattleKind(eBattleKind battleKind)
    {
        this.m_BattleKind = battleKind;
        return this;
    }
}
