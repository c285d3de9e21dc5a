using System;
using UnityEngine;

/// <summary>
/// 説明
/// </summary>
[Serializable]
public class InfoDescriptionData : BaseAPIDeserializeData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InfoDescriptionData()
	{
	}

	// 説明見出し
	[SerializeField] private string title;
	/// <summary>説明見出し</summary>
	public string Title { get { return this.title; } }
	// 説明本文
	[SerializeField] private string description;
	/// <summary>説明本文</summary>
	public string Description { get { return this.description; } }
}
