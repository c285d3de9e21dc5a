/*
 * Drives a projector-drawn area marker in two phases. The outer phase grows the marker's shape
 * into place or slides it in, and the inner phase keeps looping a UV move or scale on the inner
 * texture. Initialize must run first: it clones the projector material, sets the target size and
 * chooses how frame time is scaled, while Start measures each curve's duration. Update advances
 * elapsed time and dispatches to the current phase. ChangeDirection only reserves a direction,
 * which takes effect at a phase boundary through ChangeDirectionInner; that method also turns the
 * projector 180 degrees for the reversed directions.
 */
using System;
using UnityEngine;


public class HitAreaAnimation :MonoBehaviour {

	private static readonly string SHADER_ARG_INNER_TRANSFORM= "_InnerTexTransformFactor";
	private static readonly string SHADER_ARG_SHAPE_TRANSFORM= "_ShapeTexTransformFactor";

	private static readonly string SHADER_ARG_MAIN_TEXTURE	= "_MainTex";
	private static readonly string SHADER_ARG_INNER_TEXTURE= "_InnerTex";
	private static readonly string SHADER_ARG_SHAPE_TEXTURE= "_ShapeTex";
	private static readonly string SHADER_ARG_MAIN_COLOR	= "_Color";

	private static float REVERSED_ROTATION_Z	= 180f;

	public enum eDirection {
		Stop = 0,
		CenterToCorner,
		LeftToRight,
		RightToLeft,
		FrontToBack,
		BackToFront,
		Expand,
	}

	private enum eStatus {
		None = 0,
		Initialized,
		OuterAnimation,
		InnerAnimation,
		End,
	}

	// ===========================================================
	[SerializeField] private Projector m_Projector;

	[SerializeField] private AnimationCurve m_OuterAnimation = new AnimationCurve();
	[SerializeField] private AnimationCurve m_UVMoveAnimation = new AnimationCurve();	//X, Y 
	[SerializeField] private AnimationCurve m_UVScaleAnimation = new AnimationCurve();

	private static float NORMAL_ROTATION_Z	= 0f;

	private Material m_ProjectorMaterial;
	private Transform m_ProjectorTransform;

	private eStatus m_Status= eStatus.None;
	private float m_ElapsedTime = 0;

	private eDirection m_Direction;

	private float m_TargetSize;
	private float m_CurrentSize;

	private float m_OuterAnimationTime;
	private float m_InnerMoveAnimationTime;
	private float m_InnerScaleAnimationTime;

	private bool m_EnableOverwriteDirection= true;
	/// <summary>
	/// Direction requested through ChangeDirection; m_Direction adopts it only inside
	/// ChangeDirectionInner.
	/// </summary>
	private eDirection m_ReserveDirection;

	/// <summary>
	/// Extra multiplier on top of the computed frame time, set through SpeedRate; 1 plays at the
	/// computed speed.
	/// </summary>
	private float m_ElapsedTimeRate= 1;

	public bool EnableOverwriteDirection{
		set{m_EnableOverwriteDirection= value;}
		get{return m_EnableOverwriteDirection;}
	}

	public float SpeedRate{
		set{
			m_ElapsedTimeRate= value;
		}
		get{ return m_ElapsedTimeRate;}
	}


	void Awake() {
		// Size 0 keeps the marker invisible until the outer phase assigns a size.
		m_Projector.orthographicSize = 0f;
	}

	// Use this for initialization
	void Start () {

		// Each duration is the largest key time of its curve, doubled for PingPong because one
		// cycle runs forward and then back. For example, keys ending at 0.5 with PingPong give
		// 1.0.
		m_OuterAnimationTime= UtilList.Max(m_OuterAnimation.keys, k=> k.time);

		if( m_OuterAnimation.postWrapMode== WrapMode.PingPong){
			m_OuterAnimationTime*= 2;
		}

		m_InnerMoveAnimationTime= UtilList.Max(m_UVMoveAnimation.keys, k=> k.time);

		if( m_UVMoveAnimation.postWrapMode== WrapMode.PingPong){
			m_InnerMoveAnimationTime*= 2;
		}

		m_InnerScaleAnimationTime= UtilList.Max(m_UVScaleAnimation.keys, k=> k.time);

		if( m_UVScaleAnimation.postWrapMode== WrapMode.PingPong){
			m_InnerScaleAnimationTime*= 2;
		}



		if(m_Status == eStatus.Initialized){
			m_Status= eStatus.OuterAnimation;
		}
	}

