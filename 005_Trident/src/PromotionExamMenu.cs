/*
 * Lists promotion exam maps fetched from the server, shows details for the selected map (title, up
 * to three enemies, gold and experience rewards) and starts a team flow for it. Initialize resets
 * state and calls DungeonDetalApi. Its success handler builds a map-id-to-member-kind table from
 * friendOfferList and parses guerrillaMapList. MainDetailSet then derives the dungeon kind and
 * icon from the first map, and SetMapList merges those maps with the player's currently valid maps
 * of that kind and feeds the detail list. Challenging a map either creates a team directly or
 * opens TeamSelectView, and every successful team request ends in OnTransitionGrouping.
 */
#pragma warning disable 0649
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityUI;


/// <summary>
/// 昇格試験選択画面
/// </summary>
public class PromotionExamMenu : BaseBattleFrontSubMenu
{
	public delegate void CharaSelectTransition();


    [SerializeField] private Text m_txtTitle;
	[SerializeField] private AlphaSplitImage m_imgDungeonIcon;
	[SerializeField] private GridLayoutGroup m_EnemyGridLayout;
	[SerializeField] private EnemyListItem m_EnemyListItemPrefab;
	[SerializeField] private Text m_TxtRewardGold;
	[SerializeField] private GameObject m_ObjGoldRoot;
    [SerializeField] private Text m_TxtRewardExp;
	[SerializeField] private GameObject m_ObjExpRoot;
	[SerializeField] private PromotionExamDetailList m_DetailList;

	/// <summary>
	/// Caps the enemy rows: a map with five enemies shows its first three.
	/// </summary>
	static readonly int MAX_COUNT_ENEMY_DISPLAY = 3;

    /// <summary>
    /// Created on the first SetDungeonIcon call and released in OnDestroy.
    /// </summary>
    protected IconResource m_DungeonIconResource;
    /// <summary>
    /// These three names keep the most recent request, so the atlas load callback applies the
    /// latest icon rather than the one that started the load.
    /// </summary>
    private string m_DungeonIconName;
    private string m_DungeonSymbolName;
    private string m_DungeonAtlasName;


    private CharaSelectTransition m_OnCharaSelectTransitionCallback;
    /// <summary>
    /// Maps from the last detail response; null before one arrives and after InitParam.
    /// </summary>
    private List<BaseMapData> m_GuerrillaMapList;
	private List<UserMapData> m_UserDisplayMap = new List<UserMapData>();
	private List<EnemyListItem> m_EnemyItemList = new List<EnemyListItem>();
	/// <summary>
	/// Server maps followed by valid user maps; this list goes to m_DetailList and is searched to
	/// restore the selection.
	/// </summary>
	private List<BaseMapData> m_DisplayMapList = new List<BaseMapData>();

	/// <summary>
	/// Taken from the first guerrilla map and used for icon names, the user map filter and detail
	/// list initialization.
	/// </summary>
	private uint m_DungeonKind;
	private BaseMapData m_SelectMapData;

	/// <summary>
	/// Non-null while the team select popup is open, which stops a second popup from opening.
	/// </summary>
	private TeamSelectView m_TeamSelectView;

	/// <summary>
	/// False until the first SetMapList call; it chooses between initializing and refreshing
	/// m_DetailList, and decides whether a fetch error sends the user back.
	/// </summary>
	private bool IsInitList;



    private void OnDestroy()
    {
        if(m_DungeonIconResource != null)
        {
            m_DungeonIconResource.Release();
            m_DungeonIconResource = null;
        }
    }

    /// <summary>
    /// ダンジョン一覧のヘルプID
    /// </summary>
    public override int HelpId{ get { return 10075; } }

	public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        base.Initialize(_navi, _obj);

        // Null when the argument is another type; OnTransitionGrouping then only closes the tap
        // guard.
        m_OnCharaSelectTransitionCallback = _obj as CharaSelectTransition;
        InitParam();

