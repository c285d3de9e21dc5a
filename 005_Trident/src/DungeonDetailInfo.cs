/// <summary>
/// Shows a dungeon map's details. Master data looked up by map id supplies the name, a room-type
/// icon and the recommended level range, and a result dictionary supplies the enemy and reward
/// rows. That dictionary is either passed in directly or requested from the server, and in both
/// cases SuccessParse builds the rows. Row objects are pooled per grid: they are cloned from the
/// prefabs only when the pool is short and are otherwise reused, with extras deactivated. A failed
/// request shows an error alert that can navigate elsewhere.
/// </summary>
public class DungeonDetailInfo : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Used only when the response contains exactly two enemies, to space them 50 units apart
    /// horizontally.
    /// </summary>
    private static readonly UnityEngine.Vector2 TWO_ENEMIES_GRID_SPACE = new UnityEngine.Vector2(50f, 0f);

    private static readonly UnityEngine.Vector2 BASE_ENEMIES_GRID_SPACE =
        new UnityEngine.Vector2(0f, 0f);

    /// <summary>
    /// At most three enemy rows are built or shown per parse.
    /// </summary>
    private static readonly int MAX_COUNT_ENEMY_DISPLAY = 3;

    private uint m_MapId;

    /// <summary>
    /// Indexed directly as 0, 1 and 2 by the room-type switch, so the list must hold at least three
    /// images.
    /// </summary>
    [UnityEngine.SerializeField]
    private System.Collections.Generic.List<UnityEngine.UI.Image> m_RoomTypeIcon =
        new System.Collections.Generic.List<UnityEngine.UI.Image>();

    [UnityEngine.SerializeField]
    private UnityEngine.UI.GridLayoutGroup m_EnemyGridLayout;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.GridLayoutGroup m_RewardGridLayout;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_MapNameText;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RecommendText;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RecommendLvText;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RecommendKaraText;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RecommendLvMinValue;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RecommendLvMaxValue;

    [UnityEngine.SerializeField]
    private EnemyListItem m_EnemyListItemPrefab;

    [UnityEngine.SerializeField]
    private ResultRewardItem m_RewardListItemPrefab;

    private ResourceObj m_LoadObj;

    private MasterMap.MasterMapData m_MapMd;

    private MasterDungeonSymbol.MasterDungeonSymbolData m_DungeonSymbolMd;

    /// <summary>
    /// Enemy rows created so far; the pool never shrinks, and its surplus is deactivated on each
    /// parse.
    /// </summary>
    private System.Collections.Generic.List<EnemyListItem> m_EnemyItemList =
        new System.Collections.Generic.List<EnemyListItem>();

    private System.Collections.Generic.List<EnemyData> m_EnemyDataList =
        new System.Collections.Generic.List<EnemyData>();

    private System.Collections.Generic.List<ResultRewardItem> m_RewardItemList =
        new System.Collections.Generic.List<ResultRewardItem>();

    private System.Collections.Generic.List<RewardData> m_RewardList =
        new System.Collections.Generic.List<RewardData>();

    /// <summary>
    /// Master-data text appears immediately, while enemy and reward rows wait for the server
    /// response handled in OnSuccessGetEnemyDetail.
    /// </summary>
    public void Init(uint mapId) {
        this.InitializeBase(mapId);
        this.GetMapDetail(this.m_MapId);
    }

    /// <summary>
    /// Builds rows from a caller-supplied result with no request; passing isRewardList false leaves
    /// reward rows as they were.
    /// </summary>
    public void Init(
        uint mapId,
        System.Collections.Generic.Dictionary<string, object> result,
        bool isRewardList = true) {
        this.InitializeBase(mapId);
        this.SuccessParse(result, isRewardList);
    }

    private void InitializeBase(uint mapId) {
        this.m_MapId = mapId;
        this.m_MapMd = MasterBase<MasterMap, MasterMap.MasterMapData>.Get(this.m_MapId.ToString());
        this.m_DungeonSymbolMd =
            MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(
                this.m_MapMd.dungeonKind.ToString());
        this.m_MapNameText.text = this.m_MapMd.mapName;
        // Clears every icon before one is switched on, so a reused panel never shows two.
        foreach (var roomTypeIcon in this.m_RoomTypeIcon) {
            roomTypeIcon.gameObject.SetActive(value: false);
        }

        switch (this.m_MapMd.roomType) {
            case eBattleRoomType.Solo:
            case eBattleRoomType.Normal:
                // A Solo or Normal map with multiFlag set uses icon 1, and without it icon 0; any
                // other room type falls to icon 2.
                if (this.m_MapMd.multiFlag) {
                    this.m_RoomTypeIcon[1].gameObject.SetActive(value: true);
                }
                else {
                    this.m_RoomTypeIcon[0].gameObject.SetActive(value: true);
                }

                break;
            default:
                this.m_RoomTypeIcon[2].gameObject.SetActive(value: true);
                break;
        }

        this.m_RecommendText.text = TextGetter.Get("Common_Reccomend");
        this.m_RecommendLvText.text = TextGetter.Get("Common_Lv_Type2");
        this.m_RecommendKaraText.text = TextGetter.Get("Common_Kara");
        // "##0" keeps at least one digit, so a level of 0 prints "0".
        this.m_RecommendLvMinValue.text =
            TorokkoUtil.GetRecommendLvMin(this.m_MapMd.difficulty).ToString("##0");
        this.m_RecommendLvMaxValue.text =
            TorokkoUtil.GetRecommendLvMax(this.m_MapMd.difficulty).ToString("##0");
    }

    private void GetMapDetail(uint mapId) {
        var networkApi = new NetworkAPI_MapInfo();
        networkApi.Run(mapId, this.OnSuccessGetEnemyDetail, this.OnErrorGetEnemyDetail);
    }

    private void OnSuccessGetEnemyDetail(NetworkAPI_Base api) {
        var result = api.responce.GetResult();
        this.SuccessParse(result, isRewardList: true);
    }

    private void SuccessParse(
        System.Collections.Generic.Dictionary<string, object> result,
        bool isRewardList) {
        var dictData = DataGetter
            .GetDictData<System.Collections.Generic.List<object>>(result, "enemyList", false);

        // Data lists are reset so each call reflects only the current result.
        this.m_RewardList.Clear();
        this.m_EnemyDataList.Clear();

        // Deactivating the templates keeps them hidden, and because clones inherit that state,
        // each row is activated explicitly.
        this.m_EnemyListItemPrefab.gameObject.SetActive(false);
        this.m_RewardListItemPrefab.gameObject.SetActive(false);
        var parent = this.m_EnemyGridLayout.transform;

        // This is the reward grid's transform despite the variable name, and reward clones go
        // under it.
        var enemyParent = this.m_RewardGridLayout.transform;
        var index = 0;

        // Reuses pooled row i when one exists and otherwise clones a new one; the index carries
        // over to the hiding loop. With two enemies after an earlier three, rows 0 and 1 are
        // refilled and row 2 is hidden.
        for (; index < dictData.Count && index < DungeonDetailInfo.MAX_COUNT_ENEMY_DISPLAY; index++) {
            var dictionary = dictData[index] as System.Collections.Generic.Dictionary<string, object>;
            var enemyData = new EnemyData(dictionary);
            this.m_EnemyDataList.Add(enemyData);

            EnemyListItem enemyListItem;
            if (index < this.m_EnemyItemList.Count) {
                enemyListItem = this.m_EnemyItemList[index];
            }
            else {
                enemyListItem = UnityEngine.Object.Instantiate(this.m_EnemyListItemPrefab, parent);
                this.m_EnemyItemList.Add(enemyListItem);
            }

            enemyListItem.gameObject.SetActive(value: true);
            enemyListItem.Initialize(enemyData);
        }

        for (; index < this.m_EnemyItemList.Count; index++) {
            this.m_EnemyItemList[index].gameObject.SetActive(value: false);
        }

        // Compares the uncapped count, so four enemies display three rows with zero spacing.
        if (dictData.Count == 2) {
            this.m_EnemyGridLayout.spacing = DungeonDetailInfo.TWO_ENEMIES_GRID_SPACE;
        }
        else {
            this.m_EnemyGridLayout.spacing = DungeonDetailInfo.BASE_ENEMIES_GRID_SPACE;
        }

        if (isRewardList) {
            var list = DataGetter
                .GetDictData<System.Collections.Generic.List<object>>(result, "rewardList", false);
            // Every reward entry gets a row, with no display limit.
            for (var i = 0; i < list.Count; i++) {
                var dictionary = list[i] as System.Collections.Generic.Dictionary<string, object>;
                var rewardData = new RewardData(dictionary);
                this.m_RewardList.Add(rewardData);
                ResultRewardItem resultRewardItem;
                if (i < this.m_RewardItemList.Count) {
                    resultRewardItem = this.m_RewardItemList[i];
                }
                else {
                    resultRewardItem =
                        UnityEngine.Object.Instantiate(this.m_RewardListItemPrefab, enemyParent);
                    this.m_RewardItemList.Add(resultRewardItem);
                }

                resultRewardItem.gameObject.SetActive(value: true);
                resultRewardItem.Initialize(rewardData, null, true);
            }

            // Deactivates rows left over from a longer earlier reward list.
            for (var i = list.Count; i < this.m_RewardItemList.Count; i++) {
                this.m_RewardItemList[i].gameObject.SetActive(value: false);
            }
        }
    }

    private void OnErrorGetEnemyDetail(NetworkAPI_Base api) {
        // Closes the tap guard, then shows the API error alert: its button callback dismisses the
        // alert, and the second delegate may move to the popup's leftBtnUrl.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
            api,
            (alert, which) => alert.Dismiss(),
            d => {
                var popupData = api.GetPopupData(true);
                // With no popup data, or with an empty leftBtnUrl, no screen transition happens.
                if (popupData == null) {
                    return;
                }

                var leftBtnUrl = popupData.leftBtnUrl;
                if (!string.IsNullOrEmpty(leftBtnUrl)) {
                    SingletonMonoBehaviour<SceneControlManager>.Instance
                        .ScreenTransitionAppLayer(leftBtnUrl);
                }
            });
    }
}
