/*
 * Builds and toggles the in-battle stamp menu. Create rebuilds one button per stamp phrase from a
 * sorted phrase list. OpenMenu shows or hides the button panel and sizes its grid. Clicking a
 * button sends that phrase's number through BattleManager and closes the menu. Every open or close
 * is reported through the callback passed to SetCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.UI;

using UnityUI;

using ASClientOperations.Room.Game.Base;
public class BattlePhrase : MonoBehaviour
{
	#region Private Instance Fields
	[SerializeField]
	private BattlePhraseButton m_PrefabPhraseBtn;

	[SerializeField]
	private RectTransform m_RootPhraseBtn;

	[SerializeField]
	private RectTransform m_RootButtons;

	[SerializeField]
	private Text m_NoListStamp;

	/// <summary>
	/// Two visibility flags; opening the menu sets the stamp flag and clears the text flag, and
	/// closing clears both, so IsMenuShow is true only while the panel is open.
	/// </summary>
	private bool mIsTxtMenuShow;
	private bool mIsStampMenuShow;

	[SerializeField]
	private GridLayoutGroup m_GridLayout;

	private List<BattlePhraseButton> mPhraseBtnList = new List<BattlePhraseButton>();
	/// <summary>
	/// Makes a second Create call return at once while one is still rebuilding the buttons.
	/// </summary>
	private bool mIsProcessing;

	/// <summary>
	/// Create uses sorted indices TXT_COUNT through MAX_COUNT_PHRASE - 1 (10 to 18). That is nine
	/// stamp buttons, so the phrase list must hold at least 19 entries.
	/// </summary>
	private static readonly int TXT_COUNT = 10;
	private static readonly int MAX_COUNT_PHRASE = 19;
	private const float CONST_PHARSE_TXT_POSX = 0f;
	/// <summary>
	/// Panel x offset used while stamps are shown; the y position is kept.
	/// </summary>
	private const float CONST_PHARSE_STAMP_POSX = 29.5f;

	private Action<bool> mOnOpenCallback;
	#endregion

	#region Private Instance Properties
	private bool IsMenuShow { get { return mIsTxtMenuShow || mIsStampMenuShow; } }
	#endregion

	#region Unity Events
	private void Awake()
	{
		mIsTxtMenuShow  = false;
		mIsStampMenuShow  = false;
		// The prefab is only a template for Instantiate, so it is hidden and only its copies
		// appear.
		m_PrefabPhraseBtn.gameObject.SetActive(false);
	}

	// Start is called before the first frame update
	private void Start()
	{
		// Awake cleared both flags, so this closes the panel and fires the callback with false.
		OpenMenu(IsMenuShow);
	}
	#endregion

	public void SetCallback(Action<bool> onOpenMenu)
	{
		mOnOpenCallback = onOpenMenu;
	}

	public void Create(List<Phrase> phraseArray, Func<string, AlphaSplitAtlas> getAtlas)
	{
		if ( mIsProcessing )
			return;
		mIsProcessing = true;
		// Old buttons are destroyed immediately, not at frame end, so they are gone before the new
		// ones are parented under m_RootButtons.
		for(int i = mPhraseBtnList.Count - 1; i >= 0; i --)
		{
			DestroyImmediate(mPhraseBtnList[i].gameObject);
		}
		mPhraseBtnList.Clear();
		// Sorts the caller's list in place, ascending by PhraseNumber.
		phraseArray.Sort( ( Phrase p1, Phrase p2 ) => { return p1.PhraseNumber - p2.PhraseNumber; } );
		m_NoListStamp.text = TextGetter.Get("Battle_Form_Stamp_None");
		for ( int i = TXT_COUNT; i < MAX_COUNT_PHRASE; i++ )
		{
			Phrase data = phraseArray[i];
			BattlePhraseButton btn = null;
			if ( i < mPhraseBtnList.Count )
			{
				btn = mPhraseBtnList[i];
				btn.gameObject.SetActive( true );
				btn.Clear();
			}
			if ( btn == null )
			{
				// Each new copy is parented under m_RootButtons, then its z position and scale are
				// reset so the parent's transform does not distort it.
				btn = Instantiate( m_PrefabPhraseBtn );
				btn.gameObject.SetActive( true );
				RectTransform rect = btn.GetComponent<RectTransform>();
				rect.SetParent( m_RootButtons );
				rect.SetPosZ( 0 );
				rect.SetScale( 1 );
				mPhraseBtnList.Add( btn );
			}

			BattlePhraseButton.eStampType type = BattlePhraseButton.eStampType.Stamp;
			// The lambda sends a click, with the phrase the button stored, to OnClickPhrase.
			btn.SetData( type, data, (Phrase dat) => { OnClickPhrase(dat); }, getAtlas );
		}
		// Buttons become visible here; OpenStamp later also hides any whose sprite did not load.
		for ( int i = 0; i < mPhraseBtnList.Count; i++ )
		{
			bool isDraw = mPhraseBtnList[ i ].IsStampType();
			mPhraseBtnList[ i ].gameObject.SetActive( isDraw );
		}
		mIsProcessing = false;
	}

	#region Private Instance Methods
	private void OpenStamp()
	{
		m_RootPhraseBtn.anchoredPosition = new Vector2( CONST_PHARSE_STAMP_POSX, m_RootPhraseBtn.anchoredPosition.y );
		int cnt = 0;
		for ( int i = 0; i < mPhraseBtnList.Count; i++ )
		{
			// A button is shown only if both its atlas and its sprite are set.
			bool isDraw = mPhraseBtnList[ i ].IsStampType() && mPhraseBtnList[ i ].IsSetSprite();
			mPhraseBtnList[ i ].gameObject.SetActive( isDraw );
			if ( isDraw )
				cnt++;
		}
		// The no-stamps text appears only when no button is visible.
		m_NoListStamp.gameObject.SetActive( cnt == 0 );
	}

	private void OpenMenu( bool isOpen )
	{
		if ( isOpen )
		{
			m_RootPhraseBtn.gameObject.SetActive( true );
			m_GridLayout.constraintCount = 3;
			OpenStamp();
			mIsStampMenuShow = isOpen;
			mIsTxtMenuShow = !isOpen;
			// With 3 columns and 10 / 3 = 2 rows (integer division), a 340 × 260 panel gives cells
			// of (340 - 40) / 3 = 100 by (260 - 60) / 2 = 100.
			m_GridLayout.cellSize = new Vector2( ( m_RootPhraseBtn.rect.width - 40 ) / m_GridLayout.constraintCount, ( m_RootPhraseBtn.rect.height - 60 ) / ( 10 / m_GridLayout.constraintCount ) );
		}
		else
		{
			m_RootPhraseBtn.gameObject.SetActive( false );
			mIsTxtMenuShow = isOpen;
			mIsStampMenuShow = isOpen;
		}
		if ( mOnOpenCallback != null )
		{
			mOnOpenCallback( isOpen );
		}
	}

	public void OnCloseMenu()
	{
		OpenMenu( false );
	}

	public void OnClickOpenStampMenu()
	{
		TorokkoSound.PlaySelectSe();
		// Toggles on the stamp flag: if the menu is open it closes, and if closed it opens.
		OpenMenu(!mIsStampMenuShow);
	}

	public void OnClickPhrase( Phrase phrase )
	{
		// Sends the phrase as a STAMP with the local main player's user id, then closes the menu.
		SingletonMonoBehaviour<BattleManager>.Instance.SendPhrase(ASClientOperations.Room.RequestEvent.PhraseType.STAMP, phrase.PhraseNumber, SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer.UserId);
		OpenMenu( false );
	}




	#endregion
}