	/// <summary>
	/// Returns 0 until Initialize replaces it, so elapsed time does not advance before then.
	/// </summary>
	private Func< float> m_CalcFrameTime= ()=> 0;

	// Update is called once per frame
	void Update () {

		// Example: MasterPlaySpeed 1, SlowRate 0.9, deltaTime 0.02 and SpeedRate 1 add 0.018 s
		// this frame.
		m_ElapsedTime += m_CalcFrameTime() * m_ElapsedTimeRate;

		switch( m_Status){
		case eStatus.Initialized:
			m_ElapsedTime = 0f;
			m_Status= eStatus.OuterAnimation;
			break;

		case eStatus.OuterAnimation:
			UpdateOuterAnimation( m_ElapsedTime);
			break;

		case eStatus.InnerAnimation:
			UpdateInnerAnimation( m_ElapsedTime);
			break;
		
		}
	}

	private void OnDestroy(){

		if( m_ProjectorMaterial != null){
			Destroy( m_ProjectorMaterial);
		}
	}
		
	private void UpdateOuterAnimation(float elapsedTime){
		
		float scale= 0f;
		Vector4 uvMove= Vector4.zero;

		// The shape slides in from fully offset: as the curve goes from 0 to 1, the UV offset goes
		// from 1 to 0.
		Func<float, float> calcNormalizedTime= ( time)=> 1f - m_OuterAnimation.Evaluate( time);

		switch( m_Direction){
		// With no direction yet, the outer phase adopts the reserved direction and restarts its
		// clock, so the real animation begins on the next frame.
		case eDirection.Stop:
			m_ElapsedTime = 0f;
			ChangeDirectionInner();
			return;

		case eDirection.LeftToRight:
		case eDirection.RightToLeft:
			scale= m_TargetSize;
			uvMove.x= calcNormalizedTime( elapsedTime);
			break;

		case eDirection.FrontToBack:
		case eDirection.BackToFront:
			scale= m_TargetSize;
			uvMove.y= calcNormalizedTime( elapsedTime);
			break;

		case eDirection.CenterToCorner:
			// Only CenterToCorner grows the projector; the sliding directions show the full size
			// from the first frame.
			scale= m_OuterAnimation.Evaluate(elapsedTime) * m_TargetSize;
			break;

		default:
			return;
		}

		if( scale != m_CurrentSize){
			m_CurrentSize= scale;
			m_Projector.orthographicSize = m_CurrentSize;
		}

		m_ProjectorMaterial.SetVector( ShaderConst.GetPropertyID(SHADER_ARG_SHAPE_TRANSFORM), uvMove);


		// At the end the size is set to exactly m_TargetSize, whatever the curve's last value was,
		// and the clock restarts for the inner phase.
		if(elapsedTime >= m_OuterAnimationTime){
			m_Status = eStatus.InnerAnimation;

			m_CurrentSize= m_TargetSize;
			m_Projector.orthographicSize = m_CurrentSize;
			m_ElapsedTime= 0;
		}
	}

