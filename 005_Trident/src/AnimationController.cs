using System;
using System.Collections.Generic;
using UnityEngine;

#if false // a second AnimationData: the one built is AnimationData.cs, whose members its callers use
/// <summary>
/// アニメーションデータ
/// </summary>
[Serializable]
public class AnimationData
{
    public AnimationData(string anim, WrapMode wrapMode, Action onPlay, Action onStop)
    {
        Anim = anim;
        this.wrapMode = wrapMode;

        // Clears both callbacks, so the onPlay and onStop set below must come after this call.
        CommonInit();

        mOnPlay = onPlay;
        mOnStop = onStop;
    }

    /// <summary>
    /// Code上で生成するときはコンストラクタ生成
    /// </summary>
    /// <param name="anim"></param>
    /// <param name="wrapMode"></param>
    public AnimationData(string anim, WrapMode wrapMode)
    {
        Anim        = anim;
        this.wrapMode = wrapMode;

        CommonInit();
    }

    /// <summary>
    /// 初期生成.
    /// </summary>
    public AnimationData()
    {
        Anim        = string.Empty;
        IsFixSpeedRate = false;
        // CommonInit sets SpeedRate again, so this line does not change the result.
        SpeedRate   = Default_SpeedRate;
        wrapMode    = WrapMode.Once;

        CommonInit();
    }

    /// <summary>
    /// 共通初期化
    /// </summary>
    private void CommonInit()
    {
        SpeedRate = Default_SpeedRate;
        mOnPlay = null;
        mOnStop = null;
    }

    #region メンバ
    /// <summary>
    /// 再生するアニメーション名
    /// </summary>
    [SerializeField]
    public string Anim;
    /// <summary>
    /// 固定速度フラグ
    /// </summary>
    [SerializeField]
    public bool IsFixSpeedRate;
    /// <summary>
    /// 再生速度レート
    /// </summary>
    [SerializeField]
    public float SpeedRate;
    /// <summary>
    /// ループタイプ
    /// </summary>
    [SerializeField]
    public WrapMode wrapMode;

    [NonSerialized]
    private Action mOnPlay;
    [NonSerialized]
    private Action mOnStop;
    /// <summary>
    /// デフォルト速度
    /// </summary>
    private float   Default_SpeedRate = 1.0f;
    #endregion

    #region アクセサ
    /// <summary>
    /// プレイリストを抜けた時、もう一度再生するか
    /// falseにすると二度と再生しない
    /// </summary>
    public bool SetPlay { get; set; }
    #endregion

    #region メソッド

    /// <summary>
    /// 再生開始時に発火する
    /// 単一アニメ再生でもOK
    /// </summary>
    /// <param name="onPlay"></param>
    public void SetOnPlay(Action onPlay)
    {
        mOnPlay = null;
        mOnPlay = onPlay;
    }

    /// <summary>
    /// アニメーション終了時に発火する
    /// 単一アニメ再生でもOK
    /// </summary>
    /// <param name="onStop"></param>
    public void SetOnStop (Action onStop)
    {
        mOnStop = null;
        mOnStop = onStop;
    }

    /// <summary>
    /// アニメーション再生時に発火します
    /// 単一アニメ再生でもOK
    /// </summary>
    public void ExecuteOnPlay ()
    {
        if (mOnPlay != null)
        {
            mOnPlay();
            // One-shot: cleared after firing, so replaying the same data does not fire it again
            // unless it is set again.
            mOnPlay = null;
        }
    }

    /// <summary>
    /// アニメーション終了時に発火します
    /// 単一アニメ再生でもOK
    /// </summary>
    public void ExecuteOnStop ()
    {
        if ( mOnStop != null )
        {
            mOnStop();
            mOnStop = null;
        }
    }
    #endregion
}
#endif

/// <summary>
/// アニメーション再生管理
/// </summary>
public class AnimationController
{
    public enum ePermission
    {
        //!< 好きに
        Any,
        //!< 強制のみ再生
        Limited,
        //!< 再生させない
        Forbidden
    }

    #region プロパティ
    /// <summary>
    /// 今の再生アニメデータ取得
    /// </summary>
    public AnimationData NowPlayingData
    {
        get { return mNowPlayingAnimationData; }
    }

    /// <summary>
    /// アニメーション全体スピードレート
    /// </summary>
    public float MasterSpeedRate { get; private set; }

    /// <summary>
    ///  プレイリスト終了時に処理を行います
    ///  AnimationDataごとのOnStopとは別物
    /// </summary>
    public Action OnEndPlayList { private get; set; }

