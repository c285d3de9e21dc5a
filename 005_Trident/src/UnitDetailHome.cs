/*
 * Drives a unit detail screen: it shows the button group for one home type, loads and displays a
 * rotatable 3D character model, and routes button presses to actions supplied by the caller or to
 * alerts. Initialize stores the callbacks and unit data, refreshes the lock markers, then starts
 * an asynchronous model load. The load callback instantiates the model, builds an idle-loop
 * animation controller that Update ticks each frame, and hooks drag rotation. The loaded bundle
 * name and the model instance are kept in fields so OnDestroy can free them; OnDestroy also runs
 * before each new model is set up. The deck and rental handlers send server requests and update
 * player-manager state when they succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UnitDetailHome : UnitDetailViewParts
{
	/// <summary>
	/// Pairs a home type with a root object; Initialize activates the root only when its type
	/// matches the requested one, so several entries may share a type.
	/// </summary>
	[Serializable]
	public class HomeButtonGroup
	{
		public UnitDetailHome.eHomeType type;

		public GameObject root;
	}

	public enum eHomeType
	{
		Detail,
		Edit,
		GachaResult,
		RentalDetail
	}

	[SerializeField]
	private UnitDetailHome.HomeButtonGroup[] m_BtnRoots = new UnitDetailHome.HomeButtonGroup[0];

	[SerializeField]
	private Transform m_ModelParent;

	[SerializeField]
	private Button m_BtnLimitBreak;

	[SerializeField]
	private GameObject m_PowerUpUnlock;

	[SerializeField]
	private GameObject m_LimitBreakUnlock;

	[SerializeField]
	private DragReceiver m_Drag;

	[SerializeField]
	private GameObject m_RegisterButtonsRoot;

	/// <summary>
	/// Null until a model has loaded (and again after OnDestroy), so Update skips ticking until
	/// then.
	/// </summary>
	private AnimationController m_AnimController;

	private GameObject m_CharaObj;

	private Transform m_CharaTrans;

	/// <summary>
	/// Holds the clip names of the loaded model's Animation, rebuilt on each load and used only to
	/// choose the idle clip name.
	/// </summary>
	private List<string> m_AnimationNames = new List<string>();

	private ulong m_UserUnitId;

	private UserUnitData m_UserUnitData;

	private AppealEffect m_AppealEffect;

	private Action m_ClickPowerUp;

	private Action m_ClickEvolve;

	private Action m_ClickLimitBreak;

	private Action m_ClickEquip;

	private UnitDetailHome.eHomeType m_HomeType;

	/// <summary>
	/// Holds the bundle of the model currently shown; null or empty means OnDestroy has nothing to
	/// release.
	/// </summary>
	private string m_LoadAssetBundleName;

	public void Update()
	{
		if (this.m_AnimController != null)
		{
			this.m_AnimController.Update();
		}
	}

	/// <summary>
	/// Runs when Unity destroys the component and also from the load callback, so it must leave the
	/// component usable for a fresh model.
	/// </summary>
	private void OnDestroy()
	{
		if (!string.IsNullOrEmpty(this.m_LoadAssetBundleName))
		{
			TorokkoResource.Release(this.m_LoadAssetBundleName);
			this.m_LoadAssetBundleName = null;
		}
		if (this.m_CharaObj != null)
		{
			Renderer componentInChildren = this.m_CharaObj.GetComponentInChildren<Renderer>();
			if (componentInChildren != null && componentInChildren.materials != null)
			{
				// Reading Renderer.materials yields per-renderer material instances that are not
				// destroyed with the GameObject, so they are destroyed here before the model
				// itself.
				Material[] materials = componentInChildren.materials;
				for (int i = 0; i < materials.Length; i++)
				{
					Material obj = materials[i];
					UnityEngine.Object.DestroyImmediate(obj);
				}
			}
			UnityEngine.Object.DestroyImmediate(this.m_CharaObj);
			this.m_CharaObj = null;
		}
		this.m_AnimController = null;
	}

	/// <summary>
	/// _unitData must be non-null because UserUnitId is read from it. m_HomeType is set before
	/// UpdateDisp because UpdateDisp only acts for the Detail type.
	/// </summary>
	public void Initialize(UserUnitData _unitData, UnitDetailHome.eHomeType _buttonType, Action _onClickPowerUp, Action _onClickEvolve, Action _onClickLimitBreak, Action _onClickEquip)
	{
		this.m_ClickPowerUp = _onClickPowerUp;
		this.m_ClickEvolve = _onClickEvolve;
		this.m_ClickLimitBreak = _onClickLimitBreak;
		this.m_ClickEquip = _onClickEquip;
		this.m_UserUnitData = _unitData;
		this.m_HomeType = _buttonType;
		this.UpdateDisp();
		for (int i = 0; i < this.m_BtnRoots.Length; i++)
		{
			UnitDetailHome.HomeButtonGroup homeButtonGroup = this.m_BtnRoots[i];
			homeButtonGroup.root.SetActive(homeButtonGroup.type == _buttonType);
		}
		this.m_UserUnitId = _unitData.UserUnitId;
		// The model arrives later through a coroutine, so m_CharaTrans and m_AnimController are
		// assigned only inside this callback.
		this.GetModel(_unitData.unitId, _unitData.avatarNo, delegate(GameObject asset)
		{
			// Frees the previous model and its renderer materials, so a second load never leaks
			// the earlier instance (GetModel has already released the earlier bundle). It also
			// drops the animation controller until the new one is built.
			this.OnDestroy();
			this.m_CharaObj = UnityEngine.Object.Instantiate<GameObject>(asset);
			this.ApplyShader(this.m_CharaObj);
			this.m_CharaTrans = this.m_CharaObj.transform;
			this.m_CharaTrans.SetParent(this.m_ModelParent);
			this.m_CharaTrans.SetScale(150f);
			this.m_CharaTrans.SetRot(0f, 0f, 0f);
			this.m_CharaTrans.SetPos(new Vector3(0f, 0f, 300f));
			UVAnimController uvAnimController = this.m_CharaObj.GetComponent<UVAnimController>();
			if (uvAnimController != null)
			{
				uvAnimController.LoadParameter();
			}
			// Cleared before refilling so clip names from an earlier model do not affect the idle
			// lookup.
			this.m_AnimationNames.Clear();
			Animation charaAnimation = this.m_CharaObj.GetComponent<Animation>();
			AppealEffectJSONData.UnitEffectData effectData = AppealEffectJSONData.GetEffectData(this.m_UserUnitData.unitId, this.m_UserUnitData.avatarNo);
			if (effectData != null)
			{
				// AddComponent only runs when the model has no AppealEffect yet; otherwise the
				// component the prefab already carries is used.
				this.m_AppealEffect = this.m_CharaObj.GetComponent<AppealEffect>();
				if (this.m_AppealEffect == null)
				{
					this.m_AppealEffect = this.m_CharaObj.AddComponent<AppealEffect>();
				}
				this.m_AppealEffect.Initialize(charaAnimation, effectData);
			}
			// Enumerating an Animation yields one AnimationState per clip; disposing the
			// enumerator in finally matches what a foreach loop would do.
			IEnumerator enumerator = charaAnimation.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Current;
					AnimationState animationState = (AnimationState)obj;
					this.m_AnimationNames.Add(animationState.name);
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			// Uses "idle" when the model has that clip, otherwise falls back to the name "idel".
			string idleName = "idle";
			if (!this.m_AnimationNames.Contains(idleName))
			{
				idleName = "idel";
			}
			// Rental screens hide the register buttons, and this happens only once the model has
			// loaded.
			if (this.m_HomeType == UnitDetailHome.eHomeType.RentalDetail)
			{
				this.m_RegisterButtonsRoot.SetActive(false);
			}
			AnimationData const_data = new AnimationData(idleName, WrapMode.Loop, null, null);
			// The controller loops the idle clip and gets an empty permission map. Making
			// GetAnimationNameFunction the identity means requested names are used unchanged.
			this.m_AnimController = new AnimationController(charaAnimation, const_data, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any, 1f);
			this.m_AnimController.GetAnimationNameFunction = ((string n) => n);
			this.m_Drag.OnCustomDrag.AddListener(new UnityAction<float>(this.OnDrag));
		});
	}

	public void Refresh()
	{
		this.UpdateDisp();
	}

	/// <summary>
	/// Only the Detail type updates markers. At max level the power-up lock marker shows and the
	/// limit-break one hides, and below max the reverse, which matches the click handlers. Example:
	/// level 50 with maxLevel 50 shows m_PowerUpUnlock. The test is equality, so a level above max
	/// counts as not max.
	/// </summary>
	private void UpdateDisp()
	{
		if (this.m_HomeType == UnitDetailHome.eHomeType.Detail)
		{
			MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(this.m_UserUnitData.unitId.ToString());
			bool isMaxLevel = this.m_UserUnitData.level == masterUnitData.maxLevel;
			if (isMaxLevel)
			{
				this.m_PowerUpUnlock.SetActive(true);
				this.m_LimitBreakUnlock.SetActive(false);
			}
			else
			{
				this.m_PowerUpUnlock.SetActive(false);
				this.m_LimitBreakUnlock.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The previous bundle is released before gotCallback runs, and the new name is stored only
	/// after it. If the name were stored first, the OnDestroy call inside the callback would
	/// release the bundle that was just loaded.
	/// </summary>
	private void GetModel(uint modelId, int avatar, Action<GameObject> gotCallback)
	{
		base.StartCoroutine(TorokkoResource.LoadAssets(delegate(string assetBundleName, GameObject asset)
		{
			if (!string.IsNullOrEmpty(this.m_LoadAssetBundleName))
			{
				TorokkoResource.Release(this.m_LoadAssetBundleName);
				this.m_LoadAssetBundleName = null;
			}
			if (gotCallback != null)
			{
				gotCallback(asset);
			}
			this.m_LoadAssetBundleName = assetBundleName;
		}, eAssetType.MenuCharaModel, base.gameObject, new object[]
		{
			modelId,
			avatar
		}));
	}

	/// <summary>
	/// Includes inactive renderers and swaps each material's shader for the one ShaderConst returns
	/// for the current shader's name. It works on material instances, which OnDestroy later
	/// destroys.
	/// </summary>
	private void ApplyShader(GameObject obj)
	{
		Renderer[] componentsInChildren = obj.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Renderer renderer = componentsInChildren[i];
			Material[] materials = renderer.materials;
			for (int j = 0; j < materials.Length; j++)
			{
				Material material = materials[j];
				material.shader = ShaderConst.GetShader(material.shader.name);
			}
		}
	}

	public GameObject GetCharaObject()
	{
		return this.m_CharaObj;
	}

	/// <summary>
	/// The select sound plays first in both cases. At max level an unlock alert shows instead of
	/// calling the power-up action.
	/// </summary>
	public void OnClickPowerUp()
	{
		TorokkoSound.PlaySelectSe();
		MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(this.m_UserUnitData.unitId.ToString());
		bool isMaxLevel = this.m_UserUnitData.level == masterUnitData.maxLevel;
		if (isMaxLevel)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_PowerUp_Unlock"), TextGetter.Get("Popup_Body_PowerUp_Unlock"), TextGetter.Get("Popup_Ok"), delegate(AlertDialog dialog, AlertDialog.eButton Button)
			{
				dialog.Dismiss();
			}, null);
		}
		else
		{
			if (this.m_ClickPowerUp != null)
			{
				this.m_ClickPowerUp();
			}
		}
	}

	public void OnClickEvolve()
	{
		TorokkoSound.PlaySelectSe();
		if (this.m_ClickEvolve != null)
		{
			this.m_ClickEvolve();
		}
	}

	/// <summary>
	/// The reverse of OnClickPowerUp: the limit-break action runs only at max level, and below max
	/// an unlock alert shows.
	/// </summary>
	public void OnClickLimitBreak()
	{
		TorokkoSound.PlaySelectSe();
		MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(this.m_UserUnitData.unitId.ToString());
		bool isMaxLevel = this.m_UserUnitData.level == masterUnitData.maxLevel;
		if (isMaxLevel)
		{
			if (this.m_ClickLimitBreak != null)
			{
				this.m_ClickLimitBreak();
			}
		}
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_LimitBreak_Unlock"), TextGetter.Get("Popup_Body_LimitBreak_Unlock"), TextGetter.Get("Popup_Ok"), delegate(AlertDialog dialog, AlertDialog.eButton Button)
			{
				dialog.Dismiss();
			}, null);
		}
	}

	public void OnClickEquip()
	{
		TorokkoSound.PlaySelectSe();
		if (this.m_ClickEquip != null)
		{
			this.m_ClickEquip();
		}
	}

	public void OnClickDeckChange()
	{
		this.DeckChange();
	}

	public void OnClickBarGachaResultOk()
	{
		SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack((int)eScreenId.BarMenu, true);
	}

	/// <summary>
	/// Expects m_UserUnitData to be a RentalUnitData, because rentalData is dereferenced while the
	/// confirm message is built. The request is sent only when the positive button is pressed.
	/// </summary>
	public void OnClickBarRentalOk()
	{
		RentalUnitData rentalData = this.m_UserUnitData as RentalUnitData;
		Action<NetworkAPI_Base> onSuccess = delegate(NetworkAPI_Base api)
		{
			Dictionary<string, object> result = api.responce.GetResult();
			// keenData is checked for null before the gold update, whereas getUnitData is passed
			// straight to AddUserUnit.
			Dictionary<string, object> keenData = DataGetter.GetDictData<Dictionary<string, object>>(result, "keenData", true);
			if (keenData != null)
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGold(keenData);
			}
			Dictionary<string, object> dictData2 = DataGetter.GetDictData<Dictionary<string, object>>(result, "getUnitData", false);
			SingletonMonoBehaviour<PlayerManager>.Instance.AddUserUnit(dictData2);
			MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(rentalData.unitId.ToString());
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Bar_Dialog_Rental_Success_Title"), string.Format(TextGetter.Get("Bar_Dialog_Rental_Success_Message"), masterUnitData.name, rentalData.level), TextGetter.Get("Popup_Ok"), delegate(AlertDialog dialog, AlertDialog.eButton Button)
			{
				dialog.Dismiss();
			}, delegate(Dialog dialog)
			{
				// The rental display flag is set before going back to the bar menu, and only once
				// the success dialog closes.
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_BAR_DISPLAY_UNIT_RENTAL", true);
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack((int)eScreenId.BarMenu, true);
			});
		};
		Action<NetworkAPI_Base> onError = delegate(NetworkAPI_Base api)
		{
			this.OpenErrorPopup(api);
		};
		// The confirm message shows current gold and gold after paying, e.g. gold 1000 and price
		// 300 give 1000 and 700.
		int gold = SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold;
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Bar_Dialog_Rental_Confirm_Title"), string.Format(TextGetter.Get("Bar_Dialog_Rental_Confirm_Message"), gold, gold - rentalData.price), TextGetter.Get("Bar_Dialog_Rental_Positive_Button"), delegate(AlertDialog dialog, AlertDialog.eButton button)
		{
			NetworkAPI_BarRentalUnit networkAPI_BarRentalUnit = new NetworkAPI_BarRentalUnit();
			networkAPI_BarRentalUnit.Run(rentalData.rentalUnitId, onSuccess, onError);
			dialog.Dismiss();
		}, TextGetter.Get("Bar_Dialog_Rental_Negative_Button"), delegate(AlertDialog dialog, AlertDialog.eButton button)
		{
			dialog.Dismiss();
		}, null, null);
	}

	public void OnClickBarRentalCancel()
	{
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_BAR_DISPLAY_UNIT_RENTAL", true);
		SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack((int)eScreenId.BarMenu, true);
	}

	/// <summary>
	/// Drags are ignored while a dialog is open. Each unit of drag turns the model 0.4 degrees
	/// about Y, so a value of 10 gives 4 degrees.
	/// </summary>
	private void OnDrag(float _value)
	{
		if (SingletonMonoBehaviour<MenuManager>.Instance.IsDialogOpen)
		{
			return;
		}
		this.m_CharaTrans.Rotate(0f, _value * 0.4f, 0f);
	}

	public void OnClickReset()
	{
		this.m_CharaTrans.SetRotY(0f);
	}

	private void DeckChange()
	{
		this.PostUserDeck();
	}

	private void PostUserDeck()
	{
		// Copies the current deck's unit IDs, putting this unit in slot deckInNo. Example: [a, b,
		// c] with deckInNo 1 becomes [a, this, c]. An index outside the list replaces no slot.
		UserDeckData userDeckData = SingletonMonoBehaviour<PlayerManager>.Instance.userDeckList[SingletonMonoBehaviour<PlayerManager>.Instance.myData.userDeckId];
		int deckInNo = (int)SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("DECK_IN_NO", false);
		List<ulong> userUnitIdList = new List<ulong>();
		for (int i = 0; i < userDeckData.userUnitIdList.Count; i++)
		{
			userUnitIdList.Add((i != deckInNo) ? userDeckData.userUnitIdList[i] : this.m_UserUnitId);
		}
		// The tap guard opened here is closed in both the success and the error handler.
		MenuManager.OpenTapGuard(0.5f, false, null);
		NetworkAPI_UserDeck networkAPI_UserDeck = new NetworkAPI_UserDeck();
		networkAPI_UserDeck.Run(delegate(NetworkAPI_Base ret)
		{
			this.OpenSuccessPopup(ret, deckInNo);
		}, delegate(NetworkAPI_Base ret)
		{
			this.OpenErrorPopup(ret);
		}, userDeckData.no, userUnitIdList.ToArray());
	}

	/// <summary>
	/// Shows no popup. It updates the local deck only after the server succeeds: the previous
	/// occupant of the slot is marked out of the deck, the slot gets this unit, and this unit is
	/// marked in the deck.
	/// </summary>
	private void OpenSuccessPopup(NetworkAPI_Base api, int _no)
	{
		MenuManager.CloseTapGuard();
		UserDeckData userDeckData = SingletonMonoBehaviour<PlayerManager>.Instance.userDeckList[SingletonMonoBehaviour<PlayerManager>.Instance.myData.userDeckId];
		int deckInNo = (int)SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("DECK_IN_NO", true);
		ulong key = userDeckData.userUnitIdList[deckInNo];
		if (SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.ContainsKey(key))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList[key].isDeckIn = false;
		}
		userDeckData.userUnitIdList[deckInNo] = this.m_UserUnitId;
		if (SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.ContainsKey(this.m_UserUnitId))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList[this.m_UserUnitId].isDeckIn = true;
		}
	}

	/// <summary>
	/// The button label is the API popup data's left button name when present, otherwise the
	/// default OK text.
	/// </summary>
	private void OpenErrorPopup(NetworkAPI_Base api)
	{
		MenuManager.CloseTapGuard();
		string buttonName = string.Empty;
		if (api != null && api.GetPopupData(true) != null && !string.IsNullOrEmpty(api.GetPopupData(true).leftBtnName))
		{
			buttonName = api.GetPopupData(true).leftBtnName;
		}
		else
		{
			buttonName = TextGetter.Get("Popup_Ok");
		}
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), buttonName, delegate(AlertDialog alert, AlertDialog.eButton which)
		{
			alert.Dismiss();
		}, null);
	}
}
