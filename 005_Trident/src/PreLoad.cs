using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class PreLoad : SingletonMonoBehaviour<PreLoad>
{
    private const float FAILED_TIME = 1.5f;

    private List<string> mPreLoadDataList = new List<string>(){ 
        // サウンド
        "Sound/torokko.acb",
        "Sound/torokko.acf",
        "Sound/torokko.awb",

        // テキスト
        "Text/jp.txt",
        "Text/en.txt",
        "Text/cn.txt",
        "Text/sound.json",
        "Text/battle/player.json",
        "Text/battle/enemy.json",
        "Text/battle/vehicle.json",
        "Text/worldmap/world_symbol.json",
        "Text/treasure.json",
        "Text/menu_unit_effect.json",

        // マスタ
        "master/mst_tips.txt",

        // 動画
        "Movie/TRK_Comp_720.usm",

    };

    public int preinstallFileCount{
        get{return mPreLoadDataList.Count;}
    }

    //-------------------------------------------------------

    /// <summary>
    /// プレインストール
    /// </summary>
    private Configuration.eSystemMode mMode = SystemManager.Mode;
    private Configuration.eSystemMode mPrevMode;

    public void StartInstallPreLoadDatas(Action onPreloading, Action _endCall)
    {
        mPrevMode = mMode;
        mMode = SystemManager.Mode;
        StartCoroutine(InstallPreLoadDatas(onPreloading, _endCall));
    }

    private IEnumerator InstallPreLoadDatas(Action onPreLoading, Action _endCall)
    {
        // サーバ設定変更時にセーブデータを切り替え
        if(mPrevMode != mMode)
        {
            PlayerManager.Instance.SwitchSaveData();
        }

        // ダウンロード先Dataディレクトリ作成
        Util.CreateDownloadDataDirectory();
        int i = 0;
        while (i < mPreLoadDataList.Count)
        {
            bool isFailed = false;
            float timer = 0.0f;
            
            string path = mPreLoadDataList[i];

            // sound / text/ master
            // ディレクトリがなければ作成
            int idx = path.LastIndexOf('/');
            if (idx >= 0)
            {
                string subPath = path.Substring(0, idx);
                if (!string.IsNullOrEmpty(subPath))
                {
                    Util.CreateDownloadDataDirectory(subPath);
                }
            }
            
            // ダウンロードデータを書き込み
            string from = 
            #if UNITY_ANDROID
                    System.IO.Path.Combine("jar:file://" + Application.dataPath + "!/assets", path);
            #else
                    Application.streamingAssetsPath + Path.DirectorySeparatorChar + path;
            #endif
            string to = System.IO.Path.Combine(Application.persistentDataPath, path);
            WWW www = new WWW(from);
            yield return www;
            File.WriteAllBytes(to, www.bytes);

            if (onPreLoading != null) {
                onPreLoading();
            }

            // 終了
            i++;  
        }

        PlayerManager.TextLoad(delegate(bool done) {
            _endCall();
        });
    }

    public void CacheClear(Action _callBack)
    {
        MenuManager.OpenTapGuard(0.5f, false, null);
        PlayerManager.Instance.RequestClearCache();
        _callBack();
    }
}
