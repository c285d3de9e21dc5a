/// <summary>
/// Builds the on-screen debug readout. The sampling methods store FPS, managed-heap size, peak
/// size, allocation rate and gen-0 collection timing in cached fields and strings. MakeDebugText
/// then assembles the text sections enabled by DebugManager state flags, reading those cached
/// values alongside profiler totals it queries itself. Awake destroys this component's GameObject
/// as soon as it wakes. OnChangeDebugState shows or hides the content panel, and
/// SetApplicationInfoText fills a separate label.
/// </summary>
public class DebugInfoView : UnityEngine.MonoBehaviour
{
    private void Awake()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_ApplicationInfoText = null;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_DebugText = null;

    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform m_Contents = null;

    private void OnChangeDebugState()
    {
        // EnableDebug_DispAll gates the whole panel; the per-section flags checked in
        // MakeDebugText only choose lines inside it.
        bool isEnableDispDebugInfo = DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispAll);
        m_Contents.gameObject.SetActive(isEnableDispDebugInfo);
    }

    private void UpdateMemoryInfo()
    {
        float now = TimeManager.realtimeSinceStartup;

        // A change in the generation-0 collection count means at least one collection ran since
        // the last call. The interval is measured from when the previous change was noticed, and
        // from time 0 the first time.
        int collectionCount = System.GC.CollectionCount(0);
        if (m_LastCollectCount != collectionCount)
        {
            m_LastCollectCount = collectionCount;
            float collectDeltaTime = now - m_LastCollectTime;
            m_CollectDeltaTimeString = collectDeltaTime.ToString(COLLECT_DELTA_TIME_FORMAT);
            m_LastCollectTime = TimeManager.realtimeSinceStartup;

            float deltaTime = TimeManager.deltaTime;
            // Records the frame that saw the collection; for example, deltaTime 0.02 gives "0.020
            // s(50.0 fps)".
            m_LastCollectDeltaTimeString = string.Format(LAST_COLLECT_DELTA_TIME_FORMAT, deltaTime, 1f / deltaTime);
        }

        // GetTotalMemory(false) reads the heap size without forcing a collection. m_MaxUsedMemory
        // starts at -1, so the first sample always sets the peak string.
        m_CurrentUsedMemory = System.GC.GetTotalMemory(false);
        if (m_MaxUsedMemory < m_CurrentUsedMemory)
        {
            m_MaxUsedMemory = m_CurrentUsedMemory;
            m_MaxUsedMemoryString = UtilMath.ToMegaBytes(m_CurrentUsedMemory).ToString(MEMORY_FORMAT);
        }

        // Allocation is sampled in windows longer than 0.3 s, so the figure is growth per window,
        // not per second. A negative delta, as after a collection, still moves the baseline but
        // keeps the previous string.
        if (now - m_LastAllocSetTime > 0.3f)
        {
            long deltaSize = (m_CurrentUsedMemory - m_LastAllocMemory);

            m_LastAllocMemory = m_CurrentUsedMemory;
            m_LastAllocSetTime = now;

            if (deltaSize >= 0)
            {
                m_AllocRateString = UtilMath.ToMegaBytes(deltaSize).ToString(MEMORY_FORMAT);
            }
        }
    }

    /// <summary>
    /// Counts m_UpdateFPSTime down by frame time and refreshes m_FPS when it reaches zero or
    /// forceUpdate is set, so the readout changes about every 0.5 s. It starts at 0, so the first
    /// call always updates. The value comes from one frame: deltaTime 0.025 gives "40.0".
    /// </summary>
    private void UpdateFPS(bool forceUpdate = false)
    {
        float deltaTime = TimeManager.deltaTime;
        m_UpdateFPSTime -= deltaTime;
        if (m_UpdateFPSTime <= 0f || forceUpdate)
        {
            m_UpdateFPSTime = UPDATE_FPS_TIME;
            m_FPS = (1f / deltaTime).ToString(FPS_FORMAT);
        }
    }

    private string MakeDebugText(out int lineNumber)
    {
        // Resetting Length reuses the one builder on every call. lineNumber counts one per
        // AppendLine, so it equals the number of lines in the result.
        m_StringBuilder.Length = 0;
        lineNumber = 0;

        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispFps))
        {
            // This line is a fixed literal, not the current time.
            m_StringBuilder.Append("10/03/2018 19:56:21").AppendLine(); lineNumber += 1;

            // fps
            m_StringBuilder.Append("FPS:").Append(m_FPS).AppendLine(); lineNumber += 1;
        }

        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispMemory))
        {
            // memory
            m_StringBuilder.Append("Used Mem:").Append(UtilMath.ToMegaBytes(m_CurrentUsedMemory).ToString(MEMORY_FORMAT)).Append(MEGA_BYTES_STRING).AppendLine(); lineNumber += 1;
            m_StringBuilder.Append("Max Used Mem:").Append(m_MaxUsedMemoryString).Append(MEGA_BYTES_STRING).AppendLine(); lineNumber += 1;
            // Unlike the cached fields, the Profiler totals are queried fresh on every call.
            m_StringBuilder.Append("Total Alloc Mem:").Append(UtilMath.ToMegaBytes(UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong()).ToString(MEMORY_FORMAT)).Append(MEGA_BYTES_STRING).AppendLine(); lineNumber += 1;
            m_StringBuilder.Append("System Memory:").Append(m_SystemMemory).Append(MEGA_BYTES_STRING).AppendLine(); lineNumber += 1;
        }

        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispSubMemory))
        {
            m_StringBuilder.Append("Total Reserved Mem:").Append(UtilMath.ToMegaBytes(UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong()).ToString(MEMORY_FORMAT)).Append(MEGA_BYTES_STRING).AppendLine(); lineNumber += 1;
            m_StringBuilder.Append("Total Unused Res-Mem:").Append(UtilMath.ToMegaBytes(UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemoryLong()).ToString(MEMORY_FORMAT)).Append(MEGA_BYTES_STRING).AppendLine(); lineNumber += 1;
            m_StringBuilder.Append("Graphic Memory:").Append(m_GraphicMemory).AppendLine(); lineNumber += 1;
        }

        if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispGC))
        {
            // GC
            m_StringBuilder.Append("Allocation rate:").Append(m_AllocRateString).Append(MEGA_BYTES_STRING).AppendLine(); lineNumber += 1;
            m_StringBuilder.Append("Collection frequency:").Append(m_CollectDeltaTimeString).Append(SECONDS_STRING).AppendLine(); lineNumber += 1;
            m_StringBuilder.Append("Last collect delta:").Append(m_LastCollectDeltaTimeString).AppendLine(); lineNumber += 1;
        }

        return m_StringBuilder.ToString();
    }

    public void SetApplicationInfoText(string info)
    {
        m_ApplicationInfoText.text = info;
    }

    //--------------------------------------------------------------

    private static readonly string MEGA_BYTES_STRING = " MB";
    private static readonly string MEMORY_FORMAT = "0.00";

    private static readonly string FPS_FORMAT = "0.0";

    private static readonly string LAST_COLLECT_DELTA_TIME_FORMAT = "{0:0.000} s({1:0.0} fps)";

    private static readonly string SECONDS_STRING = " s";
    private static readonly string COLLECT_DELTA_TIME_FORMAT = "0.00";

    private const float UPDATE_FPS_TIME = 0.5f;

    private const float TEXT_LINE_HEIGHT = 16f;
    private const float CONTENTS_OFFSET_HEIGHT = 5f;

    private string m_SystemMemory = string.Empty;
    private string m_GraphicMemory = string.Empty;
    private string m_FPS = string.Empty;

    //--------------------------------------------------------------

    private float   m_UpdateFPSTime = 0f;
    private long    m_CurrentUsedMemory = 0;
    private long    m_MaxUsedMemory = -1;
    private string  m_MaxUsedMemoryString = string.Empty;

    private int     m_LastCollectCount = 0;
    private float   m_LastCollectTime = 0f;
    private string  m_CollectDeltaTimeString = string.Empty;

    private long    m_LastAllocMemory = 0;
    private float   m_LastAllocSetTime = 0f;
    private string  m_AllocRateString = string.Empty;

    private string  m_LastCollectDeltaTimeString = string.Empty;

    private System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();
}
