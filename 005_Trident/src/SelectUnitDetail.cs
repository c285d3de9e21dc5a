/*
 * Shows a compact detail panel for one selected unit. Initialize looks up the unit's master data
 * and fills the icon, level text, type and attribute sprites and four command buttons. It also
 * sets an animation state when the panel goes from empty to filled or back. Update then grows or
 * shrinks the LayoutElement's minimum height each frame, fading the CanvasGroup with it, until the
 * height reaches a bound. UpdateSprite reuses the stored unit and atlas getter to reload only the
 * icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class SelectUnitDetail : MonoBehaviour
{
    [SerializeField] IconComponent m_IconComponent;
    [SerializeField] Text m_UnitLvTxt;
    [SerializeField] protected Image m_UnitType;
    [SerializeField] protected Image m_Element;

    [SerializeField] List<UnitCommandButtonMini>    m_CommandButtonMiniList;
    [SerializeField] protected UnityUIAtlas         m_SourceAtlas;
    [SerializeField] LayoutElement m_LayoutElement;
    [SerializeField] CanvasGroup m_CanvasGroup;

    /// <summary>
    /// Height bounds for the expand and collapse animation: the panel rests at 75 when shown and at
    /// 38 when hidden.
    /// </summary>
    private const float SET_MAX_HEIGHT = 75;
    private const float SET_MIN_HEIGHT = 38;
    /// <summary>
    /// This is a rate in height units per second, not a duration: at 370 per second, the 37-unit
    /// span between the bounds takes about 0.1 s.
    /// </summary>
    private const float ANIMATION_SPEED_SEC = 370;

    private enum eAnimation
    {
        Stop = 0,
        ShowAnimation,
        HideAnimation,
    }

    /// <summary>
    /// Unit currently shown; null means the panel is collapsed. Initialize compares the old and new
    /// value to choose show or hide.
    /// </summary>
    private UserUnitData                                    m_UnitData;
    private Func<string, UnityUI.AlphaSplitAtlas>           m_GetUnitAtlas;
    private eAnimation                                      m_AnimationState;
    private bool IsAnimation {
        get { return (m_AnimationState != eAnimation.Stop); }
    }

    void Update()
    {
        if (IsAnimation)
        {
            switch(m_AnimationState)
            {
                case eAnimation.ShowAnimation: // 表示アニメーション
                m_LayoutElement.minHeight += ANIMATION_SPEED_SEC * TimeManager.deltaTime;
                // Alpha follows the height: at a minHeight of 56.5 it is (56.5 - 38) / 75, about
                // 0.25.
                m_CanvasGroup.alpha = (m_LayoutElement.minHeight - SET_MIN_HEIGHT) / SET_MAX_HEIGHT;
                // A large deltaTime can step past the bound, so the height is clamped and the
                // state returns to Stop, after which Update does nothing.
                if (m_LayoutElement.minHeight >= SET_MAX_HEIGHT)
                {
                    m_LayoutElement.minHeight = SET_MAX_HEIGHT;
                    m_CanvasGroup.alpha = 1;
                    m_AnimationState = eAnimation.Stop;
                }
                break;

                case eAnimation.HideAnimation: // 非表示アニメーション
                m_LayoutElement.minHeight -= ANIMATION_SPEED_SEC * TimeManager.deltaTime;
                m_CanvasGroup.alpha = (m_LayoutElement.minHeight - SET_MIN_HEIGHT) / SET_MAX_HEIGHT;
                if (m_LayoutElement.minHeight <= SET_MIN_HEIGHT)
                {
                    m_LayoutElement.minHeight = SET_MIN_HEIGHT;
                    m_CanvasGroup.alpha = 0;
                    m_AnimationState = eAnimation.Stop;
                }
                break;

                default:
                break;
            }
        }
    }

    /// <summary>
    /// Only a change between null and non-null starts an animation; replacing one unit with another
    /// refreshes the contents without animating. A null unit leaves the old contents in place while
    /// the panel collapses.
    /// </summary>
    public void Initialize(UserUnitData _unitData, Func<string, UnityUI.AlphaSplitAtlas> _getUnitAtlas)
    {
        UserUnitData prevData = m_UnitData;
        m_UnitData = _unitData;
        m_GetUnitAtlas = _getUnitAtlas;

        if (_unitData == null) {
            if (prevData != null) {
                m_AnimationState = eAnimation.HideAnimation;
            }
            return;
        }
        if (prevData == null) {
            m_AnimationState = eAnimation.ShowAnimation;
        }

        // MasterData
        MasterUnit.MasterUnitData md = MasterUnit.Get(m_UnitData.unitId.ToString());

        // アイコン
        m_IconComponent.gameObject.SetActive(true);
        m_IconComponent.Initialize( md.iconName, md.atlasName, false, m_GetUnitAtlas);

        // レベル
        m_UnitLvTxt.text = string.Format(TextGetter.Get("Common_Lv_Format2"), m_UnitData.level);

        // ユニットの属性
        m_UnitType.gameObject.SetActive(true);
        // ToString("00") zero-pads the id, so paramType 3 selects the sprite "icon_type_03".
        m_UnitType.sprite = m_SourceAtlas.GetSprite(string.Format("icon_type_{0}", md.paramType.ToString("00")));

        // 属性
        m_Element.gameObject.SetActive(true);
        m_Element.sprite = m_SourceAtlas.GetSprite(string.Format("icon_attribute_{0}", md.attrKind.ToString("00")));

        // コマンド
        SetCommands(md);
    }

    /// <summary>
    /// Does nothing until Initialize has stored both a unit and an atlas getter; after
    /// Initialize(null) the unit is null and the call is skipped.
    /// </summary>
    public void UpdateSprite()
    {
        if (m_UnitData != null && m_GetUnitAtlas != null)
        {
            // MasterData
            MasterUnit.MasterUnitData md = MasterUnit.Get(m_UnitData.unitId.ToString());

            // アイコン
            m_IconComponent.Initialize( md.iconName, md.atlasName, false, m_GetUnitAtlas);
        }
    }

    /// <summary>
    /// 各技情報
    /// </summary>
    private void SetCommands(MasterUnit.MasterUnitData _md)
    {
        // Builds exactly four entries, slots 0 and 1 as normal commands and slots 2 and 3 flagged
        // special. The master data must therefore hold four command ids, and
        // m_CommandButtonMiniList needs at least four buttons for the loop below.
        List<UnitCommandButtonData> cList = new List<UnitCommandButtonData>();
        SetCommandsListData(_md, false, 0, ref cList);
        SetCommandsListData(_md, false, 1, ref cList);
        SetCommandsListData(_md, true, 2, ref cList);
        SetCommandsListData(_md, true, 3, ref cList);

        for (int i = 0, max = cList.Count; i < max; i++)
        {
            m_CommandButtonMiniList[i].SetData(i, cList[i], false);
        }
    }
    private void SetCommandsListData(MasterUnit.MasterUnitData _md, bool _isSpecial, UInt32 _index, ref List<UnitCommandButtonData> _cList)
    {
        UnitCommandButtonData data = new UnitCommandButtonData();
        _cList.Add(data);

        UInt32 cId = _md.commandIdList[(int)_index];
        bool special = false;
        // Only the slot equal to TorokkoConst.LAST_COMMAND_INDEX gets the lock flag, which stays
        // true while the unit's level is below TorokkoConst.UNLOCK_LAST_COMMAND_LEVEL.
        if(_index == TorokkoConst.LAST_COMMAND_INDEX)
        {
            special = m_UnitData.level < TorokkoConst.UNLOCK_LAST_COMMAND_LEVEL ? true : false;
        }
        byte rarity = _md.rarity;
        data.Initialize(cId, _isSpecial, special, rarity);
    }
}
