/*
 * Abstract banner carousel that slides a row of banners one image width at a time, either
 * automatically after a wait or when the user flicks or clicks. BannerMove is a small state
 * machine that a subclass must call repeatedly, for example once per frame, because all timing
 * comes from Time.deltaTime. During a slide it moves m_Root by a fraction of m_ImageSize. When the
 * slide ends it snaps m_Root back to x = 0, steps m_CenterIndex with wraparound and calls
 * BannerUpdate so the subclass can redraw the banners around the new center. m_EnableFlick is
 * false while a slide runs, so OnFlick ignores input until it finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class BaseFlickBannerList : MonoBehaviour {

	/// <summary>
	/// バナー情報リスト.
	/// </summary>
	[SerializeField] 
	protected List<BannerListItem> m_BannerListItem;
	/// <summary>
	/// バナー用のルートオブジェクト.
	/// </summary>
	[SerializeField] 
	protected GameObject m_Root;
	/// <summary>
	/// なしテキスト.
	/// </summary>
	[SerializeField] 
	protected Text m_NoneText;

	/// <summary>
	/// バナー切り替え待機時間.
	/// </summary>
	[SerializeField]
	protected float m_ChangeWaitTime;
	/// <summary>
	/// バナー切り替え速度.
	/// </summary>
	[SerializeField]
	protected float m_ChangeTime;
	/// <summary>
	/// フリックレシーバー.
	/// </summary>
	[SerializeField]
	protected FlickReceiver m_Flick;
	/// <summary>
	/// 1枚の画像のサイズ.
	/// </summary>
	[SerializeField]
	protected float m_ImageSize;
	/// <summary>
	/// インジケーター.
	/// </summary>
	[SerializeField]
	protected GameObject m_Indicator;

	/// <summary>
	/// バナーの状態
	/// </summary>
	protected eBannerState m_State;
	/// <summary>
	/// バナー切り替え時間.
	/// </summary>
	protected float m_RootMoveTime;
	/// <summary>
	/// バナー待機時間.
	/// </summary>
	protected float m_RootMoveWaitTime;
	/// <summary>
	/// 中心にあるインデックス.
	/// </summary>
	protected int m_CenterIndex;
	/// <summary>
	/// フリック可能か.
	/// </summary>
	protected bool m_EnableFlick;
	/// <summary>
	/// データの数.
	/// </summary>
	protected int m_DataCount;


	/// <summary>
	/// スワイプのSEのミュートFlg.
	/// </summary>
	protected virtual bool isSwipeMute { get { return false; } }

	/// <summary>
	/// バナー移動.
	/// </summary>
	public virtual void BannerMove() {

		switch ( m_State ) {
		case eBannerState.MoveWait:
			// The wait timer accumulates across frames, and only the threshold is subtracted, so
			// any overshoot carries into the next wait. For example, with a wait of 3 and an
			// accumulated 3.02, the next wait starts at 0.02. The timer is not touched during the
			// slide itself.
			if ( ( m_RootMoveWaitTime += Time.deltaTime ) > m_ChangeWaitTime ) {
				PlaySwipeSe();
				m_EnableFlick = false;
				m_State  = eBannerState.LeftMove;
				m_RootMoveWaitTime -= m_ChangeWaitTime;
				m_RootMoveTime = 0;
			}
			break;

		case eBannerState.LeftMove:
			if ( ( m_RootMoveTime += Time.deltaTime ) > m_ChangeTime ) {
				m_EnableFlick = true;
				m_State = eBannerState.MoveWait;
				Vector3 pos = m_Root.transform.localPosition;
				pos.x = 0;
				m_Root.transform.localPosition = pos;
				// Advances to the next banner and wraps at the end. With 3 banners, index 2 goes
				// to 0. If m_DataCount is 0 or 1, the index stays 0.
				m_CenterIndex = m_CenterIndex + 1 >= m_DataCount ? 0 : m_CenterIndex + 1;
				BannerUpdate();
			}
			else {
				// Offset grows linearly toward minus one image width. For example, an image size
				// of 600, a change time of 0.5 and an elapsed 0.25 give x = -300.
				float posX = ( m_ImageSize * ( m_RootMoveTime / m_ChangeTime ) ) * -1;
				Vector3 pos = m_Root.transform.localPosition;
				pos.x = posX;
				m_Root.transform.localPosition = pos;
			}
			break;

		case eBannerState.RightMove:
			if ( ( m_RootMoveTime += Time.deltaTime ) > m_ChangeTime ) {
				m_EnableFlick = true;
				m_State = eBannerState.MoveWait;
				Vector3 pos = m_Root.transform.localPosition;
				pos.x = 0;
				m_Root.transform.localPosition = pos;
				// Steps back one banner, wrapping from 0 to m_DataCount - 1.
				m_CenterIndex = m_CenterIndex - 1 < 0 ? m_DataCount - 1 : m_CenterIndex - 1;
				// false tells the subclass the slide went right, so it can lay the banners out for
				// that direction.
				BannerUpdate(false);
			}
			else {
				float posX = ( m_ImageSize * ( m_RootMoveTime / m_ChangeTime ) ) * 1;
				Vector3 pos = m_Root.transform.localPosition;
				pos.x = posX;
				m_Root.transform.localPosition = pos;
			}
			break;
		}
	}

    /// <summary>
    /// Hook for subclasses; the base version does nothing, so nothing is redrawn unless it is
    /// overridden.
    /// </summary>
    public virtual void BannerUpdate(bool _isLeftMove = true) {
    }

	/// <summary>
	/// フリック受け取り.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	protected void OnFlick( FlickEventData eventData ) {
		if ( !m_EnableFlick ) {
			return;
		}

		// A left flick drags the content left and shows the next banner, so it maps to
		// OnClickRight, and a right flick maps the opposite way.
		switch ( eventData.Direction ) {
		case FlickReceiver.eDirection.Left :
			OnClickRight();
			break;
		case FlickReceiver.eDirection.Right :
			OnClickLeft();
			break;
		}
	}

	/// <summary>
	/// スクロールを右にクリックしたとき.
	/// </summary>
	public void OnClickLeft() {
		// Starts a slide only from MoveWait or None. Fix blocks manual moves, and a slide already
		// running is not restarted. Both timers are reset, so after a manual slide the automatic
		// advance waits a full m_ChangeWaitTime again.
		if ( m_State != eBannerState.Fix && m_State != eBannerState.LeftMove && m_State != eBannerState.RightMove ) {
			PlaySwipeSe();
			m_EnableFlick = false;
			m_State = eBannerState.RightMove;
			m_RootMoveWaitTime = 0;
			m_RootMoveTime = 0;
		}
	}

	/// <summary>
	/// スクロールを左にクリックしたとき.
	/// </summary>
	public void OnClickRight() {
		if ( m_State != eBannerState.Fix && m_State != eBannerState.LeftMove && m_State != eBannerState.RightMove ) {
			PlaySwipeSe();
			m_EnableFlick = false;
			m_State = eBannerState.LeftMove;
			m_RootMoveWaitTime = 0;
			m_RootMoveTime = 0;
		}
	}

	/// <summary>
	/// スワイプSE.
	/// </summary>
	protected void PlaySwipeSe() {
		// Subclasses override isSwipeMute to silence the swipe sound; the default plays it.
		if( !isSwipeMute ) {
			TorokkoSound.PlaySwipeSe();
		}
	}

	/// <summary>
	/// バナーの状態.
	/// </summary>
	protected enum eBannerState {
		/// <summary>
		/// None is the default value of m_State: BannerMove does nothing in it, but the click
		/// handlers still start a slide from it.
		/// </summary>
		None,
		Fix,
		MoveWait,
		LeftMove,
		RightMove,
	}
}
