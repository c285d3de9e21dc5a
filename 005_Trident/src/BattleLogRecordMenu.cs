/*
 * Shows the player's battle record: a class badge, the class of the last three runs, and the best
 * record with its map, dungeon and S/A/B counts. Initialize requests the record from the server
 * only while no response is cached. During the request it shows the indicator and a tap guard. The
 * success callback caches the response and calls SetParam to fill the view. Later Initialize calls
 * reuse the cache without a new request. The error callback closes the guard and shows an alert.
 */
using UnityEngine;
using UnityEngine.UI;

// @とっくんログ > 個人情報 > 戦績
public class BattleLogRecordMenu : BaseBattleFrontSubMenu
{
	// 前回、前々回、前々々回、歴代最高
	private enum ePreTypes
	{
		/// <summary>
		/// Values index m_TxtPreClasses and m_TxtPreRankings, so the inspector arrays must follow
		/// this order; Num gives their length.
		/// </summary>
		LastTime,//前回
		BeforeLastTime,//前々回
		BeforeEven,//前々々回
		BestScore,//歴代最高

		Num
	}

	private enum eRecordCountKinds
	{
		/// <summary>
		/// Values index m_TxtClassCounts, so the inspector array must list S, A, B in this order.
		/// </summary>
		S,//S
		A,//A
		B,//B

		Num
	}

	[SerializeField]
	private ClassBadgeComponent m_BadgeComponent;
	[SerializeField]
	private Text[] m_TxtPreClasses = new Text[(int)ePreTypes.Num];//前回、前々回、前々々回、最高のテキスト
	[SerializeField]
	private Text[] m_TxtPreRankings = new Text[(int)ePreTypes.Num];//前回、前々回、前々々回、最高のランキング
	[SerializeField]
	private GameObject m_ObjBattleRecord;//今回の記録情報
	[SerializeField]
	private Text m_TxtBattleRecordNone;//今回の記録情報ないよ
	[SerializeField]
	private Text m_TxtDungeonName;//ダンジョン名
	[SerializeField]
	private Text m_TxtMapName;//マップ名
	[SerializeField]
	private Text[] m_TxtClassCounts = new Text[(int)eRecordCountKinds.Num];//S、A、B
	[SerializeField]
	private GameObject m_ObjInfoRoot;
	[SerializeField]
	private GameObject m_ObjIndicator;

	/// <summary>
	/// Null until the first successful request, then kept, so each instance asks the server once.
	/// </summary>
	private BattleRecordData m_RecordData;

	public override void Initialize(BattleFrontTopMenu _navi, object _obj)
	{
		if (m_RecordData == null)
		{
			// On first show, SetParam runs from the success callback instead of here.
			BattleCampignHistoryApi();
		}
		else
		{
			SetParam();
		}
	}

