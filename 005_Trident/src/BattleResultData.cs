/*
 * Turns one battle-end server response, a string-keyed dictionary, into a result object whose
 * properties have private setters and are assigned only in the constructor. The constructor reads
 * scalar fields first, then builds nested MemberUnitData, RewardData, ResultMissionData,
 * ActionRewardData, ResponceLevelData and BattleArenaPointData objects from sub-dictionaries or
 * lists. Optional sections behave differently when missing: some stay null, while expData,
 * actionRewardList and battleArenaPointData always get a dummy, empty or default value. The guild
 * point section reads iconType, resultKind, ranking and the MVP, MD and LS flags, so all of those
 * must be assigned before it is built.
 */
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// バトル終了データ
/// </summary>
public class BattleResultData : BaseData 
{
	/// <summary>
	/// 終了状態の種別
	/// </summary>
	public enum eResultKind
	{
		/// <summary>
		/// Get, Miss and Boss take the implicit values 1, 2 and 3. The constructor casts the raw
		/// uint straight to this enum, so a value such as 5 becomes an unnamed member rather than
		/// an error.
		/// </summary>
		None = 0,
		/// <summary>
		/// ゲット
		/// </summary>
		Get,
		/// <summary>
		/// 失敗
		/// </summary>
		Miss,
		/// <summary>
		/// ボス討伐
		/// </summary>
		Boss,
		/// <summary>
		/// 時間切れ
		/// </summary>
		TimeOut = 10,
		/// <summary>
		/// リタイア
		/// </summary>
		Retire = 99,
	}

	#region Member Valiables

	/// <summary>
	/// 終了状態の種別
	/// </summary>
	public BattleResultData.eResultKind resultKind
	{
		// Assigned once in the constructor. It also sets the isTreasure argument given to
		// GuildCompetitionPointData, which is true only for Get.
		get;
		private set;
	}

	/// <summary>
	/// 順位
	/// </summary>
	public uint ranking
	{
		// When the icon type is GVG, this is compared with eBattleResultRanking.RANKING_1 to set
		// the guild data's first-place flag.
		get;
		private set;
	}

	/// <summary>
	/// ギルドMVPフラグ
	/// </summary>
	public bool mvpFlag
	{
		// True only when the value read for mvpFlag equals API_RESPONSE_FLAG_TRUE_VALUE. It is
		// passed as the guild data's MVP flag when iconType is GVG.
		get;
		private set;
	}

    /// <summary>
    /// MDフラグ
    /// </summary>
    public bool mdFlag
    {
        // Replaces mvpFlag as the guild data's MVP argument when iconType is not GVG.
        get;
        private set;
    }

    /// <summary>
    /// LSフラグ
    /// </summary>
    public bool lsFlag
    {
        // Replaces the first-place ranking check as the guild data's last flag argument when
        // iconType is not GVG.
        get;
        private set;
    }

	/// <summary>
	/// アイコン種別設定
	/// </summary>
    public uint iconType
    {
		// Falls back to eHomeTabIcon.GB when the response has no iconType key. It decides which
		// flags are handed to GuildCompetitionPointData.
		get;
		private set;
    }

	/// <summary>
	/// フレンドキLP
	/// </summary>
	public int friendGuildMemberBonusKeen
    {
		get;
		private set;
    }

	/// <summary>
	/// フレンド追加ポイント率
	/// </summary>
	public float friendGuildMemberBonusRate
    {
		get;
		private set;
    }

    /// <summary>
    /// ダンジョン種別
    /// </summary>
    public uint dungeonKind
    {
        get;
        private set;
    }

	/// <summary>
	/// マップID
	/// </summary>
	public uint mapId
	{
		// Stays 0 when the response has no mapId key.
		get;
		private set;
	}

    /// <summary>
    /// S+フラグ
    /// </summary>
    public bool rareTreasureFlag
    {
        // True only when the rareTreasureFlag value is 1, and false when the key is missing.
        get;
        private set;
    }
 
    /// <summary>
    /// 編成ユニットリスト
    /// </summary>
    public List<MemberUnitData> memberUnitList
    {
        // Null when the response has no memberUnitList key, so readers must check it before
        // iterating.
        get;
        private set;
    }

	/// <summary>
	/// 報酬リスト
	/// </summary>
	public List<RewardData> rewardList
	{
		// Null when the response has no rewardList key.
		get;
		private set;
	}

	/// <summary>
	/// 完全クリアボーナスリスト
	/// </summary>
	public RewardData perfectBonusReward
	{
		// Read from the perfectBonusData key. It is null when that key is missing or its value is
		// not a dictionary.
		get;
		private set;
	}

	/// <summary>
	/// ミッション情報リスト
	/// </summary>
	public List<ResultMissionData> missionData 
	{
		// Filled from the missionList key, and null when that key is missing.
		get;
		private set;
	}

	/// <summary>
	/// 経験値情報
	/// </summary>
	public ExperienceData expData
	{
		// Never null: a missing expData key yields a dummy whose bonuses are all 0.
		get;
		private set;
	}