    /// <summary>
    /// animationをなめるデリゲート
    /// </summary>
    public Func<string, string> GetAnimationNameFunction { private get; set; }

    /// <summary>
    /// Gets or sets the default animation.
    /// </summary>
    /// <value>The default animation.</value>
    public AnimationData DefaultAnimation
    {
        get
        {
            return mDefaultAnimationData;
        }

        set
        {
            // アニメーション強制禁止は受け付けない
            if (mCurrentOverridePermission == ePermission.Forbidden)
            {
                return;
            }

            // If the old default is playing, the new default replaces it at once; the change is
            // refused while permission is Forbidden.
            if (value != null && mDefaultAnimationData == NowPlayingData)
            {
                Play(value);
            }

            mDefaultAnimationData = value;
        }
    }
    #endregion

    #region メンバ
    private Animation mAnimation;

    private AnimationData mDefaultAnimationData;
    private AnimationData mNowPlayingAnimationData;
    private Dictionary<string, UnityEngine.AnimationState> mAnimStateDict
        = new Dictionary<string, UnityEngine.AnimationState>();

    private Dictionary<string, ePermission> mOverridePermissionDict;
    /// <summary> デフォルトの権限 </summary> 
    private ePermission mDefaultOverridePermission;
    /// <summary> 現在のデフォルトとデータ別の混合した権限 </summary> 
    private ePermission mCurrentOverridePermission;
    private float m_ResumeSpeedRate = 0;

    /// <summary>
    /// プレイリスト
    /// <para>キャラごとの待機アニメなど、たくさんな管理が目的の用途</para>
    /// </summary>
    private List<AnimationData> mAnimationDataList = new List<AnimationData>();
    #endregion


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="animation"></param>
    /// <param name="defaultAnimation">Default animation.</param>
    public AnimationController(Animation animation
                             , AnimationData defaultAnimation
                             , Dictionary<string, ePermission> orverridePermissionDict = null
                             , ePermission defaultOverridePermission = ePermission.Any
                             , float speedRate = 1.0f)
    {
        mAnimation = animation;
        // Reads mAnimation, so a null Animation throws here before the null check below is
        // reached.
        UpdateAnimationList();

        // デフォルト再生アニメの設定
        if (defaultAnimation != null)
        {
            mDefaultAnimationData = defaultAnimation;
        }
        else if(mAnimation != null)
        {
            AnimationClip clip = mAnimation.clip;
            if (clip != null)
            {
                mDefaultAnimationData = new AnimationData(clip.name, clip.wrapMode, null, null);
            }
        }

        // 上書き禁止リストの設定
        if (orverridePermissionDict == null)
        {
            mOverridePermissionDict = new Dictionary<string, ePermission>();
        }
        else
        {
            mOverridePermissionDict = orverridePermissionDict;
        }

        // デフォルト権限設定
        mDefaultOverridePermission = defaultOverridePermission;

        // マスタースピードの設定
        SetMasterSpeedRate(speedRate);
    }

    /// <summary>
    /// アニメーションステート一覧を更新します。
    /// 動的に追加などが起きるときに呼んでください
    /// </summary>
    public void UpdateAnimationList()
    {
        mAnimStateDict.Clear();

        //各アニメーション追加
        foreach (UnityEngine.AnimationState state in mAnimation)
        {
            //ステートのクリップの名前
            mAnimStateDict[state.name] = state;
        }
    }

    #region プレイリスト関連
    /// <summary>
    /// アニメーションプレイリストに追加
    /// </summary>
    /// <param name="animData"></param>
    public void Add(AnimationData animData)
    {
        mAnimationDataList.Add(animData);
    }

    /// <summary>
    /// アニメーションプレイリストに追加
    /// </summary>
    /// <param name="animDataList"></param>
    public void AddRange(IEnumerable<AnimationData> animDataList)
    {
        mAnimationDataList.AddRange(animDataList);
    }

    /// <summary>
    /// 再生
    /// </summary>
    /// <param name="animDataList">再生アニメデータリスト</param>
    /// <param name="isForce">権限のみに適用する</param>
    /// <returns>The play.</returns>
    public bool Play(IEnumerable<AnimationData> animDataList, bool isForce = false)
    {
        // The permission comes from the last played animation, looked up in the override
        // dictionary in Play; Limited needs isForce.
        switch (mCurrentOverridePermission)
        {
            case ePermission.Any:
                SetOverridePlay(animDataList);
                return true;

            case ePermission.Limited:
                if (isForce == false)
                {
                    return false;
                }

                SetOverridePlay(animDataList);
                return true;

            case ePermission.Forbidden:
                return false;
        }

        return false;
    }

