/*
 * Fills a dungeon popup from the dungeon-symbol master record and from an atlas and texture passed
 * in by the caller. It sets the header, the name texts, the icons and the background, and lists
 * the missions up to a difficulty. Subclasses call Initialize first, which loads m_SymbolMaster
 * for the given kind. OnSuccessGetDungeonDetail then stores the mission list and the player data
 * from a response, and SetMissionList shows the missions, reusing pooled list rows. OnErrorAPI
 * opens an error alert whose dismissal either changes the app layer or runs the caller's callback,
 * and OnPostClose drops the atlas reference and releases the background resource.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 迷宮Viewクラス.
/// </summary>
public abstract class BaseDungeonView : BasePopupView
{
	// ------------------------------- インスペクタに表示するパラメータ ------------------------------- //
	[Header( "----- BaseDungeonView -----------------" )]
	[SerializeField]
	private AlphaSplitAtlas m_InnerDungeonAtlas;
	[SerializeField]
	private Text			m_DungeonViewJpText;			//< 「迷宮選択」テキスト
	[SerializeField]
	private Text			m_DungeonViewEnText;			//< 「Choice Dungeon」テキスト
	[SerializeField]
	private AlphaSplitImage	m_DungeonViewIconLeft;			//< 「迷宮選択」テキスト横の左側のアイコン
	[SerializeField]
	private AlphaSplitImage	m_DungeonViewIconRight;			//< 「迷宮選択」テキスト横の右側のアイコン
	[SerializeField]
	private AlphaSplitImage m_DungeonMiniIcon;				//< 迷宮名テキスト横の小さいアイコン
	[SerializeField]
	private Text			m_DungeonNameJpText;			//< 迷宮の名前(日本語)
	[SerializeField]
	private Text			m_DungeonNameEnText;			//< 迷宮の名前(英語)
	[SerializeField]
	private AlphaSplitImage m_DungeonIcon;					//< 迷宮のアイコン
	[SerializeField]
	private AlphaSplitImage m_DungeonEmblem;				//< 迷宮のエンブレム
	[SerializeField]
	private RawImage		m_DungeonBg;					//< 迷宮ビュー下の背景

	[SerializeField]
	private Transform		m_RootMission;
	[SerializeField]
	private MissionListItem	m_PrefabMissionListItem;
	// --------------------------------------------------------------------------------------------- //
	// ------------------------------- 内部で使用するパラメータ ------------------------------- //

	protected AlphaSplitAtlas						m_DungeonAtlas;				//< 迷宮アトラス
	/// <summary>
	/// Looked up by dungeon kind in Initialize; its name and nameEn fill the name texts unless the
	/// tutorial or debug flag is set.
	/// </summary>
	protected MasterDungeonSymbol.MasterDungeonSymbolData	m_SymbolMaster;				//< 迷宮の静的な情報
	private ResourceTextures						m_Resource;					//< 迷宮下の背景
	protected List<MissionData>						m_MissonDataList;

	/// <summary>
	/// Pool of instantiated mission rows kept across SetMissionList calls; rows past the current
	/// count are hidden, not destroyed.
	/// </summary>
	private List<MissionListItem>					m_MissionList = new List<MissionListItem>();

	// --------------------------------------------------------------------------------------------- //

	/// <summary>
	/// ポップアップ表示前
	/// </summary>
	public override void OnPreShow()
	{
	}

	public override void OnPostClose()
	{
		// アトラスの参照を外す
		if (null != m_DungeonAtlas)
		{
			m_DungeonAtlas	= null;
		}
		if (m_Resource != null)
		{
			m_Resource.Release();
			m_Resource = null;
		}
	}
	/// <summary>
	/// 削除時
	/// </summary>
	protected virtual void OnDestroy()
	{
	}


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="dungeonKind">The 迷宮 種類 MST_MAP_SYMBOL.dungeonKind</param>
	public virtual void Initialize(uint dungeonKind, WorldMapSymbolJSONData.SymbolData symbolData)
	{
		// With no atlas and no texture, the background is hidden and the atlas-based icon block is
		// skipped, so only the texts and the header icons are set.
		Initialize( null, null, dungeonKind, symbolData );
	}
	public virtual void Initialize(AlphaSplitAtlas _atlas, Texture _texture, uint dungeonKind, WorldMapSymbolJSONData.SymbolData symbolData, bool _isTutorial = false, bool _isDebug = false )
	{
		m_SymbolMaster		= MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(dungeonKind.ToString());
		m_DungeonAtlas		= _atlas;
		
		// 背景テクスチャ.
		if ( _texture != null )
		{
			if (m_DungeonBg != null)
			{
				m_DungeonBg.gameObject.SetActive( true );
				m_DungeonBg.texture = _texture;
			}
		}
		else
		{
			if (m_DungeonBg != null)
			{
				m_DungeonBg.gameObject.SetActive( false );
			}
		}
		
		// 迷宮選択テキスト.
		if( m_DungeonViewJpText != null )				m_DungeonViewJpText.text = TextGetter.Get( "Common_MapSelect" );
		if( m_DungeonViewEnText != null )				m_DungeonViewEnText.text = TextGetter.Get( "Common_MapSelectEn" );

		// 迷宮選択横の左右に表示するアイコンスプライトを設定
		if( m_DungeonViewIconLeft != null )				m_DungeonViewIconLeft.SetSprite( "icon_course", false );
		if( m_DungeonViewIconRight != null )			m_DungeonViewIconRight.SetSprite( "icon_course", false );

		// 迷宮のテキスト.
		if( m_DungeonNameJpText != null )				m_DungeonNameJpText.text = _isTutorial ? TextGetter.Get("Training_BaseName") : _isDebug ? TextGetter.Get( "Debug_BaseName") : m_SymbolMaster.name;
		if( m_DungeonNameEnText != null )				m_DungeonNameEnText.text = _isTutorial ? TextGetter.Get("DungeonName_En_Tutorial") : _isDebug ? TextGetter.Get( "Debug_Name_En") : m_SymbolMaster.nameEn;

		// アトラススプライト.
		if (m_DungeonAtlas != null)
		{
			if (_isTutorial)
			{
				// The tutorial mini icon comes from the inspector-assigned inner atlas rather than
				// the atlas passed in.
				m_DungeonMiniIcon.Atlas = m_InnerDungeonAtlas;
				m_DungeonMiniIcon.SetSprite( "icon_training", true );
			}
			else
			{
				m_DungeonMiniIcon.Atlas = m_DungeonAtlas;
				m_DungeonMiniIcon.SetSprite( string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, dungeonKind), true );
			}

			m_DungeonIcon.Atlas = m_DungeonAtlas;
			m_DungeonIcon.SetSprite( string.Format(TorokkoConst.DUNGEON_ICON_NAME, dungeonKind), false );
			m_DungeonEmblem.Atlas = m_DungeonAtlas;
			m_DungeonEmblem.SetSprite( string.Format(TorokkoConst.DUNGEON_EMBLEM_NAME, dungeonKind), false );
		}
	}

	protected virtual void OnSuccessGetDungeonDetail(NetworkAPI_Base api)
	{
		var dictResult	= api.responce.GetResult();
		// Each entry of the response's "missionList" is converted from a dictionary into a
		// MissionData, and the result replaces any earlier list.
		m_MissonDataList = DataGetter.GetDictDataList< MissionData >( dictResult, "missionList", (d) => new MissionData( d as Dictionary<string, object> ) );

		// The same response dictionary also carries player data, which is passed to PlayerManager
		// with the server time.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetFairyLanthanumData( dictResult, api.responce.ServerTime);

		// 通信中のマスクを解除
		MenuManager.CloseTapGuard();
	}

	protected void OnErrorAPI(NetworkAPI_Base api, System.Action onCloseErrorPopup)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
			api,
			( alert, which ) => { alert.Dismiss(); },
			(dialog) =>
			{
				// When the popup data has a left-button URL, the app jumps to that layer and
				// onCloseErrorPopup is not run.
				var info = api.GetPopupData( true );

				// エラー時のAppLayerの値を取得
				if( info != null && !string.IsNullOrEmpty( info.leftBtnUrl ) )
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( info.leftBtnUrl );
				}
				else
				{
					if( onCloseErrorPopup != null )
					{
						onCloseErrorPopup();
					}
				}
			});

		// 通信中のマスクを解除
		MenuManager.CloseTapGuard();
	}
	protected void OnErrorAPI(NetworkAPI_Base api)
	{
		// Without a callback, dismissing the error alert does nothing further unless the response
		// names an app layer.
		OnErrorAPI(api, null);
	}

	protected void SetMissionList( List<MissionData> missionDataList, ushort _difficulty )
	{
		// ミッションの難易度でソート
		missionDataList.Sort( (a,b)=>a.difficulty - b.difficulty );

		int		iMissionIndex	= 0;
		for( int i = 0; i < missionDataList.Count; i++ )
		{
			if( missionDataList[i].difficulty > _difficulty )
			{
				break;
			}
			MissionListItem	listItem;
			// Row i is reused when the pool already has that many rows; otherwise a new prefab
			// instance is parented under m_RootMission and appended, so the pool index matches the
			// list index.
			if( i < m_MissionList.Count )
			{
				listItem	= m_MissionList[i];
			}
			else
			{
				listItem	= GameObject.Instantiate( m_PrefabMissionListItem );
				listItem.transform.AttachParent( m_RootMission );
				m_MissionList.Add( listItem );
			}
			listItem.gameObject.SetActive( true );
			listItem.Initialize( missionDataList[i] );
			iMissionIndex++;
		}
		// iMissionIndex equals the number of rows shown, so every pooled row beyond it is hidden;
		// in the example above, a pool of four rows hides rows 2 and 3.
		for( int i = iMissionIndex; i < m_MissionList.Count; i++ )
		{
			MissionListItem	listItem	= m_MissionList[i];
			listItem.gameObject.SetActive( false );
		}
	}
}
