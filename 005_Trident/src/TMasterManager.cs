/// <summary>
/// マスターデータの管理
/// </summary>
public class TMasterManager
{
	/// <summary>
	/// マスターの種類. Nullはどのマスターも指さない(バージョン0)
	/// </summary>
	public enum eMasterType
	{
		Null = 0,
	}
}
