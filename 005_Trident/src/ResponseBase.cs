/*
 * Generic envelope for API responses. CreateResponse decrypts the JSON and JsonUtility fills the
 * code, server time, flags and a typed result. OnAfterDeserialize then sets httpStatus to 200 and
 * parses serverTime, also passing it to NetworkAPI. Empty or unparseable payloads map to dedicated
 * error codes. CreateErrorResponse builds an envelope for a failed HTTP exchange, and
 * OverrideResponse refills an existing instance in place.
 */
using System;
using UnityEngine;
using Communication.Cryptography;

/// <summary>
/// サーバから受けた基本データクラス
/// JSONの方と１：１
/// </summary>
[Serializable]
public class ResponseBase<T> : ISerializationCallbackReceiver where T : BaseResponseData
{
    /// <summary>APIレスポンスコード</summary>
	[SerializeField]
    int code;
    [SerializeField]
    string serverTime;
    /// <summary>
    /// IsDownloadAvailable is true only for 0x01; any other value reads as false.
    /// </summary>
    [SerializeField]
    int downloadFlag;
    /// <summary>HTTPレスポンスコード</summary>
    long httpStatus;
    /// <summary>HTTPレスポンスから読み取ったエラーメッセージ</summary>
    string message;

    [SerializeField]
    int maintenance; // int:0x00(アプリ稼働中), 0x01(アプリ管理中)

    [SerializeField] 
    T result;

    /// <summary>
    /// Set only in OnAfterDeserialize. It stays default(DateTime) when serverTime is empty or the
    /// instance was not built from JSON.
    /// </summary>
    DateTime parsedServerTime;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public ResponseBase()
    {
        code = 0;
        serverTime = null;
        downloadFlag = 0;
        httpStatus = 0;
        message = null;
        maintenance = 0;
        result = null;
    }

    /// <summary>APIレスポンスコード（外部公開）</summary>
    public int ApiResponseCode { get { return code; } }

    /// <summary>サーバ時間（外部公開）</summary>
    public DateTime ServerTime { get { return parsedServerTime; } }
    
    /// <summary>ダウンロード可能か</summary>
    public bool IsDownloadAvailable { get { return downloadFlag == 0x01; } }

    /// <summary>返却結果</summary>
    public T Result { get { return result; } }

    /// <summary>HTTPレスポンスコード</summary>
    public long HttpStatus { get { return httpStatus; } }

    /// <summary>メンテナンス中か</summary>
    public bool IsMaintenance { get { return maintenance == 0x01; } }

    /// <summary>
    /// Any nonzero API code counts as an error; httpStatus is not consulted.
    /// </summary>
    public bool IsError { get { return ApiResponseCode != 0; } }

    /// <summary>HTTPレスポンスから読み取ったエラーメッセージ</summary>
    public string Message { get { return message; } }

    /// <summary>ポップアップ表示用情報</summary>
    public PopupJsonData PopupData { get { return result != null ? result.PopupData : null; } }
    
    /// <summary>セキュリティ時間切れか</summary>
    public bool IsTokenExpired { get { return ApiResponseCode == (int)ResponseData.eApiResponseCode.TokenExpired || ApiResponseCode == (int)ResponseData.eApiResponseCode.AccoutReset; } }

    /// <summary>
    /// Resets every field except result. Because FromJsonOverwrite leaves absent fields untouched,
    /// a payload without result keeps the previous one.
    /// </summary>
    void SetDefault()
    {
        code = 0;
        serverTime = null;
        downloadFlag = 0;
        httpStatus = 0;
        message = null;
        maintenance = 0;
    }

    /// <summary>
    /// エラー情報だけをセットした生成関数.
    /// </summary>
    /// <param name="message">メッセージ</param>
    public static ResponseBase<T> CreateErrorResponse(long status, string message)
    {
        // httpStatus and message are not serialized, so this initializer is the only way message
        // gets a value.
        return new ResponseBase<T>() { httpStatus = status, code = (int)ResponseData.eApiResponseCode.ServerError, message = message, };
    }

    /// <summary>
    /// レスポンスのJSON文字列から新しいResponseBaseインスタンスを生成します。
    /// </summary>
    public static ResponseBase<T> CreateResponse(string json)
    {
        // Decryption runs before any parsing. An empty decrypted string becomes DataIsNull below.
        json = Aes.Decrypt(json, TorokkoConst.AesPassword);

        ResponseBase<T> temp;
        if (string.IsNullOrEmpty(json))
        {
            temp = new ResponseBase<T>() { code = (int)ResponseData.eApiResponseCode.DataIsNull };
        }
        else
        {
            try
            {
                temp = JsonUtility.FromJson<ResponseBase<T>>(json);
            }
            catch (Exception)
            {
                // Any exception during parsing becomes InvalidJson with a null result.
                temp = new ResponseBase<T>() { code = (int)ResponseData.eApiResponseCode.InvalidJson };
            }
        }

        //解析結果にかかわらず、HTTPが正しく通信完了していたことを示す200をセットして返す。
        temp.httpStatus = 200;
        return temp;
    }

    /// <summary>
    /// Unlike CreateResponse, json is not decrypted here. A null target is replaced with a new
    /// instance through ref.
    /// </summary>
    public static void OverrideResponse(string json, ref ResponseBase<T> target)
    {
        if (target == null)
        {
            target = new ResponseBase<T>();
        }
        else
        {
            target.SetDefault();
        }

        JsonUtility.FromJsonOverwrite(json, target);
    }

    #region ISerializationCallbackReceiver
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        // Every instance filled from JSON reports HTTP 200, whatever its content.
        httpStatus = 200;

        if (string.IsNullOrEmpty(serverTime))
        {
            parsedServerTime = default(DateTime);
        }
        else
        {
            // DateTime.Parse throws on a malformed serverTime. Each successful deserialization,
            // including through OverrideResponse, also updates the server time in NetworkAPI.
            parsedServerTime = DateTime.Parse(this.serverTime);
            NetworkAPI.SetServerTime(parsedServerTime);
        }
    }
    #endregion //ISerializationCallbackReceiver
}