	/// <summary>
	/// アクション条件報酬
	/// </summary>
	public List<ActionRewardData> actionRewardList
	{
		// Never null: it is an empty list when actionRewardList is missing.
		get;
		private set;
	}

    /// <summary>
    /// レベル情報
    /// </summary>
    public ResponceLevelData levelData
    {
        // Null when levelData is missing or its value is not a dictionary.
        get;
        private set;
    }

    /// <summary>
    /// ミッション更新フラグ
    /// </summary>
    public bool sendGroupingFlag
    {
        // True only when sendGroupingFlag is present and equal to 1; otherwise it keeps the
        // default false.
        get;
        private set;
    }

    /// <summary>
    /// ギルドポイント情報
    /// </summary>
	public GuildCompetitionPointData guildCompetitionPointData
	{
		// Null when guildCompetitionPointData is missing from the response.
		get;
		private set;
	}

    /// <summary>
    /// バトルアリーナポイント情報
    /// </summary>
    public BattleArenaPointData battleArenaPointData
    {
        // Never null: it is a default-constructed instance when the response lacks
        // battleArenaPointData.
        get;
        private set;
    }

	#endregion // Member Valiables


	// インスタンス生成
	public BattleResultData(Dictionary<string, object> data)
	{
		//-------------------------------------------------------------
		// 共通の報酬結果を取得する
		//-------------------------------------------------------------

		// 終了状態
		this.resultKind = (eResultKind)DataGetter.GetDictData<uint>(data, "resultKind");

		// 順位
		this.ranking = DataGetter.GetDictData<uint>(data, "ranking");

		// ギルドMVPフラグ
		this.mvpFlag = (ulong)DataGetter.GetDictData<uint>(data, "mvpFlag", true) == TorokkoConst.API_RESPONSE_FLAG_TRUE_VALUE;

        // MDフラグ
        this.mdFlag = (ulong)DataGetter.GetDictData<uint>(data, "mdFlag", true) == TorokkoConst.API_RESPONSE_FLAG_TRUE_VALUE;
        
        // LSフラグ
        this.lsFlag = (ulong)DataGetter.GetDictData<uint>(data, "lsFlag", true) == TorokkoConst.API_RESPONSE_FLAG_TRUE_VALUE;

        // アイコン種別設定
        if (data.ContainsKey("iconType") == true)
        {
			this.iconType = DataGetter.GetDictData<uint>(data, "iconType");
		}
        else
        {
            // Default used when the key is absent, so the later GVG check treats such responses as
            // the GB icon type.
            this.iconType = (int)TorokkoConst.eHomeTabIcon.GB;
        }

        // ダンジョン種別
        this.dungeonKind = DataGetter.GetDictData<uint>(data, "dungeonKind");

		// キLP
		this.friendGuildMemberBonusKeen = DataGetter.GetDictData<int>(data, "friendGuildMemberBonusKeen");

		// フレンド追加ポイント率
		this.friendGuildMemberBonusRate = DataGetter.GetDictData<float>(data, "friendGuildMemberBonusRate");

		// マップID
		if (data.ContainsKey("mapId") == true)
		{
			this.mapId = DataGetter.GetDictData<uint>(data, "mapId");
		}

        // S+フラグ
        if (data.ContainsKey("rareTreasureFlag") == true)
        {
            // Any value other than 1, such as 2, reads as false.
            this.rareTreasureFlag = DataGetter.GetDictData<int>(data, "rareTreasureFlag") == 1;
        }
        else
        {
            this.rareTreasureFlag = false;
        }
        // 編成ユニットリスト
        if (data.ContainsKey("memberUnitList") == true)
        {
            // Each list entry is cast to a dictionary and turned into a MemberUnitData.
            this.memberUnitList = DataGetter.GetDictDataList<MemberUnitData>(data, "memberUnitList", d => new MemberUnitData(d as Dictionary<string, object>));
        }

		// 報酬リスト
		if (data.ContainsKey("rewardList") == true)
		{
			this.rewardList = DataGetter.GetDictDataList<RewardData>(data, "rewardList", d => new RewardData(d as Dictionary<string, object>));
		}

		// 完全クリアボーナスリスト
		if (data.ContainsKey("perfectBonusData") == true)
		{
			var dict = data["perfectBonusData"] as Dictionary<string, object>;
			// The as-cast yields null for a value that is not a dictionary. In that case this
			// check skips building the reward, and the property stays null.
			if (dict != null)
			{
				this.perfectBonusReward = new RewardData(dict);
			}
		}

		// ミッション情報リスト
		if (data.ContainsKey("missionList") == true)
		{
			this.missionData = DataGetter.GetDictDataList<ResultMissionData>(data, "missionList", d => new ResultMissionData(d as Dictionary<string, object>));
		}

		// 経験値情報
		if (data.ContainsKey("expData") == true)
		{
            // The value is read as object and cast to a dictionary before it is handed to
            // ExperienceData.
            this.expData = new ExperienceData(DataGetter.GetDictData<object>(data, "expData") as Dictionary<string, object>);
		}
		else
		{
			// Gives callers a non-null object whose total is 0, so they need no null check.
			this.expData = ExperienceData.CreateDummy();
		}

        // レベル情報
        if (data.ContainsKey("levelData") == true)
        {
            var dict = DataGetter.GetDictData<object>(data, "levelData") as Dictionary<string, object>;
            // A value that is not a dictionary gives null rather than a ResponceLevelData.
            this.levelData = dict == null ? null : new ResponceLevelData(dict);
        }
        else
        {
            this.levelData = null;
        }

		// アクション条件報酬
		if (data.ContainsKey("actionRewardList") == true)
		{
			this.actionRewardList = DataGetter.GetDictDataList<ActionRewardData>(data, "actionRewardList", d => new ActionRewardData(d as Dictionary<string, object>));
		}
		else
		{
			// An empty list lets callers iterate without a null check.
			this.actionRewardList = new List<ActionRewardData>();
		}

		// ギルドポイント情報
		if (data.ContainsKey("guildCompetitionPointData") == true)
		{
			var dict = DataGetter.GetDictData<object>(data, "guildCompetitionPointData") as Dictionary<string, object>;
            // Chooses the flag set by icon type. For GVG, with mvpFlag true, resultKind Get and
            // ranking equal to RANKING_1, the guild data gets isMvp, isTreasure and isFirst all
            // true. For any other icon type, isMvp comes from mdFlag and isFirst from lsFlag, so
            // the same guild fields carry different flags depending on iconType.
            if (this.iconType == (int)TorokkoConst.eHomeTabIcon.GVG)
            {
                this.guildCompetitionPointData = new GuildCompetitionPointData(dict, this.mvpFlag, this.resultKind == BattleResultData.eResultKind.Get, this.ranking == (int)eBattleResultRanking.RANKING_1);
            }
            else
            {
                this.guildCompetitionPointData = new GuildCompetitionPointData(dict, this.mdFlag, this.resultKind == BattleResultData.eResultKind.Get, this.lsFlag);
            }
		}

        // バトルアリーナポイント情報
        if (data.ContainsKey("battleArenaPointData"))
        {
            // Logs to the Unity console whether the arena section was present. Both branches leave
            // battleArenaPointData non-null.
            Debug.Log("battleArenaPointData データが見つかりました。");

            var dict = DataGetter.GetDictData<object>(data, "battleArenaPointData") as Dictionary<string, object>;
            this.battleArenaPointData = new BattleArenaPointData(dict);
        }
        else
        {
            // Default instance, so readers get a non-null value even when the server omits the
            // section.
            this.battleArenaPointData = new BattleArenaPointData();
            Debug.Log("battleArenaPointData データが見つかりませんでした。");
        }

		if (data.ContainsKey("sendGroupingFlag"))
		{
			// Only a value of 1 sets the flag; 0 or any other number leaves it false.
			this.sendGroupingFlag = DataGetter.GetDictData<int>(data, "sendGroupingFlag") == 1;
		}
    }

