/*
 * Loads the particle effects listed in a unit's effect data, attaches one instance per key under
 * the target animation's transform, and plays each one at its scheduled point in a named
 * animation. Initialize stores the Animation and the data; if the object is active it starts
 * InitializeInternal, otherwise it sets a flag so that OnEnable starts it later.
 * InitializeInternal sends the effect entries one at a time through PreprocessEffect.
 * PreprocessEffect reuses or creates a ParticlesEffectController in m_EffectTable, and only then
 * is PlayEffect registered with the AnimationCallbackReceiver at the entry's start time.
 * PlayEffect records what it shows in m_PlayingTable so StopAllEffects can hide it, and OnDestroy
 * releases the bundles loaded along the way.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// アピール用エフェクトの読み込み、再生を管理するクラス.
/// </summary>
public class AppealEffect : MonoBehaviour, ISerializationCallbackReceiver
{
	/// <summary>
	/// Serialized mirror of m_EffectTable, because Unity does not serialize Dictionary; it is
	/// rebuilt in OnBeforeSerialize and read back in OnAfterDeserialize.
	/// </summary>
	[SerializeField] private List<EffectControllerKeyValue> m_EffectControllers = new List<EffectControllerKeyValue>();
	/// <summary>
	/// Shared across calls, so MakeEffectCallbackKey resets its Length to 0 before building each
	/// key.
	/// </summary>
	private StringBuilder m_MakeEffectCallbackKeyBuilder = new StringBuilder();


	/// <summary>
	/// キー・値のペアでエフェクトを管理するクラス.
	/// </summary>
	[System.Serializable]
	public class EffectControllerKeyValue
	{
		[SerializeField] private string m_Key;
		[SerializeField] private ParticlesEffectController m_Value;
		/// <summary>
		/// Copies one dictionary entry so it can be stored in the serialized list.
		/// </summary>
		public EffectControllerKeyValue(KeyValuePair<string, ParticlesEffectController> keyValue)
		{
			m_Key   = keyValue.Key;
			m_Value = keyValue.Value;
		}
		public string Key
		{
			get { return m_Key; }
		}
		public ParticlesEffectController Value
		{
			get { return m_Value; }
		}
	}

	/// <summary>
	/// Keyed by GetKeyName (path, node and start time), so entries that match on all three share a
	/// single instantiated controller.
	/// </summary>
	private Dictionary<string, ParticlesEffectController> m_EffectTable = new Dictionary<string, ParticlesEffectController>();

	/// <summary>
	/// 再生中のエフェクト一覧.
	/// </summary>
	private Dictionary<string, ParticlesEffectController> m_PlayingTable = new Dictionary<string, ParticlesEffectController>();
	private Animation m_Animation;
	private AnimationCallbackReceiver m_CallbackReceiver;

	private AppealEffectJSONData.UnitEffectData m_AppealUnitEffectData;

	/// <summary>
	/// Kept so that Initialize and OnEnable can stop a previous run before they start a new one.
	/// </summary>
	private Coroutine m_InitializeCoroutine = null;
	/// <summary>
	/// Holds the PreprocessEffect currently awaited by InitializeInternal, so Initialize can stop
	/// it as well.
	/// </summary>
	private Coroutine m_LoadCoroutine = null;
	/// <summary>
	/// Holds bundle names from asset bundle loads only, since Resources loads are not recorded;
	/// OnDestroy releases them.
	/// </summary>
	private List<string> m_LoadedAssetBundleNameList = new List<string>();

	/// <summary>
	/// Set when Initialize runs on an inactive object, so OnEnable can run the deferred load.
	/// </summary>
	private bool m_InitializeFlag = false;
	/// <summary>
	/// Last values passed to SetSorting, applied to controllers that are created afterwards.
	/// </summary>
	private int m_SortingLayer    = 0;
	private int m_OrderInLayer    = 0;

	void OnEnable()
	{
		if (!m_InitializeFlag)
		{
			return;
		}

		// A pending run is stopped first so that two loops never register callbacks side by side.
		if (m_InitializeCoroutine != null)
		{
			StopCoroutine(m_InitializeCoroutine);
		}
		m_InitializeCoroutine = StartCoroutine(InitializeInternal());
	}

	void OnDestroy()
	{
		// Releases every bundle name that PreprocessEffect recorded while this component was
		// alive.
		m_LoadedAssetBundleNameList.ForEach
		(
			(assetName) =>
			{
				TorokkoResource.Release(assetName);
			}
		);
	}

	public void Initialize(Animation target, AppealEffectJSONData.UnitEffectData data)
	{
		m_Animation = target;
		m_AppealUnitEffectData = data;

		// Reuses a receiver already on the animation object, or adds one there.
		m_CallbackReceiver = target.GetComponent<AnimationCallbackReceiver>();
		if (m_CallbackReceiver == null)
		{
			m_CallbackReceiver = target.gameObject.AddComponent<AnimationCallbackReceiver>();
		}

		// Coroutines cannot be started on an inactive object, so the work is deferred to OnEnable.
		if (!gameObject.activeInHierarchy)
		{
			m_InitializeFlag = true;
			return;
		}

		// Both are stopped because stopping InitializeInternal does not stop the PreprocessEffect
		// it already started.
		if (m_InitializeCoroutine != null)
		{
			StopCoroutine(m_InitializeCoroutine);
		}
		if (m_LoadCoroutine != null)
		{
			StopCoroutine(m_LoadCoroutine);
		}
		m_InitializeCoroutine = StartCoroutine(InitializeInternal());
	}

	private System.Collections.IEnumerator InitializeInternal()
	{
		// Cleared first so that a later OnEnable does not start the load again.
		m_InitializeFlag = false;

		for (int i = 0; i < m_AppealUnitEffectData.Length; i++)
		{
			AppealEffectJSONData.AnimData animData = m_AppealUnitEffectData[i];

			for (int j = 0; j < animData.Length; j++)
			{
				// The callback is registered only after the controller is stored, so PlayEffect
				// can always find it by key. The arguments are the animation name, a unique key,
				// the trigger time, the handler, and the data passed back to PlayEffect.
				m_LoadCoroutine = StartCoroutine(PreprocessEffect(animData[j],
					loadedEffectData =>
					{
						m_CallbackReceiver.AddCallback<AppealEffectJSONData.EffectData>(
							animData.AnimName,
							this.MakeEffectCallbackKey(loadedEffectData, animData),
							loadedEffectData.StartTime,
							this.PlayEffect,
							loadedEffectData);
					}));
				// Waiting on each load keeps entries in data order and lets the cache check in
				// PreprocessEffect see earlier entries.
				yield return m_LoadCoroutine;
			}
		}
	}

	/// <summary>
	/// Joins the effect path, animation name, start time and offset with underscores; for example
	/// "fx/a", "appeal" and 0.5 give "fx/a_appeal_0.5_" followed by the offset text. Unlike
	/// GetKeyName, it includes the animation name and offset but not the node.
	/// </summary>
	private string MakeEffectCallbackKey(AppealEffectJSONData.EffectData effectData, AppealEffectJSONData.AnimData animData)
	{
		m_MakeEffectCallbackKeyBuilder.Length = 0;
		m_MakeEffectCallbackKeyBuilder.Append(effectData.EffectPath);
		m_MakeEffectCallbackKeyBuilder.Append('_');
		m_MakeEffectCallbackKeyBuilder.Append(animData.AnimName);
		m_MakeEffectCallbackKeyBuilder.Append('_');
		m_MakeEffectCallbackKeyBuilder.Append(effectData.StartTime.ToString());
		m_MakeEffectCallbackKeyBuilder.Append('_');
		m_MakeEffectCallbackKeyBuilder.Append(effectData.PositionOffset.ToString());
		return m_MakeEffectCallbackKeyBuilder.ToString();
	}

	/// <summary>
	/// 再生されているエフェクトが全て停止する.
	/// </summary>
	public void StopAllEffects()
	{
		// Hides only the controllers recorded by PlayEffect, then empties the record.
		var e = m_PlayingTable.Values.GetEnumerator();

		while (e.MoveNext())
		{
			var playingEffect = e.Current;
			playingEffect.SetActive(false);
		}

		m_PlayingTable.Clear();
	}

	/// <summary>
	/// Registered as each controller's finish callback; it removes the m_PlayingTable entry keyed
	/// by the controller's GameObject name.
	/// </summary>
	private void OnFinishedEffect(ParticlesEffectController effectObj)
	{
		effectObj.SetActive(false);
		m_PlayingTable.Remove(effectObj.name);
	}

	private void PlayEffect(AppealEffectJSONData.EffectData effectData)
	{
		// The indexer throws if the key is absent, but this handler is only registered after
		// PreprocessEffect has stored the key.
		var effect = m_EffectTable[this.GetKeyName(effectData)];
		// The assignment overwrites an existing entry, so replaying the same effect keeps one
		// record.
		m_PlayingTable[GetKeyName(effectData)] = effect;
		effect.SetActive(true);
	}

	private System.Collections.IEnumerator PreprocessEffect(AppealEffectJSONData.EffectData effectData, System.Action<AppealEffectJSONData.EffectData> onLoaded)
	{
		ParticlesEffectController particleEffectController = null;

		// For a cached key, the controller is hidden and re-hooked, and onLoaded runs immediately
		// without another load.
		if (m_EffectTable.TryGetValue(this.GetKeyName(effectData), out particleEffectController))
		{
			particleEffectController.SetActive(false);
			particleEffectController.SetFinishCallback(this.OnFinishedEffect);

			if (onLoaded != null)
			{
				onLoaded(effectData);
			}
			yield break;
		}


		// The bundle loader receives only the file name, with no directory or extension.
		string fileName = Path.GetFileNameWithoutExtension(effectData.EffectPath);

		GameObject effect = null;
		bool isLoaded = false;

		// Resources.Load is synchronous, so the flag can be set at once; the bundle load below
		// signals completion from its callback instead.
		if (effectData.FromResource)
		{
			effect = Resources.Load<GameObject>(effectData.EffectPath);
			isLoaded = true;
		}
		else
		{
			StartCoroutine(TorokkoResource.LoadAssets<GameObject>(
				(assetName, asset) =>
				{

					effect = asset;
					isLoaded = true;

					// Unity's overloaded equality makes this true once the component is destroyed,
					// which is after OnDestroy has run, so the bundle is released here.
					if (this == null)
					{
						TorokkoResource.Release(assetName);
					}
					else
					{
						m_LoadedAssetBundleNameList.Add(assetName);
					}

				}, eAssetType.Effect, gameObject, fileName));
		}

		// Polls once per frame until either load path sets the flag.
		while (!isLoaded)
		{
			yield return null;
		}

		// When the asset is null, onLoaded is never called, so no playback callback is registered
		// for that entry.
		if (effect == null)
		{
			yield break;
		}

		// An empty node attaches the effect to the animation's own transform; otherwise the effect
		// goes under the named child.
		Transform attachTrans = string.IsNullOrEmpty(effectData.Node)
			? m_Animation.transform
			: m_Animation.transform.FindChildByName(effectData.Node);

		// The effect is placed under the attach point with unit scale and the entry's offset and
		// rotation, and it starts hidden.
		var effectInstance = Object.Instantiate(effect, attachTrans);
		Transform effectTrans = effectInstance.transform;
		effectTrans.localScale      = Vector3.one;
		effectTrans.localPosition   = effectData.PositionOffset;
		effectTrans.localEulerAngles = effectData.Rotation;
		particleEffectController = effectInstance.GetComponent<ParticlesEffectController>();
		particleEffectController.SetFinishCallback(this.OnFinishedEffect);
		particleEffectController.SetActive(false);

		// Add throws on a duplicate key; the cache check above prevents this because entries are
		// processed one after another.
		m_EffectTable.Add(this.GetKeyName(effectData), particleEffectController);

		// Applies any sorting set before this controller existed.
		particleEffectController.SetSorting(m_SortingLayer, m_OrderInLayer);

		if (onLoaded != null)
		{
			onLoaded(effectData);
		}
	}

	/// <summary>
	/// ソート順の設定.
	/// </summary>
	/// <param name="sortingLayer">ID.</param>
	/// <param name="orderInLayer">Order.</param>
	public void SetSorting(int sortingLayer, int orderInLayer = 0)
	{
		// The stored values reach controllers created later, and the loop updates the existing
		// ones.
		m_SortingLayer = sortingLayer;
		m_OrderInLayer = orderInLayer;
		var e = m_EffectTable.Values.GetEnumerator();
		while (e.MoveNext())
		{
			e.Current.SetSorting(sortingLayer, orderInLayer);
		}
	}

	public void OnBeforeSerialize()
	{
		m_EffectControllers.Clear();
		var e = m_EffectTable.GetEnumerator();
		while (e.MoveNext())
		{
			m_EffectControllers.Add(new EffectControllerKeyValue(e.Current));
		}
	}

	public void OnAfterDeserialize()
	{
		// Indexer assignment means that if a key appears twice in the list, the last entry wins.
		m_EffectTable.Clear();
		for (int i = 0, count = m_EffectControllers.Count; i < count; i++)
		{
			var keyValue = m_EffectControllers[i];
			m_EffectTable[keyValue.Key] = keyValue.Value;
		}
	}

	private string GetKeyName(AppealEffectJSONData.EffectData data)
	{
		// The start time is formatted to four decimals; for example "fx/a", node "Hand" and 0.5
		// give "fx/a.Hand.00.5000", and a null node gives an empty middle part.
		return string.Format("{0}.{1}.{2:00.0000}", data.EffectPath, data.Node, data.StartTime);
	}
}
