/*
 * Passes taps on town landmarks to a single callback as an eTownObject value, puts a texture on
 * the news board's material and gives a set of cameras one pixel rectangle. Init stores the
 * callback and must run before any click handler, because each handler calls it directly.
 */
using System;
using UnityEngine;



public class TownController : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private MeshRenderer m_NewsBoradRenderer;

	[UnityEngine.SerializeField]
	private Texture m_DefaultTex;

    [UnityEngine.SerializeField]
    private Masked3DObject m_MaskedObject;

	[SerializeField]
	private Camera[] m_SettingCameras;

	public Action<eTownObject> m_CallbackIconTap = null;

	public void Init(Action<eTownObject> _callback)
	{
		m_CallbackIconTap = _callback;
		
		SetNewsBoardPoster(m_DefaultTex);

		m_MaskedObject.Apply();
	}

	public void OnClickGuild()
	{
		this.m_CallbackIconTap(eTownObject.Guild);
	}

	public void OnClickBar()
	{
		this.m_CallbackIconTap(eTownObject.Bar);
	}
	
	public void OnClickAssociation()
	{
		this.m_CallbackIconTap(eTownObject.Association);
	}

	public void OnClickWorldMap()
	{
		this.m_CallbackIconTap(eTownObject.WorldMap);
	}

	public void OnClickNewsBoard()
	{
		this.m_CallbackIconTap(eTownObject.NewsBoard);
	}

	public void SetNewsBoardPoster(Texture _tex)
	{
		this.m_NewsBoradRenderer.material.mainTexture = _tex;
	}
	
	/// <summary>
	/// Gives every camera the same pixel rectangle and returns the normalized viewport height of
	/// the last one, or 1.0 if the array is empty. For example, an 800-pixel-high rect on a
	/// 1000-pixel screen returns 0.8.
	/// </summary>
	public float SetCameraRect(Rect rect)
	{
		float height = 1.0f;
		
		for(int i = 0; i < m_SettingCameras.Length; i++)
		{
			m_SettingCameras[i].pixelRect = rect;
			height = m_SettingCameras[i].rect.height;
		}
		
		return height;
	}

	public enum eTownObject
	{
		Guild,
		Bar,
		Association,
		WorldMap,
		NewsBoard,
	}
}
