/*
 * Manages server save points: Init shows a loading indicator and fetches the list, and on success
 * the list component is built and the indicator hidden. The save button asks for confirmation with
 * the entered name or a timestamp, then posts a save; on success the input is cleared and the list
 * refreshed from the reply. Tapping a list item asks for confirmation, then requests a restore by
 * id, and on success goes to the title screen. Failed requests close the tap guard and show an API
 * error alert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// セーブポップ
/// </summary>
public class SavePopup : BasePopupView
{
    /// <summary>
    /// セーブデータリスト
    /// </summary>
    private List<SavePointData> m_SaveDataList = new List<SavePointData>();

    /// <summary>
    /// セーブ名入力
    /// </summary>
    [SerializeField]
    private InputField m_SaveNameInput;
    /// <summary>
    /// ネイティブキーボードボタン
    /// </summary>
    [SerializeField]
    private GameObject m_SaveNameObjNativeKeyboardBtn;

    /// <summary>
    /// データロード中の通信中インジケーター
    /// </summary>
    [SerializeField]
    private GameObject m_ObjIndicator;

    /// <summary>
    /// SaveListComponent
    /// </summary>
    [SerializeField]
    private SaveListComponent m_Component;

    /// <summary>
    /// 開かれる時に呼ばれる
    /// </summary>
    public override void OnPreShow()
    {
        // Shows the native-keyboard button each time the popup opens.
        m_SaveNameObjNativeKeyboardBtn.SetActive(true);
    }
    /// <summary>
    /// 表示終了
    /// </summary>
    public override void OnPostShow()
    {

    }

    /// <summary>
    /// 閉じられる時に呼ばれる
    /// </summary>
    public override void OnPreClose()
    {
    }

    /// <summary>
    /// 閉じられた時に呼ばれる
    /// </summary>
    public override void OnPostClose()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Stays visible until CreateList runs after a successful fetch.
        m_ObjIndicator.gameObject.SetActive(true);
        //セーブデータリスト取得
        this.GetSaveDataAPI();

    }

    /// <summary>
    /// リスト作成
    /// </summary>
    private void CreateList()
    {
        // Gives the list component the tap handler that starts the load confirmation; this runs
        // only after the first fetch.
        m_Component.Initialize(m_SaveDataList, OnSaveListItemTapCallback);

        //インジケーター非表示
        m_ObjIndicator.gameObject.SetActive(false);
    }
    /// <summary>
    /// リストのリフレッシュ
    /// </summary>
    private void RefreshList()
    {
        // After a save the existing list is refreshed with the new data instead of being built
        // again.
        m_Component.ListRefresh(m_SaveDataList);
    }

    //-----------------------------------
    // API
    //-----------------------------------

    /// <summary>
    /// セーブデータ取得API
    /// </summary>
    private void GetSaveDataAPI()
    {
        // No tap guard is opened here; the indicator set in Init shows the loading state.
        var api = new NetworkAPI_SavePointList();
        // The list fetch shares its error handler with the save request, since both return
        // SavePointDataArray.
        api.Run(OnSuccessGetSaveData, OnSavePointDataResponseErrorCallback);
    }

    /// <summary>
    /// セーブAPI
    /// </summary>
    private void SaveAPI()
    {

        // Blocks input until the save result arrives.
        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_SavePointSave api = new NetworkAPI_SavePointSave();
        // Read again here, after the confirmation alert.
        string saveName = m_SaveNameInput.text;
        //設定がない場合は、日付を追加
        if (string.IsNullOrEmpty(saveName))
        {
            // Falls back to a two-digit year/month/day with 24-hour time; in .NET the "/" in this
            // format is replaced by the current culture's date separator.
            saveName = DateTime.Now.ToString("yy/MM/dd HH:mm");
        }

        // Success returns the updated save list, so no new fetch is needed.
        api.Run(saveName, OnSuccessSaveAPI, OnSavePointDataResponseErrorCallback);


    }

    /// <summary>
    /// ロードAPI
    /// </summary>
    private void LoadAPI(ulong _id)
    {

        // Blocks input until the restore result arrives.
        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_SavePointRestore api = new NetworkAPI_SavePointRestore();

        // The restore reply carries no data, so it uses the NoneResponseData error handler.
        api.Run(_id, OnSuccessLoadAPI, OnNoneResponseErrorCallback);


    }
    //--以下Response--
    /// <summary>
    /// セーブデータ取得成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessGetSaveData(NetworkAPI_BaseType<SavePointDataArray> _api)
    {
        // Replaces the list created by the field initializer with the server list.
        m_SaveDataList = _api.Response.SavePointList;
        // Builds the list and hides the indicator.
        CreateList();
    }

    /// <summary>
    /// セーブAPI成功
    /// </summary>
    /// <param name="api">api</param>
    private void OnSuccessSaveAPI(NetworkAPI_BaseType<SavePointDataArray> _api)
    {
        // Closes the guard opened by SaveAPI.
        MenuManager.CloseTapGuard();

        //インプットフィールドクリア
        m_SaveNameInput.text = string.Empty;

        // Uses the list in the save reply, which already includes the new entry.
        m_SaveDataList = _api.Response.SavePointList;
        // Refreshes instead of calling CreateList, since the component was already initialized.
        RefreshList();
    }
    /// <summary>
    /// ロードAPI成功
    /// </summary>
    /// <param name="api">api</param>
    private void OnSuccessLoadAPI(NetworkAPI_BaseType<NoneResponseData> _api)
    {
        // Closes the guard opened by LoadAPI before the scene change.
        MenuManager.CloseTapGuard();

        //タイトルへ
        SceneControlManager.Instance.ScreenTransitionTitle(false, false);

    }
    /// <summary>
    /// 失敗
    /// </summary>
    /// <param name="api">api</param>
    private void OnSavePointDataResponseErrorCallback(NetworkAPI_BaseType<SavePointDataArray> _api)
    {
        // Popup data is read before the guard closes and is captured by the second handler.
        PopupData popupData = _api.GetPopupData();
        MenuManager.CloseTapGuard();

        // The button handler only dismisses the alert; the second handler moves to the left-button
        // URL when one is given, and this popup stays open.
        MenuManager.Instance.OpenAPIErrorAlert(
               _api
               , delegate (AlertDialog alert, AlertDialog.eButton which)
               {
                   alert.Dismiss();
               }
               , delegate
               {
                   // ポップアップ情報の取得
                   if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                   {
                       SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                   }
               }
         );
    }
    /// <summary>
    /// None失敗
    /// </summary>
    /// <param name="api">api</param>
    private void OnNoneResponseErrorCallback(NetworkAPI_BaseType<NoneResponseData> _api)
    {
        // Same steps as the SavePointDataArray error handler, for requests that return
        // NoneResponseData.
        PopupData popupData = _api.GetPopupData();
        MenuManager.CloseTapGuard();

        // As above: dismiss on button, go to the left-button URL when one exists.
        MenuManager.Instance.OpenAPIErrorAlert(
             _api
             , delegate (AlertDialog alert, AlertDialog.eButton which)
             {
                 alert.Dismiss();
             }
             , delegate
             {
                 // ポップアップ情報の取得
                 if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                 {
                     SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                 }
             }
       );
    }

    //--------------
    // コールバック
    //--------------

    /// <summary>
    /// データセーブボタンクリック時
    /// </summary>
    public void OnDataSaveCallback()
    {
        // The name is computed here only for the confirmation text; SaveAPI reads the input again.
        string saveName = m_SaveNameInput.text;
        //設定がない場合は、日付を追加
        if (string.IsNullOrEmpty(saveName))
        {
            // Same timestamp fallback as in SaveAPI.
            saveName = DateTime.Now.ToString("yy/MM/dd HH:mm");
        }


        // OK dismisses the alert and then starts the save; Cancel has no handler and only closes
        // it.
        MenuManager.Instance.OpenAlert(
            "セーブ"
            , string.Format("「{0}」\nの名前で、現在の状態をセーブします", saveName)
            , "OK"
            , delegate (AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();

                SaveAPI();
            }
           ,"Cancel"
           ,null
           ,null
           ,null
           );
    }

    /// <summary>
    /// リストのアイテムをクリック
    /// </summary>
    /// <param name="param">クリックしたリストのアイテム</param>
    private void OnSaveListItemTapCallback(object param)
    {
        // The list component must pass a SaveListItem; any other object gives null here, and the
        // next line then throws.
        SaveListItem item = param as SaveListItem;
        // The item data is captured by the OK handler below, so the id sent is the one of the
        // tapped item.
        SavePointData itemData = item.SaveDataInfo;

        MenuManager.Instance.OpenAlert(
        "ロード"
        , string.Format("{0}\nのセーブデータをロードします\n(タイトルに戻ります)", itemData.SaveName)
        , "OK"
        , delegate (AlertDialog alert, AlertDialog.eButton which)
        {
            alert.Dismiss();

            // A successful restore goes to the title screen, as the confirmation text says.
            LoadAPI(itemData.Id);
        }
       , "Cancel"
       , null
       , null
       , null
       );
    }

    /// <summary>
    /// ユーザー名入力(onValueChangeイベント)
    /// </summary>
    /// <param name="text">セーブデータ名</param>
    public void OnInputChangeSaveNamelValue(string text)
    {
        // Writes the filtered text back into the field, so characters removed by TorokkoUtil never
        // stay in the save name.
        m_SaveNameInput.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }
    /// <summary>
    /// キーボードの入力イベントを受け取る
    /// </summary>
    /// <param name="keyboardInfo"></param>
    void SaveNameNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // 「OK」が押された、または、「中断」された場合
        if (keyboardInfo.state == InputManager.KeyBoardCallbackInfo.eState.CloseOK ||
            keyboardInfo.state == InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
        {
            // The text from OK or an interruption goes through the same filter as typed input; any
            // other keyboard state is ignored.
            OnInputChangeSaveNamelValue(keyboardInfo.text);
        }
    }

    /// <summary>
    /// ユーザー名ネイティブキーボードボタンテップ(onClickイベント)
    /// </summary>
    public void OnClickSaveNameNativeKeyboard()
    {
        // Opens the native keyboard starting from the current field text; the result comes back
        // through SaveNameNativeKeyboardCallback.
        InputManager.StartOpenKeyboard(
            m_SaveNameInput.text,
            InputManager.eKeyboardType.Default,
            SaveNameNativeKeyboardCallback,
            false,
            -1,
            TextGetter.Get("Keyboard_Send_Message_Default"));
    }
}
