/*
 * Shows the guild bingo result. It sets the bingo-count sprite on two images and shows or hides
 * the lucky bonus along with its added amount. When the bingo clip reaches its tap point, about
 * 2.47s in, it tells the caller through the callback given to Initialize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

// ギルドビンゴ用ガチャエフェクトコンポーネント
public class GuildBingoEffectComponent : MonoBehaviour
{
	/// <summary>
	/// Start binds its single tap point to OnTapScreenDisp. The getter below exposes it.
	/// </summary>
	[SerializeField] private AnimatorCallbackReceiver m_GuildBIngoAnimReceiver = null;				// ボタンアニメーターのイベントレシーバー

	[SerializeField] private AlphaSplitImage m_BingoCount = null;										// ビンゴの数
	/// <summary>
	/// Receives the same sprite as m_BingoCount.
	/// </summary>
	[SerializeField] private AlphaSplitImage m_BingoCountAd = null;                                    // ビンゴの数	広告用 
    [SerializeField] private AlphaSplitImage m_LuckyBonus = null;                                      // ラッキービンゴ

    /// <summary>
    /// Optional. SetLuckyBonus checks it for null.
    /// </summary>
    [SerializeField] private Text m_LuckyBonusPlus = null;                                      // ラッキービンゴ加算表示

    #region Callback
    /// <summary>
    /// Left null if Initialize is not called, and OnTapScreenDisp checks for that.
    /// </summary>
    private Action m_TapScreenDispCallback = null;									// タップスクリーン表示開始コールバック
	#endregion Callback

	#region Define
    // ↓↓ 【共通アニメーション情報】 ↓↓
    private readonly string BINGO_EFFECT_NAME = "uef_Bingo_bingo_a";
    private readonly string POINT_TAP_SCREEN_ON = "POINT_TAP_SCREEN_ON";	// タップ可能になる
    /// <summary>
    /// Paired with POINT_TAP_SCREEN_ON when the callback is registered in Start.
    /// </summary>
    private readonly float TAP_SCREEN_ON_TIME = 2.4666667f;	// タップ可能になるまでの時間
    #endregion Define

    #region Properties
    public AnimatorCallbackReceiver GuildBingoAnimReceiver { get { return m_GuildBIngoAnimReceiver; } }
	#endregion Properties

	#region Methods
	private void Start()
	{
		// コールバック登録
		m_GuildBIngoAnimReceiver.AddCallback(BINGO_EFFECT_NAME, POINT_TAP_SCREEN_ON, TAP_SCREEN_ON_TIME, OnTapScreenDisp);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_tapScreenDispCallback">タップスクリーン表示開始コールバック</param>
	public void Initialize(Action _tapScreenDispCallback) 
	{
		// パラメータ取得
		m_TapScreenDispCallback = _tapScreenDispCallback;
	}
    
	/// <summary>
	/// ビンゴ回数を設定（そろった数）
	/// </summary>
	/// <param name="_count">ビンゴをそろえた数</param>
	public void SetBingoCount( int _count )
	{
		// ビンゴ回数からスプライト名作成
		string band = string.Format( "textBingo_num_{0}", _count );
		// The count goes into the name unpadded, so 3 gives "textBingo_num_3". Both images get the
		// same name.
		m_BingoCount.SetSprite( band );
		m_BingoCountAd.SetSprite( band );
	}

    /// <summary>
    /// ラッキービンゴを設定
    /// </summary>
    /// <param name="_isBonus">ラッキービンゴ判定</param>
    public void SetLuckyBonus(bool _isBonus, int _price = 0)
    {
        // ラッキービンゴ判定を設定
        m_LuckyBonus.gameObject.SetActive(_isBonus);
        // The text is set even while hidden. It shows only with a bonus and a positive price, so a
        // price of 50 shows "+50".
        if(m_LuckyBonusPlus != null)
        {
            m_LuckyBonusPlus.gameObject.SetActive(_isBonus && _price > 0);
            m_LuckyBonusPlus.text = string.Format("+{0}", _price);
        }
    }

    #region Callback
    /// <summary>
    /// Forwards the animation event to the caller.
    /// </summary>
    private void OnTapScreenDisp()
	{
		// イベント発火
		if( m_TapScreenDispCallback != null )
		{
			m_TapScreenDispCallback();
		}
	}
	#endregion Callback
	#endregion Methods
}
