/*
 * Vehicle animation and action tables loaded by JsonUtility and indexed by name.
 * OnAfterDeserialize fills two dictionaries from the arrays, and OnBeforeSerialize writes the
 * dictionaries back into the arrays. GetAnimationData and GetActionData return null for unknown
 * names.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

[Serializable]
public class VehicleAnimationJsonData : ISerializationCallbackReceiver
{
    public AnimationJsonData.AnimationData[] animationList;

    public VehicleActionData[] actionList;

    Dictionary<string, AnimationJsonData.AnimationData> m_AnimationDataDict = new Dictionary<string, AnimationJsonData.AnimationData>();

    Dictionary<string, VehicleActionData> m_ActionDataDict = new Dictionary<string, VehicleActionData>();

    #region ISerializationCallbackReceiver 実装

    public void OnBeforeSerialize()
    {
        // Array order follows the order of the dictionary's Values, which is not guaranteed to
        // match the original JSON order.
        animationList = m_AnimationDataDict.Values.ToArray();
        actionList = m_ActionDataDict.Values.ToArray();
    }

    public void OnAfterDeserialize()
    {
        m_AnimationDataDict.Clear();
        // A duplicate name makes Add throw. A null array makes Array.ForEach throw
        // ArgumentNullException.
        Array.ForEach(animationList, anim =>{
                m_AnimationDataDict.Add(anim.name, anim);
            });

        m_ActionDataDict.Clear();
        Array.ForEach(actionList, action =>
            {
                m_ActionDataDict.Add(action.name, action);
            });
    }

    #endregion ISerializationCallbackReceiver 実装


    public AnimationJsonData.AnimationData GetAnimationData(string name)
    {
        if (!m_AnimationDataDict.ContainsKey(name))
        {
            return null;
        }
        return m_AnimationDataDict[name];
    }

    public VehicleActionData GetActionData(string name)
    {
        if (!m_ActionDataDict.ContainsKey(name))
        {
            return null;
        }
        return m_ActionDataDict[name];
    }


    [Serializable]
    public class VehicleActionData : AnimationJsonData.ActionData
    {
        public string playerState;

        /// <summary>
        /// Static map from each BattlePlayer.eAction name to its value, built once in the static
        /// constructor.
        /// </summary>
        static Dictionary<string, BattlePlayer.eAction> mStates = new Dictionary<string, BattlePlayer.eAction>();
        static VehicleActionData()
        {
            BattlePlayer.eAction[] data = (BattlePlayer.eAction[])Enum.GetValues(typeof(BattlePlayer.eAction));
            Array.ForEach(data, s => { mStates.Add(s.ToString(), s); });
        }

        public BattlePlayer.eAction GetActionState()
        {
            // playerState must match an eAction name exactly. An unknown name throws
            // KeyNotFoundException, and a null one throws ArgumentNullException.
            return mStates[playerState];
        }
    }
}
