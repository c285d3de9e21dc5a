/*
 * Builds a string-keyed lookup of AnimationCurveVector3 values from the serialized m_Curves array
 * when the asset is enabled, and empties it on disable. Contains and Get see entries only after
 * OnEnable has filled the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class AnimationCurveVector3Dictionary : ScriptableObject {


    [SerializeField]
    Item[] m_Curves = new Item[0];

    Dictionary<string, AnimationCurveVector3> m_AnimCurveDict = new Dictionary<string, AnimationCurveVector3>();


    [System.Serializable]
    public class Item {
        public string key;
        public AnimationCurveVector3 curve;
    }


    void OnEnable() {
        for (int i = 0; i < m_Curves.Length; ++i) {
            // Add throws if two items share a key or a key is null, which stops the fill partway.
            m_AnimCurveDict.Add( m_Curves[i].key, m_Curves[i].curve );
        }
    }

    void OnDisable() {
        m_AnimCurveDict.Clear();
    }


    public bool Contains( string key ) {
        return m_AnimCurveDict.ContainsKey( key );
    }

    public AnimationCurveVector3 Get( string key ) {
        // An unknown key throws KeyNotFoundException, so call Contains first when the key may be
        // absent.
        return m_AnimCurveDict[key];
    }
}
