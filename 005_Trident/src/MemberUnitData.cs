using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 編成ユニットデータ
/// </summary>
public class MemberUnitData : BaseData
{
	#region Member Valiables

	/// <summary>
	/// リスト順序
	/// </summary>
	public ushort no
	{
		get;
		private set;
	}

	/// <summary>
	/// プレイヤーのユーザID
	/// </summary>
	public ulong userId
	{
		get;
		private set;
	}

	/// <summary>
	/// 編成ユニットのデータ
	/// </summary>
	public UserUnitData unitData
	{
		get;
		private set;
	}

	#endregion // Member Valiables
	
	// インスタンス生成
	public MemberUnitData(Dictionary<string, object> data)
	{
		// リスト順序
		this.no = DataGetter.GetDictData<ushort>(data, "no");
		
		// プレイヤーのユーザID
		this.userId = DataGetter.GetDictData<ulong>(data, "userId");
		
		// 編成ユニットのデータ
		this.unitData = new UserUnitData( DataGetter.GetDictData < Dictionary < string, object >> (data , "unitData") );
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MemberUnitData()
	{
		this.no = 0;
		this.userId = 0;
		// Empty placeholder: no 0 and userId 0 mean no real member.
		this.unitData = new UserUnitData();
	}
}
