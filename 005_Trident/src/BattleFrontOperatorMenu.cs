/*
 * Operator screen of the battle front. Initialize sets localized button labels and keeps a
 * battle-log callback taken from the init object. It also links the operator character to the
 * navigator's popup state and talk list. Most buttons ask the navigator to switch to another
 * battle front sub-menu, while the battle log button calls the stored callback instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleFrontOperatorMenu : BaseBattleFrontSubMenu
{
	public delegate void DelegateShowBattleLog();

	[SerializeField]
	NpcGirlOperator m_Operator;

    [SerializeField]
    Text m_PromotionExamText;

    [SerializeField]
    Text m_BattleCampaignText;

    [SerializeField]
    Text m_GuildCompetitionText;

    [SerializeField]
    Text m_FreeBattleText;

    [SerializeField]
    Text m_BattleLogText;

    [SerializeField]
    TorokkoButton m_btnPromotionExam;

    [SerializeField]
    Text m_textPromotionExamEnable;
		
	private DelegateShowBattleLog m_ShowBattleLogCallback;

	//=========================================================
	protected override void OnAwake()
	{

	}

	protected override void OnStart()
	{

	}

	public override void Initialize( BattleFrontTopMenu _navi, object _obj )
	{
		base.Initialize( _navi, _obj );

		// The caller must pass a DelegateShowBattleLog as _obj, because OnClickBattleLog invokes
		// this field with no null check.
		m_ShowBattleLogCallback = _obj as DelegateShowBattleLog;

		m_BattleCampaignText.text = TextGetter.Get( "BattleFront_BattleCampaign_BC" );
		m_GuildCompetitionText.text = TextGetter.Get( "BattleFront_GuildBattle" );
		m_FreeBattleText.text = TextGetter.Get( "BattleFront_FreeBattle" );
		m_BattleLogText.text = TextGetter.Get( "BattleFront_BattleLog" );

		// The operator gets PopupCheck so it can ask whether the navigator has a popup open, and
		// its comment text comes from the navigator's TalkList.
		m_Operator.Initialize( PopupCheck );
		m_Operator.SetOperatorComment( m_NaviMenu.TalkList, false );

		if( SysInfo.isIpad )
		{
			// On iPad the operator is moved to local Y -235; other devices keep the prefab
			// position.
			m_Operator.transform.SetPosY( -235f );
		}
	}

    //================================
    // ボタンイベント.
    //================================
    public void OnClickPromotionExam()
	{
		m_NaviMenu.ChangeMenu( eBattleFrontMenu.PromotionExam, true );
	}

	public void OnClickBattleCampaign()
	{
		m_NaviMenu.ChangeMenu( eBattleFrontMenu.BattleCampaign, true );
	}

    public void OnClickGuildCompetition()
    {
        m_NaviMenu.ChangeMenu( eBattleFrontMenu.GuildCompetition, true );
    }

    public void OnClickFreeBattle()
	{
		m_NaviMenu.ChangeMenu( eBattleFrontMenu.FreeBattleTop, true );
	}

	public void OnClickBattleLog()
	{
		m_ShowBattleLogCallback();
	}

    //================================
    // プライベート関数.
    //================================
    /// <summary>
    /// ポップアップがあるかチェック
    /// </summary>
    /// <returns><see langword="true"/>ポップアップあり.</returns>
	private bool PopupCheck()
	{
		return m_NaviMenu.IsOpenPopup();
	}

    /// <summary>
    /// 昇格試験ボタンテキスト取得
    /// </summary>
    private string GetPromotionExamText()
    {
        return TextGetter.Get( "BattleFront_PromotionExam_BtnText" );
    }
}
