/*
 * Shows one shop offer in a list row: its icon, its price, which currency pays for it, and zoom
 * and info popups for units and vehicle avatars. Initialize must run first. It stores the item
 * data and the buy callback, picks the icon set by item kind and builds a max-level dummy unit for
 * unit kinds. It then calls SetChangeItem and SetBuyAble to set the currency icon and the sold-out
 * state. The zoom and info handlers read the dummy unit and item data kept by Initialize. Release
 * frees any asset bundle loaded for the vehicle preview once that popup closes.
 */
using System;
// uGUI
using UnityEngine;
using UnityEngine.UI;
using ASClientOperations;
using UnityUI;

/// <summary>
/// ショップ商品リスト管理
/// </summary>
public class ShopItemListItem : MonoBehaviour, ListView.IListItem
{
	/// <summary>
	/// Position offset and tap-guard color passed to every popup opened from this row.
	/// </summary>
	protected static readonly Vector3 POPUP_OFFSET = new Vector3(0f, 0f, -500f);
	protected static readonly Color32 POPUP_TAPGUARD_COLOR = new Color32(35, 11, 2, 242);
	public enum eIconStatus
	{
		None = 0,
		Active,
		Selected,
	}

	/// <summary>
	/// Sprite names that SetChangeItem puts on the soul price icon for the fire, water and wood
	/// soul item ids.
	/// </summary>
	protected const string GREEN_SOUL_ICON_NAME = "soulGreenIcon_color";
	protected const string RED_SOUL_ICON_NAME = "soulRedIcon_color";
	protected const string BLUE_SOUL_ICON_NAME = "soulBlueIcon_color";

	// アイコンルート
	public GameObject			m_IconRoot						= null;

	/// <summary>アイコンボタン</summary>
	[SerializeField] private TorokkoButton		m_IconRootBtn = null;
	/// <summary>金額</summary>
	[SerializeField] Text						m_PriceValue		= null;
	/// <summary>売り切れのオブジェクト</summary>
	[SerializeField] private GameObject[]		m_ObjSoldOuts		= null;
	[SerializeField] private UnityUI.AlphaSplitImage m_ImgBuyButton;
	/// <summary>ズームボタン</summary>
	[SerializeField] private TorokkoButton		m_ZoomBtn			= null;
	/// <summary>情報ボタン</summary>
	[SerializeField] private TorokkoButton			m_InfoBtn		= null;
	/// <summary>ユニットアイコンのコンポーネント</summary>
	[SerializeField] private IconComponent		m_UnitIconComponent = null;
	/// <summary>ユニットタイプルート</summary>
	[SerializeField] private GameObject		m_UnitTypeRoot = null;
	/// <summary>ユニットタイプの切り抜き画像</summary>
	[SerializeField] private UnityUI.AlphaSplitImage		m_AlphaSplitUnitType = null;
	/// <summary>エレメントルート</summary>
	[SerializeField] private GameObject		m_ElementRoot = null;
	/// <summary>エレメントの切り抜き画像</summary>
	[SerializeField] private UnityUI.AlphaSplitImage		m_AlphaSplitElement = null;
	// アイテムアイコンのコンポーネント
	[SerializeField] private ItemIconComponent		m_ItemIconComponent		= null;
	// アバターアイコンのコンポーネント
	[SerializeField] private ItemIconComponent		m_TorokkoAvatartIconComponent		= null;
	// お金アイコンのコンポーネント
	[SerializeField] private GameObject		m_GoldRoot		= null;
	// トロッコ君ソウルコンポーネント
	[SerializeField] private GameObject		m_SoulRoot = null;
	// バトルメダルコンポーネント
	[SerializeField] private GameObject		m_MedalRoot = null;
	// アリーナメダルコンポーネント
	[SerializeField] private GameObject		m_ArenaMedalRoot = null;

	// ソウルアイコン画像
	[SerializeField] private UnityUI.AlphaSplitImage	m_SoulIcon = null;

	/// <summary>アイテムリストアイテムデータ</summary>
	private ItemListItemData					m_ItemData			= null;

