/*
 * Drives an Image that renders with an AlphaSplitAtlas material, setting its sprites by name
 * through that atlas and enabling the Image along with this component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityUI
{
	// アルファ画像分離
	[RequireComponent(typeof(Image))]
	public class AlphaSplitImage : MonoBehaviour
	{
		[SerializeField]
		private AlphaSplitAtlas m_Atlas = null;

		[SerializeField][HideInInspector]
		private Image m_Image = null;

		private RectTransform m_RectTransform;

		public Image ShowingImage { get { return m_Image; } }
		public Sprite CurrentSprite { get { return m_Image == null ? null : m_Image.sprite; } }

		public AlphaSplitAtlas Atlas
		{
			get
			{
				return m_Atlas;
			}
			set
			{
				// Changing the atlas re-fetches the Image and reapplies the new atlas material.
				m_Atlas = value;
				Reset();
			}
		}

		public RectTransform RectTransform
		{
			get { return m_RectTransform; }
		}

		void Awake()
		{
			// Uses the serialized reference when present, otherwise the required Image on this
			// object.
			if (m_Image == null)
			{
				m_Image = GetComponent<Image>();
			}
			// 初期設定の為に必要.
			if (m_Atlas != null)
			{
				m_Image.material = m_Atlas.Material;
			}
			// Cached only here, so RectTransform is null before Awake.
			m_RectTransform = m_Image.rectTransform;
		}

		void OnEnable()
		{
			ShowingImage.enabled = true;
		}

		void OnDisable()
		{
			ShowingImage.enabled = false;
		}

		private void Reset()
		{
			m_Image = GetComponent<Image>();
			if (m_Atlas != null)
			{
				m_Image.material = m_Atlas.Material;
			}
		}

		// Spriteの設定.
		public void SetSprite(string spriteName, bool doSetNativeSize = false)
		{
			Sprite newSprite = null;
			// A null name clears the sprite; a non-null name dereferences m_Atlas, so an atlas
			// must be assigned.
			if (spriteName != null)
			{
				newSprite = m_Atlas.GetSprite(spriteName);
			}
			ShowingImage.sprite = newSprite;
			if (doSetNativeSize)
			{
				ShowingImage.SetNativeSize();
			}
		}
	}
}