	/// <summary>
	/// 経験値データ
	/// </summary>
	public class ExperienceData
	{
		/// <summary>
		/// お宝取得の経験値
		/// </summary>
		public int haveTreasure { get; private set; }
		/// <summary>
		/// MVPボーナスの経験値
		/// </summary>
		public int mvp { get; private set; }
		/// <summary>
		/// 世界初討伐ボーナスの経験値
		/// </summary>
		public int firstRanking { get; private set; }
		/// <summary>
		/// 合計
		/// </summary>
		public int total	
		{
			// Adds all six bonus values on every access rather than storing a sum. For example,
			// haveTreasure 100, mvp 50 and the other four at 0 give 150, and a dummy instance
			// gives 0.
			get { return this.haveTreasure + this.mvp + this.firstRanking + this.maxDamage + this.largestShield + this.battleArena; }
		}
		/// <summary>
		/// MAXダメージ獲得ボーナスの経験値
		/// </summary>
		public int maxDamage { get; private set; }
		/// <summary>
		/// 最大シールド獲得ボーナスの経験値
		/// </summary>
		public int largestShield { get; private set; }
		/// <summary>
		/// バトルアリーナ個人貢献度トップ
		/// </summary>
		public int battleArena { get; private set; }

		/// <summary>
		/// インスタンス生成
		/// </summary>
		public ExperienceData(Dictionary<string, object> data)
		{
			// Reads each of the six bonuses by its own key from the expData sub-dictionary.
			this.haveTreasure = DataGetter.GetDictData<int>(data, "haveTreasure");
			this.mvp = DataGetter.GetDictData<int>(data, "mvp");
			this.firstRanking = DataGetter.GetDictData<int>(data, "firstRanking");
			this.maxDamage = DataGetter.GetDictData<int>(data, "maxDamage");
			this.largestShield = DataGetter.GetDictData<int>(data, "largestShield");
			this.battleArena = DataGetter.GetDictData<int>(data, "battleArena");
		}

		// コンストラクタ
		private ExperienceData()
		{
		}

		/// <summary>
		/// インスタンス生成
		/// </summary>
		public static ExperienceData CreateDummy()
		{
			// Goes through the private parameterless constructor, so every bonus keeps the int
			// default 0 and total is 0.
			return new ExperienceData();
		}
	}

}
