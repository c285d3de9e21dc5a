/*
 * Base for menu screens, each tied to an eScreenId other than None. Awake records the screen
 * number and the starting local position, and Update routes the Escape key to back handling before
 * it calls the subclass's OnUpdate. Screen changes are handed to SceneControlManager. ScreenOut
 * and ScreenIn slide the menu 960 units horizontally with iTween, then call the given callback
 * from the named completion handlers. Deletion takes two steps: SetDeleteFlg marks the menu and
 * CheckSelfDelete destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseMenu : MonoBehaviour
{
    List<int> m_PreLoadList = new List<int>();
    public eScreenId screenState;
    public BaseScene.eBgType m_BgType;
    private bool m_DeleteFlg;
    public delegate void OnComplete();

    protected PreActionFinish m_PreActionCallback;

    public int m_ScreenNo  { get; private set; }
    public Vector3 m_DefaultPos { get; private set; }
    public delegate void PreActionFinish(bool success);

    public abstract void OnAwake();
    public abstract void OnUpdate();

    /// <summary>
    /// SetScreenNo runs first and throws for None, so a prefab left at None fails before OnAwake
    /// runs.
    /// </summary>
    void Awake()
    {
        SetScreenNo(screenState);
        m_DefaultPos = gameObject.transform.localPosition;
        // Seeds the preload list with this menu's own screen number.
        m_PreLoadList.Add(m_ScreenNo);
        this.OnAwake();
    }

    //フェードを閉じる
    protected void CloseFade()
    {
        if (MenuManager.TipsIsOpen())
        {
            MenuManager.CloseTips();
        }
        if (MenuManager.FadeIsOpen())
        {
            MenuManager.CloseFadeView();
        }
    }

    // Use this for initialization
    void Start()
    {
        OnStart();
    }
    public virtual void OnStart()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Escape triggers back handling only while MenuManager accepts input and the tutorial
        // allows the back key. OnUpdate runs every frame either way.
        if (!SingletonMonoBehaviour<MenuManager>.Instance.isNonEnterable)
        {
            if(TutorialController.Instance.IsEnabledBackKey && Input.GetKeyDown(KeyCode.Escape))
            {
                this.OnKeyBack();
            }
        }
        OnUpdate();
    }

    protected virtual void OnEnable()
    {
    }

    public void SetDeleteFlg()
    {
        // An active menu is only marked and needs a later CheckSelfDelete call to be destroyed. An
        // inactive menu is destroyed at once.
        if (gameObject.activeSelf)
        {
            m_DeleteFlg = true;
        }
        else
        {
            m_DeleteFlg = true;
            this.CheckSelfDelete();
        }
    }
    protected void CheckSelfDelete()
    {
        if (m_DeleteFlg == true)
        {
            Destroy(gameObject);
        }
    }
    protected void SetScreenNo(eScreenId screenNo)
    {
        if (screenNo == eScreenId.None)
        {
            throw new System.ArgumentException("ScreenStateはNone以外を指定してください(" + gameObject.name + " Prefab)");
        }
        m_ScreenNo = (int)screenNo;
    }

    public virtual void InitializeEnable()
    {
        BaseScene currentScene = SceneControlManager.currentScene;
        currentScene.SetPreLoadScreen(this.GetPreLoadScreenList());
    }

    public List<int> GetPreLoadScreenList()
    {
        // Returns a copy, so callers can change it without touching m_PreLoadList.
        List<int> PreloadScreen = new List<int>();

        PreloadScreen.AddRange(m_PreLoadList);

        return PreloadScreen;
    }


    public void ScreenTransitions(eScreenId state, bool isHidden = true, bool cache = true)
    {
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)state, isHidden, cache);
    }

    public void ScreenBack(eScreenId screenId = eScreenId.None, bool isHidden = true)
    {
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack((int)screenId, isHidden);
    }

    public virtual void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden, bool cache)
    {
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward(newScreen, isHidden, cache);
    }

    /// <summary>
    /// The callback is stored before PreActions runs. Any override of PreActions must invoke
    /// m_PreActionCallback to report its result.
    /// </summary>
    public void PreActionStart(PreActionFinish _callback)
    {
        m_PreActionCallback = _callback;
        this.PreActions();
     }

    protected virtual void PreActions()
    {
        m_PreActionCallback(true);
    }

    /// <summary>
    /// 子をスクリーンアウトする
    /// </summary>
    public virtual void ScreenOut(OnComplete _callback)
    {
        // Starts from the default position and slides left, so a default x of 0 moves to -960 over
        // 0.2 s.
        float OutPosX = m_DefaultPos.x - 960;
        gameObject.transform.localPosition = m_DefaultPos;
        Hashtable args = new Hashtable();
        args.Add("x", OutPosX);
        args.Add("time", 0.2f);
        args.Add("isLocal", true);
        // iTween calls CompleteScreenOutHandler by name on this object and passes _callback as its
        // argument.
        args.Add("oncomplete", "CompleteScreenOutHandler");
        args.Add("oncompleteparams", _callback);
        args.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(gameObject, args);
    }

    protected virtual void CompleteScreenOutHandler(OnComplete _callback)
    {
        _callback();
    }

    public virtual void ReadyNextScene()
    {}

    /// <summary>
    /// スクリーンイン
    /// </summary>
    public virtual void ScreenIn(OnComplete _callback)
    {
        Vector3 pos = gameObject.transform.localPosition;
        // Places the menu 960 units right of its default position, so x is 960 for a default of 0,
        // then slides it back.
        pos.x = m_DefaultPos.x + 960;

        gameObject.transform.localPosition = pos;
        Hashtable args = new Hashtable();
        args.Add("x", m_DefaultPos.x);
        args.Add("time", 0.2f);
        args.Add("isLocal", true);
        args.Add("oncomplete", "CompleteScreenInHandler");
        args.Add("oncompleteparams", _callback);
        args.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(gameObject, args);
    }

    protected virtual void CompleteScreenInHandler(OnComplete _callback)
    {
        // Snaps x to the exact default position when the slide ends.
        this.gameObject.transform.SetPosX(m_DefaultPos.x);
        _callback();
    }

    public void OnKeyBack()
    {
        // The topmost open dialog takes the back key before the menu itself goes back.
        if (SingletonMonoBehaviour<MenuManager>.Instance.IsDialogOpen == true)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.CloseLastDialogByBackKey();
        }
        else
        {
            this.OnClickBack();
        }
    }

    public virtual void OnClickBack()
    {
        TorokkoSound.PlayCancelSe();
        ScreenBack();
    }

    // ヘルプIDを返す
    // ヘルプを提供しないメニューに関しては-1を返す
    public virtual int HelpId { get { return -1; } }

    public virtual void OnClickHelp()
    {
        // A HelpId of -1 means no help. Otherwise the content is looked up by id, its title is
        // looked up by the content's helpTitleid, and newlines are stripped from the title.
        if( this.HelpId == -1 ) { return; }
        TorokkoSound.PlaySubmitSe();
        MasterHelpContents.MasterHelpContentsData helpContent =  MasterHelpContents.Get(HelpId.ToString());
        MasterHelpTitle.MasterHelpTitleData helpTitle = MasterHelpTitle.Get(helpContent.helpTitleid.ToString());
        MenuManager.OpenPopup<HelpContentsView>((v) =>
        {
            v.Init(helpTitle.title.Replace("\n", string.Empty), helpContent);
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
    }

    public void PlaySE(string se)
    {
        SoundManager.PlaySE(se);
    }

    public virtual bool IsAutoFadeOut
    {
        get { return true; }
    }
}
