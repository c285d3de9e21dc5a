/*
 * Wraps a single battle log entry from a response. The nested BattleLogData does its own
 * post-deserialization parsing, so this wrapper's callback does nothing, and serializing only logs
 * an error.
 */
using UnityEngine;


/// <summary>
/// 一つのみのBattleLogDataDataを取得するedserializeTypeを定義。
/// 
/// 通知で返却されてくる一つのみのBattleLogDataDataをdeserializeするもので現状使用しているのは1タグのみ
/// 基本的にBattleLogDataDataないで全てdeserializeしているので、一つだけ特殊に渡してくるものなどに対し利用
/// 
/// </summary>
[System.Serializable]
public class BattleLogDataResponse : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private BattleLogData			battleLogData;
	public 	BattleLogData			BattleLogData			{ get { return battleLogData; } }


	public void	OnBeforeSerialize()
	{
		Debug.LogError("OnBeforeSerialize is not supported by " + this.GetType());
	}

	public void	OnAfterDeserialize()
	{
	}
}
