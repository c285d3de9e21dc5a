/*
 * Shows a paged list of notices fetched from the server, one notice per row. Initialize stores two
 * callbacks and sets up an empty list view. UpdateInfoList then records the zero-based page and
 * shows it 1-based. It starts the board info request behind a tap guard, with the list hidden and
 * a loading indicator shown. On success, the page's notices and the total page count replace the
 * local state, the owner is given the page count and told to hide its badge, the page buttons and
 * numbers are updated, and the list is refreshed. On error, the tap guard is closed and an alert
 * shows the server's message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System;
using System.Collections.Generic;

/// <summary>
/// お知らせ一覧.
/// </summary>
public class InformationListComponent : BaseListComponent, ListView.IListController {
	/// <summary>1行に表示できるリストアイテム数.</summary>
	private readonly int MAX_CELL = 1;

	private delegate int SortAlgorithm(AdminInfoData a, AdminInfoData b);

	private List<AdminInfoData> m_List;

	/// <summary>比較関数.</summary>
	private SortAlgorithm m_SortAlgorithm;

	/// <summary>ページ遷移中インジケータ.</summary>
	[SerializeField]
	GameObject m_Indicator;

	/// <summary>左（小さい側）の現在ページ数表記テキスト.</summary>
	[SerializeField]
	Text m_LeftPageText;

	/// <summary>右（大きい側）のページ数表記テキスト.</summary>
	[SerializeField]
	Text m_RightPageText;

	/// <summary>ページ数表記部分全体の親オブジェクト.</summary>
	[SerializeField]
	GameObject m_PageNumberRoot;

	/// <summary>左ページ遷移ボタン.</summary>
	[SerializeField]
	GameObject m_LeftButton;

	/// <summary>右ページ遷移ボタン.</summary>
	[SerializeField]
	GameObject m_RightButton;

	/// <summary>全体最大ページ数.</summary>
	private int m_MaxPage;

	/// <summary>現在見開き中ページ数.</summary>
	private int m_OpenPage;
	
	/// <summary>現在見開き中ページ数を更新するコールバック.</summary>
	private Action<int> m_SetPage;

	/// <summary>お知らせ一覧でバッジを非表示にするコールバック.</summary>
	private Action<bool> m_ChangeBadge;

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public void Initialize(Action<int> _setPage, Action<bool> _changeBadge) {
		// 下層クラス初期化.
		Initialize();

		// ローカル変数にセット.
		m_SetPage = _setPage;
		m_ChangeBadge = _changeBadge;

		// The list starts empty so that ListItemCount works before the first request, and the list
		// view begins with zero rows.
		m_List = new List<AdminInfoData>();

		// リストの初期化.
		m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()));
	}

	/// <summary>
	/// 表示ページを更新します.
	/// </summary>
	public void UpdateInfoList(int _openPage) {
		m_OpenPage = _openPage;
		// The page index is zero-based but shown 1-based, so page 0 reads "1".
		m_LeftPageText.text = (m_OpenPage + 1).ToString();

		GetInfoListApi();
	}

	/// <summary>
	/// アニメーション開始イベントハンドラ.
	/// </summary>
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh) {

	}

	/// <summary>
	/// 初期化イベントハンドラ.
	/// </summary>
	public void OnInitItem(ListView.IListItem _listItem) {

	}

	/// <summary>
	/// リスト１セルの上部分設定.
	/// </summary>
	public void OnUpdateItem(int idx, ListView.IListItem listItem) {
		// 仮のデータ数情報を算出.
		int fakeDataCount = idx * ListItemCellCount();

		// 仮のデータが全体数を超えていたら何もしない.
		if (fakeDataCount >= m_List.Count) {
			// With one cell per row, idx is the notice index. Rows past the list are skipped.
			return;
		}
				
		// アイテム情報の取得.
		InformationListItem work = (InformationListItem)listItem;
		// 表示数の分のデータをRangeで切り抜く.
		work.Initialize(m_List[fakeDataCount]);
	}

	//-------------------------------------------
	// API.
	//-------------------------------------------

	/// <summary>
	/// お知らせリストを取得します.
	/// </summary>
	private void GetInfoListApi() {
		// The tap guard blocks input until the success or error handler closes it.
		MenuManager.OpenTapGuard(0, false);

		NetworkAPI_BoardInfoList boardInfoListApi = new NetworkAPI_BoardInfoList();
		// The list is hidden and the indicator shown while loading. The success handler reverses
		// both after the data arrives.
		DispSwitch(false);
		m_Indicator.SetActive(true);
		boardInfoListApi.Run(m_OpenPage, OnSuccessBoardInfoList, OnErrorApi);
	}

	private void OnSuccessBoardInfoList(NetworkAPI_Base api) {
		NetworkAPI_BoardInfoList currentApi = (NetworkAPI_BoardInfoList)api;

		// The fetched page replaces the list instead of being appended to it.
		m_List = currentApi.m_AdminInfoList;
		m_MaxPage = currentApi.m_MaxPage;

		// m_SetPage receives the total page count reported by the server.
		m_SetPage(m_MaxPage);
		m_ChangeBadge(false);

		ChangeDispleyItems();

		m_Indicator.SetActive(false);
		DispSwitch(ListItemCount() > 0 ? true : false, TextGetter.Get("List_InformationNone"));

		// リストのリフレッシュ.
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), true);
		
		// The guard is closed only after the list has been rebuilt.
		MenuManager.CloseTapGuard();
	}

	private void OnErrorApi(NetworkAPI_Base api) {
		PopupData error = api.GetPopupData();

		MenuManager.CloseTapGuard();
		// Only the left button is set, and its handler just dismisses the alert.
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Popup_Head_Error"),
			error.message,
			error.leftBtnName,
			(AlertDialog alert, AlertDialog.eButton which) => {
				alert.Dismiss();
				return;
			}
			);
	}

	//-------------------------------------------
	// 表示制御.
	//-------------------------------------------
	/// <summary>
	/// お知らせ一覧を初期化し全体の表示制御を変更します.
	/// </summary>
	public void ChangeDispleyItems() {
		//ページ最大数が1以下であれば、左右遷移ボタンを非表示に
		if (m_MaxPage <= 1) {
			// With a max page of 1, the buttons are hidden but the total "1" is still shown. A max
			// page of 0 hides both the buttons and the numbers.
			m_LeftButton.SetActive(false);
			m_RightButton.SetActive(false);
		} else {
			m_LeftButton.SetActive(true);
			m_RightButton.SetActive(true);
		}

		//ページ数が0であれば、ページ表記部分を非表示に
		if (m_MaxPage <= 0) {
			m_PageNumberRoot.SetActive(false);
		} else {
			m_PageNumberRoot.SetActive(true);
			// The right-hand text always shows the total page count.
			m_RightPageText.text = m_MaxPage.ToString();
		}
	}

	protected override int ListItemCount() {
		return m_List.Count;
	}

	/// <summary>
	/// 最大メインコンテンツの数.
	/// </summary>
	protected override int ListItemMaxCount() {
		return 0;
	}

	/// <summary>
	/// 1行あたりのメインコンテンツ数を返す.
	/// </summary>
	protected override int ListItemCellCount() {
		return MAX_CELL;
	}

	/// <summary>
	/// リソース読み込みするサブグループIDを返します.
	/// </summary>
	protected override uint GetResSubGroupId() {
		return 14u;
	}
}
