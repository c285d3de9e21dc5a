/*
 * Keeps the stamp effect for a login-bonus cell: SetStampEffect adds a hidden copy of the prefab
 * under this transform, and OnStartStampEffect shows the newest copy, doing nothing if there is
 * none yet.
 */
using UnityEngine;

public class LoginBonusStampAnimationEffect : MonoBehaviour {
	[SerializeField]
	private GameObject m_PreStampEffect;
	
	private GameObject m_InstantStampEffect;

	public void SetStampEffect()
	{
		m_InstantStampEffect = Instantiate(m_PreStampEffect);
		var rectTransform = m_InstantStampEffect.GetRectTransform();
		rectTransform.SetParent(transform);
		rectTransform.SetPos(Vector3.zero);
		rectTransform.SetScale(1.0f);
		m_InstantStampEffect.SetActive(false);
	}

	public void OnStartStampEffect()
	{
		if(null == m_InstantStampEffect)
		{
			return;
		}
		
		m_InstantStampEffect.SetActive(true);
	}
}
