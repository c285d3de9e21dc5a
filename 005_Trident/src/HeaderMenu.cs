/*
 * Header view that writes the user name and gold into its Text fields and replays the Open
 * animator state; UpdateHeader sets both texts in one call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面上部のヘッダー. ユーザー名と所持金を出す
/// </summary>
public class HeaderMenu : MonoBehaviour
{
	private const string ANIM_OPEN = "Open";

	[SerializeField]
	private Text m_TxtUserName = null;

	[SerializeField]
	private Text m_TxtGold = null;

	[SerializeField]
	private Animator m_Animator = null;

	public void UpdateHeader(string userName, int gold)
	{
		UpdateUserName(userName);
		UpdateUserGold(gold);
	}

	public void UpdateUserName(string userName)
	{
		m_TxtUserName.text = userName;
	}

	public void UpdateUserGold(int gold)
	{
		m_TxtGold.text = gold.ToString();
	}

	/// <summary>
	/// 表示演出を最初から
	/// </summary>
	public void PlayAnimation()
	{
		// Layer 0 and normalized time 0 restart the state even while it is already playing.
		m_Animator.Play(ANIM_OPEN, 0, 0f);
	}
}
