/*
 * Shop product read from a server dictionary: internal and store product IDs, paid and free KEEN
 * amounts, the price and an image name, all fixed at construction.
 */
using System.Collections.Generic;

/// <summary>
/// ショップ商品情報.
/// </summary>
public class ShopData : BaseData
{

	/// <summary>
	/// The only constructor. Every property has a private setter, so values cannot change after
	/// this runs.
	/// </summary>
	public ShopData(Dictionary<string, object> data)
	{
		// Each key is read through DataGetter.GetDictData; note that the JSON key "img" fills
		// imageName.
		torokkoProductId = DataGetter.GetDictData<uint>(data, "torokkoProductId");
        productId = DataGetter.GetDictData<string>(data, "productId");
        cpId = DataGetter.GetDictData<string>(data, "cpId");
        paidKeen = DataGetter.GetDictData<int>(data, "paidKeen");
        freeKeen = DataGetter.GetDictData<int>(data, "freeKeen");
        money = DataGetter.GetDictData<int>(data, "money");
        imageName = DataGetter.GetDictData<string>(data, "img");
	}

	/// <summary>
	/// トロッコ商品ID.
	/// </summary>
	public uint torokkoProductId { get; private set; }
    /// <summary>
    /// プロダクトID.
    /// </summary>
    public string productId { get; private set; }
    /// <summary>
    /// CP用ID(AppStoreConnect、GooglePlay、Amazon).
    /// </summary>
    public string cpId { get; private set; }
    /// <summary>
    /// 有料KEEN.
    /// </summary>
    public int paidKeen { get; private set; }
    /// <summary>
    /// 無料KEEN.
    /// </summary>
    public int freeKeen { get; private set; }
    /// <summary>
    /// 販売価格.
    /// </summary>
    public int money { get; private set; }
    /// <summary>
    /// 画像ファイル名.
    /// </summary>
    public string imageName { get; private set; }
}
