/*
 * Drives a chain that links the player's team to a target team and holds it. Activate stores the
 * target, and CreateHitArea then launches the chain after START_DELAY; once it plays, launch, body
 * and looping hold effects appear on the player's team. EffectGroupBegin either retargets an
 * existing chain and plays hit and hold effects on the new target, or builds a chain from the
 * effect data when none exists. EffectGroupEnd, Cancel and Miss tear down through ReleaseJoint,
 * and four invoker fields hold the handles that the release helpers stop and clear.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// 「拘束の鎖」のコマンド毎の処理
/// </summary>
public class Command000099 : BaseCommandAction {
    #region Consts

    /// <summary>
    /// チェーンでByeByeするのに伸びる時間
    /// </summary>
    private const float    FINISH_EXPAND_SECOND  = 0.02f;
    /// <summary>
    /// チェーンでByeByeするのに採用するリリースタイム
    /// </summary>
    private const float RELEASE_SECOND = 0.15f;
    /// <summary>
    /// ByeBye中のチェーン最大時間
    /// </summary>
    private const float EXPANDING_SCALE = 1.00f;
    /// <summary>
    /// チェーンの通常時の伸びるスケール
    /// </summary>
    private const float NORMAL_SCALE = 1.00f;
    /// <summary>
    /// チェーンの初期のScale
    /// </summary>
    private const float START_SCALE = 1.00f;
    /// <summary>
    /// チェーンの伸びきるまでの時間
    /// </summary>
    private const float START_EXPAND_TIME = 0.02f;

    /// <summary>
    /// ChangeTargetで送られたエフェクトデータから標的を更新しようとしたとき、
    /// エフェクト対象データのほうがTargetTeamIdが更新されるタイミングが遅く、
    /// 処理に必要なデータがnullで返ってくることがあるので、
    /// リリースエフェクトをすぐに実行するのではなく、
    /// リリースエフェクトが再生される前に、ターゲット更新で得られるはずの情報が取得し終わるだろうと願って数秒後にリリースを実行する対策をする
    ///
    /// リリースエフェクトが再生可能になるまでの時間
    /// </summary>
    private const float WAIT_RELEASE_EFFECT_TIME = 0f;
    /// <summary>
    /// リリースエフェクト再生予定時間に取得できなかったので、取得を諦めて遅延されていた処理を実行するまでの時間
    /// </summary>
    private const float WAIT_CANCEL_RELEASE_TIME = 0f;

    /// <summary>
    /// 後発でエフェクトが開く処理より直前でリリースを開始したら、1体目の前のチェーンが消えてまった対策
    /// </summary>
    private const float RELEASE_DELAY = 0.6f;

    /// <summary>
    /// リリーススタート
    /// </summary>
    private const float START_DELAY = 0.5f;

    /// <summary>
    /// 攻撃コマンドのエフェクトモデルのキー
    /// </summary>
    private const int JOINT_MODEL_ID = 99001;

    /// <summary>
    /// 攻撃コマンドのヒットエフェクトのキー
    /// </summary>
    private const int HIT_EFFECT_KEY = 99002;

    /// <summary>
    /// チェーンスタート
    /// </summary>
    private const int LAUNCH_EFFECT_KEY = 99003;

    /// <summary>
    /// 拘束対象の固定エフェクト_鎖
    /// </summary>
    private const int HOLD_BODY_EFFECT_KEY = 99004;

    /// <summary>
    /// 拘束対象の固定エフェクト_ループ横画面線
    /// </summary>
    private const int HOLD_BODY_LOOP_EFFECT_KEY = 99005;

    /// <summary>
    /// 拘束終了エフェクト
    /// </summary>
    private const int HOLD_BODY_VANISH_EFFECT_KEY = 99006;

#endregion

    #region Statics

    /// <summary>
    /// 何もターゲットにしていないときのデフォのID
    /// </summary>
    private const ulong NO_TARGET_TEAM_ID = 0UL;
    /// <summary>
    /// BattleHitAreaの原点からどこのオフセットでどの方向に打ち出して見た目を調整するのか
    /// </summary>
    private static readonly Vector3 START_EFFECT_OFFSET =  new Vector3(0, 0, -1f);
    /// <summary>
    /// チェーンがヒットしたときに見た目を調整するオフセット
    /// </summary>
    private static readonly Vector3 HIT_EFFECT_OFFSET   = new Vector3(0, 0, -0.5f);
    /// <summary>
    /// BattleHitArea, チェーンの終点のほうが調整がしやすいので、vanishは終点のオフセットから表示する
    /// </summary>
    private static readonly Vector3 VANISH_OFFSET       = new Vector3(0, 0, -0.3f);
    /// <summary>
    /// チャージにあるターゲットオフセット
    /// </summary>
    private static readonly Vector3 TARGET_OFFSET       = new Vector3(-0.8f, -0.2f, -0.15f);

    #endregion

    #region Privates

    /// <summary>
    /// 攻撃コマンドの炎を表示しているオブジェクト
    /// </summary>
    private JointEffectInvoker kJointInvoker = null;

    /// <summary>
    /// 自軍の拘束時のエフェクト
    /// </summary>
    private EffectInvoker kMyTeamHoldBodyInvoker = null;

    /// <summary>
    /// 自分自身にうたれる拘束エフェクト
    /// </summary>
    private EffectInvoker kMyTeamJointHoldInvoker = null;

    /// <summary>
    /// 敵軍にうたれる拘束エフェクト
    /// </summary>
    private EffectInvoker kTargetTeamJointHoldInvoker = null;

    #endregion

    #region データロード

    /// <summary>
    /// ジョイントエフェクトのパスを取得
    /// </summary>
    public override Dictionary<int, BattleJointEffectData> GetJointModels() {
        // Registers one joint model under JOINT_MODEL_ID; both chain builders pass this key to
        // SetCode.
        Dictionary<int, BattleJointEffectData> result = new Dictionary<int, BattleJointEffectData>();
        result.Add(JOINT_MODEL_ID, new BattleJointEffectData("joint02", 1300u, "wp_1300_chain"));
        return result;
    }

    /// <summary>
    /// リソースファイルから読み込む場合はtrue
    /// </summary>
    public override bool DoLoadFromResources() {
        // Returns true, and GetEffectPaths below lists full folder paths rather than the bare
        // effect names used by the commands that return false.
        return true;
    }

    /// <summary>
    /// 読み込むエフェクトパスを取得
    /// </summary>
    public override Dictionary<int, string> GetEffectPaths() {
        // Five keys are registered, for hit, launch, hold body, looping hold and vanish; every
        // SetCode in this class other than JOINT_MODEL_ID uses one of them.
        Dictionary<int, string> effectPaths = new Dictionary<int, string>();
        effectPaths.Add(HIT_EFFECT_KEY, "Effects/SingleEffects/ef_chainHold/Prefab/ef_chainHold_hit"); //エフェクトパスキー：攻撃エフェクト(ヒット
        effectPaths.Add(LAUNCH_EFFECT_KEY, "Effects/SingleEffects/ef_chainHold/Prefab/ef_chainHold_start");//エフェクトパスキー：攻撃エフェクト(発射
        effectPaths.Add(HOLD_BODY_EFFECT_KEY, "Effects/SingleEffects/ef_chainHold/Prefab/ef_chainHold_body");//エフェクトパスキー：拘束対象の固定エフェクト_鎖
        effectPaths.Add(HOLD_BODY_LOOP_EFFECT_KEY, "Effects/SingleEffects/ef_chainHold/Prefab/ef_chainHold_body_loop");//エフェクトパスキー：拘束対象の固定エフェクト_ループ横画面線
        effectPaths.Add(HOLD_BODY_VANISH_EFFECT_KEY, "Effects/SingleEffects/ef_chainHold/Prefab/ef_chainHold_body_vanish");//エフェクトパスキー：拘束対象の固定エフェクト_拘束解除
        return effectPaths;
    }

    #endregion

    #region メソッド

    /// <summary>
    /// 指定のエフェクトグループIDが呼ばれるかどうか
    /// </summary>
    public override bool IsRelevantEffectGroupId(EffectGroupID effectGroupId) {
        // Only BASIS_CHAIN_HOLD returns true; every other group id returns false.
        return effectGroupId == EffectGroupID.BASIS_CHAIN_HOLD;
    }

    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        base.Activate(targetTeam);
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK1);
        // Assigned after base.Activate, so m_TargetTeam ends as this targetTeam whatever the base
        // call does; CreateHitArea passes it to PlayChainEffect, and Cancel and Miss clear it.
        m_TargetTeam = targetTeam;
    }

    /// <summary>
    /// ヒット判定用オブジェクトの生成
    /// </summary>
    protected override void CreateHitArea(BattleHitArea hitArea) {
        base.CreateHitArea(hitArea);
        // When m_TargetTeam is null, PlayChainEffect returns at once and no chain starts, so the
        // hit area gets only the base behavior.
        this.PlayChainEffect(m_TargetTeam, hitArea);
    }

    /// <summary>
    /// 攻撃キャンセル
    /// </summary>
    protected override void Cancel() {
        base.Cancel();
        // With a live chain, both hold effects are stopped only when the chain's end listener runs
        // after ReleaseJoint with WAIT_CANCEL_RELEASE_TIME; that listener also stops the invoker
        // it is handed.
        if(this.kJointInvoker != null) {
            this.kJointInvoker.SetOnEndListener(i => {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(i);
                this.ReleaseJointHoldMyTeamEffect();
                this.ReleaseJointHoldTargetTeamEffect();
            });
            this.kJointInvoker.ReleaseJoint(WAIT_CANCEL_RELEASE_TIME);
            // Cleared at once, before the end listener fires, so ReleaseChain or the delayed
            // on-play listener in PlayChainEffect see no chain and take their null paths.
            this.kJointInvoker = null;
        } else {
            // No chain was started, so any hold handles are stopped right away.
            this.ReleaseJointHoldMyTeamEffect();
            this.ReleaseJointHoldTargetTeamEffect();
        }
        //基本処理
        m_TargetTeam = null;
    }

    /// <summary>
    /// ヒット時
    /// </summary>
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position) {
        base.Hit(target, hitInfo, position);
        // Runs after base.Hit and places the hit sound at the target's position rather than at
        // GetPosition().
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

    /// <summary>
    /// あたらなかった時の処理（MISS表示）
    /// </summary>
    protected override void Miss(Vector3 position) {
        base.Miss(position);
        // Same teardown as Cancel: the hold effects stay until the chain's end listener runs, then
        // all stop together.
        if(this.kJointInvoker != null) {
            this.kJointInvoker.SetOnEndListener(i => {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(i);
                this.ReleaseJointHoldMyTeamEffect();
                this.ReleaseJointHoldTargetTeamEffect();
            });
            this.kJointInvoker.ReleaseJoint(WAIT_CANCEL_RELEASE_TIME);
            this.kJointInvoker = null;
        } else {
            this.ReleaseJointHoldMyTeamEffect();
            this.ReleaseJointHoldTargetTeamEffect();
        }
        //基本処理
        m_TargetTeam = null;
    }

    /// <summary>
    /// エフェクトグループの実行の終了
    /// </summary>
    protected override void EffectGroupEnd(EffectGroupID effectGroupId) {
        base.EffectGroupEnd(effectGroupId);
        // Each group end releases the chain with RELEASE_DELAY instead of the 0f wait that Cancel
        // and Miss use.
        this.ReleaseChain();
    }

    /// <summary>
    /// エフェクトグループの実行の開始
    /// </summary>
    protected override void EffectGroupBegin(ulong teamId, EffectData effectData, bool isSync) {
        base.EffectGroupBegin(teamId, effectData, isSync);
        // With an existing chain it is retargeted, new hit and hold effects play, and the method
        // returns; with no chain, AfterJointChainEffect builds one from effectData.
        if(this.kJointInvoker != null) {
            this.kJointInvoker.ChangeTarget();

            // Checked again after ChangeTarget; if the field is null by then, none of the three
            // effects play, and the method still returns without building a new chain.
            if(this.kJointInvoker != null) {

                // One-shot hit effect on the chain's destination object, shifted by
                // HIT_EFFECT_OFFSET (z -0.5) and drawn on the Attack sort layer.
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                        .SetCode(HIT_EFFECT_KEY)
                        .SetRelativePosition(this.kJointInvoker.DestinationObject, HIT_EFFECT_OFFSET)
                        .SetSortLayer(eEffectSortLayer.Attack)
                        .SetLoop(false)
                );

                // One-shot hold-body effect on the new target, with IgnoreSlow set and zero
                // rotation.
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                        .SetRelativePosition(this.kJointInvoker.TargetTeam.CachedTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                        .SetLoop(false)
                        .SetIgnoreSlow(true)
                        .SetRotation(Vector3.zero)
                        .SetCode(HOLD_BODY_EFFECT_KEY)
                );

                // Captured now because the destroy listener below may run after a release path has
                // set kJointInvoker to null, when TargetTeam can no longer be read through it.
                var cachedTargetTransform = this.kJointInvoker.TargetTeam.CachedTransform;
                // Any earlier handle is stopped first, so only one loop effect stays on the target.
                this.ReleaseJointHoldTargetTeamEffect();
                // The looping hold starts 0.3 seconds after the one-shot body effect is requested,
                // and its handle is kept so ReleaseJointHoldTargetTeamEffect can stop it.
                this.kTargetTeamJointHoldInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                        .SetRelativePosition(cachedTargetTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                        .SetDelay(0.3f)
                        .SetLoop(true)
                        .SetIgnoreSlow(true)
                        .SetRotation(Vector3.zero)
                        .SetCode(HOLD_BODY_LOOP_EFFECT_KEY)
                        .SetOnDestroyListener(() => {
                            // When the loop is destroyed, a one-shot vanish effect plays at the
                            // same offset on the captured transform.
                            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                                    .SetRelativePosition(cachedTargetTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                                    .SetLoop(false)
                                    .SetIgnoreSlow(true)
                                    .SetRotation(Vector3.zero)
                                    .SetCode(HOLD_BODY_VANISH_EFFECT_KEY)
                            );
                        })
                );
            }
            return;
        }
        // Reached only when kJointInvoker is null, so a chain already built here or by
        // PlayChainEffect is retargeted instead of duplicated.
        this.AfterJointChainEffect(effectData);
    }

    /// <summary>
    /// 遅延されたチェインエフェクト処理
    /// </summary>
    private void AfterJointChainEffect(EffectData effectData) {
        // Returns without effect when the target id resolves to no team or the effect data's
        // SetTeamId is not the player's own team, so only effect data set by this team builds a
        // chain.
        var target = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(effectData.TargetTeamId);
        if(target == null || effectData.SetTeamId != m_Player.Team.TeamId) {
            //更新情報が届かないままだったら、この処理を遅延させても、更新情報がないのは変わらないので、じゃあ何も無かったことにする
            return;
        }

        // Here m_TargetTeam comes from the effect data instead of from Activate.
        m_TargetTeam = target;

        //チェーン発動
        JointEffectInvoker.JointBuilder jointBuilder = SingletonMonoBehaviour<BattleEffectManager>.Instance.GetJointBuilder();
        // Same chain settings as PlayChainEffect, except that no hit area is given and no
        // START_DELAY is set.
        jointBuilder.SetTarget(target)
            .SetTargetOffset(TARGET_OFFSET)
            .SetOwnTeam(m_Player.Team)
            .SetTiling(true)
            .SetStartScale(START_SCALE)
            .SetNormalScale(NORMAL_SCALE)
            .SetExpandingScale(EXPANDING_SCALE)
            .SetExpandTime(START_EXPAND_TIME)
            .SetReleaseTime(RELEASE_SECOND)
            .SetStartExpandingTime(FINISH_EXPAND_SECOND)
            .SetHitArea(null)
            .SetJointListener(() => {
            })
            .SetCode(JOINT_MODEL_ID)
            .SetRelativePosition(m_Player.Team.CachedTransform, Vector3.zero)
            .SetOnPlayListener(
                () => {
                    // On play, only the looping hold goes on the player's team, with no 0.3 second
                    // delay and no launch or one-shot body effect, unlike PlayChainEffect.
                    this.kMyTeamJointHoldInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                        SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                            .SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                            .SetLoop(true)
                            .SetIgnoreSlow(true)
                            .SetRotation(Vector3.zero)
                            .SetCode(HOLD_BODY_LOOP_EFFECT_KEY)
                            .SetOnDestroyListener(() => {
                                // Vanish effect played when this loop is destroyed, at the
                                // player's team front offset.
                                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                                        .SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                                        .SetLoop(false)
                                        .SetIgnoreSlow(true)
                                        .SetRotation(Vector3.zero)
                                        .SetCode(HOLD_BODY_VANISH_EFFECT_KEY));
                            })
                    );
                }
            );
        // Stored so later group begins retarget this chain and ReleaseChain, Cancel and Miss can
        // release it.
        this.kJointInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayJointEffect(jointBuilder);
        var cachedTargetTransform = target.CachedTransform;
        // Unlike the retarget path, the target's looping hold starts right away, with no delay and
        // without waiting for the chain's on-play.
        this.kTargetTeamJointHoldInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetRelativePosition(cachedTargetTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                .SetLoop(true)
                .SetIgnoreSlow(true)
                .SetRotation(Vector3.zero)
                .SetCode(HOLD_BODY_LOOP_EFFECT_KEY)
                .SetOnDestroyListener(() => {
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                        SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                            .SetRelativePosition(cachedTargetTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                            .SetLoop(false)
                            .SetIgnoreSlow(true)
                            .SetRotation(Vector3.zero)
                            .SetCode(HOLD_BODY_VANISH_EFFECT_KEY));
                }));
    }

    /// <summary>
    /// チェーンエフェクトを再生
    /// </summary>
    private void PlayChainEffect(BattleTeam target, BattleHitArea hitArea) {
        // Without a target nothing starts and kJointInvoker stays null, so a later
        // EffectGroupBegin falls through to AfterJointChainEffect.
        if(target == null) {
            return;
        }
        JointEffectInvoker.JointBuilder jointBuilder = SingletonMonoBehaviour<BattleEffectManager>.Instance.GetJointBuilder();
        // The chain runs from the player's team to target with TARGET_OFFSET, tiled, with all
        // three scales at 1.00; the whole joint is delayed by START_DELAY, set on its last call.
        jointBuilder.SetTarget(target)
            .SetTargetOffset(TARGET_OFFSET)
            .SetOwnTeam(m_Player.Team)
            .SetTiling(true)
            .SetStartScale(START_SCALE)
            .SetNormalScale(NORMAL_SCALE)
            .SetExpandingScale(EXPANDING_SCALE)
            .SetExpandTime(START_EXPAND_TIME)
            .SetReleaseTime(RELEASE_SECOND)
            .SetStartExpandingTime(FINISH_EXPAND_SECOND)
            .SetHitArea(hitArea)
            .SetJointListener(() => {
            })
            .SetCode(JOINT_MODEL_ID)
            .SetRelativePosition(m_Player.Team.CachedTransform, Vector3.zero)
            .SetOnPlayListener(
                () => {
                    // The listener runs after START_DELAY, by which time Cancel, Miss or
                    // ReleaseChain may have cleared kJointInvoker; then none of the launch or hold
                    // effects start.
                    if(this.kJointInvoker != null) {
                        
                        // Launch effect at the chain's source offset plus START_EFFECT_OFFSET (z
                        // -1), relative to the player's team; its own listener plays the activate
                        // sound at the target's position.
                        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                                .SetRelativePosition(m_Player.Team.CachedTransform, this.kJointInvoker.SourceOffset + START_EFFECT_OFFSET)
                                .SetLoop(false)
                                .SetRotation(Vector3.zero)
                                .SetCode(LAUNCH_EFFECT_KEY)
                                .SetOnPlayListener(()=> {
                                    if(target == null) {
                                        TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
                                    } else {
                                        TorokkoSound.PlayCommandActivateSe(m_CommandId, target.Position);
                                    }
                                })
                        );
                        
                        // One-shot body effect; its handle is kept so ReleaseJointHoldMyTeamEffect
                        // can stop it early.
                        this.kMyTeamHoldBodyInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                            .SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                            .SetLoop(false)
                            .SetIgnoreSlow(true)
                            .SetRotation(Vector3.zero)
                            .SetCode(HOLD_BODY_EFFECT_KEY)
                        );

                        // Looping hold on the player's team that starts 0.3 seconds after the body
                        // effect is requested and ends in a vanish effect when destroyed.
                        this.kMyTeamJointHoldInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                                .SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                                .SetDelay(0.3f)
                                .SetLoop(true)
                                .SetIgnoreSlow(true)
                                .SetRotation(Vector3.zero)
                                .SetCode(HOLD_BODY_LOOP_EFFECT_KEY)
                                .SetOnDestroyListener(() => {
                                    SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                                        SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                                            .SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                                            .SetLoop(false)
                                            .SetIgnoreSlow(true)
                                            .SetRotation(Vector3.zero)
                                            .SetCode(HOLD_BODY_VANISH_EFFECT_KEY));
                                })
                        );
                    }
                }
            ).SetDelay(START_DELAY);
        // The on-play listener checks this field, so the launch and hold effects depend on it
        // still being set when the delayed play begins.
        this.kJointInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayJointEffect(jointBuilder);
    }

    /// <summary>
    /// チェーンを切って終了する
    /// </summary>
    private void ReleaseChain() {
        // The target's looping hold stops when the release starts, while the player's team hold
        // effects stop only when the chain ends, after ReleaseJoint is called with RELEASE_DELAY
        // (0.6f).
        if(this.kJointInvoker != null) {
            this.kJointInvoker.SetOnEndListener(i => {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(i);
                this.ReleaseJointHoldMyTeamEffect();
            });

            this.kJointInvoker.SetOnReleaseStartListener(() => {
                this.ReleaseJointHoldTargetTeamEffect();
            });

            this.kJointInvoker.ReleaseJoint(RELEASE_DELAY);
            // Cleared right away, so a second ReleaseChain before the end listener fires takes the
            // null path and only stops the remaining hold handles.
            this.kJointInvoker = null;
            return; //エフェクトを切った
        }
        // With no chain, the hold effects on both sides stop at once.
        this.ReleaseJointHoldMyTeamEffect();
        this.ReleaseJointHoldTargetTeamEffect();
    }

    /// <summary>
    /// 自軍が拘束しているエフェクトを切る
    /// </summary>
    private void ReleaseJointHoldMyTeamEffect() {
        // Each handle is stopped and then nulled, so a second call finds both fields null and does
        // nothing.
        if(this.kMyTeamHoldBodyInvoker != null) {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(this.kMyTeamHoldBodyInvoker);
            this.kMyTeamHoldBodyInvoker = null;
        }
        if(this.kMyTeamJointHoldInvoker != null) {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(this.kMyTeamJointHoldInvoker);
            this.kMyTeamJointHoldInvoker = null;
        }
    }

    /// <summary>
    /// 対象チームに表示している拘束系エフェクトを切る
    /// </summary>
    private void ReleaseJointHoldTargetTeamEffect() {
        // Only the target's looping hold is tracked; the one-shot body and hit effects played on
        // the target are not stored, so this method cannot stop them.
        if(this.kTargetTeamJointHoldInvoker != null) {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(this.kTargetTeamJointHoldInvoker);
            this.kTargetTeamJointHoldInvoker = null;
        }
    }

    #endregion
}
