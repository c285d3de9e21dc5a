/*
 * Builds battle-campaign point results from a parsed key-value dictionary: points before, after
 * and added, class before and after, a win bit field, challenge count, and the treasure, first and
 * MVP point components. A nested battleSetList array becomes InfoBattleSetListData entries through
 * their dictionary constructor. The two result-video flags are read only when their keys exist and
 * otherwise stay 0. A parameterless constructor fills a fixed sample instead, and GetClassLetter
 * maps a class number to display text.
 */
using System.Collections.Generic;

public class BattleCampaignPointData : BaseData
{
	/// <summary>
	/// Initialized at declaration, so BattleSetList is an empty list rather than null when the data
	/// has no battleSetList key.
	/// </summary>
	private List<InfoBattleSetListData> battleSetList = new List<InfoBattleSetListData>();

	//////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleCampaignPointData( Dictionary<string, object> data )
	{
		// ポイント変動の経緯
		this.beforePoint = DataGetter.GetDictData<int>( data, "beforePoint", false );
		this.afterPoint = DataGetter.GetDictData<int>( data, "afterPoint", false );
		this.addPoint = DataGetter.GetDictData<int>( data, "addPoint", false );

		this.beforeClass = DataGetter.GetDictData<uint>( data, "beforeClass", false );
		this.afterClass = DataGetter.GetDictData<uint>( data, "afterClass", false );
		this.battleWinBit = DataGetter.GetDictData<uint>( data, "battleWinBit", false );

		// 1バトル終わった時に、新しく加わったリスト
		this.battleCount = DataGetter.GetDictData<uint>( data, "battleCount", false );
		this.treasurePoint = DataGetter.GetDictData<uint>( data, "treasurePoint", false );
		this.firstPoint = DataGetter.GetDictData<uint>( data, "firstPoint", false );
		this.mvpPoint = DataGetter.GetDictData<uint>( data, "mvpPoint", false );
		// リストの構成
		if ( data.ContainsKey( "battleSetList" ) )
		{
			this.battleSetList.Clear();

			List<object> lo = DataGetter.GetDictData<List<object>>( data, "battleSetList", false );
			// Each element must be a Dictionary<string, object>, because the foreach casts it and
			// throws InvalidCastException on any other type. If GetDictData returns null for the
			// key, the loop throws instead.
			foreach ( Dictionary<string, object> doc in lo )
			{
				InfoBattleSetListData bsl = new InfoBattleSetListData( doc );
				this.battleSetList.Add( bsl );
			}
		}

		// バトルキャンペーン報酬動画表示フラグ
		if ( data.ContainsKey("battleCampaignBattleSetResultFlag") )
		{ this.battleCampaignBattleSetResultFlag = DataGetter.GetDictData<uint>( data, "battleCampaignBattleSetResultFlag", false ); }

		// 単体バトル報酬動画表示フラグ
		if ( data.ContainsKey("battleSetResultFlag") )
		{ this.battleSetResultFlag = DataGetter.GetDictData<uint>( data, "battleSetResultFlag", false ); }
	}
	
	/// <summary>
	/// デバッグ用コンストラクタ
	/// </summary>
	public BattleCampaignPointData()
	{
		// Only these values and the list are set here. addPoint, afterClass, battleWinBit,
		// battleCount, the point components and both flags stay 0.
		this.beforePoint = 8;
		this.afterPoint = 16;

		this.battleSetList.Add( new InfoBattleSetListData( 1, 1, 1, 8 ) );
		this.battleSetList.Add( new InfoBattleSetListData( 0, 0, 0, 0 ) );
		this.battleSetList.Add( new InfoBattleSetListData( 1, 1, 1, 8 ) );
		this.beforeClass = 1;
	}
	/// <summary>変動前ポイント</summary>
	public int beforePoint { get; private set; }
	/// <summary>変動後ポイント</summary>
	public int afterPoint { get; private set; }
	/// <summary>加算ポイント</summary>
	public int addPoint { get; private set; }
	/// <summary>変動前クラス</summary>
	public uint beforeClass { get; private set; }
	/// <summary>変動後クラス</summary>
	public uint afterClass { get; private set; }
	/// <summary>勝敗ビットフラグ</summary>
	public uint battleWinBit { get; private set; }
	/// <summary>挑戦回数</summary>
	public uint battleCount { get; private set; }
	/// <summary>バトルセットリスト</summary>
	public List<InfoBattleSetListData> BattleSetList { get { return this.battleSetList; } }

	/// <summary>バトルキャンペーン報酬動画表示フラグ</summary>
	public uint battleCampaignBattleSetResultFlag { get; private set; }
	/// <summary>単体バトル報酬動画表示フラグ</summary>
	public uint battleSetResultFlag { get; private set; }

	/// <summary>トレジャーポイント</summary>
	public uint treasurePoint { get; private set; }
	/// <summary>ファーストポイント</summary>
	public uint firstPoint { get; private set; }
	/// <summary>MVPポイント</summary>
	public uint mvpPoint { get; private set; }


	/// <summary>
	/// クラス種別の表示文言を取得する
	/// </summary>
	public static string GetClassLetter( uint _classKind )
	{
		// The class number is formatted into a text key, so class 3 looks up Class_Badge_3 through
		// TextGetter.Get.
		return TextGetter.Get( string.Format( "Class_Badge_{0}", _classKind ) );
	}
}
