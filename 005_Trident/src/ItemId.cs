/// <summary>
/// アイテムの分類
/// </summary>
public class ItemId
{
	/// <summary>
	/// 大分類(報酬種別TorokkoConst.eRewardTypeと同じ値)
	/// </summary>
	public enum eBigItemGroup : byte
	{
		UNIT = TorokkoConst.eRewardType.UNIT,
	}
}