	/// <summary>
	/// Called by OnClickPurchase with this row as its argument; when it is null, a tap does
	/// nothing.
	/// </summary>
	private Action<object> m_OnBuyChangeCallback = null;

	/// <summary>
	/// Set by Initialize only for Chara and CharaAvatar items and left unchanged for other kinds;
	/// the zoom and info popups display it.
	/// </summary>
	private UserUnitData m_DummyUnit = null;

	/// <summary>
	/// Name of the asset bundle loaded for the vehicle preview, kept so Release can free it; null
	/// when nothing is held.
	/// </summary>
	string m_AssetBundleName = null;

	/// <summary>アイテムリストアイテムデータ</summary>
	public ItemListItemData ItemListItemData
	{
		get
		{
			return m_ItemData;
		}
	}

	public UserUnitData DummyUnit
	{
		get
		{
			return m_DummyUnit;
		}
	}

	/// <summary>
	/// Frees the held bundle once and clears the name. A second call does nothing, and neither does
	/// the call made when a unit preview closes.
	/// </summary>
	void Release()
	{
		if (!string.IsNullOrEmpty(m_AssetBundleName))
		{
			TorokkoResource.Release(m_AssetBundleName);
			m_AssetBundleName = null;
		}
	}

	/// <summary>
	/// Initialize()
	/// </summary>
	/// <param name="_index">インデックス</param>
	/// <param name="_data">アイテムリスト情報</param>
	/// <param name="_getAtlas">atlasを引数にTexture取得</param>
	public void Initialize(int _index, ItemListItemData _data, Action<object> _onBuyChangeCallback, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas)
	{
		m_ItemData = _data;
		m_OnBuyChangeCallback = _onBuyChangeCallback;
		// Reward data that the item and vehicle-avatar icon components draw from for the non-unit
		// kinds.
		RewardData rewardData = _data.CastedRewardData;

		// Each kind shows exactly one of the three icon components and sets the zoom and info
		// buttons; any other kind leaves the previous visibility as it was.
		switch (m_ItemData.Kind)
		{
			case ItemListItemData.eKind.Chara:	// キャラ
				{
					m_UnitIconComponent.gameObject.SetActive(true);
					m_ItemIconComponent.gameObject.SetActive(false);
					m_TorokkoAvatartIconComponent.gameObject.SetActive(false);
					m_ZoomBtn.gameObject.SetActive(true);
					m_InfoBtn.gameObject.SetActive(true);
					m_AlphaSplitUnitType.gameObject.SetActive(true);
					m_AlphaSplitElement.gameObject.SetActive(true);
					// The dummy unit's level is the last index of the level table, the highest
					// level, and it has max params, so previews and details show a fully grown
					// unit.
					MasterUnit.MasterUnitData masterUnitData = m_ItemData.UnitData;
					// ダミー作成
					m_DummyUnit = new UserUnitData(
						_unitId: masterUnitData.unitId,
						_avatarNo: 0,
						_level: (ushort)(TorokkoConst.UNIT_LEVEL.Length - 1),
						_isMaxParam: true,
						_userUnitId: 0);
					m_UnitIconComponent.Initialize(	masterUnitData.iconName,
													masterUnitData.atlasName,
													false,
													_getAtlas);
					// Type and attribute ids are zero-padded to two digits, so a paramType of 3
					// gives the sprite "icon_type_03".
					m_AlphaSplitUnitType.SetSprite(string.Format("icon_type_{0}", masterUnitData.paramType.ToString("00")));
					m_AlphaSplitElement.SetSprite(string.Format("icon_attribute_{0}", masterUnitData.attrKind.ToString("00")));
				}
				break;

			// Avatar items show the reward icon and a zoom button but no info button; the dummy
			// carries the avatar number so the preview shows that avatar.
			case ItemListItemData.eKind.CharaAvatar:	// キャラアバター
				m_UnitIconComponent.gameObject.SetActive(false);
				m_ItemIconComponent.gameObject.SetActive(true);
				m_TorokkoAvatartIconComponent.gameObject.SetActive(false);
				m_ZoomBtn.gameObject.SetActive(true);
				m_InfoBtn.gameObject.SetActive(false);
				// ダミー作成
				m_DummyUnit = new UserUnitData(
					_unitId: m_ItemData.UnitAvatarData.unitId,
					_avatarNo: m_ItemData.UnitAvatarData.avatarNo,
					_level: (ushort)(TorokkoConst.UNIT_LEVEL.Length - 1),
					_isMaxParam: true,
					_userUnitId: 0);
				m_ItemIconComponent.Initialize(rewardData, null, false);
				break;

			// Vehicle avatars build no dummy unit and hide both the zoom and info buttons.
			case ItemListItemData.eKind.TorokkoAvatar: // トロッコアバター
				m_UnitIconComponent.gameObject.SetActive(false);
				m_ItemIconComponent.gameObject.SetActive(false);
				m_TorokkoAvatartIconComponent.gameObject.SetActive(true);
				m_ZoomBtn.gameObject.SetActive(false);
				m_InfoBtn.gameObject.SetActive(false);
				m_TorokkoAvatartIconComponent.Initialize(rewardData, null, true);
				break;

			case ItemListItemData.eKind.Item:			// アイテム
				m_UnitIconComponent.gameObject.SetActive(false);
				m_ItemIconComponent.gameObject.SetActive(true);
				m_TorokkoAvatartIconComponent.gameObject.SetActive(false);
				m_ZoomBtn.gameObject.SetActive(false);
				m_InfoBtn.gameObject.SetActive(false);
				m_ItemIconComponent.Initialize(rewardData, null, false);
				break;
			default:
				break;
		}

		// 金額
		m_PriceValue.text = m_ItemData.Price.ToString();

		SetChangeItem();

		// 購入判定
		SetBuyAble();
	}

