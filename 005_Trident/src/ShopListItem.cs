/*
 * One gold pack cell in the shop. Initialize shows the total and free gold, the price and the pack
 * image. A purchase tap opens a confirm popup whose confirm action starts the store purchase for
 * this pack.
 */
using System;
// uGUI
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// ショップ一覧アイテム
/// </summary>
public class ShopListItem : MonoBehaviour, ListView.IListItem
{
	public enum eIconStatus
	{
		None = 0,
		Active,
		Selected,
	}

	// ============ インスペクタ指定 ================================================
	// アイコンルート
	public GameObject			m_IconRoot						= null;

	/// <summary>ゴールド画像</summary>
	[SerializeField] private UnityUI.AlphaSplitImage	m_GoldImage = null;
	/// <summary>ゴールド所持数</summary>
	[SerializeField] Text								m_PaidGoldValue		= null;
	/// <summary>フリーゴールド所持数</summary>
	[SerializeField] Text								m_FreeGoldValue		= null;
	/// <summary>ゴールド金額</summary>
	[SerializeField] Text								m_PriceValue		= null;

	protected ShopData							m_ShopData = null;

	private Func<bool> m_AgeCheck;
	private Action<bool> m_AgeSet;

	/// <summary>
	/// Initialize()
	/// </summary>
	/// <param name="_index">インデックス</param>
	/// <param name="_data">アイテムリスト情報</param>
	public void Initialize(int _index, ShopData _data, Func<bool> _ageCheck, Action<bool> _ageSet)
	{
		m_ShopData = _data;
		m_AgeCheck = _ageCheck;
		m_AgeSet = _ageSet;

		// The shown total is paid plus free gold with group separators: 1000 + 200 gives "1,200".
		m_PaidGoldValue.text = (m_ShopData.paidKeen + m_ShopData.freeKeen).ToString("#,0");
		// The free-gold line appears only when free gold is above zero and is formatted through
		// the localized text.
		if(m_ShopData.freeKeen > 0) { 
			m_FreeGoldValue.gameObject.SetActive(true);
			m_FreeGoldValue.text = String.Format(TextGetter.Get("Shop_Popup_Gold_FreeGold_Info"), m_ShopData.freeKeen);
		}
		else
		{
			m_FreeGoldValue.gameObject.SetActive(false);
		}
		m_PriceValue.text = String.Format("\\¥{0}", m_ShopData.money);
		m_GoldImage.SetSprite(m_ShopData.imageName);
	}

	/// <summary>
	/// 購入ボタンを押した時
	/// </summary>
	public void OnClickPurchase()
	{
		OpenConfirmPopup();
	}

	// 買う前のポップアップ
	private void OpenConfirmPopup()
	{
		// StartPurchase is handed to the popup as its confirm action, so the purchase starts only
		// from there.
		MenuManager.OpenPopup<GoldShopConfirmPopup>((v) =>
		{
			v.Init(m_ShopData,
					0, 
					StartPurchase);
		},
		Vector3.zero,
		0.85f,
		MenuManager.eAnimType.FadeOnly);
	}

	void StartPurchase()
	{
		// Passes the pack's torokkoProductId as a string, together with its productId and cpId.
		PurchaseManager.Instance.StartPurchase(m_ShopData.torokkoProductId.ToString(), m_ShopData.productId, m_ShopData.cpId);
	}
}
