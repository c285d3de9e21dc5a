/*
 * Places the guide character under a given parent at a corner anchor, offset from that corner, and
 * shows or hides it by toggling its active state. The mouth transform is taken from the serialized
 * NPC.
 */
using UnityEngine;

/// <summary>
/// チュートリアルで話す案内役. アンカーで画面の角に置く
/// </summary>
public class TutorialOperator : MonoBehaviour
{
	public enum eTutorialOperatorAnchor
	{
		LeftBottom = 0,
	}

	[SerializeField]
	private NpcTutorialGirlOperator m_Npc = null;

	public RectTransform GetMouth
	{
		get { return m_Npc.GetMouth; }
	}

	public void Show(Transform parent, eTutorialOperatorAnchor anchor, Vector2 position, Vector3 rotation)
	{
		RectTransform rectTransform = this.GetRectTransform();
		rectTransform.SetParent(parent, false);
		// Only LeftBottom is handled. With anchor and pivot at zero, position is measured from the
		// parent's bottom-left corner.
		switch (anchor)
		{
			case eTutorialOperatorAnchor.LeftBottom:
				rectTransform.anchorMin = Vector2.zero;
				rectTransform.anchorMax = Vector2.zero;
				rectTransform.pivot = Vector2.zero;
				break;
		}
		rectTransform.anchoredPosition = position;
		rectTransform.localEulerAngles = rotation;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
