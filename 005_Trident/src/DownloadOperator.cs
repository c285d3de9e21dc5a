/*
 * Runs a list of downloads as a MonoBehaviour that is checked every Update. DownloadStart stores
 * the list and callbacks, and it has to run before Update reads those lists. Update then keeps at
 * most five DownloadOperation requests in flight, taking retries from the failed list before new
 * entries. Finished downloads are saved one at a time: ApiSave, then the caller's SaveFinished
 * callback, and m_DownloadCount rises only when that callback reports success. Any failure,
 * network or save, queues the entry for a full re-download. When the count reaches the list size,
 * the finish callback runs and the component destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DownloadOperator : MonoBehaviour
{
    /// <summary>
    /// dlver carries back the version given to DownloadStart.
    /// </summary>
    public delegate void DownloadFinished(bool isSuccess, int dlver);
    public delegate void DownloadProgress(float progress);
    /// <summary>
    /// Receives the entry dictionary plus the success action and the failure action; the failure
    /// action expects the dictionary back.
    /// </summary>
    public delegate void SaveFinished(Dictionary<string, object> dict, Action success, Action<object> failed);

    private int m_MasterVersion;
 
    private string m_BaseUrl;
    private int m_DownloadVersion;


    //-------------------------------------------

    // 最大ダウンロード数
    const int MaxThread = 5;

    DownloadFinished m_FinishCallback;
    DownloadProgress m_ProgressCallback;
    SaveFinished m_SaveFinishCallback;

    /// <summary>
    /// Raised for each started or retried request and lowered in DataDownloadSuccess or
    /// DataDownloadFailed, so saving is not counted.
    /// </summary>
    int m_ThreadCount;			            // 同時実行数
    int m_MaxDownload;                      // 全体のダウンロード数（ファイル）
    int m_RunIndex;

    List<object> m_DownloadList;

    int m_DownloadCount;                    // ダウンロードされた数（ファイル）

    bool m_HashReferenceFlag;

    List<DownloadOperation> m_FailedList;

    /// <summary>
    /// True from ApiSave until UpdateSuccess or SaveFailed, which keeps at most one entry in the
    /// save stage.
    /// </summary>
    bool m_IsSaving;
    List<DownloadOperation> m_SaveList;

    List<DownloadOperation> m_LocalUpdateList;

    bool m_IsDetailProgress;
    /// <summary>
    /// Sum of the per-file download fractions; a retry subtracts the failed attempt's share.
    /// </summary>
    float m_TotalProgress;                  // ファイルの中でのプログレス総量

    /// <summary>
    /// Follows m_TotalProgress upward only, so the subtraction on a retry never moves the bar
    /// backwards.
    /// </summary>
    float m_DispProgress; 

    //-------------------------------------------

    void Start()
    {
    }

    void Update()
    {
        CheckDownload();

        // ローカルセーブを行う処理
        if(!m_IsSaving && m_SaveList != null && m_SaveList.Count>0)
        {
            // The entry is removed after ApiSave, so its callbacks may already have run by the
            // time it leaves the queue.
            var op = m_SaveList[0];
            m_IsSaving = true;
            op.ApiSave(SaveSuccess , SaveFailed);
            m_SaveList.RemoveAt(0);
        }


        // Processes one queued SaveFinished call per frame while a save is in progress.
        if(m_IsSaving && m_LocalUpdateList!=null && m_LocalUpdateList.Count>0)
        {
            var op = m_LocalUpdateList[0];
            LocalListUpdate(op);
            m_LocalUpdateList.RemoveAt(0);
        }

        if(m_ProgressCallback!=null)
        {
            var progress = 0f;

            // With 4 files, detail mode shows 2.5 / 4 = 0.625 when two have finished downloading
            // and one is halfway. Count mode shows 2 / 4 = 0.5 only after two saves are confirmed.
            if(m_IsDetailProgress && m_MaxDownload!=0)
            {
                progress = m_DispProgress / m_MaxDownload;
            }
            else if(m_MaxDownload!=0)
            {
                progress = m_DownloadCount / (float)m_MaxDownload;
            }

            m_ProgressCallback(progress);
        }
    }

    // ダウンロード開始
    public void DownloadStart(string baseUrl , int dlVer , DownloadFinished _finish , DownloadProgress _progress , SaveFinished _saveFin , List<object> downloadList , bool hashReferenceFlag = true, bool isDetailProgress = false)
    {
        m_BaseUrl = baseUrl;
        m_DownloadVersion = dlVer;
        m_FinishCallback = _finish;
        m_ProgressCallback = _progress;
        m_SaveFinishCallback = _saveFin;

        m_DownloadList = downloadList;

        // An empty list gives 0, and the first CheckDownload then reports completion straight
        // away.
        m_MaxDownload = m_DownloadList.Count;
        m_DownloadCount = 0;

        m_TotalProgress = 0f;
        m_DispProgress = m_TotalProgress;

        m_IsDetailProgress = isDetailProgress;

        m_FailedList = new List<DownloadOperation>();

        m_IsSaving = false;
        m_SaveList = new List<DownloadOperation>();
        m_LocalUpdateList = new List<DownloadOperation>();

        if (m_ProgressCallback != null)
        {
            m_ProgressCallback(m_DispProgress);
        }

        m_HashReferenceFlag = hashReferenceFlag;
    }


    // ダウンロードをチェック
    private void CheckDownload()
    {
        // Nothing new starts until a slot frees, even when the work is already complete.
        if (m_ThreadCount >= MaxThread)
        {
            return;
        }

        if (m_DownloadCount >= m_MaxDownload)
        {
            // 終了通知
            if (m_ProgressCallback != null)
            {
                m_ProgressCallback(1.0f);
            }
            
            // Passes true; this class never reports failure, because failed entries are retried
            // instead.
            DownloadFinish(true);
            return;
        }

        if (m_DownloadList.Count <= 0 && m_FailedList.Count <= 0)
        {
            return;
        }

        // 失敗リストからリトライをかける
        for (int i = m_ThreadCount; i < MaxThread; ++i)
        {
            if (m_FailedList.Count <= 0)
            {
                break;
            }

            var operation = m_FailedList[0];

            RetryProc(operation);
            m_FailedList.RemoveAt(0);
            ++m_ThreadCount;
        }

        for (int i = m_ThreadCount; i < MaxThread; ++i)
        {
            if (m_DownloadList.Count <= 0)
            {
                break;	// これ以上リストがない。
            }

            // The detail progress callback is attached only in detail mode, so count mode sends no
            // per-byte updates.
            DownloadOperation op = new DownloadOperation(m_RunIndex, m_BaseUrl, m_HashReferenceFlag , (Dictionary<string,object>)m_DownloadList[0] , DataDownloadSuccess , m_IsDetailProgress ? DataDownloadInProgress : null ,DataDownloadFailed);
            op.Run();
            m_DownloadList.RemoveAt(0);
            ++m_RunIndex;
            ++m_ThreadCount;
        }
    }

    // リトライ処理
    void RetryProc(DownloadOperation api)
    {
        // ダウンロードしていた進行度が消えるので減らす
        m_TotalProgress -= api.m_Progress;

        // Builds a new operation from the old one's index, URL and dictionary; the failed instance
        // is not reused.
        DownloadOperation op = new DownloadOperation(api.m_RunIndex, api.m_BaseUrl, m_HashReferenceFlag, api.m_Dict, DataDownloadSuccess, m_IsDetailProgress ? DataDownloadInProgress : null, DataDownloadFailed);
        op.Run();
    }
    
    // ダウンロードの成功
    void DataDownloadSuccess(DownloadOperation api)
    {
        m_SaveList.Add(api);
        --m_ThreadCount;
    }
    
    // ダウンロードの失敗
    void DataDownloadFailed(DownloadOperation api)
    {
        m_FailedList.Add(api);
        --m_ThreadCount;
    }

    // ダウンロードの進行度
    void DataDownloadInProgress(float add)
    {
        m_TotalProgress += add;

        if(m_DispProgress<=m_TotalProgress)
        {
            m_DispProgress = m_TotalProgress;
        }
    }

    /// <summary>
    /// The count does not rise here; it waits for the SaveFinished step in LocalListUpdate.
    /// </summary>
    void SaveSuccess(DownloadOperation api)
    {
        m_LocalUpdateList.Add(api);
    }
    
    void SaveFailed(DownloadOperation api)
    {
        // Frees the save slot and sends the entry back for a full download, not just a new write.
        m_IsSaving = false;

        m_FailedList.Add(api);
    }

    void LocalListUpdate(DownloadOperation api)
    {
        if (m_SaveFinishCallback != null)
        {
            m_SaveFinishCallback(api.m_Dict, UpdateSuccess, UpdateFailed);
        }
        else
        {
            // With no SaveFinished callback, a successful save counts right away.
            UpdateSuccess();
        }
    }

    void UpdateSuccess()
    {
        m_IsSaving = false;
        ++m_DownloadCount;
    }

    void UpdateFailed(object dict)
    {
        // Calls SaveFinished again with the object it was handed, and keeps doing so until success
        // is reported.
        m_SaveFinishCallback((Dictionary<string, object>)dict, UpdateSuccess, UpdateFailed);
    }

    // ダウンロード処理終了
    void DownloadFinish(bool isSuccess)
    {
        m_FinishCallback(isSuccess, m_DownloadVersion);
        // Destroy removes only this component, at the end of the frame, so no further Update calls
        // happen and the finish callback runs once.
        GameObject.Destroy(this);
    }
}
