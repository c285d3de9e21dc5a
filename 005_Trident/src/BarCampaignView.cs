/*
 * A campaign popup that holds serialized references to an image, a list root and a unit item
 * prefab. Its four lifecycle hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バーキャンペーンダイアログ。
/// </summary>
public class BarCampaignView : BasePopupView
{

	[SerializeField]
	private RawImage m_CampaignImage;

	[SerializeField]
	private RectTransform m_RootListItem;

	[SerializeField]
	private BarCampaignUnitListItem m_PrefabBarCampaignUnit;


	public override void OnPreShow()
	{
	}

	public override void OnPostShow()
	{
	}

	public override void OnPreClose()
	{
	}

	public override void OnPostClose()
	{
	}
}
