/*
 * Popup button whose label, enabled state, background and size come from a ButtonData. A click
 * passes this button back to the caller, so one handler can tell which button was pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitDetailPopupButton : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;

    [SerializeField]
    private AlphaSplitImage m_ButtonBg;

    [SerializeField]
    private RectTransform m_OffFrame;

    [SerializeField]
    private RectTransform m_OnFrame;

    [SerializeField]
    private LayoutElement m_LayoutElement;

    [SerializeField]
    private Button m_Btn;

    private Action<UnitDetailPopupButton> m_OnClick;

    /// <summary>
    /// Kinds of unit-detail popup action. None is 0 and the others follow in declaration order.
    /// </summary>
    public enum eUnitDetailButtonType
    {
        None = 0,

        /// <summary>
        /// さよなら.
        /// この英雄を残して3分以内に戦闘を開始しなければ、次ステージ以降は会えなくなる.
        /// </summary>
        Leave,

        /// <summary>
        /// 英雄を変える.
        /// 出撃時に選んでいない英雄を探索に連れていける.
        /// この英雄はパーティから抜けるので、リーダー英雄は連れていけない.
        /// </summary>
        UnitChange,

        /// <summary>
        /// パーティから外す.
        /// ロビーでの操作.
        /// </summary>
        TeamLeave,
    }

    public void SetData(
        ButtonData data,
        Action<UnitDetailPopupButton> onClick
        )
    {
        m_OnClick = onClick;
        m_Btn.interactable = data.enable;

        m_NameText.text = data.text;
        // A null or empty image name falls back to a default background sprite.
        m_ButtonBg.SetSprite(string.IsNullOrEmpty(data.imageName) ? "button_type_07_F0FF5C" : data.imageName, false);
        // The size is applied only when both sides are positive; for example, (200, 0) keeps the
        // prefab's size. Both frames and the layout element get the same size, so layout and
        // visuals agree.
        if (data.size.x > 0 && data.size.y > 0)
        {
            m_OffFrame.sizeDelta = data.size;
            m_OnFrame.sizeDelta  = data.size;
            m_LayoutElement.preferredWidth = data.size.x;
            m_LayoutElement.preferredHeight = data.size.y;
        }
    }

    public void OnClick()
    {
        if (m_OnClick != null)
        {
            m_OnClick(this);
        }
    }
}
