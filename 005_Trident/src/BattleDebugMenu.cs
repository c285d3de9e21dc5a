/*
 * Debug panel that slides in from the side of the battle screen and holds a column of labeled
 * buttons. Awake records the panel's resting position, hides the button template and builds six
 * buttons from it, each wired to a click handler. OnClickShow flips the panel between resting and
 * shifted positions. The handlers end the battle music or return to the title screen; the rest
 * have no body.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleDebugMenu : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_RootContent = null;
	[SerializeField]
	private Transform m_RootButton = null;
	[SerializeField]
	private TorokkoButton m_PrefabButton = null;

	private bool m_IsVisible = false;
	private Vector2 m_ContentOffset = Vector2.zero;

	void Awake()
	{
		// The position at Awake is the hidden position; SetVisible always computes from it, so
		// repeated toggles never drift.
		m_ContentOffset = m_RootContent.anchoredPosition;
		// The template stays inactive so only the clones built in CreateButton appear among the
		// buttons.
		m_PrefabButton.gameObject.SetActive(false);

		// 設置ボタン分類
		CreateButton("乱入不可", OnClickDisableJoinTeam);
		CreateButton("クエスト終了", OnClickEndQuest);
		CreateButton("タイトル", OnClickGoBackTitle);
		CreateButton("NPC行動", OnClickNpcCommandExeSwitch);
		CreateButton("BOSS行動", OnClickBossCommandExeSwitch);
		CreateButton("エネミー行動", OnClickEnemyCommandExeSwitch);
	}

	/// <summary>
	/// ボタンを生成する
	/// </summary>
	private void CreateButton(string buttonText, UnityEngine.Events.UnityAction onClick)
	{
		TorokkoButton button = Instantiate< TorokkoButton >( m_PrefabButton );
		button.transform.SetParent(m_RootButton, false);
		// The clone copies the template's inactive state, so it must be activated explicitly.
		button.gameObject.SetActive(true);

		Text btnText = button.GetComponentInChildren<Text>();
		// A prefab without a Text child still gets its click listener, only with no label.
		if(btnText != null)
		{
			btnText.text = buttonText;
		}
		button.onClick.AddListener(onClick);
	}

	/// <summary>
	/// 表示/非表示を設定する
	/// </summary>
	private void SetVisible(bool visible)
	{
		Vector2 offset = m_ContentOffset;
		if(visible)
		{
			// Showing moves the panel left by its own width: a resting x of 0 and a width of 320
			// give x = -320.
			offset.x -= m_RootContent.GetWidth();
		}
		m_RootContent.anchoredPosition = offset;

		// m_IsVisible is the state OnClickShow inverts on each press.
		m_IsVisible = visible;
	}

	public void OnClickShow()
	{
		SetVisible(!m_IsVisible);
	}

	/// <summary>
	/// 乱入不可ボタン押下
	/// </summary>
	private void OnClickDisableJoinTeam()
	{
	}

	/// <summary>
	/// クエスト終了ボタン押下
	/// </summary>
	private void OnClickEndQuest()
	{
		// The quest-end button only stops the battle music through BattleManager.
		SingletonMonoBehaviour<BattleManager>.Instance.EndBgm();
	}

	/// <summary>
	/// タイトルボタン押下
	/// </summary>
	private void OnClickGoBackTitle()
	{
		// Both flags passed to the title transition are false.
		SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, false);
	}

	/// <summary>
	/// NPCチームNPコマンド実行切り替え
	/// </summary>
	public void OnClickNpcCommandExeSwitch()
	{
	}

	/// <summary>
	/// ボスNPコマンド実行切り替え
	/// </summary>
	public void OnClickBossCommandExeSwitch()
	{
	}

	/// <summary>
	/// エネミーのNPコマンド実行切り替え
	/// </summary>
	public void OnClickEnemyCommandExeSwitch()
	{
	}


}
