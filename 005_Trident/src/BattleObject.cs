/*
 * Base behaviour for battle objects that loads a model, prepares its materials and animation, and
 * manages visibility. InitObject starts one coroutine that runs OnResourceLoad, then
 * OnModelCreated and PrepareAnimation only if a model was produced, then OnInit. After those steps
 * it sets Idle and fires the created callback. Loaded assets come back through OnPostResourceLoad,
 * which instantiates the model and records each material with its original color and outline
 * settings in two lists that share one index. Per frame, UpdateObject hides renderers that are
 * beyond the camera's X range and advances animation. DeleteObject stops any running step and
 * releases the model, and OnDestroy destroys the material copies.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Battleで使用されるオブジェクトの基底クラス
/// </summary>
public abstract class BattleObject : MonoBehaviour
{
	/// <summary>
	/// Called with the object once InitObjectCoroutine has reached Idle.
	/// </summary>
	public delegate void OnObjectCreated( BattleObject instance );

	public enum eState
	{
		Init,
		Idle,
		End
	}

	//================================
	/// field
	[SerializeField]
	protected Transform	m_Root3D;

	/// <summary>
	/// Set to Init in Awake and to Idle only after every init step finishes. DeleteObject sets End,
	/// even when it interrupts initialization.
	/// </summary>
	[SerializeField]
	protected eState	m_State = eState.Init;

	protected GameObject		mModel;
	protected ResourceObj		mResource;
	/// <summary>
	/// When non-empty, it is released through TorokkoResource and then cleared, in OnReleaseModel
	/// or OnDestroy, so the same name is not released twice by this object.
	/// </summary>
	protected string			mLoadAssetBundleName;
	protected Renderer[]		mRendererArray;

	/// <summary>
	/// Remembers the material's original _Color so it can be restored later; materials without that
	/// property ignore both SetColor and ResetColor.
	/// </summary>
	protected class MaterialInfo
	{
		private Material m_Material;
		private Boolean m_HaveColorProperty;
		private Color m_OriginalColor;

		public MaterialInfo(Material material)
		{
			m_Material = material;
			m_HaveColorProperty = m_Material.HasProperty("_Color");
			if (m_HaveColorProperty)
			{
				m_OriginalColor = m_Material.color;
			}
		}

		public Material material
		{
			get { return m_Material; }
		}

		public void SetColor(Color color)
		{
			if (m_HaveColorProperty)
			{
				m_Material.color = color;
			}
		}

		public void ResetColor()
		{
			if (m_HaveColorProperty)
			{
				m_Material.color = m_OriginalColor;
			}
		}
	}

	/// <summary>
	/// Snapshot of a shader and its outline width, depth and color. When reading, missing
	/// properties become 0 or black, and when writing back, properties the target material lacks
	/// are skipped.
	/// </summary>
	protected class OutlineData
	{
		private Int32 m_WidthId;
		private Int32 m_DepthId;
		private Int32 m_ColorId;

		public OutlineData(Material material)
			: this()
		{
			Shader = material.shader;
			Width = material.HasProperty(m_WidthId) ? material.GetFloat(m_WidthId) : 0;
			Depth = material.HasProperty(m_DepthId) ? material.GetFloat(m_DepthId) : 0;
			Color = material.HasProperty(m_ColorId) ? material.GetColor(m_ColorId) : Color.black;
		}

		public OutlineData(Shader shader, Single width, Single depth, Color color)
			: this()
		{
			Shader = shader;
			Width = width;
			Depth = depth;
			Color = color;
		}

		/// <summary>
		/// Resolves the three shader property IDs that both public constructors rely on before they
		/// read or write values.
		/// </summary>
		private OutlineData()
		{
			m_WidthId = ShaderConst.GetPropertyID(ShaderConst.OUTLINE_WIDTH_NAME);
			m_DepthId = ShaderConst.GetPropertyID(ShaderConst.OUTLINE_DEPTH_NAME);
			m_ColorId = ShaderConst.GetPropertyID(ShaderConst.OUTLINE_COLOR_NAME);
		}

		public Shader Shader
		{
			get; private set;
		}

		public Single Width
		{
			get; private set;
		}

		public Single Depth
		{
			get; private set;
		}

		public Color Color
		{
			get; private set;
		}

		public void SetWidth(Material material)
		{
			if (!material.HasProperty(m_WidthId)) return;
			material.SetFloat(m_WidthId, Width);
		}

		public void SetDepth(Material material)
		{
			if (!material.HasProperty(m_DepthId)) return;
			material.SetFloat(m_DepthId, Depth);
		}

		public void SetShader(Material material)
		{
			material.shader = Shader;
		}

		public void SetColor(Material material)
		{
			if (!material.HasProperty(m_ColorId)) return;
			material.SetColor(m_ColorId, Color);
		}
	}

	private	OutlineData		mInvisibleOutlineData;
	/// <summary>
	/// Filled in the same loop as mMaterialList, so entry i describes material i. MakeInvisible
	/// depends on that pairing to restore outlines.
	/// </summary>
	private	List<OutlineData> mOriginalOutlineList = new List<OutlineData>();

	private	OnObjectCreated	mOnObjectCreated = null;

	/// <summary>
	/// Holds the bounds size of the renderer with the widest X. It feeds the off-screen test and
	/// the shadow size.
	/// </summary>
	private Vector3 mSize;

	/// <summary>
	/// 画面外判定
	/// ここをtrueにするとRendererをDiableにする
	/// 派生クラスで必要に応じて判定してください
	/// </summary>
	public Boolean IsOutside = false;

	protected Boolean mIsInvisible = false;

	protected Transform mCachedTransform;

	[SerializeField]
	protected Projector m_ShadowProjector;

	//================================
	/// property
	public Boolean IsReady { get { return m_State == eState.Idle; } }
	public Transform CachedTransform { get { return this.mCachedTransform; } }
	/// <summary>
	/// Extra margin, in world units, added to each side of the model before it counts as
	/// off-screen.
	/// </summary>
	protected virtual Single InvisibleOffset { get { return 10; } }

	/// <summary>
	/// When non-null, this shader is given to every loaded material in place of the ShaderConst
	/// lookup by name.
	/// </summary>
	protected virtual Shader ForceShader { get { return null; } }

	/// <summary>
	/// 描画可否を取得
	/// </summary>
	/// <returns></returns>
	protected virtual Boolean IsRendererEnable()
	{
		return !IsOutside && !mIsInvisible;
	}

	//================================
	/// Unityコールバック
	protected virtual void OnAwake()
	{
	}

	private void Awake()
	{
		m_State = eState.Init;
		// Cached before OnAwake so overrides can already use mCachedTransform.
		mCachedTransform = this.transform;
		OnAwake();
	}

	protected virtual void OnDestroy()
	{
		mModel = null;
		mResource = null;
		mRendererArray = null;
		mOnObjectCreated = null;

		// AssetBundleのキー名が空でない場合は解放する
		if ( !string.IsNullOrEmpty( mLoadAssetBundleName ) )
		{
			TorokkoResource.Release( mLoadAssetBundleName );
			mLoadAssetBundleName = null;
		}

        // These are the per-renderer material copies gathered in OnPostResourceLoad; reading
        // renderer.materials creates instances that are not destroyed along with the object.
        int materialCount = mMaterialList.Count;
		for (int i = 0; i < materialCount; i++)
		{
			Destroy(mMaterialList[i].material);
		}
		mMaterialList.Clear();
	}
	//================================

	/// <summary>
	/// Object初期化開始
	/// </summary>
	public void InitObject()
	{
		// Makes a second call during initialization do nothing. The handle is cleared at the end,
		// so a later call runs the whole pipeline again.
		if (mInitCoroutine != null) return;
		mInitCoroutine = StartCoroutine(InitObjectCoroutine());
	}
	private Coroutine mInitCoroutine = null;
	protected IEnumerator InitObjectCoroutine()
	{
		//　オブジェクトの初期化
		mOnResourceLoadCoroutine = StartCoroutine(OnResourceLoad());
		yield return mOnResourceLoadCoroutine;
		mOnResourceLoadCoroutine = null;
		// In this class mModel is only set by OnPostResourceLoad, so a load that never reaches it
		// skips model setup and PrepareAnimation.
		if (null != mModel)
		{
			//　Model初期化
			mOnModelCreatedCoroutine = StartCoroutine(OnModelCreated());
			yield return mOnModelCreatedCoroutine;
			mOnModelCreatedCoroutine = null;

			PrepareAnimation();
		}
		transform.SetLayer("3D");
		transform.SetRotY(0);

		mOnInitCoroutine = StartCoroutine(OnInit());
		yield return mOnInitCoroutine;
		mOnInitCoroutine = null;

		m_State = eState.Idle;

		if (mOnObjectCreated != null)
		{
			mOnObjectCreated(this);
		}
		mInitCoroutine = null;
	}

	/// <summary>
	/// リソースのid取得
	/// ロードしないならこの子クラスを派生してreturn値を0にしてください
	/// </summary>
	/// <returns>リソースのID</returns>
	protected virtual UInt32 GetResourceId()
	{
		return 0;
	}

	/// <summary>
	/// 使用するResourceのロード処理を返してください
	/// </summary>
	/// <returns></returns>
	protected virtual IEnumerator GetResourceLoadMethod()
	{
		return null;
	}
	/// <summary>
	/// Resource取得
	/// </summary>
	/// <returns></returns>
	protected virtual IEnumerator OnResourceLoad()
	{
		//　モデルリソースの読み込み

		uint resId = GetResourceId();
		// A resource ID of 0 means there is nothing to load.
		if (resId == 0)
		{
			yield break;
		}
		//　オブジェクトIDと一致するリソースIDを取得

		if (null == mResource ||
			mResource.GetResourceID() != resId)
		{
			//　リソースIDが違う場合は読み込みしなおす
			IEnumerator method = GetResourceLoadMethod();
			if (method == null)
			{
				yield break;
			}
			// The handle is kept so DeleteObject can stop the loader mid-way.
			mResourceLoadCoroutine = StartCoroutine(method);
			yield return mResourceLoadCoroutine;
			mResourceLoadCoroutine = null;
		}
	}

	/// <summary>
	/// ResourceをモデルのGameObject化
	/// </summary>
	/// <param name="res"></param>
	/// <returns></returns>
	protected virtual UnityEngine.Object GetModelFromResource(ResourceObj res)
	{
		return res.GetRes(0) as UnityEngine.Object;
	}

	/// <summary>
	/// Replaces any existing model and parents the copy under m_Root3D when set, otherwise under
	/// this object, keeping its local transform values.
	/// </summary>
	protected void OnPostResourceLoad(GameObject asset)
	{
		//　モデルを取得する
		if (null != mModel)
		{
			DestroyImmediate(mModel);
		}
		mModel = Instantiate(asset);
		if (null != m_Root3D)
		{
			mModel.transform.SetParent(m_Root3D, false);
		}
		else
		{
			mModel.transform.SetParent(mCachedTransform, false);
		}
		mSize = Vector3.zero;
		
		//　オブジェクトのレンダラーを取得する
		mRendererArray = mModel.GetComponentsInChildren<Renderer>(true);
		if (null != mRendererArray)
		{
			// Material copies from the previous model are destroyed before the lists are rebuilt,
			// so the lists only describe the current model.
			int materialCount = mMaterialList.Count;
			for (int i = 0; i < materialCount; i++)
			{
				Destroy(mMaterialList[i].material);
			}
			mMaterialList.Clear();
			mOriginalOutlineList.Clear();
			for (int r = 0; r < mRendererArray.Length; r++)
			{
				var renderer = mRendererArray[r];

				for (int m = 0; m < renderer.materials.Length; m++)
				{
					Material material = renderer.materials[m];
					Shader shader = ForceShader ?? ShaderConst.GetShader(material.shader.name);
					material.shader = shader;
					mMaterialList.Add(new MaterialInfo(material));
					mOriginalOutlineList.Add(new OutlineData(material));
				}

				Vector3 rendererSize = renderer.bounds.size;
				// The whole size vector is taken from the widest renderer, not a maximum per axis.
				// Sizes (1, 2, 3) then (2, 1, 1) leave mSize at (2, 1, 1).
				if (rendererSize.x > mSize.x)
				{
					mSize = rendererSize;
				}

				OnGetRenderer(renderer);
			}

			if (m_ShadowProjector != null)
			{
				// Example: a model with bounds depth 4 gets a shadow projector size of 3.
				m_ShadowProjector.orthographicSize = mSize.z * 0.75f;
			}
		}
	}

	protected void OnPostResourceLoad(ResourceObj asset)
	{
		// Takes over the new resource and releases the old one first. A null asset leaves no
		// resource and keeps the current model.
		if (mResource != null)
		{
			mResource.Release();
		}
		mResource = asset;

		if (mResource == null)
		{
			return;
		}

		OnPostResourceLoad( GetModelFromResource( mResource ) as GameObject );

	}

	protected virtual void OnGetRenderer(Renderer renderer)
	{

	}

	/// <summary>
	/// With isMeshRenderer false, it swaps every material between the shared invisible outline and
	/// its recorded original. Otherwise it toggles the renderers and shadow directly, without
	/// checking IsOutside.
	/// </summary>
	public virtual void MakeInvisible(Boolean isInvisible, Boolean isMeshRenderer)
	{
		mIsInvisible = isInvisible;
		
		//-----------------------
		//	透過無敵かどうか
		//-----------------------
		if (isMeshRenderer == false)
		{
			var outlineGetter = isInvisible ? (Func<Int32, OutlineData>)(index => GetInvisibleOutlineShader()) : GetOutlineData;

			for (Int32 i = 0, length = mMaterialList.Count; i < length; i++)
			{
				OutlineData outlineData = outlineGetter(i);
				Material material = mMaterialList[i].material;
				outlineData.SetShader(material);
				outlineData.SetWidth(material);
				outlineData.SetDepth(material);
				outlineData.SetColor(material);
			}
		}
		else
		{
			Boolean result = !isInvisible;
			for (Int32 i = 0, endI = mRendererArray.Length; i < endI; ++i)
			{
				mRendererArray[i].enabled = result;
			}
			if (m_ShadowProjector != null)
			{
				m_ShadowProjector.enabled = result;
			}
		}
	}

	protected OutlineData GetInvisibleOutlineShader()
	{
		if (mInvisibleOutlineData == null)
		{
			// Built once on first use and shared by all materials of this object.
			mInvisibleOutlineData = new OutlineData(ShaderConst.GetShader( ShaderConst.TOON_TRANSPARENT ), 0.08f, 0.002f, new Color( 0.2353f, 0.1373f, 0.0784f, 1.0f ));
		}
		return mInvisibleOutlineData;
	}

	protected OutlineData GetOutlineData(Int32 index)
	{
		return mOriginalOutlineList[index];
	}

	protected virtual IEnumerator OnModelCreated()
	{
		//　作成後処理
		yield break;
	}

	protected virtual IEnumerator OnInit()
	{
		//　初期化処理
		yield break;
	}
	/// <summary>
	/// モデルのY軸回転量を指定
	/// </summary>
	/// <returns></returns>
	protected virtual Single GetModelInitRotateY()
	{
		return 90;
	}

	protected virtual Vector3 GetModelInitScale()
	{
		return Vector3.one;
	}

	/// <summary>
	/// リソースCDの取得処理
	/// 必要であれば各継承先で上書き
	/// </summary>
	/// <returns></returns>
	protected virtual uint GetResourceCd()
	{
		return 0;
	}

	public virtual void UpdateObject()
	{
		UpdateRenderer();
		UpdateAnimation();

	}

	private void UpdateRenderer()
	{
		if (mModel != null)
		{
			// レンダリングの最適化
			float pos_x = mCachedTransform.GetWorldPosX();
			// Example: at X 10 with width 4 and offset 10, the model spans -2 to 22. It is outside
			// if -2 is past the camera's RightX or 22 is below its LeftX.
			float xMin = pos_x - mSize.x / 2 - InvisibleOffset;
			float xMax = pos_x + mSize.x / 2 + InvisibleOffset;
			IsOutside = xMin > SingletonMonoBehaviour<BattleCamera>.Instance.RightX || xMax < SingletonMonoBehaviour<BattleCamera>.Instance.LeftX;

			// Renderers are touched only when the off-screen state flips. IsRendererEnable keeps
			// invisible objects hidden when they come back on screen.
			if (mIsPrevOutside != IsOutside && mRendererArray != null)
			{
				Boolean result = IsRendererEnable();
				int length = mRendererArray.Length;
				for (Int32 i = 0; i < length; ++i)
				{
					mRendererArray[i].enabled = result;
				}
			}
		}

		mIsPrevOutside = IsOutside;
	}

	/// <summary>
	/// Stops every step of the init pipeline, releases resources and destroys the model. The
	/// material copies remain until OnDestroy.
	/// </summary>
	public virtual void DeleteObject()
	{
		m_State = eState.End;

		if (mInitCoroutine != null)
		{
			StopCoroutine(mInitCoroutine);
			mInitCoroutine = null;
		}
		if (mOnResourceLoadCoroutine != null)
		{
			StopCoroutine(mOnResourceLoadCoroutine);
			mOnResourceLoadCoroutine = null;
		}
		if (mOnModelCreatedCoroutine != null)
		{
			StopCoroutine(mOnModelCreatedCoroutine);
			mOnModelCreatedCoroutine = null;
		}
		if (mOnInitCoroutine != null)
		{
			StopCoroutine(mOnInitCoroutine);
			mOnInitCoroutine = null;
		}
		if (mResourceLoadCoroutine != null)
		{
			StopCoroutine(mResourceLoadCoroutine);
			mResourceLoadCoroutine = null;
		}

		OnReleaseModel();

		if (mModel != null)
		{
			DestroyImmediate(mModel);
			mModel = null;
		}
	}

	protected virtual void OnReleaseModel()
	{

		if (mResource != null)
		{
			mResource.Release();
			mResource = null;
		}

		// AssetBundleのキー名が空でない場合は解放する
		if ( !string.IsNullOrEmpty( mLoadAssetBundleName ) )
		{
			TorokkoResource.Release( mLoadAssetBundleName );
			mLoadAssetBundleName = null;
		}
	}

	/// <summary>
	/// 作成完了通知を受け取るリスナーのセット
	/// </summary>
	/// <param name="onObjectCreated"></param>
	public void SetOnObjectCreated(OnObjectCreated onObjectCreated)
	{
		mOnObjectCreated = onObjectCreated;
	}

	//　アニメーション関連のフィールド
	protected AnimationController mAnimationController = null;
	protected UVAnimController[] mUvAnimControllers = null;		// Uv対応のアニメーション用 

	protected void PrepareAnimation()
	{
		//　モデルからアニメーションを取得する
		Animation animation = mModel.GetComponent<Animation>();
        if ( animation != null ) {
			// The starting speed is the product of the battle manager's SlowRate and
			// MasterPlaySpeed, the same value given to the UV animations below.
			mAnimationController = new AnimationController(animation, GetDefaultAnimationData(), GetPermissionDictionary(), AnimationController.ePermission.Any, SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed);
			mAnimationController.GetAnimationNameFunction = this.GetAnimationName;
			mAnimationController.OnEndPlayList = this.OnEndPlayList;
 			// Runs after the name and end-of-list hooks are assigned, so overrides can rely on
 			// them.
 			SetAnimationCtrlEnd();
        }

		//-----------------------------
		//	uvアニメ　コンポーネント取得
		//-----------------------------
		mUvAnimControllers = mModel.GetComponentsInChildren<UVAnimController>( true );	
		if (mUvAnimControllers != null)
		{
			for (int i = 0; i < mUvAnimControllers.Length; i++)
			{
				mUvAnimControllers[i].LoadParameter();
				mUvAnimControllers[i].SetSpeed(SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed);
			}
		}
	}

	protected virtual Dictionary<String, AnimationController.ePermission> GetPermissionDictionary()
	{
		return new Dictionary<String, AnimationController.ePermission>();
	}

	protected virtual String GetAnimationName(String animationName)
	{
	    return animationName;
	}

	private void UpdateAnimation()
	{
		if( mAnimationController != null ) {
			mAnimationController.Update() ;
		}
	}

	protected virtual AnimationData GetDefaultAnimationData()
	{
		return null;
	}

	/// <summary>
	/// スピードレートをセット
	/// </summary>
	/// <param name="speedRate"></param>
	public virtual void SetSpeedRate(float speedRate)
	{
		//　アニメーションのスピードにスピードレートを反映
		if( mAnimationController != null ) {
			mAnimationController.SetMasterSpeedRate( speedRate ) ;
		}
		//　UVアニメーションにスピードレートを反映
		if (mUvAnimControllers != null)
		{
			for (int i = 0; i < mUvAnimControllers.Length; i++)
			{
				mUvAnimControllers[i].SetSpeed(speedRate);
			}
		}
	}

	protected virtual void SetAnimationCtrlEnd()
	{
		return;
	}

	protected virtual void OnEndPlayList()
	{
	}

	/// <summary>
	/// Handles for the running init steps, kept only so that DeleteObject can stop them.
	/// </summary>
	private Coroutine mOnResourceLoadCoroutine;
	private Coroutine mOnModelCreatedCoroutine;
	private Coroutine mOnInitCoroutine;
	private Coroutine mResourceLoadCoroutine;

	private Boolean mIsPrevOutside = false;

	protected List<MaterialInfo> mMaterialList = new List<MaterialInfo>();
}
