/*
 * Cell that shows a unit's icon and a lock overlay, looking up the unit's master data by its
 * unitId as a string. The IconResource is created once per cell with a callback that reruns
 * IconLoad. The info button opens UnitDetailView for this unit with the player's own ID and name
 * and no buttons.
 */
using UnityEngine;

public class HunterPossessionListItem : MonoBehaviour
{
	[SerializeField]
	private IconComponent m_UnitIcon;

	[SerializeField]
	private GameObject m_LockRoot;

	private UserUnitData m_UserUnitData;

	private IconResource m_IconResource;

	private MasterUnit.MasterUnitData m_MstData;

	public void Init(UserUnitData _unitData, bool _lock)
	{
		m_UserUnitData = _unitData;
		m_LockRoot.SetActive(_lock);
		m_MstData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(m_UserUnitData.unitId.ToString());
		IconLoad();
	}

	private void IconLoad()
	{
		if (m_IconResource == null)
		{
			m_IconResource = new IconResource(1u, this, delegate
			{
				Refresh();
			}, base.gameObject);
		}
		m_UnitIcon.InitUnitIcon_Type_None(m_MstData.iconName, m_MstData.atlasName, (string atlasName) => m_IconResource.LoadAtlas(atlasName, eAssetType.CharaIcon));
	}

	public virtual void Refresh()
	{
		IconLoad();
	}

	public void OnCLickInfoButton()
	{
		MenuManager.OpenPopup(delegate(UnitDetailView v)
		{
			v.Init(m_UserUnitData, SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId, SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName, new ButtonData[0], false);
		});
	}
}
