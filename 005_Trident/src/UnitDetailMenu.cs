/*
 * Shows a unit's detail screen: a fixed profile beside a right-hand panel that switches between
 * the home, power-up and limit-break views. OnStart reads the unit from scene transfer data. The
 * home view's buttons call the transition callbacks, which slide the current panel out and then
 * the next one in through two chained iTween moves. Back is ignored while a slide runs, and the
 * new panel only becomes current when the slide-in completes. The power-up and limit-break views
 * report success and effect requests back here, which refreshes the profile and starts the
 * matching effect object.
 */
using UnityEngine;
using System.Collections;

public class UnitDetailMenu : TorokkoBaseMenu
{
	private static int MOVE_XPOS = 580;
	private static int TEMP_YPOS = 1000; // 一画面以上の距離を飛ばす
	private static float MOVE_SPEED = 0.2f;

	[SerializeField]
	private UnitEffectPowerUp m_EffectPowerUp;

	[SerializeField]
	private UnitEffectLimitBreak m_EffectLimitBreak;

	[SerializeField]
	private UnitDetailProfile m_UnitProfile;

	[SerializeField]
	protected UnitDetailHome m_UnitHome;
	[SerializeField]
	private UnitDetailPowerUp m_UnitPowerUp;
	[SerializeField]
	private UnitDetailLimitBreak m_UnitLimitBreak;

	/// <summary>
	/// Local position where the right panel rests; OnStart sets it to the origin, and both slides
	/// are measured from it.
	/// </summary>
	public Vector3 m_RightBasePos { get; private set; }

	protected UserUnitData m_UserUnitData;
	/// <summary>
	/// The slide-out handler hides this panel, so it must remain the old panel until the slide-in
	/// finishes.
	/// </summary>
	private UnitDetailViewParts m_Current;
	/// <summary>
	/// Stays false while a panel slide runs, so OnClickBack does nothing mid-transition.
	/// </summary>
	protected bool m_IsBackEnable = false;
	protected UnitDetailHome.eHomeType m_HomeType;
	private UserUnitData m_UnitData;
	private ulong m_OwnerUserId;
	private string m_UserName;

	public override void OnAwake()
	{
	}

	public override void OnStart()
	{
		m_IsBackEnable = true;
		m_RightBasePos = new Vector3(0, 0, 0);

		m_UnitHome.gameObject.SetActive(true);
		if (m_UnitPowerUp != null)
		{
			m_UnitPowerUp.gameObject.SetActive(false);
		}
		if (m_UnitLimitBreak != null)
		{
			m_UnitLimitBreak.gameObject.SetActive(false);
		}
		m_Current = m_UnitHome;

		m_UserUnitData = (UserUnitData)SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_USER_UNIT_DETAIL", true);
		m_HomeType = UnitDetailHome.eHomeType.Detail;
		// The menu type is optional transfer data; if fetching or casting it throws, the home view
		// falls back to the detail type.
		try
		{
			m_HomeType = (UnitDetailHome.eHomeType)SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_UNIT_DETAIL_TRANS_MENU", true);
		}
		catch
		{
			m_HomeType = UnitDetailHome.eHomeType.Detail;
		}

		m_UnitProfile.Initialize(m_UserUnitData);
		m_UnitHome.Initialize(m_UserUnitData, m_HomeType, CallbackTransitionPowerUp, null, CallbackTransitionLimitBreak, null);
	}

	public override void OnUpdate()
	{
	}

	public override void OnClickBack()
	{
		if (m_IsBackEnable)
		{
			TorokkoSound.PlayCancelSe();
			ScreenBack();
		}
	}

	public void CallbackCancel()
	{
		m_UnitProfile.SetActiveAddStatus(false);

		// This only starts the slide; the home view becomes current once the slide-in completes.
		RightViewOut(m_Current, m_UnitHome);
		m_UnitHome.Refresh();
	}

	public void CallbackTransitionPowerUp()
	{
		m_UnitProfile.SetActiveAddStatus(true);
		RightViewOut(m_Current, m_UnitPowerUp);
		// The power-up view is initialized just after the slide starts, while it is still parked
		// out of view.
		m_UnitPowerUp.Initialize(
			m_UserUnitData,
			CallbackUnitPowerUpSuccess,
			CallbackCancel,
			CallbackUnitPowerUpEffect
		);
	}

	public void CallbackTransitionLimitBreak()
	{
		m_UnitProfile.SetActiveAddStatus(true);
		RightViewOut(m_Current, m_UnitLimitBreak);
		m_UnitLimitBreak.Initialize(
			m_UserUnitData,
			CallbackUnitLimitBreakSuccess,
			CallbackCancel,
			CallbackUnitLimitBreakEffect
		);
	}

