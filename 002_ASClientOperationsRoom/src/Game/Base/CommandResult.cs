/*
 * Wraps one command result as a pooled ReuseObject. Set copies the command ID, the reservation
 * index and the result payload out of an EventCommandResult, and Init wipes them so the object can
 * be handed out again. Init does nothing when the object is already in the INIT state, and Set
 * calls base.Set only after every check has passed.
 */
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// コマンド結果を保持する再利用オブジェクト
    /// </summary>
    public class CommandResult : ReuseObject
    {
        uint mCommandReservationIndex;                               //!< コマンドの予約ID
        ASBattleMasterData.CommandID mCommandId;                            //!< 処理するコマンドID

        /// <summary>
        /// Created in the constructor so Init always has an object to clear, but Set replaces it
        /// with the event's own payload object, so a later Init clears that shared object.
        /// </summary>
        CommandResultBaseData mCommandResultData;       //!<コマンド結果データ;

        #region プロパティ
        public uint CommandReservationIndex { get { return mCommandReservationIndex; } }
        public ASBattleMasterData.CommandID CommandId { get { return mCommandId; } }
        public CommandResultBaseData CommandResultData { get { return mCommandResultData; } }
        #endregion プロパティ


        #region Method
        public CommandResult()
        {
            mCommandResultData = new CommandResultBaseData();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            if (ReuseState == ReuseState.INIT)
            {
                return;
            }
            mCommandReservationIndex = 0;
            mCommandId = 0;
            if (mCommandResultData != null)
            {
                mCommandResultData.Clear();
            }

            base.Init();
        }

        /// <summary>
        /// 値の設定
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>true:成功、false:失敗</returns>
        public override bool Set(object value = null)
        {
            // Each failed check returns false before any field is written, so a rejected event
            // leaves the previous values in place; a value that is not an EventCommandResult makes
            // the cast throw.
            if (value == null)
            {
                return false;
            }

            EventCommandResult cmdResult = (EventCommandResult)value;
            if (cmdResult.commandId == 0)
            {
                return false;
            }

            // The index is unsigned, so this test only rejects 0.
            if (cmdResult.commandReservationIndex <= 0)
            {
                return false;
            }

            mCommandId = cmdResult.commandId;
            mCommandReservationIndex = cmdResult.commandReservationIndex;
            mCommandResultData = cmdResult.commandResultData;

            return base.Set(value);
        }

        /// <summary>
        /// 使用するデータを解放
        /// 再利用できる状態に設定
        /// </summary>
        public override void Release()
        {

            base.Release();
        }
        #endregion Method
    }
}