	private void SetParam()
	{
		// Undoes the loading state that BattleCampignHistoryApi set up.
		m_ObjInfoRoot.SetActive(true);
		m_ObjIndicator.SetActive(false);
		//あなたの分類
		m_BadgeComponent.Initialize(m_RecordData.BadgeClass, m_RecordData.BadgeRanking, false, ClassBadgeComponent.eOutlineType.None, true);

		HistoryData history = m_RecordData.HistoryData;

		//ぜんかい
		SetPreClass(ePreTypes.LastTime, history.FirstClass, history.FirstRanking);

		//ぜんぜんかい
		SetPreClass(ePreTypes.BeforeLastTime, history.SecondClass, history.SecondRanking);

		//ぜんぜんぜんかい
		SetPreClass(ePreTypes.BeforeEven, history.ThirdClass, history.ThirdRanking);

		//さいこうきろく
		if (history.MaxClass == 0)
		{
			// A MaxClass of 0 means there is no best record, and the return skips the best-score
			// row, the map lookup and the S/A/B counts, which keep their previous text.
			m_ObjBattleRecord.SetActive(false);
			m_TxtBattleRecordNone.gameObject.SetActive(true);
			m_TxtBattleRecordNone.text = TextGetter.Get("BattleLog_BattleRecord_BestRecordNone");
			return;
		}

		m_ObjBattleRecord.SetActive(true);
		m_TxtBattleRecordNone.gameObject.SetActive(false);

		SetPreClass(ePreTypes.BestScore, history.MaxClass, history.MaxRanking);

		// The map entry is keyed by MaxMapId as a string, and the dungeon name comes from the
		// symbol entry keyed by that map's dungeonKind.
		MasterMap.MasterMapData masterMap = MasterMap.Get(history.MaxMapId.ToString());
		MasterDungeonSymbol.MasterDungeonSymbolData masterDungeonSymbol = MasterDungeonSymbol.Get(masterMap.dungeonKind.ToString());
		m_TxtDungeonName.text = masterDungeonSymbol.name;
		m_TxtMapName.text = masterMap.mapName;

		// One format string is filled with each count; for example, an SClassCount of 3 puts 3 in
		// place of {0}.
		m_TxtClassCounts[(int)eRecordCountKinds.S].text = string.Format(TextGetter.Get("BattleLog_BattleRecord_CLASSCOUNT"), history.SClassCount);
		m_TxtClassCounts[(int)eRecordCountKinds.A].text = string.Format(TextGetter.Get("BattleLog_BattleRecord_CLASSCOUNT"), history.AClassCount);
		m_TxtClassCounts[(int)eRecordCountKinds.B].text = string.Format(TextGetter.Get("BattleLog_BattleRecord_CLASSCOUNT"), history.BClassCount);
	}

	private void SetPreClass(ePreTypes _type, uint _classKind, uint _ranking)
	{
		// Class kind 0 shows the no-class text and hides the ranking.
		if (_classKind == 0)
		{
			//ランク外
			m_TxtPreClasses[(int)_type].text = TextGetter.Get("BattleLog_BattleRecord_ClassNone");
			m_TxtPreRankings[(int)_type].gameObject.SetActive(false);
		}
		else
		{
			//ランクイン
			m_TxtPreClasses[(int)_type].text = string.Format(TextGetter.Get("BattleLog_BattleRecord_Class"), (eClassKind)_classKind);
			// The ranking shows only for class kind 1 with a nonzero ranking: (1, 5) shows "5",
			// while (1, 0) or (2, 5) hides it.
			if (_classKind == 1 && _ranking != 0)
			{
				m_TxtPreRankings[(int)_type].gameObject.SetActive(true);
				m_TxtPreRankings[(int)_type].text = _ranking.ToString();
			}
			else
			{
				m_TxtPreRankings[(int)_type].gameObject.SetActive(false);
			}
		}
	}

	// 戦績通信
	private void BattleCampignHistoryApi()
	{

		// Both callbacks close this guard, so input stays blocked until the reply arrives.
		MenuManager.OpenTapGuard(0f);
		m_ObjIndicator.SetActive(true);
		m_ObjInfoRoot.SetActive(false);

		NetworkAPI_BattleCampignHistory api = new NetworkAPI_BattleCampignHistory();
		api.Run(
		OnBattleCampignHistorySuccessCallback,
		OnBattleCampignHistoryErrorCallback
		);
	}

	private void OnBattleCampignHistorySuccessCallback(NetworkAPI_BaseType<BattleRecordData> api)
	{
		MenuManager.CloseTapGuard();

		//成功
		m_RecordData = api.Response;

		SetParam();

	}

	private void OnBattleCampignHistoryErrorCallback(NetworkAPI_BaseType<BattleRecordData> _api)
	{
		MenuManager.CloseTapGuard();
		// The first handler only dismisses the alert; the second moves to popupData.leftBtnUrl
		// when the server supplied one.
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
			_api,
			(AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			},
			(Dialog d) =>
			{
				PopupData popupData = _api.GetPopupData();
				if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			}
		);
	}
}
