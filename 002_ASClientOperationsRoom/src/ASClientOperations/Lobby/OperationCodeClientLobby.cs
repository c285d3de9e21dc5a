/*
 * Byte-sized operation codes a client sends the lobby to get a room server address for creating or
 * joining a room.
 */
namespace ASClientOperations.Lobby
{
    // @brief  ジェットコースター ロビーオペレーションコード
    public enum OperationCodeClientLobby : byte
    {
        NONE                    = 0,    //!< --
        GET_CREATE_ROOMSERVER_IP= 1,    //!< 作成用ルームサーバIPアドレス要求
        GET_JOIN_ROOMSERVER_IP  = 2,    //!< 参加用ルームサーバIPアドレス要求
    }
}
