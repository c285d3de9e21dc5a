/*
 * Fills a profile card for one user. If the given user id matches the local player, it uses
 * PlayerManager's data; otherwise it uses the passed UserInfoData. Both paths set the name, the
 * guild name with a fallback text, the comment, the class badge, the icon and the level. Only the
 * local player sees the experience block, and only other users get the last login time. The icon
 * resource is created on the first fill, reused afterwards and released on destroy. Awake must run
 * before either fill, because both offset the badge from the position it records.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoView : MonoBehaviour
{
	/// <summary>
	/// Amount the class badge's y is lowered when the badge class is 0.
	/// </summary>
	private const float CLASS_NONE_SUB_POS = 10f;

	[SerializeField]
	private IconComponent m_UserIcon;

	[SerializeField]
	private ClassBadgeComponent m_ClassBadge;

	[SerializeField]
	private Text m_UserName;

	[SerializeField]
	private Text m_GuildText;

	[SerializeField]
	private Text m_AffiliationGuildName;

	[SerializeField]
	private Text m_CommentText;

	[SerializeField]
	private Text m_PlayerLevel;

	[SerializeField]
	private Text m_ExpPercentage;

	[SerializeField]
	private Text m_PlayerExpValue;

	[SerializeField]
	private Text m_CenterText;

	[SerializeField]
	private Text m_NextLevelExpValue;

	[SerializeField]
	private StatusBar m_ExpBar;

	[SerializeField]
	private GameObject m_ExpRoot;

	private IconResource m_UserIconResource;
	private uint m_IconId;
	private Vector2 m_ClassBadgeInitPos = Vector2.zero;

	[SerializeField]
	private Text m_LoginLastTimeText;

	[SerializeField]
	private ArenaRankBadgeComponent m_RankBadge;

	void Awake()
	{
		// Recorded once, so each offset starts from the layout position rather than from a
		// position already lowered.
		m_ClassBadgeInitPos = m_ClassBadge.GetRectTransform().anchoredPosition;
	}

	void Start()
	{
		m_GuildText.text = TextGetter.Get("Guild_Text");
	}

	void OnDestroy()
	{
		if (m_UserIconResource != null)
		{
			m_UserIconResource.Release();
		}
	}

	public void Init(UserInfoData _data)
	{
		// A matching id switches to the live player data, which supplies the experience values
		// that this view only shows for the local player.
		if(_data.UserId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId) {
			SetMyData();
		} else {
			SetOtherData(_data);
		}
	}

	private void SetOtherData(UserInfoData _data) {
		m_UserName.text = _data.Name;

		if(!string.IsNullOrEmpty(_data.GuildName)) {
			m_AffiliationGuildName.text = _data.GuildName;
		} else {
			m_AffiliationGuildName.text = TextGetter.Get("None_Affiliation_Guild_Text");
		}

		m_CommentText.text = _data.Profile;

		// Badge class 0 lowers the badge by CLASS_NONE_SUB_POS from its recorded position; any
		// other class leaves its position untouched.
		if (_data.BadgeClass == 0)
		{
			m_ClassBadge.GetRectTransform().anchoredPosition = new Vector2(m_ClassBadgeInitPos.x, m_ClassBadgeInitPos.y - CLASS_NONE_SUB_POS);
		}
		m_ClassBadge.Initialize(_data.BadgeClass, _data.BadgeRanking, false, ClassBadgeComponent.eOutlineType.Normal);

		// The icon resource is made once per view; its callback sets the current user's icon again
		// after the atlas loads.
		m_IconId = _data.IconId;
		if(m_UserIconResource == null) {
			m_UserIconResource = new IconResource(eAssetType.UserIcon, TorokkoManager.Instance, delegate() {
				m_UserIcon.Initialize(
					MasterUserIcons.GetIconName(m_IconId),
					MasterUserIcons.GetAtlasName(),
					true,
					m_UserIconResource.LoadAtlas
				);
			}, null, this.gameObject);
		}
		m_UserIcon.Initialize(
			MasterUserIcons.GetIconName(_data.IconId),
			MasterUserIcons.GetAtlasName(),
			true,
			m_UserIconResource.LoadAtlas
		);

		m_PlayerLevel.text = _data.Level.ToString();

		if (m_ExpRoot.activeSelf)
		{
			m_ExpRoot.SetActive(false);
		}

		// A null or empty last login time clears the text; otherwise the time is shown after a
		// fixed label.
		if (_data.LastLogintime != null) {
			if (!_data.LastLogintime.Equals(string.Empty)) {
				m_LoginLastTimeText.text = "最終ログイン：" + _data.LastLogintime;
			} else {
				m_LoginLastTimeText.text = string.Empty;
			}
		} else {
			m_LoginLastTimeText.text = string.Empty;
		}

		// The rank badge is shown only when the first class is nonzero, and this method never
		// hides it.
		if ((m_RankBadge != null) && (0 != _data.FirstClass))
		{
			m_RankBadge.Initialize(_data.FirstClass, _data.SecondClass);
			m_RankBadge.gameObject.SetActive(true);
		}

		// Badge classes above 5 hide the class badge after it has been initialized.
		if (_data.BadgeClass > 5) {
			m_ClassBadge.gameObject.SetActive(false);
		}
	}

	public void SetMyData() {
		MyUserData _data = SingletonMonoBehaviour<PlayerManager>.Instance.myData;

		m_UserName.text = _data.userName;

		if(!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.GuildName)) {
			m_AffiliationGuildName.text = SingletonMonoBehaviour<PlayerManager>.Instance.GuildName;
		} else {
			m_AffiliationGuildName.text = TextGetter.Get("None_Affiliation_Guild_Text");
		}

		m_CommentText.text = _data.profile;

		if (_data.badgeClass == 0)
		{
			m_ClassBadge.GetRectTransform().anchoredPosition = new Vector2(m_ClassBadgeInitPos.x, m_ClassBadgeInitPos.y - CLASS_NONE_SUB_POS);
		}
		m_ClassBadge.Initialize(_data.badgeClass, _data.badgeRanking, false, ClassBadgeComponent.eOutlineType.Normal);

		m_IconId = _data.iconId;
		if(m_UserIconResource == null) {
			m_UserIconResource = new IconResource(eAssetType.UserIcon, TorokkoManager.Instance, delegate() {
				m_UserIcon.Initialize(
					MasterUserIcons.GetIconName(m_IconId),
					MasterUserIcons.GetAtlasName(),
					true,
					m_UserIconResource.LoadAtlas
				);
			}, null, this.gameObject);
		}
		m_UserIcon.Initialize(
			MasterUserIcons.GetIconName(_data.iconId),
			MasterUserIcons.GetAtlasName(),
			true,
			m_UserIconResource.LoadAtlas
		);

		m_PlayerLevel.text = _data.level.ToString();

		// The experience block is hidden for other users, so it is turned back on here.
		if (!m_ExpRoot.activeSelf) {
			m_ExpRoot.SetActive(true);
		}

		// At the max level the number and percentage texts are hidden, the center shows the max
		// text and the bar is drawn full.
		if (_data.level == _data.MaxPlayerLevel())
		{
			m_PlayerExpValue.gameObject.SetActive(false);
			m_NextLevelExpValue.gameObject.SetActive(false);
			m_ExpPercentage.gameObject.SetActive(false);
			m_CenterText.text = TextGetter.Get("Common_Max");
			m_ExpBar.SetValueFree(1f, 1f);
		}
		else
		{
			uint _nextLevel = _data.level + 1;
			MasterLevel.MasterLevelData _currentLevelData = MasterBase<MasterLevel, MasterLevel.MasterLevelData>.Get(_data.level.ToString());
			MasterLevel.MasterLevelData _nextLevelData = MasterBase<MasterLevel, MasterLevel.MasterLevelData>.Get(_nextLevel.ToString());

			// Experience is counted from the current level's threshold. For example, thresholds
			// 100 and 250 with 160 total exp give 60 of 150. The rate is truncated to a whole
			// percent by integer math first (6000 / 150 = 40), so it becomes 0.40 and is shown as
			// 40%.
			int _playerExp = _data.exp - _currentLevelData.exp;
			int _nextLevelExp = _nextLevelData.exp - _currentLevelData.exp;
			float _expRate = (_playerExp * 100 / _nextLevelExp) / 100f;

			m_PlayerExpValue.text = _playerExp.ToString();
			m_CenterText.text = TextGetter.Get("Common_Slash");
			m_NextLevelExpValue.text = _nextLevelExp.ToString();
			m_ExpPercentage.text = _expRate.ToString("#0%");
			m_ExpBar.SetValueFree(_playerExp, _nextLevelExp);
		}

		if (m_RankBadge != null)
		{
			m_RankBadge.Initialize(_data.firstClass, _data.secondClass);
			m_RankBadge.gameObject.SetActive(true);
		}
	}
}
