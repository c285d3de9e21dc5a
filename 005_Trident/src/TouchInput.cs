/*
	Touch操作時に使う1本の指入力のクラス
*/

using UnityEngine;

/// <summary>
/// Tracks one finger, chosen by its index in Input touches, and turns its phases into per-frame
/// flags. Update must run once per frame before the Is queries, because each call clears the flags
/// and they describe only the latest call.
/// </summary>
public class TouchInput {

	public enum eFlickDir {
		None,
		Up,
		RightUp,
		Right,
		RightDown,
		Down,
		LeftDown,
		Left,
		LeftUp,
	}


	//	取れる値
	private enum eState
	{
		None		= 0,
        /// <summary>
        /// Each state is a separate bit (Trigger 2, Down 4, Release 8, DoubleTap 16, Repeat 32), so
        /// several can be set in m_uFlag in the same frame, for example Trigger together with
        /// DoubleTap.
        /// </summary>
        Trigger		= ( 1 << (2-1) ),		// 瞬間入力
        Down		= ( 1 << (3-1) ),		// 押す
        Release		= ( 1 << (4-1) ),		// 離れた
		DoubleTap	= ( 1 << (5-1) ),		// ダブルタップ
		Repeat		= ( 1 << (6-1) ),		//	リピート
	}

	//	外部から設定出来るインデックス
	public int m_Idx { get; private set; }

	//	リピート開始時間
	public float m_fRepeatTime { get; set; }
	//	ダブルタップの判定時間
	public float m_fDoubleTapTime { get; set; }


	//------------------------------------------

	//	リピート用のワーク
	private float m_fWorkRepeatTime;

	//	ダブルタップ用ワーク
	private float m_fWorkDoubleTapTime;

	//	計算されたフリックのフリック方向
	private eFlickDir m_FlickDirKind;
	//	フリック更新用ワーク
	private float m_fFlickUpdateTime;

	//	ステータスフラグ
	private uint m_uFlag;

	//	外部に渡すワーク
	private Vector2 m_vFlickDir;							//	外部に渡すフリック用の情報
	//	フリック用のワークポジション
	private Vector2 m_vFlickWorkPos;

	//	インデックスを指定
	public TouchInput( int nIdx )
	{
		// Defaults are a 1-second repeat and a 0.3-second double-tap window; both can be changed
		// through the properties.
		m_fRepeatTime = 1f;
		m_fDoubleTapTime = 0.3f;
		m_Idx = nIdx;

		Init();
	}

	//	初期化入力初期化
    public void Init()
	{
		// Flick origin and flick timer are not reset here, because the next touch start sets them.
		m_uFlag = 0;
		m_fWorkRepeatTime = 0f;
		m_fWorkDoubleTapTime = 0f;
		m_vFlickDir = Vector2.zero;
		m_FlickDirKind = eFlickDir.None;
	}

	//	ループ
	public void Update( float fdeltaTime  )
	{
		//	ダブルタップの時間計算
		if( m_fWorkDoubleTapTime > 0f )
		{
			m_fWorkDoubleTapTime -= fdeltaTime;
			if( m_fWorkDoubleTapTime < 0f )
			{
				m_fWorkDoubleTapTime = 0f;
			}
		}
		// Flags hold only this call's events, so Trigger is visible for exactly one Update.
		m_uFlag = 0;



		//	タッチ開始
		if( IsTouchDown() )
		{
			Util.SetBit( ref m_uFlag, (uint)eState.Trigger );
			//	ダブルタップの計算
			if( m_fWorkDoubleTapTime > 0 )
			{
				Util.SetBit( ref m_uFlag, (uint)eState.DoubleTap );
			}

			// Zeroing the repeat timer makes the first held frame fire Repeat at once, and then
			// every m_fRepeatTime seconds after that.
			m_fWorkRepeatTime = 0f;						//	リピートワーククリア
			m_vFlickWorkPos = GetTouchPos();	//	フリックの始まりの場所
			m_fFlickUpdateTime = 0f;					//	タッチ時間のワーククリア
		}

		//	タッチ継続中
		else
		if( IsTouch() )
		{
			Util.SetBit( ref m_uFlag, (uint)eState.Down );		// 押し

			//	リピート処理
			m_fWorkRepeatTime -= fdeltaTime;
			if( m_fWorkRepeatTime <= 0f )
			{
				m_fWorkRepeatTime = m_fRepeatTime;			//	リピートの時間+更新
				Util.SetBit( ref m_uFlag, (uint)eState.Repeat );	//	リピートを計算
			}

			//	フリック用の計算
			m_fFlickUpdateTime += fdeltaTime;
			// The flick origin moves to the finger every 0.3 s of holding, so a flick is measured
			// from the latest resample point rather than from where the touch began.
			if( m_fFlickUpdateTime >= 0.3f )
			{
				m_vFlickWorkPos = GetTouchPos();					//	指位置を更新
				m_fFlickUpdateTime -= 0.3f;							//	0.3秒毎に更新
			}
		}

		//	タッチ終了
		else
		if( IsTouchUp() )
		{
			Util.SetBit( ref m_uFlag, (uint)eState.Release );		//	手が離れた

			m_fWorkDoubleTapTime = m_fDoubleTapTime;


			// A release counts as a flick only when the finger moved at least 80 pixels from the
			// origin; the angle is then mapped to one of eight directions. Shorter moves clear the
			// flick kind.
			float fTemp = UtilMath.GetDistance2D( m_vFlickWorkPos, GetTouchPos() );
			if( fTemp >= 80f )
			{

				m_vFlickDir = ( GetTouchPos() - m_vFlickWorkPos ).normalized;
				m_FlickDirKind = GetDir( UtilMath.GetAngleToDeg( m_vFlickWorkPos, GetTouchPos() ) );
			}
			else{
				m_FlickDirKind = eFlickDir.None;
			}
		}

		//	なにもタッチしていない
		else
		{
			// Clearing here means a flick normally lasts one frame after its release, while
			// m_vFlickDir keeps the last flick vector until Init.
			m_FlickDirKind = eFlickDir.None;
		}

	}

