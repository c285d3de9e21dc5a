/*
 * Shows a unit model on the appeal screen. Initialize loads the model bundle for a unit ID and
 * avatar number. CreateModel then instantiates the model under m_Root, swaps its shaders, and sets
 * up a UV face controller, an AppealEffect fed with the unit's effect data, and an
 * AnimationController whose default is a looping "idle". PlayAnimation maps an eAnimation value to
 * a sequence from m_AnimationDict, plays it after an optional delay, and stops running effects.
 * Release runs before each new model and on destroy: it releases the bundle, stops animation and
 * effects, and destroys the model together with its material copies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アピール画面用ユニットControll.
/// </summary>
public class AppealUnit : MonoBehaviour
{
	/// <summary>
	/// Keyed by eAnimation integer values; built in Awake so that the entries can bind this
	/// instance's OnAnimationFinished.
	/// </summary>
	private Dictionary<int, AnimationData[]> m_AnimationDict = null;

	public enum eAnimation
	{
		None = 0,
		Appeal = 1,
		Win = 2,
		Lose = 3,
	}

    [SerializeField] private Transform m_Root = null;
	/// <summary>
	/// Optional; ActiveModelRoot always sets it to the opposite state of m_Root.
	/// </summary>
	[SerializeField] private Transform m_Indicator = null;

	private GameObject m_Model = null;
	/// <summary>
	/// Assigned only after a model is created, and released by Release.
	/// </summary>
	private string m_AssetBundleName = null;
	private Coroutine m_LoadCoroutine = null;
	private Coroutine m_AnimCoroutine = null;

	private AnimationController m_AnimationController = null;
	private UVAnimController m_UVAnimController = null;
	/// <summary>
	/// Replaced on every PlayAnimation call, even with null or when that call returns false.
	/// </summary>
	private System.Action m_OnAnimationFinished = null;
	private AppealEffect m_AppealEffect = null;

	public GameObject Model
	{
		get { return m_Model; }
	}

	public AnimationData NowPlayAnimationData
	{
		get { return m_AnimationController != null && m_AnimationController.NowPlayingData != null ? m_AnimationController.NowPlayingData : null; }
	}

	/// <summary>
	/// These starting values make the first Initialize always load, unless it asks for unit 0 with
	/// avatar -1.
	/// </summary>
	private int m_PrevAvatarNo = -1;
	private uint m_PreModelUnitId = 0;

	private void Awake()
	{
		// Entry 0 is empty and serves as the fallback. Lose plays "dejection" once and then
		// "dejectionhold" in a loop. Unlike Win and Lose, Appeal passes no OnAnimationFinished
		// handler.
		m_AnimationDict = new Dictionary<int, AnimationData[]>()
		{
			{ 0, new AnimationData[]{ } },
			{ 1, new AnimationData[] { new AnimationData("appeal", WrapMode.Once) } },
			{ 2, new AnimationData[] { new AnimationData("delight", WrapMode.Once, null, OnAnimationFinished) } },
			{ 3, new AnimationData[] { new AnimationData("dejection", WrapMode.Once, null, OnAnimationFinished), new AnimationData("dejectionhold", WrapMode.Loop) } }
		};
	}

	private void OnDestroy()
	{
		if (m_LoadCoroutine != null)
		{
			StopCoroutine(m_LoadCoroutine);
			m_LoadCoroutine = null;
		}
		if (m_AnimCoroutine != null)
		{
			StopCoroutine(m_AnimCoroutine);
			m_AnimCoroutine = null;
		}
		// Coroutines are stopped before Release so that a pending load cannot create a model
		// afterwards.
		this.Release();
	}

	void Update()
	{
		if (m_AnimationController != null)
		{
			m_AnimationController.Update();
		}
	}

	private void Release()
	{
		// The bundle is released before the model built from it is destroyed.
		if (!string.IsNullOrEmpty(m_AssetBundleName))
		{
			TorokkoResource.Release(m_AssetBundleName);
			m_AssetBundleName = null;
		}

		if (m_AnimationController != null)
		{
			m_AnimationController.Stop();
			m_AnimationController = null;
		}

		if (m_AppealEffect != null)
		{
			// Stops effect loading as well as visible effects, because the component is destroyed
			// along with the model.
			m_AppealEffect.StopAllCoroutines();
			m_AppealEffect.StopAllEffects();
			m_AppealEffect = null;
		}

		if (m_UVAnimController != null)
		{
			m_UVAnimController.enabled = false;
			m_UVAnimController = null;
		}

		if (m_Model != null)
		{
			ReleaseModel(m_Model);
			m_Model = null;
		}
	}

	private void ReleaseModel(GameObject _obj)
	{
		//shaderは共有資源なので解放出来ない.
		Renderer[] renderers = _obj.GetComponentsInChildren<Renderer>(true);
		if (renderers != null)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				// Renderer.materials returns per-renderer instances, which are owned here and
				// destroyed along with the model.
				Material[] materials = renderers[i].materials;
				for (int j = 0; j < materials.Length; j++)
				{
					Object.DestroyImmediate(materials[j]);
				}
			}
		}
		Object.DestroyImmediate(_obj);
	}

	/// <summary>
	/// アニメーションを再生.
	/// </summary>
	/// <param name="anim">再生アニメーション</param>
	/// <param name="onFinished">再生終了後のコールバック</param>
	public bool PlayAnimation(eAnimation anim, float delay = 0f, System.Action onFinished = null)
	{
		m_OnAnimationFinished = onFinished;

		AnimationData[] animList;
		// Returns false for a value that is not in the table, although the callback has already
		// been stored.
		if (!m_AnimationDict.TryGetValue((int)anim, out animList))
		{
			return false;
		}

		//アニメーションが存在しない場合はデフォルト.
		for (int i = 0; i < animList.Length; i++)
		{
			// If any animation in the sequence is missing, the whole sequence is replaced by the
			// empty entry 0; for example Lose without "dejectionhold" plays nothing. The check is
			// skipped while no controller exists.
			if ((m_AnimationController != null) && (!m_AnimationController.Exists(animList[i].Anim)))
			{
				animList = m_AnimationDict[0];
				break;
			}
		}

		// Returns false on an inactive object, because the coroutine cannot start there.
		if (this.gameObject.activeInHierarchy)
		{
			if (m_AnimCoroutine != null)
			{
				StopCoroutine(m_AnimCoroutine);
			}
			m_AnimCoroutine = StartCoroutine(PlayAnimationInternal(animList, delay));
			return true;
		}

		return false;
	}

	private System.Collections.IEnumerator PlayAnimationInternal(AnimationData[] animList, float delay)
	{
		float elapsedTime = 0f;
		// The delay is accumulated after each frame wait; a delay of 0 skips the loop and plays in
		// the same frame.
		while (delay > elapsedTime)
		{
			yield return null;
			elapsedTime	+= Time.deltaTime;
		}

		if (m_AnimationController != null)
		{
			// Clear empties the current sequence before the new one starts.
			m_AnimationController.Clear();
			m_AnimationController.Play(animList);
		}

		if (m_AppealEffect != null)
		{
			// Stops effects from the previous playback; new effects start through the callbacks
			// AppealEffect registered.
			m_AppealEffect.StopAllEffects();
		}
	}

	public void FaceChange(UVAnimController.eFaceType faceType)
	{
		if (m_UVAnimController != null)
		{
			m_UVAnimController.ChangeFace(faceType);
		}
	}

	/// <summary>
	/// アニメーションを止める.
	/// </summary>
	public void StopAnimation()
	{
		m_AnimationController.Stop();
	}

	/// <summary>
	/// アニメーションを一時停止.
	/// </summary>
	public void PauseAnimation()
	{
		m_AnimationController.Pause();
	}

	/// <summary>
	/// アニメーションの一時停止を解除する.
	/// </summary>
	public void ResumeAnimation()
	{
		m_AnimationController.Resume();
	}

	public void Initialize(uint unitId, int avatarNo, System.Action onLoad)
	{
		UserUnitData data = new UserUnitData(unitId, avatarNo, 1);
		this.Initialize(data, onLoad);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="unitData">表示モデルデータ</param>
	/// <param name="onLoaded">初期化終了後に呼ばれるコールバック</param>
	public void Initialize(UserUnitData unitData, System.Action onLoaded)
	{
		// The same unit and avatar as the last request skip loading and report completion at once.
		if (m_PreModelUnitId == unitData.unitId && m_PrevAvatarNo == unitData.avatarNo)
		{
			if (onLoaded != null)
			{
				onLoaded();
			}
			return;
		}

		// Recorded before loading so the load callback can tell whether a newer request has
		// arrived.
		m_PreModelUnitId = unitData.unitId;
		m_PrevAvatarNo   = unitData.avatarNo;

		if (m_LoadCoroutine != null)
		{
			StopCoroutine(m_LoadCoroutine);
			m_LoadCoroutine = null;
		}
		m_LoadCoroutine = StartCoroutine(TorokkoResource.LoadAssets(
			(assetBundleName,	obj) =>
			{
				// A bundle for outdated IDs is released and discarded rather than shown.
				if (m_PreModelUnitId != unitData.unitId || m_PrevAvatarNo != unitData.avatarNo)
				{
					TorokkoResource.Release(assetBundleName);
					return;
				}

				this.CreateModel(unitData,	obj,
					() =>
					{
						// Stored only after CreateModel, whose Release call must free the previous
						// bundle, not this one.
						m_AssetBundleName = assetBundleName;
						if (onLoaded != null)
						{
							onLoaded();
						}
					}
				);
			},
			eAssetType.MenuCharaModel,
			gameObject,
			unitData.unitId, unitData.avatarNo
		));
	}

    private void CreateModel(UserUnitData unitData, GameObject obj, System.Action onLoaded)
    {
		// Release clears m_AppealEffect, so the check below adds a fresh AppealEffect to the new
		// model.
		this.Release();

		// 表示モデル生成.
		m_Model = Object.Instantiate(obj);

		// シェーダーの差し換え.
		this.ApplyShader();

		{
			Transform modelTransform = m_Model.transform;
			modelTransform.AttachParent(m_Root);
			modelTransform.SetRotY(180.0f);
		}

		// UVアニメーションコントローラ
		m_UVAnimController = m_Model.GetComponent<UVAnimController>();
		if(m_UVAnimController != null)
		{
			m_UVAnimController.LoadParameter();
		}

		// アニメーション.
		Animation anim = m_Model.GetComponent<Animation>();
		string idleName = "idle";

		// エフェクト.
		AppealEffectJSONData.UnitEffectData appealEffectJSONData = AppealEffectJSONData.GetEffectData(unitData.unitId, unitData.avatarNo);

		// Units without effect data get no AppealEffect.
		if(appealEffectJSONData != null)
		{
			if (m_AppealEffect == null)
			{
				m_AppealEffect = m_Model.AddComponent<AppealEffect>();
			}
			m_AppealEffect.Initialize(anim, appealEffectJSONData);

			m_AppealEffect.SetSorting(SortingLayer.NameToID("Default"));
		}

		AnimationData idle = new AnimationData(idleName, WrapMode.Loop);

		m_AnimationController = new AnimationController(anim, idle, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any, 1f);
		// Maps animation names to themselves, unchanged.
		m_AnimationController.GetAnimationNameFunction = n => n;
		// Runs the controller once now, before the first frame's Update.
		m_AnimationController.Update();

		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	public void ApeealEffectSetSortingLayer(string _layerName)
	{
		if (m_AppealEffect != null)
		{
			// The order in layer falls back to 0 through SetSorting's default argument.
			m_AppealEffect.SetSorting(SortingLayer.NameToID(_layerName));
		}
	}

	private void OnAnimationFinished(AnimationData animData)
	{
		if (m_OnAnimationFinished != null)
		{
			m_OnAnimationFinished();
		}
	}

	private void ApplyShader()
	{
		Renderer[] renderers = m_Model.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			// Accessing materials creates per-renderer copies; each copy gets the shader that
			// ShaderConst returns for its shader's name, and ReleaseModel later destroys these
			// copies.
			Material[] materials = renderers[i].materials;
			for (int j = 0; j < materials.Length; j++)
			{
				Material material = materials[j];
				material.shader = ShaderConst.GetShader(material.shader.name);
			}
		}
	}

	public void ActiveModelRoot(bool _isActive)
	{
		m_Root.gameObject.SetActive(_isActive);
		if(m_Indicator != null)
		{
			m_Indicator.gameObject.SetActive(!_isActive);
		}
	}
}
