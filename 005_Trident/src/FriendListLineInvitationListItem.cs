/*
 * Invitation cell showing a friend's picture and display name, plus either an invite button or an
 * already-sent label depending on the entry's SendFlag. Init sets only this class's fields and
 * keeps its own callback; it does not call the base Initialize. The invite button opens a yes/no
 * alert, and only Yes passes the entry's ProviderKey to the callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

//! フレンド一覧の各セル
public class FriendListLineInvitationListItem : FriendListItem {

    [SerializeField]
    private RawImage m_LineUserIconTexture;
    [SerializeField]
    private GameObject m_LineUserIconTextureNone;
    [SerializeField]
    private Text m_LineUserName;

    [SerializeField]
    private GameObject m_InvitationBtn;
    [SerializeField]
    private Text m_InvitationBtnText;
    [SerializeField]
    private Text m_AlreadySendText;

    [SerializeField]
    private Texture m_DefaultTexture;

    FriendListData m_LineInvitationFriendData;

    System.Action<object> m_callback = null;

    public void Init(int _index, FriendListData _lineInvitationFriendData, Action<object> _callback) {
        m_LineInvitationFriendData = _lineInvitationFriendData;
        m_callback = _callback;

        // A non-empty PictureUrl is loaded over HTTP into the raw image, with the default texture
        // supplied. A null or empty URL gets the default texture directly.
        if(!string.IsNullOrEmpty(m_LineInvitationFriendData.PictureUrl)) {
            ResourceManager.Instance.HttpLoadTexture(m_LineInvitationFriendData.PictureUrl, m_LineUserIconTexture, m_DefaultTexture);
        } else {
            m_LineUserIconTexture.texture = m_DefaultTexture;
        }

        m_LineUserName.text = m_LineInvitationFriendData.DisplayName;
        m_InvitationBtnText.text = TextGetter.Get("Friend_Invite_LineFriend_InviteBtnText");
        m_AlreadySendText.text = TextGetter.Get("Friend_Invite_LineFriend_AlreadySend");

        // SendFlag true hides the invite button and shows the sent label, and false does the
        // opposite, so a reused cell never shows both.
        if(m_LineInvitationFriendData.SendFlag) {
            m_InvitationBtn.SetActive(false);
            m_AlreadySendText.gameObject.SetActive(true);
        } else {
            m_InvitationBtn.SetActive(true);
            m_AlreadySendText.gameObject.SetActive(false);
        }
    }

    //! LINEフレンド招待画面　招待ボタン押下
    public void OnClickInvitationBtn() {
        // The alert has an empty title, a confirmation message and Yes/No buttons. Each handler
        // dismisses the alert itself, and the show and dismiss hooks are null.
        MenuManager.Instance.OpenAlert(
                    string.Empty,                                                                             //!タイトル
                    TextGetter.Get("Friend_Invite_LineFriend_Send"),       //!メッセージ
                    TextGetter.Get("Popup_Yes"),                                                             //!確定ボタン
                    (AlertDialog alert, AlertDialog.eButton button) => {
                        if (m_callback != null) {
                            // The callback receives the ProviderKey rather than this cell, unlike
                            // the base item's click callback.
                            m_callback(m_LineInvitationFriendData.ProviderKey);
                        }
                        alert.Dismiss();
                    },                                                                                      //!確定デリゲート
                    TextGetter.Get("Popup_No"),                                                              //!キャンセルボタン
                    (AlertDialog alert, AlertDialog.eButton button) => {
                        alert.Dismiss();

                    },                                                                                       //!キャンセルデリゲート
                    null,                                                                                   //!表示時処理デリゲート
                    null                                                                                    //!消去時処理デリゲート
                );
    }	
}
