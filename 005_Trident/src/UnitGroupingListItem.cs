/*
 * Extends the unit cell with a selection-order badge, select and release buttons, and a marker for
 * units that may not be chosen. Initialize runs the base setup and then asks the list's callbacks
 * for the unit's selection index and active state. A selected unit shows its number badge and is
 * greyed; an unselected unit is coloured by the limit check. SetCursor then chooses which button
 * to show. A click forwards the index and id to the select callback.
 */
using UnityEngine;
using System;

using UnityUI;
using UnityEngine.UI;

public class UnitGroupingListItem : UnitListItem
{
    [Header("----- UnitGroupingListItem -----------------")]
    [SerializeField]
    private Image m_NumImage;

    [SerializeField]
    private Image m_SelectBtn;
    [SerializeField]
    private Image m_ReleaseBtn;

    [SerializeField]
    private Animator m_SelectBtnAnim;

    [SerializeField]
    private GameObject m_DoNotLimitedIcon;

    Action<int, ulong> m_CallbackSelect;
    Func<uint, bool> m_IsLimitedSelect;

    /// <summary>
    /// A positive value is the unit's place in the selection, and 0 or less means not selected.
    /// </summary>
    int m_SelectIndex;

    #region - REFRESH -
    
    public override void InitializeDesable()
    {
        base.InitializeDesable();

        if (m_NumImage != null)
        {
            m_NumImage.gameObject.SetActive(false);
        }
    }

    public void Initialize(int _index, UserUnitData _data, Action<int, ulong> _select, Func<ulong, int> _indexCheck, Func<ulong, bool> _activeCheck, Func<string, AlphaSplitAtlas> _getAtlas, Func<bool> _isMaxSelected, Func<uint, bool> _isLimitedSelect)
    {
        // 基底スプライト呼び出し
        base.Initialize(_index, _data, _getAtlas);

        m_CallbackSelect = _select;

        m_IsLimitedSelect = _isLimitedSelect;

        // The callbacks are asked on every Initialize, because rows are reused for different units
        // as the list scrolls.
        m_SelectIndex = _indexCheck.Invoke(m_UserUnitData.UserUnitId);

        m_IsActive = _activeCheck.Invoke(m_UserUnitData.UserUnitId);

        if (m_SelectIndex > 0)
        {
            // The badge name is "select_0" followed by the index, so index 2 gives "select_02".
            Sprite _selectSprite = m_SourceAtlas.GetSprite(string.Format("select_0{0}", m_SelectIndex));

            m_NumImage.sprite = _selectSprite;

            SetIconDisableColor();
        }
        else if (m_IsLimitedSelect != null && m_IsLimitedSelect(_data.unitId))
        {
            SetLimitedDefault();
        }
        else
        {
            SetLimitedDisable();
        }

        m_NumImage.gameObject.SetActive(m_SelectIndex > 0);

        SetCursor(m_IsActive);
    }

    public override void CallbackClickIcon()
    {
        // Read before the callback runs, so the animation depends on the state before the click.
        bool _before = m_IsActive;

        m_CallbackSelect(m_SelectIndex, m_UserUnitData.UserUnitId);

        if (!_before)
        {
            m_SelectBtnAnim.SetTrigger("ScaleUpAnimStart");
        }
    }
    #endregion

    #region - DISPLAY -

    /// <summary>
    /// This hides the marker, which is why SetLimitedDisable shows it again only after calling
    /// this.
    /// </summary>
    protected override void SetIconDisableColor()
    {
        base.SetIconDisableColor();

        if (m_ReleaseBtn != null)
        {
            m_SelectBtn.color = COLOR_DISABLE;
        }

        if (m_DoNotLimitedIcon != null)
        {
            m_DoNotLimitedIcon.SetActive(false);
        }
    }

    protected override void SetIconDefaultColor()
    {
        base.SetIconDefaultColor();

        if (m_ReleaseBtn != null)
        {
            m_SelectBtn.color = COLOR_DEFAULT;
        }

        if (m_DoNotLimitedIcon != null)
        {
            m_DoNotLimitedIcon.SetActive(false);
        }
    }

    /// <summary>
    /// The order matters: SetIconDisableColor hides m_DoNotLimitedIcon, so the icon is shown
    /// afterwards.
    /// </summary>
    protected void SetLimitedDisable()
    {
        SetIconDisableColor();

        if (m_DoNotLimitedIcon != null)
        {
            m_DoNotLimitedIcon.SetActive(true);
        }
    }

    protected void SetLimitedDefault()
    {
        SetIconDefaultColor();

        if (m_DoNotLimitedIcon != null)
        {
            m_DoNotLimitedIcon.SetActive(false);
        }
    }

    /// <summary>
    /// When enabled, a selected unit shows only the release button, a unit the limit check rejects
    /// shows neither button, and any other unit shows only the select button. When disabled, both
    /// buttons are hidden.
    /// </summary>
    protected override void SetCursor(bool _isEnable)
    {
        base.SetCursor(_isEnable);

        if (_isEnable)
        {
            if (m_SelectIndex > 0)
            {
                if (!m_ReleaseBtn.gameObject.activeSelf)
                {
                    m_ReleaseBtn.gameObject.SetActive(true);
                }

                m_SelectBtn.gameObject.SetActive(false);
            }
            else if (m_IsLimitedSelect != null && !m_IsLimitedSelect(m_UserUnitData.unitId))
            {
                m_SelectBtn.gameObject.SetActive(false);
                m_ReleaseBtn.gameObject.SetActive(false);
            }
            else
            {
                if (!m_SelectBtn.gameObject.activeSelf)
                {
                    m_SelectBtn.gameObject.SetActive(true);
                }

                m_ReleaseBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            m_SelectBtn.gameObject.SetActive(false);
            m_ReleaseBtn.gameObject.SetActive(false);
        }    
    }
    #endregion
}
