/*
 * Runs the limit-break panel for one owned unit. Initialize stores the unit and the callbacks,
 * then refreshes the panel. Refresh shows the unit's max level and enables the button only when
 * another idle copy of the same unit exists. The click sends the unit's and the material's user
 * unit ids to the server. On success the effect callback runs before the success callback; on
 * failure the panel refreshes and an API error alert opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニット詳細の限界突破パネル. 同じユニットをもう1体(レンタルでないもの)素材にする
/// </summary>
public class UnitDetailLimitBreak : UnitDetailViewParts
{
    [SerializeField] private Text m_MaxLevelText;
    [SerializeField] private Button m_LimitBreakButton;

    private UserUnitData m_UnitData;
    private Action m_OnSuccess;
    private Action<uint> m_OnEffect;

    public void Initialize(UserUnitData _unitData, Action _onSuccess, Action _onCancel, Action<uint> _onEffect)
    {
        m_UnitData = _unitData;
        m_OnSuccess = _onSuccess;
        m_ClickCancel = _onCancel;
        m_OnEffect = _onEffect;
        Refresh();
    }

    public void Refresh()
    {
        m_MaxLevelText.text = m_UnitData.maxLevel.ToString();
        // The button is enabled only while FindMaterial finds a copy. Every Refresh checks again,
        // so a copy that is used or loaned out meanwhile disables it.
        m_LimitBreakButton.interactable = FindMaterial() != null;
    }

    /// <summary>
    /// 素材: 同じユニットIDの別の所持ユニットでレンタルでないもの. 無ければnull
    /// </summary>
    private UserUnitData FindMaterial()
    {
        foreach (UserUnitData data in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
        {
            // The first match in the player's unit list is taken. The unit itself is excluded by
            // its user unit id, and any copy whose rental flag is not IDLE is skipped.
            if (data.unitId == m_UnitData.unitId && data.UserUnitId != m_UnitData.UserUnitId && data.rentalFlag == (int)eRentalFlag.IDLE)
            {
                return data;
            }
        }
        return null;
    }

    public void OnClickLimitBreak()
    {
        UserUnitData material = FindMaterial();
        if (material == null)
        {
            return;
        }
        TorokkoSound.PlaySubmitSe();
        // The button is disabled at once so the request can't be sent twice. The error path
        // enables it again through Refresh.
        m_LimitBreakButton.interactable = false;
        NetworkAPI_UnitLimitBreak api = new NetworkAPI_UnitLimitBreak();
        api.Run(m_UnitData.UserUnitId, material.UserUnitId,
            (NetworkAPI_Base _api) =>
            {
                if (m_OnEffect != null)
                {
                    // The material's unit id equals the target's, by FindMaterial's test.
                    m_OnEffect(material.unitId);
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
    /// 限界突破演出の終わり
    /// </summary>
    public void FinishEffect()
    {
        // Rereads the max level and searches again for a material once the effect ends.
        Refresh();
    }
}
