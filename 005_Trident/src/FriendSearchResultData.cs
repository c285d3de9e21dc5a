/*
 * One friend search hit read from a dictionary: user id, name and a numeric status, fixed after
 * construction.
 */
using System.Collections.Generic;

public class FriendSearchResultData : BaseData
{
	public FriendSearchResultData(Dictionary<string, object> data)
	{
		this.userId = DataGetter.GetDictData<ulong>(data, "userId");
		this.name = DataGetter.GetDictData<string>(data, "name");
		this.status = DataGetter.GetDictData<uint>(data, "status");
	}

	public ulong userId { get; private set; }

	public string name { get; private set; }

	public uint status { get; private set; }
}
