/*
 * Shows a confirmation popup for spending a held item, shown in two icon slots, on another reward,
 * and runs a stored callback once the player confirms. One of the Init overloads must be called
 * before the popup is used. The unit and vehicle overloads first store the data their zoom buttons
 * need, then fall into the shared Init. The shared Init fills the icons, center message, price and
 * confirm text according to the bought reward's kind. The vehicle zoom loads a model asset bundle
 * asynchronously, remembers its name and releases it when the preview popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemChangeConfirmPopup : BaseDetailView
{
	[SerializeField]
	private CommonItemIcon m_CommonItemIcon;

	[SerializeField]
	private CommonItemIcon m_UserCommonItemIcon;

	[SerializeField]
	private ItemIconComponent m_BuyItemComponent;

	[SerializeField]
	private ItemIconComponent m_BuyCharaAvatarComponent;

	[SerializeField]
	private ItemIconComponent m_BuyVechicleAvatarComponent;

	[SerializeField]
	private Text m_CenterItemMessageText;

	[SerializeField]
	private Text m_ConfirmMessageText;

	[SerializeField]
	private Text m_TxtUserItemNum;

	[SerializeField]
	private Text m_TxtItemPrice;

	protected static readonly Vector3 POPUP_OFFSET = new Vector3(0f, 0f, -500f);

	protected static readonly Color32 POPUP_TAPGUARD_COLOR = new Color32(35, 11, 2, 242);

	/// <summary>
	/// Set by Init and invoked by OnClickOk with no null check, so Init must run before the OK
	/// button can be pressed.
	/// </summary>
	private System.Action m_CallbackOk;

	/// <summary>
	/// Name of the bundle loaded for the vehicle preview; it holds a value only between a finished
	/// load and Release.
	/// </summary>
	private string m_AssetBundleName;

	/// <summary>
	/// Set only by the unit-data Init overload and passed as is to the chara avatar preview.
	/// </summary>
	private UserUnitData m_DummyUnit;

	/// <summary>
	/// Set only by the vehicle-id overload; otherwise it keeps the uint default of 0.
	/// </summary>
	private uint m_VehicleId;

	public override void OnPreShow()
	{
	}

	public override void OnPostShow()
	{
	}

	public override void OnPreClose()
	{
	}

	public override void OnPostClose()
	{
	}

	/// <summary>
	/// Frees the bundle recorded by the vehicle zoom and clears the name, so a second call does
	/// nothing.
	/// </summary>
	private void Release()
	{
		if (!string.IsNullOrEmpty(m_AssetBundleName))
		{
			TorokkoResource.Release(m_AssetBundleName);
			m_AssetBundleName = null;
		}
	}

	public void Init(RewardData _data, UserUnitData _dummyUnitData, RewardData _buyItemData, int _userItemNum, int _price, System.Action _onOk)
	{
		m_DummyUnit = _dummyUnitData;
		Init(_data, _buyItemData, _userItemNum, _price, _onOk);
	}

	public void Init(RewardData _data, uint _vehicleId, RewardData _buyItemData, int _userItemNum, int _price, System.Action _onOk)
	{
		m_VehicleId = _vehicleId;
		Init(_data, _buyItemData, _userItemNum, _price, _onOk);
	}

	/// <summary>
	/// _data is the held item whose icon fills both icon slots, and _buyItemData decides which buy
	/// icon is visible and how the center text is built.
	/// </summary>
	public void Init(RewardData _data, RewardData _buyItemData, int _userItemNum, int _price, System.Action _onOk)
	{
		m_CallbackOk = _onOk;
		SetIconImage(_data.rewardId, _data);
		SetBuyItemIconImage(_buyItemData);
		string centerMessage = string.Empty;
		string itemName = string.Empty;
		// Chara avatar text combines the unit name, found through the avatar master's unitId, with
		// the avatar name. Torokko avatar text combines the category name with the vehicle name.
		// Any other kind uses the item master name in a one-argument format.
		switch ((TorokkoConst.eRewardType)_buyItemData.rewardKind)
		{
		case TorokkoConst.eRewardType.CharaAvatar:
		{
			itemName = TextGetter.Get("Shop_Popup_Confirm_Center_Item_Name_CharaAvatar");
			MasterUnitAvatar.MasterUnitAvatarData masterUnitAvatarData = MasterUnitAvatar.Get(_buyItemData.rewardId.ToString());
			MasterUnit.MasterUnitData masterUnitData = MasterUnit.Get(masterUnitAvatarData.unitId.ToString());
			centerMessage = string.Format(TextGetter.Get("Shop_Popup_Confirm_Center_Item_Name"), masterUnitData.name, masterUnitAvatarData.name);
			break;
		}
		case TorokkoConst.eRewardType.TorokkoAvatar:
		{
			itemName = TextGetter.Get("Shop_Popup_Confirm_Center_Item_Name_TorokkoAvatar");
			MasterVehicle.MasterVehicleData masterVehicleData = MasterVehicle.Get(_buyItemData.rewardId.ToString());
			centerMessage = string.Format(TextGetter.Get("Shop_Popup_Confirm_Center_Item_Name"), itemName, masterVehicleData.name);
			break;
		}
		default:
		{
			MasterItem.MasterItemData masterItemData = MasterItem.Get(_buyItemData.rewardId.ToString());
			itemName = masterItemData.name;
			centerMessage = string.Format(TextGetter.Get("Shop_Popup_Confirm_Center_Name"), masterItemData.name);
			break;
		}
		}
		m_CenterItemMessageText.text = centerMessage;
		m_TxtItemPrice.text = _price.ToString();
		string confirmMessage = string.Empty;
		// The free gold id picks the buy wording and any other held item picks the exchange
		// wording; both show the held amount through GetSpaceFormatGold.
		if (_data.rewardId == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			confirmMessage = string.Format(TextGetter.Get("Shop_Popup_Confirm_Buy"), itemName);
			m_TxtUserItemNum.text = TorokkoUtil.GetSpaceFormatGold(_userItemNum);
		}
		else
		{
			confirmMessage = string.Format(TextGetter.Get("Shop_Popup_Confirm_Exchage"), itemName);
			m_TxtUserItemNum.text = TorokkoUtil.GetSpaceFormatGold(_userItemNum);
		}
		m_ConfirmMessageText.text = confirmMessage;
	}

	/// <summary>
	/// Activates the one buy icon component that matches the reward kind and initializes only that
	/// one, so the other two keep their previous content while hidden.
	/// </summary>
	private void SetBuyItemIconImage(RewardData _buyRewardData)
	{
		switch ((TorokkoConst.eRewardType)_buyRewardData.rewardKind)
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
			m_BuyItemComponent.gameObject.SetActive(true);
			m_BuyCharaAvatarComponent.gameObject.SetActive(false);
			m_BuyVechicleAvatarComponent.gameObject.SetActive(false);
			m_BuyItemComponent.Initialize(_buyRewardData);
			break;
		}
	}

	/// <summary>
	/// With no reward data the icons are set from the id cast to int. Init always passes its
	/// RewardData, which it has already dereferenced, so that call takes the second branch.
	/// </summary>
	private void SetIconImage(uint _itemId, RewardData _rewardData = null)
	{
		if (_rewardData == null)
		{
			m_CommonItemIcon.Initialize((int)_itemId);
			m_UserCommonItemIcon.Initialize((int)_itemId);
		}
		else
		{
			m_CommonItemIcon.Initialize(_rewardData);
			m_UserCommonItemIcon.Initialize(_rewardData);
		}
	}

	/// <summary>
	/// Dismisses the popup first and only then runs the stored confirm callback.
	/// </summary>
	public void OnClickOk()
	{
		Dismiss();
		m_CallbackOk();
	}

	/// <summary>
	/// Opens a unit preview for the stored unit on the "Popup" sorting layer, with the preview's
	/// own zoom button hidden.
	/// </summary>
	public void OnClickCharaAvatarZoom()
	{
		MenuManager.OpenPopup(delegate(UnitPreviewPopup v)
		{
			v.InitWithCanvas(m_DummyUnit, SortingLayer.NameToID("Popup"), 1);
			v.SetZoomBtn(false);
		}, POPUP_OFFSET, POPUP_TAPGUARD_COLOR);
	}

	/// <summary>
	/// A tap guard blocks input while the vehicle model loads. The load callback closes the guard,
	/// keeps the bundle name for Release and opens the preview, whose close callback releases the
	/// bundle. The avatar number given to the loader comes from the vehicle master entry for
	/// m_VehicleId.
	/// </summary>
	public void OnClickVechicleAvatarZoom()
	{
		MenuManager.OpenTapGuard(0f, false);
		MasterVehicle.MasterVehicleData masterVehicleData = MasterVehicle.Get(m_VehicleId.ToString());
		StartCoroutine(TorokkoResource.LoadAssets(delegate(string assetBundleName, GameObject obj)
		{
			MenuManager.CloseTapGuard();
			m_AssetBundleName = assetBundleName;
			MenuManager.OpenPopup(delegate(VehiclePreviewPopup v)
			{
				v.InitWithCanvas(obj, SortingLayer.NameToID("Popup"), 1);
				v.SetZoomBtn(false);
			}, POPUP_OFFSET, POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly, delegate
			{
				Release();
			});
		}, eAssetType.VehicleModel, base.gameObject, masterVehicleData.avatarNo));
	}

	/// <summary>
	/// Maps an item id to its reward sprite name through TorokkoUtil.
	/// </summary>
	private string ItemIconName(uint _itemId)
	{
		return TorokkoUtil.GetRewardItemSpriteName(_itemId);
	}
}
