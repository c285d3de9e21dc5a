/*
 * One template text cell: it shows its text and shows its cursor when the owner's check reports
 * Selected for its list index. A click toggles the cursor and reports the index, or -1 once
 * deselected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//****************************************************************
/* < 制作内容 >
 *  定型文用　アイコンの制作
*/
//****************************************************************
public class UserTemplateTextChangeListItem : MonoBehaviour
{
    // アイコンのステータス
    public enum eIconStatus
    {
        None = 0,       // なし
        Selected,       // 選択済み
    }

    [SerializeField]　GameObject m_Cursor;

    [SerializeField] Text m_TemplateText;

    private int m_index;
    private bool m_IsActive;
    private System.Action<int> m_CallbackSelect;

    /// <summary>
    /// アイコンのセットアップ
    /// </summary>
    public void Initialize(int _index, string _text, System.Action<int> _select, System.Func<int, int> _check)
    {
        // テキスト
        m_TemplateText.text = _text;
        m_CallbackSelect = _select;
        m_index = _index;
        int _status = _check(m_index);
        

        m_IsActive = _status == (int)eIconStatus.Selected ? true : false;

        m_Cursor.SetActive(m_IsActive);
    }

    public void CallbackClickIcon()
    {
        this.m_IsActive = this.m_IsActive ? false : true;
        this.m_Cursor.SetActive(this.m_IsActive);
        // The index comes from the row item, so it addresses the whole text list, not just the
        // row.
        this.m_CallbackSelect(this.m_IsActive ? m_index : -1);
    }
}
