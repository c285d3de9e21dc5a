/*
 * Fills in the full unit profile of the grouping popup. Init reads the unit's master entry and
 * sets the command buttons, the first ability, the element and type icons with colored labels, a
 * level area, and the HP, attack and defence bars. InitializeForLoading shows a placeholder state
 * instead, with zeroed bars and a loading indicator, until Init is called with real data.
 * SetLoadingMode is the shared toggle between these two states.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ユニット情報(ユニット詳細ポップアップ)
/// ユニットのみ
/// </summary>
public class UnitDetailProfileWithGrouping : UnitDetailProfileBase {

    //==============================================================

    [Header("--------UnitDetailProfileWithGrouping-------")]

    [SerializeField]
    protected UnitCommandItem m_CommandItemPrefab;

    [SerializeField]
    protected GameObject m_LevelRoot;

    [SerializeField]
    protected Text m_LevelText;

    [SerializeField]
    protected Text m_LevelValue;

    [SerializeField]
    protected StatusBar m_LevelBar;

    [SerializeField]
    protected GameObject m_InfoFixedLevelRoot;

    [SerializeField]
    protected Text m_InfoFixedLevelText;

    [SerializeField]
    protected Text m_InfoFixedLevelValue;

    [SerializeField]
    protected Text m_InfoFixedLevelMessage;

    [SerializeField]
    private StatusBar m_HPBar;

    [SerializeField]
    private StatusBar m_AttackBar;

    [SerializeField]
    private StatusBar m_DefenceBar;

    [SerializeField]
    protected UnityUI.AlphaSplitImage m_Element;

    [SerializeField]
    protected Text m_ElementValue;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_TypeIcon;

    [SerializeField]
    protected Text m_TypeValue;

    [SerializeField]
    private UnitAbilityItem m_AbilityItem;

    [SerializeField]
    private GameObject m_LoadingObject;

    //==============================================================

    private const int RENTAL_UNIT_LEVEL = 7;

    /// <summary>
    /// The values match the master attrKind numbers. A value outside them falls through the switch
    /// in Init and leaves the label color unchanged.
    /// </summary>
    private enum eAttrKind
    {
        Non = 0,
        Fire,
        Water,
        Wood,
    }

    /// <summary>
    /// Matches paramType. None has no case in Init, so type 0 keeps whatever label color was set
    /// before.
    /// </summary>
    private enum eTypeKind
    {
        None = 0,
        Attack = 1,
        Universal,
        Heal,
        Defense,
    }

    //==============================================================

    private bool m_IsPreviewUnit = false;

    protected List<UnitCommandItem> m_CommandItemList = new List<UnitCommandItem>();

    protected List<UnitAbilityButtonType2> m_UnitAbilityButtonType2List = new List<UnitAbilityButtonType2>();

    /// <summary>
    /// Destory呼び出し時の追加処理
    /// </summary>
    protected override void OnDestroyMethod()
    {
        base.OnDestroyMethod();

        if (m_IsPreviewUnit)
        {
            MenuManager.ClosePopup<UnitPreviewPopup>(null);
        }
    }

    //==============================================================

    // ===============
    // ユニットの情報
    // ===============
    public void Init( UserUnitData unitData )
    {
        // Turning loading mode off first shows the unit icon again, but the choosing text set on
        // the name while loading is not restored here.
        SetLoadingMode( false );

        Initialize( unitData );

        MasterUnit.MasterUnitData md_unit = MasterBase<MasterUnit,MasterUnit.MasterUnitData>.Get( m_UnitData.unitId.ToString() );

        // コマンド
        SetCommands( md_unit );

        // アビリティ
        SetAbility( md_unit );

        // 属性表示 =============
        m_Element.SetSprite( "icon_attribute_" + (md_unit.attrKind).ToString("00") );
        m_ElementValue.text = TextGetter.Get( "Unit_Status_Attribute_" + (md_unit.attrKind).ToString("00") );
        switch ( (eAttrKind)md_unit.attrKind )
        {
        case eAttrKind.Non:			m_ElementValue.color = UtilColor.AttrKindNon;		break;
        case eAttrKind.Fire:		m_ElementValue.color = UtilColor.AttrKindFire;		break;
        case eAttrKind.Water:		m_ElementValue.color = UtilColor.AttrKindWater;		break;
        case eAttrKind.Wood:		m_ElementValue.color = UtilColor.AttrKindWood;		break;
        }

        // タイプ表示 =============
        m_TypeIcon.SetSprite( "icon_type_" + (md_unit.paramType).ToString("00") );
        m_TypeValue.text = TextGetter.Get( "Unit_Status_Type_" + (md_unit.paramType).ToString("00") );
        switch ( (eTypeKind)md_unit.paramType )
        {
        case eTypeKind.Attack:		m_TypeValue.color = UtilColor.TypeKindAttack;		break;
        case eTypeKind.Universal:	m_TypeValue.color = UtilColor.TypeKindUniversal;	break;
        case eTypeKind.Heal:		m_TypeValue.color = UtilColor.TypeKindHeal;			break;
        case eTypeKind.Defense:		m_TypeValue.color = UtilColor.TypeKindDefense;		break;
        }

        // There are three level layouts, checked in this order. Units at max parameters show a
        // fixed level with one message, and rental or fixed-level units show a fixed level with
        // another. All other units show the level fraction and a progress bar.
        if( m_UnitData.isMaxParam )
        {
            m_LevelRoot.SetActive(false);
            m_InfoFixedLevelRoot.SetActive(true);
            m_InfoFixedLevelText.text = TextGetter.Get("Common_Lv_Type2");
            m_InfoFixedLevelValue.text = m_UnitData.level.ToString();
            m_InfoFixedLevelMessage.text = TextGetter.Get("Bar_Popup_LevelMaxFixedInfo");
        }
        else if( m_UnitData.rentalFlag == 1
            || m_UnitData.isLevelFix )
        {
            m_LevelRoot.SetActive(false);
            m_InfoFixedLevelRoot.SetActive(true);
            m_InfoFixedLevelText.text = TextGetter.Get("Common_Lv_Type2");
            m_InfoFixedLevelValue.text = m_UnitData.level.ToString();
            m_InfoFixedLevelMessage.text = TextGetter.Get("Bar_RentalPopup_LevelFixed");
        }
        else
        {
            m_LevelRoot.SetActive(true);
            m_InfoFixedLevelRoot.SetActive(false);
            m_LevelText.text = TextGetter.Get("Common_Lv_Type2");
            m_LevelValue.text = string.Format( TextGetter.Get("Common_Fraction_Format"), m_UnitData.level, m_UnitData.maxLevel );

            // At max level the bar is filled and labeled Max, so UNIT_LEVEL[level + 1] is never
            // read for such a unit.
            if( m_UnitData.level == m_UnitData.maxLevel )
            {
                m_LevelBar.SetValueFree( 1.0f, 1.0f );
                m_LevelBar.SetValueTextDirect( TextGetter.Get("Common_Max") );
            }
            else
            {
                // UNIT_LEVEL holds cumulative counts per level. With UNIT_LEVEL[5] = 100,
                // UNIT_LEVEL[6] = 150 and a count of 120 at level 5, the bar shows 20 of 50.
                int current = (int)m_UnitData.count - TorokkoConst.UNIT_LEVEL[m_UnitData.level];
                int max = TorokkoConst.UNIT_LEVEL[m_UnitData.level + 1] - TorokkoConst.UNIT_LEVEL[m_UnitData.level];
                m_LevelBar.SetValueFree( current, max );

                m_LevelBar.SetValueTextDirect( string.Format(TextGetter.Get("Common_Fraction_Format"), current, max) );
            }
        }

        m_HPBar.SetValue( m_UnitData.hp, 0 );
        m_AttackBar.SetValue( m_UnitData.str, 0 );
        m_DefenceBar.SetValue( m_UnitData.def, 0 );
    }

    /// <summary>
    /// コマンド切替
    /// </summary>
    /// <param name="_md">Md.</param>
    private void SetCommands( MasterUnit.MasterUnitData _md )
    {
		List<UnitCommandButtonData> cdList = new List<UnitCommandButtonData>();

        // A missing unit counts as level 0 when the command data are built.
        ushort level = (m_UnitData == null ) ? (ushort)0 : m_UnitData.level;

		SetCommandsListData( _md, level, false, 0 , ref cdList );
		SetCommandsListData( _md, level, false, 1 , ref cdList );
		SetCommandsListData( _md, level, true , 2 , ref cdList );
		SetCommandsListData( _md, level, true , 3 , ref cdList );

        // Buttons are only set up when at least one command entry exists. SetButtonList receives
        // the item list, the prefab, the data and m_CommandRoot, and each item is initialized with
        // its entry.
        if( 0 < cdList.Count )
        {
            SetButtonList<UnitCommandItem, UnitCommandButtonData>
                ( m_CommandItemList, m_CommandItemPrefab, cdList, m_CommandRoot, (index, item, data)=>
                {
                    item.Initialize(data);
                }
            );
        }
    }

    private void SetAbility( MasterUnit.MasterUnitData _md )
    {
        // A null master entry or an empty ability list clears the ability item, which is how
        // InitializeForLoading blanks it.
        if( null == _md || _md.AbilityIdList.Count <= 0)
        {
            m_AbilityItem.SetData( null );
            return;
        }
        AbilityButtonData data = new AbilityButtonData();
        data.Initialize( _md.AbilityIdList[ 0 ] );
        m_AbilityItem.SetData( data );
    }

    /// <summary>
    /// ユニット詳細ポップアップのUnitDetailProfileWithGroupingComponentの初期化
    /// </summary>
    public void InitializeForLoading()
    {
        SetLoadingMode(true);

        // Bars are zeroed, and the commands and ability are set up from a null master entry, so
        // the previous unit's stats and ability are not left on screen during loading.
        m_HPBar.SetValue(0, 0);
        m_AttackBar.SetValue(0, 0);
        m_DefenceBar.SetValue(0, 0);

        SetCommands(null);
        SetAbility(null);
    }

    private void SetLoadingMode( bool isLoading )
    {
        // The loading object is optional. The unit icon is hidden while loading, and the name
        // shows a choosing text.
        if( m_LoadingObject != null )
        {
            m_LoadingObject.SetActive(isLoading);
        }

        if (isLoading)
        {
            m_UnitNameText.text = TextGetter.Get("Grouping_Unit_Choosing");
        }
        m_UnitIcon.gameObject.SetActive(!isLoading);
    }
}
