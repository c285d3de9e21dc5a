/*
 * Shared timer for UV animations: each update adds frame time scaled by Speed to calcTime, and
 * CheckChange reports when it reaches changeTime, which subclasses set per frame.
 */
using UnityEngine;

public class UVAnimBase
{
	#region fields

	protected static int MAIN_TEXTURE_PROPERTIE_NAME = Shader.PropertyToID("_MainTex");

	protected Material targetMaterial;
	protected float changeTime;
	protected float calcTime;

	private float m_Speed;

	public bool isAutoAnimation = true;
	#endregion

	#region ctor
	public UVAnimBase(Material target)
	{
		targetMaterial = target;
	}

	#endregion

	#region property

	public Material Target
	{
		get { return targetMaterial; }
	}

	public float Speed
	{
		get { return m_Speed; }
		set { m_Speed = value; }
	}

	#endregion

	public virtual bool AnimationUpdate()
	{
		calcTime += TimeManager.deltaTime * Speed;

		return CheckChange();
	}

	protected bool CheckChange()
	{
		bool result = false;
		if(calcTime >= changeTime)
		{
			// Keeps the surplus: with changeTime 0.5 and calcTime 0.7, calcTime becomes 0.2 and
			// the next frame starts partway through.
			calcTime -= changeTime;
			result = true;
		}
		return result;
	}

	public void Seek(float time)
	{
		calcTime = time;
	}

}
