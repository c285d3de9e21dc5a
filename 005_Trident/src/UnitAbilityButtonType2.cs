/*
 * Shows the name and description of the ability whose id is in _data, looked up in MasterAbility
 * by the id's decimal string. An unknown id shows a fixed no-ability name and " -" as the
 * description. _data must not be null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitAbilityButtonType2 : MonoBehaviour
{
    #region 変数.
    [SerializeField]
    private Text m_AbilityNameValue;

    [SerializeField]
    private Text m_AbilityDescValue;
    #endregion

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(AbilityButtonData _data, System.Action<bool, string> _onPress)
    {
        MasterAbility.MasterAbilityData abilityData = MasterAbility.Get(_data.m_AbilityId.ToString());

        m_AbilityNameValue.text = (abilityData != null) ? abilityData.name : "アビリティなし";
        m_AbilityDescValue.text = (abilityData != null) ? abilityData.description : " -";
    }
}
