/*
 * Loads the mission master from a JSON array into m_Dic, one MasterMissionData per element keyed
 * by missionId as a decimal string. Each record keeps a description and a reward given by three
 * raw numbers: kind, id and count.
 */
using UnityEngine;
using System.Collections.Generic;
using CLMiniJSON;

/// <summary>
/// ミッションマスター
/// </summary>
public class MasterMission : MasterBase<MasterMission, MasterMission.MasterMissionData>
{
    public MasterMission() { }


    /// <summary>
    /// ファイルパスを生成
    /// </summary>
    protected override string makeFullPath( string fileName )
    {
        return PathConst.MST_DATA_PATH + fileName;
    }


    /// <summary>
    /// JSONのパース処理
    /// </summary>
    protected override bool onParse( string strJson )
    {
        var topList = Json.Deserialize( strJson ) as List<object>;

        for( var i = 0; i < topList.Count; ++i )
        {
            var dic = topList[ i ] as Dictionary<string, object>;
            var data = new MasterMissionData( dic );
            // Mission 4 is stored under "4"; a second element with the same missionId would share
            // that key.
            m_Dic.Add( data.missionId.ToString(), data );
        }

        return true;
    }


    /// <summary> 各情報 </summary>
    public class MasterMissionData
    {
        public MasterMissionData( Dictionary<string, object> dict )
        {
            this.missionId		= DataGetter.GetDictData<uint>( dict, "missionId" );
            this.description 	= DataGetter.GetDictData<string>( dict, "description" );

            // The reward triple is stored unresolved; this class does not decide what rewardKind
            // selects or what rewardId refers to.
            this.rewardKind     = DataGetter.GetDictData<uint>( dict, "rewardKind" );
            this.rewardId       = DataGetter.GetDictData<uint>( dict, "rewardId" );
            this.rewardCount    = DataGetter.GetDictData<uint>( dict, "rewardCount" );
        }

        public uint missionId { get; private set; }

        public string description { get; private set; }

        public uint rewardKind { get; private set; }
        public uint rewardId { get; private set; }
        public uint rewardCount { get; private set; }
    }
}
