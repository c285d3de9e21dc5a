/*
 * Loads the unit avatar master table. onParse reads a JSON array, builds one MasterUnitAvatarData
 * per element and registers it under its unitAvatarId as a string. Each entry derives a display
 * name, parses its two timestamps, builds icon and picture sprite names from unitId and avatarNo,
 * and looks up the atlas for each sprite. The unit master and both atlas lookups must therefore be
 * usable before this table is parsed.
 */
using System;
using System.Collections.Generic;
using CLMiniJSON;

public class MasterUnitAvatar : MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>
{
    //ユニットデータクラス
    public class MasterUnitAvatarData
    {
        private const string ICON_FORMAT = "unitavatar_{0}_{1}";
        private const string PICTURE_FORMAT = "unit_{0}_{1}_pic";

        public MasterUnitAvatarData(Dictionary<string, object> dic)
        {
            unitAvatarId = DataGetter.GetDictData<uint>(dic, "unitAvatarId");
            unitId = DataGetter.GetDictData<uint>(dic, "unitId");
            avatarNo = DataGetter.GetDictData<int>(dic, "avatarNo");

            // Without a name key, the name is the unit master's name followed by avatarNo; for
            // example, a unit named Knight with avatarNo 2 gives Knight2.
            if( dic.ContainsKey("name") )
            {
                name = DataGetter.GetDictData<string>(dic, "name");
            }
            else
            {
                MasterUnit.MasterUnitData unitData = MasterUnit.Get(unitId.ToString());
                name = unitData.name + avatarNo;
            }

            // Both timestamps must be present and parseable, since DateTime.Parse throws
            // otherwise.
            registTime = DateTime.Parse(DataGetter.GetDictData<string>(dic, "registTime"));
            updateTime = DateTime.Parse(DataGetter.GetDictData<string>(dic, "updateTime"));

            string unitIdTxt = unitId.ToString();
            // With unitId 101 and avatarNo 2, the icon sprite is unitavatar_101_2 and the picture
            // sprite is unit_101_2_pic.
            iconSpriteName = string.Format(ICON_FORMAT, unitIdTxt, avatarNo.ToString());
            iconAtlasName = MasterUnitAvatarIcon.Get(iconSpriteName);

            pictureSpriteName = string.Format(PICTURE_FORMAT, unitIdTxt, avatarNo.ToString());
            pictureAtlasName = MasterUnitPictures.Get(pictureSpriteName);
        }
        public uint unitAvatarId { get; private set; }
        public uint unitId { get; private set; }

        /// <summary>
        /// アバター番号
        /// </summary>
        public int avatarNo { get; private set; }

        public string name { get; private set; }

        /// <summary>
        /// 登録日時
        /// </summary>
        public DateTime registTime { get; private set; }

        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime updateTime { get; private set; }

        public string iconAtlasName { get; private set; }
        public string iconSpriteName { get; private set; }
        public string pictureAtlasName { get; private set; }
        public string pictureSpriteName { get; private set; }
    }

    //=============================
    protected override string makeFullPath(string fileName)
    {
        return PathConst.MST_DATA_PATH + fileName;
    }

    /// <summary>
    /// Returns true on every completed pass. Input that is not a JSON array gives null and fails at
    /// Count.
    /// </summary>
    protected override bool onParse(string strJson)
    {
        List<object> _jsonData = Json.Deserialize(strJson) as List<object>;

        for( int i = 0; i < _jsonData.Count; i++ )
        {
            Dictionary<string, object> _dic = _jsonData[i] as Dictionary<string, object>;
            MasterUnitAvatarData _data = new MasterUnitAvatarData(_dic);
            m_Dic.Add(_data.unitAvatarId.ToString(), _data);
        }
        return true;
    }
}
