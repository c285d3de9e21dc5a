/*
 * Keeps a long list scrolling inside a parent ScrollRect with a fixed pool of mPrefabItemCount
 * clones of one row prefab, laid out along a single axis. When the content passes a threshold, the
 * row leaving one end is moved to the other end and rebound to a new data index through
 * IListController. Initialize starts a coroutine that installs axis-specific lambdas (thresholds,
 * row placement, content size, fit check) and builds the pool one row per frame. FinishInitialize
 * then sets mIsListCreated, and only after that does Update start recycling. Refresh and
 * ScrollListView rewrite mCurrentTopDataIndex and mPrevPosition and rebind every pooled row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// シンプルなList type ScrollView を制御する
/// </summary>
public class ListView : MonoBehaviour
{
	/// <summary>
	/// ListViewに表示されるアイテムで継承して使う
	/// </summary>
	public interface IListItem { }

	/// <summary>
	/// Initialize時に指定するコントローラー
	/// リストの設定、作成を行う
	/// </summary>
	public interface IListController
	{
		/// <summary>
		/// Whenever a row is shown for a data index, OnInitItem is called first and OnUpdateItem
		/// right after; rows that end up hidden get neither call.
		/// </summary>
		void OnInitItem(IListItem listItem);
		void OnUpdateItem(int idx, IListItem listItem);
		/// <summary>
		/// During the build, enable is true only for rows placed inside the initial viewport and
		/// false for rows beyond listItemCount. Refresh passes (true, true) for every pooled row,
		/// hidden ones included.
		/// </summary>
		void OnAnimationStart(IListItem listItem, bool enable, bool isRefresh);
	}

	/// <summary>
	/// Chooses which set of lambdas InitializeDirectActions installs and which ScrollRect axis is
	/// used.
	/// </summary>
	protected enum eDirection
	{
		Vertical = 0,
		Horizontal = 1,
	}

	/// <summary>
	/// Raised once for each pooled clone during the build, after it has been bound or hidden.
	/// </summary>
	public delegate void OnCreatedListItemDelegate(RectTransform item);
	/// <summary>
	/// アイテムが生成されるたびに呼び出される
	/// </summary>
	public event OnCreatedListItemDelegate OnCreatedListItem;

	/// <summary>
	/// 初期化が完了したことを通知するデリゲート
	/// </summary>
	public delegate void OnInitializedListDelegate(ListView listView);
	/// <summary>
	/// Raised by FinishInitialize after the whole pool exists and the drag state has been applied.
	/// </summary>
	public event OnInitializedListDelegate OnInitialized;

	/// <summary>
	/// mScroll comes from GetComponentInParent, and mContent is this object's RectTransform, which
	/// Initialize assigns as the scroll content.
	/// </summary>
	protected ScrollRect mScroll = null;
	protected RectTransform mContent = null;

	[SerializeField]
	protected RectTransform m_PrefabListItem = null;
	[SerializeField]
	protected eDirection m_Direction = eDirection.Vertical;

	[SerializeField]
	protected bool m_CancelDragIfFits = false;

	[SerializeField]
	protected Scrollbar m_Scrollbar = null;

	/// <summary>
	/// Scroll distance already absorbed by recycling, which the threshold lambdas compare against
	/// the content position. Each forward recycle subtracts one row height (vertical) or adds one
	/// row width (horizontal).
	/// </summary>
	protected float mPrevPosition = 0f;

	/// <summary>
	/// Data index of mListItemList[0]. It can leave the 0..count-1 range, and rows mapped outside
	/// that range are hidden.
	/// </summary>
	protected int mCurrentTopDataIndex = 0;

	/// <summary>
	/// Leading padding before the first row, added to every row position and to the content size
	/// (twice for horizontal).
	/// </summary>
	protected float mOffset = 0f;

	protected int mListItemCount = 0;
	protected bool mIsListCreated = false;

	/// <summary>
	/// mViewSize is the viewport length for both axes. mAllCellSize and mSurplus are computed only
	/// for vertical; mSurplus is half the pool length beyond the view, e.g. 8 rows of 100, offset
	/// 0, view 500 gives (800-500)/2 = 150.
	/// </summary>
	protected float mSurplus = 0;
	protected float mAllCellSize = 0;
	protected float mViewSize = 0;

	protected IListController mListController = null;

	/// <summary>
	/// Pooled rows in display order: row i shows data index mCurrentTopDataIndex + i.
	/// </summary>
	protected List<RectTransform> mListItemList = new List<RectTransform>();

	/// <summary>
	/// Installed by InitializeDirectActions, so they must be set before OnUpdate, Refresh or
	/// IsListUpdate invoke them.
	/// </summary>
	protected Func<bool> m_MustIncrementTopDataIndexFunc = null;
	protected Func<bool> m_MustDecrementTopDataIndexFunc = null;
	protected Action m_ResetContentPositionAction = null;
	/// <summary>
	/// Pending build enumerator, kept so Initialize can stop it and OnEnable can restart it;
	/// FinishInitialize clears it.
	/// </summary>
	IEnumerator m_InitializeCoroutine = null;

	protected Action<RectTransform, int> m_SetListItemPosition = null;
	protected Action<Vector2> m_UpdatePrevPosition = null;
	protected Action m_SetContentSize = null;
	protected Action m_CancelDragIfFitsAction = null;

	/// <summary>
	/// Pool size, default 8, replaced by the prefabItemCount argument of Initialize.
	/// </summary>
	protected int mPrefabItemCount = 8;

	/// <summary>
	/// Scrollの正規化された座標
	/// </summary>
	public float NormalizedPosition
	{
		// Reads the ScrollRect axis matching m_Direction; requires mScroll to have been found by
		// Initialize.
		get
		{
			if (m_Direction == eDirection.Horizontal)
			{
				return mScroll.horizontalNormalizedPosition;
			}
			else
			{
				return mScroll.verticalNormalizedPosition;
			}
		}
		set
		{
			if (m_Direction == eDirection.Horizontal)
			{
				mScroll.horizontalNormalizedPosition = value;
			}
			else
			{
				mScroll.verticalNormalizedPosition = value;
			}
		}
	}

	void Update()
	{
		// Routed through a virtual method so LoopListView can replace the recycling rules.
		OnUpdate();
	}

	/// <summary>
	/// 再生成防止で内部を終了させる為使用する
	/// </summary>
	void OnEnable()
	{
		// A build interrupted by deactivation is resumed with the same enumerator, so it continues
		// after the rows already created instead of starting over.
		if (m_InitializeCoroutine != null)
		{
			StartCoroutine(m_InitializeCoroutine);
		}
	}

	protected virtual void OnUpdate()
	{
		if (mIsListCreated)
		{
			// Forward recycling: the first row moves to the end and takes the index one past the
			// pool, e.g. top 3 with a pool of 8 gives 11.
			while (m_MustIncrementTopDataIndexFunc())
			{
				// Moving mPrevPosition by one row shifts the threshold, so the loop runs once per
				// row of distance covered and ends; a fast fling can recycle several rows in one
				// frame.
				m_UpdatePrevPosition(m_PrefabListItem.sizeDelta);
				RectTransform cachedTopItem = mListItemList[0];
				mListItemList.RemoveAt(0);
				mListItemList.Add(cachedTopItem);

				var nextDataIndex = mCurrentTopDataIndex + mPrefabItemCount;

				m_SetListItemPosition(cachedTopItem, nextDataIndex);

				// An out-of-range index hides the row, but the row keeps its slot in the pool.
				if (nextDataIndex < 0 || nextDataIndex >= mListItemCount)
				{
					cachedTopItem.gameObject.SetActive(false);
				}
				else
				{
					cachedTopItem.gameObject.SetActive(true);
					IListItem item = cachedTopItem.GetComponent<IListItem>();
					mListController.OnInitItem(item);
					mListController.OnUpdateItem(nextDataIndex, item);
				}

				// Incremented only after nextDataIndex was computed from the old top index.
				++mCurrentTopDataIndex;
			}

			// Backward recycling: the last row moves to the front. The top index is decremented
			// first, so the moved row takes the new top index.
			while (m_MustDecrementTopDataIndexFunc())
			{
				m_UpdatePrevPosition(-m_PrefabListItem.sizeDelta);
				RectTransform cachedBottomItem = mListItemList[mListItemList.Count - 1];
				mListItemList.RemoveAt(mListItemList.Count - 1);
				mListItemList.Insert(0, cachedBottomItem);

				--mCurrentTopDataIndex;

				m_SetListItemPosition(cachedBottomItem, mCurrentTopDataIndex);

				int nextDataIndex = mCurrentTopDataIndex;

				if (nextDataIndex < 0 || nextDataIndex >= mListItemCount)
				{
					cachedBottomItem.gameObject.SetActive(false);
				}
				else
				{
					cachedBottomItem.gameObject.SetActive(true);
					IListItem item = cachedBottomItem.GetComponent<IListItem>();
					mListController.OnInitItem(item);
					mListController.OnUpdateItem(nextDataIndex, item);
				}
			}
		}
	}

	/// <summary>
	/// Stores the settings and stops any build still running. It then finds the parent ScrollRect,
	/// limits it to the list axis, makes this object its content and starts the build coroutine;
	/// FinishInitialize later decides whether dragging is enabled.
	/// </summary>
	public void Initialize(
	IListController listController,
	int listItemCount,
	int prefabItemCount = 8,
	float offset = 0,
	bool _isFitsNotReset = false)
	{
		OnPreInitialize();

		mListController = listController;
		mListItemCount = listItemCount;
		mPrefabItemCount = prefabItemCount;
		mOffset = offset;

		if (m_InitializeCoroutine != null)
		{
			StopCoroutine(m_InitializeCoroutine);
		}

		mContent = this.GetRectTransform();

		mScroll = GetComponentInParent<ScrollRect>();
		mScroll.enabled = false;
		if (mScroll == null)
		{
			Debug.LogError("Cannot find scroll.");
		}
		else
		{
			mScroll.horizontal = m_Direction == eDirection.Horizontal;
			mScroll.vertical = m_Direction == eDirection.Vertical;
			mScroll.content = mContent;
		}

		// _isFitsNotReset travels down to the fit check; when true, the scroll position is kept
		// even if the content turns out to fit.
		m_InitializeCoroutine = InitializeInternal(_isFitsNotReset);
		StartCoroutine(m_InitializeCoroutine);
	}

	/// <summary>
	/// Installs the axis lambdas and sizes the content. It then creates the pool, binding rows
	/// whose index is below the item count and hiding the rest.
	/// </summary>
	protected virtual IEnumerator InitializeInternal(bool _isFitsNotReset)
	{
		InitializeDirectActions(_isFitsNotReset);

		m_SetContentSize();


		for (int idx = 0; idx < mPrefabItemCount; ++idx)
		{
			// Yielding before each instantiation spreads the build over frames; the first row
			// appears one frame after Initialize.
			yield return null;

			RectTransform listItem = Instantiate(m_PrefabListItem);
			listItem.SetParent(mContent, false);
			m_SetListItemPosition(listItem, idx);
			mListItemList.Add(listItem);

			IListItem item = listItem.GetComponent<IListItem>();
			if (idx < 0 || idx >= mListItemCount)
			{
				mListController.OnAnimationStart(item, false, false);
				listItem.gameObject.SetActive(false);
			}
			else
			{
				var cachedSize = mViewSize;

				// A row counts as open when its leading edge lies inside the viewport. Example:
				// row size 100, offset 0, view 500 opens rows 0–4, since idx 4 gives -400 > -500
				// and idx 5 gives -500, which fails.
				bool isOpen = false;

				switch (m_Direction)
				{
					case eDirection.Vertical:
						isOpen = -cachedSize < -m_PrefabListItem.sizeDelta.y * idx - mOffset;
						break;
					case eDirection.Horizontal:
						isOpen = m_PrefabListItem.sizeDelta.x * idx + mOffset < cachedSize;
						break;
					default:
						Debug.LogError("Unknown case");
						break;
				}

				if (isOpen)
				{
					mListController.OnAnimationStart(item, true, false);
				}

				listItem.gameObject.SetActive(true);
				mListController.OnInitItem(item);
				mListController.OnUpdateItem(idx, item);
			}

			// Raised for every created row, whether it was bound or hidden.
			ExecuteCreatedItemEvent(listItem);
		}

		FinishInitialize();
	}

	/// <summary>
	/// Builds the axis-specific lambdas once per initialization. Vertical rows sit at negative y,
	/// and scrolling down raises the content's anchoredPosition.y; horizontal rows sit at positive
	/// x, and scrolling forward lowers the content x.
	/// </summary>
	protected virtual void InitializeDirectActions(bool _isFitNotReset = false)
	{
		switch (m_Direction)
		{
			case eDirection.Vertical:
				mViewSize = mScroll.GetRectTransform().rect.height;
				mAllCellSize = m_PrefabListItem.sizeDelta.y * mPrefabItemCount + mOffset;
				mSurplus = (mAllCellSize - mViewSize) / 2f;

				m_MustIncrementTopDataIndexFunc = () =>
				{
					// Equivalent to y + mPrevPosition >= mSurplus. With surplus 150, the first
					// recycle happens at y 150; mPrevPosition becomes -100, so the next one needs
					// y 250.
					return -mContent.anchoredPosition.y - mPrevPosition <= -mSurplus;
				};

				m_MustDecrementTopDataIndexFunc = () =>
				{
					// Reverse threshold. With view 500, pool 800, row 100, surplus 150 and
					// mPrevPosition -100, it reduces to 300 - y >= 150, so scrolling back to y 150
					// undoes the recycle.
					return -(mContent.anchoredPosition.y + mViewSize) - (mPrevPosition - (mAllCellSize - m_PrefabListItem.sizeDelta.y)) >= mSurplus;
				};

				m_ResetContentPositionAction = () =>
				{
					mContent.SetAnchoredPositionY(0);
				};

				m_SetListItemPosition = (rectTrans, idx) =>
				{
					// Example: index 3, height 100, offset 20 places the row at y -320.
					rectTrans.SetAnchoredPositionY(-m_PrefabListItem.sizeDelta.y * idx - mOffset);
				};

				m_UpdatePrevPosition = (Vector2 addPosition) =>
				{
					mPrevPosition -= addPosition.y;
				};

				m_CancelDragIfFitsAction = () =>
				{
					if (m_CancelDragIfFits)
					{
						var size = mContent.sizeDelta;

						float sizeValue = size.y;

						// Compares the full content height with the scroll rect height.
						mScroll.enabled = sizeValue > mScroll.gameObject.GetRectTransform().rect.height;

						if (m_Scrollbar != null
						   && mScroll.verticalScrollbarVisibility == ScrollRect.ScrollbarVisibility.AutoHide)
						{
							m_Scrollbar.gameObject.SetActive(mScroll.enabled);
						}

						// When dragging is disabled and the caller did not ask to keep the
						// position, the list returns to the top with mCurrentTopDataIndex and
						// mPrevPosition zeroed.
						if (!mScroll.enabled
							&& !_isFitNotReset)
						{
							mCurrentTopDataIndex = 0;
							mPrevPosition = 0;
							m_ResetContentPositionAction();
						}
					}
				};

				m_SetContentSize = () =>
				{
					var size = mContent.sizeDelta;
					// Example: 20 rows of 100 with offset 20 give a content height of 2020. Every
					// size change re-runs the fit check.
					size.y = m_PrefabListItem.sizeDelta.y * mListItemCount + mOffset;
					mContent.sizeDelta = size;
					CancelDragIfFits();
				};

				break;
			case eDirection.Horizontal:
				mViewSize = mScroll.GetRectTransform().rect.width;
				m_MustIncrementTopDataIndexFunc = () =>
				{
					// With row width 100 and offset 0, the first recycle happens at x < -200;
					// mPrevPosition becomes 100, so the next one needs x < -300.
					return mContent.anchoredPosition.x + mPrevPosition < -(m_PrefabListItem.sizeDelta.x * 2 + mOffset);
				};

				m_MustDecrementTopDataIndexFunc = () =>
				{
					// After one recycle (mPrevPosition 100, offset 0), scrolling back past x -100
					// reverses it.
					return mContent.anchoredPosition.x + mPrevPosition > -mOffset;
				};

				m_ResetContentPositionAction = () =>
				{
					mContent.SetAnchoredPositionX(0);
				};

				m_SetListItemPosition = (rectTrans, idx) =>
				{
					rectTrans.SetAnchoredPositionX(m_PrefabListItem.sizeDelta.x * idx + mOffset);
				};

				m_UpdatePrevPosition = (Vector2 addPosition) =>
				{
					mPrevPosition += addPosition.x;
				};

				m_CancelDragIfFitsAction = () =>
				{
					if (m_CancelDragIfFits)
					{
						var size = mContent.sizeDelta;

						float sizeValue = size.x;

						mScroll.enabled = sizeValue > mScroll.gameObject.GetRectTransform().rect.width;

						if (m_Scrollbar != null
						   && mScroll.horizontalScrollbarVisibility == ScrollRect.ScrollbarVisibility.AutoHide)
						{
							m_Scrollbar.gameObject.SetActive(mScroll.enabled);
						}
					}
				};

				m_SetContentSize = () =>
				{
					var size = mContent.sizeDelta;
					// Padding is counted at both ends, e.g. 10 rows of 120 with offset 10 give a
					// width of 1220.
					size.x = m_PrefabListItem.sizeDelta.x * mListItemCount + mOffset * 2;
					mContent.sizeDelta = size;
					CancelDragIfFits();
				};

				break;
			default:
				Debug.LogError("The direction is not an expected value.");
				break;
		}
	}

	// ドラッグ可能か
	private bool m_IsScrollEnable = false;
	private void SetScrollEnable(bool isEnable)
	{
		m_IsScrollEnable = isEnable;
		mScroll.enabled = m_IsScrollEnable;
	}

	/// <summary>
	/// リストの表示数がアイテムの表示数以下の場合にドラッグを禁止する
	/// </summary>
	public void CancelDragIfFits()
	{
		// Does nothing until InitializeDirectActions has installed the action.
		if (m_CancelDragIfFitsAction != null)
		{
			m_CancelDragIfFitsAction();
		}
	}

	/// <summary>
	/// 最後のアイテムの下にアイテムを足された場合のみ更新してください
	/// 最初のアイテムの上にアイテムを足された場合は更新しないでください
	/// </summary>
	virtual public void Refresh(int listItemCount, bool isScrollReset = true)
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

		// Zeroes any inertial velocity so momentum does not carry on across the rebind.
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

			if (nextDataIndex < 0 || nextDataIndex >= mListItemCount)
			{
				item.gameObject.SetActive(false);
			}
			else
			{
				item.gameObject.SetActive(true);
			}

			IListItem listItem = item.GetComponent<IListItem>();
			// Called for every pooled row before hidden rows are skipped.
			mListController.OnAnimationStart(listItem, true, true);
			if (item.gameObject.activeSelf == false)
			{
				continue;
			}

			mListController.OnInitItem(listItem);
			mListController.OnUpdateItem(nextDataIndex, listItem);
		}
	}

	/// <summary>
	/// Moves the content so row _idx sits at the start of the viewport (_isTop) or at its end.
	/// mCurrentTopDataIndex and mPrevPosition are set to match, and then Refresh(mListItemCount,
	/// false) rebinds the rows.
	/// </summary>
	virtual public void ScrollListView(int _idx, bool _isTop, bool _isFindMove = true)
	{
		switch (m_Direction)
		{
			case eDirection.Vertical:
				// 最初から表示していて一杯だったら無視
				if (mListItemCount <= (int)(this.mScroll.GetRectTransform().rect.height / m_PrefabListItem.GetHeight())) return;

				// 一番近い位置にもってきたい場合
				if (!_isFindMove)
				{
					// With _isFindMove false, the method returns early when row _idx already lies
					// fully inside the viewport.
					float pos = _idx * m_PrefabListItem.GetHeight() + mOffset;
					if (this.mContent.anchoredPosition.y < pos)
					{
						if (this.mContent.anchoredPosition.y + this.mScroll.GetRectTransform().rect.height > pos + m_PrefabListItem.GetHeight())
						{
							//既に表示されていたら無視する
							return;
						}
					}
				}

				if (_isTop)
				{
					int viewIndex = _idx;
					float pos = 0f;

					// Clamps so the list never scrolls past its end. Example: view 450, row 100,
					// 20 items gives 4 visible rows; _idx 18 becomes 15 plus pos 50, so y = 1550 +
					// offset, the maximum scroll.
					if (_idx > mListItemCount - 1 - (int)(this.mScroll.GetRectTransform().rect.height / m_PrefabListItem.GetHeight()))
					{
						viewIndex = mListItemCount - 1 - (int)(this.mScroll.GetRectTransform().rect.height / m_PrefabListItem.GetHeight());
						pos = m_PrefabListItem.GetHeight() - mScroll.GetRectTransform().rect.height % m_PrefabListItem.GetHeight();
					}

					mContent.GetRectTransform().SetAnchoredPositionY(viewIndex * m_PrefabListItem.GetHeight() + pos + mOffset);

					mCurrentTopDataIndex = viewIndex;
					mPrevPosition = -mContent.anchoredPosition.y;
				}
				else
				{
					// Aligns row _idx with the bottom edge. Example: view 450, row 100, _idx 10
					// gives viewIndex 6 and pos 50, so y 650 and the viewport spans 650–1100,
					// ending where row 10 ends.
					int viewIndex = _idx - (int)(this.mScroll.GetRectTransform().rect.height / m_PrefabListItem.GetHeight());
					float pos = m_PrefabListItem.GetHeight() - mScroll.GetRectTransform().rect.height % m_PrefabListItem.GetHeight();

					if (viewIndex < 0)
					{
						viewIndex = 0;
						pos = 0;
					}

					mContent.GetRectTransform().SetAnchoredPositionY(viewIndex * m_PrefabListItem.GetHeight() + pos + mOffset);

					mCurrentTopDataIndex = viewIndex;
					mPrevPosition = -mContent.anchoredPosition.y;
				}

				// ScrollListViewだが、更新も必要のため Refresh処理を流用
				Refresh(mListItemCount, false);
				break;
			case eDirection.Horizontal:
				// 最初から表示していて一杯だったら無視
				if (mListItemCount <= (int)(this.mScroll.GetRectTransform().rect.width / m_PrefabListItem.GetWidth())) return;

				// 一番近い位置にもってきたい場合
				if (!_isFindMove)
				{
					float pos_x = _idx * m_PrefabListItem.GetWidth() + mOffset;
					if (-this.mContent.anchoredPosition.x < pos_x)
					{
						if (-this.mContent.anchoredPosition.x + this.mScroll.GetRectTransform().rect.width > pos_x + m_PrefabListItem.GetWidth())
						{
							//既に表示されていたら無視する
							return;
						}
					}
				}

				if (_isTop)
				{

					int viewIndex = _idx;
					float pos = 0f;

					if (_idx > mListItemCount - 1 - (int)(this.mScroll.GetRectTransform().rect.width / m_PrefabListItem.GetWidth()))
					{
						viewIndex = mListItemCount - 1 - (int)(this.mScroll.GetRectTransform().rect.width / m_PrefabListItem.GetWidth());
						pos = m_PrefabListItem.GetWidth() - mScroll.GetRectTransform().rect.width % m_PrefabListItem.GetWidth();
					}

					// Same arithmetic as vertical with the sign flipped, since horizontal content
					// moves to negative x.
					mContent.GetRectTransform().SetAnchoredPositionX(viewIndex * -m_PrefabListItem.GetWidth() - pos - mOffset);

					mCurrentTopDataIndex = viewIndex;
					mPrevPosition = -mContent.anchoredPosition.x;
				}
				else
				{
					int viewIndex = _idx - (int)(this.mScroll.GetRectTransform().rect.width / m_PrefabListItem.GetWidth());
					float pos = m_PrefabListItem.GetWidth() - mScroll.GetRectTransform().rect.width % m_PrefabListItem.GetWidth();

					if (viewIndex < 0)
					{
						viewIndex = 0;
						pos = 0;
					}

					mContent.GetRectTransform().SetAnchoredPositionX(viewIndex * -m_PrefabListItem.GetWidth() - pos - mOffset);

					mCurrentTopDataIndex = viewIndex;
					mPrevPosition = -mContent.anchoredPosition.x;
				}

				// ScrollListViewだが、更新も必要のため Refresh処理を流用
				Refresh(mListItemCount, false);
				break;
		}
	}

	protected void StopScroll()
	{
		if (mScroll != null)
		{
			mScroll.velocity = Vector2.zero;
		}
	}

	/// <summary>
	/// 初期化が完了した通知
	/// </summary>
	protected void FinishInitialize()
	{
		// The template prefab is deactivated after the build. Dragging is either left to the fit
		// check or switched on unconditionally.
		mIsListCreated = true;
		m_InitializeCoroutine = null;
		m_PrefabListItem.gameObject.SetActive(false);

		if (m_CancelDragIfFits)
		{
			CancelDragIfFits();
		}
		else
		{
			mScroll.enabled = true;
		}

		if (OnInitialized != null)
		{
			OnInitialized(this);
		}
	}

	/// <summary>
	/// 初期化前処理
	/// </summary>
	protected virtual void OnPreInitialize()
	{
		;
	}

	/// <summary>
	/// リストアイテムが作られたイベントを実行する
	/// </summary>
	protected void ExecuteCreatedItemEvent(RectTransform item)
	{
		if (OnCreatedListItem != null)
		{
			OnCreatedListItem(item);
		}
	}

	/// <summary>
	/// 検索関数
	/// </summary>
	public IListItem Find<T>(T arg, Func<T, IListItem, bool> findFunc)
	{
		var count = mListItemList.Count;
		for (int i = 0; i < count; ++i)
		{
			IListItem item = mListItemList[i].GetComponent<IListItem>();
			if (item != null && findFunc(arg, item))
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// アイテムリストの取得
	/// </summary>
	public IList<RectTransform> GetListItems()
	{
		// A read-only view over the live pool, so later recycling is visible through it.
		return mListItemList.AsReadOnly();
	}

	/// <summary>
	/// アイテムのリストを渡す
	/// </summary>
	public void ProcessItem(Action<IListItem> action)
	{
		// Skips null and inactive rows, so the action only sees rows currently bound to data.
		var count = mListItemList.Count;
		for (int i = 0; i < count; ++i)
		{
			RectTransform rectTrans = mListItemList[i];
			if (rectTrans == null)
			{
				continue;
			}

			if (!rectTrans.gameObject.activeSelf)
			{
				continue;
			}

			IListItem item = rectTrans.GetComponent<IListItem>();
			action(item);
		}
	}

	/// <summary>
	/// 更新が必要か
	/// </summary>
	public bool IsListUpdate()
	{
		bool isTrue = true;
		// True when either threshold is currently met, which means the next OnUpdate would recycle
		// rows.
		return m_MustIncrementTopDataIndexFunc() || m_MustDecrementTopDataIndexFunc() == isTrue;
	}
}
