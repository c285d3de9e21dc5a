/*
 * Builds the free-battle room creation screen: three dropdowns pick a dungeon, a battle mode and a
 * limited-battle condition. Each dropdown handler stores an index into a parallel array and
 * refreshes the preview panel. Dungeon artwork comes from atlases loaded through an IconResource
 * and cached by name. OnClickCreateRoom checks the selections in a fixed order and resolves a map
 * ID from MasterMap. After the user confirms, it runs the room-creation API and passes the
 * returned room data to the delegate that Initialize received.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// フリーバトル部屋作成画面
public class FreeBattleCreateRoomMenu : BaseBattleFrontSubMenu
{
	//=========================================================================================
	// データ定義
	//-----------------------------------------------------------------------------------------
	public delegate void DelegateTeamSelect(FreeBattleRoomData _data);

	//=========================================================================================
	// 定数定義
	//-----------------------------------------------------------------------------------------
	private const string BATTLE_MODE_NAME_FRONT = "Map_Kind_";

	//=========================================================================================
	// isnpector設定項目
	//-----------------------------------------------------------------------------------------
	[SerializeField] private Text m_SelectDungeonText = null;
	[SerializeField] private Dropdown m_SelectDungeonDropDown = null;
	[SerializeField] private UnityUI.AlphaSplitImage m_SelectDungeonArrow = null;

	[SerializeField] private Text m_SelectBattleModeText = null;
	[SerializeField] private Dropdown m_SelectBattleModeDropDown = null;
	[SerializeField] private UnityUI.AlphaSplitImage m_SelectBattleArrow = null;

	[SerializeField] private Text m_SelectLimitedBattleKindText = null;
	[SerializeField] private Dropdown m_SelectLimitedBattleKindDropDown = null;
	[SerializeField] private UnityUI.AlphaSplitImage m_SelectLimitedBattleArrow = null;

	[SerializeField] private UnityUI.AlphaSplitImage m_DungeonIcon = null;
	[SerializeField] private UnityUI.AlphaSplitImage m_DungeonSymbol = null;
	[SerializeField] private Text m_DungeonName = null;
	[SerializeField] private Text m_DungeonNameEn = null;
	[SerializeField] private Text m_DungeonKindName = null;
	[SerializeField] private Text m_DungeonLimitedName = null;

	//================================================================================
	// 選択状態パラメータ
	//--------------------------------------------------------------------------------
	private MasterDungeonSymbol.MasterDungeonSymbolData[] m_DungeonDataList;
	/// <summary>
	/// Battle modes in dropdown row order, so a row index taken from the battle mode dropdown reads
	/// its eMapKind directly; GetBattleMode turns out-of-range indexes, including -1, into
	/// eMapKind.Invalid.
	/// </summary>
	private eMapKind[] m_BattleModeList;
	/// <summary>
	/// One entry per limited-battle dropdown row, each an array of LimitedKind values;
	/// GetSelectMapId and IsLimitedKind compare it against a map's limitedKinds.
	/// </summary>
	private List<int[]> m_LimitedBattleList;
	private LimitedModeJsonData mLimitedModeJsonData;
	/// <summary>
	/// -1 means nothing chosen. This is an index into m_DungeonDataList, not a dropdown row,
	/// because rows with the same name are merged.
	/// </summary>
	private int m_SelectDungeonIndex = -1;
	private int m_SelectBattleModeIndex = -1;
	private int m_SelectLimitedBattleIndex = -1;
	/// <summary>
	/// GetSelectMapId searches with its own fixed difficulty of 4, so this field only decides
	/// whether OnClickCreateRoom shows the difficulty error.
	/// </summary>
	private int m_SelectDifficultyIndex = 4;

	//--------------------------------------------------------
	// 通常時に使うアトラスとレイアウト管理
	//--------------------------------------------------------
	private IconResource m_DungeonResource = null;
	/// <summary>
	/// Maps an atlas name to its loaded atlas; a null value means the atlas was requested but
	/// LoadAtlas had not returned it yet.
	/// </summary>
	private Dictionary<string, UnityUI.AlphaSplitAtlas> m_LoadDict = new Dictionary<string, UnityUI.AlphaSplitAtlas>();
	/// <summary>
	/// Holds only one pending action: each LoadDungeonResource call replaces the previous one, so
	/// only the latest dungeon request runs when a load finishes.
	/// </summary>
	private System.Action m_OnLoadedDungeonResource;
	/// <summary>
	/// Receives the created room from OnSuccessCreateRoom.
	/// </summary>
	private DelegateTeamSelect m_Callback;

	//=========================================================================================
	// methods
	//-----------------------------------------------------------------------------------------
	//================================================================================
	public override void Initialize(BattleFrontTopMenu _navi, object _obj)
	{
		base.Initialize(_navi, _obj);

		// The as cast yields null when _obj is not a DelegateTeamSelect.
		m_Callback = _obj as DelegateTeamSelect;

		SetOldMenuType(eBattleFrontMenu.FreeBattleCreateRoom);

		m_SelectDungeonText.text = TextGetter.Get("FreeBattle_SelectDungeon");
		m_SelectBattleModeText.text = TextGetter.Get("FreeBattle_SelectBattleMode");
		m_SelectLimitedBattleKindText.text = TextGetter.Get("FreeBattle_SelectLimitBattle");

		m_DungeonIcon.gameObject.SetActive(false);
		m_DungeonSymbol.gameObject.SetActive(false);
		m_DungeonName.gameObject.SetActive(false);
		m_DungeonNameEn.gameObject.SetActive(false);
		m_DungeonKindName.gameObject.SetActive(false);
		m_DungeonLimitedName.gameObject.SetActive(false);

		if (m_DungeonResource == null)
		{
			// Created only on the first Initialize and reused afterwards; every finished atlas
			// load from it is routed through OnLoadedDungeonResource to the stored pending action.
			m_DungeonResource = new IconResource(
				eAssetType.DungeonAtlas,
				this, () => OnLoadedDungeonResource(),
				null, gameObject);
		}

		// Resets all selections so a reopened screen starts with nothing chosen; the preview
		// elements were hidden above to match.
		m_SelectDungeonIndex = -1;
		m_SelectBattleModeIndex = -1;
		m_SelectLimitedBattleIndex = -1;
		m_SelectDifficultyIndex = 4; //難しい決め打ち
		// Dropdown rows are mapped back to this array by name in OnValueChangedDungeonKind, since
		// identical names share one row.
		m_DungeonDataList = MasterDungeonSymbol.ToArray();

		// The dropdowns must be built before the two display updates below, because GetBattleMode
		// reads m_BattleModeList, which SetSelectBattleModeDropDown creates.
		SetSelectDungeonDropDown();
		SetSelectBattleModeDropDown();
		SetSelectLimitedBattleKindDropDown();

		ChangeDispDungeonKindName();
		ChangeSelectLimitedBattleActive();
	}

	//================================================================================
	public override void Release()
	{
		// The Set*DropDown methods add a new listener on every Initialize, so without this removal
		// the handlers would accumulate and run several times per change.
		m_SelectDungeonDropDown.onValueChanged.RemoveAllListeners();
		m_SelectBattleModeDropDown.onValueChanged.RemoveAllListeners();
		m_SelectLimitedBattleKindDropDown.onValueChanged.RemoveAllListeners();
	}

	//================================================================================
	/// <summary>
	/// ダンジョンプルダウンセット
	/// </summary>
	private void SetSelectDungeonDropDown()
	{
		string name = string.Empty;
		List<string> list = new List<string>();
		// Collapses duplicate dungeon names into one row each, keeping the order in which each
		// name first appears.
		for (int i = 0; i < m_DungeonDataList.Length; i++)
		{
			name = m_DungeonDataList[i].name;

			if (!list.Contains(name))
			{
				list.Add(name);
			}
		}

		string none = string.Empty;
		// A temporary empty row lets the value be set past the real rows. Unity's Dropdown clamps
		// the value to the last option, which is this placeholder.
		list.Add(none);

		m_SelectDungeonDropDown.options.Clear();
		m_SelectDungeonDropDown.AddOptions(list);
		m_SelectDungeonDropDown.value = list.Count;

		// After the placeholder is removed, the value points one past the real rows. Picking any
		// real row, including the first, is then a change and fires onValueChanged.
		list.Remove(none);
		m_SelectDungeonDropDown.options.Clear();
		m_SelectDungeonDropDown.AddOptions(list);

		// Added only after the value was set above, so the setup itself does not trigger
		// OnValueChangedDungeonKind.
		m_SelectDungeonDropDown.onValueChanged.AddListener((int _index) => OnValueChangedDungeonKind(_index));
		// Overrides the caption, which would otherwise show the placeholder's empty text, with the
		// "not selected" label.
		m_SelectDungeonDropDown.captionText.text = TextGetter.Get("FreeBattle_NoneSelect");
	}

	//================================================================================
	/// <summary>
	/// バトルモードプルダウンセット
	/// </summary>
	private void SetSelectBattleModeDropDown()
	{
		string name = string.Empty;
		List<string> list = new List<string>();

		// バトルモード
		m_BattleModeList = new eMapKind[4];

		name = TextGetter.Get("Map_Kind_2");
		list.Add(name);
		m_BattleModeList[0] = eMapKind.Normal;

		name = TextGetter.Get("Map_Kind_11");
		list.Add(name);
		m_BattleModeList[1] = eMapKind.Three;

		string none = string.Empty;
		list.Add(none);

		m_SelectBattleModeDropDown.options.Clear();
		m_SelectBattleModeDropDown.AddOptions(list);
		m_SelectBattleModeDropDown.value = list.Count;

		list.Remove(none);
		m_SelectBattleModeDropDown.options.Clear();
		m_SelectBattleModeDropDown.AddOptions(list);

		m_SelectBattleModeDropDown.onValueChanged.AddListener((int _index) => OnValueChangedBattleModeKind(_index));
		m_SelectBattleModeDropDown.captionText.text = TextGetter.Get("FreeBattle_NoneSelect");
	}

	//================================================================================
	/// <summary>
	/// 制限ありバトルプルダウンセット
	/// </summary>
	private void SetSelectLimitedBattleKindDropDown()
	{
		string name = string.Empty;
		List<string> list = new List<string>();

		// ロードされていたらオミット
		if (mLimitedModeJsonData == null)
		{
			// The JSON is loaded once and reused on later Initialize calls; GetLimitedBattleName
			// also reads it.
			mLimitedModeJsonData = LimitedModeJsonData.Load();

			if (mLimitedModeJsonData == null)
			{
				// If loading fails, the list is left empty and the dropdown's options, caption and
				// listener are not set up here, so GetLimitedBattle returns null for every index.
				m_LimitedBattleList = new List<int[]>();
				return;
			}
		}

		// 制限バトル
		m_LimitedBattleList = new List<int[]>();
		IList<LimitedModeJsonData.LimitedModeData> limitedModeList = mLimitedModeJsonData.LimitedModeList;
		for (int i = 0; i < limitedModeList.Count; i++)
		{
			LimitedModeJsonData.LimitedModeData limitedModeData = limitedModeList[i];
			name = limitedModeData.Name;
			list.Add(name);

			// Each condition row currently maps to a single kind, but the array form lets
			// IsLimitedKind compare whole sets.
			m_LimitedBattleList.Add(new int[1] { (int)limitedModeData.LimitedKind });
		}

		string none = string.Empty;
		list.Add(none);

		m_SelectLimitedBattleKindDropDown.options.Clear();
		m_SelectLimitedBattleKindDropDown.AddOptions(list);
		m_SelectLimitedBattleKindDropDown.value = list.Count;

		list.Remove(none);
		m_SelectLimitedBattleKindDropDown.options.Clear();
		m_SelectLimitedBattleKindDropDown.AddOptions(list);

		m_SelectLimitedBattleKindDropDown.onValueChanged.AddListener((int _index) => OnValueChangedLimitedBattleKind(_index));
		m_SelectLimitedBattleKindDropDown.captionText.text = TextGetter.Get("FreeBattle_NoneSelect");

		// 制限ありプルダウン項目が再生成されると紐づいた表示をクリアしてあげないとその場に残りっぱなしになっちゃうので
		m_DungeonLimitedName.text = string.Empty;
	}


	//================================================================================
	/// <summary>
	/// 制限ありバトルアクティブの状態変更
	/// </summary>
	private void ChangeSelectLimitedBattleActive()
	{
		// The condition dropdown is usable only while the chosen mode maps to Limited. When
		// disabled, its caption and arrow are grayed out, but its stored index is kept.
		if (GetBattleMode(m_SelectBattleModeIndex) == eMapKind.Limited)
		{
			m_SelectLimitedBattleKindDropDown.interactable = true;
			m_SelectLimitedBattleKindDropDown.captionText.color = UtilColor.FontTextColor;
			m_SelectLimitedBattleArrow.ShowingImage.color = UtilColor.White;
		}
		else
		{
			m_SelectLimitedBattleKindDropDown.interactable = false;
			m_SelectLimitedBattleKindDropDown.captionText.color = UtilColor.FontGrayTextColor;
			m_SelectLimitedBattleArrow.ShowingImage.color = UtilColor.InvalidButtonColor;
		}
	}

	//================================================================================
	/// <summary>
	/// バトルモード名表示の状態変更
	/// </summary>
	private void ChangeDispDungeonKindName()
	{
		eMapKind select = GetBattleMode(m_SelectBattleModeIndex);
		// No mode (index -1 gives Invalid) hides both labels. Limited shows the mode name plus the
		// condition label. Any other mode shows only its name.
		switch (select)
		{
			case eMapKind.Invalid:
				m_DungeonKindName.gameObject.SetActive(false);
				m_DungeonLimitedName.gameObject.SetActive(false);
				break;
			case eMapKind.Limited:
				m_DungeonKindName.gameObject.SetActive(true);
				m_DungeonLimitedName.gameObject.SetActive(true);
				m_DungeonKindName.text = GetBattleModeName((int)select);
				break;
			default:
				m_DungeonKindName.gameObject.SetActive(true);
				m_DungeonLimitedName.gameObject.SetActive(false);
				m_DungeonKindName.text = GetBattleModeName((int)select);
				break;
		}
	}

	//================================================================================
	/// <summary>
	/// ダンジョン表示の状態変更
	/// </summary>
	private void ChangeDispDungeon()
	{
		int index = m_SelectDungeonIndex;
		// -1 comes from Initialize or from OnValueChangedDungeonKind when no entry matches the row
		// text.
		if (index == -1)
		{
			m_DungeonIcon.gameObject.SetActive(false);
			m_DungeonSymbol.gameObject.SetActive(false);
			m_DungeonName.gameObject.SetActive(false);
			m_DungeonNameEn.gameObject.SetActive(false);
		}
		else
		{
			UnityUI.AlphaSplitAtlas atlas = null;
			// 読み込み済みならそれを採用
			if (m_LoadDict.ContainsKey(m_DungeonDataList[index].atlasName) == true &&
				m_LoadDict[m_DungeonDataList[index].atlasName] != null)
			{
				// A non-null cache entry means the atlas is ready, so LoadAtlas here is expected
				// to hand it back at once.
				atlas = m_DungeonResource.LoadAtlas(m_DungeonDataList[index].atlasName);
			}
			else
			{
				// When the atlas is not ready, nothing is shown yet. The action re-runs this
				// method after a load, and the recursive call reads m_SelectDungeonIndex again, so
				// the dungeon selected at that moment is shown.
				LoadDungeonResource(m_DungeonDataList[index].atlasName, () =>
				{
					// アセット読み込みのあとに実行する同一選択アクション
					UnityUI.AlphaSplitAtlas retAtlas = m_DungeonResource.LoadAtlas(m_DungeonDataList[index].atlasName);
					// A null cache entry is replaced once a real atlas arrives, but a non-null
					// entry is never overwritten.
					if (m_LoadDict.ContainsKey(m_DungeonDataList[index].atlasName) == false ||
						(retAtlas != null && m_LoadDict[m_DungeonDataList[index].atlasName] == null))
					{
						m_LoadDict[m_DungeonDataList[index].atlasName] = retAtlas;
					}
					// If the atlas is still null, this call registers the action again and keeps
					// waiting for the next load event.
					ChangeDispDungeon();
				});
				return;
			}

			m_DungeonIcon.gameObject.SetActive(true);
			m_DungeonSymbol.gameObject.SetActive(true);
			m_DungeonName.gameObject.SetActive(true);
			m_DungeonNameEn.gameObject.SetActive(true);

			m_DungeonIcon.Atlas = atlas;
			// The sprite name is built by inserting the dungeonKind value into the icon name
			// format; the symbol below works the same way.
			m_DungeonIcon.SetSprite(string.Format(TorokkoConst.DUNGEON_ICON_NAME, m_DungeonDataList[index].dungeonKind));

			m_DungeonSymbol.Atlas = atlas;
			m_DungeonSymbol.SetSprite(string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, m_DungeonDataList[index].dungeonKind));

			m_DungeonName.text = m_DungeonDataList[index].name;
			m_DungeonNameEn.text =m_DungeonDataList[index].nameEn;
		}
	}

	//================================================================================
	/// <summary>
	/// リミテッド表示の状態変更
	/// </summary>
	private void ChangeDispLimitedName()
	{
		int[] select = GetLimitedBattle(m_SelectLimitedBattleIndex);
		string limitedName = string.Empty;
		// Lists every kind on its own line, each followed by a newline; for example, a single-kind
		// entry gives its name plus one trailing newline.
		for (int i = 0; i < select.Length; i++)
		{
			limitedName += GetLimitedBattleName(select[i]) + "\n";

		}

		m_DungeonLimitedName.text = limitedName;
	}

	//================================================================================
	/// <summary>
	/// チーム作成API
	/// </summary>
	private void TeamCreateAPI(uint mapId)
	{
		// Blocks taps for 0.5 seconds to stop a second request; both result handlers close the
		// guard again.
		MenuManager.OpenTapGuard(0.5f);

		NetworkAPI_FreeBattleCreateRoom api = new NetworkAPI_FreeBattleCreateRoom();
		api.Run(
	mapId,
	(_api) => OnSuccessCreateRoom(_api),
	(_api) => OnErrorCreateRoom(_api)
);
	}

	//================================================================================
	// Logic Event
	//--------------------------------------------------------------------------------
	/// <summary>
	/// ダンジョンプルダウン開いた
	/// </summary>
	public void OnCreateDropdownDungeonList()
	{
		// The arrow turns 180 degrees when the list opens and again when it closes, so it stays
		// correct only while open and close events come in pairs.
		PlaySubmitSE();
		// 矢印を画転させる処理
		m_SelectDungeonArrow.transform.Rotate(new Vector3(0, 0, 180));
	}

	//================================================================================
	/// <summary>
	/// ダンジョンプルダウン閉じた
	/// </summary>
	public void OnDestroyDropdownDungeonList()
	{
		PlaySelectSE();

		// 矢印を画転させる処理
		m_SelectDungeonArrow.transform.Rotate(new Vector3(0, 0, 180));
	}

	//================================================================================
	/// <summary>
	/// バトルモードプルダウン開いた
	/// </summary>
	public void OnCreateDropdownBattleModeList()
	{
		PlaySubmitSE();

		// 矢印を画転させる処理
		m_SelectBattleArrow.transform.Rotate(new Vector3(0, 0, 180));
	}

	//================================================================================
	/// <summary>
	/// バトルモードプルダウン閉じた
	/// </summary>
	public void OnDestroyDropdownBattleModeList()
	{
		PlaySelectSE();

		// 矢印を画転させる処理
		m_SelectBattleArrow.transform.Rotate(new Vector3(0, 0, 180));
	}

	//================================================================================
	/// <summary>
	/// 制限ありバトルモードプルダウン開いた
	/// </summary>
	public void OnCreateDropdownLimitedBattleList()
	{
		PlaySubmitSE();

		// 矢印を画転させる処理
		m_SelectLimitedBattleArrow.transform.Rotate(new Vector3(0, 0, 180));
	}

	//================================================================================
	/// <summary>
	/// 制限ありモードプルダウン閉じた
	/// </summary>
	public void OnDestroyDropdownLimitedBattleList()
	{
		PlaySelectSE();

		// 矢印を画転させる処理
		m_SelectLimitedBattleArrow.transform.Rotate(new Vector3(0, 0, 180));
	}


	//================================================================================
	/// <summary>
	/// 決定音を再生
	/// </summary>
	private void PlaySubmitSE()
	{
		TorokkoSound.PlaySubmitSe();
	}

	//================================================================================
	/// <summary>
	/// 選択した時の音を再生
	/// </summary>
	private void PlaySelectSE()
	{
		TorokkoSound.PlaySelectSe();
	}

	//================================================================================
	/// <summary>
	/// ダンジョン選択
	/// </summary>
	/// <param name="_index">Index.</param>
	public void OnValueChangedDungeonKind(int _index)
	{
		// Maps the row back to the first dungeon entry with the same name, so for shared names
		// only that first entry's kind and atlas are ever used. The result is -1 if nothing
		// matches.
		m_SelectDungeonIndex = System.Array.FindIndex(m_DungeonDataList, d => d.name == m_SelectDungeonDropDown.options[_index].text);
		ChangeDispDungeon();
	}

	//================================================================================
	/// <summary>
	/// バトルモード選択
	/// </summary>
	/// <param name="_index">Index.</param>
	public void OnValueChangedBattleModeKind(int _index)
	{
		// With two rows, the row index is used directly as an index into m_BattleModeList.
		m_SelectBattleModeIndex = _index;
		// Both refreshes are needed: the mode label changes, and the condition dropdown becomes
		// enabled or disabled.
		ChangeDispDungeonKindName();
		ChangeSelectLimitedBattleActive();
	}

	//================================================================================
	/// <summary>
	/// 制限ありバトルモード選択
	/// </summary>
	/// <param name="_index">Index.</param>
	public void OnValueChangedLimitedBattleKind(int _index)
	{
		// Stored even while the mode is not Limited; GetSelectMapId discards it in that case.
		m_SelectLimitedBattleIndex = _index;
		ChangeDispLimitedName();
	}

	//================================================================================
	/// <summary>
	/// 部屋作成ボタン押下
	/// </summary>
	public void OnClickCreateRoom()
	{
		// Checks run in this order, and the first failing check shows its own alert and stops:
		// dungeon, mode, condition (only for Limited), difficulty, then the data lookups.
		eMapKind select = GetBattleMode(m_SelectBattleModeIndex);

		// ダンジョンが選択されていなければ表示して終了
		if (m_SelectDungeonIndex == -1)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("FreeBattle_CreateRoom"),
				TextGetter.Get("FreeBattle_CreateRoom_DungeonKindError"),
				TextGetter.Get("Popup_Ok"),
				(alert, which) => alert.Dismiss());
			return;
		}

		// バトルモードが選択されていなければ表示して終了
		if (m_SelectBattleModeIndex == -1)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("FreeBattle_CreateRoom"),
				TextGetter.Get("FreeBattle_CreateRoom_BattleModeError"),
				TextGetter.Get("Popup_Ok"),
				(alert, which) => alert.Dismiss());
			return;
		}
		// 制限ありの場合リミテッド条件が指定されていなければ表示して終了
		if (select == eMapKind.Limited && m_SelectLimitedBattleIndex == -1)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("FreeBattle_CreateRoom"),
				TextGetter.Get("FreeBattle_CreateRoom_LimitedBattleError"),
				TextGetter.Get("Popup_Ok"),
				(alert, which) => alert.Dismiss());
			return;
		}

		// 難易度指定がなければ表示して終了
		if (m_SelectDifficultyIndex == 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("FreeBattle_CreateRoom"),
				TextGetter.Get("FreeBattle_CreateRoom_DifficultyError"),
				TextGetter.Get("Popup_Ok"),
				(alert, which) => alert.Dismiss());
			return;
		}

		// This catches a mode row that maps to Invalid or a dungeon index outside
		// m_DungeonDataList.
		MasterDungeonSymbol.MasterDungeonSymbolData selectDungeon = GetDungeonData(m_SelectDungeonIndex);
		if (selectDungeon == null || 
			select == eMapKind.Invalid)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("FreeBattle_CreateRoom"),
				TextGetter.Get("FreeBattle_CreateRoom_SelectCreateRoomError"),
				TextGetter.Get("Popup_Ok"),
				(alert, which) => alert.Dismiss());
			return;
		}

		int[] limitedKind = GetLimitedBattle(m_SelectLimitedBattleIndex);
		string message = string.Empty;
		// For Limited, the confirmation includes the condition names, each followed by a
		// full-width space; other modes use the shorter two-argument text.
		if (select == eMapKind.Limited)
		{
			System.Text.StringBuilder kindBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < limitedKind.Length; i++)
			{
				kindBuilder.Append(GetLimitedBattleName(limitedKind[i]));
				kindBuilder.Append("　");
			}
			message = string.Format(TextGetter.Get("FreeBattle_CreateRoom_Limited_CreateRoomConfirmation"), selectDungeon.name, GetBattleModeName((int)select), kindBuilder.ToString());
		}
		else
		{
			message = string.Format(TextGetter.Get("FreeBattle_CreateRoom_CreateRoomConfirmation"), selectDungeon.name, GetBattleModeName((int)select));
		}

		// The mode is passed as its uint enum value. The condition array may be non-null here even
		// for other modes; GetSelectMapId handles that.
		uint mapId = GetSelectMapId(GetDungeonData(m_SelectDungeonIndex).dungeonKind, (uint)GetBattleMode(m_SelectBattleModeIndex), GetLimitedBattle(m_SelectLimitedBattleIndex));
		// 0 is the value GetSelectMapId returns when no master map matches all the criteria.
		if (mapId == 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("FreeBattle_CreateRoom"),
				TextGetter.Get("FreeBattle_CreateRoom_MapKindError"),
				TextGetter.Get("Popup_Ok"),
				(alert, which) => alert.Dismiss());
			return;
		}
		// The request is sent only after the user confirms. mapId is captured here, so later
		// dropdown changes do not affect it.
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("FreeBattle_CreateRoom"),
				message,
				TextGetter.Get("Popup_Yes"),
				(alert, which) =>
				{
					alert.Dismiss();
					TeamCreateAPI(mapId);
				},
				TextGetter.Get("Popup_No"),
				(alert, which) => alert.Dismiss()
				);
	}
	//=========================================================================================
	// 部屋作成成功時
	//-----------------------------------------------------------------------------------------
	private void OnSuccessCreateRoom(NetworkAPI_BaseType<FreeBattleRoomData> _api)
	{
		MenuManager.CloseTapGuard();

		// Hands the server's room data to the delegate from Initialize, which decides what happens
		// next.
		m_Callback(_api.Response);
	}

	//================================================================================
	private void OnErrorCreateRoom(NetworkAPI_BaseType<FreeBattleRoomData> _api)
	{
		MenuManager.CloseTapGuard();

		// The popup data is read before the alert opens so the callback below can use its
		// leftBtnUrl.
		PopupData popupData = _api.GetPopupData();
		MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<FreeBattleRoomData>(
            _api,
            (alert, which) => alert.Dismiss(),
            (alert) =>
            {
                // Only an error popup with a non-empty leftBtnUrl leads to a screen transition;
                // otherwise the alert just closes.
                if (popupData != null && string.IsNullOrEmpty(popupData.leftBtnUrl) == false)
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
            });
	}

	//================================================================================
	// ***** 通常リソースアクセス関連 *****
	//--------------------------------------------------------------------------------
	/// <summary>
	/// ダンジョンアトラスのロード呼び出し
	/// </summary>
	/// <param name="_atlasName">アトラス名</param>
	/// <param name="onLoaded">読み込み後のアクション</param>
	private UnityUI.AlphaSplitAtlas LoadDungeonResource(string _atlasName, System.Action onLoaded)
	{
		// Registered before LoadAtlas, so a load that finishes during this call still runs the new
		// action.
		m_OnLoadedDungeonResource = onLoaded;
		UnityUI.AlphaSplitAtlas retAtlas = m_DungeonResource.LoadAtlas(_atlasName);
		// Same caching rule as in ChangeDispDungeon: a missing entry is added even if null, and
		// only a null entry gets replaced by a real atlas.
		if (m_LoadDict.ContainsKey(_atlasName) == false ||
			(retAtlas != null && m_LoadDict[_atlasName] == null))
		{
			m_LoadDict[_atlasName] = retAtlas;
		}
		return retAtlas;
	}

	//================================================================================
	/// <summary>
	/// ダンジョンアトラスのロードコールバック
	/// </summary>
	private void OnLoadedDungeonResource()
	{
		// A load event that arrives before any request has registered an action does nothing.
		if (m_OnLoadedDungeonResource != null)
		{
			m_OnLoadedDungeonResource();
		}
	}

	//================================================================================
	/// <summary>
	/// ひとつ前の画面に遷移
	/// </summary>
	private void GoBackPrevScreen()
	{
		// The transfer data is set before the transition so that BattleFrontTopMenu opens on the
		// free-battle top page.
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(
			KeyConst.KEY_BATTLEFRONT_TRANSFERDATA,
			new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
		m_NaviMenu.ScreenTransitions(eScreenId.BattleFrontTopMenu);
	}

	//================================================================================
	/// <summary>
	/// ダンジョンマスター取り出し
	/// </summary>
	/// <param name="_index"></param>
	/// <returns></returns>
	private MasterDungeonSymbol.MasterDungeonSymbolData GetDungeonData(int _index)
	{
		// Returns null for -1 or any index beyond the array, and callers check for that instead of
		// a range.
		if (_index >= 0 && _index < m_DungeonDataList.Length)
		{
			return m_DungeonDataList[_index];
		}
		
		return null;
	}

	//================================================================================
	/// <summary>
	/// バトルモードマスター取り出し
	/// </summary>
	/// <param name="_index"></param>
	/// <returns></returns>
	private eMapKind GetBattleMode(int _index)
	{
		// Index -1, the "no mode" state, and indexes outside the array both give Invalid.
		if (_index >= 0 && _index < m_BattleModeList.Length)
		{
			return m_BattleModeList[_index];
		}
		return eMapKind.Invalid;
	}

	//================================================================================
	/// <summary>
	/// 制限ありマスター取り出し
	/// </summary>
	/// <param name="_index"></param>
	/// <returns></returns>
	private int[] GetLimitedBattle(int _index)
	{
		// Returns null for no selection or an empty list; GetSelectMapId treats null as "no
		// condition filter".
		if (_index >= 0 && _index < m_LimitedBattleList.Count)
		{
			return m_LimitedBattleList[_index];
		}
		return null;
	}

	//================================================================================
	/// <summary>
	/// バトルモード名前取り出し
	/// </summary>
	/// <param name="_mapKind"></param>
	/// <returns></returns>
	private string GetBattleModeName(int _mapKind)
	{
		// The label key is the prefix plus the numeric enum value: a mode with value n reads
		// "Map_Kind_n".
		return TextGetter.Get(BATTLE_MODE_NAME_FRONT + _mapKind);
	}

	// ================================================================================
	/// <summary>
	/// 制限ありバトルマスター名前取り出し
	/// </summary>
	/// <param name="_limitedBattleKind"></param>
	/// <returns></returns>
	private string GetLimitedBattleName(int _limitedBattleKind)
	{
		IList<LimitedModeJsonData.LimitedModeData> limitedModeList = mLimitedModeJsonData.LimitedModeList;
		// Linear search for the first entry with the given kind; an unknown kind gives an empty
		// name.
		for (int i = 0; i < limitedModeList.Count; i++)
		{
			if (limitedModeList[i].LimitedKind == _limitedBattleKind)
			{
				return limitedModeList[i].Name;
			}
		}
		return string.Empty;
	}

	//================================================================================
	/// <summary>
	/// ダンジョン選択から選択したものを取り出し
	/// </summary>
	/// <param name="_dungeonKind"></param>
	/// <param name="_mapKind"></param>
	/// <param name="_limitedKind"></param>
	/// <returns></returns>
	private uint GetSelectMapId(uint _dungeonKind, uint _mapKind, int[] _limitedKind)
	{
		// Fixed at 4 here; the room's difficulty does not come from m_SelectDifficultyIndex.
		int _difficulty = 4;
		// 制限ありじゃないのに制限情報が存在していたら入っている値は残っているはず空にしておく
		// ※ 最初は制限ありで選択して途中で制限ありモード以外選択に変えた場合ここをはさまないと制限ありで検索しちゃう
		if (_mapKind != (uint)eMapKind.Limited)
		{
			_limitedKind = null;
		}
		// A map must match dungeon, mode, difficulty 4 and the free battle kind. When a condition
		// set is given, its limitedKinds must also match it as a set.
		MasterMap.MasterMapData[] maps = MasterMap.ToArray();
		// 選択したマップ情報を取り出し(同一ダンジョンに複数マップがあるものはマップIDが最大のものを採用する)
		MasterMap.MasterMapData[] selectMaps = System.Array.FindAll(maps, map =>
			map.dungeonKind == _dungeonKind &&
			map.mapKind == _mapKind &&
			map.difficulty == _difficulty &&
			map.battleKind == (uint)eBattleKind.BATTLE_KIND_FREE &&
			(_limitedKind == null || IsLimitedKind(map, _limitedKind))
		);
		MasterMap.MasterMapData selectMap = null;
		// Keeps the largest ID; for example, matches with IDs 101 and 105 give 105, whatever their
		// order in the master.
		for (int i = 0; i < selectMaps.Length; i++)
		{
			MasterMap.MasterMapData map = selectMaps[i];
			if (selectMap == null || selectMap.mapId < map.mapId)
			{
				selectMap = map;
			}
		}

		if (selectMap != null)
		{
			return selectMap.mapId;
		}
		// 0 signals "no map"; OnClickCreateRoom shows the map-kind error for it.
		return 0;
	}

	//================================================================================
	/// <summary>
	/// モード選択から存在確認
	/// </summary>
	/// <param name="_mapKind"></param>
	/// <param name="_difficulty"></param>
	/// <returns></returns>
	private bool IsSelectMapId(uint _mapKind, int _difficulty)
	{
		// Checks whether any free-battle map exists for the mode and difficulty, across all
		// dungeons and regardless of limited conditions.
		MasterMap.MasterMapData[] maps = MasterMap.ToArray();
		MasterMap.MasterMapData selectMap = System.Array.Find(maps, map =>
			map.mapKind == _mapKind &&
			map.difficulty == _difficulty &&
			map.battleKind == (uint)eBattleKind.BATTLE_KIND_FREE
		);
		return selectMap != null;
	}

	//================================================================================
	/// <summary>
	/// ダンジョン条件比較
	/// </summary>
	/// <param name="_selectMap"></param>
	/// <param name="_limitedKind"></param>
	/// <returns></returns>
	bool IsLimitedKind(MasterMap.MasterMapData _selectMap, int[] _limitedKind)
	{
		int[] limitedKinds = _selectMap.limitedKinds;
		// Equal lengths are required first, so a map with {3,5} does not match a request for {3}
		// alone.
		if (limitedKinds.Length != _limitedKind.Length)
		{
			return false;
		}

		// Order does not matter: {5,3} matches a map with {3,5}. Since only presence is checked, a
		// request of {3,3} would also match {3,5}.
		for (int i = 0; i < _limitedKind.Length; i++)
		{
			if (System.Array.IndexOf(limitedKinds, _limitedKind[i]) == -1)
			{
				return false;
			}
		}

		return true;
	}
}
