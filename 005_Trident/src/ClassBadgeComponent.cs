/*
 * Shows a player's class badge: a class icon, an optional rank-S marker with a ranking number and
 * frame, and optional outline frames. Initialize must run before the color methods, because it
 * records the class icon name, the ranking frame name and the outline names in fields.
 * SetIconNoneSelectColor and SetIconDefaultColor use those fields to restore the normal sprites
 * after SetIconDisableColor has swapped in the "_mono" ones. Each color method changes a sprite
 * only when the displayed sprite name differs. If isNoDisp was set, the badge is hidden and every
 * color method returns at once. Initialize_forList is a separate path that only picks a
 * friend-rank icon by index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// クラスバッジ
/// </summary>
public class ClassBadgeComponent : MonoBehaviour {

	#region const variable

	//ランキングの時のクラス表示位置
	private static readonly Vector2 RANKNONE_CLASS_BADGE_POS = new Vector2( 0f, -5f );

	//通常時のクラス表示位置
	private static readonly Vector2 NORMAL_CLASS_BADGE_POS = Vector2.zero;

	//Sクラスランク入賞時のクラス表示位置
	private static readonly Vector2 RANKS_CLASS_BADGE_POS = new Vector2( 0f, 9f );

	//ランクＳ表示位置(ランキング無)
	private static readonly Vector3 RANKS_S_NO_RAKING = new Vector2( 0f, -5f );
	//ランクＳ表示位置(ランキング有)
	private static readonly Vector3 RANKS_S_RAKING = new Vector2( 0f, 3f );

	//有効ランクのアイコン画像名
	private const string RANKING_CLASS_IMAGE_NAME = "class_ranking_02";
	//無効ランクのアイコン画像名
	private const string RANKING_CLASS_DISABLE_IMAGE_NAME = "class_ranking_02_mono";

	//ランクＳの無効アイコン画像
	private const string RANKS_S_MONO_IMAGE_NAME = "classS_S_mono";
	//ランクＳの通常アイコン画像
	private const string RANKS_S_IMAGE_NAME = "classS_S";

	//ランキング枠の無効アイコン画像
	private const string RANK_BG_MONO_IMAGE_NAME = "classS_ranking_frame_02_mono";

	//友達アイコン
	private readonly string[] FRIEND_ICON_IMAGE_NAME = new string[] {
		"friend_rank00",
		"friend_rank05",
		"friend_rank04",
		"friend_rank03",
		"friend_rank02",
		"friend_rank01",
	};

	#endregion

	#region IMG Variable

	/// <summary>
	/// Shows the ranking number for rank S when the ranking is not zero. For other classes,
	/// Initialize clears it.
	/// </summary>
	[SerializeField]
	private Text m_txtRanking;
	[SerializeField]
	private AlphaSplitImage m_ImgRankingBg;
	/// <summary>
	/// When this is unassigned, Initialize hides the whole badge object and sets no other image.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_ImgClass;
	[SerializeField]
	private AlphaSplitImage m_ImgRankingIcon;
	/// <summary>
	/// Used without a null check whenever m_ImgClass is assigned, in Initialize and in all three
	/// color methods.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_ImgRankS;
	/// <summary>
	/// Optional; every use is null-checked. Its sprite is the class icon name plus an outline
	/// suffix.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_ImgClassOutline;						//クラスアイコン外枠
	/// <summary>
	/// Optional; every use is null-checked.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_ImgRankingBgOutline;					//ランキング枠外枠

	#endregion

	#region InstanceVariable

	private bool m_isInit;

	//クラスなし情報表示を出すか
	private bool m_isNoDisp;

	/// <summary>
	/// アウトライン種類.
	/// </summary>
	private eOutlineType m_OutlineType;

	/// <summary>
	/// 現在セットされているクラスアイコンの名前.
	/// </summary>
	private string m_StrSetImageName = "classNone";

	/// <summary>
	/// 現在セットされているランキング枠用のアウトラインの名前.
	/// </summary>
	private string m_StrSetRankBgOutlineImageName = "classS_ranking_frame_01_bg_normal";

	/// <summary>
	/// 現在セットされているランキング枠の名前.
	/// </summary>
	private string m_StrSetRankBgImageName = "classS_ranking_frame_01";

	#endregion

	/// <summary>
	///  初期化.
	/// </summary>
	void Awake() {
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="classKind">Class kind.</param>
	/// <param name="isNoDisp">Is no disp.</param>
	public void Initialize( uint classKind, uint ranking = 0, bool isNoDisp = false, eOutlineType outlineType = eOutlineType.None, bool isClassSMove = true ) {
		// m_isNoDisp persists after this call, so a hidden badge stays untouched by the later
		// color calls.
		m_isInit = true;
		m_isNoDisp = isNoDisp;

		if ( m_isNoDisp ) {
			gameObject.SetActive( false );
			return;
		}

		gameObject.SetActive( true );
		// Builds the icon name as "class" plus the enum name, so Rank_S gives "classRank_S". An
		// undefined value makes ToString return its number instead.
		string className = ( ( eClassKind )classKind ).ToString();

		if ( m_ImgClass != null ) {
			// クラス表示
			m_StrSetImageName = "class" + className;
			m_ImgClass.SetSprite( m_StrSetImageName, false );

			// ベース画像の外枠
			m_OutlineType = outlineType;
			// ランキング枠の画像
			if( !m_ImgRankingBg.ShowingImage.sprite.name.Equals( RANK_BG_MONO_IMAGE_NAME ) ) {
				m_StrSetRankBgImageName = m_ImgRankingBg.ShowingImage.sprite.name;
			}

			// 外枠のアウトラインをつける
			switch ( m_OutlineType ) {
			// Normal and SmallNormal give the class icon the same "_bg_normal" outline. The Small
			// variants differ only in using the frame_02 ranking-frame outline instead of
			// frame_01. Original and SmallOriginal follow the same pattern with "_bg_original".
			case eOutlineType.Normal:
				{
					string outlineName = m_StrSetImageName + "_bg_normal";

					// クラスアイコンの外枠
					if ( m_ImgClassOutline != null ) {
						m_ImgClassOutline.gameObject.SetActive( true );
						m_ImgClassOutline.SetSprite( outlineName, false );
					}

					// ランキング枠用の外枠
					m_StrSetRankBgOutlineImageName = "classS_ranking_frame_01_bg_normal";
					if ( m_ImgRankingBgOutline != null ) {
						m_ImgRankingBgOutline.gameObject.SetActive( true );
						m_ImgRankingBgOutline.SetSprite( m_StrSetRankBgOutlineImageName, false );
					}
				}
				break;
			case eOutlineType.Original:
				{
					string outlineName = m_StrSetImageName + "_bg_original";

					// クラスアイコンの外枠
					if( m_ImgClassOutline != null ) {
						m_ImgClassOutline.gameObject.SetActive( true );
						m_ImgClassOutline.SetSprite( outlineName, false );
					}

					// ランキング枠用の外枠
					m_StrSetRankBgOutlineImageName = "classS_ranking_frame_01_bg_original";
					if( m_ImgRankingBgOutline != null ) {
						m_ImgRankingBgOutline.gameObject.SetActive( true );
						m_ImgRankingBgOutline.SetSprite( m_StrSetRankBgOutlineImageName, false );
					}
				}
				break;
			case eOutlineType.SmallNormal:
				{
					string outlineName = m_StrSetImageName + "_bg_normal";

					// クラスアイコンの外枠
					if( m_ImgClassOutline != null ) {
						m_ImgClassOutline.gameObject.SetActive( true );
						m_ImgClassOutline.SetSprite( outlineName, false );
					}

					// ランキング枠用の外枠
					m_StrSetRankBgOutlineImageName = "classS_ranking_frame_02_bg_normal";
					if( m_ImgRankingBgOutline != null ) {
						m_ImgRankingBgOutline.gameObject.SetActive( true );
						m_ImgRankingBgOutline.SetSprite( m_StrSetRankBgOutlineImageName, false );
					}
				}
				break;
			case eOutlineType.SmallOriginal:
				{
					string outlineName = m_StrSetImageName + "_bg_original";

					// クラスアイコンの外枠
					if( m_ImgClassOutline != null ) {
						m_ImgClassOutline.gameObject.SetActive( true );
						m_ImgClassOutline.SetSprite( outlineName, false );
					}

					// ランキング枠用の外枠
					m_StrSetRankBgOutlineImageName = "classS_ranking_frame_02_bg_original";
					if( m_ImgRankingBgOutline != null ) {
						m_ImgRankingBgOutline.gameObject.SetActive( true );
						m_ImgRankingBgOutline.SetSprite( m_StrSetRankBgOutlineImageName, false );
					}
				}
				break;
			// None, or any other value, hides both outlines. m_StrSetRankBgOutlineImageName keeps
			// whatever value it held before.
			default:
				{
					// クラスアイコンの外枠
					if( m_ImgClassOutline != null ) {
						m_ImgClassOutline.gameObject.SetActive( false );
					}

					//ランキング枠用の外枠
					if( m_ImgRankingBgOutline != null ) {
						m_ImgRankingBgOutline.gameObject.SetActive( false );
					}
				}
				break;
			}

			// クラスSのランク
			if ( classKind == ( uint )eClassKind.Rank_S ) {
				m_ImgRankS.gameObject.SetActive( true );
				Vector2 classBadgeEditPos = RANKS_CLASS_BADGE_POS;
				if( !isClassSMove ) {
					classBadgeEditPos = NORMAL_CLASS_BADGE_POS;
				}
				m_ImgClass.GetRectTransform().anchoredPosition = classBadgeEditPos;
				// クラスアイコンのOutline用の画像
				if( m_ImgClassOutline != null ) {
					m_ImgClassOutline.GetRectTransform().anchoredPosition = classBadgeEditPos;
				}

				// ランキング入賞している場合
				if ( ranking != 0 ) {
					m_ImgRankS.GetRectTransform().anchoredPosition = RANKS_S_RAKING;
					m_ImgRankingBg.gameObject.SetActive( true );
					m_txtRanking.text = ranking.ToString();
				}
				// ランキング入賞していない場合．
				else {
					m_ImgRankS.GetRectTransform().anchoredPosition = RANKS_S_NO_RAKING;
					m_ImgRankingBg.gameObject.SetActive( false );
					// ランキング枠外枠初期化
					if( m_ImgRankingBgOutline != null ) {
						m_ImgRankingBgOutline.gameObject.SetActive( false );
					}
				}
			}
			// その他クラス
			else {
				// Non-S classes hide the S marker and the ranking frame and reset the icon to its
				// normal position, which undoes any earlier rank-S layout.
				m_ImgRankS.gameObject.SetActive( false );
				m_ImgClass.GetRectTransform().anchoredPosition = NORMAL_CLASS_BADGE_POS;
				// クラスアイコンのOutline用の画像
				if( m_ImgClassOutline != null ) {
					m_ImgClassOutline.GetRectTransform().anchoredPosition = NORMAL_CLASS_BADGE_POS;
				}

				m_ImgRankingBg.gameObject.SetActive( false );
				m_txtRanking.text = string.Empty;
				
				// ランキング枠外枠初期化
				if( m_ImgRankingBgOutline != null ) {
					m_ImgRankingBgOutline.gameObject.SetActive( false );
				}
			}
		}
		else {
			gameObject.SetActive( false );
		}

	}

	/// <summary>
	/// グレー.
	/// </summary>
	public void SetIconNoneSelectColor() {
		// Gray tint on the normal, non-mono sprites with a dark yellow ranking text, as opposed to
		// the disabled look.
		if ( m_isNoDisp ) {
			return;
		}

		if( m_txtRanking != null ) {
			m_txtRanking.color = UtilColor.BadgeDarkYellowFont;
		}

		// クラスアイコン
		if ( m_ImgClass != null ) {
			m_ImgClass.ShowingImage.color = UtilColor.GrayAlpha255;
			// After SetIconDisableColor the icon shows the "_mono" sprite, so this restores the
			// name Initialize recorded.
			if( !m_ImgClass.ShowingImage.sprite.name.Equals( m_StrSetImageName ) ) {
				m_ImgClass.SetSprite( m_StrSetImageName, false );
			}

			// クラスS
			m_ImgRankS.ShowingImage.color = UtilColor.GrayAlpha255;
			// The S marker is handled inside the m_ImgClass check and is updated even when it is
			// hidden.
			if( !m_ImgRankS.ShowingImage.sprite.name.Equals( RANKS_S_IMAGE_NAME ) ) {
				m_ImgRankS.SetSprite( RANKS_S_IMAGE_NAME, false );
			}
		}

		// ランキングのクラスアイコン
		if ( m_ImgRankingIcon != null ) {
			m_ImgRankingIcon.ShowingImage.color = UtilColor.GrayAlpha255;
			if( !m_ImgRankingIcon.ShowingImage.sprite.name.Equals( RANKING_CLASS_IMAGE_NAME ) ) {
				m_ImgRankingIcon.SetSprite( RANKING_CLASS_IMAGE_NAME, false );
			}
		}

		//ランキングの背景
		if ( m_ImgRankingBg != null ) {
			m_ImgRankingBg.ShowingImage.color = UtilColor.GrayAlpha255;
			if( !m_ImgRankingBg.ShowingImage.sprite.name.Equals( m_StrSetRankBgImageName ) ) {
				m_ImgRankingBg.SetSprite( m_StrSetRankBgImageName, false );
			}
		}

		// クラスのアウトラインの画像
		if ( m_ImgClassOutline != null && m_OutlineType != eOutlineType.None ) {
			m_ImgClassOutline.gameObject.SetActive( true );
			m_ImgClassOutline.ShowingImage.color = UtilColor.GrayAlpha255;
		}

		// ランキングの背景のアウトラインの画像
		if ( m_ImgRankingBgOutline != null && m_OutlineType != eOutlineType.None ) {
			m_ImgRankingBgOutline.ShowingImage.color = UtilColor.GrayAlpha255;
			if( !m_ImgRankingBgOutline.ShowingImage.sprite.name.Equals( m_StrSetRankBgOutlineImageName ) ) {
				m_ImgRankingBgOutline.SetSprite( m_StrSetRankBgOutlineImageName, false );
			}
		}
	}

	/// <summary>
	/// ディセーブルカラー.
	/// </summary>
	public void SetIconDisableColor() {
		// The disabled look swaps to the mono sprites at white color instead of tinting the normal
		// sprites gray.
		if ( m_isNoDisp ) {
			return;
		}

		if( m_txtRanking != null ) {
			m_txtRanking.color = UtilColor.FontGray;
		}

		// クラスアイコン
		if ( m_ImgClass != null ) {
			m_ImgClass.ShowingImage.color = UtilColor.White;
			// For example, "classRank_S" becomes "classRank_S_mono".
			string setImageName = m_StrSetImageName + "_mono";
			if( !m_ImgClass.ShowingImage.sprite.name.Equals( setImageName ) ) {
				m_ImgClass.SetSprite( setImageName, false );
			}

			// クラスS
			m_ImgRankS.ShowingImage.color = UtilColor.White;
			if( !m_ImgRankS.ShowingImage.sprite.name.Equals( RANKS_S_MONO_IMAGE_NAME ) ) {
				m_ImgRankS.SetSprite( RANKS_S_MONO_IMAGE_NAME, false );
			}
		}

		// ランキングのクラスアイコン
		if ( m_ImgRankingIcon != null ) {
			m_ImgRankingIcon.ShowingImage.color = UtilColor.White;
			if( !m_ImgRankingIcon.ShowingImage.sprite.name.Equals( RANKING_CLASS_DISABLE_IMAGE_NAME ) ) {
				m_ImgRankingIcon.SetSprite( RANKING_CLASS_DISABLE_IMAGE_NAME, false );
			}
		}

		//ランキングの背景
		if ( m_ImgRankingBg != null ) {
			m_ImgRankingBg.ShowingImage.color = UtilColor.White;
			// The frame is forced to the mono sprite. The check in Initialize keeps this name from
			// being recorded as the frame to restore.
			if( !m_ImgRankingBg.ShowingImage.sprite.name.Equals( RANK_BG_MONO_IMAGE_NAME ) ) {
				m_ImgRankingBg.SetSprite( RANK_BG_MONO_IMAGE_NAME, false );
			}
		}

		// クラスのアウトラインの画像
		if ( m_ImgClassOutline != null ) {
			// In disabled mode the class outline is hidden entirely, and it is not recolored.
			m_ImgClassOutline.gameObject.SetActive( false );
		}

		// ランキングの背景のアウトラインの画像
		if ( m_ImgRankingBgOutline != null ) {
			m_ImgRankingBgOutline.ShowingImage.color = UtilColor.White;
			// ランキングのランク枠は特別設定となるため，そこのみ変更する．
			if( (m_OutlineType == eOutlineType.SmallNormal) || (m_OutlineType == eOutlineType.SmallOriginal) ) {
				string setImageName = "classS_ranking_frame_02_bg_mono";
				if( !m_ImgRankingBgOutline.ShowingImage.sprite.name.Equals( setImageName ) ) {
					m_ImgRankingBgOutline.SetSprite( setImageName, false );
				}
			}
		}
	}

	/// <summary>
	/// デフォルトカラー.
	/// </summary>
	public void SetIconDefaultColor( ) {
		// Normal sprites at white with a yellow ranking text; this undoes either of the other two
		// color modes.
		if ( m_isNoDisp ) {
			return;
		}

		if( m_txtRanking != null ) {
			m_txtRanking.color = UtilColor.BadgeYellowFont;
		}

		// クラスアイコン
		if ( m_ImgClass != null ) {
			m_ImgClass.ShowingImage.color = UtilColor.White;
			if( !m_ImgClass.ShowingImage.sprite.name.Equals( m_StrSetImageName ) ) {
				m_ImgClass.SetSprite( m_StrSetImageName, false );
			}

			// クラスS
			m_ImgRankS.ShowingImage.color = UtilColor.White;
			if( !m_ImgRankS.ShowingImage.sprite.name.Equals( RANKS_S_IMAGE_NAME ) ) {
				m_ImgRankS.SetSprite( RANKS_S_IMAGE_NAME, false );
			}
		}

		// ランキングのクラスアイコン
		if ( m_ImgRankingIcon != null ) {
			m_ImgRankingIcon.ShowingImage.color = UtilColor.White;
			if( !m_ImgRankingIcon.ShowingImage.sprite.name.Equals( RANKING_CLASS_IMAGE_NAME ) ) {
				m_ImgRankingIcon.SetSprite( RANKING_CLASS_IMAGE_NAME, false );
			}
		}

		//ランキングの背景
		if ( m_ImgRankingBg != null ) {
			m_ImgRankingBg.ShowingImage.color = UtilColor.White;
			if( !m_ImgRankingBg.ShowingImage.sprite.name.Equals( m_StrSetRankBgImageName ) ) {
				m_ImgRankingBg.SetSprite( m_StrSetRankBgImageName, false );
			}
		}

		// クラスのアウトラインの画像
		if ( m_ImgClassOutline != null && m_OutlineType != eOutlineType.None ) {
			m_ImgClassOutline.gameObject.SetActive( true );
			m_ImgClassOutline.ShowingImage.color = UtilColor.White;
		}

		// ランキングの背景のアウトラインの画像
		if ( m_ImgRankingBgOutline != null && m_OutlineType != eOutlineType.None ) {
			m_ImgRankingBgOutline.ShowingImage.color = UtilColor.White;
			if( !m_ImgRankingBgOutline.ShowingImage.sprite.name.Equals( m_StrSetRankBgOutlineImageName ) ) {
				m_ImgRankingBgOutline.SetSprite( m_StrSetRankBgOutlineImageName, false );
			}
		}
	}

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="classKind">Class kind.</param>
    /// <param name="isNoDisp">Is no disp.</param>
    public void Initialize_forList(uint classKind, uint ranking = 0, bool isNoDisp = false, eOutlineType outlineType = eOutlineType.None, bool isClassSMove = true)
    {
        // Relies on Unity's implicit object-to-bool check. classKind directly indexes the six
        // friend icon names, so any value above 5 throws IndexOutOfRangeException. Index 0 maps to
        // rank00, and 1 to 5 map to rank05 down to rank01. All other parameters are ignored, and
        // m_isNoDisp and the recorded names are left unchanged.
        if( m_ImgClass )
        {
            m_ImgClass.SetSprite( FRIEND_ICON_IMAGE_NAME[ classKind ], false );
        }
    } 

	//外枠の種類
	public enum eOutlineType {
		/// <summary>
		/// With None, SetIconNoneSelectColor and SetIconDefaultColor leave both outlines as they
		/// are instead of showing and recoloring them.
		/// </summary>
		None,				//外枠なし
		Normal,				//通常外枠
		Original,			//オリジナル外枠(通常よりも一回り大きい)
		SmallNormal,		//小さい通常外枠(ランキング用)
		SmallOriginal,		//小さいオリジナル外枠(ランキング用)
	}
}
