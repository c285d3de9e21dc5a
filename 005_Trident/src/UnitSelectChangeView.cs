/*
 * Popup that swaps the currently selected unit into one of two party slots. Initialize stores the
 * selected unit and the two slot units, registers the slot units with the optional LimitedCount,
 * and draws three items. The slot items are enabled by either a tutorial rule or the limited-count
 * rule. Tapping a slot swaps its unit with the selected one and redraws, and OnPreClose hands the
 * two slot units to the callback. Icons come from an IconResource that calls SetUnitItem again
 * once atlases load.
 */
using System;
using UnityEngine;

/// <summary>
/// ユニット変更ポップアップ
/// </summary>
public class UnitSelectChangeView : BasePopupView
{
	[SerializeField]
	private SelectChangeItem	m_SelectUnitItem;
	[SerializeField]
	private SelectChangeItem	m_OneUnitItem;
	[SerializeField]
	private SelectChangeItem	m_TwoUnitItem;

	/// <summary>現在選択中</summary>
	private UserUnitData		m_SelectUnitData = null;
	/// <summary>変更編成パーティ１</summary>
	private UserUnitData		m_OneUnitData = null;
	/// <summary>変更編成パーティ２</summary>
	private UserUnitData		m_TwoUnitData = null;

	/// <summary>
	/// Tracks which units count as chosen; SelectUnit and SelectOutUnit calls keep it matching the
	/// two slots.
	/// </summary>
	private UnitListView.LimitedCount	m_LimitedCount = null;

	/// <summary>ポップアップ画面終了後のコールバック</summary>
	private Action<UserUnitData, UserUnitData>	m_PreCloseCallback = null;

	IconResource	m_IconRes = null;

