/*
 * Loads the tip master table from JSON and indexes it twice. Every row goes into the base class's
 * id-keyed store, and rows are also grouped by their tipsKind. onParse builds the groups in a
 * local map first, then moves them into m_TipsDict as read-only lists. The static GetByKind reads
 * those groups through the shared singleton instance.
 */
using System.Collections.Generic;
using CLMiniJSON;

public class MasterTips : MasterBase<MasterTips, MasterTips.MasterTipsData>
{
    public class MasterTipsData
    {
        public MasterTipsData(Dictionary<string, object> dict)
        {
            id = DataGetter.GetDictData<int>(dict, "id");
            tipsKind = DataGetter.GetDictData<int>(dict, "tipsKind");
            text = DataGetter.GetDictData<string>(dict, "text");
        }
        public int id { get; private set; }
        public int tipsKind { get; private set; }
        public string text { get; private set; }
    }

    //================================================================ private

    private Dictionary<int, IList<MasterTipsData>> m_TipsDict = new Dictionary<int, IList<MasterTipsData>>();

    protected override string makeFullPath(string fileName)
    {
        return PathConst.MST_DATA_PATH + fileName;
    }

    protected override bool onParse(string json)
    {
        List<object> jsonData = Json.Deserialize(json) as List<object>;
        // Groups are collected locally, so m_TipsDict is only cleared after the whole array has
        // been read; within a kind, tips keep their JSON array order.
        Dictionary<int, List<MasterTipsData>> tipsDict = new Dictionary<int, List<MasterTipsData>>();

        for (int i = 0; i < jsonData.Count; i++)
        {
            Dictionary<string, object> json_Dict = jsonData[i] as Dictionary<string, object>;
            MasterTipsData _data = new MasterTipsData(json_Dict);
            m_Dic.Add(_data.id.ToString(), _data);

            if (!tipsDict.ContainsKey(_data.tipsKind)) {
                tipsDict[_data.tipsKind] = new List<MasterTipsData>();
            }
            List<MasterTipsData> tipsList = tipsDict[_data.tipsKind];
            tipsList.Add(_data);
        }

        m_TipsDict.Clear();
        foreach (KeyValuePair<int, List<MasterTipsData>> _kvp in tipsDict)
        {
            // AsReadOnly wraps each list, so callers of GetByKind cannot add or remove tips.
            m_TipsDict[_kvp.Key] = _kvp.Value.AsReadOnly();
        }

        return true;
    }

    public static IList<MasterTipsData> GetByKind(int kind)
    {
        IList<MasterTipsData> ret;
        MasterTips instance = MasterBase<MasterTips, MasterTipsData>.s_Instance as MasterTips;
        // An unknown kind yields a fresh empty read-only list rather than null, so callers can
        // loop over the result without a check.
        if (!instance.m_TipsDict.TryGetValue(kind, out ret))
        {
            List<MasterTipsData> list = new List<MasterTipsData>(0);
            ret = list.AsReadOnly();
        }

        return ret;
    }
}
