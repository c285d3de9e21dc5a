/// <summary>
/// Free-battle map detail endpoint, with IsRewardListView returning false unlike the base.
/// </summary>
public class NetworkAPI_FreeBattleMapDetail : NetworkAPI_BaseMapDetail
{
    protected override string GetURL() { return SystemManager.GetApiUrl("freebattle/mapDetail"); }
    public override bool IsRewardListView() { return false; }
}
