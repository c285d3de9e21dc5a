/*
 * Drives a quest list made of course panels. Initialize stores three selection callbacks and
 * forwards everything else to the base DungeonDetailList. ListRenew hands those callbacks to each
 * course panel before running the base renewal. ListDestroy destroys the panels' GameObjects and
 * clears both lists.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityUI;

/// <summary>
/// ガチクエストのクエストリスト
/// クエストは常に全部パネルが生成されているタイプのリスト メインクエストみたいにスクロールなどはしない
/// </summary>
public class PromotionExamDetailList : DungeonDetailList
{
    //==============================================================

    private Func<BaseMapData, bool> m_IsSelectedCallback;

    private Action<BaseMapData> m_OnSelectCourse;

    private Action<BaseMapData> m_OnSelectConfirm;

    private List<PromotionExamSelectSortieListItem> m_PromotionExamCourseList = null;

    //==============================================================

    public void Initialize(AlphaSplitAtlas _atlas, uint _dungeonKind, List<BaseMapData> _list, DungeonDetailView _owner, TorokkoConst.eSelectMode _mode, Dictionary<uint, eMemberKind> _kindDict
        , Func<BaseMapData, bool> _isSelectedCallback, Action<BaseMapData> _onSelectCourse, Action<BaseMapData> _onSelectConfirm)
    {
        // The callbacks are stored before the base Initialize, so they are already set whenever
        // ListRenew passes them on to the panels.
        m_IsSelectedCallback = _isSelectedCallback;
        m_OnSelectCourse = _onSelectCourse;
        m_OnSelectConfirm = _onSelectConfirm;

        Initialize(_atlas, _dungeonKind, _list, _owner, _mode, _kindDict, false);
    }

    public override void ListRenew()
    {
        // The typed view of m_CourseList is built only on the first call and reused afterwards.
        // ListDestroy resets it to null so it is rebuilt for a new set of panels, which means the
        // cache assumes the panels do not change in between.
        if (m_PromotionExamCourseList == null)
        {
            m_PromotionExamCourseList = new List<PromotionExamSelectSortieListItem>();
            for(int i = 0; i < m_CourseList.Count; i++)
            {
                var item = m_CourseList[i] as PromotionExamSelectSortieListItem;
                m_PromotionExamCourseList.Add(item);
            }
        }

        for(int i = 0; i < m_PromotionExamCourseList.Count; i++)
        {
            m_PromotionExamCourseList[i].SetCallback( m_IsSelectedCallback, m_OnSelectCourse, m_OnSelectConfirm );
        }

        base.ListRenew();
    }

    /// <summary>
    /// 破棄時の動き リストは常にパネルは生成する実装になっていて空データでクリアする
    /// </summary>
    public void ListDestroy()
    {
        // After this both lists are null, and ListRenew reads m_CourseList.Count, so it can only
        // run again once m_CourseList has been filled anew.
        if( null == m_CourseList ){ return; }

        for( int i = 0; i < m_CourseList.Count; ++i )
        {
            GameObject.Destroy( m_CourseList[ i ].gameObject );
        }
        m_CourseList = null;
        m_PromotionExamCourseList = null;
    }

    //==============================================================
}