	/// <summary>
	/// The effect counts the unit's level from _bLv up to _aLv and calls FinishPowerUpEffect when it
	/// ends.
	/// </summary>
	public void CallbackUnitPowerUpEffect(int _bLv, int _aLv)
	{
		m_EffectPowerUp.gameObject.SetActive(true);
		m_EffectPowerUp.Startup(
			m_UserUnitData.unitId,
			_bLv,
			_aLv,
			FinishPowerUpEffect
		);
	}

	public void CallbackUnitPowerUpSuccess()
	{
		m_UnitProfile.Refresh();
		m_UnitPowerUp.Refresh();
	}

	public void CallbackUnitLimitBreakEffect(uint _mateId)
	{
		m_EffectLimitBreak.Startup(
			m_UnitHome.GetCharaObject(),
			_mateId,
			SingletonMonoBehaviour<PlayerManager>.Instance.GetAvatarNo(_mateId),
			FinishLimitBreakEffect
		);
	}

	public void CallbackUnitLimitBreakSuccess()
	{
		m_UnitProfile.Refresh();
		m_UnitLimitBreak.Refresh();
	}

	private void FinishPowerUpEffect()
	{
		m_UnitPowerUp.FinishEffect();
	}

	private void FinishLimitBreakEffect()
	{
		m_UnitLimitBreak.FinishEffect();
	}

	/// <summary>
	/// Parks the incoming panel TEMP_YPOS above the base so it is active but out of sight. It then
	/// slides the outgoing panel MOVE_XPOS to the right over MOVE_SPEED seconds, and iTween calls
	/// CompleteRightViewOutHandler on this object by name, passing the incoming panel. With a base
	/// x of 0, the old panel ends at x 580.
	/// </summary>
	private void RightViewOut(UnitDetailViewParts _outObj, UnitDetailViewParts _inObj)
	{
		m_IsBackEnable = false;
		Vector3 _movePos = m_RightBasePos;
		_movePos.y += TEMP_YPOS;
		_inObj.gameObject.transform.localPosition = _movePos;
		_inObj.gameObject.SetActive(true);

		float _endX = m_RightBasePos.x + MOVE_XPOS;

		Hashtable _hash = new Hashtable();
		_hash.Add("x", _endX);
		_hash.Add("time", MOVE_SPEED);
		_hash.Add("isLocal", true);
		_hash.Add("oncomplete", "CompleteRightViewOutHandler");
		_hash.Add("oncompleteparams", _inObj);
		_hash.Add("oncompletetarget", this.gameObject);
		_hash.Add("easetype", iTween.EaseType.easeInOutQuad);

		iTween.MoveTo(_outObj.gameObject, _hash);
	}
	private void CompleteRightViewOutHandler(UnitDetailViewParts _inObj)
	{
		// m_Current is still the outgoing panel at this point, so the panel that just slid away is
		// the one hidden.
		m_Current.gameObject.SetActive(false);
		RightViewIn(_inObj);
	}

	private void RightViewIn(UnitDetailViewParts _inObj)
	{
		// Places the incoming panel at the x the old panel was sent to, replacing its parked y, so
		// it slides left back to the base x.
		Vector3 _fromPos = m_RightBasePos;
		_fromPos.x += MOVE_XPOS;
		_inObj.gameObject.transform.localPosition = _fromPos;

		Hashtable _hash = new Hashtable();
		_hash.Add("x", m_RightBasePos.x);
		_hash.Add("time", MOVE_SPEED);
		_hash.Add("isLocal", true);
		_hash.Add("onupdatetarget", this.gameObject);
		_hash.Add("oncomplete", "CompleteRightViewInHandler");
		_hash.Add("oncompleteparams", _inObj);
		_hash.Add("oncompletetarget", this.gameObject);
		_hash.Add("easetype", iTween.EaseType.easeInOutQuad);

		iTween.MoveTo(_inObj.gameObject, _hash);
	}
	private void CompleteRightViewInHandler(UnitDetailViewParts _inObj)
	{
		// Moves this menu object's own x back to the base position.
		gameObject.transform.SetPosX(m_RightBasePos.x);
		m_Current = _inObj;
		m_IsBackEnable = true;

		EndSetAction();
	}

	private void EndSetAction()
	{
		// Only the power-up view has the profile's add-status display hooked up, and only once it
		// is fully on screen.
		if (m_Current is UnitDetailPowerUp)
		{
			m_UnitPowerUp.SetDispCallback(m_UnitProfile.SetAddStatus);
		}
	}

	/// <summary>
	/// Rebuilds the profile and home views with new unit data, keeping the home type read in
	/// OnStart.
	/// </summary>
	protected void MenuUpdate(UserUnitData userUnitData)
	{
		m_UserUnitData = userUnitData;
		m_UnitProfile.Initialize(m_UserUnitData);
		m_UnitHome.Initialize(m_UserUnitData, m_HomeType, CallbackTransitionPowerUp, null, CallbackTransitionLimitBreak, null);
	}
}
