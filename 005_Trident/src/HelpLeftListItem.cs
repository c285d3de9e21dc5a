/*
 * One row of the help-title list. Initialize sets the title text and asks the selection check for
 * this row's status. Status 1 (Selected) shows the Enable graphic and makes the button
 * unclickable; anything else shows Disable and leaves it clickable. A click reports the title id
 * and row index through the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HelpLeftListItem : MonoBehaviour, ListView.IListItem {

	public enum eItemStatus{
		None,
		Selected
	}

	[SerializeField]
	private Text					m_Title;
	[SerializeField]
	private GameObject				m_Enable;
	[SerializeField]
	private GameObject				m_Disable;
	[SerializeField]
	private Button					m_Button;
	private Action<uint,int>		m_Callback;

	// 個有情報
	private MasterHelpTitle.MasterHelpTitleData m_HelpTitleData;
	private int						m_Index;

	/**
	 * @brief 初期化
	 */
	public void Initialize(int _index,MasterHelpTitle.MasterHelpTitleData _helpTitleData,Action<uint,int> _callback,Func<int,int> _selectCheck){
		m_Index = _index;
		m_HelpTitleData = _helpTitleData;
		m_Title.text = m_HelpTitleData.title;
		m_Callback = _callback;
		int status = _selectCheck(m_Index);
		// Any status other than Selected, including unexpected values, counts as not selected.
		bool isSelected = status == (int)eItemStatus.Selected ? true : false;
		m_Enable.SetActive(isSelected);
		m_Disable.SetActive(!isSelected);
		m_Button.interactable = !isSelected;
	}

	/**
	 * @brief Itemボタン押したとき
	 */
	public void OnClickItem(){
		m_Callback(m_HelpTitleData.helpTitleid,m_Index);
	}
}
