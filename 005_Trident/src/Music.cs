/*
 * Plays sound effects and background music through CRI audio, using one pooled-free MusicPlayer
 * object per sound, each instantiated from a Resources prefab. Install binds an optional CPK,
 * registers the ACF and the cue sheet, and Uninstall undoes this and resets every field through
 * Init. Sound effects are kept in mSeList under increasing ids that are returned to callers, and
 * LateUpdate removes finished non-looping ones. Background music uses two lists: PlayBGM builds
 * the new set in the sub list and then swaps the lists, so the main list holds current tracks and
 * the sub list holds tracks fading out. Update then drives crossfade volumes over mDuration
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Music : MonoBehaviour
{
    /// <summary>
    /// Tracks currently counted as playing; after a crossfade finishes, these are the only BGM
    /// players left alive.
    /// </summary>
    [SerializeField]
    private List<MusicPlayer> mMainBgmList = new List<MusicPlayer>();
    /// <summary>
    /// Tracks being faded out, or a scratch list while PlayBGM builds the next playlist before the
    /// two lists are swapped.
    /// </summary>
    [SerializeField]
    private List<MusicPlayer> mSubBgmList = new List<MusicPlayer>();
    public delegate void PlayEnd();
    public enum BindState
    {
        None,
        Set,
        End
    }
    private string mSheet;
    private string mAcfPath;
    private string mAcbPath;
    private string mAwbPath;
    private string mCpkPath;
    /// <summary>
    /// Live sound effects keyed by the id PlaySE returned; an id stays valid until StopSEDirect,
    /// StopSEGroup, StopAllSE or LateUpdate removes it.
    /// </summary>
    private Dictionary<uint, MusicPlayer> mSeList;
    /// <summary>
    /// Last id handed out; it is incremented before use, so the first id is 1 and 0 can mean "not
    /// played".
    /// </summary>
    private uint mSeCount;
    private float mMasterVolumeBGM;
    private float mMasterVolumeSE;
    /// <summary>
    /// Crossfade length in seconds; PlayBGM overwrites it and StopBGM(true) forces it back to 3.
    /// </summary>
    private float mDuration = 3;
    /// <summary>
    /// Seconds elapsed since the current crossfade or faded stop began.
    /// </summary>
    private float mBgmTime;
    /// <summary>
    /// True means no crossfade is running; UpdateBGM returns immediately until PlayBGM with
    /// isCrossFade or StopBGM with isFade clears it.
    /// </summary>
    private bool mStopCrossFade = true;
    /// <summary>
    /// Tells MusicPlayer.PlayCoroutine whether a CPK bind is still pending (Set), in which case
    /// players wait before playing.
    /// </summary>
    private BindState mBind;
    private CriFsBinder mBinder;
    /// <summary>
    /// Id from BindCpk, used by Uninstall to unbind; 0 when the bind failed.
    /// </summary>
    private uint mBindId;
    /// <summary>
    /// Handle of the running FadeBGMVolume coroutine, kept so a new fade can stop the old one.
    /// </summary>
    private Coroutine mBGMFadeCoroutine;

    //-----------------------------
    // property
    //-----------------------------
    public BindState bindState { get { return mBind; } }
    
    /// <summary>
    /// Survives scene loads so sounds and the bind outlive scene changes; Init reads master volumes
    /// from the PlayerManager singleton, so that singleton must exist by now.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Init();
    }
    
    private void Update()
    {
        UpdateBGM();
    }

    private void UpdateBGM()
    {
        // StopBGM(true) moves every player to the sub list with FadeOut state and clears this
        // flag, so the faded stop progresses here.
        if (mStopCrossFade)
        {
            return;
        }

        // 遷移開始から時間を測る
        mBgmTime += Time.deltaTime;

        // 終了処理
        if (mBgmTime> mDuration)
        {
            // Crossfade done: main players get full master volume and the Play state, and sub
            // players are destroyed. Because the main players are no longer FadeIn or FadeOut and
            // the sub list is empty, the volume loops below change nothing on this frame.
            mStopCrossFade = true;

            // プレイヤーゲーミング開始
            for (int i = 0; i < mMainBgmList.Count; i++)
            {
                var player = mMainBgmList[i];
                player.SetVolume(mMasterVolumeBGM);
                player.state = MusicPlayer.eState.Play;
            }

            for (int i = 0; i < mSubBgmList.Count; i++)
            {
                var player = mSubBgmList[i];
                DestroyPlayer(player);
            }
            mSubBgmList.Clear();
        }

        // Main
        if (mMainBgmList.Count > 0)
        {
            for (int i = 0; i < mMainBgmList.Count; i++)
            {
                var player = mMainBgmList[i];
                if(player.state == MusicPlayer.eState.FadeIn)
                {
                    // Linear ramp; with master 0.8, mDuration 3 and mBgmTime 1.5, a FadeIn player
                    // gets 0.4 and a FadeOut player also gets 0.8 × 0.5 = 0.4.
                    player.SetVolume(mMasterVolumeBGM * (mBgmTime / mDuration));
                }
                else if(player.state == MusicPlayer.eState.FadeOut)
                {
                    player.SetVolume(mMasterVolumeBGM * (1 - mBgmTime / mDuration));
                }
            }
        }

        // Sub
        if (mSubBgmList.Count > 0)
        {
            for (int i = 0; i < mSubBgmList.Count; i++)
            {
                var player = mSubBgmList[i];
                if (player.state == MusicPlayer.eState.FadeIn)
                {
                    player.SetVolume(mMasterVolumeBGM * (mBgmTime / mDuration));
                }
                else if (player.state == MusicPlayer.eState.FadeOut)
                {
                    player.SetVolume(mMasterVolumeBGM * (1 - mBgmTime / mDuration));
                }
            }
        }
    }

    /// <summary>
    /// Removing a key invalidates the dictionary enumerator, so after each removal the scan breaks
    /// and starts over, until a full pass removes nothing. Looping players that report PlayEnd are
    /// left in place.
    /// </summary>
    private void LateUpdate()
    {
        bool removed = true;
        while (removed)
        {
            removed = false;

            // 削除の必要がないか
            var it = mSeList.GetEnumerator();

            while (it.MoveNext())
            {
                var ele = it.Current;

                var status = ele.Value.status;
                if (status != CriAtomSource.Status.PlayEnd)
                {
                    continue;
                }

                if (!ele.Value.loop)
                {
                    DestroyPlayer(ele.Value);
                    mSeList.Remove(ele.Key);
                    removed = true;

                    break;
                }
            }
        }
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Pauses or resumes every sound effect and all BGM together with the application.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        foreach (var it in mSeList.Values)
        {
            if (pauseStatus)
            {
                it.Pause();
            }
            else
            {
                it.Resume();
            }
        }

        if (pauseStatus)
        {
            PauseBGM();
        }
        else
        {
            ResumeBGM();
        }
    }

    //---------------------------------------------
    //  音量
    //---------------------------------------------
    public float MasterVolumeBGM
    {
        get
        {
            // The getter reads the stored setting from PlayerManager rather than the cached field.
            return SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM();
        }
        set
        {
            // Only the main list is updated; players in the sub list keep the volume that the
            // crossfade ramp gives them.
            mMasterVolumeBGM = value;
            // 再生中のものに適用
            if(mMainBgmList.Count > 0)
            {
                foreach (var it in mMainBgmList)
                {
                    it.SetVolume(mMasterVolumeBGM);
                }
            }
        }
    }

    public float MasterVolumeSE
    {
        get
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeSE();
        }
        set
        {
            // Every live sound effect gets the same raw value, which replaces the per-call rate
            // that PlaySE applied.
            mMasterVolumeSE = value;
            // 再生中のものに適用
            foreach (var it in mSeList)
            {
                it.Value.SetVolume(mMasterVolumeSE);
            }
        }
    }

    //---------------------------------------------
    private void Init()
    {
        mSheet = string.Empty;
        mAcfPath = string.Empty;
        mAcbPath = string.Empty;
        mAwbPath = string.Empty;
        mCpkPath = string.Empty;
        // Old entries are dropped without being destroyed, so Uninstall destroys them first.
        mSeList = new Dictionary<uint, MusicPlayer>();
        mSeCount = 0;

        // Clearing does not destroy players; callers that hold players must destroy them before
        // calling this.
        mMainBgmList.Clear(); // main bgm 再生中リスト
        mSubBgmList.Clear(); 

        mBind = BindState.None;
        mBinder = null;
        mBindId = 0;

        // Caches the current settings through the property getters, which means PlayerManager must
        // be available.
        mMasterVolumeBGM = MasterVolumeBGM;
        mMasterVolumeSE = MasterVolumeSE;
    }
    
    // 有効化
    public void Install(string sheet, string acf, string acb, string awb, string cpk = null, Action callback = null)
    {
        // sheet
        mSheet = sheet;

        // data path
        string dataPath = Util.GetDownloadDataPath();

        // cpk
        if (string.IsNullOrEmpty(cpk))
        {
            // Without a CPK, all paths are made absolute under the download folder, and mBind None
            // lets players start without waiting.
            if(string.IsNullOrEmpty(acb) == false)
            {
                mAcbPath = System.IO.Path.Combine(dataPath, acb);
            }
            if (string.IsNullOrEmpty(awb) == false)
            {
                mAwbPath = System.IO.Path.Combine(dataPath, awb);
            }
            mAcfPath = System.IO.Path.Combine(dataPath, acf);
            mBind = BindState.None;
        }
        else
        {
            // With a CPK, only the CPK path is made absolute; the ACF, ACB and AWB names are
            // passed as given, to be resolved through the binder. Setting Set here, before the
            // coroutine starts, makes any PlaySE or PlayBGM issued meanwhile wait.
            mCpkPath = System.IO.Path.Combine(dataPath, cpk);
            mAcfPath = acf ?? string.Empty;
            mAcbPath = acb ?? string.Empty;
            mAwbPath = awb ?? string.Empty;
            mBind = BindState.Set;
        }
        
        // 登録
        StartCoroutine(InstallBind(callback));
    }

    private IEnumerator InstallBind(Action callback)
    {
        if (!string.IsNullOrEmpty(mCpkPath))
        {
            mBinder = new CriFsBinder();
            var request = CriFsUtility.BindCpk(mBinder, mCpkPath);
            // Suspends until the CPK bind request completes.
            yield return request.WaitForDone(this);
            if (request.error == null)
            {
                mBindId = request.bindId;
            }
            else
            {
                mBindId = 0;
                mBinder = null;
            }
            // End is set even when the bind failed, so waiting players are released; registration
            // below then runs with a null binder.
            mBind = BindState.End;
        }
        
        // The ACF is registered before the cue sheet is added, and the callback runs only after
        // both steps.
        CriAtomEx.RegisterAcf(mBinder, mAcfPath);
        CriAtom.AddCueSheet(mSheet, mAcbPath, mAwbPath, mBinder);
        
        if (callback != null)
        {
            callback();
        }
    }
    
    // 無効化
    public void Uninstall()
    {
        // se
        foreach (var it in mSeList)
        {
            // The dictionary itself is emptied later by Init.
            DestroyPlayer(it.Value);
        }

        // bgm
        for (int i = mMainBgmList.Count - 1; i >= 0; i--)
        {
            // Walks backwards so removing by value does not shift unvisited indices.
            var player = mMainBgmList[i];
            mMainBgmList.Remove(player);
            DestroyPlayer(player);
        }
        for (int i = mSubBgmList.Count - 1; i >= 0; i--)
        {
            var player = mSubBgmList[i];
            mSubBgmList.Remove(player);
            DestroyPlayer(player);
        }

        // cpk
        if (mBind == BindState.End)
        {
            // Only a completed bind is undone; a bind still in the Set state is not unbound here.
            CriFsBinder.Unbind(mBindId);
            if (mBinder != null)
            {
                mBinder.Dispose();
            }
        }

        // sheet
        if (!string.IsNullOrEmpty(mSheet))
        {
            // The cue sheet and the ACF are removed only when a sheet name was installed.
            CriAtom.RemoveCueSheet(mSheet);
            CriAtomEx.UnregisterAcf();
        }

        // data
        Init();
    }

    //---------------------------------------------
    // 動作設定
    //---------------------------------------------
    // SE再生(作ったタイミングを返す)
    public uint PlaySE(string cue, float rate, SoundManager.PlayEnd _callback, bool isLoop = false, float delay = 0)
    {
        // Same as the overload with a parent, passing no parent.
        return PlaySE(cue, rate, _callback, null, isLoop, delay);
    }

    public uint PlaySEParent(Transform parent, string seName, float rate, bool isLoop = false, SoundManager.PlayEnd _callback = null, float delay = 0)
    {
        return PlaySE(seName, rate, _callback, parent, isLoop, delay);
    }

    /// <summary>
    /// Returns 0 without playing when 10 players with the same cue already exist; for example, an
    /// 11th overlapping call for one cue gets 0.
    /// </summary>
    public uint PlaySE(string cue, float rate, SoundManager.PlayEnd _callback, Transform parent, bool isLoop = false, float delay = 0)
    {
        int cueCnt = 0;
        foreach (var it in mSeList.Values)
        {
            if (it.cue == cue)
            {
                cueCnt++;
            }
        }

        if (cueCnt >= 10)
        {
            return 0;
        }

        mSeCount++;
        uint id = mSeCount;

        // プレイヤー作成
        MusicPlayer player = CreatePlayer(cue);
        // The volume is the PlayerManager SE setting times rate; for example, 0.8 × 0.5 gives 0.4.
        float volume = MasterVolumeSE * rate;
        player.Initialize(this, cue, mSheet, volume);
        // Play only starts a coroutine, so the sound may begin later, after a pending bind
        // completes and the delay elapses.
        player.Play(isLoop, _callback, delay);

        mSeList.Add(id, player);

        if(parent != null)
        { 
            // Reparenting makes the player follow the given transform.
            player.transform.parent = parent;
        }

        return id;
    }
    
    // 直接指定停止(無い要素を参照しないように注意)
    public void StopSEDirect(uint controlId)
    {
        // Unknown or already removed ids are ignored.
        if (mSeList.ContainsKey(controlId))
        {
            mSeList[controlId].Stop();
            DestroyPlayer(mSeList[controlId]);
            mSeList.Remove(controlId);
        }
    }
    
    // セットされたGroupを元に停止
    public void StopSEGroup(uint seId)
    {
        // Iterates over a copy of the keys because entries are removed inside the loop.
        var linkKeyList = new List<uint>(mSeList.Keys);
        foreach (var it in linkKeyList)
        {
            var player = mSeList[it];
            // Matches cues named from the group number padded to four digits; for example, seId 12
            // matches "se_0012".
            if (player.cue.Equals("se_" + seId.ToString("0000")))
            {
                player.Stop();
                DestroyPlayer(player);
                mSeList.Remove(it);
            }
        }
    }

    public void PauseSE(uint id)
    {
        if (mSeList.ContainsKey(id))
        {
            mSeList[id].Pause();
        }
    }

    public void ResumeSE(uint id)
    {
        if (mSeList.ContainsKey(id))
        {
            mSeList[id].Resume();
        }
    }

    public void StopAllSE()
    {
        foreach (var it in mSeList.Values)
        {
            it.Stop();
            DestroyPlayer(it);
        }
        mSeList.Clear();
    }

    public void PauseAllSE()
    {
        foreach (var it in mSeList.Values)
        {
            it.Pause();
        }
    }

    public void ResumeAllSE()
    {
        foreach (var it in mSeList.Values)
        {
            it.Resume();
        }
    }
    
    public void PitchSEDirect(uint controlId, float pitch)
    {
        if (mSeList.ContainsKey(controlId))
        {
            mSeList[controlId].Pitch(pitch);
        }
    }
    
    public void SetVolumeSEDirect(uint controlId, float volume)
    {
        if (mSeList.ContainsKey(controlId))
        {
            mSeList[controlId].SetVolume(volume);
        }
    }
    
    public float GetVolumeSEDirect(uint controlId)
    {
        if (mSeList.ContainsKey(controlId))
        {
            return mSeList[controlId].GetVolume();
        }

        // Unknown ids give 0, which cannot be told apart from a muted sound.
        return 0.0f;
    }

    // BGM再生
    public void PlayBGM(List<MusicData> playList, bool isCrossFade = false, float duration = 3f)
    {
        // クロスフェード設定
        mDuration = duration;

        // subList削除
        for (int i = 0; i < mSubBgmList.Count; i++)
        {
            // A crossfade still in progress is cut short: its fading players are destroyed at
            // once.
            var player = mSubBgmList[i];
            DestroyPlayer(player);
        }
        mSubBgmList.Clear();

        // 再生リストを作成
        for (int i = 0; i < playList.Count; i++)
        {
            MusicData data = playList[i];
            MusicPlayer tPlayer = null;

            // main内に再生がなくないか検索
            for (int m = mMainBgmList.Count - 1; m >= 0; m--)
            {
                // A track already in main with the same cue is reused and keeps playing without
                // restarting, only its volume rate changes; moving it to the sub list keeps it out
                // of the fade-out pass below.
                var Musicplayer = mMainBgmList[m];
                if (data.name == Musicplayer.cue)
                {
                    tPlayer = Musicplayer;

                    // クリティカ側の情報も差し替え
                    tPlayer.SetVolumeRate(data.volumeRate);

                    mMainBgmList.RemoveAt(m);
                    mSubBgmList.Add(tPlayer);
                    break;
                }
            }

            // main内にない場合は新規作成する
            if(tPlayer == null)
            {
                // 新規作成
                tPlayer = CreatePlayer(data.name);
                // New players take the master BGM volume and the track's rate; with a crossfade
                // they start silent in FadeIn, otherwise at full volume.
                tPlayer.Initialize(this, data.name, mSheet, MasterVolumeBGM, data.volumeRate);
                if (isCrossFade)
                {
                    tPlayer.SetVolume(0);
                    tPlayer.state = MusicPlayer.eState.FadeIn;
                }
                else
                {
                    tPlayer.SetVolume(MasterVolumeBGM);
                    tPlayer.state = MusicPlayer.eState.Play;
                }
                // BGM always loops.
                tPlayer.Play(true);

                mSubBgmList.Add(tPlayer);
            }
        }

        // main内で残っている物がフェードアウトへ
        for (int i = 0; i < mMainBgmList.Count; i++)
        {
            // Whatever is still in main is not in the new playlist. For example, with main [A, B]
            // and playlist [B, C], only A is left here and gets marked FadeOut.
            var player = mMainBgmList[i];
            if (player.state != MusicPlayer.eState.FadeOut)
            {
                player.state = MusicPlayer.eState.FadeOut;
            }
        }

        // クロスフェード
        if (isCrossFade)
        {
            // Restarts the timer that UpdateBGM uses to ramp volumes.
            mBgmTime = 0f;
            mStopCrossFade = false;
        }
        else
        {
            // Without a crossfade, tracks that are not in the playlist stop immediately.
            for (int i = 0; i < mMainBgmList.Count; i++)
            {
                DestroyPlayer(mMainBgmList[i]);
            }
            mMainBgmList.Clear();
        }

        // リスト入れ替え
        var tList = mMainBgmList;
        // After the swap, main holds the new playlist, and sub holds the old tracks fading out, or
        // nothing when there is no crossfade. Continuing the example: main [B, C], sub [A].
        mMainBgmList = mSubBgmList;
        mSubBgmList = tList;
    }

    // BGM停止
    public void StopBGM(bool isFade)
    {
        // A faded stop puts every player into sub as FadeOut over 3 seconds; UpdateBGM ramps them
        // to 0 and then destroys them, leaving main empty.
        if (isFade)
        {
            for (int i = 0; i < mMainBgmList.Count; i++)
            {
                mMainBgmList[i].state = MusicPlayer.eState.FadeOut;
            }
            for (int i = 0; i < mSubBgmList.Count; i++)
            {
                mSubBgmList[i].state = MusicPlayer.eState.FadeOut;
            }
            mSubBgmList.AddRange(mMainBgmList);
            mMainBgmList.Clear();
            mDuration = 3;
            mBgmTime = 0;
            mStopCrossFade = false;
        }
        else
        {
            // Immediate stop destroys every BGM player in both lists.
            for (int i = 0; i < mMainBgmList.Count; i++)
            {
                var player = mMainBgmList[i];
                DestroyPlayer(player);
            }
            mMainBgmList.Clear();
            
            for (int i = 0; i < mSubBgmList.Count; i++)
            {
                var player = mSubBgmList[i];
                DestroyPlayer(player);
            }
            mSubBgmList.Clear();
        }
    }
    
    // BGM再生停止(今再生してるのだけ)
    public void PauseBGM()
    {
        for (int i = 0; i < mMainBgmList.Count; i++)
        {
            mMainBgmList[i].Pause();
        }
        for (int i = 0; i < mSubBgmList.Count; i++)
        {
            mSubBgmList[i].Pause();
        }
    }

    // BGM再生再開(今再生してるのだけ)
    public void ResumeBGM()
    {
        for (int i = 0; i < mMainBgmList.Count; i++)
        {
            mMainBgmList[i].Resume();
        }
        for (int i = 0; i < mSubBgmList.Count; i++)
        {
            mSubBgmList[i].Resume();
        }
    }

    public void FadeBGMVolume(float time, float targetVolume)
    {
        // Only one fade runs at a time; the new one starts from the volumes that the stopped one
        // reached.
        if(mBGMFadeCoroutine != null)
        {
            StopCoroutine(mBGMFadeCoroutine);
        }
        mBGMFadeCoroutine = StartCoroutine(FadeBGMVolumeCoroutine(time, targetVolume));
    }

    private IEnumerator FadeBGMVolumeCoroutine(float time, float targetVolume)
    {
        // Snapshots the starting volume of each player, index-aligned with the lists as they are
        // now.
        var mainBgmOriginVolumeList = new List<float>();
        for (int i = 0; i < mMainBgmList.Count; i++)
        {
            mainBgmOriginVolumeList.Add(mMainBgmList[i].GetVolume());
        }

        var subBgmOriginVolumeList = new List<float>();
        for (int i = 0; i < mSubBgmList.Count; i++)
        {
            subBgmOriginVolumeList.Add(mSubBgmList[i].GetVolume());
        }

        Action<float, float, List<MusicPlayer>, List<float>> setVolume = (rate, target, playerList, originVolumeList) => {
            // Stops at the shorter length in case a list changed size during the fade.
            for (int i = 0; i < playerList.Count && i < originVolumeList.Count; i++)
            {
                // Linear blend; with origin 1.0, target 0.2 and rate 0.5, the result is 0.6.
                playerList[i].SetVolume(target * rate + (1.0f - rate) * originVolumeList[i]);
            }
        };

        float elapsedTime = 0.0f;
        // When time is 0 or less, the loop is skipped and only the final assignment below runs.
        while (elapsedTime < time)
        {
            float rate = elapsedTime / time;
            setVolume(rate, targetVolume, mMainBgmList, mainBgmOriginVolumeList);
            setVolume(rate, targetVolume, mSubBgmList, subBgmOriginVolumeList);
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        // Lands exactly on the target, because the loop exits with a rate below 1.
        setVolume(1.0f, targetVolume, mMainBgmList, mainBgmOriginVolumeList);
        setVolume(1.0f, targetVolume, mSubBgmList, subBgmOriginVolumeList);
    }

    private void SetPlayingBGMVolume(float volume)
    {
        for (int i = 0; i < mMainBgmList.Count; i++)
        {
            mMainBgmList[i].SetVolume(volume);
        }
        for (int i = 0; i < mSubBgmList.Count; i++)
        {
            mSubBgmList[i].SetVolume(volume);
        }
    }

    /// <summary>
    /// Searches the main list only; returns null when no current track has that cue.
    /// </summary>
    public MusicPlayer GetBGM(string bgmName)
    {
        for (int i = 0; i < mMainBgmList.Count; i++)
        {
            var player = mMainBgmList[i];
            if (player.cue == bgmName)
            {
                return player;
            }
        }
        return null;
    }

    //---------------------------------------------
    // プライベートメソッド
    //---------------------------------------------
    private MusicPlayer CreatePlayer(string cue)
    {
        // Loads the prefab on every call and names the new object after the cue.
        var prefab = Resources.Load("CRI/Music/MusicPlayer", typeof(MusicPlayer));
        MusicPlayer player = Instantiate(prefab) as MusicPlayer;
        player.gameObject.name = cue;

        return player;
    }

    private void DestroyPlayer(MusicPlayer player)
    {
        // Null players are ignored; Stop may run the end callback before the object is destroyed.
        if (null != player)
        {
            player.Stop();
            Destroy(player.gameObject);
        }
    }
}
