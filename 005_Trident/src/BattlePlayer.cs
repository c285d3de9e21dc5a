/*
 * Drives one battle participant's model, animations and command effects. SetInitData stores the
 * Player data, team and position, builds one command action object per command state (plus any
 * sub-command) and preloads their effects. The overrides GetResourceLoadMethod, OnModelCreated and
 * OnInit then choose the model asset by team type, build the jump and scale motions, and register
 * command animation callbacks. Each frame, UpdateObject applies weapon visibility and advances
 * those motions and actions. Command events from the room arrive through the Notify methods, which
 * filter by UserId or reservation index, forward to the matching command action, and track the
 * single reservation in flight in mCmdRes.
 */
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using System.Collections;
using System.Collections.Generic;
using ASClientOperations.Room.RequestEvent;
using ASBattleMasterData;

/// <summary>
/// Unity's SelectionBase makes a click on any child mesh in the Scene view select this object
/// instead.
/// </summary>
[SelectionBase]
public class BattlePlayer : BattleObject
{
    /// <summary>playerの状態</summary>
    public enum eAction
    {
        Idle,
        Dash,
        Brake,
        Damage,
        Attack,
        AttackDown,
        AttackBounce,
        BreakBack,
        BreakBackMiss,
        BreakBackHit,
        BreakFront,
        BreakFrontMiss,
        BreakFrontHit,
        Shield,
        ShieldBreak,
        ShieldEnd,
        Retire,
        Win,
        Lose,
        Magic,
        CommandCanceller,
        Unique1,
        Unique2,
        Unique3,
        Unique2Loop,
        Unique2LoopEnd,
        Asura1,
        Asura2,
        Asura3,
        Unique1Loop,
        Unique1LoopEnd,
        Unique1LoopSheep,
        Unique1LoopSheep_End,
        Unique1Hit,
        /// <summary>
        /// Max has the value 34; the skill actions on the next line follow it as 35 to 39, and
        /// OnAwake still gives them names.
        /// </summary>
        Max,
        /// <summary>
        /// DarknessCell, the last entry at 39, is the anchor for both the name table in OnAwake and
        /// the numbering in eAnimId.
        /// </summary>
        HealSkil, ProcedureCharge, FrostCharge, GuardSkill, DarknessCell,
    }

    /// <summary>アニメーション番号(eAction に続く番号)</summary>
    public static class eAnimId
    {
        /// <summary>
        /// This gives STAGGER the value 40 and STAGGER_NO_TEXT the value 41, just past the 0–39
        /// range that OnAwake names.
        /// </summary>
        public const int STAGGER = (int)eAction.DarknessCell + 1;
        public const int STAGGER_NO_TEXT = STAGGER + 1;
    }

    /// <summary>攻撃ダウンのエフェクトビット</summary>
    private const uint EFFECT_BIT_ATTACK_DOWN = 1u;

    /// <summary>カウンターのエフェクトビット</summary>
    private const uint EFFECT_BIT_COUNTER_ATTACK = 2048u;

    /// <summary>プレイヤーデータ</summary>
    protected Player m_Data;

    /// <summary>位置</summary>
    protected int mPosition;

    /// <summary>チーム</summary>
    protected BattleTeam mTeam;

    /// <summary>武器</summary>
    private List<Renderer> mWeaponList = new List<Renderer>();

    /// <summary>アビリティ辞書</summary>
    private Dictionary<byte, AbilityID> mAbilityDict = new Dictionary<byte, AbilityID>();

    /// <summary>アニメーションターゲット</summary>
    protected Transform mAnimTarget; // 本当はCommandAction側で独自で保持しているべき

    /// <summary>
    /// Maps an eAction value to its enum name. PlayPlayerAnimation uses that name as the key to
    /// look up action data in mAnimJsonData.
    /// </summary>
    protected Dictionary<int, string> mActionNameDict = new Dictionary<int, string>();

    /// <summary>アニメーションのJsonデータ</summary>
    protected AnimationJsonData mAnimJsonData;

    /// <summary>進行方向修正コルーチン</summary>
    private Coroutine mChangeDirectionCoroutine;

    /// <summary>コマンド辞書</summary>
    protected Dictionary<uint, BaseCommandAction> m_CommandActionDict = new Dictionary<uint, BaseCommandAction>();

    /// <summary>右手</summary>
    Transform mRightHand;
    /// <summary>右手の武器</summary>
    Transform m_RightHandWeapon;
    /// <summary>
    /// Holds the weapon visibility most recently requested through ShowWeapon. UpdateWeaponRenderer
    /// copies it to the weapon renderers each frame.
    /// </summary>
    bool mShowWeapon;

    /// <summary>ジャンプアクション</summary>
    protected BaseActionMotion mJumpAction;

    /// <summary>拡縮アクション</summary>
    protected BaseActionMotion mScaleAction;

    // コマンド予約
    protected CommandReservation mCmdRes;

    /// <summary>プレイヤーのUserId</summary>
    public ulong UserId
    {
        get
        {
            // Returns 0 until SetInitData has supplied m_Data. The other Player-backed properties
            // below follow the same pattern, falling back to 0, false, null, an empty string or
            // PlayerType.player.
            if (m_Data == null) { return 0; }
            return m_Data.UserId;
        }
    }

    /// <summary>プレイヤーのユニークなUserId</summary>
    public ulong UniqueUserId
    {
        get
        {
            if (m_Data == null) { return 0; }
            return m_Data.UniqueUserId;
        }
    }

    /// <summary>プレイヤーのNo</summary>
    public byte No
    {
        get
        {
            if (m_Data == null) { return 0; }
            return m_Data.No;
        }
    }

