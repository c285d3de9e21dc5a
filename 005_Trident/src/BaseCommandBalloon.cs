/*
 * Base behaviour for a command balloon that finds the atlas holding a command's icon and leaves
 * drawing to subclasses through OnShow and OnDismiss. Show stores a Builder, asks TorokkoUtil for
 * the sprite name, picks the first atlas containing it from the mob, own-team or enemy array, and
 * passes that atlas and its array position to OnShow. CheckBlind mirrors the Builder's blind flag
 * onto the icon and overlays after Show, SetBlind and SetCommandReservation, and on every Update.
 * DismissImmediate clears this state, calls OnDismiss and fires the one-shot dismiss listener;
 * Awake calls it so an instance starts hidden.
 */
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

using System;
using UnityEngine;
using UnityUI;

/// <summary>
/// コマンド宣言吹き出しの基底クラス
/// </summary>
public abstract class BaseCommandBalloon : MonoBehaviour
{
    /// <summary>
    /// Show passes the position of the matching atlas in this array, or in the enemy and mob arrays
    /// below, as materialIndex, so a subclass's material arrays for the same side must follow the
    /// same order.
    /// </summary>
    [SerializeField]
    protected AlphaSplitAtlas[] m_MyAtlasArray;                 // 味方のコマンドアイコンに使うアトラス
    [SerializeField]
    protected AlphaSplitAtlas[] m_EnemyAtlasArray;              // 敵のコマンドアイコンに使うアトラス
    [SerializeField]
    protected AlphaSplitAtlas[] m_YamiAtlasArray;               // 敵モブのコマンドアイコンに使うアトラス

    /// <summary>
    /// Only Showing and Hiding are assigned here: the end of Show sets Showing, DismissImmediate
    /// sets Hiding, and isShowing reads it.
    /// </summary>
    private eAnimState m_AnimState;

    /// <summary> Builder </summary>
    private Builder m_Builder;
    /// <summary> 表示状態のスプライトの名称 </summary>
    private string mSpriteName;
    /// <summary> 破棄の通知 </summary>
    private Action<BaseCommandBalloon> m_OnDismissListener;

    [SerializeField]
    protected GameObject m_BlindBakcground;     // 中色の、盲目時の表示部分
    [SerializeField]
    protected GameObject m_Blind;               // 体色の、盲目時の表示部分
    /// <summary>
    /// Last blind state applied to the overlays; CheckBlind compares it with the Builder's flag and
    /// only touches GameObjects when they differ, and DismissImmediate resets it to false.
    /// </summary>
    private bool m_IsBlind;   

    /// <summary>
    /// コマンドIDを返す
    /// </summary>
    public CommandID commandId
    {
        get
        {
            // Before the first Show and after DismissImmediate there is no Builder, so this getter
            // and the ones after it fall back to NONE, 0 or false.
            if (m_Builder == null)
            {
                return CommandID.NONE;
            }
            return m_Builder.commandId;
        }
    }
    /// <summary>
    /// ユーザーIDを返す
    /// </summary>
    public UInt64 UserId
    {
        get
        {
            if (m_Builder == null)
            {
                return 0;
            }
            return m_Builder.userId;
        }
    }
    /// <summary>
    /// チームIDを返す
    /// </summary>
    public ulong teamId
    {
        get
        {
            if (m_Builder == null)
            {
                return 0;
            }
            return m_Builder.teamId;
        }
    }
    /// <summary>
    /// コマンド予約時の番号を返す
    /// </summary>
    public uint commandReservationIndex
    {
        get
        {
            if (m_Builder == null)
            {
                return 0;
            }
            return m_Builder.commandReservationIndex;
        }
    }
    public bool isMob
    {
        get
        {
            if (m_Builder == null)
            {
                return false;
            }
            return m_Builder.isMob;
        }
    }
    public bool isMyTeam
    {
        get
        {
            if (m_Builder == null)
            {
                return false;
            }
            // Compares against the local player's team from BattleManager; a mob balloon can still
            // be true here, but Show checks isMob first.
            return m_Builder.teamId == SingletonMonoBehaviour<BattleManager>.Instance.myTeamId;
        }
    }

    /// <summary>
    /// 表示状態化
    /// </summary>
    public virtual bool isShowing
    {
        get
        {
            return m_AnimState == eAnimState.Showing;
        }
    }

    /// <summary>
    /// Runs DismissImmediate at creation so the blind overlays start off, the icon root starts
    /// active and no Builder is held.
    /// </summary>
    private void Awake()
    {
        DismissImmediate();
    }

