/*
 * Two-pane help popup: the left pane lists help titles and the right pane lists the contents of
 * the selected title. OnPreShow loads every title and content record, fills the left list, and
 * preselects the first title's contents, row width and icons. A left selection refills
 * m_HelpContentsList in place, which is the same list object that Init hands to the right
 * component, then refreshes both panes. A right selection opens HelpContentsView on that entry,
 * and that view's paging buttons call back into HelpContentsButtonCallback to step m_Index with
 * wrap-around.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class HelpView : BasePopupView {
    // Image警告対策:isRaycastTargetをfalse

    [SerializeField]
    private HelpLeftListComponent m_LeftListParts;
    [SerializeField]
    private HelpRightListComponent m_RightListParts;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Image m_IconLeft;
    [SerializeField]
    private Image m_IconRight;
    [SerializeField]
    private Sprite m_Sprite1;
    [SerializeField]
    private Sprite m_Sprite2;

    /// <summary>
    /// The contents list is shared with m_RightListParts, so Clear and Add here change what the
    /// right pane shows after its refresh.
    /// </summary>
    List<MasterHelpTitle.MasterHelpTitleData> m_HelpTitleList = new List<MasterHelpTitle.MasterHelpTitleData>();
    List<MasterHelpContents.MasterHelpContentsData> m_HelpContentsList = new List<MasterHelpContents.MasterHelpContentsData>();

    /// <summary>
    /// The full contents table, filtered by title id whenever a title is selected.
    /// </summary>
    MasterHelpContents.MasterHelpContentsData[] m_AllHelpContents;

    /// <summary>
    /// Index of the entry currently shown in HelpContentsView.
    /// </summary>
    private int m_Index;
    /// <summary>
    /// Left row selected; it starts at 0 to match the first title preselected in OnPreShow.
    /// </summary>
    private int m_LeftSelectIndex;

    //=============================================
    //関数
    //=============================================

    public override void OnPreShow() {

        // Stays 2 when no content matches the first title.
        int maxCell = 2;

        var helpTitleData = MasterHelpTitle.ToArray();
        m_AllHelpContents = MasterHelpContents.ToArray();

        for (int i = 0; i < helpTitleData.Length; ++i)
        {
            m_HelpTitleList.Add(helpTitleData[i]);
        }

        m_LeftListParts.Initialize(m_HelpTitleList, 0, LeftListCallback, LeftItemSelectCheck);


        for (int i = 0; i < m_AllHelpContents.Length; ++i)
        {
            // Index 0 is read, so at least one title is required.
            if (m_HelpTitleList[0].helpTitleid == m_AllHelpContents[i].helpTitleid) {
                m_HelpContentsList.Add(m_AllHelpContents[i]);
                // The row width comes from the first title's line value and is set once per
                // matching content.
                maxCell = m_HelpTitleList[0].line;
            }
        }

        m_LeftListParts.ListRefresh();
        m_RightListParts.ListRefresh(m_HelpContentsList,maxCell);


        // One-cell titles use m_Sprite1 for both icons, and any other width uses m_Sprite2.
        if (maxCell == 1)
        {
            m_IconLeft.sprite = m_Sprite1;
            m_IconRight.sprite = m_Sprite1;
        }
        else {
            m_IconLeft.sprite = m_Sprite2;
            m_IconRight.sprite = m_Sprite2;
        }

    }


    /// <summary>
    /// 生成後初期
    /// </summary>
    public void Init() {
        //右側を初期化
        m_RightListParts.Initialize(m_HelpContentsList, 0, RightListCallback);
    }

    /// <summary>
    /// 左のリストを選択した時
    /// </summary>
    void LeftListCallback(uint _id, int _index) {
        
        // Cleared first so the previous title's entries do not remain.
        m_HelpContentsList.Clear();
        m_LeftSelectIndex = _index;

        for (int i = 0; i < m_AllHelpContents.Length; ++i)
        {
            if (_id == m_AllHelpContents[i].helpTitleid)
            {
                m_HelpContentsList.Add(m_AllHelpContents[i]);
            }
        }
        int maxCell = 2;

        // Stops at the first title with this id; the header text changes only when a match is
        // found.
        for (int i = 0; i < m_HelpTitleList.Count; ++i) {
            if (m_HelpTitleList[i].helpTitleid == _id) {
                m_TitleText.text = m_HelpTitleList[i].title;
                maxCell = m_HelpTitleList[i].line;
                break;
            }
        }

        // The left pane is refreshed so LeftItemSelectCheck reports the new m_LeftSelectIndex.
        m_LeftListParts.ListRefresh();
        m_RightListParts.ListRefresh(m_HelpContentsList, maxCell);


        if (maxCell == 1) {
            m_IconLeft.sprite = m_Sprite1;
            m_IconRight.sprite = m_Sprite1;
        }
        else {
            m_IconLeft.sprite = m_Sprite2;
            m_IconRight.sprite = m_Sprite2;
        }
    }

    /// <summary>
    /// 選択中かどうか
    /// </summary>
    int LeftItemSelectCheck(int _selectIndex) {
        
        
        // Returns 1 for the selected left row and 0 for every other row.
        if (_selectIndex == m_LeftSelectIndex) {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// 右のリストを選択した時
    /// </summary>
    void RightListCallback(int _index) {
        m_Index = _index;
        MenuManager.OpenPopup<HelpContentsView>(v =>
        {
            // Line breaks are removed from the title so it fits a single-line header.
            v.Init(m_HelpTitleList[m_LeftSelectIndex].title.Replace("\n",string.Empty),m_HelpContentsList[m_Index], HelpContentsButtonCallback);
        });
    }

    /// <summary>
    /// HelpContentsViewコールバック
    /// </summary>
    void HelpContentsButtonCallback(int value, Action<MasterHelpContents.MasterHelpContentsData> _helpContentsViewCallback) {
        // Steps forward with wrap to the start, e.g. with 5 entries, index 4 and value 1, the
        // result 5 exceeds 4, so the index becomes 0.
        if (value > 0)
        {
            if (m_HelpContentsList.Count - 1 < m_Index + value)
            {
                m_Index = 0;
            }
            else {
                m_Index = m_Index + value;
            }
        }
        else {
            // Steps back with wrap to the end, e.g. with 5 entries, index 0 and value -1, the
            // index becomes 5 + (-1) = 4; a value of 0 falls through here and leaves the index
            // unchanged.
            if (0 > m_Index + value) {
                m_Index = m_HelpContentsList.Count + value;
            }
            else {
                m_Index = m_Index + value;
            }
        }

        // Sends the newly selected entry to the open view.
        _helpContentsViewCallback(m_HelpContentsList[m_Index]);
    }
}
