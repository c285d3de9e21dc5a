/*
 * Places one team's marker on an arc around the battle camera. InitObject fixes the marker's
 * vertical slot and hides it. Show picks the background and icon sprites from the team's type and
 * its team number relative to the player's team. UpdateObject then refreshes the icon and turns
 * the marker by the team's horizontal offset from the camera. The team reference set by Show and
 * cleared by ClearObject decides whether UpdateObject does anything, and sprites are swapped only
 * when the wanted name differs from the current one.
 */
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityUI;

public class BattlePositionBalloon : MonoBehaviour
{
	/// <summary>
	/// Horizontal offsets are clamped to a magnitude between NEAR_DISTANCE and FAR_DISTANCE before
	/// being turned into an angle.
	/// </summary>
	private static readonly float FAR_DISTANCE = 38f;
	private static readonly float NEAR_DISTANCE = 15f;
	private static readonly string TREASURE_ICON_NAME = "TorokkoIcon_t001_c001";
	private static readonly string TREASURE_ENEMY_ICON_NAME = "TorokkoIcon_e_t";

	[SerializeField] private Transform m_RootIcon;
	[SerializeField] private AlphaSplitImage m_Forground;
	[SerializeField] private AlphaSplitImage m_Icon;
	[SerializeField] private UseCommandEffect m_UseCommandEffect;
	[SerializeField] private CanvasGroup m_CanvasGroup;

	private int mIndex;
	private BattleTeam mTeam;
	private char mTeamCode;
	private string mTreasureIconName;
	private string mTeamIconName;
	private RectTransform m_CachedIconRectTransform;
	private bool				mIsActive = true;
	private string				mIconSpriteName = string.Empty;

	/// <summary>
	/// Returns 0 while no team is shown.
	/// </summary>
	public ulong TeamId { get { return mTeam == null ? 0ul : mTeam.TeamId; } }

	public bool IsActive { get { return mIsActive; } }

	/// <summary>
	/// 左にあるかどうか.
	/// </summary>
	/// <value>The is left.</value>
	public bool IsLeft { get; private set; }

	void Awake()
	{
		// Cached once here so that UpdateObject can set the icon's rotation on every call without
		// fetching the RectTransform again.
		m_CachedIconRectTransform = m_Icon.GetRectTransform();
	}

	public void InitObject(int index, bool isLeft)
	{
		mIndex = index;

		float posY = 0f;
		// Slot indexes other than 0–3 leave the marker at Y 0.
		switch (mIndex)
		{
			case 1: posY = 160f; break;
			case 3: posY = 120f; break;
			case 0: posY = 40f; break;
			case 2: posY = -40f; break;
		}
		transform.SetPosY(posY);

		IsLeft = isLeft;

		ClearObject();
	}

	public void ClearObject()
	{
		mTeam = null;

		this.SetActive(false);
	}

	public void Show(BattleTeam team)
	{
		mTeam = team;

		switch (this.mTeam.TeamType)
		{
			case TeamType.Snipe:
			case TeamType.MOB:
				mTreasureIconName = TREASURE_ENEMY_ICON_NAME;
				break;
			case TeamType.Human:
			default:
				mTreasureIconName = TREASURE_ICON_NAME;
				break;
		}

		byte teamNumber = mTeam.TeamNumber;
		if (SingletonMonoBehaviour<BattleManager>.Instance.myTeam != null)
		{
			// Example: if the player's team is number 2, team 3 becomes 2 and team 4 becomes 3,
			// while team 1 stays 1.
			if (teamNumber > SingletonMonoBehaviour<BattleManager>.Instance.myTeam.TeamNumber)
			{
				// 自チーム以降が2~4番目になるように.
				--teamNumber;
			}
		}

		// Numbers wrap every four: 1 gives 'B', 2 gives 'C', 4 gives 'E' and 5 gives 'B' again. A
		// number of 0 gives (−1 % 4) = −1, which is 'A'.
		mTeamCode = (char)('B' + ((teamNumber - 1) % 4));

		string foregroundName = string.Empty;
		switch (this.mTeam.TeamType)
		{
			case TeamType.Snipe:
			case TeamType.MOB:
				foregroundName = "TorokkoIcon_BG_Mob";
				break;
			case TeamType.Human:
			default:
				foregroundName = string.Format("TorokkoIcon_BG_{0}", this.mTeamCode);
				break;
		}

		// 画像遷移
		if (m_Forground.CurrentSprite.name != foregroundName)
		{
			m_Forground.SetSprite(foregroundName);
		}

		switch (this.mTeam.TeamType)
		{
			case TeamType.Snipe:
			case TeamType.MOB:
				mTeamIconName = "TorokkoIcon_e";
				break;
			case TeamType.Human:
			default:
				mTeamIconName = string.Format("TorokkoIcon_t001_{0}", this.mTeamCode);
				break;
		}

		// チームアイコンセット
		UpdateTeamIcon();

		SetActive(true);
	}

