/*
 * Lets the player pick one of their owned icons and set it as their current icon. Init stores the
 * owned list, the current icon and a close callback, and clears the selection. OnPostShow hands
 * the list and three callbacks to the list component, which reports the chosen id and asks for
 * each row's state. The OK button sends a change request only when the selection differs from the
 * current icon. On success it updates the player data and the header and closes the popup, which
 * runs the close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザーアイコン変更View.
/// </summary>
public class UserIconChangeView : BasePopupView
{
	//=============================
	// SerializeField
	//=============================
	[SerializeField]
	private UserIconChangeListComponent	m_ListParts;			// ユーザーアイコン変更リスト
	[SerializeField]
	private ScrollRect					m_ScrollRect;			// スクロールレクト

	//=============================
	// private 変数
	//=============================
	private List<uint>					m_UserIconList	= new List<uint>();		// 所持しているユーザーアイコン一覧
	/// <summary>
	/// Icon currently set on the player; both check callbacks compare ids against it to mark the
	/// equipped row.
	/// </summary>
	private uint						m_SettingUserIconData;					// 設定されていているユーザーアイコン
	/// <summary>
	/// Zero means nothing is selected; Init resets it to zero and OnClickOkButton treats zero as no
	/// choice.
	/// </summary>
	private uint						m_SelectIconData;						// 選択しているユーザーアイコン
	private Action						m_CloseCallback;						// 閉了時コールバック

	/// <summary>
    /// 初期化
    /// </summary>
    public void Init( uint userIconId, List<uint> _userIconList, Action _closeCallback )
    {
		m_UserIconList			= _userIconList;		// 所持しているユーザーアイコン一覧
		m_SettingUserIconData	= userIconId;			// 現在設定されているアイテム
		m_CloseCallback			= _closeCallback;		// 閉了時コールバック
		m_SelectIconData		= 0;					// 選択していたアイテムリセット

    }

	public override void OnPreShow()
	{
		// Disabled before the show animation and re-enabled in OnPostShow.
		SetScrollRectEnable( false );	// スクロールバーの制御を止める(同時に逆スクロールするとアニメーションが消えてしまうため)
	}

	public override void OnPostShow()
	{
		SetScrollRectEnable( true );	// スクロールバーの制御を解除する

		// 選択リストのInitialize
		m_ListParts.Initialize( m_UserIconList, CallbackSelect, CallbackSelectCheck, CallbackEquipCheck );
	}

	public override void OnPreClose()
	{
		// リスト再表示
		m_ListParts.ListRefresh();
	}

	public override void OnPostClose()
	{
		// Invoked without a null check, so Init must have been given a callback before the popup
		// closes.
		m_CloseCallback();
	}

	/// <summary>
	/// 選択時のコールバック
	/// </summary>
	public void CallbackSelect( uint _selectId )
	{
		// 選択したアイテム
		m_SelectIconData = _selectId;

		// リスト再表示
		m_ListParts.ListRefresh();
	}

	/// <summary>
	/// リストに配置選択されるチェック
	/// </summary>
	public int CallbackSelectCheck( uint _userIconId )
	{
		// 選択中かどうか
		for( int i = 0; i < m_UserIconList.Count; i++ )
		{
			// Returns 1 only when a selection exists, the id is in the owned list and it is the
			// selected id, so selection wins over equipped; with selected 5 and equipped 5, icon 5
			// gets 1, and with nothing selected it gets 2.
			if( m_SelectIconData != 0 )
			{
				if( m_UserIconList[i] == _userIconId )
				{
					if( m_SelectIconData == _userIconId )
					{
						return 1;
					}
				}
			}
		}

		// 装備中かどうか
		if( m_SettingUserIconData == _userIconId )
		{
			// Reached when the id is not the selection, so the equipped icon gets 2 and every
			// other id gets 0.
			return 2;
		}

		return 0;
	}

	/// <summary>
	/// リストに装備表示されているかチェック
	/// </summary>
	public int CallbackEquipCheck( uint _userIconId )
	{
		// 装備中かどうか
		if( m_SettingUserIconData == _userIconId )
		{
			return 2;
		}

		return 0;
	}



	//=============================
	// 決定ボタン
	//=============================
	/// <summary>
	/// 決定ボタンのコールバック.
	/// </summary>
	public void OnClickOkButton()
	{
		// 確認ダイアログ
		if( m_SelectIconData != 0 )
		{
			// ユーザーアイコン変更API
			if( m_SelectIconData != m_SettingUserIconData )
			{
				// If the chosen icon is already equipped, an informational alert opens instead and
				// no request is sent.
				ChangeIcon( m_SelectIconData );
			}

			// 装備中のですと表示
			else
			{
				SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get( "User_Icon_Change_View_Title" ), TextGetter.Get( "User_Icon_Change_Equip_Select_Text" ), TextGetter.Get( "Popup_Yes" ),
					( alert, which ) =>
					{
						alert.Dismiss();
					});
			}
		}

		// アイコン未選択を表示
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get( "User_Icon_Change_View_Title" ), TextGetter.Get( "User_Icon_Change_Non_Select_Text" ), TextGetter.Get( "Popup_Yes" ),
				( alert, which ) =>
				{
					alert.Dismiss();
				});
		}
	}

	/// <summary>
	/// ユーザーアイコンの装備
	/// </summary>
	private void ChangeIcon( uint iconId )
	{
		var api = new NetworkAPI_ChangeIcon();

		api.Run( iconId, OnSuccessChangeIcon, OnErrorApi );
	}

	/// <summary>
	/// The selection is written to the player data before the header refresh, so the header shows
	/// the new icon; a confirmation alert then opens and this popup closes.
	/// </summary>
	private void OnSuccessChangeIcon( NetworkAPI_Base api )
	{
		// プレイヤーにアイテムを装備したデータを反映する
		SingletonMonoBehaviour<PlayerManager>.Instance.SetUserIconMyData( m_SelectIconData );

		// ヘッダー更新
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();

		// 成功
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get( "User_Icon_Change_View_Title" ), TextGetter.Get( "Change_Success_Message" ), TextGetter.Get( "Popup_Yes" ),
		( alert, which ) =>
		{
			alert.Dismiss();
		});

		MenuManager.ClosePopup<UserIconChangeView>();
	}

	public void OnErrorApi( NetworkAPI_Base api )
	{
		var info = api.GetPopupData( true );
		// The URL is read before the alert opens; if it is non-empty, dismissing the alert goes to
		// the main menu layer rather than to that URL.
		var appLayerUrl = info.leftBtnUrl;

		// Clears the communication mask before showing the error alert.
		MenuManager.CloseTapGuard();

		// ネットワークエラー時に出るアラートボタンの設定
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get( "Popup_Head_Error" ), info.message, info.leftBtnName,
			( alert, which ) =>		// ボタンの処理
			{
				alert.Dismiss();
				return;
			},
			( d ) =>				// アラートのDismiss指令を出した場合に始まる処理
			{
				if( !string.IsNullOrEmpty( appLayerUrl ) )
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( "AppLayer://MainMenu" );
				}
			});
	}

	/// <summary>
    /// スクロールバーのON＆OFF
    /// </summary>
    private void SetScrollRectEnable( bool enable )
	{
		m_ScrollRect.enabled = enable;
	}
}
