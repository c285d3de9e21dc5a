/// <summary>
/// Holds one friend's campaign record for a list row together with its StartClass cast to
/// eClassKind; both properties stay null or default until SetData runs.
/// </summary>
public class BattleCampaignFriendListItemData
{
    #region Constants
    #endregion Constants

    #region Fields
    #endregion Fields

    #region Accessor
    public eClassKind ClassKind { get; private set; }
    public FriendBattleCampaignData BattleCampaignFriendListData { get; private set; }
    #endregion  Accessor

    #region Public Method
    public void SetData(FriendBattleCampaignData data)
    {
        ClassKind = (eClassKind)data.StartClass;
        BattleCampaignFriendListData = data;
    }

    #endregion Public Method
}
