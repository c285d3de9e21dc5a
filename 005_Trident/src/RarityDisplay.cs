/*
 * Shows a rarity as a row of images under a layout group, one image per rarity point. SetRarity
 * reuses pooled images by index, creates new ones with a fixed preferred size when the pool is
 * short, and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RarityDisplay : MonoBehaviour {

    [SerializeField]
    private LayoutGroup m_LayoutGroup;
    [SerializeField]
    private string m_SpriteNameFormat;
    [SerializeField]
    private UnityUIAtlas m_Atlas;
    [SerializeField]
    private Vector2 m_PreferedSize = Vector2.zero;

    /// <summary>
    /// The pool only grows. Images that are not needed are deactivated, not destroyed.
    /// </summary>
    private List<Image> m_ImageList = new List<Image>();

    /// <summary>
    /// レアリティ
    /// </summary>
    public byte Rarity { get; private set; }

    /// <summary>
    /// 表示を設定します
    /// </summary>
    public void SetRarity(byte rarity)
    {
        this.Rarity = rarity;
        int i = 0;
        for (; i < this.Rarity; i++)
        {
            // The sprite name is m_SpriteNameFormat formatted with the rarity, not the index, so
            // every image in the row gets the same sprite. For example, rarity 3 looks up one name
            // three times.
            Sprite sprite = m_Atlas.GetSprite(string.Format(m_SpriteNameFormat, this.Rarity));

            if (i < m_ImageList.Count)
            {
                Image image = m_ImageList[i];
                image.SetSprite(sprite);
                image.gameObject.SetActive(true);
            }
            else
            {
                Image newImage = UtilUI.GetImage(sprite);
                Transform t = newImage.transform;
                t.SetParent(m_LayoutGroup.transform);
                t.SetScale(1f);
                t.SetPos(Vector3.zero);
                LayoutElement elem = newImage.gameObject.AddComponent<LayoutElement>();
                elem.preferredWidth = m_PreferedSize.x;
                elem.preferredHeight = m_PreferedSize.y;
                m_ImageList.Add(newImage);
            }
        }

        // i carries over from the first loop, so rarity 0 hides every pooled image.
        for (; i < m_ImageList.Count; i++)
        {
            m_ImageList[i].gameObject.SetActive(false);
        }
    }
}
