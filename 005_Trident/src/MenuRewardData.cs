/// <summary>
/// メニューで出す報酬の定義
/// </summary>
public class MenuRewardData
{
	/// <summary>
	/// 報酬種別(TorokkoConst.eRewardTypeと同じ値)
	/// </summary>
	public enum eType : byte
	{
		item = TorokkoConst.eRewardType.ITEM,
	}
}
