/*
 * Lists the guilds the user has applied to and lets each application be withdrawn. Initialize
 * requests the list from the server behind a tap guard; on success the list is replaced, and
 * CreateList either sets up the list component the first time or refreshes it afterwards.
 * Withdrawing goes through a Yes/No alert, then a cancel request, then a success alert whose close
 * callback removes the matching entry and rebuilds the list. A failed list load closes the whole
 * view, while a failed withdrawal only shows the error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> ギルド加入申請状況ビュー </summary>
public class GuildApprovalRequestView : BasePopupView
{
	//----------------------------------------------------------------------
	// 変数
	//----------------------------------------------------------------------
	[SerializeField]
	GuildInfoComponent m_Component;

    /// <summary>
    /// Replaced wholesale by each list response and edited in place after a withdrawal.
    /// </summary>
    private List<GuildListData> m_GuildList = new List<GuildListData>();
    /// <summary>
    /// Stays true until the first CreateList, which then chooses full component initialization over
    /// a refresh.
    /// </summary>
    private bool m_IsListFirst = true;

    //======================================================================
    // 関数
    //======================================================================
    /// <summary> 初期化 </summary>
    public void Initialize()
    {
        // リスト初期化
        m_IsListFirst = true;
        // ユーザー申請ギルド一覧取得サーバーへ送信
        OnGuildUserRequestApi();
    }

    /// <summary> 一覧作成 </summary>
    void CreateList()
    {
        // The first build wires up the tap and withdraw handlers and the empty-list text; later
        // builds only pass in the new data.
        if( m_IsListFirst)
        {
            // リストの初期化
            m_Component.Initialize(m_GuildList, (param) => OnTapListItem(param), null, TextGetter.Get("Guild_Request_List_None"), (param) => OnUserRequestCancel(param));
        }
        else
        {
            m_Component.ListRefresh(m_GuildList, true);
        }
        // 次のリスト生成は更新する
        m_IsListFirst = false;
    }

    /// <summary> ユーザー申請ギルド一覧取得API通信 </summary>
    void OnGuildUserRequestApi()
    {
        // タップガード起動
        MenuManager.OpenTapGuard(0.5f, false, null);

        // 通信
        NetworkAPI_GuildUserRequestList api = new NetworkAPI_GuildUserRequestList();
        // On success the tap guard closes and the list is rebuilt; on failure
        // GuildRequestErrorCallback runs, and it closes this view.
        api.Run(GuildUserRequestSuccessCallback, GuildRequestErrorCallback);
    }

    /// <summary> ギルド加入申請取り下げAPI通信 </summary>
    void OnGuildRequestCancelApi(UInt64 guildId)
    {
        // タップガード起動
        MenuManager.OpenTapGuard(0.5f, false, null);

        // 通信
        NetworkAPI_GuildRequestCancel api = new NetworkAPI_GuildRequestCancel();
        // Failures go to OnErrorAPI, so an unsuccessful withdrawal keeps this view and its list
        // open.
        api.Run(guildId, GuildRequestCancelSuccessCallback, OnErrorAPI);
    }

    //----------------------------------------------------------------------
    // API成功時処理

    /// <summary> ユーザー申請ギルド一覧取得API成功通知 </summary>
    void GuildUserRequestSuccessCallback(NetworkAPI_Base _baseApi)
    {
        // タップガード閉じる
        MenuManager.CloseTapGuard();

        // ギルドリストをクリア
        m_GuildList.Clear();

        // データを記憶
        NetworkAPI_GuildUserRequestList api = _baseApi as NetworkAPI_GuildUserRequestList;
        // The response's list becomes the new m_GuildList, so CreateList shows exactly what the
        // server returned.
        m_GuildList = api.GetGuildListData();

        // 一覧作成
        CreateList();
    }
    
    /// <summary> ギルド加入申請取り下げ成功通知 </summary>
    void GuildRequestCancelSuccessCallback(NetworkAPI_Base _baseApi)
    {
        // タップガード閉じる
        MenuManager.CloseTapGuard();

        NetworkAPI_GuildRequestCancel api = _baseApi as NetworkAPI_GuildRequestCancel;
        // The guild id to remove comes from the finished request, not from the tapped item.
        UInt64 cancelId = api.GetCancelGuildId();
        string guildName = string.Empty;
        // -1 marks "not found": if no entry has the id, the alert shows an empty name and nothing
        // is removed.
        int index = -1;

        // 選択されたギルドIDから一致するギルド名を調べリストから削除をする
        for(int i = 0; i < m_GuildList.Count; i++)
        {
            // The search stops at the first match, so only one entry is removed even if the id
            // appears more than once.
            if(m_GuildList[i].GuildId == cancelId)
            {
                guildName = m_GuildList[i].GuildName;
                index = i;
                break;
            }
        }
                
        // 成功報告ポップアップ表示
        MenuManager instance = SingletonMonoBehaviour<MenuManager>.Instance;
        // The entry is removed in the close callback, after the user dismisses the success alert,
        // not when the request returns.
        instance.OpenAlert(
            TextGetter.Get("Guild_Request_List_Cancel_Title"),
            string.Format(TextGetter.Get("Guild_Request_List_Cancel_SuccessMessage"), guildName),
            TextGetter.Get("Popup_Ok"),
            (alert, which) =>
            {
                // ダイアログ閉じる        
                alert.Dismiss();
            },
            (dialog) =>
            {
                // リストの指定にあるものを削除
                if(index >= 0 && index < m_GuildList.Count)
                {
                    // The index was found when the request returned; the bounds check skips the
                    // removal if the list has shrunk since then.
                    m_GuildList.RemoveAt(index);

                    // 一覧作成
                    CreateList();
                }
            });
    }

    //----------------------------------------------------------------------
    // API失敗時処理

    /// <summary> ユーザー申請ギルド一覧取得API失敗通知 </summary>
    void GuildRequestErrorCallback(NetworkAPI_Base _baseApi)
    {
        // The popup data is read before the tap guard closes; its message, button label and
        // optional link drive the alert.
        PopupData popupData = _baseApi.GetPopupData(true);

        // タップガード閉じる
        MenuManager.CloseTapGuard();

        // エラーポップアップ表示
        MenuManager instance = SingletonMonoBehaviour<MenuManager>.Instance;
        instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            popupData.message,
            popupData.leftBtnName,
            (alert, which) =>
            {
                // ダイアログ閉じる        
                alert.Dismiss();
            },
            (dialog) =>
            {
                // 本View閉じる
                Dismiss();

                // Once the error alert has closed, this view is dismissed and, when a link is
                // given, the app moves to that screen.
                if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                else
                {
                    // そのまま終了
                }
            });
    }

    //----------------------------------------------------------------------
    // 自動生成関数

    private void OnErrorAPI(NetworkAPI_Base api)
    {
        var popupData = api.GetPopupData(true);

        // タップガード閉じる
        MenuManager.CloseTapGuard();

        // エラーポップアップ表示
        MenuManager instance = SingletonMonoBehaviour<MenuManager>.Instance;
        instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            popupData.message,
            popupData.leftBtnName,
            (alert, which) =>
            {
                // ダイアログ閉じる        
                alert.Dismiss();
            },
            (dialog) =>
            {
                // Unlike a list-load failure, this leaves the view open; only a given link causes
                // a screen transition.
                if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
            });
    }

    //----------------------------------------------------------------------
    // ギルドリスト処理

    // ギルドリストタップ通知
    void OnTapListItem(object param)
    {
        // 入力オブジェクトをInfoListItemにキャストする
        GuildInfoListItem item = param as GuildInfoListItem;
        
        // ギルド詳細ポップアップを開く
        MenuManager.OpenPopup<GuildRecruitView>(
            (v) =>
            {
                // Opens the guild's recruit view; its callback sets the "GuildInfoInit" transfer
                // flag and then closes this view.
                v.Initialize(item.GetGuildListData().GuildId, () =>
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("GuildInfoInit", true);
                    Dismiss();
                });
            },
            Vector3.zero,
            0.85f,
            MenuManager.eAnimType.FadeOnly,
            null,
            null);
    }

    //----------------------------------------------------------------------
    // ギルド加入申請取り下げ

    // 申請取り下げ実行
    void OnUserRequestCancel(object param)
    {
        // 入力オブジェクトをInfoListItemにキャストする
        GuildInfoListItem item = param as GuildInfoListItem;

        // 申請取り下げ確認ポップアップ表示
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Guild_Request_List_Cancel_Title"),
            string.Format(TextGetter.Get("Guild_Request_List_Cancel_Message"), item.GetGuildListData().GuildName),
            TextGetter.Get("Popup_Yes"),
            (alert, which) =>
            {
                // The confirm alert is closed before the withdrawal request opens its tap guard.
                alert.Dismiss();

                // ギルド申請を取り下げる通信
                OnGuildRequestCancelApi(item.GetGuildListData().GuildId);
            },
            TextGetter.Get("Popup_No"),
            (alert, which) =>
            {
                // Choosing No only closes the alert; no request is sent.
                alert.Dismiss();
            });
    }

    // 未使用 リストアイテム長押し通知
    void OnLongTapListItem(object param)
    {
    }

	//----------------------------------------------------------------------
	// 自動生成関数

	/// <summary> OnShow 前に呼ばれる </summary>
	public override void OnPreShow()
	{
	}

	/// <summary> OnShow 後に呼ばれる </summary>
	public override void OnPostShow()
	{
	}

	/// <summary> OnClose 前に呼ばれる </summary>
	public override void OnPreClose()
	{
	}

	/// <summary> OnClose 後に呼ばれる </summary>
	public override void OnPostClose()
	{
	}
}
