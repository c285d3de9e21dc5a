/*
 * Builds a guerrilla event map entry from a parsed dictionary, on top of BaseMapData, whose
 * constructor sets limitDate. Each constructor copies limitDate into a stored end date and its
 * time of day, then rebuilds the inherited enemy and reward lists from the dictionary's enemyList
 * and rewardList entries and reads openLevel when present. The two constructors run the same steps
 * and differ only in which base constructor they call; the second passes a current time along.
 * endDate and endTime override base members to return the stored values.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ゲリラ開催イベント キャンペーン時刻情報.
/// </summary>
public class GuerrillaMapData : BaseMapData
{
	/// <summary>
	/// この情報の終了日時.
	/// JsonからはDatetime型がぱーすできないため、パース後に設定する.
	/// </summary>
	private DateTime m_EndDate;

	/// <summary>
	/// この情報の終了時刻.
	/// 日付は無視.
	/// </summary>
	private TimeSpan m_EndTime;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	public GuerrillaMapData( Dictionary<string,object> _dicData )
		: base( _dicData )
	{
		// The base constructor has parsed the response's "endTime" into limitDate.
		m_EndDate = limitDate;
		// TimeOfDay drops the date part: an end at 23:30 on any day gives a TimeSpan of 23:30:00.
		m_EndTime = limitDate.TimeOfDay;
		// Cleared first so the list holds only entries from this dictionary, whatever it held
		// before; without an enemyList key it stays empty.
		m_EnemyDataList.Clear(); 
		if( _dicData.ContainsKey("enemyList") ){
			List<object> enemyDataListObj = DataGetter.GetDictData<List<object> > ( _dicData, "enemyList" );
			for( int i=0; i<enemyDataListObj.Count; i++) 
			{
				Dictionary<string,object> dicDataSubE = enemyDataListObj[i] as Dictionary<string, object>;
				EnemyData enemyData = new EnemyData(dicDataSubE);
				m_EnemyDataList.Add(enemyData);
			}
		}
		// Same pattern as the enemy list: cleared, then filled one RewardData per element of
		// rewardList, or left empty when the key is absent.
		m_RewardDataList.Clear(); 
		if( _dicData.ContainsKey("rewardList") ){
			List<object> rewardDataListObj = DataGetter.GetDictData<List<object> > ( _dicData, "rewardList" );
			for( int i=0; i<rewardDataListObj.Count; i++) 
			{
				Dictionary<string,object> dicDataSubR = rewardDataListObj[i] as Dictionary<string, object>;
				RewardData rewardData = new RewardData( dicDataSubR );
				m_RewardDataList.Add( rewardData );
			}
		}
		// Without the key, openLevel keeps the value it had before this point.
		if( _dicData.ContainsKey("openLevel") ){
			this.openLevel   = DataGetter.GetDictData<uint>( _dicData, "openLevel" );
		}
	}
	/// <summary>
	/// コンストラクタ.
	/// 日付操作する場合はこっち.
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	/// <param name="_time">現在システム時刻.</param>
	public GuerrillaMapData( Dictionary<string,object> _dicData, DateTime _time )
		:base( _dicData, _time )
	{
		// Same steps as the first constructor; only the base call, which also receives _time,
		// differs.
		m_EndDate = limitDate;
		m_EndTime = limitDate.TimeOfDay;
		m_EnemyDataList.Clear(); 
		if( _dicData.ContainsKey("enemyList") ){
			List<object> enemyDataListObj = DataGetter.GetDictData<List<object> > ( _dicData, "enemyList" );
			for( int i=0; i<enemyDataListObj.Count; i++) 
			{
				Dictionary<string,object> dicDataSubE = enemyDataListObj[i] as Dictionary<string, object>;
				EnemyData enemyData = new EnemyData(dicDataSubE);
				m_EnemyDataList.Add(enemyData);
			}
		}
		m_RewardDataList.Clear(); 
		if( _dicData.ContainsKey("rewardList") ){
			List<object> rewardDataListObj = DataGetter.GetDictData<List<object> > ( _dicData, "rewardList" );
			for( int i=0; i<rewardDataListObj.Count; i++) 
			{
				Dictionary<string,object> dicDataSubR = rewardDataListObj[i] as Dictionary<string, object>;
				RewardData rewardData = new RewardData( dicDataSubR );
				m_RewardDataList.Add( rewardData );
			}
		}
		if( _dicData.ContainsKey("openLevel") ){
			this.openLevel   = DataGetter.GetDictData<uint>( _dicData, "openLevel" );
		}
	}	/// <summary>
	/// この情報の終了日時.
	/// </summary>
	public override DateTime endDate
	{
		get {
			return m_EndDate;
		}
	}

	/// <summary>
	/// この情報の終了時刻.
	/// 日付は無視.
	/// </summary>
	public override TimeSpan endTime
	{
		get {
			return m_EndTime;
		}
	}

	/// <summary>
	/// 文字列表現を取得する.
	/// </summary>
	/// <returns>マップID + 終了日.</returns>
	public override string ToString ()
	{
		// endDate is formatted as yyyy/MM/dd, so the time of day is left out of the text.
		return string.Format ("GuerrillaMapData [mapId={0} endDate:{1}]", mapId, endDate.ToString("yyyy/MM/dd"));
	}
}
