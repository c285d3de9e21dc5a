/*
 * Shows the battle arena class change result. Init compares the class before and after the change
 * and starts either the rank-up or the rank-down coroutine. Both coroutines instantiate an effect
 * prefab under the popup and fill its "classN"-prefixed children with badge sprites chosen by rank
 * index. They then play a sound under lowered BGM, wait five seconds, restore the BGM and show the
 * tap object. Rank-up also slides in the arena point and, when an arena medal reward exists, the
 * reward, one step per frame. OnTapScreen closes the popup only after the tap object is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class BAClassChangePopup : BasePopupView
{
	[Header("----- BAClassChangePopup -----------------")]
	[SerializeField] private GraphicFontText m_TextGold;
	[SerializeField] private GraphicFontText m_TextArenaMedal;
	[SerializeField] private GraphicFontText m_TextArenaPoint;
	[SerializeField] private Image m_ImgArenaPointText;

	[SerializeField] private Image m_ImgRewardBg;

	[SerializeField] private GameObject m_ObjRootPoint;
	[SerializeField] private GameObject m_ObjRootReward;
	[SerializeField] private GameObject m_ObjRootReward_Gold;
	[SerializeField] private GameObject m_ObjRootReward_ArenaMedal;
	[SerializeField] private GameObject m_TapScreenObj;

	/// <summary>
	/// Indexed by GetRankIndex (Training 0, Rookie 1 up to Gold 4), as are the Bg, Title and Glow
	/// arrays. The per-class Num arrays are indexed by the second class minus one.
	/// </summary>
	[SerializeField] private Sprite[] m_SprRankBadge;
	[SerializeField] private Sprite[] m_SprRankBadgeBg;
	[SerializeField] private Sprite[] m_SprRankBadgeRookieNum;
	[SerializeField] private Sprite[] m_SprRankBadgeBronzeNum;
	[SerializeField] private Sprite[] m_SprRankBadgeSilverNum;
	[SerializeField] private Sprite[] m_SprRankBadgeGoldNum;
	[SerializeField] private Sprite[] m_SprRankBadgeTitle;
	[SerializeField] private Sprite[] m_SprRankBadgeGlow;

	private BattleArenaClassChangeInfoData m_data;

	private static readonly string EFFECT_CLASSUP_PATH = "Effects/SingleEffects/uef_classUp_BattleArena/Prefab/uef_classUp_BattleArena";
	private static readonly string EFFECT_CLASSDOWN_PATH = "Effects/SingleEffects/uef_classDown_BattleArena/Prefab/uef_classDown_BattleArena";

	/// <summary>
	/// Set only by SetRankUp, to the effect's "flash" child. Update turns it -2 degrees about Z
	/// each frame once it is set.
	/// </summary>
	private Transform m_TransformFlash;

	/// <summary>
	/// Slot 0 holds the reward background colour with alpha 0, and slot 1 holds the colour it had
	/// at Init. The reward animations lerp between the two.
	/// </summary>
	private Color[] m_ColorRewardBg = new Color[2];

	/// <summary>
	/// True only when the reward list holds an arena medal entry. It gates the medal slide in
	/// AnimationReward.
	/// </summary>
	private bool m_IsDispReward;

	#region UnityEvent

	void Update()
	{
		if (m_TransformFlash != null)
		{
			m_TransformFlash.Rotate(new Vector3(0f, 0f, -2f));
		}
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(BattleArenaClassChangeInfoData _data)
	{
		bool isClassUp = false;
		m_data = _data;
		// A higher rank index after the change is a class up. An equal index falls back to the
		// second class, where a smaller number counts as up: Silver 3 to Silver 2 gives 3 > 2, so
		// it is a class up. A lower index, or no change at all, takes the rank-down path.
		if (GetRankIndex(m_data.beforeFirstClass) < GetRankIndex(m_data.afterFirstClass))
		{
			isClassUp = true;
		}
		else if (GetRankIndex(m_data.beforeFirstClass) > GetRankIndex(m_data.afterFirstClass))
		{
			//Noop
		}
		else
		{
			if (m_data.beforeSecondClass > m_data.afterSecondClass)
			{
				isClassUp = true;
			}
		}

		m_ObjRootReward.SetActive(false);
		m_ObjRootPoint.SetActive(false);

		m_TextArenaPoint.text = m_data.point.ToString();
		// Both slots copy the current colour before slot 0 is made transparent, so the original
		// alpha survives as the lerp target.
		m_ColorRewardBg[0] = m_ImgRewardBg.color;
		m_ColorRewardBg[1] = m_ImgRewardBg.color;

		m_ColorRewardBg[0].a = 0;
		m_ImgRewardBg.color = m_ColorRewardBg[0];
		m_ImgRewardBg.gameObject.SetActive(false);

		// The reward root is shown while its gold and medal children stay hidden; the medal child
		// appears later in AnimationReward. A null list only logs.
		if (m_data.classupRewardList != null)
		{
			m_ObjRootReward_Gold.SetActive(false);
			m_ObjRootReward_ArenaMedal.SetActive(false);
			m_ObjRootReward.SetActive(true);
			foreach (var _rewardData in m_data.classupRewardList)
			{
				// Only an arena medal reward sets the text and the flag, and a later medal entry
				// overwrites an earlier count.
				if (_rewardData.rewardId == TorokkoConst.ITEM_ARENA_MEDAL_ID)
				{
					m_TextArenaMedal.text = _rewardData.rewardCount.ToString();
					m_IsDispReward = true;
				}
			}
		}
		else
		{
			Debug.Log("バトルアリーナのクラスチェンジの報酬情報がうまく取れていないよ");
		}
		if (isClassUp)
		{
			// The tap object stays hidden until the chosen coroutine finishes its five-second
			// wait, so OnTapScreen cannot close the popup before then.
			m_TapScreenObj.SetActive(false);
			StartCoroutine(SetRankUp());
		}
		else
		{
			m_TapScreenObj.SetActive(false);
			StartCoroutine(SetRankDown());
		}
	}

	private IEnumerator SetRankUp()
	{
		GameObject prefab = Resources.Load<GameObject>(EFFECT_CLASSUP_PATH);
		GameObject effect = Instantiate(prefab);
		effect.transform.SetParent(transform, false);
		// Kept inactive while its children are configured, then activated once sprites and
		// visibility are set.
		effect.SetActive(false);

		m_TransformFlash = effect.transform.Find("flash");
		List<Transform> transforms = new List<Transform>();
		// Collects descendants whose names start with "classN", which covers both the classNow and
		// classNext parts.
		effect.transform.FindChildren((t) =>
		{
			return t.name.StartsWith("classN");
		}, ref transforms);
		foreach (Transform t in transforms)
		{
			if (t.name == "classNow")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadge[GetRankIndex(m_data.beforeFirstClass)];
				continue;
			}
			if (t.name == "classNow_Bg")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadgeBg[GetRankIndex(m_data.beforeFirstClass)];
			}

			else if (t.name == "classNow_Middle")
			{
				// Training has no number sprite, so it shows the Middle part and hides the Num
				// part instead.
				if (m_data.beforeFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);
				}
			}
			else if (t.name == "classNow_Num")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				if (m_data.beforeFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
				{
					t.gameObject.SetActive(false);
				}
				else
				{
					t.gameObject.SetActive(true);
					// Second class n uses entry n - 1 of that class's number array, so second
					// class 1 maps to index 0.
					renderer.sprite = GetNumSprite(m_data.beforeFirstClass, (m_data.beforeSecondClass - 1));
				}
			}
			else if (t.name == "classNow_Text")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadgeTitle[GetRankIndex(m_data.beforeFirstClass)];
				if (m_data.beforeFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
				{
					t.SetPosY(-0.1f);
				}
			}
			else if (t.name == "classNow_glow")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				t.gameObject.SetActive(true);
				renderer.sprite = m_SprRankBadgeGlow[GetRankIndex(m_data.beforeFirstClass)];
			}
			else if (t.name == "classNext_Bg")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadgeBg[GetRankIndex(m_data.afterFirstClass)];
			}
			else if (t.name == "classNext_Rank")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadge[GetRankIndex(m_data.afterFirstClass)];
			}
			else if (t.name == "classNext_Num")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				if (m_data.afterFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
				{
					t.gameObject.SetActive(false);
				}
				else
				{
					t.gameObject.SetActive(true);
					renderer.sprite = GetNumSprite(m_data.afterFirstClass, (m_data.afterSecondClass - 1));
				}
			}
			else if (t.name == "classNext_Text")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadgeTitle[GetRankIndex(m_data.afterFirstClass)];
			}
		}
		
		effect.SetActive(true);
		SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.15f));
		SoundManager.PlaySE(SoundConst.RankUp);
		// Waits only for the point animation, which starts the reward animation without waiting
		// for it.
		yield return StartCoroutine(AnimationArenaPoint());
	}

	private IEnumerator AnimationArenaPoint()
	{
		Vector3 position = m_ObjRootPoint.transform.localPosition;
		// The loop raises index before reading it, so only entries 1 to 6 are used. The root moves
		// -8, -4, 0, 4, 2, 0 from its base, one step per frame, while alpha goes from 1/6 to 6/6.
		float[] offset = new float[] { -12.0f, -8.0f, -4.0f, 0f, 4.0f, 2.0f, 0f };
		int index = 0;

		Color start = m_TextArenaPoint.color;
		Color end = m_TextArenaPoint.color;
		start.a = 0;
		Color img_start = m_ImgArenaPointText.color;
		Color img_end = m_ImgArenaPointText.color;
		img_start.a = 0;
		m_ObjRootPoint.SetActive(true);
		while (index < 6)
		{
			index = index + 1;
			m_TextArenaPoint.color = Color.Lerp(start, end, index / (float)6);
			m_ImgArenaPointText.color = Color.Lerp(img_start, img_end, index / (float)6);
			m_ObjRootPoint.transform.localPosition = new Vector3(position.x, position.y + offset[index], position.z);
			if (index == 6)
			{
				// On the last step the reward background is shown at 1/7 of its target alpha, and
				// AnimationReward's lerp continues from there.
				m_ImgRewardBg.color = Color.Lerp(m_ColorRewardBg[0], m_ColorRewardBg[1], 1 / (float)7);
				m_ImgRewardBg.gameObject.SetActive(true);
			}
			yield return null;
		}
		StartCoroutine(AnimationReward());
	}

	private IEnumerator AnimationReward()
	{
		Vector3 position = m_ObjRootReward_ArenaMedal.transform.localPosition;
		float[] offset = new float[] { 0f, 0f, 0f, 0f, 0f, -8.0f, -4.0f, 0f, 4.0f, 2.0f, 0f };
		// Index starts at 1 and rises before use, so the first loop covers 2 to 7. The background
		// alpha goes from 2/7 to full, and from index 5 the medal shows at offsets -8, -4 and 0.
		// The second loop covers 8 to 10 for offsets 4, 2 and 0.
		int index = 1;
		if (m_IsDispReward)
		{
			while (index < 7)
			{
				index = index + 1;
				m_ImgRewardBg.color = Color.Lerp(m_ColorRewardBg[0], m_ColorRewardBg[1], index / (float)7);
				if (index >= 5)
				{
					m_ObjRootReward_ArenaMedal.transform.localPosition = new Vector3(position.x, position.y + offset[index], position.z);
					m_ObjRootReward_ArenaMedal.SetActive(true);
				}
				yield return null;
			}
			while (index < offset.Length - 1)
			{
				index = index + 1;
				m_ObjRootReward_ArenaMedal.transform.localPosition = new Vector3(position.x, position.y + offset[index], position.z);
				yield return null;
			}
		}
		// The five-second wait runs with or without a reward. Without one, the background stays at
		// 1/7 alpha.
		yield return new WaitForSeconds(5.0f);
		SoundManager.FadeBGMVolume(0.2f, PlayerManager.Instance.GetMasterVolumeBGM());
		m_TapScreenObj.SetActive(true);
	}

	private IEnumerator SetRankDown()
	{
		// Follows the SetRankUp pattern but has no flash, Bg or glow parts, and no point or reward
		// animation.
		GameObject prefab = Resources.Load<GameObject>(EFFECT_CLASSDOWN_PATH);
		GameObject effect = Instantiate(prefab);
		effect.transform.SetParent(transform, false);
		effect.SetActive(false);
		List<Transform> transforms = new List<Transform>();
		effect.transform.FindChildren((t) =>
		{
			return t.name.StartsWith("classN");
		}, ref transforms);
		foreach (Transform t in transforms)
		{
			if (t.name == "classNow")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadge[GetRankIndex(m_data.beforeFirstClass)];
			}
			else if (t.name == "classNow_Num")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				t.gameObject.SetActive(true);
				renderer.sprite = GetNumSprite(m_data.beforeFirstClass, (m_data.beforeSecondClass - 1));
			}
			else if (t.name == "classNow_Text")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadgeTitle[GetRankIndex(m_data.beforeFirstClass)];
			}
			else if (t.name == "classNext_Rank")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadge[GetRankIndex(m_data.afterFirstClass)];
			}
			else if (t.name == "classNext_Middle")
			{
				// Here the Middle/Num switch depends on the class after the change.
				if (m_data.afterFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);
				}
			}
			else if (t.name == "classNext_Num")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				if (m_data.afterFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
				{
					t.gameObject.SetActive(false);
				}
				else
				{
					t.gameObject.SetActive(true);
					renderer.sprite = GetNumSprite(m_data.afterFirstClass, (m_data.afterSecondClass - 1));
				}
			}
			else if (t.name == "classNext_Text")
			{
				SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
				renderer.sprite = m_SprRankBadgeTitle[GetRankIndex(m_data.afterFirstClass)];
			}
		}
		effect.SetActive(true);
		SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.15f));
		SoundManager.PlaySE(SoundConst.RankDown);
		yield return new WaitForSeconds(5.0f);
		SoundManager.FadeBGMVolume(0.2f, PlayerManager.Instance.GetMasterVolumeBGM());
		m_TapScreenObj.SetActive(true);
	}

	private IEnumerator DisplayTapScreen()
	{
		
		yield return null;		
		
	}

	/// <summary>
	/// Picks the class's number array and returns entry no. Training and unknown classes log and
	/// return null.
	/// </summary>
	private Sprite GetNumSprite(ArenaRankBadgeComponent.eClass _class, uint no)
	{
		switch(_class)
		{
			case ArenaRankBadgeComponent.eClass.Class_Rookie:
				return m_SprRankBadgeRookieNum[no];
			case ArenaRankBadgeComponent.eClass.Class_Bronze:
				return m_SprRankBadgeBronzeNum[no];
			case ArenaRankBadgeComponent.eClass.Class_Silver:
				return m_SprRankBadgeSilverNum[no];
			case ArenaRankBadgeComponent.eClass.Class_Gold:
				return m_SprRankBadgeGoldNum[no];
			case ArenaRankBadgeComponent.eClass.Class_Training:
			default:
				Debug.Log("GetNumSprite Unknown Class : " + _class);
				return null;
		}
	}

	/// <summary>
	/// Orders the classes from Training 0 to Gold 4. Init uses this order to compare the classes,
	/// and the badge sprite arrays are indexed by it. Unknown classes log and share Training's 0.
	/// </summary>
	private uint GetRankIndex(ArenaRankBadgeComponent.eClass _class)
	{
		switch (_class)
		{
			case ArenaRankBadgeComponent.eClass.Class_Rookie:
				return 1;
			case ArenaRankBadgeComponent.eClass.Class_Bronze:
				return 2;
			case ArenaRankBadgeComponent.eClass.Class_Silver:
				return 3;
			case ArenaRankBadgeComponent.eClass.Class_Gold:
				return 4;
			case ArenaRankBadgeComponent.eClass.Class_Training:
				return 0;
			default:
				Debug.Log("GetRankIndex Unknown Class : " + _class);
				return 0;
		}
	}

	#region Touch

	public void OnTapScreen()
	{
		// Taps are ignored until a coroutine activates the tap object.
		if (m_TapScreenObj.activeSelf)
		{
			Dismiss();
		}
	}

	#endregion
}
