/*
 * Shows the top screen's mini banners, which are web images addressed by URL strings rather than
 * campaign data. Initialize reads the "boardImgPath" list, registers each path with
 * ResourceManager to get a web URL id, picks a random starting banner, and calls SetBanner.
 * MiniBoardUpdate replaces the URL list and keeps the current position when it is still in range.
 * SetBanner copies the URL count into m_DataCount and chooses between the empty, fixed and
 * flickable modes. BannerUpdate then fills the items from m_url, looking up the id registered
 * earlier for each URL.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// トップ画面のミニバナー。
/// </summary>
public class FlickMiniBannerList : BaseFlickBannerList
{
	/// <summary>
	/// flickがスワイプを判定するかのフラグ。
	/// </summary>
	protected override bool isSwipeMute
	{
		// Always returns true, so the base class is told to mute swipe detection for this list.
		get { return true; }
	}

	/// <summary>
	/// Holds the image URLs in display order; m_DataCount is copied from its Count in SetBanner.
	/// </summary>
	private List<string> m_url = new List<string>();

	/// <summary>
	/// 毎フレーム更新。
	/// </summary>
	void Update()
	{
		// Unlike the main banner list, this one stops moving whenever any dialog is open.
		if (SingletonMonoBehaviour<MenuManager>.Instance.IsDialogOpen == false)
		{
			BannerMove();
		}
	}

	/// <summary>
	/// 初期化。
	/// </summary>
	public void Initialize(Dictionary<string, object> _data)
	{
		m_url.Clear();

		//URLの取得
		string baseUrl = null;
		// Starts empty so that the Count checks below work when the key is missing.
		List<object> boardImgPath = new List<object>();
		if (_data.ContainsKey("baseUrl"))
		{
			baseUrl = DataGetter.GetDictData<string>(_data, "baseUrl");
		}
		if (_data.ContainsKey("boardImgPath"))
		{
			boardImgPath = DataGetter.GetDictData<List<object>>(_data, "boardImgPath");
		}

		//リストの更新
		if (baseUrl != null && boardImgPath.Count > 0)
		{
			for (int i = 0; i < boardImgPath.Count; i++)
			{
				string url = boardImgPath[i].ToString();
				m_url.Add(url);
				ResourceManager.Instance.GenerateWebUrlId(url);
			}
		}

		//バナーの表示をランダムに決める。
		m_CenterIndex = new System.Random().Next(0, boardImgPath.Count);


		// m_CenterIndex was just drawn from [0, path count), so 4 paths can start on any of
		// indices 0 to 3.
		SetBanner();
	}

	/// <summary>
	/// バナー更新
	/// </summary>
	public void MiniBoardUpdate(List<string> _boardImgPath)
	{
		m_url.Clear();

		for (int i = 0; i < _boardImgPath.Count; i++)
		{
			string url = _boardImgPath[i];
			m_url.Add(url);
			ResourceManager.Instance.GenerateWebUrlId(url);
		}

		// When the list shrinks, an out-of-range position restarts at 0: index 5 with 3 URLs
		// becomes 0.
		if (m_CenterIndex >= m_url.Count)
		{
			m_CenterIndex = 0;
		}

		SetBanner();
	}

	/// <summary>
	/// バナー更新
	/// </summary>
	private void SetBanner()
	{
		//urlリストの数はBaseBannerListクラスで使用する変数
		//そのBaseBannerListクラスはurlリストが更新されたときに使用する変数であるので設定
		m_DataCount = m_url.Count;

		//データ有無による表示切替
		if (m_DataCount <= 0)
		{
			//バナーの無いForm用。
			m_NoneText.gameObject.SetActive(true);
			// The indicator is hidden here too, because in this state BannerUpdate is not called
			// to close it.
			m_Root.SetActive(false);
			m_Indicator.SetActive(false);
		}
		else
		{
			m_Root.SetActive(true);
			// A single URL fills every item with m_url[0] and disables flicking.
			if (m_DataCount <= 1)
			{
				//flickさせない(左右ボタン含む)
				m_State = eBannerState.Fix;
				m_EnableFlick = false;
				for (int i = 0; i < m_BannerListItem.Count; i++)
				{
					string url = m_url[0];
					// The id is the one registered for this URL by Initialize or MiniBoardUpdate.
					m_BannerListItem[i].Initialize(url, ResourceManager.Instance.GetWebUrlId(url));
				}
				m_Indicator.SetActive(false);
			}
			else
			{
				//バナーの状態を初期化
				m_State = eBannerState.MoveWait;

				//バナーの表示を初期化
				BannerUpdate();

				//flickさせる(左右ボタン含む)
				m_EnableFlick = true;
				// This runs on every update with two or more URLs, so any earlier registration
				// is removed before adding.
				m_Flick.OnFlick.RemoveListener(OnFlick);
				m_Flick.OnFlick.AddListener(OnFlick);
			}
		}
	}

  /// <summary>
  /// バナー画像を入れ替えて幅を変える。
  /// </summary>
  public override void BannerUpdate(bool _isLeftMove = true)
  {
    //左に来るものの番号決定。
    int leftNumber;
    // Same wraparound as the main banner: with 3 URLs and center 0, left is 2.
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
    // With 3 URLs and center 2, right wraps to 0.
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
				// Item i shows the URL at showNumbers[i], paired with the id that ResourceManager
				// registered for it.
				string url = m_url[showNumbers[i]];
				m_BannerListItem[i].Initialize(url, ResourceManager.Instance.GetWebUrlId(url));
      }
    }
    else
    {
      //最後尾から初期化する。
      for (int i = m_BannerListItem.Count - 1; i >= 0; i--)
      {
				string url = m_url[showNumbers[i]];
				m_BannerListItem[i].Initialize(url, ResourceManager.Instance.GetWebUrlId(url));
      }
    }

    //インジケーターが残るので念のため閉じる。
    m_Indicator.SetActive(false);
  }
}
