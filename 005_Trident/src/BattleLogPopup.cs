/*
 * Hosts the battle log screen as a popup with one sub-menu panel per tab, and switches between the
 * panels through ChangeMenu. Initialize reads the cached own-log and top-player log lists and any
 * optional return data from SceneControlManager's transfer store. It then opens either the tab
 * named in that return data or the current tab. Each switch activates the new panel, marks its
 * button as selected, and gives the panel its cached list, a setter that writes an updated list
 * back into this popup, and a callback that fades to the battle front top screen. The old panel is
 * hidden only after all of this.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class BattleLogPopup : BasePopupView
{
    /// <summary>
    /// Values double as indices into the three inspector arrays, and Num sizes those arrays, so tab
    /// values must stay below Num.
    /// </summary>
    public enum eMenuType {
        MyBattleLog = 0,
        TopPlayerBattleLog,
        Record,

        Num,
        Other,
    }

    /// <summary>
    /// Return state for reopening this popup: the tab to show and an optional boxed value for
    /// ChangeMenu, which the two log tabs unbox as a ulong.
    /// </summary>
    public class BattleLogTransferData
    {
        public eMenuType m_eTransMenu { get; private set; }
        public object m_param1 { get; private set; }

        public BattleLogTransferData(eMenuType _transMenu, object _param1 = null)
        {
            m_eTransMenu = _transMenu;
            m_param1 = _param1;
        }
    }

    //--------------------------------------------
    // Inspector
    //--------------------------------------------
    [SerializeField]
    private TorokkoButton[] m_btnBattleLogBtns = new TorokkoButton[(int)eMenuType.Num];

    [SerializeField]
    private Transform[] m_btnBattleLogBtnsTrans = new Transform[(int)eMenuType.Num];

    [SerializeField]
    private BaseBattleFrontSubMenu[] m_BattleLogMenuList = new BaseBattleFrontSubMenu[(int)eMenuType.Num];

    /// <summary>
    /// Defaults to MyBattleLog (0), so Initialize with no return data opens the own-log tab.
    /// </summary>
    private eMenuType m_eMenuType;
    /// <summary>
    /// Set in Initialize from the screen aspect ratio and passed to both log panels.
    /// </summary>
    private bool m_IsScrollBarHidden;
    private List<BattleLogData> m_MyLogList;
    private List<BattleLogData> m_TopLogList;

    private bool m_IsAnimation;

    /// <summary>
    /// Widths in a reference space 640 pixels high; together they need 1070 units for the list plus
    /// its scroll bar.
    /// </summary>
    private readonly float ITEM_WIDTH = 1010f;
    private readonly float SCROLL_SPACE = 60f;

    //--------------------------------------------
    // Public
    //--------------------------------------------

    public override void OnPreShow() { }
    public override void OnPostShow() { }

    public override void OnPreClose() { }
    public override int HelpId { get { return 10087; } }

    public void Initialize(bool _isAnimater = true)
    {
        // Screens wider than 3:2 are scaled to a height of 640. For example, 1920x1080 gives
        // 640/1080*1920 ≈ 1137.8, which leaves about 67.8 to spare, so the bar shows. 1280x800
        // gives 1024, which is 46 short, so the bar is hidden. Screens at 3:2 or narrower always
        // hide it.
        float retio_w = Screen.width / 960f;
        float retio_h = Screen.height / 640f;
        float retio;
        if(retio_w > retio_h)
        {
            retio = 640f / Screen.height;
            float all_sizew = retio * Screen.width;
            float w = all_sizew - (ITEM_WIDTH + SCROLL_SPACE);
            if (w >= 0)
            {
                m_IsScrollBarHidden = false;
            }
            else
            {
                m_IsScrollBarHidden = true;
            }
        }
        else
        {
            m_IsScrollBarHidden = true;
        }
        m_MyLogList = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLELOG_MYLIST) as List<BattleLogData>;
        m_TopLogList = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLELOG_TOPLIST) as List<BattleLogData>;

        // A non-null value is cast to BattleLogTransferData, which is the type BattleLogShowPopup
        // writes under this key before a replay.
        object transData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLELOG_TRANSFERDATA);
        if (transData != null)
        {
            var battleLogDelta = transData as BattleLogTransferData;
            ChangeMenu(battleLogDelta.m_eTransMenu, battleLogDelta.m_param1);
        }
        else
        {
            ChangeMenu(m_eMenuType);
        }

        if(!_isAnimater)
        {
            AnimatorInvalid(transform);
        }
    }

    /// <summary>
    /// Walks all descendants depth-first and disables each Animator it finds; the transform passed
    /// in is not itself checked.
    /// </summary>
    private void AnimatorInvalid(Transform tran)
    {
        for(int i = 0; i < tran.childCount; i++)
        {
            var component = tran.GetChild(i).GetComponent<Animator>();
            if (component != null)
            {
                component.enabled = false;
            }
            AnimatorInvalid(tran.GetChild(i));
        }
    }
        
    /// <summary>
    /// The tap guard covers the whole switch. The current panel is fetched before m_eMenuType is
    /// overwritten so that it can be hidden at the end. When the tab is unchanged, as on the first
    /// open, the current and new panels are the same and the panel stays active.
    /// </summary>
    private void ChangeMenu(
        eMenuType _menuType,
        object _data = null
	)
    {
		MenuManager.OpenTapGuard(0f);

        Transform currentMenu = GetMenu(m_eMenuType);
        Transform newMenu = GetMenu(_menuType);
        m_eMenuType = _menuType;

        newMenu.gameObject.SetActive(true);

        SetButton(m_eMenuType);

        switch(m_eMenuType)
        {

        case eMenuType.MyBattleLog:
            // _data must be a boxed ulong here, such as the battle id from BattleLogTransferData;
            // null becomes 0.
            ulong mydata = (_data != null) ? (ulong)_data:0;
            // The setter lets the panel replace the list cached here, so a later switch back to
            // this tab hands over the updated list.
            m_BattleLogMenuList[(int)m_eMenuType].Initialize(null, m_IsScrollBarHidden,
                new BattleLogMyBattleLogMenu.MyBattleLogTransferData(mydata,
                                                                     m_MyLogList,
                                                                     SetMyLogList,
                                                                     OnGoToBattleScreen
                ));
            break;

        case eMenuType.TopPlayerBattleLog:
            ulong topdata = (_data != null) ? (ulong)_data : 0;
            m_BattleLogMenuList[(int)m_eMenuType].Initialize(null, m_IsScrollBarHidden,
                new BattleLogTopPlayerBattleLogMenu.TopPlayerBattleLogTransferData(topdata,
                                                                                   m_TopLogList,
                                                                                   SetTopLogList,
                                                                                   OnGoToBattleScreen
                ));
            break;

        case eMenuType.Record:
            // The record panel gets no list and no callbacks.
            m_BattleLogMenuList[(int)m_eMenuType].Initialize(null, null);
            break;

        default:
            break;
        }

        if (currentMenu != newMenu)
        {
            currentMenu.gameObject.SetActive(false);
        }

		MenuManager.CloseTapGuard();
    }

    /// <summary>
    /// The selected tab's button is disabled and raised 10 units, and every other button is enabled
    /// at 0. After the loop, the Record button is disabled whichever tab is chosen.
    /// </summary>
    private void SetButton(eMenuType _menuType)
    {
        for(int i = 0; i < m_btnBattleLogBtns.Length; ++i)
        {
            if(i == (int)_menuType)
            {
                m_btnBattleLogBtns[i].interactable = false;
                 m_btnBattleLogBtnsTrans[i].SetPosY(10.0f);
            }
            else
            {
                m_btnBattleLogBtns[i].interactable = true;
                m_btnBattleLogBtnsTrans[i].SetPosY(0.0f);
            }
        }
        m_btnBattleLogBtns[(int)eMenuType.Record].interactable = false;
    }

    private void SetMyLogList(List<BattleLogData> _list)
    {
        m_MyLogList = _list;
    }

    private void SetTopLogList(List<BattleLogData> _list)
    {
        m_TopLogList = _list;
    }

    /// <summary>
    /// Fades out, then drops the tap guard and moves forward to the battle front top screen.
    /// </summary>
    private void OnGoToBattleScreen()
    {
		MenuManager.OpenFadeView(() =>
		{
			MenuManager.CloseTapGuard();
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.BattleFrontTopMenu, true);
		});
    }

    public override void OnClickClose()
    {
        GoBackPrevScreen();
    }

    /// <summary>
    /// A click on the tab that is already selected is ignored, so its panel is not reinitialized.
    /// </summary>
    public void OnClickMyBattlelog()
    {
        if(m_eMenuType != eMenuType.MyBattleLog)
        {
            ChangeMenu(eMenuType.MyBattleLog);
        }
    }

    public void OnClickTopPlayerBattleLog()
    {
        if (m_eMenuType != eMenuType.TopPlayerBattleLog)
        {
            ChangeMenu(eMenuType.TopPlayerBattleLog);
        }
    }
    public void OnClickRecord()
    {
        if (m_eMenuType != eMenuType.Record)
        {
            ChangeMenu(eMenuType.Record);
        }
    }

    private Transform GetMenu(eMenuType _menuType)
    {
        return m_BattleLogMenuList[(int)_menuType].transform;
    }

    private void GoBackPrevScreen()
    {
        Dismiss();
    }
}
