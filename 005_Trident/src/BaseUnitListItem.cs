/*
 * Fills one unit cell of a list from a user unit record: it looks up the unit's master data, sets
 * the icon, the level display, the type and element icons and the rental markers, and notes
 * whether a rental has run out. The level has two layouts. When m_LevelRoot is assigned, a text
 * label over an alpha-split background is used and m_Level is hidden; otherwise the m_Level
 * component draws the level. The type and element icons likewise use a plain Image filled from
 * m_SourceAtlas when one is assigned, and fall back to an AlphaSplitImage. Subclasses call
 * Initialize first and then one of the colour methods, which read m_UserUnitData and so depend on
 * it being set.
 */
using UnityEngine;
using System;

using UnityUI;
using UnityEngine.UI;

public class BaseUnitListItem : HeaderAddListRowItem
{
    protected static readonly Color COLOR_RENTAL_TIMEUP_BG = new Color32(100, 100, 100, 255);
    /// <summary>
    /// SetIconDisableColor tints each optional image with this grey, and SetIconDefaultColor
    /// restores them with COLOR_DEFAULT (white), so the two methods must cover the same set of
    /// images.
    /// </summary>
    protected static readonly Color COLOR_DISABLE = new Color32(128, 128, 128, 255);
    protected static readonly Color COLOR_DEFAULT = new Color32(255, 255, 255, 255);

    [Header("----- BaseUnitListItem -----------------")]
    [SerializeField]
    protected UnityUIAtlas  m_SourceAtlas;

    public GameObject m_IconRoot;   
    [SerializeField]
    protected IconComponent m_UnitIcon;
    [SerializeField]
    private LevelImageComponent m_Level;
    [SerializeField]
    private GameObject m_LevelRoot;
    [SerializeField]
    private GameObject m_RentalLevelIconRoot;
    [SerializeField]
    private UnityUI.AlphaSplitImage m_RentalIconAlphaImage;
    [SerializeField]
    private UnityUI.AlphaSplitImage m_LevelAlphaImage;
    [SerializeField]
    private Text m_LevelValue;

    [SerializeField]
    private Image m_UnitType;
    [SerializeField]
    private UnityUI.AlphaSplitImage m_AlphaSplitUnitType;
    [SerializeField]
    private Image m_UnitTypeBg;

    [SerializeField]
    private Image m_Element;
    [SerializeField]
    private UnityUI.AlphaSplitImage m_AlphaSplitElement;
    [SerializeField]
    private Image m_ElementBg;

    [SerializeField]
    private GameObject m_RentalIconObj;
    [SerializeField]
    private Image m_RentalIcon;

    /// <summary>
    /// Record and master data for the shown unit, written by Initialize and read by the colour
    /// methods and by subclasses.
    /// </summary>
    protected UserUnitData m_UserUnitData;
    protected MasterUnit.MasterUnitData m_MstData;
    /// <summary>
    /// Written only in the rented branch of Initialize; for an idle unit Initialize leaves it
    /// unchanged.
    /// </summary>
    protected bool m_IsRentalExpired;
    protected Func<string, AlphaSplitAtlas> m_GetAtlas;
    protected int m_Index;

    #region - REFRESH -

    /// <summary>
    /// Gives 0 before Initialize has run or when the master lookup returned null.
    /// </summary>
    public uint UnitId { get { return (m_MstData == null ? 0 : m_MstData.unitId); } }

    /// <summary>
    /// Called for cells that have no unit to show; the base does nothing and subclasses hide their
    /// own extra parts.
    /// </summary>
    public virtual void InitializeDesable()
    {
    }

    /// <summary>
    /// m_MstData must be assigned before SetUnitIcon, because SetUnitIcon reads the icon and atlas
    /// names from it. The type, element and level code below also dereference m_MstData and
    /// m_UserUnitData without null checks.
    /// </summary>
    public virtual void Initialize(int _index, UserUnitData _data, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        m_Index = _index;
        m_GetAtlas = _getAtlas;
        m_UserUnitData = _data;
        // The master table is keyed by the unit id written as a decimal string.
        m_MstData = MasterUnit.Get(m_UserUnitData.unitId.ToString());

        SetUnitIcon(_getAtlas);

        if (m_LevelRoot != null)
        {
            m_LevelRoot.gameObject.SetActive(true);
            if (m_Level != null)
            {
                m_Level.gameObject.SetActive(false);
            }

            // m_LevelValue is not null-checked on this path, so it must be assigned whenever
            // m_LevelRoot is.
            m_LevelValue.text = string.Format(TextGetter.Get("Common_Lv_Format4"), m_UserUnitData.level);
        }
        else if (m_Level != null)
        {
            m_Level.gameObject.SetActive(true);
           
            m_Level.Initialize(m_UserUnitData.level);
        }

        // ユニットタイプセット
        if (m_UnitType != null)
        {
            // The type number is padded to two digits, so paramType 3 gives the sprite name
            // "icon_type_03".
            m_UnitType.sprite = m_SourceAtlas.GetSprite(string.Format("icon_type_{0}", m_MstData.paramType.ToString("00")));
        }
        else if (m_AlphaSplitUnitType != null)
        {
            m_AlphaSplitUnitType.SetSprite(string.Format("icon_type_{0}", m_MstData.paramType.ToString("00")));
        }

        // 属性セット
        if (m_Element != null)
        {
            // Same padding as the type icon: attrKind 5 gives "icon_attribute_05".
            m_Element.sprite = m_SourceAtlas.GetSprite(string.Format("icon_attribute_{0}", m_MstData.attrKind.ToString("00")));
        }
        else if (m_AlphaSplitElement != null)
        {
            m_AlphaSplitElement.SetSprite(string.Format("icon_attribute_{0}", m_MstData.attrKind.ToString("00")));
        }

        // レンタル有効フラグ設定.
        if (m_UserUnitData.rentalFlag == (int)eRentalFlag.IDLE)
        {
            // Any rentalFlag other than IDLE counts as rented and takes the else branch.
            m_UnitIcon.SetRental(false);

            if (m_LevelRoot != null)
            {
                // m_LevelAlphaImage is used without a null check on this path, so it must be
                // assigned along with m_LevelRoot.
                m_LevelAlphaImage.SetSprite("levelBG");
            }
            else if (m_Level != null)
            {
                m_Level.SetRental(false);
            }

            if (m_RentalLevelIconRoot != null)
            {
                m_RentalLevelIconRoot.SetActive(false);
            }

            if (m_RentalIconObj != null)
            {
                m_RentalIconObj.SetActive(false);
            }
        }
        else
        {
            m_UnitIcon.SetRental(true);

            if (m_LevelRoot != null)
            {
                m_LevelAlphaImage.SetSprite("levelBG_rental");
            }
            else if (m_Level != null)
            {
                m_Level.SetRental(true);
            }

            if (m_RentalLevelIconRoot != null)
            {
                m_RentalLevelIconRoot.SetActive(true);
            }

            if (m_RentalIconObj != null)
            {
                m_RentalIconObj.SetActive(true);
            }

            // Remaining rental time, measured against the local clock corrected by the server
            // offset. Example: end 10:00, local 9:50 and offset +15 min gives a diff of -5 min.
            TimeSpan diffTime = m_UserUnitData.rentalEndTime - (DateTime.Now + NetworkAPI.GetDiffTimeFromServer());
            // Only a negative remainder counts as expired; exactly zero minutes left still counts
            // as active.
            m_IsRentalExpired = diffTime.TotalMinutes < 0 ? true : false;
        }
    }