	private void UpdateInnerAnimation(float elapsedTime){
		
		// w defaults to 1, so directions that only move the UV keep unit scale.
		Vector4 uvMove= new Vector4( 0,0,0,1);

		Func< AnimationCurve, float, float, bool> checkExecEnd= ( anim, currentTime, endTime)=>
			{
				// Past a cycle's end the clock restarts, unless the curve plays Once; then time
				// keeps growing and the end condition stays true on every later frame.
				if( currentTime > endTime){
					if( anim.postWrapMode != WrapMode.Once){
						m_ElapsedTime= 0;
					}
					return true;
				}
				return false;
			};


		bool isExecEnd= false;
		switch( m_Direction){

		case eDirection.LeftToRight:
		case eDirection.RightToLeft:
			uvMove.x= m_UVMoveAnimation.Evaluate( elapsedTime);
			isExecEnd= checkExecEnd( m_UVMoveAnimation, elapsedTime, m_InnerMoveAnimationTime);
			break;

		case eDirection.FrontToBack:
		case eDirection.BackToFront:
			uvMove.y= m_UVMoveAnimation.Evaluate( elapsedTime);
			isExecEnd= checkExecEnd( m_UVMoveAnimation, elapsedTime, m_InnerMoveAnimationTime);
			break;

		case eDirection.CenterToCorner:
			uvMove.w= m_UVScaleAnimation.Evaluate( elapsedTime);
			isExecEnd= checkExecEnd( m_UVScaleAnimation, elapsedTime, m_InnerScaleAnimationTime);
			break;

		case eDirection.Stop:
			isExecEnd= true;
			m_ElapsedTime = 0f;
			break;
		}

		m_ProjectorMaterial.SetVector( ShaderConst.GetPropertyID(SHADER_ARG_INNER_TRANSFORM), uvMove);

		// A reserved direction is applied only at the end of an inner cycle, and only when it
		// differs from the current one.
		if( isExecEnd && m_Direction != m_ReserveDirection){
			ChangeDirectionInner();
		}
	}
	
	public void Initialize(float targetSize, bool ignoreSlowRate) {

		// The material is cloned so that texture and color changes affect only this marker;
		// OnDestroy destroys the clone.
		m_ProjectorMaterial = new Material( m_Projector.material);
		m_Projector.material = m_ProjectorMaterial;
		m_ProjectorTransform = m_Projector.transform;

		m_TargetSize = targetSize;
		m_Status = eStatus.Initialized;
		m_Direction = eDirection.Stop;
		m_ElapsedTime = 0f;

		// With ignoreSlowRate set, BattleManager's slow rate is left out of the frame time.
		if( ignoreSlowRate){
			m_CalcFrameTime= ()=> {
				return  BattleManager.Instance.MasterPlaySpeed * TimeManager.deltaTime;
			};
		}else{
			m_CalcFrameTime= ()=> {
				return BattleManager.Instance.MasterPlaySpeed * BattleManager.Instance.SlowRate * TimeManager.deltaTime;
			};
		}
	}

	public void SetTexture(Texture mainTexture, Texture shapeTexture, Texture innerTexture){

		m_ProjectorMaterial.SetTexture( ShaderConst.GetPropertyID(SHADER_ARG_MAIN_TEXTURE), mainTexture);
		m_ProjectorMaterial.SetTexture( ShaderConst.GetPropertyID(SHADER_ARG_SHAPE_TEXTURE), shapeTexture);
		m_ProjectorMaterial.SetTexture( ShaderConst.GetPropertyID(SHADER_ARG_INNER_TEXTURE), innerTexture);
	}

	public void SetColor( Color mainColor){

		m_ProjectorMaterial.SetColor( ShaderConst.GetPropertyID(SHADER_ARG_MAIN_COLOR), mainColor);
	}

	public void ChangeTargetSize(float size){
		m_TargetSize= size;
		// During the outer phase, the next frame's curve evaluation picks up the new size; in the
		// later phases it is applied directly.
		switch( m_Status){
		case eStatus.InnerAnimation:
		case eStatus.End:
			m_Projector.orthographicSize = m_TargetSize;
			break;
		}
	}

	public void ChangeAspectRatio( float aspectRatio){
		m_Projector.aspectRatio = aspectRatio;
	}


	public void ChangeDirection( eDirection direction){



		if( EnableOverwriteDirection){
			m_ReserveDirection= direction;
		}
	}

	private void ChangeDirectionInner(){
		
		m_Direction= m_ReserveDirection;

		Vector3 eularAngles= m_ProjectorTransform.localEulerAngles;

		// BackToFront and RightToLeft reuse the forward UV animation with the projector turned 180
		// degrees around z; every other direction resets z to 0.
		switch( m_Direction){
		case eDirection.BackToFront:
		case eDirection.RightToLeft:
			eularAngles.z= REVERSED_ROTATION_Z;
			break;

		default:
			eularAngles.z= NORMAL_ROTATION_Z;
			break;
		}

		m_ProjectorTransform.localEulerAngles= eularAngles;
	}
}
