/*
 * Serializable description of a tutorial map. It holds a map ID, a tutorial ID and a list of
 * units, each with the commands it has and whether each may be used. Instances come either from
 * JsonUtility through the parameterless constructors or from code through the params constructors.
 */
using UnityEngine;

[System.Serializable]
public class TutorialMapData : BaseData
{
	/// <summary>マップID.</summary>
	[SerializeField]
	uint mapId = 0u;
	/// <summary>チュートリアルID.</summary>
	[SerializeField]
	int tutorialId = 0;
	/// <summary>
	/// Null when the parameterless constructor is used and the JSON leaves it unset.
	/// </summary>
	[SerializeField]
	TutorialUnit[] tutorialUnitArray;


	#region コンストラクタ

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public TutorialMapData(uint _mapId, int _tutorialId, params TutorialUnit[] _units)
	{
		mapId = _mapId;
		tutorialId = _tutorialId;
		// The params array is stored as passed, and calling with no units gives an empty array
		// rather than null.
		tutorialUnitArray = _units;
	}

	public TutorialMapData()
	{ }

	#endregion //コンストラクタ

	#region プロパティ

	/// <summary>マップID.</summary>
	public uint MapId { get { return mapId; } }
	public int TutorialId { get { return tutorialId; } }
	public TutorialUnit[] TutorialUnitArray { get { return tutorialUnitArray; } }

	#endregion //プロパティ


	[System.Serializable]
	public class TutorialUnit : BaseData
	{
		/// <summary>ユニットID.</summary>
		[SerializeField]
		uint unitId = 0u;
		/// <summary>
		/// Starts as an empty array; the params constructor replaces it with the given commands.
		/// </summary>
		[SerializeField]
		TutorialUnitCommand[] commandList = new TutorialUnitCommand[] { };

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public TutorialUnit(uint _unitId, params TutorialUnitCommand[] commands)
		{
			unitId = _unitId;
			commandList = commands;
		}

		public TutorialUnit()
		{ }

		#endregion //コンストラクタ

		#region プロパティ

		/// <summary>ユニットID.</summary>
		public uint UnitId { get { return unitId; } }
		public TutorialUnitCommand[] CommandList { get { return commandList; } }

		#endregion //プロパティ
	}


	[System.Serializable]
	public class TutorialUnitCommand : BaseData
	{
		/// <summary>コマンド.</summary>
		[SerializeField]
		uint commandId = 0u;
		/// <summary>コマンド使用制限.</summary>
		[SerializeField]
		int useFlag = 0;


		#region コンストラクタ

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public TutorialUnitCommand(uint _commandId, int _useFlag)
		{
			commandId = _commandId;
			// UseFlag is true only when this value is exactly 1; for example, 2 reads as false.
			useFlag = _useFlag;
		}

		public TutorialUnitCommand()
		{ }

		#endregion //コンストラクタ

		#region プロパティ

		/// <summary>コマンド.</summary>
		public uint CommandId { get { return commandId; } }
		/// <summary>コマンド使用制限.</summary>
		public bool UseFlag { get { return useFlag == 1; } }

		#endregion //プロパティ
	}
}
