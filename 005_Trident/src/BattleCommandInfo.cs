/*
 * Shows the details of one battle command: its description, a how-to-use line picked by command
 * id, and an icon loaded on demand. SetMasterData fills the texts at once and starts a coroutine
 * that sets the icon once the sprite atlas arrives. Show and Close switch the panel; the command
 * title follows only when the caller asks for it. Awake hides both the panel and the title.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleCommandInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Content;
	[SerializeField]
	private Image m_CommandIconImage;
	[SerializeField]
	private Text m_CommandDescText;
	[SerializeField]
	private Text m_CommandHowToUseText;
	[SerializeField]
	private GameObject m_CommandTitle;

	/// <summary>
	/// Mirrors the active state of m_Content as last set through SetVisibility, and backs
	/// isShowing.
	/// </summary>
	private bool m_Visibility = false;
	public bool isShowing { get { return m_Visibility; } }

	private void Awake()
	{
		// The title flag is true here, so the title is hidden together with the content at
		// startup.
		SetVisibility( false, true );
	}

	//	マスターデータ設定
	public void SetMasterData( MasterCommand.MasterCommandData mstData )
	{
		// On null input the panel keeps whatever texts and icon it already had.
		if(mstData == null)
		{
			return;
		}
		//	各種情報の設定
		m_CommandDescText.text 	= mstData.description;
		
		// Enum.ToObject accepts any integer, so an id with no named CommandID value still converts
		// and falls through to the default how-to-use text.
		ASBattleMasterData.CommandID commandId = (ASBattleMasterData.CommandID)System.Enum.ToObject( typeof( ASBattleMasterData.CommandID ) , mstData.commandId );
		SetHowToUse( commandId );

		// アイコンの画像
		StartCoroutine( 
			SpriteResource.LoadSprite( SpriteResource.Kind.Command, 
				(ResourceObj obj, UnityUIAtlas atlas) =>
				{
					// The sprite is chosen by command id from the command atlas; this runs later,
					// after SetMasterData has already returned.
					Sprite sprite = atlas.GetSprite( TorokkoUtil.GetCommandSpriteName( commandId, true ) );
					
					m_CommandIconImage.SetSprite(sprite, true);
					
					// The loaded resource is released as soon as the sprite has been assigned.
					obj.Release();
				} )
			);
	}

	private void SetHowToUse(ASBattleMasterData.CommandID cmdId)
	{
		switch(cmdId)
		{
		//	通常攻撃
		case ASBattleMasterData.CommandID.NORMAL_ATTACK:
			m_CommandHowToUseText.text = TextGetter.Get( "Battle_CommandHowToUseText_NormalAttack" );
			break;
		//	防御(白バリア)
		case ASBattleMasterData.CommandID.WHITE_BARRIER:
			m_CommandHowToUseText.text = TextGetter.Get( "Battle_CommandHowToUseText_Shield" );
			break;
		//	シールドブレイク
		case ASBattleMasterData.CommandID.SHIELD_BREAK:
			m_CommandHowToUseText.text = TextGetter.Get( "Battle_CommandHowToUseText_ShieldBreak" );
			break;
		//	その他
		default:
			// Clearing the text stops a how-to-use line from an earlier command staying on screen.
			m_CommandHowToUseText.text = string.Empty;
			break;
		}
	}

	private void SetVisibility( bool visiblity, bool isTitleDisp )
	{
		m_Visibility = visiblity;
		m_Content.SetActive( visiblity );
		// When isTitleDisp is false the title keeps its current state, so a caller can toggle the
		// content without touching the title.
		if(isTitleDisp)
		{
			m_CommandTitle.SetActive( visiblity );
		}
	}

	public void Show( bool isTitleDisp ) { SetVisibility( true, isTitleDisp ); }
	public void Close( bool isTitleDisp ) { SetVisibility( false, isTitleDisp ); }
}
