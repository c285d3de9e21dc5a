/*
 * Fills a small ability slot from master ability data. The name label falls back to the text
 * looked up under "Unit_Detail_No_Ability" when the data is null, and the icon is shown only when
 * data exists and its showTeamFlag is set. AbilityButtonData holds an ability id that can be set
 * only through Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class AbilityButtonData
{
    public uint m_AbilityId { get; private set; }


    public void Initialize(uint _ability)
    {
        m_AbilityId = _ability;
    }
}

public class AbilityButtonMini : MonoBehaviour
{
    [SerializeField]
    private AlphaSplitImage m_AbilityIcon;

    [SerializeField]
    private Text m_AbilityName;

    private int m_Index;

    void Start()
    {
    }

    void Update()
    {
    }

    private void Destroy()
    {
    }

    public void SetData(int _index, MasterAbility.MasterAbilityData _mstData)
    {
        m_AbilityName.text = _mstData != null ? _mstData.name : TextGetter.Get("Unit_Detail_No_Ability");

        if (_mstData == null || _mstData.showTeamFlag == false)
        {
            m_AbilityIcon.gameObject.SetActive(false);
        }
        else
        {
            m_AbilityIcon.gameObject.SetActive(true);
            m_AbilityIcon.SetSprite(_mstData.iconName, false);
        }
    }
}
