/*
 * Row holding up to m_CellList.Count help-content cells. Initialize gives the first cell a
 * 650-wide centred layout when there is one cell per row; otherwise it is 320 wide and shifted
 * left by 163. It then fills the cells from the list in order and hides the unused ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpRightBaseListItem : MonoBehaviour , ListView.IListItem  {

	[SerializeField]
	protected List<HelpRightListItem>	m_CellList;
	protected int						m_Index;

	/**
	 * @brief 初期化
	 */
	public virtual void Initialize(int _selectIndex,int _index,List<MasterHelpContents.MasterHelpContentsData> _list,Action<int> _callback,int _maxcell = 2){
		m_Index = _index;
		if(_maxcell == 1){
			m_CellList[0].transform.GetRectTransform().SetWidth(650);
			m_CellList[0].transform.SetPosX(0);
		}else{
			m_CellList[0].transform.GetRectTransform().SetWidth(320);
			m_CellList[0].transform.SetPosX(-163);
		}
		for(int i = 0 ; i < m_CellList.Count ; i++){
			// Cells beyond the list length are hidden, and list entries beyond the cell count are
			// ignored. Each cell's index is _selectIndex plus its position.
			if(i < _list.Count){
				m_CellList[i].gameObject.SetActive(true);
				m_CellList[i].Initialize( _selectIndex + i,_list[i],_callback,_maxcell);
			}else{
				m_CellList[i].gameObject.SetActive(false);
			}
		}
	}
}
