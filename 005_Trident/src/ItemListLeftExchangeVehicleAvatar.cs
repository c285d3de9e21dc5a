/*
 * Left-list entry that exchanges items for a vehicle. Show finds the owned count of the cost item,
 * shows its icon, loads the vehicle model named by rewardId with forced wheel spin, and takes the
 * name from the vehicle master record. The exchange button works only when the held count covers
 * the cost and the entry is not sold out; SetActive hides the model with the entry.
 */
using System.Linq;
using UnityEngine;

public class ItemListLeftExchangeVehicleAvatar : BaseItemListLeftContent<ChangeItemData>
{
    private const float WHEEL_SPEED = 0.15f;

    [SerializeField]
    private AppealTorokko m_Vehicle;

    [SerializeField]
    private ItemIconComponent m_Icon;

    public void Show( ChangeItemData data, bool soldOut )
    {
        base.Show( data );

        UserItemData userItemData =
            (from v in PlayerManager.Instance.userItemList.Values
                where v.itemId == data.itemId
                select v).FirstOrDefault() ?? new UserItemData(0, data.itemId, 0);

        // アイコン設定
        m_Icon.Initialize( userItemData.CastRewardData(), null, false, null );

        // rewardId is used directly as the vehicle id, both for the model here and for the master
        // lookup below.
        m_Vehicle.Initialize( data.rewardId, 0, () => {
            m_Vehicle.VehicleModel.SetActive( true );
            m_Vehicle.VehiclePlayAnimation(AppealTorokko.eAnimation.Run, 0.0f, null, true);
            m_Vehicle.ForceWheelRotate = true;
            m_Vehicle.ForceWheelSpeed = WHEEL_SPEED;
        });
        var master = MasterBase<MasterVehicle ,MasterVehicle.MasterVehicleData>.Get( data.rewardId.ToString() );
        string name = master.name;

        SetText( name, TorokkoUtil.GetSpaceFormatGold( data.count ) );
        SetButtonText( TextGetter.Get( "ItemList_ExChange" ) );
        // For example, a cost of 10 with 12 held enables the button unless soldOut is set.
        SetButtonInteractable( userItemData.count >= data.count && !soldOut );
    }

    public override void SetActive(bool isActive)
    {
        base.SetActive(isActive);
        if (m_Vehicle.VehicleModel != null && isActive == false)
        {
            m_Vehicle.VehicleModel.SetActive(false);
        }
    }
}
