/*
 * Keeps the device's downloaded files in step with the server's download list. A run first reads
 * the local record dllist.txt into m_LocalDownloadList, then asks the server for its list. It
 * keeps only entries whose path is new or whose fileVersion differs, checks free storage for their
 * total size, and hands them to a new DownloadOperator. Each saved file is written back into the
 * record, and the whole record is serialized again to dllist.txt. The run ends by posting the
 * master version to the server and calling the stored finish callback, and failed list and version
 * posts are retried without limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CLMiniJSON;
using System.IO;

/// <summary>
/// The callbacks and the record live in shared fields, so a second run started before the first
/// ends replaces the callbacks the first will call.
/// </summary>
public class DownloadManager : SingletonMonoBehaviour<DownloadManager>
{
    public delegate void DownloadFinished(bool isSuccess);
    public delegate void FileVersionCheckFinished(bool isSuccess);
    public delegate void FileVersionCheckProgress(float progress);

    private FileVersionCheckFinished m_FileCheckFinishCallback = null;
    private FileVersionCheckProgress m_FileCheckProgressCallback = null;

    /// <summary>
    /// Given to every DownloadOperator that DownloadStart creates, so it stays in force until a
    /// later DownloadStartWithListApi call replaces it.
    /// </summary>
    private DownloadOperator.DownloadProgress m_DownloadProgressCallback = null;

    // 保存済みのデータをロードしたものを保持しておく
    private Dictionary<string, object> m_LocalDownloadList = null;
    private DownloadFinished m_DownloadFinishCallback = null;

    void Awake()
    {
        // isInstance is read before base.Awake runs, so DontDestroyOnLoad is applied only when it
        // was false before that call and true after it.
        bool isFirst = isInstance;
        base.Awake();
        if (!isFirst && isInstance)
        {
            DontDestroyOnLoad(this);
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    // ダウンロードリストの確認。ダウンロード用のリストと端末のダウンロード済みリストで更新したいマスターデータのリストを作る
    public void LocalFileCheck(FileVersionCheckFinished _finish, FileVersionCheckProgress _progress)
    {
        m_FileCheckFinishCallback = _finish;
        m_FileCheckProgressCallback = _progress;
        LoadLocalList(DownloadListApiPost);
    }

    // リストとローカルに保存されているデータを比較する。使用するファイルを更新対象リストに登録
    public void DownloadStartWithListApi(DownloadFinished _finish, DownloadOperator.DownloadProgress _progress)
    {
        m_DownloadFinishCallback = _finish;
        m_DownloadProgressCallback = _progress;

        // Runs the same chain as LocalFileCheck: load dllist.txt into the record, then post for
        // the server's list.
        LoadLocalList(DownloadListApiPost);
    }

    private void DownloadListApiPost()
    {
        NetworkAPI_DownloadDownloadList api = new NetworkAPI_DownloadDownloadList();
        // A failure calls GetDownloadListFailed, which posts again, so a server that keeps failing
        // keeps this loop going with no limit or delay in this code.
        api.Run(GetDownloadListSuccess, GetDownloadListFailed);
    }
    private void GetDownloadListSuccess(NetworkAPI_Base api)
    {
        NetworkAPI_DownloadDownloadList resApi = (NetworkAPI_DownloadDownloadList)api;
        ulong dlFileSize = 0;
        // CheckDownloadList casts m_LocalDownloadList directly, so LoadLocalList must have set it
        // first; LocalFileCheck loads it before posting.
        List<object> dlList = CheckDownloadList(m_LocalDownloadList, resApi.GetDownloadDatas(), out dlFileSize);
        // The free-space check runs even when nothing needs downloading, with a size of 0.
        if (SingletonMonoBehaviour<NativeCommunicationManager>.Instance.CheckAvailable(dlFileSize))
        {
            if (dlList != null && dlList.Count > 0)
            {
                // ダウンロード
                DownloadStart(resApi.m_BaseUrl, resApi.m_DownloadVer, dlList, SaveFinish);
            }
            else
            {
                // ここで使用することが確定した
                PostSetUserMasterVersion(resApi.m_DownloadVer);
            }
        }
        else
        {
            // When space is short, neither the download nor the version post runs and no finish
            // callback is called; the alert's second handler returns to the title screen.
            SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(
             TextGetter.Get("Popup_Head_Error"),                    // タイトル
             TextGetter.Get("Popup_Abailable_Check_Ng"),            //残容量エラー説明文
             TextGetter.Get("Popup_Ok"),                            // ボタンのテキスト
             (alert, which) => { alert.Dismiss(); },
             (d) => // アセットバンドルDL or 拡張ファイルDLエラー時にステージへ戻るように
             {
                 SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, false);
             }
            );
        }
    }
    private void GetDownloadListFailed(NetworkAPI_Base _api)
    {
        // リトライ
        DownloadListApiPost();
    }

    // 一覧の更新
    private void DownloadDirectResource(string filePath)
    {
        // Builds a one-entry list that carries the given path as download_url, then starts it with
        // an empty base URL and version 0.
        List<object> dlList = new List<object>();
        Dictionary<string, object> dlData = new Dictionary<string, object>();
        dlData.Add("download_cd", "4");
        dlData.Add("encryption_flag", "0");
        dlData.Add("download_url", filePath);
        dlList.Add(dlData);
        DownloadStart(string.Empty, 0, dlList);
    }

    // 保存済みのデータと比較して、更新が必要なものだけのリストを返す
    private List<object> CheckDownloadList(System.Object localList, List<object> apiList, out ulong _size)
    {
        // Example: server entries a (fileVersion 2, size 100) and b (fileVersion 1, size 50)
        // checked against a record holding a at 1 and b at 1 give ret = [a] and _size = 100; an
        // entry with no path is skipped and adds nothing.
        List<object> ret = new List<object>();
        _size = 0;

        Dictionary<string, object> localDlList = (Dictionary<string, object>)localList;
        foreach (Dictionary<string, object> dlData in apiList)
        {
            if (!dlData.ContainsKey("path"))
            {
                continue;
            }
            string path = DataGetter.GetDictData<string>(dlData, "path", false);
            // Versions are compared only for inequality, so a lower server version also puts the
            // file on the list.
            if (localDlList.ContainsKey(path))
            {
                // バージョンチェック
                Dictionary<string, object> data = localDlList[path] as Dictionary<string, object>;
                if (DataGetter.GetDictData<uint>(dlData, "fileVersion", false) !=
                    DataGetter.GetDictData<uint>(data, "fileVersion", false))
                {
                    ret.Add(dlData);
                }
            }
            else
            {
                // ダウンロードリストにないので比較の必要なし。
                ret.Add(dlData);
            }
            // The size sums only the entries added to the update list, so the free-space check
            // below asks for room for the files that will be fetched.
            if (ret.Count > 0 && object.ReferenceEquals(ret[ret.Count - 1], dlData))
            {
                _size += DataGetter.GetDictData<ulong>(dlData, "size", false);
            }
        }
        return ret;
    }

    private void DownloadStart(string baseUrl, int dlVer, List<object> list, DownloadOperator.SaveFinished _saveFin = null)
    {
        // Each call makes a new GameObject named DownloadOperator, and this class keeps no
        // reference to it.
        GameObject go = new GameObject();
        go.name = "DownloadOperator";
        DownloadOperator op = go.AddComponent<DownloadOperator>();
        op.DownloadStart(baseUrl, dlVer, DownloadOperatorFinish, m_DownloadProgressCallback, SaveFinish, list, false, false);
    }
    private void DownloadOperatorFinish(bool isSuccess, int dlVer)
    {
        // On failure the master version post is skipped and the finish callback gets false.
        if (!isSuccess)
        {
            m_DownloadFinishCallback(false);
            return;
        }
        PostSetUserMasterVersion(dlVer);
    }

    //********************************************************
    // マスターデータ以外のダウンロード
    public void OtherDataDownloadStart(string baseUrl, List<object> list, bool hashReferenceFlag, DownloadOperator.DownloadFinished _downloadFinish,
        DownloadOperator.DownloadProgress _downloadProgress = null, DownloadOperator.SaveFinished _saveFin = null)
    {
        GameObject go = new GameObject();
        go.name = "DownloadOperator";
        DownloadOperator op = go.AddComponent<DownloadOperator>();
        op.DownloadStart(baseUrl, 0, _downloadFinish, _downloadProgress, _saveFin, list, hashReferenceFlag, false);
    }
    //********************************************************

    private void PostSetUserMasterVersion(int dlVer)
    {
        NetworkAPI_DownloadSetUserMasterVersion api = new NetworkAPI_DownloadSetUserMasterVersion();
        api.Run(dlVer, OnSuccessSetUserMasterVersion, OnErrorSetUserMasterVersion);
    }
    private void OnSuccessSetUserMasterVersion(NetworkAPI_Base api)
    {
        DataDownloadFinish();
    }
    private void OnErrorSetUserMasterVersion(NetworkAPI_Base api)
    {
        // Retries with the version stored on the failed request, so every retry posts the same
        // value, again without limit.
        NetworkAPI_DownloadSetUserMasterVersion request = (NetworkAPI_DownloadSetUserMasterVersion)api;
        PostSetUserMasterVersion(request.m_PostDownloadVer);
    }

    private void DataDownloadFinish()
    {
        m_DownloadFinishCallback(true);
    }

    /// <summary>
    /// Passed to the DownloadOperator as its save callback. It stores the entry under its path,
    /// replacing any older entry, then rewrites the whole record. An entry without a path is stored
    /// under the empty-string key, and the record must already be loaded.
    /// </summary>
    private void SaveFinish(Dictionary<string, object> dict, Action success, Action<object> failed)
    {
        // ローカルリストを更新
        string path = string.Empty;
        if (dict.ContainsKey("path"))
        {
            path = (string)dict["path"];
        }

        if (m_LocalDownloadList.ContainsKey(path))
        {
            m_LocalDownloadList[path] = dict;
        }
        else
        {
            m_LocalDownloadList.Add(path, dict);
        }

        // ローカルのリストを保存
        SaveLocalList(dict, success, failed);
    }

    /// <summary>
    /// Writes only the given dictionary, not m_LocalDownloadList. The write is synchronous and
    /// encrypted, and a write error is only logged.
    /// </summary>
    static public void SaveLocalList(Dictionary<string, object> dict)
    {
        string val = CLMiniJSON.Json.Serialize(dict);
        Util.CreateDownloadDataDirectory("dllist");
        string filepath = Path.Combine(PathConst.LOCAL_DLVER_PATH, "dllist.txt");

        //BackUp NoBackUp属性を追加 コンフィグファイルなのでバックアップはしない
        NoBackUpDownloadFiles(filepath);

        FileManager.WriteEx(filepath, (writer) =>
        {
            writer.Write(val);
        }, (error) =>
        {
            Debug.LogErrorFormat("SaveLocalList Error:{0}", error);
        }, () =>
        {
        }, false, false, true);
    }

    private void SaveLocalList(Dictionary<string, object> dict, Action success, Action<object> failed)
    {//ローカルにダウンロードファイルリストを保存する

        // The whole record is serialized before the write is issued, so changes made to
        // m_LocalDownloadList after this point do not reach this write.
        string val = CLMiniJSON.Json.Serialize(m_LocalDownloadList);
        Util.CreateDownloadDataDirectory("dllist");
        string filepath = Path.Combine(PathConst.LOCAL_DLVER_PATH, "dllist.txt");

        //BackUp NoBackUp属性を追加 コンフィグファイルなのでバックアップはしない
        NoBackUpDownloadFiles(filepath);

        // Asynchronous, text and encrypted; the result goes back to the DownloadOperator through
        // its success and failed callbacks, with the file's entry passed on failure.
        FileManager.WriteEx(filepath, (writer) =>
        {
            writer.Write(val);
        }, (error) =>
        {
            failed(dict);
        }, () =>
        {
            success();
        }, true, false, true);
    }


    /// <summary>
    /// A missing, empty or unreadable file, or text that is not a JSON object, yields an empty
    /// dictionary.
    /// </summary>
    static public Dictionary<string, object> LoadLocalList()
    {
        // Read is called with isAsync false and decrypts with CRYPTO_SEED, matching the encrypted
        // writes above; the method returns whatever the callbacks assigned to ret_dic.
        string path = Path.Combine(PathConst.LOCAL_DLVER_PATH, "dllist.txt");
        if (FileManager.IsFileExists(path))
        {
            Dictionary<string, object> ret_dic = null;
            FileManager.Read(path, (reader) =>
            {
                var val = reader.ReadToEnd();
                if (string.IsNullOrEmpty(val))
                {
                    ret_dic = new Dictionary<string, object>();
                }
                else
                {
                    ret_dic = CLMiniJSON.Json.Deserialize(val) as Dictionary<string, object> ?? new Dictionary<string, object>();
                }
            }, (error) =>
            {
                ret_dic = new Dictionary<string, object>();
            });

            return ret_dic;
        }
        else
        {
            return new Dictionary<string, object>();
        }
    }

    private void LoadLocalList(Action LocalLoadFinish)
    {
        // Every branch sets m_LocalDownloadList before calling LocalLoadFinish, so the
        // continuation finds a non-null record.
        string path = Path.Combine(PathConst.LOCAL_DLVER_PATH, "dllist.txt");
        if (FileManager.IsFileExists(path))
        {
            FileManager.Read(path, (reader) =>
            {
                var val = reader.ReadToEnd();
                if (string.IsNullOrEmpty(val))
                {
                    m_LocalDownloadList = new Dictionary<string, object>();
                    LocalLoadFinish();
                }
                else
                {
                    // Text that is not a JSON object leaves the record empty, so every file is
                    // downloaded again.
                    m_LocalDownloadList = CLMiniJSON.Json.Deserialize(val) as Dictionary<string, object> ?? new Dictionary<string, object>();
                    LocalLoadFinish();
                }
            }, (error) =>
            {
                m_LocalDownloadList = new Dictionary<string, object>();
                LocalLoadFinish();
            });
        }
        else
        {
            m_LocalDownloadList = new Dictionary<string, object>();
            LocalLoadFinish();
        }

    }

    public bool CheckDownloadCheckFile()
    {

        string dlFilePath = Path.Combine(PathConst.LOCAL_DLVER_PATH, "dllist.txt");
        PlayerManager playerManager = SingletonMonoBehaviour<PlayerManager>.Instance;
        // True only when dllist.txt exists and the player is flagged neither for cache clearing
        // nor for broken files.
        return FileManager.IsFileExists(dlFilePath) &&
               !playerManager.isClearCache &&
               !playerManager.isFileBroken;
    }

    /// <summary>
    /// The body is empty, so the calls made before each write have no effect here.
    /// </summary>
    static void NoBackUpDownloadFiles(string fullpath)
    {
    }
}
