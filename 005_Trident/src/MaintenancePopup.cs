/*
 * Maintenance popup built on a web view. It installs WebMediator on Awake, and on show it stops
 * the BGM and makes the popup non-cancelable. The update button hides the web view, opens a tap
 * guard and asks the server whether maintenance continues. If maintenance is over and the current
 * menu is the title menu, that menu is re-initialised and the popup closes. Otherwise the popup
 * closes, preload data is reinstalled, the save data is switched and the title screen opens. While
 * maintenance continues, Reload runs; on an error only the guard is closed.
 */
using UnityEngine;

public class MaintenancePopup : WebViewPopup
{
    private void Awake()
    {
        /* Webview初期化 */
        WebMediator.Install();
    }

    protected override void OnUpdate()
    {
    }

    public override void OnPreShow()
    {
        SoundManager.StopBGM(false);
        SetCancelable(false);
    }

    public void OnClickUpdate()
    {
        WebMediator.Hide(true);
        MenuManager.OpenTapGuard(0.0f, false, null);

        //停止中フラグ取得API
        NetworkAPI_UserCheckMaintenance api = new NetworkAPI_UserCheckMaintenance();
        api.Run(this.OnSuccessCheckMaintenance, this.OnErrorCheckMaintenance);
    }

    /**
    * @brief 停止中取得成功時のコールバック関数
    * @param api APIクラス
    */
    private void OnSuccessCheckMaintenance(NetworkAPI_Base api)
    {
        //メンテ未設定の場合は復帰する
        if (!api.responce.IsMaintenance)
        {
            // The null check tells the title-menu case apart from any other current menu.
            TitleMenu currentTitleMenu = SceneControlManager.AsCurrentMenuType<TitleMenu>();
            if (currentTitleMenu != null)
            {
                currentTitleMenu.InitializeCallFromMaintenance();
                this.Close();
            }
            else
            {
                this.Close();

                // カードを破棄しない場合の再ロードを行う
                MenuManager.OpenTapGuard(0.5f, false, null);
                SingletonMonoBehaviour<PreLoad>.Instance.StartInstallPreLoadDatas(
                    null, this.CompleteInstallPreLoadDatas);
            }
        }
        else
        {
            //復帰出来ない場合は、更新ボタンの表示とステータス取得のAPIを再実行出来る仕様
            this.Reload();
        }
    }

    /**
     * @brief カードを破棄しない再ロード完了時の処理
     */
    private void CompleteInstallPreLoadDatas()
    {
        // Switches the save data before the guard closes and the title transition starts.
        SingletonMonoBehaviour<PlayerManager>.Instance.SwitchSaveData();
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, true);
    }

    /**
    * @brief 停止中取得失敗時のコールバック関数
    * @param api APIクラス
    */
    private void OnErrorCheckMaintenance(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
    }

    private void Close()
    {
        Dismiss();
    }
}
