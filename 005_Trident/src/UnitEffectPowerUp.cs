/*
 * Shows a unit level-up. The unit model is loaded, then a level number counts up from the old
 * level to the new one, each step popping its digits with an iTween scale and a sound. After an
 * optional command-unlock pop-in, level-up text and a bright effect spawn over the model, and a
 * "breath" animation and a sound play. After 4.5 seconds the effect finishes. SubUpdate steps
 * through m_State, but the counting loop also depends on iTween's completion callback, which moves
 * PopLevelUpWait forward. Spawned effects can have their sorting order shifted by a
 * caller-supplied offset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UnitEffectPowerUp : UnitEffectProduct
{
    /// <summary>演出の種類. 値はソート順のずらし</summary>
    public enum eType { Normal = 0, Exchange }

    public enum eState
    {
        StartWait = 0,

        PopLevelUp,

        PopLevelUpWait,

        FinishLevelUp,

        DispUnlockCommand,

        DispFinishWait,

        FinishUnlockCommand,

        FinishWait,
    }

    /// <summary>
    /// Moves forward each frame in SubUpdate, except PopLevelUpWait, which only PopScaleDownLvText
    /// leaves.
    /// </summary>
    protected eState m_State = eState.StartWait;

    [Header("----- UnitEffectPowerUp -----------------")]

    [SerializeField]
    private Transform m_HeadEffectRoot;

    [SerializeField]
    private Transform m_AbsorbRoot;

    [SerializeField]
    private Text m_LevelText;

    [SerializeField]
    private Text m_LevelValue;

    [SerializeField]
    private GameObject m_UnlockCommandRoot;
    [SerializeField]
    private Image m_CommandIcon;
    [SerializeField]
    private Text m_CommandNameText;

    /// <summary>
    /// Timer for StartWait, DispUnlockCommand and DispFinishWait, reset at each handoff; Startup
    /// seeds it with -0.5.
    /// </summary>
    private float m_Duration = 0;
    private float m_FinishDuration = 0;

    /// <summary>
    /// The level shown now; it is incremented once per pop until it equals m_AfterDispLv.
    /// </summary>
    private int m_DispLv;
    private int m_AfterDispLv;

    /// <summary>
    /// Added to the sortingOrder of every renderer in the spawned effects.
    /// </summary>
    private int m_SortingOffset;

    private ResourceObj m_Res;
    private UnityUIAtlas m_atlas;

    private bool m_IsCommandUnlock;

    private MasterCommand.MasterCommandData m_CommandData;

    /// <summary>
    /// Counts the pops in this run and selects the sound for each one.
    /// </summary>
    private int m_LevelUpCount;

    private readonly float ICON_LARGE_SCALE = 1.2f;
    private readonly float ICON_FINISH_SCALE = 1f;
    private readonly float TEXT_FINISH_SCALE = 1f;
    /// <summary>
    /// Split point of the unlock pop-in: the icon grows until this time and then settles, while the
    /// name text only opens after it.
    /// </summary>
    private readonly float CHECK_POINT_TIME = 0.23f;
    private readonly float COMMAND_POP_FINISH_TIME = 0.35f;

    protected override void SubStart()
    {
    }

    protected override void SubUpdate()
    {
        if (m_IsActive == false)
        {
            return;
        }

        switch (m_State)
        {
            case eState.StartWait:
                if ((m_Duration += Time.deltaTime) > START_WAIT)
                {
                    m_State = eState.PopLevelUp;
                    m_Duration = 0;
                }
                break;

            case eState.PopLevelUp:
                // For example, with _lv 5 and _afterLv 7, this shows 6, then 7, and the tween
                // callback then ends the loop.
                m_DispLv++;
                m_LevelValue.text = m_DispLv.ToString();

                PopLvAnimation();
                m_State = eState.PopLevelUpWait;
                break;

            // Waits for the iTween completion callback to choose the next state.
            case eState.PopLevelUpWait:


                break;

            case eState.FinishLevelUp:
                if (m_IsCommandUnlock)
                {
                    m_State = eState.DispUnlockCommand;
                    m_UnlockCommandRoot.SetActive(true);
                    // The icon starts at scale 0 and the name text is flattened vertically, ready
                    // for the pop-in below.
                    m_CommandIcon.GetRectTransform().SetScale(0f);
                    m_CommandNameText.GetRectTransform().SetScaleY(0f);
                }
                else
                {
                    m_State = eState.FinishUnlockCommand;
                }
                break;

            case eState.DispUnlockCommand:
                if ((m_Duration += Time.deltaTime) > COMMAND_POP_FINISH_TIME)
                {
                    m_CommandIcon.GetRectTransform().SetScale(1);
                    m_CommandNameText.GetRectTransform().SetScaleY(1);
                    m_State = eState.DispFinishWait;

                    m_Duration = 0;
                }
                else
                {
                    float scale = 0f;
                    float textX = 0f;
                    // For example, at 0.29 s, progress past the split is 0.06/0.12 = 0.5. The
                    // text's Y scale is then 0.5 and the icon is 1.2 - 0.5*0.2 = 1.1. At 0.115 s
                    // the icon is 0.5*1.1 + 0.1 = 0.65 and the text is still 0.
                    if (m_Duration > CHECK_POINT_TIME)
                    {
                        textX = (m_Duration - CHECK_POINT_TIME) / (COMMAND_POP_FINISH_TIME - CHECK_POINT_TIME);
                    }

                    if (m_Duration < CHECK_POINT_TIME)
                    {
                        scale = m_Duration / CHECK_POINT_TIME * (ICON_LARGE_SCALE - 0.1f) + 0.1f;
                    }
                    else
                    {
                        scale = ICON_LARGE_SCALE - (m_Duration - CHECK_POINT_TIME) / (COMMAND_POP_FINISH_TIME - CHECK_POINT_TIME) * (ICON_LARGE_SCALE - ICON_FINISH_SCALE);
                    }

                    m_CommandIcon.GetRectTransform().SetScale(scale);
                    m_CommandNameText.GetRectTransform().SetScaleY(textX);
                }
                break;

            case eState.DispFinishWait:
                // Holds the unlocked command on screen for 0.4 seconds.
                if ((m_Duration += Time.deltaTime) > 0.4f)
                {
                    m_State = eState.FinishUnlockCommand;
                    m_Duration = 0;
                }
                break;

            case eState.FinishUnlockCommand:
                // 残りの演出

                m_TextEffect = Instantiate(m_TextEffectObj);
                // The sorting offset is applied to the new instance's renderers right after it is
                // spawned.
                SetSortingOffset(m_TextEffect, m_SortingOffset);
                m_TextEffect.transform.SetParent(m_HeadEffectRoot);
                m_TextEffect.transform.SetScale(96, 96, 96);
                m_TextEffect.transform.SetRot(0f, 0f, 0f);
                m_TextEffect.transform.SetPos(new Vector3(0f, 0f, 40f));

                // キャラにシュワー
                m_BrightEffect = Instantiate(m_BrightEffectObj);
                SetSortingOffset(m_BrightEffect, m_SortingOffset);
                m_BrightEffect.transform.SetParent(m_AbsorbRoot);
                m_BrightEffect.transform.SetScale(128, 128, 128);
                m_BrightEffect.transform.SetRot(0f, 0f, 0f);
                m_BrightEffect.transform.SetPos(new Vector3(0f, 100f, 40f));

                CharaAppeal();

                m_State = eState.FinishWait;
                SoundManager.PlaySE(SoundConst.HunterLvUp);
                break;

            case eState.FinishWait:
                // 演出を見せる時間
                if ((m_FinishDuration += Time.deltaTime) > 4.5f)
                {
                    EffectProductFinish();
                }

                break;
        }
    }

    /// <summary>
    /// Shows a single level step, from _lv to _lv + 1.
    /// </summary>
    public void Startup(uint _unitId, int _lv, System.Action _finish, int sortingOffset = 0)
    {
        Startup(_unitId, _lv, _lv + 1, _finish, sortingOffset);
    }

    public void Startup(uint _unitId, int _lv, int _afterLv, System.Action _finish, int sortingOffset = 0)
    {
        m_ScriptActive = true;
        // Hidden until the model has loaded, when the callback shows them with the start level.
        m_LevelText.gameObject.SetActive(false);
        m_LevelValue.gameObject.SetActive(false);
        m_UnlockCommandRoot.SetActive(false);
        m_IsCommandUnlock = false;
        m_LevelUpCount = 0;

        m_DispLv = _lv;
        m_AfterDispLv = _afterLv;

        GetModel(_unitId, (GameObject obj) =>
        {
            // The base Startup runs only once the model exists, so everything that needs it is set
            // up inside this callback.
            Startup(obj, false, _finish);

            m_TextEffectObj = LoadEffect("Effects/CommonEffects/uef_joinLvupText/Prefab/uef_levelupText");
            m_BrightEffectObj = LoadEffect("Effects/CommonEffects/uef_charaBright/Prefab/uef_charaBright");

            m_SortingOffset = sortingOffset;

            m_LevelText.gameObject.SetActive(true);
            m_LevelValue.gameObject.SetActive(true);

            m_LevelText.text = TextGetter.Get("Common_Lv_Type3");
            m_LevelValue.text = m_DispLv.ToString();

            // A negative start makes StartWait last 0.5 seconds longer than START_WAIT.
            m_Duration = -0.5f;
            m_FinishDuration = 0;

            m_State = eState.StartWait;
        });
    }

    private void SetSortingOffset(GameObject target, int offset)
    {
        Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            // Adds to each renderer's existing order, including inactive ones, rather than
            // replacing it.
            renderers[i].sortingOrder += offset;
        }
    }

    protected override void EffectProductFinish()
    {
        GameObject.Destroy(m_TextEffect);
        GameObject.Destroy(m_BrightEffect);

        // Only the references are dropped here; the spawned effects are destroyed just above.
        m_atlas = null;
        m_Res = null;

        base.EffectProductFinish();
    }

    /// <summary>
    /// Plays "breath" once, only when the model has that clip, its controller exists, and it is on
    /// its default animation.
    /// </summary>
    private void CharaAppeal()
    {
        // 基本体がなかったら止まる
        if (!m_AnimationNames.Contains("breath"))
        {
            return;
        }

        // アニメーションが更新できてなかったら止まる
        if (m_AnimController == null)
        {
            return;
        }
        if (!m_AnimController.IsPlayingDefaultAnimation())
        {
            return;
        }

        // アニメーション
        var data = new AnimationData("breath", WrapMode.Once);
        m_AnimController.Play(new AnimationData[] { data }, true);
    }

    public void PopLvAnimation()
    {
        PopLvAnimScaleDown();
    }

    private void PopLvAnimScaleDown()
    {
        m_LevelUpCount++;
        SoundManager.PlaySE(SoundConst.GetLevelUpSe(m_LevelUpCount));

        // Any scale tween still running on the number is stopped, so the new pop starts from a
        // clean 1.5.
        iTween.Stop(m_LevelValue.gameObject, "scale");

        var args = new Hashtable();
        m_LevelValue.transform.SetScaleX(1.5f);
        m_LevelValue.transform.SetScaleY(1.5f);
        args.Add("x", TEXT_FINISH_SCALE);
        args.Add("y", TEXT_FINISH_SCALE);
        args.Add("time", 0.3f);
        args.Add("delay", 0.01f);
        args.Add("isLocal", true);
        args.Add("easetype", iTween.EaseType.easeOutSine);
        // iTween calls this method by name on this component's GameObject, so renaming
        // PopScaleDownLvText would stop the count-up.
        args.Add("oncomplete", "PopScaleDownLvText");
        args.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(m_LevelValue.gameObject, args);
    }

    /// <summary>
    /// Called when each pop tween completes. It loops back to PopLevelUp until the shown level
    /// reaches the target, then moves on to FinishLevelUp.
    /// </summary>
    private void PopScaleDownLvText()
    {
        if (m_DispLv != m_AfterDispLv)
        {
            m_State = eState.PopLevelUp;
        }
        else
        {
            m_State = eState.FinishLevelUp;
        }
    }

    public void GetModel(uint modelId, System.Action<GameObject> gotCallback)
    {
        // The callback is wrapped so that a null gotCallback is skipped.
        StartCoroutine(LoadModel(modelId, (GameObject obj) =>
        {
            if (gotCallback != null)
            {
                gotCallback(obj);
            }
        }));
    }

    private IEnumerator LoadModel(uint modelId, System.Action<GameObject> onFinish)
    {
        GameObject add_obj = null;
        // Awaited on the TorokkoManager runner. The avatar number comes from PlayerManager, and
        // any previously recorded asset bundle is released before the new name is stored.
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
            , eAssetType.MenuCharaModel, gameObject, modelId, SingletonMonoBehaviour<PlayerManager>.Instance.GetAvatarNo(modelId))
        );

        // add_obj is null if the load callback never ran.
        if (onFinish != null)
        {
            onFinish(add_obj);
        }
    }



    public static UnitEffectPowerUp LoadPrefab()
    {
        // Returns null if no prefab with this component exists at that Resources path.
        return Resources.Load<UnitEffectPowerUp>("ClientEffect/EffectPowerUp");
    }


    private void SetSprite()
    {
        // Needs m_atlas and m_CommandData to be assigned. The sprite name is built from the
        // command's ID.
        Sprite sprite = m_atlas.GetSprite(TorokkoUtil.GetCommandSpriteName((ASBattleMasterData.CommandID)m_CommandData.commandId, true));
        m_CommandIcon.SetSprite(sprite);
    }
}
