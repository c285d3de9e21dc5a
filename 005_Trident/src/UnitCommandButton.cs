/*
 * Command button that shows a command's name image, its frame and its lock state, and reports
 * press and release to a callback. SetData reads the description from MasterCommand and switches
 * the frame. It hides the whole object for id 0; otherwise it starts an async load of the command
 * atlas, and the load callback stores the atlas and sets the name sprite. The lock display is
 * applied immediately, before that load finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitCommandButton : MonoBehaviour
{
    #region 変数.
    [SerializeField]
    private Image m_NormalFrameImage;

    [SerializeField]
    private Image m_SpecialFrameImage;

    [SerializeField]
    private Image m_NameImage;

    [SerializeField]
    private PressButton m_Button;

    [SerializeField]
    private GameObject m_UnlockObject;

    [SerializeField]
    private Text m_UnlockRankText;

    [SerializeField]
    private AlphaSplitImage m_Image;

    [SerializeField]
    private AlphaSplitAtlas m_UnitAtlas;

    private uint m_CommandID;
    private string m_CommandDescription;

    /// <summary>
    /// Set only by the load callback. SetSprite reads m_atlas, so it cannot run before the load
    /// completes.
    /// </summary>
    private ResourceObj m_Res;
    private UnityUIAtlas m_atlas;

    private Action<bool, string> m_OnPress;
    #endregion

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(UnitCommandButtonData _data, Action<bool, string> _onPress)
    {
        m_CommandID = _data.m_CommandId;
        m_OnPress = _onPress;
        // If the id has no master entry, m_CommandDescription keeps its previous value (null on
        // first use), and a press reports that value.
        MasterCommand.MasterCommandData masterData = MasterCommand.Get(m_CommandID.ToString());
        if (masterData != null)
        {
            m_CommandDescription = masterData.description;
        }

        // The frame is switched before the id-0 check, so even a button that ends up hidden gets
        // its frame set.
        if (m_NormalFrameImage != null && m_SpecialFrameImage != null)
        {
            // 枠画像を状態によって変更する.
            m_NormalFrameImage.gameObject.SetActive(_data.m_IsSpecial == false);
            m_SpecialFrameImage.gameObject.SetActive(_data.m_IsSpecial);
        }

        // Id 0 hides the button and returns before the sprite load and the lock handling.
        if (_data.m_CommandId == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // The coroutine is hosted on ResourceManager's instance, so it keeps running even if this
        // button's object is inactive.
        ResourceManager.Instance.StartCoroutine(SpriteResource.LoadSprite(SpriteResource.Kind.Command, (obj, atlas) =>
        {
            m_Res = obj;
            m_atlas = atlas;

            SetSprite();
        }));

        // A locked button hides the pressable part and shows the unlock overlay with the unit
        // rarity as text; for example, rarity 3 shows "3".
        if (_data.m_IsLock)
        {
            // ロック.
            m_UnlockObject.SetActive(true);

            // UnlockRankTextは背景画像に埋め込む形になっているため、Inspector上ではオブジェクトがnullになっている
            if (m_UnlockRankText != null)
            {
                m_UnlockRankText.text = _data.m_UnLockRarity.ToString();
            }

            m_Button.gameObject.SetActive(false);
        }
        else
        {
            m_UnlockObject.SetActive(false);
            m_Button.gameObject.SetActive(true);
        }
    }

    private void SetSprite()
    {
        // The sprite name is built from the command id cast to CommandID. A missing sprite hides
        // the name image instead of leaving it blank.
        Sprite sprite = m_atlas.GetSprite(TorokkoUtil.GetCommandSpriteName((ASBattleMasterData.CommandID)m_CommandID, true));
        if (sprite != null)
        {
            m_NameImage.gameObject.SetActive(true);
            m_NameImage.SetSprite(sprite, true);
        }
        else
        {
            m_NameImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Press passes true with the description and release passes false with an empty string, so a
    /// listener can show the text on press and clear it on release.
    /// </summary>
    public void OnPointDown()
    {
        if (m_OnPress != null)
        {
            m_OnPress(true, m_CommandDescription);
        }
    }

    public void OnPointUp()
    {
        if (m_OnPress != null)
        {
            m_OnPress(false, string.Empty);
        }
    }
}
