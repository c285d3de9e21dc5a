/*
 * Drives an arena tournament briefing screen that shows the player's gold, rank, points, season
 * countdown, stamina, the selected course's enemies and rewards, and buttons for solo and multi
 * battles. Init builds fresh arena data, fills the header, keeps only the user maps of this
 * dungeon kind and calls Reflesh to draw the season, button and stamina state. OnPreShow then
 * requests the dungeon detail; its success handler merges server maps with the filtered user maps
 * and selects a course, which fills the pooled enemy and reward items. Update ticks the stamina
 * and season countdowns every frame from m_data and the phase that SetSeasonInfo stored. Multi
 * battle opens a team selection popup whose callbacks run join or random-match requests behind a
 * tap guard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Linq;

public class BATournamentView : BABaseBriefingView
{
	[Header("----- BATournamentView -----------------")]
	[SerializeField] private GridLayoutGroup m_EnemyGridLayout = null;
	[SerializeField] private GridLayoutGroup m_RewardGridLayout = null;
	[SerializeField] private EnemyListItem m_EnemyListItemPrefab = null;
	[SerializeField] private ResultRewardItem m_RewardListItemPrefab = null;
	[SerializeField] private GameObject m_objFairyLanthanum = null;
	[SerializeField] private Text m_textFairyLanthanumEndLimit;
	[SerializeField] private TimerView m_TimeView;
	[SerializeField] private ArenaRankBadgeComponent m_RankBadge;
	[SerializeField] private ArenaRankGaugeComponent m_BAGaugeComponent;
	[SerializeField] private Text m_UserRuby;
	[SerializeField] private GraphicFontText m_ArenaPointText;
	[SerializeField] private GraphicFontText m_ArenaRankingText;

	[SerializeField] private Text m_ArenaNextClassupText;
	[SerializeField] private Text m_BattleArenaEndTimeText;
	[SerializeField] private Text m_StaminaHealingTimeText;

	/// <summary>
	/// Stamina icons in display order: the first m_nowStamina entries are switched on and the rest
	/// off.
	/// </summary>
	[SerializeField] private List<GameObject> m_ActiveStaminaObjectList;
	[SerializeField] private Button m_BtnSoloBattle;
	[SerializeField] private AlphaSplitImage m_ImgBtnSoloBattle;
	[SerializeField] private Button m_BtnMultiBattle;
	[SerializeField] private AlphaSplitImage m_ImgBtnMultiBattle;
	/// <summary>
	/// False until SetMapList first runs, so an error before that closes the whole dialog and the
	/// first list build skips the forced SelectCourse call.
	/// </summary>
	private bool IsInitList = false;
	private BaseMapData m_SelectMapData;
	private TorokkoConst.eSelectMode m_Mode;
	private eBattleKind m_BattleKind;
	private System.Action m_Callback;
	/// <summary>
	/// User maps that match this dungeon kind, filled in Init and filtered again by date and time
	/// window in SetMapList.
	/// </summary>
	private List<UserMapData> m_UserDisplayMap = new List<UserMapData>();
	private List<BaseMapData> m_DisplayMapList = new List<BaseMapData>();
	/// <summary>
	/// Reused pools of spawned list items; extra items are hidden rather than destroyed when a
	/// course has fewer entries.
	/// </summary>
	private List<EnemyListItem> m_EnemyItemList = new List<EnemyListItem>();
	private List<ResultRewardItem> m_RewardItemList = new List<ResultRewardItem>();
	/// <summary>
	/// Caps the enemy row: a course with 5 enemies shows only the first 3.
	/// </summary>
	private static readonly int MAX_COUNT_ENEMY_DISPLAY = 3;
	private TeamSelectView m_TeamSelectView;

	private BattleArenaInfoData m_data;

	/// <summary>
	/// Local stamina count, raised by UpdateStamina each time a recovery time passes.
	/// </summary>
	private uint m_nowStamina = 0;
	/// <summary>
	/// Season phase chosen by SetSeasonInfo: 0 not yet set, 1 before start, 2 running, 3 ended
	/// (shows the tallying text).
	/// </summary>
	private uint m_SeasonInfoType = 0;

	[SerializeField] private Text m_TextContinuousLimit;

	/// <summary>
	/// Runs every frame, so both calls return early while m_data is null.
	/// </summary>
	private void Update()
	{
		UpdateStamina();
		UpdateSeasonTime();
	}

	/// <summary>
	/// Maps the select mode from Init to the battle kind sent with the dungeon detail request; any
	/// unknown mode falls back to a normal battle.
	/// </summary>
	public override void OnPreShow()
	{
		base.OnPreShow();

		switch (m_Mode)
		{
			case TorokkoConst.eSelectMode.Normal:
				m_BattleKind = eBattleKind.NormalBattle;
				break;
			case TorokkoConst.eSelectMode.Training:
				m_BattleKind = eBattleKind.TutorialBattle;
				break;
			case TorokkoConst.eSelectMode.Debug:
				m_BattleKind = eBattleKind.DebugBattle;
				break;
			default:
				m_BattleKind = eBattleKind.NormalBattle;
				break;
		}

		DungeonDetailAPI();
	}

	public override void OnPostClose()
	{
		base.OnPostClose();
	}

	/// <summary>
	/// A fresh BattleArenaInfoData is created before anything reads m_data, so the gauge, texts and
	/// Reflesh below always work on a non-null object.
	/// </summary>
	public void Init(AlphaSplitAtlas _atlas, uint dungeonKind, TorokkoConst.eSelectMode _mode)
	{
		m_data = new BattleArenaInfoData();

		base.Init(_atlas, dungeonKind, false);

		m_SelectMapData = null;

		m_Mode = _mode;

		// The "#,0" format adds group separators, e.g. 1234567 becomes "1,234,567".
		m_UserRuby.text = SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold.ToString("#,0");
		m_RankBadge.Initialize(ArenaRankBadgeComponent.eClass.Class_Gold, 3);

		//ゲージ
		m_BAGaugeComponent.Initialize(ArenaRankBadgeComponent.eClass.Class_Gold, 3);

		m_BAGaugeComponent.SetGauge(m_data.UserBattleArenaData.NowPoint, m_data.UserBattleArenaData.ClassupData.RankupPoint);

		m_UserDisplayMap.Clear();
		foreach (UserMapData data in SingletonMonoBehaviour<PlayerManager>.Instance.userMapList.Values)
		{
			// 自分のダンジョン種類と一致しているか確認
			if (m_SymbolMaster.dungeonKind == data.mstMapData.dungeonKind)
			{
				m_UserDisplayMap.Add(data);
			}
		}
		Debug.Log("m_UserDisplayMap count : " + m_UserDisplayMap.Count());

		// Rankings below 10000 are printed as numbers (9999 shows "9999"); 10000 and above show
		// "-".
		m_ArenaPointText.text = string.Format("{0}", m_data.UserBattleArenaData.NowPoint);
		if (m_data.UserBattleArenaData.Ranking < 10000)
		{
			m_ArenaRankingText.text = string.Format("{0}", m_data.UserBattleArenaData.Ranking);
		}
		else
		{
			m_ArenaRankingText.text = string.Format("-");
		}
		// Points still needed for class-up, e.g. RankupPoint 500 and NowPoint 320 give 180.
		m_ArenaNextClassupText.text = string.Format("あと{0}アリーナPでクラスアップ", (m_data.UserBattleArenaData.ClassupData.RankupPoint - m_data.UserBattleArenaData.NowPoint));
		Reflesh();
	}

	/// <summary>
	/// Redraws the season text, stamina count, battle buttons and win-streak text from m_data; the
	/// stamina icons follow on the next UpdateStamina.
	/// </summary>
	private void Reflesh()
	{
		SetSeasonInfo();
		// スタミナ

		m_nowStamina = m_data.UserBattleArenaData.NowStamina;

		SetBattleButton();

		SetTournamentInfo();
	}

	private void SetTournamentInfo()
	{
		m_TextContinuousLimit.text = m_data.UserBattleArenaData.MaxWinName;
	}

	/// <summary>
	/// Sorts server time into a phase: before StartTime it counts down to the start, before EndTime
	/// it counts down to the end, otherwise it shows the tallying text. The phase is stored for
	/// UpdateSeasonTime.
	/// </summary>
	private void SetSeasonInfo()
	{
		System.DateTime nowDate = NetworkAPI.GetServerTime();
		System.DateTime startDate = System.DateTime.Parse(m_data.BattleArenaData.StartTime);
		System.DateTime endDate = System.DateTime.Parse(m_data.BattleArenaData.EndTime);

		m_SeasonInfoType = 0;

		if (nowDate < startDate)
		{
			m_BattleArenaEndTimeText.text = string.Format("シーズン開始まで\n{0}", UtilTime.MakeRemainingTimeString(startDate, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
			m_SeasonInfoType = 1;
		}
		else if (nowDate < endDate)
		{
			m_BattleArenaEndTimeText.text = string.Format("シーズン終了まで\n{0}", UtilTime.MakeRemainingTimeString(endDate, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
			m_SeasonInfoType = 2;
		}
		else
		{
			m_BattleArenaEndTimeText.text = string.Format("集計中...");
			m_SeasonInfoType = 3;
		}
	}

	/// <summary>
	/// Only EndTime is checked, so both battle buttons stay usable before the season starts as well
	/// as while it runs. After the end they are disabled and greyed, and the countdown text is
	/// hidden.
	/// </summary>
	private void SetBattleButton()
	{
		System.DateTime nowDate = NetworkAPI.GetServerTime();

		if (nowDate < System.DateTime.Parse(m_data.BattleArenaData.EndTime))
		{
			m_BtnSoloBattle.interactable = true;
			m_BtnMultiBattle.interactable = true;
			m_ImgBtnSoloBattle.SetSprite("button_type_11_F0FF5C");
			m_ImgBtnMultiBattle.SetSprite("button_type_11_F0FF5C");
			m_BattleArenaEndTimeText.gameObject.SetActive(true);
		}
		else
		{
			m_BtnSoloBattle.interactable = false;
			m_BtnMultiBattle.interactable = false;
			m_ImgBtnSoloBattle.SetSprite("button_type_07_C6B6B1");
			m_ImgBtnMultiBattle.SetSprite("button_type_07_C6B6B1");
			m_BattleArenaEndTimeText.gameObject.SetActive(false);
		}
	}

	private void OnSuccessBattleArenaInfo(NetworkAPI_BaseType<BattleArenaInfoData> resData)
	{
		Debug.Log("OnSuccessBattleArenaInfo");
	}

	private void OnErrorBattleArenaInfo(NetworkAPI_BaseType<BattleArenaInfoData> resData)
	{
		Debug.Log("OnErrorBattleArenaInfo");
	}

	/// <summary>
	/// Stores the course and redraws both lists; a null course hides every pooled item.
	/// </summary>
	public void SelectCourse(BaseMapData mapData)
	{
		m_SelectMapData = mapData;

		//画面更新
		SetEnemyList(m_SelectMapData);
		SetRewardList(m_SelectMapData);
	}

	/// <summary>
	/// The template is hidden first; clones made from it start inactive and are switched on one by
	/// one. For example, 5 enemies with 2 pooled items reuse those 2, create a third and stop at
	/// the cap. A later course with 1 enemy hides items 2 and 3.
	/// </summary>
	private void SetEnemyList(BaseMapData _mapData)
	{
		m_EnemyListItemPrefab.gameObject.SetActive(false);
		Transform parentTrans = m_EnemyGridLayout.transform;

		int i;
		if (_mapData != null)
		{
			for (i = 0; i < _mapData.m_EnemyDataList.Count && i < MAX_COUNT_ENEMY_DISPLAY; i++)
			{
				EnemyListItem enemyItem;
				if (i < m_EnemyItemList.Count)
				{
					enemyItem = m_EnemyItemList[i];
				}
				else
				{
					enemyItem = GameObject.Instantiate(m_EnemyListItemPrefab, parentTrans);
					m_EnemyItemList.Add(enemyItem);
				}
				enemyItem.gameObject.SetActive(true);

				enemyItem.Initialize(_mapData.m_EnemyDataList[i]);
			}
		}
		else
		{
			i = 0;
		}


		// i carries on from the fill loop, or from 0 when there is no course, so every pooled item
		// past the shown ones is hidden.
		for (; i < m_EnemyItemList.Count; ++i)
		{
			m_EnemyItemList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same pooling as SetEnemyList but with no display cap, so the pool grows to the largest
	/// reward count seen.
	/// </summary>
	private void SetRewardList(BaseMapData _mapData)
	{
		m_RewardListItemPrefab.gameObject.SetActive(false);
		Transform parentTrans = m_RewardGridLayout.transform;

		int i;
		if (_mapData != null)
		{
			for (i = 0; i < _mapData.m_RewardDataList.Count; ++i)
			{
				ResultRewardItem rewardItem;
				if (i < m_RewardItemList.Count)
				{
					rewardItem = m_RewardItemList[i];
				}
				else
				{
					rewardItem = GameObject.Instantiate(m_RewardListItemPrefab, parentTrans);
					m_RewardItemList.Add(rewardItem);
				}
				rewardItem.gameObject.SetActive(true);

				rewardItem.Initialize(_mapData.m_RewardDataList[i]);
			}
		}
		else
		{
			//デバック実行などでダンジョン詳細が設置されない時があります
			i = 0;
		}

		for (; i < m_RewardItemList.Count; ++i)
		{
			m_RewardItemList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A user map is kept only if both its date window and its daily time window hold. Local time
	/// and server time are both passed to the check. Survivors are sorted by mapId and appended
	/// after the server's maps, so server maps come first.
	/// </summary>
	private void SetMapList(List<BaseMapData> addedMapList, Dictionary<uint, eMemberKind> _memKindDict)
	{
		DateTime nowDate = DateTime.Now;
		TimeSpan nowTime = new TimeSpan(nowDate.Hour, nowDate.Minute, nowDate.Second);
		DateTime standardDate = NetworkAPI.GetServerTime();
		TimeSpan standardTime = new TimeSpan(standardDate.Hour, standardDate.Minute, standardDate.Second);

		var userMapData = m_UserDisplayMap
						.Where(d =>
						{
							MasterMap.MasterMapData data = d.Master;
							return UtilMath.IsDuration(data.startDate, data.endDate, nowDate, standardDate)
									&& UtilMath.IsDuration(data.startTime, data.endTime, nowTime, standardTime);
						})
						.OrderBy(m => m.mapId)
						.OfType<BaseMapData>();

		var allMapData = addedMapList.Concat(userMapData);

		//ソートされたバージョンをリストに入れ直す

		m_DisplayMapList.Clear();
		m_DisplayMapList.AddRange(allMapData);

		//更新時に選択データIDから選択を復元する
		// 選択中の工程が存在する
		if (m_SelectMapData != null)
		{
			// The selection is matched by mapId, because the rebuilt list holds new objects; if
			// the id is gone the selection is cleared.
			int selectIndex = m_DisplayMapList.FindIndex(obj => obj.mapId == m_SelectMapData.mapId);

			if (selectIndex >= 0)
			{
				m_SelectMapData = m_DisplayMapList[selectIndex];
			}
			else
			{
				m_SelectMapData = null;
			}
		}

		//初回更新ではSelectCourse呼ばない
		if (!IsInitList)
		{
			IsInitList = true;
		}
		else
		{
			// On later rebuilds this redraws the lists, or clears them when the selection was
			// lost.
			SelectCourse(m_SelectMapData);
		}

		//今持ってるデータの最初のデータ持ってくる
		if (m_SelectMapData == null && m_DisplayMapList.Count() > 0)
		{
			SelectCourse(m_DisplayMapList[0]);
		}

		//Test
		Debug.Log("m_DisplayMapList count : " + m_DisplayMapList.Count());
	}

	private void DungeonDetailAPI()
	{
		NetworkAPI_TeamDungeonDetail api = new NetworkAPI_TeamDungeonDetail();
		api.Run(m_SymbolMaster.dungeonKind, m_BattleKind, OnSuccessGetDungeonDetail, OnErrorGetDungeonDetail);
	}


	protected override void OnSuccessGetDungeonDetail(NetworkAPI_Base api)
	{
		// クローズしていたら返す
		if (this == null)
		{
			return;
		}

		//スーパーの処理.ここで一度表示（表示前チェック）で呼ばれる
		base.OnSuccessGetDungeonDetail(api);

		Dictionary<string, object> resutlDict = api.responce.GetResult();
		Dictionary<uint, eMemberKind> memKindDict = new Dictionary<uint, eMemberKind>();

		//送られる通知からデータ登録（通知みたいなやつが送られてくる推測.オプションの所）
		List<object> list = DataGetter.GetDictData<List<object>>(resutlDict, "friendOfferList", false);
		// Only entries with both a nonzero mapId and a nonzero memberKind are stored; a repeated
		// mapId makes Dictionary.Add throw.
		foreach (Dictionary<string, object> dict in list)
		{
			uint mapId = 0;
			uint memKind = 0;

			if (dict.ContainsKey("mapId"))
			{
				mapId = DataGetter.GetDictData<uint>(dict, "mapId");
			}

			if (dict.ContainsKey("memberKind"))
			{
				memKind = DataGetter.GetDictData<uint>(dict, "memberKind");
			}

			if (mapId != 0 && memKind != 0)
			{
				memKindDict.Add(mapId, (eMemberKind)memKind);
			}
		}

		// ミッションマップ読み込み
		List<BaseMapData> mpList = DataGetter.GetDictDataList<BaseMapData>(resutlDict, "guerrillaMapList", (object d) => new GuerrillaMapData(d as Dictionary<string, object>, api.responce.ServerTime));


		SetMapList(mpList, memKindDict);
	}

	private void OnErrorGetDungeonDetail(NetworkAPI_Base api)
	{
		// クローズしていたら返す
		if (this == null)
		{
			return;
		}

		TutorialController tCtrl = TutorialController.Instance;
		// During the tutorial, up to the GachaText step, the mask is cleared and the tutorial
		// advances so it does not stall on the failed request.
		if (tCtrl.IsTutorial && tCtrl.GetCurrentStep() <= TutorialController.Step.GachaText)
		{
			tCtrl.HideMask();
			tCtrl.ClearAllShowingObject();
			tCtrl.StepNext();
		}

		// リストを作る前はダイアログ閉じる
		if (!IsInitList)
		{
			OnErrorAPI(api, () => { Dismiss(); });
		}
	}

	/// <summary>
	/// レアトレジャー表示
	/// </summary>
	private void SetRareTreasureTime()
	{
		// A positive span means the effect is still running.
		TimeSpan span = SingletonMonoBehaviour<PlayerManager>.Instance.CheckFairyLanthanumExpired();

		// レアトレジャー使用中
		if (span.TotalSeconds > 0)
		{
			m_objFairyLanthanum.SetActive(true);
			m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime);

			m_TimeView.Pause();
			// Restarts a countdown over the remaining seconds with a 1-second tick; each tick
			// rewrites the end-time text.
			m_TimeView.StartTimer((float)span.TotalSeconds, 1.0f,
				(t) =>
				{
					m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime);
				});
		}
		else
		{
			m_TimeView.Pause();
			m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime);
		}
	}


	private void UpdateStamina()
	{
		// 退避時に呼ばれる可能性あり
		if (m_data == null)
		{
			return;
		}

		// The list holds server timestamps for upcoming recoveries; only the head is checked. At
		// most one stamina point is added per frame, and that entry is then removed.
		if (m_data.UserBattleArenaData.StaminaRecoverTimeList.Count > 0)
		{
			//クライアント時間だとこの方法しか使えなそうでした
			DateTime nowDate = DateTime.Now + NetworkAPI.GetDiffTimeFromServer();

			DateTime recoverDate = DateTime.Parse(m_data.UserBattleArenaData.StaminaRecoverTimeList[0]);

			TimeSpan span = recoverDate - nowDate;

			if (nowDate > recoverDate)
			{
				m_nowStamina++;
				m_data.UserBattleArenaData.StaminaRecoverTimeList.RemoveAt(0);
			}
		}

		for (int i = 0; i < m_ActiveStaminaObjectList.Count; i++)
		{
			if (i < m_nowStamina)
			{
				m_ActiveStaminaObjectList[i].SetActive(true);
			}
			else
			{
				m_ActiveStaminaObjectList[i].SetActive(false);
			}
		}

		// At maximum stamina the countdown is hidden; otherwise it counts down to the head
		// recovery time.
		if(m_nowStamina == m_data.UserBattleArenaData.MaxStamina)
		{
			m_StaminaHealingTimeText.gameObject.SetActive(false);
		}
		else
		{
			m_StaminaHealingTimeText.gameObject.SetActive(true);
			m_StaminaHealingTimeText.text = string.Format("{0}でスタミナ1回復", UtilTime.MakeRemainingTimeString(DateTime.Parse(m_data.UserBattleArenaData.StaminaRecoverTimeList[0]), UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
		}
	}

	/// <summary>
	/// Reuses the phase from SetSeasonInfo and only refreshes the countdown text; the phase itself
	/// changes only when SetSeasonInfo runs again.
	/// </summary>
	private void UpdateSeasonTime()
	{
		// 退避時に呼ばれる可能性あり
		if (m_data == null)
		{
			return;
		}

		DateTime nowDate = NetworkAPI.GetServerTime();

		DateTime startDate = System.DateTime.Parse(m_data.BattleArenaData.StartTime);
		DateTime endDate = System.DateTime.Parse(m_data.BattleArenaData.EndTime);

		if (m_SeasonInfoType == 1)
		{
			m_BattleArenaEndTimeText.text = string.Format("シーズン開始まで\n{0}", UtilTime.MakeRemainingTimeString(startDate, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
		}
		else if (m_SeasonInfoType == 2)
		{
			m_BattleArenaEndTimeText.text = string.Format("シーズン終了まで\n{0}", UtilTime.MakeRemainingTimeString(endDate, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
		}
		else if (m_SeasonInfoType == 3)
		{
			m_BattleArenaEndTimeText.text = string.Format("集計中...");
		}
	}

	#region OnTouch

	public void OnTouchAddStamina()
	{
		AddStamina();
	}

	/// <summary>
	/// Recovery is offered only at zero stamina; otherwise an alert explains this and nothing is
	/// sent. The price shown in the confirm dialog is the fixed gold value. The optional callback
	/// is kept in m_Callback until the charge succeeds.
	/// </summary>
	private void AddStamina(System.Action _callback = null)
	{
		uint stamina = m_nowStamina;
		int gold = 100;
		m_Callback = _callback;

		// もうすでにあるのに押したら怒る
		if (stamina > 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty,
							"スタミナが０の時だけ回復できます",
							TextGetter.Get("Popup_Yes"),
							(alert, which) =>
							{
								// ダイアログを閉じる
								alert.Dismiss();
							},
							null);
			return;
		}

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty,
							string.Format("スタミナがありません。\n{0}ゴールドを使ってＭａｘまで\n回復しますか", gold),
							TextGetter.Get("Popup_Yes"),
							(alert, which) =>
							{
								// ダイアログを閉じる
								alert.Dismiss();

								// ゴールドが足りない
								if (gold < 100)
								{
									SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty,
													"ゴールドが足りません。",
													TextGetter.Get("Popup_Yes"),
													(_alert, _which) =>
													{
														// ダイアログを閉じる
														_alert.Dismiss();
													});
									return;
								}

								NetworkAPI_StaminaCharge api = new NetworkAPI_StaminaCharge();
								api.Run(OnSuccessStaminaCharge, OnErrorStaminaCharge);
							},
							TextGetter.Get("Popup_No"),
							(alert, which) =>
							{
								// ダイアログを閉じる
								alert.Dismiss();
							});
	}

	/// <summary>
	/// The stored callback runs once, when the success dialog is closed, and is then cleared.
	/// </summary>
	private void OnSuccessStaminaCharge(NetworkAPI_Base _baseApi)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty,
							"スタミナが回復しました",
							TextGetter.Get("Popup_Yes"),
							(alert, which) =>
							{
								// ダイアログを閉じる
								alert.Dismiss();

								if (m_Callback != null)
								{
									m_Callback();
									m_Callback = null;
								}
							});
	}

	private void OnErrorStaminaCharge(NetworkAPI_Base _baseApi)
	{
		// The popup data is read before the alert so the close handler can jump to its left-button
		// link when one is set.
		PopupData popupData = _baseApi.GetPopupData(true);
		MenuManager.CloseTapGuard();

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(_baseApi,
		(alert, which) =>
		{
			// ダイアログを閉じる
			alert.Dismiss();
		},
		(dialog) =>
		{
			// ポップアップ先に飛ばせるようにしておく
			if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		});
	}

	/// <summary>
	/// ソロ戦闘
	/// </summary>
	public void OnClickBattleSolo()
	{
		Debug.Log("OnClickBattleSolo");
	}

	/// <summary>
	/// マルチ戦闘
	/// </summary>
	public void OnClickBattleMulti()
	{
		// すでに開いてたら返す
		if (m_TeamSelectView != null)
		{
			return;
		}

		// オープン処理のコールバック
		System.Action<TeamSelectView> openCallback =
			(view) =>
			{
				// The three callbacks handle creating a team, joining a listed team and random
				// matching, all for the arena's multi-battle map id.
				view.Initialize(m_data.BattleArenaData.MapIdMulti,
				() =>
				{
					//新規作成
					NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
				},
				(team, teamErrorCallback) =>
				{
					// チーム参加
					OnEntryTeam(team);
				},
				(randomTeamError) =>
				{
					// ランダムマッチング
					EntryRandomTeam();
				}
				);
			};

		// ダイアログオープン
		m_TeamSelectView = MenuManager.OpenPopup<TeamSelectView>(openCallback, Vector3.zero, 0.85f,
											MenuManager.eAnimType.FadeOnly, (d) => { m_TeamSelectView = null; }, null);
	}

	/// <summary>
	/// The tap guard blocks input while the request runs; OnErrorAPI closes it again on failure.
	/// </summary>
	private void EntryRandomTeam()
	{
		// タップさせないゾーンの魔法をかける
		MenuManager.OpenTapGuard(0.5f, false, null);

		NetworkAPI_TeamAutoMatching api = new NetworkAPI_TeamAutoMatching();
		api.Run(m_data.BattleArenaData.MapIdMulti, OnSuccessEntryRandom, OnErrorEntryRandom);
	}

	// ランダムエントリー成功
	private void OnSuccessEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
	{
		OnTransitionGrouping();
	}

	// ランダムエントリー失敗(このあと画面遷移するはずなの)
	private void OnErrorEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
	{
		OnErrorAPI(api);
	}

	private void OnEntryTeam(OfferTeamListData teamData)
	{
		EntryTeam(teamData);
	}

	/// <summary>
	/// チーム参加
	/// </summary>
	/// <param name="teamData">チーム</param>
	private void EntryTeam(OfferTeamListData teamData)
	{
		ulong teamId = teamData.TeamId;

		// タップさせないゾーンの魔法をかける
		MenuManager.OpenTapGuard(0.5f, false, null);

		NetworkAPI_TeamEntry api = new NetworkAPI_TeamEntry();
		api.Run(teamId, OnSuccessEntry, OnErrorEntry);
	}

	// チーム参加成功
	private void OnSuccessEntry(NetworkAPI_Base api)
	{
		OnTransitionGrouping();   // 遷移
	}

	// チーム参加失敗
	private void OnErrorEntry(NetworkAPI_Base api)
	{
		OnErrorAPI(api);
	}

	/// <summary>
	/// チーム募集成功
	/// </summary>
	private void OnSuccessCreateTeam(NetworkAPI_Base api)
	{
		OnTransitionGrouping();	// 遷移
	}

	private void OnError(NetworkAPI_Base api)
	{
		OnErrorAPI(api);
	}

	/// <summary>
	/// Two overloads: this one uses literal labels, while the generic one below takes localized
	/// labels for typed responses. Both close the tap guard first.
	/// </summary>
	private void OnErrorAPI(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK");
	}

	private void OnErrorAPI<T>(NetworkAPI_BaseType<T> api) where T : BaseResponseData
	{
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"),
			api.GetResCodeMsg(), TextGetter.Get("Popup_Ok"));
	}

	private void OnTransitionGrouping()
	{
	}

	#endregion OnTouch

	#region Download

	private void DownloadBattleArenaInfo()
	{
		NetworkAPI_BattleArenaInfo api = new NetworkAPI_BattleArenaInfo();
		api.Run(OnSuccessDownloadInfo, OnErrorDownloadInfo);
	}

	/// <summary>
	/// Replaces the whole arena data object that the per-frame updates read.
	/// </summary>
	private void OnSuccessDownloadInfo(NetworkAPI_BaseType<BattleArenaInfoData> api)
	{
		m_data = api.Response;
	}
	/// <summary>
	/// On failure the error alert sends the player back to the previous menu once it is closed.
	/// </summary>
	private void OnErrorDownloadInfo(NetworkAPI_BaseType<BattleArenaInfoData> api)
	{
		PopupData popupData = api.GetPopupData();

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) => {
			// ダイアログを閉じる
			alert.Dismiss();

			// メニューを閉じる
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
		});
	}

	#endregion Download
}
