/*
 * Provides a persistent singleton that gates Unity logging by a static bit mask, runs registered
 * debug commands every frame, and queues 2D debug shapes for immediate-mode drawing. The static
 * log methods test s_uState through IsEnableState before passing messages to UnityEngine.Debug,
 * and nearly every entry point carries a Conditional attribute, so its call sites compile away
 * unless CL_DEBUG or DEBUG_LOG_ENABLE is defined. The Draw*2D methods convert positions and append
 * DbgPrimitive objects to m_Primitive2DList, which OnRenderObject draws and then empties, so
 * shapes must be resubmitted every frame. Awake has to run first, because it allocates the lists.
 */
using UnityEngine;
using System;
using System.Text;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

/// <summary>
/// デバッグ用のマネージャ
/// </summary>
public class DebugManager : SingletonMonoBehaviour<DebugManager>
{
    /// <summary>
    /// デバッグのマスク
    /// </summary>
    public enum eState
    {
        /** デバッグ表示無効 */                   EnableDebug_None = 0x00,
        /** ログを表示する */                     EnableDebug_Log = 1 << 1,
        /** ウォーニングを表示する */             EnableDebug_LogWarning = 1 << 2,
        /** エラーを表示する */                   EnableDebug_LogError = 1 << 3,
        /** 例外を表示する */                     EnableDebug_LogException = 1 << 4,
        /** 画面上にログを表示する */             EnableDebug_DrawLog = 1 << 5,
        /** デバッグコマンド入力を有効にする */   EnableDebug_CommandInput = 0x00,
        /** デバッグ表示：Fpsを表示 */            EnableDebug_DispFps = 1 << 7,
        /** デバッグ表示：メモリ情報を表示 */     EnableDebug_DispMemory = 1 << 8,
        /** デバッグ表示：ネイティブヒープ情報を表示 */ EnableDebug_DispSubMemory = 1 << 9,
        /** デバッグ表示：ガベージコレクション情報を表示 */ EnableDebug_DispGC = 1 << 10,
        /** デバッグ表示：作成日時を表示 */ EnableDebug_DispBuildTime = 1 << 11,
        /** デバッグ表示：バージョンを表示 */ EnableDebug_DispVersion = 1 << 12,
        /** デバッグ表示：ユーザー情報を表示 */ EnableDebug_DispUserInfo = 1 << 13,
        /** デバッグ表示：AssetBundleキャッシュを表示 */ EnableDebug_DispAssetBundleCache = 1 << 14,
        /** デバッグ表示：画像メモリを表示 */ EnableDebug_DispImageMemory = 1 << 15,
        /** 通常デバッグメッセージ出力状態 */ EnableDebug_DispAll = EnableDebug_DispFps | EnableDebug_DispMemory | EnableDebug_DispSubMemory | EnableDebug_DispGC | EnableDebug_DispBuildTime,
        /// <summary>
        /// Combines the four console-log bits (1 &lt;&lt; 1 through 1 &lt;&lt; 4), so one
        /// SetEnableState call turns on Log, LogWarning, LogError and LogException together.
        /// </summary>
        EnableDebug_LogAllOn = EnableDebug_Log | EnableDebug_LogWarning | EnableDebug_LogError | EnableDebug_LogException,
    }
    /// <summary>
    /// ログデータ
    /// </summary>
    private class LogData 
    {
        /// <summary>
        /// カラー
        /// </summary>
        public Color color { get; set; }
        /// <summary>
        /// 文字列
        /// </summary>
        public string str { get; set; }
        /// <summary>
        /// Caps m_logDataList: addLog drops the oldest entry before adding once 30 entries are
        /// held.
        /// </summary>
        public enum LOG_DATA_MAX
        {
            VALUE = 30,
        }
        /// <summary>
        /// ログデータ
        /// </summary>
        public LogData(Color color, string strMessage )
        {
            this.color = color;
            this.str = strMessage;
        }
    }

    /// <summary>
    /// Symbols for the Conditional attributes below: a call to a marked method is compiled only
    /// where the calling code defines the symbol.
    /// </summary>
    private const string CONDITIONAL_CL_DEBUG = "CL_DEBUG";
    private const string CONDITIONAL_LOG_ENABLE = "DEBUG_LOG_ENABLE";

    // デバッグ状態
    private static uint s_uState = (uint)eState.EnableDebug_None;

    // デバッグコマンド
    private Material    m_DebugPrimitiveMaterial = null;
    /// <summary>
    /// Registration order matters, because CheckDebugCommand falls back to the entry at index 0
    /// when no name matches.
    /// </summary>
    private List<DebugCommandBase> m_DebugCommandList = null;

