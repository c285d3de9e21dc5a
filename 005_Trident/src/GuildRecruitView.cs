/*
 * Shows another guild's details and members in a popup and lets the player request to join it.
 * Initialize stores a join callback and calls the other-guild-info API behind a tap guard. On
 * success, GuildData, the member list and the join-button state are read from the response, then
 * SetParam fills texts, button and icon, and CreateList fills the member list. The join button
 * asks for confirmation and then calls the request API. Its entryFlag selects either an auto-join
 * alert that closes this popup and fires the callback, or a manual alert that switches the button
 * to applying. Tapping a member opens that user's detail popup.
 */
using UnityEngine;

using System.Collections.Generic;

public class GuildRecruitView : BasePopupView
{
  /// <summary>
  /// Sprite names for the join button in its enabled and disabled looks, passed as they stand to
  /// SetSprite.
  /// </summary>
  private const string CONST_IMAGE_REQUEST_ENABLE = "button_type_11_F0FF5C";
  private const string CONST_IMAGE_REQUEST_DISABLE = "button_type_23_C6B6B1";
  /// <summary>
  /// ギルド参加状態
  /// </summary>
  private enum eGuildJoinState
  {
    /// <summary>
    /// Values start at 1 and are matched against the response's requestBtnKind integer, which
    /// OnSuccessOtherGuildInfo casts without a range check. Any other value falls into the default
    /// case of SetGuildJoinBtn and leaves the button unchanged.
    /// </summary>
    REQUEST_KIND_VISIBLE = 1, // 参加可能
    REQUEST_KIND_VISIBLE_APPLYING, // 申請中
    REQUEST_KIND_INVISIBLE, // 参加不可
  }
  [SerializeField]
  private GuildMemberComponent m_Component;
  [SerializeField]
  private IconComponent m_GuildIcon;
  [SerializeField]
  private UnityEngine.UI.Text m_TxtGuildName;
  [SerializeField]
  private UnityEngine.UI.Text m_TxtGuildJoinCondition;
  [SerializeField]
  private UnityEngine.UI.Text m_TxtGuildComment;
  [SerializeField]
  private UnityEngine.UI.Text m_TxtGuildMasterName;
  [SerializeField]
  private GuildRankIconComponent m_GuildRankIcon;
  [SerializeField]
  private UnityEngine.UI.Text m_TxtTodayRanking;
  [SerializeField]
  private UnityEngine.UI.Text m_TxtTodayPoint;
  [SerializeField]
  private UnityEngine.UI.Button m_BtnGuildJoin;
  [SerializeField]
  private UnityEngine.UI.Text m_TxtGuildJoin;
  [SerializeField]
  private UnityUI.AlphaSplitImage m_ImageGuildJoin;
  [SerializeField]
  private UnityEngine.UI.Text m_ListTitle;

  /// <summary>
  /// Filled from the info response and handed to the member list component.
  /// </summary>
  private List<UserData> m_GuildMemberList = new List<UserData>();
  /// <summary>
  /// Created on first SetParam, bound to the TorokkoManager singleton, and released in OnDestroy.
  /// </summary>
  private IconResource m_GuildIconResource;
  private GuildData m_GuildData;
  private eGuildJoinState m_GuildJoinState;
  private System.Action m_GuildJoinCallback;
  private void OnDestroy()
  {
    // Stays null when the info API never succeeded, because only SetParam creates it.
    if (this.m_GuildIconResource != null)
    {
      this.m_GuildIconResource.Release();
    }
  }
  /// <summary>
  /// ポップアップの初期化
  /// </summary>
  /// <param name="_guildId">ギルドID</param>
  /// <param name="_guildJoinCallback">参加形態完了時のコールバック</param>
  public void Initialize(
      ulong _guildId,
      System.Action _guildJoinCallback)
  {
    this.m_GuildJoinCallback = _guildJoinCallback;
    // Nothing is drawn until the info API succeeds. m_GuildData is null before then, and SetParam,
    // SetGuildIcon and OnClickJoin all read it.
    this.OnOtherGuildInfoApi(_guildId);
  }

