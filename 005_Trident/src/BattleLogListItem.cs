/*
 * Fills one row of a battle history list from a BattleLogData record, or hides the row when it is
 * a dummy. Initialize is the entry point. It stores the data and callbacks, then lets
 * SetBattleInfoCommon resolve the battle kind and the dungeon header from master data. It then
 * walks the entry teams, handing each player slot to SetTeamData and each team's reward icons to
 * GetBattleIcons.SetBattleIcons, and lets SetTeamItemActive decide which team, second-player and
 * vs objects stay visible. Row height, frame sprites and result groups switch on whether the log
 * was already played, and GetCellSize returns the same two heights so a list can size cells before
 * binding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// Unity component for one battle-log cell. Its serialized arrays are indexed either by team (0 to
/// 2) or by player slot (team * 2 + player, 0 to 5), and SetTeamData and SetTeamItemActive rely on
/// that layout.
/// </summary>
public class BattleLogListItem
	: MonoBehaviour
	, ListView.IListItem
{
	#region Enum
	/// <summary>キャラ名前表示箇所列挙型</summary>
	private enum eMemberType
	{
		/// <summary>
		/// A slot's index equals the team index times two plus the player's position in the team,
		/// so the second team's second player is 1 * 2 + 1 = 3.
		/// </summary>
		TeamOnePlayerOne,
		TeamOnePlayerTwo,
		TeamTwoPlayerOne,
		TeamTwoPlayerTwo,
		TeamThreePlayerOne,
		TeamThreePlayerTwo,

		/// <summary>
		/// Count of slots (six), used to size the per-slot serialized arrays; it is not a real
		/// slot.
		/// </summary>
		Num,
	}
	#endregion


	#region Const
	/// <summary>チーム最大数</summary>
	private const int CONST_TEAM_MAX_NUM = 3;
	/// <summary>１チームのメンバー最大数</summary>
	private const int CONST_ONE_TEAM_MEMBER_MAX_NUM = 2;
	private const int CONST_ONE_USER_HUNTER_NUM = 2;
	private const uint CONST_BADGE_MIN_CLASS = 3;
	/// <summary>未プレイのバトルログのセルの高さ</summary>
    public const float NOT_PLAYED_LOG_HEIGHT = 190.0f;
	/// <summary>プレイ済みのバトルログのセルの高さ</summary>
    public const float ALREADY_PLAYED_LOG_HEIGHT = 230.0f;

    /// <summary>
    /// Sprite names that Initialize applies to every frame and button-frame image, picked by
    /// whether the log was already played.
    /// </summary>
    private static readonly string NOT_PLAYED_LOG_FRAME_SPRITE_NAME = "info_frame_DDC5A8";
    private static readonly string ALREADY_PLAYED_LOG_FRAME_SPRITE_NAME = "info_Frame_FF822E";
    private static readonly string NOT_PLAYED_LOG_BUTTON_SPRITE_NAME = "button_type_07_BfFrame";
    private static readonly string ALREADY_PLAYED_LOG_BUTTON_SPRITE_NAME = "btn_frame_FF822E";
     #endregion

    #region UnitIconList
    [Serializable]
    private class UnitIconList
    {
        /// <summary>
        /// One icon per unit position of a friendly player slot; the length of this array sets how
        /// many positions SetTeamData walks.
        /// </summary>
        public IconComponent[] UnitIcon;

        public UnitIconList(IconComponent[] _icons)
        {
            this.UnitIcon = _icons;
        }
    }
    #endregion

    #region EnemyIconList
    [Serializable]
    private class EnemyIconList
    {
        /// <summary>
        /// EnemyIcon is the enemy icon component at each position and EnemyIconImg is its picture;
        /// SetTeamData can show the first with the second hidden, which leaves an empty enemy
        /// frame.
        /// </summary>
        public IconComponent[] EnemyIcon;
        public AlphaSplitImage[] EnemyIconImg;

        public EnemyIconList(IconComponent[] _icons, AlphaSplitImage[] _enemyIconImg)
        {
            this.EnemyIcon = _icons;
            this.EnemyIconImg = _enemyIconImg;
        }
    }
    #endregion


    #region Components
    [SerializeField]
	private GameObject m_ItemRoot = null;
	[SerializeField]
	private Text m_TxtDungeonName = null;
	[SerializeField]
	private Text m_TxtBattleDate = null;
	[SerializeField]
	private LayoutElement m_DungeonNameElement = null;

	[SerializeField]
	private AlphaSplitImage m_DungeonSymbol = null;
	/// <summary>チームのルートオブジェクト</summary>
	[SerializeField]
	private HorizontalLayoutGroup m_TeamElement = null;
	/// <summary>[*]vs[*],[*]の[*]を格納している</summary>
	[SerializeField]
	private Text[] m_txtVs = null;
	// ３チーム目のVsは不要
	/// <summary>ユニットアイコン</summary>
	[SerializeField]
	private UnitIconList[] m_UnitIcons = null;
    /// <summary>
    /// Indexed by player slot like m_UnitIcons; at each position i, SetTeamData switches between
    /// the enemy icon and the unit icon.
    /// </summary>
    [SerializeField]
    private EnemyIconList[] m_EnemyIcons = null;

    /// <summary>ユニットの名前・レベルを格納している</summary>
    [SerializeField]
	private LevelList[] m_Levels = null;

	/// <summary>バトル履歴の結果表示グループ</summary>
	[SerializeField]
	private GameObject[] m_RootResults = null;

	/// <summary>トーナメント用 連勝数</summary>
	[SerializeField]
	private Text m_TournamentWinText = null;
	/// <summary>トーナメント用 敗退</summary>
	[SerializeField]
	private Text m_TournamentLoseText = null;

	/// <summary>表示ボタンをチーム単位で表示するため用</summary>
	[SerializeField]
	private GameObject[] m_ObjTeams = new GameObject[CONST_TEAM_MAX_NUM];
	/// <summary>チームとチームの２人目のプレイヤーの間のVSを格納している</summary>
	[SerializeField]
	private GameObject[] m_ObjVs = new GameObject[CONST_TEAM_MAX_NUM - 1];
    /// <summary>
    /// Per-slot info roots; SetTeamItemActive toggles only the second-player entries (odd indices).
    /// </summary>
    [SerializeField]
	private GameObject[] m_ObjUnitInfos = new GameObject[(int)eMemberType.Num];
	[SerializeField]
	private Text[] m_TxtUserNames = new Text[(int)eMemberType.Num];
    [SerializeField]
    private ClassBadgeComponent[] m_ClassBadges = new ClassBadgeComponent[(int)eMemberType.Num];
    /// <summary>
    /// Name backgrounds per slot, hidden for enemy teams and given a blue or red sprite otherwise.
    /// </summary>
    [SerializeField]
    private AlphaSplitImage[] m_ImgUserNameBgs = new AlphaSplitImage[(int)eMemberType.Num];
	/// <summary>獲得報酬アイコン表示のための背景。左から報酬・結果・順位</summary>
	[SerializeField]
	private GetBattleIcons[] m_ImgGetBattleIconBgs = new GetBattleIcons[CONST_TEAM_MAX_NUM];
    /// <summary>見るボタン</summary>
    [SerializeField]
    private TorokkoButton[] m_BtnLooks = new TorokkoButton[CONST_TEAM_MAX_NUM];

    /// <summary>
    /// Both frame arrays default to empty, so Initialize's sprite loops do nothing unless the
    /// inspector fills them.
    /// </summary>
    [SerializeField]
    private AlphaSplitImage[] m_ImgFrames = new AlphaSplitImage[] { };
    [SerializeField]
    private AlphaSplitImage[] m_ImgButtonFrames = new AlphaSplitImage[] { };

	#endregion

	#region PublicProperty
	/// <summary>
	/// Returns the played height (230) for null or already-played data and 190 otherwise, which
	/// matches the height Initialize sets, so a cell can be sized before it is bound.
	/// </summary>
	public static float GetCellSize(BattleLogData data)
	{
		return data == null || data.AleadyPlayed ? ALREADY_PLAYED_LOG_HEIGHT : NOT_PLAYED_LOG_HEIGHT;
	}
    /// <summary>
    /// Receivers of the click callbacks get this item as an object and can read the bound log and
    /// its resolved kind through these.
    /// </summary>
    public BattleLogData BattleLogData{ get { return this.m_BattleLogData; } }
    public eBattleKind BattleKind { get { return this.m_BattleKind; } }

	#endregion


	#region PrivateMember---------------------------------------------------------------
	/// <summary>
	/// Invoked by OnClickShowBattleLog and OnClickShareBattleLog; either may be null, and then that
	/// click does nothing.
	/// </summary>
	private Action<object> m_TapShowCallback = null;
	private Action<object> m_TapShareCallback = null;

	private BattleLogData m_BattleLogData = null;
    /// <summary>
    /// Set from map master data in SetBattleInfoCommon; it stays Nothing, or keeps the last bound
    /// value, when the map lookup fails.
    /// </summary>
    private eBattleKind m_BattleKind = eBattleKind.Nothing;
    /// <summary>
    /// Casts and caches the transform on first use; the cell's height is changed through it.
    /// </summary>
    private RectTransform CachedTransform
    {
        get
        {
            if (this.m_CachedTransform == null)
            {
                this.m_CachedTransform = this.transform as RectTransform;
            }
            return this.m_CachedTransform;
        }
    }
    private RectTransform m_CachedTransform = null;

	/// <summary>
	/// The index and dummy flag are kept with the other Initialize arguments so UpdateDisplay can
	/// call Initialize again with the same values.
	/// </summary>
	private bool m_IsDummy = false;
	private int m_Index = 0;

	/// <summary>
	/// Atlas lookups by name, kept for UpdateDisplay and passed down to the icon components.
	/// </summary>
	private Func<string, AlphaSplitAtlas> m_GetDungeonAtlas = null;
	private Func<string, AlphaSplitAtlas> m_GetUnitIconAtlas = null;
	private Func<string, AlphaSplitAtlas> m_GetEnemyIconAtlas = null;
	#endregion

    /// <summary>
    /// Order matters here. SetBattleInfoCommon must run before the team loop because SetBattleIcons
    /// reads m_BattleKind. The tournament switch runs after SetTeamItemActive so it can hide the
    /// team and vs objects that method has just shown.
    /// </summary>
    public void Initialize(int _index, 
                            BattleLogData _battleLogData, 
                            Action<object> _tapShowCallback, 
                            Action<object> _tapShareCallback, 
                            Func<string, AlphaSplitAtlas> _getDungeonAtlas,
                            Func<string, AlphaSplitAtlas> _getUnitIconAtlas,
                            Func<string, AlphaSplitAtlas> _getEnemyIconAtlas,
                            bool _isDummy = false)
    {
		m_Index = _index;
		m_IsDummy = _isDummy;

		// A dummy row only hides its root and returns, so its data, callbacks and atlas lookups
		// are not replaced.
		if (m_IsDummy && this.m_ItemRoot != null)
		{
			if (this.m_ItemRoot.activeSelf)
				this.m_ItemRoot.SetActive(false);

			return;
		}
		if (this.m_ItemRoot != null && this.m_ItemRoot.activeSelf == false && this.m_ItemRoot.activeSelf == false)
		{
			this.m_ItemRoot.SetActive(true);
		}

        this.m_BattleLogData = _battleLogData;
		this.m_TapShowCallback = _tapShowCallback;
		this.m_TapShareCallback = _tapShareCallback;
		this.m_GetDungeonAtlas = _getDungeonAtlas;
		this.m_GetUnitIconAtlas = _getUnitIconAtlas;
		this.m_GetEnemyIconAtlas = _getEnemyIconAtlas;

        SetBattleInfoCommon( _getDungeonAtlas);

		// Maps each team index to how many player slots that team fills; SetTeamItemActive reads
		// it to hide the second-player slot.
		Dictionary<int, int> teamCountDic = new Dictionary<int, int>();

		// チーム数分回す
		for (int i = 0; i < this.m_BattleLogData.EntryData.EntryTeamList.Count; ++i)
		{
			var team = this.m_BattleLogData.EntryData.EntryTeamList[i];

			// Collects one user id per odd-numbered member. With members numbered 1 to 4, numbers
			// 1 and 3 give two slots, and 2 and 4 are skipped.
			var memberList = new List<ulong>();
            for (int j = 0; j < team.MemberList.Count; ++j)
			{
				var member = team.MemberList[j];
				if (member.No % 2 != 1)
					continue;

				memberList.Add(member.UserId);
			}

			for (int j = 0; j < memberList.Count; ++j)
			{
				// Slot for the j-th collected user of team i; for example, i = 2 and j = 1 give 2
				// * 2 + 1 = 5, TeamThreePlayerTwo.
				eMemberType type = (eMemberType)(i * 2 + j);
				SetTeamData(type, team, memberList[j], _getDungeonAtlas, _getUnitIconAtlas, _getEnemyIconAtlas);
			}

			teamCountDic.Add(i, memberList.Count);

			// Each team has its own look button, hidden for enemy teams and shown otherwise.
			if (m_BtnLooks[i] != null)
			{
				if (team.IsEnemyTeam())
				{
					if (m_BtnLooks[i].gameObject.activeSelf == true)
						m_BtnLooks[i].gameObject.SetActive(false);
				}
				else
				{
					if (m_BtnLooks[i].gameObject.activeSelf == false)
						m_BtnLooks[i].gameObject.SetActive(true);
				}
			}
			
			// Reward icons are set per team using the battle kind resolved in SetBattleInfoCommon;
			// the rare treasure flag comes from the entry, not from the team.
			m_ImgGetBattleIconBgs[i].SetBattleIcons(this.m_BattleKind,
                                                    team.ResultKind,
                                                    team.Ranking,
                                                    team.MvpFlag,
                                                    this.m_BattleLogData.EntryData.RareTreasureFlag,
													team.MDTFlag,
													team.LSTFlag);
		}
        SetTeamItemActive(teamCountDic);

        string buttonSpriteName;
        string frameSpriteName;
        bool enableTapShare;
        // Already-played logs get the taller height, the alternate sprites and visible result
        // groups; unplayed logs hide the result groups.
        if ( this.m_BattleLogData.AleadyPlayed )
        {
            buttonSpriteName = ALREADY_PLAYED_LOG_BUTTON_SPRITE_NAME;
            frameSpriteName = ALREADY_PLAYED_LOG_FRAME_SPRITE_NAME;
            enableTapShare = true;
            this.CachedTransform.SetHeight( ALREADY_PLAYED_LOG_HEIGHT );
        }
        else
        {
            buttonSpriteName = NOT_PLAYED_LOG_BUTTON_SPRITE_NAME;
            frameSpriteName = NOT_PLAYED_LOG_FRAME_SPRITE_NAME;
            enableTapShare = false;
            this.CachedTransform.SetHeight( NOT_PLAYED_LOG_HEIGHT );
        }
        for( int i = 0; i < this.m_ImgButtonFrames.Length; i++ )
        {
            this.m_ImgButtonFrames[i].SetSprite( buttonSpriteName );
        }
        for( int i = 0; i < this.m_ImgFrames.Length; i++ )
        {
            this.m_ImgFrames[i].SetSprite( frameSpriteName );
        }
        for( int i = 0; i < this.m_RootResults.Length; i++ )
        {
            if( this.m_RootResults[i].activeSelf != enableTapShare )
            {
                this.m_RootResults[i].SetActive(enableTapShare);
            }
        }

		// Both tournament texts are hidden first, so they stay hidden for every non-tournament
		// kind.
		if (this.m_TournamentLoseText != null)
			this.m_TournamentLoseText.gameObject.SetActive(false);

		if (this.m_TournamentWinText != null)
			this.m_TournamentWinText.gameObject.SetActive(false);

		switch (this.m_BattleKind)
		{
			// Tournament rows keep only the first team, hide every vs object and show the result
			// as text. A WinCount of 0 shows the lose text, 1 shows "1勝", and 3 is formatted as
			// "3連勝".
			case eBattleKind.TournamentBattle:
				for (int i = 1; i < this.m_ObjTeams.Length; ++i)
					this.m_ObjTeams[i].SetActive(false);

				for (int i = 0; i < this.m_ObjVs.Length; ++i)
					this.m_ObjVs[i].SetActive(false);

				if (_battleLogData.EntryData.WinCount == 0)
				{
					if (this.m_TournamentLoseText != null)
						this.m_TournamentLoseText.gameObject.SetActive(true);
				}
				else if (_battleLogData.EntryData.WinCount == 1)
				{
					if (this.m_TournamentWinText != null)
					{
						this.m_TournamentWinText.gameObject.SetActive(true);
                        this.m_TournamentWinText.text = "1勝";
					}
				}
				else
				{
					if (this.m_TournamentWinText != null)
					{
						this.m_TournamentWinText.gameObject.SetActive(true);
						this.m_TournamentWinText.text = string.Format("{0}連勝", _battleLogData.EntryData.WinCount);
					}
				}
				break;
		}
    }


	/// <summary>
	/// Sets the height directly, overriding the height Initialize chose from the played state until
	/// the next Initialize.
	/// </summary>
	public void SetHeightForce( float height )
	{
		this.CachedTransform.SetHeight( height );
	}


    /// <summary>
    /// Moves every existing look button to the given anchored y and keeps each button's x.
    /// </summary>
    public void SetLookButtonPosition( float positionY )
    {
        for( int i = 0; i < this.m_BtnLooks.Length; i++ )
        {
            TorokkoButton btn = this.m_BtnLooks[i];
            if( btn == null )
            {
                // 存在しない
                continue;
            }

            RectTransform t = btn.GetRectTransform();
            {
                Vector2 v = t.anchoredPosition;
                v.y = positionY;
                t.anchoredPosition = v;
            }
        }
    }


    /// <summary>共通してある情報の設定</summary>
    private void SetBattleInfoCommon(Func<string, AlphaSplitAtlas> _getDungeonAtlas)
    {
		// Map master data is looked up by the map id as a string; if it is missing, the method
		// returns before touching the battle kind, the header texts or the symbol.
		MasterMap.MasterMapData mapData = MasterBase<MasterMap, MasterMap.MasterMapData>.Get(this.m_BattleLogData.EntryData.MapId.ToString());
		if (mapData == null)
            return;

		// The master's battle kind is cast to byte and then to the enum; this value, not
		// EntryData.BattleKind, drives the reward icons and the tournament handling.
		m_BattleKind = (eBattleKind)(byte)mapData.battleKind;

		MasterDungeonSymbol.MasterDungeonSymbolData masterDungeonSymbol = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(mapData.dungeonKind.ToString());

        if (this.m_TxtDungeonName != null)
        {
			var difficultyStr = string.Empty;
			// The middle word of the header comes from EntryData.BattleKind. Three kinds use
			// localized labels and every other kind uses the map's difficulty name. The header
			// joins the symbol name, that word and the map name with spaces.
			switch (this.m_BattleLogData.EntryData.BattleKind)
			{
				case eBattleKind.FreeBattle:
					difficultyStr = TextGetter.Get("BattleFront_FreeBattle");
					break;
				case eBattleKind.BattleCampaign:
					difficultyStr = TextGetter.Get("BattleFront_BattleCampaign_BC");
					break;
				case eBattleKind.GuildCompetition:
					difficultyStr = TextGetter.Get("BattleFront_GuildBattle");
					break;
				default:
					difficultyStr = mapData.mapNameDifficulty;
					break;
			}
			this.m_TxtDungeonName.text = string.Format("{0} {1} {2}", masterDungeonSymbol.name, difficultyStr, mapData.mapName);
        }
        
		if (this.m_TxtBattleDate != null)
		{
			this.m_TxtBattleDate.text = this.m_BattleLogData.BattleDate.ToString("yyyy/MM/dd HH:mm");
		}

		if (this.m_DungeonNameElement != null)
		{
			// Sets the name's layout element minimum width to the text's preferred width plus 10,
			// so the layout cannot squeeze the name below its text width.
			m_DungeonNameElement.minWidth = m_TxtDungeonName.preferredWidth + 10f;
		}

		// The symbol is shown and given a sprite only when both the lookup delegate and the atlas
		// it returns are non-null; otherwise it keeps whatever state it had.
		if (_getDungeonAtlas != null)
		{
			var dungeonAtlas = _getDungeonAtlas(masterDungeonSymbol.atlasName);
			if (dungeonAtlas != null)
			{
				if (this.m_DungeonSymbol.gameObject.activeSelf == false)
					this.m_DungeonSymbol.gameObject.SetActive(true);

				this.m_DungeonSymbol.Atlas = dungeonAtlas;
				// The sprite name is built by inserting the symbol's dungeon kind into the
				// DUNGEON_SYMBOL_NAME format.
				this.m_DungeonSymbol.SetSprite(string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, masterDungeonSymbol.dungeonKind));
			}
		}
    }


	/// <summary>
	/// Rebinds with the values stored by the last Initialize, including the dummy flag, so a dummy
	/// row just stays hidden.
	/// </summary>
	public void UpdateDisplay()
	{
		Initialize(m_Index, m_BattleLogData, m_TapShowCallback, m_TapShareCallback, m_GetDungeonAtlas, m_GetUnitIconAtlas, m_GetEnemyIconAtlas, m_IsDummy);
	}


	private void SetTeamItemActive(Dictionary<int, int> _teamCountDic)
	{
		int teamCount = this.m_BattleLogData.EntryData.EntryTeamList.Count;
		var teamList = this.m_BattleLogData.EntryData.EntryTeamList;

		for (int i = 0; i < this.m_ObjTeams.Length; ++i)
		{
			// Team slot i is used when there are more than i teams; for example, two teams use
			// slots 0 and 1 and hide slot 2.
			bool useTeam = (teamCount > i);

			if (this.m_ObjTeams[i].activeSelf != useTeam)
				this.m_ObjTeams[i].SetActive(useTeam);

			// チームの要素が存在している時にメンバーの人数によって表示・非表示を決める
			if (this.m_ObjTeams[i].activeSelf == true)
			{
				// Only the second-player slot (i * 2 + 1) is toggled, and it hides when the team
				// collected fewer than two users.
				eMemberType type = (eMemberType)(i * 2 + 1);
				if (_teamCountDic[i] < CONST_ONE_TEAM_MEMBER_MAX_NUM)
				{
					if (m_ObjUnitInfos[(int)type].activeSelf)
						m_ObjUnitInfos[(int)type].SetActive(false);
				}
				else
				{
					if (m_ObjUnitInfos[(int)type].activeSelf == false)
						m_ObjUnitInfos[(int)type].SetActive(true);
				}
			}
		}

		// バトル履歴で言うと、上から数えて２以下が格納されている時だけ、vsテキストが格納されているオブジェクトのアクティブ状態を反映
		for (int i = 0; i < m_ObjVs.Length; ++i)
		{
			// Vs object i sits before team i + 1 and shows only when that next team is active;
			// with two teams, vs 0 shows and vs 1 hides.
			if (m_ObjTeams[i + 1].activeSelf)
			{
				if (m_ObjVs[i].activeInHierarchy == false)
					m_ObjVs[i].SetActive(true);

				m_txtVs[i].text = TextGetter.Get("BattleLog_BattleLog_Vs");
			}
			else
			{
				if (m_ObjVs[i].activeSelf)
					m_ObjVs[i].SetActive(false);
			}
		}

        // Padding is always set to zero; only the first vs text's size varies, 40 for exactly two
        // teams and 18 for any other count.
        switch (teamCount)
        {
            case 1:
				m_TeamElement.padding.left = 0;
				m_TeamElement.padding.right = 0;
				m_txtVs[0].fontSize = 18;
                break;
            case 2:
				m_TeamElement.padding.left = 0;
				m_TeamElement.padding.right = 0;
				m_txtVs[0].fontSize = 40;
                break;
            case 3:
				m_TeamElement.padding.left = 0;
				m_TeamElement.padding.right = 0;
				m_txtVs[0].fontSize = 18;
                break;
            default:
				m_TeamElement.padding.left = 0;
				m_TeamElement.padding.right = 0;
				m_txtVs[0].fontSize = 18;
                break;
        }
    }


	#region チーム単位の情報を作る

	/// <summary>チームデータの設定</summary>
    private void SetTeamData(eMemberType type,EntryTeamData _teamData,
		ulong _userId, 
		Func<string, AlphaSplitAtlas> _getUserIconAtlas,
		Func<string, AlphaSplitAtlas> _getUnitIconAtlas,
		Func<string, AlphaSplitAtlas> _getEnemyIconAtlas)
	{
		// Gathers this slot's members: enemy teams are split by member number, friendly teams by
		// user id.
		var memberList = new List<BattleLogMemberData>();

		// 0 for a first-player slot and 1 for a second-player slot.
		int mod = (int)type % 2;

		var team = _teamData.MemberList;
		for (int i = 0; i < team.Count; ++i)
		{
			if (_teamData.IsEnemyTeam())
			{
				byte no = team[i].No;
				// Enemy first-player slots take members numbered 1 and 2; second-player slots
				// start at 3 and take 3 and 4, stopping before 5.
				int startNo = mod * 2 + 1;
                if (no >= startNo && no < startNo + 2)
                {
                    memberList.Add(team[i]);
                }
			}
			else if (team[i].UserId == _userId)
			{
				memberList.Add(team[i]);
			}
		}

        // The badge is looked up only when the array is long enough for this slot; otherwise it is
        // treated as absent.
        ClassBadgeComponent classBadge = (this.m_ClassBadges.Length > ((int)type)) ? this.m_ClassBadges[(int)type] : null;

		// 敵チーム
		if (_teamData.IsEnemyTeam())
		{
			// Enemy slots show no name background and no badge.
			if (this.m_ImgUserNameBgs[(int)type].gameObject.activeSelf == true)
				this.m_ImgUserNameBgs[(int)type].gameObject.SetActive(false);

            if(classBadge != null)
            {
                if(classBadge.gameObject.activeSelf == true )
                {
                    classBadge.gameObject.SetActive( false );
                }
            }
		}
		else
		{
            if (this.m_ImgUserNameBgs[(int)type].gameObject.activeSelf == false)
                this.m_ImgUserNameBgs[(int)type].gameObject.SetActive(true);

            // The own team gets the blue name background, and any other non-enemy team gets the
            // red one.
            this.m_ImgUserNameBgs[(int)type].SetSprite( _teamData.IsMyTeam() ? "name_blue" : "name_red");

            // The name and badge come from the first collected member of this user.
            BattleLogMemberData currentMemberData = memberList[0];
            this.m_TxtUserNames[(int)type].text = currentMemberData.UserName;


            if (classBadge != null)
            {
                // The badge shows only for members whose play kind is Manual and is initialized
                // from their class and ranking without an outline.
                if( currentMemberData.PlayKind == ePlayKind.Manual )
                {
                    if (classBadge.gameObject.activeSelf == false)
                        classBadge.gameObject.SetActive(true);
                    
                    classBadge.Initialize( currentMemberData.BadgeClass, currentMemberData.BadgeRanking, false, ClassBadgeComponent.eOutlineType.None );
                }
                else
                {
                    if(classBadge.gameObject.activeSelf == true )
                    {
                        classBadge.gameObject.SetActive( false );
                    }
                }
            }
		}

		// ユニットアイコンの表示
        for (int i = 0; i < this.m_UnitIcons[(int)type].UnitIcon.Length; ++i)
        {
            // Each icon position i shows the i-th collected member if there is one. Enemies use
            // the enemy icon pair and others use the unit icon, and the kind not in use is hidden.
            if(memberList.Count > i)
            {
                if(_teamData.IsEnemyTeam())
                {
                    // The enemy sprite name comes from the unit id, and its atlas name from the
                    // enemy icon master keyed by that sprite name.
                    string unitSpriteName = EnemyData.GetSpriteName(memberList[i].UnitId);
                    string unitAtlasName = MasterBase<MasterEnemyIcons, string>.Get(unitSpriteName);

                    this.m_EnemyIcons[(int)type].EnemyIcon[i].InitUnitIcon_Type_None(
                        unitSpriteName, unitAtlasName, 
                        _getEnemyIconAtlas, null);
                    
                    if (this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.activeSelf == false)
                        this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.SetActive(true);
	                if (this.m_EnemyIcons[(int)type].EnemyIconImg[i].gameObject.activeSelf == false)
		                this.m_EnemyIcons[(int)type].EnemyIconImg[i].gameObject.SetActive(true);

                    if (this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.activeSelf == true)
                        this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.SetActive(false);
                }
                else
                {
                    // Friendly icons take their icon and atlas names from the unit master, keyed
                    // by the unit id as a string.
                    MasterUnit.MasterUnitData masterUnit = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(memberList[i].UnitId.ToString());

				    this.m_UnitIcons[(int)type].UnitIcon[i].InitUnitIcon_Type_None(
					    masterUnit.iconName, 
					    masterUnit.atlasName,
					    _getUnitIconAtlas,
					    null);

                    if (this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.activeSelf == false)
                        this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.SetActive(true);

                    if (this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.activeSelf == true)
                        this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.SetActive(false);
                }
                
				// ユニットが存在し、表示要素があるとき格納
				if (this.m_Levels.Length > 0)
				{
					// The level text is the localized format filled with the member's unit level.
					this.m_Levels[(int)type].Level[i].text = string.Format(TextGetter.Get("Common_Lv_Format2"), memberList[i].UnitLevel);
				}
            }
            // 敵チーム
			else if (_teamData.IsEnemyTeam())
			{
				// An enemy position without a member keeps the icon frame visible but hides its
				// picture, leaving an empty enemy frame.
				if (this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.activeSelf == false)
					this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.SetActive(true);

				if (this.m_EnemyIcons[(int)type].EnemyIconImg[i].gameObject.activeSelf == true)
					this.m_EnemyIcons[(int)type].EnemyIconImg[i].gameObject.SetActive(false);

				if (this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.activeSelf == true)
					this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.SetActive(false);
			}
			else
			{
				// A friendly position without a member hides both icon kinds.
				if (this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.activeSelf == true)
					this.m_EnemyIcons[(int)type].EnemyIcon[i].gameObject.SetActive(false);

				if (this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.activeSelf == true)
					this.m_UnitIcons[(int)type].UnitIcon[i].gameObject.SetActive(false);
			}
        }
	}

	#endregion


    #region SetBattleIcons
	/// <summary>
	/// Per-team reward icon set with three backgrounds: the left one holds MVP or MDT, the center
	/// one treasure or rare treasure, and the right one first place or LST.
	/// </summary>
	[Serializable]
    private class GetBattleIcons
    {
        public AlphaSplitImage LeftIconBg;
        public AlphaSplitImage MVPIcon;
        public AlphaSplitImage MDTIcon;
        public AlphaSplitImage CenterIconBg;
        public AlphaSplitImage TreasureIcon;
        public AlphaSplitImage RareTreasureIcon;
        public AlphaSplitImage WinIcon;
        public AlphaSplitImage RightIconBg;
		public AlphaSplitImage LSTIcon;
		public AlphaSplitImage FirstIcon;

        public GetBattleIcons(
            AlphaSplitImage _leftIconBg, AlphaSplitImage _mvpIcon, AlphaSplitImage _mdtIcon, AlphaSplitImage _centerIconBg, AlphaSplitImage _tresureIcon, AlphaSplitImage _rareTresureIcon, AlphaSplitImage _winIcon, AlphaSplitImage _rightIconBg, AlphaSplitImage _firstIcon, AlphaSplitImage _lstIcon)
        {
            this.LeftIconBg = _leftIconBg;
            this.MVPIcon = _mvpIcon;
            this.MDTIcon = _mdtIcon;
            this.CenterIconBg = _centerIconBg;
            this.TreasureIcon = _tresureIcon;
            this.RareTreasureIcon = _rareTresureIcon;
            this.WinIcon = _winIcon;
            this.RightIconBg = _rightIconBg;
			this.FirstIcon = _firstIcon;
			this.LSTIcon = _lstIcon;
        }


        /// <summary>最終的なバトルアイコンの格納・表示</summary>
		public void SetBattleIcons(eBattleKind _battleKind, bool _isResultKind, bool _isRanking, bool _isMvpKind, bool _rareTresureFlag, bool _isMDTFlag, bool _isLSTFlag)
        {
			// Tournament battles hide the three backgrounds and return, leaving the icons inside
			// them as they are.
			switch (_battleKind)
			{
				case eBattleKind.TournamentBattle:
					{
						this.LeftIconBg.gameObject.SetActive(false);
						this.RightIconBg.gameObject.SetActive(false);
						this.CenterIconBg.gameObject.SetActive(false);
					}
					return;
			}

            if (this.CenterIconBg.gameObject.activeSelf == false)
                this.CenterIconBg.gameObject.SetActive(true);

            if (this.RightIconBg.gameObject.activeSelf == false)
                this.RightIconBg.gameObject.SetActive(true);

            if (this.LeftIconBg.gameObject.activeSelf == false)
				this.LeftIconBg.gameObject.SetActive(true);

            // The win icon is hidden for every non-tournament kind.
            if (this.WinIcon.gameObject.activeSelf == true)
            {
                this.WinIcon.gameObject.SetActive(false);
            }

            // With a result, the center background is opaque white and shows the rare treasure
            // icon when the entry's rare flag is set, otherwise the normal one. Without a result,
            // the background is dimmed and both icons are hidden.
            if (_isResultKind)
            {
                this.CenterIconBg.ShowingImage.color = UtilColor.White;

                if (_rareTresureFlag)
                {
                    if (this.TreasureIcon.gameObject.activeSelf == true)
                        this.TreasureIcon.gameObject.SetActive(false);

                    if (this.RareTreasureIcon.gameObject.activeSelf == false)
                        this.RareTreasureIcon.gameObject.SetActive(true);
                }
                else
                {
                    if (this.TreasureIcon.gameObject.activeSelf == false)
                        this.TreasureIcon.gameObject.SetActive(true);

                    if (this.RareTreasureIcon.gameObject.activeSelf == true)
                        this.RareTreasureIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                this.CenterIconBg.ShowingImage.color = UtilColor.Alpha85;

                if (this.TreasureIcon.gameObject.activeSelf == true)
                    this.TreasureIcon.gameObject.SetActive(false);

                if (this.RareTreasureIcon.gameObject.activeSelf == true)
                    this.RareTreasureIcon.gameObject.SetActive(false);
            }

			// Ranking wins over LST: if both flags are set, only the first-place icon shows, and
			// with neither set the right background is dimmed.
			if (_isRanking)
			{
				this.RightIconBg.ShowingImage.color = UtilColor.White;

				if (this.FirstIcon.gameObject.activeSelf == false)
					this.FirstIcon.gameObject.SetActive(true);

				if (this.LSTIcon.gameObject.activeSelf == true)
					this.LSTIcon.gameObject.SetActive(false);
			}
			else if (_isLSTFlag)
			{
				this.RightIconBg.ShowingImage.color = UtilColor.White;

				if (this.LSTIcon.gameObject.activeSelf == false)
					this.LSTIcon.gameObject.SetActive(true);

				if (this.FirstIcon.gameObject.activeSelf == true)
					this.FirstIcon.gameObject.SetActive(false);
			}
			else
			{
				this.RightIconBg.ShowingImage.color = UtilColor.Alpha85;

				if (this.FirstIcon.gameObject.activeSelf == true)
				{
					this.FirstIcon.gameObject.SetActive(false);
				}

				if (this.LSTIcon.gameObject.activeSelf == true)
					this.LSTIcon.gameObject.SetActive(false);
			}

            // The left side uses the same precedence, MVP over MDT, and is dimmed when neither
            // flag is set.
            if (_isMvpKind)
            {
                this.LeftIconBg.ShowingImage.color = UtilColor.White;

                if (this.MVPIcon.gameObject.activeSelf == false)
                    this.MVPIcon.gameObject.SetActive(true);

                if (this.MDTIcon.gameObject.activeSelf == true)
                    this.MDTIcon.gameObject.SetActive(false);
            }
			else if (_isMDTFlag)
			{
				this.LeftIconBg.ShowingImage.color = UtilColor.White;

				if (this.MDTIcon.gameObject.activeSelf == false)
					this.MDTIcon.gameObject.SetActive(true);

				if (this.MVPIcon.gameObject.activeSelf == true)
					this.MVPIcon.gameObject.SetActive(false);
			}
			else
			{
				this.LeftIconBg.ShowingImage.color = UtilColor.Alpha85;

				if (this.MVPIcon.gameObject.activeSelf == true)
                    this.MVPIcon.gameObject.SetActive(false);

				if (this.MDTIcon.gameObject.activeSelf == true)
					this.MDTIcon.gameObject.SetActive(false);
            }
        }
	}
    #endregion

	/// <summary>
	/// Level texts for one player slot, indexed by the same icon position as m_UnitIcons.
	/// </summary>
	[Serializable]
	private class LevelList
	{
		public Text[] Level;
		public LevelList(Text[] _levels)
		{
			this.Level = _levels;
		}
	}

	#region ボタン系
	/// <summary>
	/// Passes this item to the show callback so the receiver can read BattleLogData; nothing
	/// happens if no callback was given.
	/// </summary>
	public void OnClickShowBattleLog()
	{
		if (this.m_TapShowCallback != null)
			this.m_TapShowCallback(this);
	}

	/// <summary>
	/// Same as the show handler, but for the share callback.
	/// </summary>
	public void OnClickShareBattleLog()
	{
		if (this.m_TapShareCallback != null)
			this.m_TapShareCallback(this);
	}
	#endregion
}