    /// <summary>
    /// 上書き再生
    /// </summary>
    /// <param name="animDataList"></param>
    private void SetOverridePlay(IEnumerable<AnimationData> animDataList)
    {
        mAnimationDataList.Clear();
        mAnimationDataList.AddRange(animDataList);

        PlayNext();
    }

    /// <summary>
    /// プレイリスト消し
    /// </summary>
    public void Clear()
    {
        mAnimationDataList.Clear();
    }

    /// <summary>
    /// プレイリストの次へ再生
    /// </summary>
    public void PlayNext()
    {
        // Stop removes the current data from the list before the head is played, so the list
        // drains one entry per call.
        Stop();

        // リストが空っぽならデフォルト再生
        if (mAnimationDataList.Count <= 0)
        {
            if (mDefaultAnimationData != null)
            {
                Play(mDefaultAnimationData);
            }

            return;
        }
        
        Play(mAnimationDataList[0]);
    }
    #endregion

    public void Stop()
    {
        mAnimation.Stop();

        if( NowPlayingData != null )
        {
            NowPlayingData.ExecuteOnStop();
            // Removes only the first matching reference; the default animation is not in the list,
            // so nothing is removed for it.
            mAnimationDataList.Remove(NowPlayingData);
        }

        // リストが空っぽならプレイリスト終了処理
        if (mAnimationDataList.Count <= 0)
        {
            if (OnEndPlayList != null)
            {
                OnEndPlayList();
                // Fires once; the handler must be set again for the next playlist.
                OnEndPlayList = null;
            }
        }
    }

    public void Pause()
    {
        // Pause then Resume restores the rate, but two Pause calls in a row store 0 and Resume
        // stays stopped.
        m_ResumeSpeedRate = MasterSpeedRate;
        SetMasterSpeedRate(0.0f);
    }

    public void Resume()
    {
        SetMasterSpeedRate(m_ResumeSpeedRate);
    }

    /// <summary>
    /// 指定したアニメーションをリストをクリアし、すぐに再生する
    /// </summary>
    public void PlayNow(AnimationData playAnim)
    {
        Clear();
        Add(playAnim);
        PlayNext();
    }
    /// <summary>
    /// 全体の再生レートを設定
    /// </summary>
    /// <param name="masterSpeedRate"></param>
    public void SetMasterSpeedRate( float masterSpeedRate )
    {
        MasterSpeedRate = masterSpeedRate;

        if( NowPlayingData != null )
        {
            SetAnimationSpeed(NowPlayingData);
        }
    }

    /// <summary>
    /// 指定したアニメーションの再生レートを設定
    /// アニメーション名, 再生レート
    /// </summary>
    /// <param name="animName"></param>
    /// <param name="speedRate"></param>
    /// <param name="ignoreMasterSpeed"></param>
    public void SetSpeedRate( string animName, float speedRate, bool ignoreMasterSpeed = false )
    {
        SetAnimationSpeed(animName, speedRate, ignoreMasterSpeed);
    }

    /// <summary>
    /// 指定したアニメーションの再生レートを設定
    /// アニメーションデータから
    /// </summary>
    /// <param name="animData"></param>
    private void SetAnimationSpeed (AnimationData animData)
    {
        // The name passed through GetAnimationNameFunction is the one used for the state lookup.
        SetAnimationSpeed(GetAnimationName(animData.Anim), animData.SpeedRate);
    }

    /// <summary>
    /// アニメから再生速度設定
    /// </summary>
    private void SetAnimationSpeed (string name, float speed, bool ignoreMasterSpeed = false)
    {
        UnityEngine.AnimationState animationState = null;
        if( mAnimStateDict.ContainsKey(name) )
        {
            animationState = mAnimStateDict[name];
        }

        if (animationState != null)
        {
            // With a battle manager at normal slow rate, fixed-speed animations run at 0.25 before
            // the master rate, for example master 2 gives 0.5.
            if( SingletonMonoBehaviour<BattleManager>.Instance != null
                && SingletonMonoBehaviour<BattleManager>.Instance.SlowRate == 1.0f
                && NowPlayingData != null 
                && NowPlayingData.IsFixSpeedRate )
            {
                speed = 0.25f;
            }

            float changeVal = speed;
            if (!ignoreMasterSpeed)
            {
                changeVal *= MasterSpeedRate;
            }

            animationState.speed = changeVal;
        }
    }

