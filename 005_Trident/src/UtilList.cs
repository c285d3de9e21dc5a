/*
 * Adds index-based extension helpers for IList: each walks the list once by index, reading Count
 * before the loop, and applies the caller's delegate to each element, or in Find only until the
 * first match.
 */
using System;
using System.Collections.Generic;

public static class UtilList
{
    /// <summary>
    /// Returns default(T1), null or zero, when nothing matches, so a matching element equal to
    /// default looks the same as no match.
    /// </summary>
    public static T1 Find<T1, T2>(this IList<T1> list, T2 arg, Func<T1, T2, bool> match)
    {
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            if (match(list[i], arg) == true)
            {
                return list[i];
            }
        }
        return default(T1);
    }

    /// <summary>
    /// An empty list returns default(T2); ties keep the first maximum because only a strictly
    /// greater value replaces it.
    /// </summary>
    public static T2 Max<T1, T2>(this IList<T1> list, Func<T1, T2> target) where T2 : IComparable<T2>
    {
        if (0 < list.Count)
        {
            T2 max = target(list[0]);
            for (int i = 1, cnt = list.Count; i < cnt; ++i)
            {
                T2 nxt = target(list[i]);
                if (nxt.CompareTo(max) > 0)
                {
                    max = nxt;
                }
            }
            return max;
        }
        return default(T2);
    }

    public static void ForEachByArg<T1, T2>(this IList<T1> list, T2 arg, Action<T1, T2> action)
    {
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            action(list[i], arg);
        }
    }

    /// <summary>
    /// Adds in the default unchecked context, so a total past int.MaxValue wraps to a negative
    /// number.
    /// </summary>
    public static int Sum<T>(this IList<T> list, Func<T, int> func)
    {
        int sum = 0;
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            sum += func(list[i]);
        }
        return sum;
    }

    public static float Sum<T>(this IList<T> list, Func<T, float> func)
    {
        float sum = 0;
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            sum += func(list[i]);
        }
        return sum;
    }

}
