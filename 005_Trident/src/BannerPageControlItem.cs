/*
 * Toggles a dot between its two visuals: m_Active shows when the flag is true, m_NoneActive
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerPageControlItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_NoneActive;
    [SerializeField]
    private GameObject m_Active;

    public void ChangeStatus( bool _flag )
    {
		m_Active.SetActive(_flag);
		m_NoneActive.SetActive(!_flag);
	}
}
