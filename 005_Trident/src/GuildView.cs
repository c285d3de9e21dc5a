/*
 * Tabbed guild popup that shows one menu from a serialized set per tab and forwards the show and
 * close lifecycle calls to every menu in its list. Tabs switch through a close-then-open handshake
 * with the menus. A public key-value store holds data for the span of one Initialize call. On
 * close, the popup reports MyGuildData to a callback and writes the GuildInfoInit flag to the
 * scene-level transfer data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildView : BasePopupView
{
	public enum eGuildViewMenu
	{
		GuildViewSearchMenu,
		GuildViewRecruitMenu,
		GuildViewStateMenu,
		GuildViewUserRequestMenu,
		GuildViewCreateGuildMenu,
		GuildViewRankingMenu,
		Num
	}

	/// <summary>
	/// Key that GetTransferData never removes, so it survives reads and is still present when
	/// OnPreClose runs.
	/// </summary>
	public const string CONST_MYGUILDDATA = "MyGuildData";

	private const int COSNT_TAB_MAX_COUNT = 4;

	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private RectTransform m_MenuRoot;

	[SerializeField]
	private GuildViewBaseMenu[] m_PrefabGuildViewMenuList = new GuildViewBaseMenu[6];

	[SerializeField]
	private GameObject[] m_objTab = new GameObject[COSNT_TAB_MAX_COUNT];

	[SerializeField]
	private Text[] m_TabText = new Text[COSNT_TAB_MAX_COUNT];

	[SerializeField]
	private Button[] m_TabBtn = new Button[COSNT_TAB_MAX_COUNT];

	private List<GuildViewBaseMenu> m_GuildViewMenuList = new List<GuildViewBaseMenu>();

	private int m_nIndex;

	private bool m_isInfoInit;

	private Dictionary<string, object> mTemporaryDict = new Dictionary<string, object>();

	private Action<GuildData> m_UpdateGuildData;

	/// <summary>
	/// Each entry of _viewMenuList indexes m_PrefabGuildViewMenuList, and _objList must hold at
	/// least as many items, paired with them by position. The serialized menus are reused directly,
	/// so menus from a previous call are only hidden before the list is rebuilt. Only the _firstTab
	/// menu is activated.
	/// </summary>
	public void Initialize(string _title, List<int> _viewMenuList, List<object> _objList, int _firstTab = 0, Action<GuildData> _updateGuildData = null)
	{
		mTemporaryDict.Clear();
		m_isInfoInit = false;
		for (int i = 0; i < m_GuildViewMenuList.Count; i++)
		{
			m_GuildViewMenuList[i].gameObject.SetActive(value: false);
		}
		m_GuildViewMenuList.Clear();
		m_Title.text = _title;
		m_UpdateGuildData = _updateGuildData;
		for (int j = 0; j < _viewMenuList.Count; j++)
		{
			m_GuildViewMenuList.Add(m_PrefabGuildViewMenuList[_viewMenuList[j]]);
			m_GuildViewMenuList[j].GuildViewPopup = this;
			m_GuildViewMenuList[j].Ininitialize(_objList[j]);
		}
		m_nIndex = _firstTab;
		m_GuildViewMenuList[m_nIndex].gameObject.SetActive(value: true);
		CraeteTab();
	}

	/// <summary>
	/// Shows one tab per menu, so there can be at most COSNT_TAB_MAX_COUNT menus. The current tab's
	/// button is made non-interactable so it cannot be tapped again, and that menu is told its tab
	/// opened.
	/// </summary>
	private void CraeteTab()
	{
		for (int i = 0; i < m_objTab.Length; i++)
		{
			m_objTab[i].SetActive(value: false);
		}
		for (int j = 0; j < m_GuildViewMenuList.Count; j++)
		{
			m_objTab[j].SetActive(value: true);
			m_TabText[j].text = m_GuildViewMenuList[j].GetTabText();
			m_TabBtn[j].interactable = true;
		}
		m_TabBtn[m_nIndex].interactable = false;
		m_GuildViewMenuList[m_nIndex].ChangeOpenTab();
	}

	public void SetTransferData(string key, object data)
	{
		if (!mTemporaryDict.ContainsKey(key))
		{
			mTemporaryDict.Add(key, data);
		}
		else
		{
			mTemporaryDict[key] = data;
		}
	}

	/// <summary>
	/// Returns null when the key is absent. By default the entry is removed on read, except for
	/// MyGuildData, which is always kept.
	/// </summary>
	public object GetTransferData(string key, bool deleteFlg = true)
	{
		if (key == "MyGuildData")
		{
			deleteFlg = false;
		}
		object result = null;
		if (mTemporaryDict.ContainsKey(key))
		{
			result = mTemporaryDict[key];
			if (deleteFlg)
			{
				mTemporaryDict.Remove(key);
			}
		}
		return result;
	}

	public void OnTapTab(int _index)
	{
		StartCoroutine(OnTapTabCoroutine(_index));
	}

	public virtual void OnClickClose()
	{
		base.OnClickClose();
	}

	public virtual void OnClickNoneSeClose()
	{
		Dismiss();
	}

	/// <summary>
	/// Tapping the current tab does nothing. Otherwise the old menu is asked to close and is polled
	/// each frame until IsClose, then the new menu is opened and polled until IsTabChange. The
	/// GameObjects are swapped only after both steps succeed.
	/// </summary>
	private IEnumerator OnTapTabCoroutine(int index)
	{
		if (m_nIndex != index)
		{
			int old_index = m_nIndex;
			m_GuildViewMenuList[old_index].ChangeCloseTab();
			while (!m_GuildViewMenuList[old_index].IsClose)
			{
				yield return 0;
			}
			m_TabBtn[old_index].interactable = true;
			m_nIndex = index;
			m_TabBtn[m_nIndex].interactable = false;
			m_GuildViewMenuList[m_nIndex].ChangeOpenTab();
			// If the new tab reports an error, the button states and m_nIndex are swapped back
			// and both menus stay in their current active state.
			while (!m_GuildViewMenuList[m_nIndex].IsTabChange)
			{
				if (m_GuildViewMenuList[m_nIndex].IsTabChangeError)
				{
					m_TabBtn[old_index].interactable = false;
					m_TabBtn[m_nIndex].interactable = true;
					m_nIndex = old_index;
					yield break;
				}
				yield return 0;
			}
			m_GuildViewMenuList[old_index].gameObject.SetActive(value: false);
			m_GuildViewMenuList[m_nIndex].gameObject.SetActive(value: true);
		}
	}

	public void SetInfoInit(bool _isInfoInit)
	{
		m_isInfoInit = _isInfoInit;
	}

	public override void OnPreShow()
	{
		for (int i = 0; i < m_GuildViewMenuList.Count; i++)
		{
			m_GuildViewMenuList[i].OnPreShow();
		}
	}

	public override void OnPostShow()
	{
		for (int i = 0; i < m_GuildViewMenuList.Count; i++)
		{
			m_GuildViewMenuList[i].OnPostShow();
		}
	}

	public override void OnPreClose()
	{
		for (int i = 0; i < m_GuildViewMenuList.Count; i++)
		{
			m_GuildViewMenuList[i].OnPreClose();
		}
		// After the lifecycle forwarding, the open tab is closed as well.
		m_GuildViewMenuList[m_nIndex].ChangeCloseTab();
		// Read without removal because of the MyGuildData rule in GetTransferData.
		object transferData = GetTransferData("MyGuildData");
		if (transferData != null && m_UpdateGuildData != null)
		{
			m_UpdateGuildData(transferData as GuildData);
		}
		// The scene-level GuildInfoInit is consumed here. A true value, such as the one
		// GuildSearchView sets after the recruit view, overrides the local flag. False or missing
		// leaves whatever SetInfoInit stored. Either way, the result is written back for the next
		// reader.
		object guildInfoInit = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("GuildInfoInit", deleteFlg: true);
		if (guildInfoInit != null && (bool)guildInfoInit)
		{
			m_isInfoInit = (bool)guildInfoInit;
		}
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("GuildInfoInit", m_isInfoInit);
	}

	public override void OnPostClose()
	{
		for (int i = 0; i < m_GuildViewMenuList.Count; i++)
		{
			m_GuildViewMenuList[i].OnPostClose();
		}
	}
}
