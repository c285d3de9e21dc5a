/*
 * Spawns a tap effect at each new touch point. Awake loads one Animator prefab and wraps it in a
 * hidden EffectInvoker template. Update clones that template for every touch whose phase is Began.
 * Live clones are kept in a list capped at m_MaxCount: when the cap is reached the oldest is
 * destroyed, and each clone removes and destroys itself when its end listener fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクリーンタップエフェクトビュー.
/// </summary>
public class TouchEffectView : MonoBehaviour
{
	/// <summary>プレハブエフェクトインボーカー.</summary>
	private EffectInvoker m_PrefabInvoker;
	/// <summary>最大表示数.</summary>
	[SerializeField]
	private int m_MaxCount = 20;

	/// <summary>エフェクトインボーカーリスト.</summary>
	private List<AbEffectInvoker> m_InvokerList = new List<AbEffectInvoker>();


	/// <summary>
	/// 初期化完了.
	/// </summary>
	private void Awake()
	{
		this.Initialize();
	}

	/// <summary>
	/// 毎フレーム更新.
	/// </summary>
	private void Update()
	{
		Touch[] touches = Input.touches;
		if (0 < touches.Length)
		{
			foreach (Touch touch in touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					this.ShowTapEffect(touch.position);
				}
			}
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Initialize()
	{
		const string SingleEffectPath = "Effects/SingleEffects/";
		Animator prefab = Resources.Load<Animator>(SingleEffectPath + "uef_tapScreen/Prefab/uef_tapScreen");

		Animator animation = GameObject.Instantiate(prefab, this.transform, false);
		animation.AddEventOnFinished("OnEndEffect");
		// The template stays inactive with its Animator disabled, so it never plays itself; each
		// clone is activated one at a time in ShowTapEffect.
		animation.gameObject.SetActive(false);
		animation.enabled = false;

		this.m_PrefabInvoker = animation.gameObject.AddComponent<EffectInvoker>();
		this.m_PrefabInvoker.Init(animation);
		this.m_PrefabInvoker.SetSortingLayerName("Screen");
	}

	/// <summary>
	/// タップエフェクト表示.
	/// </summary>
	private void ShowTapEffect(Vector2 screenPosition)
	{
		// 5FPSを切ったら表示しない.
		const float LimitFps = 5f;
		// Frame rate is estimated from the last frame's time; for example, a deltaTime of 0.25 s
		// gives 4 fps, which is below the limit, so the tap is ignored.
		float fps = 1f / Time.deltaTime;
		if (fps < LimitFps)
		{
			return;
		}

		// New clones are appended, so index 0 is always the oldest; with the default of 20, the
		// 21st live tap destroys the first one before spawning.
		if (this.m_MaxCount <= this.m_InvokerList.Count)
		{
			AbEffectInvoker oldInvoker = this.m_InvokerList[0];
			this.m_InvokerList.RemoveAt(0);
			GameObject.Destroy(oldInvoker.gameObject);
		}

		// ワールド座標に変換.
		Vector2 point = Camera.main.ScreenToWorldPoint(screenPosition);

		// ランダムにZ回転.
		Vector3 eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f));

		// インスタンス化.
		EffectInvoker invoker = GameObject.Instantiate(this.m_PrefabInvoker, point, Quaternion.Euler(eulerAngles), this.transform);
		this.m_InvokerList.Add(invoker);
		invoker.gameObject.SetActive(true);

		// 設定・再生.
		invoker.SetSortOrder(1000);
		invoker.SetOnEndListener((AbEffectInvoker inv) =>
		{
			this.m_InvokerList.Remove(inv);
			// インスタンス削除.
			GameObject.Destroy(inv.gameObject);
		});
		invoker.Play();
	}
}
