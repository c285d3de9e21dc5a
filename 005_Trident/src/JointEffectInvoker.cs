/*
 * Animates a stretched beam model from a corner of the owner team's vehicle to a corner of a
 * target, driven by a per-frame state machine. Initialize caches the transforms and renderers,
 * Start clones the materials, and Set copies timings from JointData and picks the corners. Play
 * then begins the expand, join, follow and release sequence, which UpdateEffect advances each
 * frame; ReleaseJoint starts the retraction. Beam length is carried as the destination child's
 * local X position. ChangeStatus resets the shared elapsedTime, so every state times itself from
 * zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 結合エフェクト制御クラス
/// </summary>
public class JointEffectInvoker : AbEffectInvoker {
	/// <summary>
	/// Transitions: Play goes to Waiting or Expanding, then to JointStart after startExpandingTime,
	/// then to Joint once the length reaches the target distance. ReleaseJoint goes to WaitRelease
	/// or Release, then to End when the length hits zero, and End becomes None on the next update.
	/// </summary>
	public enum eStatus {
		None = 0,      // 未始動
		Waiting,       // 待機(待機時間だけ待つ)
		Expanding,     // 指定のスケールまで広がる
		JointStart,    // 結合開始(目的のスケールに到達するまで)
		Joint,         // 結合中(相手がいなくなるまで)
		WaitRelease,   // 解放待機（待機時間だけ待つ）
		Release,       // 解除中(自分のスケールが0になるまで)
		End,           // 終了
	}

	/// <summary>
	/// Fluent settings holder: each setter stores one value and returns the same builder, so calls
	/// can be chained.
	/// </summary>
	public class JointBuilder : AbEffectInvoker.Builder {
		public Action OnJointListener{ get; private set; }
		public Action OnReleaseStartListener { get; private set; }
		public BattleTeam Target { get; private set; }
		public BattleTeam OwnTeam { get; private set; }
		public float ExpandTime { get; private set; }
		public float  ReleaseTime { get; private set;}
		public float NormalScale { get; private set; }
		public float StartScale { get; private set; }
		public float ExpandingScale { get; private set; }
		public float StartExpandingTime { get; private set; }
		public bool IsTiling { get; private set; }
		public Vector3 TargetOffset { get; private set; }
		public BattleHitArea HitArea { get; private set; }

		public JointBuilder SetTarget( BattleTeam target ) {
			this.Target = target;
			return this;
		}
		public JointBuilder SetOwnTeam( BattleTeam ownTeam ) {
			this.OwnTeam = ownTeam;
			return this;
		}
		public JointBuilder SetJointListener( Action jointListener ) {
			this.OnJointListener = jointListener;
			return this;
		}
		public JointBuilder SetReleaseStartListener( Action releaseStartListener ) {
			this.OnReleaseStartListener = releaseStartListener;
			return this;
		}
		public JointBuilder SetExpandTime( float expandTime ) {
			this.ExpandTime = expandTime;
			return this;
		}
		public JointBuilder SetReleaseTime( float releaseTime ) {
			this.ReleaseTime = releaseTime;
			return this;
		}
		public JointBuilder SetNormalScale( float normalScale ) {
			this.NormalScale = normalScale;
			return this;
		}
		public JointBuilder SetStartScale( float startScale ) {
			this.StartScale = startScale;
			return this;
		}
		public JointBuilder SetExpandingScale( float expandingScale ) {
			this.ExpandingScale = expandingScale;
			return this;
		}
		public JointBuilder SetStartExpandingTime( float startExpandingTime ) {
			this.StartExpandingTime = startExpandingTime;
			return this;
		}
		public JointBuilder SetTargetOffset( Vector3 offset ) {
			this.TargetOffset = offset;
			return this;
		}
		public JointBuilder SetTiling( bool isTiling ) {
			this.IsTiling = isTiling;
			return this;
		}
		public JointBuilder SetHitArea( BattleHitArea hitArea ) {
			this.HitArea = hitArea;
			return this;
		}
		/// <summary>
		/// Returns all thirteen properties to null, zero or false after the base values are
		/// cleared.
		/// </summary>
		public override void Clear() {
			base.Clear();

			this.Target = null;
			this.OwnTeam = null;
			this.OnJointListener = null;
			this.OnReleaseStartListener = null;
			this.ExpandTime = 0f;
			this.ReleaseTime = 0f;
			this.NormalScale = 0f;
			this.StartScale = 0f;
			this.ExpandingScale = 0f;
			this.StartExpandingTime = 0f;
			this.TargetOffset = Vector3.zero;
			this.IsTiling = false;
			this.HitArea = null;
		}
	}

	/// <summary>
	/// Timing and shape settings read by Set. ExpandSecond and ReleaseSecond are durations, even
	/// though the constructor parameters are named as speeds.
	/// </summary>
	public class JointData {
		public JointData(float expandSpeed,float releaseSpeed,float startScale,float startExpandingTime,float expandingScale,float normalScale,bool isTiling,Vector3 offset,BattleHitArea hitArea){
			this.ExpandSecond  = expandSpeed;
			this.ReleaseSecond = releaseSpeed;

			this.StartScale  = startScale;
			this.StartExpandingTime = startExpandingTime;
			this.ExpandingScale = expandingScale;
			this.NormalScale = normalScale;

			this.TargetOffset = offset;

			this.IsTiling = isTiling;
			this.TargetHitArea = hitArea;
		}

		public float ExpandSecond{ get; private set; }
		public float ReleaseSecond{ get; private set; }
		public float StartScale{ get; private set; }
		public float StartExpandingTime{ get; private set; }
		public float ExpandingScale{ get; private set; }
		public float NormalScale{ get; private set; }
		public bool IsTiling{ get; private set; }
		public Vector3 TargetOffset{ get; private set; }
		public BattleHitArea TargetHitArea{ get; private set; }
	}

	/// <summary>
	/// Smallest per-axis size of the beam's box in CheckTransparent, so an axis-aligned beam still
	/// has thickness on every axis.
	/// </summary>
	private const float MIN_BOUNDS_SIZE = 0.2f;

	/// <summary>
	/// Main texture offsets chosen per frame by UpdateTransparentTexture: the texture shifts by
	/// -0.5 in V while another team's box overlaps the beam.
	/// </summary>
	private readonly static Vector2 TRANSPAREMT_TEXTURE_OFFSET = new Vector2( 0f,-0.5f);
	private readonly static Vector2 NOT_TRANSPARENT_TEXTURE_OFFSET = new Vector2( 0f, 0f );

	/// <summary>
	/// These hidden serialized fields are filled by Initialize and kept with the object.
	/// </summary>
	[SerializeField,HideInInspector]
	private Transform destinationTrans;
	[SerializeField,HideInInspector]
	private SkinnedMeshRenderer[] renderers;
	[SerializeField,HideInInspector]
	private Transform myTrans;
	[SerializeField,HideInInspector]
	private string tilingTargetMaterialName;
	/// <summary>
	/// Initial local X of the destination child, or 1 if that was zero. It divides the length when
	/// tiling, so the texture repeats once per original length.
	/// </summary>
	[SerializeField,HideInInspector]
	private float defaultLength;

	public Transform DestinationObject { get { return destinationTrans; } }
	public Transform Target { get { return target; } }
	public Vector3 SourceOffset { get { return myOffset; } }
	public Vector3 DestOffset { get { return targetOffset; } }
	public BattleTeam TargetTeam { get; private set; }

	public eStatus Status{ get { return status; } }

	/// <summary>
	/// Owned copy of the delay callbacks, ticked with speed-scaled time in UpdateEffect.
	/// </summary>
	private List<DelayListener> onDelayListenerList = new List<DelayListener>();
	/// <summary>
	/// Defaults only; Set overwrites these timing and scale values.
	/// </summary>
	private float expandSecond = 0.03375f;
	private float releaseSecond = 0.15f;
	private float startExpandingTime = 0.2f;
	private float expandingScale = 2f;
	private float normalScale = 1f;

	private Transform target;
	private ulong targetTeamId;
	private Transform myOwner;
	private ulong ownerTeamId;

	private eStatus status;
	private float delay;
	private float elapsedTime;

	private Action onJointListener;
	private Action onReleaseStartListener;
	private Action onPlayListener;

	private Vector3 targetOffset;
	private Vector3 myOffset;

	/// <summary>
	/// Length removed per second during Release. It is captured when release begins, as the current
	/// length times 1/releaseSecond, so at scale 1 the beam retracts in about releaseSecond.
	/// </summary>
	private float releaseSpeed;
	/// <summary>
	/// Multiplies frame time for all state timing and the release step, and is passed on to the UV
	/// animation controllers.
	/// </summary>
	private float speedRate = 1f;

	/// <summary>
	/// Corner offsets from Vehicle.GetCorners, cached in Set and indexed 0 to 3 in
	/// CalculateTargetPosition.
	/// </summary>
	private Vector3[] ownerCorners;
	private Vector3[] targetCorners;
	/// <summary>
	/// Extra push applied to the chosen target corner, away from the vehicle's origin on each axis.
	/// </summary>
	private Vector3 targetCorneroffset;

	/// <summary>
	/// Per-effect material copies created in Start and destroyed in OnDestroy.
	/// </summary>
	private Material[] materials;

	private BattleHitArea hitArea;
	private float expandSpeedPerSecond;
	private float releaseSpeedPerSecond;

	/// <summary>
	/// Expanding always grows from zero scale; JointData.StartScale is not read.
	/// </summary>
	private const float startScale = 0f;

	private float waitReleaseTime; 

	private bool isTiling = false;
	private Material tilingTargetMaterial;

	/// <summary>
	/// マテリアルの初期化.
	/// </summary>
	private void Start() {
		// Clones every material on the cached renderers and swaps in the shader ShaderConst
		// returns for the same name. Later offset and tiling edits then change only these copies.
		List<Material> materialList = new List<Material>();
		for( int i = 0, iMax = renderers.Length; i < iMax; ++i ) {
			Material[] materials = renderers[i].materials;
			for( int j = 0, jMax = materials.Length; j < jMax; ++j ) {
				Material instanceMaterial = new Material(materials[j]);
				string shaderName = instanceMaterial.shader.name;
				instanceMaterial.shader = ShaderConst.GetShader(shaderName);
				materials[j] = instanceMaterial;
				materialList.Add(instanceMaterial);
			}
			renderers[i].materials = materials;
		}
		this.materials = materialList.ToArray();

		// The tiling material is looked up only here, so Set must already have made isTiling true
		// before Start runs. Otherwise SetLength never rescales the texture. The first material
		// whose name starts with the given name wins.
		this.tilingTargetMaterial = null;
		if( isTiling && !string.IsNullOrEmpty( tilingTargetMaterialName ) ) {
			for( int i = 0, iMax = this.materials.Length; i < iMax; ++i ) {
				Material material = this.materials[i];
				if( material.name.StartsWith( tilingTargetMaterialName ) ) {
					tilingTargetMaterial = material;
					break;
				}
			}
		}
	}
	private void OnDestroy() {
		// Base cleanup runs first, then the materials this component created are destroyed.
		OnDestroyEffect();
		if( materials != null ) {
			for( int i = 0, count = materials.Length; i < count; ++i ) {
				GameObject.Destroy( materials[i] );
				materials[i] = null;
			}
			materials = null;
		}
	}

	/// <summary>
	/// UpdateEffect
	/// </summary>
	public override void UpdateEffect() {
		// Frame time is scaled by speedRate, and elapsedTime counts from the last ChangeStatus.
		float deltaTime = TimeManager.deltaTime*speedRate;
		this.elapsedTime += deltaTime;
		switch( status ) {
		case eStatus.Waiting:
			if( elapsedTime >= delay ) {
				SetStartAnimation();
			}
			break;
		case eStatus.Expanding:
			UpdateExpandAnimation();
			break;
		case eStatus.JointStart:
			UpadteJointStartAnimation();
			UpdateTransparentTexture();
			break;
		case eStatus.Joint:
			UpdateJointAnimation();
			UpdateTransparentTexture();
			break;
		case eStatus.WaitRelease:
			// After the release starts, this frame still runs UpdateJointAnimation, so the beam
			// stays attached until Release takes over on the next update.
			if( elapsedTime >= waitReleaseTime ) {
				if( this.onReleaseStartListener != null ) {
					this.onReleaseStartListener();
				}
				releaseSpeed = destinationTrans.GetPosX() * releaseSpeedPerSecond;
				ChangeStatus(eStatus.Release);
			}
			UpdateJointAnimation();
			UpdateTransparentTexture();
			break;
		case eStatus.Release:
			UpdateReleaseAnimation();
			UpdateTransparentTexture();
			break;
		case eStatus.End:
			ChangeStatus(eStatus.None);
			break;
		default:
			break;
		}

		// Walks backwards so RemoveAt does not skip the next entry. A callback fires once, in the
		// frame its DelayTime returns true.
		for( int i = onDelayListenerList.Count - 1; i >= 0; --i ) {
			if( onDelayListenerList[i].DelayTime( deltaTime ) ) { 
				onDelayListenerList[i].onDelayListener();
				onDelayListenerList.RemoveAt(i);
			}
		}
	}

	private void UpdateReleaseAnimation() {
		UpdateTransform();

		myTrans.position = myOwner.position + myOffset;

		// Scale moves from normalScale toward expandingScale over releaseSecond; Mathf.Lerp
		// clamps, so it holds at expandingScale afterwards.
		float scale = Mathf.Lerp(normalScale, expandingScale, elapsedTime / releaseSecond);
		// Recovers the unscaled length from local X times own scale, shortens it, then divides by
		// the new scale, because the destination sits in this scaled space.
		float length = destinationTrans.GetPosX() * myTrans.GetScaleX();

		length -= releaseSpeed * TimeManager.deltaTime*speedRate;

		myTrans.SetScale( scale );
		destinationTrans.SetScale( 1/(scale*scale) );
		SetLength( length / scale );

		// Ends once the destination X reaches zero or below: the renderers are hidden and the base
		// end listener receives this invoker.
		if( destinationTrans.GetPosX() <= 0f ) {
			ChangeStatus(eStatus.End);
			SetVisible(false);
			if( this.mOnEndListener != null ) {
				this.mOnEndListener( this );
			}
		}
	}

	private void UpdateExpandAnimation() {
		UpdateTransform();

		myTrans.position = myOwner.position + myOffset;

		float scale;
		// Scale grows linearly from 0: with startExpandingTime 0.2 and expandingScale 2, it is 1
		// at 0.1 s. Once the time has passed, the state becomes JointStart with the scale at its
		// peak.
		if( elapsedTime >= startExpandingTime ) {
			scale = expandingScale;
			ChangeStatus(eStatus.JointStart);
		} else {
			scale = Mathf.Lerp(startScale, expandingScale, elapsedTime/startExpandingTime);
		}
		myTrans.SetScale( scale );
	}

	private void UpadteJointStartAnimation() {
		UpdateTransform();

		Vector3 target = this.target.position + targetOffset;
		myTrans.position = myOwner.position + myOffset;

		Vector3 from = myTrans.position;
		Vector3 To = target - from;
		float distance = To.magnitude;

		float length = destinationTrans.GetPosX() * myTrans.GetScaleX();
		// Each frame adds distance × (1/expandSecond) × scaled delta. With expandSecond 0.03375 at
		// 60 fps, that is about 0.49 of the distance per frame, so the beam arrives on the third
		// frame.
		length += distance*expandSpeedPerSecond*speedRate*TimeManager.deltaTime;

		float scale = Mathf.Lerp(expandingScale, normalScale, elapsedTime/expandSecond);
		// The beam is clamped to the exact distance on arrival, and the scale snaps to
		// normalScale.
		if( length >= distance ) {
			ChangeStatus(eStatus.Joint);
			length = distance;
			scale = normalScale;
		}
		myTrans.forward = To.normalized;
		myTrans.SetScale( scale );
		destinationTrans.SetScale( 1/(scale*scale) );
		SetLength( length / scale );

		// Status is Joint only on the arrival frame here, because later frames run
		// UpdateJointAnimation, so the joint listener fires once.
		if( this.status == eStatus.Joint && onJointListener != null ) {
			onJointListener();
		}
	}
	
	private void SetLength(float length){
		// Beam length is the destination child's local X. With tiling, the texture X scale becomes
		// length/defaultLength: length 5 and defaultLength 2 give 2.5 repeats.
		destinationTrans.SetPosX( length );
		if( isTiling && tilingTargetMaterial != null ) {
			Vector2 scale = tilingTargetMaterial.mainTextureScale;
			scale.x = length/defaultLength;
			tilingTargetMaterial.mainTextureScale = scale;
		}
	}

	private void UpdateJointAnimation() {
		UpdateTransform();

		// Re-aims at both moving ends every frame and keeps the scale from JointStart, dividing
		// the distance by normalScale to match it.
		Vector3 target = this.target.position + targetOffset;
		myTrans.position = myOwner.position + myOffset;

		Vector3 from = myTrans.position;
		Vector3 To = target - from;
		float distance = To.magnitude;

		myTrans.forward = To.normalized;

		SetLength( distance / normalScale );
	}

	/// <summary>
	/// アニメーションの再生を開始する
	/// </summary>
	public override void Play(float delay = 0f, bool delayIgnoreSlow = false, float animStartTimeRate = float.NegativeInfinity ) {
		// A positive delay waits in Waiting until the speed-scaled elapsedTime reaches it; zero or
		// less starts at once.
		this.delay = delay;
		if( this.delay > 0f ) {
			ChangeStatus(eStatus.Waiting);
		} else {
			SetStartAnimation();
		}
	}

	private void SetStartAnimation() {
		ChangeStatus(eStatus.Expanding);
		if( this.onPlayListener != null ) {
			this.onPlayListener();
		}

		SetVisible(true);

		// Collapses the beam, the destination and own scale to zero before Expanding grows them.
		SetLength( 0f );
		destinationTrans.SetScale( 0f );
		myTrans.SetScale( 0f );
	}

	public override void SetSpeed( float speed ) {
		this.speedRate = speed;
		// Forwarded only when SetUvAnimation has collected controllers.
		if( m_UvAnimControllers != null ) {
			for( int i = 0; i < m_UvAnimControllers.Length; ++i ) {
				m_UvAnimControllers[i].SetSpeed( speedRate );
			}
		}
	}

	public override void SetUvAnimation( bool isUvAnimation ) {
		// Passing false drops the controllers, so later SetSpeed calls no longer reach them.
		if( !isUvAnimation ) {
			this.m_UvAnimControllers = null;
			return;
		}
		// Includes inactive children. Each controller loads its parameters, then takes the current
		// speedRate.
		this.m_UvAnimControllers = GetComponentsInChildren<UVAnimController>( true );
		if( m_UvAnimControllers != null ) {
			for( int i = 0; i < m_UvAnimControllers.Length; ++i ) {
				m_UvAnimControllers[i].LoadParameter();
				m_UvAnimControllers[i].SetSpeed( speedRate );
			}
		}
	}

	public override void SetOnPlayListener( Action onPlayListener ) {
		this.onPlayListener = onPlayListener;
	}

	public override void SetOnDelayListenerList( List<DelayListener> onDelayListenerList ) {
		// Copying into the owned list means the RemoveAt calls in UpdateEffect leave the caller's
		// list unchanged.
		this.onDelayListenerList.Clear();

		// 苦肉の策.
		for( int i=0; i<onDelayListenerList.Count; ++i ) {
			this.onDelayListenerList.Add( onDelayListenerList[i] );
		}
	} 

	public void SetOnJointListener( Action onJointListener ) {
		this.onJointListener = onJointListener;
	}

	public void SetOnReleaseStartListener( Action onReleaseStartListener ) {
		this.onReleaseStartListener = onReleaseStartListener;
	}

	public void Set( BattleTeam target, BattleTeam owner, JointData data ) {
		this.myOwner = owner.CachedTransform;
		this.ownerCorners = owner.Vehicle.GetCorners();
		this.ownerTeamId = owner.TeamId;
		// With no target, the beam joins the owner team to itself.
		this.TargetTeam = target ?? owner;
		this.targetTeamId = this.TargetTeam.TeamId;
		this.hitArea = data.TargetHitArea;
		this.targetCorners = TargetTeam.Vehicle.GetCorners();

		this.expandSecond = data.ExpandSecond;
		// Durations are turned into rates: ExpandSecond 0.05 gives 20 per second.
		this.expandSpeedPerSecond = 1f / expandSecond;
		this.releaseSecond = data.ReleaseSecond;
		this.releaseSpeedPerSecond = 1f / releaseSecond;
		this.normalScale = data.NormalScale;
		this.expandingScale = data.ExpandingScale;
		this.expandSecond = data.ExpandSecond;
		this.startExpandingTime = data.StartExpandingTime;
		this.isTiling = data.IsTiling;
		this.targetCorneroffset = data.TargetOffset;

		// A hit area takes priority as the aim point; otherwise the team transform is used.
		if( this.hitArea != null ) {
			CalculateTargetPosition( hitArea.CachedTransform );
		} else {
			ChangeTarget();
		}

		// Keeps the renderers hidden while a delay from an earlier Play is still pending.
		if( elapsedTime < delay ) {
			SetVisible(false);
		}
	}

	/// <summary>
	/// Re-aims at the target team's own transform, which drops any hit area aim point.
	/// </summary>
	public void ChangeTarget() {
		CalculateTargetPosition(TargetTeam.CachedTransform);
	}

	private void CalculateTargetPosition( Transform targetTransform ) {
		this.target = targetTransform;

		// Picks an owner corner and a target corner by which side each lies on in world Z and X.
		// For example, an owner with greater Z and equal or greater X uses owner corner 2 and
		// target corner 1.
		if( myOwner.GetWorldPosZ() > target.GetWorldPosZ() ) {
			if( myOwner.GetWorldPosX() >= target.GetWorldPosX() ) {
				myOffset = ownerCorners[2];
				targetOffset = targetCorners[1];
			} else {
				myOffset = ownerCorners[0];
				targetOffset = targetCorners[3];
			}
		} else {
			if( myOwner.GetWorldPosX() >= target.GetWorldPosX() ) {
				myOffset = ownerCorners[3];
				targetOffset = targetCorners[0];
			} else {
				myOffset = ownerCorners[1];
				targetOffset = targetCorners[2];
			}
		}
		// Pushes each component outward by its own sign: (1.2, 0.5, -0.8) with offset (0.1, 0,
		// 0.2) becomes (1.3, 0.5, -1.0). Mathf.Sign(0) is 1, so a zero component moves positive.
		targetOffset.x += Mathf.Sign( targetOffset.x ) * targetCorneroffset.x;
		targetOffset.y += Mathf.Sign( targetOffset.y ) * targetCorneroffset.y;
		targetOffset.z += Mathf.Sign( targetOffset.z ) * targetCorneroffset.z;
	}

	/// <summary>
	/// Must run before Start and Set, because both rely on the renderers and the destination
	/// transform found here.
	/// </summary>
	public void Initialize(string destinationObjectName,string tilingTargetMaterialName){
		myTrans = transform;

		destinationTrans = myTrans.FindChildByName(destinationObjectName);

		// A zero default length falls back to 1, so the tiling division in SetLength never divides
		// by zero.
		defaultLength = destinationTrans.localPosition.x;
		if( Mathf.Approximately( defaultLength, 0f ) ) {
			this.defaultLength = 1f;
		}

		renderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);

		this.tilingTargetMaterialName = tilingTargetMaterialName;

		for( int i = 0; i < renderers.Length; i++ ) {
			// Fixes each renderer's local bounds to a 50-unit cube around its origin.
			renderers[i].localBounds = new Bounds( Vector3.zero, Vector3.one * 50f );
		}
	}

	public void ReleaseJoint(float delay = 0f) {
		waitReleaseTime = delay;
		// A delay of zero or less starts the release at once; otherwise UpdateEffect waits for
		// waitReleaseTime in WaitRelease.
		if( waitReleaseTime <= 0f ) {
			if( this.onReleaseStartListener != null ) {
				this.onReleaseStartListener();
			}
			releaseSpeed = destinationTrans.GetPosX() * releaseSpeedPerSecond;
			ChangeStatus(eStatus.Release);
		} else {
			ChangeStatus(eStatus.WaitRelease);
		}
	}

	private void ChangeStatus(eStatus status) {
		this.status = status;
		// Resetting the timer lets every state measure its duration from its own start.
		this.elapsedTime = 0f;
	}

	private void UpdateTransparentTexture() {
		Vector2 offset = CheckTransparent() ? TRANSPAREMT_TEXTURE_OFFSET : NOT_TRANSPARENT_TEXTURE_OFFSET;
		for( int i = 0; i < materials.Length; ++i ) {
			materials[i].mainTextureOffset = offset;
		}
	}

	/// <summary>
	/// Builds a box between the beam start (myTrans) and end (destination) and tests it against
	/// every team except the owner and the target. A team's box is centred on its position with
	/// size corners[1]×2. X and Y must overlap, while on Z only the team's centre must fall inside
	/// the beam's range. The first hit returns true.
	/// </summary>
	private bool CheckTransparent() {
		var teams = SingletonMonoBehaviour<BattleManager>.Instance.teamList;
		Vector3 destPos = this.myTrans.position;
		Vector3 sourePos = destinationTrans.position;
		Vector3 offset = destPos - sourePos;

		var bounds = new Bounds(
			( 0.5f * ( destPos + sourePos ) ),
			new Vector3(
				Mathf.Max( Mathf.Abs( offset.x ), MIN_BOUNDS_SIZE ),
				Mathf.Max( Mathf.Abs( offset.y ), MIN_BOUNDS_SIZE ),
				Mathf.Max( Mathf.Abs( offset.z ), MIN_BOUNDS_SIZE )
			)
		);
		for( int i = 0, iMax = teams.Count; i < iMax; ++i ) {
			BattleTeam team = teams[i];
			if( team.TeamId == this.targetTeamId || team.TeamId == this.ownerTeamId ) {
				continue;
			}
			var corners = team.Vehicle.GetCorners();
			var checkBounds = new Bounds( team.CachedTransform.position, corners[1] * 2f );
			if( checkBounds.max.x < bounds.min.x || checkBounds.min.x > bounds.max.x ) {continue; }
			if( bounds.min.z > checkBounds.center.z || bounds.max.z < checkBounds.center.z ) { continue; }
			if( checkBounds.max.y < bounds.min.y || checkBounds.min.y > bounds.max.y ) { continue; }

			return true;
		}
		return false;
	}

	public override void SetVisible( bool isVisible ) {
		// Toggles every cached skinned renderer; materials and state are unchanged.
		for( int i = 0, count = renderers.Length; i < count; ++i ) {
			renderers[i].enabled = isVisible;
		}
	}
}
