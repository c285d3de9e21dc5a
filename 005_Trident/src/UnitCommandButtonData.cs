/// <summary>
/// Record of one command slot: its id, special flag, lock flag and unlock rarity, all set together
/// by Initialize. In the parameter list, the special flag comes before the lock flag.
/// </summary>
public class UnitCommandButtonData
{
    public uint m_CommandId { get; private set; }
    public bool m_IsLock { get; private set; }
    public byte m_UnLockRarity { get; private set; }
    public bool m_IsSpecial { get; private set; }

    public void Initialize(uint _commandId, bool _isSpecial, bool _isLock, byte _unlockRarity)
    {
        m_CommandId = _commandId;
        m_IsLock = _isLock;
        m_UnLockRarity = _unlockRarity;
        m_IsSpecial = _isSpecial;
    }

}
