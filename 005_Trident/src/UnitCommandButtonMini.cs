/*
 * Small command icon. When locked, it shows a lock sprite from its own atlas. Otherwise it shows
 * the command's short sprite from a command atlas that is loaded on first use and reused by later
 * SetData calls. OnDestroy releases the loaded resource.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitCommandButtonMini : MonoBehaviour
{
    #region 変数.
    [SerializeField]
    private AlphaSplitImage m_Image;

    [SerializeField]
    private AlphaSplitAtlas m_UnitAtlas;

    private int m_Index;

    private uint m_CommandID;

    private ResourceObj m_Res;
    private UnityUIAtlas m_atlas;
    #endregion

    // 破棄赦.
    void OnDestroy()
    {
        if (null != m_atlas)
        {
            m_atlas = null;
        }

        if (m_Res != null)
        {
            m_Res.Release();
            m_Res = null;
        }
    }

    public void SetData(int _index, UnitCommandButtonData _data, bool _isLock = false)
    {
        m_Index = _index;
        m_CommandID = _data.m_CommandId;

        // Id 0 hides the icon. This check comes before the lock check, so an empty slot never
        // shows a lock.
        if (_data.m_CommandId == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // A locked icon uses m_UnitAtlas and skips the command-atlas load entirely.
        if (_data.m_IsLock)
        {
            // ロック.
            m_Image.Atlas = m_UnitAtlas;
            m_Image.SetSprite("uniqueSkill_icon_lock", false);
            m_Image.ShowingImage.gameObject.SetActive(true);
            return;
        }

        // Once the atlas is loaded, it is reused without another load.
        if (null != m_atlas)
        {
            SetSprite();
        }
        else
        {
            ResourceManager.Instance.StartCoroutine(SpriteResource.LoadSprite(SpriteResource.Kind.MiniCommand, (obj, atlas) =>
            {
                m_Res = obj;
                m_atlas = atlas;

                SetSprite();
            }));
        }
    }

    private void SetSprite()
    {
        Sprite sprite = m_atlas.GetSprite(TorokkoUtil.GetCommandShortSpriteName((ASBattleMasterData.CommandID)m_CommandID, true));
        if (sprite != null)
        {
            // Atlas and material are cleared before the sprite is set. This undoes the m_UnitAtlas
            // setup that an earlier locked state may have left on this image.
            m_Image.Atlas = null;
            m_Image.ShowingImage.material = null;
            m_Image.ShowingImage.gameObject.SetActive(true);
            m_Image.ShowingImage.SetSprite(sprite, true);
        }
        else
        {
            m_Image.ShowingImage.gameObject.SetActive(false);
        }
    }

}
