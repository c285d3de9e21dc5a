/*
 * Lets other code attach C# callbacks to points in time within the legacy Animation clips on the
 * same GameObject. Each AddCallback variant looks up the clip by state name and stores the
 * callback in a dictionary under a key the caller chooses. It then adds an animation event that
 * names RecieveCallback and carries that key as its string parameter. When playback reaches the
 * event, Unity calls RecieveCallback by name on this component, which looks up the key and runs
 * the stored callback. The OnFinished variants place the event at the clip's length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// AnimationClip にコールバックを、指定した時間に処理する
/// </summary>
[RequireComponent (typeof(Animation))]
public class AnimationCallbackReceiver : MonoBehaviour
{
    /// <summary>
    /// Must match the receiving method's name exactly, because animation events find their receiver
    /// by this string.
    /// </summary>
    private static readonly string CALLBACK_FUNC_NAME = "RecieveCallback";

    /// <summary>
    /// コールバックデータ
    /// </summary>
    private class CallbackData
    {
        /// <summary>
        /// ExecuteCallback always invokes this field; the generic subclass points it at a wrapper
        /// instead of at the caller's delegate.
        /// </summary>
        protected Action m_Callback;

        public CallbackData( Action callback )
        {
            m_Callback = callback;
        }

        /// <summary>
        /// Lets the generic subclass build the object and set m_Callback itself.
        /// </summary>
        protected CallbackData() { }

        public void ExecuteCallback()
        {
            m_Callback();
        }
    }

    /// <summary>
    /// 引数を保持するコールバックデータ
    /// </summary>
    private class CallbackData<T> : CallbackData
    {
        public CallbackData( Action<T> callback, T argument )
        {
            m_CallbackWithArgument = callback;
            m_Argument = argument;

            // The event carries only the key string, so the argument is kept here and supplied
            // when the wrapper runs.
            m_Callback = ExecuteCallbackWithArgument;
        }

        private void ExecuteCallbackWithArgument()
        {
            m_CallbackWithArgument(m_Argument);
        }

        private Action<T>   m_CallbackWithArgument;
        private T           m_Argument;
    }

    #region private members
    Animation m_Animation;
    /// <summary>
    /// Keys are shared by every clip handled here, so one key names one callback for this
    /// component.
    /// </summary>
    Dictionary<string, CallbackData> m_ActionDictionary = new Dictionary<string, CallbackData>();
    #endregion

    #region accessor
    private Animation CachedAnimation
    {
        get
        {
            // The Animation is fetched once and then reused; RequireComponent keeps one on the
            // object.
            if( m_Animation == null )
            {
                m_Animation = GetComponent<Animation>();
            }

            return m_Animation;
        }
    }
    #endregion

    #region public method
    /// <summary>
    /// AnimationClipの、time時間のタイミングでcallback呼び出し
    /// </summary>
    public void AddCallback( string animName, string key, float time, Action callback )
    {
        // すでに登録済み
        if( m_ActionDictionary.ContainsKey(key) )
        {
            // A second registration with a key already in use is ignored, and the first callback
            // stays.
            return;
        }

        var clip = GetClip(animName);

        if( clip == null )
        {
            return;
        }

        // Like the generic overload, an identical event already on the clip is not added again.
        m_ActionDictionary.Add(key, new CallbackData(callback));

        // The callback is stored before this scan, so if a matching event is already on the clip,
        // that event starts firing into the new entry without a duplicate being added.
        for( int i = 0; i < clip.events.Length; ++i )
        {
            var clipEvent = clip.events[i];

            if( clipEvent.functionName == CALLBACK_FUNC_NAME &&
                Mathf.Approximately( clipEvent.time, time ) &&
                clipEvent.stringParameter.Equals(key) )
            {
                return;
            }
        }

        AnimationUtility.AddEvent(clip, CALLBACK_FUNC_NAME, time, key);
    }

    /// <summary>
    /// AnimationClipの、time時間のタイミングでcallback呼び出し
    /// </summary>
    public void AddCallback<T>( string animName, string key, float time, Action<T> callback, T argument )
    {
        // すでに登録済み
        if( m_ActionDictionary.ContainsKey(key) )
        {
            return;
        }

        var clip = GetClip(animName);

        if( null == clip )
        {
            return;
        }

        m_ActionDictionary.Add(key, new CallbackData<T>(callback, argument));

        for( int i = 0; i < clip.events.Length; ++i )
        {
            var clipEvent = clip.events[i];

            // 同じ登録がしてあったらaddEventしない( Keyは違うかもしれん
            if( clipEvent.functionName == CALLBACK_FUNC_NAME &&
                Mathf.Approximately( clipEvent.time, time ) &&
                clipEvent.stringParameter.Equals(key) )
            {
                return;
            }
        }

        AnimationUtility.AddEvent(clip, CALLBACK_FUNC_NAME, time, key);
    }

    /// <summary>
    /// AnimationClipの最後のタイミングでcallback呼び出し
    /// </summary>
    public void AddCallbackOnFinished( string animName, string key, Action callback )
    {
        var clip = GetClip(animName);

        if( clip == null )
        {
            return;
        }

        // The clip is fetched here only for its length; AddCallback looks it up again and
        // registers the event at the very end of the clip.
        AddCallback(animName, key, clip.length, callback);
    }

    /// <summary>
    /// AnimationClipの最後のタイミングでcallback呼び出し
    /// </summary>
    public void AddCallbackOnFinished<T>( string animName, string key, Action<T> callback, T argment )
    {
        var clip = GetClip(animName);

        if( clip == null )
        {
            return;
        }

        AddCallback(animName, key, clip.length, callback, argment);
    }
    #endregion

    #region private method
    /// <summary>
    /// アニメーションクリップ取得
    /// </summary>
    private AnimationClip GetClip( string animName )
    {
        AnimationClip clip;

        try
        {
            // An unknown name leaves no state to read a clip from, so the lookup throws; any
            // exception here becomes null, and callers then just return.
            clip = CachedAnimation[animName].clip;
        }
        catch( Exception )
        {
            return null;
        }

        return clip;
    }

    /// <summary>
    /// コールバックもらう.
    /// </summary>
    private void RecieveCallback( string key )
    {
        // An event key with no stored callback is ignored rather than throwing.
        if( !m_ActionDictionary.ContainsKey(key) )
        {
            return;
        }

        m_ActionDictionary[key].ExecuteCallback();
    }
    #endregion
}
