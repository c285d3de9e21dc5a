/*
 * Debug viewer that lists the character and enemy model bundles named in the asset bundle
 * manifest, loads them one per frame, and lets the user browse them, cycle their animations, zoom
 * and rotate. OnStart turns manifest bundle names into sorted ModelData entries.
 * InitializeCoroutine waits for preload data and the appeal effect JSON, then gives each entry its
 * list index and a hidden root, and queues it. OnUpdate starts one Load per frame, and each
 * finished load runs onCallback, which adds a select button. mSelectedIndex names the shown entry;
 * the buttons and next/prev hide the old entry before selecting the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class DebugModelViewerMenu : TorokkoBaseMenu
{
	/// <summary>
	/// Pairs a zoom step from -4 to 4 with the model root's position at that step. SetZoom looks
	/// entries up by step.
	/// </summary>
	private struct ModelPosData
	{
		public int step;

		public Vector3 position;

		public ModelPosData(int _step, Vector3 _pos)
		{
			step = _step;
			position = _pos;
		}
	}

	/// <summary>
	/// One viewable model. MakeModelData builds it from a bundle name, Init gives it its own hidden
	/// root, Load fills it in asynchronously, and Select and DeSelect show or hide it.
	/// </summary>
	private class ModelData
	{
		public enum eModelKind
		{
			Chara,
			Enemy,
			Boss
		}

		public GameObject root;

		public int index;

		public string path;

		public uint modelId;

		/// <summary>
		/// 0 for menu models. For battle models it is 1 to 4, or only 1 for bosses, and Load
		/// appends it to the asset key.
		/// </summary>
		public uint modelIdPostFix;

		public int modelIdAvatar;

		/// <summary>
		/// For menu characters this is modelId / 10000, which picks the character scroll view that
		/// gets the button; it stays 0 otherwise.
		/// </summary>
		public uint modelShape;

		public eModelKind kind;

		public bool isBattle;

		/// <summary>
		/// Button label. It stays null for battle and base bundles, and CreateButton makes no
		/// button for those.
		/// </summary>
		public string selectText;

		/// <summary>
		/// Name of the bundle this entry currently holds. It is freed when a newer load replaces it
		/// and in Release.
		/// </summary>
		private string assetBundleName;

		public GameObject unit;

		public Animation anim;

		/// <summary>
		/// Runs one frame after a load finishes. OnUpdate assigns it before calling Load.
		/// </summary>
		public Action onCallback;

		/// <summary>
		/// Animation state names of the loaded unit. The list is empty until the load finishes.
		/// </summary>
		private List<string> mMotionList = new List<string>();

		private int mSelectedMotion;

		private AppealEffectJSONData mEffectJson;

		private AppealEffect mEffect;

		public void DeSelect()
		{
			root.SetActive(value: false);
		}

		/// <summary>
		/// Shows this model and starts on the first motion named exactly "idle" or containing
		/// "set"; if none matches, motion 0 is used. If Load has not finished yet, the path is
		/// shown as the name.
		/// </summary>
		public void Select(Action<string, string> onSelect)
		{
			root.SetActive(value: true);
			mSelectedMotion = 0;
			for (int i = 0; i < mMotionList.Count; i++)
			{
				if (mMotionList[i].Equals("idle") || mMotionList[i].Contains("set"))
				{
					mSelectedMotion = i;
					break;
				}
			}
			string uname = (unit != null) ? unit.name.Replace("(Clone)", string.Empty) : path;
			string mname = SetMotion();
			if (onSelect != null)
			{
				onSelect(uname, mname);
			}
		}

		/// <summary>
		/// Creates the root under parent at zero position and rotation with unit scale. The root is
		/// named from index, so index must be set first, and it starts hidden.
		/// </summary>
		public void Init(Transform parent, AppealEffectJSONData effectJson)
		{
			root = new GameObject("model" + index);
			root.transform.SetParent(parent);
			root.transform.SetPos(Vector3.zero);
			root.transform.SetScale(Vector3.one);
			root.transform.SetRot(Vector3.zero);
			mEffectJson = effectJson;
			DeSelect();
		}

		/// <summary>
		/// Builds the key arguments for TorokkoResource.LoadAssets from kind and isBattle. A menu
		/// character gives [modelId, modelIdAvatar]. A battle character gives [modelId,
		/// modelIdAvatar, modelIdPostFix], because the avatar is inserted at position 1 after the
		/// postfix has been appended. Enemies and bosses give [modelId], or [modelId,
		/// modelIdPostFix] in battle.
		/// </summary>
		public void Load()
		{
			eAssetType assetType = eAssetType.None;
			List<object> list = new List<object>
			{
				modelId
			};
			switch (kind)
			{
			case eModelKind.Chara:
				if (isBattle)
				{
					assetType = eAssetType.BattleCharaModel;
					list.Add(modelIdPostFix);
				}
				else
				{
					assetType = eAssetType.MenuCharaModel;
				}
				list.Insert(1, modelIdAvatar);
				break;
			case eModelKind.Enemy:
				if (isBattle)
				{
					assetType = eAssetType.BattleEnemyModel;
					list.Add(modelIdPostFix);
				}
				else
				{
					assetType = eAssetType.MenuEnemyModel;
				}
				break;
			case eModelKind.Boss:
				if (isBattle)
				{
					assetType = eAssetType.BattleBossModel;
					list.Add(modelIdPostFix);
				}
				else
				{
					assetType = eAssetType.MenuBossModel;
				}
				break;
			}
			// Loading runs as a coroutine on the TorokkoManager instance, and LoadCallback
			// receives the bundle name and prefab.
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(TorokkoResource.LoadAssets(LoadCallback, delegate
			{
			}, assetType, SingletonMonoBehaviour<MenuManager>.Instance.gameObject, list.ToArray()));
		}

		private void LoadCallback(string bundleName, GameObject prefab)
		{
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(LoadCallbackCoroutine(bundleName, prefab));
		}

		/// <summary>
		/// Finishes a load. It records the bundle, instantiates the prefab under root at an
		/// identity transform, and swaps each material's shader for ShaderConst's shader of the
		/// same name. It then collects the Animation's state names as the motion list.
		/// </summary>
		private IEnumerator LoadCallbackCoroutine(string bundleName, GameObject prefab)
		{
			// Release only frees the name held in assetBundleName, so a bundle from an earlier
			// load is freed before the new name overwrites it.
			if (!string.IsNullOrEmpty(assetBundleName))
			{
				TorokkoResource.Release(assetBundleName);
				assetBundleName = null;
			}
			assetBundleName = bundleName;
			unit = UnityEngine.Object.Instantiate(prefab);
			unit.transform.SetParent(root.transform);
			unit.transform.SetPos(Vector3.zero);
			unit.transform.SetRot(Vector3.zero);
			unit.transform.SetScale(Vector3.one);
			Renderer[] componentsInChildren = unit.GetComponentsInChildren<Renderer>(includeInactive: true);
			Renderer[] array = componentsInChildren;
			foreach (Renderer renderer in array)
			{
				// Renderer.materials returns per-renderer material instances, so the shader swap
				// touches only this unit's materials.
				Material[] materials = renderer.materials;
				foreach (Material material in materials)
				{
					material.shader = ShaderConst.GetShader(material.shader.name);
				}
			}
			mMotionList.Clear();
			anim = unit.GetComponent<Animation>();
			foreach (AnimationState state in anim)
			{
				mMotionList.Add(state.name);
			}
			// Appeal effects are added only to menu characters that have an entry for (modelId,
			// modelIdAvatar) in the effect JSON, and never twice to the same object.
			if (!isBattle && kind == eModelKind.Chara)
			{
				AppealEffectJSONData.UnitEffectData unitEffectData = mEffectJson[modelId, modelIdAvatar];
				if (unitEffectData != null && anim.gameObject.GetComponent<AppealEffect>() == null)
				{
					mEffect = anim.gameObject.AddComponent<AppealEffect>();
					mEffect.Initialize(anim, unitEffectData);
				}
			}
			SetMotion();
			// Waits one frame before onCallback, so the select button appears on the frame after
			// the unit.
			yield return null;
			if (onCallback != null)
			{
				onCallback();
			}
		}

		/// <summary>
		/// Steps forward and wraps from the last motion to 0. With 3 motions, index 2 becomes 0.
		/// </summary>
		public string SetNextMotion()
		{
			mSelectedMotion++;
			if (mSelectedMotion >= mMotionList.Count)
			{
				mSelectedMotion = 0;
			}
			return SetMotion();
		}

		/// <summary>
		/// Steps back and wraps from 0 to the last motion. With 3 motions, index 0 becomes 2.
		/// </summary>
		public string SetPrevMotion()
		{
			mSelectedMotion--;
			if (mSelectedMotion < 0)
			{
				mSelectedMotion = mMotionList.Count - 1;
			}
			return SetMotion();
		}

		/// <summary>
		/// Clamps mSelectedMotion into range, then plays that motion in ping-pong wrap mode and
		/// returns its name. While the list is empty, for example before the load finishes, it
		/// plays nothing and returns an empty string.
		/// </summary>
		private string SetMotion()
		{
			if (mMotionList.Count > 0)
			{
				if (mSelectedMotion < 0)
				{
					mSelectedMotion = 0;
				}
				if (mSelectedMotion >= mMotionList.Count)
				{
					mSelectedMotion = mMotionList.Count - 1;
				}
				string motionName = mMotionList[mSelectedMotion];
				anim.Stop();
				anim.wrapMode = WrapMode.PingPong;
				anim.Play(motionName);
				return motionName;
			}
			return string.Empty;
		}

		/// <summary>
		/// Frees the held bundle but leaves the instantiated unit; OnDestroy destroys root right
		/// after calling this.
		/// </summary>
		public void Release()
		{
			if (!string.IsNullOrEmpty(assetBundleName))
			{
				TorokkoResource.Release(assetBundleName);
				assetBundleName = null;
			}
		}
	}

	private const string ASSETBUNDLE_CHARA_NAME_PREFIX = "chara/";

	private const string ASSETBUNDLE_ENEMY_NAME_PREFIX = "enemy/";

	private const string ASSETBUNDLE_BASE_CHARA_NAME_PREFIX = "chara/base";

	private const string ASSETBUNDLE_BASE_ENEMY_NAME_PREFIX = "enemy/base";

	private const string ASSETBUNDLE_BATTLE_CHARA_NAME_PREFIX = "chara/battle/";

	private const string ASSETBUNDLE_BATTLE_ENEMY_NAME_PREFIX = "enemy/battle";

	private static readonly Regex ENEMY_MODEL_AVATAR_ID_REGEX = new Regex("e(?<enemyKind>[rn])_(?<id>\\d+)_(?<avatar>\\d+)");

	private static readonly Regex ENEMY_MODEL_ID_REGEX = new Regex("e(?<enemyKind>[rn])_(?<id>\\d+)");

	private static readonly Regex CHARA_MODEL_AVATAR_ID_REGEX = new Regex("ch_(?<id>\\d+)_(?<avatar>\\d+)");

	private static readonly Regex CHARA_MODEL_ID_REGEX = new Regex("ch_(?<id>\\d+)");

	[SerializeField]
	private ModelSelectListItem m_PrefabModelSelectItem;

	[SerializeField]
	private Transform m_RootCharaShape1ScrollView;

	[SerializeField]
	private Transform m_RootCharaShape2ScrollView;

	[SerializeField]
	private Transform m_RootCharaShape3ScrollView;

	[SerializeField]
	private Transform m_RootCharaShape4ScrollView;

	[SerializeField]
	private Transform m_RootEnemyScrollView;

	[SerializeField]
	private Transform m_RootBossScrollView;

	/// <summary>
	/// The visible scroll view, which OnClickChangeList hides before showing another.
	/// </summary>
	private Transform m_NowScrollView;

	private List<ModelSelectListItem> mModelSelectItemList = new List<ModelSelectListItem>();

	[SerializeField]
	private Transform m_RootModel;

	[SerializeField]
	private Text m_UnitNameTxt;

	[SerializeField]
	private Text m_MotionNameTxt;

	[SerializeField]
	private GameObject m_LoadingObject;

	[SerializeField]
	private GameObject[] m_CanSwitchDisplayObjects = new GameObject[0];

	/// <summary>
	/// Position in mModelDataList of the model currently shown.
	/// </summary>
	private int mSelectedIndex;

	private bool isTouchStart;

	/// <summary>
	/// Zoom step, kept within -4 to 4 by the zoom handlers so SetZoom always finds a table entry.
	/// </summary>
	private int mScaleRange;

	/// <summary>
	/// Degrees added to the root's Y rotation on each OnUpdate while isTouchStart is set.
	/// </summary>
	private float mRotateValue;

	private bool isDisplayingButtons = true;

	private bool mIsInitialized;

	private AssetBundleManifest m_Manifest;

	private List<ModelData> mModelDataList = new List<ModelData>();

	/// <summary>
	/// Zoom table: each step up moves the root 20 units lower, from y -120 at step -4 to y -280 at
	/// step 4.
	/// </summary>
	private List<ModelPosData> mModelPosList = new List<ModelPosData>
	{
		new ModelPosData(-4, new Vector3(0f, -120f, -300f)),
		new ModelPosData(-3, new Vector3(0f, -140f, -300f)),
		new ModelPosData(-2, new Vector3(0f, -160f, -300f)),
		new ModelPosData(-1, new Vector3(0f, -180f, -300f)),
		new ModelPosData(0, new Vector3(0f, -200f, -300f)),
		new ModelPosData(1, new Vector3(0f, -220f, -300f)),
		new ModelPosData(2, new Vector3(0f, -240f, -300f)),
		new ModelPosData(3, new Vector3(0f, -260f, -300f)),
		new ModelPosData(4, new Vector3(0f, -280f, -300f))
	};

	/// <summary>
	/// Entries waiting to load; OnUpdate dequeues and starts one of them per frame.
	/// </summary>
	private Queue<ModelData> mRequestQueue = new Queue<ModelData>();

	private bool mIsFirstRequest = true;

	private AppealEffectJSONData mAppealEffectJson;

	public override void OnAwake()
	{
	}

	/// <summary>
	/// Turns one bundle path into ModelData entries. A non-battle path gives a single entry with
	/// postfix 0. A battle path gives postfixes 1 to 4, or a single postfix 1 for a boss ("er_").
	/// Only Chara and Enemy are passed in, so the regexes are never null here.
	/// </summary>
	private List<ModelData> MakeModelData(string path, ModelData.eModelKind kind)
	{
		List<ModelData> list = new List<ModelData>();
		string battlePrefix = string.Empty;
		Regex idRegex = null;
		Regex avatarIdRegex = null;
		switch (kind)
		{
		case ModelData.eModelKind.Chara:
			battlePrefix = "chara/battle/";
			idRegex = CHARA_MODEL_ID_REGEX;
			avatarIdRegex = CHARA_MODEL_AVATAR_ID_REGEX;
			break;
		case ModelData.eModelKind.Enemy:
			battlePrefix = "enemy/battle";
			idRegex = ENEMY_MODEL_ID_REGEX;
			avatarIdRegex = ENEMY_MODEL_AVATAR_ID_REGEX;
			break;
		}
		// Character battle bundles begin with "chara/battle/" and enemy battle bundles with
		// "enemy/battle". Any other name under the kind's prefix is a menu model.
		bool isBattle = path.StartsWith(battlePrefix);
		if (!isBattle)
		{
			ModelData modelData = new ModelData();
			modelData.isBattle = isBattle;
			modelData.kind = kind;
			modelData.path = path;
			// Base bundles keep selectText null, so no button is made for them.
			if (!path.StartsWith("chara/base") && !path.StartsWith("enemy/base"))
			{
				// The label is the last path segment, so a name ending in "/ch_20103_2" gets the
				// label "ch_20103_2".
				modelData.selectText = path.Substring(path.LastIndexOf('/') + 1);
			}
			Match match;
			// The avatar pattern is tried first, because the plain id pattern also matches a name
			// with an avatar suffix and would capture only the first number.
			if (avatarIdRegex.IsMatch(path))
			{
				match = avatarIdRegex.Match(path);
				modelData.modelIdAvatar = int.Parse(match.Groups["avatar"].Value);
			}
			else
			{
				match = idRegex.Match(path);
				modelData.modelIdAvatar = 0;
			}
			modelData.modelId = uint.Parse(match.Groups["id"].Value);
			if (kind == ModelData.eModelKind.Chara)
			{
				// Integer division picks the shape: 20103 / 10000 = 2, which puts the button in
				// the second character scroll view.
				modelData.modelShape = modelData.modelId / 10000u;
			}
			modelData.modelIdPostFix = 0u;
			// An "er_" name becomes a Boss, while an "en_" name stays an Enemy.
			if (kind == ModelData.eModelKind.Enemy && match.Groups["enemyKind"].Value.Equals("r"))
			{
				modelData.kind = ModelData.eModelKind.Boss;
			}
			list.Add(modelData);
			return list;
		}
		// A battle bundle expands into one entry per postfix from 1 to 4. All of them share the
		// path, id and avatar, and none has a label.
		for (int i = 1; i <= 4; i++)
		{
			ModelData modelData = new ModelData();
			modelData.isBattle = isBattle;
			modelData.kind = kind;
			modelData.path = path;
			Match match;
			if (avatarIdRegex.IsMatch(path))
			{
				match = avatarIdRegex.Match(path);
				modelData.modelIdAvatar = int.Parse(match.Groups["avatar"].Value);
			}
			else
			{
				match = idRegex.Match(path);
				modelData.modelIdAvatar = 0;
			}
			modelData.modelId = uint.Parse(match.Groups["id"].Value);
			modelData.modelIdPostFix = (uint)i;
			// A boss stops after postfix 1.
			if (kind == ModelData.eModelKind.Enemy && match.Groups["enemyKind"].Value.Equals("r"))
			{
				modelData.kind = ModelData.eModelKind.Boss;
				list.Add(modelData);
				break;
			}
			list.Add(modelData);
		}
		return list;
	}

	public override void OnStart()
	{
		// The shape 1 character list is the one visible at start.
		m_NowScrollView = m_RootCharaShape1ScrollView;
		m_NowScrollView.gameObject.SetActive(value: true);
		LoadAssetBundleManifest();
		string[] allAssetBundles = m_Manifest.GetAllAssetBundles();
		// Only names under "chara/" and "enemy/" become entries; every other bundle is skipped.
		foreach (string bundlePath in allAssetBundles)
		{
			List<ModelData> list = null;
			if (bundlePath.StartsWith("chara/"))
			{
				list = MakeModelData(bundlePath, ModelData.eModelKind.Chara);
			}
			else if (bundlePath.StartsWith("enemy/"))
			{
				list = MakeModelData(bundlePath, ModelData.eModelKind.Enemy);
			}
			if (list != null)
			{
				mModelDataList.AddRange(list);
			}
		}
		// Sorts by kind (Chara, Enemy, Boss), then by modelId, avatar and postfix. The uint
		// differences are cast back to int: ids 10001 and 20001 give 4294957296, which becomes
		// -10000, so the smaller id sorts first.
		mModelDataList.Sort(delegate(ModelData a, ModelData b)
		{
			if (a.kind != b.kind)
			{
				return a.kind - b.kind;
			}
			if (a.modelId != b.modelId)
			{
				return (int)(a.modelId - b.modelId);
			}
			return (a.modelIdAvatar != b.modelIdAvatar) ? (a.modelIdAvatar - b.modelIdAvatar) : ((int)(a.modelIdPostFix - b.modelIdPostFix));
		});
		mIsFirstRequest = true;
		// The loading indicator stays up until the first request's callback hides it.
		m_LoadingObject.SetActive(value: true);
		StartCoroutine(InitializeCoroutine());
	}

	/// <summary>
	/// Waits for the preload install, then for the effect JSON read, before creating roots. Entries
	/// are queued only after both finish, so no Load starts before the read has completed.
	/// </summary>
	private IEnumerator InitializeCoroutine()
	{
		bool preLoadEnd = false;
		bool effectJsonLoadEnd = false;
		SingletonMonoBehaviour<PreLoad>.Instance.StartInstallPreLoadDatas(null, delegate
		{
			preLoadEnd = true;
		});
		while (!preLoadEnd)
		{
			yield return null;
		}
		string path = System.IO.Path.Combine(Util.GetDownloadDataPath(), "Text/menu_unit_effect.json");
		FileManager.Read(path, delegate(FileIO.IFileReader reader)
		{
			string json = reader.ReadToEnd();
			mAppealEffectJson = JsonUtility.FromJson<AppealEffectJSONData>(json);
		}, delegate
		{
		}, delegate
		{
			effectJsonLoadEnd = true;
		}, true);
		while (!effectJsonLoadEnd)
		{
			yield return null;
		}
		// Each entry's index becomes its position after sorting. Buttons pass it back to
		// UnitChange, which uses it directly as an mModelDataList index.
		for (int i = 0; i < mModelDataList.Count; i++)
		{
			ModelData modelData = mModelDataList[i];
			modelData.index = i;
			modelData.Init(m_RootModel, mAppealEffectJson);
			mRequestQueue.Enqueue(modelData);
		}
		mIsInitialized = true;
	}

	/// <summary>
	/// Loads the platform-named manifest bundle from the platform path in the download data folder.
	/// Unloading with false frees the bundle but keeps the loaded AssetBundleManifest object
	/// usable.
	/// </summary>
	private void LoadAssetBundleManifest()
	{
		AssetBundles.AssetBundleManager.StartInitialize();
		string manifestPath = System.IO.Path.Combine(Util.GetDownloadDataPath(), AssetBundles.Utility.GetPlatformPath());
		manifestPath = System.IO.Path.Combine(manifestPath, AssetBundles.Utility.GetPlatformName());
		AssetBundle assetBundle = AssetBundle.LoadFromFile(manifestPath);
		m_Manifest = assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		assetBundle.Unload(unloadAllLoadedObjects: false);
	}

	public override void OnUpdate()
	{
		if (!AssetBundles.AssetBundleManager.IsManifestLoaded && !mIsInitialized)
		{
			return;
		}
		// Only one entry is dequeued and loaded per frame.
		if (mRequestQueue.Count > 0)
		{
			ModelData request = mRequestQueue.Dequeue();
			if (mIsFirstRequest)
			{
				// This callback hides the loading object and selects the model at mSelectedIndex.
				// It resets zoom to step 0 (scale 180) and sets the root to z 300 and a Y rotation
				// of 180 degrees before adding the button.
				request.onCallback = delegate
				{
					m_LoadingObject.SetActive(value: false);
					mIsFirstRequest = false;
					mModelDataList[mSelectedIndex].Select(delegate(string uname, string mname)
					{
						m_UnitNameTxt.text = uname;
						m_MotionNameTxt.text = mname;
					});
					mScaleRange = 0;
					SetZoom(mScaleRange);
					m_RootModel.SetPosZ(300f);
					m_RootModel.SetRotY(180f);
					SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(CreateButton(request));
				};
			}
			else
			{
				// Later loads only add their button.
				request.onCallback = delegate
				{
					SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(CreateButton(request));
				};
			}
			request.Load();
		}
		// While a rotate button is held, the root turns 6 degrees per frame in the pressed
		// direction.
		if (isTouchStart)
		{
			m_RootModel.AddRotY(mRotateValue);
		}
	}

	/// <summary>
	/// Adds a button only for entries with selectText. Characters with shape 1 to 3 go to the
	/// matching scroll view and any other shape goes to the shape 4 view; enemies and bosses go to
	/// their own views.
	/// </summary>
	private IEnumerator CreateButton(ModelData request)
	{
		if (!string.IsNullOrEmpty(request.selectText))
		{
			ModelSelectListItem item = UnityEngine.Object.Instantiate(m_PrefabModelSelectItem);
			Transform parent;
			if (request.kind == ModelData.eModelKind.Chara)
			{
				switch (request.modelShape)
				{
				case 1u:
					parent = m_RootCharaShape1ScrollView;
					break;
				case 2u:
					parent = m_RootCharaShape2ScrollView;
					break;
				case 3u:
					parent = m_RootCharaShape3ScrollView;
					break;
				case 4u:
					parent = m_RootCharaShape4ScrollView;
					break;
				default:
					parent = m_RootCharaShape4ScrollView;
					break;
				}
			}
			else if (request.kind == ModelData.eModelKind.Enemy)
			{
				parent = m_RootEnemyScrollView;
			}
			else
			{
				parent = m_RootBossScrollView;
			}
			item.transform.SetParent(parent);
			item.transform.SetPos(Vector3.zero);
			item.transform.SetScale(1f);
			item.transform.SetRot(Vector3.zero);
			item.SetData(request.index, request.selectText, delegate(int idx)
			{
				UnitChange(idx);
			});
		}
		yield return null;
	}

	/// <summary>
	/// Releases each entry's bundle and destroys its root, last entry first, then drops the list
	/// and ends the bundle manager's release.
	/// </summary>
	private void OnDestroy()
	{
		if (mModelDataList != null)
		{
			for (int i = mModelDataList.Count - 1; i >= 0; i--)
			{
				mModelDataList[i].Release();
				UnityEngine.Object.DestroyImmediate(mModelDataList[i].root);
				mModelDataList[i] = null;
			}
			mModelDataList.Clear();
			mModelDataList = null;
		}
		AssetBundles.AssetBundleManager.EndRelease();
	}

	/// <summary>
	/// idx 1 to 4 pick the character shape lists, 5 picks enemies and 6 picks bosses.
	/// </summary>
	public void OnClickChangeList(int idx)
	{
		m_NowScrollView.gameObject.SetActive(value: false);
		Transform transform = null;
		switch (idx)
		{
		case 1:
			transform = m_RootCharaShape1ScrollView;
			break;
		case 2:
			transform = m_RootCharaShape2ScrollView;
			break;
		case 3:
			transform = m_RootCharaShape3ScrollView;
			break;
		case 4:
			transform = m_RootCharaShape4ScrollView;
			break;
		case 5:
			transform = m_RootEnemyScrollView;
			break;
		case 6:
			transform = m_RootBossScrollView;
			break;
		}
		transform.gameObject.SetActive(value: true);
		m_NowScrollView = transform;
	}

	/// <summary>
	/// Steps through every entry, including battle and base ones that have no button. It wraps at
	/// both ends: Next from the last entry goes to 0, and Prev from 0 goes to the last.
	/// </summary>
	public void OnClickUnitChange(bool isNext)
	{
		mModelDataList[mSelectedIndex].DeSelect();
		if (isNext)
		{
			mSelectedIndex++;
		}
		else
		{
			mSelectedIndex--;
		}
		if (mSelectedIndex >= mModelDataList.Count)
		{
			mSelectedIndex = 0;
		}
		else if (mSelectedIndex < 0)
		{
			mSelectedIndex = mModelDataList.Count - 1;
		}
		mModelDataList[mSelectedIndex].Select(delegate(string uname, string mname)
		{
			m_UnitNameTxt.text = uname;
			m_MotionNameTxt.text = mname;
		});
	}

	/// <summary>
	/// Button handler; index is the list position stored on the button in CreateButton.
	/// </summary>
	private void UnitChange(int index)
	{
		mModelDataList[mSelectedIndex].DeSelect();
		mSelectedIndex = index;
		mModelDataList[mSelectedIndex].Select(delegate(string uname, string mname)
		{
			m_UnitNameTxt.text = uname;
			m_MotionNameTxt.text = mname;
		});
	}

	public void OnClickPrevMotionChange()
	{
		string text = mModelDataList[mSelectedIndex].SetPrevMotion();
		m_MotionNameTxt.text = text;
	}

	public void OnClickNextMotionChange()
	{
		string text = mModelDataList[mSelectedIndex].SetNextMotion();
		m_MotionNameTxt.text = text;
	}

	/// <summary>
	/// Zoom in raises the step to at most 4, and zoom out lowers it to at least -4.
	/// </summary>
	public void OnClickZoomIn()
	{
		mScaleRange++;
		if (mScaleRange > 4)
		{
			mScaleRange = 4;
		}
		SetZoom(mScaleRange);
	}

	public void OnClickZoomOut()
	{
		mScaleRange--;
		if (mScaleRange < -4)
		{
			mScaleRange = -4;
		}
		SetZoom(mScaleRange);
	}

	/// <summary>
	/// Scale is 30 × step + 180, so step -4 gives 60, step 0 gives 180 and step 4 gives 300. The
	/// position comes from the mModelPosList entry for the same step.
	/// </summary>
	private void SetZoom(int range)
	{
		ModelPosData modelPosData = mModelPosList.SingleOrDefault((ModelPosData d) => d.step == range);
		float scale = 30f * modelPosData.step + 180f;
		Vector3 position = modelPosData.position;
		m_RootModel.SetScale(scale);
		m_RootModel.SetPos(position);
	}

	/// <summary>
	/// The press handlers set the direction, and OnUpdate applies it until OnReleaseRotate.
	/// </summary>
	public void OnPressRotateLeft()
	{
		isTouchStart = true;
		mRotateValue = -6f;
	}

	public void OnPressRotateRight()
	{
		isTouchStart = true;
		mRotateValue = 6f;
	}

	public void OnReleaseRotate()
	{
		isTouchStart = false;
	}

	/// <summary>
	/// Toggles every switchable object together; they start out shown.
	/// </summary>
	public void OnClickDisplaySwitch()
	{
		isDisplayingButtons = !isDisplayingButtons;
		for (int i = 0; i < m_CanSwitchDisplayObjects.Length; i++)
		{
			m_CanSwitchDisplayObjects[i].SetActive(isDisplayingButtons);
		}
	}
}
