using System;

public class AnimationData {

    /// <summary>
    /// Defaults to normal speed; 2.0 doubles it.
    /// </summary>
    private float mSpeedRate = 1.0f;

    /// <summary>
    /// The callbacks may be null; ExecuteOnPlay and ExecuteOnStop check before calling.
    /// </summary>
    public AnimationData ( string anim, UnityEngine.WrapMode wrapMode, Action<AnimationData> onPlay = null, Action<AnimationData> onStop = null ) {
        this.Anim      = anim;
        this.wrapMode  = wrapMode;
        this.OnPlay    = onPlay;
        this.OnStop    = onStop;
    }

    /// <summary>
    /// アニメーションファイルトのキー
    /// </summary>
    /// <value>The anim.</value>
    public string          Anim { get; set; }
    /// <summary>
    /// アニメーションファイルのWrapMode
    /// </summary>
    public UnityEngine.WrapMode   wrapMode { get; set; } 
    /// <summary>
    /// アニメーションの再生速度を指定デフォ値は１.0f
    /// 2.0fを指定すると２倍速になる
    /// </summary>
    /// <value>The speed rate.</value>
    public float           SpeedRate {
        get{ return this.mSpeedRate; }
        set{ this.mSpeedRate = value; }
    }
    /// <summary>
    /// アニメーションの再生開始時に呼び出されるコールバック
    /// </summary>
    /// <value>The on play.</value>
    public Action<AnimationData> OnPlay { private get; set; }
    /// <summary>
    /// アニメーションの再生終了時に呼び出される自信を呼び出す
    /// </summary>
    /// <value>The on stop.</value>
    public Action<AnimationData> OnStop { private get; set; }
    /// <summary>
    /// コールバックで返却する引数
    /// </summary>
    /// <value>The argument.</value>
    public object  Argument { get; set; }
    /// <summary>
    /// 再生速度自動調整ONOFF
    /// </summary>
    /// <value><c>true</c> if this instance is fix speed rate; otherwise, <c>false</c>.</value>
    public bool    IsFixSpeedRate { get; set; }

    /// <summary>
    /// OnPlayを呼び出す
    /// </summary>
    public void ExecuteOnPlay() 
    {
        if (this.OnPlay == null) { return; }
        this.OnPlay( this );
    }

    /// <summary>
    /// OnStopを呼び出す
    /// </summary>
    public void ExecuteOnStop() 
    {
        if (this.OnStop == null){ return; }
        this.OnStop( this );
    }
}
