/*
 * Drives one team's status panel. Two sliders show HP: a gauge and a mask gauge behind it, each
 * eased toward a target in Update. Condition icons are keyed by effect index, and ability icons
 * are merged so that abilities sharing a group share one icon. Removal either destroys an icon at
 * once or plays a remove animation, keeping the icon in a list meanwhile so that SetSpeed can
 * reach it. InitHpGauge must run before the gauges are drawn, because it sets the max HP and the
 * minimum width they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using static MasterAbility;

public class BattleTeamStatus : MonoBehaviour
{
	// アイコンデータ保存用クラス
	public class ConditionIconData
	{
		/// <summary>
		/// Pairs a spawned condition icon with the EffectData that created it, so HasEffect can
		/// check its group.
		/// </summary>
		public ConditionIconData(ConditionIconItem _iconObj, EffectData _data)
		{
			icon = _iconObj;
			effectData = _data;
		}

		public ConditionIconItem icon { get; private set; }

		public EffectData effectData { get; private set; }

		public void SetSpeed(float speedRate)
		{
			icon.SetSpeed(speedRate);
		}

		/// <summary>
		/// Once the remove animation finishes, runs the callback and then destroys the icon. If
		/// there is no icon, nothing happens and the callback never runs.
		/// </summary>
		public void SetIconRemoveEffect(Action _iconDestroyCallback)
		{
			if (icon != null)
			{
				icon.StartRemoveAnimation(
					() =>
					{
						if (_iconDestroyCallback != null)
						{
							_iconDestroyCallback();
						}

						IconDestroy();
					});
			}
		}

		public void IconDestroy()
		{
			if (icon != null)
			{
				Destroy(icon.gameObject);
			}
		}
	}

	public class TeamAbilityData
	{
		public TeamAbilityData(ulong userId, uint abilityId)
		{
			UserId = userId;
			AbilityId = abilityId;
		}

		public ulong UserId { get; private set; }

		public uint AbilityId { get; private set; }
	}
	/// <summary>
	/// アビリティによる効果を集める
	/// 同じ系統のアビリティで効果があるので、複数個の効果が合算される
	/// </summary>
	private class AbilityEffect
	{
		/// <summary>
		/// One shared icon per ability group. Each contributing user is stored under SetUserId, and
		/// their levels are summed.
		/// </summary>
		public AbilityEffect(uint groupId, ConditionIconItem iconObj)
		{
			GroupId = groupId;
			m_Icon = iconObj;
		}

		public uint GroupId { get; private set; }

		private uint m_AbilityLevel = 0;

		private class AbilityData
		{
			public AbilityData(EffectData effectData, MasterAbilityData master)
			{
				EffectData = effectData;
				Master = master;
			}

			public EffectData EffectData { get; private set; }
			public MasterAbilityData Master { get; private set; }
		}

		/// <summary>
		/// Keyed by SetUserId, so one user adds to a group only once; a second LevelUp from the
		/// same user makes Dictionary.Add throw.
		/// </summary>
		private Dictionary<ulong, AbilityData> m_EffectDataList = new Dictionary<ulong, AbilityData>();

		/// <summary>
		/// 使用中アビリティデータ
		/// </summary>
		private MasterAbilityData m_CurrentAbility = null;

		private ConditionIconItem m_Icon = null;

		public MasterAbilityData Ability { get { return m_CurrentAbility; } }

		/// <summary>
		/// The first contribution takes the master data as it is. Later ones add their level and
		/// ask TorokkoUtil for the leveled ability. Example: levels 1 and then 2 give
		/// m_AbilityLevel 3.
		/// </summary>
		public void LevelUp(EffectData effectData, MasterAbilityData master)
		{
			if (m_CurrentAbility == null)
			{
				m_CurrentAbility = master;
				m_AbilityLevel = master.level;
			}
			else
			{
				m_AbilityLevel += master.level;
				m_CurrentAbility = TorokkoUtil.GetLevelUpAbility(m_CurrentAbility, master.level);
			}

			m_EffectDataList.Add(effectData.SetUserId, new AbilityData(effectData, master));

			this.UpdateIcon();
		}

		public void LevelDown(EffectData effectData)
		{
			// The indexer throws if this user never leveled up this group.
			var data = m_EffectDataList[effectData.SetUserId];

			m_AbilityLevel -= data.Master.level;

			m_EffectDataList.Remove(effectData.SetUserId);

			m_CurrentAbility = TorokkoUtil.GetLevelDownAbility(m_CurrentAbility, data.Master.level);

			this.UpdateIcon();
		}

		private void UpdateIcon()
		{
			// アイコンセット
			m_Icon.IconUpdate(m_CurrentAbility.iconName);
		}

		public bool ContainsUser(ulong setUserId)
		{
			return m_EffectDataList.ContainsKey(setUserId);
		}

		/// <summary>
		/// True once every contributing user has been removed.
		/// </summary>
		public bool IsDisable()
		{
			return m_EffectDataList.Count <= 0;
		}

		public void SetSpeed(float speedRate)
		{
			m_Icon.SetSpeed(speedRate);
		}

		public void SetIconRemoveEffect(Action _iconDestroyCallback)
		{
			m_Icon.StartRemoveAnimation(
				() =>
				{
					if (_iconDestroyCallback != null)
					{
						_iconDestroyCallback();
					}

					IconDestroy();
				});
		}

		public void IconDestroy()
		{
			if (m_Icon != null)
			{
				Destroy(m_Icon.gameObject);
			}
		}
	}

	// HPゲージの設定値
	private struct HpGageSettings
	{
		public int targetHp;
		public int startHp;
		public int maxHp;
		public float currentTime;
		public float animationDuration;
		public bool isAnimation;

		public HpGageSettings(int max, float duration)
		{
			targetHp = 0;
			startHp = 0;
			maxHp = max;
			currentTime = 0;
			animationDuration = duration;
			isAnimation = false;
		}

		/// <summary>
		/// With t = currentTime / animationDuration, the weight is 1 − (t − 1)², an ease-out curve
		/// from 0 to 1. Example: duration 1.2, time 0.6, start 100, target 40 gives t 0.5, weight
		/// 0.75, and 0.75·40 + 0.25·100 = 55, truncated to int.
		/// </summary>
		public int CulculateHp()
		{
			float value = this.currentTime / animationDuration - 1;
			value = -(value * value) + 1;
			return (int)(value * this.targetHp + (1 - value) * this.startHp);
		}
	}

	/// <summary>
	/// Minimum visible widths, divided by the gauge root's width in InitHpGauge. Example: a width
	/// of 300 gives 6/300 = 0.02 for the player's team.
	/// </summary>
	private const float CONST_OTHER_HP_GAUGE_MIN_POINT = 3f;
	private const float CONST_MY_HP_GAUGE_MIN_POINT = 6f;
	private const float CONST_HP_GAGE_SEC = 1.2f;

	[SerializeField]
	private Transform m_RootIcons;

	[SerializeField]
	private RectTransform m_HpGageRoot;
	[SerializeField]
	private Slider m_HpMask;
	[SerializeField]
	private Image m_HpMaskImage;
	[SerializeField]
	private Slider m_HpGage;
	[SerializeField]
	private Image m_HpGageImage;

	[SerializeField]
	private CanvasGroup m_CanvasGroup;

	[SerializeField]
	private ConditionIconItem m_ConditionIconObject;

	[SerializeField]
	private float m_MaxHPWidth;
	private float m_MinWidthAmount;

	public readonly Color GreenColor = new Color32(172, 221, 88, 255);
	public readonly Color YellowColor = new Color32(239, 219, 120, 255);
	public readonly Color RedColor = new Color32(229, 76, 039, 255);

	public readonly Color GreenMaskColor = new Color32(131, 135, 57, 255);
	public readonly Color YellowMaskColor = new Color32(195, 160, 88, 255);
	public readonly Color RedMaskColor = new Color32(120, 0, 20, 255);

	private List<AbilityEffect> m_AbilityList = new List<AbilityEffect>();
	private Dictionary<uint, ConditionIconData> mIconList = new Dictionary<uint, ConditionIconData>();
	private List<AbilityEffect> m_RemoveAnimAbilityList = new List<AbilityEffect>();
	private List<ConditionIconData> m_RemoveAnimIconList = new List<ConditionIconData>();

	private HpGageSettings m_HpGageSettings;
	private HpGageSettings m_HpMaskGageSettings;

	private int mHp;
	private int mMaxHp;

	public int Hp { get { return mHp; } }
	public int MaxHp { get { return mMaxHp; } }

	/// <summary>
	/// The two gauges animate on their own flags, and each recolors on every frame in which it
	/// moves.
	/// </summary>
	void Update()
	{
		if (m_HpGageSettings.isAnimation)
		{
			UpdateHpAnimation(m_HpGage, ref m_HpGageSettings);
			SetHpGageColor();
		}

		if (m_HpMaskGageSettings.isAnimation)
		{
			UpdateHpAnimation(m_HpMask, ref m_HpMaskGageSettings);
			SetHpMaskGageColor();
		}
	}

	void UpdateHpAnimation(Slider target, ref HpGageSettings settings)
	{
		// Time is scaled by BattleManager's MasterPlaySpeed, so the gauges speed up and slow down
		// with the battle.
		settings.currentTime += TimeManager.deltaTime * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
		// The end is tested against CONST_HP_GAGE_SEC; InitHpGauge sets animationDuration to the
		// same value, so the curve reaches 1 here. At the end the exact target is set.
		if (settings.currentTime >= CONST_HP_GAGE_SEC)
		{
			SetHpGage(target, settings.targetHp);
			settings.currentTime = 0f;
			settings.isAnimation = false;
		}
		else
		{
			SetHpGage(target, settings.CulculateHp());
		}
	}

	void SetHpGage(Slider target, int hp)
	{
		float value = (float)hp / this.MaxHp;
		// A nonzero HP is never drawn thinner than the minimum width, while 0 HP draws empty.
		// Example: max 1000 and HP 5 give 0.005, which is raised to 0.02.
		if (hp > 0 && value < m_MinWidthAmount)
		{
			value = m_MinWidthAmount;
		}

		target.normalizedValue = value;
	}

	/// <summary>
	/// Only icons still playing their remove animation are affected.
	/// </summary>
	public void SetSpeed(float speedRate)
	{
		for (int i = 0; i < m_RemoveAnimAbilityList.Count; ++i)
		{
			m_RemoveAnimAbilityList[i].SetSpeed(speedRate);
		}

		for (int i = 0; i < m_RemoveAnimIconList.Count; ++i)
		{
			m_RemoveAnimIconList[i].SetSpeed(speedRate);
		}
	}
	
	public void AddIcon(EffectData effectData, string iconName)
	{
		// An empty or null name adds no icon. A repeated EffectIndex makes Dictionary.Add throw.
		if (!string.IsNullOrEmpty(iconName))
		{
			// アイコンの生成
			ConditionIconItem obj = Instantiate(m_ConditionIconObject);
			obj.Initialize(iconName);
			obj.gameObject.SetActive(true);
			obj.transform.SetParent(m_RootIcons, false);

			// リストに追加
			ConditionIconData data = new ConditionIconData(obj, effectData);
			mIconList.Add(effectData.EffectIndex, data);
		}
	}
	
	public void RemoveIcon(EffectData effectData, bool isBadgeForce)
	{
		ConditionIconData icon;
		if (mIconList.TryGetValue(effectData.EffectIndex, out icon))
		{
			// With isBadgeForce, the icon stays in m_RemoveAnimIconList until its animation
			// callback removes it, so SetSpeed can still change its speed.
			if (isBadgeForce)
			{
				var iconData = mIconList[effectData.EffectIndex];
				m_RemoveAnimIconList.Add(iconData);
				icon.SetIconRemoveEffect(() => m_RemoveAnimIconList.Remove(iconData));
			}
			else
			{
				icon.IconDestroy();
			}

			// Dropped from mIconList at once in both cases, so HasEffect stops reporting it
			// immediately.
			mIconList.Remove(effectData.EffectIndex);
		}
	}

	public void RemoveAllIcons()
	{
		// Copied first, so that the dictionary is not read while icons are destroyed. Icons
		// already playing a remove animation are in neither collection and are left alone.
		var icons = mIconList.Values.ToList();
		// アイコンの削除
		for (int i = 0, max = icons.Count; i < max; ++i)
		{
			icons[i].IconDestroy();
		}
		mIconList.Clear();

		// アビリティアイコンの削除
		for (int i = 0, max = m_AbilityList.Count; i < max; ++i)
		{
			m_AbilityList[i].IconDestroy();
		}
		m_AbilityList.Clear();
	}

	// 指定したエフェクトグループに属するアイコンが付いていればtrueを返す
	public bool HasEffect(EffectGroupID id)
	{
		foreach (var icon in mIconList.Values)
		{
			if (icon.effectData.EffectGroupId == id)
				return true;
		}
		return false;
	}

	public void AddAbility(EffectData effectData, MasterAbilityData mstData)
	{
		// 効果のまとめ上げ
		// 同じ系統のアビリティは効果を合算する
		AbilityEffect effect = this.FindAbilityByMasterData(mstData);
		// A found entry is reused only if its GroupId is nonzero, so each ungrouped ability (group
		// 0) gets its own AbilityEffect and icon.
		if (effect == null || effect.GroupId == 0)
		{
			ConditionIconItem obj = Instantiate(m_ConditionIconObject);
			obj.gameObject.SetActive(true);
			obj.transform.SetParent(m_RootIcons, false);

			effect = new AbilityEffect(mstData.groupId, obj);

			m_AbilityList.Add(effect);
		}

		effect.LevelUp(effectData, mstData);
	}

	/// <summary>
	/// アビリティ削除.
	/// </summary>
	/// <param name="effectData">　アビリティに影響している EffectData.</param>
	/// <param name="mstData">　アビリティマスタ.</param>
	public void RemoveAbility(EffectData effectData, MasterAbilityData mstData, bool isBadgeForce)
	{
		// 削除
		AbilityEffect effect = mstData.groupId > 0
			? this.FindAbilityByMasterData(mstData)
			: m_AbilityList.Find(a => a.Ability.abilityId == mstData.abilityId && a.ContainsUser(effectData.SetUserId));
		// Grouped abilities are looked up by group. Ungrouped ones may share an abilityId across
		// several entries, so the entry that holds this user is chosen.
		if (effect == null)
		{
			return;
		}

		effect.LevelDown(effectData);

		// 効果なし
		if (effect.IsDisable())
		{
			// The entry leaves m_AbilityList once no user contributes, so later AddAbility calls
			// create a fresh icon.
			m_AbilityList.Remove(effect);

			if (isBadgeForce)
			{
				m_RemoveAnimAbilityList.Add(effect);
				effect.SetIconRemoveEffect(() => m_RemoveAnimAbilityList.Remove(effect));
			}
			else
			{
				effect.IconDestroy();
			}
		}
	}

	/// <summary>
	/// Returns the first match: by GroupId when the master has a group, otherwise by abilityId.
	/// </summary>
	private AbilityEffect FindAbilityByMasterData(MasterAbilityData mstData)
	{
		for (int i = 0; i < m_AbilityList.Count; ++i)
		{
			AbilityEffect ability = m_AbilityList[i];
			if (mstData.groupId > 0)
			{
				if (ability.GroupId == mstData.groupId)
				{
					return ability;
				}
			}
			else
			{
				if (ability.Ability.abilityId == mstData.abilityId)
				{
					return ability;
				}
			}
		}
		return null;
	}

	public void InitHpGauge(int hp, int maxHp, bool isMyTeam, bool isSynchronism = false)
	{
		// Read before mHp is overwritten, and taken from the mid-animation value if one is
		// running, so a new animation starts from what is on screen.
		int currentHp = m_HpGageSettings.isAnimation ? m_HpGageSettings.CulculateHp() : this.mHp;

		this.mHp = hp;
		this.mMaxHp = maxHp;

		m_HpGageSettings.maxHp = this.mMaxHp;
		m_HpGageSettings.animationDuration = CONST_HP_GAGE_SEC;

		m_HpMaskGageSettings.maxHp = this.mMaxHp;
		m_HpMaskGageSettings.animationDuration = CONST_HP_GAGE_SEC;

		if (isMyTeam)
		{
			// The gauge root's current width turns the pixel minimum into a normalized slider
			// value.
			m_MinWidthAmount = CONST_MY_HP_GAUGE_MIN_POINT / m_HpGageRoot.rect.width;
		}
		else
		{
			m_MinWidthAmount = CONST_OTHER_HP_GAUGE_MIN_POINT / m_HpGageRoot.rect.width;
		}

		if (isSynchronism)
		{
			// An animation already running is restarted from the current value without touching
			// its flag. The mask gauge also starts from the main gauge's value.
			if (m_HpGageSettings.isAnimation)
			{
				m_HpGageSettings.startHp = currentHp;
				m_HpGageSettings.currentTime = 0f;
				m_HpGageSettings.targetHp = this.mHp;
			}
			else
			{
				ReserveHpAnimation(currentHp, this.mHp, ref m_HpGageSettings);
			}

			if (m_HpMaskGageSettings.isAnimation)
			{
				m_HpMaskGageSettings.startHp = currentHp;
				m_HpMaskGageSettings.currentTime = 0f;
				m_HpMaskGageSettings.targetHp = this.mHp;
			}
			else
			{
				ReserveHpAnimation(currentHp, this.mHp, ref m_HpMaskGageSettings);
			}
		}
		else
		{
			// Without isSynchronism, both gauges jump straight to the new HP and any running
			// animation is cancelled.
			m_HpGageSettings.isAnimation = false;
			m_HpMaskGageSettings.isAnimation = false;
			SetHpGage(m_HpGage, this.mHp);
			SetHpGage(m_HpMask, this.mHp);
			SetHpGageColor();
			SetHpMaskGageColor();
		}
	}

	void ReserveHpAnimation(int currentHp, int targetHp, ref HpGageSettings settings)
	{
		settings.startHp = currentHp;
		settings.currentTime = 0f;
		settings.targetHp = targetHp;
		settings.isAnimation = true;
	}

	void SetHpGageColor()
	{
		float value = m_HpGage.normalizedValue;
		// Uses the displayed value after the minimum-width clamp. Above 0.5 is green, above 0.25
		// is yellow, and the rest, including exactly 0.25, is red.
		if (value > 0.5f)
		{
			m_HpGageImage.color = GreenColor;
		}
		else if (value > 0.25f)
		{
			m_HpGageImage.color = YellowColor;
		}
		else
		{
			m_HpGageImage.color = RedColor;
		}
	}

	void SetHpMaskGageColor()
	{
		float value = m_HpMask.normalizedValue;
		if (value > 0.5f)
		{
			m_HpMaskImage.color = GreenMaskColor;
		}
		else if (value > 0.25f)
		{
			m_HpMaskImage.color = YellowMaskColor;
		}
		else
		{
			m_HpMaskImage.color = RedMaskColor;
		}
	}

	public void SetStatusDisplay(bool isShow)
	{
		// Panels without a CanvasGroup ignore the call.
		if (m_CanvasGroup == null)
		{
			return;
		}

		m_CanvasGroup.alpha = isShow ? 1 : 0;
	}
}
