/// <summary>
/// Debug menu screen that steps through environment modes, switches language, reloads preload data
/// and save data before returning to the title, or opens the model viewer. OnAwake fills the labels
/// from the current system mode and language.
/// </summary>
public class DebugMenu : TorokkoBaseMenu
{
    public override void OnAwake()
    {
        SetEnvironmentBtn(SystemManager.Mode);

        m_LanguageText.text = PlayerManager.currentLanguage;
    }

    public override void OnStart()
    {
    }

    public override void OnUpdate()
    {
    }

    //==========================================================================
    // Button

    public void OnClickEnvironment()
    {
        // Steps to the next eSystemMode value and wraps to Dev on reaching Max, so Max is never
        // shown. This only updates mMode and the two labels.
        int next = (int)mMode;
        next = ++next;
        if (next >= (int)Configuration.eSystemMode.Max)
        {
            next = (int)Configuration.eSystemMode.Dev;
        }
        SetEnvironmentBtn((Configuration.eSystemMode)next);
    }

    private void SetEnvironmentBtn(Configuration.eSystemMode mode)
    {
        mMode = mode;
        m_EnvironmentButtonText.text = mode.ToString();
        m_EnvironmentInfoText.text = Configuration.GetConfigFileName(mode);
    }

    public void OnClickSwitchLanguage()
    {
        // 言語切り替え
        SingletonMonoBehaviour<PlayerManager>.Instance.SwitchLanguage();

        m_LanguageText.text = PlayerManager.currentLanguage;
    }

    /// <summary>
    /// The tap guard stays open until the preload callback closes it, blocking input while data
    /// reinstalls.
    /// </summary>
    public void OnClickGoTitle()
    {
        // 通信ブロッカー
        MenuManager.OpenTapGuard(0.5f, false, null);

        // セーブデータで新たに通信をしたいので、プレデータだけ再取得
        SingletonMonoBehaviour<PreLoad>.Instance.StartInstallPreLoadDatas(null, CompleteInstallPreLoadDatas);
    }

    /// <summary>
    /// Runs as the preload completion callback. Save data is switched first, and only then is the
    /// guard closed and the title transition started.
    /// </summary>
    private void CompleteInstallPreLoadDatas()
    {
        // セーブデータの切替えも行う
        SingletonMonoBehaviour<PlayerManager>.Instance.SwitchSaveData();

        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, false);
    }

    public void OnClickGoModelViewer()
    {
        ScreenTransitions(eScreenId.DebugModelViewerMenu, true, true);
    }

    private Configuration.eSystemMode mMode;

    //==========================================================================
    // parameter

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_EnvironmentButtonText;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_EnvironmentInfoText;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_LanguageText;
}
