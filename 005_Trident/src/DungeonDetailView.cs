/*
 * Shows the courses of one dungeon kind, lets the player pick one to see its missions, name,
 * enemies and rewards, and then confirms the choice either directly through a map callback or
 * through a team selection popup. Initialize stores the callbacks and collects the player's maps
 * of this dungeon kind. OnPreShow then picks a battle kind from the mode and requests the dungeon
 * detail. The success handler merges the server's guerrilla maps with those player maps that fall
 * inside their date and time windows, then builds or refreshes the scroll list. IsInitList and
 * IsPostShowPopup together release the tutorial coroutine, and closing the team popup requests the
 * detail again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class DungeonDetailView : BaseDungeonView 
{
    [Header("----- DungeonDetailView -----------------")]
    [SerializeField] private GridLayoutGroup m_EnemyGridLayout = null;
    [SerializeField] private GridLayoutGroup m_RewardGridLayout = null;
    /// <summary>
    /// Templates for enemy and reward rows. Each fill hides the template, and the visible rows are
    /// clones parented to the grids.
    /// </summary>
    [SerializeField] private EnemyListItem m_EnemyListItemPrefab = null;
    [SerializeField] private ResultRewardItem m_RewardListItemPrefab = null;
    [SerializeField] private DungeonDetailList m_DetailList = null;
    [SerializeField] private Text m_CourseName = null;
    [SerializeField] private TextSpacing m_CourseTextSpacing = null;
    [SerializeField] private Text m_BtnBackText = null;

    /// <summary>
    /// Caller handlers. The map handler receives the chosen map and a completion action, which is
    /// null when the call comes from the team popup. The team handler is passed on to
    /// TeamSelectView. The random-team handler receives the map plus the popup's error callback.
    /// </summary>
    private System.Action<BaseMapData, System.Action> m_OnSelectMap;
    protected System.Action<OfferTeamListData, System.Action> m_OnSelectTeam;
    private System.Action<BaseMapData, System.Action> m_OnEntryRandomTeam;

    private static readonly UnityEngine.Vector2 TWO_ENEMIES_GRID_SPACE = new UnityEngine.Vector2(50f, 0f);
    private static readonly UnityEngine.Vector2 BASE_ENEMIES_GRID_SPACE = new UnityEngine.Vector2(0, 0);
    /// <summary>
    /// SetEnemyList shows at most this many enemies, so any further entries in a map's enemy list
    /// are not displayed.
    /// </summary>
    private static readonly int MAX_COUNT_ENEMY_DISPLAY = 3;

    /// <summary>
    /// Set in OnPostShow. WaitTutorialStart waits until both this and IsInitList are true.
    /// </summary>
    private bool IsPostShowPopup = false;
    /// <summary>
    /// Becomes true after the first SetMapList. It decides whether the list is initialized or
    /// refreshed, whether an API error dismisses the view, and whether new-map marks are cleared.
    /// </summary>
    private bool IsInitList = false;
    private Coroutine m_CorWaitTutorial = null;
    private BaseMapData m_SelectMapData = null;
    private TeamSelectView m_TeamSelectView = null;
    /// <summary>
    /// Filled in Initialize. SetMapList filters it by date and time window each time the detail
    /// arrives.
    /// </summary>
    private List<UserMapData> m_UserDisplayMap = new List<UserMapData>();
    /// <summary>
    /// Guerrilla maps come first, then the filtered player maps. This is the list given to
    /// m_DetailList.
    /// </summary>
    private List<BaseMapData> m_DisplayMapList = new List<BaseMapData>();
    /// <summary>
    /// Row pools reused across selections. They only grow, and entries that are not needed are
    /// hidden.
    /// </summary>
    private List<EnemyListItem> m_EnemyItemList = new List<EnemyListItem>();
    private List<ResultRewardItem> m_RewardItemList = new List<ResultRewardItem>();
    private TorokkoConst.eSelectMode m_Mode = TorokkoConst.eSelectMode.Normal;
    private eBattleKind m_BattleKind;

    /// <summary>
    /// Maps that TorokkoUtil.IsTutorialMap accepts get the smaller font and the more negative
    /// spacing.
    /// </summary>
    private const int NORMAL_BATTLE_FONT_SIZE = 20;
    private const int TRAINING_BATTLE_FONT_SIZE = 16;
    private const int NORMAL_BATTLE_SPEACING = -50;
    private const int TRAINING_BATTLE_SPEACING = -100;

    //---------------------------------------------------
    // base
    public override void OnPreShow()
    {
        base.OnPreShow();

        // 取得APIに送る鉱山種類をセット
        switch (m_Mode)
        {
            case TorokkoConst.eSelectMode.Normal:   m_BattleKind = eBattleKind.NormalBattle;     break;
            case TorokkoConst.eSelectMode.Training: m_BattleKind = eBattleKind.TutorialBattle;   break;
            case TorokkoConst.eSelectMode.Debug:    m_BattleKind = eBattleKind.DebugBattle;      break;
            default:                                m_BattleKind = eBattleKind.NormalBattle;     break;
        }

        // Reads m_Mode, so Initialize must run before the view is shown.
        DungeonDetailAPI();

        // チュートリアル
        m_CorWaitTutorial = StartCoroutine(WaitTutorialStart());
    }

    public override void OnPostShow() { 
        IsPostShowPopup = true;
        // The header and footer animators are enabled only after the popup has finished showing.
        m_HeaderAnimator.SetActive(true);
        m_FooterAnimator.SetActive(true);
    }

    public override void OnPreClose() { 
        // New-map marks are cleared only if a list was actually built. If the first request
        // failed, the marks are left as they were.
        if (IsInitList)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.RemoveNewAllMap(m_SymbolMaster.dungeonKind);
        }
    }

    public override void OnPostClose() { 
        base.OnPostClose();
    }

    protected override void OnDestroy() {
        // Stops the tutorial wait so it no longer polls this view.
        if (m_CorWaitTutorial != null) {
            StopCoroutine(m_CorWaitTutorial);
            m_CorWaitTutorial = null;
        }
    }

    public void Initialize(
        AlphaSplitAtlas _atlas,
        Texture _texture,
        uint dungeonKind,
        WorldMapSymbolJSONData.SymbolData symbolData,
        System.Action<BaseMapData, System.Action> onSelectMap, 
        System.Action<OfferTeamListData, System.Action> onSelectTeam,
        System.Action<BaseMapData, System.Action> onEntryRandomTeam,
        TorokkoConst.eSelectMode _mode)
    {

        // Tutorial and Training modes set the first flag for the base class, and Debug sets the
        // second.
        this.Initialize(_atlas, _texture, dungeonKind, symbolData,
            _mode == TorokkoConst.eSelectMode.Tutorial || _mode == TorokkoConst.eSelectMode.Training, _mode == TorokkoConst.eSelectMode.Debug);
        m_OnSelectMap = onSelectMap;
        m_OnSelectTeam = onSelectTeam;
        m_OnEntryRandomTeam = onEntryRandomTeam;

        // init
        m_SelectMapData = null;
        // The selection is cleared just above, so the first list build starts with no course
        // chosen. OnPreShow reads m_Mode later.
        m_Mode = _mode;
        m_BtnBackText.text = TextGetter.Get("Dungeon_Detail_ReturnBack_DungeonSelect");

        // ユーザの鉱山リスト
        m_UserDisplayMap.Clear();
        // Rebuilt on every Initialize from all user maps, keeping those whose master dungeon kind
        // matches this symbol.
        foreach (var mapData in SingletonMonoBehaviour<PlayerManager>.Instance.userMapList.Values) {
            if (m_SymbolMaster.dungeonKind == mapData.mstMapData.dungeonKind) {
                m_UserDisplayMap.Add(mapData);
            }
        }
    }

    //---------------------------------------------------
    // network
    private void DungeonDetailAPI() {
        // Runs on show and again after the team popup closes. Results go to
        // OnSuccessGetDungeonDetail or OnErrorGetDungeonDetail.
        NetworkAPI_TeamDungeonDetail api = new NetworkAPI_TeamDungeonDetail();
        api.Run(this.m_SymbolMaster.dungeonKind, m_BattleKind, OnSuccessGetDungeonDetail, OnErrorGetDungeonDetail);
    }

    protected override void OnSuccessGetDungeonDetail(NetworkAPI_Base api)
    {
        // Unity's overloaded equality reports a destroyed view as null, so a response that arrives
        // late is dropped.
        if(this == null) {
            return;
        }
        base.OnSuccessGetDungeonDetail(api);
        Dictionary<string, object> result = api.responce.GetResult();

        // foqList
        Dictionary<uint, eMemberKind> mapMemberKind = new Dictionary<uint, eMemberKind>();
        // Maps each mapId to its member kind from friendOfferList. Entries with a missing or zero
        // mapId or memberKind are skipped. Dictionary.Add throws if the same mapId appears twice.
        var fqList = DataGetter.GetDictData<List<object>>(result, "friendOfferList");
        foreach (Dictionary<string, object> data in fqList) {
            uint fqMapId = 0;
            uint fqMemberKind = 0;
            if (data.ContainsKey("mapId")) fqMapId = DataGetter.GetDictData<uint>(data, "mapId");
            if (data.ContainsKey("memberKind")) fqMemberKind = DataGetter.GetDictData<uint>(data, "memberKind");

            if (fqMapId != 0 && fqMemberKind != 0) {
                mapMemberKind.Add(fqMapId, (eMemberKind)fqMemberKind);
            }
        }

        // Each guerrilla entry becomes a GuerrillaMapData built with the response's server time.
        List<BaseMapData> guerrillaMapList = DataGetter.GetDictDataList<BaseMapData>(result, "guerrillaMapList"
            , d => new GuerrillaMapData(d as Dictionary<string, object>, api.responce.ServerTime));

        // set
        SetMapList(guerrillaMapList, mapMemberKind);
    }
    private void OnErrorGetDungeonDetail(NetworkAPI_Base api)
    {
        if (this == null) {
            return;
        }
        TutorialController tCon = TutorialController.Instance;
        // If the tutorial is still at or before DungeonInfo_1_1, its mask and highlights are
        // removed and the step is advanced.
        if (tCon.IsTutorial && tCon.GetCurrentStep() <= eTutorialMenuStep.DungeonInfo_1_1) {
            tCon.HideMask();
            tCon.ClearAllShowingObject();
            tCon.StepNext(false);
        }
        // Only a failure before the first list was built dismisses the view. Later refresh
        // failures leave the current list on screen.
        if (!IsInitList) {
            this.OnErrorAPI(api, () => { this.Dismiss(); });
        }
    }
    private void SetMapList(List<BaseMapData> addedMapList, Dictionary<uint, eMemberKind> _memKindDict)
    {
        // The local and server clocks are each split into a date and a time of day. A map must
        // pass UtilMath.IsDuration for both its date range and its daily time range.
        DateTime nowDate = DateTime.Now;
        TimeSpan nowTime = new TimeSpan(nowDate.Hour, nowDate.Minute, nowDate.Second);
        DateTime standardDate = NetworkAPI.GetServerTime();
        TimeSpan standardTime = new TimeSpan(standardDate.Hour, standardDate.Minute, standardDate.Second);

        // Player maps are sorted by ascending mapId. The guerrilla maps keep the server's order
        // and are placed ahead of them.
        IEnumerable<BaseMapData> addMapEnumerable =
                            from d in m_UserDisplayMap where UtilMath.IsDuration(d.Master.startDate, d.Master.endDate, nowDate, standardDate) && UtilMath.IsDuration(d.Master.startTime, d.Master.endTime, nowTime, standardTime) orderby d.mapId ascending select d;

        IEnumerable<BaseMapData> concatEnumerable = addedMapList.Concat(addMapEnumerable);

        // The query is lazy, so the date and time filter runs only when AddRange enumerates it.
        m_DisplayMapList.Clear();
        m_DisplayMapList.AddRange(concatEnumerable);

        // A previous selection is matched by mapId and replaced with the rebuilt list's instance,
        // or cleared if that map is gone. For example, a selected mapId 12 found at index 3
        // becomes m_DisplayMapList[3].
        if (m_SelectMapData != null) {
            int idx = m_DisplayMapList.FindIndex(delegate (BaseMapData obj) {
                return (obj.mapId == m_SelectMapData.mapId);
            });
            if (0 <= idx) {
                // 再選択
                m_SelectMapData = m_DisplayMapList[idx];
            } else {
                m_SelectMapData = null;
            }
        }

        // リスト再セット
        if (!IsInitList) {
            // The first build passes the full context to the list. Later builds refresh the data
            // and then reapply the selection, so the detail panels follow it; a null selection
            // blanks them.
            m_DetailList.Initialize(m_DungeonAtlas, m_SymbolMaster.dungeonKind, m_DisplayMapList,
                this, m_Mode, _memKindDict, true);
        } else {
            m_DetailList.ListRefresh(m_DisplayMapList, _memKindDict, true);
            SelectCourse(m_SelectMapData);
        }

        IsInitList = true;
    }

    private void SetEnemyList(BaseMapData _mapData)
    {
        m_EnemyListItemPrefab.gameObject.SetActive(false);
        Transform t = m_EnemyGridLayout.transform;

        if (_mapData != null)
        {
            int idx;
            // Reuses pooled rows by index and clones a new row only when the pool is short. For
            // example, 5 enemies with a pool of 2 reuse rows 0 and 1, clone row 2 and stop at the
            // cap of 3.
            for (idx = 0; idx < _mapData.m_EnemyDataList.Count && idx < MAX_COUNT_ENEMY_DISPLAY; idx++)
            {
                EnemyListItem item;
                if (idx < m_EnemyItemList.Count)
                {
                    item = m_EnemyItemList[idx];
                }
                else
                {
                    item = GameObject.Instantiate<EnemyListItem>(m_EnemyListItemPrefab, t);
                    m_EnemyItemList.Add(item);
                }
                item.gameObject.SetActive(true);
                item.Initialize(_mapData.m_EnemyDataList[idx]);
            }

            // idx carries over from the first loop, so every pooled row after the shown ones is
            // hidden.
            for (; idx < m_EnemyItemList.Count; idx++)
            {
                m_EnemyItemList[idx].gameObject.SetActive(false);
            }
        }
        else
        {
            // With no map selected, every pooled row is hidden.
            for (int i = 0; i < m_EnemyItemList.Count; i++)
            {
                m_EnemyItemList[i].gameObject.SetActive(false);
            }
        }
    }

    private void SetRewardList(BaseMapData _mapData)
    {
        m_RewardListItemPrefab.gameObject.SetActive(false);
        Transform t = m_RewardGridLayout.transform;
        if (_mapData != null)
        {
            // Rewards have no cap, so the pool grows to the longest reward list seen so far.
            for (int i = 0; i < _mapData.m_RewardDataList.Count; i++)
            {
                ResultRewardItem item;
                if (i < m_RewardItemList.Count)
                {
                    item = m_RewardItemList[i];
                }
                else
                {
                    item = GameObject.Instantiate<ResultRewardItem>(m_RewardListItemPrefab, t);
                    m_RewardItemList.Add(item);
                }
                item.gameObject.SetActive(true);
                item.Initialize(_mapData.m_RewardDataList[i], null, true);
            }

            for (int i = _mapData.m_RewardDataList.Count; i < m_RewardItemList.Count; i++)
            {
                m_RewardItemList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < m_RewardItemList.Count; i++)
            {
                m_RewardItemList[i].gameObject.SetActive(false);
            }
        }
    }
    private void SetCourseName(BaseMapData _mapData)
    { 
        // A null selection blanks the course name.
        if (_mapData == null)
        {
            m_CourseName.text = string.Empty;
            return;
        }

        bool isTraining = TorokkoUtil.IsTutorialMap(_mapData.mapId);
        if(isTraining){
            m_CourseName.fontSize = TRAINING_BATTLE_FONT_SIZE;
            m_CourseTextSpacing.spacing = TRAINING_BATTLE_SPEACING;
        } else {
            m_CourseName.fontSize = NORMAL_BATTLE_FONT_SIZE;
            m_CourseTextSpacing.spacing = NORMAL_BATTLE_SPEACING;
        }

        // Without a difficulty label, only the map name is shown. With one, tutorial maps join the
        // label and name directly, while other maps put a space between them.
        if (string.IsNullOrEmpty(_mapData.mstMapData.mapNameDifficulty)) {
            m_CourseName.text = string.Format("{0}", _mapData.mstMapData.mapName);
        } else {
            if(isTraining){
                m_CourseName.text = string.Format("{0}{1}", _mapData.mstMapData.mapNameDifficulty, _mapData.mstMapData.mapName);
            } else {
                m_CourseName.text = string.Format("{0} {1}", _mapData.mstMapData.mapNameDifficulty, _mapData.mstMapData.mapName);
            }
        }
    }

    //---------------------------------------------------
    // event
    public void OnSelectCourse(BaseMapData _data)
    {
        SelectCourse(_data);
    }
    /// <summary>
    /// Stores the selection, then refreshes missions, course name, enemies and rewards, and finally
    /// the list.
    /// </summary>
    private void SelectCourse(BaseMapData mapData)
    {
        m_SelectMapData = mapData;

        if(m_SelectMapData != null)
        {
            SetMissionList(m_MissonDataList, (ushort)this.m_SelectMapData.mstMapData.difficulty);
        }
        else
        {
            // With nothing selected, missions are set for difficulty 0.
            this.SetMissionList(m_MissonDataList, 0);
        }

        this.SetCourseName(m_SelectMapData);
        this.SetEnemyList(m_SelectMapData);
        this.SetRewardList(m_SelectMapData);

        m_DetailList.ListRefresh();
    }

    //---------------------------------------------------
    // button
    public void OnSelectConfirm(BaseMapData data) {
        TutorialController tCon = TutorialController.Instance;
        eTutorialMenuStep step = tCon.GetCurrentStep();
        // At step DungeonInfo_1_1 the tutorial is advanced before the confirm is handled.
        if (tCon.IsTutorial && step == eTutorialMenuStep.DungeonInfo_1_1) {
            tCon.StepNext();
            tCon.HideMask();
            tCon.ClearAllShowingObject();
        }

        // Multi-play maps open team selection. Other maps go straight to m_OnSelectMap, whose
        // completion advances the tutorial and calls StepTutorial when the step is at or before
        // DungeonInfo_2.
        if (data.mstMapData.multiFlag) {
            OpenTeamSelect(data);
        } else {
            if (m_OnSelectMap != null) {
                m_OnSelectMap(data, () => {
                    TutorialController tutorial = TutorialController.Instance;
                    if (tutorial.IsTutorial && tutorial.GetCurrentStep() <= eTutorialMenuStep.DungeonInfo_2) {
                        tutorial.StepNext(false);
                        this.StepTutorial();
                    }
                });
            }
        }

        // Clears new-map marks in the same way as OnPreClose.
        if (IsInitList) {
            SingletonMonoBehaviour<PlayerManager>.Instance.RemoveNewAllMap(m_SymbolMaster.dungeonKind);
        }
    }

    private void OpenTeamSelect(BaseMapData mapData)
    {
        // Prevents a second popup. The close callback resets this reference.
        if (m_TeamSelectView != null) {
            return;
        }
        m_TeamSelectView = MenuManager.OpenPopup<TeamSelectView>(
            (TeamSelectView view) => {
                // Here the map callback gets a null completion, unlike the direct path in
                // OnSelectConfirm.
                view.Initialize(mapData.mstMapData, () => {
                        if (m_OnSelectMap != null) {
                            m_OnSelectMap(mapData, null);
                        }
                    }, m_OnSelectTeam, (System.Action randomTeamErrorCallback)=> {
                        if (m_OnEntryRandomTeam != null) {
                            m_OnEntryRandomTeam(mapData, randomTeamErrorCallback);
                        }
                    }
                );
            },
            Vector3.zero,
            0.85f,
            MenuManager.eAnimType.FadeOnly,
            (Dialog dialog) => {
                m_TeamSelectView = null;
                // Skipped if the view is destroyed or a scene transition is running. Otherwise the
                // detail is requested again and goes through the refresh path in SetMapList.
                if (this != null && !SingletonMonoBehaviour<SceneControlManager>.Instance.isTranslating) {
                    //チームを選んでなきゃ戻る時に更新が入る
                    DungeonDetailAPI();
                }
            }
            ,null
        );
    }

    /// <summary>
    /// Compares references, so only the same instance counts as selected. That is why SetMapList
    /// swaps the selection for the rebuilt list's instance.
    /// </summary>
    public bool IsSelected(BaseMapData _data){
        if(m_SelectMapData == _data){
            return true;
        }
        return false;
    }

    private void OnLongTapMap(BaseMapData mapData) {}

    //--------------------------------------------------
    // Tutorial
    private IEnumerator WaitTutorialStart() {
        // The mask appears at once at DungeonInfo_1_1, before the list exists. The loop then
        // checks the flags once per frame.
        this.SetTutorialMask();
        while (!IsInitList || !IsPostShowPopup) {
            yield return null;
        }
        this.StepTutorial();
    }
    private void SetTutorialMask() {
        eTutorialMenuStep step = TutorialController.Instance.GetCurrentStep();
        if (TutorialController.Instance.IsTutorial && step == eTutorialMenuStep.DungeonInfo_1_1) {
            TutorialController.Instance.ShowMask(MenuManager.RootPopup);
        }
    }
    private void StepTutorial() {
        eTutorialMenuStep step = TutorialController.Instance.GetCurrentStep();
        TutorialController tCon = TutorialController.Instance;

        Transform trans = null;
        switch (step) {
        case eTutorialMenuStep.DungeonInfo_1_1:
        {
            // Points the balloon, mask cutout and arrow at the list item for the tutorial map. Any
            // other step does nothing.
            trans = m_DetailList.ScrollItemGetSortieListItem(TorokkoConst.TUTORIAL_5_MAP_ID).transform;
            tCon.ShowBalloon(step, eTutorialBalloonPosition.Top, 0.5f, trans.GetRectTransform(), new Vector3(0.0f, 80.0f, 0.0f));
            tCon.ShowMask(MenuManager.RootPopup, 0.0f, null, trans);
            tCon.ShowArrow(step, trans.GetRectTransform(), new Vector3(45.0f, -75.0f, 0.0f), true);
        }
        break;
        default:
            break;
        }
    }

}
