/*
 * A menu that reads the unit detail transfer data on start and completes screen-in and screen-out
 * at once. When enabled, it waits half a second in a coroutine and then moves to the bar unit
 * detail screen.
 */
using UnityEngine;
using System.Collections;

public class BarGachaAnimationMenu : TorokkoBaseMenu
{
	private UserUnitData m_GetUserUnitData;


	public override void OnAwake()
	{
	}

	public override void OnStart()
	{
		m_GetUserUnitData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_USER_UNIT_DETAIL", false) as UserUnitData;
	}

	public override void OnUpdate()
	{
	}

	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		CompleteScreenInHandler ( _callback );
	}

	public override void InitializeEnable()
	{
		base.InitializeEnable();

		StartCoroutine(PlayGachaAnimation(() =>
		{
			ScreenTransitions(eScreenId.BarUnitDetailMenu, true, false);
		} ));
	}
	
	public override void ScreenOut(BaseMenu.OnComplete _callback)
	{
		CompleteScreenOutHandler ( _callback );
	}
    
    void OnDestroy()
	{
	}

	private IEnumerator PlayGachaAnimation(System.Action onFinished)
	{
		yield return new WaitForSeconds(0.5f);
		// A null callback ends the coroutine after the wait and moves to no screen.
		if(onFinished != null)
		{
			onFinished();
		}
	}
}
