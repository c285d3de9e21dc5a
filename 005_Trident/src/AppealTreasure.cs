/*
 * Loads a treasure chest model and an optional light effect through TorokkoResource and places
 * both under m_Root. It then plays either an open or a miss presentation on them. Initialize
 * starts a coroutine that launches both asset loads on the TorokkoManager singleton, waits until
 * both load flags are set, hangs the effect under the chest's "Lower" child and then calls back.
 * OpenTreasure plays "open" on both Animation components, and AnimationCallbackReceiver events
 * drive OnBeforeOpen and OnFinishedOpen. MissTreasure instead fades the chest materials toward a
 * grey colour. SkipAnimation can cut either presentation short, and OnDestroy releases the bundles
 * and the per-renderer material copies.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AppealTreasure : MonoBehaviour
{
    private static readonly string CLOSE_ANIMATION_NAME = "close";

    private static readonly string OPEN_ANIMATION_NAME = "open";
    private static readonly string BEFORE_OPEN_ANIMATION_KEY = "before_open";

    /// <summary>
    /// Clip times handed to AddCallback for the "open" clip: the before-open event is registered
    /// earlier than the finished event.
    /// </summary>
    private static readonly float OPEN_ANIMATION_CALLBACK_TIME = 3.5f;
    private static readonly float BEFORE_OPEN_CALLBACK_TIME = 2.2f;

    [SerializeField]
    private Transform m_Root;

    [SerializeField]
    private Color m_MissTreasureColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    [SerializeField]
    private float m_MissTreasureAnimationTime;

    [SerializeField]
    private Animator m_LightAnim;

    private Animation m_TreasureAnim;
    private Animation m_EffectAnim;

    private GameObject m_TreasureObject;
    private ResourceObj m_TreasureResource;
    /// <summary>
    /// Filled from renderer.materials, which in Unity gives per-renderer material instances.
    /// OnDestroy destroys them for that reason.
    /// </summary>
    private List<Material> m_MaterialList = new List<Material>();

    private GameObject m_TreasureEffect;
    private ResourceObj m_TreasureEffectResource;

    private Coroutine m_InitializeCoroutine;

    private System.Action m_OnFinishedOpenAnimation;
    /// <summary>
    /// Counts OnFinishedOpen events for the current open. Both the chest and the effect register
    /// one.
    /// </summary>
    private byte m_OpenedCount;

    private System.Action m_OnFinishedMissAnimation;

    private System.Action m_OnBeforeOpenCallback;

    private enum eStatus : int
    {
        None = 0,
        Playing,
        PlayEnd
    }

    /// <summary>
    /// Once set, nothing here clears it. Every later OpenTreasure or MissTreasure call therefore
    /// skips straight to its end.
    /// </summary>
    private bool m_AnimationSkipFlag;
    private eStatus m_AnimationStatus;

    private string m_LoadAssetBundleModelName;
    private string m_LoadAssetBundleEffectName;

    private TreasureJsonData m_TreasureJsonData;


    /// <summary>
    /// Releases both bundle names, destroys the material instances collected for the chest and
    /// releases both ResourceObj handles if present.
    /// </summary>
    private void OnDestroy()
    {
        if (string.IsNullOrEmpty(m_LoadAssetBundleModelName) == false)
        {
            TorokkoResource.Release(m_LoadAssetBundleModelName);
            m_LoadAssetBundleModelName = null;
        }
        if (string.IsNullOrEmpty(m_LoadAssetBundleEffectName) == false)
        {
            TorokkoResource.Release(m_LoadAssetBundleEffectName);
            m_LoadAssetBundleEffectName = null;
        }
        for (int i = 0; i < m_MaterialList.Count; ++i)
        {
            Object.Destroy(m_MaterialList[i]);
        }
        if (m_TreasureResource != null)
        {
            m_TreasureResource.Release();
        }
        if (m_TreasureEffectResource != null)
        {
            m_TreasureEffectResource.Release();
        }
    }

    public void OpenTreasure(System.Action onBeforeOpen, System.Action onFinished)
    {
        // Reset so that both events from this open are counted afresh. This relies on Initialize
        // having created the two Animation components.
        m_OpenedCount = 0;
        m_OnFinishedOpenAnimation = onFinished;
        m_OnBeforeOpenCallback = onBeforeOpen;

        m_TreasureAnim.Play(OPEN_ANIMATION_NAME);
        m_EffectAnim.Play(OPEN_ANIMATION_NAME);
        // If a skip was already requested, the open is fast-forwarded right after it starts.
        if (m_AnimationSkipFlag)
        {
            SkipAnimation();
        }
    }

    public void MissTreasure(System.Action onFinished)
    {
        m_OnFinishedMissAnimation = onFinished;
        // The coroutine checks the skip flag on each loop pass, so a skip set here makes it break
        // at its first check.
        StartCoroutine(MissTreasureAnimation());
        if (m_AnimationSkipFlag)
        {
            SkipAnimation();
        }
    }

    private IEnumerator MissTreasureAnimation()
    {
        // Start colours are snapshotted by index to match m_MaterialList. Rate 0 keeps the start
        // colour and 1 gives the miss colour. For example, rate 0.25 from white toward grey 0.5
        // gives 0.25*0.5 + 0.75*1 = 0.875 per channel.
        Color[] startColors = m_MaterialList.Select(m => m.color).ToArray();
        var changeColor = new System.Action<float>((rate) =>
        {
            for (int i = 0; i < m_MaterialList.Count; i++)
            {
                m_MaterialList[i].color = rate * m_MissTreasureColor + (1.0f - rate) * startColors[i];
            }
        });

        var elapsedTime = 0.0f;
        while (elapsedTime < m_MissTreasureAnimationTime)
        {
            if (m_AnimationSkipFlag)
            {
                break;
            }

            // Yields before each blend, and the rate is taken before deltaTime is added. The first
            // frame therefore blends at rate 0.
            yield return null;
            var rate = elapsedTime / m_MissTreasureAnimationTime;
            changeColor(rate);
            elapsedTime += TimeManager.deltaTime;
        }
        // Always finishes at the full miss colour, including after a skip breaks the loop.
        changeColor(1.0f);

        if (m_OnFinishedMissAnimation != null)
        {
            m_OnFinishedMissAnimation();
        }
    }

    public void SkipAnimation()
    {
        // The finished-open callback runs immediately and is then replaced with an empty action.
        // The clip's own events can no longer notify the caller a second time.
        m_AnimationSkipFlag = true;
        if (m_OnFinishedOpenAnimation != null)
        {
            m_OnFinishedOpenAnimation();
            m_OnFinishedOpenAnimation = () => { };
        }
        if (m_TreasureAnim != null)
        {
            var animState = m_TreasureAnim[OPEN_ANIMATION_NAME];
            // A normalized speed of a million clip lengths per second makes the open clip reach
            // its end within the next update.
            animState.normalizedSpeed = 1000000;
        }
        if (m_EffectAnim != null)
        {
            var animState = m_EffectAnim[OPEN_ANIMATION_NAME];
            animState.normalizedSpeed = 1000000;
        }
    }

    public void Initialize(TreasureJsonData jsonData, uint dungeonKind, bool isRare, System.Action onInitialized)
    {
        // Only the waiting coroutine is stopped. Loads already started on TorokkoManager keep
        // running, and their callbacks can still replace the objects.
        if (m_InitializeCoroutine != null)
        {
            StopCoroutine(m_InitializeCoroutine);
        }
        m_InitializeCoroutine = StartCoroutine(InitializedInternal(jsonData, dungeonKind, isRare, onInitialized));
    }

    private IEnumerator InitializedInternal(TreasureJsonData jsonData, uint dungeonKind, bool isRare, System.Action onInitialized)
    {
        m_TreasureJsonData = jsonData;
        // An array, so the load lambdas can set the flags the loop below polls. Index 0 is the
        // chest and index 1 the light effect.
        var isLoaded = new[] { false, false };
        var treasureData = m_TreasureJsonData.GetTreasureData(dungeonKind, (isRare ? TreasureJsonData.TYPE_TREASURE_RARE : TreasureJsonData.TYPE_TREASURE_NORMAL));

        TreasureJsonData.BundleData _treasureBundleData = treasureData.GetTreasureBundleData();
        if (_treasureBundleData != null)
        {
            // The load runs as a coroutine on the TorokkoManager singleton, not on this component.
            SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(
                TorokkoResource.LoadAssets(
                    (assetName, prefab) =>
                    {
                        // The previously held bundle name is released before the new one is
                        // stored. Repeated Initialize calls hold at most one chest bundle.
                        if (string.IsNullOrEmpty(m_LoadAssetBundleModelName) == false)
                        {
                            TorokkoResource.Release(m_LoadAssetBundleModelName);
                            m_LoadAssetBundleModelName = null;
                        }
                        m_LoadAssetBundleModelName = assetName;
                        // The flag is set before the object is built. The waiting loop only checks
                        // on a later frame, so the rest of this callback completes first.
                        isLoaded[0] = true;
                        // Replaces any previous chest at unit scale, offset half a unit back, and
                        // then turns it 180 degrees on Y.
                        m_TreasureObject = RenewObject(prefab, m_TreasureObject, m_Root, Vector3.one, Vector3.back * 0.5f);
                        m_TreasureObject.transform.SetRotY(180.0f);

                        // Rebuilt to match the new chest. Inactive children are included because
                        // of the true argument.
                        m_MaterialList.Clear();
                        var rendererList = m_TreasureObject.GetComponentsInChildren<Renderer>(true);
                        for (int i = 0, iMax = rendererList.Length; i < iMax; ++i)
                        {
                            var renderer = rendererList[i];
                            for (int j = 0, jMax = renderer.materials.Length; j < jMax; ++j)
                            {
                                var material = renderer.materials[j];
                                // Each material's shader is swapped for the one ShaderConst
                                // returns for the same shader name.
                                material.shader = ShaderConst.GetShader(material.shader.name);
                                m_MaterialList.Add(material);
                            }
                        }

                        m_TreasureAnim = m_TreasureObject.GetComponent<Animation>();
                        var callbackReceiver = m_TreasureObject.AddComponent<AnimationCallbackReceiver>();
                        callbackReceiver.AddCallback(OPEN_ANIMATION_NAME, OPEN_ANIMATION_NAME, OPEN_ANIMATION_CALLBACK_TIME, OnFinishedOpen);
                        // The before-open event is registered only on the chest, so OnBeforeOpen
                        // fires once per open.
                        callbackReceiver.AddCallback(OPEN_ANIMATION_NAME, BEFORE_OPEN_ANIMATION_KEY, BEFORE_OPEN_CALLBACK_TIME, OnBeforeOpen);
                        // Automatic play is disabled and "close" is played, so the chest rests
                        // closed until OpenTreasure.
                        m_TreasureAnim.playAutomatically = false;
                        m_TreasureAnim.Play(CLOSE_ANIMATION_NAME);
                    },
                    eAssetType.ItemModel,
                    gameObject,
                    new object[] {
                       _treasureBundleData.ResId,
                       _treasureBundleData.ResId
                    }
            ));
        }
        else
        {
            // With no chest bundle, the existing chest (if any) is reactivated and counted as
            // loaded.
            if (null != m_TreasureObject)
            {
                m_TreasureObject.SetActive(true);
            }

            isLoaded[0] = true;
        }

        TreasureJsonData.BundleData _lightBundleData = treasureData.GetLightBundleData();
        if (_lightBundleData != null)
        {
            SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(
                TorokkoResource.LoadAssets(
                    (assetName, prefab) =>
                    {
                        if (string.IsNullOrEmpty(m_LoadAssetBundleEffectName) == false)
                        {
                            TorokkoResource.Release(m_LoadAssetBundleEffectName);
                            m_LoadAssetBundleEffectName = null;
                        }
                        m_LoadAssetBundleEffectName = assetName;
                        isLoaded[1] = true;
                        // The effect is created at zero position and zero scale and kept inactive
                        // until it is attached below.
                        m_TreasureEffect = RenewObject(prefab, m_TreasureEffect, m_Root, Vector3.zero, Vector3.zero);
                        m_TreasureEffect.SetActive(false);

                        var rendererList = m_TreasureEffect.GetComponentsInChildren<Renderer>(true);
                        foreach (var renderer in rendererList)
                        {
                            foreach (var material in renderer.materials)
                            {
                                material.shader = ShaderConst.GetShader(material.shader.name);
                            }
                        }

                        m_EffectAnim = m_TreasureEffect.GetComponent<Animation>();
                        var callbackReceiver = m_TreasureEffect.AddComponent<AnimationCallbackReceiver>();
                        // Registers the second OnFinishedOpen source that the count in
                        // OnFinishedOpen waits for.
                        callbackReceiver.AddCallback(OPEN_ANIMATION_NAME, OPEN_ANIMATION_NAME, OPEN_ANIMATION_CALLBACK_TIME, OnFinishedOpen);
                        m_EffectAnim.playAutomatically = false;
                        m_EffectAnim.Play(CLOSE_ANIMATION_NAME);
                    },
                    eAssetType.ItemModel,
                    gameObject,
                    new object[] {
                        _lightBundleData.ResId,
                        _lightBundleData.ResId
                    }
            ));
        }
        else
        {
            // With no light bundle, the slot counts as loaded and any earlier effect object is
            // kept.
            isLoaded[1] = true;
        }

        while (!isLoaded[0] || !isLoaded[1])
        {
            yield return null;
        }

        // Assumes the chest prefab has a child named "Lower". The effect is attached only when an
        // effect object exists at this point.
        if (null != m_TreasureEffect)
        {
            var treasureLower = m_TreasureObject.transform.Find("Lower");
            var effectTrans = m_TreasureEffect.transform;
            effectTrans.AttachParent(treasureLower);

            // Keeps the size of the effect's forward z but takes its sign from Lower. For example,
            // effect z -0.8 with Lower z 0.6 becomes 0.8.
            Vector3 effectForward = effectTrans.forward;
            float zSign = Mathf.Abs(effectForward.z);
            {
                var forward = treasureLower.forward;
                effectForward.z = zSign * Mathf.Sign(forward.z);
            }
            effectTrans.forward = effectForward;

            m_TreasureEffect.SetActive(true);
        }

        // Cleared before the callback, so a later Initialize does not try to stop a finished
        // coroutine.
        m_InitializeCoroutine = null;
        if (onInitialized != null)
        {
            onInitialized();
        }
    }

    /// <summary>
    /// A null prefab returns null and leaves the old object in place. Otherwise the old object is
    /// destroyed, and the new instance is attached to the parent at pos and then scaled.
    /// </summary>
    private GameObject RenewObject(GameObject prefab, GameObject oldObj, Transform parent, Vector3 scale, Vector3 pos)
    {
        if (null == prefab)
        {
            return null;
        }

        if (null != oldObj)
        {
            Object.Destroy(oldObj);
        }

        var obj = Object.Instantiate(prefab);
        var trans = obj.transform;
        trans.AttachParent(parent, pos);
        trans.SetScale(scale);
        return obj;
    }

    /// <summary>
    /// The caller is notified from the second event onward. The first event, from either the chest
    /// or the effect clip, only increments the count.
    /// </summary>
    private void OnFinishedOpen()
    {
        ++m_OpenedCount;
        if (m_OpenedCount < 2)
        {
            return;
        }

        if (m_OnFinishedOpenAnimation != null)
        {
            m_OnFinishedOpenAnimation();
        }
    }

    /// <summary>
    /// Rebind resets the light animator so that "Lighting" plays from the start, and then the
    /// caller's before-open callback runs.
    /// </summary>
    private void OnBeforeOpen()
    {
        m_LightAnim.Rebind();
        m_LightAnim.Play("Lighting");

        if (m_OnBeforeOpenCallback != null)
        {
            m_OnBeforeOpenCallback();
        }
    }
}
