/*
 * Holds one reward's kind, ID, count, rare flag and image name, built either from a server
 * dictionary or from explicit values. Both constructors fall back to GetRewardImageName when no
 * image name is supplied. ChangerewardImg and AddCount can change the image name or the count
 * afterwards. The static helpers map a kind and ID to a display name or a resource subgroup, and
 * total the free gold in a list. ResultMissionData derives from this class and reuses the
 * dictionary constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 報酬情報
/// </summary>
public class RewardData : BaseData 
{
	/// <summary>報酬種別. DAILY_MISSION_PTはキャラ背景を付ける種別(6)</summary>
	public enum eKind : byte { UNIT = TorokkoConst.eRewardType.UNIT, ITEM = TorokkoConst.eRewardType.ITEM, DAILY_MISSION_PT = TorokkoConst.eRewardType.AVATAR }

	#region Member Valiables

	/// <summary>
	/// 報酬種別
	/// </summary>
	public byte rewardKind
	{
		get;
		private set;
	}
	/// <summary>
	/// Typed view of the stored byte; a byte with no matching eRewardType member still casts
	/// without error.
	/// </summary>
	public TorokkoConst.eRewardType RewardKind
	{
		get { return (TorokkoConst.eRewardType)rewardKind; }
	}

	/// <summary>
	/// 報酬ID
	/// ここに0が入ってくるのは実行時エラー対象
	/// </summary>
	public uint rewardId
	{
		get;
		private set;
	}

	/// <summary>
	/// 報酬数
	/// </summary>
	public int rewardCount
	{
		// Signed, and AddCount can lower it; Count returns it cast to uint.
		get;
		private set;
	}

	/// <summary>
	/// S+フラグ
	/// </summary>
	public bool rareTreasureFlag
	{
		get;
		private set;
	}

	/// <summary>
	/// 報酬の画像名
	/// </summary>
	public string rewardImg
	{
		// Holds either the server's rewardImg or a name derived from kind and ID.
		get;
		private set;
	}

	/// <summary>
	/// ユニットの名称
	/// </summary>
	public string unitName
	{
		// Null unless the dictionary contains unitName; no constructor derives it.
		get;
		private set;
	}

	#endregion // Member Valiables

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="data"></param>
	public RewardData(Dictionary<string, object> data)
	{
		rewardKind = DataGetter.GetDictData<byte>(data, "rewardKind");
		rewardId = DataGetter.GetDictData<uint>(data, "rewardId");
		rewardCount = DataGetter.GetDictData<int>(data, "rewardCount");
		// Only the value 1 counts as rare, and a missing key gives false.
		if (data.ContainsKey("rareTreasureFlag") == true)
		{
			rareTreasureFlag = DataGetter.GetDictData<int>(data, "rareTreasureFlag") == 1;
		}
        else
        {
            rareTreasureFlag = false;
        }

		// 画像名がサーバ応答に含まれているか
		if (data.ContainsKey("rewardImg") == true)
		{
			// A present key wins even when its value is empty. The explicit-value constructor
			// differs here: it also falls back when the name is empty.
			rewardImg = DataGetter.GetDictData<string>(data, "rewardImg");
		}
		else
		{
			// 無い場合はローカルのマスタから取得
			this.rewardImg = GetRewardImageName(rewardKind, rewardId);
		}

		// ユニット名称がサーバ応答に含まれているか
		if (data.ContainsKey("unitName") == true)
		{
			unitName = DataGetter.GetDictData<string>(data, "unitName");
		}
	}

	/// <summary>
	/// イベント画面用
	/// </summary>
	/// <param name="_kind"></param>
	/// <param name="_id"></param>
	/// <param name="_count"></param>
	/// <param name="_rewardImg"></param>
	public RewardData(byte _kind, uint _id, int _count, string _rewardImg = null)
	{
		// On this path rareTreasureFlag is always false and unitName stays null.
		rewardKind = _kind;
		rewardId = _id;
		rewardCount = _count;
		rareTreasureFlag = false;
		rewardImg = _rewardImg;

		// イベント報酬取得に含まれていなかった
		if (String.IsNullOrEmpty(rewardImg) == true)
		{
			// イベント報酬に含まれない場合、ローカルのマスタから取得
			this.rewardImg = GetRewardImageName(rewardKind, rewardId);
		}

	}


	/// <summary>
	/// 報酬の画像名
	/// </summary>
	/// <param name="_img"></param>
	public void ChangerewardImg(string _img)
	{
		// Replaces the image name without any check.
		rewardImg = _img;
	}

	/// <summary>
	/// 経験値報酬データを生成
	/// </summary>
	/// <param name="_count">経験値の量</param>
	/// <returns>経験値報酬のRewardDataのインスタンス</returns>
	public static RewardData MakeExpData(int _count)
	{
		// Passes the EXP sprite name, so the constructor's fallback is not used; ID 0 is used for
		// this kind.
		return new RewardData((byte)TorokkoConst.eRewardType.EXP, 0, _count, TorokkoConst.REWARD_ITEM_EXP_SPRITE_NAME);
	}

	/// <summary>
	/// 報酬の画像名
	/// </summary>
	private static string GetRewardImageName(uint _kind, uint _id)
	{
		// ITEM asks TorokkoUtil for a sprite name and turns null into an empty string. EXP uses
		// the fixed EXP sprite, and every other kind gives an empty string.
		switch ((TorokkoConst.eRewardType)_kind)
		{
			case TorokkoConst.eRewardType.ITEM:
				{
					return TorokkoUtil.GetRewardItemSpriteName(_id) ?? string.Empty;
				}
			case TorokkoConst.eRewardType.EXP:
				{
					return TorokkoConst.REWARD_ITEM_EXP_SPRITE_NAME;
				
				}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// 個数
	/// </summary>
	public uint Count() 
	{
		return (uint)this.rewardCount;
	}
	
	/// <summary>
	/// 報酬数加算
	/// </summary>
	/// <param name="_addCount"></param>
	public void AddCount(int _addCount)
	{
		// Changes the count in place; a negative argument lowers it.
		rewardCount += _addCount;
	}

	/// <summary>
	/// 報酬名の取得
	/// </summary>
	/// <param name="rewardKind"></param>
	/// <param name="rewardId"></param>
	/// <returns></returns>
	public static string GetRewardNameOnly(uint rewardKind, uint rewardId)
	{
		// AVATAR here returns only the avatar's name, and VEHICLE returns the vehicle's name. An
		// unknown kind returns an empty string.
		string result = string.Empty;
		
		switch (rewardKind)
		{
			case (int)TorokkoConst.eRewardType.UNIT:
				// Master lookups take the ID as a decimal string.
				MasterUnit.MasterUnitData unitData = MasterUnit.Get (rewardId.ToString ());
				result = unitData.name;
				break;
			case (int)TorokkoConst.eRewardType.MAP:
				result = TextGetter.Get("Common_Map");
				break;
			case (int)TorokkoConst.eRewardType.ITEM:
				MasterItem.MasterItemData itemData = MasterItem.Get (rewardId.ToString ());
				result = itemData.name;
				break;
			case (int)TorokkoConst.eRewardType.GOLD:
				result = TextGetter.Get("Common_CountFormat_Fame");
				break;
			case (int)TorokkoConst.eRewardType.UNIT_PIECE:
				MasterUnit.MasterUnitData pieceData = MasterUnit.Get (rewardId.ToString ());
				result = pieceData.name + TextGetter.Get("Common_Format_Piece");
				break;
			case (int)TorokkoConst.eRewardType.AVATAR:
				MasterUnitAvatar.MasterUnitAvatarData avaterData = MasterUnitAvatar.Get( rewardId.ToString() );
				result = avaterData.name;
				break;
			case (int)TorokkoConst.eRewardType.VEHICLE:
				MasterVehicle.MasterVehicleData vehicleData = MasterVehicle.Get (rewardId.ToString ());
				result = vehicleData.name;
				break;
			case (int)TorokkoConst.eRewardType.EXP:
				result = String.Format( TextGetter.Get( "Common_Experience_Name" ) );
				break;
			default:
				break;
		}
		
		return result;
	}

	/// <summary>
	/// 報酬名の取得
	/// </summary>
	/// <param name="rewardKind"></param>
	/// <param name="rewardId"></param>
	/// <returns></returns>
	public static string GetRewardName(uint rewardKind, uint rewardId,uint rewardCount)
	{
		// UNIT, MAP, ITEM, GOLD and UNIT_PIECE put the name and count into
		// Common_Present_Base_Format. AVATAR and VEHICLE return just the name, and EXP formats
		// only the count.
		string result = string.Empty;
		
		switch (rewardKind)
		{
			case (int)TorokkoConst.eRewardType.UNIT:
				MasterUnit.MasterUnitData unitData = MasterUnit.Get (rewardId.ToString ());
				result = string.Format(TextGetter.Get("Common_Present_Base_Format"),unitData.name,rewardCount);
				break;
			case (int)TorokkoConst.eRewardType.MAP:
				result = string.Format(TextGetter.Get("Common_Present_Base_Format"),TextGetter.Get("Common_Map"),rewardCount);
				break;
			case (int)TorokkoConst.eRewardType.ITEM:
				MasterItem.MasterItemData itemData = MasterItem.Get (rewardId.ToString ());
				result = string.Format(TextGetter.Get("Common_Present_Base_Format"),itemData.name,rewardCount);
				break;
			case (int)TorokkoConst.eRewardType.GOLD:
				result = string.Format(TextGetter.Get("Common_Present_Base_Format"),TextGetter.Get("Common_CountFormat_Fame"),rewardCount);
				break;
			case (int)TorokkoConst.eRewardType.UNIT_PIECE:
				MasterUnit.MasterUnitData pieceData = MasterUnit.Get (rewardId.ToString ());
				result = string.Format(TextGetter.Get("Common_Present_Base_Format"),pieceData.name + TextGetter.Get("Common_Format_Piece"),rewardCount);
				break;
			case (int)TorokkoConst.eRewardType.AVATAR:
				MasterUnitAvatar.MasterUnitAvatarData avaterData = MasterUnitAvatar.Get( rewardId.ToString() );
				result = avaterData.name;
				break;
			case (int)TorokkoConst.eRewardType.VEHICLE:
				MasterVehicle.MasterVehicleData vehicleData = MasterVehicle.Get (rewardId.ToString ());
				result = vehicleData.name;
				break;
			case (int)TorokkoConst.eRewardType.EXP:
				result = String.Format( TextGetter.Get( "Common_Exp_Base_Format" ), rewardCount );
				break;
			default:
				break;
		}
		
		return result;
	}

	// 報酬の画像リソースのサブグループID
	public static ResourceManager.eSubGroupId GetRewardResrouceSubGroup(uint rewardKind)
	{
		// Defaults to Item. Kinds not listed, such as AVATAR, VEHICLE and EXP, log an error and
		// still return Item.
		ResourceManager.eSubGroupId result = ResourceManager.eSubGroupId.Item;
		
		switch (rewardKind)
		{
			case (int)TorokkoConst.eRewardType.UNIT:
				result = ResourceManager.eSubGroupId.Unit;
				break;
			case (int)TorokkoConst.eRewardType.MAP:
				result = ResourceManager.eSubGroupId.Map;
				break;
			case (int)TorokkoConst.eRewardType.ITEM:
				result = ResourceManager.eSubGroupId.Item;
				break;
			case (int)TorokkoConst.eRewardType.GOLD:
				result = ResourceManager.eSubGroupId.Item;
				break;
			case (int)TorokkoConst.eRewardType.UNIT_PIECE:
				result = ResourceManager.eSubGroupId.UnitPiece;
				break;
			default:
				Debug.LogError ("No SubGroupId");
				break;
		}
		
		return result;
	}

	/// <summary>
	/// 報酬リストから獲得エア金を算出（演出用）
	/// </summary>
	/// <param name="rewardList"></param>
	/// <returns></returns>
	public static uint CalculateGetGold(IList<RewardData> rewardList)
	{
		// Counts only ITEM rewards with the free-gold ID. For two such entries with counts 30 and
		// 20 plus an unrelated item of 5, the result is 50.
		uint resultValue = 0;
		
		for (int i = 0; i < rewardList.Count; i++)
		{
			var reward = rewardList[i];
			switch (reward.rewardKind)
			{
				case (byte)TorokkoConst.eRewardType.ITEM:
					if (reward.rewardId == TorokkoConst.ITEM_FREE_GOLD_ID)
					{
						resultValue += reward.Count ();
					}
					break;
				default:
					break;
			}
		}

		return resultValue;
	}
}
