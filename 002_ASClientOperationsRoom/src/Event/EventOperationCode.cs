/*
 * One-byte operation codes for the event system. EVENT (20) marks an event trigger.
 */
namespace ASClientOperations.Room.Event
{
    // @brief  イベントシステムオペレーションコード
    public enum EventOperationCode : byte
    {
        NONE                         =  0,     //!< --
        EVENT                        = 20,     //!< イベントトリガー
    }
}
