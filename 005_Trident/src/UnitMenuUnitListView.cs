/*
 * Shows the player's unit list in the unit menu and keeps a detail panel in sync with the chosen
 * unit. On show, OnPostShow passes a copy of the base class's m_UserUnitList, the two saved sort
 * parameters and the select and active-check callbacks to m_ListParts, then clears the hunter
 * badge. Picking a unit, or stepping to the next or previous unit, sets the active unit, refreshes
 * the list and calls SetupInit with the active id. OnClickInfo opens a UnitDetailView popup and
 * keeps it in m_UnitDetailPopup while it is open, so UnitDetailInitialize can re-initialise it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットメニューボタンで表示されるメニュー(ユニットリスト表示)
/// </summary>
public class UnitMenuUnitListView : BaseUnitListView
{
	/// <summary>
	/// Receives the units, sort parameters and callbacks in OnPostShow; next and previous lookups
	/// follow its ordering.
	/// </summary>
	[SerializeField] UnitMenuUnitListComponent m_ListParts = null;

	// 選択中のユニット(基底のm_ActiveUserUnit)
	private UserUnitData ActiveUserUnitData { get { return m_ActiveUserUnit; } set { m_ActiveUserUnit = value; } }

	/// <summary>
	/// 表示直後に呼ばれる
	/// </summary>
	public override void OnPostShow()
	{
		base.OnPostShow();

		m_HeaderAnimator.SetActive(true);
		m_FooterAnimator.SetActive(true);

		//ソートデータの取り出し
		int sortUnit1 = PlayerManager.Instance.GetSortParam(UserConfigData.eSortScene.Unit1);
		int sortUnit2 = PlayerManager.Instance.GetSortParam(UserConfigData.eSortScene.Unit2);


		//ユニット一覧作成
		m_ListParts.Initialize(
			new List<UserUnitData>(m_UserUnitList.Values),
			sortUnit1,
			sortUnit2,
			CallbackSelect,
			CallbackActiveCheck,
			null);

		
		
		//必要バッジ消去
		PlayerManager.Instance.SetLocalHunterCount(PlayerManager.Instance.userUnitList.Count);
		PlayerManager.Instance.SetHunterBadgeFix(false);
		MenuManager.Instance.UpdateBadge();
	}

	/// <summary>
	/// 詳細ポップアップのスタンバイ
	/// </summary>
	/// <remarks>BaseListViewだと下画面の専用ポップアップを開いている</remarks>
	/// <param name="unitData">Unit data.</param>
	protected override void UnitDetailInitialize(UserUnitData unitData)
	{
		// m_UnitDetailPopup is set only while the popup opened by OnClickInfo is showing, so
		// outside that window this override does nothing.
		if (m_UnitDetailPopup == null)
		{
			return;
		}

		m_UnitDetailPopup.Init(
			unitData, 
			PlayerManager.Instance.myData.userId,
			PlayerManager.Instance.myData.userName,
			new ButtonData[]{},
			false,
			true,
			false,
			false);
	}

	/// <summary>
	/// Raises the change unit event.
	/// </summary>
	/// <param name="selectId">Select identifier.</param>
	private void CallbackSelect(ulong _selectId)
	{
		// An id not in the dictionary leaves the selection, the list and the detail untouched.
		if (m_UserUnitList.ContainsKey(_selectId))
		{
			ActiveUserUnitData = m_UserUnitList[_selectId];
		}
		else
		{
			return;
		}

		m_ListParts.ListRefresh();
		SetupInit(ActiveUserUnitId);
	}
		
	/// <summary>
	/// 詳細見るを押された時
	/// </summary>
	public override void OnClickInfo()
	{
		MenuManager.OpenPopup<UnitDetailView>(
			(v) => {
				v.Init(m_UnitDetail.GetUnitData(), 
					PlayerManager.Instance.myData.userId,
					PlayerManager.Instance.myData.userName,
					new ButtonData[]{},
					false,
					true,
					false,
					false);
				v.SetButtonCallback(OnShowNextUnit, OnShowPrevUnit);
				
				//呼ばれた直後にセットしておく
				m_UnitDetailCanvas.overrideSorting = true;
				m_UnitDetailPopup = v;
				// While the popup is open, the detail canvas overrides sorting and the panel sits
				// 500 units back on z from its saved position; the close callback undoes both.
				m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition + new Vector3(0, 0, -500f);
			},
			POPUP_OFFSET,
			POPUP_TAPGUARD_COLOR,
			MenuManager.eAnimType.FadeOnly,
			(d) => {
				//閉じるとき戻しておく
				m_UnitDetailCanvas.overrideSorting = false;
				m_UnitDetailPopup = null;
				m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition;
				
				// The active unit may differ from the one first opened if the popup was paged, so
				// the list scrolls to the current one.
				m_ListParts.ListPosChange(ActiveUserUnitId);
			});
	}

	/// <summary>
	/// UnitListViewに依存したシーンの次ユニットデータ返す
	/// </summary>
	/// <returns></returns>
	override protected UserUnitData ActiveNextUnitData()
	{
		// The list component decides what comes next; the result becomes active and is refreshed
		// the same way as in CallbackSelect.
		UserUnitData nextData = m_ListParts.NextUnitData(ActiveUserUnitId);

		ActiveUserUnitData = nextData;
		m_ListParts.ListRefresh();
		SetupInit(ActiveUserUnitId);

		return nextData;
	}

	/// <summary>
	/// UnitListViewに依存したシーンの一つ前ユニットデータ返す
	/// </summary>
	/// <returns></returns>
	override protected UserUnitData ActivePrevUnitData()
	{
		// Mirror of ActiveNextUnitData, stepping backwards through the list component's order.
		UserUnitData prevData = m_ListParts.PrevUnitData(ActiveUserUnitId);

		ActiveUserUnitData = prevData;
		m_ListParts.ListRefresh();
		SetupInit(ActiveUserUnitId);

		return prevData;
	}
}
