/*
 * Holds appeal effect data parsed from a JSON file as a static singleton, looked up by unit ID and
 * avatar number. Create reads the file through FileManager, synchronously or asynchronously, and
 * parses it with UnityJSONWrapper.Load, but only while no instance exists. The deserialization
 * callbacks turn string IDs into numbers and build a two-level dictionary from the flat unitDatas
 * list. The completion flag that IsReadComplete reports is set only in OnAfterDeserialize. The
 * nested types give read-only access to per-animation lists of effect entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]

/// <summary>
/// アピールエフェクト制御データ.
/// </summary>
public class AppealEffectJSONData : ISerializationCallbackReceiver
{
	private static AppealEffectJSONData s_Instance;
	/// <summary>
	/// Does nothing while an instance exists; call Release first to load again. The error and
	/// completion handlers are empty, so s_Instance is assigned only by the success handler.
	/// </summary>
	public static void Create(string fileName, bool isAsync = false)
	{
		if (s_Instance != null)
			return;
		FileManager.Read(fileName,
		(reader) =>
		{
			s_Instance = UnityJSONWrapper.Load<AppealEffectJSONData>(reader.ReadToEnd());
		},
		(error) =>
		{
		},
		() =>
		{
		},
		isAsync);
	}
	public static bool IsReadComplete()
	{
		// Returns false until the instance is assigned.
		return s_Instance != null && s_Instance.m_IsLoadComplete;
	}
	public static void Release()
	{
		s_Instance = null;
	}
	/// <summary>
	/// Returns null when either ID is not found.
	/// </summary>
	public static UnitEffectData GetEffectData(uint unitId, int avatarNo)
	{
		return s_Instance[unitId, avatarNo];
	}
	/// <summary>
	/// Flat form used only during serialization; after deserialization it is emptied and the
	/// dictionary holds the data.
	/// </summary>
	[SerializeField]
	private List<UnitEffectData> unitDatas = new List<UnitEffectData>();
	/// <summary>
	/// Maps unit ID to avatar number to data.
	/// </summary>
	private Dictionary<uint, Dictionary<int, UnitEffectData>> m_UnitDataDict = new Dictionary<uint, Dictionary<int, UnitEffectData>>();
	private bool m_IsLoadComplete;
	/// <summary>
	/// ユニットID、AvaterNoから対応したアピールエフェクトデータを取得する.
	/// </summary>
	public UnitEffectData this[uint unitId, int avatarNo]
	{
		get
		{
			Dictionary<int, UnitEffectData> table;
			if (!m_UnitDataDict.TryGetValue(unitId, out table))
			{
				return null;
			}
			UnitEffectData result;
			if (!table.TryGetValue(avatarNo, out result))
			{
				return null;
			}
			return result;
		}
	}

	public void OnBeforeSerialize()
	{
		unitDatas.Clear();
		// Flattens every avatar entry of every unit back into the list.
		var e = m_UnitDataDict.Values.GetEnumerator();
		while (e.MoveNext())
		{
			unitDatas.AddRange(e.Current.Values);
		}
	}

	public void OnAfterDeserialize()
	{
		Debug.Log("null" + unitDatas == null);
		for (int i = 0, count = unitDatas.Count; i < count; i++)
		{
			var unitData = unitDatas[i];
			// A later entry with the same unit and avatar replaces the earlier one.
			if (m_UnitDataDict.ContainsKey(unitData.UnitId))
			{
				var avatarDataDict = m_UnitDataDict[unitData.UnitId];
				avatarDataDict[unitData.AvatarNo] = unitData;
			}
			else
			{
				var avatarDataDict = new Dictionary<int, UnitEffectData>();
				avatarDataDict.Add(unitData.AvatarNo, unitData);
				m_UnitDataDict[unitData.UnitId] = avatarDataDict;
			}
		}

		unitDatas.Clear();
		// Setting Capacity to 0 frees the list's storage once the dictionary holds the data.
		unitDatas.Capacity = 0;
		// Set only here, so IsReadComplete stays false unless the parser invokes this callback.
		m_IsLoadComplete = true;
	}

	/// <summary>
	/// ユニット、AvatarNo毎の制御データ.
	/// </summary>
	[Serializable]
	public class UnitEffectData : ISerializationCallbackReceiver
	{
		/// <summary>
		/// The IDs are stored as text in the data and parsed in OnAfterDeserialize; uint.Parse and
		/// int.Parse throw on empty or non-numeric text, while text such as "12" becomes 12.
		/// </summary>
		[SerializeField]
		private string unitId;
		[SerializeField]
		private string avatarNo;
		[SerializeField]
		private AnimData[] animDatas = new AnimData[0];
		/// <summary>
		/// ユニットID.
		/// </summary>
		public uint UnitId
		{
			get;
			private set;
		}
		/// <summary>
		/// アバターNo.
		/// </summary>
		public int AvatarNo
		{
			get;
			private set;
		}
		/// <summary>
		/// 毎アニメーション制御データに対するインデクサ.
		/// </summary>
		public AnimData this[int index]
		{
			get { return animDatas[index]; }
		}
		/// <summary>
		/// 毎アニメーション制御データ要素数.
		/// </summary>
		public int Length
		{
			get
			{
				return animDatas.Length;
			}
		}

		public void OnBeforeSerialize()
		{
			unitId = UnitId.ToString();
			avatarNo = AvatarNo.ToString();
		}
		public void OnAfterDeserialize()
		{
			UnitId = uint.Parse(unitId);
			AvatarNo = int.Parse(avatarNo);
		}
	}
	/// <summary>
	/// 各エフェクトの再生制御データ.
	/// </summary>
	[Serializable]
	public class EffectData
	{
		[SerializeField]
		private string nodeName;
		[SerializeField]
		private string effectPath;
		[SerializeField]
		private float startTime;
		[SerializeField]
		private Vector3 positionOffset = Vector3.zero;
		[SerializeField]
		private Vector3 rotation = Vector3.zero;
		/// <summary>
		/// The initializers give -1 and true whenever the parser leaves these fields unset.
		/// </summary>
		[SerializeField]
		private float stopTime = -1;
		[SerializeField]
		private bool fromResource = true;
		/// <summary>
		/// 再生先ノード名.
		/// </summary>
		public string Node
		{
			get { return nodeName; }
		}
		/// <summary>
		/// 位置オフセット.
		/// </summary>
		public Vector3 PositionOffset
		{
			get { return positionOffset; }
		}
		/// <summary>
		/// エフェクトパス.
		/// </summary>
		public string EffectPath
		{
			get { return effectPath; }
		}
		/// <summary>
		/// 開始時間（正規化時間）.
		/// </summary>
		public float StartTime
		{
			get { return startTime; }
		}
		/// <summary>
		/// 停止時間（正規化時間）.
		/// </summary>
		public float StopTime
		{
			get { return stopTime; }
		}
		/// <summary>
		/// 回転.
		/// </summary>
		public Vector3 Rotation
		{
			get { return rotation; }
		}
		/// <summary>
		/// Resources 参照されているかどうか
		/// </summary>
		public bool FromResource
		{
			get { return fromResource; }
		}
	}
	/// <summary>
	/// アニメーション毎の制御データ.
	/// </summary>
	[Serializable]
	public class AnimData
	{
		/// <summary>
		/// Must match the animation name that AppealEffect registers its callbacks under.
		/// </summary>
		[SerializeField]
		private string animName;
		[SerializeField]
		private EffectData[] effectDatas = new EffectData[0];
		/// <summary>
		/// エフェクト制御データに対するインデクサ.
		/// </summary>
		public EffectData this[int index]
		{
			get { return effectDatas[index]; }
		}
		/// <summary>
		/// エフェクト制御データ要素数.
		/// </summary>
		public int Length
		{
			get { return effectDatas.Length; }
		}
		/// <summary>
		/// アニメーション名.
		/// </summary>
		public string AnimName
		{
			get { return animName; }
		}
	}
}
