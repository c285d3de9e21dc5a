/*
 * Carries the result of the point-recovery API: the changed item list and the point value after
 * recovery. As an ISerializationCallbackReceiver, Unity calls OnAfterDeserialize after filling the
 * fields, and that call swaps a missing item list for an empty one.
 * UserBattleCampaignData.CurePoint copies Point from here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>バトルキャンペーンポイント回復API結果データ</summary>
[Serializable]
public class BattleCampaignCurePointResultData: BaseResponseData, ISerializationCallbackReceiver
{
	// アイテムリスト
	[SerializeField]
	private List<UserItemJsonData> userItemList;

	// 現状ポイント
	[SerializeField]
	private int point;

	/// <summary>アイテムリスト</summary>
	public List<UserItemJsonData> UserItemList { get { return this.userItemList; } }
	/// <summary>現状ポイント</summary>
	public int Point { get { return this.point; } }


	/// <summary>
	/// JSONからC#クラスにシリアライズする際は実装してはいけない
	/// </summary>
	public void OnBeforeSerialize()
	{
		Debug.LogError("OnBeforeSerialize is not supported by " + GetType());
	}

	/// <summary>
	/// C#クラスからJSONにデシリアライズされた直後に実行される関数
	/// </summary>
	public void OnAfterDeserialize()
	{
		if (userItemList == null)
		{
			userItemList = new List<UserItemJsonData>();
		}
	}
}
