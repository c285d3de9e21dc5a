/*
 * Left-list entry for a vehicle on the equip screen. Show rebuilds the vehicle model only when the
 * data differs from the last shown, then sets texts and the button by comparing this vehicle with
 * the player's current one. The model plays its Run animation with wheels forced to spin, and
 * SetActive hides the model root when the entry is hidden.
 */
using UnityEngine;

public class ItemListLeftEquipVehicleAvatar : BaseItemListLeftContent<UserVehicleData>
{
    /// <summary>
    /// Wheel speed forced on the preview model so the wheels keep turning while the Run animation
    /// plays.
    /// </summary>
    private const float WHEEL_SPEED = 0.15f;

    [SerializeField]
    private AppealTorokko m_Vehicle;

    private UserVehicleData m_UserVehicleData;

    public override void Show( UserVehicleData data )
    {
        base.Show( data );

        if ( m_UserVehicleData != data ){
            // Hidden until the load callback runs, so the model is never shown half set up.
            m_Vehicle.ActiveModelRoot( false );
            m_Vehicle.Initialize( data.vehicleId, 0, () =>{
                m_Vehicle.ActiveModelRoot( true );
                m_Vehicle.VehiclePlayAnimation(AppealTorokko.eAnimation.Run, 0.0f, null, true);
                m_Vehicle.ForceWheelRotate = true;
                m_Vehicle.ForceWheelSpeed = WHEEL_SPEED;
            });
        }else{
            m_Vehicle.ActiveModelRoot( true );
        }
        m_UserVehicleData = data;

        string subText = null;
        string buttonText = null;


        // The vehicle is equipped when its userVehicleId equals the player's current
        // userVehicleId.
        if ( data.userVehicleId == PlayerManager.Instance.myData.userVehicleId ){
            // 装備中
            buttonText =  TextGetter.Get( KEY_TAKE_OUT );
            subText = TextGetter.Get( KEY_EQUIP_NOW );
            SetEquip( true );
            // The equipped vehicle can be taken off unless it is the default vehicle.
            SetButtonInteractable( data.vehicleId != TorokkoConst.DEFAULT_VEHICLE_ID );
        }else{
            buttonText = TextGetter.Get( KEY_EQUIP );
            SetEquip( false );
            SetButtonInteractable( true );
        }

        // The display name comes from the vehicle master record, keyed by vehicleId as a string.
        var vehicleData = MasterBase< MasterVehicle, MasterVehicle.MasterVehicleData>.Get( data.vehicleId.ToString() );
        SetText( vehicleData.name, subText );
        SetButtonText( buttonText );
    }

    public override void SetActive( bool isActive )
    {
        base.SetActive( isActive );
        // VehicleModel is checked first because it may not be loaded yet.
        if ( !isActive && m_Vehicle.VehicleModel != null ) m_Vehicle.ActiveModelRoot( false );
    }

}
