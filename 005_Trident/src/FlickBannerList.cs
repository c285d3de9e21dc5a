/*
 * Shows the top screen's campaign banners as a flickable carousel with a page counter. Initialize
 * builds CampaignData entries from the "campaignList" entries of a dictionary, giving each the
 * shared "baseUrl" value, and sets m_DataCount from how many were built. That count decides the
 * mode: zero shows the empty text, one fixes every banner item on the single entry, and two or
 * more enable flicking and fill the items through BannerUpdate. ChangeDisPlayItems and Reset read
 * the same m_CenterIndex and m_DataCount, so they are only meaningful after Initialize.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

// ===============================================================
// public : header

/// <summary>
/// トップ画面のバナー。
/// </summary>
public class FlickBannerList : BaseFlickBannerList
{
	/// <summary>
	/// 左ボタン(ページ送り用。左に見えるものが右に来る。)
	/// </summary>
	[SerializeField]
	GameObject m_LeftButton;

	/// <summary>
	/// 右ボタン(ページ送り用。右に見えるものが左に来る。)
	/// </summary>
	[SerializeField]
	GameObject m_RightButton;

	/// <summary>
	/// ページ送り用。
	/// </summary>
	[SerializeField]
	GameObject m_PagingRoot;

	/// <summary>
	/// 左側の数字
	/// </summary>
	[SerializeField]
	Text m_LeftNumber;

	/// <summary>
	/// 右側の数字
	/// </summary>
	[SerializeField]
	Text m_RightNumber;
	
	/// <summary>
	/// バナーデータリスト。
	/// m_DataCountはこれのCountから参照する。
	/// </summary>
	List<CampaignData> m_CampaignDataList = new List<CampaignData>();


	// ===============================================================
	// public - method

	/// <summary>
	/// 毎フレーム更新。
	/// </summary>
	void Update()
	{
		// Movement is advanced only while MenuManager reports that multiple dialogs are not open.
		if(SingletonMonoBehaviour<MenuManager>.Instance.IsMultipleDialogOpen == false)
		{
			BannerMove();
		}
	}

	/// <summary>
	/// 初期化。
	/// </summary>
	public void Initialize(Dictionary<string, object> _data)
	{
		//既存データ削除
		m_CampaignDataList.Clear();

		//0番目を中央にして、左からスタート
		m_CenterIndex = 0;

		//リスト作成
		string baseUrl = null;
		// When the key is absent baseUrl stays null, and null is still passed to every
		// CampaignData.
		if (_data.ContainsKey("baseUrl"))
		{
			baseUrl = DataGetter.GetDictData<string>(_data, "baseUrl");
		}

		//キャンペーンリスト初期化
		if (_data.ContainsKey("campaignList"))
		{
			List<object> campaigns = DataGetter.GetDictData<List<object>>(_data, "campaignList");
			// Each list element is cast to Dictionary<string, object> by the foreach, so an
			// element of any other type throws InvalidCastException.
			foreach (Dictionary<string, object> campaign in campaigns)
			{
				CampaignData data = new CampaignData(campaign);
				data.SetBaseUrl(baseUrl);
				m_CampaignDataList.Add(data);
			}
		}

		//データはキャンペーンリストから拾う。
		m_DataCount = m_CampaignDataList.Count;

		//データ有無による表示切替
		if (m_DataCount <= 0)
		{
			//バナーの無いForm用。
			m_NoneText.gameObject.SetActive(true);
			m_Root.SetActive(false);
		}
		else
		{
			m_NoneText.gameObject.SetActive(false);
			m_Root.SetActive(true);
		}

		// With exactly one campaign every banner item shows entry 0; with none, no item is
		// initialized and the items keep their previous content.
		if (m_DataCount <= 1)
		{
			//flickさせない(左右ボタン含む)
			m_State = eBannerState.Fix;
			m_EnableFlick = false;
			if (m_DataCount > 0)
			{
				for (int i = 0; i < m_BannerListItem.Count; i++)
				{
					m_BannerListItem[i].Initialize(m_CampaignDataList[0]);
				}
			}
		}
		else
		{
			//バナーの状態を初期化
			m_State = eBannerState.MoveWait;

			//バナーの表示を初期化
			BannerUpdate();

			//flickさせる(左右ボタン含む)
			m_EnableFlick = true;
			// Any earlier OnFlick handler is removed first, so repeated Initialize calls keep a
			// single OnFlick handler.
			m_Flick.OnFlick.RemoveListener(OnFlick);
			m_Flick.OnFlick.AddListener(OnFlick);
		}

		//左右ボタンの表示、ページ番号を切り替える。
		ChangeDisPlayItems();

		//インジケーター非表示
		m_Indicator.SetActive(false);
	}

	/// <summary>
	/// バナー画像を入れ替えて幅を変える。
	/// </summary>
	public override void BannerUpdate(bool _isLeftMove = true)
	{
		//左に来るものの番号決定。
		int leftNumber;
		// Indices wrap around the list: with 4 entries and center 0, left becomes 3; with center
		// 2, left is 1.
		if (m_CenterIndex - 1 < 0)
		{
			leftNumber = m_DataCount - 1;
		}
		else
		{
			leftNumber = m_CenterIndex - 1;
		}

		//右に来るものの番号決定。
		int rightNumber;
		// With 4 entries and center 3, right wraps to 0; with 2 entries and center 0, both
		// neighbours are entry 1.
		if (m_CenterIndex + 1 >= m_DataCount)
		{
			rightNumber = 0;
		}
		else
		{
			rightNumber = m_CenterIndex + 1;
		}

		//左から順に番号を格納。
		int[] showNumbers = { leftNumber, m_CenterIndex, rightNumber };

		//格納した番号から描画するものを決定する。
		if (_isLeftMove)
		{
			//先頭から初期化する。
			for (int i = 0; i < m_BannerListItem.Count; i++)
			{
				// Item i shows showNumbers[i], so with three items they show left, center and
				// right in that order.
				m_BannerListItem[i].Initialize(m_CampaignDataList[showNumbers[i]]);
			}
		}
		else
		{
			//最後尾から初期化する。
			for (int i = m_BannerListItem.Count - 1; i >= 0; i--)
			{
				// Only the order of initialization changes here; each item still receives the same
				// entry as in the forward loop.
				m_BannerListItem[i].Initialize(m_CampaignDataList[showNumbers[i]]);
			}
		}

		//左側の数字を変更しておく。
		m_LeftNumber.text = (m_CenterIndex + 1).ToString();

		//インジケーターが残るので念のため閉じる。
		m_Indicator.SetActive(false);
	}

	/// <summary>
	/// 左右ボタンの表示、ページ番号を切り替える。
	/// </summary>
	public void ChangeDisPlayItems()
	{
		//データが1件以下なら左右ボタンを非表示。
		if (m_DataCount <= 1)
		{
			m_LeftButton.SetActive(false);
			m_RightButton.SetActive(false);
		}
		else
		{
			m_LeftButton.SetActive(true);
			m_RightButton.SetActive(true);
		}

		//ページ数表示。
		if (m_DataCount <= 0)
		{
			//バナーの無いForm用。
			m_PagingRoot.SetActive(false);
		}
		else
		{
			m_PagingRoot.SetActive(true);
			// The counter is 1-based: center index 0 with 5 entries reads "1" on the left and "5"
			// on the right.
			m_LeftNumber.text = (m_CenterIndex + 1).ToString();
			m_RightNumber.text = m_DataCount.ToString();
		}
	}

	/// <summary>
	/// バナーのリセット
	/// </summary>
	public void Reset()
	{
		// Flicking mode and listeners are left as Initialize set them; only the position and the
		// displayed items return to the first entry.
		m_CenterIndex = 0;
		ChangeDisPlayItems();
		if(m_DataCount > 1)
		{
			BannerUpdate();
		}
	}
}
