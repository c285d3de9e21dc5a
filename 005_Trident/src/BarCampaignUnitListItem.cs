/*
 * List entry that looks up a unit's master data from a numeric id, then loads its menu model
 * asynchronously and places it under m_RootModel at scale 50. The loaded asset bundle name is kept
 * so that OnDestroy can release it.
 */
using UnityEngine;
using System.Collections;

public class BarCampaignUnitListItem : MonoBehaviour
{
    [SerializeField]
    private Transform m_RootModel;

    private Coroutine m_ModelLoadCoroutine;

    private MasterUnit.MasterUnitData m_MasterData;

    private string m_AssetBundleName;

    private GameObject m_Model;

    private System.Action<MasterUnit.MasterUnitData>    m_OnClick;

    private void OnDestroy() {
        if( !string.IsNullOrEmpty(m_AssetBundleName) ) {
            TorokkoResource.Release(m_AssetBundleName);
            m_AssetBundleName	= null;
        }
    }

    /// <summary>
    /// m_ModelLoadCoroutine is never cleared, even after the load ends. Only the first call does
    /// anything, so an item cannot be switched to a different unit.
    /// </summary>
    public void Initialize( uint unitId ) {
        if ( m_ModelLoadCoroutine != null ) {
            return;
        }

        m_MasterData = MasterUnit.Get( unitId.ToString() );

        m_ModelLoadCoroutine = this.StartCoroutine( LoadModel() );
    }

    IEnumerator LoadModel() {
        // Releases any earlier bundle and model before loading, so that two loads never hold
        // references at the same time.
        if( !string.IsNullOrEmpty(m_AssetBundleName) ) {
            TorokkoResource.Release(m_AssetBundleName);
            m_AssetBundleName	= null;
        }
        if( m_Model != null ) {
            GameObject.Destroy( m_Model );
            m_Model = null;
        }
        GameObject modelPrefab	= null;
        // The loader runs on the ResourceManager singleton. Its callback records the bundle name
        // for release in OnDestroy, and it records the prefab to instantiate once the yield
        // finishes.
        yield return 
            SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(
                TorokkoResource.LoadAssets( ( assetBundleName,obj) => {
                    m_AssetBundleName	= assetBundleName;
                    modelPrefab	= obj;
                }, eAssetType.MenuCharaModel, this.gameObject, m_MasterData.unitId, 0u ) );

        m_Model = Instantiate( modelPrefab );
        
        var modelTrans = m_Model.transform;
        modelTrans.AttachParent( m_RootModel );
        modelTrans.SetScale( 50.0f );
    }

    public void OnClickItem() {
        if ( m_OnClick != null ) {
            m_OnClick( m_MasterData );
        }
    }
}
