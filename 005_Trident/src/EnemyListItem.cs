/*
 * Fills one row of an enemy list from either a quest enemy record or a campaign enemy record. The
 * record is stored, an icon resource holder is created once, and the icon component gets sprite
 * and atlas names plus a loader that reads atlases through that holder. Element, type and level
 * visuals are then set from the record. A handler passed to the holder re-runs the icon setup, and
 * the holder is released on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト敵情報リストの要素を拡張するためのクラス.
/// </summary>
public class EnemyListItem : MonoBehaviour
{
    [Header("----- EnemyListItem -----------------")]
    [SerializeField] private IconComponent m_IconComponent;      // アイコンコンポーネント.
    [SerializeField] private LevelImageComponent m_LevelComponent;    // レベルアイコンコンポーネント.
    [SerializeField] private UnityUIAtlas m_Atlas    ;      // アトラスコンポーネント.
    [SerializeField] private Image m_ElementImage;
    [SerializeField] private Image m_TypeImage;

    public EnemyData Data { get; private set; }
    public CampaignEnemyData CEData { get; private set; }

    private IconResource m_IconResource;
    
    void OnDestroy()
    {
        if (m_IconResource != null)
        {
            m_IconResource.Release();
            m_IconResource = null;
        }
    }

    private UnityUI.AlphaSplitAtlas LoadAtlas(string atlasName)
    {
        // Depends on an Initialize overload having created the resource holder first.
        return m_IconResource.LoadAtlas(atlasName);
    }

    /// <summary>
    /// 初回設定.
    /// </summary>
    /// <param name="enemyData"></param>
    public void Initialize(EnemyData enemyData)
    {
        Data = enemyData;

        // The holder is created only once per item, so the handler from the first Initialize call
        // stays in place for later calls.
        if (m_IconResource == null) m_IconResource = new IconResource(eAssetType.EnemyIcon, this, OnIconLoaded, null, gameObject);

        m_IconComponent.Initialize(Data.spriteName, Data.atlasName, 
            LoadAtlas, null);

        // The enum value is zero-padded to two digits, so an attrKind of 3 gives
        // "icon_attribute_03".
        m_ElementImage.sprite = m_Atlas.GetSprite("icon_attribute_" + ((int)Data.attrKind).ToString("00"));
        m_TypeImage.sprite = m_Atlas.GetSprite("icon_type_" + ((int)Data.paramType).ToString("00"));
        m_LevelComponent.Initialize(enemyData.level);
    }

    private void OnIconLoaded()
    {
        // Repeats the icon setup from Initialize so the icon is rebuilt with the same names.
        m_IconComponent.Initialize(Data.spriteName, Data.atlasName,
                                   LoadAtlas, null);        
    }

        /// <summary>
    /// キャンペーン用の初回設定.
    /// </summary>
    /// <param name="enemyData"></param>
    public void Initialize(CampaignEnemyData enemyData)
    {
        CEData = enemyData;

        if (m_IconResource == null) m_IconResource = new IconResource(eAssetType.EnemyIcon, this, OnIconLoadedCE, null, gameObject);

        m_IconComponent.Initialize(CEData.spriteName, CEData.atlasName, 
            LoadAtlas, null);

        m_ElementImage.sprite = m_Atlas.GetSprite("icon_attribute_" + ((int)enemyData.AttrKind).ToString("00"));
        m_TypeImage.sprite = m_Atlas.GetSprite("icon_type_" + ((int)enemyData.ParamType).ToString("00"));
        m_LevelComponent.Initialize(enemyData.Level);
    }

    private void OnIconLoadedCE()
    {
        m_IconComponent.Initialize(CEData.spriteName, CEData.atlasName,
                                   LoadAtlas, null);        
    }
}
