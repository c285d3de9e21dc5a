/*
 * Fills an ability row with name, description and icon from MasterAbility, looked up by the id's
 * decimal string. Null data is treated like an unknown id: the name falls back to looked-up text,
 * the description to " -", and the icon is hidden. The icon is also hidden when showTeamFlag is
 * false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitAbilityItem : MonoBehaviour
{
    #region 変数.
    [SerializeField]
    private Text m_AbilityNameValue;

    [SerializeField]
    private Text m_AbilityDescValue;

    [SerializeField]
    private AlphaSplitImage m_AbilityIcon;
    #endregion

    public void SetData(AbilityButtonData _data)
    {
        MasterAbility.MasterAbilityData abilityData = (_data != null) ? MasterAbility.Get(_data.m_AbilityId.ToString()) : null;

        m_AbilityNameValue.text = (abilityData != null) ? abilityData.name : TextGetter.Get("Unit_Detail_No_Ability");
        m_AbilityDescValue.text = (abilityData != null) ? abilityData.description : " -";

        if (abilityData == null || abilityData.showTeamFlag == false)
        {
            m_AbilityIcon.gameObject.SetActive(false);
        }
        else
        {
            m_AbilityIcon.gameObject.SetActive(true);
            m_AbilityIcon.SetSprite(abilityData.iconName, false);
        }
    }
}
