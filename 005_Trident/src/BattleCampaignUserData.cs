using System;
using UnityEngine;

/// <summary>
/// バトルキャンペーンユーザデータ
/// </summary>
[Serializable]
public class BattleCampaignUserData : StandardUserData
{
	// エクスペリエンス
	[SerializeField]
	private int exp;
	/// <summary>チュートリアル状態</summary>
	public eTutorialState TutorialState { get; private set; }
	// 状態Enumは別で用意
	[SerializeField]
	private uint tutorialState;
	// デッキのid
	[SerializeField]
	private uint userDeckId;
	// デッキID
	public uint UserDeckId { get { return this.userDeckId;  } }
	// 乗り物id
	[SerializeField]
	private uint userVehicleId;
	[SerializeField]
	private uint difficulty;


	/// <summary>
	/// エクスペリエンス
	/// </summary>
	public int Exp
	{
		get { return this.exp; }
	}

	/// <summary>
	/// 難易度
	/// </summary>
	public uint Difficulty
	{
		get { return this.difficulty; }
	}

	/// <summary>
	/// TutorialState はここでコンバートされています
	/// </summary>
	public override void OnAfterDeserialize()
	{
		// The base runs first so that its post-deserialize work is done before TutorialState is
		// derived.
		base.OnAfterDeserialize();

		// The cast does not check the range, so a server value outside eTutorialState is kept as
		// an undefined enum value.
		this.TutorialState = (eTutorialState)this.tutorialState;
	}
}
