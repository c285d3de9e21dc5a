/*
 * Holds one stamp button's phrase and click handler. SetData stores them and loads the stamp
 * sprite from an atlas, and Clear resets both. OnClick hands the stored phrase back to the
 * handler, and IsSetSprite tells the menu whether a sprite actually loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using ASClientOperations.Room.Game.Base;

public class BattlePhraseButton : MonoBehaviour
{
	public enum eStampType
	{
		Stamp,
	}

	#region Private Instance Fields
	[SerializeField]
	private GameObject m_StampType;

	[SerializeField]
	private AlphaSplitImage m_ButtonStamp;

	private Phrase mData;
	private Action<Phrase> mOnClick;
	private eStampType m_eType;
    #endregion
	
	public void Clear()
	{
		m_ButtonStamp.Atlas = null;
		// Alpha 0 hides the stale image until SetData loads a new sprite.
		m_ButtonStamp.ShowingImage.SetAlpha( 0 );
		mData = null;
		mOnClick = null;
	}

	public void SetData( eStampType type, Phrase data, Action<Phrase> onClick, Func<string, AlphaSplitAtlas> getAtlas )
	{
		mData = data;
		mOnClick = onClick;
		m_eType = type;
		if ( type == eStampType.Stamp )
		{
			m_StampType.SetActive( true );
			var atlas = getAtlas( MasterBattleStamp.GetAtlasName() );
			// If getAtlas returns null, no sprite is assigned, so IsSetSprite stays false and
			// OpenStamp hides this button.
			if ( atlas != null )
			{
				int stampNo = TorokkoUtil.GetStampNo( mData.mPhraseString );
				m_ButtonStamp.Atlas = atlas;
				m_ButtonStamp.SetSprite( MasterBattleStamp.GetStampSpriteName( stampNo ), false );
                m_ButtonStamp.ShowingImage.SetAlpha( 1 );
			}
		}
	}

	public void OnClick()
	{
		// After Clear the handler is null, so a click does nothing.
		if ( mOnClick != null )
		{
			mOnClick(mData);
		}
	}

	public bool IsStampType() { return ( m_eType == eStampType.Stamp ); }

	public bool IsSetSprite() { return ( m_ButtonStamp.Atlas != null && m_ButtonStamp.CurrentSprite != null ); }
}
