/*
 * Base for per-frame UI effects. Unity's Update passes every frame to the subclass's CalcUpdate,
 * which uses m_Timer, m_IsCalc and m_FinishCallback to run the animation and report when it is
 * done. SetCalculate pauses or resumes the animation.
 */
using System;
using UnityEngine;
using UnityUI;

public abstract class ClientEffectCalcBase : MonoBehaviour
{
	protected IconResource m_IconRes;

	protected int m_Index;

	protected float m_Timer;

	protected bool m_IsCalc;

	protected Action<ClientEffectCalcBase> m_FinishCallback;

	protected abstract void CalcUpdate();

	public int index
	{
		get
		{
			return m_Index;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		CalcUpdate();
	}

	private void OnDestroy()
	{
	}

	public virtual void SetCalculate(bool _isCalc)
	{
		m_IsCalc = _isCalc;
	}

	/// <summary>
	/// Loads a chara-icon atlas through m_IconRes, so m_IconRes has to be assigned before this is
	/// called.
	/// </summary>
	protected AlphaSplitAtlas GetAtlas(string _atlasName)
	{
		return m_IconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
	}
}
