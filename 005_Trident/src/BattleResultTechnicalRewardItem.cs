/*
 * Fills one row of the action-reward list from an ActionRewardData and collapses the row
 * vertically, so the owning view can grow it later through SetScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleResultTechnicalRewardItem : MonoBehaviour {
	
	[SerializeField, Header("----- BattleResultTechnicalRewardItem -----------------")]
	private RectTransform m_Root = null;

	[SerializeField]
	private Text m_ActionValue = null;

	[SerializeField]
	private Text m_CountValue = null;

	[SerializeField]
	private Text m_CountText = null;

	[SerializeField]
	private Text m_GoldValue = null;

	[SerializeField]
	private Text m_ExpValue = null;


	public void Initialize (ActionRewardData _reward)
	{
		m_ActionValue.text = _reward.name;
		m_CountValue.text = string.Format (TextGetter.Get ("Friend_Count_Format"), _reward.count, _reward.maxCount);
		m_GoldValue.text = string.Format (TextGetter.Get ("Common_Present_Count"), _reward.keen);
		m_ExpValue.text = string.Format (TextGetter.Get ("Common_Present_Count"), _reward.exp);
		// The row starts with zero height and stays invisible until SetScale gives it a nonzero Y
		// scale.
		m_Root.SetScaleY (0.0f);
	}

	public void SetScale (float _xscale, float _yscale)
	{
		m_Root.SetScale (_xscale, _yscale, 1.0f);
	}
}