    // ログ
    private List<LogData>   m_logDataList = null;

    /// <summary>
    /// Scroll offset that has to persist between GUI calls, since BeginScrollView takes the old
    /// value and returns the new one.
    /// </summary>
    private Vector2 m_ScrollViewVector = Vector2.zero;

    /// <summary>
    /// CheckDebugCommand acts only when this text starts with the token "//d" and has at least one
    /// more space-separated token.
    /// </summary>
    private string m_stDebugCommandText = "//d ";

    // プリミティブ
    private List<DbgPrimitive>  m_Primitive2DList = null;
    private static StringBuilder m_LogPool = new StringBuilder();

    //----------------------------------------

    private void Awake()
    {
        // Calls the Java static setDebuggable with false through Unity's AndroidJavaClass, before
        // any singleton setup.
        AndroidJavaClass logUtil = new AndroidJavaClass("jp.clinks.lib.util.LogUtil");
        logUtil.CallStatic("setDebuggable", false);
        // Captures the flag before base.Awake, so the check below can tell whether this very call
        // made this object the singleton.
        bool IsSigletonMonoBehaviourInstance = isInstance;
        base.Awake();

        // Only the instance that has just become the singleton persists across scenes and gets its
        // lists; on a duplicate the lists stay null.
        if (IsSigletonMonoBehaviourInstance == false && isInstance == true)
        {
            DontDestroyOnLoad(this);
            m_logDataList = new List<LogData>();

            m_DebugCommandList = new List<DebugCommandBase>();
            m_Primitive2DList = new List<DbgPrimitive>();

            // Added once with the singleton, so the stats overlay lives on the same persistent
            // object.
            this.gameObject.AddComponent<DebugProfileStats>();
        }
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    private void Start()
    {
#pragma warning disable 0618
        // Built once with white; OnRenderObject uses this material for every queued primitive.
        m_DebugPrimitiveMaterial = createDebugPrimitiveMaterial(Color.white);
#pragma warning restore 0618
    }




    [Conditional(CONDITIONAL_CL_DEBUG)]
    private void Update()
    {
        // Forwards the frame delta from TimeManager to each registered command, in registration
        // order.
        for (int i = 0; i < m_DebugCommandList.Count; i++)
        {
            m_DebugCommandList[i].UpDate(TimeManager.deltaTime);
        }

    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    void OnRenderObject()
    {
        Material mat = m_DebugPrimitiveMaterial;

        // Skips the pass and matrix setup entirely when nothing was queued this frame.
        if (m_Primitive2DList.Count >= 1)
        {
            mat.SetPass(0);
            GL.PushMatrix();
            GL.LoadOrtho();
            GL.LoadPixelMatrix();
            // Full-screen viewport with the pixel matrix makes the queued coordinates plain screen
            // pixels, origin at the bottom left and y pointing up.
            GL.Viewport(new Rect(0, 0, Screen.width, Screen.height));
            for (int i = 0; i < m_Primitive2DList.Count; i++)
            {
                m_Primitive2DList[ i ].Draw(mat);
            }
            // Emptying the queue after drawing means a shape shows for one frame only unless its
            // Draw*2D call is repeated.
            m_Primitive2DList.Clear();
            GL.PopMatrix();
        }
    }



    /// <summary>
    /// デバッグ用コマンドの登録
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public void EntryDebugCommand(DebugCommandBase inst)
    {
        // Duplicates are not checked; a command added twice is updated twice per frame.
        m_DebugCommandList.Add(inst);
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    private void CheckDebugCommand()
    {
        // 文字列をバラす
        string[] split_str = m_stDebugCommandText.Split(' ');

        // The text needs the prefix plus at least one token, e.g. "//d warp" splits into two
        // parts.
        if (split_str.Length < 2) return;
        if (split_str[0] != "//d") return;

        int nFindIndex = -1;
        for (int i = 0; i < m_DebugCommandList.Count; i++)
        {
            if (split_str[1] == m_DebugCommandList[i].GetName())
            {
                nFindIndex = i;
                break;
            }
        }
        if (nFindIndex == -1)
        {
            // An unknown command name falls back to the first registered command, which then
            // receives every token after the prefix.
            nFindIndex = 0;
        }

        int nIndex = 2;
        // For index 0 the tokens start right after the prefix; for any other match the matched
        // name token is skipped.
        if (nFindIndex==0)
        {
            nIndex = 1;
        }

        // バラしたトークンの数
        int token_num = split_str.Length - nIndex;

        // コマンドのトークンは最低でも一つ必要
        if (token_num <= 0) return;

        // コマンド移送用
        string[] token_array = new string[token_num];

        // コマンド移送
        int offset = 0;
        // Example: "//d warp 3 4" with "warp" at index 2 gives nIndex 2, token_num 2 and
        // token_array {"3", "4"}.
        for (int i = nIndex; i < split_str.Length; i++)
        {
            token_array[offset] = split_str[i];
            ++offset;
        }

        if (m_DebugCommandList[nFindIndex].OnMessage(token_array) == true)
        {
        }
    }

    /// <summary>
    /// デバッグコマンド用のデバッグログを出力
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    private void DrawLog()
    {
        // スクロールビューで表示
        if (!IsEnableState(eState.EnableDebug_DrawLog)) return;
        // Rebuilds the whole text each call by joining every stored entry, one per line.
        string stStr = string.Empty;

        for (int i = 0; i < m_logDataList.Count; i++)
        {
			stStr += m_logDataList[ i ].str + "\n";
		}

        // Scales the layout against a 960-pixel-high reference screen.
        float fScale = Screen.height / 960.0f;

        float fDisp = 300.0f * fScale;
        float add_y = 60.0f * fScale;


        // Example: a 1920-high screen gives scale 2, a 3000-high content area, and a 600-high view
        // placed at y 1200, leaving 120 pixels below it.
        Rect initialRect	= new Rect( 0.0f, 0.0f, Screen.width, 1500.0f * fScale );	// デバッグログの3つ分
        Rect scrollViewRect	= new Rect( 0, Screen.height- fDisp- add_y, Screen.width, fDisp );

        // The returned offset is stored so the scroll position survives to the next GUI pass.
        m_ScrollViewVector	= GUI.BeginScrollView( scrollViewRect, m_ScrollViewVector, initialRect);
        // Edits typed into the area are lost, because stStr is rebuilt from m_logDataList on the
        // next call.
        stStr = GUI.TextArea( initialRect, stStr );

        GUI.EndScrollView();
    }

    /// <summary>
    /// デバッグ表示の状態を取得
    /// </summary>
    public static bool IsEnableState(eState state)
    {
        // Tests the shared mask against the given state bits; s_uState starts at EnableDebug_None,
        // so nothing is enabled until SetEnableState is called.
        return Util.IsAnyOneBit(s_uState, (uint) state);
    }

    /// <summary>
    /// デバッグ状態を有効にする
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void SetEnableState(eState state)
    {
        // s_uState changes only here and in ResetEnableState, both of which need CL_DEBUG, so the
        // runtime gates in the log methods stay closed without that symbol.
        Util.SetBit(ref s_uState, (uint) state);
    }

    /// <summary>
    /// デバッグ状態を無効にする
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void ResetEnableState(eState state)
    {
        Util.ResetBit(ref s_uState, (uint)state);
    }

    //------------------------------

    /// <summary>
    /// ブレイク
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void Break()
    {
        Debug.Break();
    }
    /// <summary>
    /// ログ
    /// </summary>
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    public static void Log(string strMessage, string color = "#FFFFFF")
    {
        // Output needs both the DEBUG_LOG_ENABLE symbol at the call site and the EnableDebug_Log
        // bit at run time.
        Log2(strMessage, color);
    }
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    private static void Log2(string strMessage, string color = "#FFFFFF")
    {
        if (IsEnableState(eState.EnableDebug_Log))
        {
            if (!string.IsNullOrEmpty(strMessage))
            {
                // Wraps the text in a rich-text color tag, e.g. "hit" with "#FF0000" becomes
                // "<color=#FF0000>hit</color>"; a null or empty message is logged unwrapped.
                strMessage = string.Format("<color={0}>{1}</color>", color, strMessage);
            }
            Debug.Log(strMessage);
        }
    }

    /// <summary>
    /// 警告ログ出力
    /// </summary>
    /// <param name="strMessage"></param>
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    public static void LogWarning(string strMessage, string color = null)
    {
        LogWarning2(strMessage, color);
    }
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    private static void LogWarning2(string strMessage, string color = null)
    {
        if (IsEnableState(eState.EnableDebug_LogWarning))
        {
            if (!string.IsNullOrEmpty(strMessage))
            {
                // Same wrapping as Log2, but the default color here is null rather than white.
                strMessage = string.Format("<color={0}>{1}</color>", color, strMessage);
            }
            Debug.LogWarning( strMessage );
        }
    }
    /// <summary>
    /// エラーログ
    /// </summary>
    /// <param name="strMessage"></param>
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    public static void LogError(string strMessage, string color = null)
    {
        LogError2(strMessage, color);
    }
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    private static void LogError2(string strMessage, string color = null)
    {
        if (IsEnableState(eState.EnableDebug_LogError))
        {
            if (!string.IsNullOrEmpty(strMessage))
            {
                strMessage = string.Format("<color={0}>{1}</color>", color, strMessage);
            }
            Debug.LogError( strMessage );
        }
    }
    /// <summary>
    /// 例外
    /// </summary>
    /// <param name="exception"></param>
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    public static void LogException( Exception exception )
    {
        LogException2(exception);
    }
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    private static void LogException2(Exception exception)
    {
        if (IsEnableState(eState.EnableDebug_LogException))
        {
            // Exceptions carry no color; only the EnableDebug_LogException bit decides whether
            // they reach the console.
            Debug.LogException( exception );
        }
    }
    /// <summary>
    /// 例外
    /// </summary>
    /// <param name="exception"></param>
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    public static void LogException( Exception exception, UnityEngine.Object context )
    {
        LogException2(exception, context);
    }
    [Conditional(CONDITIONAL_LOG_ENABLE)]
    private static void LogException2(Exception exception, UnityEngine.Object context)
    {
        if (IsEnableState(eState.EnableDebug_LogException))
        {
            Debug.LogException(exception, context);
        }
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void LogAppend(string str, string color = "")
    {
        // A non-empty color adds a tag with the color in quotes; otherwise the text is appended as
        // is.
        if (!string.IsNullOrEmpty(color))
        {
            m_LogPool.AppendFormat("<color=\"{0}\">{1}</color>", color, str);
        }
        else
        {
            m_LogPool.Append(str);
        }
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void LogAppendLine(string str, string color = "")
    {
        m_LogPool.AppendLine();
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void LogAppendLine()
    {
        m_LogPool.AppendLine();
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void Flush()
    {
        // Removing the full length empties the shared builder.
        m_LogPool.Remove(0, m_LogPool.Length);
    }

    //------------------------------

    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void Assert(bool isError)
    {
        if (isError)
        {
        }
    }
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void AssertMsg(bool isError, string strMessage)
    {
        if (isError)
        {
        }
    }

    /// <summary>
    /// 画面上にログをだすための関数
    /// </summary>
    /// <param name="color">色.</param>
    /// <param name="strMessage">Error message.</param>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    static private void addLog(Color color, string strMessage)
    {
        // 設定がOffなら処理を行わない
        if (!isInstance) return;

        //-----
        if (SingletonMonoBehaviour<DebugManager>.Instance.m_logDataList.Count >= (int)LogData.LOG_DATA_MAX.VALUE)
        {
            // Drops the oldest entry, so the on-screen log keeps the latest 30 messages.
            SingletonMonoBehaviour<DebugManager>.Instance.m_logDataList.RemoveAt(0);
        }
        string str = "[log] ";
        // The prefix is picked by exact color: red gives "[err] ", yellow "[war] ", green
        // "[Exception] ", any other "[log] "; e.g. yellow and "low hp" store "[war] low hp".
        if (color == Color.red)
        {
            str = "[err] ";
        }
        else if (color == Color.yellow)
        {
            str = "[war] ";
        }
        else if (color == Color.green)
        {
            str = "[Exception] ";
        }
        strMessage = str + strMessage;
        SingletonMonoBehaviour<DebugManager>.Instance.m_logDataList.Add(new LogData(color, strMessage));
    }

    //-------------------------------------
    public static bool isDebugBuild
    {
        // Reports Unity's own development-build flag and, unlike most members here, is not removed
        // by any Conditional symbol.
        get { return Debug.isDebugBuild; }
    }

    //------------------------------
    // 描画関数
    //------------------------------

    /// <summary>
    /// 3D空間に線を描画する
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0f, bool depthTest = true)
    {
        // A duration of 0 draws the line for a single frame; depthTest lets nearer geometry hide
        // it.
        Debug.DrawLine(start, end, color, duration, depthTest);
    }
    /// <summary>
    /// 3D空間に光線を描画する
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0.0f, bool depthTest = true)
    {
        Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    [Conditional("UNITY_EDITOR")]
    static public void DisplayDialog(string title, string msg, string btn0, string btn1, ref bool bResult)
    {
    }

    [Conditional(CONDITIONAL_CL_DEBUG)]
    [Conditional("UNITY_EDITOR")]
    static public void DisplayDialogComplex(string title, string message, string ok, string cancel, string alt, ref int nResult)
    {
    }

#pragma warning disable 0618
    [Obsolete("Creating materials from shader source string will be removed in the future. Use Shader assets instead.")]
    private Material createDebugPrimitiveMaterial(Color color)
    {
        // Builds a shader from source with the given color as _Color, depth writes on, alpha
        // blending and lighting off.
        return new Material("Shader \"Lines/Background\" { Properties { _Color (\"Main Color\", Color) = ("+
            color.r + "," +color.g + "," +color.b + "," +color.a +
            ") } SubShader { Pass { ZWrite on Blend SrcAlpha OneMinusSrcAlpha Colormask RGBA Lighting Off Offset 1, 1 Color[_Color] }}}");
    }
#pragma warning restore 0618
    
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void DrawLine2D(Vector2 pos1,
                                    Vector2 pos2,
                                    Color color)
    {
        // Without the singleton the shape is dropped silently, because the queue lives on the
        // instance.
        if (isInstance)
        {
            DbgLine2D inst = new DbgLine2D();

            inst.m_Color = color;
            // Unlike the other Draw*2D methods, the line points are used as pixel coordinates
            // without centering.
            inst.m_Pos1 = new Vector3(pos1.x, pos1.y, 0);
            inst.m_Pos2 = new Vector3(pos2.x, pos2.y, 0);

            DebugManager.Instance.m_Primitive2DList.Add( inst );
        }
    }
    /// <summary>
    /// 矩形を描画する
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void DrawLineRect2D(Vector2 pos, float fWidth, float fHeight, Color color)
    {
        if (isInstance)
        {
            // Moves the origin from the screen center to pixel space and flips y, so a positive y
            // moves down; e.g. 1080x1920 with pos (100, 200) gives (640, 760).
            pos.x += Screen.width >> 1;
            pos.y = -pos.y + (Screen.height >> 1);

            // The width and height are full sizes, so the corners lie half of each away from the
            // center.
            float w = fWidth / 2;
            float h = fHeight / 2;

            DbgLineRect2D inst = new DbgLineRect2D();

            inst.m_Color = color;

            // Corners go bottom-left, top-left, top-right, bottom-right in pixel space, the order
            // DbgLineRect2D pairs into edges.
            inst.m_Pos1 = new Vector3(pos.x - w, pos.y - h, 0);
            inst.m_Pos2 = new Vector3(pos.x - w, pos.y + h, 0);
            inst.m_Pos3 = new Vector3(pos.x + w, pos.y + h, 0);
            inst.m_Pos4 = new Vector3(pos.x + w, pos.y - h, 0);

            DebugManager.Instance.m_Primitive2DList.Add( inst );
        }
    }

    /// <summary>
    /// 矩形を描画する
    /// </summary>
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void DrawRect2D(Vector2 pos, float fWidth, float fHeight, Color color)
    {
        if ( isInstance )
        {
            pos.x += Screen.width >> 1;
            pos.y = -pos.y + (Screen.height >> 1);

            float w = fWidth / 2;
            float h = fHeight / 2;

            DbgRect2D inst = new DbgRect2D();
    
            inst.m_Color = color;
    
            // Same corner order as the outline, fed in sequence to a quad.
            inst.m_Pos1 = new Vector3(pos.x - w, pos.y - h, 0);
            inst.m_Pos2 = new Vector3(pos.x - w, pos.y + h, 0);
            inst.m_Pos3 = new Vector3(pos.x + w, pos.y + h, 0);
            inst.m_Pos4 = new Vector3(pos.x + w, pos.y - h, 0);

            DebugManager.Instance.m_Primitive2DList.Add( inst );
        }
    }
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void DrawLineCircle2D(Vector2 pos, float fR, Color color)
    {
        if (isInstance)
        {
            pos.x += Screen.width >> 1;
            pos.y = -pos.y + (Screen.height >> 1);

            DbgLineCircle2D inst = new DbgLineCircle2D();
    
            inst.m_Color = color;
    
            // The converted pixel position becomes the circle's center.
            inst.m_Pos = new Vector3(pos.x, pos.y, 0);
            // The radius is taken in pixels, with no scaling.
            inst.m_fR = fR;


            DebugManager.Instance.m_Primitive2DList.Add( inst );
        }
    }
    [Conditional(CONDITIONAL_CL_DEBUG)]
    public static void DrawCircle2D(Vector2 pos, float fR, Color color)
    {
        if (isInstance)
        {
            pos.x += Screen.width >> 1;
            pos.y = -pos.y + (Screen.height >> 1);

            DbgCircle2D inst = new DbgCircle2D();
    
            inst.m_Color = color;
    
            inst.m_Pos = new Vector3(pos.x, pos.y, 0);
            // The filled circle is built from 12 triangles around this center and radius.
            inst.m_fR = fR;


            DebugManager.Instance.m_Primitive2DList.Add( inst );
        }
    }
}
