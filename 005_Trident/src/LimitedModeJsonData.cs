/*
 * Loads the limited-mode list from a downloaded JSON file and exposes it as a read-only list. Load
 * reads the file through FileManager and parses the text with JsonUtility inside the read
 * callback. OnAfterDeserialize then replaces a null list with an empty one so LimitedModeList can
 * wrap it. If no data was parsed, Load calls the common error listener and returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using static FileIO;
using UnityEngine;

/// <summary>
/// 制限モードJsonデータ解析.
/// </summary>
[Serializable]
public class LimitedModeJsonData : ISerializationCallbackReceiver
{
    /// <summary>制限モードデータリスト.</summary>
    [SerializeField]
    List<LimitedModeData> limitedModeList;
    /// <summary>制限モードデータリスト.</summary>
    public IList<LimitedModeData> LimitedModeList { get { return limitedModeList.AsReadOnly(); } }

    /// <summary>
    /// 制限モード情報を読み込む.
    /// </summary>
    /// <returns>制限モードデータコンテナ</returns>
    public static LimitedModeJsonData Load()
    {
        // jsonData is assigned only inside the read callback. If it is still null when Read
        // returns, Load reports an error.
        LimitedModeJsonData jsonData = null;
        string downloadPath = Util.GetDownloadDataPath();
        // The path is relative to the download data directory returned by
        // Util.GetDownloadDataPath.
        string readPath = Path.Combine(downloadPath, "Text/freebattle/limited_mode.json");

        FileManager.Read(readPath, delegate(IFileReader reader)
        {
            string text = reader.ReadToEnd();
            jsonData = JsonUtility.FromJson<LimitedModeJsonData>(text);
        });

        //エラー処理
        if (jsonData == null)
        {
            //トロッコデータが存在しないのは致命的なエラー
            TorokkoResource.OnCommonErrorListener(string.Empty);
        }

        // After the error listener fires, the result is null, so callers must check it.
        return jsonData;
    }

    #region ISerializationCallbackReceiver 実装
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        // After deserialization the list is never null, even when the JSON omits the key, so
        // AsReadOnly in LimitedModeList does not throw.
        if(limitedModeList == null)
        {
            limitedModeList = new List<LimitedModeData>();
        }
    }
    #endregion //ISerializationCallbackReceiver 実装

    /// <summary>
    /// 制限モードデータコンテナ.
    /// </summary>
    [Serializable]
    public class LimitedModeData
    {
        /// <summary>制限モード種別.</summary>
        [SerializeField]
        uint limitedKind = 0u;
        /// <summary>制限モード名称.</summary>
        [SerializeField]
        string name = default(string);
        /// <summary>クエストID.</summary>
        [SerializeField]
        uint commandId = 0u;
        /// <summary>攻撃可能回数.</summary>
        [SerializeField]
        int count = 0;
        /// <summary>プレイヤータイプを判定できる番号.</summary>
        [SerializeField]
        int limitedTypeKind = 0;

        /// <summary>制限モード種別.</summary>
        public uint LimitedKind { get { return limitedKind; } }
        /// <summary>制限モード名称.</summary>
        public string Name { get { return name; } }
        /// <summary>クエストID.</summary>
        public uint CommandId { get { return commandId; } }
        /// <summary>攻撃可能回数.</summary>
        public int Count { get { return count; } }
        /// <summary>プレイヤータイプを判定できる番号.</summary>
        public int LimitedTypeKind { get { return limitedTypeKind; } }
    }
}
