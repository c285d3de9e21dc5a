/*
 * Shows a unit's current and next level and sends a one-level upgrade request. Initialize stores
 * the unit data and callbacks, then fills the texts. OnClickPowerUp disables the button and calls
 * NetworkAPI_UnitLevelUp with level+1. On success it reports the old level and the current data
 * level to the effect callback, then calls the success callback. On failure, Refresh restores the
 * button and an error alert is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニット詳細の強化パネル. 1つ上のレベルへ上げる
/// </summary>
public class UnitDetailPowerUp : UnitDetailViewParts
{
    [SerializeField] private Text m_LevelText;
    [SerializeField] private Text m_NextLevelText;
    [SerializeField] private Button m_PowerUpButton;

    private UserUnitData m_UnitData;
    private Action m_OnSuccess;
    private Action<int, int> m_OnEffect;

    public void Initialize(UserUnitData _unitData, Action _onSuccess, Action _onCancel, Action<int, int> _onEffect)
    {
        m_UnitData = _unitData;
        m_OnSuccess = _onSuccess;
        m_ClickCancel = _onCancel;
        m_OnEffect = _onEffect;
        Refresh();
    }

    /// <summary>
    /// 表示を今のユニットデータに合わせる. 最大レベルなら強化できない
    /// </summary>
    public void Refresh()
    {
        m_LevelText.text = m_UnitData.level.ToString();
        m_NextLevelText.text = (m_UnitData.level + 1).ToString();
        // At maxLevel the next-level text still shows level+1, but the button is disabled.
        m_PowerUpButton.interactable = m_UnitData.level < m_UnitData.maxLevel;
    }

    /// <summary>
    /// 次のレベルでのステータスの上昇分をdispへ渡す
    /// </summary>
    public void SetDispCallback(Action<int, int, int> _disp)
    {
        MasterUnit.MasterUnitData md = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(m_UnitData.unitId.ToString());
        ushort next = (ushort)(m_UnitData.level + 1);
        // Each gain compares the master formula at level+1 with the stored stat. If hp is 120 now
        // and 135 at the next level, 15 is passed.
        _disp(md.CalculateHP(next) - m_UnitData.hp, md.CalculateAttack(next) - m_UnitData.str, md.CalculateDefense(next) - m_UnitData.def);
    }

    public void OnClickPowerUp()
    {
        TorokkoSound.PlaySubmitSe();
        // Disabled before the request so a second tap cannot send another level-up. Only Refresh
        // re-enables it, on failure or when the effect finishes.
        m_PowerUpButton.interactable = false;
        // beforeLv is fixed here. The second effect argument is read from m_UnitData only when the
        // response arrives.
        int beforeLv = m_UnitData.level;
        NetworkAPI_UnitLevelUp api = new NetworkAPI_UnitLevelUp();
        api.Run(m_UnitData.UserUnitId, (uint)(beforeLv + 1),
            (NetworkAPI_Base _api) =>
            {
                if (m_OnEffect != null)
                {
                    m_OnEffect(beforeLv, m_UnitData.level);
                }
                if (m_OnSuccess != null)
                {
                    m_OnSuccess();
                }
            },
            (NetworkAPI_Base _api) =>
            {
                Refresh();
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(_api, (AlertDialog alert, AlertDialog.eButton which) => { alert.Dismiss(); }, null);
            });
    }

    /// <summary>
    /// 強化演出の終わり
    /// </summary>
    public void FinishEffect()
    {
        Refresh();
    }
}
