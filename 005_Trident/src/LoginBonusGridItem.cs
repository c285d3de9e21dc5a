/*
 * Draws one day cell of the login-bonus grid and its received stamp. Initialize stores the bonus
 * data, builds a RewardData from it and fills the cell, choosing the special layout when the day
 * count is a multiple of five; a null bonus hides the cell. Icon colour and stamp come from the
 * received flag only until a colour method has run, which m_IsInitSetColor records. At Start a
 * CallbackReceiver is attached to each stamp Animator, and an OnFinished event is added to its
 * Received clip when missing. As a result, the end of the stamp animation greys the cell and calls
 * the callback given to PlayAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusGridItem : MonoBehaviour
{
	/// <summary>
	/// A day count that divides evenly by this value uses the special layout.
	/// </summary>
	private const int SPECIAL_ITEM_DAY = 5;
	private static readonly int ANIMATION_START_TRIGGER_HASH = Animator.StringToHash("Start");
	private static readonly int ANIMATION_RECEIVED_TRIGGER_HASH = Animator.StringToHash("AlreadyReceived");

	/// <summary>
	/// Num sizes the per-type arrays below; index 0 holds the normal-layout objects and index 1 the
	/// special-layout ones.
	/// </summary>
	private enum eItemType
	{
		Normal,
		Special,
		Num,
	}

	#region SerializeField
	[SerializeField]
	private GameObject[] m_ObjTypeItem = new GameObject[(int)eItemType.Num];

	[SerializeField]
	private Text m_TxtDay;
	[SerializeField]
	private Text[] m_RewardCountText = new Text[(int)eItemType.Num];

	[SerializeField]
	private ItemIconComponent[] m_IconComponent = new ItemIconComponent[(int)eItemType.Num];

	[SerializeField]
	private GameObject[] m_RootIcon = new GameObject[(int)eItemType.Num];

	[SerializeField]
	private GameObject[] m_RootNoItemImage = new GameObject[(int)eItemType.Num];

	[SerializeField]
	private Image m_NormalItemBgEdge;

	[SerializeField]
	private Image m_NormalItemBg;

	[SerializeField]
	private Image m_SpecialItemBg;
	#endregion

	private LoginBonusItemData m_LoginBonusData;
	public LoginBonusItemData	LoginBonusData { get {return m_LoginBonusData;}}

	private bool m_ReceivedFlag;
	private RewardData m_RewardItemData;
	public RewardData RewardItemData { get {return m_RewardItemData;}}

	#region Stamp animation
	[Header ("---Stamp Animation---")]
	[SerializeField] private Transform[] m_ObjGetStamp = new Transform[(int)eItemType.Num];
	[SerializeField] private Animator[] m_Animator = new Animator[(int)eItemType.Num];
	[SerializeField] private LoginBonusStampAnimationEffect[] m_StampAnimationEffect = new LoginBonusStampAnimationEffect[(int)eItemType.Num];
	private int m_ItemType = (int)eItemType.Normal;
	private bool m_IsInitSetColor;
	private bool m_IsAnimationed;
	private System.Action m_OnFinishedAnimation;

	/// <summary>
	/// Unity animation events call methods by name on components of the Animator's GameObject, so
	/// this component's private OnFinished receives the clip event and forwards it to the stored
	/// action.
	/// </summary>
	public class CallbackReceiver : MonoBehaviour
	{
		private System.Action m_OnFinished;
		public void Initialize(System.Action onFinished)
		{
			m_OnFinished = onFinished;
		}
		private void OnFinished()
		{
			if (m_OnFinished != null)
			{
				m_OnFinished();
			}
		}
	}

	private void Start()
	{
		// Receiver.
		for (int i = 0; i < m_Animator.Length; i++)
		{
			var reciever = m_Animator[i].gameObject.GetComponent<CallbackReceiver>();
			if (reciever == null)
			{
				reciever = m_Animator[i].gameObject.AddComponent<CallbackReceiver>();
			}
			reciever.Initialize(OnFinishedAnimation);
			// Animation event.
			var animationClip = AnimationUtility.GetAnimationClip(m_Animator[i], "Received");
			if (animationClip != null)
			{
				// The clip is searched first so it ends up with a single OnFinished event, no
				// matter how often Start runs.
				var animationEvent = UtilList.Find(animationClip.events, "OnFinished", (e, funcName) => funcName.Equals(e.functionName));
				if (animationEvent == null)
				{
					AnimationUtility.AddEventOnFinished(animationClip, "OnFinished");
				}
			}
		}
	}
	#endregion

	#region Init
	public void Initialize(LoginBonusItemData _itemData, bool _receivedFlag)
	{
		// Reset so that SetEnableIcon applies the new received flag instead of keeping the colour
		// state from earlier data.
		m_IsInitSetColor = false;
		m_LoginBonusData = _itemData;
		m_ReceivedFlag = _receivedFlag;

		if(m_LoginBonusData != null)
		{
			// RewardData is built only for non-null data; with null, SetParam hides the cell and
			// returns before reading it.
			m_RewardItemData = new RewardData(m_LoginBonusData.RewardKind, m_LoginBonusData.RewardId, m_LoginBonusData.RewardCount, m_LoginBonusData.RewardImg);
		}

		SetParam();
	}

	//値設定
	private void SetParam()
	{
		if (m_LoginBonusData == null)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		m_TxtDay.text = string.Format(TextGetter.Get("LoginBonus_ItemDay"), m_LoginBonusData.Count);

		// A Count of 5 gives index 1 (special); a Count of 6 gives index 0 (normal).
		m_ItemType = (m_LoginBonusData.Count % SPECIAL_ITEM_DAY == 0) ? (int)eItemType.Special : (int)eItemType.Normal;

		m_RootIcon[m_ItemType].SetActive(true);
		m_RootNoItemImage[m_ItemType].SetActive(false);
		// Shows only the container of the chosen type, so objects left on from an earlier layout
		// are hidden.
		for (int i = 0; i < m_ObjTypeItem.Length; i++)
		{
			m_ObjTypeItem[i].SetActive(m_ItemType == i);
		}

		m_RewardCountText[m_ItemType].text = string.Format(TextGetter.Get("LoginBonus_Item_Count"), m_RewardItemData.rewardCount);

		SetEnableIcon();

		// NoIconImage is passed as a fallback that swaps the icon root for the no-item image of
		// the current type.
		m_IconComponent[m_ItemType].Initialize(m_RewardItemData, NoIconImage);
	}

	private void SetEnableIcon()
	{
		// ゲームから戻ってきた時とか.
		if (m_IsInitSetColor) { return; }
		// Anim中でなければ、セットする.
		if (m_ReceivedFlag)
		{
			SetIconDisableColor();
		}
		else
		{
			SetIconDefaultColor();
		}
	}

	//不適切なアイテム画像が使われていた際の処理
	private void NoIconImage()
	{
		m_RootIcon[m_ItemType].SetActive(false);
		m_RootNoItemImage[m_ItemType].SetActive(true);
	}
	#endregion

	#region visual effect
	/// <summary> 決定スタンプ切り替え </summary>
	public void SetStampImage (bool isActive, bool isAnimation = false)
	{
		// Only the current type's stamp is toggled; the animated path fires the Start trigger, and
		// the non-animated path jumps straight to AlreadyReceived.
		m_ObjGetStamp[m_ItemType].gameObject.SetActive (isActive);
		if (isActive)
		{
			if (isAnimation)
			{
				m_Animator[m_ItemType].SetTrigger(ANIMATION_START_TRIGGER_HASH);
			}
			else
			{
				m_Animator[m_ItemType].SetTrigger(ANIMATION_RECEIVED_TRIGGER_HASH);
			}
		}
	}

	//アイコン非活性カラー
	public void SetIconDisableColor()
	{
		m_IconComponent[m_ItemType].SetIconDisableColor();
		if (m_TxtDay != null) { m_TxtDay.color = UtilColor.FontGrayTextColor; }
		if (m_RewardCountText[m_ItemType] != null) { m_RewardCountText[m_ItemType].color = UtilColor.FontGrayTextColor; }

		switch ((eItemType)m_ItemType)
		{
			case eItemType.Normal:
				if (m_NormalItemBg != null) { m_NormalItemBg.color = UtilColor.GrayAlpha255; }
				if (m_NormalItemBgEdge != null) { m_NormalItemBgEdge.color = UtilColor.GrayAlpha255; }
				break;
			case eItemType.Special:
				if (m_SpecialItemBg != null) { m_SpecialItemBg.color = UtilColor.GrayAlpha255; }
				break;
			default:
				break;
		}

		SetStampImage(true);
		// Marks the colour as set, so a later SetParam through SetEnableIcon will not switch it
		// back.
		m_IsInitSetColor = true;
	}

	//アイコン通常カラー
	public void SetIconDefaultColor()
	{
		m_IconComponent[m_ItemType].SetIconDefaultColor();
		if (m_TxtDay != null) { m_TxtDay.color = UtilColor.FontTextColor; }
		if (m_RewardCountText[m_ItemType] != null) { m_RewardCountText[m_ItemType].color = UtilColor.FontTextColor; }

		switch ((eItemType)m_ItemType)
		{
			case eItemType.Normal:
				if (m_NormalItemBg != null) { m_NormalItemBg.color = UtilColor.White; }
				if (m_NormalItemBgEdge != null) { m_NormalItemBgEdge.color = UtilColor.White; }
				break;
			case eItemType.Special:
				if (m_SpecialItemBg != null) { m_SpecialItemBg.color = UtilColor.White; }
				break;
			default:
				break;
		}
		SetStampImage(false);
		m_IsInitSetColor = true;
	}
	#endregion

	#region anim
	public void PlayAnimation(System.Action onFinishedAnimation)
	{
		m_OnFinishedAnimation = onFinishedAnimation;
		// A stamp effect is spawned on every call, but the Animator starts only once per cell,
		// because m_IsAnimationed is only ever set to true.
		m_StampAnimationEffect[m_ItemType].SetStampEffect();
		if (!m_IsAnimationed)
		{
			m_IsAnimationed = true;
			// Rebind returns the Animator to its default state before the Start trigger fires.
			m_Animator[m_ItemType].Rebind();
			SetStampImage(true, true);
		}
	}

	public void StopAnimation()
	{
		// Moves the cell straight to its greyed, stamped state through the AlreadyReceived
		// trigger, without calling the callback given to PlayAnimation.
		SetIconDisableColor();
	}

	/// <summary>
	/// Called through CallbackReceiver when the Received clip's OnFinished event fires.
	/// </summary>
	private void OnFinishedAnimation()
	{
		SetIconDisableColor();
		if (m_OnFinishedAnimation != null)
		{
			m_OnFinishedAnimation();
		}
	}
	#endregion
}
