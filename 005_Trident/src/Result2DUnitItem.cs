/*
 * Shows one party unit as a 2D item. Initialize looks up the unit's master data, creates an icon
 * resource that is given SetIcon, and then fills in the icon, level, attribute and type images.
 * OnDestroy releases the icon resource.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class Result2DUnitItem : MonoBehaviour {

    #region Serialize Fields

    [SerializeField]
    private IconComponent m_UnitIconComponent;
    [SerializeField]
    private LevelImageComponent m_LevelComponent;
    [SerializeField]
    private AlphaSplitImage m_Element;
    [SerializeField]
    private AlphaSplitImage m_TypeImage;

    #endregion 

    #region Private Fields

    /// <summary>
    /// 報酬獲得演出終了時コールバック
    /// </summary>
    System.Action m_OnFinishedAnimation = null;

    /// <summary>
    /// ユニットアイコンのリソース
    /// </summary>
    IconResource m_UnitIconResource = null;

    /// <summary>
    /// 生成元情報を保持
    /// </summary>
    private MemberUnitData m_MemberUnitData;

    /// <summary>
    /// ユニットのマスターデータ
    /// </summary>
    MasterUnit.MasterUnitData m_UnitMasterData;

	#endregion

    #region Magic Method

    void OnDestroy()
    {
        // Stays null when Initialize never ran.
        if (m_UnitIconResource != null)
        {
            m_UnitIconResource.Release();
        }
    }

    #endregion


    public void Initialize(MemberUnitData unitData)
    {
        m_MemberUnitData = unitData;

        // Must be set before SetIcon runs, because SetIcon reads the icon and atlas names from it.
        m_UnitMasterData = MasterUnit.Get(unitData.unitData.unitId.ToString());
        // 対象キャラ画像の生成
        m_UnitIconResource = new IconResource(eAssetType.CharaIcon, this
            , SetIcon
            , null
            ,gameObject
            );

        // Called at once as well, after m_UnitIconResource exists, since SetIcon passes that
        // resource's LoadAtlas.
        SetIcon();
        
        m_LevelComponent.Initialize(unitData.unitData.level);

        // Sprite names pad the kind to at least two digits: attrKind 3 gives "icon_attribute_03".
        m_Element.SetSprite(string.Format("icon_attribute_{0}", m_UnitMasterData.attrKind.ToString("00")), false);
        m_TypeImage.SetSprite(string.Format("icon_type_{0}", m_UnitMasterData.paramType.ToString("00")), false);
    }

    private void SetIcon()
    {
        m_UnitIconComponent.Initialize(
            m_UnitMasterData.iconName
            , m_UnitMasterData.atlasName
            , m_UnitIconResource.LoadAtlas
            , () => { }
            );
    }
}
