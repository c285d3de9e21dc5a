using UnityEngine;
using UnityEngine.Profiling;
using System.Text;
using System;


public class DebugProfileStats : MonoBehaviour
{

    private const int SIZE_KB = 1024;
    private const int SIZE_MB = 1048576;

    private int m_LineCount = 0;
    private long m_UsedMemSize = 0;
    private long m_MaxUsedMemSize = 0;
    private float m_LastCollectTime = 0f;
    private float m_LastCollectNum = 0;
    private float m_CollectDeltaTime = 0f;
    private float m_LastCollectDeltaTime = 0f;
    private float m_fFps = 0f;
    private float m_fUpdateFpsTime = 0f;
    private long m_AllocRate = 0;
    private long m_LastAllocMemSize = 0;
    private float m_LastAllocSet = -9999;

    void Start()
    {
        useGUILayout = false;
        m_fUpdateFpsTime = 0;
        UpdateFps(true);
    }

    //  Update FPS
    void UpdateFps(bool bForce = false)
    {
        m_fUpdateFpsTime -= TimeManager.deltaTime;
        if (bForce || m_fUpdateFpsTime <= 0.0f)
        {
            m_fFps = 1.0f / TimeManager.deltaTime;
            m_fUpdateFpsTime = 0.5f;	// Second
        }
    }

    // 表示条件チェック.
    private bool IsShow()
    {
        bool bPlaying = true;
#if UNITY_EDITOR
        bPlaying = UnityEditor.EditorApplication.isPlaying;
#else
		bPlaying = true;
#endif
        return (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispAll) && Application.isPlaying == bPlaying);
    }

    void profileStats()
    {
        int newCollectNum = GC.CollectionCount(0);
        if (m_LastCollectNum != newCollectNum)
        {
            m_LastCollectNum = newCollectNum;
            m_CollectDeltaTime = TimeManager.realtimeSinceStartup - m_LastCollectTime;
            m_LastCollectTime = TimeManager.realtimeSinceStartup;
            m_LastCollectDeltaTime = TimeManager.deltaTime;
        }
        m_UsedMemSize = GC.GetTotalMemory(false);
        if (m_UsedMemSize > m_MaxUsedMemSize)
        {
            m_MaxUsedMemSize = m_UsedMemSize;
        }

        if (TimeManager.realtimeSinceStartup - m_LastAllocSet > 0.3f)
        {
            long deltaHeapMem = m_UsedMemSize - m_LastAllocMemSize;
            m_LastAllocMemSize = m_UsedMemSize;
            m_LastAllocSet = TimeManager.realtimeSinceStartup;
            if (deltaHeapMem >= 0)
            {
                m_AllocRate = deltaHeapMem;
            }
        }
    }

    void drawStats()
    {
        StringBuilder strPool = new StringBuilder();
        m_LineCount = 0;
        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispFps))
        {
            strPool.Append("FPS:" + m_fFps.ToString("0.0")).AppendLine();
            m_LineCount++;
        }
        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispMemory))
        {
            strPool.Append("Used Mem:" + (m_UsedMemSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Max Used Mem:" + (m_MaxUsedMemSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Used Prog Heap:" + ((float)Profiler.usedHeapSize / SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Mono Used:" + ((float)Profiler.GetMonoUsedSize() / SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Mono Heap:" + ((float)Profiler.GetMonoHeapSize() / SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Total Alloc Mem:" + ((float)Profiler.GetTotalAllocatedMemory() / SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("System Memory:" + SystemInfo.systemMemorySize + " MB").AppendLine();
            m_LineCount++;
        }

        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispSubMemory))
        {
            strPool.Append("Total Reserved Mem:" + ((float)Profiler.GetTotalReservedMemory() / SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Total Unused Res-Mem:" + ((float)Profiler.GetTotalUnusedReservedMemory() / SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Graphic Memory:" + SystemInfo.graphicsMemorySize + " MB").AppendLine();
            m_LineCount++;
        }
        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispGC))
        {
            strPool.Append("Allocation rate:" + (m_AllocRate / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
            m_LineCount++;
            strPool.Append("Collection frequency:" + m_CollectDeltaTime.ToString("0.00") + " s").AppendLine();
            m_LineCount++;
            strPool.Append("Last collect delta:" + m_LastCollectDeltaTime.ToString("0.000") + " s (" + (1f / m_LastCollectDeltaTime).ToString("0.0") + " fps)").AppendLine();
            m_LineCount++;
        }

        // 作成日時
        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispBuildTime))
        {
            m_LineCount++;
        }

        float fScale = Screen.height / 960.0f;
        GUIStyle style = new GUIStyle("label");
        style.fontSize = (int)(32f * fScale);
        style.alignment = TextAnchor.UpperLeft;
        style.normal.textColor = Color.yellow;
        GUI.Box(new Rect(0f, 0f, Screen.width, (int)((style.fontSize + 2.5f) * m_LineCount)), string.Empty);
        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispBuildTime))
        {
            string viewData = string.Empty;
            try
            {
                viewData = "10/03/2018 19:56:21";
            }
            catch
            {
            }
            GUI.Label( new Rect( 5, 0, Screen.width, style.fontSize + 14 ), viewData, style);
        }

        GUI.Label(new Rect(5, style.fontSize, Screen.width, Screen.height), strPool.ToString(), style);
    }
}
