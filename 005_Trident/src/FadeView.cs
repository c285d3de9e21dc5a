/*
 * Drives a full-screen black overlay that fades in on Show and fades out on Close, through a state
 * machine that Update advances once per frame. Show and Close only set a start state. The next
 * Update measures how far the current opacity already is toward the target, so a reversed fade
 * resumes from its current alpha. SetData supplies the target alpha, the duration, whether to
 * animate at all, and a callback that runs once when the fade finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// フェード
/// </summary>
public class FadeView : BaseSystemView
{
	/// <summary>
	/// None hides the overlay on the first frame and then moves to Init, which is the idle state
	/// between fades.
	/// </summary>
	private enum eState
	{
		None,
		Init,
		StartActivate,
		Activating,
		Active,
		StartInactivate,
		Inactivating,
		Inactive,
	}

	[SerializeField]
	private Image background;

	[SerializeField]
	private eState mState;
	private float mAlpha = 1.0f;
	private float mTimer;
	private Action mOnEndFade;
	private bool mIsFade = true;

	[SerializeField]
	private float mFadeDuration = 0.5f;

	/// <summary>
	/// 開いている時はtrue.
	/// </summary>
	public override bool isOpen
	{
		get { return background.gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// フェードアニメーション中かのフラグ
	/// </summary>
	public bool isFadeAnimating
	{
		// True only while fading in or during the one frame at full opacity before the state
		// returns to Init. Fading out does not count.
		get { return mState == eState.Activating || mState == eState.Active; }
	}

	private void Start()
	{
	}

	/// <summary>
	/// 毎フレームの更新。
	/// </summary>
	private void Update()
	{
		float prevAlpha = 0.0f;
		switch (mState)
		{
			case eState.None:
				background.gameObject.SetActive(false);
				mState = eState.Init;
				break;
			case eState.Init:
				break;

			case eState.StartActivate:
				// The current opacity as a fraction of the target, capped at 1, sets where the
				// timer starts. With a target of 0.8, a current alpha of 0.4 and a duration of
				// 0.5, the timer starts at 0.25, so only half the fade remains.
				prevAlpha = background.color.a / mAlpha;
				if (prevAlpha > 1.0f)
				{
					prevAlpha = 1.0f;
				}

				mTimer = mFadeDuration * prevAlpha;
				background.gameObject.SetActive(true);
				// With fading off, the state skips straight to Active, which snaps the overlay to
				// the target alpha on the next frame.
				if (mIsFade == false)
				{
					mState = eState.Active;
				}
				else
				{
					mState = eState.Activating;
				}

				break;
			case eState.Activating:
				mTimer += TimeManager.deltaTime;
				if (mTimer > mFadeDuration)
				{
					mState = eState.Active;
					background.color = new Color(0f, 0f, 0f, mAlpha);
				}
				else
				{
					background.color = new Color(0f, 0f, 0f, mAlpha * mTimer / mFadeDuration);
				}

				break;
			// The state drops back to Init, so the callback runs once, and it is cleared
			// before it runs so a later fade cannot call it again.
			case eState.Active:
				background.color = new Color(0f, 0f, 0f, mAlpha);

				mState = eState.Init;
				SetLoadingAnimEnable();
				Action activeEndFade = mOnEndFade;
				mOnEndFade = null;
				if (activeEndFade != null)
				{
					activeEndFade();
				}

				break;

			case eState.StartInactivate:
				prevAlpha = background.color.a / mAlpha;
				if (prevAlpha > 1.0f)
				{
					prevAlpha = 1.0f;
				}

				// Fading out counts progress from the other end, so a fully opaque overlay starts
				// the timer at 0 and plays the whole duration.
				prevAlpha = 1.0f - prevAlpha;
				mTimer = mFadeDuration * prevAlpha;
				background.gameObject.SetActive(true);
				if (mIsFade == false)
				{
					mState = eState.Inactive;
				}
				else
				{
					mState = eState.Inactivating;
				}

				break;
			case eState.Inactivating:
				mTimer += TimeManager.deltaTime;
				if (mTimer > mFadeDuration)
				{
					background.color = new Color(0f, 0f, 0f, 0f);
					mState = eState.Inactive;
				}
				else
				{
					background.color = new Color(0f, 0f, 0f, mAlpha * (1.0f - mTimer / mFadeDuration));
				}

				break;
			case eState.Inactive:
				background.color = new Color(0f, 0f, 0f, 0f);
				background.gameObject.SetActive(false);
				mState = eState.Init;
				Action inactiveEndFade = mOnEndFade;
				mOnEndFade = null;
				if (inactiveEndFade != null)
				{
					inactiveEndFade();
				}

				break;
		}
	}

	[SerializeField]
	private GameObject m_ObjLoadingAnim;
	private bool m_IsLoadingAnim = false;

	public void SetData(float alpha, bool isFade, Action onEndFade, float fadeDuration = 0.5f, bool isLoadingAnim = false)
	{
		mAlpha = alpha;
		mOnEndFade = onEndFade;
		mIsFade = isFade;
		mFadeDuration = fadeDuration;
		// The loading-animation flag can only be turned on here. Once true, it stays true across
		// later calls until Close clears it.
		m_IsLoadingAnim = m_IsLoadingAnim? true : isLoadingAnim;
	}

	/// <summary>
	/// フェード開始
	/// </summary>
	public override void Show()
	{
		// Calling Show again during a fade-in or while Active is ignored, so the timer is not
		// restarted.
		switch (mState)
		{
			case eState.Activating:
			case eState.Active:
				return;
		}

		mState = eState.StartActivate;
	}

	/// <summary>
	/// フェード解除
	/// </summary>
	public override void Close()
	{
		switch (mState)
		{
			case eState.Inactivating:
			case eState.Inactive:
				return;
		}

		mState = eState.StartInactivate;
		
		// Close hides the loading animation at once, before the fade-out begins.
		m_IsLoadingAnim = false;
		SetLoadingAnimEnable();
	}

	private void SetLoadingAnimEnable()
	{
		if(m_ObjLoadingAnim != null)
		{
			m_ObjLoadingAnim.gameObject.SetActive( m_IsLoadingAnim );
		}
	}
}
