/*
 * Draws a guild rank icon by building sprite names from a prefix, a rank name and suffixes. The
 * one-argument Initialize sets a single image to the rank sprite, or to the none sprite when the
 * rank is 0 or less. The full Initialize stores its arguments in serialized fields. It then sets
 * scale and position for mini or normal size, the rank sprite, the S-rank overlay, the ranking
 * number and the outline, in that order. If a reference it reaches is null, it returns and skips
 * every later step. Setting Reset to true makes Update replay the full Initialize once with the
 * stored values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// ギルドランクアイコンコンポーネント
/// </summary>
public class GuildRankIconComponent : MonoBehaviour
{
	/// <summary>
	/// ランク無しのスプライト
	/// </summary>
	private const string CONST_RANK_NONE = "guildRank_none";
	
	/// <summary>
	/// 通常ギルドランクプレフィックス
	/// </summary>
	private const string CONST_GUILD_RANK = "guildRank_";

	/// <summary>
	/// 小ギルドランクプレフィックス
	/// </summary>
	private const string CONST_GUILD_RANK_MINI = "gRankMini_";

	/// <summary>
	/// Used in place of the rank name when the kind is outside 1 to 5, which gives
	/// "guildRank_none".
	/// </summary>
	private const string CONST_GUILD_RANK_NONE = "none";

	/// <summary>
	/// Sprite for the S-rank overlay; the mono case uses this name with "_mono" appended as a
	/// literal string.
	/// </summary>
	private const string CONST_GUILD_RANK_S = "guildRank_S_S";

	/// <summary>
	/// モノクロプレフィックス
	/// </summary>
	private const string CONST_MONO = "_mono";

	/// <summary>
	/// 背景プレフィックス
	/// </summary>
	private const string CONST_BG = "_BG";

	/// <summary>
	/// 背景色代わりのプレフィックス
	/// </summary>
	private const string CONST_COLOR_BG = "_colorBG";

	/// <summary>
	/// 通常ランキング表示のY座標
	/// </summary>
	private const float CONST_RANKING_ROOT_NORMAL_POSY = -45f;

	/// <summary>
	/// 小ランキング表示のY座標
	/// </summary>
	private const float CONST_RANKING_ROOT_MINI_POSY = -18f;

	/// <summary>
	/// ギルドランク表示のスケール
	/// </summary>
	private const float CONST_GUILDRANK_MINI_SIZE = 0.4f;
	
	/// <summary>
	/// 小ランキング表示のスケール
	/// </summary>
	private const float CONST_RANKING_ROOT_MINI_SIZE = 0.5f;


	/// <summary>
	/// Target of the one-argument Initialize only; the full overload does not touch it.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_ImgClass;

	/// <summary>
	/// This field and the flags that follow hold the last arguments of the full Initialize so that
	/// Update can replay them.
	/// </summary>
	[SerializeField]
	private int m_ranking;

	[SerializeField]
	private bool m_isMono;

	[SerializeField]
	private bool m_isMini;

	[SerializeField]
	private bool m_isOutLine;

	[SerializeField]
	private bool m_isColorOutLine;

	[SerializeField]
	private GameObject m_Root;

	[SerializeField]
	private AlphaSplitImage m_GuildRankImg;

	[SerializeField]
	private AlphaSplitImage m_S_RankImg;

	[SerializeField]
	private AlphaSplitImage m_OutLine;

	[SerializeField]
	private GameObject m_RankingRoot;

	[SerializeField]
	private Text m_RankingText;

	/// <summary>
	/// Acts as a one-shot trigger: Update clears it and redraws the icon from the stored fields.
	/// </summary>
	public bool Reset;

	/// <summary>
	/// ランク種別
	/// </summary>
	[SerializeField]
	private int m_kind = 1;

	/// <summary>
	/// 種別を取得して、スプライトを切り替える。
	/// </summary>
	public void Initialize(int rankKind)
	{
		m_ImgClass.gameObject.SetActive(true);

		// Kind 0 or below gets the none sprite and returns before any enum name is built.
		if (rankKind <= 0)
		{
			m_ImgClass.SetSprite(CONST_RANK_NONE, false);
			return;
		}

		//ギルドランクが取れた場合、スプライト差し替え
		if (m_ImgClass != null)
		{
			// Concatenating an enum appends its name, or its number if the value has no name.
			m_ImgClass.SetSprite(CONST_GUILD_RANK + (eGuildRankKind)(byte)rankKind, false);
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_isOutLine">ギルドメンバーがほしいのでフラグ増やしました。</param>
	public void Initialize(int _rankKind, int _ranking, bool _isMono = false, bool _isMini = false, bool _isOutLine = false, bool _isColorOutLine = true)
	{
		m_kind = _rankKind;
		m_ranking = _ranking;
		m_isMono = _isMono;
		m_isMini = _isMini;
		m_isOutLine = _isOutLine;
		m_isColorOutLine = _isColorOutLine;
		if (m_Root != null)
		{
			m_Root.SetActive(true);
		}

		if (m_GuildRankImg != null)
		{
			m_GuildRankImg.gameObject.SetActive(true);
			string spriteID = CONST_GUILD_RANK;
			if (_isMini)
			{
				// Mini mode shrinks the rank image to 0.4 and the ranking block to 0.5, and moves
				// the ranking block to y -18 instead of -45.
				m_GuildRankImg.transform.SetScale(CONST_GUILDRANK_MINI_SIZE);
				m_RankingRoot.transform.SetScale(CONST_RANKING_ROOT_MINI_SIZE);
				m_RankingRoot.transform.SetPosY(CONST_RANKING_ROOT_MINI_POSY);
			}
			else
			{
				m_GuildRankImg.transform.SetScale(1.0f);
				m_RankingRoot.transform.SetScale(1.0f);
				m_RankingRoot.transform.SetPosY(CONST_RANKING_ROOT_NORMAL_POSY);
			}
			// Only kinds 1 to 5 get an enum name; for example, kind 7 yields "guildRank_none".
			if (1 <= _rankKind && _rankKind <= 5)
			{
				spriteID += (eGuildRankKind)(byte)_rankKind;
			}
			else
			{
				spriteID += CONST_GUILD_RANK_NONE;
			}
			// The mono suffix is dropped in mini mode, so a mini icon always uses the colour
			// sprite.
			if (_isMono == true && !_isMini)
			{
				spriteID += CONST_MONO;
			}

			m_GuildRankImg.SetSprite(spriteID, true);
		}
		else
		{
			return;
		}

		if (m_S_RankImg != null)
		{
			// The overlay is visible only when the kind's low byte is 1, but its sprite is set in
			// either case.
			m_S_RankImg.gameObject.SetActive((byte)_rankKind == 1);
			if (_isMono == true)
			{
				m_S_RankImg.SetSprite("guildRank_S_S_mono", true);
			}
			else
			{
				m_S_RankImg.SetSprite(CONST_GUILD_RANK_S, true);
			}
		}
		else
		{
			return;
		}

		if(m_RankingRoot != null)
		{
			// A ranking of 0 hides the ranking block and its text.
			m_RankingRoot.gameObject.SetActive(!(_ranking == 0));
		}
		else
		{
			return;
		}

		//ランキングが0以外ならランキング表示
		if (m_RankingText != null)
		{
			m_RankingText.gameObject.SetActive(!(_ranking == 0));
			m_RankingText.text = _ranking.ToString();
		}
		else
		{
			return;
		}

		//RSショップでのギルドランク縁取り表示
		if (m_OutLine != null)
		{
			// The outline is hidden first, so mini or mono icons always end up without it.
			m_OutLine.gameObject.SetActive(false);
			if (_isMini == false && _isMono == false)
			{
				// _isOutLine takes precedence: kind 2 with the default colour outline gives the
				// rank name plus "_colorBG", and with _isOutLine set gives "_BG" instead.
				m_OutLine.gameObject.SetActive(_isOutLine || _isColorOutLine);
				string spriteID = CONST_GUILD_RANK;
				if (1 <= _rankKind && _rankKind <= 5)
				{
					spriteID += (eGuildRankKind)(byte)_rankKind;
				}
				else
				{
					spriteID += CONST_GUILD_RANK_NONE;
				}
				if (_isOutLine)
				{
					spriteID += CONST_BG;
				}
				else if (_isColorOutLine)
				{
					spriteID += CONST_COLOR_BG;
				}
				m_OutLine.SetSprite(spriteID, true);
			}
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Reset is checked every frame, so setting it in the inspector redraws the icon on the next
	/// Update.
	/// </summary>
	void Update()
	{
		if(Reset)
		{
			Reset = false;
			Initialize(m_kind, m_ranking, m_isMono, m_isMini, m_isOutLine, m_isColorOutLine);
		}
	}
}
