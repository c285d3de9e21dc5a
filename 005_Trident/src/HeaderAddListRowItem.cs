/*
 * Holds the data and click callback for one cell of a header-add row. The row sets the callback
 * once and replaces the data on each update. A click reports this cell only when both the data and
 * the callback are set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 行の各要素.
/// </summary>
public class HeaderAddListRowItem : MonoBehaviour
{
	// HeaderAddListItemDataの派生クラスを保持
	private HeaderAddListItemData m_ItemData;

	private Action<HeaderAddListRowItem> m_OnClickCallback;

	public HeaderAddListItemData Data
	{
		get { return m_ItemData; }
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize(Action<HeaderAddListRowItem> onClick)
	{
		m_OnClickCallback = onClick;
	}

	/// <summary>
	/// データの更新.
	/// </summary>
	public void UpdateData(HeaderAddListItemData data)
	{
		m_ItemData = data;
	}

	/// <summary>
	/// 要素をタップしたときに呼び出される.
	/// </summary>
	public void OnClick()
	{
		if (m_ItemData == null || m_OnClickCallback == null)
		{
			return;
		}
		m_OnClickCallback(this);
	}
}
