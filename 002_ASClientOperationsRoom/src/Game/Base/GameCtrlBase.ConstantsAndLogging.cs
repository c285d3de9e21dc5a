/*
 * Holds the room game controller's shared pieces: capacity constants, notification delegates,
 * small parameter structs, and ring-buffer searches and logging. The two searches walk a ring
 * backwards from the slot just before its write token, so the newest entry is checked first and
 * the oldest last, and they return the matching slot or -1. Zero in a time log slot's
 * realTimeCountTotal marks it as empty. Log fills numbered placeholders itself, drops messages
 * below mLogLevel, and hands the finished text to the overridable CallbackLog, which does nothing
 * in this base class.
 */
using System;
using System.Security.Cryptography;
using System.ServiceModel;

namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	/// ゲーム制御クラス
	/// </summary>
	public partial class GameCtrlBase : ReuseObject
	{
        #region パブリック

		public static readonly int MAX_PLAY_TEAM_COUNT = 4;

        protected static readonly int MAX_TEAM_CTRL_COUNT = 4;

        protected static readonly int MAX_NPC_TEAM_CTRL_COUNT = 3;
        public static readonly ulong MAX_NPC_TEAM_NUM = 100000;

        protected static readonly int MAX_COMMAND_RESERVATION_COUNT = 64;

        protected static readonly int MAX_COMMAND_RESULT_COUNT      = 64;

        protected static readonly int MAX_EFFECT_RESULT_COUNT      = 64;

        protected static readonly int MAX_COMMAND_OBJECT_COUNT = 64;

        protected static readonly int MAX_COMMAND_OBJECT_RESERVATION_COUNT = 128;

        protected static readonly int MAX_COMMAND_OBJECT_RESULT_COUNT = 128;

        protected static readonly int MAX_COMMAND_OBJECT_REMOVE_COUNT = 128;

        protected static readonly int MAX_MESSAGE_COUNT = 64;

        public delegate bool DelegateBattleEndNotify(bool isGoal, TeamCtrl winTeam);

        public delegate void DelegateBattleStartNortify();
        public delegate void DelegateRemoveTeamCtrlNortify(ulong teamId);

        protected static readonly int MAX_MINITREASURE_RATE = 1000;

        public static readonly int MAX_HIT_AREA_COUNT = 4;

        /// <summary>
        /// Size of the time log ring: 3 * 60 = 180 slots, which is also the number of steps
        /// FindTimeLogIndex takes.
        /// </summary>
        public static readonly int MAX_TIMELOG_STOCK = (3 * 60);

        public struct MixMoveEffectParameters {
			public double addAccel;
			public double brakePower;
			public double attenuationRate;
            public double gravity;

            /// <summary>
            /// Sets addAccel to 0 and brakePower and attenuationRate to 1, while gravity keeps its
            /// current value.
            /// </summary>
            public void Clear() {
                addAccel = 0.0;
                brakePower = 1.0;
                attenuationRate = 1.0;
            }
        }

        public struct ProcessChecker
        {
            public int moveCnt;
            public long gameCtrlMs;
            public long gameCtrlAllMs;
            public int intervalMs;
            /// <summary>
            /// Zeroes all four counters.
            /// </summary>
            public void Init()
            {
                moveCnt = 0;
                gameCtrlAllMs = 0;
                gameCtrlMs = 0;
                intervalMs = 0;
            }
        }

        #endregion

        #region プライベート

        private enum AvailableCatchUpDirection : int {
            NONE,
            ADVANCING,
            BACKWARD,
            /// <summary>
            /// ADVANCING is 1 and BACKWARD is 2, so APPROACHING is 1 | 2 = 3, the combination of
            /// both directions.
            /// </summary>
            APPROACHING = ADVANCING | BACKWARD,
        }

        /// <summary>
        /// Only MOVE adds per-team details in LogTeamInfo, while ALL prints just the header,
        /// separators and footer.
        /// </summary>
        private enum TeamInfoType : byte {
            ALL = 1,
            MOVE = 2,
        }

      #region TimeLogリングバッファ

        /// <summary>
        /// Returns the ring slot whose realTimeCountTotal equals the argument, or -1 after logging.
        /// For example, with a token of 0 the walk visits 179, 178, and so on down to 0.
        /// </summary>
        private int FindTimeLogIndex(uint realTimeCountTotal) {

            int i;
            int ringTocken = mTimeLogRingToken;
            int minIdx = 0;
            int maxIdx = 0;

            for ( i = 0; i < MAX_TIMELOG_STOCK; i++ ) {
                ringTocken -= 1;
                if ( ringTocken < 0 ) {
                    ringTocken = MAX_TIMELOG_STOCK - 1;
                }
                if ( i == 0 ) {
                    // The first slot visited is the newest entry, kept for the range check in the
                    // not-found log.
                    minIdx = ringTocken;
                }
                // Ends up as the last non-empty slot visited, that is, the oldest stored entry.
                if ( mTimeLogRingArray[ringTocken].realTimeCountTotal != 0 ) {
                    maxIdx = ringTocken;
                }
                if ( mTimeLogRingArray[ringTocken].realTimeCountTotal == realTimeCountTotal ) {
                    // 該当のログ発見
                    break;
                }
            }

            // The loop ran all slots without a break. The longer marker is logged when the value
            // lies between the oldest and newest stored counts yet has no exact match.
            if ( i >= MAX_TIMELOG_STOCK ) {
                // Search not Found
                if ( realTimeCountTotal >= mTimeLogRingArray[maxIdx].realTimeCountTotal && realTimeCountTotal <= mTimeLogRingArray[minIdx].realTimeCountTotal ) {
                    Log( LogLevel.INFO, "[Sync]*************Not Found.mTimeLogRingArray. realTimeCntT:{0}, max:{1}, min:{2}", realTimeCountTotal, mTimeLogRingArray[minIdx].realTimeCountTotal, mTimeLogRingArray[maxIdx].realTimeCountTotal );
                } else {
                    Log( LogLevel.INFO, "[Sync]Not Found.mTimeLogRingArray. realTimeCntT:{0}, max:{1}, min:{2}", realTimeCountTotal, mTimeLogRingArray[minIdx].realTimeCountTotal, mTimeLogRingArray[maxIdx].realTimeCountTotal );
                }
                return -1;
            }
            
            // After a break, the token holds the index of the matching slot.
            return ringTocken;
        }

        /// <summary>
        /// Zeroes the counters and resets the write token to 0. FindTimeLogIndex then sees cleared
        /// slots as empty when it tracks the oldest entry.
        /// </summary>
        private void ClearTimeLog() {
            for ( int i = 0; i < Vehicle.MAX_OLD_POSITION_STOCK; i++ ) {
                mTimeLogRingArray[i].realTimeCountTotal = 0;
                mTimeLogRingArray[i].moveCountTotal = 0;
                mTimeLogRingArray[i].diffMoveCountTotal = 0;
            }
            mTimeLogRingToken = 0;
        }

        /// <summary>
        /// Same backward walk as FindTimeLogIndex, but over the team vehicle's old-position ring,
        /// matching mMoveCount against moveCountTotal. It returns the slot index or -1.
        /// </summary>
        private int FindTeamOldPositionIndex(TeamCtrl team, uint moveCountTotal) {

            int i = 0;
            int ringToken = team.mVehicle.mOldPositionRingToken;

            for ( i = 0; i < Vehicle.MAX_OLD_POSITION_STOCK; i++ ) {
                ringToken -= 1;
                if ( ringToken < 0 ) {
                    ringToken = Vehicle.MAX_OLD_POSITION_STOCK - 1;
                }
                if ( team.mVehicle.mOldPositionRingArray[ringToken].mMoveCount == moveCountTotal ) {
                    // 該当のログ発見
                    break;
                }
            }

            if ( i >= Vehicle.MAX_OLD_POSITION_STOCK ) {
                // Search not Found
                Log( LogLevel.INFO, "[Sync]Not Found.mOldPositionRingArray. TeamId={0}, moveCntT={1}", team.TeamId, moveCountTotal );
                return -1;
            }

            return ringToken;
        }
      #endregion

        /// <summary>
        /// チームの情報をログ出力する.
        /// </summary>
        private void LogTeamInfo(LogLevel level, TeamInfoType type = TeamInfoType.ALL)
        {
            // The header carries mUpdateCountTotal, so dumps from different updates can be told
            // apart.
            Log(level, "[teamInfo]--------------Start------------------{0}", mUpdateCountTotal);
            for (int i = 0; i < mTeamCtrlList.Count; i++)
            {
                if (type == TeamInfoType.MOVE)
                {
                    Log(level, "teamId[{0}], state[{1}], hp[{2}]", mTeamCtrlList[i].TeamId, mTeamCtrlList[i].MyState, mTeamCtrlList[i].mCurrentHP);

                    Log(level, "MoveType[{0}]", mTeamCtrlList[i].mVehicle.mMoveType);

                    // X is printed with mOffsetXTotal added to both the current and old positions,
                    // while Y and Z are printed as stored.
                    Log(level, "Pos[x:{0}, y:{1}, z:{2}], OldPos[x:{3}, y:{4}, z:{5}]",
                        mTeamCtrlList[i].mVehicle.mPosition.X + mOffsetXTotal, mTeamCtrlList[i].mVehicle.mPosition.Y, mTeamCtrlList[i].mVehicle.mPosition.Z,
                        mTeamCtrlList[i].mVehicle.mOldPosition.X + mOffsetXTotal, mTeamCtrlList[i].mVehicle.mOldPosition.Y, mTeamCtrlList[i].mVehicle.mOldPosition.Z);

                    Log(level, "BaseAcc[{0}], MaxAcc[{1}]", mTeamCtrlList[i].mVehicle.mBaseAccel, mTeamCtrlList[i].mVehicle.mMaxAccel);

                    Log(level, "MoveAcc[x:{0}, y:{1}, z:{2}], GroundFlg[{3}]",
                        mTeamCtrlList[i].mVehicle.mMoveVector.X, mTeamCtrlList[i].mVehicle.mMoveVector.Y, mTeamCtrlList[i].mVehicle.mMoveVector.Z,
                        mTeamCtrlList[i].mVehicle.mGroundHitFlg);

                    Log(level, "AccVec[{0}], norAccVec[x:{1}, y:{2}]",
                        mTeamCtrlList[i].mVehicle.mFluctAccelPower, mTeamCtrlList[i].mVehicle.mNorAccelVector.X, mTeamCtrlList[i].mVehicle.mNorAccelVector.Y);
                }
                // Prints a separator between teams but not after the last one.
                if ((i + 1) < mTeamCtrlList.Count)
                {
                    Log(level, "----------------------------------------");
                }
            }
            Log(level, "[teamInfo]---------------End-------------------");
        }
        #endregion

        
        /// <summary>
        /// ログ出力関数（フォーマット文字列指定可）
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="message">メッセージ</param>
        /// <param name="args">引数（可変長で渡す）</param>
        public void Log(LogLevel level, string message, params object[] args)
        {
            // Messages below mLogLevel are dropped before any substitution work.
            if (level >= mLogLevel)
            {
                if (args != null && args.Length > 0)
                {
                    int offset = 0;
                    bool error = false;
                    // Replaces "{0}", "{1}", … in argument order with plain string replacement,
                    // not string.Format. For example, "hp[{1}] id[{0}]" with (5, 80) gives "hp[80]
                    // id[5]". A token with a format spec such as "{0:F2}" stays as written, and a
                    // replacement text that contains a later token is itself rewritten by the
                    // later argument.
                    foreach (object arg in args)
                    {
                        string target = "{" + offset + "}";
                        try
                        {
                            // A null argument is replaced with an empty string. Only argument
                            // exceptions from Replace set the error flag.
                            message = message.Replace(target, arg != null ? arg.ToString() : string.Empty);
                        }
                        catch (ArgumentNullException)
                        {
                            error = true;
                        }
                        catch (ArgumentException)
                        {
                            error = true;
                        }
                        ++offset;
                        // After an exception the loop stops, and the message is not output at all.
                        if (error)
                        {
                            break;
                        }
                    }
                    if (!error)
                    {
                        this.CallbackLog(level, message);
                    }
                }
                else
                {
                    // Without arguments the message is passed through unchanged, braces included.
                    this.CallbackLog(level, message);
                }
            }
        }

        /// <summary>
        /// ログ出力関数
        /// 継承先の実装クラスでオーバーライドして使用してください
        /// </summary>
        /// <param name="logLevel">ログレベル</param>
        /// <param name="message">メッセージ</param>
        public virtual void CallbackLog(LogLevel logLevel, string message)
        {

        }

        /// <summary>
        /// Empty virtual hook that derived classes override; the base class takes no action on
        /// reload.
        /// </summary>
        public virtual void CallbackGameReload() {
        }

    }
}