        // The list appears only after this request succeeds and OnSuccessGetDungeonDetail runs.
        DungeonDetalApi();
	}
	
	/// <summary>
	/// SetMapList前のパラメータ初期化
	/// </summary>
	public void InitParam()
	{
		IsInitList = false;
		m_imgDungeonIcon.gameObject.SetActive(false);
		m_DetailList.ListDestroy();
		m_SelectMapData = null;
		// Passing null clears the title, hides all enemy items and both reward roots, then
		// refreshes the detail list.
		SelectCourse(m_SelectMapData);
		m_GuerrillaMapList = null;
	}

    private void MainDetailSet()
    {
        // With no maps, the dungeon kind, icon and user map filter keep their previous values.
        if (m_GuerrillaMapList == null
			|| m_GuerrillaMapList.Count <= 0)
		{
			return;
		}

        // The whole screen uses the dungeon kind of the first map only.
        m_DungeonKind = m_GuerrillaMapList[0].mstMapData.dungeonKind;

        var dungeonSymbolData = MasterDungeonSymbol.Get(m_DungeonKind.ToString());
		SetDungeonIcon(string.Format(TorokkoConst.DUNGEON_ICON_NAME, m_DungeonKind),
						string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, m_DungeonKind),
						dungeonSymbolData.atlasName);

		m_UserDisplayMap.Clear();
		// Keeps user maps whose dungeon kind matches; for kind 12, only kind-12 maps remain. Date
		// and time validity is checked later in SetMapList.
		foreach (var userMapData in PlayerManager.Instance.userMapList.Values)
		{
			if (m_DungeonKind != userMapData.mstMapData.dungeonKind) continue;

			m_UserDisplayMap.Add(userMapData);
		}
	}

	/// <summary>
	/// ダンジョンアイコン設定
	/// </summary>
	/// <param name="dungeonIconName"></param>
	/// <param name="dungeonSymbolName"></param>
	/// <param name="dungeonAtlasName"></param>
	private void SetDungeonIcon(string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName)
	{
		m_DungeonIconName = dungeonIconName;
		m_DungeonSymbolName = dungeonSymbolName;
		m_DungeonAtlasName = dungeonAtlasName;
		if(m_DungeonIconResource == null)
		{
			// The load callback calls this method again with the latest names, so the icon is set
			// once the atlas finishes loading.
			m_DungeonIconResource = new IconResource(eAssetType.DungeonAtlas, SingletonMonoBehaviour<TorokkoManager>.Instance, () => SetDungeonIcon(m_DungeonIconName, m_DungeonSymbolName, m_DungeonAtlasName), null, gameObject);
		}

		// 新規アトラスの場合はキャッシュに読み込ませて、即Getする
		AlphaSplitAtlas atras = m_DungeonIconResource.LoadAtlas(dungeonAtlasName);
		// The icon stays hidden until the atlas is available.
		if(atras == null)
        {
			m_imgDungeonIcon.gameObject.SetActive(false);
			return;
		}

		m_imgDungeonIcon.Atlas = atras;
		m_imgDungeonIcon.SetSprite(dungeonIconName);
		m_imgDungeonIcon.gameObject.SetActive(true);
	}

	private void SetEnemyList(BaseMapData _mapData)
	{
		// The template itself is hidden so that only instantiated copies appear in the grid.
		m_EnemyListItemPrefab.gameObject.SetActive(false);


        var contents = m_EnemyGridLayout.transform;
		int i = 0;
		if(_mapData != null)
        {
			// Reuses pooled items by index and instantiates a new one only when the pool is
			// shorter; i carries over into the hiding loop below.
			for(; i < _mapData.m_EnemyDataList.Count && i < MAX_COUNT_ENEMY_DISPLAY; i++)
			{
				EnemyListItem item;
				if(i < m_EnemyItemList.Count)
				{
					item = m_EnemyItemList[i];
				}
				else
                {
					item = Instantiate(m_EnemyListItemPrefab, contents);
					m_EnemyItemList.Add(item);
				}

				item.gameObject.SetActive(true);
				item.Initialize( _mapData.m_EnemyDataList[i] );
			}
		}

		// With three pooled items and a one-enemy map, items 1 and 2 are hidden; a null map hides
		// all of them.
		for(; i < m_EnemyItemList.Count; i++)
        {
			m_EnemyItemList[i].gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// 右側の内容を更新
	/// </summary>
	private void SelectCourse(BaseMapData mapData)
	{
		m_SelectMapData = mapData;

		SetCourseName(m_SelectMapData);
		SetEnemyList(m_SelectMapData);
		SetRewardList(m_SelectMapData);
		// Runs after the selection is stored, so IsSelected reports the new map during the
		// refresh.
		m_DetailList.ListRefresh();
	}


	public void OnSelectConfirm( BaseMapData data )
	{
		OnClickChallenge( data );
	}

	/// <summary>
	/// コース難易度名とコース名を表示
	/// </summary>
	private void SetCourseName(BaseMapData _mapData)
	{
		if(_mapData == null)
        {
			m_txtTitle.text = string.Empty;
		}
		else
        {
			// The key is built from the difficulty number; difficulty 2 reads
			// "Common_Difficulty2".
			string diff = TextGetter.Get( $"Common_Difficulty{_mapData.mstMapData.difficulty}" );
			// If the map name already contains the difficulty text, that text is removed and then
			// placed in front, so the title shows it once.
			string mapName = _mapData.mstMapData.mapName.Replace(diff, string.Empty);
			m_txtTitle.text = $"{diff} {mapName}";
		}
	}

	private void SetRewardList( BaseMapData _mapData )
	{
		int goldVal = 0;
		int explVal = 0;
		if(_mapData != null)
        {
			var rewardDataList = _mapData.m_RewardDataList;
			for(int i = 0; i < rewardDataList.Count; i++)
            {
				// Kind 3 counts only when the id is the free gold item, kind 8 counts as
				// experience, and other kinds are ignored; two kind-8 rewards of 100 and 50 show
				// 150.
				switch(rewardDataList[i].rewardKind)
				{
					case 3 : // 名前空間が被るので数値で

						if((long)rewardDataList[i].rewardId == TorokkoConst.ITEM_FREE_GOLD_ID)
						{
							goldVal += rewardDataList[i].rewardCount;
						}
						break;

					case 8:
						explVal += rewardDataList[i].rewardCount;
						break;

					default:
						break;
				}
			}
		}

		// A total of zero hides the root instead of showing "0".
		if(goldVal > 0){
			m_ObjGoldRoot.SetActive(true);
			m_TxtRewardGold.text = goldVal.ToString();
		}
		else {
			m_ObjGoldRoot.SetActive(false);
		}

		if(explVal > 0){
			m_ObjExpRoot.SetActive(true);
			m_TxtRewardExp.text = explVal.ToString();
		}
		else
        {
			m_ObjExpRoot.SetActive(false);
		}
	}

	/// <summary>
	/// リストを更新
	/// </summary>
	private void SetMapList(List<BaseMapData> addedMapList, Dictionary<uint, eMemberKind> _memKindDict)
	{
		// The local clock supplies the current values and the server clock the reference values;
		// the second check compares only the time of day.
		var nowDate = DateTime.Now;
		var nowTime = new TimeSpan(nowDate.Hour, nowDate.Minute, nowDate.Second);
		var standardDate = NetworkAPI.GetServerTime();
		var standardTime = new TimeSpan(standardDate.Hour, standardDate.Minute, standardDate.Second);

		//ユーザーの有効なマップデータを取る
		IEnumerable<BaseMapData> validUserMapData =  m_UserDisplayMap
			.Where(d =>
			{
				var masterData = d.Master;
				// A user map is kept only when UtilMath.IsDuration accepts both its date range and
				// its daily time range.
				return UtilMath.IsDuration(masterData.startDate, masterData.endDate, nowDate, standardDate) 
					&& UtilMath.IsDuration(masterData.startTime, masterData.endTime, nowTime, standardTime);
			})
			.OrderBy(m => m.mapId)
			.OfType<BaseMapData>();

		IEnumerable<BaseMapData> validAllMapData = addedMapList.Concat(validUserMapData);

		m_DisplayMapList.Clear();
		m_DisplayMapList.AddRange(validAllMapData);


		// Selection is matched by mapId and replaced with the new list's object, because
		// IsSelected compares references; it is cleared if the map has disappeared.
		if(m_SelectMapData != null)
        {
			var recordIndex = m_DisplayMapList.FindIndex(obj =>
			{
				return obj.mapId == m_SelectMapData.mapId;
			});

			if(recordIndex >= 0)
			{
				m_SelectMapData = m_DisplayMapList[recordIndex];
			}
			else
			{
				m_SelectMapData = null;
			}
		}

		// The first call passes the selection, select and confirm callbacks to the detail list;
		// later calls refresh it and re-apply the selection.
		if (!IsInitList)
		{
			m_DetailList.Initialize(null, m_DungeonKind, m_DisplayMapList, null, TorokkoConst.eSelectMode.Normal, _memKindDict
									, IsSelected
									, SelectCourse
									, OnSelectConfirm );
		}
		else
        {
			m_DetailList.ListRefresh( m_DisplayMapList, _memKindDict, true );
			SelectCourse( m_SelectMapData );
		}
		IsInitList = true;
	}

	private void OpenTeamSelect( BaseMapData mapData )
	{
		if ( m_TeamSelectView != null )
			return;

		// The popup's close callback clears m_TeamSelectView and re-fetches the list unless the
		// menu is destroyed or a scene transition is under way.
		m_TeamSelectView = MenuManager.OpenPopup<TeamSelectView>( (view)=> {
			view.Initialize( mapData.mstMapData
				, () => {
					TeamCreate( mapData );
				}
				, (team, teamErrorCallback) => {
					OnEntryTeam( team, teamErrorCallback );
				}
				, ( randomTeamErrorCallback ) =>{
					OnEntryRandomTeam( mapData );
				} );
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, (dialog)=>{
			m_TeamSelectView = null ;
			if ( this != null && !SingletonMonoBehaviour<SceneControlManager>.Instance.isTranslating) // This is Exist Check!
			{
				DungeonDetalApi();
			}
		});
	}

	private void TeamCreate( BaseMapData data )
	{
		MenuManager.OpenTapGuard();
		NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
		api.Run( data.mapId, 0, OnSuccessCreateTeam, OnError );
	}

	private void EntryTeam( OfferTeamListData teamData , Action teamErrorCallback )
	{
		var teamId = teamData.TeamId;
		MenuManager.OpenTapGuard();
		NetworkAPI_TeamEntry api = new NetworkAPI_TeamEntry();
		// The lambda carries teamErrorCallback into the error handler, which the API callback
		// signature does not include.
		api.Run( teamId, OnSuccessEntry, (resultApi)=> OnErrorEntry( resultApi, teamErrorCallback ) );
	}

	private void EntryRandomTeam( BaseMapData mapData )
	{
		MenuManager.OpenTapGuard();
		NetworkAPI_TeamAutoMatching api = new NetworkAPI_TeamAutoMatching();
		api.Run( mapData.mapId, OnSuccessEntryRandom, OnErrorEntryRandom );
	}

	private void DungeonDetalApi()
	{
		NetworkAPI_PromotionExamDetail api = new NetworkAPI_PromotionExamDetail();
		api.Run(OnSuccessGetDungeonDetail, OnErrorGetDungeonDetail);
	}

	public void OnClickChallenge( BaseMapData data )
	{
		// Multiplayer maps go through team selection; other maps create a team at once.
		if ( data.mstMapData.multiFlag )
		{
			OpenTeamSelect( data );
		}
		else
		{
			TeamCreate( data );
		}
	}

	private void OnEntryTeam( OfferTeamListData teamData , Action teamErrorCallback )
	{
		EntryTeam( teamData, teamErrorCallback );
	}

	private void OnEntryRandomTeam( BaseMapData mapData )
	{
		EntryRandomTeam( mapData );
	}

	private void OnSuccessEntry( NetworkAPI_Base api )
	{
		OnTransitionGrouping();
	}

	private void OnSuccessEntryRandom( NetworkAPI_BaseType<AutoMatchingData> api )
	{
		OnTransitionGrouping();
	}

	private void OnSuccessCreateTeam( NetworkAPI_Base api )
	{
		OnTransitionGrouping();
	}

	private void OnErrorEntry( NetworkAPI_Base api , Action teamErrorCallback)
	{
		MenuManager.CloseTapGuard();
		int resCode = api.GetResCode();
		// The player already belongs to a team, so both OK and a back-close lead to grouping. The
		// OK handler clears isBackKey so that the close handler does not transition a second time
		// if it runs as well.
		if (resCode == (int)ResponseData.eApiResponseCode.TeamJoinErrorRankUpTest)
		{
			bool isBackKey = true;
			var _menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
			_menuManager.OpenAlert(TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), "OK",
				(alert, which) =>
				{
					isBackKey = false;
					alert.Dismiss();
					OnTransitionGrouping();
				}, (dialog) =>
				{
					if (isBackKey)
					{
						OnTransitionGrouping();
					}
				});
		}
		else if ( resCode == (int)ResponseData.eApiResponseCode.TeamMemberOver || resCode == (int)ResponseData.eApiResponseCode.TeamDissolution ) // パーティが見つからなかった or 編成完了OR 編成締め切りダイアログ
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get("Popup_Head_Error")
				, api.GetResCodeMsg()
				, TextGetter.Get("Popup_Ok")
				, (a, b) => {
					a.Dismiss();
				}
				, (dialog) =>
				{
					// Runs after the alert closes, letting the team select popup react to the lost
					// team.
					if ( teamErrorCallback != null )
					{
						teamErrorCallback();
					}
				});
		}
		else
		{
			OnErrorAPI( api );
		}
	}

	private void OnErrorEntryRandom( NetworkAPI_BaseType<AutoMatchingData> api )
	{
		MenuManager.CloseTapGuard();
		// 編成済み
		if ( api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorRankUpTest || api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamJoinErrorRankUpTest )
		{
			bool isBackKey = true;
			var _menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
			_menuManager.OpenAlert( TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), TextGetter.Get("Popup_Ok"),
				( alert, which ) =>{
					isBackKey = false;
					alert.Dismiss();
					OnTransitionGrouping();
				}, (dialog) =>
				{
					if (isBackKey)
					{
						OnTransitionGrouping();
					}
				});
		}
		else
		{
			OnErrorAPI( api );
		}
	}

	private void OnError( NetworkAPI_Base api )
	{
		// Only the create-team rank-up-test code leads to grouping; any other code shows a plain
		// error alert.
		if ( api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorRankUpTest )
		{
			MenuManager.CloseTapGuard();
			bool isBackKey = true;
			var _menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
			_menuManager.OpenAlert( TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), "OK",
				( alert, which ) =>{
					isBackKey = false;
					alert.Dismiss();
					OnTransitionGrouping();
				}, (dialog) =>
				{
					if (isBackKey)
					{
						OnTransitionGrouping();
					}
				});
		}
		else
		{
			MenuManager.CloseTapGuard();
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( "エラー", api.GetResCodeMsg(), "OK" );
		}

	}

	private void OnErrorAPI( NetworkAPI_Base api )
	{
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( "エラー", api.GetResCodeMsg(), "OK" );
	}

	private void OnErrorAPI<T>( NetworkAPI_BaseType<T> api ) where T : BaseResponseData
	{
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get("Popup_Head_Error")
			, api.GetResCodeMsg()
			, TextGetter.Get("Popup_Ok") );
	}

	private void OnSuccessGetDungeonDetail(NetworkAPI_Base api)
    {
		SetOldMenuType(eBattleFrontMenu.PromotionExam);

		// SetOldMenuType runs first, but the response is ignored if the menu is destroyed or
		// inactive.
		if ( this == null || !gameObject.activeInHierarchy ) return;
		
		var responce = api.responce.GetResult();

		Dictionary<uint,eMemberKind> memKindDict = new Dictionary<uint, eMemberKind>();
		var friendOfferList = DataGetter.GetDictData<List<object>>( responce, "friendOfferList" );
		// Entries missing mapId or memberKind, or carrying 0 for either, are left out of the
		// table.
		for ( int i = 0; i < friendOfferList.Count; i++ )
		{
			var data = friendOfferList[i] as Dictionary<string, object>;
			uint mapId = 0;
			if (data.ContainsKey("mapId")){
				mapId = DataGetter.GetDictData<uint>( data, "mapId");
			}
            uint memberKind = 0;
            if (data.ContainsKey("memberKind"))
            {
	            memberKind = DataGetter.GetDictData<uint>(data, "memberKind");
            }

            if ( mapId != 0 && memberKind != 0 ) {
				memKindDict.Add( mapId, (eMemberKind)memberKind );
			}
		}


		// Each entry becomes a GuerrillaMapData built with the response's server time.
		m_GuerrillaMapList = DataGetter.GetDictDataList<BaseMapData>( responce
			, "guerrillaMapList"
			, ( obj )=> new GuerrillaMapData( obj as Dictionary<string, object>, api.responce.ServerTime ) );

        // Must run before SetMapList, which reads the m_DungeonKind and m_UserDisplayMap values
        // set here.
        MainDetailSet();
        SetMapList( m_GuerrillaMapList, memKindDict );

    }

	private void OnErrorGetDungeonDetail(NetworkAPI_Base api)
    {
		if ( this == null || !gameObject.activeInHierarchy ) return;
		
		// Only an error before the first successful load sends the user back; later refresh errors
		// are silent.
		if ( !IsInitList )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api,
				(alert, which) =>
				{
					alert.Dismiss();
				}, _ =>
				{
					BackBattleFrontTop();
				});
		}
    }

    public bool IsSelected( BaseMapData _data )
	{
		// Reference equality, which is why SetMapList swaps in the matching object from the new
		// list.
		return m_SelectMapData == _data ? true : false;
	}

	private void OnTransitionGrouping()
	{
		// Stores the back-menu screen and the PromotionExam submenu as transfer data, then invokes
		// the character-select callback.
		if ( m_OnCharaSelectTransitionCallback != null )
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu );
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData( eBattleFrontMenu.PromotionExam, null ) );
			m_OnCharaSelectTransitionCallback();
		}
		else
		{
			MenuManager.CloseTapGuard();
		}
	}

	private void BackBattleFrontTop()
	{
		// Returns to the Operator submenu.
		m_NaviMenu.ChangeMenu( eBattleFrontMenu.Operator);
	}
}
