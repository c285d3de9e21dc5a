/*
 * Shows the player's battle campaign history: the best badge, badges for the last three campaigns,
 * the highest-class badge, and per-class counts. Initialize hides the history panel and shows a
 * loading indicator, then requests the history from the server. On success the response is stored
 * in m_RecordData and SetParam fills every badge and text from it. SetParam then scales the panel
 * to the canvas width and finally makes the panel visible. On failure the tap guard is closed and
 * an error alert opens, while the indicator stays on and the panel stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class BattleCampaignPreResultMenu : BaseBattleFrontSubMenu
{
	#region CONST

	private const int CONST_DEFAULT_TEXT_SIZE_S = 24;
	private const int CONST_DEFAULT_TEXT_SIZE_M = 28;
	private const int CONST_DEFAULT_TEXT_SIZE_L = 32;

	private static readonly Color CONST_RANK_COLOR_S = new Color( 0.98f, 0.89f, 0.37f );
	private static readonly Color CONST_RANK_COLOR_A = new Color( 0.87f, 0.83f, 0.83f );
	private static readonly Color CONST_RANK_COLOR_B = new Color( 0.88f, 0.52f, 0.27f );
	private static readonly Color CONST_RANK_COLOR_OTHER = new Color( 1.0f, 0.9f, 0.78f );

	private const float CONST_DELTASIZE_X = 886f;

	/// <summary>
	/// Y offsets applied to a badge's anchored position when its class is not 1. Best, recent and
	/// max badges each use their own value, and x is left unchanged.
	/// </summary>
	private const float NOT_SRANK_BEST_RECT_Y = -10.0f;
    private const float NOT_SRANK_RECENTLY_RECT_Y = -18.5f;
    private const float NOT_SRANK_MAX_RECT_Y = -15.0f;
	#endregion	//CONST

	#region Serialize

	[SerializeField]
	private ClassBadgeComponent m_BadgeComponent;

	[SerializeField]
	private ClassBadgeComponent m_MaxClassBadge;

	[SerializeField]
	private ClassBadgeComponent m_FirstClassBadge;

	[SerializeField]
	private ClassBadgeComponent m_SecondClassBadge;

	[SerializeField]
	private ClassBadgeComponent m_ThirdClassBadge;

	[SerializeField]
	private Text m_txtFirstNoneData;

	[SerializeField]
	private Text m_txtSecondNoneData;

	[SerializeField]
	private Text m_txtThirdNoneData;

	[SerializeField]
	private Text m_txtFirstMode;
	
	[SerializeField]
	private Text m_txtSecondMode;
	
	[SerializeField]
	private Text m_txtThirdMode;

	[SerializeField]
	private Text m_TopCountText;
	
	[SerializeField]
	private Text m_txtSRankCount;
	
	[SerializeField]
	private Text m_txtARankCount;
	
	[SerializeField]
	private Text m_txtBRankCount;

	[SerializeField]
	private GameObject m_objPreInfo;

	[SerializeField]
	private Text m_txtInfo;

	[SerializeField]
	private Text m_txtPreInfoNone;

	[SerializeField]
	private AlphaSplitImage[] m_BattleResultImageBG;

	[SerializeField]
    private GameObject  m_Indicator;

	#endregion	//Serialize

	#region var

	private BattleCampaignResultData m_ResultData			            = null;
    private BattleRecordData m_RecordData                               = null;

	#endregion	//var

	#region base method

	public override int HelpId
	{
		get{
			return 10351;
		}
	}
    
	/// <summary>
	/// Runs in this order: hide the panel and the three "no data" labels, show the indicator, then
	/// start the request. The labels must be hidden here because SetParam only turns labels on and
	/// never hides them.
	/// </summary>
	public override void Initialize( BattleFrontTopMenu _navi, object _obj )
	{
        m_objPreInfo.SetActive( false );
        m_txtFirstNoneData.gameObject.SetActive( false );
		m_txtSecondNoneData.gameObject.SetActive( false );
		m_txtThirdNoneData.gameObject.SetActive( false );
		m_Indicator.SetActive( true );

		// A plain cast, so a payload of another type leaves m_ResultData null without throwing.
		m_ResultData = _obj as BattleCampaignResultData;

		BattleCampignHistoryApi();
    }

	#endregion	//base method

    #region API
	private void BattleCampignHistoryApi()
	{
		// The tap guard opened here is closed by whichever callback runs, success or error.
		MenuManager.OpenTapGuard( 0, false );
		NetworkAPI_BattleCampignHistory api = new NetworkAPI_BattleCampignHistory();
		api.Run( this.OnBattleCampignHistorySuccessCallback, this.OnBattleCampignHistoryErrorCallback );
	}
	
	private void OnBattleCampignHistorySuccessCallback( NetworkAPI_BaseType<BattleRecordData> api )
	{
        MenuManager.CloseTapGuard();
        m_Indicator.SetActive( false );
        // SetParam reads only this field, so it must be set before that call.
        m_RecordData = api.Response;
		SetParam();
    }
	
	private void OnBattleCampignHistoryErrorCallback( NetworkAPI_BaseType<BattleRecordData> _api )
	{
        MenuManager.CloseTapGuard();

        // The first handler only dismisses the alert. The second runs when the dialog closes and
        // moves to the popup's left-button URL only when the popup data exists and the URL is
        // non-empty.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert( _api, ( AlertDialog alert, AlertDialog.eButton which ) =>
        {
            alert.Dismiss();
        }, delegate ( Dialog d )
        {
            PopupData popup_data = _api.GetPopupData();
            if ( popup_data != null && !string.IsNullOrEmpty( popup_data.leftBtnUrl ) )
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( popup_data.leftBtnUrl );
            }
        } );
    }
    #endregion API
    
	#region コールバック
	/// <summary>
	/// Called only from the success callback after m_RecordData is stored. It expects the response
	/// to carry a HistoryData.
	/// </summary>
	private void SetParam()
    {
		HistoryData historyData	= m_RecordData.HistoryData;

		//初期化
		m_BadgeComponent.Initialize( m_RecordData.BadgeClass, m_RecordData.BadgeRanking, m_RecordData.BadgeClass == 0 ? true : false );
        if ( m_RecordData.BadgeClass != 1 ) //Sランク以外は位置を微調整
        {
            Vector2 badgePos = m_BadgeComponent.GetRectTransform().anchoredPosition;
            badgePos.y = NOT_SRANK_BEST_RECT_Y;
            m_BadgeComponent.GetRectTransform().anchoredPosition = badgePos;
        }

        m_FirstClassBadge.Initialize( historyData.FirstClass,historyData.FirstRanking, historyData.FirstClass == 0 ? true : false );
        if ( historyData.FirstClass != 1 ) //Sランク以外は位置を微調整
        {
            Vector2 badgePos = m_FirstClassBadge.GetRectTransform().anchoredPosition;
            badgePos.y = NOT_SRANK_RECENTLY_RECT_Y;
            m_FirstClassBadge.GetRectTransform().anchoredPosition = badgePos;
        }

        m_SecondClassBadge.Initialize( historyData.SecondClass,historyData.SecondRanking, historyData.SecondClass == 0 ? true : false );
        if ( historyData.SecondClass != 1 ) //Sランク以外は位置を微調整
        {
            Vector2 badgePos = m_SecondClassBadge.GetRectTransform().anchoredPosition;
            badgePos.y = NOT_SRANK_RECENTLY_RECT_Y;
            m_SecondClassBadge.GetRectTransform().anchoredPosition = badgePos;
        }

        m_ThirdClassBadge.Initialize( historyData.ThirdClass, historyData.ThirdRanking, historyData.ThirdClass == 0 ? true : false );
        if ( historyData.ThirdClass != 1 ) //Sランク以外は位置を微調整
        {
            Vector2 badgePos = m_ThirdClassBadge.GetRectTransform().anchoredPosition;
            badgePos.y = NOT_SRANK_RECENTLY_RECT_Y;
            m_ThirdClassBadge.GetRectTransform().anchoredPosition = badgePos;
        }

        // A slot whose class is 0 shows a label instead. ExistFlag true selects the
        // "Not_Participating" text and false selects "Not_Held".
        if( historyData.FirstClass == 0 )
        {
            if( historyData.FirstExistFlag )
            {
                m_txtFirstNoneData.text = TextGetter.Get( "BattleCampaign_PreInfo_Not_Participating" );
            }
            else
            {
                m_txtFirstNoneData.text = TextGetter.Get( "BattleCampaign_PreInfo_Not_Held" );
            }
            m_txtFirstNoneData.gameObject.SetActive( true );
        }
        if( historyData.SecondClass == 0 )
        {
            if( historyData.SecondExistFlag )
            {
                m_txtSecondNoneData.text = TextGetter.Get( "BattleCampaign_PreInfo_Not_Participating" );
            }
            else
            {
                m_txtSecondNoneData.text = TextGetter.Get( "BattleCampaign_PreInfo_Not_Held" );
            }
            m_txtSecondNoneData.gameObject.SetActive( true );
        }
        if( historyData.ThirdClass == 0 )
        {
            if( historyData.ThirdExistFlag )
            {
                m_txtThirdNoneData.text = TextGetter.Get( "BattleCampaign_PreInfo_Not_Participating" );
            }
            else
            {
                m_txtThirdNoneData.text = TextGetter.Get( "BattleCampaign_PreInfo_Not_Held" );
            }
            m_txtThirdNoneData.gameObject.SetActive( true );
        }

        // Mode names are set even for slots that show a "no data" label.
        m_txtFirstMode.text		= historyData.FirstName;
		m_txtSecondMode.text	= historyData.SecondName;
		m_txtThirdMode.text		= historyData.ThirdName;
        
        m_MaxClassBadge.Initialize( historyData.MaxClass,historyData.MaxRanking, historyData.MaxClass == 0 ? true : false );
        if ( historyData.MaxClass != 1 ) //Sランク以外は位置を微調整
        {
            Vector2 badgePos = m_MaxClassBadge.GetRectTransform().anchoredPosition;
            badgePos.y = NOT_SRANK_MAX_RECT_Y;
            m_MaxClassBadge.GetRectTransform().anchoredPosition = badgePos;
        }

		m_txtInfo.text				= historyData.MaxName;

		// Numeric counts are shown as plain ToString output, with no formatting or separators.
		m_TopCountText.text			= historyData.Top100Count.ToString();
        m_txtSRankCount.text		= historyData.SClassCount.ToString();
		m_txtARankCount.text		= historyData.AClassCount.ToString();
		m_txtBRankCount.text		= historyData.BClassCount.ToString();

		// Scaling runs before the panel is activated, so the panel never appears at its unscaled
		// size.
		ResolutionChange();

		m_txtPreInfoNone.gameObject.SetActive( false );
        m_objPreInfo.SetActive( true );
	}

	/// <summary>
	/// Shrinks the panel to fit narrow canvases but never enlarges it. A canvas 720 wide gives 720
	/// / 886 ≈ 0.81. A canvas 1000 wide gives about 1.13, which is clamped to 1. There is no lower
	/// bound, so a zero-width rect gives scale 0.
	/// </summary>
	private void ResolutionChange()
    {
        RectTransform menu = m_objPreInfo.GetRectTransform();
        RectTransform canvasRt = GetRectTransform();
       
        float scale = canvasRt.rect.size.x / CONST_DELTASIZE_X;

        if( scale > 1.0f )
        {
            scale = 1.0f;
        }

        menu.localScale = new Vector3( scale, scale, 1.0f );
    }

    /// <summary>
    /// Maps rank 1, 2 and 3 to the S, A and B colours. Any other value, including 0, gets the
    /// fallback colour.
    /// </summary>
    public void SetColor( Text _text, uint _rank )
    {
        switch( _rank )
        {
            case 1:
                _text.color = CONST_RANK_COLOR_S;
                break;
                
			case 2:
				_text.color = CONST_RANK_COLOR_A;
				break;
				
			case 3:
				_text.color = CONST_RANK_COLOR_B;
				break;
                
			default:
				_text.color = CONST_RANK_COLOR_OTHER;
				break;
        }
    }
	#endregion	//コールバック

}