    /// <summary>UnitId</summary>
    public uint UnitId
    {
        get
        {
            if (m_Data == null) { return 0; }
            return m_Data.UnitId;
        }
    }

    /// <summary>アビリティリスト</summary>
    public List<AbilityData> AblityList { get { return m_Data == null ? null : m_Data.AbilityArray; } }

    /// <summary>NPCフラグ</summary>
    public bool isNpc
    {
        get
        {
            if (m_Data == null) { return false; }
            return m_Data.PlayerType == PlayerType.NPC;
        }
    }

    /// <summary>AUTOフラグ</summary>
    public bool isAuto
    {
        get
        {
            if (m_Data == null) { return false; }
            return m_Data.Playmode == Playmode.AUTO;
        }
    }

    /// <summary>プレイヤータイプ</summary>
    public PlayerType PlayerType
    {
        get
        {
            // With no data the type reads as player, so NPC checks elsewhere see a human player by
            // default.
            if (m_Data == null) { return PlayerType.player; }
            return m_Data.PlayerType;
        }
    }

    /// <summary>プレイヤーアイコン</summary>
    public byte PlayerIcon
    {
        get
        {
            if (m_Data == null) { return 0; }
            return m_Data.IconId;
        }
    }

    /// <summary>コマンドステート</summary>
    public List<CommandState> CommandStateArray
    {
        get
        {
            if (m_Data == null) { return null; }
            return m_Data.CommandStateArray;
        }
    }

    /// <summary>ポジション</summary>
    public int Position { get { return mPosition; } }

    /// <summary>アバター番号</summary>
    public int AvatarNo { get { return m_Data == null ? 0 : m_Data.AvatarNo; } }

    /// <summary>ミッションリスト</summary>
    public List<Mission> MissionList { get { return m_Data == null ? null : m_Data.MissionArray; } }

    public string UserName
    {
        get
        {
            // Null data yields an empty name rather than null, so callers can display it without a
            // check.
            return m_Data == null ? string.Empty : m_Data.UserName;
        }
    }


    /// <summary>全コマンドが使用可能かどうか</summary>
    public bool IsAllCommandReady
    {
        get
        {
            if (m_Data == null) { return false; }
            return m_Data.IsAllCommandReady;
        }
    }

    /// <summary>有効かどうかに関わらず、云々秒をシンボルやメータに表示できるようにするためのメソッド</summary>
    public int GetAllCommandReuseCounterMs
    {
        get
        {
            if (m_Data == null) { return 0; }
            return m_Data.AllCommandReuseCounterMs;
        }
    }

    /// <summary>有効かどうかに関わらず、設定時間をシンボルやメータに表示できるようにするためのメソッド</summary>
    public int GetMaxAllCommandReuseCounterMs
    {
        get
        {
            if (m_Data == null) { return 0; }
            return m_Data.MaxAllCommandReuseCounterMs;
        }
    }

    // 参照用
    /// <summary>チーム</summary>
    public BattleTeam Team { get { return mTeam; } }
    /// <summary>右手</summary>
    public Transform RightHand { get { return mRightHand; } }
    /// <summary>右手の武器</summary>
    public Transform RightHandWeapon { get { return m_RightHandWeapon; } }

    /// <summary>RematchState</summary>
    public RematchState RematchState { get; private set; }


    /// <summary>
    /// Set from the isFix argument of SetJumpAction and cleared in OnInit. While it is true,
    /// OnPlayAnimation leaves the rotation and Y position alone when a clip without action data
    /// starts.
    /// </summary>
    bool IsJumpFix { get; set; }

    /// <summary>
    /// Fills mActionNameDict once, when the object wakes, so animation lookups by action index work
    /// before any animation plays.
    /// </summary>
    protected override void OnAwake()
    {
        // The value is 40, so keys 0 to 39 are added, including Max itself. The stagger ids 40 and
        // 41 get no entry.
        const int ACTION_MAX = (int)eAction.DarknessCell + 1; // the skill actions listed after Max are named too
        for (int i = 0; i < ACTION_MAX; i++)
        {
            mActionNameDict.Add(i, ((eAction)i).ToString());
        }
    }

    /// <summary>
    /// The static new modifier hides the base factory. This version loads the BattlePlayer prefab
    /// from Resources and returns a fresh instance of it.
    /// </summary>
    public static new BattlePlayer CreateObject()
    {
        BattlePlayer prefab = Resources.Load<BattlePlayer>("Battle/Team/BattlePlayer");
        return Instantiate<BattlePlayer>(prefab);
    }

    protected override float GetModelInitRotateY()
    {
		// The model starts with no Y rotation. Facing is changed later only by ChangeDirection or
		// by the reset in OnPlayAnimation.
		return 0.0f;
    }

    protected override uint GetResourceId()
    {
        // The unit id doubles as the asset id passed to the loaders in GetResourceLoadMethod.
        return UnitId;
    }