	public void UpdateObject()
	{
		if (mTeam != null)
		{
			UpdateTeamIcon();

			//ポジション更新

			//自機との差を求める.
			Vector3 diffPos = mTeam.transform.GetPos() - BattleCamera.Instance.transform.GetPos();
			// Only the X offset is used, so the marker tracks left and right distance only.
			float posX = diffPos.x;
			// 同心円上にない場所は力技で強硬する.
			if (mTeam.TeamState < TeamState.PLAY_QUEST)
			{
				// A team in a state before PLAY_QUEST is forced to the far left: −9999 clamps to
				// −38 below.
				posX = -9999f;
			}
			// 表示最大距離をこえるときは補正.
			if (posX != 0 && Mathf.Abs(posX) > FAR_DISTANCE)
			{
				// Keeps the sign and caps the size, so −50 becomes −38. An offset of exactly 0
				// skips both clamps.
				posX = posX / Mathf.Abs(posX) * FAR_DISTANCE;
			}
			// 表示最小距離をきるときは補正.
			if (posX != 0 && Mathf.Abs(posX) < NEAR_DISTANCE)
			{
				posX = posX / Mathf.Abs(posX) * NEAR_DISTANCE;
			}

			//補正した距離から、回転Z値を出し、設定
			float rotZ = (1f - ((Mathf.Abs(posX) - NEAR_DISTANCE) / (FAR_DISTANCE - NEAR_DISTANCE))) * 90 + 90;
			// Left-side teams turn the root one way and give the icon the opposite angle.
			// Right-side teams get the mirrored pair.
			if (posX < 0f)
			{
				m_RootIcon.SetRotZ(rotZ);
				m_CachedIconRectTransform.SetRotZ(-rotZ);
			}
			else
			{
				m_RootIcon.SetRotZ(-rotZ);
				m_CachedIconRectTransform.SetRotZ(rotZ);
			}

			// Invisibility is applied only to other teams; this method never changes the player's
			// own team's alpha.
			if (!this.mTeam.IsMyTeam)
			{
				this.SetInvisible(this.mTeam.IsInvisible);
			}
		}
	}

	/// <summary>
	/// MOB teams always show their team icon. Other types show mTreasureIconName while
	/// BattleManager's treasureOwnerTeamId equals this team's id; for Snipe this is the enemy
	/// treasure icon. mIconSpriteName starts empty, so the first call always sets a sprite.
	/// </summary>
	private void UpdateTeamIcon()
	{
		string icon = string.Empty;
		switch (this.mTeam.TeamType)
		{
			case TeamType.MOB:
			{
				icon = mTeamIconName;
			}
				break;
			default:
			{
				// 宝箱ナンバーとチームナンバーが同じ場合
				if (this.mTeam.TeamId == SingletonMonoBehaviour<BattleManager>.Instance.treasureOwnerTeamId)
				{
					icon = mTreasureIconName;
				}
				else
				{
					icon = mTeamIconName;
				}
			}
				break;
		}

		if (mIconSpriteName != icon)
		{
			mIconSpriteName = icon;

			// 画像遷移
			m_Icon.SetSprite(mIconSpriteName);
		}
	}

	/// <summary>
	/// 使用コマンド通知.
	/// </summary>
	public void UseCommand(BaseCommandBalloon.Builder builder)
	{
		m_UseCommandEffect.Show(builder);
	}

	/// <summary>
	/// チームステータスの表示状態を設定する.
	/// </summary>
	/// <param name="active">チームステータスを表示する場合は true.</param>
	public void SetActive(bool active)
	{
		// Show ends by calling this with true, and ClearObject calls it with false. The
		// use-command effect object is switched on only while its isShowing is false, and switched
		// off only while it is true.
		mIsActive = active;

		if (mIsActive)
		{
			// 表示状態に.
			if (m_RootIcon.gameObject.activeSelf == false)
			{
				m_RootIcon.gameObject.SetActive(true);
			}

			if (m_UseCommandEffect.isShowing == false)
			{
				m_UseCommandEffect.gameObject.SetActive(true);
			}
		}
		else
		{
			// 非表示状態に.
			if (m_RootIcon.gameObject.activeSelf)
			{
				m_RootIcon.gameObject.SetActive(false);
			}

			// 非表示状態に.
			if (m_UseCommandEffect.isShowing)
			{
				m_UseCommandEffect.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 透明化設定.
	/// </summary>
	/// <param name="isInvisible">If set to <c>true</c> is invisible.</param>
	public void SetInvisible(bool isInvisible)
	{
		// Hides the marker by alpha alone, so it stays active and keeps updating.
		m_CanvasGroup.alpha = isInvisible ? 0f : 1f;
	}
}
