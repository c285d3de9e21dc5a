/*
 * Plays a unit's limit-break animation: a second copy of the unit's model is loaded and placed on
 * the left, while the existing model is placed on the right. The two models slide toward the
 * centre, speeding or slowing with distance. As they close in, their outlines and a shader change
 * rate fade toward white, and a flash effect is spawned. Once both models meet, the copy is
 * hidden, the original fades back from white, and the text and bright effects and an "appeal"
 * animation play before the effect finishes. SubUpdate drives all of this through m_State,
 * starting from the callback that Startup's asynchronous model load fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitEffectLimitBreak : UnitEffectProduct
{
    public enum eState
    {
        Start = 0,

        StartWait,

        CharaMoveStart,

        CharaMoveFlash,

        LimitBreakWhiteFadeOut,

        FinishLimitBreak,

        FinishWait,
    }

    /// <summary>
    /// Startup sets Start, and SubUpdate has no case for it, so nothing moves until the model-load
    /// callback switches to StartWait.
    /// </summary>
    protected eState m_State = eState.Start;

    [SerializeField]
    private Sprite m_Sprite;

    /// <summary>
    /// Timer shared by StartWait and LimitBreakWhiteFadeOut; it is reset to 0 when StartWait ends,
    /// so the white fade starts from 0.
    /// </summary>
    private float m_Duration = 0;

    private float m_FinishDuration = 0;

    [SerializeField]
    private Transform m_HeadEffectRoot;

    [SerializeField]
    private Transform m_AbsorbRoot;

    /// <summary>
    /// Distance both models move each frame. It starts at m_FirstAccelDist and is re-derived while
    /// the base model is inside the speed-change range.
    /// </summary>
    private float m_NowAccelDist = 0;

    [SerializeField]
    private float m_FirstAccelDist = 0;
    [SerializeField]
    private float m_EndAccelDist = 0;

    [SerializeField]
    private float m_ChangeAccelStartDist = 0;
    [SerializeField]
    private float m_ChangeAccelEndDist = 0;

    [SerializeField]
    private float m_FadeStartDist = 0;
    [SerializeField]
    private float m_FadeEndDist = 0;
    [SerializeField]
    private float m_FlashStartDist = 0;
    private GameObject m_FlashEffectObj;
    private GameObject m_FlashEffect;

    private GameObject m_MatCharaObj;
    private AnimationController m_NewAnimController;
    /// <summary>
    /// Outline colour FadeInitialize read last; ModelShaderUpdate uses it for any material not
    /// found in m_OrgColors.
    /// </summary>
    private Color m_OrgColor;
    /// <summary>
    /// Per-material outline colour captured before the fade, so each material can be blended from
    /// its own colour toward white.
    /// </summary>
    private Dictionary<Material, Color> m_OrgColors = new Dictionary<Material, Color>();

    /// <summary>
    /// The existing unit model (m_CharaObj), which moves from +m_FirstDistance toward 0.
    /// </summary>
    private Transform m_BaseCharaTrans;
    /// <summary>
    /// The loaded copy (m_MatCharaObj), which moves from -m_FirstDistance toward 0.
    /// </summary>
    private Transform m_AddCharaTrans;

    [SerializeField]
    private float m_FirstDistance = 250f;
    [SerializeField]
    private float m_AccelDist = 0.1f;

    private readonly static float WHITEFADE_TIME = 0.75f;

    private List<string> m_NewAnimationNames = new List<string>();

    protected override void SubStart()
    {
    }

    protected override void SubUpdate()
    {
        if (m_IsActive == false)
        {
            return;
        }

        // The copy's controller isn't driven by the base class, so it is advanced here every
        // frame.
        if (m_NewAnimController != null)
        {
            m_NewAnimController.Update();
        }

        switch (m_State)
        {
            case eState.StartWait:
                if ((m_Duration += Time.deltaTime) > START_WAIT)
                {
                    m_State = eState.CharaMoveStart;
                    m_Duration = 0;

                    // The original outline colours must be captured here, before the first
                    // ModelShaderUpdate changes them.
                    FadeInitialize();
                }
                break;
            case eState.CharaMoveStart:
            case eState.CharaMoveFlash:
                bool  isBaseEnd = false;
                bool isAddEnd = false;
                Vector3 basePos = m_BaseCharaTrans.localPosition;
                Vector3 addPos = m_AddCharaTrans.localPosition;
                // スピードチェンジ
                if (basePos.x < m_ChangeAccelStartDist)
                {
                    // Linear map of basePos.x from [m_ChangeAccelEndDist, m_ChangeAccelStartDist]
                    // onto [m_EndAccelDist, m_FirstAccelDist]. For example, with range 0..100,
                    // speeds 2..10 and x=50, the result is 2 + 0.5*8 = 6. Below
                    // m_ChangeAccelEndDist the formula keeps extrapolating, since there is no
                    // clamp.
                    m_NowAccelDist = m_EndAccelDist + (basePos.x - m_ChangeAccelEndDist) / (m_ChangeAccelStartDist - m_ChangeAccelEndDist) * (m_FirstAccelDist - m_EndAccelDist);
                }

                // 端まで移動
                if (basePos.x - (m_NowAccelDist * -1) > 0f)
                {
                    m_BaseCharaTrans.AddPosX(m_NowAccelDist * -1);
                }
                else
                {
                    m_BaseCharaTrans.SetPosX(0f);
                    isBaseEnd = true;
                }

                if (addPos.x + (m_NowAccelDist * 1) < 0f)
                {
                    m_AddCharaTrans.AddPosX(m_NowAccelDist * 1);
                }
                else
                {
                    m_AddCharaTrans.SetPosX(0f);
                    isAddEnd = true;
                }
                // Re-read after moving, so the fade and flash checks use this frame's positions.
                basePos = m_BaseCharaTrans.localPosition;
                addPos = m_AddCharaTrans.localPosition;

                // Fade
                float rate = 0f;
                // A rate of 0 at or beyond m_FadeStartDist rises to 1 at m_FadeEndDist. For
                // example, with start 200, end 50 and x=125, the rate is 1 - 75/150 = 0.5. At or
                // below the end it stays 1.
                if (basePos.x < m_FadeStartDist && basePos.x > m_FadeEndDist)
                {
                    rate = 1.0f - (basePos.x - m_FadeEndDist) / (m_FadeStartDist - m_FadeEndDist);
                }
                else if (basePos.x < m_FadeStartDist)
                {
                    rate = 1f;
                }
                else
                {
                    rate = 0f;
                }
                ModelShaderUpdate(m_CharaObj, rate);
                ModelShaderUpdate(m_MatCharaObj, rate);

                // Flash
                if (basePos.x < m_FlashStartDist)
                {
                    // The state check makes the flash spawn only once, on the first frame the base
                    // model passes m_FlashStartDist.
                    if (m_State == eState.CharaMoveStart)
                    {
                        m_State = eState.CharaMoveFlash;

                        m_FlashEffect = Instantiate(m_FlashEffectObj);
                        m_FlashEffect.transform.SetParent(m_AbsorbRoot);
                        m_FlashEffect.transform.SetScale(200f);
                        m_FlashEffect.transform.SetRot(0f, 0f, 0f);
                        m_FlashEffect.transform.SetPos(new Vector3(0f, 0f, 40f));
                    }
                }
                

                // Both sides must have reached 0. The one that arrives first stays snapped at 0
                // until the other does.
                if (isBaseEnd && isAddEnd)
                {
                    m_State = eState.LimitBreakWhiteFadeOut;
                }

                break;

            case eState.LimitBreakWhiteFadeOut:
                // The copy is hidden, and only the original model fades back from white.
                m_MatCharaObj.SetActive(false);

                // Goes from 1 to 0 over WHITEFADE_TIME; for example, after 0.375 s it is 0.5. When
                // it drops below 0 it is clamped, and the state moves on with the timer reset.
                float changeRate = 1.0f - m_Duration / WHITEFADE_TIME;
                if (changeRate < 0f)
                {
                    changeRate = 0f;
                    m_Duration = 0f;
                    m_State = eState.FinishLimitBreak;
                }
                ModelShaderUpdate(m_CharaObj, changeRate);
                m_Duration += Time.deltaTime;
                break;

            case eState.FinishLimitBreak:

                // This state runs for a single frame: it spawns the effects, tries the appeal
                // animation and moves straight to FinishWait.
                m_TextEffect = Instantiate(m_TextEffectObj);
                m_TextEffect.transform.SetParent(m_HeadEffectRoot);
                m_TextEffect.transform.SetScale(96, 96, 96);
                m_TextEffect.transform.SetRot(0f, 0f, 0f);
                m_TextEffect.transform.SetPos(new Vector3(0f, 0f, 40f));

                m_BrightEffect = Instantiate(m_BrightEffectObj);
                m_BrightEffect.transform.SetParent(m_AbsorbRoot);
                m_BrightEffect.transform.SetScale(128, 128, 128);
                m_BrightEffect.transform.SetRot(0f, 0f, 0f);
                m_BrightEffect.transform.SetPos(new Vector3(0f, 100f, 40f));

                // 動作
                CharaAppeal();

                m_State = eState.FinishWait;
                break;

            case eState.FinishWait:
                // Holds the finished effect for 3 seconds before tearing it down.
                if ((m_FinishDuration += Time.deltaTime) > 3f)
                {
                    EffectProductFinish();
                }

                break;
        }
    }

    protected override void SubDestroy()
    {
        // Also reached after EffectProductFinish; the null check in DeleteCharaModel makes a
        // second call do nothing.
        DeleteModelData();
    }

    public void Startup(GameObject _3dObj, uint _useUnitId, int avatarNo, System.Action _finish)
    {
        // 一旦起動
        Startup(_3dObj, _finish);

        m_State = eState.Start;


        m_FlashEffectObj = LoadEffect("Effects/CommonEffects/uef_flash/Prefab/uef_flash");
        m_TextEffectObj = LoadEffect("Effects/SingleEffects/uef_limitBText/Prefab/uef_limitBText");
        m_BrightEffectObj = LoadEffect("Effects/CommonEffects/uef_charaBright/Prefab/uef_charaBright");

        m_Duration = 0;
        m_FinishDuration = 0;

        // The speed starts at the first value. It only changes once the base model enters the
        // speed-change range.
        m_NowAccelDist = m_FirstAccelDist;

        // The model loads asynchronously; everything that needs the copy is set up in this
        // callback.
        GetModel(_useUnitId, avatarNo, (GameObject obj) =>
        {
            m_MatCharaObj = obj;
            m_AddCharaTrans = m_MatCharaObj.transform;
            m_AddCharaTrans.SetParent(m_ModelParent);
            m_AddCharaTrans.SetScale(150);
            m_AddCharaTrans.SetRot(0f, 0f, 0f);
            // The copy starts mirrored left at z 300, opposite the base model placed below.
            m_AddCharaTrans.SetPos(new Vector3(m_FirstDistance * -1, 0f, 300f));

            // アニメーションのキャッシュ
            m_NewAnimationNames.Clear();
            // All clip names on the copy's Animation component are collected by enumerating its
            // AnimationState entries.
            var new_anim = m_MatCharaObj.GetComponent<Animation>();
            foreach (AnimationState anim in new_anim)
            {
                m_NewAnimationNames.Add(anim.name);
            }

            string anim_name = "idle";
            // The clip name is chosen by checking the base model's clip list, not the copy's.
            if (m_AnimationNames.Contains(anim_name) == false)
            {
                anim_name = "idel";
            }
            var data = new AnimationData(anim_name, WrapMode.Loop);
            m_NewAnimController = new AnimationController(new_anim, data, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any);
            // Identity mapping: clip names are passed to the controller unchanged.
            m_NewAnimController.GetAnimationNameFunction = (string n) =>
            {
                return n;
            };
            m_MatCharaObj.SetActive(true);

            m_BaseCharaTrans = m_CharaObj.transform;
            m_BaseCharaTrans.SetPos(new Vector3(m_FirstDistance * 1, 0f, 300f));

            // Only now does SubUpdate start doing anything.
            m_State = eState.StartWait;
        });
    }

    protected override void EffectProductFinish()
    {
        // The spawned effects are destroyed before the copy model is deleted and the base class
        // finishes.
        GameObject.Destroy(m_FlashEffect);
        GameObject.Destroy(m_TextEffect);
        GameObject.Destroy(m_BrightEffect);

        DeleteModelData();
        base.EffectProductFinish();
    }

    private void DeleteModelData()
    {
        DeleteCharaModel();
        m_NewAnimController = null;
    }

    private void UpdateStateCallback(UnitEffectMaterial.eState _status)
    {
    }

    private void FinishCallback(UnitEffectMaterial _eff)
    {
        GameObject.Destroy(_eff.gameObject);
    }

    /// <summary>
    /// Plays "appeal" once, only if the base model has that clip, its controller exists, and it is
    /// currently on its default animation; otherwise nothing plays.
    /// </summary>
    private void CharaAppeal()
    {
        if (!m_AnimationNames.Contains("appeal"))
        {
            return;
        }
        if (m_AnimController == null)
        {
            return;
        }
        if (!m_AnimController.IsPlayingDefaultAnimation())
        {
            return;
        }

        // アニメーション
        var data = new AnimationData("appeal", WrapMode.Once);
        m_AnimController.Play(new AnimationData[] { data }, true);
    }

    public void GetModel(uint modelId, int avatarNo, System.Action<GameObject> gotCallback)
    {
        // The callback is wrapped so that a null gotCallback is skipped.
        StartCoroutine(LoadModel(modelId, avatarNo, (GameObject obj) =>
        {
            if (gotCallback != null)
            {
                gotCallback(obj);
            }
        }));
    }

    private IEnumerator LoadModel(uint modelId, int avatarNo, System.Action<GameObject> onFinish)
    {
        GameObject add_obj = null;
        // The loader runs on the TorokkoManager singleton's coroutine runner and is awaited here.
        // Before storing the new bundle name, the previously recorded bundle is released.
        yield return SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(TorokkoResource.LoadAssets(
            (string assetBundleName, GameObject asset) =>
            {
                if (!string.IsNullOrEmpty(m_LoadAssetBundleName))
                {
                    TorokkoResource.Release(m_LoadAssetBundleName);
                    m_LoadAssetBundleName = null;
                }
                m_LoadAssetBundleName = assetBundleName;
                add_obj = GameObject.Instantiate(asset);

                ApplyShader(add_obj);
            }
            , eAssetType.MenuCharaModel, gameObject, modelId, avatarNo)
        );

        // add_obj stays null if the load callback never ran, and onFinish then receives null.
        if (onFinish != null)
        {
            onFinish(add_obj);
        }
    }

    /// <summary>
    /// シェーダーを適用する
    /// </summary>
    /// <param name="obj"></param>
    private void ApplyShader(GameObject obj)
    {
        Renderer[] childRenderers = obj.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer childRenderer in childRenderers)
        {
            foreach (Material m in childRenderer.materials)
            {
                // Every material on every renderer, including inactive ones, is switched to the
                // shader that has the _OutlineColor, _ChangedColor and _ChangeRate properties used
                // below.
                m.shader = Shader.Find("Custom/ToonCharacterChangeableColor");
            }
        }
    }


    private void DeleteCharaModel()
    {
        if (m_MatCharaObj != null)
        {
            // Only the first Renderer found has its material instances destroyed, before the
            // object itself is destroyed immediately.
            var renderer = m_MatCharaObj.GetComponentInChildren<Renderer>();
            if (renderer != null && renderer.materials != null)
            {
                foreach (var mat in renderer.materials)
                {
                    GameObject.DestroyImmediate(mat);
                }
            }

            GameObject.DestroyImmediate(m_MatCharaObj);
            m_MatCharaObj = null;
        }
    }

    /// <summary>
    /// モデルシェーダー更新
    /// </summary>
    /// <param name="_model"></param>
    /// <param name="rate"></param>
    private void ModelShaderUpdate(GameObject _model, float rate)
    {
        // Inactive renderers are included, so hidden parts change too.
        Renderer[] meshs = _model.GetComponentsInChildren<Renderer>(true);

        
        foreach (Renderer mesh in meshs)
        {
            foreach (Material m in mesh.materials)
            {
                Color c = m.GetColor("_OutlineColor");
                Color org;
                if (!m_OrgColors.TryGetValue(m, out org))
                {
                    org = m_OrgColor;
                }
                // Each material's own outline colour, saved by FadeInitialize, at rate 0; white at 1.
                c.r = org.r + rate * (1 - org.r);
                c.g = org.g + rate * (1 - org.g);
                c.b = org.b + rate * (1 - org.b);
                m.SetColor("_OutlineColor", c);

                //体のみ
                m.SetFloat("_ChangeRate", rate);
                
            }
        }
    }

    /// <summary>
    /// Records each material's outline colour on both models and sets their change colour to white.
    /// It needs m_MatCharaObj to be loaded already.
    /// </summary>
    private void FadeInitialize()
    {
        Renderer[] meshs = m_CharaObj.GetComponentsInChildren<Renderer>(true);
        // Cleared so that colours from an earlier run aren't reused.
        m_OrgColors.Clear();

        foreach (Renderer mesh in meshs)
        {
            foreach (Material m in mesh.materials)
            {
                m_OrgColor = m.GetColor("_OutlineColor");
                m_OrgColors[m] = m_OrgColor;
                m.SetColor("_ChangedColor", new Color(1, 1, 1));
            }
        }

        Renderer[] new_meshs = m_MatCharaObj.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer mesh in new_meshs)
        {
            foreach (Material m in mesh.materials)
            {
                m_OrgColor = m.GetColor("_OutlineColor");
                m_OrgColors[m] = m_OrgColor;
                m.SetColor("_ChangedColor", new Color(1, 1, 1));
            }
        }
    }
}
