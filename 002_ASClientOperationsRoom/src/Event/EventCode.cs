/*
 * Numeric codes identifying room event kinds, stored as 16-bit values. The basic messages sit
 * between 10 and 51: errors, restart, retire, goal, clear, cancel, game end, team join, quest data
 * and play sync. Game-template and game-object codes start at 1000 and are mostly spaced in steps
 * of ten per topic. The names here are all the code shows about what each event carries.
 */
namespace ASClientOperations.Room.Event
{
    // @brief  イベントシステムイベントコード
    public enum EventCode : ushort
    {
        /// <summary>
        /// NONE is 0, so a default-initialised EventCode reads as NONE.
        /// </summary>
        NONE                         =    0,    //! --

        // 基本送信
        ERROR                        =   10,   //!< エラー
        /// <summary>
        /// The two restart codes sit just below RETIRE (20), so a new basic code must avoid 18
        /// through 23 as well as the other values already taken.
        /// </summary>
        FROM_RESTARTING              =   18,   //!< リスタート離脱
        TO_RESTARTING                =   19,   //!< リスタート参加
        RETIRE                       =   20,   //!< リタイア
        GOAL                         =   21,   //!< ゴール
        CLEAR                        =   22,   //!< クリア
        CANCEL                       =   23,   //!< 中止
        END_GAME                     =   30,   //!< ゲーム終了
        JOIN_NEW_TEAM                =   40,   //!< 新規チーム参加(マッチング機能から参加した企画特化型クエストで使用)
        GET_QUEST_DATA               =   41,   //!< クエスト情報取得(企画特化型クエスト用)
        GAME_SYNC                    =   50,   //!< プレイ共有送信
        GAME_SYNC_ALL                =   51,   //!< プレイ共有送信(全ユーザ)

        // ゲーム雛形用
        ACTIVATED_COMMAND            = 1000,   //!< コマンド発動
        COMMAND_RESULT               = 1001,   //!< コマンドの発動結果

        COMMAND_MISSING              = 1002,   //!< コマンド発動失敗

        GET_MINITREASURE             = 1010,   //!< ミニトレジャー獲得

        RECEIVE_PHRASE               = 1020,   //!< フレーズゲット

        // ゲームオブジェクト
        ACTIVATED_COMMAND_OBJECT  = 1030,   //!< コマンドオブジェクト発動
        COMMAND_OBJECT_RESULT     = 1031,   //!< コマンドオブジェクトの発動結果
        COMMAND_OBJECT_REMOVE     = 1032,   //!< コマンドオブジェクトに削除フラグを設定

        CHANGE_PLAY_MODE             = 1040,   //!< プレイモード変更
        CHANGE_TUTORIAL_STATE        = 1050,   //!< チュートリアルの場合、進行状態を変更する

        EFFECT                       = 1060,   //!< エフェクト再生

        RECEIVE_REMATCH_STATE        = 1070,   //!< リマッチ状態の変更

        BATTLE_WIN                   = 1080,   //!< バトル対戦の勝利判定

        JOIN_WAIT                    = 1090,   //!< 参加待ちの合図
    }
}
