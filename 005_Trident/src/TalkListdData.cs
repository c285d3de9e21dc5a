/*
 * Talk API payload holding a single message string filled by JsonUtility.
 */
using System;
using UnityEngine;

/// <summary>
/// 会話APIデータ.
/// </summary>
[Serializable]
public class TalkListdData : BaseAPIDeserializeData
{
	[SerializeField]
	string message;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public TalkListdData()
	{
	}

	/// <summary>
	/// メッセージプロパティ.
	/// </summary>
	public string Message
	{
		get { return message; }
	}

	#region ISerializationCallbackReceiver 実装
	/// <summary>
	/// Overrides the base post-deserialize hook and adds no work.
	/// </summary>
	override public void OnAfterDeserialize()
	{
	}
	#endregion //ISerializationCallbackReceiver 実装
}
