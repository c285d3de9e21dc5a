/*
 * Renders one row of the guild ranking. Initialize turns the zero-based list index into a 1-based
 * rank and stores the data and callbacks. It then fills the guild icon, name, class kind and guild
 * points, and picks the rank badge. When the row's GuildId equals PlayerManager's GuildId, the row
 * gets the own-guild border pair and background frame. Ranks 1 to 3 show a dedicated icon at
 * native size; higher ranks show a sliced frame with the number as text. Tapping the row or its
 * guild icon passes this row to the tap callback, and GetGuildId reads the guild back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System;

public class GuildRankingListItem : MonoBehaviour, ListView.IListItem
{
	// ランキングの枠色のカラー.
	private const string CONST_BORDER_TOP_COLOR_MY_GUILD = "dot_3EDBFF";
	private const string CONST_BORDER_UNDER_COLOR_MY_GUILD = "dot_5ABCFF";
	private const string CONST_BORDER_TOP_COLOR_OTHER_GUILD = "dot_FFE8C7";
	private const string CONST_BORDER_UNDER_COLOR_OTHER_GUILD = "dot_D8B288";

	// ランキングの枠.
	private const string CONST_FRAME_MY_GUILD = "teamSelect_friend_frame_guild";
	private const string CONST_FRAME_OTHER_GUILD = "list_frame_on";

	// ランキングアイコン.
	private const string CONST_RANKING_ICON_FIRST = "rankingIcon_1st";
	private const string CONST_RANKING_ICON_SECOND = "rankingIcon_2nd";
	private const string CONST_RANKING_ICON_THIRD = "rankingIcon_3rd";
	private const string CONST_RANKING_ICON_OTHER = "rankingIcon_frame";

	/// <summary>ランキングスプライト情報.</summary>
	[SerializeField]
	private AlphaSplitImage m_RankingIcon;

	/// <summary>ギルドアイコン情報.</summary>
	[SerializeField]
	private IconComponent m_GuildIcon;

	/// <summary>ランキングテキスト.</summary>
	[SerializeField]
	private Text m_GuildRanking;

	/// <summary>ギルド名テキスト.</summary>
	[SerializeField]
	private Text m_GuildName;

	/// <summary>ランクテキスト.</summary>
	[SerializeField]
	private Text m_Rank;

	/// <summary>ギルドポイントテキスト.</summary>
	[SerializeField]
	private Text m_GuildPoint;

	/// <summary>
	/// The top border strip. Its sprite switches between the own-guild and other-guild colors.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_BorderTop;

	/// <summary>
	/// The lower border strip, switched the same way as the top one.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_BorderUnder;

	/// <summary>
	/// The row background. It uses the own-guild frame or the plain list frame.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_BG;

	/// <summary>ギルドリストデータ.</summary>
	private GuildListData m_GuildListData;

	/// <summary>タップ遷移コールバック.</summary>
	private Action<object> m_OnTapCallback;

	/// <summary>長押し遷移コールバック.</summary>
	private Action<object> m_OnLongTapCallback;

	/// <summary>リストのインデックス情報.</summary>
	private int m_Index;

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public void Initialize(int _index, GuildListData _rankingListData, Func<string, AlphaSplitAtlas> _getAtlas, Action<object> _onCallback, Action<object> _onLongCallback)
	{
		// 表示ランキングの順位を設定.
		m_Index = _index = _index + 1;

		m_GuildListData = _rankingListData;

		m_OnTapCallback = _onCallback;
		m_OnLongTapCallback = _onLongCallback;

		// The borders are first reset to the other-guild colors. SetParam then sets them again
		// from the guild id comparison.
		m_BorderTop.SetSprite(CONST_BORDER_TOP_COLOR_OTHER_GUILD);
		m_BorderUnder.SetSprite(CONST_BORDER_UNDER_COLOR_OTHER_GUILD);

		SetParam(_getAtlas);
		// SetRankingIcon reads m_Index, which was already turned into the 1-based rank above.
		SetRankingIcon();
	}

    /// <summary>
    /// 表示内容を設定.
    /// </summary>
    private void SetParam(Func<string, AlphaSplitAtlas> _getAtlas)
	{
		// OnTapItem is the icon's tap handler, so tapping the guild icon fires the same row
		// callback as tapping the row.
		m_GuildIcon.Initialize(MasterGuildIcons.GetIconName(m_GuildListData.IconId), MasterGuildIcons.GetAtlasName(), _getAtlas, OnTapItem);

		m_GuildName.text = m_GuildListData.GuildName;

		// クエストランクは現在対応しておらず、クラスを加入しているかしていないかを示しています.
		m_Rank.text = m_GuildListData.ClassKind.ToString();

		// ギルドポイント.
		m_GuildPoint.text = m_GuildListData.Gp.ToString();

		// 自分のギルドと他ギルドの背景を差し替える.
		m_BorderTop.SetSprite(m_GuildListData.GuildId == PlayerManager.Instance.GuildId ? CONST_BORDER_TOP_COLOR_MY_GUILD : CONST_BORDER_TOP_COLOR_OTHER_GUILD);
		// The same own-guild test is repeated for the lower border and the background, so all
		// three change together.
		m_BorderUnder.SetSprite(m_GuildListData.GuildId == PlayerManager.Instance.GuildId ? CONST_BORDER_UNDER_COLOR_MY_GUILD : CONST_BORDER_UNDER_COLOR_OTHER_GUILD);
		m_BG.SetSprite(m_GuildListData.GuildId == PlayerManager.Instance.GuildId ? CONST_FRAME_MY_GUILD : CONST_FRAME_OTHER_GUILD);
	}

	/// <summary>
	/// ギルドランキング表示用アイコンの設定.
	/// </summary>
	private void SetRankingIcon()
	{
		// 1位から３位を表示し、それ以外は順位とフレームを表示.
		m_GuildRanking.text = string.Empty;
		// m_Index is 1-based: list index 0 lands in case 1, and list index 9 falls to default and
		// shows "10". The text is cleared before the switch so ranks 1 to 3 show no number left
		// over from earlier content.
		switch (m_Index)
		{
			// Ranks 1 to 3 use a dedicated icon at its native size, and the rank text is left
			// empty for them.
			case 1:
				m_RankingIcon.SetSprite(CONST_RANKING_ICON_FIRST);

				// 原寸サイズを設定.
				m_RankingIcon.ShowingImage.type = Image.Type.Simple;
				// SetNativeSize, called after switching to Simple, sizes the image rect to the new
				// sprite's own pixel size.
				m_RankingIcon.ShowingImage.SetNativeSize();
				break;
			case 2:
				m_RankingIcon.SetSprite(CONST_RANKING_ICON_SECOND);

				// 原寸サイズを設定.
				m_RankingIcon.ShowingImage.type = Image.Type.Simple;
				m_RankingIcon.ShowingImage.SetNativeSize();
				break;
			case 3:
				m_RankingIcon.SetSprite(CONST_RANKING_ICON_THIRD);

				// 原寸サイズを設定.
				m_RankingIcon.ShowingImage.type = Image.Type.Simple;
				m_RankingIcon.ShowingImage.SetNativeSize();
				break;
			default:
				m_RankingIcon.SetSprite(CONST_RANKING_ICON_OTHER);
				// Only ranks above 3 put their number into the text, over the generic frame
				// sprite.
				m_GuildRanking.text = m_Index.ToString();
				// 画像が途切れないようにフィットするよう修正.
				m_RankingIcon.ShowingImage.type = Image.Type.Sliced;
				break;
		}
	}

	/// <summary>
	/// アイテムのタップに対しての処理.
	/// </summary>
	public void OnTapItem()
	{
		if (m_OnTapCallback != null)
		{
			// The row itself is passed; the receiver reads the guild with GetGuildId.
			m_OnTapCallback(this);
		}
	}

	/// <summary>
	/// ギルドIDを返します.
	/// </summary>
	public ulong GetGuildId()
	{
		return m_GuildListData.GuildId;
	}

}