    /// <summary>
    /// Chooses the loader by team type. BOSS loads an enemy model with the id and the 1-based
    /// position, and both start teams load a character model that also passes AvatarNo. Any other
    /// team type gets null, so no loader runs. This reads mTeam directly, so SetInitData must have
    /// run first.
    /// </summary>
    protected override System.Collections.IEnumerator GetResourceLoadMethod()
    {
        switch (mTeam.TeamType)
        {
            case TeamType.BOSS:
                return TorokkoResource.LoadAssets(
                    (assetBundleName, obj) =>
                    {
                        // Releases the bundle kept from an earlier load before recording the new
                        // one, so each player holds at most one loaded bundle name at a time.
                        if (!string.IsNullOrEmpty(this.mLoadAssetBundleName)) {
                            TorokkoResource.Release(this.mLoadAssetBundleName);
							this.mLoadAssetBundleName = null;
						}
						this.mLoadAssetBundleName = assetBundleName;
                        OnPostResourceLoad(obj);
                    },
                    (error) =>
                    {
                        // Load failures are reported to the BattleManager instead of being handled
                        // here.
                        SingletonMonoBehaviour<BattleManager>.Instance.OnLoadResourceErrorListener(error);
                    },
                    eAssetType.BattleEnemyModel, gameObject,
                    GetResourceId(), (mPosition + 1)
                );

            case TeamType.START_P2:
            case TeamType.START_P1:
                return TorokkoResource.LoadAssets(
                    (assetBundleName, obj) =>
                    {
                        if (!string.IsNullOrEmpty(this.mLoadAssetBundleName))
                        {
                            TorokkoResource.Release(this.mLoadAssetBundleName);
                            this.mLoadAssetBundleName = null;
                        }

                        this.mLoadAssetBundleName = assetBundleName;
                        OnPostResourceLoad(obj);
                    },
                    (error) => SingletonMonoBehaviour<BattleManager>.Instance.OnLoadResourceErrorListener(error),
                    eAssetType.BattleCharaModel, gameObject, GetResourceId(), AvatarNo, (mPosition + 1)
                );
            default:
                break;
        }
        return null;
    }

    protected override IEnumerator OnModelCreated()
    {
        // The animation data is chosen here because it depends on mTeam: BOSS teams get the enemy
        // data and everyone else gets the player data.
        mAnimJsonData = GetAnimJsonData();
        mRightHand = FindRightHand(mModel.transform);

        // VS-4557 対応
        if (mRightHand == null)
        {
            // Falls back to the lower-case spelling of the hand node when the default "R_Hand"
            // name is not found.
            mRightHand = FindRightHand(mModel.transform, "R_hand");
        }
        mModel.transform.SetRotY(GetModelInitRotateY());
        mModel.transform.SetScale(GetModelInitScale());

        mJumpAction = new JumpActionMotion(gameObject);

        // プレイヤーの場合
        if (mTeam.TeamType == TeamType.START_P2 || mTeam.TeamType == TeamType.START_P1)
        {
            // For player teams, the scale factor depends on the digit group above 10000. For
            // example, UnitId 30512 / 10000 = 3 gives 1.2, and 41020 gives 4 and so 1.3. Any other
            // quotient gives 1.5.
            if ((UnitId / 10000) == 3)
            {
                mScaleAction = new ScaleActionMotion(gameObject, 1.2f);
            }
            else if ((UnitId / 10000) == 4)
            {
                mScaleAction = new ScaleActionMotion(gameObject, 1.3f);
            }
            else
            {
                mScaleAction = new ScaleActionMotion(gameObject, 1.5f);
            }
        }
        else if (mTeam.TeamType == TeamType.BOSS)
        {
            // 敵の場合、UnitIdの末尾(0、10、20)で拡縮率が違います。
            var attackingTeamPositionNumber = UnitId % 100;
            if (attackingTeamPositionNumber == 0)
            {
                mScaleAction = new ScaleActionMotion(gameObject, 1.1f);
            }
            else if (attackingTeamPositionNumber == 10)
            {
                mScaleAction = new ScaleActionMotion(gameObject, 1.2f);
            }
            else if (attackingTeamPositionNumber == 20)
            {
                mScaleAction = new ScaleActionMotion(gameObject, 1.5f);
            }
        }
        else if (mTeam.TeamType == TeamType.INITIAL_BENEFITS)
        {
            mScaleAction = new ScaleActionMotion(gameObject, 1.5f);
        }
        // Yielding once lets the base routine continue on the next frame.
        yield return null;
    }
    protected override void OnGetRenderer(Renderer renderer)
    {
        // 武器
        var name = renderer.transform.name;
        // Any renderer whose name starts with "weapon", in any letter case, is hidden at first and
        // collected. From then on, UpdateWeaponRenderer alone controls its visibility.
        if (name.ToLower().StartsWith("weapon"))
        {
            renderer.enabled = false;
            mWeaponList.Add(renderer);
            var parentName = renderer.transform.parent.name.ToLower();
            // If several weapons hang under an "r_hand" parent, the last one found becomes
            // RightHandWeapon.
            if (parentName.StartsWith("r_hand"))
            {
                m_RightHandWeapon = renderer.transform;
            }
        }
    }

    /// <summary>
    /// Runs after the command actions exist. SetInitData must therefore come first, or the callback
    /// loop finds an empty dictionary.
    /// </summary>
    protected override IEnumerator OnInit()
    {
        // モデル生成完了時
        if (mModel != null)
        {
            AnimationCallbackReceiver receiver = null;

            // コマンドのアニメーションコールバックの設定
            foreach (var cmd in m_CommandActionDict)
            {
                var commandAction = cmd.Value;
                Dictionary<string, BaseCommandAction.AnimationCallbackData> list = commandAction.GetAnimationCallbackDataDict();
                if (list != null)
                {
                    // At most one AnimationCallbackReceiver is added to the model, and only when
                    // some command actually supplies callback data.
                    if (receiver == null && mModel != null)
                    {
                        receiver = mModel.AddComponent<AnimationCallbackReceiver>();
                    }
                    foreach (var cb in list)
                    {
                        var callbackData = cb.Value;
                        // The callback is registered with its animation name, its key from the
                        // command's dictionary, and the time from the data.
                        receiver.AddCallback(callbackData.animName, cb.Key, callbackData.time, callbackData.callback);
                    }
                }
            }

            // Any jump lock left from an earlier setup is cleared, so default clips reset the pose
            // again.
            IsJumpFix = false;
        }

        yield return null;
    }