    /// <summary>
    /// コマンドアイコンを表示する
    /// </summary> 
    public void Show(Builder builder)
    {
        // The Builder is stored before the sprite lookup because commandId and isMyTeam read from
        // it; if the lookup yields no name, Show returns with this Builder kept, nothing drawn and
        // the anim state unchanged.
        m_Builder = builder;
        string spriteName = TorokkoUtil.GetCommandBalloonSpriteName(commandId, isMyTeam);

        if (string.IsNullOrEmpty(spriteName))
        {
            return;
        }

        // A repeat Show with the same sprite is ignored and does not restart the animation;
        // mSpriteName is cleared on dismiss, so re-showing the same command after a dismiss
        // shows it again.
        if (mSpriteName == spriteName)
        {
            return;
        }
        mSpriteName = spriteName;
        // If no atlas in the chosen array contains the sprite, OnShow still runs with a null atlas
        // and index 0.
        AlphaSplitAtlas finAtlas = null;
        int materialIndex = 0;

        // Mob is tested before team, so a mob balloon uses the mob atlases whatever its team.
        if (isMob)
        {
            for (int i = 0; i < m_YamiAtlasArray.Length; i++)
            {
                AlphaSplitAtlas atlas = m_YamiAtlasArray[i];
                if (atlas.Contains(mSpriteName))
                {
                    finAtlas = atlas;
                    materialIndex = i;
                    break;
                }
            }
        }
        else
        {
            if (isMyTeam)
            {
                for (int i = 0; i < m_MyAtlasArray.Length; i++)
                {
                    AlphaSplitAtlas atlas = m_MyAtlasArray[i];
                    if (atlas.Contains(mSpriteName))
                    {
                        finAtlas = atlas;
                        materialIndex = i;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_EnemyAtlasArray.Length; i++)
                {
                    AlphaSplitAtlas atlas = m_EnemyAtlasArray[i];
                    if (atlas.Contains(mSpriteName))
                    {
                        finAtlas = atlas;
                        materialIndex = i;
                        break;
                    }
                }
            }
        }


        // Subclass setup runs first so that CheckBlind acts on the icon OnShow has just prepared.
        OnShow(finAtlas, spriteName, materialIndex);

        // 盲目の状態チェック。
        CheckBlind();

        m_AnimState = eAnimState.Showing;
    }

    protected virtual void OnShow(AlphaSplitAtlas atlas, string spriteName, int materialIndex)
    {

    }

    /// <summary>
    /// 再度設定するための関数。ハミング・ジャミングの魔眼を外した時に利用している。
    /// </summary>
    public void SetCommandReservation(CommandReservation commandReservation)
    {
        // Needs a prior Show, since it writes into the held Builder; every field, blind included,
        // is replaced from the reservation and the overlays are then re-synced.
        m_Builder.SetCommandReservation(commandReservation);
        CheckBlind();
    }

    /// <summary>
    /// すぐに破棄する
    /// </summary>
    public void DismissImmediate()
    {
        // The blind overlays are switched off and the icon root back on, so the next Show starts
        // from the unblinded look that CheckBlind assumes while m_IsBlind is false.
        m_AnimState = eAnimState.Hiding;
        m_Builder = null;
        mSpriteName = null;
        m_IsBlind = false;
        if (m_Blind != null)
        {
            m_Blind.SetActive(false);
        }

        if (rootCommandIcon != null) rootCommandIcon.SetActive(true);

        if (m_BlindBakcground != null)
        {
            m_BlindBakcground.SetActive(false);
        }
        OnDismiss();

        // 破棄の通知
        if (m_OnDismissListener != null)
        {
            m_OnDismissListener(this);
            // Cleared after the call, so a listener fires at most once per SetOnDismissListener.
            m_OnDismissListener = null;
        }
    }

    protected virtual void OnDismiss()
    {

    }

    /// <summary>
    /// 破棄の通知のリスナーをセットする
    /// </summary>
    public virtual void SetOnDismissListener(Action<BaseCommandBalloon> onDismissListener)
    {
        // Replaces any earlier listener; only the latest one is called on the next dismiss.
        m_OnDismissListener = onDismissListener;
    }

    /// <summary>
    /// コマンドアイコンのスプライトを叩いているgameObject。盲目時に隠したりする。
    /// </summary>
    protected virtual GameObject rootCommandIcon
    {
        // Without an override there is no icon root, so blindness only switches the overlays.
        get
        {
            return null;
        }
    }

    private void Update()
    {
        // Polling each frame also picks up blind changes made directly on the Builder that was
        // passed to Show, not only those made through SetBlind.
        CheckBlind();
    }

    /// <summary>
    /// Needs a prior Show, as the blind flag lives in the held Builder.
    /// </summary>
    public void SetBlind(bool isBlind)
    {
        // もらった情報を再取得できないから、新たにセットする必要がある。
        m_Builder.SetBlind(isBlind);
        CheckBlind();
    }

    /// <summary>
    /// Reacts only when the Builder's flag differs from m_IsBlind. For the local player's team both
    /// branches just keep the blind background off, so its icon stays visible; for other teams
    /// blind hides the icon root and shows m_Blind, and unblind reverses that. Example: an enemy
    /// balloon going blind hides the icon root and activates m_Blind, and later calls with the same
    /// flag do nothing.
    /// </summary>
    private void CheckBlind()
    {
        if (m_Builder != null)
        {
            if (m_IsBlind != m_Builder.isBlind)
            {
                m_IsBlind = m_Builder.isBlind;

                if (m_IsBlind)
                {
                    if (m_Builder.teamId == SingletonMonoBehaviour<BattleManager>.Instance.myTeamId)
                    {
                        if (m_BlindBakcground != null) m_BlindBakcground.SetActive(false); 
                    }
                    else
                    {
                        if (rootCommandIcon != null) rootCommandIcon.SetActive(false);
                        if (m_Blind != null) m_Blind.SetActive(true);
                    }
                }
                else
                {
                    if (m_Builder.teamId == SingletonMonoBehaviour<BattleManager>.Instance.myTeamId)
                    {
                        if (m_BlindBakcground != null) m_BlindBakcground.SetActive(false);
                    }
                    else
                    {
                        if (rootCommandIcon != null) rootCommandIcon.SetActive(true);
                        if (m_Blind != null) m_Blind.SetActive(false);
                    }
                }
            }
        }
    }


    /// <summary>
    /// コマンドのBuilder。コマンドの生成にはこのBuilderを作りパラメータを設定したのち、「CreateObject」する必要が有る。
    /// </summary>
    public class Builder
    {
        /// <summary>
        /// Fields start at their default values; each setter returns this so calls chain before the
        /// Builder is handed to Show.
        /// </summary>
        private CommandID m_CommandId;                  // コマンドID
        private ulong m_TeamId;                         // チームID
        private ulong m_UserId;                         // ユーザーID
        private uint m_CommandReservationIndex;         // コマンド予約の番号(音声の重複再生回避のために使う)
        private bool m_IsBlind;                        // 盲目状態か
        private bool m_IsMob;                        // モブか

        /// <summary>
        /// コマンドIDを返す
        /// </summary>
        public CommandID commandId
        {
            get
            {
                return m_CommandId;
            }
        }
        /// <summary>
        /// チームIDを返す
        /// </summary>
        public ulong teamId
        {
            get
            {
                return m_TeamId;
            }
        }
        /// <summary>
        /// ユーザーIDを返す
        /// </summary>
        public ulong userId
        {
            get
            {
                return m_UserId;
            }
        }
        /// <summary>
        /// コマンド予約時の番号を返す
        /// </summary>
        public uint commandReservationIndex
        {
            get
            {
                return m_CommandReservationIndex;
            }
        }
        /// <summary>
        /// True when the command should be shown hidden; SetCommandReservation sets it to the
        /// inverse of IsDisp.
        /// </summary>
        public bool isBlind
        {
            get
            {
                return m_IsBlind;
            }
        }

        public bool isMob
        {
            get
            {
                return m_IsMob;
            }
        }

        /// <summary>
        /// commandIdを設定する
        /// </summary> 
        public Builder SetCommandId(CommandID commandId)
        {
            m_CommandId = commandId;
            return this;
        }

        /// <summary>
        /// チームIdを設定する
        /// </summary>
        public Builder SetTeamId(ulong teamId)
        {
            m_TeamId = teamId;
            return this;
        }

        /// <summary>
        /// UserIDを設定する
        /// </summary>
        public Builder SetUserId(ulong userId)
        {
            m_UserId = userId;
            return this;
        }

        /// <summary>
        /// コマンド予約の番号を設定する
        /// </summary>
        public Builder SetCommandReservationIndex(uint commandReservationIndex)
        {
            m_CommandReservationIndex = commandReservationIndex;
            return this;
        }

        /// <summary>
        /// 盲目状態を設定する
        /// </summary>
        public Builder SetBlind(bool isBlind)
        {
            m_IsBlind = isBlind;
            return this;
        }

        public Builder SetMob(bool isMob)
        {
            m_IsMob = isMob;
            return this;
        }

        /// <summary>
        /// コマンド予約からパラメータを設定する
        /// </summary>
        public Builder SetCommandReservation(CommandReservation cmdRes)
        {
            // Overwrites every field, so values set earlier through the individual setters are
            // lost.
            m_CommandId = cmdRes.CommandId;
            m_TeamId = cmdRes.TeamId;
            m_UserId = cmdRes.UserId;
            m_CommandReservationIndex = cmdRes.CommandReservationIndex;
            // A reservation with IsDisp false is treated as blind.
            m_IsBlind = !cmdRes.IsDisp;
            // BattleManager must find the team, since its TeamType is read without a check; a MOB
            // team marks the balloon as mob.
            BattleTeam team = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(m_TeamId);
            m_IsMob = team.TeamType == TeamType.MOB;

            return this;
        }
    }

    /// <summary>
    /// 現在のアニメの状態
    /// </summary>
    private enum eAnimState
    {
        /// <summary> 何もしていない状態 </summary>
        None,
        /// <summary> 表示中 </summary>
        Showing,
        /// <summary> 非表示中 </summary>
        Hiding
    }
}
