/*
 * Runs the post-battle result panel: it fades in, counts down, shows each player's rematch choice
 * and reports the local choice through two callbacks. Create must run first; it stores the
 * callbacks and the mask, sets a 31-second timer and, after a 4-second Invoke delay, switches to
 * Show. The owner then calls UpdateData each frame. Show fades both canvas groups to full alpha,
 * Idle counts the timer down, and reaching zero acts as a Result click. When more than one player
 * is tracked and all have answered OK or NG, the countdown hides and the timer drops to two
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using ASClientOperations.Room;
using RequestEvent = ASClientOperations.Room.RequestEvent;

public class BattleGameResult2 : MonoBehaviour
{
	[SerializeField] private GameObject			m_ManifestObject;
	[SerializeField] private GameObject			m_CountdownObject;
	[SerializeField] private GameObject			m_OkButtonObject;
	[SerializeField] private GameObject			m_ResultButtonObject;
	[SerializeField] private GameObject			m_OkActivateObject;
	[SerializeField] private GameObject			m_ResultActivateObject;
	[SerializeField] private GameObject			m_OkNonActivateObject;
	[SerializeField] private GameObject			m_ResultNonActivateObject;
	[SerializeField] private TorokkoButton 		m_ButtonOk;
	[SerializeField] private TorokkoButton 		m_ButtonResult;
	[SerializeField] private CanvasGroup		m_CanvasGroup;
	[SerializeField] private Text				m_Text;
	[SerializeField] private List<Animator>		m_StateAnimator;

    [SerializeField]
    private List<IconComponent> m_IconList;

    [SerializeField]
    private List<Text> m_NameList;

    private IconResource mIconRes;

    /// <summary>
    /// Remaining time in milliseconds, shown by UpdateText as whole seconds.
    /// </summary>
    private int			m_GameEndTimer;
	private CanvasGroup	m_MaskCanvas;
	private const float ALPHA_SPEED     = 5.0f;

	private Action m_OnClickResult;
	private Action m_OnClickOk;
    /// <summary>
    /// Last rematch state applied per player index; UpdateData compares it with each BattlePlayer
    /// so animations and sounds play only on a change.
    /// </summary>
    List<RequestEvent.RematchState> m_PlayerRematchStateList = new List<RequestEvent.RematchState>();

	private List<BattlePlayer> m_PlayerList = null;

	/// <summary>
	/// Keeps the two-second shortening of the timer from being applied more than once.
	/// </summary>
	private bool		m_IsEndResultWait;
	
	private enum eState
	{
		None,
		Show,
		Idle,
		End,
	};
	
	private eState		m_State;

	public void Create(List<BattlePlayer> playerList, CanvasGroup _maskCanvas, Action onClickResult, Action onClickOk)
	{
		m_OnClickOk             = onClickOk;
		m_OnClickResult         = onClickResult;
		m_MaskCanvas			= _maskCanvas;
		// 31000 ms, so the text first shows 31.
		m_GameEndTimer			= 31*1000;
		
		UpdateText();
		
		m_MaskCanvas.alpha	= 0.0f;
		m_CanvasGroup.alpha = 0.0f;

		m_State				= eState.None;
		// UpdateData's state switch ignores None, so the panel stays invisible and the timer
		// frozen for these 4 seconds.
		Invoke("SetStateShow", 4.0f);

        m_ButtonOk.interactable = false;
		m_ButtonResult.interactable = false;

        // With any player disconnected, the manifest and OK button are hidden, the Result button
        // is centred, and an empty list makes the icon and rematch loops do nothing; no icon
        // resource is created.
        if(playerList.Find(e=>e.RematchState == RequestEvent.RematchState.Disconnect) != null)
        {
            m_ManifestObject.SetActive(false);
            m_OkButtonObject.SetActive(false);
            m_ResultButtonObject.transform.SetPosX(0.0f);
            m_PlayerList = new List<BattlePlayer>();
            return;
        }
        // A copy of the list, so index positions stay fixed, while the shared BattlePlayer objects
        // still report live RematchState values.
        m_PlayerList = playerList.ToList();

        for(int i = 0; i < m_PlayerList.Count; ++i)
        {
            m_PlayerRematchStateList.Add(m_PlayerList[i].RematchState);
            // Add must come first, because SetRematchState writes into index i.
            SetRematchState(i, m_PlayerList[i].RematchState);
            m_NameList[i].text = m_PlayerList[i].UserName;
        }
        // SetUserIcon is also handed over as a callback, besides the direct call below.
        mIconRes = new IconResource(14, this, SetUserIcon, this.gameObject);
        SetUserIcon();
    }

    private void OnDestroy()
    {
        if (mIconRes != null)
        {
            mIconRes.Release();
            mIconRes = null;
        }
    }

    private void SetUserIcon()
    {
        for (int i = 0; i < m_PlayerList.Count; ++i)
        {
            m_IconList[i].InitUserIcon_Type_None(MasterUserIcons.GetIconName(m_PlayerList[i].PlayerIcon), MasterUserIcons.GetAtlasName(), GetAtlas, null);
        }
    }

    /// <summary>
    /// Returns null when no icon resource exists or it has been released.
    /// </summary>
    private UnityUI.AlphaSplitAtlas GetAtlas(string atlasName)
    {
        if (mIconRes == null)
        {
            return null;
        }
        return mIconRes.LoadAtlas(atlasName, eAssetType.UserIcon);
    }

    public void UpdateData()
    {
		switch (m_State)
		{
		case		eState.Show:
			if (m_CanvasGroup.alpha < 1.0f)
			{
				float alpha = m_CanvasGroup.alpha;

				// At speed 5 a full fade takes 0.2 s; a deltaTime of 0.016 adds 0.08 alpha.
				alpha += ALPHA_SPEED*(SingletonMonoBehaviour<BattleManager>.Instance.deltaTime);
				alpha = Mathf.Clamp01(alpha);
				
				m_CanvasGroup.alpha = alpha;
				m_MaskCanvas.alpha  = alpha;

			}
			else
			{
				// The buttons become usable only once the fade has finished.
				m_State	= eState.Idle;
                m_ButtonOk.interactable = true;
                m_ButtonResult.interactable = true;
			}
			break;
		
		case		eState.Idle:
			float deltaTime = SingletonMonoBehaviour<BattleManager>.Instance.deltaTime;
			deltaTime *= 1000.0f;
			// Seconds become milliseconds, truncated, e.g. 0.0167 s becomes 16 ms.
			m_GameEndTimer -= (int)deltaTime;
			if (m_GameEndTimer < 0)
			{
				m_State = eState.End;
				// Returning here skips the rematch check for this frame.
				OnClickResult();
				return;
			}
			else
			{
				UpdateText();
			}
			break;
		}


        if(m_PlayerList.Count > 1)
        {
            int count = 0;
            for (int i = 0; i < m_PlayerList.Count; ++i)
            {
                if (m_PlayerRematchStateList[i] != m_PlayerList[i].RematchState)
                {
                    SetRematchState(i, m_PlayerList[i].RematchState);
                }
                if (m_PlayerRematchStateList[i] == RequestEvent.RematchState.OK || m_PlayerRematchStateList[i] == RequestEvent.RematchState.NG)
                    count++;
            }
            // Example: with two players both at OK, count is 2 and matches the list, so about 2 s
            // of Idle later OnClickResult fires.
            if (!m_IsEndResultWait && count == m_PlayerRematchStateList.Count)
            {
                m_CountdownObject.SetActive(false);
                m_GameEndTimer = 2000;
                m_IsEndResultWait = true;
            }
        }
	}

    /// <summary>
    /// リマッチ状況を格納する
    /// </summary>
    private void SetRematchState(int playerIndex, RequestEvent.RematchState state)
    {
        // Other states play nothing but are still recorded below.
        switch (state)
        {
            case RequestEvent.RematchState.OK:
                m_StateAnimator[playerIndex].Play("ResultOk");
                SoundManager.PlaySE(SoundConst.ResultMiniTreasureOpen);
                break;
            case RequestEvent.RematchState.NG:
                m_StateAnimator[playerIndex].Play("ResultNg");
                SoundManager.PlaySE(SoundConst.ResultCountStop);
                break;
            case RequestEvent.RematchState.THINKING:
                m_StateAnimator[playerIndex].Play("ResultThink");
                break;
        }
        m_PlayerRematchStateList[playerIndex] = state;
    }

	public void OnClickOk()
	{
		if (m_OnClickOk!=null) m_OnClickOk();
        // Both click handlers switch both buttons to their inactive visuals.
        m_OkActivateObject.SetActive(false);
        m_OkNonActivateObject.SetActive(true);
        m_ResultActivateObject.SetActive(false);
        m_ResultNonActivateObject.SetActive(true);
    }

	public void OnClickResult()
	{
        if (m_OnClickResult != null) m_OnClickResult();
        m_OkActivateObject.SetActive(false);
        m_OkNonActivateObject.SetActive(true);
        m_ResultActivateObject.SetActive(false);
        m_ResultNonActivateObject.SetActive(true);
    }
	
	/// <summary>
	/// Called by name through Invoke in Create.
	/// </summary>
	void SetStateShow()
	{
		m_State = eState.Show;
	}
	
	//*************************************************************************
	/*! @brief		テキスト更新
		@par		none
		*/
	//*************************************************************************
	void UpdateText()
	{
       // Integer division, so 1999 ms shows as 1.
       m_Text.text = String.Format(TextGetter.Get("Battle_GameResultTextFormat"),(m_GameEndTimer/1000));
	}
}
