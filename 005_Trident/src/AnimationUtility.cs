/*
 * Extension methods that attach AnimationEvents to clips, either to a clip directly or to clips
 * found in an Animator's RuntimeAnimatorController. Every event is built by CreateAnimationEvent
 * with SendMessageOptions.DontRequireReceiver, so a receiver without the named method raises no
 * error. The start and finish helpers place the event at time 0 or at clip.length. Only the
 * three-argument Animator.AddEventOnFinished skips adding when an equal end event already exists;
 * the other methods add a new event on every call.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// AnimationClipのEventを追加するユーティリティ
/// </summary>
public static class AnimationUtility
{
    /// <summary>
    /// Adds one event with a string parameter at the given time in seconds; it is the two-argument
    /// form plus stringParameter.
    /// </summary>
    public static void AddEvent( this AnimationClip clip, string funcName, float time, string arg )
    {
        var ev = CreateAnimationEvent( funcName, time, arg );
        clip.AddEvent( ev );
    }

    public static void AddEvent( this AnimationClip clip, string funcName, float time )
    {
        var ev = CreateAnimationEvent( funcName, time );
        clip.AddEvent( ev );
    }

    static public void AddEventOnStarted( this AnimationClip clip, string funcName )
    {
        var ev = CreateAnimationEvent( funcName, 0.0f );
        clip.AddEvent( ev );
    }

    static public void AddEventOnFinished( this AnimationClip clip, string funcName )
    {
        // clip.length is in seconds, so a 1.5 s clip gets its event at time 1.5, the very end of
        // playback.
        var ev = CreateAnimationEvent( funcName, clip.length );
        clip.AddEvent( ev );
    }

    static private AnimationEvent CreateAnimationEvent( string funcName, float time )
    {
        return new AnimationEvent()
        {
            functionName = funcName,
            time = time,
            messageOptions = SendMessageOptions.DontRequireReceiver,
        };
    }
    static private AnimationEvent CreateAnimationEvent( string funcName, float time, string arg )
    {
        // The base event is built first so the string form keeps the same function name, time and
        // message options.
        var ev = CreateAnimationEvent(funcName, time);
        ev.stringParameter = arg;
        return ev;
    }

    /// <summary>
    /// Animator.clipsではClipを取得できないため、
    /// AnimationClips[]から探索する.
    /// </summary>
    static public AnimationClip GetAnimationClip( this Animator animator, string clipName )
    {
        // Needs an assigned controller. The name match is exact and case-sensitive, the first
        // matching clip in controller order wins, and null is returned when none match.
        var clips = animator.runtimeAnimatorController.animationClips;
        for ( int i = 0; i < clips.Length; ++i )
        {
            if ( clips[i].name.Equals( clipName ) )
            {
                return clips[i];
            }
        }
        return null;
    }

    [System.Obsolete("Warning!!")]
    static public void AddEventOnStarted( this Animator animator, string funcName )
    {
        // Picks by the controller's array order: the first clip here, the last clip in the next
        // method; an empty array adds nothing.
        var clips = animator.runtimeAnimatorController.animationClips;
        if ( clips.Length > 0 )
        {
            AddEventOnStarted( clips[0], funcName );
        }
    }

    [System.Obsolete("Warning!!")]
    static public void AddEventOnFinished( this Animator animator, string funcName )
    {
        var clips = animator.runtimeAnimatorController.animationClips;
        if ( clips.Length > 0 )
        {
            AddEventOnFinished( clips[ clips.Length - 1 ], funcName );
        }
    }

    [System.Obsolete("Warning!!")]
    static public void AddEventOnClipFinished( this Animator animator,  string clipName, string funcName )
    {
        var clips = animator.runtimeAnimatorController.animationClips;
        // Only the first clip with this name gets the event, even if several share it.
        foreach ( var clip in clips ) {
            if ( clip.name == clipName ) {
                AddEventOnFinished( clip, funcName );
                break;
            }
        }
    }

    static public void AddEventOnFinished( this Animator animator, string clipName, string funcName )
    {
        RuntimeAnimatorController ac = animator.runtimeAnimatorController;

        var clips = ac.animationClips;

        var scrolClip = (
            from v in clips
            where v.name.Equals( clipName )
            select v
        ).FirstOrDefault();

        // When no clip has this name, nothing is added and no error is raised.
        if ( scrolClip == null ) return;

        // 追加済みなら追加しない（OnUpdateで連続で呼ばれるような使用をすると大量に増えちゃうので）
        var events = scrolClip.events;
        bool findEvent = false;
        for ( int i = 0; i < events.Length; ++i ){
            var ev = events[i];
            // A match needs both the end time and the same function name, so an event with this
            // name at another time does not stop a new one being added.
            if ( Mathf.Approximately( ev.time, scrolClip.length ) && ev.functionName.Equals( funcName ) ){
                findEvent = true;
                break;
            }
        }

        if (!findEvent) {
            scrolClip.AddEvent( CreateAnimationEvent( funcName, scrolClip.length ) );
        }
    }

}
