/*
 * Counts a five-digit point display from a start value to an end value one step at a time, rolling
 * each changed digit like an odometer, then lets a tap dismiss the popup. Init writes the start
 * digits into m_NumberList. OnPostShow starts the stepping coroutine, and OnPostClose stops it if
 * it is still running. Each NumberDegit holds two Texts, one in view and one waiting to slide in,
 * and swaps their roles after every roll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BCSRankResultPopup : BasePopupView
{
	/// <summary>
	/// m_TextList[0] is the text in view and m_TextList[1] is the one that slides in; Init must run
	/// first, since the other methods index that list.
	/// </summary>
	[System.Serializable]
	private class NumberDegit
	{
		public Text m_BeforeText;
		public Text m_AfterText;

		private int m_BeforePoint;
		private int m_AfterPoint;

		private List<Text> m_TextList = new List<Text>();

		public void Init(int point)
		{
			this.m_TextList.Add(this.m_BeforeText);
			this.m_TextList.Add(this.m_AfterText);

			this.m_TextList[0].text = point.ToString();
			this.m_TextList[1].text = point.ToString();
		}

		public void SetPoint(int beforePoint, int afterPoint)
		{
			this.m_BeforePoint = beforePoint;
			this.m_AfterPoint = afterPoint;

			this.m_TextList[0].text = beforePoint.ToString();
			this.m_TextList[1].text = afterPoint.ToString();
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <returns>移動中1、完了時0</returns>
		public int Update(float deltaTime)
		{
			// Unchanged digits finish at once, so only changed slots keep the wait loop going.
			if (this.m_BeforePoint == this.m_AfterPoint)
			{
				return 0;
			}

			// 下まで行っていれば完了
			if (this.m_TextList[1].rectTransform.anchoredPosition.y < -4.0f)
			{
				return 0;
			}

			float moveY = Time.deltaTime * -200.0f;

			Vector2 v = this.m_TextList[0].rectTransform.anchoredPosition;
			v.y += moveY;
			this.m_TextList[0].rectTransform.anchoredPosition = v;

			v = this.m_TextList[1].rectTransform.anchoredPosition;
			v.y += moveY;
			this.m_TextList[1].rectTransform.anchoredPosition = v;

			return 1;
		}

		public void After()
		{
			// The text that arrived becomes index 0; for unchanged digits both texts hold the same
			// value, so the swap shows nothing.
			Text swap = this.m_TextList[0];
			this.m_TextList.RemoveAt(0);
			this.m_TextList.Add(swap);

			this.m_TextList[0].transform.SetPosY(-4.0f);
			this.m_TextList[1].transform.SetPosY(48.0f);
		}
	}

	private bool m_IsTapEnable = false;

	[SerializeField] private Text m_TitleText;
	[SerializeField] private GameObject m_TapScreen;

	private int m_BattlePoint;
	private int m_EndBattlePoint;

	private int m_Point = 0;
	private int m_EndPoint = 0;

	private Coroutine m_Coroutine;

	[SerializeField] private List<NumberDegit> m_NumberList;

	public void Init(int beforePoint, int afterPoint)
	{
		this.m_Point = beforePoint;
		this.m_EndPoint = afterPoint;

		// なんて省エネロジック
		int val = this.m_Point;
		// placeValue runs from 10000 down to 1, so five entries are read; 1234 fills the digits 0,
		// 1, 2, 3, 4.
		int placeValue = 10000;
		int index = 0;
		do
		{
			int digit = val / placeValue;
			val -= digit * placeValue;
			placeValue /= 10;

			// 初期値をセット
			NumberDegit set = this.m_NumberList[index];
			set.Init(digit);
			index++;
		}
		while (placeValue >= 1);

		// タップ不可にしておく
		this.m_TapScreen.SetActive(false);
	}

	public override void OnPostShow()
	{
		this.m_Coroutine = StartCoroutine(this.StartAnimationCoroutine());
	}

	/// <summary>
	/// 開始のアニメーションを行う
	/// </summary>
	/// <returns>The start animation coroutine.</returns>
	private IEnumerator StartAnimationCoroutine()
	{
		// ちょっと開けてから初期化開始
		yield return new WaitForSeconds(0.8f);

		WaitForSeconds interval = new WaitForSeconds(0.2f);
		// Each pass moves the point by one, so a gap of N takes N passes; going from 1299 to 1300
		// rolls three slots, from 2,9,9 to 3,0,0.
		while (this.m_Point != this.m_EndPoint)
		{
			int beforePoint = this.m_Point;
			int afterPoint = this.m_Point;
			if (beforePoint < this.m_EndPoint)
			{
				afterPoint = afterPoint + 1;
			}
			else if (this.m_EndPoint < beforePoint)
			{
				afterPoint = afterPoint - 1;
			}

			SoundManager.PlaySE(SoundConst.HunterLvGaugeUp, 3.5f, false, 0.4f);

			// なんて省エネロジック
			int placeValue = 10000;
			int index = 0;
			int bf = beforePoint;
			int af = afterPoint;
			do
			{
				int beforeDigit = bf / placeValue;
				bf -= beforeDigit * placeValue;

				int afterDigit = af / placeValue;
				af -= afterDigit * placeValue;
				placeValue /= 10;

				// 変化数字をセット
				NumberDegit set = this.m_NumberList[index];
				set.SetPoint(beforeDigit, afterDigit);
				index++;
			}
			while (placeValue >= 1);

			// 次のタイミングまで待つ
			yield return interval;

			// 更新が無くなるまでチカチカさせる
			int sum = 0;
			// The loop yields at least one frame and ends only when every slot's Update returns 0.
			do
			{
				sum = 0;
				foreach (var numberDegit in this.m_NumberList)
				{
					sum += numberDegit.Update(Time.deltaTime);
				}

				yield return null;

			}
			while (sum > 0);

			// 変化をしなおす
			foreach (var numberDegit in this.m_NumberList)
			{
				numberDegit.After();
			}

			this.m_Point = afterPoint;
		}

		yield return new WaitForSeconds(0.4f);
		// Clearing the handle leaves OnPostClose nothing to stop.
		this.m_Coroutine = null;

		// 閉じられるように
		this.m_TapScreen.SetActive(true);
		this.m_IsTapEnable = true;
	}

	public void OnTapScreen()
	{
		if (this.m_IsTapEnable == false)
		{
			return;
		}

		Dismiss();
	}

	public override void OnPostClose()
	{
		base.OnPostClose();

		if (this.m_Coroutine != null)
		{
			StopCoroutine(this.m_Coroutine);
			this.m_Coroutine = null;
		}
	}
}
