/*
 * Base panel that shows one user unit's detail. Initialize stores the unit data, then InitDisp
 * looks up the master record by unit id, sets the name and loads the icon atlas through an
 * IconResource that is created on first use and released on destroy. Subclasses build command and
 * ability button data with the two list helpers and pass it to SetButtonList, which reuses pooled
 * buttons. UnitFavorid sends a network request behind a tap guard and shows an error alert on
 * failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitDetailProfileBase : MonoBehaviour
{
    [SerializeField] protected UnityUIAtlas m_SourceAtlas;
    [SerializeField] protected IconComponent m_UnitIcon;
    [SerializeField] protected Sprite m_NoImageIcon;
    [SerializeField] protected Text m_UnitNameText;

    [SerializeField] protected RectTransform m_CommandRoot;
    [SerializeField] protected GameObject m_CommandDetail;
    [SerializeField] protected Text m_CommandDetailName;
    [SerializeField] protected Text m_CommandDesc;
    [SerializeField] protected Text m_CommandDetailCoolTime;

    [SerializeField] protected RectTransform m_AbilityRoot;

    protected UserUnitData m_UnitData;
    protected IconResource m_IconResource;

    /// <summary>
    /// Pools kept across refreshes by SetButtonList; entries beyond the current data count are
    /// deactivated, not destroyed.
    /// </summary>
    protected List<UnitCommandButton> m_CommandButtonList = new List<UnitCommandButton>();
    protected List<AbilityButton> m_UnitAbilityButtonList = new List<AbilityButton>();

    // ===========================================================
    // Monobehaviour methods.
    // ===========================================================
    void Start ()
	{
	    this.OnStart();
	}

    protected virtual void OnStart()
    {
    }

    void OnDestroy()
    {
        this.OnDestroyMethod();
    }

    /// <summary>
    /// Releases the icon resource created in InitDisp; an override that skips this base call leaves
    /// it unreleased.
    /// </summary>
    protected virtual void OnDestroyMethod()
    {
        if (m_IconResource != null)
        {
            m_IconResource.Release();
        }
    }

    // ===========================================================
    // Other methods.
    // ===========================================================
    public void Initialize(UserUnitData _unitData)
    {
        // Must run before Refresh, since InitDisp dereferences m_UnitData.
        m_UnitData = _unitData;
        this.InitDisp();
    }

    public virtual void Refresh()
    {
        this.InitDisp();
    }

    private void InitDisp()
    {
        MasterUnit.MasterUnitData md = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(m_UnitData.unitId.ToString());

        // アイコンを読み込み
        if(m_IconResource == null)
        {
            // Created once; its callback calls Refresh, which reruns InitDisp so the icon is
            // redrawn once loading finishes, and the null check keeps that rerun from creating a
            // second resource.
            m_IconResource = new IconResource(1, this, () =>
            {
                this.Refresh();
            }, this.gameObject);
        }
        if (m_UnitIcon != null)
        {
            m_UnitIcon.InitUnitIcon_Type_None(md.iconName, md.atlasName, atlasName => { return m_IconResource.LoadAtlas(atlasName, eAssetType.CharaIcon); });
        }
        m_UnitNameText.text = md.name;
    }

    protected void SetCommandsListData(MasterUnit.MasterUnitData _md, ushort level, bool _isSpecial, uint _index, ref List<UnitCommandButtonData>  _cList)
    {
        UnitCommandButtonData command = new UnitCommandButtonData();

        // Added before initialization, so the caller's list grows by one even for an empty slot.
        _cList.Add(command);

        // Null master data gives command id 0 and rarity 0, and any id of 0 also forces rarity to
        // 0, so an empty slot carries no rarity.
        uint commandid = _md?.commandIdList[(int)_index] ?? 0;
        // Only the last command slot can be locked, and only while level is below the unlock
        // level.
        var _lockLast = _index == TorokkoConst.LAST_COMMAND_INDEX && level < TorokkoConst.UNLOCK_LAST_COMMAND_LEVEL;
        byte rarity = _md?.rarity ?? 0;
        if (commandid == 0)
        {
            commandid = 0;
            rarity = 0;

        }
        command.Initialize(commandid, _isSpecial, _lockLast, rarity);
    }

    protected void SetAbilitysListData(MasterUnit.MasterUnitData _md, uint _index, ref List<AbilityButtonData> _cList)
    {
        AbilityButtonData ability = new AbilityButtonData();

        _cList.Add(ability);        
        uint abilityid = _md?.AbilityIdList[(int)_index] ?? 0;

        ability.Initialize(abilityid);
    }

    /// <summary>
    /// Matches button count to data count: 3 entries with 5 pooled buttons reuse buttons 0–2 and
    /// hide 3–4, while 6 entries reuse all 5 and instantiate one more from prefab. onSet fills each
    /// button from its index and data.
    /// </summary>
    protected void SetButtonList<T1, T2>(List<T1> buttonList, T1 prefab, List<T2> dataList, RectTransform parent, Action<int, T1, T2> onSet)
        where T1 : MonoBehaviour
    {
        int index = 0;
        for (; index < dataList.Count; index++)
        {
            // ボタンの取得。足りない分は生成します。
            T1 button = null;
            if (index < buttonList.Count)
            {
                button = buttonList[index];
            }
            else
            {
                button = GameObject.Instantiate(prefab);
                buttonList.Add(button);
            }

            // 生成したボタンを有効化＆親に設定
            button.gameObject.SetActive(true);
            button.transform.SetParent(parent);
            // Z position and scale are reset after reparenting, so reused and new buttons end up
            // with the same layout.
            button.transform.SetPosZ(0);
            button.transform.SetScale(1f);
            onSet.Invoke(index, button, dataList[index]);
        }

        // Continues from the first loop's index, hiding only the surplus buttons.
        for (; index < buttonList.Count; index++)
        {
            buttonList[index].gameObject.SetActive(false);
        }
    }

    // ===========================================================
    // 通信 methods.
    // ===========================================================

    public void UnitFavorid(Action _callback)
    {
        // The guard stays up until the success callback or OpenErrorUnitFavorid closes it.
        MenuManager.OpenTapGuard();
        var unitFavorid = new NetworkAPI_UnitFavorid();
        unitFavorid.Run(
            m_UnitData,
            res =>
            {
                MenuManager.CloseTapGuard();

                if (_callback != null) { _callback(); }
            },
            OpenErrorUnitFavorid
            );
    }

    private void OpenErrorUnitFavorid(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        PopupData popupData = api.GetPopupData(true);
        // Captured for the dismiss callback, where a non-empty URL triggers a screen transition.
        string mAppLayerUrl = popupData.leftBtnUrl;
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            popupData.message,
            popupData.leftBtnName,
            (alert, which) =>
            {
                alert.Dismiss();
            },
            d =>
            {
                // 画面遷移があれば実行
                if (!String.IsNullOrEmpty(mAppLayerUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer("AppLayer://MainMenu");
                }
            });
    }
}
