/*
 * Holds three serialized curves, one per axis, and turns them into a Vector3 at a given time, with
 * each axis evaluated on its own, and into a total duration.
 */
using System;
using UnityEngine;

/// <summary>
/// Vector3用のアニメーションカーブのクラス
/// </summary>
[Serializable]
public class AnimationCurveVector3
{
    [SerializeField]
    private AnimationCurve      m_X = new AnimationCurve();
    [SerializeField]
    private AnimationCurve      m_Y = new AnimationCurve();
    [SerializeField]
    private AnimationCurve      m_Z = new AnimationCurve();

    /// <summary>
    /// 補完カーブでベクター3を補完
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public Vector3 Evaluate( float time )
    {
        Vector3 retVec = Vector3.zero;

        retVec.x = m_X.Evaluate(time);
        retVec.y = m_Y.Evaluate(time);
        retVec.z = m_Z.Evaluate(time);

        return retVec;
    }

    public float GetLength()
    {
        // Gives the latest key time over all three curves and never goes below 0; for example, X
        // ending at 1 and Z ending at 3 gives 3.
        float retLength = 0;
        // 全部の時間比較
        foreach( var key in m_X.keys )
        {
            if( retLength < key.time )
            {
                retLength = key.time;
            }
        }
        foreach( var key in m_Y.keys )
        {
            if( retLength < key.time )
            {
                retLength = key.time;
            }
        }
        foreach( var key in m_Z.keys )
        {
            if( retLength < key.time )
            {
                retLength = key.time;
            }
        }

        return retLength;
    }
}
