using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ランキングデータ.
/// </summary>
public class RankingListData : BaseData
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public RankingListData(Dictionary<string, object> data)
	{
		ranking = DataGetter.GetDictData<int>(data, "ranking");
		guildId = DataGetter.GetDictData<ulong>(data, "guildId");
		iconId = DataGetter.GetDictData<uint>(data, "iconId");
		guildName = DataGetter.GetDictData<string>(data, "name");
		classKind = (eGuildRankKind)DataGetter.GetDictData<byte>(data, "classKind");
		point = DataGetter.GetDictData<int>(data, "point");
	}
	
	/// <summary>
	/// 順位プロパティ.
	/// </summary>
	public int ranking { get; private set; }
	/// <summary>
	/// ギルドIDプロパティ.
	/// </summary>
	public ulong guildId { get; private set; }
	/// <summary>
	/// アイコンIDプロパティ.
	/// </summary>
	public uint iconId { get; private set; }
	/// <summary>
	/// ギルド名プロパティ.
	/// </summary>
	public string guildName { get; private set; }
	/// <summary>
	/// クラスプロパティ.
	/// </summary>
	public eGuildRankKind classKind { get; private set; }
	/// <summary>
	/// ポイントプロパティ.
	/// </summary>
	public int point { get; private set; }
}
