/*
 * Shows per-battle win/lose stamps for a battle campaign, stamps this battle's result, and opens a
 * class-up popup if the class changed, before a tap may close it. Init hides everything and starts
 * a coroutine chain. BeforeDisplay waits, then SetResult lays out earlier results and reparents
 * the current-result markers. SetNowResult then reveals this battle's result and either waits or
 * hands off to SetClassUp. isTapOK stays false until that chain ends, so OnTapScreen ignores
 * earlier taps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// BattleCampaignの挑戦数結果ポップアップ
/// </summary>
public class BCRecordPopup : BasePopupView
{
	/// <summary>
	/// 勝利時結果用イメージ名
	/// </summary>
	private const string CONST_WIN_IMAGE = "icon_BC_win";

	/// <summary>
	/// 敗北時結果用イメージ名
	/// </summary>
	private const string CONST_LOSE_IMAGE = "icon_BC_lose";

	/// <summary>
	/// 種別イメージ名
	/// </summary>
	private const string CONST_CLASS_IMAGE = "class{0}_ef";

	/// <summary>
	/// 種別アニメーション（生成時に数値が入る）
	/// </summary>
	private const string CONST_CLASS_EFFECT = "class{0}_ef_grow";

	/// <summary>
	/// 種別エフェクト時に待つ時間
	/// </summary>
	private const float CONST_EFFECT_WAIT_TIME = 2.0f;

	/// <summary>
	/// スタンプ数
	/// </summary>
	private const int STAMP_COUNT = 7;

	[SerializeField] private Image m_LineImage;
	[SerializeField] private GameObject m_ClassUpText;
	[SerializeField] private GameObject m_TapScreenObj;
	[SerializeField] private GameObject m_NowResultWinObj;
	[SerializeField] private GameObject m_NowResultLoseObj;

	[SerializeField] private UnityUI.AlphaSplitImage[] m_ResultImageList;

	private BattleCampaignPointData m_BattleCampaignData;

	private bool isTapOK;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(BattleCampaignPointData data)
	{
		// Everything is hidden first so the coroutine chain can reveal each part in turn.
		this.isTapOK = false;
		this.m_TapScreenObj.SetActive(false);
		this.m_ClassUpText.SetActive(false);

		this.m_BattleCampaignData = data;
		foreach(UnityUI.AlphaSplitImage image in this.m_ResultImageList)
		{
			image.gameObject.SetActive(false);
		}
		this.m_NowResultWinObj.SetActive(false);
		this.m_NowResultLoseObj.SetActive(false);

		StartCoroutine(this.BeforeDisplay());
	}

	/// <summary>
	/// 演出前時間
	/// </summary>
	private IEnumerator BeforeDisplay()
	{
		// 初回の待ち
		yield return new WaitForSeconds(0.5f);

		// 結果開示
		yield return StartCoroutine(this.SetResult());
	}

	/// <summary>
	/// 結果開示
	/// </summary>
	private IEnumerator SetResult()
	{
		int count = 0;
		// Slots fill from the list's end: with 7 images and battleCount 3, images 0-3 are skipped,
		// image 4 holds this battle, and images 5 and 6 show bits 1U<<1 and 1U<<2.
		int skipCount = STAMP_COUNT - (int)this.m_BattleCampaignData.battleCount;
		foreach (UnityUI.AlphaSplitImage uiImage in this.m_ResultImageList)
		{
			// スキップ件数がある場合はスキップ
			if (skipCount > 0)
			{
				skipCount--;
				continue;
			}

			// 最初だけ今回のゲームの表示用に移動
			if (count == 0)
			{
				// This battle (bit 0) is drawn by the win/lose markers moved under the first used
				// slot's parent, not by a stamp image.
				this.m_NowResultWinObj.transform.SetParent(uiImage.transform.parent, false);
				this.m_NowResultLoseObj.transform.SetParent(uiImage.transform.parent, false);
			}
			// 挑戦回数以内であればマスを見せる
			else if (count < this.m_BattleCampaignData.battleCount)
			{
				// Images at count battleCount or more stay hidden.
				uiImage.SetSprite((Util.IsBit(this.m_BattleCampaignData.battleWinBit, (1U << count)) ?
					CONST_WIN_IMAGE : CONST_LOSE_IMAGE), false);
				uiImage.ShowingImage.SetNativeSize();
				uiImage.gameObject.SetActive(true);
			}

			count++;
		}

		// 今回のゲームの結果を変化させる
		yield return StartCoroutine(this.SetNowResult(count));

		// 終了
		yield break;
	}

	/// <summary>
	/// 今回のゲームの結果を変化させる
	/// </summary>
	private IEnumerator SetNowResult(int index)
	{
		// 待ち
		yield return new WaitForSeconds(1.0f);

		// 勝利判定
		bool isWin = Util.IsBit(this.m_BattleCampaignData.battleWinBit, 1U);
		// The class-up text and the SetClassUp branch below use the same beforeClass/afterClass
		// test.
		this.m_ClassUpText.SetActive(!(this.m_BattleCampaignData.afterClass == this.m_BattleCampaignData.beforeClass));
		this.m_NowResultWinObj.SetActive(isWin);
		this.m_NowResultLoseObj.SetActive(!isWin);

		SoundManager.PlaySE(SoundConst.GuildBingoStamp, 1.0f, false, 0.0f);

		if (this.m_BattleCampaignData.afterClass != this.m_BattleCampaignData.beforeClass)
		{
			// 種別UPを見せる
			yield return StartCoroutine(this.SetClassUp());
		}
		else
		{
			// そのままタップ可に
			yield return new WaitForSeconds(CONST_EFFECT_WAIT_TIME);
			// When there is no class-up popup, this is where tapping becomes possible.
			this.isTapOK = true;
			this.m_TapScreenObj.SetActive(true);
			yield return null;
		}
	}

	/// <summary>
	/// 種別UPを見せる
	/// </summary>
	private IEnumerator SetClassUp()
	{
		yield return new WaitForSeconds(CONST_EFFECT_WAIT_TIME);
		// The popup cannot be cancelled, and tapping is enabled only when its second callback
		// runs.
		MenuManager.OpenPopup<BCClassUpPopup>(delegate(BCClassUpPopup view)
		{
			view.Init(this.m_BattleCampaignData);
		}, delegate(Dialog dialog)
		{
			this.isTapOK = true;
			this.m_TapScreenObj.SetActive(true);
		}).SetCancelable(false);
	}

	/// <summary>
	/// タップ
	/// </summary>
	public void OnTapScreen()
	{
		// タップできなければ戻る
		if (!this.isTapOK)
		{
			return;
		}

		// 閉じる
		OnClickClose();
	}
}
