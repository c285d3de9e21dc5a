/*
 * Battle history record. It holds the user and guild ids, the best class and ranking with its map,
 * and the class and ranking at first, second and third place. It also counts top-100 finishes and
 * class reaches, and holds names with existence flags for the top three. The ids arrive as strings
 * and are parsed to ulong after deserialization. Everything else is a serialized field exposed as
 * is, and each existence flag reads true for any nonzero value.
 */
using UnityEngine;
using System;

/// <summary>
/// バトルの戦歴のデータを受けるクラス
/// </summary>
[System.Serializable]
public class HistoryData : BaseAPIDeserializeData
{
	[SerializeField]
	private string									userId;		//ユーザーID
	/// <summary>
	/// Set only in OnAfterDeserialize; stays 0 when the source string is null, empty or not a valid
	/// number.
	/// </summary>
	public ulong										UserId			{ get ; private set; }
	[SerializeField]
	private string									guildId;	//ギルドID
	/// <summary>
	/// Parsed from guildId by the same rule as UserId.
	/// </summary>
	public ulong										Guildid			{ get; private set; }

	[SerializeField]
	private uint									maxClass;	// 最高到達クラス
	public  uint									MaxClass		{ get{ return maxClass; } }
	[SerializeField]
	private uint									maxRanking;	// 最高順位
	public  uint									MaxRanking		{ get{ return maxRanking; } }
	[SerializeField]
	private uint									maxMapId;	// 最高順位のMapId
	public  uint									MaxMapId		{ get{ return maxMapId; } }
	[SerializeField]
	private uint									firstClass;	// 1位時のクラス
	public  uint									FirstClass		{ get{ return firstClass; } }
	[SerializeField]
	private uint									firstRanking;	// 1位時のランキング
	public  uint									FirstRanking	{ get{ return firstRanking; } }
	[SerializeField]
	private uint									secondClass;	// 2位時のクラス
	public  uint									SecondClass		{ get{ return secondClass; } }
	[SerializeField]
	private uint									secondRanking;	// 2位時のランキング
	public  uint									SecondRanking	{ get{ return secondRanking; } }
	[SerializeField]
	private uint									thirdClass;	// 3位時のクラス
	public  uint									ThirdClass		{ get{ return thirdClass; } }
	[SerializeField]
	private uint									thirdRanking;	// 3位時のランキング
	public  uint									ThirdRanking	{ get{ return thirdRanking; } }
	[SerializeField]
	private uint									top100Count;	// Top100入りした回数
	public  uint									Top100Count		{ get{ return top100Count; } }
	[SerializeField]
	private int										sClassCount;	// Sクラスに到達した回数
	public  int										SClassCount		{ get{ return sClassCount; } }
	[SerializeField]
	private int										aClassCount;	// Aクラスに到達した回数
	public  int										AClassCount		{ get{ return aClassCount; } }
	[SerializeField]
	private int										bClassCount;	// Bクラスに到達した回数
	public  int										BClassCount		{ get{ return bClassCount; } }
	[SerializeField]
	private string									maxName;	// 最高ティアを達成したユーザー名
	public  string									MaxName			{ get{ return maxName; } }
	[SerializeField]
	private uint									firstExistFlag;	// 1位存在フラグ
	/// <summary>
	/// Any nonzero value counts as existing, unlike the equals-1 flags in other response types, so
	/// a flag of 2 still reads true.
	/// </summary>
	public  bool									FirstExistFlag	{ get{ return firstExistFlag != 0; } }
	[SerializeField]
	private string									firstName;	// 1位のユーザー名
	public  string									FirstName		{ get{ return firstName; } }
	[SerializeField]
	private uint									secondExistFlag;	// 2位存在フラグ
	public  bool									SecondExistFlag	{ get{ return secondExistFlag != 0; } }
	[SerializeField]
	private string									secondName;	// 2位のユーザー名
	public  string									SecondName		{ get{ return secondName; } }
	[SerializeField]
	private uint									thirdExistFlag;	// 3位存在フラグ
	public  bool									ThirdExistFlag	{ get{ return thirdExistFlag != 0; } }
	[SerializeField]
	private string									thirdName;	// 3位のユーザー名
	public  string									ThirdName		{ get{ return thirdName; } }


	public override void OnAfterDeserialize()
	{
		//null/空文字はよくわからない変換が行われるため厳重に
		//userId
		if(userId != null && !string.IsNullOrEmpty(userId))
		{
			ulong ul;
			// A nonempty string that fails to parse, such as a negative number, sets UserId to 0,
			// because TryParse writes 0 on failure.
			ulong.TryParse(this.userId, out ul);
			this.UserId	   		= ul;
		}
		//ギルドID
		if(guildId != null && !string.IsNullOrEmpty(guildId))
		{
			ulong ul;
			// Same rule for the guild id: an unparsable value stores 0.
			ulong.TryParse(this.guildId, out ul);
			this.Guildid   		= ul;
		}

	}
}
