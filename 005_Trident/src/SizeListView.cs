/*
 * Implements a recycling list view whose items may differ in length along the scroll axis. For
 * each data index it records an ItemData with front and back offsets, appended in index order the
 * first time that index is positioned, each item starting one spacing after the previous one's
 * back; these offsets drive item placement, content size and scroll thresholds. Warmup runs
 * indices through pooled items to measure them and then sizes the content. OnUpdate rotates a pool
 * of mPrefabItemCount items as the content scrolls, placing each at its index's offset and having
 * the controller refill it. Refresh rebuilds every offset for a new count, and AddList measures
 * only the added indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可変サイズのリストビュー
/// </summary>
public class SizeListView : ListView
{
    protected class ItemData
    {
        /// <summary>
        /// Pool item currently bound to this index, or null after Release. Vertical offsets are
        /// negative and grow downward; horizontal ones are positive.
        /// </summary>
        public RectTransform item { get; set; }// 実態

        public float front { get; set; }// 開始位置

        public float back { get; set; }// 終了位置
    }

    /// <summary>
    /// Gap between one item's back and the next item's front.
    /// </summary>
    [SerializeField]
    private float m_Spacing = 0;

    /// <summary>
    /// Count before the latest Refresh; PartRefresh shifts the top index by the difference from the
    /// new count.
    /// </summary>
    private int mPrevListCount = 0;
    /// <summary>
    /// Content position that Cleanup saves when the scroll isn't reset; PartRefresh puts it back.
    /// </summary>
    private Vector2 m_PrevPos;

    // 生成に使用した要素数
    protected int m_WarmupItemCount;

    // 最終要素番号
    protected int m_LastItemNo = -1;

    // 最初の要素番号
    protected int m_FirstItemNo = -1;

    // Refreshフラグ
    bool m_RefreshFlag = false;

    // データリスト
    protected List<ItemData> m_ItemDataList = new List<ItemData>();

    // Closure Actions
    protected Func<Vector2, Vector2, bool> m_CheckEnableDrag;
    /// <summary>
    /// Content height for vertical lists, or content width plus mOffset for horizontal ones; Warmup
    /// treats it as the span to fill before recycling.
    /// </summary>
    protected Func<float> m_GetScrollRectSize;
    /// <summary>
    /// Turns front and back into a positive length on the scroll axis; vertically, front -100 and
    /// back -160 give (0, 60), and horizontally the result is (back - front, 0).
    /// </summary>
    protected Func<float, float, Vector2> m_ItemDeltaSize;

    public float spacing { get { return m_Spacing; } }

    protected override void OnUpdate()
    {
        if (!mIsListCreated)
        {
            return;
        }

        // A loop rather than a single check, so a fast scroll that passes several items in one
        // frame catches up within that frame.
        while (m_MustIncrementTopDataIndexFunc())
        {
            // 先頭の行を一番端に持っていく
            var top = mListItemList[0];
            mListItemList.RemoveAt(0);
            mListItemList.Add(top);

            // ビューの一番下のindex
            var index = mCurrentTopDataIndex + mPrefabItemCount;

            // Indices past the data leave the item where it was; the branch below hides it.
            m_SetListItemPosition(top, index);

            // The length fed here belongs to the top item leaving the view, so
            // mCurrentTopDataIndex is checked rather than index; outside the data the whole scroll
            // rect size is used.
            if (mCurrentTopDataIndex < 0 || mListItemCount <= mCurrentTopDataIndex)
            {
                // データ位置が無効な要素
                m_UpdatePrevPosition(mScroll.GetRectTransform().rect.size);
            }
            else
            {
                m_UpdatePrevPosition(m_ItemDeltaSize(m_ItemDataList[mCurrentTopDataIndex].front, m_ItemDataList[mCurrentTopDataIndex].back));
            }

            if (index < 0 || mListItemCount <= index)
            {
                top.gameObject.SetActive(false);
            }
            else
            {
                // アイテム更新
                top.gameObject.SetActive(true);
                var listener = top.GetComponent<IListItem>();
                mListController.OnInitItem(listener);
                mListController.OnUpdateItem(index, listener);
            }

            // Incremented only after its length has been used above.
            mCurrentTopDataIndex++;
        }

        // Scrolling back: the last pooled item moves to the front, the top index steps down first,
        // and that item is bound to the new top.
        while (m_MustDecrementTopDataIndexFunc())
        {
            // 最終行を先頭にもっていく
            RectTransform bottom = mListItemList[mListItemList.Count - 1];
            mListItemList.RemoveAt(mListItemList.Count - 1);
            mListItemList.Insert(0, bottom);

            mCurrentTopDataIndex--;
            m_SetListItemPosition(bottom, mCurrentTopDataIndex);

            var index = mCurrentTopDataIndex;
            if (index < 0 || mListItemCount <= index)
            {
                bottom.gameObject.SetActive(false);
                // Negative lengths undo what the forward branch added for the same index.
                m_UpdatePrevPosition(-mScroll.GetRectTransform().rect.size);
            }
            else
            {
                m_UpdatePrevPosition(-m_ItemDeltaSize(m_ItemDataList[index].front, m_ItemDataList[index].back));
                // アイテム更新
                bottom.gameObject.SetActive(true);
                var listener = bottom.GetComponent<IListItem>();
                mListController.OnInitItem(listener);
                mListController.OnUpdateItem(index, listener);
            }
        }
    }

    // 準備処理（bufferの生成や計算）
    protected override void OnPreInitialize()
    {
        base.OnPreInitialize();
        // Drops the previous offsets and bindings before initialization measures again.
        Cleanup();// Cleanup
    }

    // ListView座標や要素の初期化
    protected override System.Collections.IEnumerator InitializeInternal(bool _isFitsNotReset)
    {
        // The direction closures must exist before Warmup and Create use them.
        InitializeDirectActions(_isFitsNotReset);

        // Matching the current count means a later PartRefresh sees only the change made after
        // this point.
        mPrevListCount = mListItemCount;
        bool scrollEnable = mScroll.enabled;
        mScroll.enabled = false;

        // Instantiating one pool item per frame spreads the cost of creation over frames.
        while (mListItemList.Count < mPrefabItemCount)
        {
            var item = UnityEngine.Object.Instantiate<RectTransform>(m_PrefabListItem);
            item.SetParent(mContent, false);
            mListItemList.Add(item);
            ExecuteCreatedItemEvent(item);
            yield return null;
        }

        // Warm Up
        Warmup(true);

        // Create binds slot 0 to each index in turn and moves it to the end; when the pool holds
        // exactly mPrefabItemCount items, slot order matches index order again after the loop.
        for (int i = 0; i < mPrefabItemCount; i++)
        {
            Create(i, false);
        }

        mPrevPosition = 0.0f;
        mCurrentTopDataIndex = 0;

        // Scroll position init
        m_ResetContentPositionAction();
        for (int i = 0; i < mCurrentTopDataIndex; i++)
        {
            m_UpdatePrevPosition(m_ItemDeltaSize(m_ItemDataList[i].front, m_ItemDataList[i].back));
        }

        mScroll.enabled = scrollEnable;
        FinishInitialize();
    }

    // listViewのリスト内容が更新された時に呼ぶ
    public override void Refresh(int listItemCount, bool isScrollReset = true)
    {
        // Tells PartRefresh to restore the saved content position when the scroll isn't reset;
        // cleared once the refresh ends.
        m_RefreshFlag = true;

        OnInitializedListDelegate del = null;
        // The handler removes itself before refreshing, so a queued refresh runs once.
        del = (listView) =>
        {
            listView.OnInitialized -= del;
            listView.Refresh(listItemCount, isScrollReset);
        };

        // Before the list exists the refresh is queued on OnInitialized; the queued call passes
        // the requested listItemCount.
        if (!mIsListCreated)
        {
            this.OnInitialized += del;
            return;
        }

        this.OnInitialized -= del;
        StopScroll();
        // Cleanup runs before the counts change; it also saves the position when isScrollReset is
        // false.
        Cleanup(isScrollReset);
        mPrevListCount = mListItemCount;
        mListItemCount = listItemCount;

        // Warmup(true) re-measures every index from 0 under the new count.
        Warmup(true);// Warm Up

        PartRefresh(listItemCount, isScrollReset);
        m_RefreshFlag = false;
        m_PrevPos = Vector2.zero;
    }

    // ListView Only Refresh
    public void PartRefresh(int listItemCount, bool isScrollReset)
    {
        if (mCurrentTopDataIndex < 0)
        {// NOTE: カーソルを上に持ってって追加した場合
            mCurrentTopDataIndex = 0;
        }

        // 追加分の要素数を取得
        var list_index = listItemCount - mPrevListCount;
        // 追加前の座標から追加した分の座標を足す
        mCurrentTopDataIndex += list_index;

        mPrevPosition = 0f;

        // Rebuilds mPrevPosition from the lengths of all items above the top. For example, with a
        // list grown from 10 to 13 and a top index of 4, the top becomes 7 and items 0 to 6 are
        // summed.
        for (int i = 0; i < mCurrentTopDataIndex; i++)
        {
            m_UpdatePrevPosition(m_ItemDeltaSize(m_ItemDataList[i].front, m_ItemDataList[i].back));
        }

        // A reset returns to index 0 and the start of the content, discarding the shifted top
        // index.
        if (isScrollReset)
        {
            mCurrentTopDataIndex = 0;
            mPrevPosition = 0.0f;
            m_ResetContentPositionAction();
        }
        else if (m_RefreshFlag)
        {
            //1frame前の位置に戻す
            mContent.anchoredPosition = m_PrevPos;
        }

        for (int i = 0; i < mPrefabItemCount; i++)
        {
            Create(i, false);
        }

        // Repositions the whole pool relative to the top index, hiding items whose index lies
        // outside the data.
        for (int i = 0; i < mListItemList.Count; i++)
        {
            var index = mCurrentTopDataIndex + i;

            RectTransform listItem = mListItemList[i];
            m_SetListItemPosition(listItem, index);

            if (index < 0 || mListItemCount <= index)
            {
                listItem.gameObject.SetActive(false);
            }
            else
            {
                listItem.gameObject.SetActive(true);
                var listener = listItem.GetComponent<IListItem>();
                mListController.OnInitItem(listener);
                mListController.OnUpdateItem(index, listener);
            }

        }

        //warmupに使用したアイテムを非表示にする
        m_PrefabListItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the count and measures only indices from m_WarmupItemCount upward, keeping earlier
    /// offsets; for example, with 20 measured, AddList(30) measures 20 to 29. Before the list
    /// exists it stops after measuring; afterwards it rebinds the pool at the current top.
    /// </summary>
    public void AddList(int listItemCount)
    {
        mListItemCount = listItemCount;

        Warmup(false);//Warm Up

        if (!mIsListCreated)
        {
            return;
        }

        for (int i = 0; i < mListItemList.Count; i++)
        {
            var index = mCurrentTopDataIndex + i;
            RectTransform listItem = mListItemList[i];
            m_SetListItemPosition(listItem, index);

            if (index < 0 || mListItemCount <= index)
            {
                listItem.gameObject.SetActive(false);
            }
            else
            {
                listItem.gameObject.SetActive(true);
                var listener = listItem.GetComponent<IListItem>();
                mListController.OnInitItem(listener);
                mListController.OnUpdateItem(index, listener);
            }
        }
    }

    protected override void InitializeDirectActions(bool _isFitNotReset = false)
    {
        base.InitializeDirectActions(_isFitNotReset);
        switch (m_Direction)
        {
            case eDirection.Vertical:
                // Advance once content y plus mPrevPosition exceeds twice the first pooled item's
                // height plus mOffset; step back once it falls below mOffset.
                m_MustIncrementTopDataIndexFunc = () => { return -mContent.anchoredPosition.y - mPrevPosition < -mListItemList[0].sizeDelta.y * 2 - mOffset; };
                m_MustDecrementTopDataIndexFunc = () => { return -mContent.anchoredPosition.y - mPrevPosition > -mOffset; };
                m_GetScrollRectSize = () => mContent.rect.height;
                // Indices outside the data are ignored. An entry is appended only when idx equals
                // the number of recorded entries, so offsets are built in index order and idx must
                // not exceed that number.
                m_SetListItemPosition = (rectTrans, idx) =>
                 {
                     if (idx < 0 || idx >= mListItemCount)
                     {
                         return;
                     }

                     ItemData data = null;
                     if (m_ItemDataList.Count == idx)
                     {
                         data = new ItemData();
                         if (0 < m_ItemDataList.Count)
                         {
                             // For example, a previous back of -160 and spacing of 10 give a front
                             // of -170; a 50-high item then gets a back of -220.
                             data.front = m_ItemDataList[idx - 1].back + -m_Spacing;
                         }
                         else
                         {
                             data.front = -mOffset;
                         }
                         // The height is read from the item as it stands, so it must be laid out
                         // already; Create rebuilds the layout first during warmup.
                         data.back = data.front + -rectTrans.sizeDelta.y;
                         m_ItemDataList.Add(data);
                     }
                     else
                     {
                         data = m_ItemDataList[idx];
                     }

                     data.item = rectTrans;
                     rectTrans.anchoredPosition = new Vector2(0, data.front);
                 };
                m_ItemDeltaSize = (front, back) => new Vector2(0, front - back);
                // Dragging counts as needed only when the content is taller than the scroll rect.
                m_CheckEnableDrag = (contentSize, scrollSize) => contentSize.y > scrollSize.y;
                break;
            case eDirection.Horizontal:
                // Advance once content x plus mPrevPosition falls below minus twice the first
                // item's width minus mOffset.
                m_MustIncrementTopDataIndexFunc = () => { return mContent.anchoredPosition.x + mPrevPosition < -mListItemList[0].sizeDelta.x * 2 - mOffset; };
                m_GetScrollRectSize = () => mContent.rect.width + mOffset;
                m_SetListItemPosition = (rectTrans, idx) =>
                {
                    if (idx < 0 || idx >= mListItemCount)
                    {
                        return;
                    }

                    ItemData data = null;
                    if (m_ItemDataList.Count == idx)
                    {
                        data = new ItemData();
                        if (0 < m_ItemDataList.Count)
                        {
                            // For example, a back of 80 and spacing of 5 give a front of 85; a
                            // 40-wide item then ends at 125.
                            data.front = m_ItemDataList[idx - 1].back + m_Spacing;
                        }
                        else
                        {
                            data.front = mOffset;
                        }
                        data.back = data.front + rectTrans.sizeDelta.x;
                        m_ItemDataList.Add(data);
                    }
                    else
                    {
                        data = m_ItemDataList[idx];
                    }

                    data.item = rectTrans;
                    rectTrans.anchoredPosition = new Vector2(data.front, 0);

                };
                m_ItemDeltaSize = (front, back) => new Vector2(back - front, 0);
                m_CheckEnableDrag = (contentSize, scrollSize) => contentSize.x > scrollSize.x;
                break;
        }
    }

    // Itemを生成し、サイズ取得
    protected virtual void Warmup(bool isWarmupReset)
    {
        // Measures indices upward until Create returns null past the end. Once an item's front
        // passes the current span, bindings from the start are released until the entry after the
        // first bound one ends beyond front minus span, and the span moves up to that front. For
        // example, with a span of 500 and an item at 520, diff is 20 and size becomes 520.
        float size = m_GetScrollRectSize();// Viewportのサイズを取得

        // When not resetting, measurement resumes after the entries already recorded, keeping
        // their offsets.
        int offset = isWarmupReset ? 0 : m_WarmupItemCount;

        for (int i = offset; ; i++)
        {
            var data = Create(i, true);// sizeの取得に使うのでとりあえず生成
            if (data == null)
            {
                break;
            }

            // Vertical fronts are negative, so they are negated to compare as distances.
            var front = m_Direction == eDirection.Vertical ? -data.front : data.front;
            if (size < front)
            {
                float diff = front - m_GetScrollRectSize();
                var rear = m_ItemDataList[m_FirstItemNo + 1];
                var rear_back = m_Direction == eDirection.Vertical ? -rear.back : rear.back;
                while (rear_back < diff)
                {
                    // リサイクル
                    Release(m_FirstItemNo);
                    rear = m_ItemDataList[m_FirstItemNo + 1];
                    rear_back = m_Direction == eDirection.Vertical ? -rear.back : rear.back;
                }
                // 再取得
                size = diff + m_GetScrollRectSize();
            }
        }

        // Warm Up分を保存
        m_WarmupItemCount = m_ItemDataList.Count;

        // Resize
        UpdateListSize();

        // Release
        while (m_FirstItemNo != -1)
        {
            // Releasing every binding returns m_FirstItemNo and m_LastItemNo to -1 while keeping
            // the measured offsets.
            Release(m_FirstItemNo);
        }
    }

    protected virtual ItemData Create(int count, bool warmup)
    {
        RectTransform listItem = null;

        // Slot 0 moves to the end on every call, even when count is out of range.
        listItem = mListItemList[0];
        mListItemList.RemoveAt(0);
        mListItemList.Add(listItem);

        // The controller fills the item for this index first, so its measured size reflects that
        // index's content.
        if (0 <= count && count < mListItemCount)
        {
            var go = listItem.gameObject;
            go.SetActive(true);
            var listener = go.GetComponent<IListItem>();
            mListController.OnInitItem(listener);
            mListController.OnUpdateItem(count, listener);

            if (warmup)
            {
                go.SetActive(true);
                // Forces layout now, so sizeDelta already holds the item's real size when its back
                // is recorded below.
                LayoutRebuilder.ForceRebuildLayoutImmediate(listItem);
            }

            if (!warmup)
            {
                go.SetActive(true);
            }

        }

        ItemData data = null;
        if (0 <= count && count < mListItemCount && listItem != null)
        {
            m_SetListItemPosition(listItem, count);

            // -1 means nothing is bound, so the first bound index starts both ends of the range.
            if (m_FirstItemNo == -1)
            {
                m_FirstItemNo = count;
                m_LastItemNo = count;
            }
            else
            {
                m_FirstItemNo = Mathf.Min(m_FirstItemNo, count);
                m_LastItemNo = Mathf.Max(m_LastItemNo, count);
            }

            data = m_ItemDataList[count];
        }

        if (warmup)
        {
            // Pool items used only for measuring are hidden again afterwards.
            listItem.gameObject.SetActive(false);
        }

        return data;
    }

    protected void Release(int itemNo)
    {
        // Unbinds the index; the range shrinks only when the index is at one end, so with first 3
        // and last 7, Release(3) makes first 4.
        m_ItemDataList[itemNo].item = null;

        if (m_FirstItemNo == itemNo && m_LastItemNo == itemNo)
        {
            m_FirstItemNo = -1;
            m_LastItemNo = -1;
        }
        else
        {
            m_FirstItemNo += m_FirstItemNo == itemNo ? 1 : 0;
            m_LastItemNo -= m_LastItemNo == itemNo ? 1 : 0;
        }
    }

    public void Cleanup(bool isScrollReset = true)
    {
        // Warmup特化.
        if (0 < m_ItemDataList.Count)
        {
            // Releases each bound entry, then discards all offsets; with no entries recorded,
            // nothing is done and no position is saved.
            for (int i = 0; i < m_ItemDataList.Count; i++)
            {
                if (m_ItemDataList[i].item != null)
                {
                    Release(i);
                }
            }

            m_ItemDataList.Clear();
            m_WarmupItemCount = 0;
            var pos = mContent.anchoredPosition;
            // Saved only when the scroll is kept; PartRefresh restores it.
            if (!isScrollReset)
            {
                m_PrevPos = pos;
            }

            // Only the scroll-axis coordinate returns to 0; the other axis is kept.
            if (m_Direction == eDirection.Vertical)
            {
                pos.y = 0;
            }
            else
            {
                pos.x = 0;
            }

            mContent.anchoredPosition = pos;
        }
    }

    protected void UpdateListSize()
    {
        // With no entries, the content's length on the scroll axis becomes 0.
        if (m_ItemDataList.Count <= 0)
        {
            var size = mContent.sizeDelta;
            if (m_Direction == eDirection.Vertical)
            {
                size.y = 0;
            }
            else
            {
                size.x = 0;
            }
            mContent.sizeDelta = size;
            return;
        }

        // The content length is the last item's back, negated for vertical lists; a back of -1220
        // gives a height of 1220.
        var back = m_ItemDataList[m_ItemDataList.Count - 1];
        var sizeDelta = mContent.sizeDelta;
        if (m_Direction == eDirection.Vertical)
        {
            sizeDelta.y = -back.back;
        }
        else
        {
            sizeDelta.x = back.back;
        }
        mContent.sizeDelta = sizeDelta;

        // With m_CancelDragIfFits, scrolling turns off when the content fits within the scroll
        // rect; otherwise it is always enabled.
        if (m_CancelDragIfFits)
        {
            if (!m_CheckEnableDrag(sizeDelta, this.mScroll.GetRectTransform().rect.size))
            {
                this.mScroll.enabled = false;
            }
            else
            {
                this.mScroll.enabled = true;
            }
        }
        else
        {
            this.mScroll.enabled = true;
        }

        // The scrollbar is shown only while scrolling is enabled.
        if (m_Scrollbar != null)
        {
            m_Scrollbar.gameObject.SetActive(mScroll.enabled);
        }
    }
}
