/*
 * Passes on size changes of this RectTransform to the owning list component through
 * ListRectChanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// リストコンポーネントのRect変更の検知用
/// </summary>
public class RectChangeListener : UIBehaviour {
	//=========================================================================
	//	フィールド
	//=========================================================================
	//オーナーのリストコンポーネント
	[SerializeField]
	private BaseListComponent	m_Owner;
	
	/// <summary>
	/// Rectの大きさが変更した際の処理
	/// </summary>
	protected override void OnRectTransformDimensionsChange() {
		// Size changes are ignored while no owner is set, or while the owner is inactive in the
		// hierarchy.
		if( m_Owner != null && m_Owner.gameObject.activeInHierarchy ) {
			m_Owner.ListRectChanged();
		}
    }
}
