/*
 * Plays a numbered frame sequence on an AlphaSplitImage by name. RebuildAnimation builds one name
 * per number from FromNo to ToNo using the format type, and the target resolves each name through
 * its atlas when the frame is shown. Start builds the list and calls Reset. While playing,
 * LateUpdate advances one frame each time the time summed from Time.deltaTime reaches During,
 * wrapping after the last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnityUI
{
	[RequireComponent(typeof(AlphaSplitImage))]
	public class AlphaSplitImageAnimation : MonoBehaviour
	{
		public enum eFormatType
		{
			Prefix,		// テクスチャ名の前に
			Postfix,	// テクスチャ名の後ろに
			Format		// 全部指定
		}

		[SerializeField]
		[Tooltip("ターゲット")]
		private AlphaSplitImage m_TargetImage;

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
		private eFormatType m_FormatType;

		[SerializeField]
		[Tooltip("Sprite名のフォーマット")]
		private string m_FormatString = string.Empty;

		[SerializeField]
		[Tooltip("Spriteの元のサイズで表示するか")]
		private bool m_DoSetNativeSize = true;

		[SerializeField]
		private float m_SpentTime;

		[SerializeField]
		private string[] m_AnimationSprites;

		private int m_NextIndex = 1;

		/// <summary>
		/// Changes to range, format or format string have no effect until RebuildAnimation runs
		/// again.
		/// </summary>
		public AlphaSplitImage TargetImage { get { return m_TargetImage; } set { m_TargetImage = value; } }
		public int FromNo { get { return m_FromNo; } set { m_FromNo = value;} }
		public int ToNo { get { return m_ToNo; } set { m_ToNo = value; } }
		public float During { get { return m_During; } set { m_During = value; } }
		public string FormatString { get { return m_FormatString; } set {m_FormatString = value; } }
		public eFormatType FormatType { get { return m_FormatType; } set { m_FormatType = value; } }
		public bool DoSetNativeSize { get { return m_DoSetNativeSize; } set { m_DoSetNativeSize = value; } }

		private bool IsPlaying
		{
			get;
			set;
		}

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
				// Time is compared before this frame's delta is added and is reset to 0 on each
				// change, so every interval lasts at least During.
				if (m_SpentTime >= m_During)
				{
					// The modulo keeps the index in range; with 3 names, the order after Reset is
					// 0, 1, 2, 0, 1, 2.
					m_TargetImage.SetSprite(m_AnimationSprites[m_NextIndex % m_AnimationSprites.Length], m_DoSetNativeSize);
					m_NextIndex++;
					m_SpentTime = 0f;
				}

				// Wraps early so the index stays below the length between frames.
				if (m_NextIndex >= m_AnimationSprites.Length)
				{
					m_NextIndex = 0;
				}

				// 時間管理
				m_SpentTime += Time.deltaTime;
			}
		}

		/// <summary>
		/// Shows entry 0 and queues entry 1 next (entry 0 again with a single entry), so playback always
		/// restarts from the first frame.
		/// </summary>
		public void Reset()
		{
			m_SpentTime = 0f;
			// 0番から開始
			if (m_TargetImage != null && m_AnimationSprites != null)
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
				case eFormatType.Prefix:
					// Prefix "fx_" with index 7 gives "fx_7"; Format with "fx_{0:000}" gives
					// "fx_007".
					formatFunc = (index) => m_FormatString + index;
					break;
				case eFormatType.Postfix:
					formatFunc = (index) => index + m_FormatString;
					break;
				case eFormatType.Format:
					formatFunc = (index) => string.Format(m_FormatString, index);		// index番目を表してほしいテクスチャ
					break;
			}

			// Inclusive range: FromNo 1 and ToNo 8 give 8 names, with index 0 holding number 1.
			m_AnimationSprites = new string[m_ToNo - m_FromNo + 1];
			int workerCount = 0;
			for (int i = m_FromNo; i <= m_ToNo; i++)
			{
				string spriteName = formatFunc(i);
				m_AnimationSprites[workerCount] = spriteName;
				workerCount++;
			}
		}

	}
}
