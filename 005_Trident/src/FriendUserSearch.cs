/*
 * Looks up a user from a typed player ID using two network calls, and hands the resulting
 * UserInfoData to a callback. Init parses the text; if parsing fails, an error alert opens and
 * nothing is sent. Otherwise a tap guard opens and the search call returns a user ID, which is
 * passed to the user-info call. The guard stays up across both calls and closes only when the
 * second call succeeds or either call fails. SetSearchCallback must be called first, or SetParam
 * drops the result.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンドユーザー検索コンポーネント
/// </summary>
public class FriendUserSearch : MonoBehaviour
{
    /// <summary>
    /// 検索結果のデリゲート
    /// </summary>
    private Action<UserInfoData> m_GetUserInfoDataCallback;
    
    //----------------------------------
    // public
    //----------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(string searchUserId)
    {
        ulong resultId = 0;
        // 検索するプレイヤーIDが変換できなかったらエラーを表示
        if (ulong.TryParse(searchUserId, out resultId))
        {
            GetUserSearchResult(resultId);
        } 
        else
        {
            // The alert has only an OK button and no handlers; no tap guard has been opened on
            // this path, so nothing needs closing.
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                                    TextGetter.Get("Popup_Head_Error"),
                                    TextGetter.Get("Playerid_Nontext"),         // プレイヤーIDの入力欄に入力して下さい。
                                    TextGetter.Get("Popup_Ok"),
                                    null, null);
        }
    }
    
    /// <summary>
    /// 検索できた時のデリゲートをセットする
    /// </summary>
    /// <param name="_getUserInfoCallback">デリゲート</param>
    public void SetSearchCallback(Action<UserInfoData> _getUserInfoCallback)
    {
        m_GetUserInfoDataCallback = _getUserInfoCallback;
    }

    /// <summary>
    /// ユーザー情報を保存
    /// </summary>
    /// <param name="_userData">ユーザーデータ情報</param>
    private void SetParam(UserInfoData _userData)
    {
        // デリゲートが登録されていれば呼び出す
        if (m_GetUserInfoDataCallback != null)
        {
            m_GetUserInfoDataCallback(_userData);
        }
    }

    //----------------------------------
    // API通信
    //----------------------------------
    
    /// <summary>
    /// ユーザー検索結果を受け取る
    /// </summary>
    private void GetUserSearchResult(ulong searchPlayerId)
    {
        // タップガードを表示
        MenuManager.OpenTapGuard(0.5f);

        // The guard opened above is not closed when the search succeeds; it stays up until
        // OnUserInfoDataSuccessApi or an error handler closes it.
        NetworkAPI_FriendSearch api = new NetworkAPI_FriendSearch();
        api.Run(searchPlayerId, OnSuccessGetUserSearchResult, OnErrorGetUserSearchResult);
    }

    /// <summary>
    /// ユーザー情報を取得
    /// </summary>
    private void GetUserInfoDataApi(ulong _userId)
    {
        NetworkAPI_UserGetUserInfo api = new NetworkAPI_UserGetUserInfo();
        api.Run(_userId, OnUserInfoDataSuccessApi, OnErrorUserInfoApi);
    }

    //----------------------------------
    // コールバック
    //----------------------------------
    
    /// <summary>
    /// ユーザー検索結果取得API通信成功時
    /// </summary>
    private void OnSuccessGetUserSearchResult(NetworkAPI_BaseType<FriendSearchUserData> _baseApi)
    {
        FriendSearchUserData data = _baseApi.Response;
        ulong resultUserId = data.UserId;
        // Only the user ID from the search result is used; the full profile comes from the second
        // request.
        GetUserInfoDataApi(resultUserId);
    }
 
    /// <summary>
    /// ユーザー情報を取得API通信成功時
    /// </summary>
    private void OnUserInfoDataSuccessApi(NetworkAPI_BaseType<UserInfoData> _baseApi)
    {
        // タップガードを解除
        MenuManager.CloseTapGuard();

        UserInfoData data = _baseApi.Response;

        SetParam(data);
    }

    /// <summary>
    /// ユーザー検索結果取得API通信失敗時
    /// </summary>
    private void OnErrorGetUserSearchResult(NetworkAPI_BaseType<FriendSearchUserData> _baseApi)
    {
        // タップガードを解除
        MenuManager.CloseTapGuard();

        // The popup data is read before the alert opens so the after-dismiss handler can use it.
        // If it carries a leftBtnUrl, dismissing the alert moves to that screen; otherwise
        // dismissing only closes it.
        PopupData apiResultPopupData = _baseApi.GetPopupData();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<FriendSearchUserData>(
            _baseApi,
            (alert, which) =>
            {
                alert.Dismiss();    // 閉じれるだけのポップアップ。特に処理無し
            },
            (Dialog _dialog) =>
            {
                // ダイアログ消去後の処理
                if (apiResultPopupData != null && !string.IsNullOrEmpty(apiResultPopupData.leftBtnUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(apiResultPopupData.leftBtnUrl);
                }
            }
        );
    }


    /// <summary>
    /// ユーザー情報DataAPI通信失敗時
    /// </summary>
    private void OnErrorUserInfoApi(NetworkAPI_BaseType<UserInfoData> _baseApi)
    {
        // タップガードを解除
        MenuManager.CloseTapGuard();

        // Handled the same way as a search failure, but typed for the user-info response.
        PopupData apiResultPopupData = _baseApi.GetPopupData();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<UserInfoData>(
            _baseApi,
            (alert, which) =>
            {
                alert.Dismiss();    // 閉じれるだけのポップアップ。特に処理無し
            },
            (Dialog _dialog) =>
            {
                // ダイアログ消去後の処理
                if (apiResultPopupData != null && !string.IsNullOrEmpty(apiResultPopupData.leftBtnUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(apiResultPopupData.leftBtnUrl);
                }
            }
        );
    }
}