	private bool	m_IsTutorial = false;
	/// <summary>
	/// Unit ids the tutorial expects in slots 1 and 2; set by SetTutorial, which must come before
	/// the items are drawn to take effect.
	/// </summary>
	private uint	m_OneUnitId;
	private uint	m_TwoUnitId;
	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		if (m_IconRes != null)
		{
			m_IconRes.Release();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="sortingLayer">ソートレイヤー</param>
	/// <param name="sortingOrder">ソートオーダ</param>
	/// <param name="_selectUnitData">現在選択中ユニット情報</param>
	/// <param name="_oneUnitData">変更編成ユニット情報１</param>
	/// <param name="_twoUnitData">変更編成ユニット情報２</param>
	/// <param name="_preCloseCallback">ポップアップ終了後のコールバック</param>
	public void InitWithCanvas(
		int sortingLayer,
		int sortingOrder,
		UserUnitData	_selectUnitData, 
		UserUnitData	_oneUnitData,
		UserUnitData	_twoUnitData,
		UnitListView.LimitedCount _limitedCount,
		Action<UserUnitData, UserUnitData> _preCloseCallback)
	{
		m_CanvasSetting = new CanvasSetting(sortingLayer, sortingOrder);
		Initialize(_selectUnitData, _oneUnitData, _twoUnitData, _limitedCount, _preCloseCallback);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_selectUnitData">現在選択中ユニット情報</param>
	/// <param name="_oneUnitData">変更編成ユニット情報１</param>
	/// <param name="_twoUnitData">変更編成ユニット情報２</param>
	/// <param name="_preCloseCallback">ポップアップ終了後のコールバック</param>
	public void Initialize(
		UserUnitData	_selectUnitData, 
		UserUnitData	_oneUnitData,
		UserUnitData	_twoUnitData,
		UnitListView.LimitedCount _limitedCount,
		Action<UserUnitData, UserUnitData> _preCloseCallback)
	{
		m_SelectUnitData = _selectUnitData;
		m_OneUnitData = _oneUnitData;
		m_TwoUnitData = _twoUnitData;
		m_LimitedCount = _limitedCount;
		m_PreCloseCallback = _preCloseCallback;

		// SetUnitItem is the load callback, so the items are redrawn when the icon atlases arrive.
		m_IconRes = new IconResource(1u, this, SetUnitItem, gameObject);

		// Only the slot units are registered, so the selected unit is not counted until it is
		// swapped in.
		if (m_LimitedCount != null)
		{
			if (m_OneUnitData != null)
			{
				m_LimitedCount.SelectUnit(m_OneUnitData.unitId);
			}
			if (m_TwoUnitData != null)
			{
				m_LimitedCount.SelectUnit(m_TwoUnitData.unitId);
			}
		}

		SetUnitItem();
	}

	public void SetTutorial(bool _isTutorial, uint _oneUnitId, uint _twoUnitId)
	{
		m_IsTutorial = _isTutorial;
		m_OneUnitId = _oneUnitId;
		m_TwoUnitId = _twoUnitId;
	}

	/// <summary>
	/// ユニットアイテム初期化
	/// </summary>
	private void SetUnitItem()
	{
		// Index 0 is the selected unit, and 1 and 2 are the slots; OnClickSelectChangeCallback
		// switches on these indexes.
		m_SelectUnitItem.Initialize(0, m_SelectUnitData, GetUnitAtlas);
		if (m_IsTutorial)
		{
			m_OneUnitItem.Init(1, m_OneUnitData, IsAbleTutorialChange(1), TextGetter.Get("UnitSelect_Tutorial_Impossible"), GetUnitAtlas, OnClickSelectChangeCallback);
			m_TwoUnitItem.Init(2, m_TwoUnitData, IsAbleTutorialChange(2), TextGetter.Get("UnitSelect_Tutorial_Impossible"), GetUnitAtlas, OnClickSelectChangeCallback);
		}
		else
		{
			m_OneUnitItem.Init(1, m_OneUnitData, IsAbleLimitedChange(1), TextGetter.Get("UnitSelect_LimitedBattle_Impossible"), GetUnitAtlas, OnClickSelectChangeCallback);
			m_TwoUnitItem.Init(2, m_TwoUnitData, IsAbleLimitedChange(2), TextGetter.Get("UnitSelect_LimitedBattle_Impossible"), GetUnitAtlas, OnClickSelectChangeCallback);
		}
	}

	/// <summary>
	/// 選択ユニットとの変更ボタンコールバック
	/// </summary>
	/// <param name="param"></param>
	private void OnClickSelectChangeCallback(object param)
	{
		// Swap. Example: selected A with B in slot 1 becomes A in slot 1 and B selected; B is
		// removed from the counts and A is added.
		SelectChangeItem	item = param as SelectChangeItem;

		// Indexes other than 1 and 2 change nothing but still redraw.
		switch (item.Index)
		{
		case 1:
			m_OneUnitData = m_SelectUnitData;
			m_SelectUnitData = item.UserUnitData;
			if (m_LimitedCount != null)
			{
				if (m_SelectUnitData != null) { m_LimitedCount.SelectOutUnit(m_SelectUnitData.unitId); }
				if (m_OneUnitData != null) { m_LimitedCount.SelectUnit(m_OneUnitData.unitId); }
			}
			break;
		case 2:
			m_TwoUnitData = m_SelectUnitData;
			m_SelectUnitData = item.UserUnitData;
			if (m_LimitedCount != null)
			{
				if (m_SelectUnitData != null) { m_LimitedCount.SelectOutUnit(m_SelectUnitData.unitId); }
				if (m_TwoUnitData != null) { m_LimitedCount.SelectUnit(m_TwoUnitData.unitId); }
			}
			break;
		}
		SetUnitItem();
	}

	/// <summary>
	/// 制限を受けている場合の選択不可判定
	/// </summary>
	/// <returns></returns>
	private bool IsAbleLimitedChange(int _index)
	{
		// Trial check: removes the slot's current unit from the counts, asks whether the selected
		// unit could be added, then re-adds it on both paths, so the counts are unchanged on
		// return.
		if (m_LimitedCount != null && m_SelectUnitData != null)
		{
			switch (_index)
			{
			case 1:
				if (m_OneUnitData != null) { m_LimitedCount.SelectOutUnit(m_OneUnitData.unitId); }
				if (!m_LimitedCount.AbleSelectUnit(m_SelectUnitData.unitId))
				{
					if (m_OneUnitData != null) { m_LimitedCount.SelectUnit(m_OneUnitData.unitId); }
					return false;
				}
				if (m_OneUnitData != null) { m_LimitedCount.SelectUnit(m_OneUnitData.unitId); }
				break;
			case 2:
				if (m_TwoUnitData != null) { m_LimitedCount.SelectOutUnit(m_TwoUnitData.unitId); }
				if (!m_LimitedCount.AbleSelectUnit(m_SelectUnitData.unitId))
				{
					if (m_TwoUnitData != null) { m_LimitedCount.SelectUnit(m_TwoUnitData.unitId); }
					return false;
				}
				if (m_TwoUnitData != null) { m_LimitedCount.SelectUnit(m_TwoUnitData.unitId); }
				break;
			}
		}
		return true;
	}

	private bool IsAbleTutorialChange(int _index)
	{
		// In the tutorial a slot is enabled only when the selected unit's id equals that slot's
		// expected id; with no selected unit, both slots are enabled.
		if (m_IsTutorial && m_SelectUnitData != null)
		{
			switch (_index)
			{
			case 1:
				if (m_SelectUnitData.unitId != m_OneUnitId)
				{
					return false;
				}
				break;
			case 2:
				if (m_SelectUnitData.unitId != m_TwoUnitId)
				{
					return false;
				}
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// ユニットアイテムから参照されるアトラス取得
	/// </summary>
	/// <param name="_atlasName"></param>
	/// <returns></returns>
	private UnityUI.AlphaSplitAtlas GetUnitAtlas(string _atlasName)
	{
		// Loads through the same IconResource whose completion redraws the items.
		return m_IconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
	}

	public override void OnPreShow()
	{
		base.OnPreShow();
		
		if(m_CanvasSetting != null)
		{
			AddCanvas(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder);
			// Cleared after use, so showing the popup again does not add a second canvas.
			m_CanvasSetting = null;
		}
	}

	public override void OnPostShow()
	{
	}

	/// <summary>
	/// ポップアップ消える前
	/// </summary>
	public override void OnPreClose()
	{
		if (m_PreCloseCallback != null)
		{
			// Only the two slot units are reported; the unit left in the selected position after
			// swaps is not passed back.
			m_PreCloseCallback(m_OneUnitData, m_TwoUnitData);
		}
	}

	public override void OnPostClose()
	{
	}
}
