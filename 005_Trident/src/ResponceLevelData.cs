/*
 * Holds the player's level and experience before and after a battle, plus normalExp and upRate,
 * all read from a server dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// 戦闘終了時に使用するレベルデータ
/// </summary>
public class ResponceLevelData : BaseData
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ResponceLevelData(Dictionary<string, object> data)
	{
		BeforeLevel = DataGetter.GetDictData<uint>(data, "beforeLevel");
		BeforeExp = DataGetter.GetDictData<int>(data, "beforeExp");
		AfterLevel = DataGetter.GetDictData<uint>(data, "afterLevel");
		AfterExp = DataGetter.GetDictData<int>(data, "afterExp");
		NormalExp = DataGetter.GetDictData<int>(data, "normalExp");
		UpRate = DataGetter.GetDictData<float>(data, "upRate");

	}

	public uint BeforeLevel { get; private set; }
	public int BeforeExp { get; private set; }
	public uint AfterLevel { get; private set; }
	public int AfterExp { get; private set; }
	public int NormalExp { get; private set; }
	public float UpRate { get; private set; }

	public bool IsExpChanged
	{
		get {
			// True when either the experience or the level differs. For example, level 5 to 5 with
			// exp 100 to 100 gives false, while exp 100 to 120 gives true.
			return BeforeExp != AfterExp || !(BeforeLevel == AfterLevel);
		}
	}
}
