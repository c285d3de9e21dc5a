/*
 * Popup that previews a unit either as a rotatable 3D model or as a 2D picture. Init starts an
 * asynchronous load of the menu model, and CreateUnitModel later instantiates it under m_3dRoot,
 * swaps its shaders, and sets up the animation controller, the optional appeal effect and the tap
 * animations the model actually contains. Meanwhile the picture is set up through an IconResource.
 * The load can finish before or after OnPostShow, so both paths check m_IsShowPopup and
 * mCharaTransform to decide when the model becomes visible. Update drives the animation controller
 * each frame, dragging rotates the model, tapping plays a weighted random animation, and
 * OnPreClose releases the model, materials and asset bundle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitPreviewPopup : BasePopupView
{
	#region Inspector

	[SerializeField]					// ３D表示用のルート
	GameObject				m_3dRoot;
	[SerializeField]					// ２D表示用のルート
	GameObject				m_2dRoot;
	[SerializeField]					// ３D表示スイッチ
	TorokkoButton			m_3dButton;
	[SerializeField]					// ２D表示スイッチ
	TorokkoButton			m_2dButton;
	[SerializeField]					// ドラッグで回転
	DragReceiver			m_DragReceiver;
	[SerializeField]
	IconComponent			m_CharaPicture;
	[SerializeField]
	UnityUI.AlphaSplitAtlas m_NoImgCharaAtlas;
	/// <summary>
	/// Sprite name passed as the no-image fallback to the picture component.
	/// </summary>
	[SerializeField]
	string					m_NoImage;
	[SerializeField]
	TorokkoButton			m_ZoomBtn;
	[SerializeField]
	GameObject				m_Indicator;

	#endregion Inspector
	private GameObject mCharaModel;                                 //Hunterの3Dモデル
	private Transform mCharaTransform;								//ハンターの3Dモデルのトランスフォーム
	private AnimationController mAnimController;
	private UVAnimController m_UVAnimController;
	private UnityUIAtlas mAtlas;

	private AnimationData mDefaultAnimation;						//モデルのデフォルトアニメーション
	
	/// <summary>
	/// Also used as a prefix test in OnClickCharacter: any playing clip whose name starts with
	/// "idle" counts as idle.
	/// </summary>
	private const string ANIMATION_DEFAULT_NAME = "idle";
	
	// Use this for model rotation
	private const float MODEL_ROTATION_SPEED = 0.4f;				// モデルの回転速度
	// サイズを格納
	private const float SCALE_CHARA_MODEL = 200.0f;

	/// <summary>
	/// Weighted tap entry. rate is its relative weight among the playable entries, and animData is
	/// a one-shot sequence.
	/// </summary>
	private class TapAnimationData
	{
		public TapAnimationData(int rate, string animName)
		{
			this.rate = rate;
			this.animData = new AnimationData[] { new AnimationData(animName, WrapMode.Once) };
		}

		public int rate { get; private set; }
		public AnimationData[] animData { get; private set; }
	}

	/// <summary>
	/// Both weights are 1, so when the model has both clips each is picked half the time.
	/// </summary>
	private static readonly TapAnimationData[] TAP_ANIMATION_DATA_LIST =
	{
		new TapAnimationData(1, "appeal"),
		new TapAnimationData(1, "delight"),
	};

	private List<TapAnimationData> mCanPlayAnimationList = new List<TapAnimationData>();
	/// <summary>
	/// Sum of the rates in mCanPlayAnimationList; it is 0 when the model has none of the tap clips.
	/// </summary>
	private int mAnimationTotalRate;

	private AppealEffect mAppealEffect;

	private IconResource m_PictureResource;

	private string m_AssetBundleName;

	/// <summary>
	/// Set in OnPostShow; tells CreateUnitModel whether the popup was already visible when the load
	/// finished.
	/// </summary>
	bool m_IsShowPopup = false;

	bool Is3DView
	{
		get
		{
			// 3D mode is defined by whether the 3D root is active, which SwitchView sets.
			return m_3dRoot.activeSelf;
		}
	}

	/// <summary>
	/// 更新時に呼ばれる
	/// </summary>
	void Update()
	{
		// The controller exists only between the model load and Release, so before the load and
		// after Release this does nothing.
		if (mAnimController != null)
		{
			mAnimController.Update();
		}
	}

	public override void OnPreClose()
	{
		Release();
	}

	public override void OnPostClose()
	{
	}

	public override void OnPreShow()
	{
		base.OnPreShow();

		if(m_CanvasSetting != null)
		{
			// m_CanvasSetting is present only when the popup was opened through InitWithCanvas.
			AddCanvas(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder);
		}
	}

	/// <summary>
	/// 表示直後に呼ばれる
	/// </summary>
	public override void OnPostShow()
	{
		base.OnPostShow();

		m_IsShowPopup = true;
		// If the model loaded before the popup finished showing, CreateUnitModel hid it, so it is
		// revealed here; otherwise CreateUnitModel handles it later.
		if (mCharaTransform != null)
		{
			m_Indicator.SetActive(false);
			mCharaModel.SetActive(true);
			if (this.Is3DView)
			{
				SwitchView(true);
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data"></param>
	void Init(UserUnitData _data)
	{
		// The bundle name is stored before the this == null test, so that if the popup was
		// destroyed while loading (Unity's == treats destroyed objects as null), Release can still
		// free the bundle.
		StartCoroutine(TorokkoResource.LoadAssets((assetBundleName, obj) =>
			{
				this.m_AssetBundleName = assetBundleName;
				if (this == null)
				{
					Release();
					return;
				}
			
				CreateUnitModel(_data, obj);
			}, eAssetType.MenuCharaModel, gameObject, _data.unitId, _data.avatarNo));

		var master = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(_data.unitId.ToString());

		string picIconName = null;
		string picAtlasName = null;
		// Avatar 0 uses the unit master's picture; any other avatar is searched for in the avatar
		// master, and with no match both names stay null.
		if (_data.avatarNo == 0)
		{
			picIconName = master.picIconName;
			picAtlasName = master.picAtlasName;
		}
		else
		{
			var avatarList = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.ToArray();
			foreach (MasterUnitAvatar.MasterUnitAvatarData avatar in avatarList)
			{
				if (avatar.unitId == _data.unitId && avatar.avatarNo == _data.avatarNo)
				{
					picIconName = avatar.pictureSpriteName;
					picAtlasName = avatar.pictureAtlasName;
					break;
				}
			}
		}

		//ハンター顔写真
		if (m_PictureResource == null)
		{
			// Created on the first Init only; when the atlas finishes loading, its callback calls
			// InitUnitPictures again with the captured names.
			m_PictureResource = new IconResource(eAssetType.CharaPicture, this, () => {
				m_CharaPicture.InitUnitPictures(picIconName, picAtlasName, m_PictureResource.LoadAtlas, m_NoImage);
			}, null, gameObject);
			m_CharaPicture.SetDefaultDisplay(m_NoImgCharaAtlas, m_NoImage);
		}
		m_CharaPicture.InitUnitPictures(picIconName, picAtlasName, m_PictureResource.LoadAtlas, m_NoImage);
		// The popup always opens in 3D mode, even while the model is still loading.
		SwitchView(true);
	}

	/// <summary>
	/// モデル作成
	/// </summary>
	private void CreateUnitModel(UserUnitData data, GameObject _model)
	{
		//Unit1モデル作成
		mCharaModel = GameObject.Instantiate(_model);

		ApplyShader();
		mCharaModel.transform.SetParent(m_3dRoot.transform, false);
		mCharaTransform = mCharaModel.GetComponent<Transform>();

		//Unit1モデルの初期化
		mCharaTransform.SetScale(SCALE_CHARA_MODEL);
		// The model is scaled by 200 and placed 500 units along -z inside the 3D root.
		mCharaTransform.SetPos(new Vector3(0, 0, -500f));

		m_UVAnimController = mCharaModel.GetComponent<UVAnimController>();
		if (m_UVAnimController != null)
		{
			m_UVAnimController.LoadParameter();
		}

		Animation anim = mCharaModel.GetComponent<Animation>();
		// Appeal effect data is optional per unit and avatar; the AppealEffect component is added
		// only when data exists, and reused on later loads.
		AppealEffectJSONData.UnitEffectData unitEffectData = AppealEffectJSONData.GetEffectData(data.unitId, data.avatarNo);
		if (unitEffectData != null)
		{
			if (mAppealEffect == null)
			{
				mAppealEffect = m_3dRoot.AddComponent<AppealEffect>();
			}
			mAppealEffect.Initialize(anim, unitEffectData);

			if (m_CanvasSetting == null)
			{
				// Without a canvas setting the effect uses the "Popup" layer at order 0; otherwise
				// it sorts one above the popup canvas.
				mAppealEffect.SetSorting(SortingLayer.NameToID("Popup"), 0);
			}
			else
			{
				mAppealEffect.SetSorting(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder + 1);
			}

		}

		//待機アニメーション
		mDefaultAnimation = new AnimationData(ANIMATION_DEFAULT_NAME, WrapMode.Loop);

        
		//アニメーションの初期化
		mAnimController = new AnimationController(anim, mDefaultAnimation);

		// Rebuilt on each load. An entry is kept only if every animation in it exists on this
		// model.
		mCanPlayAnimationList.Clear();
		for (int i = 0; i < TAP_ANIMATION_DATA_LIST.Length; ++i)
		{
			TapAnimationData tapAnimData = TAP_ANIMATION_DATA_LIST[i];

			// gameObjectに指定したアニメーションが含まれていた場合にかぎり、可能性として保持しておく
			bool hasError = Array.Exists(tapAnimData.animData, d => !mAnimController.Exists(d.Anim));
			if (!hasError)
			{
				mCanPlayAnimationList.Add(tapAnimData);
			}
		}

		// Total weight for OnClickCharacter; for example, both entries kept gives 2.
		mAnimationTotalRate = mCanPlayAnimationList.Sum(d => d.rate);

		m_DragReceiver.OnCustomDrag.AddListener(OnDrag);

		//タイミングが合わなかった場合を修正
		if (!m_IsShowPopup)
		{
			mCharaModel.SetActive(false);
		}
		else if (m_IsShowPopup && Is3DView)
		{
			SwitchView(true);
		}
		m_Indicator.SetActive(false);
	}

	/// <summary>
	/// Initializes the with canvas.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="sortingLayer">Sorting layer.</param>
	/// <param name="sortingOrder">Sorting order.</param>
	public void InitWithCanvas(UserUnitData data, int sortingLayer, int sortingOrder)
	{
		m_CanvasSetting = new CanvasSetting(sortingLayer, sortingOrder);
		Init(data);
	}

	/// <summary>
	/// ズームボタンの非表示
	/// </summary>
	/// <param name="_isZoomBtn">If set to <c>true</c> is zoom button.</param>
	public void SetZoomBtn(bool _isZoomBtn)
	{
		m_ZoomBtn.gameObject.SetActive(_isZoomBtn);
	}

	/// <summary>
	/// Hunterのモデルにシェーダを適用
	/// </summary>
	private void ApplyShader()
	{
		//ボディ部分のシェーダ変更
		Renderer[] rendererList = mCharaModel.GetComponentsInChildren<Renderer>(true);
		
		foreach (Renderer renderer in rendererList)
		{
			foreach (Material mat in renderer.materials)
			{
				// Each material's shader is replaced by the shader ShaderConst returns for the
				// same name; the materials array holds per-renderer instances, which ReleaseModel
				// destroys.
				mat.shader = ShaderConst.GetShader(mat.shader.name);
			}
		}
	}

	/// <summary>
	/// 3Dモデル表示モードへ切り替え
	/// </summary>
	public void OnClick3D()
	{
		SwitchView(true);
	}

	/// <summary>
	/// 2Dモデル表示モードへ切り替え
	/// </summary>
	public void OnClick2D()
	{
		SwitchView(false);
	}

	/// <summary>
	/// Hunterモデルクリック。ランダムでアニメーションする
	/// </summary>
	public void OnClickCharacter()
	{
		if (mAnimController != null)
		{
			// A tap starts an animation only when nothing is playing or an idle clip is playing,
			// so it never cuts into a tap animation.
			if (mAnimController.NowPlayingData == null || mAnimController.NowPlayingData.Anim.StartsWith(ANIMATION_DEFAULT_NAME))
			{
				// Weighted pick over [0, total). With rates 1 and 1, a value of 0 picks the first;
				// a value of 1 fails 1 > 1, drops to 0 and picks the second. With a total of 0,
				// the loop has no entries and nothing plays.
				int value = UnityEngine.Random.Range(0, mAnimationTotalRate);

				AnimationData[] candidateAnimData = null;

				for (int i = 0, count = mCanPlayAnimationList.Count; i < count; i++)
				{
					TapAnimationData	data = mCanPlayAnimationList[i];

					if (data.rate > value)
					{
						candidateAnimData = data.animData;
						break;
					}
					value -= data.rate;
				}

				if (candidateAnimData != null)
				{
					mAnimController.Play(candidateAnimData, true);
				}
			}
		}
	}
		
	private void SwitchView(bool is3dView)
	{
		if (is3dView)
		{
			m_3dRoot.SetActive(true);
			m_3dButton.interactable = false;
			m_2dRoot.SetActive(false);
			m_2dButton.interactable = true;

			if (mCharaTransform != null && mAnimController != null)
			{
				// Clears any drag rotation by setting 180° about y, restores the idle default, and
				// stops the appeal effects.
				mCharaTransform.SetRot(0, 180, 0);
				mAnimController.DefaultAnimation = mDefaultAnimation;
			}

			if (mAppealEffect != null)
			{
				mAppealEffect.StopAllEffects();
			}
		}
		else
		{
			m_3dRoot.SetActive(false);
			m_3dButton.interactable = true;
			m_2dRoot.SetActive(true);
			m_2dButton.interactable = false;
		}
	}

	/// <summary>
	/// モデルをドラッグして回転
	/// </summary>
	/// <param name="value">Value.</param>
	private void OnDrag(float value)
	{
		if (mCharaTransform != null)
		{
			// Drag values are scaled by 0.4, so a drag of 100 turns the model 40 degrees about y.
			mCharaTransform.Rotate(0, value * MODEL_ROTATION_SPEED, 0);
		}
	}

	/// <summary>
	/// モデルおよびアセットバンドルの解放
	/// </summary>
	void Release()
	{
		// Frees the picture, the bundle, the controllers and then the model, nulling most fields
		// so a second call skips them.
		if (m_PictureResource != null)
		{
			m_PictureResource.Release();
		}

		if (!string.IsNullOrEmpty(m_AssetBundleName))
		{
			TorokkoResource.Release(m_AssetBundleName);
			m_AssetBundleName = null;
		}

		if (mAnimController != null)
		{
			mAnimController.Stop();
			mAnimController = null;
		}

		if (mAppealEffect != null)
		{
			mAppealEffect.StopAllCoroutines();
			mAppealEffect.StopAllEffects();
			mAppealEffect = null;
		}

		if (m_UVAnimController != null)
		{
			m_UVAnimController.enabled = false;
			m_UVAnimController = null;
		}

		if (mCharaModel != null)
		{
			ReleaseModel(mCharaModel);
			mCharaModel = null;
		}
    }

    /// <summary>
    /// Releases the model.
    /// </summary>
    /// <param name="_obj">Object.</param>
    private void ReleaseModel(GameObject _obj)
    {
        //すべてのモデル、マテリアルを強制的に破棄していく
        Renderer[] rendererList = _obj.GetComponentsInChildren<Renderer>(true);
        if (rendererList != null)
        {
            foreach (Renderer renderer in rendererList)
            {
                foreach (Material mat in renderer.materials)
                {
                    // Material instances created through renderer.materials are not destroyed with
                    // the GameObject, so they are destroyed one by one first.
                    GameObject.DestroyImmediate(mat);
                }
            }
        }
        GameObject.DestroyImmediate(_obj);
    }
}
