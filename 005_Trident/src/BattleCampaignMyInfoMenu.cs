/*
 * Shows the player's own standing in the current battle campaign inside the battle-front menu and
 * starts a campaign battle from it. Initialize takes a CampaignMyInfoData, picks the icon type and
 * resets the three result slots. It then either shows a "none" message (no campaign, or a class
 * too low to enter) or calls SetParam, which fills in points, ranking, per-battle results, class
 * image, dungeon icon, enemy list and battle button, then scales the panel. The battle button
 * either creates a team directly or, for multiplayer maps, opens a team-select popup whose choices
 * call the team create, entry or auto-matching APIs. Every API call opens a tap guard first;
 * success paths and the handled error codes end in OnTransitionGrouping, while other errors close
 * the guard and show an alert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// Sub-menu hosted by BattleFrontTopMenu; it overrides HelpId and Initialize from the base, and
/// everything else is driven from Initialize or the battle button.
/// </summary>
public class BattleCampaignMyInfoMenu : BaseBattleFrontSubMenu
{
    /// <summary>
    /// メニュー開始時のパラメーターデータ
    /// </summary>
    public class CampaignMyInfoData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_campaignData"></param>
        /// <param name="_pointCureCallback"></param>
        public CampaignMyInfoData(BattleCampaignResultData _campaignData, Action<BattleCampaignCurePointResultData> _pointCureCallback,
            Action _characterSelectTransitionCallback)
        {
            // The setters are private, so after construction other classes can only read these
            // values; this menu reads CampaignData throughout and calls
            // CharacterSelectTransitionCallback only from OnTransitionGrouping.
            this.CampaignData = _campaignData;
            this.PointCureCallback = _pointCureCallback;
            this.CharacterSelectTransitionCallback = _characterSelectTransitionCallback;
        }

        /// <summary>
        /// キャンペーン情報
        /// </summary>
        /// <value>キャンペーン情報</value>
        public BattleCampaignResultData CampaignData { get; private set; }
        /// <summary>
        /// ポイント治療時に変更があった場合のコールバック
        /// </summary>
        /// <value>BP治療コールバック</value>
        public Action<BattleCampaignCurePointResultData> PointCureCallback { get; private set; }
        /// <summary>
        /// キャラクター選択画面へ戻るコールバック
        /// </summary>
        public Action CharacterSelectTransitionCallback { get; private set; }
    }

    public delegate void CharaSelectTransition();

    // 定数
    private static readonly int MAX_COUNT_ENEMY_DISPLAY = 3;
    private static readonly Color32 READONLY_RANK_NONE_COLOR = new Color32(0xE0, 0xCF, 0xC9, 0xFF);
    private static readonly Color32 READONLY_RANK_S_COLOR = new Color32(0xFB, 0xE4, 0x5A, 0xFF);
    private static readonly Color32 READONLY_RANK_A_COLOR = new Color32(0x0E, 0xCA, 0xF0, 0xFF);
    private static readonly Color32 READONLY_RANK_B_COLOR = new Color32(0xFB, 0xB8, 0x2E, 0xFF);
    private static readonly Color32 READONLY_RANK_C_COLOR = new Color32(0xA6, 0xDD, 0x50, 0xFF);
    private static readonly Color32 READONLY_RANK_D_COLOR = new Color32(0x8E, 0x7D, 0x5C, 0xFF);
    /// <summary>
    /// Button background sprites chosen by SetButton: the first while the server time is at or
    /// before the campaign EndTime, the second once the campaign has ended.
    /// </summary>
    private const string CONST_BATTLE_BUTTON_BATTLE = "button_type_07_Bf";
    private const string CONST_BATTLE_BUTTON_CLOSE_BATTLE = "button_type_23_C6B6B1";

    /// <summary>
    /// Reference width for ResolutionChange; the info panel is scaled by menu width divided by this
    /// value, capped at 1.
    /// </summary>
    private const float CONST_DELTASIZE_X = 886.0f;

    /// <summary>
    /// Sprite names for the class text image, one per S–D case in SetClass.
    /// </summary>
    private const string CONST_S_IMAGE = "classS_text";
    private const string CONST_A_IMAGE = "classA_text";
    private const string CONST_B_IMAGE = "classB_text";
    private const string CONST_C_IMAGE = "classC_text";
    private const string CONST_D_IMAGE = "classD_text";

    /// <summary>
    /// Hidden together with showing m_txtNoneInfo when Initialize stops early; also the transform
    /// scaled by ResolutionChange.
    /// </summary>
    [SerializeField]
    private GameObject m_objInfoRoot = null;                    //!< Infoはゲームオブジェクトを持っている、無効化して表示できないようにする
    [SerializeField]
    private Text m_txtNoneInfo = null;                    //!< なしの流派ランキングの説明

    /// <summary>
    /// SetParam turns this on, then the next-time check and the all-done check may each replace it,
    /// so whichever of the three runs last decides what is visible.
    /// </summary>
    [SerializeField]
    private GameObject m_ResultObj = null;                    //!< リザルト表示オブジェクト
    [SerializeField]
    private GameObject m_SRankObj = null;                    //!< ?ステータス時表示オブジェクト
    [SerializeField]
    private GameObject m_RankingObj = null;                    //!< 流派ランキング結果表示オブジェクト
    [SerializeField]
    private GameObject m_NextTimeObj = null;                    //!< 次時間表示オブジェクト
    [SerializeField]
    private Text m_NextTimeText = null;                    //!< 次時間表示テキスト
    [SerializeField]
    private GameObject m_AllEndObj = null;                    //!< 全終了メッセージ

    [SerializeField]
    private AlphaSplitImage m_imgCurrentClass = null;           //!<現在のクラスイメージ
    [SerializeField]
    private Text m_txtCurrentRank = null;                   //!<現在のランク
    [SerializeField]
    private Text m_txtOutsideRanking = null;                //!<ランキング外メッセージ
    [SerializeField]
    private Text m_txtCurrentPoint = null;                  //!<現在のポイント
    [SerializeField]
    private Text m_txtRankupCount = null;                   //!<次へ勝利までもう少しメッセージ
    [SerializeField]
    private Text m_txtBattleKindName = null;                //!<選んだ戦闘の名前
    [SerializeField]
    private Button m_btnBattleStart = null;                 //!<バトル開始ボタン
    [SerializeField]
    private AlphaSplitImage m_imgButtonBG = null;           //!<バトル開始ボタン背景
    [SerializeField]
    private Text m_txtBtnName = null;                       //!<ボタンテキスト
    [SerializeField]
    private GameObject m_objButtonIcon = null;              //!<ボタンテキストのアイコン

    [SerializeField]
    private GridLayoutGroup m_EnemyGridLayout = null;               //!<敵一覧
    [SerializeField]
    private EnemyListItem m_EnemyListItemPrefab = null;             //!<敵一覧要素
    [SerializeField]
    private ClassBadgeComponent m_RankBadgeIcon = null;           //!<流派ランクバッチ
    [SerializeField]
    private Text m_txtNote = null;                          //!<注意事項テキスト(受付時間外)

    [SerializeField]
    private AlphaSplitImage m_DungeonIcon = null;                   //!<ダンジョンアイコン
    [SerializeField]
    private Text m_txtRewardExp = null;                     //!<報酬経験値
    [SerializeField]
    private Text m_txtRewardGold = null;                    //!<報酬Gold

    [SerializeField]
    private Text m_txtResult_BP = null;                     //!<BP表示
    [SerializeField]
    private Text m_txtTotal_BP = null;                      //!<Total表示
    [SerializeField]
    private Text m_txtNowRanking = null;                    //!<ランキング表示
    [SerializeField]
    private Text m_txtNowRanking_Non = null;                //!<ランキングOverInput

    /// <summary>
    /// The four slot arrays are indexed in parallel. Initialize loops over the length of the
    /// reward-icon array and uses the same index on the frame and title arrays, so those must be at
    /// least as long; SetParam also assumes at least three entries.
    /// </summary>
    [SerializeField]
    private AlphaSplitImage[] m_BattleResultGetRewardIcon;              //!<報酬アイコン
    [SerializeField]
    private GraphicFontText[] m_BattleResultPtTxt;                      //!<獲得ポイント
    [SerializeField]
    private AlphaSplitImage[] m_BattleResultTitle;          //!<結果表示
    [SerializeField]
    private GameObject[] m_NextBattleFrameObj;                          //!<次の戦闘ガイド枠

    [SerializeField]
    private GameObject[] m_BattleResultPtObj;               //!<戦闘Pt一まとめOBJ

    /// <summary>
    /// Slot titles shown before a battle in that slot has a result; SetParam switches played slots
    /// to the matching entry of strBattleResultTitleName.
    /// </summary>
    private readonly string[] strBattleResultBeforeTitleName = new string[] //!<名前一覧(事前用)
    {
        "BC_resultText_1_1",
        "BC_resultText_2_1",
        "BC_resultText_3_1",
    };
    private readonly string[] strBattleResultTitleName = new string[]       //!<名前一覧
    {
        "BC_resultText_1_2",
        "BC_resultText_2_2",
        "BC_resultText_3_2",
    };

    /// <summary>
    /// Pool of enemy list items created from the prefab; SetEnemyList reuses them on later calls
    /// and hides the extras instead of destroying them.
    /// </summary>
    private List<EnemyListItem> m_EnemyItemList = new List<EnemyListItem>(); //!< バトルキャンペーン敵リスト

    private List<EnemyData> m_EnemyDataList = new List<EnemyData>(); //!< 敵画像とかのデータリスト

    /// <summary>
    /// Set in Initialize and read by almost every method, including the API error handlers and
    /// OnTransitionGrouping.
    /// </summary>
    private CampaignMyInfoData m_CampaignMyInfoData;    //!<自身のキャンペーン実行結果データ

    /// <summary>
    /// Saved by SetParam and read by OnClickBattleStart to choose between direct team creation and
    /// the team-select popup.
    /// </summary>
    private BattleCampaignMapData m_MapData;
    /// <summary>
    /// Non-null only while the team-select popup is open; its close callback clears it, and
    /// OpenTeamSelect uses it to avoid opening a second popup.
    /// </summary>
    private TeamSelectView m_TeamSelectView = null;    //!<チーム選択
    /// <summary>
    /// Created on first use in SetDungeonIcon and released in OnDestroy.
    /// </summary>
    protected IconResource m_DungeonIconResource = null;           //!<ダンジョンアイコンの画像

    private string m_DungeonIconName;
    private string m_DungeonSymbolName;
    private string m_DungeonAtlasName;
    private uint m_DungeonKind;
    private uint m_battleWinBit;
    /// <summary>
    /// Icon type from the first battle set, or 2 when there are none; passed to GetResultIconName
    /// and to the LeftFlag/RightFlag lookups.
    /// </summary>
    private uint m_iconType;

    /// <summary>
    /// Destroy時に呼ばれる
    /// </summary>
    void OnDestroy()
    {
        // Releases the atlas resource when the menu is destroyed; setting the field to null
        // afterwards stops a later call from releasing it a second time.
        if (m_DungeonIconResource != null)
        {
            this.m_DungeonIconResource.Release();
            this.m_DungeonIconResource = null;
        }
    }

    /// <summary>
    /// ヘルプ
    /// </summary>
    public override int HelpId
    {
        get { return (int)eTorokkoHelpIndex.BattleCampaignIcon; }
    }

    /// <summary>
    /// The three result objects and the slot resets are set before either early return, so they
    /// apply whichever branch Initialize takes.
    /// </summary>
    public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        this.m_ResultObj.SetActive(false);
        this.m_SRankObj.SetActive(false);
        this.m_AllEndObj.SetActive(false);

        this.m_CampaignMyInfoData = _obj as CampaignMyInfoData;
        // Both a null list and an empty list fall back to icon type 2; otherwise only the first
        // battle set's IconType is used.
        if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetList != null)
        {
            if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetList.Count > 0)
            {
                // タイプは1つしかない確約の模様。
                this.m_iconType = this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetList[0].IconType;
            }
            else
            {
                this.m_iconType = 2;
            }
        }
        else
        {
            this.m_iconType = 2;
        }
        // Every slot starts in its "before" state: the result icon for view kind 0 in pre-result
        // mode, no next-battle frame, and the pre-result title. SetParam overwrites only the slots
        // that have been played.
        for (int i = 0; i < this.m_BattleResultGetRewardIcon.Length; ++i)
        {
            // 他に表示の仕方が分からないので、事前には「開」だけ表示、あとは非表示。
            this.m_BattleResultGetRewardIcon[i].SetSprite(BattleCampaignChallengeHistoryListItem.GetResultIconName(this.m_iconType, 0, true), false);
            // とりあえず非表示。
            this.m_NextBattleFrameObj[i].SetActive(false);
            this.m_BattleResultTitle[i].SetSprite(this.strBattleResultBeforeTitleName[i], false);
        }

        // バトルキャンペーンがない場合非表示にする
        if (this.m_CampaignMyInfoData.CampaignData.BattleCampaignData.BattleCampaignId == 0)
        {
            // A campaign id of 0 means there is no campaign: the panel is hidden, the localized
            // "none" text is shown, and SetParam never runs, so none of the campaign fields are
            // written to the panel.
            this.m_objInfoRoot.SetActive(false);
            this.m_txtNoneInfo.gameObject.SetActive(true);
            this.m_txtNoneInfo.text = TextGetter.Get("BattleCampaign_MyInfo_None");
            return;
        }

        // クラスがブロンズ３以上じゃないと表示非表示にする
        if (!IsBattleCampaignEntry())
        {
            // Reached when IsBattleCampaignEntry rejects the player's class; the message text is
            // written directly here rather than fetched through TextGetter.
            this.m_objInfoRoot.SetActive(false);
            this.m_txtNoneInfo.gameObject.SetActive(true);
            this.m_txtNoneInfo.text = "バトルキャンペーンは\n「ブロンズ３以上」を達成している\nプレイヤーのみ参加できます";
            return;
        }

        // The info root is enabled before SetParam, which ends by scaling this root in
        // ResolutionChange.
        this.m_objInfoRoot.SetActive(true);
        this.m_txtNoneInfo.gameObject.SetActive(false);
        // パラメータ生成、設定
        this.SetParam();
    }
    /// <summary>
    /// バトルキャンペーンにエントリー可能か
    /// </summary>
    /// <returns></returns>
    private bool IsBattleCampaignEntry()
    {
        // Only Class_Training and Class_Rookie are rejected; every other eClass value, including
        // any not listed here, counts as eligible.
        switch (SingletonMonoBehaviour<PlayerManager>.Instance.myData.firstClass)
        {
            case ArenaRankBadgeComponent.eClass.Class_Training:
            case ArenaRankBadgeComponent.eClass.Class_Rookie:
                return false;
        }
        return true;
    }


    /// <summary>
    /// パラメータセット
    /// </summary>
    private void SetParam()
    {
        this.m_txtRewardExp.text = string.Format("{0}", this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.RewardExp);
        this.m_txtRewardGold.text = string.Format("{0}", this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.RewardGold);
        if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetPoint != 0)
        {
            // The custom format "##" prints nothing for zero, so a zero point value takes the else
            // branch, which writes a literal 0. For example, 12 and 30 give "12  /30", while 0 and
            // 30 give "0  /30".
            this.m_txtResult_BP.text = string.Format("{0:##}  /{1:##}", this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetPoint,
                this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetPointMax);
        }
        else
        {
            this.m_txtResult_BP.text = string.Format("0  /{1:##}", 0,
                this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetPointMax);
        }

        // A Ranking of 0 is treated as unranked, so the alternative text object is shown instead
        // of a number.
        if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.Ranking != 0)
        {
            this.m_txtNowRanking.text = string.Format("{0}", this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.Ranking);
            this.m_txtNowRanking.gameObject.SetActive(true);
            this.m_txtNowRanking_Non.gameObject.SetActive(false);
        }
        else
        {
            this.m_txtNowRanking.gameObject.SetActive(false);
            this.m_txtNowRanking_Non.gameObject.SetActive(true);
        }
        this.m_txtTotal_BP.text = string.Format("{0}", this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.Point);
        this.m_txtRankupCount.text = string.Format("{0}", this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.RankupMessage);

        List<InfoBattleSetListData> setList = this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetList;

        // 事前に結果を非表示
        for (int i = 0; i < 3; ++i)
        {
            // All three point objects are hidden first; the loop below turns back on only the
            // slots that have a result. This fixed count of 3 requires m_BattleResultPtObj to hold
            // at least three entries.
            this.m_BattleResultPtObj[i].SetActive(false);
        }

        // With no battle-set list, every slot keeps the pre-result state that Initialize set.
        if (setList != null)
        {
            // 今見えてる分。
            for (int i = 0; i < this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleCount; ++i)
            {
                // 報酬アイコンの設定
                AlphaSplitImage rewardSprite = this.m_BattleResultGetRewardIcon[i];
                // Combines the three flags with weights 1, 2 and 4. For example, treasure 1, left
                // 0 and right 1 give 1 + 0 + 4 = 5; if each flag is 0 or 1, the result stays in
                // 0–7.
                uint viewKind = setList[i].TreasureFlag + setList[i].LeftFlag(this.m_iconType) * 2 + setList[i].RightFlag(this.m_iconType) * 4;
                rewardSprite.SetSprite(BattleCampaignChallengeHistoryListItem.GetResultIconName(this.m_iconType, viewKind, false), false);

                // タイトルの名前
                this.m_BattleResultTitle[i].SetSprite(this.strBattleResultTitleName[i], false);
                // Point is shown with a leading plus sign, so 15 becomes "+15".
                this.m_BattleResultPtTxt[i].text = string.Format("+{0}", setList[i].Point);

                // Points are shown only for slots below BattleCount, which are treated as already
                // played.
                this.m_BattleResultPtObj[i].SetActive(true);
            }
        }

        // 現在勝利中と、結果表示中じゃなかったら、次の戦闘ガイドを表示。
        if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleCount < 3)
        {
            // BattleCount doubles as the index of the next slot. For example, a count of 1
            // highlights slot 1 while slot 0 shows its result; a count of 3 or more highlights
            // nothing.
            this.m_NextBattleFrameObj[this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleCount].SetActive(true);
        }

        // 出撃クラス数値
        uint curClassKind = this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.StartClass;
        // StartClass drives both the class text image here and the rank badge further down.
        SetClass(curClassKind);

        // リザルト表示
        this.m_ResultObj.SetActive(true);
        // SetParam always hides the S-rank object; the next-time object is hidden here and may be
        // turned back on by the NextBattleSetTime check below.
        this.m_SRankObj.SetActive(false);
        this.m_NextTimeObj.SetActive(false);

        // ランキング
        if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.Ranking > 0)
        {
            // The rank text object is activated twice in a row here; either call alone is enough.
            this.m_txtCurrentRank.text = this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.Ranking.ToString();
            this.m_txtCurrentRank.gameObject.SetActive(true);

            // ランキング表記
            this.m_txtCurrentRank.gameObject.SetActive(true);
            this.m_txtOutsideRanking.gameObject.SetActive(false);
        }
        else
        {
            // Both branches leave the same visible state: the rank number hidden and the
            // out-of-ranking text shown.
            if (curClassKind == 1)
            {
                // 「なし」ならランキングは無い
                this.m_txtCurrentRank.gameObject.SetActive(false);
                this.m_txtOutsideRanking.gameObject.SetActive(true);

            }
            else
            {
                this.m_txtCurrentRank.gameObject.SetActive(false);

                // ランキング外表記
                this.m_txtOutsideRanking.gameObject.SetActive(true);
                this.m_txtCurrentRank.gameObject.SetActive(false);
            }
        }

        // ポイント
        this.m_txtCurrentPoint.text = this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.Point.ToString();

        // バトル情報
        this.m_MapData = this.m_CampaignMyInfoData.CampaignData.MapData;
        // Stores BattleWinBit in a field; none of the methods shown here read it.
        this.m_txtBattleKindName.text = this.m_CampaignMyInfoData.CampaignData.BattleCampaignData.MapName;
        this.m_battleWinBit = this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleWinBit;
        // ダンジョンアイコンを設定
        this.m_DungeonKind = this.m_CampaignMyInfoData.CampaignData.MapData.DungeonKind;
        // The master symbol data is looked up by the dungeon kind converted to a string, and only
        // its atlas name is used.
        MasterDungeonSymbol.MasterDungeonSymbolData symbolMasterData = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(this.m_DungeonKind.ToString());
        // The icon and symbol names are built by formatting DungeonKind into TorokkoConst
        // patterns. SetDungeonIcon stores the symbol name but applies only the icon sprite.
        string popupIconName = string.Format(TorokkoConst.DUNGEON_ICON_NAME, this.m_DungeonKind);
        string popupSymbolName = string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, this.m_DungeonKind);
        this.SetDungeonIcon(
            popupIconName
            , popupSymbolName
            , symbolMasterData.atlasName
        );


        // クラス表記
        this.m_RankBadgeIcon.Initialize(this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.StartClass, 0, false, ClassBadgeComponent.eOutlineType.Original, true);

        // 敵一覧
        int battleSetCount = ( int )this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleCount;
        // The enemy list comes from the map data, not from the user's battle sets.
        this.SetEnemyList(this.m_CampaignMyInfoData.CampaignData.MapData);
        // バトルボタン
        this.SetButton();

        // A pending next-battle time replaces the result view with the wait view.
        if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.NextBattleSetTime != string.Empty)
        {
            this.m_ResultObj.SetActive(false);
            this.m_NextTimeObj.SetActive(true);
            this.m_NextTimeText.text = string.Format("{0}", this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.NextBattleSetTime);
        }

        // Checked last, so a set all-done flag overrides both the result view and the wait view.
        if (this.m_CampaignMyInfoData.CampaignData.UserBattleCampaignData.BattleSetAllDoneFlag != 0)
        {
            // 全終了(結果ではない)
            this.m_ResultObj.SetActive(false);
            this.m_NextTimeObj.SetActive(false);
            this.m_AllEndObj.SetActive(true);
        }

        // Scaling runs after every element above has been configured.
        this.ResolutionChange();
    }

    /// <summary>
    /// 出撃クラスのボタン画像変更
    /// </summary>
    /// <param name="classKind">クラス種類</param>
    private void SetClass(uint classKind)
    {
        // The value is narrowed to a byte before the enum cast, so values above 255 wrap (257
        // becomes 1). Any value not listed falls to default, which leaves the image in whatever
        // state it was already in.
        switch( ( eClassKind )( byte )classKind )
        {
            case eClassKind.None:
                this.m_imgCurrentClass.gameObject.SetActive( false );
                break;

            case eClassKind.S:
                this.m_imgCurrentClass.gameObject.SetActive( true );
                this.m_imgCurrentClass.SetSprite( CONST_S_IMAGE, false );
                break;

            case eClassKind.A:
                this.m_imgCurrentClass.gameObject.SetActive( true );
                this.m_imgCurrentClass.SetSprite( CONST_A_IMAGE, false );
                break;

            case eClassKind.B:
                this.m_imgCurrentClass.gameObject.SetActive( true );
                this.m_imgCurrentClass.SetSprite( CONST_B_IMAGE, false );
                break;

            case eClassKind.C:
                this.m_imgCurrentClass.gameObject.SetActive( true );
                this.m_imgCurrentClass.SetSprite( CONST_C_IMAGE, false );
                break;

            case eClassKind.D:
                this.m_imgCurrentClass.gameObject.SetActive( true );
                this.m_imgCurrentClass.SetSprite( CONST_D_IMAGE, false );
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ボタンの設定
    /// </summary>
    private void SetButton()
    {
        // A server time equal to EndTime still counts as open, because the test below is
        // less-than-or-equal.
        var serverTime = NetworkAPI.GetServerTime();

        // バトルキャンペーン終了時間より前か判定
        if (serverTime <= this.m_CampaignMyInfoData.CampaignData.BattleCampaignData.EndTime)
        {
            this.m_txtBtnName.text = TextGetter.Get("BattleCampaign_Go_Battle");
            this.m_btnBattleStart.interactable = true;
            this.m_imgButtonBG.SetSprite(CONST_BATTLE_BUTTON_BATTLE, false);
            this.m_txtNote.gameObject.SetActive(false);
            this.m_objButtonIcon.SetActive(true);
            this.m_txtRankupCount.gameObject.SetActive(true);
        }
        else
        {
            // After the campaign ends, the button stays visible but cannot be pressed, the
            // off-hours note is shown, and the rank-up message is hidden.
            this.m_txtBtnName.text = TextGetter.Get("BattleCampaign_Close_Battle");
            this.m_btnBattleStart.interactable = false;
            this.m_imgButtonBG.SetSprite(CONST_BATTLE_BUTTON_CLOSE_BATTLE, false);
            this.m_txtNote.gameObject.SetActive(true);
            this.m_objButtonIcon.SetActive(false);
            this.m_txtRankupCount.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 解像度変更時の処理
    /// </summary>
    private void ResolutionChange()
    {
        RectTransform infoTran = this.m_objInfoRoot.GetRectTransform();
        RectTransform rtMenu = this.GetRectTransform();
        // For example, a menu width of 664.5 gives 0.75; a width of 1000 gives about 1.13, which
        // is clamped to 1, so the panel only ever shrinks.
        float rate = rtMenu.rect.size.x / CONST_DELTASIZE_X;
        if (rate > 1.0f)
        {
            rate = 1.0f;
        }
        // Z scale stays at 1 so only the panel's X and Y size change.
        infoTran.localScale = new Vector3(rate, rate, 1.0f);
    }

    /// <summary>
    /// ダンジョンアイコンの設定
    /// </summary>
    /// <param name="dungeonIconName">ダンジョンアイコン名</param>
    /// <param name="dungeonSymbolName">ダンジョンシンボル名</param>
    /// <param name="dungeonAtlasName">ダンジョンアトラス名</param>
    private void SetDungeonIcon(string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName)
    {
        // The resource is created once and reused. Its load callback re-enters this method with
        // the latest names, so a second attempt can set the icon after the atlas arrives.
        this.m_DungeonIconName = dungeonIconName;
        this.m_DungeonSymbolName = dungeonSymbolName;
        this.m_DungeonAtlasName = dungeonAtlasName;
        // The resource is created at most once per menu and kept until OnDestroy.
        if (this.m_DungeonIconResource == null)
        {
            m_DungeonIconResource = new IconResource(eAssetType.DungeonAtlas, SingletonMonoBehaviour<TorokkoManager>.Instance, () =>
            {
                this.SetDungeonIcon(this.m_DungeonIconName, this.m_DungeonSymbolName, this.m_DungeonAtlasName);
            }, null, this.gameObject);
        }

        // A null atlas hides the icon for now. The load callback registered above calls this
        // method again, and that later call can then set the sprite.
        AlphaSplitAtlas atlas = this.m_DungeonIconResource.LoadAtlas(dungeonAtlasName);

        if (atlas == null)
        {
            this.m_DungeonIcon.gameObject.SetActive(false);
            return;
        }

        this.m_DungeonIcon.Atlas = atlas;
        this.m_DungeonIcon.SetSprite(dungeonIconName, false);
        this.m_DungeonIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// 敵一覧の設定
    /// </summary>
    /// <param name="_mapData">マップデータ</param>
    private void SetEnemyList(BattleCampaignMapData _mapData)
    {
        /// 敵表示用プレハブは非表示化しておく
        this.m_EnemyListItemPrefab.gameObject.SetActive(false);

        // Items are parented to the grid so the layout positions them.
        var gridTran = this.m_EnemyGridLayout.transform;
        int loopCount = 0;
        // Fills at most min(enemy count, 3) rows, reusing pooled items before instantiating new
        // ones. For example, 5 enemies fill 3 items; a later call with 1 enemy reuses item 0, and
        // the loop below hides items 1 and 2.
        for (; loopCount < _mapData.EnemyList.Count && loopCount < MAX_COUNT_ENEMY_DISPLAY; ++loopCount)
        {
            EnemyListItem enemyItem = null;

            if (loopCount < this.m_EnemyItemList.Count)
            {
                enemyItem = this.m_EnemyItemList[loopCount];
            }
            else
            {
                enemyItem = EnemyListItem.Instantiate(this.m_EnemyListItemPrefab, gridTran);
                this.m_EnemyItemList.Add(enemyItem);
            }
            enemyItem.gameObject.SetActive(true);
            enemyItem.Initialize(_mapData.EnemyList[loopCount]);
        }

        // Continues from where the first loop stopped and hides every leftover pooled item.
        for (; loopCount < this.m_EnemyItemList.Count; ++loopCount)
        {
            this.m_EnemyItemList[loopCount].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// チーム選択画面を開く
    /// </summary>
    /// <param name="mapData">マップ情報</param>
    private void OpenTeamSelect(BattleCampaignMapData mapData)
    {
        // The popup is already open, so the call does nothing.
        if (this.m_TeamSelectView != null)
        {
            return;
        }

        // The init lambda wires the popup's three actions to this menu. The error callbacks the
        // view passes into the entry lambdas are not used; failures are handled by this menu's own
        // API error handlers instead.
        this.m_TeamSelectView = MenuManager.OpenPopup<TeamSelectView>(
            (view) =>
            {
                view.Initialize(mapData.MstMapData,
                    () =>
                    { // 作成押下
                        this.TeamCreate(mapData);
                    },
                    (team, teamErrorCallback) =>
                    { // チーム選択からの入室
                        this.OnEntryTeam(team);
                    },
                    (randomTeamErrorCallback) =>
                    { // おまかせ入室
                        this.OnEntryRandomTeam(mapData);
                    }
                );
            },
            Vector3.zero,
            0.85f,
            MenuManager.eAnimType.FadeOnly,
            (dialog) =>
            {
                // Runs when the popup closes, so a later button press can open it again.
                this.m_TeamSelectView = null;
            }
        );
    }

    /// <summary>
    /// チーム作成
    /// </summary>
    /// <param name="data">マップデータ</param>
    private void TeamCreate(BattleCampaignMapData data)
    {
        // Blocks input while the request runs. The error handlers close the guard, and so does
        // OnTransitionGrouping when there is no character-select callback.
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
        api.Run(data.MapId, 0, this.OnSuccessCreateTeam, this.OnError);
    }


    /// <summary>
    /// チーム入室
    /// </summary>
    /// <param name="teamData">入室するチーム情報</param>
    private void EntryTeam(OfferTeamListData teamData)
    {
        // Only the team id is sent to the entry API.
        ulong TeamId = teamData.TeamId;
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamEntry api = new NetworkAPI_TeamEntry();
        api.Run(TeamId, this.OnSuccessEntry, this.OnErrorEntry);
    }


    /// <summary>
    /// ランダム入室
    /// </summary>
    private void EntryRandomTeam(BattleCampaignMapData mapData)
    {
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamAutoMatching api = new NetworkAPI_TeamAutoMatching();
        // Auto-matching is requested by map id; success and failure go through the random-entry
        // handlers, which use the AutoMatchingData response type.
        api.Run(mapData.MapId, this.OnSuccessEntryRandom, this.OnErrorEntryRandom);
    }

    /// <summary>
    /// チーム作成（開催中キャンペーンのマップ）
    /// </summary>
    private void TeamCreate()
    {
        // Unlike the overload above, this one takes the map id from the campaign data instead of
        // from a map-data argument.
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
        api.Run(this.m_CampaignMyInfoData.CampaignData.BattleCampaignData.MapId, 0, this.OnSuccessCreateTeam, this.OnError);
    }

    /// <summary>
    /// バトル開始ボタン押下時
    /// </summary>
    public void OnClickBattleStart()
    {
        // Multiplayer maps go through team selection; all other maps create a team directly with
        // the saved map data.
        if (this.m_MapData.MstMapData.multiFlag)
        {
            this.OpenTeamSelect(this.m_MapData);
        }
        else
        {
            this.TeamCreate(this.m_MapData);
        }
    }

    /// <summary>
    /// チーム選択からの入室
    /// </summary>
    /// <param name="teamData">入室するチーム情報</param>
    private void OnEntryTeam(OfferTeamListData teamData)
    {
        // Thin wrapper between the popup callback and the entry API call.
        this.EntryTeam(teamData);
    }

    /// <summary>
    /// おまかせ入室
    /// </summary>
    /// <param name="mapData">マップ情報</param>
    private void OnEntryRandomTeam(BattleCampaignMapData mapData)
    {
        // Thin wrapper between the popup callback and the auto-matching API call.
        this.EntryRandomTeam(mapData);
    }


    /// <summary>
    /// チーム作成時成功時の処理
    /// </summary>
    /// <param name="api">apiイベント情報</param>
    private void OnSuccessEntry(NetworkAPI_Base api)
    {
        /// グルーピングへ遷移
        this.OnTransitionGrouping();
    }
    /// <summary>
    /// ランダム入室時の成功時の処理
    /// </summary>
    /// <param name="api">apiイベント情報</param>
    private void OnSuccessEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        /// グルーピングへ遷移
        this.OnTransitionGrouping();
    }

    /// <summary>
    /// チーム設定時の成功時の処理
    /// </summary>
    /// <param name="api">apiイベント情報</param>
    private void OnSuccessCreateTeam(NetworkAPI_Base api)
    {
        /// グルーピングへ遷移
        this.OnTransitionGrouping();
    }

    /// <summary>
    /// [チーム入室時エラー] APIエラー発生時に呼ばれる
    /// </summary>
    /// <param name="api">通信API</param>
    private void OnErrorEntry(NetworkAPI_Base api)
    {
        // Only the already-entered code gets the alert below; any other code goes to the generic
        // error alert.
        if (api.GetResCode() == NetworkDefine.RESCODE_ALREADY_ENTRY_WHEN_TEAM_ENTRY_TEAM_CREATE)
        {
            MenuManager.CloseTapGuard();

            bool isBackKey = true;
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                TextGetter.Get("Common_MapSelect"),
                TextGetter.Get("DungeonList_AlreadyCreateTeam"),
                "OK",
                (alert, which) =>
                {
                    // Clearing isBackKey before Dismiss stops the second callback from calling
                    // OnTransitionGrouping a second time after OK; if that callback runs with the
                    // flag still true, it makes the transition itself.
                    isBackKey = false;
                    alert.Dismiss();

                    // OKを押下したら操作不能状態となるので、バトルキャンペーンメニューに戻るためにグルーピング画面へ遷移させる
                    // (遷移前に強制で入ったチームを正常状態にしたい場合は、この前にいけるだけいってもらう方法もあり)
                    this.OnTransitionGrouping();
                },
                (d) =>
                {
                    if (isBackKey)
                    {
                        this.OnTransitionGrouping();
                    }
                }
            );
        }
        else
        {
            this.OnErrorAPI(api);
        }
    }

    /// <summary>
    /// ランダム入室時の [チーム入室時エラー] APIエラー発生時に呼ばれる
    /// </summary>
    /// <param name="api">通信API</param>
    private void OnErrorEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        // Auto-matching handles two codes with the same alert; all others go to the generic
        // overload of OnErrorAPI.
        if (api.GetResCode() == NetworkDefine.RESCODE_ENTRY_NO_PARTY_TEAM_NUM_OVER
            || api.GetResCode() == NetworkDefine.RESCODE_ALREADY_ENTRY_WHEN_TEAM_ENTRY_TEAM_CREATE)
        {
            MenuManager.CloseTapGuard();

            bool isBackKey = true;
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                TextGetter.Get("Common_MapSelect"),
                TextGetter.Get("DungeonList_AlreadyCreateTeam"),
                TextGetter.Get("Popup_Ok"),
                (alert, which) =>
                {
                    // Same single-transition guard as in OnErrorEntry: OK clears the flag so the
                    // close callback does not repeat the transition.
                    isBackKey = false;
                    alert.Dismiss();

                    // OKを押下したら操作不能状態となるので、バトルキャンペーンメニューに戻るためにグルーピング画面へ遷移させる
                    // (遷移前に強制で入ったチームを正常状態にしたい場合は、この前にいけるだけいってもらう方法もあり)
                    this.OnTransitionGrouping();
                },
                (d) =>
                {
                    if (isBackKey)
                    {
                        this.OnTransitionGrouping();
                    }
                }
            );
        }
        else
        {
            this.OnErrorAPI(api);
        }
    }



    /// <summary>
    /// APIエラー発生時に呼ばれる
    /// </summary>
    /// <param name="api">通信API</param>
    private void OnError(NetworkAPI_Base api)
    {
        // Used by both TeamCreate overloads; only the team-count-over code gets the alert that
        // leads to grouping.
        if (api.GetResCode() == NetworkDefine.RESCODE_ENTRY_NO_PARTY_TEAM_NUM_OVER)
        {
            MenuManager.CloseTapGuard();

            bool isBackKey = true;
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                TextGetter.Get("Common_MapSelect")
                , TextGetter.Get("DungeonList_AlreadyCreateTeam")
                , "OK"
                , (alert, which) =>
                {
                    // Same single-transition guard: OK clears the flag so the close callback does
                    // not transition a second time.
                    isBackKey = false;
                    alert.Dismiss();

                    // OKを押下したら操作不能状態となるので、バトルキャンペーンメニューに戻るためにグルーピング画面へ遷移させる
                    // (遷移前に強制で入ったチームを正常状態にしたい場合は、この前にいけるだけいってもらう方法もあり)
                    this.OnTransitionGrouping();
                }
                , (d) =>
                {
                    if (isBackKey)
                    {
                        this.OnTransitionGrouping();
                    }
                }
            );
        }
        else
        {
            // Every other code closes the guard and shows the server message with fixed title and
            // button text.
            MenuManager.CloseTapGuard();
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK", null, null);
        }
    }

    /// <summary>
    /// APIエラー発生時に呼ばれる
    /// </summary>
    /// <param name="api">通信API</param>
    private void OnErrorAPI(NetworkAPI_Base api)
    {
        // Generic failure path: closes the tap guard and shows the response message, with literal
        // title and button text.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK", null, null);
    }

    /// <summary>
    /// APIエラー発生時に呼ばれる
    /// </summary>
    /// <param name="api">通信API</param>
    private void OnErrorAPI<T>(NetworkAPI_BaseType<T> api) where T : BaseResponseData
    {
        // Same behaviour as the non-generic overload, except the title and button text are fetched
        // through TextGetter.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            api.GetResCodeMsg(),
            TextGetter.Get("Popup_Ok"),
            null,
            null
        );
    }

    /// <summary>
    /// 遷移、グルーピングの前に現在の画面を挟む
    /// </summary>
    private void OnTransitionGrouping()
    {
        // あるなら（＝バトルキャンペーンからの遷移なら）遷移の前にバトルキャンペーンメニューを挟む
        if (this.m_CampaignMyInfoData.CharacterSelectTransitionCallback != null)
        {
            // Both transfer values are stored before the callback runs, so the next scene can find
            // them: a back-menu key pointing to BattleFrontTopMenu and transfer data that selects
            // the BattleCampaign tab.
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu);
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.BattleCampaign));
            this.m_CampaignMyInfoData.CharacterSelectTransitionCallback();
        }
        else
        {
            // Without a callback there is no screen change, so only the tap guard opened before
            // the API call is closed.
            MenuManager.CloseTapGuard();
        }
    }
}
