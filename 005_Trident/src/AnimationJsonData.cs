/*
 * Keeps animation and action entries in two name-keyed dictionaries and bridges them to Unity
 * serialization. Before serializing, the dictionary values are copied into the public arrays.
 * After deserializing, the arrays are loaded back into the dictionaries, which Unity does not
 * serialize itself. Lookups by name go only through the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[Serializable]
public partial class AnimationJsonData : ISerializationCallbackReceiver
{
	public ActionData[] actionList;

	public AnimationData[] animationList;

	private Dictionary<string, AnimationData> m_AnimationDataDict = new Dictionary<string, AnimationData>();

	private Dictionary<string, ActionData> m_ActionDataDict = new Dictionary<string, ActionData>();


	public AnimationJsonData()
	{}

	#region ISerializationCallbackReceiver

	public void OnBeforeSerialize()
	{
		this.animationList = this.m_AnimationDataDict.Values.ToArray();
		
		this.actionList = this.m_ActionDataDict.Values.ToArray();
	}

	public void OnAfterDeserialize()
	{
		// Both dictionaries are cleared first so a repeated deserialize keeps no stale entries. A
		// duplicate name makes Dictionary.Add throw.
		this.m_AnimationDataDict.Clear();
		Array.ForEach(this.animationList, (anim)=>{
			this.m_AnimationDataDict.Add(anim.name, anim);
		});

		this.m_ActionDataDict.Clear();
		
		Array.ForEach(this.actionList, (action)=>{
			this.m_ActionDataDict.Add(action.name, action);
		});
	}

	#endregion

	#region 取得メソッド

	/// <summary>
	/// Returns null for an unknown name instead of throwing.
	/// </summary>
	public AnimationData GetAnimationData(string name)
	{
		if(!m_AnimationDataDict.ContainsKey(name))
		{
			return null;
		}

		return m_AnimationDataDict[name];
	}

	public ActionData GetActionData(string name)
	{
		if(!m_ActionDataDict.ContainsKey(name))
		{
			return null;
		}

		return m_ActionDataDict[name];
	}

	#endregion
}
