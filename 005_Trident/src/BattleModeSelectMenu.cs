/*
 * A Unity menu that shows the battle modes as a looping horizontal carousel of symbols, built from
 * the master dungeon-symbol keys. Each frame it keeps the centred entry's scale, colour, select
 * icon, header images and info panel in step with the scroll position. OnStart takes a
 * BattleModeSelectData from transfer data, from the copy cached on PlayerManager, or from a
 * download. It then calls SetUnlockInfo, SetWorldInfo, DungeonListSymbolUpdate and SetItemData, in
 * that order. Pending unlocks stored on PlayerManager drive a sequence: OnUpdate starts
 * StartUnlockAnim, which scrolls with MoveIndex, animates the item and shows a popup whose close
 * chains to the next unlock. Atlas loads that return null queue a retry that
 * OnLoadedDungeonResource replays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// Carousel screen; other screens reach it through SceneControlManager transfer keys, and it leaves
/// through ScreenTransitions after a fade.
/// </summary>
public class BattleModeSelectMenu : TorokkoBaseMenu
{
	/// <summary>
	/// Bit flags for a symbol's badges; values combine with bitwise OR.
	/// </summary>
	[Flags]
	public enum eDungeonFlag : byte
	{
		None = 0,
		Quest = 1,
		Friend = 2,
		Guild = 4,
		NewIcon = 8,
		/// <summary>
		/// 22 is binary 10110, so this value carries the Friend (2) and Guild (4) bits as well as
		/// bit 16.
		/// </summary>
		LineFriend = 22
	}

	public enum eDungeonStatus : byte
	{
		None,
		Unlocked,
		Locked,
		New
	}

	/// <summary>
	/// Direction for MoveIndex; None lets MoveIndex choose the shorter way round the loop.
	/// </summary>
	private enum eRoundType
	{
		None,
		Right,
		Left
	}

	/// <summary>
	/// Dungeon kinds handled specially here; they are compared with the uint-parsed master keys in
	/// m_DungeonKindList and with item dungeon kinds.
	/// </summary>
	public const uint CONST_BATTLEARENA_ID = 1000001u;

	public const uint CONST_BATTLECAMPAIGN_ID = 1000002u;

	public const uint CONST_GUILD_ID = 1000003u;

	public const uint CONST_NORMAL_ID = 1000004u;

	public static readonly string CHATBALLOON_ROOT_OBJECT_NAME = "CommonChatBalloonRoot";

	[SerializeField]
	private DungeonSymbolListComponent m_ListComponent;

	[SerializeField]
	private FixedScrollRect m_FixedScroll;

	[SerializeField]
	private LoopListView m_LoopListView;

	[SerializeField]
	private Text m_TxtDungeonNameEn;

	[SerializeField]
	private AlphaSplitImage m_imgDungeonSymbolLeft;

	[SerializeField]
	private AlphaSplitImage m_imgDungeonSymbolRight;

	[SerializeField]
	private Text m_textDungeonNameJp;

	[SerializeField]
	private GameObject m_trainingButtonObj;

	[SerializeField]
	private Text m_textBackText;

	[SerializeField]
	private Text m_textTraining;

	[SerializeField]
	private Text m_textTrophyNum;

	[SerializeField]
	private GameObject m_objFairyLanthanum;

	[SerializeField]
	private Text m_textFairyLanthanumEndLimit;

	[SerializeField]
	private TimerView m_TimeView;

	[SerializeField]
	private GameObject m_ObjGuildBingo;

	[SerializeField]
	private Text m_TextGuildBingoCount;

	[SerializeField]
	private Text m_TextGuildBingoNoCheck;

	[SerializeField]
	private RectTransform m_BackBtnRect;

	[SerializeField]
	private GameObject m_ObjDebugBtn;

	[SerializeField]
	private GameObject m_DungeonNameRoot;

	[SerializeField]
	private Animator m_TopRoot;

	[SerializeField]
	private GameObject m_LeftRoot;

	[SerializeField]
	private GameObject m_TrainingButtonRoot;

	[SerializeField]
	private GameObject m_WeeklyCampaignButtonRoot;

	[SerializeField]
	private GameObject m_WeeklyCampaignButton;

	[SerializeField]
	private GameObject m_WeeklyCampaignText;

	[SerializeField]
	private GameObject m_CheckBalloon;

	[SerializeField]
	private GameObject m_TargetMissionRoot;

	[SerializeField]
	private Text m_TargetMissionText;

	[SerializeField]
	private GameObject m_GoldIconRoot;

	[Header("----- 4th -----------------")]
	[SerializeField]
	private ArenaRankGaugeComponent m_BAGaugeComponent;

	[SerializeField]
	private Text m_textNowArenaPoint;

	[SerializeField]
	private Text m_textArenaNextClassup;

	[SerializeField]
	private List<GameObject> m_InfoCtrlRoot;

	[SerializeField]
	private Text m_textNormalDungeonName;

	[SerializeField]
	private Text m_textNormalDungeonBattleName;

	[SerializeField]
	private AlphaSplitImage m_imgNormalDungeonMarkLeft;

	[SerializeField]
	private AlphaSplitImage m_imgNormalDungeonMarkRight;

	[SerializeField]
	private Text m_textBattleCampaignInfo;

	[SerializeField]
	private Text m_textGuildCompetitionInfo;

	[SerializeField]
	private eTutorialMenuStep m_DebugTutorialMenuStep;

	/// <summary>
	/// Carousel order of dungeon kinds, filled once in OnAwake; a position in this list is the
	/// carousel index that items report through GetIndex().
	/// </summary>
	private List<uint> m_DungeonKindList = new List<uint>();

	/// <summary>
	/// -1 until the first OnUpdate, after which it is recomputed every frame from the scroll
	/// position and always lies in 0..Count-1.
	/// </summary>
	private int m_CurrentDungeonIdx = -1;

	/// <summary>
	/// Index SetImages last ran for, so the header images are only refreshed when the centred entry
	/// changes.
	/// </summary>
	private int m_OldCurrentDungeonIdx = -1;

	private uint[] m_WorldIdList;

	private int m_CurrentWorldIdIndex;

	private bool m_IsUnlockDungeon;

	private bool m_IsUnlockMap;

	private int m_UnlockMapIdx;

	/// <summary>
	/// True while an unlock sequence runs: OnUpdate stops recolouring items, the promotion popup
	/// and SetWorldInfo list updates are held back, and FadeOut skips StepTutorial;
	/// OnCloseUnlockPopup clears it once no unlocks remain.
	/// </summary>
	private bool m_IsUnlockDungeonProduction;

	/// <summary>
	/// Set in the list's OnInitialized handler; StartUnlockAnim waits on it before scrolling.
	/// </summary>
	private bool m_IsInitialized;

	/// <summary>
	/// Lower bound for an item's scale in OnUpdate; the upper bound is 1.
	/// </summary>
	private float CONST_ITEM_SCALE_SECURITY = 0.5f;

	/// <summary>
	/// Spring power used while StartUnlockAnim scrolls; the previous value is restored after
	/// MoveIndex ends.
	/// </summary>
	private int CONST_UNLOCKANIM_SPRING_POWER = 12;

	/// <summary>
	/// Target bingo count: the denominator in the fraction text and the value that counts as
	/// achieved.
	/// </summary>
	private int CONST_BINGO_CLEAR_COUNT = 1;

	private IconResource m_DungeonResource;

	/// <summary>
	/// Kind to centre when the list first initializes and the tutorial target; defaults to the
	/// arena, transfer data can override it.
	/// </summary>
	private uint m_StartDungeonKind;

	private bool m_IsDetailPopup;

	private bool m_IsTrainingPopup;

	private bool m_IsDebugPopup;

	/// <summary>
	/// Coroutine handle assigned in TapMove; stopped before a new tap move starts so two scrolls do
	/// not run at once.
	/// </summary>
	private Coroutine m_MoveCoroutine;

	/// <summary>
	/// Nonzero means a promotion-exam popup is pending; OpenPromotionExamPopup resets it to 0 so it
	/// opens only once.
	/// </summary>
	private uint m_PromotionExamMapId;

	private bool m_IsGuildBingoDisp;

	/// <summary>
	/// Set once data has been applied. It gates OnUpdate's unlock and promotion handling and holds
	/// FadeOut back. Because OnStart calls SetWorldInfo before setting it, that first call creates
	/// the list, not updates it.
	/// </summary>
	private bool m_IsWorldInfoCreateList;

	private List<FriendOfferData> m_FriendOfferList = new List<FriendOfferData>();

	private Dictionary<uint, ExtremeDungeonData> m_DaillyExtremeDungeonDict = new Dictionary<uint, ExtremeDungeonData>();

	private uint m_WeeklyCampaignId;

	/// <summary>
	/// Chooses which battle-front tab OnSuccessGetFirstInfo opens: campaign when true, guild
	/// competition when false.
	/// </summary>
	private bool m_IsSelectBattleCampaign;

	private bool m_IsOpenChatBalloon;

	private bool m_IsInitChatBalloon;

	private bool m_IsOnStartChatBalloon;

	private bool m_IsFirstOpenMap = true;

	/// <summary>
	/// Filled by the LoopListView OnCreatedListItem handler. OnInitialized and StepTutorial index
	/// it with the position in m_DungeonKindList, so they take the creation order to match that
	/// list.
	/// </summary>
	private List<DungeonSymbolListItem> m_ItemList = new List<DungeonSymbolListItem>();

	/// <summary>
	/// Atlas name to loaded atlas; a null value means the load was requested but the atlas was not
	/// ready yet.
	/// </summary>
	private Dictionary<string, AlphaSplitAtlas> m_LoadDict = new Dictionary<string, AlphaSplitAtlas>();

	/// <summary>
	/// Callbacks from LoadDungeonResource calls that got null; replayed when IconResource reports a
	/// load.
	/// </summary>
	private Queue<Action> m_OnLoadedDungeonResource = new Queue<Action>();

	/// <summary>
	/// Per-kind unlock-text toggle, flipped by tapping the centred locked item and passed into
	/// every DungeonListSymbolUpdate.
	/// </summary>
	private Dictionary<uint, bool> m_DicIsUnlockTextFind = new Dictionary<uint, bool>();

	private bool m_IsGuildBingoOpen = true;

	private readonly bool FORCE_DISP_CHATBALLOON;

	/// <summary>
	/// Server data shared by most methods here; SetUnlockInfo, SetWorldInfo, GetDungeonFlag and
	/// UpdateStageInfo read this field rather than their argument, so it must be assigned first.
	/// </summary>
	private BattleModeSelectData m_data;

	[Header("----- Chat Balloon -----------------")]
	[SerializeField]
	private ChatBalloon2[] m_ChatBalloon;

	[SerializeField]
	private GameObject m_ChatBalloonRoot;

	private static GameObject m_TestObjRoot;

	private static ChatBalloon2[] m_TestChatObj = new ChatBalloon2[2];

	/// <summary>
	/// One maintenance-check request object, reused on every weekly-campaign tap.
	/// </summary>
	private NetworkAPI_UserCheckMaintenance m_CheckMaintenance = new NetworkAPI_UserCheckMaintenance();

	private int m_SelectListIdx;

	private bool m_IsMoveIndex;

	private float[] m_fScale = new float[2]
	{
		1f,
		1f
	};

	/// <summary>
	/// True while a promotion-exam map id is still waiting to be shown.
	/// </summary>
	private bool IsPromotionExamMessage => m_PromotionExamMapId != 0;

	/// <summary>
	/// FadeOut closes the fade view itself once icons, data, chat and header are ready.
	/// </summary>
	public override bool IsAutoFadeOut => false;

	/// <summary>
	/// Hides the debug button and builds the carousel order from the master keys; keys that do not
	/// parse as uint are skipped, so the list holds only numeric kinds, in ToArrayKey order.
	/// </summary>
	public override void OnAwake()
	{
		m_ObjDebugBtn.gameObject.SetActive(false);
		m_WorldIdList = new uint[1]
		{
			1u
		};
		m_DungeonKindList.Clear();
		string[] dungeonKindKeys = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.ToArrayKey();
		if (dungeonKindKeys != null)
		{
			for (int i = 0; i < dungeonKindKeys.Length; i++)
			{
				uint result = 0u;
				if (uint.TryParse(dungeonKindKeys[i], out result))
				{
					m_DungeonKindList.Add(result);
				}
			}
		}
		// OnDestroy sets background 0 with false, and CompleteScreenInHandler applies 6 with true
		// again after a screen-in.
		MenuManager.SetBackground(6u, true);
	}

	/// <summary>
	/// Reads the transfer data that chooses the start kind and popups, then gets the data from one
	/// of three sources.
	/// </summary>
	public override void OnStart()
	{
		// Created once, with OnLoadedDungeonResource as its load callback, which drains
		// m_OnLoadedDungeonResource.
		if (m_DungeonResource == null)
		{
			m_DungeonResource = new IconResource(eAssetType.DungeonAtlas, this, OnLoadedDungeonResource, null, base.gameObject);
		}
		m_textBackText.text = TextGetter.Get("DungeonList_ReturnBack");
		m_textTraining.text = TextGetter.Get("Dungeon_Detail_Training");
		m_textTrophyNum.text = SingletonMonoBehaviour<PlayerManager>.Instance.myData.trophyCount.ToString();
		m_StartDungeonKind = CONST_BATTLEARENA_ID;
		// Later keys override earlier ones, so a return from the arena beats one from the battle
		// front, which beats the world-map key; each stored value must be a boxed uint or the
		// unboxing cast throws.
		object transferData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND");
		if (transferData != null)
		{
			m_StartDungeonKind = (uint)transferData;
		}
		transferData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_BATTLEFRONT_TO_BATTLEMODESELECT);
		if (transferData != null)
		{
			m_StartDungeonKind = (uint)transferData;
		}
		transferData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_BATTLEARENA_TO_BATTLEMODESELECT);
		if (transferData != null)
		{
			m_StartDungeonKind = (uint)transferData;
		}
		object detailPopupData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_AREA_DUNGEON_POPUP");
		// The flag is true only when a boxed int equal to 1 was transferred; any other int gives
		// false.
		m_IsDetailPopup = ((detailPopupData != null && (int)detailPopupData == 1) ? true : false);
		object trainingPopupData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_AREA_TUTORIAL");
		m_IsTrainingPopup = ((trainingPopupData != null && (int)trainingPopupData == 1) ? true : false);
		object promotionExamMapIdData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_PROMOTIONEXAM_MESSAGE_MAPID");
		if (promotionExamMapIdData != null)
		{
			m_PromotionExamMapId = (uint)promotionExamMapIdData;
		}
		// Runs before data arrives; with m_IsGuildBingoDisp still false it can only hide the bingo
		// object or show the result text.
		DispBingoStatus();
		object selectInfoData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_BATTLEMODESELECT_INFO_DATA");
		object preSelectData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_PRE_BATTLEMODESELECT);
		bool usePreSelectData = false;
		if (preSelectData != null)
		{
			usePreSelectData = ((int)preSelectData == 1);
		}
		// Data passed in directly wins over the cached copy, and in that case the start kind is
		// reset to the arena whatever the transfer keys said.
		if (selectInfoData != null)
		{
			m_data = (selectInfoData as BattleModeSelectData);
			// SetUnlockInfo must come before SetWorldInfo, because list creation there asks
			// GetSymbolStatus, which reads the unlock list this fills.
			SetUnlockInfo(m_data);
			SetWorldInfo(m_data);
			m_IsWorldInfoCreateList = true;
			DungeonListSymbolUpdate();
			SetItemData();
			m_StartDungeonKind = CONST_BATTLEARENA_ID;
		}
		else if (usePreSelectData)
		{
			m_data = SingletonMonoBehaviour<PlayerManager>.Instance.preBattleModeSelectInfoData;
			SetUnlockInfo(m_data);
			SetWorldInfo(m_data);
			m_IsWorldInfoCreateList = true;
			DungeonListSymbolUpdate();
			SetItemData();
		}
		else
		{
			// Asynchronous; the view is filled in OnSuccessDownloadBattleModeSelectInfo.
			DownloadBattleModeSelectInfo();
		}
		m_DebugTutorialMenuStep = TutorialController.Instance.GetCurrentStep();
	}

	/// <summary>
	/// Per-frame carousel logic: derive the centred index, scale and tint each item, refresh images
	/// and icons, then start unlock or promotion handling when the scene is idle.
	/// </summary>
	public override void OnUpdate()
	{
		float anchoredPosition = m_FixedScroll.AnchoredPosition;
		float itemScale = m_LoopListView.ItemScale;
		// Example: Count 4, ItemScale 300, AnchoredPosition -600 gives round(4 + 2) = 6, and 6 % 4
		// = 2. Position 0 gives 0. The list must not be empty, or the integer modulo divides by
		// zero.
		m_CurrentDungeonIdx = (int)Mathf.Round(m_DungeonKindList.Count - anchoredPosition / itemScale) % m_DungeonKindList.Count;
		if (m_CurrentDungeonIdx < 0)
		{
			// A position beyond Count items to the right gives a negative remainder. Example:
			// 1500/300 = 5, 4 - 5 = -1, -1 % 4 = -1, which becomes 3 here.
			m_CurrentDungeonIdx = m_DungeonKindList.Count + m_CurrentDungeonIdx;
		}
		int i = 0;
		for (int count = m_ItemList.Count; i < count; i++)
		{
			if (!(m_ItemList[i] == null))
			{
				RectTransform rectTransform = m_ItemList[i].GetRectTransform();
				float x = rectTransform.anchoredPosition.x;
				// Distance from centre in item widths, bent by the 0.9 power and negated. Example:
				// 1 width gives -1, 2 widths give about -1.866.
				float bentDistance = 0f - (float)Math.Pow(Mathf.Abs((0f - anchoredPosition) / itemScale - x / itemScale), 0.899999976158142);
				// Maps distance to scale: 0 widths give 1, 1 gives 0.75, 2 give about 0.533, and 3
				// give about 0.328, clamped to 0.5. The floor is reached at about 2.16 widths.
				float imgScale = bentDistance / 4f + 1f;
				if (imgScale < CONST_ITEM_SCALE_SECURITY)
				{
					imgScale = CONST_ITEM_SCALE_SECURITY;
				}
				else if (imgScale > 1f)
				{
					imgScale = 1f;
				}
				m_ItemList[i].SetImgScale(imgScale);
				// During an unlock sequence the animation owns the colours, so the per-frame
				// tinting is skipped.
				if (!m_IsUnlockDungeonProduction)
				{
					if (m_ItemList[i].IsLock())
					{
						m_ItemList[i].SetImgColor(UtilColor.Gray80, isAnimation: false);
					}
					else if (m_CurrentDungeonIdx == m_ItemList[i].GetIndex())
					{
						m_ItemList[i].SetImgColor(UtilColor.White, isAnimation: false);
					}
					else
					{
						m_ItemList[i].SetImgColor(UtilColor.Gray30, isAnimation: false);
					}
				}
				// Images load only when the centred index changes; m_OldCurrentDungeonIdx records
				// the last one handled.
				if (m_CurrentDungeonIdx == m_ItemList[i].GetIndex() && m_OldCurrentDungeonIdx != m_CurrentDungeonIdx)
				{
					SetImages(i);
					m_OldCurrentDungeonIdx = m_CurrentDungeonIdx;
				}
				if (m_CurrentDungeonIdx == m_ItemList[i].GetIndex())
				{
					switch (m_ItemList[i].GetDungeonKind())
					{
					// Campaign and guild show the select icon only while their OpenFlag is
					// nonzero, arena and normal always. A centred kind outside these four keeps
					// its current icon state.
					case CONST_BATTLECAMPAIGN_ID:
						if (m_data.BattleCampaignData.OpenFlag == 0)
						{
							m_ItemList[i].SetSelectIcon(_flag: false);
						}
						else
						{
							m_ItemList[i].SetSelectIcon(_flag: true);
						}
						break;
					case CONST_GUILD_ID:
						if (m_data.GuildCompetitionData.OpenFlag == 0)
						{
							m_ItemList[i].SetSelectIcon(_flag: false);
						}
						else
						{
							m_ItemList[i].SetSelectIcon(_flag: true);
						}
						break;
					case CONST_BATTLEARENA_ID:
					case CONST_NORMAL_ID:
						m_ItemList[i].SetSelectIcon(_flag: true);
						break;
					}
				}
				else
				{
					m_ItemList[i].SetSelectIcon(_flag: false);
				}
			}
		}
		// Waits until data is applied and no scene transition is running. The unlock flags are
		// cleared in the same frame, so the sequence starts once.
		if (m_IsWorldInfoCreateList && SingletonMonoBehaviour<SceneControlManager>.Instance.transState == SceneControlManager.eTransitionState.Idle)
		{
			if (m_IsUnlockDungeon || m_IsUnlockMap)
			{
				MenuManager.OpenTapGuard();
				StartCoroutine(StartUnlockAnim(m_IsUnlockMap, m_UnlockMapIdx));
				PostUnlockDungeon();
				m_IsUnlockDungeon = false;
				m_IsUnlockMap = false;
			}
			else if (!m_IsUnlockDungeonProduction && IsPromotionExamMessage)
			{
				OpenPromotionExamPopup();
			}
		}
		UpdateStageInfo();
	}

	/// <summary>
	/// Restores the background and frees the atlases loaded through m_DungeonResource.
	/// </summary>
	private void OnDestroy()
	{
		MenuManager.SetBackground(0u, false);
		Release();
	}

	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);
		MenuManager.SetBackground(6u, true);
	}

	/// <summary>
	/// Joins an offered team. Success fades to the grouping menu; on error the caller's callback
	/// runs after the alert closes, but only for member-over or dissolution codes.
	/// </summary>
	private void EntryTeam(OfferTeamListData teamData, Action teamErrorCallback)
	{
		ulong teamId = teamData.TeamId;
		MenuManager.OpenTapGuard(0.5f);
		NetworkAPI_TeamEntry networkAPI_TeamEntry = new NetworkAPI_TeamEntry();
		networkAPI_TeamEntry.Run(teamId, delegate(NetworkAPI_Base resultApi)
		{
			OnSuccessEntry(resultApi);
		}, delegate(NetworkAPI_Base resultApi)
		{
			OnErrorEntry(resultApi, teamErrorCallback);
		});
	}

	/// <summary>
	/// Asks the server to auto-match into a team for the map; the result is handled like EntryTeam,
	/// with world-map codes sending the player to grouping.
	/// </summary>
	private void EntryRandomTeam(BaseMapData mapData, Action randomErrorCallback)
	{
		MenuManager.OpenTapGuard(0.5f);
		NetworkAPI_TeamAutoMatching networkAPI_TeamAutoMatching = new NetworkAPI_TeamAutoMatching();
		networkAPI_TeamAutoMatching.Run(mapData.mapId, delegate(NetworkAPI_BaseType<AutoMatchingData> resultApi)
		{
			OnSuccessEntryRandom(resultApi);
		}, delegate(NetworkAPI_BaseType<AutoMatchingData> resultApi)
		{
			OnErrorEntryRandom(resultApi, randomErrorCallback);
		});
	}

	/// <summary>
	/// Posts to the server after an unlock sequence starts; both result handlers below have empty
	/// bodies.
	/// </summary>
	private void PostUnlockDungeon()
	{
		NetWorkAPI_UserClearUnlockDungeon netWorkAPI_UserClearUnlockDungeon = new NetWorkAPI_UserClearUnlockDungeon();
		netWorkAPI_UserClearUnlockDungeon.Run(delegate(NetworkAPI_Base ret)
		{
			OpenSuccessPopup(ret);
		}, delegate(NetworkAPI_Base ret)
		{
			OpenErrorPopup(ret);
		});
	}

	private void DownloadBattleModeSelectInfo()
	{
		NetworkAPI_BattleModeSelectInfo networkAPI_BattleModeSelectInfo = new NetworkAPI_BattleModeSelectInfo();
		networkAPI_BattleModeSelectInfo.Run(OnSuccessDownloadBattleModeSelectInfo, OnErrorDownloadBattleModeSelectInfo);
	}

	/// <summary>
	/// A destroyed Unity object compares equal to null, so a response that arrives after the menu
	/// is gone is ignored.
	/// </summary>
	private void OnSuccessDownloadBattleModeSelectInfo(NetworkAPI_BaseType<BattleModeSelectData> api)
	{
		if (!(this == null))
		{
			m_data = api.Response;
			if (api.Response == null)
			{
				Debug.Log("あれ～ api.Response null pointer");
			}
			// Caches the data on PlayerManager, which OnStart reuses when the previous-select flag
			// is 1.
			SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleModeSelectInfoData(m_data);
			SetUnlockInfo(m_data);
			SetWorldInfo(m_data);
			m_IsWorldInfoCreateList = true;
			DungeonListSymbolUpdate();
			SetItemData();
		}
	}

	/// <summary>
	/// Fills the arena panel: badges at both ends of the gauge, current points and next class name.
	/// </summary>
	private void SetItemData()
	{
		m_BAGaugeComponent.Initialize(m_data.UserBattleArenaData.ClassupData.MinFirstClass, m_data.UserBattleArenaData.ClassupData.MinSecondClass, _isLeftBadge: true);
		m_BAGaugeComponent.Initialize(m_data.UserBattleArenaData.ClassupData.MaxFirstClass, m_data.UserBattleArenaData.ClassupData.MaxSecondClass, _isLeftBadge: false);
		// The gauge is measured from the rank-down point. Example: NowPoint 1500, RankdownPoint
		// 1000, RankupPoint 2000 gives SetGauge(500, 1000).
		m_BAGaugeComponent.SetGauge(m_data.UserBattleArenaData.NowPoint - m_data.UserBattleArenaData.ClassupData.RankdownPoint, m_data.UserBattleArenaData.ClassupData.RankupPoint - m_data.UserBattleArenaData.ClassupData.RankdownPoint);
		m_textNowArenaPoint.text = $"{m_data.UserBattleArenaData.NowPoint}";
		m_textArenaNextClassup.text = m_data.UserBattleArenaData.ClassupData.ClassupName;
		// Gold with second class 1 replaces the right badge, and Training replaces the left badge,
		// overriding the calls above.
		if (m_data.UserBattleArenaData.FirstClass == ArenaRankBadgeComponent.eClass.Class_Gold && m_data.UserBattleArenaData.SecondClass == 1)
		{
			m_BAGaugeComponent.Initialize(ArenaRankBadgeComponent.eClass.Class_Gold, 10000u, _isLeftBadge: false);
		}
		else if (m_data.UserBattleArenaData.FirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
		{
			m_BAGaugeComponent.Initialize(ArenaRankBadgeComponent.eClass.Class_Training, 10000u, _isLeftBadge: true);
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.SetArenaClass(m_data.UserBattleArenaData.FirstClass, m_data.UserBattleArenaData.SecondClass);
	}

	/// <summary>
	/// A failed download cannot be retried here; dismissing the alert returns to the previous main
	/// menu.
	/// </summary>
	private void OnErrorDownloadBattleModeSelectInfo(NetworkAPI_BaseType<BattleModeSelectData> api)
	{
		PopupData popupData = api.GetPopupData();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, delegate(AlertDialog alert, AlertDialog.eButton which)
		{
			alert.Dismiss();
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
		});
	}

	/// <summary>
	/// Applies the non-list parts of the data and creates or refreshes the carousel.
	/// </summary>
	private void SetWorldInfo(BattleModeSelectData data)
	{
		m_IsGuildBingoDisp = true;
		if (data.WeeklyCampaignId != 0)
		{
			// The campaign balloon shows when the server's campaign id differs from the last id
			// PlayerManager recorded as checked; an id of 0 hides the button and text.
			if (data.WeeklyCampaignId != SingletonMonoBehaviour<PlayerManager>.Instance.GetCheckWeeklyCampaignId())
			{
				m_CheckBalloon.SetActive(value: true);
			}
			else
			{
				m_CheckBalloon.SetActive(value: false);
			}
		}
		else
		{
			m_WeeklyCampaignButton.SetActive(value: false);
			m_WeeklyCampaignText.SetActive(value: false);
		}
		// First call builds the list. Later calls only update it, and not while an unlock is
		// pending or animating, which would overwrite the animation's state.
		if (!m_IsWorldInfoCreateList)
		{
			DungeonListSymbolCreate();
		}
		else if (!m_IsUnlockDungeonProduction && !m_IsUnlockDungeon)
		{
			DungeonListSymbolUpdate();
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.SetFairyLanthanumData(m_data.RareTresultChallengeEndTime, NetworkAPI.GetServerTime());
		SetRareTreasureTime();
		SingletonMonoBehaviour<PlayerManager>.Instance.SetGuildBingoData(data);
		// The open flag must be exactly 1; DispBingoStatus then uses it with the stored bingo
		// count.
		m_IsGuildBingoOpen = ((data.GuildBingoOpenFlag == 1) ? true : false);
		DispBingoStatus();
	}

	/// <summary>
	/// Stores m_data's unlock list on PlayerManager; any entry arms the unlock sequence that
	/// OnUpdate starts.
	/// </summary>
	private void SetUnlockInfo(BattleModeSelectData data)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.SetUnlockDungeonList(m_data);
		IList<UnlockDungeonData> unlockDungeonList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();
		if (unlockDungeonList.Count > 0)
		{
			m_IsUnlockDungeon = true;
		}
	}

	/// <summary>
	/// param must be a DungeonSymbolListItem. Tapping a side item scrolls to it. Tapping the
	/// centred item toggles the unlock text when locked, opens training during the tutorial
	/// dungeon, and otherwise opens the mode.
	/// </summary>
	private void OnSymbolTapCallback(object param)
	{
		DungeonSymbolListItem dungeonSymbolListItem = param as DungeonSymbolListItem;
		if (m_CurrentDungeonIdx != dungeonSymbolListItem.GetIndex())
		{
			if (m_MoveCoroutine != null)
			{
				StopCoroutine(m_MoveCoroutine);
			}
			StartCoroutine(TapMove(dungeonSymbolListItem));
		}
		else if (dungeonSymbolListItem.IsLock())
		{
			TorokkoSound.PlaySubmitSe();
			// Stores the toggled value so the refresh after UnlockTextAnim keeps it.
			m_DicIsUnlockTextFind[dungeonSymbolListItem.GetDungeonKind()] = !dungeonSymbolListItem.IsUnlockTextFind;
			dungeonSymbolListItem.UnlockTextAnim(delegate
			{
				DungeonListSymbolUpdate();
			});
		}
		else if (TutorialController.Instance.IsTutorial && dungeonSymbolListItem.GetDungeonKind() == TorokkoConst.TUTORIAL_DUNGEON_KIND)
		{
			TorokkoSound.PlaySubmitSe();
			OnClickTraining();
		}
		else
		{
			MenuManager.OpenTapGuard();
			TorokkoSound.PlaySubmitSe();
			OpenDetailPopup(dungeonSymbolListItem);
		}
	}

	/// <summary>
	/// Picks the direction from which side of centre the item lies on; the tap guard covers only
	/// one frame while MoveIndex keeps running.
	/// </summary>
	private IEnumerator TapMove(DungeonSymbolListItem item)
	{
		MenuManager.OpenTapGuard();
		eRoundType roundType = eRoundType.None;
		// -AnchoredPosition is the x of the centre in content space, so an item with a larger x
		// lies to the right.
		if (0f - m_FixedScroll.AnchoredPosition < item.GetRectTransform().GetPosX())
		{
			roundType = eRoundType.Right;
		}
		else
		{
			roundType = eRoundType.Left;
		}
		m_MoveCoroutine = StartCoroutine(MoveIndex(item.GetDungeonKind(), roundType));
		yield return null;
		MenuManager.CloseTapGuard();
	}

	/// <summary>
	/// Routes the chosen item to its screen once its atlas is available.
	/// </summary>
	private void OpenDetailPopup(DungeonSymbolListItem item, bool _isTraining = false, bool _isDebug = false)
	{
		TorokkoConst.eSelectMode mode = TorokkoConst.eSelectMode.Normal;
		if (_isTraining)
		{
			mode = TorokkoConst.eSelectMode.Training;
		}
		else if (_isDebug)
		{
			mode = TorokkoConst.eSelectMode.Debug;
		}
		uint dungeonKind = item.GetDungeonKind();
		MasterDungeonSymbol.MasterDungeonSymbolData masterDungeonSymbolData = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(dungeonKind.ToString());
		// An atlas that is not cached, or cached as null, is loaded. If the load returns null,
		// this call is queued to run again after loading and returns now.
		if ((!m_LoadDict.ContainsKey(masterDungeonSymbolData.atlasName) || m_LoadDict[masterDungeonSymbolData.atlasName] == null) && LoadDungeonResource(masterDungeonSymbolData.atlasName, delegate
		{
			OpenDetailPopup(item, _isTraining, _isDebug);
		}) == null)
		{
			return;
		}
		if (m_CurrentDungeonIdx >= 0)
		{
			int i = 0;
			for (int count = m_ItemList.Count; i < count; i++)
			{
				if (m_ItemList[i] != null && m_CurrentDungeonIdx == m_ItemList[i].GetIndex())
				{
					SetImages(i);
				}
			}
		}
		// Routing is by carousel index, not dungeon kind. 1 goes to the campaign tab, 2 to the
		// guild tab, 3 to the dungeon battle menu with CONST_NORMAL_ID, and any other index to the
		// arena menu.
		int index = item.GetIndex();
		if (index != 1)
		{
			if (index == 2)
			{
				m_IsSelectBattleCampaign = false;
				OnClickBattleFront();
			}
			else if (index == 3)
			{
				MenuManager.OpenFadeView(delegate
				{
					MenuManager.CloseTapGuard();
					SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEARENA, CONST_NORMAL_ID);
					ScreenTransitions(eScreenId.DungeonBattleMenu);
				}, 0.5f);
			}
			else
			{
				MenuManager.OpenFadeView(delegate
				{
					MenuManager.CloseTapGuard();
					SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEARENA, CONST_BATTLEARENA_ID);
					ScreenTransitions(eScreenId.BattleArenaMenu);
				}, 0.5f);
			}
		}
		else
		{
			m_IsSelectBattleCampaign = true;
			OnClickBattleFront();
		}
	}

	/// <summary>
	/// Fetches battle-front info first; the tap guard stays open until the fade callback or the
	/// error path closes it.
	/// </summary>
	private void OnClickBattleFront()
	{
		MenuManager.OpenTapGuard(0.5f);
		NetworkAPI_BattleFrontInfo networkAPI_BattleFrontInfo = new NetworkAPI_BattleFrontInfo();
		networkAPI_BattleFrontInfo.Run(OnSuccessGetFirstInfo, OnErrorGetFirstInfo);
	}

	/// <summary>
	/// Caches the info on PlayerManager and records this menu as the return screen before fading
	/// out.
	/// </summary>
	private void OnSuccessGetFirstInfo(NetworkAPI_BaseType<BattleFrontInfoData> api)
	{
		BattleFrontInfoData response = api.Response;
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleFrontInfoData(api.Response);
		if (m_IsSelectBattleCampaign)
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEFRONT, eScreenId.BattleModeSelectMenu);
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.BattleCampaign));
			MenuManager.OpenFadeView(delegate
			{
				MenuManager.CloseTapGuard();
				ScreenTransitions(eScreenId.BattleFrontTopMenu);
			}, 0.5f);
		}
		else
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEFRONT, eScreenId.BattleModeSelectMenu);
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.GuildCompetition));
			MenuManager.OpenFadeView(delegate
			{
				MenuManager.CloseTapGuard();
				ScreenTransitions(eScreenId.BattleFrontTopMenu);
			}, 0.5f);
		}
	}

	/// <summary>
	/// Closes the guard and shows the error; the player stays on this screen.
	/// </summary>
	private void OnErrorGetFirstInfo(NetworkAPI_BaseType<BattleFrontInfoData> api)
	{
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, delegate(AlertDialog alert, AlertDialog.eButton which)
		{
			alert.Dismiss();
		});
	}

	/// <summary>
	/// Sets the DUNGEON_INFO_POP transfer flag and opens the grouping menu uncached.
	/// </summary>
	private void OnTransitionGrouping()
	{
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
		ScreenTransitions(eScreenId.GroupingMenu, isHidden: true, cache: false);
	}

	/// <summary>
	/// Shows the unlock popup for a kind, retrying after its atlas loads if needed, then refreshes
	/// the list so the item is redrawn in its new state.
	/// </summary>
	private void OnEndUnlockAnim(uint dungeonKind, uint[] _mapIds)
	{
		MasterDungeonSymbol.MasterDungeonSymbolData masterDungeonSymbolData = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(dungeonKind.ToString());
		if (LoadDungeonResource(masterDungeonSymbolData.atlasName, delegate
		{
			OnEndUnlockAnim(dungeonKind, _mapIds);
		}) != null)
		{
			MenuManager.OpenPopup(delegate(DungeonUnlockView view)
			{
				// Sprite variant 1 and the mode's display name, both chosen by kind through the
				// two helpers below.
				view.Initialize(GetBattleArenaSpriteName(dungeonKind, 1), GetBattleArenaUnlockMessage(dungeonKind));
			}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, delegate
			{
				OnCloseUnlockPopup();
			}, delegate
			{
				MenuManager.CloseTapGuard();
			});
			DungeonListSymbolUpdate();
		}
	}

	/// <summary>
	/// Chains the unlock sequence: while PlayerManager still lists unlocked kinds, the next one
	/// starts; otherwise the sequence ends and the tutorial may advance.
	/// </summary>
	private void OnCloseUnlockPopup()
	{
		IList<UnlockDungeonData> unlockDungeonList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();
		if (unlockDungeonList.Count > 0)
		{
			MenuManager.OpenTapGuard();
			StartCoroutine(StartUnlockAnim(is_unlock_map: false, 0));
		}
		else
		{
			m_IsUnlockDungeonProduction = false;
			StepTutorial();
		}
	}

	/// <summary>
	/// Creates a team for the map; the 0 is passed as the second request argument. Success fades to
	/// grouping, and errors go to OnErrorCreateTeam.
	/// </summary>
	private void OnSelectMap(BaseMapData mapData, Action selectMapErrorCallback)
	{
		MenuManager.OpenTapGuard(0.5f);
		NetworkAPI_TeamCreate networkAPI_TeamCreate = new NetworkAPI_TeamCreate();
		networkAPI_TeamCreate.Run(mapData.mapId, 0uL, delegate(NetworkAPI_Base resultApi)
		{
			OnSuccessCreateTeam(resultApi);
		}, delegate(NetworkAPI_Base resultApi)
		{
			OnErrorCreateTeam(resultApi, selectMapErrorCallback);
		});
	}

	/// <summary>
	/// Closes the detail popup first, then fades and opens the grouping menu with the same flag as
	/// OnTransitionGrouping.
	/// </summary>
	private void OnSuccessChangeMap(NetworkAPI_Base api)
	{
		MenuManager.ClosePopup<DungeonDetailView>(delegate
		{
			MenuManager.CloseTapGuard();
			MenuManager.OpenFadeView(delegate
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
				ScreenTransitions(eScreenId.GroupingMenu, isHidden: true, cache: false);
			}, 0.5f);
		});
	}

	private void OnErrorChangeMap(NetworkAPI_Base api)
	{
		OnErrorAPI(api);
	}

	private void OnSuccessCreateTeam(NetworkAPI_Base api)
	{
		MenuManager.OpenFadeView(OnTransitionGrouping, 0.5f);
	}

	/// <summary>
	/// The world-map code means a team already exists, so either way out of the alert leads to
	/// grouping.
	/// </summary>
	private void OnErrorCreateTeam(NetworkAPI_Base api, Action selectMapErrorCallback)
	{
		MenuManager.CloseTapGuard();
		if (api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorWorldMap)
		{
			// The button clears this before Dismiss, so if the close callback also runs it does
			// not start a second fade.
			bool isBackKey = true;
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), "OK", delegate(AlertDialog alert, AlertDialog.eButton which)
			{
				isBackKey = false;
				alert.Dismiss();
				MenuManager.OpenFadeView(OnTransitionGrouping, 0.5f);
			}, delegate
			{
				if (isBackKey)
				{
					MenuManager.OpenFadeView(OnTransitionGrouping, 0.5f);
				}
			});
		}
		else
		{
			OnErrorAPI(api, selectMapErrorCallback);
		}
	}

	private void OnEntryTeam(OfferTeamListData teamData, Action teamErrorCallback)
	{
		EntryTeam(teamData, teamErrorCallback);
	}

	private void OnEntryRandomTeam(BaseMapData mapData, Action randomErrorCallback)
	{
		EntryRandomTeam(mapData, randomErrorCallback);
	}

	/// <summary>
	/// Shared error alert; the optional callback runs from the close handler, after the alert's
	/// button has dismissed it.
	/// </summary>
	private void OnErrorAPI(NetworkAPI_Base api, Action _closeCallback = null)
	{
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK", delegate(AlertDialog a, AlertDialog.eButton b)
		{
			a.Dismiss();
		}, delegate
		{
			if (_closeCallback != null)
			{
				_closeCallback();
			}
		});
	}

	/// <summary>
	/// Generic variant for typed responses; it takes the title and button label from text keys
	/// instead of literals.
	/// </summary>
	private void OnErrorAPI<T>(NetworkAPI_BaseType<T> api, Action _closeCallback = null) where T : BaseResponseData
	{
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Ok"), delegate(AlertDialog a, AlertDialog.eButton b)
		{
			a.Dismiss();
		}, delegate
		{
			if (_closeCallback != null)
			{
				_closeCallback();
			}
		});
	}

	private void OnSuccessEntry(NetworkAPI_Base api)
	{
		MenuManager.OpenFadeView(OnTransitionGrouping, 0.5f);
	}

	/// <summary>
	/// Member-over and dissolution codes run the caller's callback after the alert closes; any
	/// other code shows the plain alert with no callback.
	/// </summary>
	private void OnErrorEntry(NetworkAPI_Base api, Action teamErrorCallback)
	{
		MenuManager.CloseTapGuard();
		int resCode = api.GetResCode();
		if (resCode == (int)ResponseData.eApiResponseCode.TeamMemberOver || resCode == (int)ResponseData.eApiResponseCode.TeamDissolution)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Ok"), delegate(AlertDialog a, AlertDialog.eButton b)
			{
				a.Dismiss();
			}, delegate
			{
				if (teamErrorCallback != null)
				{
					teamErrorCallback();
				}
			});
		}
		else
		{
			OnErrorAPI(api);
		}
	}

	private void OnSuccessEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
	{
		MenuManager.OpenFadeView(OnTransitionGrouping, 0.5f);
	}

	/// <summary>
	/// Either world-map code sends the player to grouping, as in OnErrorCreateTeam; other codes
	/// show the alert and then run the callback.
	/// </summary>
	private void OnErrorEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api, Action randomErrorCallback)
	{
		MenuManager.CloseTapGuard();
		if (api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorWorldMap || api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamJoinErrorWorldMap)
		{
			bool isBackKey = true;
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), TextGetter.Get("Popup_Ok"), delegate(AlertDialog alert, AlertDialog.eButton which)
			{
				isBackKey = false;
				alert.Dismiss();
				MenuManager.OpenFadeView(OnTransitionGrouping, 0.5f);
			}, delegate
			{
				if (isBackKey)
				{
					MenuManager.OpenFadeView(OnTransitionGrouping, 0.5f);
				}
			});
		}
		else
		{
			OnErrorAPI(api, randomErrorCallback);
		}
	}

	private void OpenSuccessPopup(NetworkAPI_Base api)
	{
	}

	private void OpenErrorPopup(NetworkAPI_Base api)
	{
	}

	/// <summary>
	/// Opens the first item with the tutorial dungeon kind in training mode; with no such item
	/// nothing opens.
	/// </summary>
	public void OnClickTraining()
	{
		MenuManager.OpenTapGuard();
		DungeonSymbolListItem dungeonSymbolListItem = null;
		int i = 0;
		for (int count = m_ItemList.Count; i < count; i++)
		{
			if (m_ItemList[i].GetDungeonKind() == TorokkoConst.TUTORIAL_DUNGEON_KIND)
			{
				dungeonSymbolListItem = m_ItemList[i];
				break;
			}
		}
		if (dungeonSymbolListItem != null)
		{
			OpenDetailPopup(dungeonSymbolListItem, _isTraining: true);
		}
	}

	/// <summary>
	/// Checks maintenance before opening the weekly campaign page. Outside maintenance it hides the
	/// balloon, records the campaign id as checked and opens the web view.
	/// </summary>
	public void OnClickWeeklyCampaign()
	{
		MenuManager.OpenTapGuard();
		m_CheckMaintenance.Run(delegate(NetworkAPI_Base api)
		{
			MenuManager.CloseTapGuard();
			if (!api.responce.IsMaintenance)
			{
				if (m_CheckBalloon.activeSelf)
				{
					m_CheckBalloon.SetActive(value: false);
				}
				if (m_WeeklyCampaignId != 0 && m_WeeklyCampaignId != SingletonMonoBehaviour<PlayerManager>.Instance.GetCheckWeeklyCampaignId())
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.SetCheckWeeklyCampaignId(m_WeeklyCampaignId);
				}
				OpenWebviewPopup();
			}
		}, delegate(NetworkAPI_Base api)
		{
			MenuManager.CloseTapGuard();
			string leftName = string.Empty;
			// Uses the server popup's left button name when one is present, otherwise the standard
			// OK text.
			if (api != null && api.GetPopupData(true) != null && !string.IsNullOrEmpty(api.GetPopupData(true).leftBtnName))
			{
				leftName = api.GetPopupData(true).leftBtnName;
			}
			else
			{
				leftName = TextGetter.Get("Popup_Ok");
			}
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), leftName, delegate(AlertDialog alert, AlertDialog.eButton which)
			{
				alert.Dismiss();
			});
		});
	}

	/// <summary>
	/// Same search as OnClickTraining, opening the item in debug mode.
	/// </summary>
	public void OnClickDebug()
	{
		MenuManager.OpenTapGuard();
		DungeonSymbolListItem dungeonSymbolListItem = null;
		int i = 0;
		for (int count = m_ItemList.Count; i < count; i++)
		{
			if (m_ItemList[i].GetDungeonKind() == TorokkoConst.TUTORIAL_DUNGEON_KIND)
			{
				dungeonSymbolListItem = m_ItemList[i];
				break;
			}
		}
		if (dungeonSymbolListItem != null)
		{
			OpenDetailPopup(dungeonSymbolListItem, _isTraining: false, _isDebug: true);
		}
	}

	/// <summary>
	/// Waits in order for item icons, applied data, and the chat and header menus. It then hides
	/// chat and header, may step the tutorial, waits for the chat list, and reveals everything once
	/// the fade closes.
	/// </summary>
	private IEnumerator FadeOut()
	{
		// IsItemsLoadComp is false while no items exist, so this also waits for the list to be
		// built.
		while (!IsItemsLoadComp())
		{
			yield return null;
		}
		while (!m_IsWorldInfoCreateList)
		{
			yield return null;
		}
		ChatMenu chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
		HeaderMenu header = SingletonMonoBehaviour<MenuManager>.Instance.GetHeaderMenu();
		while (chat == null || (header == null))
		{
			yield return null;
			chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
			header = SingletonMonoBehaviour<MenuManager>.Instance.GetHeaderMenu();
		}
		chat.SetAcriveAnimationRoot(isActive: false);
		header.gameObject.SetActive(value: false);
		if (!m_IsUnlockDungeonProduction)
		{
			StepTutorial();
		}
		while (!chat.IsChatViewInitCreateList)
		{
			yield return null;
		}
		// If no fade is open, the header, chat and roots stay as set above.
		if (MenuManager.FadeIsOpen())
		{
			MenuManager.CloseFadeView(delegate
			{
				header.gameObject.SetActive(value: true);
				chat.SetAcriveAnimationRoot(isActive: true);
				header.PlayAnimation();
				m_TopRoot.gameObject.SetActive(value: true);
				m_LeftRoot.SetActive(value: true);
				m_WeeklyCampaignButtonRoot.SetActive(value: true);
				m_IsOpenChatBalloon = true;
			});
		}
	}

	/// <summary>
	/// Animates one unlock. It takes the first pending dungeon unlock, or the map entry at idx,
	/// scrolls it to centre, plays its animation and hands on to OnEndUnlockAnim.
	/// </summary>
	private IEnumerator StartUnlockAnim(bool is_unlock_map, int idx)
	{
		MenuManager.OpenTapGuard();
		m_IsUnlockDungeonProduction = true;
		uint[] unlock_mapIds = null;
		IList<UnlockMapData> unlock_map_list = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockMapList();
		uint unlockDungeonKind;
		if (!is_unlock_map)
		{
			// Takes and removes the head of the unlock list, so each run consumes exactly one
			// entry; any map unlocks for the same kind are copied and removed too.
			unlockDungeonKind = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList()[0].dungeonKind;
			SingletonMonoBehaviour<PlayerManager>.Instance.RemoveUnlockDungeonListFirst();
			if (unlock_map_list.Count > 0)
			{
				for (int i = 0; i < unlock_map_list.Count; i++)
				{
					if (unlockDungeonKind == unlock_map_list[i].dungeonKind)
					{
						unlock_mapIds = (unlock_map_list[i].mapIds.Clone() as uint[]);
						SingletonMonoBehaviour<PlayerManager>.Instance.RemoveUnlockMapListIndex(i);
						break;
					}
				}
			}
		}
		else
		{
			unlockDungeonKind = unlock_map_list[idx].dungeonKind;
			unlock_mapIds = (unlock_map_list[idx].mapIds.Clone() as uint[]);
			SingletonMonoBehaviour<PlayerManager>.Instance.RemoveUnlockMapListIndex(idx);
		}
		// Records the kind on PlayerManager as the start dungeon kind.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetStartDungeonKind(unlockDungeonKind);
		int spring_power = m_FixedScroll.nSpringPower;
		m_FixedScroll.nSpringPower = CONST_UNLOCKANIM_SPRING_POWER;
		yield return new WaitForSeconds(0.5f);
		// Waits for the list to initialize and one more frame before scrolling.
		while (!m_IsInitialized)
		{
			yield return null;
		}
		yield return null;
		yield return StartCoroutine(MoveIndex(unlockDungeonKind));
		m_FixedScroll.nSpringPower = spring_power;
		float scroll_pos = m_FixedScroll.AnchoredPosition;
		// Half an item width. An item whose x lies within it of the centre is the centred one.
		// Example: scale 300 gives 150, and an item at x 600 with scroll -600 has offset 0.
		float value = m_LoopListView.ItemScale / 2f;
		yield return new WaitForSeconds(0.2f);
		if (!is_unlock_map)
		{
			int j = 0;
			for (int count = m_ItemList.Count; j < count; j++)
			{
				float offsetFromCentre = -scroll_pos - m_ItemList[j].GetRectTransform().anchoredPosition.x;
				if (offsetFromCentre > 0f - value && offsetFromCentre < value)
				{
					m_ItemList[j].UnlockAnimStart(delegate
					{
						OnEndUnlockAnim(unlockDungeonKind, unlock_mapIds);
					});
					break;
				}
			}
		}
		else
		{
			OnEndUnlockAnim(unlockDungeonKind, unlock_mapIds);
		}
	}

	/// <summary>
	/// Scrolls one step at a time until OnUpdate reports the target index; a kind not in the list
	/// targets index 0.
	/// </summary>
	private IEnumerator MoveIndex(uint dungeonKind, eRoundType roundType = eRoundType.None)
	{
		m_IsMoveIndex = true;
		int targetIdx = 0;
		for (int i = 0; i < m_DungeonKindList.Count; i++)
		{
			if (m_DungeonKindList[i] == dungeonKind)
			{
				targetIdx = i;
				break;
			}
		}
		bool rightRound = false;
		switch (roundType)
		{
		case eRoundType.Right:
			rightRound = true;
			break;
		case eRoundType.Left:
			rightRound = false;
			break;
		default:
			if (targetIdx < m_CurrentDungeonIdx)
			{
				// Auto direction takes the shorter way round, with ties going right. Example:
				// Count 4, current 3, target 0 gives 3 >= 1, so right; current 1, target 0 gives 1
				// >= 3 false, so left.
				rightRound = ((m_CurrentDungeonIdx - targetIdx >= (m_DungeonKindList.Count + targetIdx) - m_CurrentDungeonIdx) ? true : false);
			}
			else
			{
				rightRound = (((m_DungeonKindList.Count + m_CurrentDungeonIdx) - targetIdx >= targetIdx - m_CurrentDungeonIdx) ? true : false);
			}
			break;
		}
		int oldDungeonIdx = -1;
		// A new step is issued only after the index has changed since the last step, so a spring
		// animation in progress is not interrupted.
		while (m_CurrentDungeonIdx != targetIdx)
		{
			if (m_CurrentDungeonIdx != oldDungeonIdx)
			{
				if (rightRound)
				{
					m_FixedScroll.NextScroll();
					oldDungeonIdx = m_CurrentDungeonIdx;
				}
				else
				{
					m_FixedScroll.ReturnScroll();
					oldDungeonIdx = m_CurrentDungeonIdx;
				}
			}
			yield return null;
		}
		m_IsMoveIndex = false;
	}

	/// <summary>
	/// Loads the centred item's symbol into both header images; it returns early if the item is no
	/// longer centred.
	/// </summary>
	private void SetImages(int index)
	{
		DungeonSymbolListItem dungeonSymbolListItem = m_ItemList[index];
		if (m_CurrentDungeonIdx != dungeonSymbolListItem.GetIndex())
		{
			return;
		}
		// Reloads only when no atlas is set yet or the shown sprite name differs from the item's
		// symbol name.
		if (m_imgDungeonSymbolLeft.Atlas == null || m_imgDungeonSymbolLeft.CurrentSprite.name != dungeonSymbolListItem.GetSymbolImgName())
		{
			// A null result queues SetImages(index) to run again once the atlas loads.
			AlphaSplitAtlas alphaSplitAtlas = LoadDungeonResource(dungeonSymbolListItem.GetAtlasName(), delegate
			{
				SetImages(index);
			});
			string symbolImgName = dungeonSymbolListItem.GetSymbolImgName();
			if (alphaSplitAtlas != null)
			{
				m_imgDungeonSymbolLeft.Atlas = alphaSplitAtlas;
				m_imgDungeonSymbolLeft.SetSprite(symbolImgName, doSetNativeSize: false);
			}
			m_imgDungeonSymbolLeft.gameObject.SetActive(m_imgDungeonSymbolLeft.CurrentSprite != null);
		}
		if (m_imgDungeonSymbolRight.Atlas == null || m_imgDungeonSymbolRight.CurrentSprite.name != dungeonSymbolListItem.GetSymbolImgName())
		{
			AlphaSplitAtlas alphaSplitAtlas = LoadDungeonResource(dungeonSymbolListItem.GetAtlasName(), delegate
			{
				SetImages(index);
			});
			string symbolImgName = dungeonSymbolListItem.GetSymbolImgName();
			if (alphaSplitAtlas != null)
			{
				m_imgDungeonSymbolRight.Atlas = alphaSplitAtlas;
				m_imgDungeonSymbolRight.SetSprite(symbolImgName, doSetNativeSize: false);
			}
			m_imgDungeonSymbolRight.gameObject.SetActive(m_imgDungeonSymbolLeft.CurrentSprite != null);
		}
	}

	/// <summary>
	/// Builds the carousel once from m_DungeonKindList and attaches the list events before
	/// initializing the component.
	/// </summary>
	private void DungeonListSymbolCreate()
	{
		List<DungeonSymbolListItem.InitData> list = new List<DungeonSymbolListItem.InitData>();
		for (int i = 0; i < m_DungeonKindList.Count; i++)
		{
			list.Add(new DungeonSymbolListItem.InitData(m_DungeonKindList[i], i == m_CurrentDungeonIdx, GetDungeonFlag(m_DungeonKindList[i]), GetSymbolStatus(MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(m_DungeonKindList[i].ToString()))));
		}
		m_ItemList.Clear();
		// Items are collected as LoopListView creates them; the handlers are attached before
		// m_ListComponent.Initialize so they are in place when the list builds.
		m_LoopListView.OnCreatedListItem += delegate(RectTransform item)
		{
			m_ItemList.Add(item.GetComponent<DungeonSymbolListItem>());
		};
		if (m_IsDetailPopup)
		{
			MenuManager.OpenTapGuard(0.5f);
		}
		m_LoopListView.OnInitialized += delegate
		{
			if (m_StartDungeonKind != 0)
			{
				for (int j = 0; j < m_DungeonKindList.Count; j++)
				{
					if (m_StartDungeonKind == m_DungeonKindList[j])
					{
						// Places the start kind at centre. Example: j 2, scale 300 gives -600,
						// which OnUpdate maps back to index 2.
						m_FixedScroll.AnchoredPosition = -j * m_LoopListView.ItemScale;
						if (m_IsDetailPopup)
						{
							// Auto-opens the entry requested by world-map transfer data; the
							// training and debug flags are used once and then cleared.
							OpenDetailPopup(m_ItemList[j], m_IsTrainingPopup, m_IsDebugPopup);
							m_IsTrainingPopup = false;
							m_IsDebugPopup = false;
						}
						break;
					}
				}
			}
			StartCoroutine(FadeOut());
			m_IsInitialized = true;
		};
		m_ListComponent.Initialize(list, OnSymbolTapCallback);
		m_FixedScroll.horizontal = false;
	}

	/// <summary>
	/// Rebuilds item data in the same order, adding the unlock-text state and the current m_data,
	/// and pushes it to the existing list.
	/// </summary>
	private void DungeonListSymbolUpdate()
	{
		List<DungeonSymbolListItem.InitData> list = new List<DungeonSymbolListItem.InitData>();
		for (int i = 0; i < m_DungeonKindList.Count; i++)
		{
			uint dungeonKind = m_DungeonKindList[i];
			ExtremeDungeonData _data;
			m_DaillyExtremeDungeonDict.TryGetValue(dungeonKind, out _data);
			bool _isUnlockTextFind = false;
			if (m_DicIsUnlockTextFind.ContainsKey(dungeonKind))
			{
				_isUnlockTextFind = m_DicIsUnlockTextFind[dungeonKind];
			}
			list.Add(new DungeonSymbolListItem.InitData(dungeonKind, i == m_CurrentDungeonIdx, GetDungeonFlag(dungeonKind), GetSymbolStatus(MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(dungeonKind.ToString())), null, _isUnlockTextFind, m_data));
		}
		m_ListComponent.ListUpdate(list, OnSymbolTapCallback);
	}

	/// <summary>
	/// Shows the promotion message with the map's name and goes to the main menu when it closes.
	/// </summary>
	private void OpenPromotionExamPopup()
	{
		MasterMap.MasterMapData masterMapData = MasterBase<MasterMap, MasterMap.MasterMapData>.Get(m_PromotionExamMapId.ToString());
		MenuManager.OpenPopup(delegate(PromotionExamUnlockView view)
		{
			view.Initialize(string.Format(TextGetter.Get("DungeonList_PromotionExamMessage"), masterMapData.mapName));
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, delegate
		{
			ScreenTransitions(eScreenId.MainMenu, isHidden: true, cache: false);
		});
		m_PromotionExamMapId = 0u;
	}

	/// <summary>
	/// While time remains, shows the panel and updates the text every second from PlayerManager's
	/// end time; otherwise it pauses the timer and writes the text once.
	/// </summary>
	private void SetRareTreasureTime()
	{
		TimeSpan timeSpan = SingletonMonoBehaviour<PlayerManager>.Instance.CheckFairyLanthanumExpired();
		if (timeSpan.TotalSeconds > 0.0)
		{
			m_objFairyLanthanum.SetActive(value: true);
			m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime);
			m_TimeView.Pause();
			m_TimeView.StartTimer((float)timeSpan.TotalSeconds, 1f, delegate(TimeSpan t)
			{
				m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime);
			}, null);
		}
		else
		{
			m_TimeView.Pause();
			m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime);
		}
	}

	/// <summary>
	/// Opens the weekly campaign page under SystemManager.WebPageURL, passing the user id and API
	/// token as request parameters.
	/// </summary>
	private void OpenWebviewPopup()
	{
		WebViewPopup.Builder param = new WebViewPopup.Builder().SetTitle(TextGetter.Get("DungeonList_WeeklyCampaign")).SetUrl(SystemManager.WebPageURL + "weeklycampaign/index").SetRequestParam("userId", SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
			.SetRequestParam("t", SingletonMonoBehaviour<PlayerManager>.Instance.GetApiToken());
		MenuManager.OpenPopup(delegate(WebViewPopup v)
		{
			v.Init(param);
		});
	}

	/// <summary>
	/// Returns the atlas, or null while it is still loading. It records the name in m_LoadDict,
	/// replacing a null entry once a real atlas arrives. Each null result queues its callback, so
	/// repeated requests queue repeated retries.
	/// </summary>
	private AlphaSplitAtlas LoadDungeonResource(string _atlasName, Action onLoaded)
	{
		AlphaSplitAtlas alphaSplitAtlas = m_DungeonResource.LoadAtlas(_atlasName);
		if (!m_LoadDict.ContainsKey(_atlasName) || (alphaSplitAtlas != null && m_LoadDict[_atlasName] == null))
		{
			m_LoadDict[_atlasName] = alphaSplitAtlas;
		}
		if (alphaSplitAtlas == null)
		{
			m_OnLoadedDungeonResource.Enqueue(onLoaded);
		}
		return alphaSplitAtlas;
	}

	private void OnLoadedDungeonResource()
	{
		if (m_OnLoadedDungeonResource.Count > 0)
		{
			// Only the callbacks queued before this load are run, so a callback that queues itself
			// again waits for the next load instead of looping.
			int count = m_OnLoadedDungeonResource.Count;
			for (int i = 0; i < count; i++)
			{
				Action action = m_OnLoadedDungeonResource.Dequeue();
				if (action != null)
				{
					action();
				}
			}
		}
	}

	public override void ReadyNextScene()
	{
		base.ReadyNextScene();
	}

	/// <summary>
	/// Releases the icon resource and forgets the cached atlases.
	/// </summary>
	private void Release()
	{
		m_DungeonResource.Release();
		m_LoadDict.Clear();
	}

	/// <summary>
	/// True only when at least one item exists and every item reports its icon loaded.
	/// </summary>
	private bool IsItemsLoadComp()
	{
		if (m_ItemList.Count <= 0)
		{
			return false;
		}
		bool result = true;
		int i = 0;
		for (int count = m_ItemList.Count; i < count; i++)
		{
			if (!m_ItemList[i].IsIconLoadComp())
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Badge for a kind from its friend-offer kind: 1 gives Friend, 2 Guild, 5 LineFriend, anything
	/// else None, with NewIcon added when PlayerManager lists the kind as new.
	/// </summary>
	private DungeonListMenu.eDungeonFlag GetDungeonFlag(uint _dungeonKind)
	{
		DungeonListMenu.eDungeonFlag eDungeonFlag = DungeonListMenu.eDungeonFlag.None;
		uint friendOfferKind = 0u;
		switch (_dungeonKind)
		{
		case CONST_BATTLEARENA_ID:
			friendOfferKind = m_data.BattleArenaData.FriendOfferKind;
			break;
		case CONST_BATTLECAMPAIGN_ID:
			friendOfferKind = m_data.BattleCampaignData.FriendOfferKind;
			break;
		case CONST_GUILD_ID:
			friendOfferKind = m_data.GuildCompetitionData.FriendOfferKind;
			break;
		case CONST_NORMAL_ID:
			friendOfferKind = m_data.NormalDungeonData.FriendOfferKind;
			break;
		}
		if (friendOfferKind == 1)
		{
			eDungeonFlag = DungeonListMenu.eDungeonFlag.Friend;
		}
		else if (friendOfferKind == 2)
		{
			eDungeonFlag = DungeonListMenu.eDungeonFlag.Guild;
		}
		else if (friendOfferKind == 5)
		{
			eDungeonFlag = DungeonListMenu.eDungeonFlag.LineFriend;
		}
		return eDungeonFlag | GetDungeonNewFlag(_dungeonKind);
	}

	/// <summary>
	/// NewIcon when PlayerManager lists the kind among new-map dungeon kinds, otherwise None.
	/// </summary>
	private DungeonListMenu.eDungeonFlag GetDungeonNewFlag(uint _dungeonKind)
	{
		DungeonListMenu.eDungeonFlag eDungeonFlag = DungeonListMenu.eDungeonFlag.None;
		IList<uint> newMapDungeonKindList = SingletonMonoBehaviour<PlayerManager>.Instance.GetNewMapDungeonKindList();
		if (newMapDungeonKindList.Contains(_dungeonKind))
		{
			return eDungeonFlag | DungeonListMenu.eDungeonFlag.NewIcon;
		}
		return eDungeonFlag;
	}

	/// <summary>
	/// During the tutorial every kind but the arena is Locked. The campaign is Locked while its
	/// unlock flag is 0. Any kind still in PlayerManager's unlock list is Locked; StartUnlockAnim
	/// removes it from that list before the next refresh. Everything else is None.
	/// </summary>
	private DungeonListMenu.eDungeonStatus GetSymbolStatus(MasterDungeonSymbol.MasterDungeonSymbolData data)
	{
		DungeonListMenu.eDungeonStatus eDungeonStatus = DungeonListMenu.eDungeonStatus.None;
		IList<UnlockDungeonData> unlockDungeonList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();
		if (TutorialController.Instance.IsTutorial)
		{
			if (data.dungeonKind != CONST_BATTLEARENA_ID)
			{
				eDungeonStatus = DungeonListMenu.eDungeonStatus.Locked;
			}
		}
		else if (data.dungeonKind == CONST_BATTLECAMPAIGN_ID)
		{
			if (m_data.BattleCampaignUnlockFlag == 0)
			{
				eDungeonStatus = DungeonListMenu.eDungeonStatus.Locked;
			}
			else
			{
				IList<UnlockDungeonData> list = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].dungeonKind == data.dungeonKind)
					{
						eDungeonStatus = DungeonListMenu.eDungeonStatus.Locked;
					}
				}
			}
		}
		else
		{
			IList<UnlockDungeonData> list = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();
			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].dungeonKind == data.dungeonKind)
				{
					eDungeonStatus = DungeonListMenu.eDungeonStatus.Locked;
				}
			}
		}
		return eDungeonStatus;
	}

	/// <summary>
	/// A count of -1 hides the bingo object. A pending result shows the no-check text. When shown
	/// and open, the count appears as a fraction, such as 0/1. When shown and closed, the text
	/// reads achieved only when the count equals 1.
	/// </summary>
	private void DispBingoStatus()
	{
		if (PlayerManager.GuildBingoCount == -1)
		{
			m_ObjGuildBingo.SetActive(value: false);
			return;
		}
		m_ObjGuildBingo.SetActive(value: true);
		if (PlayerManager.IsGuildBingoResult)
		{
			m_TextGuildBingoCount.gameObject.SetActive(value: false);
			m_TextGuildBingoNoCheck.gameObject.SetActive(value: true);
			m_TextGuildBingoNoCheck.text = TextGetter.Get("DungeonList_BingoResultNoCheck");
		}
		else if (m_IsGuildBingoDisp)
		{
			if (m_IsGuildBingoOpen)
			{
				m_TextGuildBingoCount.gameObject.SetActive(value: true);
				m_TextGuildBingoNoCheck.gameObject.SetActive(value: false);
				m_TextGuildBingoCount.text = string.Format(TextGetter.Get("Common_Fraction_Format"), PlayerManager.GuildBingoCount, CONST_BINGO_CLEAR_COUNT);
			}
			else
			{
				m_TextGuildBingoCount.gameObject.SetActive(value: false);
				m_TextGuildBingoNoCheck.gameObject.SetActive(value: true);
				if (PlayerManager.GuildBingoCount == CONST_BINGO_CLEAR_COUNT)
				{
					m_TextGuildBingoNoCheck.text = TextGetter.Get("DungeonList_BingoAchieved");
				}
				else
				{
					m_TextGuildBingoNoCheck.text = TextGetter.Get("DungeonList_BingoNotAchieved");
				}
			}
		}
		else
		{
			m_TextGuildBingoCount.gameObject.SetActive(value: false);
			m_TextGuildBingoNoCheck.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Shows only the info root whose position matches the centred index and refreshes the status
	/// texts and the normal dungeon's name, map and marks.
	/// </summary>
	private void UpdateStageInfo()
	{
		if (m_data != null)
		{
			// Abs keeps the initial -1 in range: with Count 4, -1 becomes 1.
			int centredIdx = Math.Abs(m_CurrentDungeonIdx) % m_DungeonKindList.Count;
			for (int i = 0; i < m_InfoCtrlRoot.Count; i++)
			{
				if (centredIdx != i)
				{
					m_InfoCtrlRoot[i].SetActive(value: false);
				}
				else
				{
					m_InfoCtrlRoot[i].SetActive(value: true);
				}
			}
			// Each status text uses one fixed string when OpenFlag is 0 and another when it is
			// nonzero.
			if (m_data.BattleCampaignData.OpenFlag == 0)
			{
				m_textBattleCampaignInfo.text = "準備中";
			}
			else
			{
				m_textBattleCampaignInfo.text = "開催中";
			}
			if (m_data.GuildCompetitionData.OpenFlag == 0)
			{
				m_textGuildCompetitionInfo.text = "準備中";
			}
			else
			{
				m_textGuildCompetitionInfo.text = "開催中";
			}
			MasterDungeonSymbol.MasterDungeonSymbolData masterDungeonSymbolData = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(m_data.NormalDungeonData.DungeonKind.ToString());
			m_textNormalDungeonName.text = masterDungeonSymbolData.name;
			m_textNormalDungeonBattleName.text = m_data.NormalDungeonData.MapName;
			// The mark sprite follows the kind of the normal dungeon; other kinds leave the marks
			// unchanged.
			switch (m_data.NormalDungeonData.DungeonKind)
			{
			case CONST_BATTLEARENA_ID:
				m_imgNormalDungeonMarkLeft.SetSprite("BattleMode_dungeon01", doSetNativeSize: false);
				m_imgNormalDungeonMarkRight.SetSprite("BattleMode_dungeon01", doSetNativeSize: false);
				break;
			case CONST_BATTLECAMPAIGN_ID:
				m_imgNormalDungeonMarkLeft.SetSprite("BattleMode_dungeon02", doSetNativeSize: false);
				m_imgNormalDungeonMarkRight.SetSprite("BattleMode_dungeon02", doSetNativeSize: false);
				break;
			case CONST_GUILD_ID:
				m_imgNormalDungeonMarkLeft.SetSprite("BattleMode_dungeon03", doSetNativeSize: false);
				m_imgNormalDungeonMarkRight.SetSprite("BattleMode_dungeon03", doSetNativeSize: false);
				break;
			case CONST_NORMAL_ID:
				m_imgNormalDungeonMarkLeft.SetSprite("BattleMode_dungeon04", doSetNativeSize: false);
				m_imgNormalDungeonMarkRight.SetSprite("BattleMode_dungeon04", doSetNativeSize: false);
				break;
			}
		}
	}

	/// <summary>
	/// The number follows a literal 0, so no 1 gives a name ending in 01; unknown kinds are logged
	/// and give an empty name.
	/// </summary>
	private string GetBattleArenaSpriteName(uint dungeonKind, int no)
	{
		if (dungeonKind == CONST_BATTLEARENA_ID)
		{
			return string.Format("battleModeIcon_BattleArena0{0}", no);
		}
		if (dungeonKind == CONST_BATTLECAMPAIGN_ID)
		{
			return string.Format("battleModeIcon_BattleCP0{0}", no);
		}
		if (dungeonKind == CONST_GUILD_ID)
		{
			return string.Format("battleModeIcon_GuildBattle0{0}", no);
		}
		if (dungeonKind == CONST_NORMAL_ID)
		{
			return string.Format("battleModeIcon_DungeonBattle0{0}", no);
		}
		Debug.Log(("Unknown dungeonKind:" + dungeonKind));
		return string.Empty;
	}

	/// <summary>
	/// Display name for the unlock popup; unknown kinds are logged and give an empty string.
	/// </summary>
	private string GetBattleArenaUnlockMessage(uint dungeonKind)
	{
		if (dungeonKind == CONST_BATTLEARENA_ID)
		{
			return $"バトルアリーナ";
		}
		if (dungeonKind == CONST_BATTLECAMPAIGN_ID)
		{
			return $"バトルキャンペーン";
		}
		if (dungeonKind == CONST_GUILD_ID)
		{
			return $"ギルド対抗戦";
		}
		if (dungeonKind == CONST_NORMAL_ID)
		{
			return $"ダンジョンバトル";
		}
		Debug.Log(("Unknown dungeonKind:" + dungeonKind));
		return string.Empty;
	}

	/// <summary>
	/// Advances the tutorial by one step for the two list steps it handles; any other step does
	/// nothing.
	/// </summary>
	private void StepTutorial()
	{
		eTutorialMenuStep currentStep = TutorialController.Instance.GetCurrentStep();
		TutorialController instance = TutorialController.Instance;
		Transform transform = null;
		switch (currentStep)
		{
		case eTutorialMenuStep.DungeonList_1:
		{
			// Centres the start kind, as OnInitialized does, and points the balloon, mask and
			// arrow at its item.
			int i = 0;
			for (int count = m_DungeonKindList.Count; i < count; i++)
			{
				if (m_StartDungeonKind == m_DungeonKindList[i])
				{
					m_FixedScroll.AnchoredPosition = (-i) * m_LoopListView.ItemScale;
					transform = (m_ItemList[i]).transform;
					break;
				}
			}
			instance.ShowBalloon(currentStep, eTutorialBalloonPosition.Top, 0.5f, transform.GetRectTransform(), new Vector3(0f, 206f, 0f));
			instance.ShowMask(MenuManager.RootUI, 0f, null, transform);
			instance.ShowArrow(currentStep, transform.GetRectTransform(), new Vector3(67f, 150f, 0f));
			instance.StepNext();
			break;
		}
		case eTutorialMenuStep.DungeonListEnd:
			// Disables the top root's Animator before showing it, so the back button stays in
			// place for the arrow and mask.
			m_TopRoot.enabled = false;
			m_TopRoot.gameObject.SetActive(value: true);
			instance.ShowBalloon(currentStep, eTutorialBalloonPosition.Right, 0.5f, m_BackBtnRect, new Vector3(110f, 0f, 0f));
			instance.ShowMask(MenuManager.RootUI, 0f, null, m_BackBtnRect);
			instance.ShowArrow(currentStep, m_BackBtnRect, new Vector3(28f, -21f, 0f), worldPosition: true, new Vector3(180f, 0f, 0f));
			instance.StepNext();
			break;
		}
	}

	/// <summary>
	/// Plays the cancel sound and returns to the main menu, uncached, after the fade.
	/// </summary>
	public override void OnClickBack()
	{
		TorokkoSound.PlayCancelSe();
		MenuManager.OpenFadeView(delegate
		{
			MenuManager.CloseTapGuard();
			ScreenTransitions(eScreenId.MainMenu, isHidden: true, cache: false);
		}, 0.5f);
	}
}
