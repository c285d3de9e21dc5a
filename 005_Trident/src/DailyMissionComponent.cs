/*
 * Shows one tab's daily missions and handles claiming their rewards. Building waits until the
 * owner's ready check returns true. It then lays out a one-column list, sorts it and shows an
 * empty message when there are no missions. Each row gets its mission and PostDailyMissionReceive.
 * A successful claim opens the player exp popup when the response carries levelData, then the unit
 * level-up effects, then the reward popup. The row state is updated and the list refreshed
 * straight after the success handler returns, without waiting for those popups. m_List is the same
 * list object the owner holds, so sorting and state changes show on both sides.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DailyMissionComponent : SortListComponent ,ListView.IListController 
{
	[SerializeField] private GameObject m_LoadingObject=null;

	/// <summary>
	/// One mission per row, so the row count equals the mission count.
	/// </summary>
	private readonly int MAX_CELL = 1;
	private List<DailyMissionData> m_List;

	private SortAlgorithm m_SortAlgorithm;
	private System.Action<List<GetUnitData>,System.Action> m_LevelUp;
	private System.Action m_PlayerLevelUpFinishCallback;
	private System.Action<DailyMissionView.eDailyMissionViewMenu> m_NoticeUpdateCallback = null;
	private System.Func<bool> m_IsCreate =null;

	/// <summary>
	/// Set once the first build finishes; later Initialize calls (switching back to this tab) skip
	/// the build and keep the loading object hidden.
	/// </summary>
	private bool m_IsCreatedList = false;

	private Coroutine m_Coroutine;

	DailyMissionView.eDailyMissionViewMenu m_MyMenu;

	public void Initialize(
		DailyMissionView.eDailyMissionViewMenu _tabIndex, 
		System.Action<DailyMissionView.eDailyMissionViewMenu> _noticeFlgCallback,
		List<DailyMissionData> missionList ,
		System.Action<List<GetUnitData>,System.Action> _levelUp,
		System.Action _playerLevelUpFinishCallback,
		System.Func<bool> _isCreate
		)
	{
		Initialize();

		m_MyMenu = _tabIndex;
		m_NoticeUpdateCallback = _noticeFlgCallback;
		m_LevelUp = _levelUp;
		m_PlayerLevelUpFinishCallback = _playerLevelUpFinishCallback;
		m_List = missionList;
		m_IsCreate = _isCreate;

		// The loading object is visible only until the first build completes.
		m_LoadingObject.SetActive(!m_IsCreatedList);
		
		if(!m_IsCreatedList && m_List != null)
		{
			m_Coroutine = StartCoroutine(CreateList());
		}
	}

	/// <summary>
	/// 一覧情報の作成
	/// </summary>
	private IEnumerator CreateList()
	{
		if(m_IsCreate != null) {
			// Polls once per frame. In the owning view the check turns true in OnPostShow, so the
			// list is not built while the popup is still opening.
			while(!m_IsCreate.Invoke()) {
				yield return null;
			}
		}

		m_IsCreatedList = true;

		m_LoadingObject.SetActive(false);

		// Row count is ceil(missions / cells per row); for example, 5 missions with 1 cell gives 5
		// rows.
		m_ListView.Initialize( this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount() ), 8);

		CallSort();

		// An empty list shows the no-missions message instead of rows.
		DispSwitch(m_List.Count > 0 ? true : false, "ミッションがありません");
	}

	private void PostDailyMissionReceive( DailyMissionData _dailyMissionData ,System.Action _receiveItemCallback)
	{
		// Blocks input until either the success handler or the error handler closes the guard.
		MenuManager.OpenTapGuard();

		NetworkAPI_MypageDailyMissionReceive api = new NetworkAPI_MypageDailyMissionReceive ();
		api.Run(_dailyMissionData.Id.ToString(),(NetworkAPI_Base ret) => {
			OnSuccessDailyMissionReceive(ret);
			// Runs right after the success handler has opened its popups, so the row is marked
			// received and resorted while those popups are on screen.
			UpdateDailyMissionData(_receiveItemCallback);
		},(NetworkAPI_Base ret) => {
			OpenErrorPopup(ret);
		});
	}

	private void OnSuccessDailyMissionReceive(NetworkAPI_Base api)
	{
		MenuManager.CloseTapGuard();
		NetworkAPI_MypageDailyMissionReceive castApi = (NetworkAPI_MypageDailyMissionReceive)api;

		Dictionary<string,object> dicRet = api.responce.GetResult();
		// With levelData, the unit effects and reward popup are chained into the exp popup's close
		// callback. Without it, they start at once.
		if(dicRet.ContainsKey("levelData")) {
			Dictionary<string,object> dicLevelUp = dicRet["levelData"] as Dictionary<string,object>;
			if( dicLevelUp != null )
			{
				ResponceLevelData levelData = new ResponceLevelData( dicLevelUp );

				// The exp popup gets the gained exp as AfterExp - BeforeExp; for example, 350 -
				// 300 gives 50.
				MenuManager.OpenPopup<ExpEffectView>(v => {
					v.Init(
						levelData.BeforeLevel, 
						levelData.BeforeExp, 
						levelData.AfterExp - levelData.BeforeExp, 
						levelData.NormalExp,
						levelData.UpRate,
						() => {
							if(m_PlayerLevelUpFinishCallback != null) {
								m_PlayerLevelUpFinishCallback();
							}
							LeveUpEffect(castApi, OnSuccessPopup);
						},
						null
					);
				},Vector3.zero,0.85f, MenuManager.eAnimType.FadeOnly).SetCancelable(false);
			}
			else
			{
				LeveUpEffect(castApi,OnSuccessPopup);
			}
		}
		else
		{
			LeveUpEffect(castApi,OnSuccessPopup);
		}
	}

	private void LeveUpEffect(NetworkAPI_MypageDailyMissionReceive castApi , System.Action<NetworkAPI_MypageDailyMissionReceive> _popup) {
		// When units were gained, the injected callback plays their effects and opens the reward
		// popup only when it finishes.
		if(0 < castApi.m_GetUnitDataList.Count) {
			m_LevelUp(castApi.m_GetUnitDataList, () => {
				_popup(castApi);
			});
		}
		else {
			_popup(castApi);
		}
	}

	private void OnSuccessPopup (NetworkAPI_MypageDailyMissionReceive api) {
		MenuManager.OpenPopup<PresentReceiveSingleView>(
			(v) => {
				// Indexes the first reward entry, so the response needs at least one. Only that
				// entry is shown.
				v.Init(api.m_RewardDataList[0],() => {
					// The header totals are reloaded when the reward popup calls back.
					SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();
				});
			}
		);
	}

	private void UpdateDailyMissionData(System.Action receiveItemCallback)
	{
		// Marks the row received first, so the sort and the badge check below see the new state.
		receiveItemCallback();

		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount()/ (float)ListItemCellCount()),true);

		CallSort();

		// Lets the owner recompute the notice badge for this tab.
		m_NoticeUpdateCallback( m_MyMenu );
	}

	private void OpenErrorPopup(NetworkAPI_Base api)
	{
		MenuManager.CloseTapGuard();

		string okMsg = string.Empty;

		// The button label comes from the server's popup data when present, otherwise from the
		// default text.
		if (api != null && api.GetPopupData() != null && !string.IsNullOrEmpty(api.GetPopupData().leftBtnName))
		{
			okMsg = api.GetPopupData().leftBtnName;
		}
		else
		{
			okMsg = TextGetter.Get("Popup_Ok");
		}

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Popup_Head_Error"),
			api.GetResCodeMsg(),
			okMsg,
			(AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			},
			(Dialog dialog) =>
			{
				if(api.responce.ApiResponseCode == (int)ResponseData.eApiResponseCode.PresentExpired)
				{
				}
			}
		);
	}

	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh) { }

	public void OnInitItem(ListView.IListItem _listItem) 
	{ 
	}

	public void OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		// Turns the row index into a mission index; with one cell, row 3 is mission 3. Rows past
		// the end are ignored.
		int index = idx * ListItemCellCount();
		if (index >= m_List.Count ) return;

		DailyMissionItem item = (DailyMissionItem)listItem;

		item.Initialize( idx , m_List[index], PostDailyMissionReceive);
	}

	protected override int ListItemCount() { return m_List.Count; }
	protected override int ListItemMaxCount() { return 0; }
	protected override int ListItemCellCount() { return MAX_CELL; }
	protected override uint GetResSubGroupId() { return 11; }

	/// <summary>
	/// ソートパラメータの設定
	/// </summary>
	protected override void SetSortParam(int _category, bool _order)
	{
		// The arguments are ignored: the order is always state ascending, then Id.
		m_SortCategory1 = 0;
		m_SortOrder1 = true;
		m_SortOrder2 = true;
		m_SortAlgorithm = ArchiveSort;

		// 1 keeps the natural compare direction and -1 reverses it.
		m_SortOrderValue1 = (m_SortOrder1 ? 1 : -1);
		m_SortOrderValue2 = (m_SortOrder2 ? 1 : -1);
	}

	/// <summary>
	/// ソート処理
	/// </summary>
	protected override void Sort(int _category, bool _order)
	{
		SetSortParam(_category, _order);

		m_List.Sort((a, b) =>
		{
			return m_SortAlgorithm(a, b);
		});
	}

	//ソートのアルゴリズムは自身のソートのIDが一番
	delegate int SortAlgorithm(DailyMissionData a, DailyMissionData b);
	//id
	private int DefaultSort(DailyMissionData a, DailyMissionData b)
	{
		// Sorts by ascending Id.
		return (int)(a.Id - b.Id);
	}

	private int ArchiveSort(DailyMissionData a, DailyMissionData b)
	{
		int stateA = (int)a.State;
		int stateB = (int)b.State;
		int ret = stateA - stateB;
		// For example, states 1 and 2 give -1 × 1, so a comes first. Equal states fall back to Id
		// order.
		return ret != 0 ? ret * m_SortOrderValue1 : DefaultSort(a,b);
	}
}
