/*
 * Wraps the ListView pool around the data with a modulo, so the rows repeat in both directions and
 * every row of a non-empty list is shown; an empty list hides every row. It replaces the recycle
 * loop, the build coroutine and Refresh with wrapping versions. It reuses
 * ListView.InitializeDirectActions for placement, content size and fit check, then overrides only
 * the two threshold lambdas.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 表示アイテムをループさせるListView
///
/// 中心にLoopするObjectがきた時、index = 中心Object　になるようにする
/// </summary>
public class LoopListView : ListView
{
	[SerializeField]
	bool m_isFixed = false;

	protected Action m_NextContentPositionAction;

	protected Action m_ReturnContentPositionAction;

	protected Func<float, GameObject> m_GetCenterItemObject;


	public bool IsVertical
	{
		get
		{
			return m_Direction == eDirection.Vertical;
		}
	}

	//アイテムの縦の長さ、又は横の太さを返す
	public float ItemScale
	{
		// Row pitch along the list axis, taken from the template prefab.
		get
		{
			return (m_Direction == eDirection.Vertical) ? m_PrefabListItem.sizeDelta.y : m_PrefabListItem.sizeDelta.x;
		}
	}

	protected override void OnUpdate()
	{
		if (mIsListCreated)
		{
			while (m_MustIncrementTopDataIndexFunc())
			{
				m_UpdatePrevPosition(m_PrefabListItem.sizeDelta);
				RectTransform cachedTopItem = mListItemList[0];
				mListItemList.RemoveAt(0);
				mListItemList.Add(cachedTopItem);

				var nextDataIndex = mCurrentTopDataIndex + mPrefabItemCount;

				m_SetListItemPosition(cachedTopItem, nextDataIndex);
				// An empty list hides the row but still advances the top index, keeping it in step
				// with mPrevPosition.
				if (mListItemCount <= 0)
				{
					cachedTopItem.gameObject.SetActive(false);
					++mCurrentTopDataIndex;
					continue;
				}
				// Wraps any integer into 0 to count-1. Example: count 5, index -1 gives 4 and
				// index -6 gives 4. An empty list never gets here.
				nextDataIndex = nextDataIndex >= 0 ? nextDataIndex % mListItemCount : mListItemCount - 1 + (nextDataIndex + 1) % mListItemCount;
				// Every looping row of a non-empty list is shown, because every position maps to some entry.
				cachedTopItem.gameObject.SetActive(true);
				IListItem item = cachedTopItem.GetComponent<IListItem>();
				mListController.OnInitItem(item);
				mListController.OnUpdateItem(nextDataIndex, item);
				++mCurrentTopDataIndex;
			}

			while (m_MustDecrementTopDataIndexFunc())
			{
				m_UpdatePrevPosition(-m_PrefabListItem.sizeDelta);
				RectTransform cachedBottomItem = mListItemList[mListItemList.Count - 1];
				mListItemList.RemoveAt(mListItemList.Count - 1);
				mListItemList.Insert(0, cachedBottomItem);

				--mCurrentTopDataIndex;

				m_SetListItemPosition(cachedBottomItem, mCurrentTopDataIndex);
				if (mListItemCount <= 0)
				{
					cachedBottomItem.gameObject.SetActive(false);
					// The top index was already decremented above, so skipping here keeps it
					// consistent.
					continue;
				}

				int nextDataIndex = mCurrentTopDataIndex;

				// Same wrap as the forward loop; e.g. count 5 and index -3 give 4 + (-2) = 2.
				nextDataIndex = nextDataIndex >= 0 ? nextDataIndex % mListItemCount : mListItemCount - 1 + (nextDataIndex + 1) % mListItemCount;

				cachedBottomItem.gameObject.SetActive(true);
				IListItem item = cachedBottomItem.GetComponent<IListItem>();
				mListController.OnInitItem(item);
				mListController.OnUpdateItem(nextDataIndex, item);
			}
		}
	}

	protected override IEnumerator InitializeInternal(bool _isFitsNotReset)
	{
		InitializeDirectActions(_isFitsNotReset);
		// The scroll is held disabled while rows are created and its earlier state is restored
		// afterwards; FinishInitialize then sets the final state.
		bool scrollEnable = mScroll.enabled;
		mScroll.enabled = false;
		m_SetContentSize();
		// Unlike the base build, this one instantiates before yielding, so the first row exists in
		// the same frame as Initialize, and it never calls OnAnimationStart.
		for (int idx = 0; idx < mPrefabItemCount; ++idx)
		{
			RectTransform listItem = Instantiate(m_PrefabListItem);
			listItem.name += idx;
			listItem.SetParent(mContent, false);
			m_SetListItemPosition(listItem, idx);
			mListItemList.Add(listItem);

			if (mListItemCount <= 0)
			{
				listItem.gameObject.SetActive(false);
			}
			else
			{
				int dataIndex = idx;
				if (dataIndex >= mListItemCount)
				{
					// Build indices are never negative, so a plain modulo is enough, e.g. count 3
					// and idx 7 give 1.
					dataIndex = dataIndex % mListItemCount;
				}

				listItem.gameObject.SetActive(true);
				IListItem item = listItem.GetComponent<IListItem>();
				mListController.OnInitItem(item);
				mListController.OnUpdateItem(dataIndex, item);
			}

			ExecuteCreatedItemEvent(listItem);
			yield return null;
		}

		mScroll.enabled = scrollEnable;

		FinishInitialize();
	}

	/// <summary>
	/// Applies the same shift and optional reset as ListView.Refresh, but wraps every row's index
	/// and never calls OnAnimationStart.
	/// </summary>
	public override void Refresh(int listItemCount, bool isScrollReset)
	{
		int addCount = listItemCount - mListItemCount;
		mCurrentTopDataIndex += addCount; // 下に足すのでindexを進めます

		if (m_Direction == eDirection.Vertical)
		{
			mPrevPosition -= m_PrefabListItem.sizeDelta.y * addCount;
		}
		else
		{
			mPrevPosition += m_PrefabListItem.sizeDelta.x * addCount;
		}

		mListItemCount = listItemCount;

		StopScroll();

		if (isScrollReset)
		{
			mCurrentTopDataIndex = 0;
			mPrevPosition = 0;
			m_ResetContentPositionAction();
		}

		m_SetContentSize();

		for (int idx = 0; idx < mListItemList.Count; ++idx)
		{
			int nextDataIndex = mCurrentTopDataIndex + idx;
			RectTransform item = mListItemList[idx];

			m_SetListItemPosition(item, nextDataIndex);

			if (mListItemCount <= 0)
			{
				item.gameObject.SetActive(false);
			}
			else
			{
				nextDataIndex = nextDataIndex >= 0 ? nextDataIndex % mListItemCount : mListItemCount - 1 + (nextDataIndex + 1) % mListItemCount;
				item.gameObject.SetActive(true);
				IListItem listItem = item.GetComponent<IListItem>();
				mListController.OnInitItem(listItem);
				mListController.OnUpdateItem(nextDataIndex, listItem);
			}
		}
	}

	protected override void InitializeDirectActions(bool _isFitNotReset = false)
	{
		base.InitializeDirectActions(_isFitNotReset);


		switch (m_Direction)
		{
			case eDirection.Vertical:

				m_MustIncrementTopDataIndexFunc =
				() =>
				{
					return -mContent.anchoredPosition.y - mPrevPosition < -mSurplus;
				};

				m_MustDecrementTopDataIndexFunc =
				() =>
				{
					return -(mContent.anchoredPosition.y + mViewSize) - (mPrevPosition - (mAllCellSize - m_PrefabListItem.sizeDelta.y)) > mSurplus;
				};


				break;
			case eDirection.Horizontal:
				// ContentAnchorは 0, 0.5 or 0, 0
				m_MustIncrementTopDataIndexFunc = () =>
				{
					// The thresholds keep the pool centred in a one-row-wide band
					// (mPrefabItemCount / 2 uses integer division). Example: pool 8, width 100,
					// mPrevPosition 0 recycles forward at x < -350 and back at x > -250. With
					// content x at 0, the first Update therefore runs the backward loop three
					// times, leaving the top index at -3.
					return mContent.anchoredPosition.x < -mPrevPosition - m_PrefabListItem.sizeDelta.x / 2 - (m_PrefabListItem.sizeDelta.x * (mPrefabItemCount / 2 - 1));
				};

				m_MustDecrementTopDataIndexFunc = () =>
				{
					return mContent.anchoredPosition.x > -mPrevPosition + m_PrefabListItem.sizeDelta.x / 2 - (m_PrefabListItem.sizeDelta.x * (mPrefabItemCount / 2 - 1));
				};

				break;
		}
	}

	//現在表示されているリストを取得
	public List<RectTransform> GetItemList()
	{
		// Returns the live, mutable pool, unlike GetListItems; changing it changes what recycling
		// moves.
		return mListItemList;
	}
}
