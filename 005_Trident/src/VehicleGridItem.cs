/*
 * A list cell that shows a vehicle entry's user vehicle ID and vehicle ID as debug text and, when
 * tapped, plays the submit sound and passes the stored entry to the callback given in SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleGridItem : BaseListItem {
    [SerializeField] Text m_DebugTxt;

    UserVehicleData mData;

    System.Action<UserVehicleData> mOnClickItem;

	protected override void OnStart () {
	}

    protected override void OnUpdate() {
    }

    public void SetData(UserVehicleData data, System.Action<UserVehicleData> onClickItem) {
        mData = data;

        mOnClickItem = onClickItem;

        var strBuilder = new System.Text.StringBuilder();
        strBuilder
            .AppendLine("userVehicleId: " + mData.userVehicleId)
            .Append("vehicleId: " + mData.vehicleId)
            ;
        
        m_DebugTxt.text = strBuilder.ToString();
    }

    public override void OnClickItem() {
        TorokkoSound.PlaySubmitSe();

        // Until SetData supplies a callback, a click only plays the sound.
        if (mOnClickItem != null) {
            mOnClickItem(mData);
        }
    }
    
}