  private void SetParam()
  {
    this.m_TxtGuildName.text = this.m_GuildData.GuildName;
    // The condition text is the label plus the string whose key is "Guild_ApprovalKind" followed
    // by the kind's integer; kind 2, for example, looks up "Guild_ApprovalKind2".
    this.m_TxtGuildJoinCondition.text = TextGetter.Get("Guild_JoinCondition") + TextGetter.Get("Guild_ApprovalKind" + (int)m_GuildData.ApprovalKind);
    this.m_TxtGuildComment.text = this.m_GuildData.Profile;
    this.m_TxtGuildMasterName.text = this.m_GuildData.MasterUserName;
    this.m_TxtTodayPoint.text = this.m_GuildData.Point.ToString();
    // The rank icon is built from the guild's class kind and its ranking.
    this.m_GuildRankIcon.Initialize((int)this.m_GuildData.ClassKind, this.m_GuildData.Ranking, false, false, false, true);
    this.m_TxtTodayRanking.text = this.m_GuildData.Ranking.ToString();
    this.SetGuildJoinBtn(this.m_GuildJoinState);

    // ギルドアイコン画像読み込み
    if (this.m_GuildIconResource == null)
    {
      // The loader is created only once per popup, with SetGuildIcon as its callback.
      this.m_GuildIconResource = new IconResource(eAssetType.GuildIcon, SingletonMonoBehaviour<TorokkoManager>.Instance, SetGuildIcon, null, this.gameObject);
    }

    if (this.m_GuildIconResource != null)
    {
      // The icon is also drawn immediately, as well as through the loader callback.
      this.SetGuildIcon();
    }
  }

