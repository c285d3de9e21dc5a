/*
 * Bootstrap singleton that survives scene loads, turns on multi-touch, sets the frame rate to 30
 * and attaches each manager component to its own GameObject when no instance of that manager
 * exists yet.
 */
using UnityEngine;

public class TorokkoManager : SingletonMonoBehaviour<TorokkoManager>
{
    protected override void OnAwake()
    {
        DontDestroyOnLoad( this );

        // 扱いやすいので、InputManagerを拡張し全部登録しておく
        InputManager.multiTouchEnabled = true;

        // フレームレート
        App.targetFrameRate = 30;

        // The isInstance checks stop a second copy from being added while a manager is alive;
        // TuneListener is checked with GetComponent on this object instead.
        if(!SingletonMonoBehaviour<InputManager>.isInstance) { gameObject.AddComponent<InputManager>(); }
        if(!SingletonMonoBehaviour<ResourceManager>.isInstance) { gameObject.AddComponent<ResourceManager>(); }
        if(!SingletonMonoBehaviour<SoundManager>.isInstance) {  gameObject.AddComponent<SoundManager>(); }
        if(!SingletonMonoBehaviour<SceneControlManager>.isInstance) {  gameObject.AddComponent<SceneControlManager>(); }
        if(!SingletonMonoBehaviour<PlayerManager>.isInstance) {  gameObject.AddComponent<PlayerManager>(); }
        if(!SingletonMonoBehaviour<DownloadManager>.isInstance) {  gameObject.AddComponent<DownloadManager>(); }
        if(!SingletonMonoBehaviour<NativeCommunicationManager>.isInstance) { gameObject.AddComponent<NativeCommunicationManager>(); }
        if(!SingletonMonoBehaviour<PreLoad>.isInstance) { gameObject.AddComponent<PreLoad>(); }
        if(!SingletonMonoBehaviour<LineConnectManager>.isInstance) { gameObject.AddComponent<LineConnectManager>(); }
        if( gameObject.GetComponent<TuneSDK.TuneListener>() == null ) { gameObject.AddComponent<TuneSDK.TuneListener>(); }
        if(!SingletonMonoBehaviour<TuneManager>.isInstance) { gameObject.AddComponent<TuneManager>(); }
    }
}
