/*
 * A singleton debug log panel that keeps up to the 100 newest entries, each tagged with a running
 * number and an HH:mm:ss time. It acts as the ListView's controller, filling rows from the stored
 * list, and refreshes the view after every change. Three inspector flags act as one-shot buttons
 * that Update clears after opening, closing or resetting the panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>デバッグログ表示</summary>
public class DebugLogView : SingletonMonoBehaviour<DebugLogView>, ListView.IListController
{
    /// <summary>
    /// One log line with its number, time and color; its values cannot change after construction.
    /// </summary>
    private class LogInfo
    {
        public LogInfo(string log, int idx, string time, Color color)
        {
            Log = log;
            Idx = idx;
            Time = time;
            Color = color;
        }

        public string Log { get; private set; }
        public int Idx { get; private set; }
        public string Time { get; private set; }
        public Color Color { get; private set; }
    }

    /// <summary>
    /// Above this count the oldest entry is dropped on each add.
    /// </summary>
    private static readonly int sMaxCount = 100;

    [SerializeField]
    private ListView                m_ListView;
    [SerializeField]
    private GameObject              m_Content;
    /// <summary>
    /// Running entry number; trimming does not lower it, only Reset sets it back to zero.
    /// </summary>
    private int                     mAddCount;

    [SerializeField]
    private bool m_DebugShow;
    [SerializeField]
    private bool m_DebugClose;
    [SerializeField]
    private bool m_DebugReset;

    private List<LogInfo> mLogList = new List<LogInfo>();

    #region Monobehaviour interface

    protected override void OnAwake()
    {
        base.OnAwake();

        // Registers this view as the list's controller, then starts with the panel hidden.
        m_ListView.Initialize(this, 0, 40);
        Close();
    }

    private void Update()
    {
        // Each flag is cleared as soon as it is handled, so one tick in the inspector acts once.
        if (m_DebugShow)
        {
            m_DebugShow = false;
            Open();
        }

        if (m_DebugClose)
        {
            m_DebugClose = false;
            Close();
        }

        if(m_DebugReset)
        {
            m_DebugReset = false;
            Reset();
        }

    }
    #endregion

    private void SwitchOpenClose()
    {
        if (m_Content.activeSelf)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Open()
    {
        m_Content.SetActive(true);
    }

    public void Close()
    {
        m_Content.SetActive(false);
    }

    public void Reset()
    {
        this.mAddCount = 0;
        this.mLogList.Clear();
        m_ListView.Refresh(mLogList.Count);
    }

    public void AddLog(string text, Color color)
    {
        // For example, the 101st add gets number 101, the count reaches 101, and the oldest entry
        // is dropped, leaving numbers 2 to 101.
        mLogList.Add(new LogInfo(text, ++mAddCount, System.DateTime.Now.ToString("HH:mm:ss"), color));
        if (mLogList.Count > sMaxCount)
        {
            mLogList.RemoveAt(0);
        }
        // Refreshes with the new count so the list asks for its rows again through OnUpdateItem.
        m_ListView.Refresh(mLogList.Count);
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
        // nop
    }

    public void OnInitItem(ListView.IListItem item)
    {
        // nop
    }

    public void OnUpdateItem(int idx, ListView.IListItem item)
    {
        // Only LogListItem rows are filled; idx indexes straight into the stored list, so index 0
        // is the oldest kept entry.
        if (item is LogListItem)
        {
            LogListItem itemObj = (LogListItem)item;
            itemObj.OnUpdate(mLogList[idx].Idx, mLogList[idx].Time, mLogList[idx].Log, mLogList[idx].Color);
        }
    }
}
