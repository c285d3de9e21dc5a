/*
 * Joint-effect command that runs in three stages. When its hit area first appears, it launches a
 * joint effect from the player's team to the target. When its effect group begins, it either
 * retargets that joint and grows an attached model at the destination, or, if no joint is live,
 * opens a new joint to the reported team. When the group ends, it plays a vanish effect, shrinks
 * the model and releases the joint shortly after. m_JointInvoker, m_ModelInvoker and m_Scaler are
 * the state shared across these callbacks, and Cancel and Miss tear them down.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using Vector3 = UnityEngine.Vector3;

public class Command400006 : BaseCommandAction
{
    private const float FINISH_EXPAND_SECOND = 0.03375f;   // 膨張するモーションの持続時間
    /// <summary>
    /// 9/60 = 0.15 seconds, passed to the joint builder as its release time.
    /// </summary>
    private const float RELEASE_SECOND = 9f * 1f / 60f;             // リリースモーションの持続時間

    /// <summary>
    /// The joint goes from START_SCALE 0 to NORMAL_SCALE 1 and swells to EXPANDING_SCALE 2; all
    /// three go straight to the joint builder.
    /// </summary>
    private const float EXPANDING_SCALE = 2.0f;     //エフェクトが膨張したときのスケール値
    private const float NORMAL_SCALE = 1.0f;        //エフェクトの通常時のスケール値
    private const float START_SCALE = 0.0f;         //エフェクトの拡大開始時のスケール値

    /// <summary>
    /// Used both as the joint's expand time and as its start-expanding time.
    /// </summary>
    private const float START_EXPAND_TIME = 0.2f;   //膨張するモーションが始まるまでの時間

    //モデルのロード用ID
    private const int KEY_JOINT_MODEL_ID = 40000601;    //ジョイント用のブラックホールのID
    /// <summary>
    /// Key of the model attached at the joint's destination; GetEffectModelInitDatas registers it
    /// and PlayAddEffect spawns it.
    /// </summary>
    private const int KEY_EFFECT_MODEL_ID = 40000602;   //アタッチするブラックホールのID

    //エフェクトロード用ID
    private const int KEY_START_EFFECT_ID = 40000603;   //ジョイント先から出る闇エフェクトのID
    private const int KEY_HIT_EFFECT_ID = 40000604;     //ジョイント先で発生するエフェクトのID
    private const int KEY_VANISH_EFFECT_ID = 40000605;  //ブラックホールが消滅する時のエフェクトのID

    /// <summary>
    /// Delay before the first joint launches; the re-joint built in AfterJointChainEffect sets
    /// none.
    /// </summary>
    private const float LAUNCH_DELAY = 0.1f;
    /// <summary>
    /// Must exceed the model's 6/60 = 0.1-second shrink so that the joint is released after the
    /// shrink has had time to finish, which leaves a 0.02-second margin.
    /// </summary>
    private const float RELEASE_DELAY = 0.12f;
    private const float ADDED_EFFECT_OFFSET_Z = -1.3f;

    private static readonly Dictionary<int,BattleJointEffectData> JOINT_MODEL_DATA_DICT =
                    new Dictionary<int, BattleJointEffectData>()
                    {
                        {KEY_JOINT_MODEL_ID , 
                            new BattleJointEffectData("joint02" , 1100)
                        },
                    };

    private static readonly Dictionary<int, string> EFFECT_PATHS = new Dictionary<int, string>()
    {
        { KEY_START_EFFECT_ID, "en_0200_yamiyose_start" },
        { KEY_HIT_EFFECT_ID, "en_0200_yamiyose_hit" },
        { KEY_VANISH_EFFECT_ID, "en_0200_yamiyose_vanish" },
    };
    /// <summary>
    /// Non-null only while a joint is live. ReleaseJoint nulls it, and EffectGroupBegin and
    /// EffectGroupEnd branch on that.
    /// </summary>
    private JointEffectInvoker m_JointInvoker;
    private EffectObjectInvoker m_ModelInvoker; //対象にアタッチするブラックホールのインストール専用クラス
    /// <summary>
    /// One instance drives both the grow in EffectGroupBegin and the shrink in EffectGroupEnd, so
    /// Initialize must have run before a shrink can start.
    /// </summary>
    private ObjectScaleAnimation m_Scaler = new ObjectScaleAnimation();  //ブラックホール用の自作アニメーション用機能
    /// <summary>
    /// Added to the joint's source offset to place the start effect relative to the player's team.
    /// </summary>
    private static readonly Vector3 START_EFFECT_OFFSET = new Vector3(0f,0f,-1); //ジョイント時に発生するエフェクトにかけるオフセット

    public Command400006() : base()
    {
    }

    public override bool DoLoadFromResources()
    {
        return false;
    }

    protected override bool isJump
    {
        get { return true; }
    }

    //今回はジョイント専用のモデルを使用するので、モデルをリソースから追加
    public override Dictionary<int, BattleJointEffectData> GetJointModels()
    {
        return JOINT_MODEL_DATA_DICT;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        return EFFECT_PATHS;
    }

    //モデルはEffectJsonDataから読み込む。モデルのアタッチ情報を渡す
    public override Dictionary<int, ModelEffectInitData> GetEffectModelInitDatas()
    {
        var result = new Dictionary<int, ModelEffectInitData>();
        // The model is given by these init values rather than by a path, so it does not appear in
        // EFFECT_PATHS.
        result.Add(KEY_EFFECT_MODEL_ID, new ModelEffectInitData(1200u, eAssetType.WeaponModel));
        return result;
    }

    //------------------------------------------------------------------------------------------
    // プロシージャ宣言時に実行
    public override void Activate(BattleTeam targetTeam)
    {
        //行動情報からターゲットのチーム情報を取得して保存する
        base.Activate(targetTeam);
        // Stored for CreateHitArea, which starts the joint toward this team.
        m_TargetTeam = targetTeam;
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.DarknessCell);
    }

    //------------------------------------------------------------------------------------------
    // カットイン時に実行
    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        //自分がHIT判定をはじめて行うタイミングで実行される。
        base.CreateHitArea(hitArea);
        // The joint starts only here, once the hit area exists, so that it is tied to the area
        // passed in.
        PlayActivateEffect(m_TargetTeam, hitArea);
    }

    //------------------------------------------------------------------------------------------
    // 基準になるエリアがなくなった時に実行。
    // このコマンドは基準にするHITエリアがIMMEDIATE_HITバージョンなので、CreateHitAreaの直後に呼ばれてしまう。
    // 状態をCancel状態にしたほうが安全かもしれないが、上記の通り、それをやると再生停止になってしまう。
    // なので、今回はあえてなにもしない。
    protected override void OnRemovedHitArea(BattleHitArea hitArea)
    {
        base.OnRemovedHitArea(hitArea);
    }

    // ヒット時のイベント用
    protected override void Hit(BattleTeam target,ResultTeamInfo hitInfo, Vector3 position)
    {
        // Base handling runs first, then the hit sound plays at the struck team.
        base.Hit(target, hitInfo, position);
        //ヒット時のSEを再生
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

    //対象チームに膨張するモデルをつける
    protected void PlayActivateEffect(BattleTeam targetTeam, BattleHitArea hitArea)
    {
        // The joint runs from the player's team to targetTeam after LAUNCH_DELAY and does not
        // loop. When it starts playing, a start effect is spawned near its source and the execute
        // sound plays at the target team.
        m_JointInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayJointEffect((JointEffectInvoker.JointBuilder)SingletonMonoBehaviour<BattleEffectManager>.Instance.GetJointBuilder()
                            .SetTarget(targetTeam)
                            .SetOwnTeam(m_Player.Team)
                            .SetJointListener(OnJoint)
                            .SetStartScale(START_SCALE)
                            .SetNormalScale(NORMAL_SCALE)
                            .SetExpandingScale(EXPANDING_SCALE)
                            .SetExpandTime(START_EXPAND_TIME)
                            .SetReleaseTime(RELEASE_SECOND)
                            .SetStartExpandingTime(START_EXPAND_TIME)
                            .SetHitArea(hitArea)
                            .SetCode(KEY_JOINT_MODEL_ID)
                            .SetLoop(false)
                            .SetOnPlayListener(() =>
                            {
                                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect
                                (
                                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                                        .SetRelativePosition(this.m_Player.Team.CachedTransform, m_JointInvoker.SourceOffset + START_EFFECT_OFFSET)
                                        .SetLoop(false)
                                        .SetRotation(Vector3.zero)
                                        .SetOnPlayListener(()=>{
                                            // Plays when the start effect begins, at the position
                                            // of the targetTeam captured from this call.
                                            TorokkoSound.PlayCommandExecuteSe(m_CommandId, targetTeam.Position);
                                        })
                                        .SetCode(KEY_START_EFFECT_ID)
                                );
                            })
                            .SetRelativePosition(m_Player.Team.CachedTransform, Vector3.zero)
                            .SetDelay(LAUNCH_DELAY));
        // When the joint effect ends it is stopped through the manager, but m_JointInvoker keeps
        // pointing to it until ReleaseJoint runs.
        m_JointInvoker.SetOnEndListener((AbEffectInvoker e) => 
                        {
                            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(e);
                        }
        );
    }

    //------------------------------------------------------------------------------------------
    // プロシージャがCancelしたときに実行
    protected override void Cancel()
    {
        base.Cancel();
        // Releasing the joint and stopping the model run after the base cancel; each is skipped
        // when its invoker is already null.
        ReleaseJoint();
        if(m_ModelInvoker != null)
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_ModelInvoker);
        }
    }

    // ミス時のイベント用
    protected override void Miss(Vector3 position)
    {
        // Same teardown as Cancel, without the base call.
        ReleaseJoint();
        if(m_ModelInvoker != null)
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_ModelInvoker);
        }
    }

    private void OnJoint()
    {

    }

    //ジョイント解除関数
    private void ReleaseJoint()
    {
        if(m_JointInvoker != null)
        {
            // Nulling the field afterwards makes a later call from Cancel, Miss or the delayed
            // release do nothing.
            m_JointInvoker.ReleaseJoint();
            m_JointInvoker =  null;
        }
    }

    //エフェクトグループ別で動作を判別させるために必要な処理
    public override bool IsRelevantEffectGroupId(EffectGroupID effectGroupId)
    {
        // Only the YAMIYOSE group is reported as relevant to this command.
        return (effectGroupId == EffectGroupID.YAMIYOSE);
    }

    protected override void EffectGroupEnd(EffectGroupID effectGroupId)
    {
        // There is nothing to finish if the joint was already released, for example after Cancel
        // or Miss.
        if(m_JointInvoker == null)return;

        // Offset from the joint's target to its destination, so that the vanish effect, placed
        // relative to the target, appears where the destination object is.
        Vector3 offsetPos = m_JointInvoker.DestinationObject.position - m_JointInvoker.Target.position;

        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_VANISH_EFFECT_ID)
                .SetRelativePosition(m_JointInvoker.Target, offsetPos)
                .SetOnPlayListener(()=>{
                    
                    // The model exists only if EffectGroupBegin took its retarget branch.
                    if(m_ModelInvoker != null)
                    {
                        //ブラックホールモデルを縮小させ、破壊する
                        m_Scaler.StartAnimation(false, ()=>{
                            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_ModelInvoker);
                            m_ModelInvoker = null;
                        });
                    }
                        //ブラックホールを正常に縮小させる為にディレイを挟む
                        TorokkoManager.Instance.StartCoroutine(UtilCoroutine.WaitForSeconds(RELEASE_DELAY, ()=>{
                            ReleaseJoint();
                        }));
                })
        );
    }
    // 通信でDamageを受け取ったとき
	protected override void EffectGroupBegin(ulong teamId, EffectData effectData,bool isSync)
	{
        // A live joint leads to the retarget branch below; otherwise a new joint is opened toward
        // the team given by teamId.
        base.EffectGroupBegin(teamId, effectData, isSync);
        if(m_JointInvoker != null)
        {
            //膨張したエフェクトに再度ジョイントして、元のターゲットを爆発させるのに必要な記述。
            m_JointInvoker.ChangeTarget();
            // The hit effect appears at the joint's destination object after ChangeTarget.
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                    .SetCode(KEY_HIT_EFFECT_ID)
                    .SetRelativePosition(m_JointInvoker.DestinationObject, Vector3.zero)
            );

            //オリジナルキャラにエフェクトをつける
            m_ModelInvoker = PlayAddEffect(m_JointInvoker.DestinationObject, Vector3.zero);
            // Starts at scale 0 so the grow animation below begins from nothing.
            m_ModelInvoker.transform.SetScale(0f);
            //本来ならここにつくはずのブラックホールモデルを拡大縮小する
            m_Scaler.Initialize(m_ModelInvoker);
            // Grows from 0 to 1 over 0.07 seconds; passing Stop as the finish callback removes the
            // update listener once full size is reached.
            m_Scaler.StartAnimation(true, m_Scaler.Stop);
        }else{
            AfterJointChainEffect(teamId,effectData);
        }
    }

    // ジョイントパターンが2回ない場合、こちらを使用する
    private void AfterJointChainEffect(ulong targetTeamId, EffectData effectData)
    {
        BattleTeam target = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(targetTeamId);
        // Returns early for an unknown team, or for effect data whose SetTeamId is not this
        // player's team, leaving m_JointInvoker as it was.
        if(target == null || effectData.SetTeamId != m_Player.Team.TeamId)return;

        m_TargetTeam = target;
        // This joint has no launch delay, no hit area and an empty play callback, so no start
        // effect or sound plays for it.
        m_JointInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayJointEffect(
            (JointEffectInvoker.JointBuilder)SingletonMonoBehaviour<BattleEffectManager>.Instance.GetJointBuilder()
            .SetTarget(target)
            .SetOwnTeam(m_Player.Team)
            .SetJointListener(OnJoint)
            .SetStartScale(START_SCALE)
            .SetNormalScale(NORMAL_SCALE)
            .SetExpandingScale(EXPANDING_SCALE)
            .SetExpandTime(START_EXPAND_TIME)
            .SetReleaseTime(RELEASE_SECOND)
            .SetStartExpandingTime(START_EXPAND_TIME)
            .SetHitArea(null)   //再ジョイント時のHitエリア情報は使用しない。
            .SetCode(KEY_JOINT_MODEL_ID)
            .SetLoop(false)
            .SetOnPlayListener(() =>
            {

            })
            .SetRelativePosition(m_Player.Team.CachedTransform, Vector3.zero) 
        );

        // Ended joints are stopped the same way as in PlayActivateEffect.
        m_JointInvoker.SetOnEndListener((AbEffectInvoker e) => 
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(e);
        });
    }
    
    //モデル情報からエフェクトを再生し、モデルを引数の位置につける
    private static EffectObjectInvoker PlayAddEffect(Transform target, Vector3 offset)
    {
        // Attached as a model, placed relative to target with the given offset and not looping;
        // the returned invoker is what m_Scaler drives.
        return SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayAttachModel(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetRelativePosition(target, offset)
                .SetLoop(false)
                .SetRotation(Vector3.zero)
                .SetOnPlayListener(() =>
                {
                })
                .SetCode(KEY_EFFECT_MODEL_ID));
    }


    //ブラックホールモデルに使うアニメーション用のヘルパークラス
    private class ObjectScaleAnimation
    {
        /// <summary>
        /// Growing takes 0.07 s and shrinking takes 6/60 = 0.1 s.
        /// </summary>
        private const float SCALE_UP_TIME = 0.07f;
        private const float SCALE_DOWN_TIME = 6f / 60f;

        private const float MAX_SCALE = 1f;
        private const float MIN_SCALE = 0f;
        
        //アニメーション対象
        private Transform m_Target;
        //対象とはきちんと切り離して再生速度を弄る
        private EffectObjectInvoker m_TargetInvoker;
        private bool m_IsScaleUp = true;
        private Action m_OnFinished;

        /// <summary>
        /// Duration and start and end scales are set by StartAnimation for the chosen direction.
        /// </summary>
        private float m_TargetTime = 0;
        private float m_StartScale = 0;
        private float m_FinishScale = 0;

        //対象のブラックホールモデル情報を引き継ぎ
        public void Initialize(EffectObjectInvoker invoker)
        {
            // Must run before StartAnimation, which reads the invoker.
            m_Target = invoker.transform;
            m_TargetInvoker = invoker;
        }

        //アニメーションを開始(trueなら拡大、falseなら縮小)
        public void StartAnimation(bool isScaleUp, Action onFinished)
        {
            m_IsScaleUp = isScaleUp;
            m_OnFinished = onFinished;
            // The invoker passes its elapsed time to Update on each tick; resetting the elapsed
            // time next makes that time count from this call.
            m_TargetInvoker.SetOnUpdateListener((invoker, time) =>
            {
                Update(time);
            });

            m_TargetInvoker.ResetElapsedTime();

            if(m_IsScaleUp)
            {
                m_TargetTime = SCALE_UP_TIME;
                m_StartScale = MIN_SCALE;
                m_FinishScale = MAX_SCALE;
            }else
            {
                m_TargetTime = SCALE_DOWN_TIME;
                m_StartScale = MAX_SCALE;
                m_FinishScale = MIN_SCALE;
            }
        }

        public void Stop()
        {
            // Clearing the listener ends the Update calls, so the scale stays where it was.
            if(m_TargetInvoker != null)
            {
                m_TargetInvoker.SetOnUpdateListener(null);
            }
        }

        //エフェクトが動作中に時間を渡す
        public void Update(float elapsedTime)
        {
            float nextScale;

            // Once the target time is reached, the scale snaps to the finish value and the finish
            // callback runs on each such tick, which is why the grow passes Stop as its callback.
            if (elapsedTime >= m_TargetTime)
            {
                nextScale = m_FinishScale;

                if(m_OnFinished != null)
                {
                    m_OnFinished();
                }
            }
            else
            {
                // For example, growing at 0.035 s into 0.07 s gives Lerp(0, 1, 0.5) = 0.5.
                nextScale = Mathf.Lerp(m_StartScale, m_FinishScale, elapsedTime / m_TargetTime);
            }

            m_Target.SetScale(nextScale);
        }
    }
}