	//	方向Dir
	private eFlickDir GetDir( float fDeg )
	{

		// Splits the circle into 45-degree sectors centred on the eight directions, with positive
		// angles mapped upward. For example, 30 gives RightUp and -100 gives Down, while angles at
		// or beyond plus or minus 157.5 give Left.
		if( Mathf.Abs( fDeg ) <= 22.5f )
		{
			return eFlickDir.Right;
		}
		else
		if( fDeg < -22.5f && fDeg > -67.5f )
		{
			return eFlickDir.RightDown;
		}else
		if( fDeg <= -67.5f &&  fDeg > -112.5f )
		{
			return eFlickDir.Down;
		}else
		if( fDeg <= -112.5f &&  fDeg > -157.5f )
		{
			return eFlickDir.LeftDown;
		}else
		if( fDeg > 22.5f && fDeg < 67.5f )
		{
			return eFlickDir.RightUp;
		}else
		if( fDeg >= 67.5f && fDeg < 112.5f )
		{
			return eFlickDir.Up;
		}else
		if( fDeg >= 112.5f && fDeg < 157.5f )
		{
			return eFlickDir.LeftUp;
		}else{ 
			return eFlickDir.Left;
		}

	}

	//	フリックしているか
	public bool IsFlick()
	{
		return ( m_FlickDirKind != eFlickDir.None );
	}

	//	フリックの方向方向
	public eFlickDir GetFlickDir()
	{
		return m_FlickDirKind;
	}

	//	フリックの方向
	public Vector2 GetFlickDirVec()
	{
		return m_vFlickDir;
	}

	//	トリガー入力
	public bool IsTrigger()
	{
		return Util.IsBit( m_uFlag, (uint)eState.Trigger );
	}

	//	継続入力
	public bool IsDown()
	{
		return Util.IsBit( m_uFlag, (uint)eState.Down );
	}
	//	離した瞬間
	public bool IsRelease()
	{
		return Util.IsBit( m_uFlag, (uint)eState.Release );
	}

	//	リピート
	public bool IsRepeat()
	{
		return Util.IsBit( m_uFlag, (uint)eState.Repeat );
	}

	//	ダブルタップ
	public bool IsDoubleTap()
	{
		return Util.IsBit( m_uFlag, (uint)eState.DoubleTap );
	}
    
	//------------------------------------------------------------------------
	//	ここから先はiOSの取得
	//------------------------------------------------------------------------

	//	入力
	private bool IsTouch()
	{
		// An index past Input.touchCount means this finger is absent, so every query reports no
		// touch and the position is zero.
		if( Input.touchCount <= m_Idx )
		{
			return false;
		}

		TouchPhase ePhase = Input.GetTouch( m_Idx ).phase;
		// Moved and Stationary both count as held, so Down does not depend on movement; Began goes
		// to IsTouchDown, so the first frame gives Trigger instead.
		return ( ePhase == TouchPhase.Moved || ePhase == TouchPhase.Stationary );
	}

	//	入力開始
	private bool IsTouchDown()
	{
		if( Input.touchCount <= m_Idx )
		{
			return false;
		}

		TouchPhase ePhase = Input.GetTouch( m_Idx ).phase;
		return ( ePhase == TouchPhase.Began );
	}

	//	入力リリース
	private bool IsTouchUp()
	{
		if( Input.touchCount <= m_Idx )
		{
			return false;
		}

		TouchPhase ePhase = Input.GetTouch( m_Idx ).phase;
		// A cancelled touch is handled like a lift, so it also opens the double-tap window and can
		// register a flick.
		return ( ePhase == TouchPhase.Ended || ePhase == TouchPhase.Canceled );
	}

	//	入力位置取得
	public Vector2	GetTouchPos()
	{
		if( Input.touchCount <= m_Idx )
		{
			return Vector2.zero;
		}

		return Input.GetTouch( m_Idx ).position;
	}
	
}
