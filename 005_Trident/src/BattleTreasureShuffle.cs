/*
 * Plays a short shuffle before the main treasure appears, using one normal and one rare display
 * treasure. Once both have loaded, each cycle shows a treasure at double model scale, shrinks it,
 * expands it to model scale, waits 0.3 seconds and hides it. The first eight picks are random with
 * a one-in-three chance of rare, the ninth shows the main treasure, and then the finish callback
 * runs. UpdateData advances the cycle and must be called each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleTreasureShuffle : MonoBehaviour
{
	public enum eState : byte
	{
		None,
		Init,
		AllLoadFinished,	// 全部読み込んだ
		SetTreasure,				// 宝石設定
		Shrinking,				// 縮小中
		Expansion,				// 徐々大きく
		Wait,				// 次の宝石が出るまで待機
		End,				// 終了
	}

	private List<BattleTreasure> m_TreasureList;
	private BattleTreasure m_NormalTreasure;
	private BattleTreasure m_RareTreasure;
	private BattleTreasure m_ShuffleTreasure;

	private int m_TreasureLoadFinishCount;
	private Action m_OnFinished;

	private eState m_State;
	/// <summary>
	/// Recorded on each change but not otherwise read here.
	/// </summary>
	private eState m_PrevState;

	private BattleTreasure m_MainTreasure;
	private float m_WaitTime;

	private int m_LoopCnt;

	/// <summary>
	/// Reuses display treasures made by an earlier Init and goes straight to AllLoadFinished;
	/// otherwise it creates the missing ones, and OnTreasureLoadFinished moves on once both have
	/// loaded.
	/// </summary>
	public void Init(BattleTreasure prefabTreasure, Action onFinished, BattleTreasure mainTreasure)
	{
		m_State = eState.Init;
		m_OnFinished = onFinished;
		m_MainTreasure = mainTreasure;
		if (m_NormalTreasure != null && m_RareTreasure != null)
		{
			ChangeState(eState.AllLoadFinished);
		}
		if (m_NormalTreasure == null)
		{
			m_NormalTreasure = GameObject.Instantiate(prefabTreasure);
			m_NormalTreasure.SetInitData(false, SingletonMonoBehaviour<BattleManager>.Instance.treasureTeam.TeamId, (obj)=> OnTreasureLoadFinished(m_NormalTreasure));
			m_NormalTreasure.InitObject();
		}
		if(m_RareTreasure == null)
		{
			m_RareTreasure = GameObject.Instantiate(prefabTreasure);
			m_RareTreasure.SetInitData(true, SingletonMonoBehaviour<BattleManager>.Instance.treasureTeam.TeamId, (obj) => OnTreasureLoadFinished(m_RareTreasure));
			m_RareTreasure.InitObject();
		}
	}

	public void Clear()
	{
		if (m_NormalTreasure != null)
		{
			m_NormalTreasure.Remove();
			GameObject.DestroyImmediate(m_NormalTreasure.gameObject);
		}
		if (m_RareTreasure != null)
		{
			m_RareTreasure.Remove();
			GameObject.DestroyImmediate(m_RareTreasure.gameObject);
		}
		// Returns to Init, which UpdateData ignores until the load-finished path runs again.
		m_State = eState.Init;
	}

	public void UpdateData()
	{
		switch (m_State)
		{
			case eState.AllLoadFinished:
				ChangeState(eState.SetTreasure);
				break;
			case eState.SetTreasure:
				ChangeState(eState.Shrinking);
				break;
			case eState.Shrinking:
				UpdateShrinking();
				break;
			case eState.Expansion:
				UpdateExpansion();
				break;
			case eState.Wait:
				UpdateWait();
				break;
		}
	}

	readonly float ScaleMinRate = 0.85f;
	readonly float ScaleMaxRate = 1.2f;

	readonly float MAX_SHRINK = 0.8f;
	readonly float MAX_EXPANSION = 1f;
	readonly float MAX_SCALE = 2f;

	void UpdateShrinking()
	{
		float scaleRate = ScaleMinRate;
		float scale = m_ShuffleTreasure.CachedTransform.GetScale().x * scaleRate;
		// A normal treasure starts at 1.2 and falls by 0.85 each update: 1.02, 0.867, 0.737,
		// 0.626, 0.532, 0.452; the sixth passes 0.48 and is clamped to it.
		if (scale <= (MAX_SHRINK * GetMaxScale(m_ShuffleTreasure.IsRare)))
		{
			m_ShuffleTreasure.SetScale(MAX_SHRINK * GetMaxScale(m_ShuffleTreasure.IsRare));
			ChangeState(eState.Expansion);
		}
		else
		{
			m_ShuffleTreasure.SetScale(scale);
		}
	}

	void UpdateExpansion()
	{
		float scaleRate = ScaleMaxRate;
		float scale = m_ShuffleTreasure.CachedTransform.GetScale().x * scaleRate;
		// From 0.48, steps of 1.2 give 0.576 and then 0.691, which passes 0.6 and is clamped to
		// it.
		if (scale >= (MAX_EXPANSION * GetMaxScale(m_ShuffleTreasure.IsRare)))
		{
			m_ShuffleTreasure.SetScale(MAX_EXPANSION * GetMaxScale(m_ShuffleTreasure.IsRare));
			ChangeState(eState.Wait);
		}
		else
		{
			m_ShuffleTreasure.SetScale(scale);
		}
	}

	void UpdateWait()
	{
		m_WaitTime += SingletonMonoBehaviour<BattleManager>.Instance.deltaTime;
		if (m_WaitTime > 0.3f)
		{
			m_LoopCnt++;
			m_ShuffleTreasure.Show(false);
			m_WaitTime = 0f;

			// Picks happen at loop counts 0 to 8, nine in all; the count reaches 9 after the main
			// treasure's wait, and the state becomes End.
			if (m_LoopCnt <= 8)
			{
				ChangeState(eState.SetTreasure);
			}
			else
			{
				ChangeState(eState.End);
			}
		}
	}

	void ChangeState(eState state)
	{
		m_PrevState = m_State;
		m_State = state;
		// Only these three states have entry actions; the other states are handled each frame in
		// UpdateData.
		switch (m_State)
		{
			case eState.AllLoadFinished:
				OnLoadFinished();
				break;
			case eState.SetTreasure:
				OnSetTreasure();
				break;
			case eState.End:
				m_OnFinished();
				break;
		}
	}

	void OnLoadFinished()
	{
		m_LoopCnt = 0;
	}

	void OnSetTreasure()
	{
		m_NormalTreasure.SetScale(MAX_SCALE * GetMaxScale(false));
		m_RareTreasure.SetScale(MAX_SCALE * GetMaxScale(true));
		m_WaitTime = 0f;
		// Range(0, 3) returns 0, 1 or 2, so a random pick is rare one time in three.
		var value = UnityEngine.Random.Range(0, 3);
		if (m_LoopCnt == 8)
		{
			m_MainTreasure.SetScale(MAX_SCALE * GetMaxScale(m_MainTreasure.IsRare));
			m_ShuffleTreasure = m_MainTreasure;
		}
		else if (value == 0)	// レア抽選
		{
			m_ShuffleTreasure = m_RareTreasure;
			m_NormalTreasure.Show(false);
		}
		else
		{
			m_ShuffleTreasure = m_NormalTreasure;
			m_RareTreasure.Show(false);
		}
		m_ShuffleTreasure.Show(true);
	}

	void OnTreasureLoadFinished(BattleTreasure treasure)
	{
		treasure.Show(false);
		m_TreasureLoadFinishCount++;
		// Both display treasures must report before the shuffle starts; one of them hides itself
		// and waits.
		if (m_TreasureLoadFinishCount >= 2)
		{
			ChangeState(eState.AllLoadFinished);
		}
	}

	/// <summary>
	/// Returns the model scale the treasure uses, which the shrink and expand limits are scaled
	/// from.
	/// </summary>
	float GetMaxScale(bool isRare)
	{
		float scale = 0f;
		if (isRare)
		{
			scale = BattleTreasure.FAIRY_LANTHANUM_MODEL_SCALE;
		}
		else
		{
			scale = BattleTreasure.NORMAL_TREASURE_MODEL_SCALE;
		}
		return scale;
	}
}
