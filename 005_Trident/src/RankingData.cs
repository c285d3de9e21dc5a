/*
 * Builds one ranking entry from a deserialized dictionary: reads the rank and team ID, then turns
 * each member dictionary into a UserData.
 */
using System.Collections.Generic;

public class RankingData : BaseData
{
    // 랭킹
    public int ranking { get; private set; }
    // 팀 ID
    public ulong teamId { get; private set; }
    // 팀원 리스트
    public List<UserData> memberList { get; private set; }

    public RankingData(Dictionary<string, object> data)
    {
        ranking = DataGetter.GetDictData<int>(data, "ranking", false);
        teamId = DataGetter.GetDictData<ulong>(data, "teamId", false);

        var userDataList = DataGetter.GetDictData<List<object>>(data, "memberList", false);
        memberList = new List<UserData>();
        // Each list element is cast to a dictionary, so a non-dictionary entry throws
        // InvalidCastException; members keep their source order.
        foreach (Dictionary<string, object> d in userDataList)
        {
            UserData userData = new UserData(d);
            memberList.Add(userData);
        }
    }
}
