/*
 * Passes the data's ability id, as a string, to MasterAbility.Get and sets the label to one of two
 * fixed texts depending on whether the result is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AbilityButton : MonoBehaviour
{
	[SerializeField]
	private Text m_AbilityText = null;

    void Start ()
	{

    }

	void Update ()
	{

	}

	public void SetData( AbilityButtonData _data, Action<bool, string> _onPress )
	{
		MasterAbility.MasterAbilityData ability = MasterAbility.Get(_data.m_AbilityId.ToString());
		if(ability == null)
		{
			m_AbilityText.text = "アビリティマスタなし";
		}
		else
		{
			m_AbilityText.text = "未設定";
		}
	}
}
