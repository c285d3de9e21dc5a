/*
 * Iterator helpers for Unity coroutines that run a callback after a delay, or once a condition
 * turns false. Nothing happens until a caller starts them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class UtilCoroutine
{
    /// <summary>
    /// 指定秒数待ってからコールバックを呼ぶ
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns>
    public static IEnumerator WaitForSeconds(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>
    /// 条件を満たしている間待ってからコールバックを呼ぶ
    /// </summary>
    public static IEnumerator WaitWhile(Func<bool> condition, Action callback)
    {
        // The condition is polled once per frame. If it is already false, the callback runs
        // without waiting a frame.
        while (condition())
        {
            yield return null;
        }
        callback();
    }
}
