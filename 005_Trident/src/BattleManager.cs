/*
 * Drives one battle scene. It reads the battle transfer data and walks a connection state machine:
 * team battle info API, lobby, room server address, room join, quest data, asset loads and full
 * sync. It then runs the game loop; a replay skips the connection states and feeds recorded quest
 * and sync data instead of network data. Photon peer callbacks either go straight into the game
 * controller or, between receiving the sync snapshot and entering Quest, are buffered in a message
 * list that each game-loop pass drains. Progress between states is signalled by bits in
 * muEventState set from asynchronous callbacks, and the pause level decides which parts of Update
 * run. The controller calls back here to create, move and remove teams, hit areas, command
 * balloons, treasure and result screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ASClientOperations;
using ASClientOperations.Room;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.RequestEvent;
using RequestEvent = ASClientOperations.Room.RequestEvent;
using ASBattleMasterData;
using ASClientOperations.Room.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleManager : SingletonMonoBehaviour<BattleManager>, ITorokkoPhotonPeerListener
{
    #region 各種データ取得プロパティ

    /// <summary>
    /// These identity values come straight from the transfer data cast in Start, so reading them
    /// before that cast throws a NullReferenceException.
    /// </summary>
    public ulong UserId { get { return m_BattleData.userId; } }
    public ulong myTeamId { get { return m_BattleData.teamId; } }
    public uint MapId { get { return m_BattleData.mapId; } }
    public eBattleKind battleKind { get { return m_BattleData.battleKind; } }

    /// <summary>
    /// デルタタイム(タイムマネージャーを通しているため、端末の負荷めいめいを通して見る分には一定)
    /// </summary>
    public float deltaTime { get { return this.m_DeltaTime; } }

    /// <summary>
    /// UnityEngine.Time.realtimeSinceStartup
    /// </summary>
    public float realtimeSinceStartup { get { return this.m_RealtimeSinceStartup; } }

    /// <summary>
    /// スロープレイ比を取得して返す
    /// </summary>
    public float SlowRate 
    {
        get 
        {
            // Before CreateGameCtrl there is no controller, so the rate is the neutral 1.0 and the
            // time scaling in Update leaves deltaTime unchanged.
            if (mGameCtrl == null) { return 1.0f; }
            return mGameCtrl.SlowRate; 
        }
    }

    /// <summary>
    /// マスタープレイ速度
    /// </summary>
    public float MasterPlaySpeed { get { return this.mMasterPlaySpeed; } }

    /// <summary>
    /// バトル内時間
    /// </summary>
    public float elapsedTime { get { return m_ElpasedTime; } }

    /// <summary>
    /// 自分のチームデータ
    /// </summary>
    public BattleTeam myTeam { get { return mMyTeam; } }

    /// <summary>
    /// メインプレイヤー(チームリーダー)
    /// </summary>
    public BattlePlayer MyMainPlayer { get { return mMyMainPlayer; } }

    /// <summary>
    /// サブプレイヤー(ドラマーもしくはギタリスト)
    /// </summary>
    public BattlePlayer MySubPlayer { get { return mMySubPlayer; } }

    /// <summary>
    /// チームリスト
    /// </summary>
    public List<BattleTeam> teamList { get { return m_TeamList; } }

    /// <summary>
    /// 宝を持つチームを参照するプロパティ
    /// </summary>
    public BattleTeam treasureTeam
    {
        get
        {
            // The cached team is looked up again only when it is missing or its id no longer
            // matches the controller's owner id. For example, when the owner changes from 5 to 7,
            // the next read scans the team list for 7. When no team has that id the lookup gives
            // null, and every later read scans again.
            if (mTreasureTeam == null || mTreasureTeam.TeamId != treasureOwnerTeamId)
            {
                mTreasureTeam = GetTeamById(treasureOwnerTeamId);
            }
            return mTreasureTeam;
        }
    }

    /// <summary>
    /// 宝を持つチームID
    /// </summary>
    public ulong treasureOwnerTeamId { get { return (mGameCtrl == null) ? 0 : mGameCtrl.TreasureOwnerTeamId; } }

    /// <summary>
    /// ダメージMVPのチームID
    /// </summary>
    public ulong battleDamageMvpTeamId
    {
        get
        {
            // This getter requires a controller to exist. It returns 0 when the controller reports
            // no damage MVP team.
            if (mGameCtrl.GetDamageMvpTeamData() != null)
            {
                return mGameCtrl.GetDamageMvpTeamData().TeamId;
            }
            return 0;
        }
    }

    /// <summary>
    /// シールドMVPのチームID
    /// </summary>
    public ulong battleShieldMvpTeamId
    {
        get
        {
            // Like the damage MVP getter, this requires a controller and returns 0 when no shield
            // MVP team is reported.
            if (mGameCtrl.GetShieldMvpTeamData() != null)
            {
                return mGameCtrl.GetShieldMvpTeamData().TeamId;
            }
            return 0;
        }
    }


    /// <summary>
    /// 画面横移動量
    /// </summary>
    public float OffsetX { get { return (mGameCtrl != null) ? (float)mGameCtrl.OffsetX : 0.0f; } }

    /// <summary>
    /// 1フレームの移動カウント
    /// </summary>
    public int moveCount { get { return (mGameCtrl != null) ? mGameCtrl.MoveCountPerFrame : 0; } }

    /// <summary>
    /// ゴールの位置(X)
    /// </summary>
    public float goalPosition { get { return (mGameCtrl != null) ? mGameCtrl.GoalPositionX : 0.0f; } }

    /// <summary>
    /// ダンジョンの種類
    /// </summary>
    public uint DungeonKind { get { return (mGameCtrl != null) ? mGameCtrl.DungeonData.DungeonKind : 0; } }

    public BattleMap Map { get { return mBattleMap; } }

    public BattleTreasure BattleTreasure { get { return mBattleTreasure; } }

    /// <summary>
    /// リプレイかどうか
    /// </summary>
    public bool IsReplay { get { return mReplayMgr != null; } }

    /// <summary>
    /// チュートリアルかどうか
    /// </summary>
    public bool isTutorial { get; private set; }

    /// <summary>
    /// ルームの種類
    /// </summary>
    public eBattleRoomType RoomType { get { return m_RoomType; } }

    #endregion

    #region 汎用バトルデータ

    /// <summary>
    /// Room server id and room id come from the team battle info API. When either is zero, the
    /// lobby and room steps take the create path instead of the join path.
    /// </summary>
    [SerializeField]
    private uint m_RoomServerId;
    [SerializeField]
    private short m_RoomId;
    [SerializeField]
    private eBattleRoomType m_RoomType;
    /// <summary>
    /// Filled by OnGetRoomServerIp and used by StateRoomIpWait as the address for the room server
    /// connection.
    /// </summary>
    [SerializeField]
    private string m_RoomServerAddress;
    /// <summary>
    /// Cast from the scene transfer data in Start. A ReplayBattleData instance switches the whole
    /// manager into replay mode there.
    /// </summary>
    private BaseBattleData m_BattleData;
    #endregion

    #region 状態管理変数群

    /// <summary>
    /// Refreshed from TimeManager at the top of every Update, before anything else in the frame
    /// reads deltaTime.
    /// </summary>
    private float m_DeltaTime;                          // デルタタイム(タイムマネージャーを通しているため、端末の負荷めいめいを通して見る分には一定)
    private float m_RealtimeSinceStartup;               // UnityEngine.Time.realtimeSinceStartup
    /// <summary>
    /// Accumulates scaled time only while the pause level is Game or lower. StateInitAll resets it
    /// to zero on every restart.
    /// </summary>
    private float m_ElpasedTime;                        // バトル内時間
    /// <summary>
    /// Replay playback speed set by ChangePlaySpeed. Wherever a combined speed rate is applied, it
    /// is multiplied with SlowRate.
    /// </summary>
    private float mMasterPlaySpeed = 1.0f;              // マスタープレイ速度

    /// <summary>
    /// Holds the views for the teams the controller knows. Teams are added in CallbackTeamCreated
    /// and removed in TeamUpdate, UpdateDatas or ClearObjects once the controller no longer has
    /// their data.
    /// </summary>
    private List<BattleTeam> m_TeamList = new List<BattleTeam>();    // チームリスト

    private BattleTeam mMyTeam;                             // 自分のチームデータ
    private BattlePlayer mMyMainPlayer;                     // メインプレイヤー
    private BattlePlayer mMySubPlayer;                      // サブプレイヤー

    /// <summary>
    /// Cache behind the treasureTeam property. UpdateChaserBgm and ShowGoalResult read this field
    /// directly, so they see the team from the last property read.
    /// </summary>
    private BattleTeam mTreasureTeam;                       // 宝を持つチーム

    [SerializeField]
    private BattleMap m_PrefabBattleMap;
    /// <summary>
    /// Created in CallbackDungeonCreated from the prefab above, then destroyed and nulled in
    /// ClearObjects, so every rebuild instantiates a fresh map.
    /// </summary>
    private BattleMap mBattleMap;                           // ダンジョン

    private BattleTreasure mBattleTreasure;                 // 宝

    [SerializeField]
    private BattleTreasure m_PrefabTreasure;

    /// <summary>
    /// Current phase. Update dispatches on it, and several callbacks compare it by numeric order;
    /// for example, mState &gt; SyncAllWait means Quest, EndGame or Error.
    /// </summary>
    [SerializeField]
    private eState mState;
    /// <summary>
    /// Used only to log one line when the phase changes.
    /// </summary>
    private eState m_PrevState;

    /// <summary>
    /// Each bit records that an asynchronous step finished. The state handlers poll the bits, and
    /// StateInitAll clears them all by assigning zero.
    /// </summary>
    [SerializeField]
    private uint muEventState; // bit flags でイベント状態を管理
    /// <summary>
    /// Values are powers of two so they can be ORed together. ResumeFlags groups the bits that must
    /// be earned again after a resume; OnApplicationPause clears them before sending the state back
    /// to RoomPrepareWait.
    /// </summary>
    public enum eEventState : uint
    {
        None                    =    0,
        RoomInfoReceive         =    1,
        LobbyConnectOk          =    2,
        ServerIpReceive         =    4,
        RoomConnectOk           =    8,
        RoomJoinOk              =   16,
        QuestInfoReceive        =   32,
        SyncAllReceive          =   64,
        EndGame                 =  128,
        DungeonLoadComplete     =  256,
        MenuLoadComplete        = 1024,
        TreasureLoadComplete    = 2048,
        CursorLoadComplete      = 4096,
        /// <summary>
        /// The connection bits (lobby, server address, room connect and room join) are not in this
        /// group. A resume with a live peer therefore keeps them set.
        /// </summary>
        ResumeFlags = QuestInfoReceive | SyncAllReceive | DungeonLoadComplete | MenuLoadComplete | TreasureLoadComplete,
    }

    /// <summary>
    /// Created from the dungeon kind in CallbackDungeonCreated. StartBgm reads its prefix to pick
    /// the battle BGM list.
    /// </summary>
    private DungeonBehaviour m_DungeonData;                 // ダンジョンに紐づくデータ
    /// <summary>
    /// Concrete controller chosen by room type in CreateGameCtrl. It holds the battle data the
    /// views read and calls back into this manager.
    /// </summary>
    private IGameCtrl mGameCtrl;
    /// <summary>
    /// Its listener is set to this manager in Start. Update calls Service on it every frame that is
    /// not fully paused, except in replays.
    /// </summary>
    private TorokkoPhotonPeer m_Peer = new TorokkoPhotonPeer();     // バトルサーバー接続用Peer

    /// <summary>
    /// Ordered so that Update can compare levels with &lt;=. None runs everything; Game runs time,
    /// networking and the state machine but not the game loop; All stops both.
    /// </summary>
    [SerializeField]
    private ePauseLevel m_PauseLevel;

    /// <summary>
    /// Start move count from the replay manager. It is passed to the controller constructor and to
    /// InitCtrl, and it is assigned only on the replay path of StateInitAll.
    /// </summary>
    private uint mStartMoveCountTotal;    // 受信したデータをして動いていた移動量
    /// <summary>
    /// Non-null only in replays; IsReplay is derived from it.
    /// </summary>
    private BattleReplayManager mReplayMgr;     // リプレイ用クラス

    #endregion

    // エラーコード定義
    private enum eBattleErrorCode
    {
        /// <summary>
        /// OnErrorBattle picks the button text and action from these codes. EndBattle leaves the
        /// battle, Fatal returns to the title, and Error and DisConnectError reconnect from InitAll
        /// or end a replay.
        /// </summary>
        None        = 0,
        EndBattle   = 1,
        Fatal       = 2,
        Error       = 3,
        DisConnectError = 4,
    }

    /// <summary>
    /// Holds the network error dialog. CheckAbleNetWorkConnect and the API error path do not open a
    /// second one while this is set.
    /// </summary>
    AlertDialog m_ConnectErrorDialog = null;
    /// <summary>
    /// Last sorting order returned by the effect manager in UpdateDatas. SetDepths numbers the
    /// command balloons upward from this value.
    /// </summary>
    int m_LastEffectOrderIndex = 0;

    #region BGM管理変数群

    /// <summary>
    /// These values double as indexes into mBgmInfoList. StartBgm's music list must therefore come
    /// in Normal, Chaser, Slow, Beat order with at least four entries.
    /// </summary>
    private enum eBgmType
    {
        Normal = 0,
        Chaser,
        Slow,
        Beat,
    }

    /// <summary>
    /// Per-track state. End and CrossFadeEnd block Mute, Unmute and the fade-in requests, so a
    /// track that has ended or is fading to its end cannot be brought back by those calls.
    /// </summary>
    private enum ePlayState
    {
        None,
        Mute,
        Playing,
        CrossFade,
        CrossFadeMute,
        CrossFadeUnmute,
        CrossFadeEnd,
        End,
    }

    /// <summary>
    /// One entry per battle track, filled by the first StartBgm call.
    /// </summary>
    private List<SoundInfo> mBgmInfoList = new List<SoundInfo>();

    /// <summary>
    /// Wraps one MusicPlayer with a volume ceiling and a small fade state machine. UpdateBgm
    /// advances the state machine every frame through UpdateCrossFade.
    /// </summary>
    private class SoundInfo
    {
        /// <summary>
        /// Ceiling read from the sound table at Init; -1 marks a track with no sound.
        /// mMaxVolumeRate starts equal to it, but the chaser track's ceiling is rewritten every
        /// frame.
        /// </summary>
        private float m_OrigonalMaxVolumeRate;
        private float mMaxVolumeRate;
        private MusicPlayer mMusicPlayer;
        private ePlayState mPlayState;

        private float mCrossFadeTimer;
        private float mCrossFadeDuration;

        public SoundInfo()
        {
        }

        public float OriginalMaxVolumeRate { get { return m_OrigonalMaxVolumeRate; } }

        public bool IsMute { get { return mPlayState == ePlayState.Mute; } }

        public bool NoSound { get { return m_OrigonalMaxVolumeRate == -1.0f; } }

        /// <summary>
        /// Resets the state to None, which is neither Playing nor Mute, so IsMute is false until
        /// the first Mute call.
        /// </summary>
        public void Init(MusicPlayer musicPlayer, float originalMaxVolumeRate)
        {
            mMusicPlayer = musicPlayer;
            mPlayState = ePlayState.None;
            m_OrigonalMaxVolumeRate = originalMaxVolumeRate;
            mMaxVolumeRate = m_OrigonalMaxVolumeRate;
        }

        public void SetMaxVolumeRate(float maxVolumeRate)
        {
            mMaxVolumeRate = maxVolumeRate;
        }

        /// <summary>
        /// Ignored once the track has ended or is fading to its end, so a late mute cannot cut into
        /// a final fade.
        /// </summary>
        public void Mute()
        {
            if (mPlayState != ePlayState.End && mPlayState != ePlayState.CrossFadeEnd)
            {
                mMusicPlayer.SetVolumeRate(0.0f);
                mPlayState = ePlayState.Mute;
            }
        }

        /// <summary>
        /// Jumps straight to the current ceiling. UpdateChaserBgm calls this every frame on the
        /// chaser track when it is not muted, to apply the newly computed ceiling.
        /// </summary>
        public void Unmute()
        {
            if (mPlayState != ePlayState.End && mPlayState != ePlayState.CrossFadeEnd)
            {
                mMusicPlayer.SetVolumeRate(mMaxVolumeRate);
                mPlayState = ePlayState.Playing;
            }
        }

        /// <summary>
        /// Fades in from silence. It is refused while an ending or another mute or unmute fade is
        /// running, so those finish first. When accepted, the timer restarts at zero.
        /// </summary>
        public void CrossFade(float duration)
        {
            if (mPlayState != ePlayState.End && mPlayState != ePlayState.CrossFadeEnd && mPlayState != ePlayState.CrossFadeMute && mPlayState != ePlayState.CrossFadeUnmute)
            {
                mCrossFadeDuration = duration;
                mCrossFadeTimer = 0;
                mPlayState = ePlayState.CrossFade;
            }
        }

        /// <summary>
        /// Fades out toward Mute. Unlike CrossFade it can replace a running fade, and the ramp
        /// restarts from the full ceiling.
        /// </summary>
        public void CrossFadeMute(float duration)
        {
            if (mPlayState != ePlayState.End && mPlayState != ePlayState.CrossFadeEnd)
            {
                mCrossFadeDuration = duration;
                mCrossFadeTimer = 0;
                mPlayState = ePlayState.CrossFadeMute;
            }
        }

        /// <summary>
        /// Same ramp as CrossFade, but it may replace a running fade; the volume starts again from
        /// zero.
        /// </summary>
        public void CrossFadeUnmute(float duration)
        {
            if (mPlayState != ePlayState.End && mPlayState != ePlayState.CrossFadeEnd)
            {
                mCrossFadeDuration = duration;
                mCrossFadeTimer = 0;
                mPlayState = ePlayState.CrossFadeUnmute;
            }
        }

        /// <summary>
        /// Only End blocks this request, so it can override any fade. When the ramp completes the
        /// player is stopped.
        /// </summary>
        public void CrossFadeEnd(float duration)
        {
            if (mPlayState != ePlayState.End)
            {
                mCrossFadeDuration = duration;
                mCrossFadeTimer = 0;
                mPlayState = ePlayState.CrossFadeEnd;
            }
        }

        /// <summary>
        /// The ramps are linear. With duration 5 and 2 seconds accumulated, a fade in sets 0.4 of
        /// the ceiling and a fade out 0.6. Once the timer passes the duration, the final Mute,
        /// Unmute or End is applied. The None, Playing, Mute and End states are left untouched
        /// here.
        /// </summary>
        public void UpdateCrossFade(float deltaTime)
        {
            switch (mPlayState)
            {
            case ePlayState.CrossFade:
                mCrossFadeTimer += deltaTime;
                if (mCrossFadeTimer > mCrossFadeDuration) { Unmute(); }
                else
                {
                    mMusicPlayer.SetVolumeRate(mMaxVolumeRate * mCrossFadeTimer / mCrossFadeDuration);
                }
                break;
            case ePlayState.CrossFadeMute:
                mCrossFadeTimer += deltaTime;
                if (mCrossFadeTimer > mCrossFadeDuration) { Mute(); }
                else
                {
                    mMusicPlayer.SetVolumeRate(mMaxVolumeRate * (1.0f - (mCrossFadeTimer / mCrossFadeDuration)));
                }
                break;
            case ePlayState.CrossFadeUnmute:
                mCrossFadeTimer += deltaTime;
                if (mCrossFadeTimer > mCrossFadeDuration) { Unmute(); }
                else
                {
                    mMusicPlayer.SetVolumeRate(mMaxVolumeRate * mCrossFadeTimer / mCrossFadeDuration);
                }
                break;
            case ePlayState.CrossFadeEnd:
                mCrossFadeTimer += deltaTime;
                if (mCrossFadeTimer > mCrossFadeDuration) { End(); }
                else
                {
                    mMusicPlayer.SetVolumeRate(mMaxVolumeRate * (1.0f - (mCrossFadeTimer / mCrossFadeDuration)));
                }
                break;
            }
        }

        /// <summary>
        /// Stops the player without checking the state, even if the track has already ended.
        /// </summary>
        public void End()
        {
            mMusicPlayer.Stop();
            mPlayState = ePlayState.End;
        }
    }

    /// <summary>
    /// Set by StartBgm. RestartBgm, UpdateBgm and the two switch methods do nothing until it is
    /// true.
    /// </summary>
    private bool mIsBgmStarted;

    /// <summary>
    /// Makes SwitchMainToBeatBgm a one-shot once the beat cross-fade has begun.
    /// </summary>
    private bool m_BeatSwitched;

    #endregion

    #region ロビーサーバー接続待機用データ

    /// <summary>
    /// Seconds StateLobbyConnectWait waits for LobbyConnectOk before reporting a lobby connection
    /// error.
    /// </summary>
    private const int LOBBY_SERVER_CONNECT_TIMEOUT_SEC = 3;
    private float mLobbyConnectTime;

    #endregion

    #region ネットワーク接続エラー検知用データ

    /// <summary>
    /// Interval in seconds between reachability checks in CheckAbleNetWorkConnect.
    /// </summary>
    private const int NETWORK_CONNECT_TIME_SEC = 1;
    private float mNetWorkConnectTime;

    #endregion

    #region 吹き出し再生チェック用データ

    private const int MAX_SEND_PHRASE_COUNT_PER_SECOND = 3;

    /// <summary>
    /// Entries older than one second are pruned on each SendPhrase call before the count is
    /// compared with the limit.
    /// </summary>
    private List<float> mActivatedPhraseList = new List<float>();   // 発動した吹き出しのリスト(発動した時間が格納されている)

    #endregion

	#region GameObjectプール用データ群
    // 毒ダメージオブジェクトプール
    private List<PoisonDamage> mPoisonDamageList = new List<PoisonDamage>();
    /// <summary>
    /// Parent transform for pooled poison damage objects; ResetPoisonDamageParent puts objects back
    /// under it.
    /// </summary>
    [SerializeField]
    private GameObject poolPoisonDamage;

    /// <summary>
    /// Parent for every command balloon created by CreateUseCommand.
    /// </summary>
    [SerializeField]
	private GameObject poolUseCommand;	// コマンドバルーンのプール
	#endregion

    private BattleMenu m_Menu;

    /// <summary>
    /// Instantiated once per new team id in CallbackTeamCreated.
    /// </summary>
    [SerializeField]
    private BattleTeam m_PrefabTeam;
    /// <summary>
    /// Instantiated for command, command object and description (range preview) hit areas.
    /// </summary>
    [SerializeField]
    private BattleHitArea m_PrefabHitArea;
    /// <summary>
    /// Live command and command object hit areas. Lookups match them by type, index and, for
    /// commands, group number.
    /// </summary>
    private List<BattleHitArea> mHitAreaList = new List<BattleHitArea>();

    #region 受信したデータを保持する変数群
    /// <summary>
    /// Parsed from downloaded JSON files in LoadMasterData and exposed through the read-only
    /// properties further down.
    /// </summary>
    private AnimationJsonData mPlayerJsonData;
    private AnimationJsonData mEnemyJsonData;
    private VehicleAnimationJsonData mVehicleJsonData;

    /// <summary>
    /// Keyed by unique user id. CallbackTeamCreated fills it and clears it within the same call.
    /// </summary>
    private Dictionary<ulong, List<Player>> m_NewEntryUserDataDict = new Dictionary<ulong, List<Player>>(); // 新規参加したチームのデータを更新を跨いで貯めておく用
    #endregion

    #region ゴール前演出で特別エフェクト表示をするかどうかフラグ

    /// <summary>
    /// Set by CtrlCallbackChangeGoalProgressTeam and consumed by the next CheckGoalReaction. If
    /// both flags are set in one frame, the start flag is handled first and the end flag the frame
    /// after.
    /// </summary>
    private bool m_StartGoalReactionFlag;
    private bool m_EndGoalReactionFlag;

    #endregion

    /// <summary>
    /// ゴール演出の1位、2位のIDを保持しておく
    /// </summary>
    private ulong m_FirstTeamId;
    /// <summary>
    /// Both ids keep their previous value when the controller has no team at that rank.
    /// </summary>
    private ulong m_SecondTeamId;

    #region 攻撃射程表示用データ群

    /// <summary>
    /// Team, player and command number whose attack range preview is shown. A command number of
    /// zero means no preview, and CloseDisplayHitArea resets all three.
    /// </summary>
    private ASClientOperations.Room.Game.Base.TeamCtrl m_DispHitAreaTeamData;
    private ASClientOperations.Room.Game.Base.Player m_DispHitAreaPlayerData;
    private byte m_DispHitAreaCommandNumber;

    /// <summary>
    /// Preview hit areas created on the first UpdateDisplayHitArea pass after ShowDisplayHitArea;
    /// later passes only move them.
    /// </summary>
    private List<BattleHitArea> m_DispHitAreaList = new List<BattleHitArea>();

    #endregion

    #region 以下のObserverは様々な箇所から変更要求を受けて、FixedUpdate(早くて30回/1秒)の更新に合わせて更新処理を行う仕組みにしている

    /// <summary>
    /// Both observers are created in Start. UpdateDatas drives the command object observer once per
    /// frame and the effect group observer through effectGroupObserver.
    /// </summary>
    private CommandObjectObserver m_CommandObjectObserver;
    private EffectGroupObserver m_EffectGroupObserver;

    #endregion

    #region ボタンコマンド

    /// <summary>
    /// コマンド発動可否チェック用辞書
    /// ※ Observerで更新チェック管理していないのは、イベントとして短い時間に大量に飛んでくることはない前提で
    ///   単純に都度発動可否チェックを行うようにしているため
    /// </summary>
    private Dictionary<uint, CommandReservation> mCommandReservationList = new Dictionary<uint, CommandReservation>();
    #endregion


    #region 使用コマンドリスト

    /// <summary>
    /// 使用しているコマンドのリスト
    /// </summary>
    private List<CommandBalloon> mUseCommandList = new List<CommandBalloon>();
    /// <summary>
    /// 使用しているコマンドを深度ソートを行ったリスト
    /// ※高速化対策に、前フレームのリストを使い回すように変更
    /// </summary>
    private List<CommandBalloon> mUseCommandSortList = new List<CommandBalloon>();

    #endregion

    #region 1フレームで、通信で受信したメッセージデータをバッファするためのクラス
    /// <summary>
    /// Messages received before they can be applied. CheckMessage walks the list on every game-loop
    /// pass and drops entries marked resolved, and ClearObjects empties it.
    /// </summary>
    private List<BaseMessageBuilder> m_MessageList = new List<BaseMessageBuilder>();
    /// <summary>
    /// Carries only the resolved flag, which CheckMessage uses to decide which entries to remove.
    /// </summary>
    public class BaseMessageBuilder
    {
        private bool m_Resolved;
        public BaseMessageBuilder()
        {
            m_Resolved = false;
        }

        public bool resolved { get { return m_Resolved; } }

        public void SetResolved(bool resolved)
        {
            m_Resolved = resolved;
        }
    }

    /// <summary>
    /// Wraps a goal, retire, clear or restart event together with its team view and the update
    /// count at which it becomes due. The setters return this so calls can be chained.
    /// </summary>
    public class ResultMessageBuilder : BattleManager.BaseMessageBuilder
    {
        private CommunicationSerializer m_Data;
        private BattleTeam m_Team;
        private uint m_UpdateCntTotal;
        public ResultMessageBuilder() : base() { }

        public CommunicationSerializer data { get { return m_Data; } }
        public BattleTeam team { get { return m_Team; } }
        public uint updateCntTotal { get { return m_UpdateCntTotal; } }

        public BattleManager.ResultMessageBuilder SetData(CommunicationSerializer data)
        {
            m_Data = data;
            return this;
        }

        public BattleManager.ResultMessageBuilder SetTeam(BattleTeam team)
        {
            m_Team = team;
            return this;
        }

        public BattleManager.ResultMessageBuilder SetUpdateCntTotal(uint updateCntTotal)
        {
            m_UpdateCntTotal = updateCntTotal;
            return this;
        }
    }

    /// <summary>
    /// A raw game operation that arrived after the sync snapshot but before the Quest state.
    /// CheckMessage forwards it to the controller unchanged.
    /// </summary>
    public class MessageBuilder : BattleManager.BaseMessageBuilder
    {
        private OperationGameCode m_Code;
        private uint m_UpdateCntTotal;
        private byte[] m_Stream;
        private ulong m_UserId;
        private ulong m_TeamId;

        public MessageBuilder() : base() { }
        public OperationGameCode code { get { return m_Code; } }
        public uint updateCntTotal { get { return m_UpdateCntTotal; } }
        public byte[] stream { get { return m_Stream; } }
        public ulong userId { get { return m_UserId; } }
        public ulong teamId { get { return m_TeamId; } }

        public BattleManager.MessageBuilder SetCode(OperationGameCode code)
        {
            m_Code = code;
            return this;
        }

        public BattleManager.MessageBuilder SetUpdateCntTotal(uint updateCntTotal)
        {
            m_UpdateCntTotal = updateCntTotal;
            return this;
        }

        public BattleManager.MessageBuilder SetStream(byte[] stream)
        {
            m_Stream = stream;
            return this;
        }

        public BattleManager.MessageBuilder SetUserId(ulong userId)
        {
            m_UserId = userId;
            return this;
        }

        public BattleManager.MessageBuilder SetTeamId(ulong teamId)
        {
            m_TeamId = teamId;
            return this;
        }
    }
    #endregion

    /// <summary>
    /// Declaration order matters: Update compares levels with &lt;=, so a new level must be
    /// inserted at the position matching its strictness.
    /// </summary>
    private enum ePauseLevel : byte
    {
        None,
        Game,
        All,

    }

    /// <summary>
    /// Animates treasure changes. It is cleared in StateSyncAllWait, updated in UpdateDatas and
    /// started by CtrlCallbackChangeTreasure.
    /// </summary>
    [SerializeField]
    private BattleTreasureShuffle m_BattleTreasureShuffle;

    #region OnApplicationPause用データ

    /// <summary>
    /// Non-null while a forced reload is waiting one frame to resume; it prevents a second wait
    /// coroutine from starting.
    /// </summary>
    private Coroutine m_ResumeWaitCoroutine;

    #endregion


    #region 汎用関数群

    /// <summary>
    /// Prepares what the state machine needs before the first Update: battle data, replay manager,
    /// peer listener, master data and observers. Any failure raises a Fatal error, which sets
    /// mState to Error and returns to the title when OK is pressed. On success, pause level Game
    /// lets Update run the state machine from InitAll.
    /// </summary>
    private void Start()
    {
        SoundManager.PlayCrossBGM(new List<MusicData>(), 0.8f);

        // バトルデータを取得、不正ならエラー表示
        var battleData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_BATTLE_DATA", true);
        if (battleData == null)
        {
            OnErrorBattle(eBattleErrorCode.Fatal, "不正な情報です");
            return;
        }
        m_BattleData = (BaseBattleData)battleData;

        if (!MenuManager.TipsIsOpen())
        {
            MenuManager.OpenTips(m_BattleData.tipsKind);
        }
        MenuManager.CloseTapGuard();
        if (MenuManager.FadeIsOpen())
        {
            MenuManager.CloseFadeView(null, 0.5f);
        }

        // The replay manager must exist before LoadMasterData and the state machine run, because
        // IsReplay is derived from it and steers every later branch.
        if (m_BattleData is ReplayBattleData)
        {
            mReplayMgr = new BattleReplayManager();
            mReplayMgr.SetOnErrorListener((string message) => { OnErrorBattle(eBattleErrorCode.Error, message); });
        }

        m_Peer.SetListener(this);

        // マスタデータ系の読み込み、失敗ならエラー表示
        if (!LoadMasterData())
        {
            OnErrorBattle(eBattleErrorCode.Fatal, "不正な情報です");
            return;
        }

        // Observerインスタンスの初期化処理
        m_CommandObjectObserver = new CommandObjectObserver();
        m_EffectGroupObserver = new EffectGroupObserver();

        // ポーズの初期化
        m_PauseLevel = ePauseLevel.Game;

        // バトルシーン状態の初期化
        mState = eState.InitAll;
    }

    /// <summary>
    /// Each frame refreshes the cached time values. Unless fully paused, it then advances battle
    /// time, services the peer, runs the game loop when unpaused, and runs the current state's
    /// handler. Phase changes are logged last.
    /// </summary>
    void Update()
    {
        m_DeltaTime = TimeManager.deltaTime;
        m_RealtimeSinceStartup = TimeManager.realtimeSinceStartup;

        if (m_PauseLevel <= ePauseLevel.Game)
        {
            float deltaTime = this.deltaTime;
            // Example: deltaTime 0.033 with SlowRate 0.5 and replay speed 2 adds 0.033 to battle
            // time.
            deltaTime *= SlowRate;
            deltaTime *= MasterPlaySpeed;
            m_ElpasedTime += deltaTime;


            // Replays take their data from the replay manager, so the network peer is not
            // serviced.
            if (!IsReplay) { m_Peer.Service(); }

            if (m_PauseLevel <= ePauseLevel.None)
            {
                #region ゲーム動作Updateループ(通信Updateに合わせて動くUpdate)

                // The loop runs once and then repeats while the controller still has pre-set
                // messages, so a backlog is caught up within one frame. isLoopFirst tells the
                // controller which pass is the first.
                for (bool isLoopFirst = true; isLoopFirst || mGameCtrl.PreSetMessageCount > 0; isLoopFirst = false)
                {
                    // Update count up to which buffered result messages may be applied. Online it
                    // comes from the controller; in replays UpdateCtrlReplay writes it through the
                    // ref parameter.
                    uint removeUpdateCntTotal = 0;
                    if (!IsReplay)
                    {
                        removeUpdateCntTotal = mGameCtrl.GetRemoveUpdateCntTotal();
                        mGameCtrl.UpdateCtrl(isLoopFirst, removeUpdateCntTotal);
                    }
                    else
                    {
                        mGameCtrl.UpdateCtrlReplay(isLoopFirst, mMasterPlaySpeed, mReplayMgr, myTeamId, UserId, ref removeUpdateCntTotal);
                    }

                    // NOTE 適正な場所が見当たらないためなくなく
                    mGameCtrl.GetBase().UpdateDispCommandReservationHitArea();
                    mGameCtrl.GetBase().UpdateLightingCommand(myTeam.GetData(), UserId);
                    
                    // Buffered results due at or before this count are applied before the teams
                    // read their new data.
                    CheckMessage(removeUpdateCntTotal);

                    // Team views take the controller's data only after this pass's messages have
                    // been applied.
                    TeamUpdate();
                }
                #endregion

                // ゲーム動作ループと関係なく、内部数値に合わせてビジュアル更新するループ
                UpdateDatas();

                // ゴール前演出に関わる処理をチェック
                CheckGoalReaction();

                // Uses the unscaled deltaTime, so BGM fades keep their real-time length during
                // slow play and at changed replay speeds.
                UpdateBgm();

                // 描画順を適切なものに
                SetDepths();
            }

            #region 状態別のUpdate処理
            // The state handler runs after the game loop in the same frame, so a transition made
            // here reaches the game loop on the next frame.
            switch (mState)
            {
                case eState.InitAll:        StateInitAll(); break;
                case eState.InitComplete:   StateInitComplete(); break;
                case eState.RoomInfoWait:   StateRoomInfoWait(); break;
                case eState.LobbyConnectWait: StateLobbyConnectWait(); break;
                case eState.RoomIpWait:     StateRoomIpWait(); break;
                case eState.RoomConnectWait: StateRoomConnectWait(); break;
                case eState.RoomJoinWait:   StateRoomJoinWait(); break;
                case eState.RoomPrepareWait: StateRoomPrePareWait(); break;
                case eState.QuestInfoWait:  StateQuestInfoWait(); break;
                case eState.QuestCreate:    StateQuestCreate(); break;
                case eState.SyncAllWait:    StateSyncAllWait(); break;
                case eState.Quest:          StateQuest(); break;
                case eState.EndGame:        StateEndGame(); break;
            }

            // Reachability is checked only once the connection sequence has started, that is from
            // RoomInfoWait onward.
            if (mState >= eState.RoomInfoWait)
            {
                CheckAbleNetWorkConnect();
            }

            #endregion
        }
        // Runs even at pause level All, so transitions made by errors or callbacks are still
        // logged.
        if (m_PrevState != mState)
        {
            m_PrevState = mState;
            DebugLogView.Instance.AddLog("状態 " + mState + " に遷移.", Color.yellow);
        }
    }


    private static readonly Color DARK_ORANGE = new Color32(0xFF, 0x8C, 0x00, 0xFF); // Unityにも定義ないし、リソースにもないっていう。
    /// <summary>
    /// On pause, an online battle stops Update entirely (level All) and shows tips, while a replay
    /// pauses playback if it is in Quest. On resume, a connected online session past room
    /// preparation rebuilds from RoomPrepareWait; otherwise everything restarts from InitAll.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {

        if (pauseStatus)
        {
            DebugLogView.Instance.AddLog("ポーズ (" + mState + ")", DARK_ORANGE);
            if (!IsReplay)
            {
                MenuManager.CloseFadeView(null, 0.5f);
                m_PauseLevel = ePauseLevel.All;
                if (!MenuManager.TipsIsOpen())
                {
                    MenuManager.ShowTips();
                }
            }
            else
            {
                // リプレイ再生中ならポーズする
                if (mState == eState.Quest) { menu.PauseReplay(); }
            }
        }
        else
        {
            if (!IsReplay)
            {
                if (m_Peer.isConnected && mState >= eState.RoomPrepareWait) // NOTE とりあえず、部屋入りまーは、完全インイニシャルを回避
                {
                    m_PauseLevel = ePauseLevel.Game;
                    // ClearObjects resets the controller and the views. Clearing ResumeFlags then
                    // makes the states from RoomPrepareWait to SyncAllWait wait again for quest
                    // data, loads and the full sync.
                    ClearObjects();
                    ResetEventState(eEventState.ResumeFlags);
                    mState = eState.RoomPrepareWait;
                }
                else
                {
                    m_PauseLevel = ePauseLevel.Game;
                    // Without a live peer, the whole connection sequence is repeated, including
                    // the battle info API.
                    mState = eState.InitAll;
                }
            }
            DebugLogView.Instance.AddLog("レジューム (" + mState + ")", DARK_ORANGE);
        }
    }

    /// <summary>
    /// 戦闘の更新処理
    /// </summary>
    private void TeamUpdate()
    {
        // Walks backwards because teams can be removed inside the loop. A removed team is also
        // taken out of the menu and the simplified team list, and is destroyed at once.
        for (int i = m_TeamList.Count-1; i >= 0; i--)
        {
            var team = m_TeamList[i]; 
            var data = mGameCtrl.GetTeamData(team.TeamId);
            if (data == null)
            { // メモリに残ってたチームデータが更新の結果消えていたらチームを破棄
                m_TeamList.RemoveAt(i);
                menu.RemoveTeam(team.TeamId);
                menu.MainView.TeamSimplicityList.RemoveTeamData(team.TeamId);
                team.DeleteObject();
                if (team != null)
                {
                    DestroyImmediate(team.gameObject);
                }
            }
            else
            {
                // Surviving teams receive this pass's controller data before their triggers run.
                team.SetUpdateData(data);

                team.UpdateTrigger();
            }
        }
    }
    /// <summary>
    /// Visual pass, run once per frame after the game loop. It updates effects, team views, camera,
    /// map, treasure, shuffle, command objects, menu, central effects and the range preview, in the
    /// order the NOTE comments rely on.
    /// </summary>
    private void UpdateDatas()
    {
        effectGroupObserver.UpdateEffects();

        // This is the same removal as in TeamUpdate, simplified team list included. Teams dropped
        // between the two loops are caught by whichever runs first.
        for (int i = m_TeamList.Count - 1; i >= 0; i--)
        {
            var team = m_TeamList[i];
            var data = mGameCtrl.GetTeamData(team.TeamId);
            if (data == null)
            { // メモリに残ってたチームデータが更新の結果消えていたらチームを破棄
                m_TeamList.RemoveAt(i);
                menu.RemoveTeam(team.TeamId);
                menu.MainView.TeamSimplicityList.RemoveTeamData(team.TeamId);
                team.DeleteObject();
                if (team != null)
                {
                    DestroyImmediate(team.gameObject);
                }
            }
            else
            {
                // Existing teams redraw from the data TeamUpdate already set, without taking new
                // data here.
                team.UpdateObject();
            }
        }

        SingletonMonoBehaviour<BattleCamera>.Instance.UpdateData();

        mBattleMap.UpdateObject();
        if (mBattleTreasure != null)
        {
            mBattleTreasure.UpdateObject();
        }

        m_BattleTreasureShuffle.UpdateData();

        m_CommandObjectObserver.Update(mGameCtrl.GetBase()); // NOTE メニュー更新の前で！

        if (menu.isCreated)
        {
            menu.UpdateData();
        }

        // 画面中央のエフェクトの深度に影響するので、メニュー更新の後で！
        m_LastEffectOrderIndex = SingletonMonoBehaviour<BattleEffectManager>.Instance.UpdateEffects();

        UpdateDisplayHitArea();
    }

    /// <summary>
    /// Destroys the pooled poison damage entries, then forces release of every loaded resource.
    /// </summary>
    void OnDestroy()
    {
        // プールオブジェクトを破棄する
        for (int i = 0, n = mPoisonDamageList.Count; i < n; i++)
        {
            Destroy(mPoisonDamageList[i]);
            mPoisonDamageList[i] = null;
        }

        ResourceManager.AllReleaseForce();
    }
    #endregion
    #region ネットワーク検知

    /// <summary>
    /// Polls device reachability about once per second, except in replays; while an error is
    /// showing, the timer does not advance. Example: with 0.4-second frames the total reaches 1.2
    /// on the third frame, a check runs and the timer resets to 0.
    /// </summary>
    private void CheckAbleNetWorkConnect()
    {
        if (IsReplay) { return; }
        if (mState == eState.Error || m_ConnectErrorDialog != null) { return; }

        mNetWorkConnectTime += m_DeltaTime;
        if (mNetWorkConnectTime > NETWORK_CONNECT_TIME_SEC)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // The returned dialog is kept so later checks stop while it is open.
                m_ConnectErrorDialog = OnErrorBattle(eBattleErrorCode.Error, TextGetter.Get("Popup_ApiError"));
            }
            mNetWorkConnectTime = 0;
        }
    }

    #endregion

    #region BGM管理関数群

    /// <summary>
    /// Seconds for slow-mode track switches, and for the longer main-to-beat switch near the goal.
    /// </summary>
    private static readonly float CROSSFADE_BGM_DURATION = 0.1f;
    private static readonly float CROSSFADE_BGM_BEAT_DURATION = 5.0f;
    /// <summary>
    /// BGMを最初から再生する
    /// </summary>
    public void StartBgm()
    {
        // Only the first call builds the track list; later calls keep the existing players.
        if (!mIsBgmStarted)
        {
            // Tracks are wrapped in list order, which must match the eBgmType indexes used
            // elsewhere in this class.
            List<MusicData> _musicDataList = SoundConst.GetBattleBgmList(m_DungeonData.prefix, battleKind);
            SoundManager.PlayBattleBGM(_musicDataList);

            for (int i = 0; i < _musicDataList.Count; ++i)
            {
                MusicData _musicData = _musicDataList[i];
                SoundInfo soundInfo = new SoundInfo();
                string _name = _musicData.name;
                // The sound table supplies each track's ceiling; a value of -1 marks the track as
                // NoSound.
                soundInfo.Init(SoundManager.GetBattleBGM(_name),TorokkoSound.GetMaxBgmVolumeRate(_name));
                mBgmInfoList.Add(soundInfo);
            }

            mIsBgmStarted = true;
        }
    }

    /// <summary>
    /// Sets track volumes immediately, without fades, after a full sync. In slow play only the Slow
    /// track plays. Otherwise Chaser plays and Slow is muted; Normal plays, unless the remaining
    /// distance is already within the last-spurt distance, in which case Normal ends and Beat
    /// plays.
    /// </summary>
    private void RestartBgm()
    {
        if (mIsBgmStarted)
        {
            if (!mGameCtrl.IsSlowPlay)
            {
                if (menu.MainView.MiniMap.RemainDistance <= GameParameters.Instance.LastspurtDistance)
                {
                    mBgmInfoList[(int)eBgmType.Normal].End();
                    mBgmInfoList[(int)eBgmType.Beat].Unmute();
                }
                else
                {
                    mBgmInfoList[(int)eBgmType.Normal].Unmute();
                }
                mBgmInfoList[(int)eBgmType.Chaser].Unmute();
                mBgmInfoList[(int)eBgmType.Slow].Mute();
            }
            else
            {
                mBgmInfoList[(int)eBgmType.Normal].Mute();
                mBgmInfoList[(int)eBgmType.Beat].Mute();
                mBgmInfoList[(int)eBgmType.Chaser].Mute();
                mBgmInfoList[(int)eBgmType.Slow].Unmute();
            }
        }
    }

    private void UpdateBgm()
    {
        // The chaser ceiling is recomputed before the fades advance, so each fade uses this
        // frame's ceiling.
        if (mIsBgmStarted)
        {
            UpdateChaserBgm();

            for(int i=0; i< mBgmInfoList.Count; ++i)
            {
                mBgmInfoList[i].UpdateCrossFade(this.deltaTime);
            }
        }
    }
    /// <summary>
    /// Sets the chaser track's ceiling from the distance that matters. If my team carries the
    /// treasure, that is the nearest other team in STANDBY; otherwise it is the cached treasure
    /// carrier. With no candidate the distance stays at 9999.
    /// </summary>
    private void UpdateChaserBgm()
    {
        SoundInfo chaserBgmInfo = mBgmInfoList[(int)eBgmType.Chaser];

        float _nearestDistance = 9999;

        if (myTeam.TeamId == treasureOwnerTeamId)
        {
            // 自分のチームが宝を持っている場合は、自分以外一番近くのチームを探索
            for (int i = 0; i < m_TeamList.Count; i++)
            {
                BattleTeam _team = m_TeamList[i];
                if (_team.IsMyTeam) { continue; }
                if (_team.TeamState != TeamState.STANDBY) { continue; }

                float distance = Mathf.Abs(myTeam.Position.x - _team.Position.x);
                if (distance < _nearestDistance)
                {
                    _nearestDistance = distance;
                }
            }
        }
        else
        {
            // 宝を持ったチームがいる場合は距離を表示する(最新だけ取得したい場合は、BattleTreasureShuffleから取得すること)
            if (mTreasureTeam != null)
            {
                _nearestDistance = Mathf.Abs(myTeam.Position.x - mTreasureTeam.Position.x);
            }
        }

        // The ceiling falls by 1/7 per unit of distance beyond 3 and is capped at 0.6. Example: an
        // original ceiling of 0.8 at distance 1 gives 0.8 + 2/7 ≈ 1.09, capped to 0.6; at distance
        // 10 it gives 0.8 - 1 = -0.2.
        float _maxVolumeRate = chaserBgmInfo.OriginalMaxVolumeRate - ((_nearestDistance - 3) / 7);
        if(_maxVolumeRate > 0.6f){ _maxVolumeRate = 0.6f; }

        chaserBgmInfo.SetMaxVolumeRate(_maxVolumeRate);
        // Applies the new ceiling immediately unless the track is in the Mute state.
        if (!chaserBgmInfo.IsMute) { chaserBgmInfo.Unmute(); }
    }

    /// <summary>
    /// Cross-fades Normal out and Beat in over five seconds, once, guarded by m_BeatSwitched.
    /// Nothing happens in slow play or when the Beat track has no sound.
    /// </summary>
    private void SwitchMainToBeatBgm()
    {
        if (mIsBgmStarted && !mGameCtrl.IsSlowPlay)
        {
            if (m_BeatSwitched) { return; }

            if (mBgmInfoList[(int)eBgmType.Beat].NoSound) { return; }
            m_BeatSwitched = true;
            mBgmInfoList[(int)eBgmType.Normal].CrossFadeMute(CROSSFADE_BGM_BEAT_DURATION);
            mBgmInfoList[(int)eBgmType.Beat].CrossFade(CROSSFADE_BGM_BEAT_DURATION);
        }
    }

    /// <summary>
    /// Entering slow play cuts the regular tracks at once and fades Slow in. Leaving it fades the
    /// regular tracks back in and Slow out; inside the last-spurt distance, Beat is chosen over
    /// Normal when Beat has sound.
    /// </summary>
    private void SwitchSlowBgm(bool isSlow)
    {
        if (mIsBgmStarted)
        {
            if (isSlow)
            {
                mBgmInfoList[(int)eBgmType.Normal].Mute();
                mBgmInfoList[(int)eBgmType.Beat].Mute();
                mBgmInfoList[(int)eBgmType.Chaser].Mute();
                mBgmInfoList[(int)eBgmType.Slow].CrossFade(CROSSFADE_BGM_DURATION);
            }
            else
            {
                if (menu.MainView.MiniMap.RemainDistance <= GameParameters.Instance.LastspurtDistance)
                {
                    if (!mBgmInfoList[(int)eBgmType.Beat].NoSound)
                    {
                        mBgmInfoList[(int)eBgmType.Normal].End();
                        mBgmInfoList[(int)eBgmType.Beat].CrossFade(CROSSFADE_BGM_DURATION);
                    }
                    else
                    {
                        mBgmInfoList[(int)eBgmType.Normal].CrossFade(CROSSFADE_BGM_DURATION);
                    }
                }
                else
                {
                    mBgmInfoList[(int)eBgmType.Normal].CrossFade(CROSSFADE_BGM_DURATION);
                }
                mBgmInfoList[(int)eBgmType.Chaser].CrossFade(CROSSFADE_BGM_DURATION);
                mBgmInfoList[(int)eBgmType.Slow].CrossFadeMute(CROSSFADE_BGM_DURATION);
            }
        }
    }

    /// <summary>
    /// Stops every track at once. Ended tracks then ignore later mute and fade requests.
    /// </summary>
    public void EndBgm()
    {
        for(int i=0; i< mBgmInfoList.Count; ++i)
        {
            mBgmInfoList[i].End();
        }
    }

    /// <summary>
    /// The duration is compared with accumulated deltaTime, so callers here pass seconds, for
    /// example 3.0 when a win starts.
    /// </summary>
    public void FadeMuteBgm(float CountMs)
    {
        for (int i = 0; i < mBgmInfoList.Count; ++i)
        {
            mBgmInfoList[i].CrossFadeMute(CountMs);
        }
    }

    public void FadeUnmuteBgm(float CountMs)
    {
        for (int i = 0; i < mBgmInfoList.Count; ++i)
        {
            mBgmInfoList[i].CrossFadeUnmute(CountMs);
        }
    }

    /// <summary>
    /// Fades every track out and then stops it; used when my team retires.
    /// </summary>
    public void FadeEndBgm(float CountMs)
    {
        for (int i = 0; i < mBgmInfoList.Count; ++i)
        {
            mBgmInfoList[i].CrossFadeEnd(CountMs);
        }
    }

    #endregion

    #region バトルゲームイベント処理

    /// <summary>
    /// Tears down everything built for a quest so the state machine can rebuild it. It resets the
    /// controller to INIT with the start move count and clears the camera, effects and observers.
    /// It destroys team views, map, treasure and hit areas, and clears menu objects and buffered
    /// messages.
    /// </summary>
    private void ClearObjects()
    {
        if (mGameCtrl != null)
        {
            mGameCtrl.SetGameState(GameCtrlState.INIT);
            mGameCtrl.InitCtrl(IsReplay, mStartMoveCountTotal);
        }

        // NOTE これらのデータ破棄要求も一応observerに溜め込みたい気もするけど、実装上使わないところ(ロビーから離脱する時とか)で使うことになるので、ダイレクト発動で対応してる。
        SingletonMonoBehaviour<BattleCamera>.Instance.Clear();
        SingletonMonoBehaviour<BattleEffectManager>.Instance.Clear();
        m_EffectGroupObserver.Clear(); // NOTE エフェクトの破棄要求自体は溜め込んでも良い気とこの時点で敢えてのダイレクト発動

        // ViewTeamを破棄する
        for (int i = m_TeamList.Count - 1; i >= 0; i--)
        {
            var team = m_TeamList[i];
            m_TeamList.RemoveAt(i);
            menu.RemoveTeam(team.TeamId);
            team.DeleteObject();
            DestroyImmediate(team.gameObject);
        }
        m_TeamList.Clear();

        // ダンジョンを破棄する
        if (mBattleMap != null)
        {
            mBattleMap.DeleteObject();

            DestroyImmediate(mBattleMap.gameObject);
        }
        // Nulling these fields makes CallbackDungeonCreated instantiate fresh map and treasure
        // objects.
        mBattleMap = null;

        if (mBattleTreasure != null)
        {
            DestroyImmediate(mBattleTreasure.gameObject);
        }
        mBattleTreasure = null;

        m_CommandObjectObserver.Clear();

        // コマンドのヒットエリアを破棄する
        foreach (BattleHitArea hitArea in mHitAreaList)
        {
            hitArea.DeleteObject();
            DestroyImmediate(hitArea.gameObject);
        }
        mHitAreaList.Clear();
        CloseDisplayHitArea();

        // その他UIを破棄する
        menu.ClearObjects();
        menu.BattleMessage.Clear();
        m_MessageList.Clear();
    }

    #region ステートに合わせた各状態の処理関数群
    /// <summary>
    /// Entry point of every start and restart. Online, it moves to InitComplete to call the API. A
    /// replay reads the room type and start move count from the recorded data, creates the
    /// controller and feeds the recorded quest data directly, skipping all connection states.
    /// </summary>
    private void StateInitAll()
    {
        ClearObjects();
        m_ElpasedTime = 0;
        muEventState = 0;

        if (!IsReplay)
        {
            mState = eState.InitComplete;
        }
        else
        {
            var replayData = (ReplayBattleData)m_BattleData;
            m_RoomType = replayData.roomType;
            // Must run before CreateGameCtrl, which passes mStartMoveCountTotal to the controller
            // constructor.
            mStartMoveCountTotal = mReplayMgr.Init(replayData);

            CreateGameCtrl();

            var questData = mReplayMgr.GetQuestData(myTeamId);
            PhotonCallbackReceiveQuestData(questData, 6); // NOTE 6 はByteTypeの型バイトのサイズ

            mState = eState.QuestInfoWait;
        }
    }

    /// <summary>
    /// Requests the room id, room server id and room type. The state moves to RoomInfoWait right
    /// after the request is issued, and success is detected there through the RoomInfoReceive bit.
    /// </summary>
    private void StateInitComplete()
    {
        DebugLogView.Instance.AddLog("NetworkAPI_TeamBattleInfo Execute", DARK_ORANGE);

        var api = new NetworkAPI_TeamBattleInfo();
        api.Run(
            (NetworkAPI_Base ret) =>
            {
                DebugLogView.Instance.AddLog("NetworkAPI_TeamBattleInfo Success", DARK_ORANGE);

                Dictionary<string, object> decDictionary = ret.responce.GetResult();
                m_RoomId = DataGetter.GetDictData<short>(decDictionary, "roomId");
                m_RoomServerId = DataGetter.GetDictData<uint>(decDictionary, "roomServerId");
                // The room type arrives as an integer and is narrowed through byte to the enum.
                m_RoomType = (eBattleRoomType)(byte)DataGetter.GetDictData<Int32>(decDictionary, "roomType");

                // Online, the controller is created here, so its type follows the room type the
                // server returned.
                CreateGameCtrl();

                // API成功したので、ロビーサーバー接続
                SetEventState(eEventState.RoomInfoReceive);
            },
            (NetworkAPI_Base ret) =>
            {
                DebugLogView.Instance.AddLog("NetworkAPI_TeamBattleInfo Error", DARK_ORANGE);
                // A server-error response gets a retryable error dialog (reconnect from InitAll),
                // opened only if none is already showing. Any other error code ends the battle.
                if (ret.GetResCode() == (int)ResponseData.eApiResponseCode.ServerError)
                {
                    // Timeout
                    if (m_ConnectErrorDialog == null)
                    {
                        m_ConnectErrorDialog = OnErrorBattle(eBattleErrorCode.Error, ret.GetResCodeMsg());
                    }
                }
                else
                {
                    OnErrorBattle(eBattleErrorCode.EndBattle, ret.GetResCodeMsg());
                }
            });

        mState = eState.RoomInfoWait;
    }

    private void StateRoomInfoWait()
    {
        // Any previous connection is dropped before connecting to the lobby and starting the lobby
        // timeout.
        if (IsEventState(eEventState.RoomInfoReceive))
        {
            DisconnectPeer();
            m_Peer.ConnectLobby();
            mLobbyConnectTime = 0;
            mState = eState.LobbyConnectWait;
        }
    }
    private void StateLobbyConnectWait()
    {
        if (IsEventState(eEventState.LobbyConnectOk))
        {
            // ルームに入る前にロビーサーバーでルームサーバーのIPを取得
            if (m_RoomServerId == 0 || m_RoomId == 0)
            {
                // With no assigned room, the lobby is asked for a server to create one on;
                // otherwise it is asked for the server hosting the given room.
                m_Peer.OpCreateGetRoomServerIp();
            }
            else
            {
                m_Peer.OpJoinGetRoomServerIp(m_RoomServerId, m_RoomId);
            }
            mState = eState.RoomIpWait;
        }
        else
        {
            // Example: with 0.5-second frames and no LobbyConnectOk, the timeout fires on the
            // seventh frame, when 3.5 exceeds 3.
            mLobbyConnectTime += m_DeltaTime;
            if (mLobbyConnectTime > LOBBY_SERVER_CONNECT_TIMEOUT_SEC)
            {
                DisconnectPeer();
                OnPhotonError(ePeerErrorCode.ErrorConnectLobby, "Invalid format");
            }
        }
    }

    private void StateRoomIpWait()
    {
        // The lobby connection is closed before connecting to the room server at the address
        // stored by OnGetRoomServerIp.
        if (IsEventState(eEventState.ServerIpReceive))
        {
            DisconnectPeer();
            m_Peer.ConnectRoom(m_RoomServerAddress);
            mState = eState.RoomConnectWait;
        }
    }

    private void StateRoomConnectWait()
    {
        if (IsEventState(eEventState.RoomConnectOk))
        {
            // ルーム部屋は自分のチーム番号で入る
            if (m_RoomServerId == 0 || m_RoomId == 0)
            {
                // Both paths join with my team id. The create path also sends the room type; the
                // join path sends the known room id.
                m_Peer.OpCreateJoinRoom(myTeamId, (byte)m_RoomType);
            }
            else
            {
                m_Peer.OpJoinRoom(myTeamId, m_RoomId);
            }
            mState = eState.RoomJoinWait;
        }
    }

    private void StateRoomJoinWait()
    {
        if (IsEventState(eEventState.RoomJoinOk))
        {
            mState = eState.RoomPrepareWait;
        }
    }

    /// <summary>
    /// Waits for the controller to report the room as prepared before requesting quest data. An
    /// EndGame event in this state restarts from InitAll instead.
    /// </summary>
    private void StateRoomPrePareWait()
    {
        if (IsEventState(eEventState.EndGame))
        {
            mState = eState.InitAll;
        }
        else if (mGameCtrl.IsRoomPrepared)
        {
            m_Peer.OpGetQuestData();
            mState = eState.QuestInfoWait;
        }
    }

    private void StateQuestInfoWait()
    {
        if (IsEventState(eEventState.EndGame))
        {
            mState = eState.InitAll;
        }
        else if (IsEventState(eEventState.QuestInfoReceive))
        {
            mState = eState.QuestCreate;
        }
    }

    /// <summary>
    /// Builds the menu and waits for the dungeon, menu and treasure loads. It then requests the
    /// full sync online, or feeds the recorded sync data in a replay.
    /// </summary>
    private void StateQuestCreate()
    {
        if (IsEventState(eEventState.EndGame))
        {
            mState = eState.InitAll;
        }
        else
        {
            // The menu is built from this branch until its load callback sets MenuLoadComplete.
            if (!IsEventState(eEventState.MenuLoadComplete))
            {
                menu.Create(
                    (BattlePlayer player, CommandState commandData) => { OnClickCommand(player, commandData); },
                    () =>
                    {
                        DebugLogView.Instance.AddLog("MenuLoadComplete", Color.yellow);
                        SetEventState(eEventState.MenuLoadComplete);
                    }
                );
                menu.MainView.MiniMap.SetGoalPositionX(goalPosition);
                // OnRemainDistance is registered with the last-spurt distance and switches the BGM
                // to the beat track.
                menu.MainView.MiniMap.SetOnDistanceListener(GameParameters.Instance.LastspurtDistance, OnRemainDistance);

                // 大会用バトル時は、距離を進行度で表示する
                if (battleKind == eBattleKind.TournamentBattle)
                {
                    menu.MainView.MiniMap.ActivateDistance(false);
                }
                else
                {
                    menu.MainView.MiniMap.ActivateDistance(true);
                }

                if (IsReplay)
                {
                    menu.BindReplay(ChangePlaySpeed, ReplayEnd);
                }
            }

            if (IsEventState(eEventState.DungeonLoadComplete | eEventState.MenuLoadComplete | eEventState.TreasureLoadComplete))
            {
                if (!IsReplay)
                {
                    // ロードが完了したので同期データを要求
                    m_Peer.OpGetGameSyncAll();
                }
                else
                {
                    var syncAllData = mReplayMgr.GetSyncAllData(myTeamId);
                    PhotonCallbackGameSyncAll(syncAllData, 6); // NOTE 6 はByteTypeの型バイトのサイズ
                }

                mState = eState.SyncAllWait;
            }
        }
    }

    /// <summary>
    /// Runs once the full sync arrives. It restores BGM, idles the controller, hands existing
    /// command reservations to players and applies the speed rate. It then wires my team's
    /// listeners, initialises map, menu, shuffle and treasure, unpauses the game loop and enters
    /// Quest.
    /// </summary>
    private void StateSyncAllWait()
    {
        if (IsEventState(eEventState.EndGame))
        {
            mState = eState.InitAll;
        }
        else
        {
            if (IsEventState(eEventState.SyncAllReceive))
            {
                RestartBgm();
                mGameCtrl.SetGameState(GameCtrlState.IDLE);

                SyncCommandSetFromCommandReservation();

                // Applies the combined slow and replay speed to views that exist only from this
                // point.
                SetSpeedRate(SlowRate * MasterPlaySpeed);

                // isTutorial is tested first because IsTutorialStep casts the controller to the
                // tutorial type.
                if (isTutorial && IsTutorialStep(ASClientOperations.Room.Game.TutorialBattle.eTutorialState.STEP_2_1_0))
                {
                    menu.SetCountdownTeam(GetTeamByFirstEnemy());
                }
                else
                {
                    menu.SetCountdownTeam(myTeam);
                }

                myTeam.OnGoalListener = OnGoalListener;
                myTeam.OnRetireListener = OnRetireListener;
                myTeam.OnBattleWinListener = OnBattleWinListener;
                myTeam.OnJoinWaitListener = OnJoinWaitListener;
                myTeam.OnPassGoalLineListener = OnPassGoalLineListener;
                myTeam.OnStandbyListener = OnStandbyListener;
                myTeam.OnCountdownStartListener = OnCountdownStartListener;
                myTeam.OnCountdownEndListener = OnCountdownEndListener;
                myTeam.OnPlayStartLoopListener = null;
                myTeam.OnChaseListener = OnChaseListener;

                // ダンジョン初期データのセット
                mBattleMap.FirstSetup();

                // メニュー初期ビューセット
                menu.InitObjects();
                menu.MainView.Init();

                //Shuffle管理クラスを初期化
                m_BattleTreasureShuffle.Clear();

                if (mBattleTreasure != null)
                {
                    mBattleTreasure.AttachImmediate();
                    mBattleTreasure.gameObject.SetActive(true);
                }

                // From here Update runs the game loop, and callbacks stop buffering because mState
                // is now past SyncAllWait.
                m_PauseLevel = ePauseLevel.None;
                mState = eState.Quest;

                // 破棄時点で登録したままのバックエンドチェイスできなくなったバグ対策
                Command000143.s_LoopInvoker.Clear();
                MenuManager.OpenFadeView(
                    () =>
                    {
                        MenuManager.CloseFadeView(null, 0.5f);
                        MenuManager.CloseTips();
                    }, 0.5f, false);
            }
        }
    }

    /// <summary>
    /// Moves to EndGame, whose handler is empty.
    /// </summary>
    private void StateQuest()
    {
        if (IsEventState(eEventState.EndGame))
        {
            mState = eState.EndGame;
        }
    }

    private void StateEndGame()
    {
    }

    /// <summary>
    /// Public entry that leaves the battle the same way the EndBattle error button does.
    /// </summary>
    public void EndBattleForce()
    {
        EndBattle();
    }

    /// <summary>
    /// Disconnects, stops Update completely, releases the controller and moves to the grouping menu
    /// that matches the battle kind.
    /// </summary>
    private void EndBattle()
    {
        DisconnectPeer();
        m_PauseLevel = ePauseLevel.All;
        MenuManager.ShowTips();

        if (mGameCtrl != null)
        {
            mGameCtrl.ReleaseCtrl();
        }

        switch (battleKind)
        {
            case eBattleKind.FreeBattle: menu.ScreenTransitions(eScreenId.FreeBattleGroupingMenu, true, false); break;
            default: menu.ScreenTransitions(eScreenId.GroupingMenu, true, false); break;
        }
    }

    private void DisconnectPeer()
    {
        m_Peer.Disconnect();
    }

    /// <summary>
    /// Limited to three phrases per sliding second, measured with realtimeSinceStartup. Example:
    /// sends at 0.1, 0.4 and 0.8 fill the window, one at 0.9 is dropped, and at 1.2 the 0.1 entry
    /// has aged out so the send goes through. A sent phrase is echoed locally, and the method
    /// returns true whether or not it sent anything.
    /// </summary>
    public bool SendPhrase(RequestEvent.PhraseType phraseType, byte phraseNumber, ulong userId)
    {
        float time = realtimeSinceStartup;
        mActivatedPhraseList.RemoveAll(activatedTime => time - activatedTime >= 1.0f);

        if (mActivatedPhraseList.Count < MAX_SEND_PHRASE_COUNT_PER_SECOND)
        {
            var phrase = m_Peer.OpSendPhrase(phraseType, phraseNumber, userId);
            mActivatedPhraseList.Add(realtimeSinceStartup);

            switch (phrase.type)
            {
                case RequestEvent.PhraseType.STAMP:
                    menu.MainView.ShowPhrase(true, phrase.userId, MyMainPlayer.GetPhraseStringByNumber(phrase.phraseNumber));
                    break;
                case RequestEvent.PhraseType.COMMAND_PHRASE:
                    CommandID commandId = CommandID.Invalid;
                    // The command id is resolved from whichever of my main or sub player sent the
                    // phrase; any other user leaves it Invalid. The message stays empty when the
                    // master lookup returns null.
                    if (phrase.userId == MyMainPlayer.UserId)
                    {
                        commandId = MyMainPlayer.GetCommandIdByNumber(phrase.phraseNumber);
                    }
                    else if (phrase.userId == MySubPlayer.UserId)
                    {
                        commandId = MySubPlayer.GetCommandIdByNumber(phrase.phraseNumber);
                    }
                    var commandData = MasterCommand.Get(((uint)commandId).ToString());
                    string message = string.Empty;
                    if(commandData != null)
                    {
                        message = string.Format(TextGetter.Get("Battle_CommandPhraseFormat"), ColorUtility.ToHtmlStringRGBA(commandData.imageColor), commandData.name);
                    }
                    menu.MainView.ShowPhrase(true, phrase.userId, message);
                    break;
            }
        }
        return true;
    }
    /// <summary>
    /// Shows phrases from teammates only, and only after the full sync. The text comes from the
    /// controller decoding the stream.
    /// </summary>
    public void PhotonCallbackReceivePhrase(ulong userId, ulong teamId, byte[] stream, int readStartIndex)
    {
        if (mState > eState.SyncAllWait && teamId == myTeamId)
        {
            var phrase = mGameCtrl.GetBase().GetPhrase(teamId, userId, stream, readStartIndex);
            switch (phrase.type)
            {
                case RequestEvent.PhraseType.STAMP:
                    menu.MainView.ShowPhrase(false, userId, phrase.message);
                    break;
                case RequestEvent.PhraseType.COMMAND_PHRASE:
                    var commandData = MasterCommand.Get(((uint)phrase.cmdId).ToString());
                    string message = string.Empty;
                    if (commandData != null)
                    { 
                        message = string.Format(TextGetter.Get("Battle_CommandPhraseFormat"), ColorUtility.ToHtmlStringRGBA(commandData.imageColor), commandData.name);
                    }
                    menu.MainView.ShowPhrase(false, phrase.userId, message);
                    break;
            }
        }
    }

    /// <summary>
    /// Advanced by arithmetic, not plain assignment. A completed rematch poll adds 1 and all teams
    /// reaching the goal adds 2 (3 in replays), so either order reaches RESULT_SCREEN_READY (3).
    /// </summary>
    public enum eResultScreenState : int
    {
        NONE,
        ALL_REMACH_FINISHED,
        ALL_TEAM_GOAL_COMPLETE,
        RESULT_SCREEN_READY, // リザルト画面演出準備OK
        SCREEN_SET,
    }

    public eResultScreenState ResultScreenState { get; private set; }

    /// <summary>
    /// Sends only while my main player has not decided (NONE or THINKING). Returns true in every
    /// case.
    /// </summary>
    public bool SendRematchState(RequestEvent.RematchState state)
    {
        if (MyMainPlayer.RematchState == RequestEvent.RematchState.NONE || MyMainPlayer.RematchState == RequestEvent.RematchState.THINKING)
        {
            m_Peer.OpSendRematchState(state, MyMainPlayer.UserId);
        }

        return true;
    }

    /// <summary>
    /// The first state received for a player counts toward the all-decided check; later states only
    /// overwrite it. Once every user player has a state, the result step rises by one, unless it is
    /// already ready or set. Replays ignore these events.
    /// </summary>
    public void PhotonCallbackReceiveRematchState(ulong userId, ulong teamId, RequestEvent.SendRematchState eventData)
    {
        if (mState > eState.SyncAllWait && !IsReplay)
        {
            BattlePlayer battlePlayer = mMyTeam.GetPlayerByUserId(userId);
            if (battlePlayer.RematchState == RequestEvent.RematchState.NONE)
            {
                battlePlayer.SetRematchState(eventData.state);

                // 全員のステータスが設定されたらチェック
                if (ResultScreenState != eResultScreenState.RESULT_SCREEN_READY && ResultScreenState != eResultScreenState.SCREEN_SET)
                {
                    var battlePlayers = mMyTeam.GetUserPlayer();
                    foreach (BattlePlayer player in battlePlayers)
                    {
                        if (player.RematchState == RequestEvent.RematchState.NONE) { return; }
                    }

                    ResultScreenState += 1;
                }
            }
            else
            {
                battlePlayer.SetRematchState(eventData.state);
            }
        }
    }

    /// <summary>
    /// Routing shared by the game-operation callbacks below. After the full sync, the operation
    /// goes straight to the controller. Between receiving the sync and entering Quest, it is
    /// buffered for CheckMessage. Before the sync snapshot arrives, it is dropped.
    /// </summary>
    public void PhotonCallbackBattleWin(byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.BATTLE_WIN, stream, updateCntTotal, 0, 0);
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.BATTLE_WIN, stream, updateCntTotal);
        }
    }

    /// <summary>
    /// Join-wait operations follow the same three-way routing as battle wins.
    /// </summary>
    public void PhotonCallbackJoinWait(byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.JOIN_WAIT, stream, updateCntTotal, 0, 0);
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.JOIN_WAIT, stream, updateCntTotal);
        }
    }

    /// <summary>
    /// Destroys the current pool and refills it with fresh objects. It runs when quest data
    /// arrives, so each quest starts with its own pool.
    /// </summary>
    private void CreatePoisonDamageList()
    {
        // プールオブジェクトを破棄する
        for (int i = mPoisonDamageList.Count - 1; i >= 0; i--)
        {
            if (mPoisonDamageList[i] != null)
            {
                DestroyImmediate(mPoisonDamageList[i].gameObject);
            }
            mPoisonDamageList[i] = null;
        }
        mPoisonDamageList.Clear();

        // 現在想定される数の10だけ生成する
        for (int i = 0; i < 10 - mPoisonDamageList.Count; i++)
        {
            var poisonDamageView = CreatePoisonDamage();
            mPoisonDamageList.Add(poisonDamageView);
        }
    }

    /// <summary>
    /// Returns the first pooled object that reports IsWait. When none is idle, the pool grows by
    /// one new object.
    /// </summary>
    public PoisonDamage GetPoisonDamage()
    {
        PoisonDamage poisonDamage = null;

        for (int i = 0; i < mPoisonDamageList.Count; i++)
        {
            if (mPoisonDamageList[i].IsWait)
            {
                poisonDamage = mPoisonDamageList[i];
                break;
            }
        }

        if (poisonDamage == null)
        {
            poisonDamage = CreatePoisonDamage();
            mPoisonDamageList.Add(poisonDamage);
        }

        return poisonDamage;
    }

    private PoisonDamage CreatePoisonDamage()
    {
        var poisonDamageView = PoisonDamage.CreateObject();
        poisonDamageView.transform.SetLayer("3D");
        ResetPoisonDamageParent(poisonDamageView);
        return poisonDamageView;
    }

    /// <summary>
    /// Ignores null; otherwise parents the object back under the pool transform.
    /// </summary>
    public void ResetPoisonDamageParent(PoisonDamage poisonDamageView)
    {
        if (poisonDamageView == null)
        {
            return;
        }

        poisonDamageView.transform.SetParent(poolPoisonDamage.transform);
    }

    /// <summary>
    /// Every error stops Update (level All) and sets the state to Error before the dialog is built.
    /// DisConnectError skips the dialog, runs its action at once and returns null. The other codes
    /// return the opened alert, whose close runs the action.
    /// </summary>
    private AlertDialog OnErrorBattle(eBattleErrorCode errorCode, string message)
    {
        m_PauseLevel = ePauseLevel.All;
        mState = eState.Error;
        if (!MenuManager.TipsIsOpen())
        {
            MenuManager.ShowTips();
        }
        string title = "エラー";
        string btnText = TextGetter.Get("Popup_Ok");
        Action btnAction = null;
        switch (errorCode)
        {
            case eBattleErrorCode.EndBattle:
                btnText = "戻る";
                btnAction = () =>
                    {
                        DebugLogView.Instance.AddLog("ボタンタップによるゲーム終了", DARK_ORANGE);
                        EndBattle();
                    };
                break;
            case eBattleErrorCode.Fatal:
                btnAction = () => { SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, false); };
                break;
            case eBattleErrorCode.Error:
            case eBattleErrorCode.DisConnectError:
                btnAction = () =>
                    {
                        if (IsReplay)
                        {
                            ReplayEnd();
                        }
                        else
                        {
                            DisconnectPeer();
                            m_PauseLevel = ePauseLevel.Game;
                            mState = eState.InitAll;
                        }
                    };
                break;
        }

        if(errorCode == eBattleErrorCode.DisConnectError)
        {
            // Reconnects immediately: the action resets to InitAll with pause level Game, or ends
            // the replay.
            btnAction();
            return null;
        }

        return SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(title, message, btnText,
            (alert, which) => { alert.Dismiss(); },
            (d) => { btnAction(); }
        );
    }
    #endregion
    #endregion

    #region 拡張Photonトランスポート関連の実装
    /// <summary>
    /// ToroccoPeerで利用されるPhotonを利用してルーム作成・フェッチを行うクラス
    /// </summary>
    public TorokkoPhotonPeer peer { get { return m_Peer; } }

    /// <summary>
    /// Connection-phase failures show a retryable error dialog. A generic peer error reconnects at
    /// once through DisConnectError. Other codes are ignored.
    /// </summary>
    public void OnPhotonError(ePeerErrorCode errorCode, string message)
    {
        switch (errorCode)
        {
            case ePeerErrorCode.ErrorConnectLobby:
            case ePeerErrorCode.ErrorConnectRoom:
            case ePeerErrorCode.ErrorGetRoomIp:
            case ePeerErrorCode.ErrorJoinRoom:
                OnErrorBattle(eBattleErrorCode.Error, TextGetter.Get("Popup_ApiError"));
                break;
            case ePeerErrorCode.Error:
                OnErrorBattle(eBattleErrorCode.DisConnectError, "ルームから切断されました\n[" + message + "]");
                break;
        }
    }

    /// <summary>
    /// Server-side errors are only logged and restart the whole sequence from InitAll; no dialog is
    /// shown. RoomNotFound has its own text key, and other codes are formatted into a generic text.
    /// </summary>
    public void PhotonCallbackError(EventError eventError)
    {
        string message = string.Empty;
        switch (eventError.errorCode)
        {
            case ErrorCode.RoomNotFound: message = TextGetter.Get("PhotonError_" + (int)eventError.errorCode); break;
            default: message = string.Format(TextGetter.Get("PhotonError_0"), (int)eventError.errorCode); break;
        }
        DebugLogView.Instance.AddLog(message, Color.red);
        m_PauseLevel = ePauseLevel.Game;
        mState = eState.InitAll;
    }

    public void OnConnectLobby()
    {
        SetEventState(eEventState.LobbyConnectOk);
    }

    public void OnConnectRoom()
    {
        SetEventState(eEventState.RoomConnectOk);
    }

    public void OnGetRoomServerIp(string roomServerAddress)
    {
        m_RoomServerAddress = roomServerAddress;
        SetEventState(eEventState.ServerIpReceive);
    }

    public void OnJoinedRoom()
    {
        SetEventState(eEventState.RoomJoinOk);
    }

    public void PhotonCallbackGameSync(byte torokkoState, byte[] syncData, uint updateCntTotal)
    {
        bool isToastDrawPending = false;
        if (mState < eState.Quest) { isToastDrawPending = true; }
        mGameCtrl.SyncData(torokkoState, syncData, isToastDrawPending, updateCntTotal);
    }

    /// <summary>
    /// Success sets the bit StateSyncAllWait waits for. A rejected snapshot shows an error whose
    /// button reconnects from InitAll.
    /// </summary>
    public void PhotonCallbackGameSyncAll(byte[] stream, int readStartIndex)
    {
        if (mGameCtrl.SyncAllData(stream, readStartIndex))
        {
            SetEventState(eEventState.SyncAllReceive);
        }
        else
        {
            // バトベン状態が同期前の状態表示すべき状態じゃない場合はエラー表示で落とす
            OnErrorBattle(eBattleErrorCode.Error, TextGetter.Get("Battle_SyncAllReceiveError"));
        }
    }
    public void PhotonCallbackJoinNewTeam(byte[] stream, int readStartIndex)
    {
        mGameCtrl.SetTeamData(stream, readStartIndex);
    }

    /// <summary>
    /// Ignored if the controller has already created a quest. Otherwise the pools are rebuilt
    /// before the dungeon data is parsed, and a non-zero result code opens an error.
    /// </summary>
    public void PhotonCallbackReceiveQuestData(byte[] stream, int readStartIndex)
    {
        if (mGameCtrl.IsSetQuestCreated)
        {
            DebugLogView.Instance.AddLog("すでにクエスト情報を作成済みです。", Color.red);
            return;
        }

        // プールオブジェクトを作り直す
        CreateUseCommandList();
        CreatePoisonDamageList();

        int result = mGameCtrl.SetDungeonData(stream, readStartIndex);
        if (result != 0)
        {
            DebugLogView.Instance.AddLog("クエスト情報取得失敗: " + result, Color.red);
            OnErrorBattle(eBattleErrorCode.Error, TextGetter.Get("Battle_SetCreateDungeonDataError"));
        }
    }

    /// <summary>
    /// Result events are wrapped with their team view and update count. The controller records the
    /// count, and CheckMessage applies the event once the game loop reaches that count and the team
    /// is at least STANDBY.
    /// </summary>
    public void PhotonCallbackReceiveGoal(EventGoal eventData, uint updateCntTotal)
    {
        var message = new ResultMessageBuilder().SetData(eventData).SetTeam(GetTeamById(eventData.teamId)).SetUpdateCntTotal(updateCntTotal);
        mGameCtrl.AddUpdateCntTotal(updateCntTotal);
        m_MessageList.Add(message);
    }

    public void PhotonCallbackReceiveRetire(EventRetire eventData, uint updateCntTotal)
    {
        var message = new ResultMessageBuilder().SetData(eventData).SetTeam(GetTeamById(eventData.teamId)).SetUpdateCntTotal(updateCntTotal);
        mGameCtrl.AddUpdateCntTotal(updateCntTotal);
        m_MessageList.Add(message);
    }

    public void PhotonCallbackReceiveClear(EventClear eventData, uint updateCntTotal)
    {
        var message = new ResultMessageBuilder().SetData(eventData).SetTeam(GetTeamById(eventData.teamId)).SetUpdateCntTotal(updateCntTotal);
        mGameCtrl.AddUpdateCntTotal(updateCntTotal);
        m_MessageList.Add(message);
    }

    public void PhotonCallbackReceiveCommandMission()
    {
        menu.CancelWaitReceiveData();
    }

    /// <summary>
    /// Sets the EndGame bit. States before Quest restart from InitAll on it, and Quest moves to
    /// EndGame.
    /// </summary>
    public void PhotonCallbackReceiveEndGame()
    {
        DisconnectPeer();
        mGameCtrl.SetEndGame();
        SetEventState(eEventState.EndGame);
        DebugLogView.Instance.AddLog("ゲーム終了通知 (" + mState + ")", Color.yellow);
    }

    /// <summary>
    /// Cancellation of my own team is shown as an error on this client; other teams are cancelled
    /// inside the controller.
    /// </summary>
    public void PhotonCallbackReceiveCancel(EventCancel eventData)
    {
        if (eventData.teamId == myTeamId)
        {
            OnErrorBattle(eBattleErrorCode.Error, TextGetter.Get("Battle_CancelError"));
        }
        else
        {
            mGameCtrl.SetCancelTeam(eventData);
        }
    }

    public void PhotonCallbackReceiveFromRestart(EventFromRestarting eventData, uint updateCntTotal)
    {
        var message = new ResultMessageBuilder().SetData(eventData).SetTeam(GetTeamById(eventData.teamId)).SetUpdateCntTotal(updateCntTotal);
        mGameCtrl.AddUpdateCntTotal(updateCntTotal);
        m_MessageList.Add(message);
    }

    public void PhotonCallbackReceiveToRestart(EventToRestarting eventData, uint updateCntTotal)
    {
        var message = new ResultMessageBuilder().SetData(eventData).SetTeam(GetTeamById(eventData.teamId)).SetUpdateCntTotal(updateCntTotal);
        mGameCtrl.AddUpdateCntTotal(updateCntTotal);
        m_MessageList.Add(message);
    }

    public void PhotonCallbackActivatedCommand(ulong userId, ulong teamId, byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.ACTIVATE_COMMAND, stream, updateCntTotal, userId, teamId);
            if (teamId == myTeamId)
            {
                menu.MainView.SetReceievedActivateData(userId);
            }
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.ACTIVATE_COMMAND, stream, updateCntTotal, userId, teamId);
        }
    }

    public void PhotonCallbackCommandResult(byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.COMMAND_RESULT, stream, updateCntTotal, 0, 0);
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.COMMAND_RESULT, stream, updateCntTotal);
        }
    }

    public void PhotonCallbackActivatedCommandObject(byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.ACTIVATE_COMMAND_OBJECT, stream, updateCntTotal, 0, 0);
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.ACTIVATE_COMMAND_OBJECT, stream, updateCntTotal);
        }
    }

    public void PhotonCallbackCommandObjectResult(byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.COMMAND_OBJECT_RESULT, stream, updateCntTotal, 0, 0);
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.COMMAND_OBJECT_RESULT, stream, updateCntTotal);
        }
    }

    public void PhotonCallbackCommandObjectRemove(byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.COMMAND_OBJECT_REMOVE, stream, updateCntTotal, 0, 0);
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.COMMAND_OBJECT_REMOVE, stream, updateCntTotal);
        }
    }

    /// <summary>
    /// Swaps the installed battle music for this dungeon kind, but only before BGM has started. It
    /// then returns the dungeon text from downloaded data; for example, kind 3 with terrain 1 reads
    /// master/dungeon/dungeon_3_1.txt.
    /// </summary>
    public string CallbackSetQuestData(uint dungeonKind, uint terrainId)
    {
        if (!mIsBgmStarted)
        {
            SoundManager.UninstallBattleMusic();
            SoundManager.InstallBattleMusic(dungeonKind);
        }

        string fileName = string.Format("master/dungeon/dungeon_{0}_{1}.txt", dungeonKind, terrainId);
        string filePath = System.IO.Path.Combine(Util.GetDownloadDataPath(), fileName);
        return FileManager.Read2(filePath);
    }

    /// <summary>
    /// Creates the dungeon behaviour, then the treasure and map views; each view loads
    /// asynchronously and sets its own load bit. A missing dungeon behaviour is a Fatal error.
    /// </summary>
    public void CallbackDungeonCreated(Dungeon dungeon, string frontObjectJsonString, string backObjectJsonString, string backGroundObjectJsonString)
    {
        m_DungeonData = DungeonBehaviour.CreateInstance(dungeon.DungeonKind);
        if (m_DungeonData == null)
        {
            OnErrorBattle(eBattleErrorCode.Fatal, TextGetter.Get("Battle_SetCreateDungeonDataError"));
            return;
        }

        // Set before the views load, so StateQuestInfoWait can move on while StateQuestCreate
        // waits for the load bits.
        SetEventState(eEventState.QuestInfoReceive);

        // 宝を生成する
        if (mBattleTreasure == null)
        {
            mBattleTreasure = Instantiate(m_PrefabTreasure);
        }
        Treasure treasureData = mGameCtrl.TreasureData;
        mBattleTreasure.SetInitData(treasureData, (BattleObject obj) =>
        {
            DebugLogView.Instance.AddLog("TreasureLoadComplete", Color.yellow);
            SetEventState(eEventState.TreasureLoadComplete);
        });
        mBattleTreasure.InitObject();

        // ダンジョンを生成する
        if (mBattleMap == null)
        {
            mBattleMap = Instantiate(m_PrefabBattleMap);
        }
        mBattleMap.SetDatas(dungeon, frontObjectJsonString, backObjectJsonString, backGroundObjectJsonString);
        mBattleMap.Load(() =>
        {
            DebugLogView.Instance.AddLog("LoadMapComplete", Color.yellow);
            SetEventState(eEventState.DungeonLoadComplete);
        });
    }

    public void PhotonCallbackReceiveEffect(byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.EFFECT, stream, updateCntTotal, 0, 0);
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.EFFECT, stream, updateCntTotal);
        }
    }

    /// <summary>
    /// Destroys all balloons and starts a new list holding one balloon with id 0.
    /// </summary>
    private void CreateUseCommandList()
    {
        // プールオブジェクトを破棄する
        for (int i = mUseCommandList.Count - 1; i >= 0; i--)
        {
            if (mUseCommandList[i] != null)
            {
                DestroyImmediate(mUseCommandList[i].gameObject);
            }
            mUseCommandList[i] = null;
        }
        mUseCommandList.Clear();

        // 最低でも1つプールしておく
        var commandBalloon = CreateUseCommand();
        commandBalloon.SetId(mUseCommandList.Count);
        mUseCommandList.Add(commandBalloon);
    }

    private CommandBalloon CreateUseCommand()
    {
        var commandBalloon = CommandBalloon.CreateObject();
        commandBalloon.transform.SetLayer("3D");
        commandBalloon.transform.SetParent(poolUseCommand.transform);
        return commandBalloon;
    }

    /// <summary>
    /// Creates a new balloon, gives it the current list count as its id and appends it to the list.
    /// </summary>
    private CommandBalloon GetUseCommand()
    {
        CommandBalloon useCommand = null;
        if (useCommand == null)
        {
            useCommand = CreateUseCommand();
            useCommand.SetId(mUseCommandList.Count);
            mUseCommandList.Add(useCommand);
        }
        return useCommand;
    }

    // commandIdは0~のコマンドIndexを入れる
    public CommandBalloon GetCommandBalloonByCommandId(CommandID commandId, bool isMyTeam)
    {
        // Among visible balloons (rising or stopping) with this command on the given side, keeps
        // the one with the latest ActivateTime. On equal times the later list entry wins, because
        // of the <= comparison.
        CommandBalloon useCommand = null;

        for (int i = 0; i < mUseCommandList.Count; i++)
        {
            CommandBalloon useCommandTemp = mUseCommandList[i];
            if (useCommandTemp.state == CommandBalloon.eState.ShowRising
                || useCommandTemp.state == CommandBalloon.eState.ShowStopping)
            {
                if (useCommandTemp.commandId == commandId && useCommandTemp.isMyTeam == isMyTeam)
                {
                    if (useCommand == null)
                    {
                        useCommand = useCommandTemp;
                    }
                    else
                    {
                        if (useCommand.ActivateTime <= useCommandTemp.ActivateTime)
                        {
                            useCommand = useCommandTemp;
                        }
                    }
                }
            }
        }

        return useCommand;
    }

    // commandIdは0~のコマンドIndexを入れる
    CommandBalloon FindCommandBaloon(CommandID commandId, ulong teamId, ulong userId)
    {
        // Returns the first balloon matching command, team and user in any state, or null.
        for (int i = 0; i < mUseCommandList.Count; i++)
        {
            var useCommand = mUseCommandList[i];
            if (useCommand.commandId == commandId)
            {
                if (useCommand.teamId == teamId)
                {
                    if (useCommand.UserId == userId)
                    {
                        return useCommand;
                    }
                }
            }
        }
        return null;
    }
    // commandIdは0~のコマンドIndexを入れる
    public List<CommandBalloon> FindCommandBalloonsByTeamId(ulong teamId)
    {
        var ret = new List<CommandBalloon>();

        for (int i = 0; i < mUseCommandList.Count; i++)
        {
            CommandBalloon useCommand = mUseCommandList[i];
            if (useCommand.teamId == teamId)
            {
                ret.Add(useCommand);
            }
        }

        return ret;
    }

    /// <summary>
    /// コマンドバルーンを発動時間順に並べて描画順を設定する
    /// </summary>
    private void SetDepths()
    {
        // Balloons get consecutive sorting orders, from the last effect index upward, in ascending
        // ActivateTime. Example: index 40 and three balloons give 40, 41 and 42, with the newest
        // last. UpdateData runs on each balloon in that same order.
        int sortingOrder = m_LastEffectOrderIndex;

        mUseCommandSortList.Clear();
        for (int i = 0; i < mUseCommandList.Count; i++)
        {
            mUseCommandSortList.Add(mUseCommandList[i]);
        }
        mUseCommandSortList.Sort((CommandBalloon a, CommandBalloon b) => a.ActivateTime - b.ActivateTime >= 0f ? 1 : -1);

        for (int i = 0; i < mUseCommandSortList.Count; i++)
        {
            CommandBalloon balloon = mUseCommandSortList[i];
            balloon.UpdateData();
            balloon.SortingOrder = sortingOrder;
            sortingOrder++;
        }
    }

    /// <summary>
    /// Shows a balloon as soon as the local player taps, before the server answers.
    /// ShowCommandBalloons later attaches the reservation to it instead of showing a second one.
    /// Passive commands get no balloon.
    /// </summary>
    private void ShowMyCommandBalloon(CommandID commandId, ulong userId)
    {
        if (MstCommandData.Instance.GetData(commandId).CommandType == CommandType.Passive) { return; }

        CommandBalloon balloon = GetUseCommand();
        myTeam.AttachCommandBalloon(userId, balloon);
        balloon.SetOnDismissListener((BaseCommandBalloon bal) =>
        {
            // On dismiss, the balloon leaves the list, is detached from the team and is destroyed.
            mUseCommandList.Remove((CommandBalloon)bal);
            myTeam.DetachBalloon(bal);
            Destroy(bal.gameObject);
        });
        var builder = new BaseCommandBalloon.Builder().SetCommandId(commandId).SetTeamId(myTeamId).SetUserId(userId);
        balloon.Show(builder);
    }

    private void ShowCommandBalloons(CommandReservation cmdRes)
    {
        if (MstCommandData.Instance.GetData(cmdRes.CommandId).CommandType == CommandType.Passive) { return; }

        bool isShow = true;
        // 自分で発動したコマンドは表示済みのバルーンに予約データを渡す
        if (!IsReplay && cmdRes.TeamId == myTeamId)
        {
            BattlePlayer player = myTeam.GetPlayerByUserId(cmdRes.UserId);
            // Only the local user's own command is skipped here; a teammate's command on the same
            // team still gets its own balloon.
            if (player.UniqueUserId == UserId)
            {
                isShow = false;
                CommandBalloon myBalloon = FindCommandBaloon(cmdRes.CommandId, cmdRes.TeamId, cmdRes.UserId);
                if (myBalloon != null)
                {
                    myBalloon.SetCommandReservation(cmdRes);
                }
            }
        }

        if (isShow)
        {
            BattleTeam activateTeam = GetTeamById(cmdRes.TeamId);
            CommandBalloon balloon = GetUseCommand();
            activateTeam.AttachCommandBalloon(cmdRes.UserId, balloon);
            balloon.SetOnDismissListener((BaseCommandBalloon bal) =>
            {
                mUseCommandList.Remove((CommandBalloon)bal);
                activateTeam.DetachBalloon(bal);
                Destroy(bal.gameObject);
            });
            var builder = new BaseCommandBalloon.Builder().SetCommandReservation(cmdRes);
            balloon.Show(builder);

            // Enemy commands are also listed in the menu.
            if (!activateTeam.IsMyTeam)
            {
                menu.UseCommand(builder);
            }
        }
    }

    /// <summary>
    /// バッファしたメッセージを処理する
    /// </summary>
    private void CheckMessage(uint updateCntTotal)
    {
        // Result messages wait until the passed update count reaches theirs and their team is at
        // least STANDBY. Example: one stamped 120 stays while the count is 118 and is applied once
        // it reaches 120. Messages with null data or team are skipped on each pass and stay
        // unresolved.
        for (int i = 0; i < m_MessageList.Count; i++)
        {
            BaseMessageBuilder message = m_MessageList[i];
            if (message is ResultMessageBuilder)
            {
                var result = (ResultMessageBuilder)message;
                if (result.data == null || result.team == null || result.updateCntTotal > updateCntTotal || result.team.TeamState < TeamState.STANDBY)
                {
                    continue;
                }

                bool handled = true;
                if (result.data is EventGoal)
                {
                    mGameCtrl.SetGoalTeam((EventGoal)result.data);
                }
                else if (result.data is EventClear)
                {
                    mGameCtrl.SetClearTeam((EventClear)result.data);
                    if (result.team.IsMyTeam)
                    {
                        mGameCtrl.SetEndGame();
                    }
                }
                else if (result.data is EventFromRestarting)
                {
                    mGameCtrl.SetFromRestartTeam((EventFromRestarting)result.data);
                }
                else if (result.data is EventToRestarting)
                {
                    mGameCtrl.SetToRestartTeam((EventToRestarting)result.data);
                }
                else if (result.data is EventRetire)
                {
                    var retire = (EventRetire)result.data;
                    mGameCtrl.SetRetireTeam(retire, retire.teamId == myTeamId);
                }
                else
                {
                    handled = false;
                }

                if (handled)
                {
                    // Dropping the payload and marking the message resolved lets the RemoveAll
                    // below delete it.
                    result.SetData(null).SetTeam(null);
                    result.SetResolved(true);
                }
            }
            else if (message is MessageBuilder)
            {
                // Buffered game operations are forwarded on the first pass that sees them,
                // whatever the update count.
                var gameMessage = (MessageBuilder)message;
                mGameCtrl.AddMessage(gameMessage.code, gameMessage.stream, gameMessage.updateCntTotal, gameMessage.userId, gameMessage.teamId);
                gameMessage.SetStream(null);
                gameMessage.SetResolved(true);
            }
        }

        if (m_MessageList.Count > 0)
        {
            m_MessageList.RemoveAll(m => m.resolved);
        }
    }

    /// <summary>
    /// 同期完了前に受信したメッセージを次フレーム以降に処理するため貯めておく
    /// </summary>
    private void SetMessageNextFrame(OperationGameCode code, byte[] stream, uint updateCntTotal, ulong userId = 0, ulong teamId = 0)
    {
        // User and team default to 0 for operations that do not carry them.
        var message = new MessageBuilder().SetCode(code).SetUpdateCntTotal(updateCntTotal).SetStream(stream).SetUserId(userId).SetTeamId(teamId);
        m_MessageList.Add(message);
    }
    #endregion
    #region 戦闘関連のコールバック

    /// <summary>
    /// Play-mode changes follow the same routing and carry both the user and the team.
    /// </summary>
    public void PhotonCallbackReceiveChangePlayMode(ulong teamId, ulong userId, byte[] stream, uint updateCntTotal)
    {
        if (mState > eState.SyncAllWait)
        {
            mGameCtrl.AddMessage(OperationGameCode.CHANGE_PLAYMODE, stream, updateCntTotal, userId, teamId); 
        }
        else if (IsEventState(eEventState.SyncAllReceive))
        {
            SetMessageNextFrame(OperationGameCode.CHANGE_PLAYMODE, stream, updateCntTotal, userId, teamId);
        }
    }
    #endregion

    #region ゲーム側からのコールバック
    public BattleMenu menu { get { return m_Menu; } }

    /// <summary>
    /// Must be called before the first Update, because StateInitAll's ClearObjects already calls
    /// into the menu.
    /// </summary>
    public void SetBattleMenu(BattleMenu menu)
    {
        m_Menu = menu;
    }

    void DebugLog(string message)
    {
    }

    /// <summary>
    /// スロー進行が始まったことをデータが更新したタイミングで受け取ります
    /// </summary>
    /// <param name="isSlow">スロー進行状態かどうか</param>
    /// <param name="slowCountDownMs">スロー進行解除のカウントダウン用データ（ms）</param>
    public void OnSlow(bool isSlow, int slowCountDownMs)
    {
        // Views get the combined rate from the controller's current SlowRate, then the BGM
        // switches; slowCountDownMs is not used here.
        SetSpeedRate(SlowRate * MasterPlaySpeed);
        SwitchSlowBgm(isSlow);
    }

    // チームが新規生成された時に初期化するコールバックです
    // 主な動きは、チームの動きデータと、プレイヤー達（仮にチームが２名以上出会ったケースも含めてプレイヤー複数人複数体です）を生成して、チームのビューに紐づくのと、ゲーム全体の連想配列にチームのビューを紐づけています
    public void CallbackTeamCreated(TeamCtrl teamData)
    {
        DebugLogView.Instance.AddLog("TeamCreate: " + teamData.TeamId, Color.red);
        // Reuses the existing view when one with this team id is already listed; only a new id
        // gets a new instance.
        BattleTeam team = m_TeamList.Find(t => t.TeamId == teamData.TeamId);
        if (team == null)
        {
            team = Instantiate(m_PrefabTeam);
            m_TeamList.Add(team);
        }

        // Main and sub players are resolved once the team's objects are built, from the players
        // owned by this client's user.
        team.SetOnObjectCreated((BattleObject o) =>
        {
            BattleTeam t = (BattleTeam)o;
            if (t.IsMyTeam)
            {
                var players = t.GetPlayerListByUniqueUserId<BattlePlayer>(UserId);
                if (players.Count > 0)
                {
                    // 番号が小さい方(0,2)のプレイヤーがメインプレイヤーとなる
                    players.Sort((BattlePlayer p1, BattlePlayer p2) => p2.No - p1.No);
                    for (int i = 0; i < players.Count; ++i)
                    {
                        var player = players[i];
                        switch (player.PlayerType)
                        {
                            case PlayerType.MAIN:
                                mMyMainPlayer = player;
                                break;
                            case PlayerType.SUB:
                                mMySubPlayer = player;
                                break;
                        }
                    }
                }
            }
        });
        team.SetInitData(teamData);
        menu.AddTeam(team);

        // 自チーム用GUI準備
        if (team.IsMyTeam)
        {
            // A team flagged IsMyTeam replaces myTeam and is bound to the status panel.
            mMyTeam = team;

            // ゲーム上のチームステータスを紐付ける
            BattleTeamStatus battleTeamStatus = menu.MainView.GetTeamStatus();
            myTeam.SetTeamStatus(battleTeamStatus);
        }

        team.InitObject();

        // 新規参加した人の表示を出す
        if (mState == eState.Quest)
        {
            // The join animation plays only during the quest. Players are grouped per unique user,
            // and the leader's group is placed first.
            List<Player> playerArray = teamData.PlayerArray;
            for (int i = 0, playerArrayLength = playerArray.Count; i < playerArrayLength; i++)
            {
                Player newEntryTeamData = playerArray[i];

                // UniqueUserIdを取得(UniqueUserIdが0ならばNo(インデックス)/2)
                ulong uniqueUserId = newEntryTeamData.UniqueUserId;
                if (uniqueUserId == 0)
                {
                    // Players without a unique id are grouped by (No - 1) / 2 using integer
                    // division. Example: No 3 and No 4 both give 1.
                    uniqueUserId = (ulong)((newEntryTeamData.No - 1) / 2);
                }

                if (!m_NewEntryUserDataDict.ContainsKey(uniqueUserId))
                {
                    m_NewEntryUserDataDict[uniqueUserId] = new List<Player>();
                }
                m_NewEntryUserDataDict[uniqueUserId].Add(newEntryTeamData);
            }
            List<BattleNewEntryPlayer.NewEntryUserData> newEntryPlayerInfoList = new List<BattleNewEntryPlayer.NewEntryUserData>(m_NewEntryUserDataDict.Count);
            foreach (var pair in m_NewEntryUserDataDict)
            {
                var newEntryUserDataList = pair.Value;
                if (newEntryUserDataList.Count <= 0) { continue; }
                string userName;
                switch (teamData.TeamType)
                {
                    case TeamType.PLAYER: userName = newEntryUserDataList[0].UserName; break;
                    case TeamType.Virtual: userName = TextGetter.Get("Battle_Enemy_Team_Name"); break;
                    default: userName = string.Empty; break;
                }

                // newEntryUserDataList から unitIdのリストを作る
                List<uint> unitIdList = new List<uint>();
                for (int i = 0, n = newEntryUserDataList.Count; i < n; i++)
                {
                    Player data = newEntryUserDataList[i];
                    unitIdList.Add(data.UnitId);
                }

                var newEntryUserData = new BattleNewEntryPlayer.NewEntryUserData(teamData.TeamType, unitIdList, userName);

                // リーダーを先頭にする
                if (pair.Key == teamData.LeaderUserId)
                {
                    newEntryPlayerInfoList.Insert(0, newEntryUserData);
                }
                else
                {
                    newEntryPlayerInfoList.Add(newEntryUserData);
                }
            }
            menu.SetSpeedRate(SlowRate * MasterPlaySpeed, mGameCtrl.IsSlowPlay);
            menu.PlayNewEntryAnimation(newEntryPlayerInfoList);
            // Emptied after each animation, so only this team's players are shown.
            m_NewEntryUserDataDict.Clear();
        }

        // チーム簡易情報を登録
        BattleTeamSimplicity.InitData initData = new BattleTeamSimplicity.InitData();
        initData.m_TeamId = teamData.TeamId;
        // Player and reference teams list the players at positions 0 and 2 of the player array;
        // other team types get no player list.
        initData.m_IsPlayer = teamData.TeamType == TeamType.PLAYER || teamData.TeamType == TeamType.Reference ? true : false;
        if (initData.m_IsPlayer)
        {
            initData.m_PlayerDataList = new List<BattleTeamSimplicity.InitData.PlayerInitData>();
            int no = 0;
            foreach (var player in teamData.PlayerArray)
            {
                if (no == 0 || no == 2)
                {
                    BattleTeamSimplicity.InitData.PlayerInitData playerInit = new BattleTeamSimplicity.InitData.PlayerInitData
                    {
                        m_IconId = player.IconId,
                        m_Name = player.UserName
                    };
                    initData.m_PlayerDataList.Add(playerInit);
                }
                no++;
            }
        }
        menu.MainView.TeamSimplicityList.SetTeamData(initData);

        // In tournaments, a newly joining team ends the join-wait message and gets its own
        // countdown listener.
        if (battleKind == eBattleKind.TournamentBattle)
        {
            StopJoinWait();
            team.OnCountdownStartListener = OnJoinTeamCountdownListener;
        }
    }

    // コマンドを使用したバトルイベント用のコールバック
    public void CallbackActivateCommand(CommandReservation cmdRes)
    {
        mCommandReservationList[cmdRes.CommandReservationIndex] = cmdRes; // NOTE 時間対効果考えると、管理方法正直微妙だけど、Commandしないボタンタイミングにくる方が多くてもここは速度優先でやる感じ
        // The reservation is stored before balloons and teams see it, so hit areas created later
        // for the same index can find it.
        ShowCommandBalloons(cmdRes);

        BattleTeam team;
        // A target team id of 0 means no target, and the teams are then notified with null.
        team = cmdRes.TargetTeamId == 0 ? null : GetTeamById(cmdRes.TargetTeamId);

        for (int i = 0; i < m_TeamList.Count; i++)
        {
            m_TeamList[i].NotifyActivateCommand(cmdRes, team);
        }
    }

    /// <summary>
    /// Drops the reservation, then notifies the teams by reason: cancellation and execution are
    /// reported, while move-count expiry is silent.
    /// </summary>
    public void CallbackRemoveCommand(uint commandReservationIndex, RemoveCondition removeCon)
    {
        mCommandReservationList.Remove(commandReservationIndex);
        for (int i = 0; i < m_TeamList.Count; i++)
        {
            switch (removeCon)
            {
                case RemoveCondition.CANCELLATION: m_TeamList[i].NotifyCommandCanceled(commandReservationIndex); break;
                case RemoveCondition.MoveCount: break;
                case RemoveCondition.EXECUTION: m_TeamList[i].NotifyRemoveCommand(commandReservationIndex, removeCon); break;
            }
        }
    }

    /// <summary>
    /// Creates the view for one group of a command's hit area. It attaches the reservation if
    /// CallbackActivateCommand stored one, and the gate and small-monster commands animate from
    /// center to corner.
    /// </summary>
    public void CtrlCallbackCreateCommandHitArea(uint index, byte groupNumber, HitShape shape, ulong teamId, ulong userId)
    {
        BattleHitArea hitArea = Instantiate(m_PrefabHitArea);
        hitArea.SetInitData(BattleHitArea.eType.Command, index, groupNumber, shape, GetTeamById(teamId), userId);
        hitArea.InitObject();
        mHitAreaList.Add(hitArea);

        // 上下反転する当たり判定はアニメーションタイプだけここで指定(破棄待ち処理なので)
        CommandReservation cmdRes;
        if (mCommandReservationList.TryGetValue(index, out cmdRes))
        {
            switch (cmdRes.CommandId)
            {
                case CommandID.PassingGate:
                case CommandID.SmallMonster_2_casset: hitArea.FixAnimation(HitAreaAnimation.eDirection.CenterToCorner); break;
            }

            hitArea.SetCommandReservation(cmdRes);
        }

        for (int i = 0; i < m_TeamList.Count; i++)
        {
            m_TeamList[i].NotifyCreateCommandHitArea(hitArea);
        }
    }

    public void CtrlCallbackUpdateCommandHitArea(uint index, byte groupNumber, ASClientOperations.Room.Game.Base.Vector3 position, ASClientOperations.Room.Game.Base.Vector3 scale, ASClientOperations.Room.Game.Base.Vector3 rotate)
    {
        // Unknown index and group pairs are ignored.
        BattleHitArea hitArea = GetCommandHitArea(index, groupNumber);
        if (hitArea != null)
        {
            hitArea.SetDatas(position, scale, rotate);
            hitArea.UpdateObject();
        }
    }

    public void CtrlCallbackRemoveCommandHitArea(uint index, byte groupNumber)
    {
        // Teams are told about the removal before the view is taken out of the list and destroyed.
        BattleHitArea hitArea = GetCommandHitArea(index, groupNumber);
        if (hitArea != null)
        {
            for (int i = 0; i < m_TeamList.Count; i++)
            {
                m_TeamList[i].NotifyRemoveCommandHitArea(hitArea);
            }
            mHitAreaList.Remove(hitArea);
            hitArea.DeleteObject();
            DestroyImmediate(hitArea.gameObject);
        }
    }
    /// <summary>
    /// Command object hit areas always use group 0 and are found by index alone.
    /// </summary>
    public void CtrlCallbackCreateCommandObjectHitArea(uint index, HitShape shape, ulong teamId, ulong userId)
    {
        BattleHitArea hitArea = Instantiate(m_PrefabHitArea);
        hitArea.SetInitData(BattleHitArea.eType.CommandObject, index, 0, shape, GetTeamById(teamId), userId);
        hitArea.InitObject();
        mHitAreaList.Add(hitArea);
    }

    public void CtrlCallbackUpdateCommandObjectHitArea(uint index, ASClientOperations.Room.Game.Base.Vector3 position, ASClientOperations.Room.Game.Base.Vector3 scale, ASClientOperations.Room.Game.Base.Vector3 rotate)
    {
        BattleHitArea hitArea = GetCommandObjectHitArea(index);
        if (hitArea != null)
        {
            hitArea.SetDatas(position, scale, rotate);
            hitArea.UpdateObject();
        }
    }

    public void CtrlCallbackRemoveCommandObjectHitArea(uint index)
    {
        BattleHitArea hitArea = GetCommandObjectHitArea(index);
        if (hitArea != null)
        {
            mHitAreaList.Remove(hitArea);
            hitArea.DeleteObject();
            DestroyImmediate(hitArea.gameObject);
        }
    }

    private BattleHitArea GetCommandHitArea(uint index, byte groupNumber)
    {
        for (int i = 0; i < mHitAreaList.Count; ++i)
        {
            var hitArea = mHitAreaList[i];
            if (hitArea.Type == BattleHitArea.eType.Command &&
                hitArea.Index == index &&
                hitArea.groupNumber == groupNumber)
            {

                return hitArea;
            }
        }
        return null;
    }

    private BattleHitArea GetCommandObjectHitArea(uint index)
    {
        for (int i = 0; i < mHitAreaList.Count; ++i)
        {
            var hitArea = mHitAreaList[i];
            if (hitArea.Type == BattleHitArea.eType.CommandObject &&
                hitArea.Index == index)
            {
                return hitArea;
            }
        }
        return null;
    }

    // コマンドが発動した時に、コマンドがどう振る舞うかデータを元にしたビジュアル再生します
    // チームのViewから発動したコマンドを受けて、コマンド発動させる先の相手も匿名で判断し、コマンドの結果も取得して再生している感じです
    public void CallbackCommandExecution(CommandID commandId, TeamCtrl activateTeamData, Player activatePlayerData, CommandResultBaseData resultData)
    {
        // Only the activating team's view is notified and plays the result, so that team must
        // exist.
        BattleTeam battleTeam = GetTeamById(activateTeamData.TeamId);
        battleTeam.NotifyExecuteCommand(activateTeamData.TeamId, activatePlayerData.UserId, commandId, resultData);
    }

    /// <summary>
    /// Every team hears about the landing, including the team that landed.
    /// </summary>
    public void CallbackLandingVehicle(ulong teamId)
    {
        for (int i = 0; i < m_TeamList.Count; ++i)
        {
            var team = m_TeamList[i];
            team.NotifyVehicleLanded(teamId);
        }
    }

    public AnimationJsonData PlayerJsonData { get { return mPlayerJsonData; } }
    public AnimationJsonData EnemyJsonData { get { return mEnemyJsonData; } }
    public VehicleAnimationJsonData VehicleJsonData { get { return mVehicleJsonData; } }
    public DungeonBehaviour dungeonData { get { return m_DungeonData; } }

    /// <summary>
    /// Parses the three animation JSON files from downloaded data, then loads the vehicle, effect,
    /// command and command object masters. The return value reflects only the four master loads,
    /// and the first one to fail stops the rest.
    /// </summary>
    private bool LoadMasterData()
    {
        string downloadDataFolder = Util.GetDownloadDataPath();
        string filePath = System.IO.Path.Combine(downloadDataFolder, "Text/battle/player.json");
        FileManager.Read(filePath, (FileIO.IFileReader reader) =>
        {
            string text = reader.ReadToEnd();
            mPlayerJsonData = JsonUtility.FromJson<AnimationJsonData>(text);
        },
        null, null, false
        );

        filePath = System.IO.Path.Combine(downloadDataFolder, "Text/battle/enemy.json");
        FileManager.Read(filePath, (FileIO.IFileReader reader) =>
        {
            string text = reader.ReadToEnd();
            mEnemyJsonData = JsonUtility.FromJson<AnimationJsonData>(text);
        },
        null, null, false
        );

        filePath = System.IO.Path.Combine(downloadDataFolder, "Text/battle/vehicle.json");
        FileManager.Read(filePath, (FileIO.IFileReader reader) =>
        {
            string text = reader.ReadToEnd();
            mVehicleJsonData = JsonUtility.FromJson<VehicleAnimationJsonData>(text);
        },
        null, null, false
        );

        if (!MstVehicleData.Instance.Set(null))
        {
            return false;
        }

        if (!MstEffectData.Instance.Set(null))
        {
            return false;
        }

        if (!MstCommandData.Instance.Set(null))
        {
            return false;
        }

        if (!MstCommandObjectData.Instance.Set(null))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Marks the menu as waiting (true when the main player tapped), shows the local balloon, then
    /// sends the command number.
    /// </summary>
    private void OnClickCommand(BattlePlayer player, CommandState commandData)
    {
        menu.WaitReceiveData(player.UserId == this.MyMainPlayer.UserId);
        ShowMyCommandBalloon(commandData.CommandId, player.UserId);
        m_Peer.OpSendCommand(player.UserId, commandData.CommandNumber);
    }

    /// <summary>
    /// The distance argument is not used; reaching the registered distance is enough to trigger the
    /// switch.
    /// </summary>
    private void OnRemainDistance(int remainDistance)
    {
        SwitchMainToBeatBgm();
    }

    public ASBattleMasterData.AbilityID GetAbilityIdByEffectData(ASClientOperations.Room.Game.Base.TeamCtrl teamData, ASClientOperations.Room.Game.Base.EffectData effectData)
    {
        return mGameCtrl.GetBase().GetAbilityIdFromEffectData(teamData, effectData);
    }

    public void CtrlCallbackRestartPlay(TeamCtrl data)
    {
        BattleTeam team = GetTeamById(data.TeamId);
        team.PlayRestartAction();
    }

    /// <summary>
    /// Returns zero for an unknown team. Otherwise the result is the team's per-user offset plus
    /// the observer's offset for this object type.
    /// </summary>
    public ASClientOperations.Room.Game.Base.Vector3 GetCommandObjectAppearPositionOffset(CommandObjectID commandObjectId, ulong teamId, ulong userId)
    {
        BattleTeam team = GetTeamById(teamId);
        if (team == null) { return new ASClientOperations.Room.Game.Base.Vector3(0d, 0d, 0d); }
        UnityEngine.Vector3 pos = team.GetCommandObjectOffset(userId);
        pos += m_CommandObjectObserver.GetAppearOffset(commandObjectId);
        return TorokkoUtil.CastASClientVector3FromVector3(pos, 0d);
    }
    
    public byte GetParalysisCommand(ulong teamId, ulong userId)
    {
        return mGameCtrl.GetParalysisCommand(teamId, userId);
    }

    public void CtrlCallbackEffectExecution(ASClientOperations.Room.Game.Base.EffectData effectData, ASClientOperations.Room.Game.Base.TeamCtrl myTeam, ASClientOperations.Room.Game.Base.CommandResultBaseData data)
    {
        BattleTeam battleTeam = GetTeamById(myTeam.TeamId);
        battleTeam.NotifyEffectExecution(effectData, myTeam, data);
    }

    public void CtrlCallbackLightingCommand(TeamCtrl myTeam, Player myPlayer, byte commandNumber, bool isEffective)
    {
        if (myTeam.TeamId == myTeamId)
        {
            menu.SetLightingCommand(myPlayer.UserId == MyMainPlayer.UserId, commandNumber, isEffective);
        }
    }

    public void CtrlCallbackRetireMoveStop(ASClientOperations.Room.Game.Base.TeamCtrl team)
    {
        // Only my own team's retire plays the restart action and, one second later, the retire
        // result.
        if (team.TeamId == myTeamId)
        {
            StartCoroutine(ShowRetireResult());
        }
    }

    /// <summary>
    /// Hands each reservation in the controller's list to the player who made it. It runs right
    /// after the full sync, when the team views exist.
    /// </summary>
    private void SyncCommandSetFromCommandReservation()
    {
        var commandReservations = mGameCtrl.CommandReservationArray;
        for (int i = 0; i < commandReservations.Count; ++i)
        {
            CommandReservation cmdRes = commandReservations[i];

            BattleTeam team = GetTeamById(cmdRes.TeamId);
            BattlePlayer player = team.GetPlayerByUserId(cmdRes.UserId);

            player.NotifySyncCommandReservation( cmdRes );
        }
    }

    /// <summary>
    /// The camera follows the treasure carrier during standby and countdown, and is released with
    /// id 0 when the countdown ends.
    /// </summary>
    private void OnStandbyListener(BattleTeam team)
    {
        SingletonMonoBehaviour<BattleCamera>.Instance.SetChaseTeam(treasureTeam.TeamId);
    }

    private void OnCountdownStartListener(BattleTeam team)
    {
        menu.SetCountdownTeam(myTeam);
        SingletonMonoBehaviour<BattleCamera>.Instance.SetChaseTeam(treasureTeam.TeamId);
    }

    private void OnJoinTeamCountdownListener(BattleTeam team)
    {
        if (!team.IsMyTeam) { menu.SetCountdownTeam(team); }
    }

    private void OnCountdownEndListener(BattleTeam team)
    {
        SingletonMonoBehaviour<BattleCamera>.Instance.SetChaseTeam(0);
    }

    /// <summary>
    /// When my team wins straight from STANDBY, BGM fades out and the win message waits 3 seconds;
    /// from any other state it shows at once.
    /// </summary>
    private void OnBattleWinListener(BattleTeam team)
    {
        if (team.IsMyTeam)
        {
            int _winCount = team.GetData().mWinCount;
            int _maxWinCount = team.GetData().mMaxWinCount;
            int _countTime;
            if (team.OldTeamState == TeamState.STANDBY)
            {
                _countTime = 3;
                FadeMuteBgm(3.0f);
            }
            else
            {
                _countTime = 0;
            }
            StartCoroutine(ShowBattleWin(_winCount, _countTime));
        }
    }

    private void StopBattleWin()
    {
        if (myTeam != null)
        {
            menu.BattleMessage.Clear();
            myTeam.NotifyStopAnimation();
        }
    }

    /// <summary>
    /// Acts only when at most one team remains. It shows the join-wait view unless the win limit is
    /// reached, and grants the reward only when the team enters the wait from another state.
    /// </summary>
    private void OnJoinWaitListener(BattleTeam team)
    {
        if (teamList.Count <= 1)
        {
            int _winCount = team.GetData().mWinCount;
            int _maxWinCount = team.GetData().mMaxWinCount;

            if (_winCount >= _maxWinCount)
            {
                return;
            }

            menu.BattleMessage.JoinWaitView();

            if (team.OldTeamState != TeamState.WaitOtherPlayerJoin)
            {
                myTeam.NotifyGetReward();
            }
        }
    }

    private void StopJoinWait()
    {
        menu.BattleMessage.Clear();

        if (myTeam != null)
        {
            myTeam.NotifyStopAnimation();
        }
    }

    private void OnChaseListener(BattleTeam team)
    {
        SingletonMonoBehaviour<BattleCamera>.Instance.SetChaseTeam(team.TeamId);
    }

    private void OnRetireListener(BattleTeam team)
    {
        if (team.IsMyTeam)
        {
            FadeEndBgm(3f);
        }
    }

    /// <summary>
    /// My team's goal stops BGM at once and plays the goal sound variant that depends on whether we
    /// carry the treasure. In tournaments it also clears the win message.
    /// </summary>
    private void OnGoalListener(BattleTeam team)
    {
        if (team.IsMyTeam)
        {
            EndBgm();
            SingletonMonoBehaviour<BattleCamera>.Instance.SetGoalEvent();
            TorokkoSound.PlayGoalSe(team.TeamId == treasureOwnerTeamId);
            menu.CloseAllTutorialBalloon();
            // 大会時は任務失敗表示は出さない
            if (battleKind == eBattleKind.TournamentBattle)
            {
                StopBattleWin();
            }
        }
    }

    private void OnPassGoalLineListener(BattleTeam team)
    {
        if (team.IsMyTeam)
        {
            SingletonMonoBehaviour<BattleCamera>.Instance.SetPassGoalLine();
        }
    }

    #endregion

    #region ゴール前演出処理

    /// <summary>
    /// Consumes the goal reaction flags set by the controller callback. It then moves to the result
    /// screen once the result state is ready.
    /// </summary>
    private void CheckGoalReaction()
    {
        // ゴール演出開始
        if (m_StartGoalReactionFlag)
        {
            m_StartGoalReactionFlag = false;

            // 1位,２位のチームを更新
            TeamCtrl firstTeamData = mGameCtrl.GetBase().GetTeamFromRank(1);
            if (firstTeamData != null)
            {
                m_FirstTeamId = firstTeamData.TeamId;
            }
            TeamCtrl twoTeamData = mGameCtrl.GetBase().GetTeamFromRank(2);
            if (twoTeamData != null)
            {
                m_SecondTeamId = twoTeamData.TeamId;
            }

            foreach (BattleTeam team in teamList)
            {
                team.StartGoalReaction(m_FirstTeamId, m_SecondTeamId);
            }
        }
        // ゴール演出終了
        else if (m_EndGoalReactionFlag)
        {
            m_EndGoalReactionFlag = false;

            foreach (BattleTeam team in teamList)
            {
                team.EndGoalReaction();
            }
        }

        // リザルト画面表示準備OKになったらリザルトへ移行
        if (ResultScreenState == eResultScreenState.RESULT_SCREEN_READY )
        {
            ResultScreenState = eResultScreenState.SCREEN_SET;
            // Invoke finds ShowGoalResult by name after 1.15 seconds, so renaming that method
            // breaks the result screen. Setting SCREEN_SET first prevents a second scheduling.
            Invoke("ShowGoalResult", 1.15f);
        }
    }

    /// <summary>
    /// Only REACTION and STOP2 do anything here. They set flags that the next CheckGoalReaction
    /// applies.
    /// </summary>
    public void CtrlCallbackChangeGoalProgressTeam(TeamCtrl teamData, GoalProgressState state)
    {
        switch (state)
        {
            case GoalProgressState.STOP:
                break;

            case GoalProgressState.WAIT:
                break;

            case GoalProgressState.REACTION:

                // ゴール演出開始(表示が完了したらEndGoalReactionで止める)
                SingletonMonoBehaviour<BattleCamera>.Instance.StartGoalReaction();

                m_StartGoalReactionFlag = true;

                break;

            case GoalProgressState.STOP2:

                // 宝を取る前に他のチームに先を越された演出
                m_EndGoalReactionFlag = true;

                break;

            case GoalProgressState.END:
                break;
        }
    }
    public void CtrlCallbackAllTeamGoalComplete()
    {
        // Replays add 3 because the rematch callback ignores replays, so this step alone reaches
        // RESULT_SCREEN_READY. Online it adds 2, to combine with the rematch step's 1.
        if (IsReplay)
        {
            ResultScreenState = (eResultScreenState)((int)ResultScreenState + 3);
        }
        else
        {
            ResultScreenState = (eResultScreenState)((int)ResultScreenState + 2);
        }
    }

    /// <summary>
    /// Marks the treasure as at goal and hands the menu the rank 1 team, the treasure carrier and
    /// the MVP ids (0 when none). It then plays the jingle, opens the results and plays the beam
    /// effect on the carrier.
    /// </summary>
    private void ShowGoalResult()
    {
        if (mBattleTreasure != null)
        {
            mBattleTreasure.SetGoal();
        }

        var dmgMvpTeamData = mGameCtrl.GetDamageMvpTeamData();
        var sldMvpTeamData = mGameCtrl.GetShieldMvpTeamData();
        menu.SetGoalResult(
            m_FirstTeamId,
            mTreasureTeam.TeamId,
            dmgMvpTeamData != null ? dmgMvpTeamData.TeamId : 0,
            sldMvpTeamData != null ? sldMvpTeamData.TeamId : 0);

        SoundManager.PlaySE(SoundConst.JingleMissionClear);

        menu.ShowResult(mMyTeam.GetUserPlayer(), OnClickResult, OnClickOk);

        // ビームエフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayGoalEffect(mTreasureTeam);
    }

    /// <summary>
    /// Plays my team's restart action, waits one second, then shows the retire view, failure jingle
    /// and results.
    /// </summary>
    private IEnumerator ShowRetireResult()
    {
        mMyTeam.PlayRestartingAction();

        yield return new WaitForSeconds(1.0f);
        menu.BattleMessage.RetireView();
        SoundManager.PlaySE(SoundConst.JingleMissionFailed);
        menu.ShowResult(mMyTeam.GetUserPlayer(), OnClickResult, OnClickOk);
    }

    /// <summary>
    /// Timeline with countTime 3: a 3-second wait, then the win view, reward and jingle, a 4-second
    /// wait, and finally a 3-second BGM fade back in.
    /// </summary>
    private IEnumerator ShowBattleWin(int winCount, int countTime)
    {
        yield return new WaitForSeconds(countTime);
        menu.BattleMessage.WinningStreakView(winCount);
        myTeam.NotifyGetReward();
        SoundManager.PlaySE(SoundConst.JingleMissionClear);
        yield return new WaitForSeconds(4.0f);
        FadeUnmuteBgm(3.0f);
    }

    /// <summary>
    /// Back button on the results: online it declines a rematch and leaves the battle; a replay
    /// returns to its source screen.
    /// </summary>
    private void OnClickResult()
    {
        if (!IsReplay)
        {
            // リザルト画面からの戻るタップ
            SendRematchState(RequestEvent.RematchState.NG);

            EndBattle();
        }
        else
        {
            ReplayEnd();
        }
    }

    /// <summary>
    /// Play-again button: online it sends OK and stays for the rematch result; a replay simply
    /// ends.
    /// </summary>
    private void OnClickOk()
    {
        if (!IsReplay)
        {
            // リザルト画面からの「次も遊ぶ」タップ
            SendRematchState(RequestEvent.RematchState.OK);
        }
        else
        {
            ReplayEnd();
        }
    }

    /// <summary>
    /// Replay speed control bound in StateQuestCreate. The speed is stored and applied combined
    /// with SlowRate.
    /// </summary>
    public void ChangePlaySpeed(float playSpeed)
    {
        mMasterPlaySpeed = playSpeed;
        SetSpeedRate(SlowRate * MasterPlaySpeed);
    }

    /// <summary>
    /// リプレイ終了処理
    /// </summary>
    private void ReplayEnd()
    {
        // バトルを抜ける必要がある
        if (mReplayMgr != null)
        {
            // Replay resources are released and BGM stopped before the screen fades out.
            mReplayMgr.ReleaseCtrl();
        }
        EndBgm();

        // リプレイの場合は、戻り先を遷移元から持ってくる
        MenuManager.OpenFadeView(null, 0.5f, true);

        // The return screen comes from transfer data. The battle log popup flag is set when
        // returning to the battle front top menu with battle log data present, or when no return
        // screen was given.
        var backSceneId = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLE_REPLAY_END_BACK, true);
        if (backSceneId != null)
        {
            int sceneId = (int)backSceneId;

            var battleLogData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLELOG_TRANSFERDATA, false);
            if (sceneId == (int)eScreenId.BattleFrontTopMenu && battleLogData != null) { SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLELOG_SHOW_POPUP, 1); } 
            
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack(sceneId, true);
        }
        else
        {
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLELOG_SHOW_POPUP, 1);
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack((int)eScreenId.BattleFrontTopMenu, true);
        }
    }

    #endregion

    #region スピードレート処理

    /// <summary>
    /// スピードレートをセットする関数
    /// NOTE 元々SetTimeScaleだったが1以下でとてつもなく重くなる事象を確認
    ///      公式でこうなることを特に明言していない、かつ回避不能なので、
    ///      スローじゃなくて、スピードレートと見え方変えました
    /// </summary>
    /// <param name="speedRate"></param>
    private void SetSpeedRate(float speedRate)
    {
        // One rate reaches effects, teams, map, menu and treasure. Every caller passes SlowRate *
        // MasterPlaySpeed; for example, 0.5 * 2 gives 1.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.SetSpeed(speedRate);
        for (int i = 0; i < m_TeamList.Count; i++)
        {
            m_TeamList[i].SetSpeedRate(speedRate);
        }

        if (mBattleMap != null)
        {
            mBattleMap.SetSpeedRate(speedRate);
        }

        menu.SetSpeedRate(speedRate, mGameCtrl.IsSlowPlay);
        mBattleTreasure.SetSpeedRate(speedRate);
    }

    #endregion

    /// <summary>
    /// Chooses the controller by room type, with unknown types falling back to Normal, and sets
    /// isTutorial to match. IsReplay and the start move count are passed to every variant.
    /// </summary>
    private void CreateGameCtrl()
    {
        switch (m_RoomType)
        {
            case eBattleRoomType.Tutorial:
                isTutorial = true;
                mGameCtrl = new TutorialBattleGameCtrl(IsReplay, mStartMoveCountTotal);
                break;
            case eBattleRoomType.Three:
                isTutorial = false;
                mGameCtrl = new ThreeBattleGameCtrl(IsReplay, mStartMoveCountTotal);
                break;
            case eBattleRoomType.Tournament:
                isTutorial = false;
                mGameCtrl = new TournamentBattleGameCtrl(IsReplay, mStartMoveCountTotal);
                break;
            case eBattleRoomType.Normal:
            default:
                isTutorial = false;
                mGameCtrl = new NormalBattleGameCtrl(IsReplay, mStartMoveCountTotal);
                break;
        }
    }

    /// <summary>
    /// Linear search of the team list; returns null when the id is not present.
    /// </summary>
    public BattleTeam GetTeamById(ulong teamId)
    {
        for (int i = 0; i < m_TeamList.Count; i++)
        {
            BattleTeam _team = m_TeamList[i];
            if (_team.TeamId == teamId)
            {
                return _team;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first team in list order that is not flagged as mine, or null.
    /// </summary>
    public BattleTeam GetTeamByFirstEnemy()
    {
        for (int i = 0; i < m_TeamList.Count; i++)
        {
            BattleTeam _team = m_TeamList[i];
            if (! _team.IsMyTeam)
            {
                return _team;
            }
        }
        return null;
    }

    /// <summary>
    /// 一番近いチェイサーとの距離を取得する。
    /// 見つからない場合は、とってもおっきい値が返ってくるぜ。
    /// </summary>
    public float GetNearestDistance()
    {
        // Chooses the same distance as UpdateChaserBgm, but 99999 is the not-found value. 99999 is
        // also returned whenever my team is not in STANDBY.
        float _nearestDistance = 99999;
        if (myTeam.TeamId == SingletonMonoBehaviour<BattleManager>.Instance.treasureOwnerTeamId)
        {
            // 自分のチームが宝を持っている場合は、自分以外一番近くのチームを探索
            foreach (BattleTeam _team in teamList)
            {
                if (_team.TeamId == myTeam.TeamId) { continue; }
                if (_team.TeamState != TeamState.STANDBY) { continue; }

                float distance = Mathf.Abs(myTeam.Position.x - _team.Position.x);
                if (distance < _nearestDistance)
                {
                    _nearestDistance = distance;
                }
            }
        }
        else
        {
            // 宝を持ったチームがいる場合は距離を表示する(最新だけ取得したい場合は、BattleTreasureShuffleから取得すること)
            BattleTeam _team = SingletonMonoBehaviour<BattleManager>.Instance.treasureTeam;
            if (_team != null)
            {
                _nearestDistance = Mathf.Abs(myTeam.Position.x - _team.Position.x);
            }
        }

        if (myTeam.TeamState != TeamState.STANDBY)
        {
            _nearestDistance = 99999;
        }

        return _nearestDistance;
    }
    #region イベントSTATE管理BIT操作関数
    /// <summary>
    /// イベントの状態をBIT演算を使って設定する。
    /// </summary>
    /// <param name="eventState"></param>
    private void SetEventState(eEventState eventState)
    {
        Util.SetBit(ref muEventState, (uint)eventState);
    }
    /// <summary>
    /// イベントの状態をBIT演算を使って破棄する。
    /// </summary>
    /// <param name="eventState"></param>
    private void ResetEventState(eEventState eventState)
    {
        Util.ResetBit(ref muEventState, (uint)eventState);
    }

    /// <summary>
    /// イベントの状態の確認をBIT演算を使って行う
    /// </summary>
    /// <param name="eventState"></param>
    /// <returns></returns>
    private bool IsEventState(eEventState eventState)
    {
        return Util.IsBit(muEventState, (uint)eventState);
    }
    #endregion
    public void OnLoadResourceErrorListener(string error)
    {
        // Only the first error is forwarded to the common handler; later ones are ignored while
        // the state stays Error.
        if (mState != eState.Error)
        {
            mState = eState.Error;
            TorokkoResource.OnCommonErrorListener(error);
        }
    }

    public void PhotonCallbackReceiveChangeTutorialState(ASClientOperations.Room.Event.EventChangeTutorialState eventData)
    {
        // Valid only in tutorial rooms; any other controller type throws InvalidCastException on
        // this cast.
        var tutorialBattleGameCtrl = (ASClientOperations.Room.Game.TutorialBattle.TutorialBattleGameCtrlBase)mGameCtrl;
        tutorialBattleGameCtrl.ChangeTutorialState(eventData);
    }

    public void CtrlCallbackTutorialStateChanged(ASClientOperations.Room.Game.TutorialBattle.eTutorialState state, ASClientOperations.Room.Game.TutorialBattle.eTutorialState oldState)
    {
        if (mState < eState.SyncAllWait) { return; }

        menu.SetTutorialStep((eTutorialState)state, (eTutorialState)oldState);
    }

    private bool IsTutorialStep(ASClientOperations.Room.Game.TutorialBattle.eTutorialState tutorialState)
    {
        var tutorialBattleGameCtrl = (ASClientOperations.Room.Game.TutorialBattle.TutorialBattleGameCtrlBase)mGameCtrl;
        return ASClientOperations.Room.Game.TutorialBattle.TutorialBattleGameCtrlBase.CheckTutorialState(tutorialBattleGameCtrl.TutorialState, tutorialState);
    }

    public void SendChangeTutorialState()
    {
        m_Peer.OpChangeSendChangeTutorialState();
    }

    /// <summary>
    /// Selects the preview for one of my players' commands and builds it right away.
    /// </summary>
    public void ShowDisplayHitArea(ulong userId, byte commandNumber)
    {
        m_DispHitAreaTeamData = myTeam.GetData();
        m_DispHitAreaPlayerData = m_DispHitAreaTeamData.GetPlayer(userId);
        m_DispHitAreaCommandNumber = commandNumber;

        UpdateDisplayHitArea();
    }

    private void UpdateDisplayHitArea()
    {
        // Runs on every UpdateDatas. The first call with data creates one description hit area per
        // shape the controller returns; later calls only move the existing ones. Shapes beyond the
        // created count are ignored, and an empty result leaves the current views as they are.
        if (m_DispHitAreaTeamData == null || m_DispHitAreaPlayerData == null || m_DispHitAreaCommandNumber == 0) { return; }

        var dispHitAreaList = mGameCtrl.GetBase().GetDispCreateCommandArea(m_DispHitAreaTeamData, m_DispHitAreaPlayerData, m_DispHitAreaCommandNumber);
        if (dispHitAreaList == null || dispHitAreaList.Count == 0)
        {
            return;
        }

        // 表示用の当たり判定を作る
        if (m_DispHitAreaList.Count == 0)
        {
            for (int i = 0; i < dispHitAreaList.Count; ++i)
            {
                var dispHitArea = dispHitAreaList[i];

                var hitArea = Instantiate(m_PrefabHitArea);
                hitArea.SetInitData(BattleHitArea.eType.CommandDescription, (uint)i, 0, dispHitArea.shape, myTeam, m_DispHitAreaPlayerData.UserId);
                hitArea.InitObject();
                hitArea.FixAnimation(HitAreaAnimation.eDirection.CenterToCorner);

                m_DispHitAreaList.Add(hitArea);
            }
        }
        // 表示用の当たり判定を更新する
        else
        {
            for (int i = 0; i < dispHitAreaList.Count; ++i)
            {
                if (i >= m_DispHitAreaList.Count) { break; }

                var dispHitArea = dispHitAreaList[i];

                var hitArea = m_DispHitAreaList[i];
                hitArea.SetDatas(dispHitArea.position, dispHitArea.range, dispHitArea.rotate);
                hitArea.UpdateObject();
            }
        }
    }

    /// <summary>
    /// Clears the selection so updates stop, then destroys the previews from the end of the list.
    /// </summary>
    public void CloseDisplayHitArea()
    {
        m_DispHitAreaTeamData = null;
        m_DispHitAreaPlayerData = null;
        m_DispHitAreaCommandNumber = 0;

        if (m_DispHitAreaList.Count > 0)
        {
			for (int i = m_DispHitAreaList.Count-1; i >= 0; --i)
			{
				var hitArea = m_DispHitAreaList[i];
                hitArea.DeleteObject();
				UnityEngine.Object.DestroyImmediate(hitArea.gameObject);
			}
			m_DispHitAreaList.Clear();
        }
    }

    public void CtrlCallbackHealExecution(ulong teamId, int heal, bool isTextEffect)
    {
        for (int i = 0; i < m_TeamList.Count; ++i)
        {
            m_TeamList[i].NotifyRecoveryHpExecuted(teamId, heal, isTextEffect);
        }
    }

    public void CtrlCallbackResetCoolTime(TeamCtrl myTeam, Player player, byte commandNumber)
    {
        // Cool-time resets for other teams are ignored.
        if (mMyTeam.TeamId != myTeam.TeamId) { return; }

        menu.MainView.NotifyResetCoolTime(player, commandNumber);
    }

    #region

    public CommandObjectObserver commandObjectObserver { get { return m_CommandObjectObserver; } }
    #endregion

    #region エフェクトオブザーバー

    public EffectGroupObserver effectGroupObserver { get { return m_EffectGroupObserver; } }

    #endregion

    #region 強制リロード
    /// <summary>
    /// Simulates a pause and resume cycle: it pauses now and resumes one frame later in
    /// WaitGameReloadResume, with at most one wait pending.
    /// </summary>
    public void CtrlCallbackGameReload()
    {
        DebugLogView.Instance.AddLog("強制リロード", DARK_ORANGE);
        OnApplicationPause(true);
        if (m_ResumeWaitCoroutine == null) { m_ResumeWaitCoroutine = StartCoroutine(WaitGameReloadResume()); }
    }

    private System.Collections.IEnumerator WaitGameReloadResume()
    {
        yield return null; // コルーチン内のクリアや、Sceneワーニングとかでエラーという罠があるので、1フレーム待つ
        OnApplicationPause(false);
        m_ResumeWaitCoroutine = null;
    }

    #endregion

    #region チャンス処理

    /// <summary>
    /// Builds the new treasure view, hides the current one and starts the shuffle. The new view
    /// replaces the old one through SetTreasure when its load finishes, and ReadyTreasure shows
    /// whichever treasure is current.
    /// </summary>
    public void CtrlCallbackChangeTreasure(TreasureType oldTreasureType, TreasureType newTreasureType)
    {
        BattleTreasure treasure = Instantiate(m_PrefabTreasure);
        Treasure treasureData = mGameCtrl.TreasureData;
        treasure.SetInitData(treasureData, (BattleObject obj) =>
        {
            SetTreasure(treasure);
        });
        treasure.InitObject();
        mBattleTreasure.Show(false);
        m_BattleTreasureShuffle.Init(m_PrefabTreasure, ReadyTreasure, treasure);
    }
    public void SetTreasure(BattleTreasure treasure)
    {
        // The replaced treasure is removed and destroyed, and the new one stays hidden until
        // ReadyTreasure.
        if (mBattleTreasure != null)
        {
            mBattleTreasure.Remove();
            DestroyImmediate(mBattleTreasure.gameObject);
        }
        treasure.Show(false);
        mBattleTreasure = treasure;
    }

    public void ReadyTreasure()
    {
        mBattleTreasure.Show(true);
    }
    #endregion

    #region フェーズ管理
    /// <summary>
      /// 各状態列挙体
      /// </summary>
    public enum eState : byte
    {
        /// <summary>
        /// Numeric order is relied on by comparisons such as mState &gt; SyncAllWait and mState
        /// &gt;= RoomInfoWait, so a new state must get a value matching its position in the
        /// sequence.
        /// </summary>
        None            = 0,    // なし
        InitAll         = 1,    // 各種初期化
        InitComplete    = 2,    // 初期化完了
        RoomInfoWait    = 3,    // ルーム情報待機
        LobbyConnectWait = 4,   // ロビーサーバーコネクト完了待機
        RoomIpWait      = 5,    // ルームサーバーIP取得待機
        RoomConnectWait = 6,    // ルームサーバーコネクト完了待機
        RoomJoinWait    = 7,    // ルーム入室完了待機
        RoomPrepareWait = 10,   // ルーム入室後、ゲームサーバーと何かやりとりしたい状態
        QuestInfoWait   = 20,   // クエスト情報完了待機
        QuestCreate     = 30,   // クエスト生成待機
        SyncAllWait     = 40,   // 同期完了待機
        Quest           = 100,  // クエスト実行中
        EndGame         = 200,  // 終了
        /// <summary>
        /// Set by OnErrorBattle and OnLoadResourceErrorListener. Update has no handler for it, so
        /// nothing advances until an error action or callback sets another state.
        /// </summary>
        Error           = 201,  // エラー発生時
    }
    #endregion
}
