/*
 * Drives one dungeon or battle-mode symbol cell in a list. Initialize stores the InitData, looks
 * up the symbol master record for its dungeon kind, and fills the cell through one of two paths:
 * SetParam, which uses an atlas-based icon, or SetParam_BattleArena, which uses a frame-animated
 * sprite when BattleModeSelectData is set. The status and flag values then choose the lock icon,
 * the corner icons and the unlock-condition text. On locked cells, chained iTween tweens show or
 * hide the unlock text behind the menu tap guard. UnlockAnimStart runs a timed coroutine that
 * spawns a glitter effect and fades the icon to full brightness, and m_isUnlockAnimMoving makes
 * SetIconImg and SetImgColor skip while that coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static DungeonListMenu;
using UnityEngine;
using UnityUI;

public class DungeonSymbolListItem : MonoBehaviour, ListView.IListItem {
	/// <summary>
	/// Per-cell setup values. The constructor derives the three image names by formatting
	/// DungeonKind into the TorokkoConst patterns, so they match the kind that was passed in.
	/// </summary>
	public struct InitData {
		public uint DungeonKind { get; private set; }
		public bool IsAnimation { get; private set; }
		public eDungeonFlag IconsFlag { get; private set; }
		public eDungeonStatus SymbolStatus { get; private set; }
		public string IconImageName { get; private set; }
		public string SymbolImageName { get; private set; }
		public string NameImageName { get; private set; }
		public ExtremeDungeonData DailyData { get; private set; }
		public bool IsUnlockTextFind { get; private set; }
		public BattleModeSelectData BattleModeSelectData { get; private set; }
		/// <summary>
		/// The : this() call assigns every auto-property backing field first, which lets the struct
		/// constructor use the private setters.
		/// </summary>
		public InitData(uint _dungeonKind,
						bool _isAnimtaion = false,
						eDungeonFlag _iconsFlag = eDungeonFlag.None,
						eDungeonStatus _symbolStatus = eDungeonStatus.None,
						ExtremeDungeonData _dailyData = null,
						bool _isUnlockTextFind = false,
            BattleModeSelectData _data = null) : this() {
      DungeonKind = _dungeonKind;
			IsAnimation = _isAnimtaion;
			IconsFlag = _iconsFlag;
			SymbolStatus = _symbolStatus;
			DailyData = _dailyData;
			IsUnlockTextFind = _isUnlockTextFind;
			IconImageName = string.Format(TorokkoConst.DUNGEON_ICON_NAME, DungeonKind);
			SymbolImageName = string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, DungeonKind);
			NameImageName = string.Format(TorokkoConst.DUNGEON_TYPE_NAME, DungeonKind);
			BattleModeSelectData = _data;
        }
	}
	
	/// <summary>
	/// SetActive is called only when the state would change. The index must be inside
	/// m_ChatBalloon.
	/// </summary>
	public  void  setDispChatBalloon(int  index, bool  isDisp)  {
		if (m_ChatBalloon[ index ].gameObject.activeSelf != isDisp) {
			m_ChatBalloon[ index ].gameObject.SetActive(isDisp);
		}
	}
	/// <summary>
	/// Initializes the balloon at index with this item as its owner.
	/// </summary>
	public  void  setChatData(int  index, ChatData  data)  {
		m_ChatBalloon[ index ].Initialize(this);
	}
	
	public  void  setChatBalloonScale(int  index, float  fScale)  {
		m_ChatBalloon[ index ].gameObject.transform.SetScale(fScale);
	}
	
	// none save
	protected MasterDungeonSymbol.MasterDungeonSymbolData m_SymbolMaster;

	[SerializeField]
	private AlphaSplitImage m_imgDungeonSymbol;
	[SerializeField]
	private GameObject m_imgNewIcon;
	[SerializeField]
	private GameObject m_imgFriendIcon;
	[SerializeField]
	private GameObject m_imgGuildIcon;
	[SerializeField]
	private GameObject m_imgLineFriendIcon;
	[SerializeField]
	private UnityEngine.UI.Image m_imgLockIcon;
	[SerializeField]
	private RectTransform m_ObjUnlockDungeonTxt;
	[SerializeField]
	private UnityEngine.UI.Text m_txtUnlockDungeon;
	[SerializeField]
  private UnityEngine.UI.Text m_txtDailyBattle;
  [SerializeField]
	private RemainingTimeText m_txtDailyBattleTime;
  [SerializeField]
	private RectTransform m_objAnimationRoot;
  [SerializeField]
	private GameObject m_dailyMapRoot;
  // iteminit
  private InitData m_Data;
	/// <summary>
	/// Stays -1 until Initialize stores the list index that GetIndex returns.
	/// </summary>
	private int m_nIndex = -1;
	/// <summary>
	/// Receives this item as its argument when tapped. If it is null, taps do nothing.
	/// </summary>
	private System.Action<object> m_OnTapCallback;
	/// <summary>
	/// Maps an atlas name to a loaded atlas. SetParam treats a null result by hiding the symbol
	/// image.
	/// </summary>
	private System.Func<string, AlphaSplitAtlas> m_GetAtlas;
	// unlock
	private GameObject m_UnlockBGEffect;
	/// <summary>
	/// Parent transform for the glitter effect that UnlockAnimStart instantiates.
	/// </summary>
	[SerializeField]
	private RectTransform m_objLockAnimRoot;
	/// <summary>
	/// Awake may clear this button's FlickReceiver, and SetIconImg switches its interactable flag
	/// by status.
	/// </summary>
	[SerializeField]
	private DragTapButton m_ThisItemButton;
	/// <summary>
	/// True from UnlockAnimStart until UnlockAnimation reaches its end callback. While it is set,
	/// SetIconImg returns early and SetImgColor ignores calls that are not from the animation, so
	/// list refreshes cannot overwrite the fade.
	/// </summary>
	private bool m_isUnlockAnimMoving;

	/// <summary>
	/// SetDailyMap gives this icon and m_RightCourseIcon the same map-kind sprite.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_LeftCourseIcon;  //Dungeon
  [SerializeField]
  private AlphaSplitImage m_RightCourseIcon; //Dungeon

  private const float CONST_INIT_ANIMTION_POS_Y = 230.0f;		// 各ダンジョンのアニメーション初期値
	/// <summary>
	/// FadeAnimation spreads the remaining brightness gap over this many seconds. For example, red
	/// 0.5 leaves a gap of 0.5, so it rises at 0.5 / 0.4 = 1.25 per second and reaches 1.0 after
	/// about 0.4 s.
	/// </summary>
	private const float CONST_ICON_FADETIME = 0.4f;						// 解放されるダンジョンの照明が点くまでの時間
	/// <summary>
	/// Timeline of UnlockAnimation: the fade starts 0.8 s after the effect appears, the end
	/// callback runs 1.1 s later (1.9 s in), and the effect is destroyed 0.5 s after that (2.4 s
	/// in).
	/// </summary>
	private const float CONST_UNLOCK_ANIMATION_WAIT_TIME_ONE = 0.8f;		// 解放ダンジョンのアニメーション開始から照明が点くまで
	private const float CONST_UNLOCK_ANIMATION_WAIT_TIME_TWO = 1.1f;		// 照明が点いてから各ダンジョンに戻るまで
	private const float CONST_UNLOCK_ANIMATION_WAIT_TIME_THREE = 0.5f;       // 各ダンジョンが戻ってから解放ダンジョンにアクセスできるようにするまで

	/// <summary>
	/// Open pose of the lock icon: scale 0.68, raised to y 34. The closed pose is scale 1 at y 0.
	/// SetOpenState and SetCloseState jump straight to these poses, and the tweens animate between
	/// them.
	/// </summary>
	private const float CONST_UNLOCK_MOVE_SCALE = 0.68f;		// 解放時/ロック時のダンジョンの大きさ
	private const float CONST_UNLOCK_MOVE_POSY = 34.0f;			// 解放時のダンジョンの移動先Y座標
	private const float CONST_UNLOCK_MOVE_INIT_POSY = 0.0f;     // ロック時のダンジョンの戻し先Y座標
	private const float CONST_UNLOCK_MOVE_TIME = 0.1f;			// 解放・ロック時の移動にかかる時間
	private const float CONST_UNLOCK_MOVE_OPEN_TEXTFIELD_TIME = 0.15f;       // 解放時のダンジョン下に出てくる文字にかかる時間
	private const float CONST_UNLOCK_MOVE_CLOSE_TEXTFIELD_TIME = 0.10f;       // ロック時のダンジョン下に出てくる文字にかかる時間
    

	// unlock txt
	private bool m_IsUnlockTextFind = false;		// ダンジョン下文字を出したかどうか
	/// <summary>
	/// Stored by UnlockTextAnim and invoked when either the open or the close tween chain
	/// completes.
	/// </summary>
	private System.Action m_UnlockTxtFindEndCallback;

  [Header("----- 4th -----------------")]
  [SerializeField] private ArenaRankBadgeComponent m_RankBadge = null;

	/// <summary>
	/// Set only by SetParam_BattleArena. Update does nothing until it is true.
	/// </summary>
	private bool m_IsAnimationIcon = false;
  private bool m_IsSelectIcon = false;
  /// <summary>
  /// Frames counted since the last sprite swap.
  /// </summary>
  private uint m_uiAnimationFrame = 0u;
  /// <summary>
  /// Current sprite frame: 1 or 2 when not selected, 3 or 4 when selected.
  /// </summary>
  private int m_iAnimationIndex = 1;

	// チャット用吹き出し
  [Header("----- Chat Balloon -----------------")]
  [SerializeField] GameObject m_ChatBalloonRoot = null;
  /// <summary>
  /// Addressed by index through setDispChatBalloon, setChatData and setChatBalloonScale.
  /// </summary>
  [SerializeField] ChatBalloon2[] m_ChatBalloon = null;

  System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();

	// 外部プロパティ
	public bool IsUnlockTextFind { get { return m_IsUnlockTextFind; } }
	void Awake() {
		//チュートリアルが終了してなければボタン演出なし
		if(TutorialController.Instance.GetCurrentStep() < NextTutorial.FINISH_LISTMENUTUTORIAL) {
			m_ThisItemButton.FlickReceiver = null;
		}
	}
	// プロトタイプ　ここから
	private string GetBattleArenaSpriteName(int no) {
    // Builds a frame sprite name from a per-mode prefix and the frame number. For the arena kind,
    // no 3 gives battleModeIcon_BattleArena03. The 0 is literal, so a number above 9 yields three
    // digits.
    if( m_SymbolMaster.dungeonKind == BattleModeSelectMenu.CONST_BATTLEARENA_ID ) {
		  return string.Format("battleModeIcon_BattleArena0{0}", no);
    }
    else if( m_SymbolMaster.dungeonKind == BattleModeSelectMenu.CONST_BATTLECAMPAIGN_ID ) {
		  return string.Format("battleModeIcon_BattleCP0{0}", no );
    }
    else if( m_SymbolMaster.dungeonKind == BattleModeSelectMenu.CONST_GUILD_ID ) {
      return string.Format("battleModeIcon_GuildBattle0{0}", no );
    }
    else if( m_SymbolMaster.dungeonKind == BattleModeSelectMenu.CONST_NORMAL_ID ) {
      return string.Format("battleModeIcon_DungeonBattle0{0}", no);
    }

    // A kind outside the four battle modes is logged and yields an empty sprite name.
    Debug.Log("Unknown dungeonKind:" + m_SymbolMaster.dungeonKind);
    return string.Empty;

	}

  void Update() {
    if( m_IsAnimationIcon == false ) {
      return ;
    }

    // The counter runs 1 to 6 and resets once it exceeds 5, so the sprite swaps every 6th frame.
    ++m_uiAnimationFrame;
    if( 5u < m_uiAnimationFrame ) {
      m_uiAnimationFrame = 0u;
      // A change of selection moves the frame into the other pair at the next swap. For example,
      // index 2 with selection on becomes 3, because only 3 maps to 4.
      if( m_IsSelectIcon == false ) {
        m_iAnimationIndex = (m_iAnimationIndex == 1 ? 2 : 1);
      }
      else {
        m_iAnimationIndex = (m_iAnimationIndex == 3 ? 4 : 3);
      }
      m_imgDungeonSymbol.SetSprite(GetBattleArenaSpriteName(m_iAnimationIndex));
    }
	}

	private void LateUpdate() {
	}

	// 初期化
	public void Initialize(int _index, InitData _data, System.Func<string, AlphaSplitAtlas> _getAtlas, System.Action<object> _onCallback) {
		// Initialize must run before the other methods, which read m_Data and m_SymbolMaster.
		m_nIndex = _index;
		m_Data = _data;
		m_GetAtlas = _getAtlas;
		m_SymbolMaster = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(m_Data.DungeonKind.ToString());
		m_OnTapCallback = _onCallback;
    
		// Seeds the toggle state, so UnlockTextAnim opens or closes starting from the state the
		// caller passed.
		m_IsUnlockTextFind = m_Data.IsUnlockTextFind;

    // Without BattleModeSelectData the cell is a dungeon with an atlas icon; with it, the cell is
    // an animated battle-mode icon.
    if (m_Data.BattleModeSelectData == null) {
			SetParam();
		} else {
			SetParam_BattleArena();
    }

    // The badge uses the arena user's first and second class, so it shows only when both arena
    // data and the arena kind are present.
    if(m_RankBadge != null) {
      if( m_Data.BattleModeSelectData != null && IsBattleArena() == true ) {
        m_RankBadge.Initialize(m_Data.BattleModeSelectData.UserBattleArenaData.FirstClass, m_Data.BattleModeSelectData.UserBattleArenaData.SecondClass );
        m_RankBadge.gameObject.SetActive(true);
      }
      else {
        m_RankBadge.gameObject.SetActive(false);
      }
    }

	}

	// シンボルアイコンの設定
	private void SetParam() {
		// If no atlas is available, the symbol is hidden and its Atlas stays unset, so
		// IsIconLoadComp keeps returning false for it.
		AlphaSplitAtlas atlas = m_GetAtlas(m_SymbolMaster.atlasName);
		if (atlas == null) {
			m_imgDungeonSymbol.gameObject.SetActive(false);
		} else {
			m_imgDungeonSymbol.gameObject.SetActive(true);
			m_imgDungeonSymbol.Atlas = atlas;
			m_imgDungeonSymbol.SetSprite(m_Data.IconImageName);
		}

		// Here the text is opened when IsUnlockTextFind is true, the same as
		// SetParam_BattleArena.
		if (m_Data.IsUnlockTextFind) {
			SetOpenState();
		} else {
			SetCloseState();
		}

		// Runs after the open or close pose is applied, so the lock-icon visibility is decided
		// last.
		SetIconImg();
		// デイリーダンジョン
    SetDailyMap();
	}

	private void SetParam_BattleArena() {
			// Turns on the frame animation in Update and shows frame 1 right away. No atlas is
			// assigned on this path.
			m_imgDungeonSymbol.gameObject.SetActive(true);
      m_IsAnimationIcon = true;
			m_imgDungeonSymbol.SetSprite(GetBattleArenaSpriteName(1));


		if (m_Data.IsUnlockTextFind) {
			SetOpenState();
		} else {
			SetCloseState();
		}

		SetIconImg();
		// デイリーダンジョン
    SetDailyMap();
	}

  private void SetDailyMap() {
    // The daily panel shows only when daily data exists, its end time has not passed, and its map
    // kind is not the default value.
    if (m_Data.DailyData == null) {
      m_dailyMapRoot.SetActive(false);
      return;
    }

    // Seconds left until the end time, measured against local time corrected by the server offset.
    // An end time that has already passed gives a negative count and hides the panel.
    double timeCount = (m_Data.DailyData.extremeMapEndTime - (DateTime.Now + NetworkAPI.GetDiffTimeFromServer())).TotalSeconds;
    if (timeCount < 0) {
      m_dailyMapRoot.SetActive(false);
      return;
    }

    // The default enum value means there is no special map to show.
    if (m_Data.DailyData.mapKind == default(eMapKind)) {
		m_dailyMapRoot.SetActive(false);
		return;
	  }



    m_dailyMapRoot.SetActive(true);
    // The text key is built from the enum's integer value, so a map kind with value 3 reads
    // Map_Kind_3.
    m_txtDailyBattle.text = TextGetter.Get("Map_Kind_" + (int)m_Data.DailyData.mapKind);
    m_txtDailyBattleTime.SetTime(m_Data.DailyData.extremeMapEndTime);

    string spriteName = TorokkoUtil.GetSepcialMapIconSpriteName(m_Data.DailyData.mapKind);
    m_LeftCourseIcon.SetSprite( spriteName , doSetNativeSize:true);   //Dungeon
    m_RightCourseIcon.SetSprite(spriteName, doSetNativeSize:true);    //Dungeon
  }

	// 右上のアイコン設定
	private void SetIconImg() {
		// ロック時に手を加えちゃわないようにスキップ
		if (m_isUnlockAnimMoving) {
			return;
		}
		// Locked keeps the button tappable, greys the icon, shows the lock and sets the
		// unlock-condition text. New greys the icon and shows the lock but makes the button
		// untappable. Every other status shows at most one corner icon.
		switch (m_Data.SymbolStatus) {
			case eDungeonStatus.Locked:
				m_ThisItemButton.interactable = true;
				SetImgColor(UtilColor.Gray80);
				m_imgLockIcon.gameObject.SetActive(true);
				m_imgFriendIcon.gameObject.SetActive(false);
				m_imgGuildIcon.gameObject.SetActive(false);
				m_imgLineFriendIcon.SetActive(false);
				m_imgNewIcon.SetActive(false);
				SetTrophyText();
				break;
			case eDungeonStatus.New:
				m_ThisItemButton.interactable = false;
				SetImgColor(UtilColor.Gray80);
				m_imgLockIcon.gameObject.SetActive(true);
				m_imgFriendIcon.gameObject.SetActive(false);
				m_imgGuildIcon.gameObject.SetActive(false);
				m_imgLineFriendIcon.SetActive(false);
				m_imgNewIcon.SetActive(false);
				break;
			default:
				m_ThisItemButton.interactable = true;
				m_imgLockIcon.gameObject.SetActive(false);
				m_imgNewIcon.SetActive( Util.IsBit( (byte)m_Data.IconsFlag, (uint)eDungeonFlag.New ) );
				m_imgFriendIcon.gameObject.SetActive(false);
				m_imgGuildIcon.gameObject.SetActive(false);
				m_imgLineFriendIcon.gameObject.SetActive(false);

				// Priority of the corner icons is New, then LineFriend, then Friend, then Guild.
				// Each later icon is checked only when the earlier ones are hidden.
				if (!m_imgNewIcon.activeSelf) {
					m_imgLineFriendIcon.gameObject.SetActive( Util.IsBit( (byte)m_Data.IconsFlag, (uint)eDungeonFlag.LineFriend ) );
					if( !m_imgLineFriendIcon.gameObject.activeSelf ) {
						m_imgFriendIcon.gameObject.SetActive( Util.IsBit( (byte)m_Data.IconsFlag, (uint)eDungeonFlag.Friend ) );

					}
					if( !m_imgLineFriendIcon.gameObject.activeSelf && !m_imgFriendIcon.gameObject.activeSelf ) {
						m_imgGuildIcon.gameObject.SetActive( Util.IsBit( (byte)m_Data.IconsFlag, (uint)eDungeonFlag.Guild ) );
					}
				}

				break;
		}

	}

	// アンロックテキストの設定
	private void SetTrophyText() {
		// The arena kind and unlisted kinds leave the text unchanged. The campaign kind gets an
		// arena-class condition, and the guild and normal kinds get a tutorial-clear condition.
		switch (m_SymbolMaster.dungeonKind) {
			case BattleModeSelectMenu.CONST_BATTLEARENA_ID:   //バトルアリーナ
      break;
    case BattleModeSelectMenu.CONST_BATTLECAMPAIGN_ID:   //バトルフィーバー
	    m_txtUnlockDungeon.text = "バトルアリーナ\nブロンズクラス３\nで解放";
	    break;
    case BattleModeSelectMenu.CONST_GUILD_ID: //ギルドバトル
    case BattleModeSelectMenu.CONST_NORMAL_ID: //クエストバトル(バトルランキング)
	      m_txtUnlockDungeon.text = "チュートリアル\nクリアで解放";
	    break;
			}
	}

	// 前のダンジョン名取得
	private string GetDungeonName(uint _nowDungeonKind) {
		List<uint> keyList = new List<uint>();
		string[] keys = MasterDungeonSymbol.ToArrayKey();

		// マスタのページ順に小さいからソートしてない
		for (int i = 0; i < keys.Length; i++) {
			uint dungeonKind = 0;
			if (uint.TryParse(keys[i], out dungeonKind)) {
				keyList.Add(dungeonKind);
			}
		}

		keyList.Sort((a, b) => (int)(a - b));

		// 先頭ダンジョンの場合
		if (_nowDungeonKind == keyList[0] || !keyList.Contains(_nowDungeonKind)) {
			return string.Empty;
		}

		//前のダンジョンのマスタ取得
		MasterDungeonSymbol.MasterDungeonSymbolData symbolData = MasterDungeonSymbol.Get(keyList[keyList.IndexOf(_nowDungeonKind) - 1].ToString());
		return symbolData.name;
	}

	// ダンジョンアイコンのスケール変更
	public void SetImgScale(float scale) {
		// Scales the symbol image's RectTransform.
		m_imgDungeonSymbol.GetRectTransform().SetScale(scale);
	}

	// ダンジョンアイコンのアニメーション用色変更
	public void SetImgColor(Color color, bool isAnimation = false) {
		// Passing isAnimation true is the only way to change the color while the unlock animation
		// runs. FadeAnimation uses it.
		if (m_isUnlockAnimMoving && !isAnimation) {
			// 手を加えちゃわないようにスキップ
			return;
		}
		m_imgDungeonSymbol.ShowingImage.color = color;
	}

	// 解放演出
	public void UnlockAnimStart(System.Action _endCallback) {
		m_isUnlockAnimMoving = true;
		// The effect is parented under m_objLockAnimRoot with its transform reset. Its canvas is
		// set to override sorting, so it uses its own sort order. It starts inactive until
		// UnlockAnimation turns it on.
		GameObject loadObj = UnityEngine.Resources.Load<GameObject>("Effects/CommonEffects/uef_wmOpenGlitter/Prefab/uef_wm_newOpen");
		m_UnlockBGEffect = GameObject.Instantiate(loadObj);
		m_UnlockBGEffect.transform.SetParent(m_objLockAnimRoot);
		m_UnlockBGEffect.transform.SetScale(1);
		m_UnlockBGEffect.transform.SetRot(0.0f, 0.0f, 0.0f);
		m_UnlockBGEffect.transform.SetPos(new Vector3(0.0f, 0.0f, 0.0f));
		var canvas = m_UnlockBGEffect.GetComponent<Canvas>();
		canvas.overrideSorting = true;
		m_UnlockBGEffect.SetActive(false);

		StartCoroutine(UnlockAnimation(_endCallback));
	}

	private IEnumerator FadeAnimation() {
		// The gap is measured once on the red channel, so the step rate stays constant. Green and
		// blue rise by the same step, and the loop ends when red reaches 1.
		float fadePoint = 1.0f - m_imgDungeonSymbol.ShowingImage.color.r;
		while (m_imgDungeonSymbol.ShowingImage.color.r < 1.0f) {
			Color nowColor = m_imgDungeonSymbol.ShowingImage.color;
			float point = (fadePoint / CONST_ICON_FADETIME) * TimeManager.deltaTime;
			nowColor.r += point;
			nowColor.g += point;
			nowColor.b += point;
			SetImgColor(nowColor, true);
			yield return null;
		}
	}

	private IEnumerator UnlockAnimation(System.Action _endCallback) {
		m_UnlockBGEffect.SetActive(true);
		m_imgLockIcon.gameObject.SetActive(false);
		SoundManager.PlaySE(SoundConst.DungeonUnlock, 1.0f, false, 0.3f);
		yield return new WaitForSeconds(CONST_UNLOCK_ANIMATION_WAIT_TIME_ONE);
		StartCoroutine(FadeAnimation());
		yield return new WaitForSeconds(CONST_UNLOCK_ANIMATION_WAIT_TIME_TWO);
		// The flag is cleared before the callback runs, so status or color changes the callback
		// makes are no longer skipped.
		m_isUnlockAnimMoving = false;
		_endCallback();
		yield return new WaitForSeconds(CONST_UNLOCK_ANIMATION_WAIT_TIME_THREE);
		// The effect lives 0.5 s past the callback, then is destroyed and the reference cleared.
		Destroy(m_UnlockBGEffect.gameObject);
		m_UnlockBGEffect = null;
	}

	// ダンジョンアイコンのタップ反応
	public void OnTapItem() {
		if (m_OnTapCallback != null) {
			m_OnTapCallback(this);
		}
	}

	private void SetOpenState() {
		// Jumps straight to the final open pose with no tween: text at full scale, lock icon
		// shrunk and raised.
		m_ObjUnlockDungeonTxt.gameObject.SetActive(true);
		m_ObjUnlockDungeonTxt.SetScale(1);

		RectTransform imgRt = m_imgLockIcon.GetRectTransform();
		imgRt.SetScale(CONST_UNLOCK_MOVE_SCALE);
		imgRt.SetPosY(CONST_UNLOCK_MOVE_POSY);
	}

	private void SetCloseState() {
		// Jumps straight to the closed pose: text hidden at 0.01 scale, lock icon at scale 1 and y
		// 0.
		m_ObjUnlockDungeonTxt.gameObject.SetActive(false);
		m_ObjUnlockDungeonTxt.SetScale(0.01f);

		RectTransform imgRt = m_imgLockIcon.GetRectTransform();
		imgRt.SetScale(1);
		imgRt.SetPosY(CONST_UNLOCK_MOVE_INIT_POSY);
	}

	// リストの通過時にアニメーション描画
	public void UnlockTextAnim(System.Action _animEndCallback) {
		// Only locked cells react. Each call flips the text between shown and hidden.
		if (m_Data.SymbolStatus == eDungeonStatus.Locked) {
			m_UnlockTxtFindEndCallback = _animEndCallback;
			if (m_IsUnlockTextFind) {
				CloseUnlockText();
			} else {
				OpenUnlockText();
			}
		}
	}

	private void OpenUnlockText() {
		if (m_IsUnlockTextFind) {
			return;
		}

		// The tap guard opened here is closed only in OnCompleteOpenTween. The chain has three
		// steps: lock icon tweens to the open pose (0.1 s), then the text grows from 0.01 to 1
		// (0.15 s), then the flag is set and the callback runs.
		MenuManager.OpenTapGuard();
		m_ObjUnlockDungeonTxt.gameObject.SetActive(true);
		m_ObjUnlockDungeonTxt.SetScale(0.01f);
		RectTransform imgRt = m_imgLockIcon.GetRectTransform();
		imgRt.SetScale(1);
		imgRt.SetPosY(CONST_UNLOCK_MOVE_INIT_POSY);

		Hashtable iTweenParam = new Hashtable();
		iTweenParam.Add("x", CONST_UNLOCK_MOVE_SCALE);
		iTweenParam.Add("y", CONST_UNLOCK_MOVE_SCALE);
		iTweenParam.Add("time", CONST_UNLOCK_MOVE_TIME);
		iTweenParam.Add("isLocal", true);
		iTweenParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(m_imgLockIcon.gameObject, iTweenParam);

		Hashtable iTweenMove = new Hashtable();
		iTweenMove.Add("y", CONST_UNLOCK_MOVE_POSY);
		iTweenMove.Add("time", CONST_UNLOCK_MOVE_TIME);
		iTweenMove.Add("isLocal", true);
		// iTween calls the oncomplete method by name on oncompletetarget, so renaming the On*Tween
		// methods breaks the chain silently.
		iTweenMove.Add("oncomplete", "OnMoveEndOpenTween");
		iTweenMove.Add("oncompletetarget", gameObject);
		iTweenMove.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.MoveTo(m_imgLockIcon.gameObject, iTweenMove);
	}

	private void OnMoveEndOpenTween() {
		Hashtable iTweenParam = new Hashtable();
		iTweenParam.Add("x", 1);
		iTweenParam.Add("y", 1);
		iTweenParam.Add("time", CONST_UNLOCK_MOVE_OPEN_TEXTFIELD_TIME);
		iTweenParam.Add("isLocal", true);
		iTweenParam.Add("oncomplete", "OnCompleteOpenTween");
		iTweenParam.Add("oncompletetarget", gameObject);
		iTweenParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(m_ObjUnlockDungeonTxt.gameObject, iTweenParam);
	}

	private void CloseUnlockText() {
		if (!m_IsUnlockTextFind) {
			return;
		}

		// The reverse chain: the text shrinks to 0.01 (0.1 s), then the lock icon returns to scale
		// 1 at y 0 (0.1 s), then OnCompleteCloseTween releases the guard.
		MenuManager.OpenTapGuard();
		m_ObjUnlockDungeonTxt.SetScale(1);
		RectTransform imgRt = m_imgLockIcon.GetRectTransform();
		imgRt.SetScale(CONST_UNLOCK_MOVE_SCALE);
		imgRt.SetPosY(CONST_UNLOCK_MOVE_POSY);

		Hashtable iTweenParam = new Hashtable();
		iTweenParam.Add("x", 0.01f);
		iTweenParam.Add("y", 0.01f);
		iTweenParam.Add("time", CONST_UNLOCK_MOVE_TIME);
		iTweenParam.Add("isLocal", true);
		iTweenParam.Add("oncomplete", "OnMoveEndCloseTween");
		iTweenParam.Add("oncompletetarget", gameObject);
		iTweenParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(m_ObjUnlockDungeonTxt.gameObject, iTweenParam);
	}

	private void OnMoveEndCloseTween() {
		Hashtable iTweenParam = new Hashtable();
		iTweenParam.Add("x", 1.0f);
		iTweenParam.Add("y", 1.0f);
		iTweenParam.Add("time", CONST_UNLOCK_MOVE_TIME);
		iTweenParam.Add("isLocal", true);
		iTweenParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(m_imgLockIcon.gameObject, iTweenParam);

		Hashtable iTweenMove = new Hashtable();
		iTweenMove.Add("y", CONST_UNLOCK_MOVE_INIT_POSY);
		iTweenMove.Add("time", CONST_UNLOCK_MOVE_TIME);
		iTweenMove.Add("isLocal", true);
		iTweenMove.Add("oncomplete", "OnCompleteCloseTween");
		iTweenMove.Add("oncompletetarget", gameObject);
		iTweenMove.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.MoveTo(m_imgLockIcon.gameObject, iTweenMove);
	}

	private void OnCompleteOpenTween() {
		MenuManager.CloseTapGuard();
		m_IsUnlockTextFind = true;
		if (m_UnlockTxtFindEndCallback != null) {
			m_UnlockTxtFindEndCallback();
		}
	}

	private void OnCompleteCloseTween() {
		MenuManager.CloseTapGuard();
		m_IsUnlockTextFind = false;
		// The text object is deactivated only after its shrink has finished, so the shrink stays
		// visible.
		m_ObjUnlockDungeonTxt.gameObject.SetActive(false);
		if (m_UnlockTxtFindEndCallback != null) {
			m_UnlockTxtFindEndCallback();
		}
	}

	public uint GetDungeonKind() {
		return m_SymbolMaster.dungeonKind;
	}

	public bool IsLock() {
		return m_Data.SymbolStatus == eDungeonStatus.Locked;
	}

	public string GetAtlasName() {
		return m_SymbolMaster.atlasName;
	}

	public string GetSymbolImgName() {
		return m_Data.SymbolImageName;
	}

	public string GetNameImgName() {
		return m_Data.NameImageName;
	}

  public string GetNametextEn() {
    return m_SymbolMaster.nameEn;
  }

  public string GetNameText() {
    return m_SymbolMaster.name;
  }

  public int GetIndex() {
		return m_nIndex;
	}

	public bool IsIconLoadComp() {
		// True once an atlas has been assigned to the symbol image, which SetParam does when
		// m_GetAtlas returns one.
		return m_imgDungeonSymbol.Atlas != null;
	}

	public GameObject GetDungeonGameObject() {
		return m_imgDungeonSymbol.gameObject;
	}

  public bool IsBattleArena() {
    if( GetDungeonKind() == BattleModeSelectMenu.CONST_BATTLEARENA_ID ) {
      return true;
    }
    return false;
  }

  //! 現在選択しているかどうか.
  public void SetSelectIcon(bool _flag) {
    // Update reads this flag at the next swap to pick the 1/2 or 3/4 frame pair.
    if( _flag == m_IsSelectIcon ) {
      return ;
    }
    
    m_IsSelectIcon = _flag;

  }

}
