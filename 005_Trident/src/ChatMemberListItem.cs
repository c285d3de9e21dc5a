/*
 * One member cell. Initialize stores the user data, tab, callbacks, atlas getter and selected
 * flag, then SetParam writes the name and level and SelectSetParam draws the rest. SelectSetParam
 * picks one of three looks. If IsActiveEntryFlag is true and isEntry is false, the cell is
 * selectable and is lit or greyed by the flag. If both are true, the cell is locked and shows the
 * already-joined text and the tap guard. If IsActiveEntryFlag is false, the cell uses a plain look
 * with the member kind's frame, no selection mark and no shift. A tap notifies the owner, flips
 * the flag and redraws the cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChatMemberListItem : MonoBehaviour {

	//選択状態の場合にStateをずらす量
	private const float	SELECT_INVAITE_ITEM_POS_X= 40.0f;

	//選択状態でのフレーム
	private static readonly string	FRAME_NAME_ON	= "teamSelect_friend_frame";
	//非選択状態でのフレーム
	private static readonly string	FRAME_NAME_OFF = "teamSelect_friend_frame_off";

	//プレイヤーレベルアイコン
	private static readonly string	PLAYER_LEVEL_ICON_ON = "pLevel_line";
	/// <summary>
	/// Used only by the locked look; the other two looks set PLAYER_LEVEL_ICON_ON.
	/// </summary>
	private static readonly string	PLAYER_LEVEL_ICON_OFF = "pLevel_line_mono";

	//アイコンのキャラの色（塗りつぶし）
	private static readonly string	FRAME_COLOR_ON_BG		= "dot_441922";
	//アイコンのキャラの色（塗りつぶし）
	private static readonly string	FRAME_COLOR_OFF_BG		= "dot_3A2B29";

	//キャラクターアイコン
	[SerializeField]
	private IconComponent		m_UserIcon;
	//クラスバッチ
	[SerializeField]
	private ClassBadgeComponent	m_ClassBadge;
	//キャラクター名前
	[SerializeField]
	private Text				m_UserName;
	//キャラクター名前の枠外側文字線
	[SerializeField]
	private CircleOutline		m_UserNameOutline;
	//アイテムの枠（フレーム）
	[SerializeField]
	private UnityUI.AlphaSplitImage		m_ItemBg;
	//アイテムのアイコンの枠
	[SerializeField]
	private UnityUI.AlphaSplitImage	m_ItemIconBg;
	//選択状態
	[SerializeField]
	private UnityEngine.UI.Image	m_BtnOn;
	//メンバーステータス
	[SerializeField]
	private GameObject			m_OnOffRoot;
	//アイテムボタン
	[SerializeField]
	private Button				m_ItemBtn;
	/// <summary>
	/// Shown only in the locked look, with the localized already-joined text, and hidden in the
	/// selectable look. The plain look leaves it as it was.
	/// </summary>
	[SerializeField]
	private Text				m_TxtNoneSend;
	//プレイヤーレベル
	[SerializeField]
	private Text				m_TxtPlayerLv;
	//プレイヤーレベルの外線
	[SerializeField]
	private CircleOutline		m_TxtPlayerLvOutline;
	//プレイヤーレベルのアイコン
	[SerializeField]
	private UnityUI.AlphaSplitImage	m_ImgPlayerLvIcon;
	//色変更オブジェクト
	[SerializeField]
	private Image[]				m_ColorChangeObjects;
	//色変更（どちらも白用）オブジェクト（選択状態の場合は白になるオブジェクト）
	[SerializeField]
	private Image[]				m_ColorNoneSelectObjects;
	//選択した時にずらすRect
	[SerializeField]
	private	RectTransform		m_RectAnimationRoot;
	//タップガードオブジェクト（冒険中）
	[SerializeField]
	private GameObject			m_ObjTapGurad;	

	/// <summary>
	/// SelectSetParam writes to index 0 (top) and index 1 (bottom) in every look. The array set in
	/// the Inspector therefore needs at least two entries; with the empty default, the indexing
	/// throws IndexOutOfRangeException.
	/// </summary>
	[SerializeField]
	private UnityUI.AlphaSplitImage[]	m_BackgroundArray = new UnityUI.AlphaSplitImage[0];		// 背景けいオブジェクト

	//InitData
	private ChatUserData				m_ChatUserData;			//チャットユーザーデータ
	private eMemberKind					m_tabKind;				//タブの状態
	private Action<object>				m_OnItemTapCallback;	//ボタンが押された時のコールバック
	private Action<object>				m_OnItemLongTapCallback;	//ボタンが長押しされた時のコールバック
	/// <summary>
	/// Whether the cell is drawn as selected; it flips on every tap.
	/// </summary>
	private bool						m_isSelectFlag = false;	//選択フラグ
	private Func<string, UnityUI.AlphaSplitAtlas>	m_GetAtlas;		// アトラスの取得

	public ChatUserData		ChatUserData{ get{ return m_ChatUserData; } }

	/********************************
	* 初期化
	********************************/
	public void Initialize(int _index, ChatUserData _chatUserData, eMemberKind _tabKind, Action<object> m_onItemTapCallback, Action<object> _onItemLongTapCallback, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, bool _isSelectFlag=false)
	{
		//InitData
		m_ChatUserData	= _chatUserData;
		m_tabKind = _tabKind;
		m_OnItemTapCallback = m_onItemTapCallback;
		m_OnItemLongTapCallback = _onItemLongTapCallback;

		// Defaults to false, so callers that have no selection map get cells drawn as unselected.
		m_isSelectFlag		= _isSelectFlag;
		m_GetAtlas			= _getAtlas;

		//パラメータ設定
		SetParam();

	}

	/********************************
	* パラメータ設定
	********************************/
	private void SetParam()
	{
		// The name and level are written only here; a tap redraws the cell through SelectSetParam
		// alone.
		m_UserName.text = m_ChatUserData.userName;
		m_TxtPlayerLv.text = m_ChatUserData.level.ToString();

		//セレクト時のパラメータ設定
		SelectSetParam();
	}

	//更新
	private void SelectSetParam()
	{
		//冒険中以外の場合
		if(m_ChatUserData.IsActiveEntryFlag()){
			//冒険中でない場合
			if(!m_ChatUserData.isEntry)
			{
				// Only this look passes OnItemTapCallback to the icon, so tapping the icon also
				// toggles selection. The other two looks use an overload that takes no callback.
				m_UserIcon.Initialize(MasterUserIcons.GetIconName(m_ChatUserData.iconId), MasterUserIcons.GetAtlasName(), m_GetAtlas, OnItemTapCallback);
				if(m_ClassBadge != null)
				{
					m_ClassBadge.Initialize(m_ChatUserData.badgeClass, m_ChatUserData.badgeRanking, false);
				}

				m_ItemBg.SetSprite(FRAME_NAME_ON, false);
				m_TxtNoneSend.gameObject.SetActive(false);
				m_ItemIconBg.SetSprite(FRAME_COLOR_ON_BG, false );
				m_OnOffRoot.SetActive(true);
				// The selection mark follows the flag here; the other two looks hide it.
				m_BtnOn.gameObject.SetActive(m_isSelectFlag);
				m_RectAnimationRoot.SetPosX(SELECT_INVAITE_ITEM_POS_X);
				m_ObjTapGurad.gameObject.SetActive(false);

				//色変更アイテムをデフォルト色に戻す
				for(int i=0; i<m_ColorChangeObjects.Length; ++i)
				{
					// Cells are reinitialized with other users when the list updates, so the greys
					// left by an earlier locked look are reset to white here.
					m_ColorChangeObjects[i].color = UtilColor.White;
				}
				
				Color	_color;
				Color	_textColor;
				Color	_OutlineColor;
				// Selected: icon and badge in their default colours, normal font colours, and the
				// none-select objects white. Unselected: icon disabled, badge in its none-select
				// colour, grey text and outlines, and those objects GrayAlpha255.
				if(m_isSelectFlag)
				{
					//アイコンの色の初期化
					m_UserIcon.SetIconDefaultColor();
					_color			= UtilColor.White;
					_textColor		= UtilColor.FontTextColor;
					_OutlineColor	= UtilColor.FontOutLine;

					//アイコンの色を初期化
					m_ClassBadge.SetIconDefaultColor();
				}
				else
				{
					//アイコンの色の初期化
					m_UserIcon.SetIconDisableColor();
					_color = UtilColor.GrayAlpha255;
					_textColor = UtilColor.FontGrayTextColor;
					_OutlineColor = UtilColor.FontDisableOutLine;

					//クラスバッチ
					m_ClassBadge.SetIconNoneSelectColor();
				}

				//テキストの文字色を変更する
				m_UserName.color = _textColor;
				m_UserNameOutline.EffectColor = _OutlineColor;
				m_TxtPlayerLv.color = _textColor;
				m_TxtPlayerLvOutline.EffectColor = _OutlineColor;

				//アイコンのレベルのアイコン
				m_ImgPlayerLvIcon.SetSprite(PLAYER_LEVEL_ICON_ON, false );


				//変更色オブジェクトの色を設定
				for(int i=0; i<m_ColorNoneSelectObjects.Length; ++i)
				{
					m_ColorNoneSelectObjects[i].color = _color;
				}

				// The backgrounds get the member kind's top and bottom sprites with true; the
				// locked look passes false.
				m_BackgroundArray[0].SetSprite(TorokkoUtil.GetUserTopColorImage( m_ChatUserData.memberKind, true ), false );
				m_BackgroundArray[1].SetSprite(TorokkoUtil.GetUserBottomColorImage( m_ChatUserData.memberKind, true ), false );
			}
			//冒険中である場合
			else
			{
				// Locked look: the same icon and badge setup, but with grey fonts, the mono level
				// icon and the off frame. The tap guard is visible and the content stays shifted
				// by 40.
				m_UserIcon.Initialize(MasterUserIcons.GetIconName(m_ChatUserData.iconId), MasterUserIcons.GetAtlasName(), false, m_GetAtlas);
				if(m_ClassBadge != null)
				{
					m_ClassBadge.Initialize(m_ChatUserData.badgeClass, m_ChatUserData.badgeRanking, false);
				}

				//テキストの文字色を変更する
				m_UserName.color = UtilColor.FontGray;
				m_UserNameOutline.EffectColor = UtilColor.FontGrayOutLine;
				m_TxtPlayerLv.color = UtilColor.FontGray;
				m_TxtPlayerLvOutline.EffectColor = UtilColor.FontGrayOutLine;
				//アイコンのレベルのアイコン
				m_ImgPlayerLvIcon.SetSprite(PLAYER_LEVEL_ICON_OFF, false );
				// The level icon image is set to white here and in the plain look; the selectable
				// look leaves its colour as it was.
				m_ImgPlayerLvIcon.ShowingImage.color = UtilColor.White;
			
				m_ItemBg.SetSprite(FRAME_NAME_OFF, false );
				m_TxtNoneSend.gameObject.SetActive(true);
				m_TxtNoneSend.text	= TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_AllreadyJoin");		//すでに参加しています。
				m_ItemIconBg.SetSprite(FRAME_COLOR_OFF_BG, false );
				m_OnOffRoot.SetActive(true);
				m_BtnOn.gameObject.SetActive(false);
				m_RectAnimationRoot.SetPosX(SELECT_INVAITE_ITEM_POS_X);
				// The tap guard is switched on only in this look.
				m_ObjTapGurad.gameObject.SetActive(true);

				//色変更アイテムは灰色に
				for(int i=0; i<m_ColorChangeObjects.Length; ++i)
				{
					// The reverse of the selected look: the change objects turn grey while the
					// none-select objects stay white.
					m_ColorChangeObjects[i].color = UtilColor.GrayAlpha255;
				}
				m_UserIcon.SetIconDisableColor();

				//色変更オブジェクトは白色に
				for(int i=0; i<m_ColorNoneSelectObjects.Length; ++i)
				{
					m_ColorNoneSelectObjects[i].color = UtilColor.White;
				}
				//クラスバッチ
				m_ClassBadge.SetIconDisableColor();

				m_BackgroundArray[0].SetSprite(TorokkoUtil.GetUserTopColorImage( m_ChatUserData.memberKind, false ), false );
				m_BackgroundArray[1].SetSprite(TorokkoUtil.GetUserBottomColorImage( m_ChatUserData.memberKind, false ), false );
			}
		}
		//冒険中の場合
		else
		{
			// Plain look, used when IsActiveEntryFlag is false. The frame sprite comes from the
			// member kind instead of a fixed name. The on/off root and the selection mark are
			// hidden, and the content sits at X 0.
			m_UserIcon.Initialize(MasterUserIcons.GetIconName(m_ChatUserData.iconId), MasterUserIcons.GetAtlasName(), false, m_GetAtlas);
			if(m_ClassBadge != null)
			{
				m_ClassBadge.Initialize(m_ChatUserData.badgeClass, m_ChatUserData.badgeRanking, false);
			}

			//テキストの文字色を変更する
			m_UserName.color = UtilColor.FontTextColor;
			m_UserNameOutline.EffectColor = UtilColor.FontOutLine;
			m_TxtPlayerLv.color = UtilColor.FontTextColor;
			m_TxtPlayerLvOutline.EffectColor = UtilColor.FontOutLine;
			//アイコンのレベルのアイコン
			m_ImgPlayerLvIcon.SetSprite(PLAYER_LEVEL_ICON_ON, false );
			m_ImgPlayerLvIcon.ShowingImage.color = UtilColor.White;

			m_ItemBg.SetSprite(TorokkoUtil.GetUserFrameImage( m_ChatUserData.memberKind ), false );
			m_ItemIconBg.SetSprite(FRAME_COLOR_ON_BG, false );
			m_OnOffRoot.SetActive(false);
			m_BtnOn.gameObject.SetActive(false);
			m_RectAnimationRoot.SetPosX(0);
			m_ObjTapGurad.gameObject.SetActive(false);

			//色変更アイテムを初期色に戻す
			for(int i=0; i<m_ColorChangeObjects.Length; ++i)
			{
				m_ColorChangeObjects[i].color = UtilColor.White;
			}

			//アイコンの色を初期に戻す
			m_UserIcon.SetIconDefaultColor();

			//色変更オブジェクトは白色に
			for(int i=0; i<m_ColorNoneSelectObjects.Length; ++i)
			{
				m_ColorNoneSelectObjects[i].color = UtilColor.White;
			}

			//クラスバッチ
			m_ClassBadge.SetIconDefaultColor();

			m_BackgroundArray[0].SetSprite(TorokkoUtil.GetUserTopColorImage( m_ChatUserData.memberKind, true ), false );
			m_BackgroundArray[1].SetSprite(TorokkoUtil.GetUserBottomColorImage( m_ChatUserData.memberKind, true ), false );
		}
	}

	/********************************
	* ボタンコールバック
	********************************/
	public void OnItemTapCallback()
	{
		// 親に通知する
		if(m_OnItemTapCallback != null)
		{
			//ご連絡可能な場合とそうでない場合
			if(m_ChatUserData.IsActiveEntryFlag()){
				// When IsActiveEntryFlag is true the select sound plays, otherwise the submit
				// sound. No sound plays when there is no tap callback.
				TorokkoSound.PlaySelectSe();
			}
			else{
				TorokkoSound.PlaySubmitSe();
			}
			m_OnItemTapCallback(this);
		}

		//アイコンを選択した場合には動きを更新する
		m_isSelectFlag = !m_isSelectFlag;
		// The flag flips and the cell redraws even when there is no callback. In the locked and
		// plain looks the flag changes nothing visible, because those branches never read it.
		SelectSetParam();
		
	}


	public void OnItemLongTapCallback()
	{
		// 親に通知する
		if(m_OnItemLongTapCallback != null)
		{
			// A long tap plays the submit sound and notifies the owner; it does not change the
			// selection.
			TorokkoSound.PlaySubmitSe();
			m_OnItemLongTapCallback(this);
		}
	}

	//ギミックをタップした場合
	public void OnItemTapDrillingCallback()
	{
		// Only logs a message.
		Debug.Log("押しました。");
	}
 
	//ユーザーのIDを取得する
	public ulong GetChatUserId()
	{
		return m_ChatUserData.userId;
	}
}
