/*
 * Lists SetQuestData outcomes; members after the first take implicit values 1 through 5, so
 * reordering them changes their codes.
 */
namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// SetQuestData の戻り値。成功は 0 (BattleManager は 0 以外を失敗として扱う)。
    /// </summary>
    public enum SetError
    {
        SETQUEST_SUCCESS = 0,
        SETQUEST_CREATED,
        SETQUEST_NOT_EXIST_DUNGEONFILEDATA,
        SETQUEST_FAILED_DUNGEONSETUP,
        SETQUEST_FAILED_TEAMSETUP,
        SETQUEST_NOT_DESERIALIZE,
    }
}
