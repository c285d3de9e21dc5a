/*
 * Holds the result of a battle-set API call: rank-up flag, points, gold and experience rewards,
 * challenge count, the per-battle InfoBattleSetListData list, optional level-up data, and the
 * items, avatars, units and vehicles added or changed. The constructor seeds fixed reward values
 * and three battle-set entries. OnAfterDeserialize then fills any null list with an empty one. The
 * read-only avatar and vehicle views depend on that step, while the unit and vehicle object lists
 * are returned as they are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルキャンペーン全戦イメージデータ
/// </summary>
[Serializable]
public class BattleCampaignGetSetResultData : BaseResponseData
{
	/// <summary>昇格フラグ</summary>
	[SerializeField] private uint rankupFlag;
	/// <summary>ポイント</summary>
	[SerializeField] private uint point;
	/// <summary>ゴールド報酬</summary>
	[SerializeField] private uint rewardGold;
	/// <summary>経験値報酬</summary>
	[SerializeField] private uint rewardExp;
	// 挑戦回数
	[SerializeField] private uint battleCount;
	// バトルセットリスト
	[SerializeField] private List<InfoBattleSetListData> battleSetList;
	// レベルアップがあった場合は値が格納される。ない場合はnull。
	[SerializeField]
	private NewResponceLevelData levelData;
	// API結果により追加、変更されたアイテムリスト
	[SerializeField]
	private List<UserItemJsonData> userItemList;

	// API結果により追加、変更されたアバター
	[SerializeField]
	private List<AvatarId> getAvatarList;
	// API結果により追加、変更されたユニット
	[SerializeField]
	private List<object> userUnitList;

	// API結果により追加、変更された機体
	[SerializeField]
	private List<VehicleId> getVehicleList;
	// API結果により追加、変更された機体
	[SerializeField]
	private List<object> userVehicleList;
	
	/// <summary>バトルキャンペーン全戦イメージデータ
	/// </summary>
	public BattleCampaignGetSetResultData()
	{
		// point and battleCount are not set, so a new instance reads 0 for both, while gold and
		// experience start at 111 and 222.
		this.rankupFlag = 0;

		this.rewardGold = 111;

		this.rewardExp = 222;

		// battleSetList has no initializer, so at this point it is always null and a new list is
		// created.
		if ( this.battleSetList == null )
		{
			this.battleSetList = new List<InfoBattleSetListData>();
		}

		// Arguments are treasure flag, first flag, MVP flag and points in that order. This entry
		// gives treasureFlag 1, firstFlag 0, mvpFlag 0 and 4 points, and through that constructor
		// it also gets mdFlag 0, lsFlag 0 and iconType 2.
		this.battleSetList.Add( new InfoBattleSetListData( 1, 0, 0, 4 ) );
		this.battleSetList.Add( new InfoBattleSetListData( 0, 0, 0, 0 ) );
		this.battleSetList.Add( new InfoBattleSetListData( 1, 1, 1, 8 ) );
	}
	#region Public Property

	/// <summary>
	/// 昇格フラグ
	/// </summary>
	public uint RankupFlag
	{
		get { return this.rankupFlag; }
	}

	/// <summary>
	/// ポイント
	/// </summary>
	public uint Point
	{
		get { return this.point; }
	}

	/// <summary>
	/// ゴールド報酬
	/// </summary>
	public uint RewardGold
	{
		get { return this.rewardGold; }
	}

	/// <summary>
	/// 経験値報酬
	/// </summary>
	public uint RewardExp
	{
		get { return this.rewardExp; }
	}

	/// <summary>
	/// ダンジョン入場回数
	/// </summary>
	public uint BattleCount
	{
		get { return this.battleCount; }
	}


	/// <summary>
	/// バトルキャンペーン1回ごとのポイント表示情報
	/// </summary>
	public List<InfoBattleSetListData> BattleSetList
	{
		get { return this.battleSetList; }
	}



	/// <summary>
	/// キャラのレベルアップ情報
	/// </summary>
	public NewResponceLevelData LevelData
	{
		get{ return this.levelData; }
	}
	/// <summary>
	/// API結果により追加、変更されたアイテムリスト
	/// </summary>
	public List<UserItemJsonData> UserItemList
	{
		get { return this.userItemList; }
	}

	/// <summary>
	/// アバターIDリスト
	/// </summary>
	public IList<AvatarId> GetAvatarList
	{
		// AsReadOnly wraps rather than copies the list, and it needs getAvatarList to be non-null,
		// which OnAfterDeserialize guarantees.
		get{ return this.getAvatarList.AsReadOnly(); }
	}
	/// <summary>
	/// ユニットリスト
	/// </summary>
	public List<object> UserUnitList
	{
		get{ return this.userUnitList; }
	}
	/// <summary>
	/// 搭乗機IDリスト
	/// </summary>
	public IList<VehicleId> GetVehicleList
	{
		get{ return this.getVehicleList.AsReadOnly(); }
	}
	/// <summary>
	/// 搭乗機リスト
	/// </summary>
	public List<object> UserVehicleList
	{
		get{ return this.userVehicleList; }
	}
	#endregion Public Property

	/// <summary>
	/// C#クラスからJSONにデシリアライズされた直後に実行される関数
	/// </summary>
	public void OnAfterDeserialize()
	{
		if (this.userItemList == null)
		{
			this.userItemList = new List<UserItemJsonData>();
		}

		if (this.getAvatarList == null)
		{
			this.getAvatarList = new List<BattleCampaignGetSetResultData.AvatarId>();
		}

        // The vehicle id list and the two object lists get the same treatment, so none of the list
        // properties returns null after this method runs.
        if ( this.getVehicleList == null ) {
            this.getVehicleList = new List<BattleCampaignGetSetResultData.VehicleId>();
        }

        if ( this.userUnitList == null ) {
            this.userUnitList = new List<object>();
        }

        if ( this.userVehicleList == null ) {
            this.userVehicleList = new List<object>();
        }
    }

	#region CLASS

	/// <summary>
	/// 獲得アイコンIDリスト
	/// </summary>
	[Serializable]
	public struct AvatarId
	{
		/// <summary>
		/// アバターID
		/// </summary>
		public uint avatarId;
	}

	/// <summary>
	/// 獲得搭乗機IDリスト
	/// </summary>
	[Serializable]
	public struct VehicleId
	{
		/// <summary>
		/// 搭乗機ID
		/// </summary>
		public uint vehicleId;
	}

	#endregion CLASS
}
