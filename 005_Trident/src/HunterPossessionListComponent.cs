/*
 * Shows the player's owned hunters in a three-column list, splitting the flat UserUnitData list
 * into rows of up to three. Initialize and the data-taking ListRefresh both store the list and the
 * lock flag, then turn the inspector GridLayoutGroups on or off depending on the entry count.
 * Initialize then sets up the list view. ListRefresh instead refreshes it, toggles the empty text,
 * and either returns to the top or keeps the current position. For each row, the list view calls
 * OnUpdateItem, which hands that row's slice and the lock flag to a HunterPossessionListBaseItem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Collections.Generic;

/// <summary>
/// ハンター所持画面用一覧.
/// </summary>
public class HunterPossessionListComponent : BaseListComponent, ListView.IListController
{
	/// <summary>1行に表示できるリストアイテム数.</summary>
	private readonly int MAX_CELL = 3;

	private delegate int SortAlgorithm(UserUnitData a, UserUnitData b);

	private List<UserUnitData> m_List;

	/// <summary>リストを囲んでいるGridLayoutGroup.</summary>
	[SerializeField]
	private GridLayoutGroup m_ScrollRectGridLayoutGroup;

	/// <summary>リストのコンテンツについているGridLayoutGroup.</summary>
	[SerializeField]
	private GridLayoutGroup m_ScrollContentGridLayoutGroup;

	/// <summary>
	/// The lock state is passed unchanged to every row item.
	/// </summary>
	private bool m_Lock;

	/// <summary>リストで余白が適用される基準人数.</summary>
	private int m_BorderItemCount = 6;

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public void Initialize(List<UserUnitData> _list, bool _lock)
	{
		// 下層クラス初期化.
		Initialize();

		// ローカル変数にセット.
		m_List = _list;
		m_Lock = _lock;

		// リスト使用人数が適用人数を超えていたらインスペクターでのGridLayoutGroupの作用をoffに.
		ChangeActiveGridLayoutGroup();

		// リストの初期化.
		m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()));

		// リストの表示切替.
		DispSwitch(ListItemCount() > 0 ? true : false, TextGetter.Get("HunterPossessionListComponent"));
	}

	/// <summary>
	/// 自身をソートして表示更新を行い、戻り位置をはじめに戻すか現状維持にするか選択可能.
	/// </summary>
	/// <param name="_isListTop">trueならリスト順位をトップ表示に戻し、falseなら現状維持.</param>
	public void ListRefresh(bool _isListTop = true)
	{
		// リストの表示切替.
		DispSwitch(ListItemCount() > 0 ? true : false, TextGetter.Get("HunterPossessionListComponent"));

		// リストのリフレッシュ.
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), !_isListTop);
	}

	/// <summary>
	/// 表示するデータを渡してリスト上部分からリセットしてリフレッシュする.
	/// </summary>
	/// <param name="_list">リストのデータ.</param>
	/// <param name="_lock">ロック状態かどうか.</param>
	/// <param name="_isListTop">trueならリスト順位をトップ表示に戻し、falseなら現状維持.</param>
	public void ListRefresh(List<UserUnitData> _list, bool _lock, bool _isListTop = true)
	{
		// データの引き継ぎ.
		m_List = _list;
		// ChangeActiveGridLayoutGroup reads m_List, so the new list must be stored first.
		m_Lock = _lock;

		// リスト使用人数が適用人数を超えていたらインスペクターでのLayoutGroupの作用をoffに.
		ChangeActiveGridLayoutGroup();

		// The parameterless overload performs the display switch and the refresh using the data
		// just stored.
		ListRefresh(_isListTop);
	}

	/// <summary>
	/// アニメーション開始イベントハンドラ.
	/// </summary>
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{

	}

	/// <summary>
	/// 初期化イベントハンドラ.
	/// </summary>
	public void OnInitItem(ListView.IListItem _listItem)
	{

	}

	/// <summary>
	/// リスト１セルの上部分設定.
	/// </summary>
	public void OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		// 仮のデータ数情報を算出.
		int fakeDataCount = idx * ListItemCellCount();
		// This is the last slot the row could hold. For example, row 2 covers list indexes 6 to 8.
		int fakeDataMaxCount = (idx * ListItemCellCount()) + (ListItemCellCount() - 1);

		// 仮のデータが全体数を超えていたら何もしない.
		if (fakeDataCount >= ListItemCount())
		{
			// Rows that start past the end of the data are left untouched.
			return;
		}

		// アイテム情報の取得.
		HunterPossessionListBaseItem work = (HunterPossessionListBaseItem)listItem;

		// 表示数を決める.
		int count = 0;

		// 最大値を超えたら残り数を表示数にする.
		if (fakeDataMaxCount >= ListItemCount())
		{
			// The last row gets only the remainder. For example, with 7 units, row 2 starts at 6
			// and its max slot 8 is at least 7, so count = 7 - 6 = 1.
			count = ListItemCount() - fakeDataCount;
		}
		else
		{
			count = ListItemCellCount();
		}
		// 表示数の分のデータをRangeで切り抜く.
		work.Initialize(idx, m_List.GetRange(fakeDataCount, count), m_Lock);
	}

	/// <summary>
	/// リスト使用人数が適用人数を超えていたらインスペクターでのLayoutGroupの作用をoffに.
	/// </summary>
	private void ChangeActiveGridLayoutGroup()
	{
		// リスト数が指定数を超えたら、GridLayoutGroupのコンポーネントを無効にする.
		if (m_List.Count > m_BorderItemCount)
		{
			// More than six entries, for example seven, turn both layout groups off. Six or fewer
			// turn them back on.
			m_ScrollRectGridLayoutGroup.enabled = false;
			m_ScrollContentGridLayoutGroup.enabled = false;
		}
		else
		{
			m_ScrollRectGridLayoutGroup.enabled = true;
			m_ScrollContentGridLayoutGroup.enabled = true;
		}
	}

	protected override int ListItemCount()
	{
		return m_List.Count;
	}

	/// <summary>
	/// 最大メインコンテンツの数.
	/// </summary>
	protected override int ListItemMaxCount()
	{
		return 0;
	}

	/// <summary>
	/// 1行あたりのメインコンテンツ数を返す.
	/// </summary>
	protected override int ListItemCellCount()
	{
		return MAX_CELL;
	}

	protected override uint GetResSubGroupId()
	{
		return 0u;
	}
}