  /// <summary>
  /// ギルド参加入ボタン状態制御
  /// </summary>
  /// <param name="state">ギルド参加状態</param>
  void SetGuildJoinBtn(eGuildJoinState state)
  {
    switch (state)
    {
      // Guildに入ることができます
      case eGuildJoinState.REQUEST_KIND_VISIBLE:
        // Joinable: the button is shown, enabled and given the enabled sprite.
        m_BtnGuildJoin.gameObject.SetActive(true);
        m_BtnGuildJoin.interactable = true;
        m_ImageGuildJoin.SetSprite(CONST_IMAGE_REQUEST_ENABLE, false);
        break;
      // 申請中
      case eGuildJoinState.REQUEST_KIND_VISIBLE_APPLYING:
        // Applying: the button stays visible but cannot be tapped and shows the disabled sprite.
        m_BtnGuildJoin.gameObject.SetActive(true);
        m_BtnGuildJoin.interactable = false;
        m_ImageGuildJoin.SetSprite(CONST_IMAGE_REQUEST_DISABLE, false);
        break;
      // 入ることができません
      case eGuildJoinState.REQUEST_KIND_INVISIBLE:
        // Not joinable: the whole button is hidden.
        m_BtnGuildJoin.gameObject.SetActive(false);
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// リスト生成
  /// </summary>
  private void CreateList()
  {
    // Passes the parsed members and OnTapListItem, which receives the tapped item as an object.
    this.m_Component.Initialize(this.m_GuildMemberList, -1, this.OnTapListItem, null, TextGetter.Get("Guild_Member_List_None"), true, null, false);
  }

  /// <summary>
  /// 他ギルド情報取得
  /// </summary>
  private void OnOtherGuildInfoApi(ulong _guildId)
  {
    // タップバリア
    MenuManager.OpenTapGuard(0.5f, false, null);

    NetworkAPI_GuildOtherGuildInfo api = new NetworkAPI_GuildOtherGuildInfo();
    // Both result handlers close the tap guard opened here.
    api.Run(_guildId, this.OnSuccessOtherGuildInfo, this.OnGuildInfoErrorCallback);
  }

  /// <summary>
  /// ギルド参加Api Call
  /// </summary>
  private void GuildRequestApi()
  {
    // タップバリア
    MenuManager.OpenTapGuard(0.5f, false, null);

    NetworkAPI_GuildRequest api = new NetworkAPI_GuildRequest();
    // The guild ID comes from the info response stored in m_GuildData.
    api.Run(this.m_GuildData.GuildId, this.OnGuildRequestSuccessApi, this.OnGuildJoinErrorCallback);
  }

  /// <summary>
  /// ギルド情報取得成功コールバック
  /// </summary>
  /// <param name="api">ギルド情報</param>
  private void OnSuccessOtherGuildInfo(NetworkAPI_Base api)
  {
    // タップバリア
    MenuManager.CloseTapGuard();

    Dictionary<string, object> result = api.responce.GetResult();
    this.m_GuildData = new GuildData(result.GetDictData<Dictionary<string, object>>("guildData"));
    List<object> temp = result.GetDictData<List<object>>("guildMemberList");
    // Each entry is cast to a dictionary and wrapped in GuildMemberData before it is added.
    for (int idx = 0; idx < temp.Count; ++idx)
    {
      GuildMemberData member = new GuildMemberData(temp[idx] as Dictionary<string, object>);
      this.m_GuildMemberList.Add(member);
    }
    // The integer is cast straight to the enum, so unknown values reach SetGuildJoinBtn's default
    // case.
    this.m_GuildJoinState = (eGuildJoinState)result.GetDictDataIntZ("requestBtnKind");

    // SetParam runs before CreateList; both rely on the data parsed just above.
    this.SetParam();
    this.CreateList();
  }

  /// <summary>
  /// ギルド参加申請完了Apiコールバック
  /// </summary>
  /// <param name="_baseApi">取得データ</param>
  private void OnGuildRequestSuccessApi(NetworkAPI_Base _baseApi)
  {
    // タップバリア
    MenuManager.CloseTapGuard();

    // An entryFlag of 1 means the player joined directly, and any other value takes the
    // manual-request path.
    Dictionary<string, object> result = _baseApi.responce.GetResult();

    // 自動参加判定
    bool autoJoin = result.GetDictDataIntZ("entryFlag") == 1
      ? true
      : false;
    // The OK handler clears this flag, so the second handler repeats the close steps only when the
    // alert ends without OK, and they run once.
    bool isBackKey = true;
    if (autoJoin)
    {
      MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
      menuManager.OpenAlert(TextGetter.Get("Guild_Join_Popup_Title"),
          string.Format(TextGetter.Get("Guild_Join_AutoJoinPopup_SuccessMessage"), this.m_GuildData.GuildName),
          TextGetter.Get("Popup_Ok"),
          delegate (AlertDialog alert, AlertDialog.eButton which)
          {
            // Cleared first so the second handler skips its duplicate steps.
            isBackKey = false;

            // 閉じる
            alert.Dismiss();

            // すでに参加済みにする
            this.SetGuildJoinBtn(eGuildJoinState.REQUEST_KIND_INVISIBLE);

            // このダイアログを閉じる
            this.Dismiss();

            // 準備完了
            if (this.m_GuildJoinCallback != null)
            {
              this.m_GuildJoinCallback();
            }
          },
          delegate (Dialog d)
          {
            if (isBackKey)
            {
              // すでに参加済みにする
              this.SetGuildJoinBtn(eGuildJoinState.REQUEST_KIND_INVISIBLE);

              // このダイアログを閉じる
              this.Dismiss();

              // 準備完了
              if (this.m_GuildJoinCallback != null)
              {
                this.m_GuildJoinCallback();
              }
            }
          }
      );
    }
    else
    {
      // 手動参加
      MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
      menuManager.OpenAlert(TextGetter.Get("Guild_Join_Popup_Title"),
          string.Format(TextGetter.Get("Guild_Join_ManualJoinPopup_SuccessMessage"), this.m_GuildData.GuildName),
          TextGetter.Get("Popup_Ok"),
          delegate (AlertDialog alert, AlertDialog.eButton which)
          {
            isBackKey = false;

            // 閉じる
            alert.Dismiss();
            // The manual path keeps this popup open and only switches the button to the applying
            // state.
            this.SetGuildJoinBtn(eGuildJoinState.REQUEST_KIND_VISIBLE_APPLYING);
          },
          delegate (Dialog d)
          {
            if (isBackKey)
            {
              this.SetGuildJoinBtn(eGuildJoinState.REQUEST_KIND_VISIBLE_APPLYING);
            }
          }
      );
    }
  }

  /// <summary>
  /// 他ギルド情報取得 API通信エラー時
  /// </summary>
  /// <param name="api">ギルド情報</param>
  private void OnGuildInfoErrorCallback(NetworkAPI_Base api)
  {
    // Popup data comes from the failed API; its message and left button name label the alert.
    PopupData popupData = api.GetPopupData(true);
    // タップバリア
    MenuManager.CloseTapGuard();

    MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
    bool isBackKey = true;
     menuManager.OpenAlert(TextGetter.Get("Popup_Head_Error"),
        popupData.message,
        popupData.leftBtnName,
        delegate (AlertDialog alert, AlertDialog.eButton which)
        {
          isBackKey = false;
          alert.Dismiss();
          // With a left-button URL the app transitions to that screen, and without one this popup
          // is dismissed.
          if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
          {
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
          }
          else 
          {
            this.Dismiss();
          }
        },
        delegate (Dialog d)
        {
          if (isBackKey)
          {
            if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
            {
              SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
            }
            else 
            {
              this.Dismiss();
            }
          }
        }
    );
  }

  /// <summary>
  /// ギルド参加申請 API通信エラー時
  /// </summary>
  /// <param name="api">ギルド情報</param>
  private void OnGuildJoinErrorCallback(NetworkAPI_Base api)
  {
    PopupData popupData = api.GetPopupData(true);
    // タップバリア
    MenuManager.CloseTapGuard();

    MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
    menuManager.OpenAlert(TextGetter.Get("Popup_Head_Error"),
        popupData.message,
        popupData.leftBtnName,
        delegate (AlertDialog alert, AlertDialog.eButton which)
        {
          // A join error only closes the alert, so the popup and its button stay as they were.
          alert.Dismiss();
        },
        delegate (Dialog d)
        {
          // The transition to the left-button URL is placed only in the second handler, not in the
          // button handler.
          if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
          {
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
          }
        }
    );
  }

  /// <summary>
  /// アイテムタップ時処理
  /// </summary>
  /// <param name="param">アイテム情報オブジェクト</param>
  private void OnTapListItem(object param)
  {
    // The tapped object is cast to the member list item type to reach its user data.
    GuildMemberDetailListItem item = param as GuildMemberDetailListItem;

    // Opens the detail popup for the tapped member's userId, scaled to 0.85 and faded in.
    MenuManager.OpenPopup<UserDetailView>(
            (v) => { v.Initialize(item.GetUserData().userId, false, UserDetailView.eUserDetailType.Information, null, null); },
            Vector3.zero,
            0.85f,
            MenuManager.eAnimType.FadeOnly,
            null,
            null
        );
  }

  /// <summary>
  /// 参加タップ
  /// </summary>
  public void OnClickJoin()
  {
    // 手動参加
    MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
    // Yes dismisses this alert and sends the join request; No only dismisses it.
    menuManager.OpenAlert(TextGetter.Get("Guild_Join_Popup_Title"),
        string.Format(TextGetter.Get("Guild_Join_ManualJoinPopup_Message"), this.m_GuildData.GuildName),
        TextGetter.Get("Popup_Yes"),
        delegate (AlertDialog alert, AlertDialog.eButton which)
        {
          // 閉じて
          alert.Dismiss();
          this.GuildRequestApi();
        },
        TextGetter.Get("Popup_No"),
        delegate (AlertDialog alert, AlertDialog.eButton which)
        {
          // 閉じて
          alert.Dismiss();

        }
    );
  }

  /// <summary>
  /// ギルドアイコンをセットする
  /// </summary>
  private void SetGuildIcon()
  {
    // The icon name comes from the IconId in the info response.
    string icoName = MasterGuildIcons.GetIconName(m_GuildData.IconId);
    string atlasName = MasterGuildIcons.GetAtlasName();
    // The loader's LoadAtlas is passed directly as the atlas callback, so m_GuildIconResource must
    // already exist; SetParam creates it before calling here.
    this.m_GuildIcon.Initialize(icoName, atlasName, false, this.m_GuildIconResource.LoadAtlas, null);
  }

  #region MonoBehaviour

  /// <summary>
  /// ポップアップ表示直前の処理
  /// </summary>
  public override void OnPreShow()
  {
  }

  /// <summary>
  /// ポップアップ表示直後の処理
  /// </summary>
  public override void OnPostShow()
  {
  }
  /// <summary>
  /// ポップアップ非表示直前の処理
  /// </summary>
  public override void OnPreClose()
  {
  }

  /// <summary>
  /// ポップアップ非表示直後の処理
  /// </summary>
  public override void OnPostClose()
  {
  }

  #endregion //MonoBehaviour
}