	/// <summary>
	/// トロッコ君のソウルかを判定
	/// </summary>
	private void SetChangeItem()
	{
		// The id decides the currency root: after this method exactly one of gold, soul, battle
		// medal and arena medal is active.
		uint id = m_ItemData.ItemId;
		if (id == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			m_GoldRoot.gameObject.SetActive(true);
			m_SoulRoot.gameObject.SetActive(false);
			m_MedalRoot.gameObject.SetActive(false);
			m_ArenaMedalRoot.gameObject.SetActive(false);
		}
		else if(id == TorokkoConst.ITEM_BATTLE_MEDAL_ID)
		{
			m_GoldRoot.gameObject.SetActive(false);
			m_SoulRoot.gameObject.SetActive(false);
			m_MedalRoot.gameObject.SetActive(true);
			m_ArenaMedalRoot.gameObject.SetActive(false);
		}
		else if (id == TorokkoConst.ITEM_ARENA_MEDAL_ID)
		{
			m_GoldRoot.gameObject.SetActive(false);
			m_SoulRoot.gameObject.SetActive(false);
			m_MedalRoot.gameObject.SetActive(false);
			m_ArenaMedalRoot.gameObject.SetActive(true);
		}
		else
		{
			// Every id that is not gold or a medal falls to the soul root. Only the three soul ids
			// change the soul sprite; any other id keeps whatever sprite it already had.
			m_GoldRoot.gameObject.SetActive(false);
			m_SoulRoot.gameObject.SetActive(true);
			m_MedalRoot.gameObject.SetActive(false);
			m_ArenaMedalRoot.gameObject.SetActive(false);
			// 特定のソウルにアイテムでも金額には小結のビジュアルが出来てしまう為、酷いが直書き
			if (id == TorokkoConst.ITEM_FIRE_SOUL_ID)
			{
				m_SoulIcon.SetSprite(RED_SOUL_ICON_NAME);
			}
			else if (id == TorokkoConst.ITEM_WATER_SOUL_ID)
			{
				m_SoulIcon.SetSprite(BLUE_SOUL_ICON_NAME);
			}
			else if (id == TorokkoConst.ITEM_WOOD_SOUL_ID)
			{
				m_SoulIcon.SetSprite(GREEN_SOUL_ICON_NAME);
			}
		}
	}
	
