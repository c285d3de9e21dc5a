/*
 * Sound table parsed from JSON and indexed by tag after deserialization. GetData returns the entry
 * for a tag, or null for an unknown tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound.json[非公開クラス].
/// </summary>
[Serializable]
public class SoundJsonData : ISerializationCallbackReceiver
{
    [SerializeField]
    SoundData[] soundList;
    Dictionary<string, SoundData> mSoundDict = new Dictionary<string, SoundData>();

    #region ISerializationCallbackReceiver 実装
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        mSoundDict.Clear();
        for (int i = 0; i < soundList.Length; ++i)
        {
            SoundData data = soundList[i];
            // Dictionary.Add throws on a duplicate tag, and a null soundList throws at Length, so
            // either aborts deserialization.
            mSoundDict.Add(data.tag, data);
        }
    }
    #endregion //ISerializationCallbackReceiver 実装

    public SoundData GetData(string tag)
    {
        if (mSoundDict.ContainsKey(tag) == true)
            return mSoundDict[tag];
        return null;
    }

    [Serializable]
    public class SoundData
    {
        public string tag;
        public string name;
        public float rate;

        public SoundData()
        {
            tag = string.Empty;
            name = string.Empty;
            // rate defaults to 1.0 when the JSON omits it.
            rate = 1.0f;
        }
    }
}
