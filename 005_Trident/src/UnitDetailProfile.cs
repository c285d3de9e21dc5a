/*
 * Adds a block to the base profile that can be shown or hidden and that displays stat gains as
 * "+n" texts. It is filled with HP, attack and defense deltas such as those
 * UnitDetailPowerUp.SetDispCallback computes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニット詳細の左側のプロフィール. 強化画面ではステータスの上昇分も出す
/// </summary>
public class UnitDetailProfile : UnitDetailProfileBase
{
    [SerializeField] private GameObject m_AddStatusRoot;
    [SerializeField] private Text m_AddHpText;
    [SerializeField] private Text m_AddAtkText;
    [SerializeField] private Text m_AddDefText;

    /// <summary>
    /// 上昇分の表示を出すか
    /// </summary>
    public void SetActiveAddStatus(bool _isActive)
    {
        m_AddStatusRoot.SetActive(_isActive);
    }

    /// <summary>
    /// 上昇分を表示する(強化画面から呼ばれる)
    /// </summary>
    public void SetAddStatus(int _addHp, int _addAtk, int _addDef)
    {
        m_AddHpText.text = "+" + _addHp;
        m_AddAtkText.text = "+" + _addAtk;
        m_AddDefText.text = "+" + _addDef;
    }
}
