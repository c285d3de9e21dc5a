/*
 * Plays a numbered sprite sequence on an Image. Start runs RebuildAnimation, which turns each
 * number from m_FromNo to m_ToNo into a sprite name and looks it up in the atlas, then Reset shows
 * frame 0. While playing, LateUpdate shows the next frame whenever the time accumulated from
 * TimeManager.deltaTime reaches m_During, wrapping to frame 0 after the last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour
{
	public enum FormatType
	{
		Prefix,		// テクスチャ名の前に
		Postfix,	// テクスチャ名の後ろに
		Format,		// 全部指定
	}

	[SerializeField]
	[Tooltip("ターゲット")]
	private Image m_TargetImage;

	[SerializeField]
	[Tooltip("アトラス")]
	private UnityUIAtlas m_Atlas;

	[SerializeField]
	[Tooltip("開始番号")]
	private int m_FromNo;

	[SerializeField]
	[Tooltip("終了番号")]
	private int m_ToNo;

	[SerializeField]
	[Tooltip("再生間隔(秒)")]
	private float m_During;

	[SerializeField]
	[Tooltip("スタート時に再生するか否か")]
	private bool m_DoPlayWhenStart = true;

	[SerializeField]
	[Tooltip("スプライト名に指定するフォーマットのタイプ\nPrefix:前に文字列を結合\nPostfix:後ろに文字列を結合\nFormat:string.Formatで指定")]
	private FormatType m_FormatType;

	[SerializeField]
	[Tooltip("Sprite名のフォーマット")]
	private string m_FormatString = string.Empty;
	[SerializeField]
	[Tooltip("Spriteの元のサイズで表示するか")]
	private bool m_DoSetNativeSize = true;

	[SerializeField]
	private float m_SpentTime;

	[SerializeField]
	private Sprite[] m_AnimationSprites;

	/// <summary>
	/// Starts at 1 because Reset already shows frame 0.
	/// </summary>
	private int m_NextIndex = 1;

	bool IsPlaying { get; set; }

	void Start()
	{
		IsPlaying = m_DoPlayWhenStart;
		RebuildAnimation();
		Reset();
	}

	void LateUpdate()
	{
		if (IsPlaying)
		{
			// Checked before this frame's time is added, and leftover time is dropped on each
			// change; with m_During at 0 the frame changes every LateUpdate.
			if (m_SpentTime >= m_During)
			{
				m_TargetImage.SetSprite(m_AnimationSprites[m_NextIndex % m_AnimationSprites.Length], m_DoSetNativeSize);
				m_NextIndex++;
				m_SpentTime = 0f;
			}

			if (m_NextIndex >= m_AnimationSprites.Length)
			{
				m_NextIndex = 0;
			}

			// 時間管理
			m_SpentTime += TimeManager.deltaTime;
		}
	}

	public void Reset()
	{
		m_SpentTime = 0f;
		// 0番から開始
		if ( m_TargetImage != null && m_AnimationSprites != null)
		{
			m_TargetImage.SetSprite(m_AnimationSprites[0], m_DoSetNativeSize);
		}
		m_NextIndex = 1;
	}

	public void RebuildAnimation()
	{
		Func<int, string> formatFunc = null;
		switch(m_FormatType)
		{
			case FormatType.Prefix:
				// With m_FormatString "icon_", index 3 gives "icon_3"; Postfix gives "3icon_";
				// Format with "icon_{0:00}" gives "icon_03".
				formatFunc = (index) => m_FormatString + index;
				break;
			case FormatType.Postfix:
				formatFunc = (index) => index + m_FormatString;
				break;
			case FormatType.Format:
				formatFunc = (index) => string.Format(m_FormatString, index);		// index番目を表してほしいテクスチャ
				break;
		}

		// One slot per number, inclusive: 3 to 6 gives 4 frames.
		m_AnimationSprites = new Sprite[m_ToNo - m_FromNo + 1];
		int workerCount = 0;
		for (int i = m_FromNo; i <= m_ToNo; i++)
		{
			string spriteName = formatFunc(i);
			m_AnimationSprites[workerCount] = m_Atlas.GetSprite(spriteName);
			workerCount++;
		}
	}
}
