/*
 * Plays the result sequence for a list of obtained units. Each unit gets a container with a
 * rolling icon, the rolls start 0.3 s apart, and each finished roll spawns a level gauge beneath
 * its icon. New units and level-ups interrupt the sequence with a full-screen effect; during it,
 * every running effect in m_CalcList is paused and the waiting gauge is kept in m_Temp. When
 * m_CalcList is empty, a blinking tap prompt appears, and tapping it calls the finish callback.
 * Entries are matched by position: the 1-based effect index picks the same slot in m_GetList,
 * m_IconList and m_IconRollings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UnitGetEffect : MonoBehaviour
{
	private const float NEXT_ROLL_START_TIME = 0.3f;

	[SerializeField]
	private IconRolling m_IconPrefab;

	[SerializeField]
	private Levelupper m_LevelPrefab;

	[SerializeField]
	private GameObject m_SingleIconRoot;

	[SerializeField]
	private GameObject m_SingleObject;

	[SerializeField]
	private GameObject m_MultiIconRoot;

	[SerializeField]
	private GameObject m_MultiObject;

	[SerializeField]
	private GameObject m_TapScreenObj;

	[SerializeField]
	private Text m_TapScreenText;

	private IconResource m_IconRes;

	private List<GetUnitData> m_GetList;

	private UnitEffectPowerUp m_EffectPowerUp;

	private UnitEffectBirthShort m_EffectBirthShort;

	/// <summary>
	/// Effects still animating. An empty list after a callback means the whole sequence is done.
	/// </summary>
	private List<ClientEffectCalcBase> m_CalcList;

	private List<GameObject> m_IconList;

	/// <summary>
	/// Gauge that waits for a full-screen effect to end before it is snapped to its final state.
	/// </summary>
	private ClientEffectCalcBase m_Temp;

	private Action m_CallbackFinish;

	private List<IconRolling> m_IconRollings = new List<IconRolling>();

	private void OnDestroy()
	{
		if (m_IconRes != null)
		{
			m_IconRes.Release();
		}
	}

	public void Initialize(IconResource _res, List<GetUnitData> _list, Action _finish, UnitEffectPowerUp _powerup, UnitEffectBirthShort _birth)
	{
		base.gameObject.SetActive(true);
		m_TapScreenObj.SetActive(false);
		m_EffectPowerUp = _powerup;
		m_EffectBirthShort = _birth;
		m_CallbackFinish = _finish;
		m_IconList = new List<GameObject>();
		m_CalcList = new List<ClientEffectCalcBase>();
		m_IconRes = _res;
		m_GetList = _list;
		// A single unit uses its own layout, no delay and, later, the slow gauge speed. With
		// several units, the i-th unit starts rolling i × 0.3 s after the first.
		if (m_GetList.Count == 1)
		{
			InitializeIcon(m_SingleIconRoot, m_SingleObject, m_GetList[0], 1, 0f);
		}
		else
		{
			for (int i = 0; i < _list.Count; i++)
			{
				InitializeIcon(m_MultiIconRoot, m_MultiObject, m_GetList[i], i + 1, i * NEXT_ROLL_START_TIME);
			}
		}
	}

	private void InitializeIcon(GameObject _root, GameObject _parent, GetUnitData _data, int _index, float _delay)
	{
		GameObject iconObject = UnityEngine.Object.Instantiate(_parent);
		iconObject.SetActive(true);
		iconObject.transform.SetParent(_root.transform, false);
		m_IconList.Add(iconObject);
		IconRolling iconRolling = UnityEngine.Object.Instantiate(m_IconPrefab);
		iconRolling.gameObject.SetActive(true);
		iconRolling.gameObject.transform.SetParent(iconObject.gameObject.transform, false);
		// Starts at zero scale so nothing shows during the roll delay.
		iconRolling.gameObject.transform.SetScale(0f);
		MasterUnit.MasterUnitData masterUnitData = MasterUnit.Get(_data.unitId.ToString());
		// The icon lookup goes through GetAtlas, which may create the icon resource on first use.
		iconRolling.m_Icon.InitUnitIcon_Type_None(masterUnitData.iconName, masterUnitData.atlasName, GetAtlas, null);
		m_IconRollings.Add(iconRolling);
		iconRolling.Initialize(_index, _delay, CallbackIconRollFinish);
		iconRolling.SetCalculate(true);
		m_CalcList.Add(iconRolling);
	}

	private void LoadIconComp()
	{
		for (int i = 0; i < m_IconRollings.Count; i++)
		{
			MasterUnit.MasterUnitData masterUnitData = MasterUnit.Get(m_GetList[i].unitId.ToString());
			m_IconRollings[i].m_Icon.InitUnitIcon_Type_None(masterUnitData.iconName, masterUnitData.atlasName, GetAtlas, null);
		}
	}

	/// <summary>
	/// Destroying each container also destroys the rolling icon and gauge parented under it.
	/// </summary>
	public void Reset()
	{
		if (m_IconList != null)
		{
			for (int i = 0; i < m_IconList.Count; i++)
			{
				UnityEngine.Object.Destroy(m_IconList[i]);
			}
			m_IconList.Clear();
		}
		m_IconRollings.Clear();
		base.gameObject.SetActive(false);
	}

	protected UnityUI.AlphaSplitAtlas GetAtlas(string _atlasName)
	{
		// When Initialize gave no resource, one is created here with LoadIconComp as its callback.
		// LoadIconComp re-runs the icon setup for every rolling icon.
		if (m_IconRes == null)
		{
			m_IconRes = new IconResource(1u, this, LoadIconComp, base.gameObject);
		}
		return m_IconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
	}

	private void CallbackIconRollFinish(ClientEffectCalcBase _effect)
	{
		_effect.SetCalculate(false);
		m_CalcList.Remove(_effect);
		// Indexes are 1-based, so unit 1 is slot 0 in m_IconList and m_GetList.
		int index = _effect.index - 1;
		Levelupper levelupper = UnityEngine.Object.Instantiate(m_LevelPrefab);
		levelupper.gameObject.SetActive(true);
		levelupper.gameObject.transform.SetParent(m_IconList[index].transform, false);
		levelupper.gameObject.transform.SetPosY(-15f);
		GetUnitData getUnitData = m_GetList[index];
		if (getUnitData.newFlag)
		{
			// A new unit's gauge is neither started nor added to m_CalcList. It waits in m_Temp
			// and is only snapped to its final state by UpdateEnd after the birth effect.
			levelupper.Initialize(index + 1, m_GetList[index], m_GetList.Count == 1, CallbackLevelupFinish);
			m_EffectBirthShort.gameObject.SetActive(true);
			// Pausing comes before the birth effect so the other rolls and gauges hold still
			// behind it.
			PauseCalculate();
			m_EffectBirthShort.Startup((uint)getUnitData.unitId, CallbackBirthShortEffectFinish, 0);
			m_Temp = levelupper;
		}
		else
		{
			levelupper.Initialize(index + 1, m_GetList[index], m_GetList.Count == 1, CallbackLevelupFinish);
			levelupper.SetCalculate(true);
			m_CalcList.Add(levelupper);
		}
	}

	private void CallbackLevelupFinish(ClientEffectCalcBase _effect)
	{
		_effect.SetCalculate(false);
		m_CalcList.Remove(_effect);
		GetUnitData getUnitData = m_GetList[_effect.index - 1];
		// The gauge has already left m_CalcList, so once the power-up effect finishes, the
		// sequence can end if nothing else is running.
		if (getUnitData.isLevelup)
		{
			m_EffectPowerUp.gameObject.SetActive(true);
			PauseCalculate();
			m_EffectPowerUp.Startup((uint)getUnitData.unitId, getUnitData.beforeLevel, CallbackLevelupEffectFinish, 0);
			m_Temp = _effect;
		}
		else
		{
			((Levelupper)_effect).UpdateEnd();
			if (m_CalcList.Count == 0)
			{
				EffectFinish();
			}
		}
	}

	private void CallbackBirthShortEffectFinish()
	{
		// UpdateEnd shows the final level and count; then either the sequence ends or the paused
		// effects continue.
		if (m_Temp != null)
		{
			((Levelupper)m_Temp).UpdateEnd();
		}
		if (m_CalcList.Count == 0)
		{
			EffectFinish();
		}
		else
		{
			ResumeCalculate();
		}
	}

	private void CallbackLevelupEffectFinish()
	{
		if (m_Temp != null)
		{
			((Levelupper)m_Temp).UpdateEnd();
		}
		if (m_CalcList.Count == 0)
		{
			EffectFinish();
		}
		else
		{
			ResumeCalculate();
		}
	}

	private void EffectFinish()
	{
		m_TapScreenObj.SetActive(true);
		Color color = m_TapScreenText.color;
		color.a = 1f;
		m_TapScreenText.color = color;
		// iTween fades the prompt alpha from 1 to 0 over 0.8 s and back, calling UpdateBlink on
		// this object by name on each update. Renaming that method stops the blink.
		Hashtable hashtable = new Hashtable();
		hashtable.Add("from", 1f);
		hashtable.Add("to", 0f);
		hashtable.Add("time", 0.8f);
		hashtable.Add("easetype", "easeInCubic");
		hashtable.Add("loopType", "pingPong");
		hashtable.Add("onupdate", "UpdateBlink");
		hashtable.Add("onupdatetarget", base.gameObject);
		iTween.ValueTo(m_TapScreenText.gameObject, hashtable);
	}

	private void UpdateBlink(float value)
	{
		Color color = m_TapScreenText.color;
		color.a = value;
		m_TapScreenText.color = color;
	}

	private void PauseCalculate()
	{
		for (int i = 0; i < m_CalcList.Count; i++)
		{
			m_CalcList[i].SetCalculate(false);
		}
	}

	private void ResumeCalculate()
	{
		for (int i = 0; i < m_CalcList.Count; i++)
		{
			m_CalcList[i].SetCalculate(true);
		}
	}

	public void OnClickTapScreen()
	{
		m_TapScreenObj.SetActive(false);
		// The blink tween loops until it is stopped here. m_CallbackFinish has to have been set by
		// Initialize.
		iTween.Stop(m_TapScreenText.gameObject);
		m_CallbackFinish();
	}
}
