/*
 * Fetches and stores one entry of a download list. The constructor reads the entry dictionary:
 * kind selects text (1) or binary (any other value), path is appended to the base URL,
 * saveFileName or a path built from the file name picks the target, and a non-empty hash turns on
 * MD5 checking. Run sends the request through NetworkAPI; on success the body is kept in
 * m_ResultStr or m_ResultByte and onSuccess is called, failure calls onError, and progress is
 * reported as deltas. ApiSave must follow a successful Run: it writes the kept body to disk and
 * reports through its own callbacks after size and hash checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;

public class DownloadOperation
{
    /// <summary>
    /// Only TextData is compared against; every other kind value, including a missing one, is
    /// handled as binary.
    /// </summary>
    public enum eDownloadCode
    {
        TextData = 1,
        BinaryData,
    }

    //------------------------------------------------
    public Dictionary<string, object> m_Dict;
    /// <summary>
    /// Set by the owner; a retry is built with the same index as the failed operation.
    /// </summary>
    public int m_RunIndex;

    public string m_BaseUrl;
    /// <summary>
    /// Value of the "kind" entry, compared with eDownloadCode.TextData to choose between text and
    /// binary handling.
    /// </summary>
    int m_Code;
    string m_Path;

    private string m_SaveFileName;

    Hashtable m_Parameter;

    // JSONで受信したデータ
    public string m_DirPath;
    public string m_FileName;

    string m_FilePath;

    private string m_Hash;
    private string m_LocalHash;

    private bool m_HashReferenceFlag;

    Action<DownloadOperation> m_onSuccess;
    Action<float> m_inProgress;
    Action<DownloadOperation> m_onError;
    /// <summary>
    /// Request codes that are still in flight; CreateUniqueCode skips them and OnConnectionEnd
    /// removes them.
    /// </summary>
    private Dictionary<uint, bool> m_showIndicatorProc = new Dictionary<uint, bool>();

    // リクエスト後取得結果
    public string m_ResultStr;
    public byte[] m_ResultByte;

    //------------------------------------------------

    Action<DownloadOperation> m_SaveSuccess;
    Action<DownloadOperation> m_SaveFailed;

    /// <summary>
    /// Last downloadProgress seen, 0 to 1; ProgressUpdate reports changes relative to it, and the
    /// owner subtracts it when this operation is retried.
    /// </summary>
    public float m_Progress;

    uint m_lastDialogCode;

    public DownloadOperation(int runIndex,string baseUrl,bool hashReferenceFlag , Dictionary<string,object> dict, 
                             Action<DownloadOperation> onSuccess , Action<float> inProgress , Action<DownloadOperation> onError)
    {
        m_RunIndex = runIndex;
        m_BaseUrl = baseUrl;
        m_Dict = dict;
        m_HashReferenceFlag = hashReferenceFlag;

        m_Code = DataGetter.GetDictDataIntZ(dict, "kind");
        m_Path = DataGetter.GetDictData<string>(dict, "path", false);
        
        m_DirPath = Util.GetDirectoryPath(m_Path);
        m_FileName = Util.GetFileName(m_Path);
        m_Hash = string.Empty;
        m_LocalHash = string.Empty;

        m_onSuccess = onSuccess;
        m_inProgress = inProgress;
        m_onError = onError;

        if (dict.ContainsKey("saveFileName"))
        {
            m_SaveFileName = DataGetter.GetDictData<string>(dict, "saveFileName", false);
        }
        else
        {
            m_SaveFileName = Util.MakeDownloadDataPath(m_FileName, m_DirPath);
        }
        if (dict.ContainsKey("hash"))
        {
            m_Hash = DataGetter.GetDictData<string>(dict, "hash", false);
        }
        // Replaces the hashReferenceFlag argument, so hash checking depends only on whether the
        // entry carries a non-empty hash.
        m_HashReferenceFlag = !string.IsNullOrEmpty(m_Hash);
    }

    private void Start()
    {
        m_FilePath = Util.MakeDownloadDataPath(m_Path, null);
    }

    public void Run()
    {
        // The first code of a new instance is 1, because the counter starts at 0 and is
        // incremented before use.
        var code = CreateUniqueCode();
        m_showIndicatorProc[code] = false;

        RunApi(code);
    }

    // APIコールを実行します。
    private void RunApi(uint code)
    {
        string i = "download_" + code + "_" + m_FileName;
        var IsSkipSaveCache = false;

        // Sends the request to m_BaseUrl followed directly by m_Path, so any separator has to be
        // part of one of them. The progress handler is passed only when a progress callback was
        // given.
        NetworkAPI.StartApi(m_BaseUrl + m_Path, m_Parameter, OnConnectionEnd, OnSuccessBase, m_inProgress != null ? OnProgressBase : null, OnErrorBase, false, code, IsSkipSaveCache, i);
    }


    // APIコールの成功時処理
    private void OnSuccessBase(UnityWebRequest request)
    {
        // Runs before the body is stored, so the last fraction up to 1 is reported before
        // onSuccess.
        ProgressUpdate(request);

        if(m_Code == (int)eDownloadCode.TextData)
        {
            // テキストの場合
            m_ResultStr = request.downloadHandler.text;
        }
        else
        {
            // バイナリデータの場合
            m_ResultByte = request.downloadHandler.data;            
        }
        
        if(m_onSuccess != null)
        {
            m_onSuccess(this);
        }

    }

    // APIコールのエラー時処理
    private IEnumerator OnErrorBase(long status, string error)
    {
        // The status and error text are not used; the owner only learns that this operation
        // failed.
        if (m_onError != null)
        {
            m_onError(this);
        }

        yield return null;
    }

    // 通信の途中経過処理
    private void OnProgressBase(UnityWebRequest request)
    {
        ProgressUpdate(request);
    }

    private void ProgressUpdate(UnityWebRequest request)
    {
        if (m_inProgress != null)
        {
            // Reports the increase since the last call: from 0.25 to 0.6 it passes 0.35, so the
            // deltas for one request add up to its current progress.
            float add = request.downloadProgress - m_Progress;
            m_inProgress(add);
        }

        m_Progress = request.downloadProgress;
    }

    /// <summary>
    /// Increments the per-instance counter and keeps going past any code still in
    /// m_showIndicatorProc.
    /// </summary>
    private uint CreateUniqueCode()
    {
        // カウンタに1足して返却
        m_lastDialogCode++;

        // 使用中のIDはスキップする
        while (m_showIndicatorProc.ContainsKey(m_lastDialogCode))
        {
            m_lastDialogCode++;
        }

        return m_lastDialogCode;
    }

    // 通信終了時
    private void OnConnectionEnd(uint code)
    {
        m_showIndicatorProc.Remove(code);
    }

    //以下はダウンロードのErrorSuccessの実装
    public void ApiSave( Action<DownloadOperation> _success , Action<DownloadOperation> _failed)
    {
        // Stored first so that every exit path, including the rejection below, reports through
        // them.
        m_SaveSuccess = _success;
        m_SaveFailed = _failed;

        // 保存先がダウンロードフォルダの外を指す場合は失敗扱い
        if (!IsInsideDownloadFolder(m_SaveFileName))
        {
            if (m_SaveFailed != null)
            {
                m_SaveFailed(this);
            }
            return;
        }

        if (m_Code == (int)eDownloadCode.TextData)
        {
            // テキストの場合
            SaveText();

        }
        else
        {
            // バイナリデータの場合
            SaveBinary();            
        }
    }

    // バイナリデータの処理
    void BinaryWriteFinish()
    {
        // 0byteで保存されてしまったか否か
        if (FileManager.GetFileSize(m_SaveFileName) > 0)
        {
            ComputeHash();

            // ファイルの正当性をチェックする
            if (m_Hash == m_LocalHash)
            {
                // 正当性が確認できたらダウンロードリストを削る
                if (m_SaveSuccess != null)
                {
                    m_SaveSuccess(this);
                }
            }
            else
            {
                // 正当性がチェックできない場合には失敗扱い
                if (m_SaveFailed != null)
                {
                    m_SaveFailed(this);
                }
            }
        }
        else
        {
            // 0byteで保存されてしまったら失敗扱い
            if (m_SaveFailed != null)
            {
                m_SaveFailed(this);
            }
        }
    }
    
    // テキストデータの書き込み処理    
    void WriteFinish()
    {
        // 0byteで保存されてしまったか否か
        if (FileManager.GetFileSize(m_SaveFileName) > 0)
        {
            // ファイルの正当性をチェック無しでダウンロードリストを削る
            if (m_SaveSuccess != null)
            {
                m_SaveSuccess(this);
            }
        }
        else
        {
            // 0byteで保存されてしまったら失敗扱い
            if (m_SaveFailed != null)
            {
                m_SaveFailed(this);
            }
        }
    }

    // データの書き込みエラー
    void WriteError(FileIO.eError error)
    {
        if (m_SaveFailed != null)
        {
            m_SaveFailed(this);
        }
    }

    // ダウンロードしたデータのMD5値を計算する
    void ComputeHash()
    {
        // Hashes the saved file read back from disk, not m_ResultByte in memory, so the check
        // covers what was actually written.
        var md5 = MD5.Create();

        FileManager.ReadBinary(m_SaveFileName, reader =>
        {
            var bytes = reader.ReadBytes();
            m_LocalHash = Util.ToHexString(md5.ComputeHash(bytes));
        }
        , failed =>
        {
            // NOP
        }
        ,
        () =>
        {
            // NOP
        });

    }

    // ダウンロードデータの保存
    void SaveMaster()
    {
        // ダウンロードするの先のフォルダを作成する
        Util.CreateDownloadDataDirectory(m_DirPath);

        // テキストデータの場合
        string fullPath = m_SaveFileName;
        FileManager.WriteEx(fullPath, SaveMasterCallback, WriteError , WriteFinish , true , false , true);

        NoBackUpDownloadFiles(fullPath);
    }

    // ダウンロードデータの保存
    void SaveMasterCallback(FileIO.IFileWriter writer)
    {
        // テキストデータの場合
        writer.Write(m_ResultStr);
    }

    // ダウンロードデータの保存
    void SaveText()
    {
        // ダウンロードするの先のフォルダを作成する
        Util.CreateDownloadDataDirectory(m_DirPath);

        // テキストデータの場合
        string fullPath = m_SaveFileName;
        FileManager.WriteEx(fullPath, SaveTextCallback, WriteError, WriteFinish, true, false, true);

        NoBackUpDownloadFiles(fullPath);
    }

    // ダウンロードデータの保存
    void SaveTextCallback(FileIO.IFileWriter writer)
    {
        // テキストデータの場合
        writer.Write(m_ResultStr);
    }

    // ダウンロードデータの保存
    void SaveBinary()
    {
        // ダウンロードするの先のフォルダを作成する
        Util.CreateDownloadDataDirectory(m_DirPath);

        string fullPath = m_SaveFileName;
        // バイナリデータの場合
        if (m_HashReferenceFlag)
        {
            FileManager.WriteEx(fullPath , SaveBinaryCallback, WriteError , BinaryWriteFinish , true , true , false);
        }
        else
        {
            FileManager.WriteEx(fullPath, SaveBinaryCallback, WriteError, WriteFinish, true, true, false);
        }

        NoBackUpDownloadFiles(fullPath);

    }
    
    // ダウンロードデータの保存
    void SaveBinaryCallback(FileIO.IFileWriter writer)
    {
        // バイナリデータの場合
        writer.Write(m_ResultByte);
    }

    private void NoBackUpDownloadFiles(string fullpath)
    {
    }

    // 保存先がダウンロードフォルダ内に収まっているか
    private static bool IsInsideDownloadFolder(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return false;
        }

        try
        {
            var root = Util.GetDownloadDataPath();
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }
}
