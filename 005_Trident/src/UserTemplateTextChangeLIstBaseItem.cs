/*
 * One ListView row of template text cells: cells with an entry in the slice are shown and
 * initialized, and extra cells are hidden. Each cell's index is row times cell count plus
 * position, which is the text's index in the full list. With one-cell rows, row 4 gives index 4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//****************************************************************
/* < 制作内容 >
 *  定型文のベースクラス
*/
//****************************************************************
public class UserTemplateTextChangeLIstBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField] private List<UserTemplateTextChangeListItem> m_CellList;   // リストのセルリスト

    private int m_Index;
    /// <summary>
    /// リストの初期化
    /// </summary>

    public void Initialize(int _index, List<string> _list, System.Action<int> _select, System.Func<int, int> _check)
    {
        m_Index = _index;

        for (int i = 0; i < this.m_CellList.Count; i++)
        {
            if (i < _list.Count)
            {
                this.m_CellList[i].gameObject.SetActive(true);
                this.m_CellList[i].Initialize(this.m_Index * this.m_CellList.Count + i, _list[i], _select, _check);
            }
            else
            {
                // リストから部品が足りないのでディスプレイを下げる
                this.m_CellList[i].gameObject.SetActive(false);
            }
        }
    }
}
