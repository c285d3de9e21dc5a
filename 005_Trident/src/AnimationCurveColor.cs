/*
 * Holds four serialized curves, one per color channel, and turns them into a Color at a given time
 * and into a total duration. Evaluate samples each curve at the same time, and GetLength scans
 * every key of all four curves for the latest time.
 */
using System;
using UnityEngine;

/// <summary>
/// 色用のアニメーションカーブのクラス
/// </summary>
[Serializable]
public class AnimationCurveColor
{
    [SerializeField]
    private AnimationCurve      m_Red = new AnimationCurve();
    [SerializeField]
    private AnimationCurve      m_Green = new AnimationCurve();
    [SerializeField]
    private AnimationCurve      m_Blue = new AnimationCurve();
    [SerializeField]
    private AnimationCurve      m_Alpha = new AnimationCurve();

    /// <summary>
    /// 補完カーブで色の補完
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public Color Evaluate( float time )
    {
        // The channels are not clamped, so curve values outside 0 to 1 go into the Color as they
        // are.
        return  new Color(m_Red.Evaluate(time), m_Green.Evaluate(time), m_Blue.Evaluate(time), m_Alpha.Evaluate(time));
    }

    public float GetLength()
    {
        // Starts at 0, so empty curves, or keys only at negative times, give 0; red keys at 0 and
        // 1 with alpha keys at 0 and 2.5 give 2.5.
        float retLength = 0;
        // 全部の時間比較
        foreach( var key in m_Red.keys )
        {
            if( retLength < key.time )
            {
                retLength = key.time;
            }
        }
        foreach( var key in m_Green.keys )
        {
            if( retLength < key.time )
            {
                retLength = key.time;
            }
        }
        foreach( var key in m_Blue.keys )
        {
            if( retLength < key.time )
            {
                retLength = key.time;
            }
        }
        foreach( var key in m_Alpha.keys )
        {
            if( retLength < key.time )
            {
                retLength = key.time;
            }
        }

        return retLength;
    }
}
