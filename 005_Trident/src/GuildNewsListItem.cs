/*
 * Shows one guild news entry in a list row. Initialize stores the news data and both callbacks,
 * then fills the title and a date string built from a localized format template. A tap passes this
 * row to the tap callback, and the receiver can read the entry back through GetGuildNewsData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildNewsListItem : MonoBehaviour, ListView.IListItem
{
	/// <summary>ギルドNEWSを表示するテキスト.</summary>
	[SerializeField]
	private Text m_Title = null;
	
	/// <summary>作成日時を表示するテキスト.</summary>
	[SerializeField]
	private Text m_Date = null;
		
	/// <summary>ギルドニュースデータ.</summary>
	private GuildNewsData m_GuildNewsData;

	/// <summary>タップ遷移コールバック.</summary>
	private Action<object> m_OnTapCallback;
        
	/// <summary>長押し遷移コールバック.</summary>
	private Action<object> m_OnLongTapCallback;

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public void Initialize(int _index, GuildNewsData _guildNews, Func<string, AlphaSplitAtlas> _getAtlas, Action<object> _onCallback, Action<object> _onLongCallback)
	{
		m_GuildNewsData = _guildNews;

		m_OnTapCallback = _onCallback;
		m_OnLongTapCallback = _onLongCallback;
				
		// SetParam reads m_GuildNewsData, so it must run only after the field is assigned above.
		SetParam();
	}

	/// <summary>
	/// 表示関連設定.
	/// </summary>
	private void SetParam()
	{
		m_Title.text = m_GuildNewsData.Title;
		// The template is filled by position: index 0 is the year, then month, day, hour and
		// minute, so an edited template must keep that order.
		m_Date.text = string.Format(TextGetter.Get("Guild_NewsPopup_List_Date"), 
			m_GuildNewsData.Date.Year, 
			m_GuildNewsData.Date.Month, 
			m_GuildNewsData.Date.Day, 
			m_GuildNewsData.Date.Hour, 
			m_GuildNewsData.Date.Minute);
	}

	/// <summary>
	/// アイテムのタップに対しての処理.
	/// </summary>
	public void OnTapItem()
	{
		if (m_OnTapCallback != null)
		{
			// The row itself is passed rather than the news data; the receiver gets the entry with
			// GetGuildNewsData.
			m_OnTapCallback(this);
		}
	}
	
	/// <summary>
	/// ユーザギルドNEWSデータを返します.
	/// </summary>
	public GuildNewsData GetGuildNewsData()
	{
		return m_GuildNewsData;
	}

}
