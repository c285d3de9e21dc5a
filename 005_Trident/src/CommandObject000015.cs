/*
 * Poison-ball projectile behaviour. Create starts one looping effect attached to the object and
 * builds two rotation animators on its child transforms, then plays the activation sound. Each
 * Update swings the ball child from a start to a finish rotation over one second of battle time,
 * and points the tracking child along the direction of movement. It also feeds the distance moved
 * into the effect's Speed parameter. Execute, Hide, ExecuteHide and End all stop the looping
 * effect, and Execute additionally plays a hit effect and sound at the result position.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;

/// <summary>
/// 【フィールド状態：発射物】
/// 猛毒弾
/// </summary>
public class CommandObject000015 : BaseCommandObjectAction
{
    /// <summary>
    /// 毒玉
    /// </summary>
    private const int ANIMATION_TARGET_POISON_BOMB = 1;

    /// <summary>
    /// 毒玉追尾
    /// </summary>
    private const int ANIMATION_TARGET_POISON_BOMB_TRACK = 2;
    
    public override Vector3 appearOffset {
        get {
            return TorokkoConst.POISON_BALL_APPEAR_OFFSET;
        }
    }

    /// <summary>
    /// This list holds at most the one looping effect added in Create. Index 0 is the only entry
    /// ever read or removed.
    /// </summary>
    private readonly List<EffectInvoker> mEffectList = new List<EffectInvoker>();
    private Dictionary<int,AnimationObject> mAnimationTargetList = new Dictionary<int, AnimationObject>();
    /// <summary>
    /// The animator parameter hash is computed once for all instances instead of hashing the string
    /// each frame.
    /// </summary>
    private static readonly int ANIMATOR_HASH_SPEED = Animator.StringToHash("Speed");

    /// <summary>
    /// This starts at Vector3.zero, so the first Update measures movement from the origin rather
    /// than from the spawn point.
    /// </summary>
    private Vector3 mLastPosition;

    /// <summary>
    /// 生成時の処理
    /// </summary>
    /// <param name="target">ターゲットゲームオブジェクト</param>
    /// <param name="position">基準地点</param>
    protected override void Create(GameObject target, Vector3 position)
    {
        // The looping effect is parented relative to the command object, so it moves with it.
        EffectInvoker effect = BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(19) // ef_elementBomb_putDown
                .SetRelativePosition(target.transform, Vector3.zero)
                .SetLoop(true)
        );
        mEffectList.Add(effect);

        // Find returns null if the child is missing. AnimationObject.Update then does nothing for
        // that entry.
        Transform animationObject1 = effect.transform.Find("wp_0600_model");
        mAnimationTargetList[ANIMATION_TARGET_POISON_BOMB] = new AnimationObject(
            finishTime: 1f,
            startRotation: new Vector3(-10f, 240f, -15f),
            finishRotation: new Vector3(10f, 90f, 5f),
            target: animationObject1
        );

        Transform animationObject2 = effect.transform.Find("wp_0600");
        // The update delegate always returns the finish rotation, so this child snaps to whatever
        // heading Update writes into FinishRotation.
        mAnimationTargetList[ANIMATION_TARGET_POISON_BOMB_TRACK] = new AnimationObject(
            finishTime: 1f,
            startRotation: new Vector3(0, 0, 0),
            finishRotation: new Vector3(0, 0, 0),
            target: animationObject2,
            update: (start, finish, t) =>
            {
                // 追尾で使うのでアニメーション動かさない
                return finish;
            }
        );
        
        TorokkoSound.PlayCommandActivateSe(CommandID.POISON_DARTS_1_ID, position);
    }

    /// <summary>
    /// 毎フレーム更新時の処理
    /// </summary>
    /// <param name="transform">ビヘイビア/param>
    protected override void Update(Transform transform)
    {
        // The previous position is kept before overwriting, so the movement delta covers exactly
        // one update.
        Vector3 lastPosition = mLastPosition;
        mLastPosition = transform.GetWorldPos();

        AnimationObject bombObject;
        mAnimationTargetList.TryGetValue(ANIMATION_TARGET_POISON_BOMB, out bombObject);
        AnimationObject trackObject;
        mAnimationTargetList.TryGetValue(ANIMATION_TARGET_POISON_BOMB_TRACK, out trackObject);
        
        if (bombObject != null)
        {
            bombObject.Update(m_ElapsedTime);
        }
        
        if (trackObject != null && trackObject.Target != null)
        {
            Vector3 delta = mLastPosition - lastPosition; // 前回位置 -> 現在位置方向ベクトル
            float length = delta.magnitude; // 長さ

            // Moves of 0.1 units or less keep the previous heading. For example, a delta of (0, 1,
            // 0) gives Atan2(1, 0) = 90 degrees, so the child is set to (0, 0, 90).
            if (trackObject.Target != null && length > 0.1f)
            {
                // 敵方向へ強制的に向きを変える（強制的に向きを変えるため敵方向ベクトルからアークタンジェントをとってオイラー角へ変換）
                float degree = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
                Vector3 rotate = new Vector3(0f, 0f, degree);
                
                trackObject.FinishRotation = rotate;
                trackObject.Update(m_ElapsedTime);
            }
            
            // 空間移動量に比例して再生速度を変化させる
            if (mEffectList.Count > 0 && length != 0f)
            {
                // The Speed parameter is set to the raw distance moved this update, so the effect
                // animates faster when the object moves farther per frame.
                mEffectList[0].SetFloatParameter(ANIMATOR_HASH_SPEED, length);
            }
        }
    }
    
    /// <summary>
    /// 発動時の処理
    /// </summary>
    /// <param name="resultData">結果情報</param>
    protected override void Execute(ResultData resultData)
    {
        // The looping effect is stopped before the hit effect plays. If Hide already removed it,
        // only the hit effect and sound run.
        if (mEffectList.Count > 0)
        {
            EffectInvoker effectInvoker = mEffectList[0];
            mEffectList.RemoveAt(0);
            
            BattleEffectManager.Instance.StopEffect(effectInvoker);
        }
        
        BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(20) // ef_elementBomb_hit
                .SetAbsolutePosition(resultData.position, TorokkoConst.POISON_BALL_2D_POSITION_OFFSET)
        );
        TorokkoSound.PlayCommandExecuteSe(CommandID.POISON_DARTS_1_ID, resultData.position);
    }

    /// <summary>
    /// 非表示時の処理
    /// </summary>
    protected override void Hide()
    {
        if (mEffectList.Count > 0)
        {
            EffectInvoker effectInvoker = mEffectList[0];
            mEffectList.RemoveAt(0);
            
            BattleEffectManager.Instance.StopEffect(effectInvoker);
        }
    }
    
    /// <summary>
    /// 発動時非表示時の処理
    /// </summary>
    protected override void ExecuteHide()
    {
        // Hiding at execution and ending both reuse Hide, which stops the looping effect once and
        // does nothing on later calls.
        Hide();
    }

    /// <summary>
    /// 終了時の処理
    /// </summary>
    protected override void End()
    {
        Hide();
    }

    /// <summary>
    /// This class rotates one child transform between two Euler rotations using a time-based
    /// interpolation, either linear by default or a custom delegate.
    /// </summary>
    private class AnimationObject
    {
        public delegate Vector3 UpdateDelegate(Vector3 start, Vector3 end, float t);
        public AnimationObject( float finishTime, Vector3 startRotation, Vector3 finishRotation, Transform target, UpdateDelegate update = null )
        {
            FinishTime = finishTime;
            StartRotation = startRotation;
            FinishRotation = finishRotation;
            Target = target;
            UpdateMethod = update != null ? update : Vector3.LerpUnclamped;
        }

        public float OffsetTime { get; set; }
        public float FinishTime { get; set; }
        public Vector3 FinishRotation { get; set; }
        public Vector3 StartRotation {get; set;}
        public UpdateDelegate UpdateMethod { get; set; }

        public Transform Target { get; private set; }

        public void Update(float currentTime)
        {
            if (Target == null)
            {
                return;
            }
            
            // OffsetTime is never set in the shown code, so t is currentTime / FinishTime. At 0.5
            // s with FinishTime 1, the ball child sits at (0, 165, -5), halfway between (-10, 240,
            // -15) and (10, 90, 5). Past one second, LerpUnclamped continues beyond the finish
            // rotation.
            Target.localEulerAngles = UpdateMethod(StartRotation, FinishRotation, (currentTime - OffsetTime) / (FinishTime - OffsetTime) );
        }
    }
}
