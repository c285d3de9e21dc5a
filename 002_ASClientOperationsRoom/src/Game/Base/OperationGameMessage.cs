/*
 * Holds one internal game message as a value: a message kind, an optional payload object, a user
 * ID and a team ID. The constructor fixes all four, and afterwards they can only be read through
 * getters, so a message cannot be altered once built.
 */
using System;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// ゲーム用メッセージ構造体。内部通信に使われます。
    /// </summary>
    public struct OperationGameMessage
    {
        //== 変数 ==//
        // メッセージの種類
        private OperationGameCode mOpGameCode;
        // ユーザーID。UserIDActionRequestがリクエストに使用されている場合は自キャラクターのユーザーID。
        //               RoomExitActionRequestがリクエストに使用されている場合は退室するユーザーのID。
        //               それ以外の場合はイニシエーターユーザーID。
        private UInt64 mUserId;

        /// <summary>
        /// Team the message refers to; zero when the constructor was given no team.
        /// </summary>
        private ulong mTeamId;
        // 任意に指定できる追加の値。メッセージの種類によっては使われない。Listの生成を避けるためにobject型。
        private object mValue;


        //== プロパティ ==//
        /// <summary>
        /// メッセージの種類。
        /// </summary>
        public OperationGameCode OpGameCode
        {
            get { return mOpGameCode; }
        }

        /// <summary>
        /// ユーザーID。UserIDActionRequestがリクエストに使用されている場合は自キャラクターのユーザーID。
        /// RoomExitActionRequestがリクエストに使用されている場合は退室するユーザーのID。
        /// それ以外の場合はイニシエーターユーザーID。
        /// </summary>
        public UInt64 UserId
        {
            get { return mUserId; }
        }

        /// <summary>
        /// 任意に指定できる追加の値。メッセージの種類によっては使われない。Listの生成を避けるためにobject型。
        /// </summary>
        public object Value
        {
            get { return mValue; }
        }

        public ulong TeamId
        {
            get { return mTeamId; }
        }

        //== メソッド ==//
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="opCodeRoom">メッセージの種類</param>
        /// <param name="value">意メッセージ用の値。</param>
        /// <param name="userId">ユーザーId。0指定の場合は意味のない値。</param>
        public OperationGameMessage(OperationGameCode opCodeRoom = OperationGameCode.NONE, object value = null , ulong userId = 0 , ulong teamId = 0)
        {
            mOpGameCode = opCodeRoom;
            // The payload is kept as object, so readers cast Value to the type the sender stored
            // for this message kind; a mismatched cast fails where it is read, not here.
            mValue = value;
            mUserId = userId;
            mTeamId = teamId;
        }

    }
}