    /// <summary>
    /// 毎フレーム呼び出される用のUpdate
    /// </summary>
    public override void UpdateObject()
    {
        // Runs the base update first. Weapon visibility, the jump and scale motions and every
        // command action, sub-commands included, are then advanced in that order.
        base.UpdateObject();

        // 武器を描画するかどうかの更新
        UpdateWeaponRenderer();
        mJumpAction.Update();
        mScaleAction.Update();

        foreach(var commandAction in m_CommandActionDict){
            commandAction.Value.Update();
        }
    }

    private void UpdateWeaponRenderer()
    {
        // When the renderer is disabled, the weapon renderers are not touched here.
        if (IsRendererEnable())
        {
            for (int i = 0; i < mWeaponList.Count; i++)
            {
                mWeaponList[i].enabled = mShowWeapon;
            }
        }
    }

    protected override bool IsRendererEnable()
    {
        // Being outside hides the player regardless of team or invisibility.
        if (IsOutside)
        {
            return false;
        }

        // Invisibility hides only opponents; the player's own team always sees its members.
        if (mTeam.IsMyTeam)
        {
            // 自チームは常に表示
            return true;
        }
        else
        {
            //相手は透明状態だったら非表示
            return !mIsInvisible;
        }
    }

    Transform FindRightHand(Transform parent, string nodeName = "R_Hand")
    {
        // Searches the model hierarchy by exact node name through the FindChildByName extension.
        return parent.FindChildByName(nodeName);
    }

    /// <summary>指定したナンバーのコマンドIDを返す</summary>
    CommandID GetCommandId(byte commandNumber)
    {
        // Without data, 0 is cast to CommandID.
        return m_Data == null ? 0 : m_Data.GetCommandId(commandNumber);
    }

    /// <summary>
    /// プレイヤーデータのセット
    /// </summary>
    public void SetInitData(Player data, BattleTeam team,int pos = 0)
    {
        // The model loaders and GetAnimJsonData read team, position and UnitId from these fields,
        // so this must run before the model is created.
        m_Data = data;
        mTeam = team;
        mPosition = pos;

        mAbilityDict.Clear();
        List<AbilityData> list = data.AbilityArray;
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            AbilityData abilityData = list[i];
            // If two entries share an ability number, the later one overwrites the earlier in the
            // dictionary. The effect for every entry is still registered.
            mAbilityDict[abilityData.mAbilityNumber] = abilityData.mAbilityId;
            SingletonMonoBehaviour<BattleManager>.Instance.effectGroupObserver.SetAbilityEffect(abilityData.mAbilityId);
        }

