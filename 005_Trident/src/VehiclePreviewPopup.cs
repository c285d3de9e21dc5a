/*
 * Shows a copy of a vehicle model in a popup, playing its looped default animation, turning it
 * with drags and spinning its wheels while a running sound plays. Init, or InitWithCanvas, which
 * also stores a sorting setting that OnPreShow applies, copies the model and finds its wheel
 * children. It gives each wheel a random start angle, computes a wheel radius from their sizes,
 * hides body children named with "tr_", and places the copy under m_3dRoot. Each Update advances
 * the animation, the running-sound volume, the wheel rotation and a horizontal distance.
 * OnPostClose and Release destroy the copy and its materials, and OnDestroy also stops the sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 車両の3Dプレビューページ.
/// </summary>
public class VehiclePreviewPopup : BasePopupView
{
	/// <summary>
	/// Added to m_DistanceX once per frame, so the simulated travel rate depends on the frame rate.
	/// </summary>
	private const float	WHEEL_SPEED	= 0.15f;

	//=============================
	// SerializeField
	//=============================
	[SerializeField]
	private GameObject		m_3dRoot;			// 3Dモデルのルート
	[SerializeField]
	private DragReceiver	m_DragReceiver;		// ドラッグを受け取る部分
	[SerializeField]
	private TorokkoButton	m_ZoomBtn;			// ズームボタン

	//=============================
	// private 変数
	//=============================
	private GameObject			mVehicleModel		= null;		/// モデルデータ.
	private Transform			mVehicleTransform;
	private AnimationController	mAnimController		= null;		/// アニメーションコントローラー.
	private UnityUIAtlas		mAtlas				= null;		/// モデル表示用アルファテクスチャ.
	/// <summary>
	/// Set in Init from whether the controller has the ANIMATION_TAP_RARE_NAME clip.
	/// </summary>
	private bool            	mRareAnimExist		= false;	/// レアアニメーションの存在.
	private AnimationData   	mDefaultAnimation	= null;

	private static readonly AnimationData[] TAP_ANIMATION_DATA =
	{
		new AnimationData( ANIMATION_TAP_NAME, WrapMode.Once ),
	};
	/// <summary>
	/// Built in Awake with the two rare tap clips, each set to play once.
	/// </summary>
	private AnimationData[] TAP_RARE_ANIMATION_DATA;

	// アニメーションの名称.
	private const string ANIMATION_DEFAULT_NAME		= "run";
	private const string ANIMATION_TAP_NAME			= "dmg";
	private const string ANIMATION_TAP_RARE_NAME	= "retire1";
	private const string ANIMATION_TAP_RARE_NAME2	= "reset";

	private const float	MODEL_ROTATION_SPEED	= 0.4f;

	private const float	SCALE_CHARA_MODEL	= 150f;

	private float							m_WheelRadius;			// ホイールの半径
	private List<GameObject>				m_Wheels		= new List<GameObject>();
	private uint							m_RunningSeId;
	private float							m_DistanceX;
	private Vector2							m_PrevWheelPosition;

	void Awake( )
	{
		// Starting point for wheel travel in UpdateWheel; while m_3dRoot stays still, each frame's
		// travel equals one WHEEL_SPEED step.
		m_PrevWheelPosition	= new Vector2( m_3dRoot.transform.GetPosX() , m_3dRoot.transform.GetPosY() );

		TAP_RARE_ANIMATION_DATA = new AnimationData[]
		{
			new AnimationData( ANIMATION_TAP_RARE_NAME, WrapMode.Once ),
			new AnimationData( ANIMATION_TAP_RARE_NAME2, WrapMode.Once ),
		};
	}

	void Update()
	{
		if (mAnimController != null)
		{
			mAnimController.Update();
		}

		// 走り音を再生
		UpdateRunningSe();

		// ホイールを回転させる
		UpdateWheel();

		UpdateDistance();
	}

	void OnDestroy()
	{
		Release();

		// 走り音を止める
		if( m_RunningSeId != 0 )
		{
			SoundManager.StopSEDirect( m_RunningSeId );
			m_RunningSeId	= 0;
		}
	}

	public override void OnPreClose()
	{
	}

	public override void OnPostClose()
	{
		mAnimController = null;

		if (mVehicleModel != null)
		{
			// Destroys the material instances of the first child renderer, then the model itself.
			var renderer = mVehicleModel.GetComponentInChildren<Renderer>();
			if( renderer != null && renderer.materials != null )
			{
				foreach( var material in renderer.materials )
				{
					GameObject.DestroyImmediate(material);
				}
			}
			GameObject.DestroyImmediate(mVehicleModel);
			mVehicleModel = null;
		}
	}

	public override void OnPreShow()
	{
		base.OnPreShow();

		if (m_CanvasSetting != null)
		{
			AddCanvas(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder);
			m_CanvasSetting = null;
		}
	}

	public void Init(GameObject model, bool isApplyShader = false)
	{
		// モデル生成.
		mVehicleModel = GameObject.Instantiate(model);

		// シェーダーを差し替える
		if (isApplyShader)
		{
			ApplyShader();
		}

		// 親を設定.
		mVehicleTransform = mVehicleModel.transform;
		m_Wheels.Clear( );
		for( int i = 0; i < mVehicleTransform.childCount; i++ )
		{
			Transform	tr	= mVehicleTransform.GetChild( i );
			if( tr.gameObject.name.IndexOf( "wheel" ) >= 0 )
			{
				GameObject	objWheel	= tr.gameObject;

				// ランダムに角度を変更する
				int	iDegree	= UnityEngine.Random.Range( 0, 14 ) * 5;
				objWheel.transform.eulerAngles = new Vector3( iDegree, 0.0f, 0.0f );

				// ホイールの半径を計算する
				MeshRenderer	meshRender	= objWheel.GetComponent<MeshRenderer>();
				if( meshRender != null )
				{
					Vector3	size	= meshRender.bounds.size;
					m_WheelRadius	+= ( size.y + size.z );
				}
				m_Wheels.Add( objWheel );
			}
			if( tr.gameObject.name.IndexOf( "body" ) >= 0 )
			{
				int	iChildCount	= tr.childCount;

				// レアリティが低い線路に見える所を削除;
				for( int j = 0; j < iChildCount; j++ )
				{
					Transform	child	= tr.GetChild( j );
					string		name	= child.name;
					if( name.StartsWith( "tr_" ) )
					{
						child.gameObject.SetActive( false );
					}
				}
			}
		}

		// 半径の半分を使用する
		m_WheelRadius	/= 2 * m_Wheels.Count;

		mVehicleTransform.SetParent(m_3dRoot.transform, false);
		// The scale, position and tilt place the copy under m_3dRoot; SwitchView reapplies the
		// same rotation.
		mVehicleTransform.SetScale(SCALE_CHARA_MODEL);
		mVehicleTransform.SetPos(new Vector3(0, 0, -500));
		mVehicleTransform.SetRot( 0.0f, 90.0f, -10.0f );

		// アニメーションコントローラー生成.
		Animation animation = mVehicleModel.GetComponent<Animation>();
		mDefaultAnimation = new AnimationData(ANIMATION_DEFAULT_NAME, WrapMode.Loop);
		// The controller loops "run" as its default, and Update advances it each frame while it is
		// non-null.
		mAnimController = new AnimationController(animation, mDefaultAnimation, null);
		// レアアニメーションの存在チェック.
		mRareAnimExist = mAnimController.Exists(ANIMATION_TAP_RARE_NAME);

		// Drags rotate the copy around its vertical axis by 0.4 degrees per unit of drag value.
		m_DragReceiver.OnCustomDrag.AddListener(OnDrag);

		// フラグ設定し直し.
		SwitchView( true );
	}

	public void InitWithCanvas(GameObject model, int sortingLayer, int sortingOrder, bool isApplyShader = false)
	{
		// Read and cleared in OnPreShow, which adds a canvas with these sorting values.
		m_CanvasSetting = new CanvasSetting(sortingLayer, sortingOrder);

		Init(model, isApplyShader);
	}

	public void SetZoomBtn(bool _isZoomBtn)
	{
		m_ZoomBtn.gameObject.SetActive(_isZoomBtn);
	}

	private void ApplyShader()
	{
		var renderers = mVehicleModel.GetComponentsInChildren<Renderer>(true);

		foreach (var renderer in renderers)
		{
			foreach (var material in renderer.materials)
			{
				// シェーダーを差し替える
				material.shader = ShaderConst.GetShader(material.shader.name);
			}
		}
	}

	/// <summary>
	/// 走り音の更新
	/// </summary>
	private void UpdateRunningSe()
	{
		// 再生
		if( m_RunningSeId == 0 )
		{
			// An id of zero means no sound is playing, so a running sound is started; after that
			// only its volume changes from frame to frame.
			m_RunningSeId	= TorokkoSound.PlayRunningSe();
		}
		if( m_RunningSeId > 0 )
		{
			float		fVolume	= 0.0f;
			float		fFabs	= Mathf.Abs( m_DistanceX );
			// Travel under 0.002 mutes the sound, and anything more plays it at the master SE
			// volume; since m_DistanceX grows by 0.15 per frame, it is silent only before the
			// first step.
			if( fFabs < 0.002f )
			{
				fVolume	= 0.0f;
			}
			else
			{
				fVolume	= SoundManager.MasterVolumeSE;
			}

			SoundManager.SetVolumeSEDirect( m_RunningSeId, fVolume );
		}
	}

	/// <summary>
	/// 車輪の回転更新
	/// </summary>
	private void UpdateWheel()
	{
		Vector2	vecPos	= new Vector2( m_3dRoot.transform.GetPosX(), m_3dRoot.transform.GetPosY() );
		vecPos.x	+= m_DistanceX;
		float	fDist	= ( vecPos - m_PrevWheelPosition ).magnitude;
		// Leftward movement makes the distance negative, so the wheels turn backward.
		if( m_PrevWheelPosition.x > vecPos.x )
		{
			fDist *= -1.0f;
		}
		// Converts travel to degrees using the circumference; with radius 0.4, a distance of 0.15
		// gives 0.15 / 2.513 × 360, about 21.5 degrees per frame.
		float	fDegree	= ( fDist / ( 2.0f * Mathf.PI * m_WheelRadius ) ) * 360.0f;
		for( int i = 0; i < m_Wheels.Count; i++ )
		{
			GameObject	obj	= m_Wheels[i];
			obj.transform.Rotate( new Vector3( fDegree, 0.0f, 0.0f ) );
		}

		m_PrevWheelPosition	= vecPos;
	}

	/// <summary>
	/// 走らせる距離の更新
	/// </summary>
	private void	UpdateDistance()
	{
		m_DistanceX	+= WHEEL_SPEED;
	}

	public void Release()
	{
		// Stops and drops the controller before destroying the model, so Update stops driving it.
		if (mAnimController != null)
		{
			mAnimController.Stop();
			mAnimController = null;
		}
		if (mVehicleModel != null)
		{
			ReleaseModel(mVehicleModel);
			mVehicleModel = null;
		}
		m_Wheels.Clear( );
	}

	private void ReleaseModel(GameObject obj)
	{
		// Includes inactive children, so the materials of hidden parts such as the "tr_" objects
		// are destroyed too.
		var renderers = obj.GetComponentsInChildren<Renderer>(true);
		if (renderers != null)
		{
			foreach (var renderer in renderers)
			{
				foreach (var material in renderer.materials)
				{
					GameObject.DestroyImmediate(material);
				}
			}
		}
		GameObject.DestroyImmediate(obj);
	}

	public void OnClickCharacter()
	{
	}

	//==========================================================
	// 以下、クエスト用の追加項目
	//==========================================================
	private void SwitchView(bool is3dView)
	{
		// Reactivates the root, restores the initial rotation to undo any drag, and sets the
		// controller's default back to "run".
		m_3dRoot.SetActive(true);
		mVehicleTransform.SetRot( 0.0f, 90.0f, -10.0f );

		// アニメーションをデフォルトに戻し、アニメーションを再生する
		mAnimController.DefaultAnimation = mDefaultAnimation;
	}

	private void OnDrag(float value)
	{
		mVehicleTransform.Rotate(0, value * MODEL_ROTATION_SPEED, 0);
	}
}
