using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミッション情報
/// </summary>
public class ResultMissionData : RewardData 
{
	#region Member Valiables

	/// <summary>
	/// 成功フラグ
	/// </summary>
	public bool successFlag
	{
		get;
		private set;
	}

	/// <summary>
	/// 挑戦難易度
	/// </summary>
	public uint difficulty
	{
		get;
		private set;
	}

	/// <summary>
	/// ミッション概要
	/// </summary>
	public string description
	{
		get;
		private set;
	}

	/// <summary>
	/// ミッション状態
	/// </summary>
	public ResultMissionData.eClearKind clearKind
	{
		get;
		private set;
	}
	
	#endregion Member Valiables

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="data"></param>
	public ResultMissionData(Dictionary<string, object> data) 
		: base(data)
	{
		// The base constructor has already parsed the reward fields and the image name from the
		// same dictionary.
		successFlag = DataGetter.GetDictData<int>(data, "successFlag") == TorokkoConst.API_RESPONSE_FLAG_TRUE_VALUE;
		this.description = DataGetter.GetDictData<string>(data, "description");
		// The raw server value is cast without a range check, so unknown numbers yield undefined
		// enum values.
		this.clearKind = (ResultMissionData.eClearKind)DataGetter.GetDictData<int>(data, "clearKind");
		this.difficulty = DataGetter.GetDictData<uint>(data, "difficulty");
	}

	/// <summary>
	/// ミッション状態
	/// </summary>
	public enum eClearKind
	{
		/// <summary>
		/// なし
		/// </summary>
		None = 0,
		/// <summary>
		/// クリアならず
		/// </summary>
		NotClear,
		/// <summary>
		/// クリア
		/// </summary>
		Clear,
		/// <summary>
		/// クリア済み
		/// </summary>
		AlreadyCleared,
	}
}
