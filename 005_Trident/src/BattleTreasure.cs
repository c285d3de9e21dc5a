/*
 * Drives one treasure object in battle: loads its model and effects, keeps it parented to the team
 * that owns it, and animates it in place. Each UpdateObject while Idle checks ownership; a change
 * starts a push-down, a flip to a peak, a fall and a rise back to the rest position. A Damage call
 * on a resting treasure starts a delayed push and a bounce that ends at rest. Both animations step
 * once per move count from BattleManager, and the move animation takes priority. Rarity and owner
 * team come from the network Treasure data when set, otherwise from the values passed to the bool
 * overload of SetInitData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleTreasure : BattleObject
{
    private const string FAIRY_LANTHANUM_FIRST_EFFECT_PATH = "uef_fairyLanthanum";
    private const string FAIRY_LANTHANUM_SECOND_EFFECT_PATH = "uef_fairyLanthanum_second";
    private const string TREASURE_GET_TRAIL_EFFECT_PATH = "ef_treasureGetTrail";
    private const string TREASURE_GET_TRAIL_FAIRY_EFFECT_PATH = "ef_treasureGetTrail_fLantern";

    /// <summary>
    /// Offset from the treasure's transform at which both looping lanthanum effects are attached in
    /// OnModelCreated.
    /// </summary>
    private static readonly Vector3 FAIRY_LANTHANUM_EFFECT_OFFSET = new Vector3(0f, -0.237222f, -0.57f);
    private const float FAIRY_LANTHANUM_SECOND_DELAY = 2f;

    public static readonly float FAIRY_LANTHANUM_MODEL_SCALE = 0.8f;
    public static readonly float NORMAL_TREASURE_MODEL_SCALE = 0.6f;

    /// <summary>
    /// Number of reaction steps spent in Delay before the push starts; for a BASE_MOVE_COUNT of 10
    /// this is (int)(0.02 * 10 * 30) = 6 steps.
    /// </summary>
    private static readonly int REACTION_DELAY = (int)(0.02f * TorokkoConst.BASE_MOVE_COUNT * 30f);
    /// <summary>
    /// Per-step push velocity for each damage type that makes the treasure react; any type not
    /// listed here produces no reaction in Damage.
    /// </summary>
    private static readonly Dictionary<int, Vector3> DAMAGE_FORCE = new Dictionary<int, Vector3>()
    {
        {(int)BattleEffectManager.eDamageType.BreakLight, new Vector3(0f, -0.075f, 0f)},
        {(int)BattleEffectManager.eDamageType.BreakNormal, new Vector3(0f, -0.063f, 0f)},
    };
    private static readonly Vector3 TREASURE_GRAVITY = new Vector3(0f, -0.004f, 0f);
    private const float REFLECTION_FACTOR = -0.8f;
    /// <summary>
    /// How far below the rest height the push goes before it bounces, per damage type; a type not
    /// listed leaves an offset of 0.
    /// </summary>
    private static readonly Dictionary<int, float> REFLECT_OFFSET_Y = new Dictionary<int, float>()
    {
        {(int)BattleEffectManager.eDamageType.BreakLight, -0.4f},
        {(int)BattleEffectManager.eDamageType.BreakNormal, -0.2f}
    };
    //初期位置
    private static readonly Vector3 POSITION_DEFAULT = new Vector3(0f, 5f, 0f);
    /// <summary>
    /// Rest position used by rare treasures, higher than POSITION_DEFAULT.
    /// </summary>
    private static readonly Vector3 POSITION_LANTHANUM_DEFAULT = new Vector3(0f, 5.8f, 0f);
    private static readonly Vector3 ROTATE_DEFAULT = new Vector3(0f, 180f, 0f);
    //チーム切り替え時の動き
    private const float TOP_POSITION_Y = 7f;
    /// <summary>
    /// Y offset used both for the push-down target and for the landing point of the Down phase,
    /// just below the rest height.
    /// </summary>
    private const float BOTTOM_POSITION_OFFSET_Y = -0.3f;
    //下に下がる時間
    private const float PUSH_DOWN_TIME = 0.044f;
    //上に上がる時間
    private const float MOVE_UP_TIME = 0.1f;
    //ひっくり返る時のZ軸の回転角度
    private const float UP_MOTION_ROTATE = 359.9f;
    //ひっくり返った時のZ軸の回転角度
    private const float DOWN_MOTION_START_ROTATE = 0.0f;
    //チーム切り替え時の移動時間
    private const float CHANGE_OWNER_MOVE_DURATION = 0.26f;
    private static readonly Vector3 TRAIL_EFFECT_OFFSET = new Vector3(0.0f, 0.6f, 0.0f);
    private static readonly Vector3 TRAIL_EFFECT_OFFSET_FAIRYLANTHANUM = new Vector3(0f, 0f, 0f);

    // 移動時ColorShader用パラメータ
    [SerializeField]
    private Color m_MovingColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    [SerializeField]
    private AnimationCurve m_MovingColorAnimation;
    [SerializeField]
    private AnimationCurveColor m_MovingOutlineColorAnimation;
    [SerializeField]
    private AnimationCurve m_OutlineWidth;

    //移動状態
    private enum eMoveState : int
    {
        None,       //動いていない
        PushDown,   //下に下がる
        Up,         //ひっくり返し処理
        Down,       //ひっくり返し処理
        MoveUp,     //上に上がる
    }

    //反応状態
    private enum eReactionState : int
    {
        None,       //何もなし
        Delay,      //はじかれる前の思考時間
        Pushing,    //はじかれている途中
        Reflect,    //跳ね返り中
    }

    /// <summary>
    /// Network treasure data; when null, IsRare and OwnerTeamId read m_IsRare and m_OwnerTeamId.
    /// </summary>
    private ASClientOperations.Room.Game.Base.Treasure mTreasure;
    private BattleTeam mOwnerTeam = null;   //管轄チーム

    private float mSpeed = 1f;

    private Vector3 mPosition = Vector3.zero;

    private Vector3 mDestPosition = Vector3.zero;
    private Vector3 mStartPosition = Vector3.zero;

    //初期位置
    private Vector3 mDefaultPosition = Vector3.zero;

    /// <summary>
    /// Bounce floor offset for the current reaction, taken from REFLECT_OFFSET_Y in Damage.
    /// </summary>
    private float mReflectPositionOffsetY = 0f;

    private EffectInvoker m_FirstLanthanumEffect;
    private EffectInvoker m_SecondLanthanumEffect;

    //移動に使う時間カウント
    private float mMoveTimer = 0f;
    //生成するつじえふぇくとのインデックス
    private int mTrailEffectCd = 0;

    // 移動状態
    private eMoveState mMoveState = eMoveState.None;
    // 反応状態
    private eReactionState mReactionState = eReactionState.None;

    /// <summary>
    /// Per-step movement while reacting: set from DAMAGE_FORCE, reversed and scaled on the bounce,
    /// then pulled down by TREASURE_GRAVITY.
    /// </summary>
    private Vector3 mReactionMoveSpeed = Vector3.zero;

    /// <summary>
    /// Time spent in the Up and later phases of the move, used to sample the moving color, outline
    /// color and outline width curves.
    /// </summary>
    private float m_ElapsedTime = 0f;
    /// <summary>
    /// Reaction steps counted while in Delay, compared with REACTION_DELAY.
    /// </summary>
    private int m_ElapsedMoveCount = 0;

    public bool IsRare
	{
        get
        {
            if (mTreasure == null)
            {
                return m_IsRare;
            }
            return mTreasure.TreasureType == ASClientOperations.Room.Game.Base.TreasureType.RARE;
        }
    }

    private ulong OwnerTeamId
    {
        get
        {
            if (mTreasure == null)
            {
                return m_OwnerTeamId;
            }
            return mTreasure.OwnerTeamId;
        }
    }


    private bool movingFlag
    {
        get { return !(mMoveState == eMoveState.None); }
    }

    //動いているか
    private bool reactionFlag
    {
        get { return !(mReactionState == eReactionState.None); }
    }

    protected override Shader ForceShader
    {
        get { return ShaderConst.GetShader(ShaderConst.CHANGEABLE_TOON); }
    }
    private bool m_IsRare = false;
    private ulong m_OwnerTeamId = 0;
    /// <summary>
    /// Clears the fallback fields so IsRare and OwnerTeamId come from the network data, then loads
    /// the effects the chosen model needs before the creation callback is registered.
    /// </summary>
    public void SetInitData(ASClientOperations.Room.Game.Base.Treasure treasure, OnObjectCreated onCreateComplete)
    {
        m_IsRare = false;
        m_OwnerTeamId = 0;
        mTreasure = treasure;
        if (IsRare)
        {
            LoadFairyLanthanumEffect();
            mTrailEffectCd = 30;
            SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadSingleEffects(
                new Dictionary<int, string>{ { mTrailEffectCd, TREASURE_GET_TRAIL_FAIRY_EFFECT_PATH } },
                false);
        }
        else
        {
            mTrailEffectCd = 29;
            SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadSingleEffects(
                new Dictionary<int, string> { { mTrailEffectCd, TREASURE_GET_TRAIL_EFFECT_PATH } },
                false);
        }
        SetOnObjectCreated(onCreateComplete);
    }

    /// <summary>
    /// Sets up a treasure that has no network data, with the root hidden; rarity and owner team
    /// then come from the fallback fields.
    /// </summary>
    public void SetInitData(bool isRare, ulong teamId, OnObjectCreated onCreateComplete)
    {
        m_Root3D.gameObject.SetActive(false);
        m_IsRare = isRare;
        m_OwnerTeamId = teamId;
        SetOnObjectCreated(onCreateComplete);
    }

    protected override uint GetResourceId()
    {
        return 1u;
    }

    /// <summary>
    /// Picks the lanthanum model for rare treasures and the dungeon's treasure model otherwise. On
    /// success, any bundle loaded earlier is released before the new name is recorded, so only one
    /// bundle is held; then each material gets the moving color. Errors go to BattleManager.
    /// </summary>
    protected override IEnumerator GetResourceLoadMethod()
    {
        uint modelId = IsRare ? TorokkoConst.TREASURE_FAIRY_LANTHANUM_MODEL_ID : SingletonMonoBehaviour<BattleManager>.Instance.dungeonData.treasureModelId;
        return TorokkoResource.LoadAssets((assetBundleName, obj) =>
        {
            if (!string.IsNullOrEmpty(mLoadAssetBundleName))
            {
                TorokkoResource.Release(mLoadAssetBundleName);
                mLoadAssetBundleName = null;
            }
            mLoadAssetBundleName = assetBundleName;
            OnPostResourceLoad(obj);
            for (int i = 0, n = mMaterialList.Count; i < n; ++i)
            {
                mMaterialList[i].material.SetColor(ShaderConst.GetPropertyID(ShaderConst.CHANGED_COLOR_NAME), m_MovingColor);
            }
        }, (string error) =>
        {
            SingletonMonoBehaviour<BattleManager>.Instance.OnLoadResourceErrorListener(error);
        },
        eAssetType.ItemModel, this.gameObject,
        modelId, modelId);
    }

    /// <summary>
    /// Scales and attaches the model, waits one frame, then starts the two looping lanthanum
    /// effects for rare treasures, the second starting 2 seconds after the first.
    /// </summary>
    protected override IEnumerator OnModelCreated()
    {
        mCachedTransform.SetScale(IsRare ? FAIRY_LANTHANUM_MODEL_SCALE : NORMAL_TREASURE_MODEL_SCALE);
        AttachImmediate();
        yield return null;
        if (IsRare)
        {
            var manager = SingletonMonoBehaviour<BattleEffectManager>.Instance;
            m_FirstLanthanumEffect = manager.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode((int)eEffectCd.FairyLanthanumFirst)
                .SetSortLayer(eEffectSortLayer.Attach)
                .SetRelativePosition(mCachedTransform, FAIRY_LANTHANUM_EFFECT_OFFSET)
                .SetLoop(true));
            m_SecondLanthanumEffect = manager.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode((int)eEffectCd.FairyLanthanumSecond)
                .SetSortLayer(eEffectSortLayer.Attach)
                .SetRelativePosition(mCachedTransform, FAIRY_LANTHANUM_EFFECT_OFFSET)
                .SetLoop(true)
                .SetDelay(FAIRY_LANTHANUM_SECOND_DELAY));
        }
        mCachedTransform.SetRot(ROTATE_DEFAULT);
    }

    /// <summary>
    /// Does nothing unless an owner team id is set and BattleManager has a treasure team; otherwise
    /// it parents the treasure to that team at its rest position and cancels any move or reaction.
    /// </summary>
    public void AttachImmediate()
    {
        if (OwnerTeamId != 0)
        {
            BattleTeam treasureTeam = SingletonMonoBehaviour<BattleManager>.Instance.treasureTeam;
            if (treasureTeam != null)
            {
                mOwnerTeam = treasureTeam;
                mDefaultPosition = IsRare ? POSITION_LANTHANUM_DEFAULT : POSITION_DEFAULT;
                mPosition = mDefaultPosition;
                mMoveState = eMoveState.None;
                mReactionState = eReactionState.None;
                this.mCachedTransform.SetParent(mOwnerTeam.CachedTransform);
                mCachedTransform.SetPos(mPosition);
                mCachedTransform.SetRot(ROTATE_DEFAULT);
                mReactionMoveSpeed = Vector3.zero;
            }
        }
    }

    public void AddPosition(Vector3 pos)
    {
        mCachedTransform.AddPos(pos);
    }

    /// <summary>
    /// 生成時の大きさ調整
    /// </summary>
    /// <param name="rate"></param>
    public void SetScale(float rate)
    {
        mCachedTransform.SetScale(rate);
        if(m_FirstLanthanumEffect != null)
        {
            m_FirstLanthanumEffect.transform.SetScale(rate);
        }
        if (m_SecondLanthanumEffect != null)
        {
            m_SecondLanthanumEffect.transform.SetScale(rate);
        }
    }

    //ゴール到達時の処理
    public void SetGoal()
    {
        // Effects are hidden before the object is deactivated.
        SetEffectVisible(false);
        this.gameObject.SetActive(false);
    }

    private void LoadFairyLanthanumEffect()
    {
        SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadSingleEffects(new Dictionary<int, string>
        {
            {26, FAIRY_LANTHANUM_FIRST_EFFECT_PATH},
            {27, FAIRY_LANTHANUM_SECOND_EFFECT_PATH},
        }, false);
    }

    /// <summary>
    /// ネットワークの状況更新したとき
    /// </summary>
    public override void UpdateObject()
    {
        // Ownership checks and animation run only in the Idle state; with no owner team yet, the
        // first Idle update counts as an owner change.
        base.UpdateObject();
        if (m_State == eState.Idle)
        {
            if (mOwnerTeam == null || mOwnerTeam.TeamId != mTreasure.OwnerTeamId)
            {
                //所有権が変わった
                OnOwnerChanged();
            }
            UpdateAnimation();
        }
    }

    //チーム切り替えがあった発動する処理
    void OnOwnerChanged()
    {
        // With no treasure team the change is ignored, and mOwnerTeam stays as it was, so it is
        // checked again on the next update.
        BattleTeam treasureTeam = SingletonMonoBehaviour<BattleManager>.Instance.treasureTeam;
        if (treasureTeam == null)
        {
            return;
        }

        mOwnerTeam = treasureTeam;
        mCachedTransform.SetParent(mOwnerTeam.CachedTransform);
        // The move starts from the current position under the new parent and first drops by
        // BOTTOM_POSITION_OFFSET_Y.
        mPosition = mCachedTransform.GetPos();

        mStartPosition = mPosition;
        mDestPosition = new Vector3(mPosition.x, mPosition.y + BOTTOM_POSITION_OFFSET_Y, mPosition.z);

        mMoveTimer = 0f;
        mMoveState = eMoveState.PushDown;
        // A move cancels any reaction in progress.
        mReactionState = eReactionState.None;

        // Renderers are turned off only for an invisible team that is not the local player's team
        // (see MakeInvisible).
        bool isMeshRenderer = !mOwnerTeam.IsMyTeam;
        MakeInvisible(mOwnerTeam.IsInvisible, isMeshRenderer);

        if (treasureTeam.IsMyTeam)
        {
            SingletonMonoBehaviour<BattleManager>.Instance.menu.PlayGetTreasureEffect(treasureTeam.TeamId);
        }

        mCachedTransform.SetRot(ROTATE_DEFAULT);

        //つじえふぇくと再生
        PlayTrailEffect(mOwnerTeam.CachedTransform.position, mCachedTransform.position);
    }

    //つじえふぇくと再生
    private void PlayTrailEffect(Vector3 dest, Vector3 current)
    {
        // When the team lies to the right of the treasure, the trail is turned -180 degrees on Y
        // so that it faces the other way.
        var rotate = dest.x > current.x ? new Vector3(0.0f, -180f, 0.0f) : Vector3.zero;
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(mTrailEffectCd)
            .SetRelativePosition(mCachedTransform, IsRare ? TRAIL_EFFECT_OFFSET_FAIRYLANTHANUM : TRAIL_EFFECT_OFFSET)
            .SetLoop(false)
            .SetRotation(rotate));
    }

    /// <summary>
    /// アニメーション処理
    /// </summary>
    private void UpdateAnimation()
    {
        // The move animation comes first; a reaction is only stepped when no move is running.
        if (movingFlag)
        {
            UpdateMoveAnimation();
        }
        else if (reactionFlag)
        {
            UpdateReactAnimation();
        }
    }

    //移動アニメーション
    private void UpdateMoveAnimation()
    {
        //歩数分ループ
        var loopCount = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
        // Each loop adds deltaTime / BASE_MOVE_COUNT to the timers, so per frame they advance
        // deltaTime * moveCount / BASE_MOVE_COUNT; when moveCount equals BASE_MOVE_COUNT this
        // matches real time.
        float rate = 1.0f / TorokkoConst.BASE_MOVE_COUNT;
        for (int count = 0; count < loopCount; ++count)
        {
            switch (mMoveState)
            {
                case eMoveState.PushDown:
                    {
                        // When a phase ends, its destination becomes the next start and the timer
                        // resets. The first step of the next phase then holds the start position.
                        if (mMoveTimer >= PUSH_DOWN_TIME)
                        {
                            mStartPosition = mDestPosition;
                            // The peak lies halfway along the current X/Z offset from the rest
                            // position, at height TOP_POSITION_Y; an offset of x = 2 from a rest x
                            // of 0 gives a peak x of 1.
                            mDestPosition.x = (mPosition.x - mDefaultPosition.x) / 2.0f;
                            mDestPosition.y = TOP_POSITION_Y;
                            mDestPosition.z = (mPosition.z - mDefaultPosition.z) / 2.0f;

                            mMoveTimer = 0f;
                            m_ElapsedTime = 0f;
                            mMoveState = eMoveState.Up;
                            mPosition = mStartPosition;
                        }
                        else
                        {
                            mPosition = Vector3.Lerp(mStartPosition, mDestPosition, (mMoveTimer / PUSH_DOWN_TIME));
                        }
                    }
                    break;
                case eMoveState.Up:
                    {
                        if (mMoveTimer >= CHANGE_OWNER_MOVE_DURATION)
                        {
                            mStartPosition = mDestPosition;
                            //Zの高さだけ調整してごまかす
                            mDestPosition = new Vector3(mDefaultPosition.x, mDefaultPosition.y + BOTTOM_POSITION_OFFSET_Y, mDefaultPosition.z);

                            mMoveTimer = 0f;
                            mMoveState = eMoveState.Down;
                            mPosition = mStartPosition;
                        }
                        else
                        {
                            // Turns on Y from 180 to 359.9 while rising. Y eases out: y = (start -
                            // dest)(t - 1)^2 + dest; from 4.7 to 7 at t = 0.5 gives 6.425, against
                            // 5.85 linearly.
                            var time = mMoveTimer / CHANGE_OWNER_MOVE_DURATION;
                            mCachedTransform.SetRotY(Mathf.Lerp(ROTATE_DEFAULT.y, UP_MOTION_ROTATE, time));
                            mPosition = Vector3.Lerp(mStartPosition, mDestPosition, time);
                            mPosition.y = ((mStartPosition.y - mDestPosition.y) * (time - 1f) * (time - 1f)) + mDestPosition.y;
                        }
                    }
                    break;
                case eMoveState.Down:
                    {
                        if (mMoveTimer >= CHANGE_OWNER_MOVE_DURATION)
                        {
                            mStartPosition = mDestPosition;
                            mDestPosition = mDefaultPosition;

                            mMoveTimer = 0f;
                            mMoveState = eMoveState.MoveUp;
                            mPosition = mStartPosition;
                        }
                        else
                        {
                            // Turns on Y from 0 back to 180 while falling. Y eases in: y = (dest -
                            // start)t^2 + start; from 7 to 4.7 at t = 0.5 gives 6.425.
                            var time = mMoveTimer / CHANGE_OWNER_MOVE_DURATION;
                            mCachedTransform.SetRotY(Mathf.Lerp((int)DOWN_MOTION_START_ROTATE, ROTATE_DEFAULT.y, time));
                            mPosition = Vector3.Lerp(mStartPosition, mDestPosition, time);
                            mPosition.y = ((mDestPosition.y - mStartPosition.y) * time * time) + mStartPosition.y;
                        }
                    }
                    break;
                case eMoveState.MoveUp:
                    {
                        // The last phase rises linearly from just below the rest position back to
                        // it, then the move state returns to None.
                        if (mMoveTimer >= MOVE_UP_TIME)
                        {
                            mStartPosition = mDestPosition;    
                            mDestPosition = mDefaultPosition;

                            mMoveTimer = 0f;
                            mMoveState = eMoveState.None;
                            mPosition = mStartPosition;
                        }
                        else
                        {
                            mPosition = Vector3.Lerp(mStartPosition, mDestPosition, (mMoveTimer / MOVE_UP_TIME));
                        }
                    }
                    break;
            }
            mMoveTimer += Time.deltaTime * rate;
            m_ElapsedTime += Time.deltaTime * rate;
        }
        // The model's local Y is taken off the stored position before it is written to the
        // transform.
        mPosition.y -= mModel.transform.localPosition.y;
        mCachedTransform.SetPos(mPosition);

        //状態目玉のシェーダー
        if (!mIsInvisible)
        {
            float ratio = m_MovingColorAnimation.Evaluate(m_ElapsedTime);
            Color outlineColor = m_MovingOutlineColorAnimation.Evaluate(m_ElapsedTime);
            float outlineWidth = m_OutlineWidth.Evaluate(m_ElapsedTime);

            for (int i = 0, n = mMaterialList.Count; i < n; ++i)
            {
                var mat = mMaterialList[i].material;
                mat.SetFloat(ShaderConst.GetPropertyID(ShaderConst.CHANGED_COLOR_RATE_NAME), ratio);
                mat.SetColor(ShaderConst.GetPropertyID(ShaderConst.OUTLINE_COLOR_NAME), outlineColor);
                mat.SetFloat(ShaderConst.GetPropertyID(ShaderConst.OUTLINE_WIDTH_NAME), outlineWidth);
            }
        }
    }

    //攻撃された時のアニメーション
    private void UpdateReactAnimation()
    {
        //歩数分ループ
        int loopCount = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
        for (int count = 0; count < loopCount; ++count)
        {
            switch (mReactionState)
            {
                case eReactionState.Delay:
                    //思考時間カウント
                    m_ElapsedMoveCount++;
                    // Delay only counts steps; the push starts on the step that reaches
                    // REACTION_DELAY.
                    if (m_ElapsedMoveCount >= REACTION_DELAY)
                    {
                        mReactionState = eReactionState.Pushing;
                    }
                    break;

                case eReactionState.Pushing:
                    //押された位置まで
                    {
                        mPosition += mReactionMoveSpeed;
                        // For BreakLight starting at y = 5, steps of -0.075 cross 4.6 on the sixth
                        // step (4.55); y is clamped to 4.6 and the velocity becomes +0.06.
                        if (mPosition.y <= mDefaultPosition.y + mReflectPositionOffsetY)
                        {
                            mPosition = mDefaultPosition;
                            mPosition.y += mReflectPositionOffsetY;
                            mReactionState = eReactionState.Reflect;

                            mReactionMoveSpeed *= REFLECTION_FACTOR;
                        }
                    }
                    break;

            case eReactionState.Reflect:
                    //跳ね返る
                    {
                        // Gravity is added before moving, so +0.06 shrinks by 0.004 per step and
                        // turns downward after 15 steps.
                        mReactionMoveSpeed += TREASURE_GRAVITY;

                        mPosition += mReactionMoveSpeed;
                        // Ends only when moving down at or below rest height, so the first upward
                        // steps from the lower floor do not stop the bounce early.
                        if (mPosition.y <= mDefaultPosition.y && mReactionMoveSpeed.y < 0f)
                        {
                            mPosition = mDefaultPosition;
                            mReactionState = eReactionState.None;
                            mReactionMoveSpeed = Vector3.zero;
                        }
                    }
                    break;
            }
        }
        mPosition.y -= mModel.transform.localPosition.y;
        mCachedTransform.SetPos(mPosition);
    }

    /// <summary>
    /// プレイヤーの移動倍率に合わせたアニメーションの速度変更
    /// </summary>
    /// <param name="speedRate"></param>
    public override void SetSpeedRate(float speedRate)
    {
        // Stores the rate and applies it to the animation controller when one exists.
        mSpeed = speedRate;
        if (mAnimationController != null)
        {
            mAnimationController.SetMasterSpeedRate(mSpeed);
        }
    }

    /// <summary>
    /// アニメーション情報
    /// </summary>
    /// <returns></returns>
    protected override AnimationData GetDefaultAnimationData()
    {
        return new AnimationData("idle", WrapMode.Loop);
    }

    /// <summary>
    /// モデルンのレンダラを有効にするか
    /// </summary>
    /// <returns></returns>
    protected override bool IsRendererEnable()
    {
        // Outside objects are never drawn; the local player's own treasure is always drawn; any
        // other treasure is drawn only when not invisible.
        if (IsOutside)
        {
            return false;
        }

        //自チームなら見えている状態
        if (mOwnerTeam != null && mOwnerTeam.IsMyTeam)
        {
            return true;
        }

        return !mIsInvisible;
    }

    /// <summary>
    /// エフェクト作成単位だけだったので変更不可になっていた問題に対処
    /// </summary>
    private void SetEffectVisible(bool isVisible)
    {
        // Both lanthanum effects are toggled, skipping any that were never created.
        if (m_FirstLanthanumEffect != null)
        {
            m_FirstLanthanumEffect.SetVisible(isVisible);
        }
        if (m_SecondLanthanumEffect != null)
        {
            m_SecondLanthanumEffect.SetVisible(isVisible);
        }
    }

    /// <summary>
    /// キャラクタが退場するときの処理
    /// </summary>
    public void Remove()
    {
        // Stops the lanthanum effects through the effect manager; the object itself is not
        // destroyed here.
        if (m_FirstLanthanumEffect != null)
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_FirstLanthanumEffect);

        if (m_SecondLanthanumEffect != null)
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_SecondLanthanumEffect);
    }

    /// <summary>
    /// 表示非表示
    /// </summary>
    /// <param name="isShow"></param>
    public void Show(bool isShow)
    {
        // Toggles the root, the model and both effect objects together, so the shuffle display can
        // hide a treasure and its effects.
        m_Root3D.gameObject.SetActive(isShow);
        mModel.SetActive(isShow);
        if (m_FirstLanthanumEffect != null)
        {
            m_FirstLanthanumEffect.gameObject.SetActive(isShow);
        }
        if (m_SecondLanthanumEffect != null)
        {
            m_SecondLanthanumEffect.gameObject.SetActive(isShow);
        }
    }

    public override void MakeInvisible(bool isInvisible, bool isMeshRenderer)
    {
        mIsInvisible = isInvisible;

        // Renderers go off only when both flags are true: invisible with isMeshRenderer false
        // leaves them on.
        bool isEnable = !isInvisible || !isMeshRenderer;
        for (int i = 0, n = mRendererArray.Length; i < n; ++i)
        {
            mRendererArray[i].enabled = isEnable;
        }

        // Each material gets either the invisible outline for every index or its own outline data
        // by index, and the effects are hidden or shown to match.
        System.Func<int, OutlineData> dataSelector;
        if (isInvisible)
        {
            dataSelector = ((int index) => GetInvisibleOutlineShader());
            SetEffectVisible(false);
        }
        else
        {
            dataSelector = GetOutlineData;
            //全部はアタッチしきれていなかったので一つ作ればOKって仕組みは通用しない
            SetEffectVisible(true);
        }

        for (int i = 0, n = mMaterialList.Count; i < n; ++i)
        {
            var data = dataSelector(i);
            var mat = mMaterialList[i].material;
            data.SetShader(mat);
            data.SetWidth(mat);
            data.SetDepth(mat);
            data.SetColor(mat);
        }
    }

    //宝箱が攻撃された
    public void Damage(BattleEffectManager.eDamageType damageType)
    {
        //移動中か反応中か
        if (movingFlag == false && reactionFlag == false)
        {
            Vector3 force;
            if (DAMAGE_FORCE.TryGetValue((int)damageType, out force))
			{
                mReactionState = eReactionState.Delay;
                m_ElapsedMoveCount = 0;
                mReactionMoveSpeed = force;
            }
            // TryGetValue writes 0 when the type is missing, so an unlisted type also clears the
            // offset.
            REFLECT_OFFSET_Y.TryGetValue((int)damageType, out mReflectPositionOffsetY);
        }
    }
}
