/*
 * Loads a key=value text resource into one static dictionary and serves lookups by key, with a
 * persistent helper component that pushes texts to registered listeners. Initialize reads the file
 * through FileManager, GenerateText parses it, and the completion callback reports success after
 * Done turns true; Get throws until then. The nested TextUpdater calls every registered action
 * with its key's text when loading first finishes or the language changes. It also serves requests
 * added after loading within the same frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class TextGetter
{
    private readonly char KV_SEPARATOR = '=';
    private readonly string LINE_SEPARATOR = Environment.NewLine;

    private Dictionary<string, string> mTextDic;
    private bool mDone;
    private string mErrorMsg = string.Empty;
    private SystemLanguage m_Language = SystemLanguage.Unknown;

    private static TextUpdater s_Updater;

    public static bool Done
    {
        get { return (sInstance != null) ? sInstance.mDone : false; }
    }

    public static SystemLanguage language
    {
        get { return (sInstance != null) ? sInstance.m_Language : SystemLanguage.Unknown; }
    }

    /// <summary>
    /// Runs before the first scene loads, so s_Updater exists before scene scripts can call
    /// AddTextUpdater; its object survives scene changes.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        GameObject go = new GameObject();
        UnityEngine.Object.DontDestroyOnLoad(go);
        s_Updater = go.AddComponent<TextUpdater>();
    }

    public static void AddTextUpdater(string key, Action<string> action)
    {
        s_Updater.AddRequest(key, action);
    }

    public static void RemoveTextUpdater(string key, Action<string> action)
    {
        s_Updater.RemoveRequest(key, action);
    }

    private static TextGetter sInstance = new TextGetter();

    /// <summary>
    /// 多言語リソースをロードし、構築します。
    /// </summary>
    /// <param name="path"></param>
    private void InitializeText(string path, Action<bool> onInitComplete, string languageName = "")
    {
        // Cleared first so Get throws and TextUpdater stays quiet while this load is in progress.
        mDone = false;

        if (!FileManager.IsFileExists(path))
        {
            // Falls back to the download folder, e.g. a languageName of "en" gives Text/en.txt
            // under that path; reading is still attempted when neither file exists.
            path = Util.GetDownloadDataPath() + "Text/" + languageName + ".txt";
            if (!FileManager.IsFileExists(path))
            {
                mErrorMsg = "File Not exist.";
            }
        }

        FileManager.Read(path, reader =>
        {
            bool success = false;
            try
            {
                string content = reader.ReadToEnd();
                GenerateText(content);
                success = true;
                return;
            }
            catch (Exception ex)
            {
                mErrorMsg = ex.Message;
                return;
            }
            finally
            {
                // Done is set in finally; the callback receives false when reading or parsing threw.
                mDone = true;
                if (onInitComplete != null)
                {
                    onInitComplete(success);
                }
            }
        });
    }

    private void GenerateText(string str)
    {
        // Splits on each character of Environment.NewLine, so a "\r\n" separator leaves empty
        // entries that the next check skips.
        string[] lines = str.Split(LINE_SEPARATOR.ToCharArray());

        foreach (string line in lines)
        {
            if (string.IsNullOrEmpty(line)) continue;
            if (line.StartsWith("#"))
            {
                continue;
            }

            int separatorIndex = line.IndexOf(KV_SEPARATOR);

            if (separatorIndex < 0) continue;

            string k = line.Substring(0, separatorIndex).Trim();
            // The key is trimmed, but the value keeps everything after the first '=', spaces and
            // later '=' signs included: "title = A=B" stores key "title" with value " A=B".
            string v = line.Substring(separatorIndex + 1);

            if (string.IsNullOrEmpty(k)) continue;
            if (string.IsNullOrEmpty(v)) continue;

            if (mTextDic == null)
            {
                mTextDic = new Dictionary<string, string>();
            }

            // mTextDic is not cleared between loads, so a key that is already present, from this
            // file or an earlier one, keeps its first value.
            if (mTextDic.ContainsKey(k)) continue;

            mTextDic.Add(k, v);
        }
    }

    public static void Initialize(string path, Action<bool> onInitComplete)
    {
        sInstance.InitializeText(path, onInitComplete);
    }

    public static void Initialize(string path, Action<bool> onInitComplete, string language)
    {
        sInstance.InitializeText(path, onInitComplete, language);
    }

    public static void Initialize(string path, SystemLanguage language, Action<bool> onInitComplete)
    {
        // This overload passes no language name, so its fallback path is Text/.txt. The language
        // is recorded only on success, and TextUpdater watches that value to rebroadcast.
        sInstance.InitializeText(path, (success) =>
        {
            if (success)
            {
                sInstance.m_Language = language;
            }
            onInitComplete(success);
        });
    }

    private string GetText(string key)
    {
        if (!mDone) throw new Exception("Call Initialize before get text.");

        if (mTextDic != null && mTextDic.ContainsKey(key))
        {
            // The two characters backslash and n in a stored value become a line break; a missing
            // key or an unloaded dictionary gives an empty string.
            return mTextDic[key].Replace("\\n", "\n");
        }
        else
        {
            return string.Empty;
        }
    }

    public static string Get(string key)
    {
        return sInstance.GetText(key);
    }

    private void ReaseText()
    {
        if (mTextDic != null)
        {
            mTextDic.Clear();
            // Done stays true after this, so later lookups return empty strings rather than
            // throwing.
            mTextDic = null;
        }
    }

    public static void Release()
    {
        sInstance.ReaseText();
    }

    /// <summary>
    /// MonoBehaviourのコールバックを利用してテキスト更新を行うパターン
    /// テキスト参照の多いGWのデバッグ用限定で使うのがいいかもしれない
    /// </summary>
    private class TextUpdater : MonoBehaviour
    {

        /// <summary>
        /// Written only while Done is true, so once the first load has completed, only a change of
        /// TextGetter.language triggers a rebroadcast.
        /// </summary>
        private bool m_OldDone;
        private bool m_DelayDirty;
        
        private SystemLanguage m_OldLanguage = SystemLanguage.Unknown;
        /// <summary>
        /// Frame in which Update last ran; AddRequest compares it with the current frame.
        /// </summary>
        private int m_UpdateFrameCount = -1;

        /// <summary>
        /// Actions added after loading that still wait for this object's Update; every action here
        /// is also in m_TextRequest.
        /// </summary>
        private readonly Dictionary<string, List<Action<string>>> m_DelayRequest = new Dictionary<string, List<Action<string>>>();
        private readonly Dictionary<string, List<Action<string>>> m_TextRequest = new Dictionary<string, List<Action<string>>>();
        
        public void AddRequest(string key, Action<string> action)
        {
            // If Update has not run yet this frame, the action is queued for it; if it already
            // ran, the text is delivered at once. Before loading is done, the action only waits in
            // m_TextRequest for the broadcast.
            if (TextGetter.Done)
            {
                // 同フレームに複数のクラスが追加でテキストを参照する場合
                if (m_UpdateFrameCount != Time.frameCount)
                {
                    List<Action<string>> list;
                    if (!m_DelayRequest.TryGetValue(key, out list))
                    {
                        list = new List<Action<string>>();
                        m_DelayRequest.Add(key, list);
                    }
                    list.Add(action);
                    m_DelayDirty = true;
                }
                else if (TextGetter.Done)
                {
                    action(TextGetter.Get(key));
                }
            }

            List<Action<string>> textList;
            if (!m_TextRequest.TryGetValue(key, out textList))
            {
                textList = new List<Action<string>>();
                m_TextRequest.Add(key, textList);
            }
            // Every action is kept here in all cases, so it gets the text again on each later
            // language change until it is removed.
            textList.Add(action);
        }

        public void RemoveRequest(string key, Action<string> action)
        {
            List<Action<string>> list;
            if (m_DelayDirty && m_DelayRequest.TryGetValue(key, out list))
            {
                list.Remove(action);
            }
            // The key must have been added before; the indexer throws for an unknown key.
            m_TextRequest[key].Remove(action);
        }

        void Update()
        {
            if (TextGetter.Done)
            {

                if (m_OldDone != TextGetter.Done || m_OldLanguage != TextGetter.language)
                {
                    // The broadcast below reaches waiting actions through m_TextRequest, so their
                    // delayed entries are dropped to avoid a second call.
                    if (m_DelayDirty)
                    {
                        foreach (KeyValuePair<string, List<Action<string>>> request in m_DelayRequest)
                        {
                            if (0 < request.Value.Count)
                            {
                                request.Value.Clear();
                            }
                        }
                        m_DelayDirty = false;
                    }
                    
                    foreach (KeyValuePair<string, List<Action<string>>> request in m_TextRequest)
                    {
                        string text = TextGetter.Get(request.Key);
                        foreach (Action<string> action in request.Value)
                        {
                            action(text);
                        }
                    }
                    m_OldDone = TextGetter.Done;
                    m_OldLanguage = TextGetter.language;
                }
                else if (m_DelayDirty)
                {
                    foreach (KeyValuePair<string, List<Action<string>>> request in m_DelayRequest)
                    {
                        if (0 < request.Value.Count)
                        {
                            string text = TextGetter.Get(request.Key);
                            foreach (Action<string> action in request.Value)
                            {
                                action(text);
                            }
                            request.Value.Clear();
                        }
                    }
                    m_DelayDirty = false;
                }
            }

            m_UpdateFrameCount = Time.frameCount;
        }

    }

}
