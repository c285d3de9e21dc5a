/*
 * Command detail row. The name and description come from MasterCommand, and the background sprite
 * is picked from the special and lock flags. The icon is set after the command atlas loads
 * asynchronously. Id 0 hides the row, but only after the background has been set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitCommandItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;

    [SerializeField]
    private Text m_DescriptionText;

    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private AlphaSplitImage m_IconBg;

    private UnitCommandButtonData m_Data;
    private ResourceObj m_Res;
    private UnityUIAtlas m_atlas;

    public void Initialize(UnitCommandButtonData _data)
    {
        m_Data = _data;

        var data = MasterCommand.Get(m_Data.m_CommandId.ToString());
        if (data != null)
        {
            m_NameText.text = data.name;
            m_DescriptionText.text = data.description;
        }
        else
        {
            m_NameText.text = string.Empty;
            m_DescriptionText.text = string.Empty;
        }

        // Normal commands always use the plain unlock background, whatever their lock flag.
        // Special commands use the lock background or the unique background.
        string bgSpriteName;
        if (!_data.m_IsSpecial)
        {
            bgSpriteName = "charDetails_commandUnlock";
        }
        else
        {
            bgSpriteName = _data.m_IsLock
                ? "charDetails_commandLock"
                : "charDetails_commandUnlockUnique";
        }
        m_IconBg.SetSprite(bgSpriteName, true);

        if (m_Data.m_CommandId == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // A locked command gets a fixed dimmed colour; otherwise the master colour is used. The
        // master data is read here without a null check, so any non-zero id needs a master entry.
        m_NameText.color = m_Data.m_IsLock ? UtilColor.FontTextAlpha128Color : data.imageColor;

        ResourceManager.Instance.StartCoroutine(SpriteResource.LoadSprite(SpriteResource.Kind.Command, (obj, atlas) =>
        {
            m_Res = obj;
            m_atlas = atlas;

            SetSprite();
        }));
    }

    private void SetSprite()
    {
        Sprite sprite = m_atlas.GetSprite(TorokkoUtil.GetCommandSpriteName((ASBattleMasterData.CommandID)m_Data.m_CommandId, true));
        // A locked command hides the icon even when its sprite exists.
        if (sprite == null || m_Data.m_IsLock)
        {
            m_Icon.gameObject.SetActive(false);
        }
        else
        {
            m_Icon.gameObject.SetActive(true);
            m_Icon.SetSprite(sprite, false);
        }
    }
}
