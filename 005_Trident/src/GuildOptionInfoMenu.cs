/*
 * Runs a guild settings panel where the guild name, description and icon are edited, and each
 * change is sent to the server as a guild-setting request. Initialize copies the given GuildData
 * into the two input fields, builds the icon list on the first call only, and shows the current
 * icon. Text edits pass from the native keyboard callbacks into a change handler that filters the
 * text and an end-edit handler that removes spaces, skips unchanged input, refuses empty input
 * with an alert, and otherwise calls OnGuildSettingApi. On success the GuildData returned by the
 * server replaces m_GuildData, and the caller's callback repaints the field or icon from it; on
 * failure the field is reset from the stored data. Each request opens a tap guard that the success
 * and error paths close.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildOptionInfoMenu : MonoBehaviour
{
    /// <summary>
    /// Character limit given to the native keyboard when the guild name is edited.
    /// </summary>
    private const int CONST_GUILD_NAME_MAX_LENGTH = 10;
    /// <summary>
    /// Character limit given to the native keyboard when the guild comment is edited.
    /// </summary>
    private const int CONST_MESSAGE_MAX_LENGTH = 76;

    [SerializeField]
    private GuildIconListComponent m_Component;

    [SerializeField]
    private InputField m_GuildNameInputField;

    [SerializeField]
    private GameObject m_objGuildNameNativeKeyboardBtn;

    [SerializeField]
    private InputField m_GuildCommentInputField;

    [SerializeField]
    private GameObject m_objGuildCommentNativeKeyboardBtn;

    [SerializeField]
    private IconComponent m_SettingGuildIcon;

    /// <summary>
    /// Icon IDs parsed from the master icon keys, in key order; this list is handed to the icon
    /// list component.
    /// </summary>
    private List<uint> m_GuildIconIdList = new List<uint>();

    /// <summary>
    /// True until the first Initialize finishes, so the icon list is built only once; later calls
    /// refresh the fields and the icon only.
    /// </summary>
    private bool m_IsInitialize = true;

    /// <summary>
    /// Supplies icon atlases to the selected-icon view; created on the first Initialize and
    /// released in OnDestroy.
    /// </summary>
    private IconResource m_IconRes;
    /// <summary>
    /// Current guild state. Edits are compared against it to detect unchanged input, failed
    /// requests restore fields from it, and it is replaced by the server's copy after each
    /// successful request.
    /// </summary>
    private GuildData m_GuildData;
    public GuildData GuildData { get { return m_GuildData; } }



    /// <summary>
    /// Both keyboard buttons are enabled at start, so editing goes through the native keyboard
    /// methods below.
    /// </summary>
    private void Awake()
    {
        m_objGuildNameNativeKeyboardBtn.SetActive(true);
        m_objGuildCommentNativeKeyboardBtn.SetActive(true);
    }

    private void OnDestroy()
    {
        // The resource exists only after Initialize has run, hence the check.
        if (m_IconRes != null)
        {
            m_IconRes.Release();
        }
    }



    /// <summary>
    /// Must run before any edit handler, since they all read m_GuildData. SetParam runs first so
    /// the fields show the passed data on every call, not only the first.
    /// </summary>
    public void Initialize(GuildData _guildData)
    {
        m_GuildData = _guildData;
        SetParam();

        if (m_IsInitialize)
        {
            CreateList();
        }

        // Created once and kept across later calls; SetGuildIcon is also handed to it as a
        // callback.
        if (m_IconRes == null)
            m_IconRes = new IconResource(15u, this, SetGuildIcon, this.gameObject);

        if (m_IconRes != null)
            SetGuildIcon();

        // Cleared last, so the CreateList above still ran on the first call.
        m_IsInitialize = false;
    }

    private void SetParam()
    {
        m_GuildNameInputField.text = m_GuildData.GuildName;
        m_GuildCommentInputField.text = m_GuildData.Description;
    }

    /// <summary>
    /// Each key is split on '_' and its second part parsed as the ID; for example, a key "x_12"
    /// yields 12. A key with no '_' or a non-numeric second part makes the index or uint.Parse
    /// throw.
    /// </summary>
    private void CreateList()
    {
        m_GuildIconIdList.Clear();

        string[] keys = MasterGuildIcons.ToArrayKey();
        if (keys != null)
        {
            for (int n = 0; n < keys.Length; n++)
            {
                string[] key = keys[n].Split('_');
                uint id = uint.Parse(key[1]);
                m_GuildIconIdList.Add(id);
            }
        }


        // The list opens with the guild's current icon selected and reports taps to OnTapListItem;
        // if no keys were returned the ID list is empty.
        m_Component.Initialize(m_GuildData.IconId, m_GuildIconIdList, OnTapListItem);
    }

    /// <summary>
    /// Called directly and as the icon resource's callback; it draws the selected icon through
    /// GetAtlas and moves the list highlight to m_GuildData.IconId.
    /// </summary>
    private void SetGuildIcon()
    {
        // 選択アイテムのアイコンを表示
        if(m_SettingGuildIcon != null)
        {
            m_SettingGuildIcon.Initialize(MasterGuildIcons.GetIconName(m_GuildData.IconId), MasterGuildIcons.GetAtlasName(), false, GetAtlas);
        }
        // リストの選択アイコン更新
        m_Component.ListUpdate(m_GuildData.IconId);
    }

    /// <summary>リストのアイテムをタップした時のコールバック</summary>
    /// <param name="_id">アイコンID</param>
    private void OnTapListItem(uint _id)
    {
        // Tapping the icon that is already selected plays no sound and sends no request.
        if (m_GuildData.IconId == _id)
        {
            return;
        }

        TorokkoSound.PlaySubmitSe();

        // Only the icon ID is sent; the other arguments stay null or -1. After success m_GuildData
        // already holds the new icon, so SetGuildIcon redraws from it; on failure nothing has
        // moved, so nothing is undone.
        OnGuildSettingApi(guildData =>
        {
            SetGuildIcon();
        },
        () =>
        {
            // Nothing
        }, null, null, null, -1, (int)_id);
    }

    /// <summary>ギルド名エディットフィールドタップ</summary>
    public void OnClickGuildNameNativeKeyboard()
    {
        InputManager.StartOpenKeyboard
        (
            text: m_GuildNameInputField.text,
            type: InputManager.eKeyboardType.Default,
            callback: GuildNameNativeKeyboardCallback,
            isMultiLine: false,
            maxLength: CONST_GUILD_NAME_MAX_LENGTH,
            buttonText: TextGetter.Get("Keyboard_Send_Message_Default")
        );
    }

    /// <summary>ギルド名ネイティブキーボードから来たコールバック</summary>
    private void GuildNameNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // Only a normal close or an interrupted close applies the keyboard text; any other state
        // discards it.
        if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK
        && keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
            return;

        // The text is filtered into the field first, then the end-edit step validates and submits
        // it.
        OnInputChangeGuildName(keyboardInfo.text);
        OnGuildNameEndEdit();
    }

    /// <summary>ギルド名エディットフィールドの値が変わった時</summary>
    public void OnInputChangeGuildName(string text)
    {
        // The field holds only the filtered text, so the end-edit step sees it after filtering.
        m_GuildNameInputField.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    /// <summary>ギルド名エディットフィールドの編集が終了した時</summary>
    public void OnGuildNameEndEdit()
    {
        // Spaces are removed before the comparison, so input that differs from the stored name
        // only by what GetRemoveSpace removes counts as unchanged.
        string guildName = TorokkoUtil.GetRemoveSpace(m_GuildNameInputField.text);
        m_GuildNameInputField.text = guildName;

        // Unchanged name: the field is reset to the stored name and no request is sent.
        if (m_GuildData.GuildName.Equals(guildName))
        {
            m_GuildNameInputField.text = m_GuildData.GuildName;
            return;
        }

        // A name left empty after trimming is refused; closing the alert puts the stored name back
        // in the field.
        if (string.IsNullOrEmpty(guildName))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert
             (
                        title: TextGetter.Get("Guild_Options_Name_Change_Title"),
                        message: TextGetter.Get("Guild_Options_Name_Change_Error_Popup"),
                        positiveBtnText: TextGetter.Get("Popup_Ok"),
                        onClickPositive: (AlertDialog alert, AlertDialog.eButton which) =>
                        {
                            alert.Dismiss();
                        },
                        onDismissListener: (Dialog d) =>
                        {
                            m_GuildNameInputField.text = m_GuildData.GuildName;
                        }
             );

            return;
        }

        // Sends only the new name. On success the field shows the name the server returned; on
        // failure it shows the stored name, since m_GuildData is replaced only on success.
        OnGuildSettingApi(guildData =>
        {
            m_GuildNameInputField.text = guildData.GuildName;
        },
        () =>
        {
            m_GuildNameInputField.text = m_GuildData.GuildName;
        }, m_GuildNameInputField.text, null, null, -1, -1);
    }

    /// <summary>ギルド名エディットフィールドの編集が終了した時</summary>
    public void OnGuildNameEndEditUnity()
    {
    }


    /// <summary>ギルドコメントボタンタップ</summary>
    public void OnClickGuildCommentNativeKeyboard()
    {
        InputManager.StartOpenKeyboard
        (
            text: m_GuildCommentInputField.text,
            type: InputManager.eKeyboardType.Default,
            callback: GuildCommentNativeKeyboardCallback,
            isMultiLine: false,
            maxLength: CONST_MESSAGE_MAX_LENGTH,
            buttonText: TextGetter.Get("Keyboard_Send_Message_Default")
        );
    }

    /// <summary>メッセージネイティブキーボードから来たコールバック</summary>
    private void GuildCommentNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // Same rule as for the name: only a normal or interrupted close applies the text.
        if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK
        && keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
            return;

        OnInputChangeGuildComment(keyboardInfo.text);
        OnGuildCommentEndEdit();
    }

    /// <summary>ギルドコメントエディットフィールドの値が変わった時</summary>
    public void OnInputChangeGuildComment(string text)
    {
        m_GuildCommentInputField.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    /// <summary>ギルドコメントエディットフィールドの編集が終了した時</summary>
    public void OnGuildCommentEndEdit()
    {
        // Same trimming and no-change check as the name, compared with Description.
        string guildComment = TorokkoUtil.GetRemoveSpace(m_GuildCommentInputField.text);
        m_GuildCommentInputField.text = guildComment;
        if (m_GuildData.Description.Equals(guildComment))
        {
            m_GuildCommentInputField.text = m_GuildData.Description;
            return;
        }

        // An empty comment is refused; dismissing the alert restores the stored description.
        if (string.IsNullOrEmpty(guildComment))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert
             (
                        title: TextGetter.Get("Guild_Info_Message_Popup_Title"),
                        message: TextGetter.Get("Guild_Info_Message_Change_Error"),
                        positiveBtnText: TextGetter.Get("Popup_Ok"),
                        onClickPositive: (AlertDialog alert, AlertDialog.eButton which) =>
                        {
                            alert.Dismiss();
                        },
                        onDismissListener: (Dialog d) =>
                        {
                            m_GuildCommentInputField.text = m_GuildData.Description;
                        }
             );
            return;
        }

        // Only the description is sent, as the second text argument; failure restores the stored
        // description.
        OnGuildSettingApi(guildData =>
        {
            m_GuildCommentInputField.text = guildData.Description;
        },
        () =>
        {
            m_GuildCommentInputField.text = m_GuildData.Description;
        }, null, m_GuildCommentInputField.text, null, -1, -1);
    }

    /// <summary>ギルドコメントエディットフィールドの編集が終了した時</summary>
    public void OnGuildCommentEndEditUnity()
    {
    }


    // APIのコールバック部分
    #region Callback
    private void OnSuccessGuildSetting(NetworkAPI_Base _baseApi)
    {
        // Closes the tap guard opened by OnGuildSettingApi.
        MenuManager.CloseTapGuard();
    }

    /// <summary>APIエラーレスポンス</summary>
    private void OnErrorApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
        // 失敗時、NetworkAPIのエラーをポップアップ表示する。
        string strOkbtn = string.Empty;
        // The button label from the response's popup data is used when one is present; otherwise
        // the standard OK text.
        if (_baseApi != null && _baseApi.GetPopupData(true) != null && !string.IsNullOrEmpty(_baseApi.GetPopupData(true).leftBtnName))
        {
            strOkbtn = _baseApi.GetPopupData(true).leftBtnName;
        }
        else
        {
            strOkbtn = TextGetter.Get("Popup_Ok");
        }

        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
        TextGetter.Get("Popup_Head_Error"),
        _baseApi.GetResCodeMsg(),
        strOkbtn,
        (alert, which) =>
        {
            alert.Dismiss();
        });
    }

    /// <summary>ギルド設定のAPIを呼ぶ</summary>
    private void OnGuildSettingApi(Action<GuildData> _successGuildSetting, Action _errorGuildSetting, string _guildName = null, string _guildDescription = null, string _guildProfile = null, int _approvalKind = -1, int _iconId = -1)
    {
        // Blocks taps until the request's success or error path closes the guard.
        MenuManager.OpenTapGuard();

        // APIクラスのインスタンスを生成
        NetworkAPI_GuildSetting api = new NetworkAPI_GuildSetting();
        api.Run((apiBase) =>
        {
            OnSuccessGuildSetting(apiBase);

            var dict = apiBase.responce.GetResult();

            // The "guildData" dictionary in the response becomes a new GuildData. It is stored
            // before the caller's callback runs, so that callback sees the updated state.
            GuildData guildData = new GuildData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "guildData"));

            m_GuildData = guildData;
            _successGuildSetting(guildData);
        }, (apiBase) =>
        {
            // The error alert opens first, then the caller's rollback runs.
            OnErrorApi(apiBase);
            _errorGuildSetting();
        }, _guildName, _guildDescription, _guildProfile, _approvalKind, _iconId);
    }

    /// <summary>
    /// 渡されたIDからアトラス画像を取ってきて、Spriteを生成する
    /// </summary>
    protected UnityUI.AlphaSplitAtlas GetAtlas(string _atlasName)
    {
        // Icon atlases are loaded through the shared icon resource with the guild icon asset type;
        // Initialize creates that resource before SetGuildIcon first runs.
        return m_IconRes.LoadAtlas(_atlasName, eAssetType.GuildIcon);
    }

    #endregion Callback
}
