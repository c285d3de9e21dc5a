/*
 * Parses the unit master JSON into MasterUnitData rows, stored in the base class under their
 * unitId. Each row copies its stats and five capability kind/id pairs, then splits the pairs into
 * a four-slot command list and a one-slot ability list. It also builds thumbnail, piece and
 * picture sprite names, and looks up the atlas for each in one of three other masters while the
 * row is being built. The Calculate methods scale the stored maximum stats by level.
 */
using CLMiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class MasterUnit : MasterBase<MasterUnit, MasterUnit.MasterUnitData>
{
    //ユニットデータクラス
    public class MasterUnitData
    {
        private string m_IconName;

        public MasterUnitData(Dictionary<string, object> dic)
        {
            unitId = DataGetter.GetDictData<uint>(dic, "unitId");
            name = DataGetter.GetDictData<string>(dic, "name");
            rarity = DataGetter.GetDictData<byte>(dic, "rarity");
            setId = DataGetter.GetDictData<uint>(dic, "setId");
            attrKind = DataGetter.GetDictData<uint>(dic, "attrKind");
            paramType = DataGetter.GetDictData<uint>(dic, "paramType");
            maxHp = DataGetter.GetDictData<uint>(dic, "maxHp");
            maxStr = DataGetter.GetDictData<uint>(dic, "maxStr");
            maxDef = DataGetter.GetDictData<uint>(dic, "maxDef");
            levelupRate = DataGetter.GetDictData<float>(dic, "levelupRate");

            capabilityKind1 = DataGetter.GetDictData<uint>(dic, "capabilityKind1");
            capabilityId1 = DataGetter.GetDictData<uint>(dic, "capabilityId1");
            capabilityKind2 = DataGetter.GetDictData<uint>(dic, "capabilityKind2");
            capabilityId2 = DataGetter.GetDictData<uint>(dic, "capabilityId2");
            capabilityKind3 = DataGetter.GetDictData<uint>(dic, "capabilityKind3");
            capabilityId3 = DataGetter.GetDictData<uint>(dic, "capabilityId3");
            capabilityKind4 = DataGetter.GetDictData<uint>(dic, "capabilityKind4");
            capabilityId4 = DataGetter.GetDictData<uint>(dic, "capabilityId4");
            capabilityKind5 = DataGetter.GetDictData<uint>(dic, "capabilityKind5");
            capabilityId5 = DataGetter.GetDictData<uint>(dic, "capabilityId5");

            // Slots 1 to 4 count as commands only when their kind is 1, so this list always holds
            // four entries, with 0 wherever the kind differs; e.g. kind1=1 and id1=30 give 30,
            // while kind2=2 gives 0 in the second entry.
            commandIdList = new List<uint>();
            commandIdList.Add(SelectId(capabilityKind1, 1, capabilityId1));
            commandIdList.Add(SelectId(capabilityKind2, 1, capabilityId2));
            commandIdList.Add(SelectId(capabilityKind3, 1, capabilityId3));
            commandIdList.Add(SelectId(capabilityKind4, 1, capabilityId4));

            // Slot 5 counts as an ability only when its kind is 2, so this list always holds one
            // entry, which is 0 otherwise.
            AbilityIdList = new List<uint>();
            AbilityIdList.Add(SelectId(capabilityKind5, 2, capabilityId5));

            // For unitId 12 the names are "unit_12_thum", "unit_12_parts" and "unit_12_0_pic";
            // each atlas name is whatever the matching icon master returns for that name at the
            // moment this row is parsed.
            iconName = string.Format("unit_{0}_thum", unitId);
            atlasName = MasterBase<MasterUnitIcons, string>.Get(iconName);
            pieceIconName = string.Format("unit_{0}_parts", unitId);
            pieceAtlasName = MasterBase<MasterUnitPieceIcons, string>.Get(pieceIconName);
            picIconName = string.Format("unit_{0}_0_pic", unitId);
            picAtlasName = MasterBase<MasterUnitPictures, string>.Get(picIconName);

            // maxLevel is fixed at 100 for every unit, whatever the JSON holds, and statusUpRate
            // is four times the display rate constant.
            maxLevel = 100;
            statusUpRate = 4f * TorokkoConst.LIMIT_DISP_RATE;
        }
        public uint unitId { get; private set; }
        public string name { get; private set; }
        public byte rarity { get; private set; }
        public uint setId { get; private set; }
        public uint attrKind { get; private set; }
        public uint paramType { get; private set; }
        public uint maxHp { get; private set; }
        public uint maxStr { get; private set; }
        public uint maxDef { get; private set; }
        public float levelupRate { get; private set; }
        public uint capabilityKind1 { get; private set; }
        public uint capabilityId1 { get; private set; }
        public uint capabilityKind2 { get; private set; }
        public uint capabilityId2 { get; private set; }
        public uint capabilityKind3 { get; private set; }
        public uint capabilityId3 { get; private set; }
        public uint capabilityKind4 { get; private set; }
        public uint capabilityId4 { get; private set; }
        public uint capabilityKind5 { get; private set; }
        public uint capabilityId5 { get; private set; }
        public List<uint> commandIdList { get; private set; }
        public List<uint> AbilityIdList { get; private set; }
        public List<uint> EvolveIdList { get; private set; }
        public string atlasName { get; private set; }
        public string iconName { get; private set; }
        public string pieceAtlasName { get; private set; }
        public string pieceIconName { get; private set; }
        public string picAtlasName { get; private set; }
        public string picIconName { get; private set; }
        public ushort maxLevel { get; private set; }                                    /* 最大レベル */
        public float statusUpRate { get; private set; }                                 /* MAXのときの倍率 */

        // ユニット能力のユニットIDを求める
        // _kindには能力のグループ種別(b)を渡す
        // _chkKindには能力のグループ種別(n)を渡す
        // 判定が成功すればユニットIDが帰ってくる
        private uint SelectId(uint _kind, uint _chkKind, uint _id) // (b)コマンド定数(リストで利用) (n)能力定数
        {
            // A mismatched slot yields 0 rather than being skipped, so it still takes its place in
            // the list and the list length stays fixed.
            return (_kind == _chkKind)? _id : 0;
        }

        // レベルから攻撃力を求める
        public ushort CalculateAttack(ushort level)
        {
            // The stat starts at half of maxStr at level 0, rises by 5% of maxStr per level and is
            // rounded up; e.g. maxStr 200 gives 200 * 1.0 = 200 at level 10 and 200 * 5.5 = 1100
            // at level 100, and maxStr 3 at level 1 gives ceil(1.65) = 2.
            int calculatedAttack = Mathf.CeilToInt((maxStr * (0.5f + (0.05f * level))));
            return (ushort)Mathf.Max(0, calculatedAttack);
        }

        // レベルから防御力を求める
        public ushort CalculateDefense(ushort level)
        {
            // Same curve as CalculateAttack, applied to maxDef.
            int calculatedDef = Mathf.CeilToInt((maxDef * (0.5f + (0.05f * level))));
            return (ushort)Mathf.Max(0, calculatedDef);
        }

        // レベルからHPを求める
        public ushort CalculateHP(ushort level)
        {
            // Same curve as CalculateAttack, applied to maxHp; e.g. maxHp 1000 at level 20 gives
            // 1000 * 1.5 = 1500.
            int calculatedHP = Mathf.CeilToInt((maxHp * (0.5f + (0.05f * level))));
            return (ushort)Mathf.Max(0, calculatedHP);
        }
    }
    /// <summary>
    /// Level caps rise in steps of 25; Rank4 matches the fixed maxLevel of 100.
    /// </summary>
    public enum eMaxLv
    {
        None = 0,
        Rank1 = 25,
        Rank2 = 50,
        Rank3 = 75,
        Rank4 = 100,
        Rank5 = 125,
    }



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
            MasterUnitData _data = new MasterUnitData(_dic);
            // Rows are keyed by the decimal string of unitId.
            m_Dic.Add(_data.unitId.ToString(), _data);
        }
        return true;
    }

    public static MasterUnitData[] GetData()
    {
        return null;
    }
}
