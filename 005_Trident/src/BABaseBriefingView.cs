/*
 * Base popup for a dungeon briefing. Init looks up the dungeon symbol master entry, keyed by the
 * dungeon kind as a string, and shows that kind's icon when an atlas is given.
 * OnSuccessGetDungeonDetail and OnErrorAPI serve as API result handlers: success fills the mission
 * list and error shows an alert. Both close the tap guard.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUI;
using System;

public class BABaseBriefingView : BasePopupView
{
	[Header("----- BABaseBriefingView -----------------")]
	[SerializeField] private AlphaSplitImage m_DungeonIcon;	// ダンジョン画像

	protected AlphaSplitAtlas m_DungeonAtlas;

	// ダンジョンシンボルのマスタデータ
	protected MasterDungeonSymbol.MasterDungeonSymbolData m_SymbolMaster;

	protected List<MissionData> m_MissonDataList = null;	// 取得できるトロフィー情報
	
	public override void OnPostClose()
	{
		if(m_DungeonAtlas != null)
		{
			m_DungeonAtlas = null;
		}
	}

	/** 初期化 */
	public virtual void Init(AlphaSplitAtlas _atlas, uint dungeonKind, bool isTutorial = false)
	{
		m_SymbolMaster = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(dungeonKind.ToString());

		m_DungeonAtlas = _atlas;
		if(m_DungeonAtlas != null)
		{
			m_DungeonIcon.Atlas = m_DungeonAtlas;
			m_DungeonIcon.SetSprite(string.Format(TorokkoConst.DUNGEON_ICON_NAME, dungeonKind));
		}
		
	}

	protected virtual void OnSuccessGetDungeonDetail(NetworkAPI_Base api)
	{
		Dictionary<string, object> Results = api.responce.GetResult();
		// Each entry of the response's "missionList" becomes a MissionData built from its
		// dictionary, and the list is kept for subclasses.
		m_MissonDataList = DataGetter.GetDictDataList(Results, "missionList",
			delegate(object d)
			{
				return new MissionData(d as Dictionary<string, object>);
			}
		);
		PlayerManager.Instance.SetFairyLanthanumData(Results, api.responce.ServerTime);
		MenuManager.CloseTapGuard();
	}

	/** APIエラー */
	protected void OnErrorAPI(NetworkAPI_Base api, Action onCloseErrorPopup)
	{
		MenuManager.Instance.OpenAPIErrorAlert(api, (AlertDialog alert, AlertDialog.eButton which) =>
		{
			alert.Dismiss();
		}, (Dialog d) =>
		{
			// Runs when the alert closes. A non-empty leftBtnUrl in the API's popup data triggers
			// a screen transition, and onCloseErrorPopup runs only when there is no such URL.
			PopupData data = api.GetPopupData();
			if(data != null && !string.IsNullOrEmpty(data.leftBtnUrl))
			{
				SceneControlManager.Instance.ScreenTransitionAppLayer(data.leftBtnUrl);
			}
			else
			{
				if(onCloseErrorPopup != null)
				{
					onCloseErrorPopup();
				}
			}

		});

		MenuManager.CloseTapGuard();
	}
}
