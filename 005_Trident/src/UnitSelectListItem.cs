using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One unit cell. m_ClickCount starts at 1 for a unit already chosen for this screen and at 0
/// otherwise.
/// </summary>
public class UnitSelectListItem : BaseUnitListItem
{
    // アイコンのステータス
    public enum eIconStatus
    {
        None = 0,       // なし
        Active,         // 出撃中
        Selected,       //選択済み
    }

    [Header("----- 個別設定 -----------------")]
    [SerializeField] GameObject m_Cursor;
    [SerializeField] GameObject m_DisableObj;
    [SerializeField] Text m_DisableText;        // テキストコンポーネント

    private int m_ClickCount;                // 0 -> 選択してない :: 1 -> 選択した

    private Action<int, ulong> m_CallbackSelect;
    private Action<UserUnitData> m_CallbackDetail;

    /// <summary>
    /// Obj毎にInitializeを行う
    /// </summary>
    public void Initialize(int _index, UserUnitData _data, Action<int, ulong> _select, Func<ulong, int> _check, Action<UserUnitData> _detail, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas)
    {
        //親クラス呼び出し
        base.Initialize(_index, _data, _getAtlas);

        m_CallbackSelect = _select;
        m_CallbackDetail = _detail;

        // The check returns an eIconStatus value as an int for this unit's id.
        int _status = _check(m_UserUnitData.UserUnitId);

        // Selected means chosen on this screen and shows the cursor. Active means already used
        // elsewhere and shows the disable cover instead.
        m_ClickCount = _status == (int)eIconStatus.Selected ? 1 : 0;

        m_Cursor.SetActive(m_ClickCount > 0);

        bool _disable = _status == (int)eIconStatus.Active ? true : false;
        string _disable_text = TextGetter.Get("Quest_Unit_Select_Active");

        if (_disable)
        {
            m_DisableObj.SetActive(true);
            m_DisableText.text = _disable_text;
        }
        else
        {
            m_DisableObj.SetActive(false);
        }

    }

    /// <summary>
    /// ユニットのアイコンの初期化
    /// </summary>
    /// <param name="_getAtlas"></param>
    public override void SetUnitIcon(Func<string, UnityUI.AlphaSplitAtlas> _getAtlas)
    {
        m_UnitIcon.InitUnitIcon_Type_ClickAndPress(m_MstData.iconName, m_MstData.atlasName, _getAtlas, CallbackClickIcon, CallbackPressIcon);
    }

    /// <summary>
    /// ユニットアイコンのクリックイベント
    /// </summary>
    public virtual void CallbackClickIcon()
    {
        // The count toggles between 0 and 1, so the id is passed only while selected. The parent
        // decides what a click means from the count.
        m_ClickCount = m_ClickCount > 0 ? 0 : 1;

        // 親コンポーネントへアイコンイベント発生の通知
        m_CallbackSelect(m_ClickCount, m_ClickCount > 0 ? m_UserUnitData.UserUnitId : 0);
    }

    /// <summary>
    /// ユニットアイコンの長押しイベント
    /// </summary>
    public virtual void CallbackPressIcon()
    {
        // The detail callback is optional; UnitSelectListComponent passes null, so a long press
        // does nothing there.
        if (m_CallbackDetail != null)
        {
            m_CallbackDetail(m_UserUnitData);
        }
    }


}
