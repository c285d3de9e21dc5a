/*
 * One row of the mission list. Initialize fills the icon, name, progress bar, counts and reward
 * quantity from a mission and keeps the claim callback. UpdateState switches the icon and title
 * backgrounds for the state and writes the state back into the mission, which the list also holds.
 * Update refreshes the remaining-time text every frame for timed missions not yet achieved. A tap
 * on an achieved row passes the mission and ReceiveMissionData to the callback, which uses it to
 * mark the row received.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class DailyMissionItem : MonoBehaviour,ListView.IListItem{

	[SerializeField] private ItemIconComponent m_Icon = null;

	[SerializeField] private Text m_ReceiveCountText = null;
	/// <summary>
	/// ユニットの背景(原画)
	/// </summary>
	[SerializeField] private GameObject m_CharaBG = null;

	[SerializeField] private Text m_MissionName = null;
	[SerializeField] private StatusBar m_StatusBar = null;
	[SerializeField] private Text m_ArchiveCntText = null;
	[SerializeField] private Text m_ArchiveCntMaxText = null;
	[SerializeField] private Text m_LimitDate = null;

	[SerializeField] private GameObject m_ArchivedIcon = null;
	[SerializeField] private GameObject m_FinishIcon = null;

	//ミッションタイトルの背景色
	[SerializeField] private GameObject m_FinishTitleBG = null;
	[SerializeField] private GameObject m_NonFinishTitleBG = null;

	private DailyMissionData m_Data;

	private Action<DailyMissionData,Action> m_CallbackReceive;

	/// <summary>
	/// Runs every frame, so the countdown stays current while the row is active.
	/// </summary>
	private void Update()
	{
		UpdateLimitDate();
	}

	/// <summary>
	///イニシャライズ
	/// </summary>
	public void Initialize(
		int _index ,
		DailyMissionData _data, 
		Action<DailyMissionData,Action> _onClickReceive
		)
	{
		m_Data = _data;
		m_CallbackReceive = _onClickReceive;
		// A negative Id stops setup after storing the data, so the widgets keep whatever they last
		// displayed.
		if(m_Data.Id < 0)
		{
			return;
		}

		//ユニット
		if(m_Data.RewardKind == (int)RewardData.eKind.UNIT ||
			m_Data.RewardKind == (int)RewardData.eKind.DAILY_MISSION_PT )
		{
			m_CharaBG.gameObject.SetActive(true);
		}
		else
		{
			m_CharaBG.gameObject.SetActive(false);
		}

		m_Icon.Initialize( m_Data.CastRewardData(),CallbackClickIcon ,false );

		m_MissionName.text = m_Data.MissionName;	
		m_StatusBar.SetValueFree(m_Data.Count, m_Data.CountMax);
		m_ArchiveCntText.text = m_Data.Count.ToString();
		m_ArchiveCntMaxText.text = m_Data.CountMax.ToString();
		m_ReceiveCountText.text = "×" + m_Data.RewardCount.ToString();
		// Cleared here; only UpdateLimitDate fills it, for timed missions that are not yet
		// achieved.
		m_LimitDate.text = string.Empty;

		UpdateState( m_Data.State );
	}


	/// <summary>
	/// 残り日時の更新
	/// </summary>
	void UpdateLimitDate()
	{
		// Once a mission is achieved or received, the text stops updating and keeps its last
		// value.
		if(m_Data != null && m_Data.IsEndTime && m_Data.State == DailyMissionData.eDailyMissionState.NonArchive)
		{
			string timeString = UtilTime.MakeRemainingTimeString(m_Data.EndDate, UtilTime.eLocale.Japanese, UtilTime.eFormat.RemainingNewLine);
			m_LimitDate.text = timeString;		
		}
	}

	/// <summary>
	/// アイコンの押下
	/// </summary>
	public virtual void CallbackClickIcon()
	{
	}

	/// <summary>
	/// 状態の更新
	/// </summary>
	/// <param name="_state"></param>
	void UpdateState(DailyMissionData.eDailyMissionState _state)
	{
		switch(_state)
		{
		case DailyMissionData.eDailyMissionState.NonArchive:
			m_ArchivedIcon.SetActive(false);
			m_FinishIcon.SetActive(false);
			m_FinishTitleBG.SetActive(true);
			m_NonFinishTitleBG.SetActive(false);
			UpdateLimitDate();
			break;
		case DailyMissionData.eDailyMissionState.Archived:
			m_ArchivedIcon.SetActive(true);
			m_FinishIcon.SetActive(false);
			m_FinishTitleBG.SetActive(true);
			m_NonFinishTitleBG.SetActive(false);
			break;
		case DailyMissionData.eDailyMissionState.Received:
			m_ArchivedIcon.SetActive(false);
			m_FinishIcon.SetActive(true);
			m_FinishTitleBG.SetActive(false);
			m_NonFinishTitleBG.SetActive(true);
			break;
		}
		// Writes the state into the shared mission data, so sorting and badge checks see the
		// change.
		m_Data.State = _state;
	}

	public void ReceiveMissionData()
	{
		UpdateState(DailyMissionData.eDailyMissionState.Received);
	}

	/// <summary>
	/// 日替わりミッション受取押下
	/// </summary>
	public void OnClickItem()
	{
		// Only achieved missions respond; taps on unachieved or received rows do nothing.
		if (m_Data.State == DailyMissionData.eDailyMissionState.Archived)
		{
			TorokkoSound.PlaySubmitSe();
			m_CallbackReceive(m_Data,ReceiveMissionData);
		}
	}
}
