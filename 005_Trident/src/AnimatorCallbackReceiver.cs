/*
 * Attaches C# callbacks to points in time within clips used by this object's Animator. The
 * AddCallback variants search the runtime controller's clips by name and store the callback in a
 * dictionary under a key the caller chooses. They then add an animation event that names
 * RecieveCallback, with the key as its string parameter. When playback hits that event, Unity
 * calls RecieveCallback by name here, which runs the callback stored for the key. The finish
 * variants place the event at the clip's length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// AnimationClip にコールバックを、指定した時間に処理する
/// </summary>
[RequireComponent (typeof(Animator))]
public class AnimatorCallbackReceiver : MonoBehaviour
{
    /// <summary>
    /// Has to equal the receiving method's name, since animation events locate their receiver by
    /// this string.
    /// </summary>
    private static readonly string CALLBACK_FUNC_NAME = "RecieveCallback";

    /// <summary>
    /// コールバックデータ
    /// </summary>
    private class CallbackData
    {
        /// <summary>
        /// ExecuteCallback always invokes this field; the generic subclass sets it to a wrapper.
        /// </summary>
        protected Action m_Callback;

        public CallbackData( Action callback )
        {
            m_Callback = callback;
        }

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

            // Events carry only the key string, so the argument is kept here and supplied when the
            // wrapper runs.
            m_Callback = ExecuteCallbackWithArgument;
        }

        private void ExecuteCallbackWithArgument()
        {
            m_CallbackWithArgument(m_Argument);
        }

        private Action<T>   m_CallbackWithArgument;
        private T           m_Argument;
    }

    Animator                    m_Animation;
    /// <summary>
    /// One key maps to one callback across every clip this component handles.
    /// </summary>
    Dictionary<string, CallbackData>   m_ActionDictionary = new Dictionary<string, CallbackData>();
    private Animator CachedAnimator
    {
        get
        {
            if( m_Animation == null )
            {
                m_Animation = GetComponent<Animator>();
            }

            return m_Animation;
        }
    }

    /// <summary>
    /// AnimationClipの、time時間のタイミングでcallback呼び出し
    /// </summary>
    public void AddCallback( string animName, string key, float time, Action callback )
    {
        // すでに登録済み
        if( m_ActionDictionary.ContainsKey(key) )
        {
            // Reusing a key keeps the first callback and ignores the new one.
            return;
        }

        var clip = GetClip(animName);

        if( clip == null )
        {
            return;
        }

        m_ActionDictionary.Add(key, new CallbackData(callback));
        // The entry is added before the scan, so an identical event already on the clip just
        // starts firing into the new callback.
        foreach( var clipEvent in clip.events )
        {
            // 同じ登録がしてあったらaddEventしない( Keyは違うかもしれん
            if( clipEvent.functionName.Equals(CALLBACK_FUNC_NAME) 
                && Mathf.Approximately(clipEvent.time, time) 
                && clipEvent.stringParameter.Equals(key) )
            {
                return;
            }
        }

        AnimationUtility.AddEvent(clip, CALLBACK_FUNC_NAME, time, key);
    }

    /// <summary>
    /// AnimationClipの最後のタイミングでcallback呼び出し
    /// </summary>
    public void AddCallback( string animName, string key, Action callback )
    {
        // すでに登録済み
        if( m_ActionDictionary.ContainsKey(key) )
        {
            return;
        }

        var clip = GetClip(animName);

        if( clip == null )
        {
            return;
        }

        // This overload registers at the clip's end directly, reading clip.length itself, and
        // matches existing events against that length.
        m_ActionDictionary.Add(key, new CallbackData(callback));

        // Like the timed overload, an identical end-of-clip event is not added twice.
        foreach( var clipEvent in clip.events )
        {
            if( clipEvent.functionName.Equals(CALLBACK_FUNC_NAME)
                && Mathf.Approximately(clipEvent.time, clip.length)
                && clipEvent.stringParameter.Equals(key) )
            {
                return;
            }
        }

        AnimationUtility.AddEvent(clip, CALLBACK_FUNC_NAME, clip.length, key);
    }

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

        // This overload matches the time with exact equality and the key with ==, where the others
        // use Mathf.Approximately and Equals, so an event at a nearly equal time counts as
        // different here.
        for( int i = 0; i < clip.events.Length; ++i )
        {
            var clipEvent = clip.events[i];

            // 同じ登録がしてあったらaddEventしない( Keyは違うかもしれん
            if( clipEvent.functionName == CALLBACK_FUNC_NAME &&
                clipEvent.time == time &&
                clipEvent.stringParameter == key )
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

        // Resolves the clip only to read its length; the timed overload then looks it up again.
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

    /// <summary>
    /// アニメーションクリップ取得
    /// </summary>
    private AnimationClip GetClip( string animName )
    {
        try
        {
            // Returns the first clip with the given name among the controller's clips; if several
            // share that name, the later ones are never reached.
            foreach (var item in CachedAnimator.runtimeAnimatorController.animationClips)
            {
                if (item.name.Equals(animName))
                {
                    return item;
                }
            }
        }
        catch( Exception )
        {
            // Any exception, for example when the Animator has no controller, gives null just like
            // a missing name.
            return null;
        }

        return null;
    }

    /// <summary>
    /// コールバックもらう.
    /// </summary>
    /// <param name="key">Key.</param>
    private void RecieveCallback( string key )
    {
        // A key with no stored callback is ignored rather than throwing.
        if( !m_ActionDictionary.ContainsKey(key) )
        {
            return;
        }

        m_ActionDictionary[key].ExecuteCallback();
    }
}
