/*
 * Shows the data download screen. It can wipe the download cache and reinstall preload data,
 * starts a background movie that OnUpdate restarts after it ends, and asks DownloadManager to
 * fetch data, drawing the progress as a gauge and a percentage. When the download succeeds, the
 * busy icon is replaced by a blinking touch prompt and m_IsFinish is set. A tap then runs
 * PlayerManager's game-start initialization, whose callback reloads music and text and moves to
 * the main menu. m_Initialized keeps OnUpdate idle until InitCoroutine has finished its setup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CriMana;

public class DownloadMenu : TorokkoBaseMenu
{
    private const string CONST_MOVIE_NAME = "TRK_Comp_720.usm";
	[SerializeField] GameObject m_DebugContents;

	[SerializeField]
	private Text m_DebugOutput;

	[SerializeField]
	private GameObject m_downloadIcon;

	[SerializeField]
	private Text m_downloadText;

	[SerializeField]
	private Text 	m_downloadCount;

	[SerializeField]
	private UnityUI.AlphaSplitImage	m_touchScreenBG;

	[SerializeField]
	private Text	m_touchScreenText;

	[SerializeField]
	private RectTransform m_GaugeParentTrans;
	[SerializeField]
	private Image m_GaugeForegroundImg;
	RectTransform m_GaugeForegroundTrans;

	[SerializeField]
	private GameObject m_MovieParent;

	[SerializeField]
	private RectTransform m_MovieArea;

	[SerializeField]
	private GameObject m_NowDownloding;


    /// <summary>
    /// Set only by a successful DownloadFinish; InitCoroutine and StartDownload clear it, and until
    /// it is set OnClickScreen ignores taps.
    /// </summary>
    bool m_IsFinish;


	MoviePlayer	m_MoviePlayer;


    /// <summary>
    /// Seconds spent in the movie's end state; when it reaches MOVIE_END_WAIT_TIME (27 s) OnUpdate
    /// restarts playback and sets it back to zero.
    /// </summary>
    private float m_MovieEndWaitTimeCount;
	private const float MOVIE_END_WAIT_TIME = 27f;

	/// <summary>
	/// Becomes true only at the end of InitCoroutine, after m_MoviePlayer is assigned, so OnUpdate
	/// never reads a player that does not exist yet.
	/// </summary>
	private bool m_Initialized;

	/// <summary>
	/// Reference movie size in pixels (16:9); CalculateAspect multiplies this vector by one factor,
	/// so the movie keeps its proportions.
	/// </summary>
	private static readonly Vector2 READONLY_MOVIE_SIZE = new Vector2(720f, 405f);

	/// <summary>
	/// Returns false because InitCoroutine closes the fade view itself, after the movie and the
	/// download have been started.
	/// </summary>
	public override bool IsAutoFadeOut
    {
        get { return false; }
    }

    public override void OnAwake()
    {
    }

    public override void OnStart()
    {
        // 開始時に出っ放しのティップスを非表示で終了させる
        if (MenuManager.TipsIsOpen())
        {
            MenuManager.CloseTips();
        }

        // Setup runs as a coroutine because the cache-clear branch has to wait several frames for
        // preload data to reinstall.
        StartCoroutine(InitCoroutine());
    }

    private IEnumerator InitCoroutine()
	{
		SoundManager.UninstallMusic();

		if(SingletonMonoBehaviour<PlayerManager>.Instance.isClearCache)
		{
			// Deletes the whole download folder recursively, so the download started below fetches
			// every file again.
			System.IO.Directory.Delete( Util.GetDownloadDataPath() , true );

			SingletonMonoBehaviour<PlayerManager>.Instance.FinishClearCache();

            var isFinishPreLoadDatas = false;

            // The completion callback only sets a local flag; the loop below polls it once per
            // frame, so nothing after it runs until the preload data is installed.
            SingletonMonoBehaviour<PreLoad>.Instance.StartInstallPreLoadDatas( null , () => isFinishPreLoadDatas = true );

            while (!isFinishPreLoadDatas)
            {
                yield return null;
            }
		}

        SoundManager.InstallPreinstallMusic();

        m_IsFinish = false;
        // Cached here because DownloadProgress resizes this transform on every progress report.
        m_GaugeForegroundTrans = m_GaugeForegroundImg.GetRectTransform();
        m_downloadIcon.SetActive(true);
        m_touchScreenBG.gameObject.SetActive(false);
        m_touchScreenText.gameObject.SetActive(false);

		var movieID = Movie.CreateMovieInstance(string.Empty, CONST_MOVIE_NAME, m_MovieParent, m_MovieArea, null);
		Movie.MovieStart(movieID, false);
		m_MoviePlayer = Movie.GetMoviePlayer(movieID);
		// Sizes the movie for the current screen before the download starts; see CalculateAspect.
		CalculateAspect(m_MoviePlayer);

        // DownloadFinish receives the success flag and DownloadProgress receives a 0–1 fraction.
        SingletonMonoBehaviour<DownloadManager>.Instance.DownloadStartWithListApi( DownloadFinish , DownloadProgress);

        if(m_NowDownloding!=null)
        {
            // Reparented without keeping its world position, so the indicator follows the movie
            // player's transform.
            m_NowDownloding.transform.SetParent(m_MoviePlayer.transform , false);
        }

		MenuManager.CloseFadeView(null, 0.5f);

		m_Initialized = true;
    }

	public override void OnUpdate()
	{
		if (m_Initialized && m_MoviePlayer.status == Player.Status.PlayEnd)
        {
			//エラーのコメントを見る限りループ再生？
			//Light描写等のエラーが見られる為、無理矢理再生させておく
			//Movieを連続再生させてはいけないのかもしれない
            m_MovieEndWaitTimeCount += Time.deltaTime;
            if(MOVIE_END_WAIT_TIME <= m_MovieEndWaitTimeCount)
            {
				m_MoviePlayer.criPlayer.Play();
				m_MovieEndWaitTimeCount = 0f;
            }
		}
	}

    /// <summary>
    /// Repeats the reset and the download request from InitCoroutine, without clearing the cache,
    /// creating the movie or closing the fade.
    /// </summary>
    public void StartDownload()
    {
        SoundManager.UninstallMusic();
        SoundManager.InstallPreinstallMusic();

        m_IsFinish = false;
        m_GaugeForegroundTrans = m_GaugeForegroundImg.GetRectTransform();
        m_downloadIcon.SetActive(true);
        m_touchScreenBG.gameObject.SetActive(false);
        m_touchScreenText.gameObject.SetActive(false);

        SingletonMonoBehaviour<DownloadManager>.Instance.DownloadStartWithListApi(DownloadFinish, DownloadProgress);
    }

	/// <summary>
	/// Scales the movie to fill the screen width, or the screen height when the screen is wider
	/// than 16:9. For a 720×1280 screen the ratio is about 1.78, which is above 0.5625, so aspect =
	/// 720 / 720 = 1 and the size is 720×405. For 1080×1920 it is 1.5, giving 1080×607.5.
	/// </summary>
	private void CalculateAspect(MoviePlayer player)
	{	
		var screenRatio = SingletonMonoBehaviour<MenuManager>.Instance.ScreenHeight / SingletonMonoBehaviour<MenuManager>.Instance.ScreenWidth;
		var movieRatio = READONLY_MOVIE_SIZE.y / READONLY_MOVIE_SIZE.x;

		//Screenが今、まさにどの値になっているのか判定できない為こんな式になってます……
		//Screenが720*1280の時は
		//画面幅とりあえず720確保、Movieの高さも720まで引き伸ばす。
		//Screenが540*960* の時は
		//画面幅とりあえず540確保、Movieの高さも540まで引き伸ばす。
		//Screenが1080*1920の時は
		//画面幅とりあえず1080確保、Movieの高さも1080まで引き伸ばす。
		var aspect = movieRatio > screenRatio
			? SingletonMonoBehaviour<MenuManager>.Instance.ScreenHeight / READONLY_MOVIE_SIZE.y
			: SingletonMonoBehaviour<MenuManager>.Instance.ScreenWidth / READONLY_MOVIE_SIZE.x;

		player.SetSize(aspect * READONLY_MOVIE_SIZE);
	}

    private void DownloadProgress(float progress)
    {
        // The cast truncates the value, so 0.999 shows as 99% and 100% appears only for exactly 1.
        var percentage = (int)(progress * 100);

        // The gauge width is a fraction of the parent's width: a parent of 600 at progress 0.25
        // gives a width of 150.
        m_GaugeForegroundTrans.SetWidth(m_GaugeParentTrans.GetWidth() * progress);

        m_downloadText.text = "データダウンロード中";
        m_downloadCount.text = string.Format("{0}%" , percentage);
    }

    private void DownloadFinish(bool isSuccess)
    {
        // On failure the screen stays as it is: the icon keeps showing and m_IsFinish stays false,
        // so taps are still ignored.
        if (!isSuccess) { return; }

        SingletonMonoBehaviour<LineConnectManager>.Instance.ResetMasterVersion = false;
		AssetBundles.AssetBundleManager.EndRelease();//全てのアセットバンドルを最初に解放する(読めなかったアセットバンドルを解放する)

		PlayerManager.DefaultLoadOffset();
        m_downloadText.text = "ダウンロード完了";
        m_downloadCount.text = "100%";
        m_downloadIcon.SetActive(false);
        m_touchScreenBG.gameObject.SetActive(true);
        m_touchScreenText.gameObject.SetActive(true);
        // Starts the looping fade of the touch prompt that was just made visible.
        BlinkStart();
        // Set only after the completion screen is in place, so a tap cannot start the game before
        // then.
        m_IsFinish = true;

        //ダウンロードが完了したことはすべての読めなかったファイルを読めるようになったことと同義。
        //FileBrokenをクリアする。
        SingletonMonoBehaviour<PlayerManager>.Instance.ClearFileBroken();

		//読めなかったアセットバンドルを全て再DLさせる
		AssetBundles.AssetBundleManager.ClearErrors();
	}

    public void OnClickScreen()
    {
        // Taps before a successful download do nothing.
        if (!m_IsFinish) { return; }

        GameStartInitialize();
    }
    
	private void GameStartInitialize()
	{
		// InitializeEndCallback runs when PlayerManager reports that its game-start initialization
		// is done.
		SingletonMonoBehaviour<PlayerManager>.Instance.GameStartInitialize(InitializeEndCallback, false);
	}

	private void InitializeEndCallback()
	{
		//ここで曲読み込み直し
		SoundManager.UninstallMusic();
		// Replaces the preinstall music set up in InitCoroutine with the set that InstallMusic
		// loads.
		SoundManager.InstallMusic();

        PlayerManager.TextRelease();
        // The load callback is empty, so the screen change below does not wait for the text to
        // finish loading.
        PlayerManager.TextLoad((bool done) => { });

		//おそらく一通りのダウンロードが完了しているときのみ呼ばれる処理だと思われるので
		//強制遷移しちゃう
		ScreenTransitions(eScreenId.MainMenu, true, false);
	}

    public override void OnClickBack()
    {
    }

    /// <summary>
    /// Resets the prompt to fully opaque, then has iTween drive its alpha through UpdateBlink.
    /// </summary>
    private void BlinkStart()
    {
        Color tmpColor = m_touchScreenText.color;
        tmpColor.a = 1f;
        m_touchScreenText.color = tmpColor;
        Hashtable hash = new Hashtable();
        hash.Add("from", 1f);
        hash.Add("to", 0f);
        hash.Add("time", 0.8f);
        hash.Add("delay", 0.5f);
        // iTween calls the method with this name on the onupdatetarget object, so renaming
        // UpdateBlink stops the blink.
        hash.Add("onupdate", "UpdateBlink");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncompletetarget", gameObject);
        // Fades from 1 to 0 over 0.8 s and back again, repeating after the first 0.5 s delay.
        hash.Add("loopType", "pingPong");
        iTween.ValueTo(m_touchScreenText.gameObject, hash);
    }

    /// <summary>
    /// Changes only the alpha and keeps the text's RGB colour.
    /// </summary>
    private void UpdateBlink(float value)
    {
        Color tmpColor = m_touchScreenText.color;
        tmpColor.a = value;
        m_touchScreenText.color = tmpColor;
    }    
}
