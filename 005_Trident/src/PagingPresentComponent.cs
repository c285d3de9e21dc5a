/*
 * Paging wrapper around PresentListComponent. Init hands the list component callbacks for arrow
 * visibility, page changes and page count, along with the unit level-up and finish callbacks, then
 * performs the first list update. ListUpdate asks the list component to show m_OpenPage.
 * ActiveChangeButton derives the page count from the list's unreceived count and shows the arrows
 * only when there is more than one page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PagingPresentComponent : BasePagingComponent {

    //プレゼントリスト
    [SerializeField]
    private PresentListComponent m_PresentListComponent;

    #region 公開メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Action<List<GetUnitData>,Action> _levelUp, Action _playerLevelUpFinishCallback) {
        // Callback order: arrow control, page change, page count, level-up playback, finish.
        m_PresentListComponent.Initialize(ActiveChangeButton, ChangeOpenPage, UpdatePages, _levelUp, _playerLevelUpFinishCallback);
        //リスト更新
        ListUpdate();
    }

    /// <summary>
    /// リスト更新
    /// </summary>
    public override void ListUpdate() {

        int startIndex = m_CenterIndex;

        int[] viewable = new int[m_ScrollItemList.Count];
        // 中央のインデックス(整数除算で切り捨て)
        int middle = Mathf.FloorToInt(m_ScrollItemList.Count / 2);

        //中央は現在のページ番号
        viewable[middle] = m_CenterIndex;

        //中央から右の配列を採番
        startIndex = m_CenterIndex;
        for (int i = middle + 1; i < viewable.Length; i++) {
            //採番
            if (startIndex + 1 >= m_ScrollItemList.Count) {
                startIndex = 0;
            }
            else {
                startIndex += 1;
            }
            viewable[i] = startIndex;
        }

        //中央から左の配列を採番
        startIndex = m_CenterIndex;
        for (int i = middle - 1; i >= 0; i--) {
            //採番
            if (startIndex - 1 < 0) {
                startIndex = (m_ScrollItemList.Count - 1);
            }
            else {
                startIndex -= 1;
            }
            viewable[i] = startIndex;
        }

        //更新イン
        m_PresentListComponent.UpdatePresentList(m_OpenPage);
    }

    #endregion

    /// <summary>
    /// ページ数受け渡し
    /// </summary>
    private void UpdatePages(int _page) {
        // The list component reports its page count through this callback.
        m_Pages = _page;
    }

    /// <summary>
    /// 矢印の表示制御
    /// </summary>
    private void ActiveChangeButton() {
        int notreceivedCount = m_PresentListComponent.m_NotreceivedCount;
        // Rounded up, e.g. 11 unreceived with 5 per page gives ceil(2.2) = 3 pages and shows the
        // arrows, while 5 gives 1 page and hides them.
        m_Pages = Mathf.CeilToInt((float)m_PresentListComponent.m_NotreceivedCount / m_DisPlayItemCount);
        if (m_Pages <= 1) {
            // ページが1以下の場合は矢印を表示しない
            if (m_LeftButton.activeSelf || m_RightButton.activeSelf)
            {
                m_LeftButton.SetActive(false);
                m_RightButton.SetActive(false);
            }
        }
        else {
            // The arrows are toggled only when at least one of them is in the wrong state.
            if (!m_LeftButton.activeSelf || !m_RightButton.activeSelf) {
                m_LeftButton.SetActive(true);
                m_RightButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 現在のページを変更
    /// </summary>
    private void ChangeOpenPage(int _page) {
        m_OpenPage = _page;
        m_Pages = _page;
    }
}
