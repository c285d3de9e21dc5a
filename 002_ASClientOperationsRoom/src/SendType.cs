/*
 * One-byte delivery targets for a room message: the whole room, teams, the sender's own team, or
 * only the sender. NONE is 0.
 */
namespace ASClientOperations.Room
{
    // @brief  送信タイプ
    public enum SendType : byte
    {
        NONE = 0,

        ALL_USER = 1,               //!< ルームの全員に送信

        MY_TEAM = 2,                //!< 自分と同じチームの全員に送信

        ALL_TEAM = 3,               //!< ルーム内に存在するチーム全員に送信

        MY_USER = 4,               //!< 自分に送信

        MY_TEAM_EXCEPT_ME = 5,      //!< 自分以外の同じチームメンバに送信

    }
}
