/*
 * Room operation code tables: a byte-sized set whose debug codes start at 200, and a short-sized
 * set of room command codes.
 */
namespace ASClientOperations.Room.Request
{
    public enum OperationCodeClientRoom : byte
    {
        NONE = 0,
        CREATE_JOIN_ROOM = 1,
        JOIN_ROOM = 2,
        EXIT_ROOM = 3,
        ROOM_COMMAND = 100,
        GET_QUEST_DATA = 101,
        GET_GAMESYNC_ALL = 102,
        SEND_PHRASE = 103,
        SEND_REMATCH_STATE = 104,

        //デバッグ
        DEBUG_DISABLE_JOIN_TEAM = 200,
        DEBUG_RETIRE = 201,
        DEBUG_END_QUEST = 202,
        DEBUG_NPC_COMMAND_EXE_SWITCH = 203,
        DEBUG_BOSS_COMMAND_EXE_SWITCH = 204,
        DEBUG_ENEMY_COMMAND_EXE_SWITCH = 205
    }

    public enum OperationCodeRoomCommand : short
    {
        NONE = 0,
        USE_COMMAND = 10,
        SEND_PHRASE = 11,
        CHANGE_PLAYMODE = 12,
        CHANGE_TUTORIAL_STATE = 13,
        /// <summary>
        /// The same name is 104 in OperationCodeClientRoom and 20 in OperationGameCode, so each
        /// value only has meaning within its own enum.
        /// </summary>
        SEND_REMATCH_STATE = 14
    }
}
