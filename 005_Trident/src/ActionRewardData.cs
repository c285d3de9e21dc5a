using System.Collections.Generic;
/// <summary>
/// 敗北やドロー時に受け取る従来なしで誰もがもらえるキクリル獲得やアビリ発動数の進行データ
/// </summary>
public class ActionRewardData : BaseData
{
	/// <summary>
	/// Every key is read unconditionally, so the handling of missing keys depends on DataGetter.
	/// </summary>
	public ActionRewardData(Dictionary<string, object> data)
	{
		name = DataGetter.GetDictData<string>(data, "name");
		count = DataGetter.GetDictData<ushort>(data, "count");
		maxCount = DataGetter.GetDictData<ushort>(data, "maxCount");
		keen = DataGetter.GetDictData<ushort>(data, "keen");
		exp = DataGetter.GetDictData<ushort>(data, "exp");
	}

	/// <summary>
	/// 特性名
	/// </summary>
	public string name { get; private set; }

	/// <summary>
	/// 特性発動回数
	/// </summary>
	public ushort count { get; private set; }

	/// <summary>
	/// 特性条件回数
	/// </summary>
	public ushort maxCount { get; private set; }

	/// <summary>
	/// キクリル獲得数
	/// </summary>
	public ushort keen { get; private set; }

	/// <summary>
	/// 経験値
	/// </summary>
	public ushort exp { get; private set; }
}
