/*
 * Variant of SizeListView in which the controller sets each item's length along the scroll
 * direction, rather than the prefab's laid-out size setting it. The controller must implement
 * IMultiSizeListController, because Create casts to it and writes the controller's GetSize result
 * into the item's sizeDelta before positioning it, so the front and back offsets recorded for each
 * index come from those sizes. InitializeInternal pads the pool with nulls and then, one index per
 * frame, fills the empty front slot with a new prefab instance that Create then rotates to the
 * back.
 */
using System;
using UnityEngine;

public class MultiSizeListView : SizeListView
{
    public interface IMultiSizeListController : ListView.IListController
    {
        /// <summary>
        /// Only the component along the list direction is used: y for vertical lists, x for
        /// horizontal ones.
        /// </summary>
        Vector2 GetSize(int index);
    }

    //################################
    // Private Member.
    //################################
    Action<Vector2, RectTransform> m_SetRectTransformSize;

    protected override void InitializeDirectActions(bool _isFitNotReset = false)
    {
        base.InitializeDirectActions(_isFitNotReset);
        switch (m_Direction)
        {
            case eDirection.Vertical:
                // Overwrites only the scroll-axis component of sizeDelta; the cross-axis size
                // stays as the prefab set it.
                m_SetRectTransformSize = (size, targetRectTransform) =>
                {
                    Vector2 s = targetRectTransform.sizeDelta;
                    s.y = size.y;
                    targetRectTransform.sizeDelta = s;
                };
                break;
            case eDirection.Horizontal:
                m_SetRectTransformSize = (size, targetRectTransform) =>
                {
                    Vector2 s = targetRectTransform.sizeDelta;
                    s.x = size.x;
                    targetRectTransform.sizeDelta = s;
                };
                break;
        }
    }

    protected override System.Collections.IEnumerator InitializeInternal(bool _isFitsNotReset)
    {
        InitializeDirectActions(_isFitsNotReset);

        bool scrollEnable = mScroll.enabled;
        // Scrolling stays off while items are created across frames and is restored afterwards.
        mScroll.enabled = false;

        while (mListItemList.Count < mPrefabItemCount)
        {
            mListItemList.Add(null);
        }

        // The Create override used by Warmup sizes and positions the prefab itself, so offsets for
        // every index exist before any pool instance is created.
        Warmup(true);

        for (int i = 0; i < mPrefabItemCount; i++)
        {
            // Slot 0 is refilled on each pass because Create moves it to the end; after
            // mPrefabItemCount passes every padded slot holds an instance.
            RectTransform item = mListItemList[0];
            if (item == null)
            {
                item = UnityEngine.Object.Instantiate<RectTransform>(m_PrefabListItem);
                item.SetParent(mContent, false);
                mListItemList[0] = item;
                ExecuteCreatedItemEvent(item);
            }

            Create(i, false);
            yield return null;
        }
        
        mPrevPosition = 0.0f;
        mCurrentTopDataIndex = 0;

        m_ResetContentPositionAction();

        for (int i = 0; i < mCurrentTopDataIndex; i++)
        {
            m_UpdatePrevPosition(m_ItemDeltaSize(m_ItemDataList[i].front, m_ItemDataList[i].back));
        }

        mScroll.enabled = scrollEnable;
        FinishInitialize();
    }

    protected override ItemData Create(int count, bool warmup)
    {
        // During warmup the prefab is measured in place and the pool is left untouched; otherwise
        // slot 0 moves to the end before the range check, even for an out-of-range count.
        RectTransform listItem = warmup ? m_PrefabListItem : mListItemList[0];

        if (!warmup)
        {
            mListItemList.RemoveAt(0);
            mListItemList.Add(listItem);
        }
        if (0 > count || mListItemCount <= count || listItem == null)
        {
            return null;
        }

        // A controller that doesn't implement IMultiSizeListController makes controller null here,
        // and the next call fails.
        var controller = mListController as IMultiSizeListController;
        var listener = listItem.GetComponent<IListItem>();
        controller.OnInitItem(listener);
        Vector2 size = controller.GetSize(count);
        // The size is applied before m_SetListItemPosition, so when an index is first recorded its
        // back comes from the controller's size.
        m_SetRectTransformSize(size, listItem);

        if (warmup)
        { }
        else
        {
            listItem.gameObject.SetActive(true);
            controller.OnUpdateItem(count, listener);
        }
        m_SetListItemPosition(listItem, count);

        // Widens the bound range; -1 means no index is bound yet.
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
        
        return m_ItemDataList[count];
    }
}