    /// <summary>
    /// Virtual so that subclasses can replace the icon setup. It reads m_MstData, so it may only
    /// run after Initialize has assigned it.
    /// </summary>
    public virtual void SetUnitIcon(Func<string, AlphaSplitAtlas> _getAtlas)
    { 
        // アイコンにAlphaSplitAtlasを適用させる
        m_UnitIcon.InitUnitIcon_Type_None(m_MstData.iconName, m_MstData.atlasName, _getAtlas);
        }
    #endregion

    #region - DISPLAY -

    /// <summary>
    /// 非活性演出
    /// </summary>
    protected virtual void SetIconDisableColor()
    {
        // Only m_UnitIcon is required here; every other part is optional and null-checked.
        m_UnitIcon.SetIconDisableColor();

        if (m_Level != null)
        {
            m_Level.SetIconDisableColor();
        }

        if (m_LevelAlphaImage != null)
        {
            m_LevelAlphaImage.ShowingImage.color = COLOR_DISABLE;
        }

        if(m_RentalIconAlphaImage!=null)
        {
            m_RentalIconAlphaImage.ShowingImage.color = COLOR_DISABLE;
        }

        if (m_LevelValue != null)
        {
            // The level text is not greyed; it switches to a darker font colour, yellow for idle
            // units and purple for rented ones.
            m_LevelValue.color = (m_UserUnitData.rentalFlag == (int)eRentalFlag.IDLE) ? UtilColor.FontDarkYellow : UtilColor.FontDarkPurple;
        }

        if (m_UnitType != null)
        {
            m_UnitType.color = COLOR_DISABLE;
        }

        if (m_UnitTypeBg != null)
        {
            m_UnitTypeBg.color = COLOR_DISABLE;
        }

        if (m_Element != null)
        {
            m_Element.color = COLOR_DISABLE;
        }

        if (m_ElementBg != null)
        {
            m_ElementBg.color = COLOR_DISABLE;
        }

        if (m_RentalIcon != null)
        {
            m_RentalIcon.color = COLOR_DISABLE;
        }
    }

    /// <summary>
    /// 標準演出
    /// </summary>
    protected virtual void SetIconDefaultColor()
    {
        // Mirrors SetIconDisableColor part for part, so an item can switch between the two states
        // in either direction.
        m_UnitIcon.SetIconDefaultColor();

        if (m_Level != null)
        {
            m_Level.SetIconDefaultColor();
        }

        if (m_LevelAlphaImage != null)
        {
            m_LevelAlphaImage.ShowingImage.color = COLOR_DEFAULT;
        }

        if (m_RentalIconAlphaImage != null)
        {
            m_RentalIconAlphaImage.ShowingImage.color = COLOR_DEFAULT;
        }

        if (m_LevelValue != null)
        {
            // Bright counterparts of the dark colours used in SetIconDisableColor, again chosen by
            // rental state.
            m_LevelValue.color = (m_UserUnitData.rentalFlag == (int)eRentalFlag.IDLE) ? UtilColor.FontYellow : UtilColor.FontPurple;
        }

        if (m_UnitType != null)
        {
            m_UnitType.color = COLOR_DEFAULT;
        }

        if (m_UnitTypeBg != null)
        {
            m_UnitTypeBg.color = COLOR_DEFAULT;
        }

        if (m_Element != null)
        {
            m_Element.color = COLOR_DEFAULT;
        }

        if (m_ElementBg != null)
        {
            m_ElementBg.color = COLOR_DEFAULT;
        }

        if (m_RentalIcon != null)
        {
            m_RentalIcon.color = COLOR_DEFAULT;
        }
    }
    #endregion
}