    /// <summary>
    /// 次のアニメーションが再生可能か
    /// </summary>
    /// <returns><c>true</c>, if next animation play was ised, <c>false</c> otherwise.</returns>
    public bool IsNextAnimationPlay()
    {
        if (NowPlayingData == null)
        {
            return true;
        }

        // デフォルトアニメのループ再生中に、アニメが存在した場合は再生する
        if (mDefaultAnimationData == NowPlayingData && mAnimationDataList.Count > 0)
        {
            return true;
        }

        // 再生中じゃなければ次へ進む
        if (!mAnimation.isPlaying)
        {
            return true;
        }

        return false;
    }

    public void Update()
    {
        if (IsNextAnimationPlay()) {
            // Must be called every frame by the owner; this class is not a MonoBehaviour and never
            // updates itself.
            PlayNext();
        }
    }

    #region Play Function-------------------------------------------

    /// <summary>
    /// Starting animation.
    /// </summary>
    /// <param name="anim">Animation.</param>
    private void Play(AnimationData playAnim)
    {
        // 指定したアニメーションが存在しない場合は再生しない
        if (Exists(GetAnimationName(playAnim.Anim)) == false)
        {
            mAnimationDataList.Remove(playAnim);
            return;
        }

        // 再生データを入れる
        mNowPlayingAnimationData = playAnim;

        // 再生するアニメーション名
        string notSupportedAnimName = GetAnimationName(playAnim.Anim);
        // If the same clip is already playing it is left running: no speed change, no permission
        // update and no OnPlay.
        if (mAnimation.IsPlaying(notSupportedAnimName))
        {
            return;
        }

        // 上書き禁止リストに存在するか -> OverridePermissionに保存
        if (mNowPlayingAnimationData != null  && 
            mOverridePermissionDict.TryGetValue(mNowPlayingAnimationData.Anim, out mCurrentOverridePermission) == false)
        {
            mCurrentOverridePermission = mDefaultOverridePermission;
        }

        // 再生速度設定
        SetAnimationSpeed(playAnim);

        // 再生モードを変更して、再生
        mAnimation.wrapMode = playAnim.wrapMode;
        mAnimation.Play(notSupportedAnimName);

        // 再生時に発火するメソッドを実行
        playAnim.ExecuteOnPlay();
    }
    #endregion----------------------------------------------------------

    /// <summary>
    /// アニメーションデリゲートを使っているかチェック
    /// 使っていなかったらそのまま返す
    /// </summary>
    /// <returns>The animation name.</returns>
    /// <param name="anim">Animation.</param>
    private string GetAnimationName(string anim)
    {
        if (GetAnimationNameFunction == null)
        {
            return anim;
        }

        return GetAnimationNameFunction(anim);
    }
    
    /// <summary>
    /// アニメーションが存在するかチェック
    /// </summary>
    /// <param name="anim">Animation.</param>
    public bool Exists(string anim)
    {
        return mAnimStateDict.ContainsKey(anim);
    }

    /// <summary>
    /// 今再生中のデータがプレイリストにあったら、アニメーションを終えた時
    /// Onceに変更する
    /// 再生中→プレイリスト終了で、アニメーション戻す(ダイアログの立ち戻りループ等に使用
    /// </summary>
    public void SetOnceModeToAll()
    {
        // 再生中のアニメーションがプレイリスト内にあるなら、再生中を最後にして終了
        if( NowPlayingData != null )
        {
            if (mAnimationDataList.Exists(a => a == NowPlayingData))
            {
                // Only the clip now playing is set to end after its current pass; the loop below
                // applies this to queued data.
                mAnimation.wrapMode = WrapMode.Once;
            }
        }

        for (int i = 0; i < mAnimationDataList.Count; i++)
        {
            mAnimationDataList[i].wrapMode = WrapMode.Once;
        }
    }

    /// <summary>
    /// デフォルトアニメーションが再生されているかチェック
    /// </summary>
    /// <returns>The playing default animation.</returns>
    public bool IsPlayingDefaultAnimation()
    {
        return DefaultAnimation == NowPlayingData;
    }

    /// <summary>
    /// ビルボードなどの自動処理影響を防ぐためカリングタイプを変える
    /// </summary>
    /// <param name="_cullingType"></param>
    public void SetCullingType(AnimationCullingType _cullingType)
    {
        mAnimation.cullingType = _cullingType;
    }
    //---------------------------------------------------------------------------
}