	/// <summary>
	/// 購入可能かどうかの判定
	/// </summary>
	private void SetBuyAble()
	{
		// The sold-out flag drives every marker in m_ObjSoldOuts and the interactable state of the
		// icon, zoom and info buttons.
		bool isSoldOut = m_ItemData.SoldOut;

		// 売り切れの判定を行う。
		for (int objIndex = 0; objIndex < m_ObjSoldOuts.Length; ++objIndex)
		{
			m_ObjSoldOuts[objIndex].SetActive(isSoldOut);
		}
		m_IconRootBtn.interactable = !isSoldOut;
		m_ZoomBtn.interactable = !isSoldOut;
		m_InfoBtn.interactable = !isSoldOut;

		// 購入不可カラーにする
		if (isSoldOut)
		{
			// The buy button image is recolored only in the sold-out case; this method never sets
			// it back.
			m_ImgBuyButton.ShowingImage.color = UtilColor.White;
		}
	}

	/// <summary>
	/// 購入ボタンを押した時
	/// </summary>
	public void OnClickPurchase()
	{
		if (m_OnBuyChangeCallback != null)
		{
			// Passes this row so the receiver can read ItemListItemData and DummyUnit from it.
			m_OnBuyChangeCallback(this);
		}
	}

	/// <summary>
	/// ズーム画面を表示する
	/// </summary>
	public void OnClickZoom()
	{
		// Item has no case, so zoom does nothing for plain items.
		switch (m_ItemData.Kind)
		{
			case ItemListItemData.eKind.CharaAvatar:
			case ItemListItemData.eKind.Chara:
				{
					// The unit preview shows the dummy unit with its own zoom button hidden.
					// Closing it calls Release, which does nothing when no bundle is held.
					MenuManager.OpenPopup<UnitPreviewPopup>((v) =>
					{
						v.InitWithCanvas(m_DummyUnit,
										SortingLayer.NameToID("Popup"),
										1);
						v.SetZoomBtn(false);
					},
					POPUP_OFFSET,
					POPUP_TAPGUARD_COLOR,
					MenuManager.eAnimType.FadeOnly,
					(d) =>
					{
						Release();
					});
				}
				break;

			case ItemListItemData.eKind.TorokkoAvatar:
				{
					// The tap guard blocks input while the vehicle model loads. The load callback
					// closes it before the preview opens.
					MenuManager.OpenTapGuard();
					MasterVehicle.MasterVehicleData vehicleData = MasterVehicle.Get(m_ItemData.VehicleAvatarData.vehicleId.ToString());
					// The coroutine runs on this row's MonoBehaviour, so it stops if this row's
					// GameObject is deactivated or destroyed.
					StartCoroutine(TorokkoResource.LoadAssets(
						(assetBundleName, obj) =>
						{
							MenuManager.CloseTapGuard();
							// The bundle name is stored before the popup opens so that closing the
							// popup can release it.
							m_AssetBundleName = assetBundleName;
							MenuManager.OpenPopup<VehiclePreviewPopup>((v) =>
						{
							v.InitWithCanvas(obj, SortingLayer.NameToID("Popup"), 1, true);
							v.SetZoomBtn(false);
						},
							POPUP_OFFSET,
							POPUP_TAPGUARD_COLOR,
							MenuManager.eAnimType.FadeOnly,
							(d) =>
						{
							Release();
						});
						},
						eAssetType.VehicleModel,
						gameObject,
						vehicleData.avatarNo));
				}
				break;
		}
	}

	/// <summary>
	/// 情報画面を表示する
	/// </summary>
	public void OnClickInfo()
	{
		// Uses the dummy unit from Initialize, so it is meaningful only for Chara rows, the only
		// kind that shows the info button. It passes the player's own id and name and no extra
		// buttons.
		MenuManager.OpenPopup<UnitDetailView>((v) =>
		{
			v.Init(	m_DummyUnit,
					SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
					SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName,
					new ButtonData[] { },
					false,
					false,
					false,
					false);
		},
		POPUP_OFFSET,
		POPUP_TAPGUARD_COLOR,
		MenuManager.eAnimType.FadeOnly);
	}
}
