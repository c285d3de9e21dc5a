/*
 * Shows one login-bonus reward in a popup. Init chooses between a currency icon with a count
 * (gold, the two medal ids, the three soul ids) and a centred item name, which it looks up in the
 * avatar, vehicle or item master according to the reward kind. It then shows the matching item,
 * character-avatar or vehicle-avatar component. For ordinary items it also switches to a special
 * background when the bonus day count is a multiple of SPECIAL_LOGIN_BONUS_COUNT. The overloads
 * that take a unit or a vehicle id store that value for the zoom buttons, which open preview
 * popups on top of this one. The vehicle zoom loads a model asset bundle and keeps the bundle name
 * until the preview closes, when Release frees it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class LoginBonusGetItemPopup : BasePopupView
{
	/// <summary>
	/// The offset and tap-guard colour are shared by both preview popups opened from the zoom
	/// buttons.
	/// </summary>
	protected static readonly Vector3 POPUP_OFFSET = new Vector3(0, 0, -500);
	protected static readonly Color32 POPUP_TAPGUARD_COLOR = new Color32(35, 11, 2, 242);

	#region SerializeField
	[SerializeField]
	private AlphaSplitImage	m_ItemIcon;

	[SerializeField]
	private AlphaSplitImage m_GoldItemIcon;

	[SerializeField]
	private AlphaSplitImage m_SoulItemIcon;

	[SerializeField]
	private AlphaSplitImage m_MedalItemIcon;

	[SerializeField]
	private AlphaSplitImage m_ArenaMedalItemIcon;

	[SerializeField]
	private ItemIconComponent m_IconComponent;

	[SerializeField]
	private ItemIconComponent m_BuyItemComponent;

	[SerializeField]
	private ItemIconComponent m_BuyCharaAvatarComponent;

	[SerializeField]
	private ItemIconComponent m_BuyVechicleAvatarComponent;

	[SerializeField]
	private Text			m_CenterItemMessageText;

	[SerializeField]
	private Text			m_ConfirmMessageText;

	[SerializeField]
	private Text			m_TxtUserItemNum;

	[SerializeField]
	private Text			m_TxtItemPrice;

	[SerializeField]
	private GameObject m_ObjItemNormalBg;

	[SerializeField]
	private GameObject m_ObjItemSpecialBg;
	#endregion

	private string m_AssetBundleName;
	/// <summary>
	/// Only the unit overload of Init sets this field; the character preview receives it unchanged,
	/// including null.
	/// </summary>
	private UserUnitData m_DummyUnit = null;
	private uint m_VehicleId = 0;

	/// <summary>
	/// Day counts that divide evenly by this are special: a Count of 10 gives a special background,
	/// a Count of 7 gives a normal one.
	/// </summary>
	private int SPECIAL_LOGIN_BONUS_COUNT = 5;

	#region Init
	public override void OnPreShow() {}
	public override void OnPostShow() {}
	public override void OnPreClose() {}
	public override void OnPostClose() {}

	private void Release()
	{
		// Frees the bundle loaded by the vehicle zoom and clears the name, so a second call does
		// nothing.
		if(!string.IsNullOrEmpty(m_AssetBundleName))
		{
			TorokkoResource.Release(m_AssetBundleName);
			m_AssetBundleName = null;
		}
	}

	public void Init(UserUnitData _dummyUnitData, RewardData _buyItemData, LoginBonusItemData _loginBonusItemData)
	{
		m_DummyUnit = _dummyUnitData;
		Init(_buyItemData, _loginBonusItemData);
	}

	public void Init(uint _vehicleId, RewardData _buyItemData, LoginBonusItemData _loginBonusItemData)
	{
		m_VehicleId = _vehicleId;
		Init(_buyItemData, _loginBonusItemData);
	}

	public void Init(RewardData _buyItemData, LoginBonusItemData _loginBonusItemData)
	{
		// rewardId is compared directly against the currency item-id constants to choose the icon
		// and price layout.
		SetIconImage( _buyItemData.rewardId , _buyItemData);

		// With SPECIAL_LOGIN_BONUS_COUNT 5, a Count of 15 gives 15 % 5 == 0, so the special
		// background is used.
		bool isSpecialBonus = _loginBonusItemData.Count % SPECIAL_LOGIN_BONUS_COUNT == 0;
		SetBuyItemIconImage(_buyItemData, isSpecialBonus);

		m_ConfirmMessageText.text = TextGetter.Get( "LoginBonus_Confirm_Bottom" );
	}

	private void SetBuyItemIconImage(RewardData _buyRewardData, bool _isSpecialBonus)
	{
		// The two avatar kinds hide the item component and leave both background objects as they
		// are; only the default branch sets the normal and special backgrounds.
		switch((TorokkoConst.eRewardType)_buyRewardData.rewardKind)
		{
		case TorokkoConst.eRewardType.CharaAvatar:
			m_BuyItemComponent.gameObject.SetActive(false);
			m_BuyCharaAvatarComponent.gameObject.SetActive(true);
			m_BuyVechicleAvatarComponent.gameObject.SetActive(false);
			m_BuyCharaAvatarComponent.Initialize(_buyRewardData);
			break;
		case TorokkoConst.eRewardType.TorokkoAvatar:
			m_BuyItemComponent.gameObject.SetActive(false);
			m_BuyCharaAvatarComponent.gameObject.SetActive(false);
			m_BuyVechicleAvatarComponent.gameObject.SetActive(true);
			m_BuyVechicleAvatarComponent.Initialize(_buyRewardData, null, true);
			break;
		default:
			m_ObjItemNormalBg.SetActive(!_isSpecialBonus);
			m_ObjItemSpecialBg.SetActive(_isSpecialBonus);

			m_BuyItemComponent.gameObject.SetActive(true);
			m_BuyCharaAvatarComponent.gameObject.SetActive(false);
			m_BuyVechicleAvatarComponent.gameObject.SetActive(false);
			m_BuyItemComponent.Initialize(_buyRewardData);
			break;
		}
	}

	/// <summary>
	/// Every branch reads _rewardData (the count or the kind and id), so callers must pass it even
	/// though the parameter defaults to null.
	/// </summary>
	private void SetIconImage (uint _itemId, RewardData _rewardData = null )
	{
		//Free_Goldの名称はAssetBundle化の都合で変更無理
		if (_itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			m_TxtItemPrice.gameObject.SetActive(true);
			m_CenterItemMessageText.gameObject.SetActive(false);
			m_TxtItemPrice.text = _rewardData.rewardCount.ToString();
			m_GoldItemIcon.gameObject.SetActive(true);
			m_SoulItemIcon.gameObject.SetActive(false);
			m_MedalItemIcon.gameObject.SetActive(false);
			m_ArenaMedalItemIcon.gameObject.SetActive(false);
		}
		else if(_itemId == TorokkoConst.ITEM_BATTLE_MEDAL_ID || _itemId == TorokkoConst.ITEM_ARENA_MEDAL_ID || _itemId == TorokkoConst.ITEM_FIRE_SOUL_ID || _itemId == TorokkoConst.ITEM_WATER_SOUL_ID || _itemId == TorokkoConst.ITEM_WOOD_SOUL_ID)
		{
			m_TxtItemPrice.gameObject.SetActive(true);
			m_CenterItemMessageText.gameObject.SetActive(false);
			m_TxtItemPrice.text = _rewardData.rewardCount.ToString();

			if(_itemId == TorokkoConst.ITEM_BATTLE_MEDAL_ID)
			{
				m_GoldItemIcon.gameObject.SetActive(false);
				m_SoulItemIcon.gameObject.SetActive(false);
				m_MedalItemIcon.gameObject.SetActive(true);
				m_ArenaMedalItemIcon.gameObject.SetActive(false);
			}
			else if(_itemId == TorokkoConst.ITEM_ARENA_MEDAL_ID)
			{
				m_GoldItemIcon.gameObject.SetActive(false);
				m_SoulItemIcon.gameObject.SetActive(false);
				m_MedalItemIcon.gameObject.SetActive(false);
				m_ArenaMedalItemIcon.gameObject.SetActive(true);
			}
			else
			{
				m_GoldItemIcon.gameObject.SetActive(false);
				m_SoulItemIcon.gameObject.SetActive(true);
				m_MedalItemIcon.gameObject.SetActive(false);
				m_ArenaMedalItemIcon.gameObject.SetActive(false);
				// TorokkoUtil derives the soul sprite name from the element's item id, and the
				// name is applied to the shared soul icon.
				string commonSpriteName = TorokkoUtil.GetRewardItemCommonSoulSpriteName(_itemId);
				m_SoulItemIcon.SetSprite(commonSpriteName);
			}
		}
		else
		{
			m_TxtItemPrice.gameObject.SetActive(false);
			m_CenterItemMessageText.gameObject.SetActive(true);

			string itemName = string.Empty;
			// For every other reward, the master table chosen by reward kind is looked up by the
			// reward id as a string, and only the name is shown.
			switch((TorokkoConst.eRewardType)_rewardData.rewardKind)
			{
			case TorokkoConst.eRewardType.CharaAvatar:
				MasterUnitAvatar.MasterUnitAvatarData charaItemData = MasterUnitAvatar.Get(_rewardData.rewardId.ToString());
				itemName = charaItemData.name;
				break;
			case TorokkoConst.eRewardType.TorokkoAvatar:
				MasterVehicle.MasterVehicleData vechicleItemData = MasterVehicle.Get(_rewardData.rewardId.ToString());
				itemName = vechicleItemData.name;
				break;
			default:
				MasterItem.MasterItemData itemData = MasterItem.Get(_rewardData.rewardId.ToString());
				itemName = itemData.name;
				break;
			}

			m_CenterItemMessageText.text = itemName;
		}
	}

    public void OnClickOk()
    {
        Dismiss();
    }

	//キャラアバターを拡大表示
	public void OnClickCharaAvatarZoom()
	{
		// The preview is built from m_DummyUnit on the "Popup" sorting layer with order 1, and its
		// zoom button is hidden so the preview cannot open another one.
		MenuManager.OpenPopup<UnitPreviewPopup>(
			v =>
			{
				v.InitWithCanvas(m_DummyUnit, SortingLayer.NameToID("Popup"), 1);
				v.SetZoomBtn(false);
			}
			, POPUP_OFFSET
			, POPUP_TAPGUARD_COLOR
			, MenuManager.eAnimType.FadeOnly
		);
	}

	//トロッコアバターを拡大表示
	public void OnClickVechicleAvatarZoom()
	{
		// A tap guard with no delay blocks input while the model loads; the load callback closes
		// it.
		MenuManager.OpenTapGuard(0.0f);
		
		MasterVehicle.MasterVehicleData vehicleData = MasterVehicle.Get(m_VehicleId.ToString());
		
		// The vehicle's avatarNo from master data selects the model, and the load coroutine runs
		// on this popup's GameObject.
		StartCoroutine(TorokkoResource.LoadAssets((assetBundleName, obj) =>
		{
			MenuManager.CloseTapGuard();
			// The bundle name is kept so that Release, called from the preview's close callback,
			// can free it.
			m_AssetBundleName = assetBundleName;

			MenuManager.OpenPopup<VehiclePreviewPopup>(
				v =>
				{
					v.InitWithCanvas(obj, SortingLayer.NameToID("Popup"), 1, true);
					v.SetZoomBtn(false);
				}
				, POPUP_OFFSET
				, POPUP_TAPGUARD_COLOR
				, MenuManager.eAnimType.FadeOnly
				, d =>
				{
					Release();
				}
			);
		}, eAssetType.VehicleModel, gameObject, vehicleData.avatarNo));
	}
	
	string ItemIconName(uint _itemId)
	{
		return TorokkoUtil.GetRewardItemSpriteName(_itemId);
	}
	#endregion
}
