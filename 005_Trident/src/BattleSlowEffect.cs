/*
 * Drives a three-stage slow-motion overlay made of a start effect, a loop effect and an end
 * effect, each an Animator wrapped in an EffectInvoker added in Awake. SetSlowAnim(true) plays the
 * start effect, and when it ends OnStartEffectEnd switches to the loop, which replays itself every
 * time it ends. SetSlowAnim(false) hides start and loop and plays the end effect, which hides
 * itself when done. m_IsSlowAnimation keeps repeated calls from restarting a stage, and every call
 * resyncs all three invokers to the battle's master play speed.
 */
using UnityEngine;


public class BattleSlowEffect : MonoBehaviour
{
	[SerializeField]
	private Animator m_SlowStartEffect;

	[SerializeField]
	private Animator m_SlowLoopEffect;

	[SerializeField]
	private Animator m_SlowEndEffect;

	private EffectInvoker m_SlowStartInvoker;
	private EffectInvoker m_SlowLoopInvoker;
	private EffectInvoker m_SlowEndInvoker;

	private bool m_IsSlowAnimation = false;


	private void Awake()
	{
		// All three stages start hidden; only StartSlowAnim, EndSlowAnim and the end callbacks
		// switch them on.
		m_SlowStartEffect.gameObject.SetActive( false );
		m_SlowLoopEffect.gameObject.SetActive( false );
		m_SlowEndEffect.gameObject.SetActive( false );

		AnimationUtility.AddEventOnFinished(m_SlowStartEffect, "OnEndEffect");
		AnimationUtility.AddEventOnFinished(m_SlowLoopEffect, "OnEndEffect");
		AnimationUtility.AddEventOnFinished(m_SlowEndEffect, "OnEndEffect");

		m_SlowStartInvoker = m_SlowStartEffect.gameObject.AddComponent<EffectInvoker>();
		m_SlowStartInvoker.Init( m_SlowStartEffect );
		m_SlowStartInvoker.SetOnEndListener( OnStartEffectEnd );

		m_SlowLoopInvoker = m_SlowLoopEffect.gameObject.AddComponent<EffectInvoker>();
		m_SlowLoopInvoker.Init( m_SlowLoopEffect );
		m_SlowLoopInvoker.SetOnEndListener( OnLoopEffectEnd );

		m_SlowEndInvoker = m_SlowEndEffect.gameObject.AddComponent<EffectInvoker>();
		m_SlowEndInvoker.Init( m_SlowEndEffect );
		m_SlowEndInvoker.SetOnEndListener( OnEndEffectEnd );
	}

	public void SetSlowAnim( bool isSlow )
	{
		if( isSlow )
		{
			StartSlowAnim();
		}
		else
		{
			EndSlowAnim();
		}

        SetSpeed();
	}

	private void SetSpeed()
    {
		var speed = SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
        m_SlowStartInvoker.SetSpeed(speed);
        m_SlowLoopInvoker.SetSpeed(speed);
        m_SlowEndInvoker.SetSpeed(speed);
    }

	private void StartSlowAnim()
	{
		// A second call while already slowing does not restart the start effect.
		if(m_IsSlowAnimation)
		{
			return;
		}

		// Hides an end effect that may still be running so it does not overlap the new start.
		m_SlowEndInvoker.gameObject.SetActive( false );
		m_SlowStartInvoker.gameObject.SetActive( true );
        m_SlowStartInvoker.Play(0f, false, float.NegativeInfinity);

		m_IsSlowAnimation = true;
	}

	private void EndSlowAnim()
	{
		// Returns only when slow mode is off and the loop is inactive; if either condition fails,
		// the end effect plays.
		if(!m_IsSlowAnimation && !m_SlowLoopInvoker.gameObject.activeSelf)
		{
			return;
		}

		m_SlowStartInvoker.gameObject.SetActive( false );
		m_SlowLoopInvoker.gameObject.SetActive( false );
		m_SlowEndInvoker.gameObject.SetActive( true );

        m_SlowEndInvoker.Play(0f, false, float.NegativeInfinity);

		m_IsSlowAnimation = false;
	}

	private void OnStartEffectEnd( AbEffectInvoker invoker )
	{
		// If slow mode ended while the start effect was playing, the loop is not started.
		if( !m_IsSlowAnimation )
		{
			return;
		}

		invoker.gameObject.SetActive(false);

		m_SlowLoopInvoker.gameObject.SetActive( true );
        m_SlowLoopInvoker.Play(0f, false, float.NegativeInfinity);
	}

	private void OnLoopEffectEnd( AbEffectInvoker invoker )
	{
        invoker.Play(0f, false, float.NegativeInfinity);    // 1秒後にループエフェクトが終わるアニメーションなので再度Playするとループ
	}

	private void OnEndEffectEnd( AbEffectInvoker invoker )
	{
		invoker.gameObject.SetActive( false );
	}
}
