/*
 * Holds small reusable records that track command objects through their life. A reservation
 * carries a millisecond countdown to activation, a removal record carries a condition, and a
 * result record carries result data with a position and rotation. Each is filled by Set from a
 * set-data type or a received event, and reset by Init. ImpactMove appends a target position, move
 * vector, arrival time, wait count and reservation index to the game-sync byte stream of
 * VehicleMoveBase, whose own serialize and deserialize add nothing. SerializeGameSync and
 * DeserializeGameSync must write and read the same fields in the same order and byte widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ASClientOperations.Room.Event;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// コマンドオブジェクト発動予約管理クラス
    /// </summary>
    public class CommandObjectReservation : ReuseObject
    {
        /// <summary>
        /// This index identifies the reservation itself, while mCommandObjectIndex points to the
        /// command object it will activate.
        /// </summary>
        private uint mCommandObjectReservationIndex;
        private uint mCommandObjectIndex; // コマンドオブジェクト識別インデックス
        private ActivateType mActivateType;
        /// <summary>
        /// This field is public, so other code can write it directly. Countdown keeps it at 0 or
        /// above.
        /// </summary>
        public int mActivateCountdownMs;
        private ulong mActivateTeamId;

        #region プロパティ
        public uint CommandObjectReservationIndex { get { return mCommandObjectReservationIndex; } }
        public uint CommandObjectIndex { get { return mCommandObjectIndex; } }
        public ActivateType ActivateType { get { return mActivateType; } }
        /// <summary>
        /// IsActivate is true once the countdown is 0 or below, so a reservation set with
        /// countdownMs 0 or a negative value is activated at once.
        /// </summary>
        public bool IsActivate { get { return this.mActivateCountdownMs <= 0 ? true : false; } }
        public int ActivateCountdownMs { get { return this.mActivateCountdownMs; } }
        public ulong TeamId { get { return mActivateTeamId; } }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            // 変数初期化
            this.mCommandObjectReservationIndex = 0;
            // Unlike the other Init methods here, this one has no early return on the INIT reuse
            // state, so every call resets all fields.
            this.mCommandObjectIndex = 0;
            this.mActivateCountdownMs = 0;
            this.mActivateTeamId = 0;
            this.mActivateType = ActivateType.NONE;

            // 継承先を呼ぶ
            base.Init();
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="value">セットするデータ</param>
        public override bool Set(object value = null)
        {
            if (value == null) return false;

            // Only this branch sets the countdown.
            if (value.GetType() == typeof(CommandObjectReservationSetData))
            {
                CommandObjectReservationSetData data = (CommandObjectReservationSetData)value;

                this.mCommandObjectReservationIndex = data.commandObjectReservationIndex;
                this.mCommandObjectIndex = data.commandObjectIndex;
                this.mActivateCountdownMs = data.countdownMs;
                this.mActivateTeamId = data.activateTeamId;
                this.mActivateType = data.activateType;
            }
            else if (value.GetType() == typeof(EventCommandObjectActivated))
            {
                // An EventCommandObjectActivated carries no countdown, so mActivateCountdownMs
                // keeps its previous value. After Init that value is 0, which makes IsActivate
                // true right away.
                EventCommandObjectActivated data = (EventCommandObjectActivated)value;
                
                this.mCommandObjectReservationIndex = data.commandObjectReservationIndex;
                this.mCommandObjectIndex = data.commandObjectIndex;
                this.mActivateTeamId = data.activateTeamId;
                this.mActivateType = data.activateType;
            }

            // 継承先を呼ぶ
            return base.Set(value);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            // 継承先を呼ぶ
            base.Release();
        }

        /// <summary>
        /// 発動までのカウントダウン
        /// </summary>
        /// <param name="countMs">カウントダウンミリ秒</param>
        public void Countdown(int countMs)
        {
            // For example, 500 with countMs 200 becomes 300. A following call with 400 gives -100,
            // which is clamped to 0. A negative countMs raises the counter instead.
            this.mActivateCountdownMs -= countMs;

            // 0未満にならないように調整
            if (this.mActivateCountdownMs <= 0)
            {
                this.mActivateCountdownMs = 0;
            }
        }

        /// <summary>
        /// EventCommandObjectActivated取得
        /// </summary>
        /// <param name="instance">インスタンス</param>
        /// <returns>EventCommandObjectActivated</returns>
        public EventCommandObjectActivated GetEventCommandObjectActivated(EventCommandObjectActivated instance = null)
        {
            // A passed instance is reused and only these four fields are overwritten; otherwise a
            // new event is created. The countdown is not part of the event.
            if (instance == null)
            { instance = new EventCommandObjectActivated(); }

            instance.commandObjectReservationIndex = mCommandObjectReservationIndex;
            instance.commandObjectIndex = mCommandObjectIndex;
            instance.activateType = mActivateType;
            instance.activateTeamId = mActivateTeamId;
            return instance;
        }
    }

    /// <summary>
    /// コマンドオブジェクト破棄管理クラス
    /// </summary>
    public class CommandObjectRemove : ReuseObject
    {
        /// <summary>
        /// mCommandObjectIndex names the command object to remove, and mRemoveCon gives the
        /// condition that triggered the removal.
        /// </summary>
        private uint mCommandObjectIndex;
        private RemoveCondition mRemoveCon;

        #region プロパティ
        public uint CommandObjectIndex { get { return mCommandObjectIndex; } }
        public RemoveCondition RemoveCon { get { return mRemoveCon; } }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            // Init skips the reset when the record is already in the INIT reuse state.
            if (this.ReuseState == ReuseState.INIT) return;

            // 変数初期化
            this.mCommandObjectIndex = 0;
            this.mRemoveCon = RemoveCondition.NONE;

            // 継承先を呼ぶ
            base.Init();
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="value">セットするデータ</param>
        public override bool Set(object value = null)
        {
            if (value == null) return false;

            // Set expects an EventCommandObjectRemove, and any other non-null type makes this cast
            // throw InvalidCastException.
            EventCommandObjectRemove data = (EventCommandObjectRemove)value;

            this.mCommandObjectIndex = data.commandObjectIndex;
            this.mRemoveCon = data.removeCon;

            // 継承先を呼ぶ
            return base.Set(value);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            // 継承先を呼ぶ
            base.Release();
        }
    }

    /// <summary>
    /// コマンドオブジェクトリザルト管理クラス
    /// </summary>
    public class CommandObjectResult : ReuseObject
    {
        private uint mCommandObjectReservationIndex;
        private CommandObjectID mCommandObjectId;
        private CommandResultBaseData mCommandObjectResultData;
        /// <summary>
        /// Position and rotation are public fields and are also exposed through read-only
        /// properties.
        /// </summary>
        public Vector3 mPosition;
        public Vector3 mRotate;

        #region プロパティ
        public uint CommandObjectReservationIndex { get { return mCommandObjectReservationIndex; } }
        public CommandObjectID CommandObjectId { get { return mCommandObjectId; } }
        public CommandResultBaseData CommandObjectResultData { get { return mCommandObjectResultData; } }
        public Vector3 Position { get { return mPosition; } }
        public Vector3 Rotate { get { return mRotate; } }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            if (this.ReuseState == ReuseState.INIT) return;

            // 変数初期化
            this.mCommandObjectReservationIndex = 0;
            this.mCommandObjectId = CommandObjectID.NONE;
            this.mCommandObjectResultData = null;
            this.mPosition = Vector3.ZERO;
            this.mRotate = Vector3.ZERO;

            // 継承先を呼ぶ
            base.Init();
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="value">セットするデータ</param>
        public override bool Set(object value = null)
        {
            if (value == null) return false;

            // As in CommandObjectRemove, any non-null value other than an EventCommandObjectResult
            // makes this cast throw.
            EventCommandObjectResult data = (EventCommandObjectResult)value;

            // The index is unsigned, so this rejects only 0. It returns false before any field is
            // written and without calling base.Set.
            if (data.commandObjectReservationIndex <= 0) return false;

            this.mCommandObjectReservationIndex = data.commandObjectReservationIndex;
            this.mCommandObjectResultData = data.commandObjectResultData;
            this.mPosition = data.position;
            this.mRotate = data.rotate;

            // 継承先を呼ぶ
            return base.Set(value);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            // 継承先を呼ぶ
            base.Release();
        }
    }

    /// <summary>
    /// 飛ばされ移動基底クラス
    /// </summary>
    public class ImpactMove : VehicleMoveBase
    {
        /// <summary>目標座標</summary>
        public Vector3 mTargetPosition;
        /// <summary>移動方向ベクトル</summary>
        public Vector3 mMoveVector;
        /// <summary>到着時間</summary>
        public int mArrivalTime;
        /// <summary>移動ウェイト値</summary>
        public int mWaitMoveCount;
        /// <summary>コマンド予約インデックス</summary>
        public uint mCommandReservationIndex;

        /// <summary>
        /// byte配列から復元する(GameSync用)
        /// </summary>
        /// <param name="byteArray">シリアライズ元データ</param>
        /// <param name="readStartIndexNum">配列読み取り開始インデックス番号</param>
        /// <param name="successFlg">処理成功フラグ</param>
        /// <param name="syncAllFlg">全同期フラグ ※false:座標のみ</param>
        /// <returns>配列読み取り終了インデックス番号</returns>
        public override int DeserializeGameSync(byte[] byteArray, int readStartIndexNum, out bool successFlg, bool syncAllFlg)
        {
            // The out parameter must be assigned before the base call; the base result then
            // replaces this value.
            successFlg = true;
            // 戻り値用配列
            int returnIntData = readStartIndexNum;

            // 親クラスの同期処理を呼ぶ
            returnIntData = base.DeserializeGameSync(byteArray, readStartIndexNum, out successFlg, syncAllFlg);

            // 失敗している場合、処理を終了する
            if (successFlg == false) return returnIntData;

            // A full sync reads 3 floats of target position, 3 floats of move vector and three
            // 4-byte integers, which is 36 bytes right after the base data. A start index of 10
            // therefore returns 46. When syncAllFlg is false, nothing is read and the base end
            // index is returned. BitConverter reads in the machine's byte order.
            try
            {
                // 全同期
                if (syncAllFlg)
                {
                    // 目標座標X 座標Y 座標Z
                    mTargetPosition.X = BitConverter.ToSingle(byteArray, returnIntData);
                    // Each read advances the index by the field's width. If an exception is
                    // thrown, returnIntData is left at the start of the field that failed.
                    returnIntData += sizeof(float);
                    mTargetPosition.Y = BitConverter.ToSingle(byteArray, returnIntData);
                    returnIntData += sizeof(float);
                    mTargetPosition.Z = BitConverter.ToSingle(byteArray, returnIntData);
                    returnIntData += sizeof(float);
                    // 移動方向ベクトルX 移動方向ベクトルY 移動方向ベクトルZ
                    mMoveVector.X = BitConverter.ToSingle(byteArray, returnIntData);
                    returnIntData += sizeof(float);
                    mMoveVector.Y = BitConverter.ToSingle(byteArray, returnIntData);
                    returnIntData += sizeof(float);
                    mMoveVector.Z = BitConverter.ToSingle(byteArray, returnIntData);
                    returnIntData += sizeof(float);
                    // 到着時間
                    mArrivalTime = BitConverter.ToInt32(byteArray, returnIntData);
                    returnIntData += sizeof(Int32);
                    // 移動ウェイト値
                    mWaitMoveCount = BitConverter.ToInt32(byteArray, returnIntData);
                    returnIntData += sizeof(Int32);
                    // コマンド予約インデックス
                    mCommandReservationIndex = BitConverter.ToUInt32(byteArray, returnIntData);
                    returnIntData += sizeof(UInt32);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // 配列範囲エラー
                successFlg = false;
            }
            catch (ArgumentNullException)
            {
                // NULL参照エラー
                successFlg = false;
            }
            catch (ArgumentException)
            {
                // byte値変換エラー
                successFlg = false;
            }
            // On failure the caller gets successFlg false together with the index where reading
            // stopped. Fields read before the failure keep their new values.
            return returnIntData;
        }

        /// <summary>
        /// byte配列に変換して返す(GameSync用)
        /// </summary>
        /// <param name="syncAllFlg">全同期フラグ ※false:座標のみ</param>
        /// <returns>byte配列</returns>
        public override byte[] SerializeGameSync(bool syncAllFlg)
        {
            // 戻り値用配列
            List<byte> returnValueByte = new List<byte>();

            // The base bytes come first, which matches DeserializeGameSync reading the base before
            // its own fields.
            returnValueByte.AddRange(base.SerializeGameSync(syncAllFlg));

            // 全同期
            if (syncAllFlg)
            {
                // 目標座標X 座標Y 座標Z
                returnValueByte.AddRange(BitConverter.GetBytes((float)mTargetPosition.X));
                returnValueByte.AddRange(BitConverter.GetBytes((float)mTargetPosition.Y));
                returnValueByte.AddRange(BitConverter.GetBytes((float)mTargetPosition.Z));
                // 移動方向ベクトルX 移動方向ベクトルY 移動方向ベクトルZ
                returnValueByte.AddRange(BitConverter.GetBytes((float)mMoveVector.X));
                returnValueByte.AddRange(BitConverter.GetBytes((float)mMoveVector.Y));
                returnValueByte.AddRange(BitConverter.GetBytes((float)mMoveVector.Z));
                // 到着時間
                returnValueByte.AddRange(BitConverter.GetBytes(mArrivalTime));
                // 移動ウェイト値
                returnValueByte.AddRange(BitConverter.GetBytes(mWaitMoveCount));
                // コマンド予約インデックス
                returnValueByte.AddRange(BitConverter.GetBytes(mCommandReservationIndex));
            }
            // Written in the same order as the reads: target XYZ, vector XYZ, arrival time, wait
            // count, reservation index.
            return returnValueByte.ToArray();
        }
    }

    /// <summary>
    /// 乗り物移動基底クラス
    /// </summary>
    public class VehicleMoveBase : IGameSync
    {
        /// <summary>
        /// byte配列から復元する(GameSync用)
        /// </summary>
        /// <param name="byteArray">シリアライズ元データ</param>
        /// <param name="readStartIndexNum">配列読み取り開始インデックス番号</param>
        /// <param name="successFlg">処理成功フラグ</param>
        /// <param name="syncAllFlg">全同期フラグ ※false:座標のみ</param>
        /// <returns>配列読み取り終了インデックス番号</returns>
        public virtual int DeserializeGameSync(byte[] byteArray, int readStartIndexNum, out bool successFlg, bool syncAllFlg)
        {
            // The base class reports success and consumes no bytes, returning the start index
            // unchanged.
            successFlg = true;
            // 戻り値用配列
            int returnIntData = readStartIndexNum;
            return returnIntData;
        }

        /// <summary>
        /// byte配列に変換して返す(GameSync用)
        /// </summary>
        /// <param name="syncAllFlg">全同期フラグ ※false:座標のみ</param>
        /// <returns>byte配列</returns>
        public virtual byte[] SerializeGameSync(bool syncAllFlg)
        {
            // 戻り値用配列
            List<byte> returnValueByte = new List<byte>();
            // The base class contributes an empty array, so a subclass's stream begins with its
            // own fields.
            return returnValueByte.ToArray();
        }
    }

}