        // コマンドアクションの生成
        m_CommandActionDict.Clear();
        for (int i = 0; i < data.CommandStateArray.Count; i++)
        {
            var state = data.CommandStateArray[i];
            var commandId = (uint)state.CommandId;
            // Builds a class name from the id padded to six digits, so CommandId 1203 looks up the
            // type "Command001203". Type.GetType with a plain name searches only the calling
            // assembly and the core library, and ids with no such class are skipped.
            var cmdAnimType = System.Type.GetType(string.Format("Command{0:000000}", commandId));
            if (null == cmdAnimType) { continue; }

            var obj = System.Activator.CreateInstance(cmdAnimType);
            if (obj == null) { continue; }
            // The created type must derive from BaseCommandAction, or this cast throws
            // InvalidCastException.
            var commandAction = (BaseCommandAction)obj;
            commandAction.Initialize(state.CommandId, this);
            m_CommandActionDict[commandId] = commandAction;

            // サブコマンドの生成
            List<BaseCommandAction> commandActionList = new List<BaseCommandAction>();
            commandActionList.Add(commandAction);
            var subCommandAction = BaseCommandAction.CreateSubCommandInstance(commandAction.subCommandId, this);
            if (subCommandAction != null)
            {
                // Sub-commands go into the same dictionary under their own id, so Notify events
                // for that id reach them. A matching id from another command would overwrite the
                // entry.
                m_CommandActionDict[(uint)commandAction.subCommandId] = subCommandAction;
                commandActionList.Add(subCommandAction);
            }

            // Assets are requested for both the main command and its sub-command: the command
            // object, single effects, joint models and effect models.
            foreach(var action in commandActionList)
            {
                // CommandObjectをロード
                SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.SetCommandObjectAction(action.commandObjectId);

                // CommandのEffectをロード
                SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadSingleEffects(action.GetEffectPaths(), action.DoLoadFromResources());

                // CommandのEffect（ジョイントモデル）をロード
                SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadJointModel(action.GetJointModels());

                // CommandのEffect（モデル表示機能）をロード
                SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadEffectModel(action.GetEffectModelInitDatas());
            }

        }
    }

    public void SetJumpAction(eActionMotionState state, eActionMotionState nextState, System.Action<BaseActionMotion> onStateChangeListener = null, float delay = 0f, bool isFix = false)
    {
        // The listener is attached after Execute, so only state changes from this execution onward
        // reach it. It also replaces any listener given by an earlier call.
        mJumpAction.Execute(state, nextState, delay);
        mJumpAction.SetOnStateChangeListener(onStateChangeListener);
        IsJumpFix = isFix;
    }

    public void SetScaleAction(eActionMotionState state, eActionMotionState nextState, float delay = 0f)
    {
        // The scale motion built in OnModelCreated is started with the given states and delay.
        mScaleAction.Execute(state, nextState, delay);
    }

    public void SetAnimTarget(Transform animTarget)
    {
        // The target stored here is used by OnPlayAnimation as the facing target when an action
        // clip starts. Cancel and remove clear it.
        mAnimTarget = animTarget;
    }

    public void SetAnimationToDefault(bool stop = false)
    {
        // The default becomes the looping "set" clip, the queue is cleared, and playback
        // optionally stops. Unlike NotifyDefault, this runs without checking for an existing
        // default.
        mAnimationController.DefaultAnimation = GetDefaultAnimationData();
        mAnimationController.Clear();
        if (stop) { mAnimationController.Stop(); }
    }

    protected override void SetAnimationCtrlEnd()
    {
        // Culling is set to AlwaysAnimate, so animation keeps running even while the model is off
        // screen.
        mAnimationController.SetCullingType(AnimationCullingType.AlwaysAnimate);
    }

    protected override AnimationData GetDefaultAnimationData()
    {
        // The default clip has no Argument. When it starts, OnPlayAnimation therefore takes the
        // reset branch, zeroing rotation and Y unless a jump is fixed.
        return new AnimationData("set", WrapMode.Loop, null, null)
        {
            SpeedRate = 1.0f,
            OnPlay = this.OnPlayAnimation
        };
    }

    /// <summary>バトル用のアニメーション名を取得する</summary>
    /// <param name="animName">Name of the base animation.</param>
    /// <param name="position">Position.</param>
    public static string GetBattleAnimationName(string animName, int position)
    {
        // Only the listed base names get the 1-based position appended. For example, ("set", 0)
        // returns "set1" and ("win", 2) returns "win3", while other names come back unchanged.
        switch (animName)
        {
            case "set":
            case "accel":
            case "brake":
            case "jump":
            case "retire":
            case "win":
            case "lose":
                animName += (position + 1);
                break;
        }

        return animName;
    }

    /// <summary>アビリティ番号からAbilityIDを取得する</summary>
    public AbilityID GetAbility(byte abilityNo)
    {
        // Throws KeyNotFoundException for an ability number that was not in the AbilityArray given
        // to SetInitData.
        return mAbilityDict[abilityNo];
    }

    /// <summary>
    /// Turns the player about Y based on the direction bits. With Behind and InFront both set, the
    /// player turns toward the target along Z: 90 when the target is at or behind the base, and -90
    /// otherwise. With Left and Right both set, the turn uses X instead. The Smooth bit makes the
    /// turn take 0.5 s; otherwise it is instant. With no direction bit set, the player turns back
    /// to 0.
    /// </summary>
    public void ChangeDirection(AnimationJsonData.ActionData.DirectionFlag directionFlag, Transform target)
    {
        // Each flag test masks the bit and compares the result with the bit itself, so a flag
        // counts only when its bit is set in directionFlag.
        bool isCor = ((int)AnimationJsonData.ActionData.DirectionFlag.Smooth == ((int)AnimationJsonData.ActionData.DirectionFlag.Smooth & (int)directionFlag));
        var to = new Vector3(0, 0, 0);
        Transform teamTransform = CachedTransform;
        // TriggerTeam measures the target against the team's transform. Without that bit, or with
        // no team, the player's own transform is the base.
        if (((int)AnimationJsonData.ActionData.DirectionFlag.TriggerTeam == ((int)AnimationJsonData.ActionData.DirectionFlag.TriggerTeam & (int)directionFlag)) && mTeam != null)
        {
            teamTransform = mTeam.CachedTransform; // チームの位置を基準にする
        }

        // The order is Behind, InFront, Left, Right. The branches below check the Z pairs before
        // the X pairs, so Behind combined with Left turns to -90, and Left and Right are ignored.
        bool[] flags = new bool[] {
            ((int)AnimationJsonData.ActionData.DirectionFlag.Behind == ((int)AnimationJsonData.ActionData.DirectionFlag.Behind & (int)directionFlag)),
            ((int)AnimationJsonData.ActionData.DirectionFlag.InFront == ((int)AnimationJsonData.ActionData.DirectionFlag.InFront & (int)directionFlag)),
            ((int)AnimationJsonData.ActionData.DirectionFlag.Left == ((int)AnimationJsonData.ActionData.DirectionFlag.Left & (int)directionFlag)),
            ((int)AnimationJsonData.ActionData.DirectionFlag.Right == ((int)AnimationJsonData.ActionData.DirectionFlag.Right & (int)directionFlag))
        };

        if (flags[0] && flags[1])
        {
            if (target == null)
            {
                to.y = 90;
            }
            else
            {
                // ターゲットの方向を向く
                if (target.GetWorldPosZ() <= teamTransform.GetWorldPosZ())
                {
                    to.y = 90;
                }
                else
                {
                    to.y = -90;
                }
            }
        }
        else if (flags[0])
        {
            to.y = -90;
        }
        else if (flags[1])
        {
            to.y = 90;
        }
        else if (flags[2] && flags[3])
        {
            // With no target, the Left+Right case turns to 0, and so does a target lying strictly
            // beyond the base in X.
            if (target == null || (target.GetWorldPosX()) > (teamTransform.GetWorldPosX()))
            {
                to.y = 0;
            }
            else
            {
                to.y = 180;
            }
        }
        else if (flags[2])
        {
            to.y = 0;
        }
        else if (flags[3])
        {
            to.y = 180;
        }

        // Stops any turn already running, so two coroutines never add rotation to the same
        // transform at once.
        if (mChangeDirectionCoroutine != null)
        {
            StopCoroutine(mChangeDirectionCoroutine);
        }
        mChangeDirectionCoroutine = StartCoroutine(ChangeDirectionCoroutine(to, isCor ? 0.5f : 0f));
    }

    /// <summary>
    /// Turns the transform toward the "to" Euler angles at a constant rate. For example, going from
    /// 0 to 90 over 0.5 s gives a speed of 180 degrees per second, about 2.9 degrees per frame at
    /// 60 fps.
    /// </summary>
    private IEnumerator ChangeDirectionCoroutine(Vector3 to, float time)
    {
        var thisTrans = transform;

        // When time is 0 the division gives infinite or NaN floats, but they are never applied.
        // Either the early exit below fires or the while loop is skipped and the rotation is set
        // directly.
        var speed = (to - thisTrans.GetRotDegree()) / time;
        float elapsedTime = 0;

        // 変更する角度差が0.5度以内だったら即座に終了させる
        if (Vector3.Distance(to, thisTrans.GetRotDegree()) < 0.5f)
        {
            thisTrans.SetRot(to);
            mChangeDirectionCoroutine = null;
            yield break;
        }

        // The first step happens only after one frame has passed. Afterward the rotation is set
        // exactly to "to", which removes any overshoot from the last frame's delta.
        while (elapsedTime < time)
        {
            yield return null;

            thisTrans.AddRot(speed.x * TimeManager.deltaTime, speed.y * TimeManager.deltaTime, speed.z * TimeManager.deltaTime);
            elapsedTime += TimeManager.deltaTime;
        }
        thisTrans.SetRot(to);
        mChangeDirectionCoroutine = null;
    }


    public void PlayPlayerAnimation(int actionIndex, bool isFixAnimation = false, float speedRate = 1.0f)
    {
        // actionIndex must be a key of mActionNameDict (0 to 39), or the indexer throws
        // KeyNotFoundException.
        var actionKey = mActionNameDict[actionIndex];
        AnimationJsonData.ActionData actionData = mAnimJsonData.GetActionData(actionKey);

        List<AnimationData> list = new List<AnimationData>();
        if (actionData.clipList != null)
        {
            for (int i = 0; i < actionData.clipList.Length; i++)
            {
                AnimationJsonData.ActionData.ClipData clipdata = actionData.clipList[i];
                AnimationData data = clipdata.ToAnimationData();
                // Each clip carries the action data as Argument, so OnPlayAnimation can apply that
                // action's direction flag when the clip starts.
                data.OnPlay = OnPlayAnimation;
                data.Argument = actionData;
                data.IsFixSpeedRate = isFixAnimation;
                // The final speed is the clip's JSON speed times the caller's factor. For example,
                // 0.8 × 1.5 = 1.2.
                data.SpeedRate = mAnimJsonData.GetAnimationData(data.Anim).speedRate * speedRate;
                list.Add(data);
            }
        }

        mAnimationController.Play(list, actionData.isForce);
        // If the action defines a default clip, it replaces the controller's default. That clip
        // has no Argument, so it resets the pose when it plays, just as "set" does.
        if (actionData.defaultClip != null && !string.IsNullOrEmpty(actionData.defaultClip.name))
        {
            AnimationData data = actionData.defaultClip.ToAnimationData();
            data.Argument = null;

            var anim = mAnimJsonData.GetAnimationData(actionData.defaultClip.name);
            data.SpeedRate = anim.speedRate;
            data.OnPlay = OnPlayAnimation;

            mAnimationController.DefaultAnimation = data;
        }
    }

    /// <summary>アニメーションの再生開始コールバック</summary>
    protected void OnPlayAnimation(AnimationData animData)
    {
        // This is called when any clip starts. Action clips turn the player toward mAnimTarget
        // according to their direction flag, and other clips reset rotation and Y.
        var actionData = animData.Argument as AnimationJsonData.ActionData;
        if (actionData != null)
        {
            var directionFlag = actionData.GetDirectionFlag();
            if (directionFlag != AnimationJsonData.ActionData.DirectionFlag.None)
            {
                ChangeDirection(directionFlag, this.mAnimTarget);
            }
        }
        else if (!IsJumpFix) // ジャンプ固定中だったら回転／Y座標を戻さない
        {
            this.transform.SetRot(new Vector3(0, 0, 0));
            this.transform.SetPosY(0);
        }

        // The JSON setting for the clip decides weapon visibility, but the action named "Unique2"
        // hides the weapon whenever this player has the COMMAND_Unique2 command.
        var jsonAnimData = mAnimJsonData.GetAnimationData(animData.Anim);
        var showWeapon = jsonAnimData.showWeapon;
        if (actionData != null)
        {
            if ((actionData.name == "Unique2" && m_CommandActionDict.ContainsKey((uint)CommandID.COMMAND_Unique2)))
            {
                showWeapon = false;
            }
            
        }
        // This only records the choice. UpdateWeaponRenderer applies it in the next UpdateObject.
        this.ShowWeapon(showWeapon);
    }


    /// <summary>
    /// コマンドリザベーションを取得する
    /// </summary>
    public CommandReservation GetCommandReservation(uint commandReservationIndex)
    {
        // Returns the stored reservation only if its index matches the one requested; a mismatched
        // or cleared reservation gives null.
        if (mCmdRes == null || mCmdRes.CommandReservationIndex != commandReservationIndex) { return null; }
        return mCmdRes;
    }


    public virtual void NotifyActivateCommand(CommandReservation cmdRes, BattleTeam targetTeam)
    {
        // Events for other users are ignored. For this user, the reservation is stored even when
        // no command action exists for its id.
        if (this.UserId == cmdRes.UserId)
        {
            mCmdRes = cmdRes;
            if (m_CommandActionDict.ContainsKey((uint)cmdRes.CommandId))
            {
                var action = m_CommandActionDict[(uint)cmdRes.CommandId];
                action.SetActivateData(targetTeam, cmdRes);
            }
        }
    }

    public void NotifySyncCommandReservation(CommandReservation cmdRes)
    {
        if (this.UserId == cmdRes.UserId)
        {
            // Like activation, a sync replaces the stored reservation. The matching action is then
            // given the sync data.
            mCmdRes = cmdRes;
            if (m_CommandActionDict.ContainsKey((uint)cmdRes.CommandId))
            {
                BaseCommandAction action = m_CommandActionDict[(uint)cmdRes.CommandId];
                action.SetSyncCommandReservation(cmdRes);
            }
        }
    }
	
    public void NotifyCreateCommandHitArea(BattleHitArea hitArea)
    {
        // Hit areas are routed only when both the owning user and the command id match one of this
        // player's actions.
        if ((hitArea.userId == this.UserId) && m_CommandActionDict.ContainsKey((uint)hitArea.commandId))
        {
            var action = m_CommandActionDict[(uint)hitArea.commandId];
            action.AddHitArea(hitArea);
        }
    }

    public void NotifyRemoveCommandHitArea(BattleHitArea hitArea)
    {
        // Removal follows the same routing rule as creation, so an area reaches the same action
        // that received it.
        if ((hitArea.userId == this.UserId) && m_CommandActionDict.ContainsKey((uint)hitArea.commandId))
        {
            var action = m_CommandActionDict[(uint)hitArea.commandId];
            action.RemoveHitArea(hitArea);
        }
    }

    public void NotifyExecuteCommand(ulong userId, CommandID commandId, ASClientOperations.Room.Game.Base.CommandResultBaseData resultData)
    {
        // Execution clears the stored reservation before the result reaches the action. A later
        // cancel or remove for that index then finds nothing and does nothing.
        if (this.UserId == userId)
        {
            mCmdRes = null;
            if (m_CommandActionDict.ContainsKey((uint)commandId))
            {
                var action = m_CommandActionDict[(uint)commandId];
                action.SetExecuteData(resultData);
            }
        }
    }

    public void NotifyCancelCommand(uint commandReservationIndex)
    {
        // This acts only on the reservation in flight; an index that does not match leaves
        // everything unchanged.
        if (mCmdRes != null && mCmdRes.CommandReservationIndex == commandReservationIndex)
        {
            if (m_CommandActionDict.ContainsKey((uint)mCmdRes.CommandId))
            {
                var action = m_CommandActionDict[(uint)mCmdRes.CommandId];
                action.SetCancelData();
            }
            mCmdRes = null;
            this.mAnimTarget = null;
        }
    }

    public void NotifyRemoveCommand(uint commandReservationIndex, ASClientOperations.Room.Game.Base.RemoveCondition removeCon)
    {
        // Besides notifying the action, a removal restores the "set" default and marks every
        // queued clip to play once, then drops the reservation and the facing target.
        if (mCmdRes != null && mCmdRes.CommandReservationIndex == commandReservationIndex)
        {
            if (m_CommandActionDict.ContainsKey((uint)mCmdRes.CommandId))
            {
                var action = m_CommandActionDict[(uint)mCmdRes.CommandId];
                action.SetRemoveData(removeCon);
            }

            mAnimationController.DefaultAnimation = GetDefaultAnimationData();
            mAnimationController.SetOnceModeToAll();
            
            mCmdRes = null;
            this.mAnimTarget = null;
        }
    }

    public void NotifyCommandHit(CommandID commandId, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo)
    {
        // A null hitInfo plays nothing.
        if (hitInfo != null)
        {
            switch (commandId)
            {
                // The Unique1 and Unique2 hits always play the damage animation. Other commands
                // skip it when Util.IsBit reports the attack-down or counter effect bit.
                case CommandID.COMMAND_Unique1:          // 奥義1
                case CommandID.COMMAND_Unique2:     // 奥義2
                    PlayPlayerAnimation((int)eAction.Damage);
                    break;
                default:
                    if (Util.IsBit((uint)hitInfo.GetDamageInfoAll().effectBitArray, EFFECT_BIT_ATTACK_DOWN) || Util.IsBit((uint)hitInfo.GetDamageInfoAll().effectBitArray, EFFECT_BIT_COUNTER_ATTACK))
                    {
                        // 攻撃ダウンとカウンターではダメージアニメーションを再生しない
                    }
                    else
                    {
                        PlayPlayerAnimation((int)eAction.Damage);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Every action sharing the object id is notified, including a main command and its
    /// sub-command, not just the first match.
    /// </summary>
    public void NotifyCommandObjectCreate(GameObject target, BaseCommandObjectAction commandObjectAction, ASBattleMasterData.CommandObjectID commandObjectId)
    {
        foreach (var cmd in m_CommandActionDict)
        {
            var commandAction = cmd.Value;
            if (commandAction.commandObjectId == commandObjectId)
            {
                commandAction.NotifyCommandObjectCreate(target, commandObjectAction);
            }
        }
    }

    public void NotifyCommandObjectHit(CommandObjectID commandObjectId, ResultTeamInfo hitInfo)
    {
        if (hitInfo != null)
        {
            // Unlike NotifyCommandHit, only the attack-down bit suppresses the damage animation
            // here. The counter bit does not, and the result does not depend on commandObjectId.
            if (!Util.IsBit((uint)hitInfo.GetDamageInfoAll().effectBitArray, EFFECT_BIT_ATTACK_DOWN))
            {
                PlayPlayerAnimation((int)eAction.Damage);
            }
        }
    }

    public void NotifyCommandObjectEnd(CommandObjectID commandObjectId)
    {
        // The end notice reaches every action that uses this command object id.
        foreach (var cmd in m_CommandActionDict)
        {
            var commandAction = cmd.Value;
            if (commandAction.commandObjectId == commandObjectId)
            {
                commandAction.NotifyCommandObjectEnd();
            }
        }
    }

    /// <summary>エフェクトグループの再生を開始する</summary>
    public void NotifyEffectGroupBegin(ulong teamId, ASClientOperations.Room.Game.Base.EffectData effectData, bool isSync)
    {
        // Each action decides through IsRelevantEffectGroupId whether the group concerns it, so
        // one group can reach several actions.
        var effectGroupId = effectData.EffectGroupId;
        foreach (var commandAction in m_CommandActionDict.Values)
        {
            if (commandAction.IsRelevantEffectGroupId(effectGroupId))
                commandAction.NotifyEffectGroupBegin(teamId, effectData, isSync);
        }
    }

    /// <summary>エフェクトグループの再生を終了する</summary>
    public void NotifyEffectGroupEnd(ASBattleMasterData.EffectGroupID effectGroupId)
    {
        // Uses the same relevance test as NotifyEffectGroupBegin, so the actions that began a
        // group are the ones told it ended.
        foreach (var commandAction in m_CommandActionDict.Values)
        {
            if (commandAction.IsRelevantEffectGroupId(effectGroupId))
                commandAction.NotifyEffectGroupEnd(effectGroupId);
        }
    }

    /// <summary>プレイヤーのアニメーションを勝利状態にする</summary>
    public void NotifyWin()
    {
        // These play through the action table, so the JSON for Win and Lose decides the clips,
        // their direction and their default clip.
        PlayPlayerAnimation((int)BattlePlayer.eAction.Win);
    }

    /// <summary>プレイヤーのアニメーションを敗北状態にする</summary>
    public void NotifyLose()
    {
        PlayPlayerAnimation((int)BattlePlayer.eAction.Lose);
    }

    /// <summary>
    /// Acts only if a controller with a default animation already exists, which makes it harmless
    /// before setup.
    /// </summary>
    public void NotifyDefault(bool stop = false)
    {
        if (mAnimationController != null && mAnimationController.DefaultAnimation != null)
        {
            mAnimationController.DefaultAnimation = GetDefaultAnimationData();
            mAnimationController.Clear();
            if (stop) { mAnimationController.Stop(); }
        }
    }

    /// <summary>
    /// オブジェクトを削除する処理
    /// </summary>
    public override void DeleteObject()
    {
        // Runs base cleanup first, then releases mResource and clears the reference so a second
        // call skips the release.
        base.DeleteObject();

        if (mResource != null)
        {
            mResource.Release();
        }
        mResource = null;
    }

    protected AnimationJsonData GetAnimJsonData()
    {
        // A missing team falls back to the player animation data.
        if (mTeam != null && mTeam.TeamType == TeamType.BOSS)
        {
            return SingletonMonoBehaviour<BattleManager>.Instance.EnemyJsonData;
        }
        return SingletonMonoBehaviour<BattleManager>.Instance.PlayerJsonData;
    }

    protected override string GetAnimationName(string anim)
    {
        AnimationJsonData.AnimationData animData = mAnimJsonData.GetAnimationData(anim);
        // Only animations flagged enablePosition get the 1-based position appended. For example,
        // "jump" at position 1 becomes "jump2".
        if (animData.enablePosition)
        {
            anim += (mPosition + 1);
        }

        return anim;
    }

    protected override Dictionary<string, AnimationController.ePermission> GetPermissionDictionary()
    {
        var dic = new Dictionary<string, AnimationController.ePermission>();

        // Keys use the resolved names, so they match what GetAnimationName produces.
        // Dictionary.Add throws if two entries resolve to the same name.
        for (int i = 0; i < mAnimJsonData.animationList.Length; i++)
        {
            AnimationJsonData.AnimationData animData = mAnimJsonData.animationList[i];
            dic.Add(GetAnimationName(animData.name), (AnimationController.ePermission)animData.permission);
        }

        return dic;
    }

    public void ShowWeapon(bool show)
    {
        // Only the flag is stored. The renderers change on the next UpdateWeaponRenderer.
        mShowWeapon = show;
    }

    public Vector3 GetCommandObjectOffset()
    {
        // Gives the world-space vector from the team origin to the right hand. It needs mRightHand
        // to have been found in OnModelCreated.
        return mRightHand.position - mTeam.CachedTransform.position;
    }

    public T GetCommandAction<T>(CommandID commandId) where T : BaseCommandAction
    {
        var cmdId = (uint)commandId;
        // Returns null when the id is absent. It throws InvalidCastException when the stored
        // action is not a T.
        return (m_CommandActionDict.ContainsKey(cmdId)) ? (T)m_CommandActionDict[cmdId] : null;
    }

    /// <summary>フレーズを取得する</summary>
    public string GetPhraseStringByNumber(byte phraseNumber)
    {
        // Returns the first phrase with the number, or an empty string when none matches. Unlike
        // the properties, this reads m_Data without a null check.
        foreach (Phrase phrase in m_Data.PhraseArray)
        {
            if (phrase.PhraseNumber == phraseNumber)
            {
                return phrase.PhraseString;
            }
        }

        return string.Empty;
    }

    public List<Phrase> GetPhraseList()
    {
        // Null data yields null rather than an empty list.
        return m_Data == null ? null : m_Data.PhraseArray;
    }

    public CommandID GetCommandIdByNumber(byte commandNumber)
    {
        // This is the public form of GetCommandId, with the same fallback of 0.
        return m_Data == null ? 0 : m_Data.GetCommandId(commandNumber);
    }

    /// <summary>サーバーから送信されてくるリマッチ状態を設定する</summary>
    public void SetRematchState(RematchState state)
    {
        // Stores the state as given; nothing else here reads it.
        RematchState = state;
    }
}
