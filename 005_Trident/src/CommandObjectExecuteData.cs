/*
 * Carries the details of one command object execution, filled through setters that each return
 * this same instance for chaining. CommandObjectObserver.Execute finds the target object by the
 * reservation index, falls back to creating one from the command object id, and hands the whole
 * object to NotifyExecute.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

public class CommandObjectExecuteData
{
    private CommandObjectID m_CommandObjectId;
    /// <summary>
    /// Execute matches this against the reservation indexes each live object collected in Activate.
    /// </summary>
    private uint m_CommandObjectReservationIndex;
    private uint m_CommandObjectIndex;
    /// <summary>
    /// Where the execution happens; fields left unset keep their defaults, such as Vector3.zero
    /// here and 0 for the ids.
    /// </summary>
    private Vector3 m_Position;
    private ulong m_TeamId;
    private ulong m_UserId;
    /// <summary>
    /// Result payload forwarded as is with the rest of this object to NotifyExecute; null if never
    /// set.
    /// </summary>
    private CommandResultBaseData m_ResultData;
    
    public CommandObjectID commandObjectId { get { return this.m_CommandObjectId; } }
    public uint commandObjectReservationIndex { get { return this.m_CommandObjectReservationIndex; } }
    public uint commandObjectIndex { get { return this.m_CommandObjectIndex; } }
    public Vector3 position { get { return this.m_Position; } }
    public ulong teamId { get { return this.m_TeamId; } }
    public ulong userId { get { return this.m_UserId; } }
    public CommandResultBaseData resultData { get { return this.m_ResultData; } }

    public CommandObjectExecuteData()
    {
    }

    /// <summary>
    /// Each setter only assigns and returns this, so setters can be called in any order.
    /// </summary>
    public CommandObjectExecuteData SetCommandObjectId(CommandObjectID commandObjectId)
    {
        this.m_CommandObjectId = commandObjectId;
        return this;
    }
    
    public CommandObjectExecuteData SetCommandObjectReservationIndex(uint commandObjectReservationIndex)
    {
        this.m_CommandObjectReservationIndex = commandObjectReservationIndex;
        return this;
    }
    
    public CommandObjectExecuteData SetCommandObjectIndex(uint commandObjectIndex)
    {
        this.m_CommandObjectIndex = commandObjectIndex;
        return this;
    }
    
    public CommandObjectExecuteData SetPosition(Vector3 position)
    {
        this.m_Position = position;
        return this;
    }
    
    public CommandObjectExecuteData SetTeamId(ulong teamId)
    {
        this.m_TeamId = teamId;
        return this;
    }
    
    public CommandObjectExecuteData SetUserId(ulong userId)
    {
        this.m_UserId = userId;
        return this;
    }
    
    public CommandObjectExecuteData SetResultData(CommandResultBaseData resultData)
    {
        this.m_ResultData = resultData;
        return this;
    }
}
