/*
 * Parses the vehicle master JSON into MasterVehicleData rows, stored in the base class under their
 * vehicleId. Each row copies its id, name, description and avatar number. It then formats a small
 * and a large sprite name from that number, and looks up only the small one's atlas in
 * MasterVehicleAvatarIcon.
 */
using System.Collections.Generic;
using CLMiniJSON;

public class MasterVehicle : MasterBase<MasterVehicle, MasterVehicle.MasterVehicleData>
{
    public class MasterVehicleData
    {
        /// <summary>
        /// The avatar number is zero-padded to three digits, e.g. avatar 7 gives "vehicleavatar_007"; numbers of
        /// 1000 and above print in full.
        /// </summary>
        const string ICON_FORMAT = "vehicleavatar_{0:000}";
        /// <summary>
        /// Uses the same padding as ICON_FORMAT with a "_1" suffix, so avatar 7 gives
        /// "vehicleavatar_007_1".
        /// </summary>
        const string BIG_ICON_FORMAT = "vehicleavatar_{0:000}_1";

        public MasterVehicleData(Dictionary<string, object> dic)
        {
            vehicleId = DataGetter.GetDictData<uint>(dic, "vehicleId");
            name = DataGetter.GetDictData<string>(dic, "name");
            description = DataGetter.GetDictData<string>(dic, "description");
            avatarNo = DataGetter.GetDictData<uint>(dic, "avatarNo");

            iconSpriteName = string.Format(ICON_FORMAT, avatarNo);
            // The atlas value is whatever MasterVehicleAvatarIcon returns for the small sprite
            // name when this row is parsed; the large sprite name is stored with no atlas.
            iconAtlasName = MasterVehicleAvatarIcon.Get(iconSpriteName);
            bigIconSpriteName = string.Format(BIG_ICON_FORMAT, avatarNo);
        }
        public uint vehicleId { get; private set; }               //号艇ID
        public string name { get; private set; }                  //号艇名
        public string description { get; private set; }           //号艇説明
        public uint avatarNo { get; private set; }                //アバター番号
        public string iconAtlasName { get; private set; }
        public string iconSpriteName { get; private set; }
        public string bigIconSpriteName { get; private set; }
    }

    //=============================
    protected override string makeFullPath(string fileName)
    {
        return PathConst.MST_DATA_PATH + fileName;
    }

    protected override bool onParse(string strJson)
    {

        List<object> _jsonData = Json.Deserialize(strJson) as List<object>;

        for (int i = 0; i < _jsonData.Count; i++)
        {
            Dictionary<string, object> _dic = _jsonData[i] as Dictionary<string, object>;
            MasterVehicleData _data = new MasterVehicleData(_dic);
            // Rows are keyed by the decimal string of vehicleId, e.g. vehicle 3 is stored under
            // "3".
            m_Dic.Add(_data.vehicleId.ToString(), _data);
        }
        return true;
    }
}
