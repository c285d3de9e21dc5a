/*
 * Base class for menus that sends tap blocking, background music and alert dialogs through
 * MenuManager and SoundManager, so derived menus call short helpers.
 */
using System.Collections.Generic;

public abstract class TorokkoBaseMenu : BaseMenu
{
    /// <summary>
    /// 画面遷移が完了する前にユーザーの入力を禁止する
    /// </summary>
    /// <param name="alpha">透明度</param>
    protected void OpenTapGuard(float alpha = 0.5f)
    {
        MenuManager.OpenTapGuard(alpha, false);
    }

    /// <summary>
    /// ユーザーの入力ブロックを解除する
    /// </summary>
    protected void CloseTapGuard()
    {
        MenuManager.CloseTapGuard();
    }

    //-------------------------
    //
    // BGM周りの操作
    //
    //-------------------------
    #region BGM関係
    protected void InstallMusic()
    {
        SoundManager.InstallMusic();
    }

    /// <summary>
    /// mute状態ならBGMを流す。
    /// </summary>
    protected void UninstallMusic()
    {
        SoundManager.UninstallMusic();
    }

    /// <summary>
    /// クロスフェードの設定
    /// </summary>
    protected void CrossFadeMute()
    {
        // Passes an empty MusicData list, with 0.8 as the second argument, to the cross-fade call.
        SoundManager.PlayCrossBGM(new List<MusicData>(), 0.8f);
    }
    #endregion

    //-------------------------
    //
    // アラートで共通に使用されている部分
    //
    //-------------------------
    #region アラート
    /// <summary>
    /// システムアラートを開く
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    protected void OpenSystemAlert(string title, string message, string buttonText)
    {
        MenuManager.Instance.OpenSystemAlert(title, message, buttonText);
    }

    //-------------------------
    protected void OpenAlert(string title, string message, string positiveBtnText, System.Action<AlertDialog, AlertDialog.eButton>
        onClickListener = null, System.Action<Dialog> onDismissListener = null)
    {
        // The single-button form passes only the positive button's text and listener.
        MenuManager.Instance.OpenAlert(title, message, positiveBtnText, onClickListener, onDismissListener);
    }

    protected void OpenAlert(string title, string message, string positiveBtnText, string negativeBtnText, System.Action<AlertDialog, AlertDialog.eButton>
        onClickListener, System.Action<Dialog> onDismissListener = null)
    {
        // The same onClickListener is registered for both buttons, so it must read its
        // AlertDialog.eButton argument to tell positive from negative; the last argument is passed
        // as null.
        MenuManager.Instance.OpenAlert(title, message, positiveBtnText, onClickListener, negativeBtnText, onClickListener, onDismissListener, null);
    }
    #endregion
}
