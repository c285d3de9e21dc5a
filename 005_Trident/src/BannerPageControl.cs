/*
 * Builds page-indicator dots under m_Root. Init instantiates one per page, ChangeStatus highlights
 * the dot at the given index and resets the other visible ones, and DecreaseItem hides trailing
 * dots, which ChangeStatus then skips.
 */
using System.Collections.Generic;
using UnityEngine;

public class BannerPageControl : MonoBehaviour
{
    [SerializeField]
	private GameObject m_Root;
	[SerializeField]
	private BannerPageControlItem m_BannerPageControlItemPrefab;

	/// <summary>ページングアイテムリスト </summary>
	private List<BannerPageControlItem> m_ItemList = new List<BannerPageControlItem>();

	public void Init(int _count)
	{
		Transform _root = m_Root.transform;
        for (int i = 0; i < _count; i++)
		{
			var _item = Object.Instantiate(m_BannerPageControlItemPrefab, _root);
			m_ItemList.Add(_item);
			_item.gameObject.SetActive(true);
		}
		    
    }
	/// <summary>
	/// ステータス更新
	/// </summary>
	/// <param name="_index"></param>
	public void ChangeStatus(int _index)
	{
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			if (m_ItemList[i].gameObject.activeSelf)
			{
				if (i == _index)
				{
					m_ItemList[i].ChangeStatus(true);
				}else{
					m_ItemList[i].ChangeStatus(false);
				}
			}
		}
	}

	/// <summary>
	/// ドット減らす
	/// </summary>
	/// <param name="_itemCount"></param>
	public void DecreaseItem( int _itemCount )
	{
		// Hides dots from the end. With 5 items and _itemCount 3, i runs from 1 to 2 and hides
		// indices 4 and then 3.
		for (int i = 1; i <= this.m_ItemList.Count - _itemCount; i++)
		{
			m_ItemList[m_ItemList.Count - i].gameObject.SetActive(false);
		}

	}
}
