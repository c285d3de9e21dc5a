/*
 * Treats a set of particle systems and animators as one effect that can be shown, replayed,
 * optionally cut off after m_StopTime, and that reports when it is done. Awake collects the
 * particle and sprite renderers, swaps their material shaders through ShaderConst, and applies the
 * stored sorting. SetActive(true) restarts every particle system and animator from the beginning.
 * Update polls them until none is still running, then calls the finish callback once for that
 * activation. SetSorting writes the layer and order to all collected renderers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティクル、アニメーションコントローラー.
/// </summary>
public class ParticlesEffectController : MonoBehaviour
{
	[SerializeField] private ParticleSystem[] m_Particles = new ParticleSystem[0];
	[SerializeField] private Animator[] m_Animators = new Animator[0];
	/// <summary>
	/// Zero or below, including the default -1, means no timed cutoff.
	/// </summary>
	[SerializeField] private float m_StopTime = -1f;

	private System.Action<ParticlesEffectController> m_FinishedCallback;
	private List<Renderer> m_RendererList = new List<Renderer>();
	private List<Material> m_MaterialList = new List<Material>();
	private GameObject m_CachedGameObject;
	private bool m_IsFinished = false;
	private int m_SortingLayer = 0;
	private int m_OrderInLayer = 0;
	private Coroutine m_StopParticleCoroutine;

	private GameObject CachedGameObject
	{
		get
		{
			if (m_CachedGameObject == null)
			{
				m_CachedGameObject = gameObject;
			}
			return m_CachedGameObject;
		}
	}

	void Awake()
	{
		m_RendererList.Clear();
		for (int i = 0; i < this.m_Particles.Length; i++)
		{
			var particle = m_Particles[i];
			var renderers = particle.GetComponentsInChildren<ParticleSystemRenderer>(true);
			for (int j = 0; j < renderers.Length; j++)
			{
				m_RendererList.Add(renderers[j]);
			}
		}

		var spriteRenderers = CachedGameObject.GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < spriteRenderers.Length; i++)
		{
			m_RendererList.Add(spriteRenderers[i]);
		}

		m_MaterialList.Clear();
		for (int i = 0, count = m_RendererList.Count; i < count; i++)
		{
			var m = m_RendererList[i].materials;
			for (int j = 0; j < m.Length; j++)
			{
				var material = m[j];
				material.shader = ShaderConst.GetShader(material.shader.name);
				m_MaterialList.Add(material);
			}
		}
		this.SetSorting(m_SortingLayer, m_OrderInLayer);

	}
	void Start()
	{
		var transform = gameObject.transform;
		// Copies the parent's layer onto the effect, so a parent transform is required.
		transform.SetLayer(this.transform.parent.gameObject.layer);
	}
	/// <summary>
	/// The effect finishes when no particle system is playing and every animator's layer-0
	/// normalized time has reached 1; an animator at 0.4, for example, keeps it running.
	/// m_IsFinished stops repeated callbacks.
	/// </summary>
	void Update()
	{
		if (m_IsFinished)
		{
			return;
		}

		bool isPlaying = false;
		for (int i = 0; i < m_Particles.Length && !isPlaying; i++)
		{
			if (m_Particles[i].isPlaying)
			{
				isPlaying = true;
				break;
			}
		}
		for (int i = 0; i < m_Animators.Length && !isPlaying; i++)
		{
			if (m_Animators[i].GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				isPlaying = true;
				break;
			}
		}

		if (!isPlaying)
		{
			m_IsFinished = true;
			if (m_FinishedCallback != null)
			{
				m_FinishedCallback(this);
			}
		}
	}

	public void SetActive(bool isActive)
	{
		// Re-armed only on an inactive-to-active change; calling this while already active
		// restarts playback, but a finish that was already reported is not reported again.
		if (!CachedGameObject.activeSelf && isActive)
		{
			m_IsFinished = false;
		}


		// The object is activated before the cutoff coroutine starts, because coroutines need an
		// active object.
		CachedGameObject.SetActive(isActive);

		if (isActive)
		{
			// Cancels an earlier cutoff timer so that it cannot stop the new playback.
			if (m_StopParticleCoroutine != null) StopCoroutine(m_StopParticleCoroutine);
			for (int i = 0; i < m_Particles.Length; i++)
			{
				m_Particles[i].Play();
			}
			for (int i = 0; i < m_Animators.Length; i++)
			{
				var anim = m_Animators[i];
				// Restarts layer 0 at normalized time 0; setting speed to 1 undoes the freeze that
				// Stop applies.
				anim.Play(0,0,0);
				anim.speed = 1;
			}

			if(m_StopTime > 0)
				m_StopParticleCoroutine = StartCoroutine(Stop(m_StopTime));

		}
	}

	public void SetFinishCallback(System.Action<ParticlesEffectController> callback)
	{
		m_FinishedCallback = callback;
	}

	/// <summary>
	/// ソート順の設定.
	/// </summary>
	/// <param name="sortingLayer">ID.</param>
	/// <param name="orderInLayer">Order.</param>
	public void SetSorting(int sortingLayer, int orderInLayer = 0)
	{
		// Before Awake the renderer list is empty, so the values are only stored here and Awake
		// applies them.
		m_SortingLayer = sortingLayer;
		m_OrderInLayer = orderInLayer;

		for (int i = 0, count = m_RendererList.Count; i < count; i++)
		{
			var renderer = m_RendererList[i];
			renderer.sortingLayerID = m_SortingLayer;
			renderer.sortingOrder = m_OrderInLayer;
		}
	}

	private System.Collections.IEnumerator Stop(float delay)
	{
		{
			// Waits on TimeManager.deltaTime, not Time.deltaTime.
			float elapsedTime = 0f;
			while (elapsedTime < delay)
			{
				yield return null;
				elapsedTime += TimeManager.deltaTime;
			}
		}

		for (int i = 0; i < m_Particles.Length; i++)
		{
			// Stops emission, so particles already alive run out and isPlaying then turns false.
			m_Particles[i].Stop();
		}

		for (int i = 0; i < m_Animators.Length; i++)
		{
			var anim = m_Animators[i];
			anim.speed = 0;
		}

		m_StopParticleCoroutine = null;
	}

}
