/*
 * Gathers float maths helpers for angles, distances, time windows and byte sizes, most of them
 * thin wrappers over Unity's Vector2, Vector3 and Mathf. The angle helpers share the PI and TWO_PI
 * constants, and GetAngleToDeg builds on GetAngleToRad and RadToDeg.
 */
using System;
using UnityEngine;

public static class UtilMath
{
    public static readonly float PI = 3.14159265f;
    public static readonly float TWO_PI = 2.0f * PI;

    public static float RadToDeg(float fRadian)
    {
        return fRadian * (180.0f / PI);
    }

    public static float DegToRad(float fDeg)
    {
        return fDeg * (PI / 180.0f);
    }

    /// <summary>
    /// Wraps an angle into 0 to TWO_PI by whole turns; exactly TWO_PI is left as is because the
    /// test is strict. For 7.0 one turn comes off, giving about 0.7168; very large inputs loop many
    /// times.
    /// </summary>
    public static float RoundPI(float fRadian)
    {
        while (fRadian > TWO_PI)
        {
            fRadian -= TWO_PI;
        }

        while (fRadian < 0.0f)
        {
            fRadian += TWO_PI;
        }

        return fRadian;
    }

    /// <summary>
    /// Same wrapping but into -PI to PI; for 4.0 one turn comes off, giving about -2.2832.
    /// </summary>
    public static float RoundPI2(float fRadian)
    {
        while (fRadian > PI)
        {
            fRadian -= TWO_PI;
        }

        while (fRadian < -PI)
        {
            fRadian += TWO_PI;
        }

        return fRadian;
    }

    public static float GetDistance(Vector3 pos1, Vector3 pos2)
    {
        return Vector3.Distance(pos1, pos2);
    }

    /// <summary>
    /// Uses localPosition, so the result is in parent space and equals world distance only when
    /// both objects share a parent.
    /// </summary>
    public static float GetDistance(GameObject obj1, GameObject obj2)
    {
        return GetDistance(obj1.transform.localPosition, obj2.transform.localPosition);
    }

    public static float GetDistance2D(Vector2 pos1, Vector2 pos2)
    {
        return Vector2.Distance(pos1, pos2);
    }

    public static float GetDistanceXY(GameObject obj1, GameObject obj2)
    {
        Vector2 pos1 = new Vector2(obj1.transform.localPosition.x, obj1.transform.localPosition.y);
        Vector2 pos2 = new Vector2(obj2.transform.localPosition.x, obj2.transform.localPosition.y);
        return GetDistance2D(pos1, pos2);
    }

    public static float GetDistanceXZ(GameObject obj1, GameObject obj2)
    {
        Vector2 pos1 = new Vector2(obj1.transform.localPosition.x, obj1.transform.localPosition.z);
        Vector2 pos2 = new Vector2(obj2.transform.localPosition.x, obj2.transform.localPosition.z);
        return GetDistance2D(pos1, pos2);
    }

    public static float GetDot(Vector3 v1, Vector3 v2)
    {
        return Vector3.Dot(v1, v2);
    }

    public static float GetDot2D(Vector2 v1, Vector2 v2)
    {
        return Vector2.Dot(v1, v2);
    }

    public static float GetAngleToDeg(Vector2 v1, Vector2 v2)
    {
        float fAngle = GetAngleToRad(v1, v2);
        return RadToDeg(fAngle);
    }

    /// <summary>
    /// Gives the heading of the direction from v1 to v2, not the angle between the two vectors;
    /// from (0,0) to (0,1) it is PI/2, 90 degrees. Atan2 keeps the result within -PI to PI.
    /// </summary>
    public static float GetAngleToRad(Vector2 v1, Vector2 v2)
    {
        return Mathf.Atan2(v2.y - v1.y, v2.x - v1.x);
    }

    /// <summary>
    /// Start is inclusive and end exclusive: with start 10:00 and end 11:00, a current time of
    /// 11:00 returns false.
    /// </summary>
    public static bool IsDuration(DateTime startTime, DateTime endTime, DateTime currentTime, DateTime standardTime)
    {
        TimeSpan StartTS = startTime - standardTime;
        TimeSpan EndTS = endTime - standardTime;
        TimeSpan CurrentTS = currentTime - standardTime;
        return StartTS.TotalSeconds <= CurrentTS.TotalSeconds && CurrentTS.TotalSeconds < EndTS.TotalSeconds;
    }

    public static bool IsDuration(TimeSpan startTime, TimeSpan endTime, TimeSpan currentTime, TimeSpan standardTime)
    {
        TimeSpan StartTS = startTime - standardTime;
        TimeSpan EndTS = endTime - standardTime;
        TimeSpan CurrentTS = currentTime - standardTime;
        return StartTS.TotalSeconds <= CurrentTS.TotalSeconds && CurrentTS.TotalSeconds < EndTS.TotalSeconds;
    }

    /// <summary>
    /// Divides by 1024 × 1024, so 1572864 bytes gives 1.5.
    /// </summary>
    public static float ToMegaBytes(long value)
    {
        return value / 1048576.0f;
    }

    public static float ToMegaBytes(int value)
    {
        return ToMegaBytes((long)value);
    }

}
