/*
 * Popup for picking a sort category and an ascending or descending order. Init clones a hidden
 * prefab toggle once per category and once for each order, and places each clone from
 * TOGGLE_POSITION. Toggle handlers only record the choice. OnClickChange passes the recorded
 * category and order to the listener, so nothing changes until the user confirms. Init must run
 * before the popup is shown, because OnPostShow uses the sorting order stored by Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SortCategoryView : BasePopupView
{
    /// <summary>
    /// Category i is placed at entry i, laid out as two columns and two rows. Entries 4 and 5 are
    /// the positions of the ascending and descending toggles in their own group.
    /// </summary>
    private static readonly Vector3[] TOGGLE_POSITION = new Vector3[]
    {
        new Vector3(-105f, 0, 0),
        new Vector3(105f, 0, 0),
        new Vector3(-105f, -90f, 0),
        new Vector3(105f, -90f, 0),
        new Vector3(-105f, 0, 0),
        new Vector3(105f, 0, 0),
    };

    private static readonly int ASC_TOGGLE_INDEX = 4;

    private static readonly int DESC_TOGGLE_INDEX = 5;

    [SerializeField]
    private ToggleComponent m_PrefabToggle = null;

    [SerializeField]
    private Text m_TitleText = null;

    [SerializeField]
    private Text m_ChangeText = null;

    [SerializeField]
    private ToggleGroup m_SortCategoryGroup = null;

    [SerializeField]
    private ToggleGroup m_SortOrderGroup = null;

    private int mSelectedCategory = 0;

    private bool mIsAsc = false;

    private int mSortOrder = 0;

    private Action<int, bool> mOnChangeListener = null;

    public override void OnPreShow()
    {
        // The prefab stays hidden and serves only as a template; CreateToggle activates each
        // clone.
        m_PrefabToggle.gameObject.SetActive(false);
        m_TitleText.text = TextGetter.Get("Sort_Title");
        m_ChangeText.text = TextGetter.Get("Sort_Change");
    }

    public override void OnPostShow()
    {
        SetCanvas(mSortOrder);
    }

    public override void OnPreClose()
    {
    }

    public override void OnPostClose()
    {
    }

    public void Init(int selectedCategory, bool isAsc, List<int> categoryList, Action<int, bool> onChangeListener, int sortOrder = 0)
    {
        mSelectedCategory = selectedCategory;
        mIsAsc = isAsc;
        mOnChangeListener = onChangeListener;

        // Switch-off is allowed while the toggles are added, so each one's initial state can be
        // set from the arguments. It is then turned off so the user cannot clear the selection.
        m_SortCategoryGroup.allowSwitchOff = true;
        for (int i = 0; i < categoryList.Count; i++)
        {
            var toggle = CreateToggle(m_SortCategoryGroup.transform, TOGGLE_POSITION[i]);
            var toggleText = string.Empty;
            var sortCategory = (eSortCategory)categoryList[i];
            // Known categories build their text key from the enum name, for example Level gives
            // "Sort_CategoryLevel". Any other value is labelled with the get-time text.
            switch (sortCategory)
            {
                case eSortCategory.GetTime:
                case eSortCategory.Level:
                case eSortCategory.Type:
                case eSortCategory.Element:
                    toggleText = TextGetter.Get(string.Format("Sort_Category{0}", sortCategory));
                    break;
                default:
                    toggleText = TextGetter.Get("Sort_CategoryGetTime");
                    break;
            }
            toggle.Initialize(m_SortCategoryGroup, categoryList[i], mSelectedCategory == categoryList[i], toggleText, OnSortCategoryChanged);
        }
        m_SortCategoryGroup.allowSwitchOff = false;

        m_SortOrderGroup.allowSwitchOff = true;
        // Exactly one order toggle starts on: ascending when isAsc is true, descending otherwise.
        var ascToggle = CreateToggle(m_SortOrderGroup.transform, TOGGLE_POSITION[ASC_TOGGLE_INDEX]);
        ascToggle.Initialize(m_SortOrderGroup, (int)eSortOrder.Asc, mIsAsc, TextGetter.Get("Sort_OrderAsc"), OnSortOrderChanged);
        var descToggle = CreateToggle(m_SortOrderGroup.transform, TOGGLE_POSITION[DESC_TOGGLE_INDEX]);
        descToggle.Initialize(m_SortOrderGroup, (int)eSortOrder.Desc, !mIsAsc, TextGetter.Get("Sort_OrderDes"), OnSortOrderChanged);
        m_SortOrderGroup.allowSwitchOff = false;

        // Stored for OnPostShow, which uses it as the canvas sorting order.
        mSortOrder = sortOrder;
    }

    private ToggleComponent CreateToggle(Transform parent, Vector3 position)
    {
        var toggle = Instantiate(m_PrefabToggle);
        toggle.gameObject.SetActive(true);
        // worldPositionStays false keeps the clone's local layout under its new group parent.
        toggle.transform.SetParent(parent, false);
        toggle.transform.SetPos(position);

        return toggle;
    }

    public void SetCanvas(int sortingOrder)
    {
        this.AddCanvas(SortingLayer.NameToID("Popup"), sortingOrder);
    }

    public void OnClickChange()
    {
        if (mOnChangeListener != null)
        {
            mOnChangeListener(mSelectedCategory, mIsAsc);
        }
    }

    public void OnSortCategoryChanged(int id, bool isOn)
    {
        // Turning a toggle off, such as when another in the group turns on, is ignored; only the
        // newly selected toggle records its id.
        if (isOn == false)
        {
            return;
        }

        TorokkoSound.PlaySelectSe();
        mSelectedCategory = id;
    }

    private void OnSortOrderChanged(int id, bool isOn)
    {
        if (isOn == false)
        {
            return;
        }

        TorokkoSound.PlaySelectSe();
        var sortOrder = (eSortOrder)id;
        // Ids other than Asc or Desc leave mIsAsc unchanged.
        switch (sortOrder)
        {
            case eSortOrder.Asc:
                mIsAsc = true;
                break;
            case eSortOrder.Desc:
                mIsAsc = false;
                break;
            default:
                break;
        }
    }
}
