/*
 * Fills one help entry cell with its subtitle and an icon that depends on the row width, and on
 * tap returns the entry index given at setup through the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HelpRightListItem : MonoBehaviour {
    // Image警告対策:isRaycastTargetをfalse

    [SerializeField]
    Text m_Title;
    [SerializeField]
    Image m_Icon;
    [SerializeField]
    Sprite m_Sprite1;
    [SerializeField]
    Sprite m_Sprite2;

    private MasterHelpContents.MasterHelpContentsData m_MasterHelpContentsData;

    //コールバック
    Action<int> m_Callback;

    /// <summary>
    /// Index supplied by the caller; OnClickItem sends it back unchanged.
    /// </summary>
    int m_Index;
    /// <summary>
    /// 初期化
    /// </summary>
	public void Initialize(int _index, MasterHelpContents.MasterHelpContentsData _data, Action<int> _callback, int _maxcell = 2) {

        //m_Index
        m_Index = _index;

        m_MasterHelpContentsData = _data;

        //テキスト
        m_Title.text = m_MasterHelpContentsData.subTitle;
        //コールバック
        m_Callback = _callback;

        // A one-cell layout uses m_Sprite1, and any other cell count uses m_Sprite2.
        if (_maxcell == 1)
        {
            m_Icon.sprite = m_Sprite1;
        }
        else {
            m_Icon.sprite = m_Sprite2;
        }
    }



    /// <summary>
    ///タスプしたら呼び出す
    /// </summary>
    public void OnClickItem() {
        // Relies on Initialize having stored the callback and index.
        m_Callback(m_Index);
    }

}
