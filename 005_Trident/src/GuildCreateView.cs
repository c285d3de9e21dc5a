/*
 * Runs the guild-creation popup. Initialize stores a completion callback, builds the icon list
 * from the master icon keys and loads the icon atlas, so the top-left preview and the list
 * highlight can both be drawn from m_GuildIconId. Tapping a list item changes that ID and redraws
 * both. Name and comment text is filtered on each change and trimmed of spaces on end of edit,
 * either through the input field events or through a native keyboard callback that replays the
 * same two steps. The create button rejects an empty name, asks for confirmation, then sends name,
 * comment and icon ID to the guild-create API behind a tap guard; the success and error handlers
 * close the guard and show a result alert.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildCreateView : BasePopupView
{
	/// <summary>
	/// Limit passed to InputManager.StartOpenKeyboard when the guild name is edited through the
	/// native keyboard; the typed-in path through OnInputChangeGuildName applies no length check in
	/// this class.
	/// </summary>
	private const int CONST_GUILD_NAME_MAX_LENGTH = 10;
	/// <summary>
	/// Limit passed to the native keyboard for the guild introduction text, under the same terms as
	/// the name limit.
	/// </summary>
	private const int CONST_MESSAGE_MAX_LENGTH = 76;
	[SerializeField]
	private GuildIconListComponent m_Component;
	[SerializeField]
	private UnityEngine.UI.InputField m_GuildNameInputField;
	[SerializeField]
	private GameObject m_objGuildNameNativeKeyboardBtn;
	[SerializeField]
	private UnityEngine.UI.InputField m_GuildCommentInputField;
	[SerializeField]
	private GameObject m_objGuildCommentNativeKeyboardBtn;
	[SerializeField]
	private IconComponent m_SettingGuildIcon;
	/// <summary>
	/// Atlas loader for guild icons, created in Initialize and released in OnDestroy; GetAtlas
	/// reads from it, so the preview icon can only be drawn after Initialize has run.
	/// </summary>
	private IconResource m_IconRes;
	private System.Action m_CreateGuildCallback;
	/// <summary>
	/// Currently selected icon. It starts at 1, so CreateList hands 1 to the list component as the
	/// preselected item.
	/// </summary>
	private uint m_GuildIconId = 1;
	/// <summary>
	/// IDs parsed from the master keys; cleared and rebuilt on each CreateList call.
	/// </summary>
	private List<uint> m_GuildIconIdList = new List<uint>();

	void Awake()
	{
		// Both native-keyboard buttons are turned on whenever the popup wakes; this class makes no
		// platform check before showing them.
		this.m_objGuildNameNativeKeyboardBtn.SetActive(true);
		this.m_objGuildCommentNativeKeyboardBtn.SetActive(true);
	}

	void OnDestroy()
	{
		// m_IconRes stays null if Initialize never ran, so the release happens only when a loader
		// was created.
		if (this.m_IconRes != null)
		{
			this.m_IconRes.Release();
		}
	}

	/// <summary>
	/// ポップアップの初期化
	/// </summary>
	/// <param name="_guildCreateCallback">ギルド生成完了コールバック</param>
	public void Initialize(System.Action _guildCreateCallback)
	{
		// Stored for OnSuccessGuildCreate, which invokes it after the popup is dismissed.
		this.m_CreateGuildCallback = _guildCreateCallback;

		// リスト生成
		this.CreateList();

		// ギルドアイコン画像読み込み
		this.m_IconRes = new IconResource(eAssetType.GuildIcon, this, this.SetGuildIcon, null, this.gameObject);
		// SetGuildIcon is both handed to the loader as its callback and called directly here. A
		// new expression never yields null, so this branch always runs.
		if (this.m_IconRes != null)
		{
			this.SetGuildIcon();
		}
	}

	// リストを生成しデフォルトでギルドアイコン１番を選択しておく処理
	private void CreateList()
	{
		// リスト用データ作成
		this.m_GuildIconIdList.Clear();
		// Each key is split on '_' and the second part is parsed as the ID; for example, a key
		// "a_12" yields 12. A key with no underscore throws IndexOutOfRangeException, and a
		// non-numeric second part throws FormatException.
		string[] iconIdSets = MasterGuildIcons.ToArrayKey();
		if (iconIdSets != null)
		{
			for (int count = 0; count < iconIdSets.Length; count++)
			{
				string[] iconIdTemp = iconIdSets[count].Split('_');
				uint iconIdNumber = System.UInt32.Parse(iconIdTemp[1]);
				this.m_GuildIconIdList.Add(iconIdNumber);
			}
		}

		// リスト生成
		this.m_Component.Initialize(this.m_GuildIconId, this.m_GuildIconIdList, this.OnTapListItem);
	}

	/// <summary>
	/// ギルドアイコンをセットする
	/// </summary>
	private void SetGuildIcon()
	{
		// 左上のアイコンセット
		if (this.m_SettingGuildIcon != null)
		{
			// The icon name comes from the selected ID, and the atlas comes through GetAtlas,
			// which loads it from m_IconRes.
			this.m_SettingGuildIcon.Initialize(MasterGuildIcons.GetIconName(this.m_GuildIconId), MasterGuildIcons.GetAtlasName(), false, this.GetAtlas, null);
		}

		// リスト設定
		this.m_Component.ListUpdate(this.m_GuildIconId);
	}

	/// <summary>
	/// アイテムタップ時処理
	/// </summary>
	/// <param name="_id">ギルドアイコンID</param>
	private void OnTapListItem(uint _id)
	{
		// Tapping the icon that is already selected does nothing: no sound and no redraw.
		if (this.m_GuildIconId == _id)
		{
			return;
		}

		TorokkoSound.PlaySelectSe();
		// The ID is stored before SetGuildIcon because that method reads the field to pick both
		// the preview and the list highlight.
		this.m_GuildIconId = _id;

		// ギルドアイコンセット
		this.SetGuildIcon();
	}

	/// <summary>
	/// ギルド名称テキストフィールドタップ時（iOS）
	/// </summary>
	public void OnClickGuildNameNativeKeyboard()
	{
		// ネイティブキーボードを開く
		InputManager.StartOpenKeyboard(this.m_GuildNameInputField.text, InputManager.eKeyboardType.Default, GuildNameNativeKeyboardCallback, false, CONST_GUILD_NAME_MAX_LENGTH, TextGetter.Get("Keyboard_Send_Message_Default"));
	}

	/// <summary>
	/// ネイティブキーボード情報を受け取る（iOS）
	/// </summary>
	/// <param name="keyboardInfo">コールバック情報</param>
	private void GuildNameNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		// Only a closed keyboard, whether confirmed or interrupted, commits its text. Any other
		// state returns early, so the field is left untouched.
		if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK
			&& keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
		{
			return;
		}

		// テキストフィールドに文字を反映する
		this.OnInputChangeGuildName(keyboardInfo.text);

		// EndEditを呼ぶ
		this.OnGuildNameEndEdit();
	}

	/// <summary>
	/// ギルド名称テキストフィールド入力時
	/// </summary>
	public void OnInputChangeGuildName(string text)
	{
		// 文字数制限を解除したため、外字の除去を行う
		this.m_GuildNameInputField.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
	}

	/// <summary>
	/// ギルド名称テキストフィールド入力Enter時
	/// </summary>
	public void OnGuildNameEndEdit()
	{
		// 空白の除去を行う
		this.m_GuildNameInputField.text = TorokkoUtil.GetRemoveSpace(this.m_GuildNameInputField.text);
	}

	/// <summary>
	/// ギルド紹介テキストフィールドタップ時（iOS）
	/// </summary>
	public void OnClickGuildCommentNativeKeyboard()
	{
		// ネイティブキーボードを開く
		InputManager.StartOpenKeyboard(this.m_GuildCommentInputField.text, InputManager.eKeyboardType.Default, GuildCommentNativeKeyboardCallback, false, CONST_MESSAGE_MAX_LENGTH, TextGetter.Get("Keyboard_Send_Message_Default"));
	}

	/// <summary>
	/// ネイティブキーボード情報を受け取る（iOS）
	/// </summary>
	/// <param name="keyboardInfo">コールバック情報</param>
	private void GuildCommentNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK
			&& keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
		{
			return;
		}

		// テキストフィールドに文字を反映する
		this.OnInputChangeGuildComment(keyboardInfo.text);

		// EndEditを呼ぶ
		this.OnGuildCommentEndEdit();
	}

	/// <summary>
	/// ギルド紹介テキストフィールド入力時
	/// </summary>
	public void OnInputChangeGuildComment(string text)
	{
		// 文字数制限を解除したため、外字の除去を行う
		this.m_GuildCommentInputField.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
	}

	/// <summary>
	/// ギルド紹介テキストフィールド入力Enter時
	/// </summary>
	public void OnGuildCommentEndEdit()
	{
		// 空白の除去を行う
		this.m_GuildCommentInputField.text = TorokkoUtil.GetRemoveSpace(this.m_GuildCommentInputField.text);
	}

	/// <summary>
	/// ギルド生成ボタンタップ
	/// </summary>
	public void OnClickGuildCreateBtn()
	{
		// The confirmation text uses the field values at tap time, while ConnectGuildCreateApi
		// rereads the fields when Yes is pressed.
		string guildName = this.m_GuildNameInputField.text;
		string guildComment = this.m_GuildCommentInputField.text;

		string title = TextGetter.Get("Popup_Head_GuildCreateConfirm");
		// The confirmation template receives the name as argument 0 and the comment as argument 1.
		string message = string.Format(TextGetter.Get("Popup_GuildCreateConfirm"), guildName, guildComment);

		// ギルド名称が入力されていない場合のエラー表示を行う
		if (System.String.IsNullOrEmpty(guildName) == true)
		{
			// Only a null or empty name is rejected here. It gets an error alert and no API call;
			// the comment may be empty.
			MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
			menuManager.OpenAlert(TextGetter.Get("Popup_Head_Error"),
				TextGetter.Get("Popup_GuildCreateConfirm_NoneName"),
				TextGetter.Get("Popup_Ok"),
				delegate (AlertDialog alert, AlertDialog.eButton which)
				{
					// 閉じる
					alert.Dismiss();
				}
			);
			return;
		}

		// ギルド生成最終確認アラート
		MenuManager menuManager2 = SingletonMonoBehaviour<MenuManager>.Instance;
		// Yes dismisses the alert and then calls the API; No only dismisses it.
		menuManager2.OpenAlert(title,
			message,
			TextGetter.Get("Popup_Yes"),
			delegate (AlertDialog alert, AlertDialog.eButton which)
			{
				// 閉じて
				alert.Dismiss();

				// ギルド生成
				this.ConnectGuildCreateApi();
			},
			TextGetter.Get("Popup_No"),
			delegate (AlertDialog alert, AlertDialog.eButton which)
			{
				// 閉じて何もしない
				alert.Dismiss();
			}
		);
	}

	/// <summary>
	/// ギルド生成API成功時
	/// </summary>
	/// <param name="_baseApi">取得データ</param>
	private void OnSuccessGuildCreate(NetworkAPI_Base _baseApi)
	{
		// Closes the guard opened in ConnectGuildCreateApi before the completion alert appears.
		MenuManager.CloseTapGuard();

		// The OK handler clears this flag, so the second handler repeats the close-and-notify
		// steps only when the alert ends some other way; the steps run once rather than twice.
		bool isBackKey = true;
		MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
		menuManager.OpenAlert(TextGetter.Get("Popup_Head_GuildCreateComplete"),
			TextGetter.Get("Popup_GuildCreateComplete"),
			TextGetter.Get("Popup_Ok"),
			delegate (AlertDialog alert, AlertDialog.eButton which)
			{
				isBackKey = false;

				// 閉じて
				alert.Dismiss();

				// ギルド情報画面の状態を初期化する
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("GuildInfoInit", true);

				// このダイアログを閉じる
				this.Dismiss();

				// 準備完了
				if (this.m_CreateGuildCallback != null)
				{
					// The callback runs after this popup is dismissed and after the GuildInfoInit
					// transfer flag is set.
					this.m_CreateGuildCallback();
				}
			},
			delegate (Dialog d)
			{
				// This handler is reached with the flag still true only when the alert closed
				// without the OK handler running.
				if (isBackKey)
				{
					// ギルド情報画面の状態を初期化する
					SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("GuildInfoInit", true);

					// このダイアログを閉じる
					this.Dismiss();

					// 準備完了
					if (this.m_CreateGuildCallback != null)
					{
						this.m_CreateGuildCallback();
					}
				}
			}
		);
	}

	/// <summary>
	/// エラー時
	/// </summary>
	/// <param name="_baseApi">ネットワーク情報</param>
	private void OnErrorApi(NetworkAPI_Base _baseApi)
	{
		// Closes the guard opened in ConnectGuildCreateApi.
		MenuManager.CloseTapGuard();

		string buttonText = System.String.Empty;
		// The button label prefers the left button name from the API's popup data and falls back
		// to the OK text when that data or name is missing.
		if (_baseApi != null && _baseApi.GetPopupData(true) != null && !System.String.IsNullOrEmpty(_baseApi.GetPopupData(true).leftBtnName) == true)
		{
			buttonText = _baseApi.GetPopupData(true).leftBtnName;
		}
		else
		{
			buttonText = TextGetter.Get("Popup_Ok");
		}

		MenuManager.CloseTapGuard();

		MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
		// The alert body is the API's response-code message.
		menuManager.OpenAlert(TextGetter.Get("Popup_Head_Error"),
			_baseApi.GetResCodeMsg(),
			buttonText,
			delegate (AlertDialog alert, AlertDialog.eButton which)
			{
				// 閉じる
				alert.Dismiss();
			}
		);
	}

	/// <summary>
	/// ギルド生成
	/// </summary>
	private void ConnectGuildCreateApi()
	{
		// Blocks taps while the request is in flight; both OnSuccessGuildCreate and OnErrorApi
		// close the guard.
		MenuManager.OpenTapGuard(0.5f);

		// The fields are read at confirmation time, after any filtering and trimming has already
		// been written back into them.
		string guildName = this.m_GuildNameInputField.text;
		string guildComment = this.m_GuildCommentInputField.text;

		// ギルド生成API
		NetworkAPI_GuildCreate api = new NetworkAPI_GuildCreate();
		// The icon sent is whatever m_GuildIconId holds, which is 1 unless the player tapped
		// another icon.
		api.Run(guildName, guildComment, this.m_GuildIconId, this.OnSuccessGuildCreate, this.OnErrorApi);
	}

	/// <summary>
	/// AlphaSplitAtlas取得コールバック処理
	/// </summary>
	protected UnityUI.AlphaSplitAtlas GetAtlas(string _atlasName)
	{
		// Atlas callback for the preview icon; it needs m_IconRes, which is assigned in
		// Initialize.
		return this.m_IconRes.LoadAtlas(_atlasName, eAssetType.GuildIcon);
	}
}
