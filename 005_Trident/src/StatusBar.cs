/*
 * Sets a UI bar's width in proportion to a stat value against a fixed maximum for each type, and
 * writes the number into a text field. SetValue looks up the maximum for m_Type, so the type must
 * be one of the five table keys; None is missing and throws KeyNotFoundException. An optional
 * extra bar draws a second value on the same scale. SetValueFree and SetValueTextDirect set the
 * width and the text separately, without the table.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class StatusBar : MonoBehaviour {
    /// <summary>
    /// For example, Attack 325 with m_MaxWidth 200 gives 325 / 650 * 200 = 100.
    /// </summary>
    protected static readonly Dictionary<eStatusBarType, int> READONLY_MAX_STATUS_DICT = new Dictionary<eStatusBarType, int>()
    {
        { eStatusBarType.HP    , 1000 },
        { eStatusBarType.Attack, 650 },
        { eStatusBarType.Defence, 465 },
        { eStatusBarType.Team2HP, 2000 },
        { eStatusBarType.Team4HP, 4000 }
    };

    public enum eStatusBarType
    {
        HP,
        Attack,
        Defence,
        Team2HP,
        Team4HP,
        None,
        /// <summary>
        /// The aliases share values with Team2HP and Team4HP, so they use the same table entries.
        /// </summary>
        TeamHp = Team2HP,
        MultiTeamHp = Team4HP,
    }

    [Header("----- StatusBar -----------------")]
    [SerializeField]
    protected float m_MaxWidth = 0f;
    [SerializeField]
    protected eStatusBarType m_Type = eStatusBarType.None;
    [SerializeField]
    protected Image m_StatusBar = null;
    [SerializeField]
    protected Image m_ExtraStatusBar = null;
    [SerializeField]
    protected Text m_ValueText = null;

    // Use this for initialization
    void Start () {

    }

    // ステータスをセット
    public void SetValue(ushort _comValue, ushort _extValue = 0) {

        int maxValue = READONLY_MAX_STATUS_DICT[m_Type];
        // For example, HP 1500 against 1000 computes 1.5 times the width, which is then clamped to
        // m_MaxWidth.
        float per = _comValue / (float)maxValue * m_MaxWidth;
        m_StatusBar.rectTransform.SetWidth(per > m_MaxWidth ? m_MaxWidth : per);

        if (m_ExtraStatusBar != null) {
            if(_extValue > 0) {
                m_ExtraStatusBar.enabled = true;
                float extPer = _extValue / (float)maxValue * m_MaxWidth;
                m_ExtraStatusBar.rectTransform.SetWidth(extPer > m_MaxWidth ? m_MaxWidth : extPer);
            }
            else {
                m_ExtraStatusBar.enabled = false;
            }
        }

        // The text shows the extra value when it is non-zero, otherwise the base value.
        m_ValueText.text = _extValue != 0 ? _extValue.ToString() : _comValue.ToString();
    }

    /// <summary>タイプを変更する</summary>
    /// <param name="type">ステータスバーのタイプ</param>
    public void SetStatusBarType(eStatusBarType type) {
        m_Type = type;
    }

    // ステータスバーの表示のみをセット
    public void SetValueFree(float _cur, float _max)
    {
        // A plain ratio of the two arguments, independent of m_Type; the result is clamped the
        // same way.
        float per = _cur / _max * m_MaxWidth;
        m_StatusBar.rectTransform.SetWidth(per > m_MaxWidth ? m_MaxWidth : per);
    }

    // テクトを直接打ち込むために用意
    public void SetValueTextDirect(string _value)
    {
        m_ValueText.text = _value;
    }
}
