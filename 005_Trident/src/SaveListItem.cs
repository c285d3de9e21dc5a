/*
 * One save row. Initialize stores the save point and callback and writes its name and date. A tap
 * passes the row to the callback, which can read SaveDataInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SaveListItem : MonoBehaviour, ListView.IListItem {
	[SerializeField]
	private Text	m_txtSaveName;
	[SerializeField]
	private Text	m_txtSaveDate;

	private SavePointData	m_SaveData;

	//コールバック
	private Action<object>  m_OnTapCallback;

	public SavePointData SaveDataInfo{ get{ return m_SaveData; } }

	public void Initialize(int _index, SavePointData _saveData, Action<object> _onTapCallback )
	{
		m_SaveData = _saveData;
		m_OnTapCallback = _onTapCallback;

		m_txtSaveName.text = m_SaveData.SaveName;
		// Two-digit year, month and day, then time on a 24-hour clock; the "/" in the format is
		// replaced by the current culture's date separator.
		m_txtSaveDate.text = m_SaveData.SaveDate.ToString("yy/MM/dd HH:mm");
	}

	/// <summary>
	/// ボタンが押された時
	/// </summary>
	public void OnTapItemCallback()
	{
		// 親に通知する
		if(m_OnTapCallback != null)
		{
			m_OnTapCallback(this);
		}
	}
}
