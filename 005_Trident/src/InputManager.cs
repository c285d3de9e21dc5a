/*
 * Wraps Unity touch, sensor and key input behind a singleton that is kept across scene loads, and
 * drives an Android text-entry keyboard while lifting the menu so the focused field stays visible.
 * Start builds four TouchInput slots, Update advances them each frame, and the static accessors
 * range-check the index before reading a slot. StartOpenKeyboard raises a tap guard and runs a
 * coroutine that shows the keyboard through a Java object, then polls a shared static flag until
 * one of the OnEditText callbacks clears it. SetKeyboardShowObject records the focused field's
 * vertical extent. KeyboardScreenUp and KeyboardScreenDown start a timed lerp of the lift value
 * passed to MenuManager.SetKeyboardUpSize, which Update advances and then corrects from the real
 * keyboard height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 612, 618
public class InputManager : SingletonMonoBehaviour<InputManager>
{
	/// <summary>
	/// Number of touch slots. Every index-taking accessor returns a default (false, zero or None)
	/// for indices outside 0..3, or ignores the call for setters, instead of throwing.
	/// </summary>
	const int TOUCH_INPUT_NUM = 4;
	const float POS_PLUS_TEXTSIZE = 5.0f;

	TouchInput[]	touchInputs;

	public bool isOpenKeyboard { get; private set; }

	/// <summary>
	/// Java-side keyboard handle, fetched once in InstallPlatform. While it is null,
	/// ShowNativeKeyboard returns false, so OpenKeyboard skips its wait loop and closes at once.
	/// </summary>
	static AndroidJavaObject inputKeyboardObject = null;
	/// <summary>
	/// One instance is created per OpenKeyboard call and handed to the caller's callback
	/// repeatedly. The state goes Start, then Input every frame, then a close state. The OnEditText
	/// callbacks fill text and isSend.
	/// </summary>
	public class KeyBoardCallbackInfo
	{
		public enum eState
		{
			None = 0,
			Start,
			Input,
			CloseInterruption,	// 中断
			CloseCancel,		// キャンセル
			CloseOK,			// OK
			/// <summary>
			/// Reported when an open is requested while another is active. In that case the open
			/// flag stays set and CloseTapGuard is not called.
			/// </summary>
			CloseError_CalledDouble,
		};
		public eState state { get; set; }

		public bool isSend { get; set; }
		public string text { get; set; }
	}

	/// <summary>
	/// Loop condition of the OpenKeyboard coroutine. ShowNativeKeyboard's result sets it, and any
	/// of the three OnEditText callbacks clears it.
	/// </summary>
	static private bool m_isNativeKeyboard = false;
	/// <summary>
	/// Chooses between CloseOK and CloseCancel when the wait loop ends. It is written only by the
	/// callbacks.
	/// </summary>
	static private bool m_isNativeCloseOk = false;
	private static KeyBoardCallbackInfo keyboardInfo;
	static private TouchScreenKeyboard m_Keyboard;

	///////////////////////////////////////////////////////////////////////////
	// 公開メソッド
	// OS-キーボードタイプ
	public enum eKeyboardType
	{
		Default,			// カスタム[URL]以外デフォルト
		ASCIICapable,		// ASCII文字入力
		NumbersAndPunctuation,	// 数字&記号
		URL,				// URL入力強制
		NumberPad,			// 数字のみ
		PhonePad,			// 数字のみ電話用
		NamePhonePad,		// ひらがな数値入力
		EmailAddress,		// E-mailアドレスを入力する文字を表示する

	};
	/// <summary>
	/// Only the two landscape sides are tracked. Any other Screen.orientation at Awake leaves the
	/// default value 0, which is no member, so Update's switch always takes the default case and
	/// never reports a change.
	/// </summary>
	enum eScreenOrientation
	{
		LandScapeLeft = 1,
		LandScapeRight = 2,
	};
	/// <summary>
	/// Selects which corner, edge midpoint or center GetTouchPos(nIdx, pivot) uses as origin.
	/// </summary>
	public enum eScreenPivot
	{
		BottomLeft,
		Bottom,
		BottomRight,
		CenterLeft,
		Center,
		CenterRight,
		TopLeft,
		Top,
		TopRight,
	};
	static private eScreenOrientation orientation;

	void Awake()
	{
		// isInstance is sampled before base.Awake, so DontDestroyOnLoad applies only when it flips
		// from false to true across that call.
		bool isInstanceBefore = SingletonMonoBehaviour<InputManager>.isInstance;
		base.Awake();
		if(!isInstanceBefore && SingletonMonoBehaviour<InputManager>.isInstance)
		{
			UnityEngine.Object.DontDestroyOnLoad(this);
		}
		// Records the starting landscape side so Update can detect a flip to the other side.
		if(Screen.orientation == ScreenOrientation.LandscapeLeft)
		{
			orientation = eScreenOrientation.LandScapeLeft;
		}
		else if(Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			orientation = eScreenOrientation.LandScapeRight;
		}
	}

	void Start()
	{
		// Slots are created here, so the static touch accessors dereference a null array if called
		// before this instance's Start has run.
		touchInputs = new TouchInput[TOUCH_INPUT_NUM];
		for( int i = 0 ; i < TOUCH_INPUT_NUM ; i ++ )
		{
			touchInputs[i] = new TouchInput(i);
		}
		InstallPlatform();
	}

	void Update()
	{
		for( int i = 0 ; i < TOUCH_INPUT_NUM ; i ++ )
		{
			touchInputs[i].Update(Time.deltaTime);
		}
		// Only a flip between the two landscape sides calls ScreenOrientationChange, which asks
		// the Java object to redo its layout.
		switch(orientation)
		{
		case eScreenOrientation.LandScapeLeft:
			if(Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				orientation = eScreenOrientation.LandScapeRight;
				ScreenOrientationChange();
			}
			break;
		case eScreenOrientation.LandScapeRight:
			if(Screen.orientation == ScreenOrientation.LandscapeLeft)
			{
				orientation = eScreenOrientation.LandScapeLeft;
				ScreenOrientationChange();
			}
			break;
		default:
			break;
		}
		// The refresh flag is tested after the move step. A refresh requested by a finishing lift
		// is therefore tried in the same frame, and retried every frame until it succeeds.
		if(m_IsKeyboardAnimation)
			KeyboardMoveUpdate();
		if(m_IsKeyboardAnimationRefresh)
			KeyboardAnimationRefreshUpdate();
	}

	static public bool IsOpenKeyboard()
	{
		return Instance.isOpenKeyboard;
	}

	// キーボードを出す
	static public void StartOpenKeyboard(string text = "", eKeyboardType type = eKeyboardType.Default, Action<KeyBoardCallbackInfo> callback = null,
		bool isMultiLine = false, int maxLength = -1, string buttonText = "")
	{
		// The guard is closed at the end of OpenKeyboard, except when the request was rejected as
		// a double call.
		MenuManager.OpenTapGuard(0.0f, false, null);
		Instance.StartCoroutine(OpenKeyboard(text, type, callback, isMultiLine, maxLength, buttonText));
	}
	static private IEnumerator OpenKeyboard(string text = "", eKeyboardType type = eKeyboardType.Default, Action<KeyBoardCallbackInfo> callback = null,
		bool isMultiLine = false, int maxLength = -1, string buttonText = "")
	{
		keyboardInfo = new KeyBoardCallbackInfo();
		TouchScreenKeyboard.hideInput = false;
		m_Keyboard = null;
		if(IsOpenKeyboard())
		{
			keyboardInfo.state = KeyBoardCallbackInfo.eState.CloseError_CalledDouble;
		}
		else
		{
			// The flag is set before the Start callback runs, so a StartOpenKeyboard made from
			// inside that callback is rejected as a double call.
			InputManager.Instance.isOpenKeyboard = true;
			if(callback != null)
			{
				keyboardInfo.state = KeyBoardCallbackInfo.eState.Start;
				callback(keyboardInfo);
			}

			if(string.IsNullOrEmpty(buttonText))
			{
				// Falls back to a localized default label when the caller passes none.
				buttonText = TextGetter.Get("Keyboard_Send_Message_Default");
			}

			// Yields once per frame, sending Input each time, until a callback clears the flag.
			// Without a Java object the loop never runs.
			m_isNativeKeyboard = ShowNativeKeyboard(text, type, isMultiLine, maxLength, buttonText);
			while (m_isNativeKeyboard)
			{
				if(callback != null)
				{
					keyboardInfo.state = KeyBoardCallbackInfo.eState.Input;
					callback(keyboardInfo);
				}
				yield return null;
			}
			keyboardInfo.state = m_isNativeCloseOk ? KeyBoardCallbackInfo.eState.CloseOK : KeyBoardCallbackInfo.eState.CloseCancel;
		}

		m_Keyboard = null;
		// The final callback is delivered in every case, double call included.
		if(callback != null)
			callback(keyboardInfo);
		// Only the session that set the open flag clears it and lowers the tap guard.
		if(keyboardInfo.state != KeyBoardCallbackInfo.eState.CloseError_CalledDouble)
		{
			InputManager.Instance.isOpenKeyboard = false;
			MenuManager.CloseTapGuard();
		}
	}

	// 押されたか
	static public bool IsTouch( int nIdx )			{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return false;	return Instance.touchInputs[ nIdx ].IsTrigger();		}
	// 押した瞬間か
	static public bool IsTouchDown( int nIdx )		{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return false;	return Instance.touchInputs[ nIdx ].IsDown();			}
	// 放した瞬間か
	static public bool IsTouchUp( int nIdx )		{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return false;	return Instance.touchInputs[ nIdx ].IsRelease();		}
	// リピート
	static public bool IsRepeat( int nIdx )			{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return false;	return Instance.touchInputs[ nIdx ].IsRepeat();		}
	/// <summary>
	/// Writes straight into the slot's field. An out-of-range index is ignored silently.
	/// </summary>
	static public void SetRepeatTime( int nIdx, float fTime )	{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return;						Instance.touchInputs[ nIdx ].m_fRepeatTime = fTime;						}
	// ダブルタップ
	static public bool IsDoubleTap( int nIdx )		{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return false;	return Instance.touchInputs[ nIdx ].IsDoubleTap();	}
	static public void SetDoubleTapTime( int nIdx, float fTime )	{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return;						Instance.touchInputs[ nIdx ].m_fDoubleTapTime = fTime;						}

	// 座標
	static public Vector2 GetTouchPos( int nIdx )						{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return Vector2.zero;	return Instance.touchInputs[ nIdx ].GetTouchPos();	}
	/// <summary>
	/// Subtracts the chosen pivot's screen coordinates from the raw position. On a 1280x720 screen,
	/// a touch at (700,400) with Center gives (60,40). An out-of-range index yields just the
	/// offset, e.g. (-640,-360). Screen.width/2 is integer division, so a width of 1281 gives 640.
	/// </summary>
	static public Vector2 GetTouchPos( int nIdx, eScreenPivot pivot )
	{
		Vector2 drawPos;
		switch( pivot )
		{
		default	: drawPos = Vector2.zero;	break;
		case eScreenPivot.BottomLeft	: drawPos = Vector2.zero;							break;
		case eScreenPivot.Bottom		: drawPos = new Vector2( -Screen.width/2, 0 );		break;
		case eScreenPivot.BottomRight	: drawPos = new Vector2( -Screen.width, 0 );		break;
		case eScreenPivot.CenterLeft	: drawPos = new Vector2( 0, -Screen.height/2 );		break;
		case eScreenPivot.Center		: drawPos = new Vector2( -Screen.width/2, -Screen.height/2 );		break;
		case eScreenPivot.CenterRight	: drawPos = new Vector2( -Screen.width, -Screen.height/2 );		break;
		case eScreenPivot.TopLeft		: drawPos = new Vector2( 0, -Screen.height );			break;
		case eScreenPivot.Top			: drawPos = new Vector2( -Screen.width/2, -Screen.height);			break;
		case eScreenPivot.TopRight		: drawPos = new Vector2( -Screen.width, -Screen.height);			break;
		}
		return GetTouchPos( nIdx ) + drawPos;
	}

	// フリック
	static public bool IsFlick( int nIdx )					{	if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)	return false;	return Instance.touchInputs[ nIdx ].IsFlick();			}
	static public TouchInput.eFlickDir GetFlickDir( int nIdx )
	{
		if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
		{
			return TouchInput.eFlickDir.None;
		}

		return Instance.touchInputs[ nIdx ].GetFlickDir();
	}

	static public Vector2 GetFlickDirVec( int nIdx )
	{
		if(nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
		{
			return Vector2.zero;
		}

		return Instance.touchInputs[ nIdx ].GetFlickDirVec();
	}

	// 加速度
	static public Vector3 acceleration				{	get	{	return Input.acceleration;				}	}
	static public int accelerationEventCount		{	get	{	return Input.accelerationEventCount;	}	}
	static public AccelerationEvent[] accelerationEvents		{	get	{	return Input.accelerationEvents;	}	}
	// 入力
	static public bool anyKey						{	get	{	return Input.anyKey;					}	}
	static public bool anyKeyDown					{	get	{	return Input.anyKeyDown;				}	}

	// 加速度などの補正適用の有無
	static public bool compensateSensors			{	get	{	return Input.compensateSensors;			}	set	{	Input.compensateSensors = value;	}	}
	static public DeviceOrientation deviceOrientation	{	get	{	return Input.deviceOrientation;			}	}
	// タッチ
	static public int touchCount					{	get	{	return Input.touchCount;				}	}
	// マルチタッチ
	static public bool multiTouchEnabled			{	get	{	return Input.multiTouchEnabled;	}	set	{	Input.multiTouchEnabled = value;	}	}

	// テキスト入力
	static public string inputString			{	get	{	return Input.inputString;	}	}

	// GetKey
	static public bool GetKeyDown(KeyCode key)		{	return Input.GetKeyDown(key);	}

	// キーボード
	static private void InstallPlatform()
	{
		// Only the class handle is disposed. The object returned by GetKeyboardData is kept in the
		// static field for the later show and EditLayoutChange calls.
		using (AndroidJavaClass KeyboardCustom = new AndroidJavaClass ("jp.keyboardcustom.KeyboardCustom"))
		{
			inputKeyboardObject = KeyboardCustom.CallStatic<AndroidJavaObject> ("GetKeyboardData", "CanvasRoot");
		}
	}

	/// <summary>
	/// Returns true only when the Java object exists and show was invoked. The coroutine uses the
	/// result as its wait flag.
	/// </summary>
	static private bool ShowNativeKeyboard(string text, eKeyboardType type, bool isMultiLine, int maxLength, string buttonText)
	{
		if(inputKeyboardObject != null)
		{
			int inputType = GetInputType(type, isMultiLine);
			inputKeyboardObject.Call("show", text, inputType, isMultiLine, maxLength, buttonText);
			return true;
		}

		return false;
	}
	// 決定
	public void OnEditTextCloseOKCallback(string str)
	{
		TorokkoSound.PlaySubmitSe();
		keyboardInfo.text = str;
		keyboardInfo.isSend = true;
		m_isNativeKeyboard = false;
		m_isNativeCloseOk = true;
	}
	// テキスト変更
    public void OnEditTextCloseUpdateTextCallback(string str)
	{
		TorokkoSound.PlaySubmitSe();
		keyboardInfo.text = str;
		keyboardInfo.isSend = false;
		m_isNativeKeyboard = false;
		m_isNativeCloseOk = true;
	}
	// キャンセル(閉じた)
    public void OnEditTextCancelCallback(string str)
	{
		TorokkoSound.PlayCancelSe();
		keyboardInfo.text = str;
		keyboardInfo.isSend = false;
		m_isNativeKeyboard = false;
		m_isNativeCloseOk = false;
    }

	/// <summary>
	/// Reads Android InputType constants at runtime and ORs them into one flag set. isMultiLine
	/// affects only Default and ASCIICapable, which map identically. A value matching no case
	/// returns 0.
	/// </summary>
	static private int GetInputType(eKeyboardType type, bool isMultiLine)
	{ 
		int inputType = 0;
		using (var InputTypeClass = new AndroidJavaClass("android.text.InputType"))
		{
			switch(type)
			{
			case eKeyboardType.Default:
				if(!isMultiLine) {
					inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_TEXT") | InputTypeClass.GetStatic<int>("TYPE_DATETIME_VARIATION_NORMAL");
				}
				else{
					inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_TEXT") | InputTypeClass.GetStatic<int>("TYPE_TEXT_FLAG_MULTI_LINE");
				}
				break;
			case eKeyboardType.ASCIICapable:
				if(!isMultiLine) {
					inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_TEXT") | InputTypeClass.GetStatic<int>("TYPE_DATETIME_VARIATION_NORMAL");
				}
				else{
					inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_TEXT") | InputTypeClass.GetStatic<int>("TYPE_TEXT_FLAG_MULTI_LINE");
				}
				break;
			case eKeyboardType.NumbersAndPunctuation:
				inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_NUMBER")| InputTypeClass.GetStatic<int>("TYPE_NUMBER_FLAG_DECIMAL");
				break;
			case eKeyboardType.URL:
				inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_TEXT")| InputTypeClass.GetStatic<int>("TYPE_TEXT_VARIATION_URI");
				break;
			case eKeyboardType.NumberPad:
				inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_NUMBER")| InputTypeClass.GetStatic<int>("TYPE_NUMBER_FLAG_SIGNED")| InputTypeClass.GetStatic<int>("TYPE_NUMBER_VARIATION_NORMAL");
				break;
			case eKeyboardType.PhonePad:
				inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_PHONE");
				break;
			case eKeyboardType.NamePhonePad:
				inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_TEXT");
				break;
			case eKeyboardType.EmailAddress:
				inputType = InputTypeClass.GetStatic<int>("TYPE_CLASS_TEXT") | InputTypeClass.GetStatic<int>("TYPE_TEXT_VARIATION_EMAIL_ADDRESS");
				break;
			}
		}
		return inputType;
	}

	void ScreenOrientationChange()
	{
		if(inputKeyboardObject != null)
			inputKeyboardObject.Call( "EditLayoutChange" );
	}

	//画面を下げる対象となるCanvasを選定するために今のフォーカスのあるInputFieldのRectTransformをセット
	public void SetKeyboardShowObject(RectTransform _txtRect)
	{
		if(m_IsMoveCanvases && m_DicCanvasInitPosY.Count > 0 && m_TransAnimCanvases.Count > 0)
		{
			for( int i = 0 ; i < m_TransAnimCanvases.Count ; i ++ )
			{
				m_TransAnimCanvases[i].gameObject.GetRectTransform().SetWorldPosY(m_DicCanvasInitPosY[m_TransAnimCanvases[i]]);
			}
			for( int i = 0 ; i < m_TransAnimCanvases.Count ; i ++ )
			{
				m_TransAnimCanvases[i].GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			}
			m_IsBackInit = false;
			m_IsKeyboardAnimation 			= false;
			m_IsKeyboardAnimationRefresh 	= false;
			m_IsMoveCanvases = false;
		}
		m_TxtKeyboardShowObject = _txtRect;
		if(m_TxtKeyboardShowObject != null)
		{
			float canvPosBottom = 0;
			// Sums parent localPosition.y up to the first ancestor with a Canvas; the field's own
			// localPosition is not included. The field must sit under a Canvas, or the walk
			// reaches a null parent.
			for( var parent = m_TxtKeyboardShowObject.parent ; parent.GetComponent<Canvas>() == null ; parent = parent.parent )
			{
				canvPosBottom += parent.localPosition.y;
			}
			Rect txtShowRect = m_TxtKeyboardShowObject.rect;
			// Example: rect.y -20, height 40 and a parent sum of -200 give bottom -20-200+320 =
			// 100 and top 140.
			m_TxtKeyboardShowPosYBottom = txtShowRect.y + canvPosBottom + 320.0f;
			m_TxtKeyboardShowPosYTop = m_TxtKeyboardShowPosYBottom + txtShowRect.height;
		}
		else
		{
			// With no field, both edges sit at the 640 limit. A later KeyboardScreenUp returns
			// early anyway because the field is null.
			m_TxtKeyboardShowPosYTop 	= 640;
			m_TxtKeyboardShowPosYBottom = 640;
		}
	}

	//入力フィールドが隠れないように画面を上へ持ってくる
	public void KeyboardScreenUp(float _height, float _animTime)
	{
		if(m_TxtKeyboardShowObject == null)
			return;
		// Ignored while a lift is active. SetKeyboardShowObject is the path that resets it.
		if(m_IsMoveCanvases)
			return;

		// Keyboard height minus the safe area's y, converted to canvas units. The lift is the
		// overlap with the field's bottom, floored at 0. For example, 300 against a bottom of 100
		// lifts 200, and against 350 lifts 0.
		float newHeight = NativePixelToCanvasPixel((_height - SafeAreaPlugin.GetSafeArea().y));
		m_IsMoveCanvases = true;
		m_IsKeyboardAnimationRefresh 	= false;
		m_IsKeyboardAnimation 			= true;
		m_IsBackInit = false;
		KeyboardMoveStart(Mathf.Max(0, newHeight - m_TxtKeyboardShowPosYBottom), _animTime);
	}
	//画面を元の位置に戻す
	public void KeyboardScreenDown(float _animTime)
	{
		// Runs only while lifted and after the keyboard session has ended. It animates back to 0
		// with m_IsBackInit set, so finishing clears m_IsMoveCanvases.
		if(m_IsMoveCanvases && !InputManager.Instance.isOpenKeyboard)
		{
			m_IsKeyboardAnimationRefresh 	= false;
			m_IsKeyboardAnimation 			= true;
			m_IsBackInit = true;
			KeyboardMoveStart(0, _animTime);
		}
	}

	private List<Transform> m_TransAnimCanvases = new List<Transform>();
	// キーボードアニメーション
	void KeyboardAnimationInit(Dictionary<Transform, float> _dicPos, float _animTime, bool _isBackInit)
	{
		// 対象のレンダーモードを壊す
		for( int i = 0 ; i < m_TransAnimCanvases.Count ; i ++ )
		{
			m_TransAnimCanvases[i].GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		}
		
		m_DicMoveWorldPosY = _dicPos;

		m_DicMoveDistancePerSec.Clear();
		for( int i = 0 ; i < m_TransAnimCanvases.Count ; i ++ )
		{
			m_DicMoveDistancePerSec[m_TransAnimCanvases[i]] = GetMoveDistanceY(m_DicMoveWorldPosY[m_TransAnimCanvases[i]], m_TransAnimCanvases[i].GetRectTransform().GetWorldPosY(), _animTime);
		}

		m_IsKeyboardAnimation = true;
		m_IsBackInit = _isBackInit;
	}

	void KeyboardAnimationUpdate()
	{
		// 毎フレームの移動量を加算
		for( int i = 0 ; i < m_TransAnimCanvases.Count ; i ++ )
		{
			float pos = m_TransAnimCanvases[i].GetRectTransform().GetWorldPosY() + m_DicMoveDistancePerSec[m_TransAnimCanvases[i]] * TimeManager.deltaTime;
			m_TransAnimCanvases[i].gameObject.GetRectTransform().SetWorldPosY( pos );
		}
		float rootPos = MenuManager.RootBg.GetRectTransform().GetWorldPosY();
		if((rootPos <= m_DicMoveWorldPosY[MenuManager.RootBg] && m_IsBackInit) 
			|| (rootPos >= m_DicMoveWorldPosY[MenuManager.RootBg] && !m_IsBackInit))
		{
			// アニメーション終了時の微調整
			for( int i = 0 ; i < m_TransAnimCanvases.Count ; i ++ )
			{
				float pos = m_DicMoveWorldPosY[m_TransAnimCanvases[i]];
				m_TransAnimCanvases[i].gameObject.GetRectTransform().SetWorldPosY( pos );
			}
			if(m_IsBackInit)
			{
				for( int i = 0 ; i < m_TransAnimCanvases.Count ; i ++ )
				{
					m_TransAnimCanvases[i].GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
				}
				m_IsBackInit = false;
				m_IsMoveCanvases = false;
			}
			else
			{
				m_IsKeyboardAnimationRefresh = true;		// 次のフレームでキーボードが表示されているか確認するため
			}
			m_IsKeyboardAnimation = false;
		}
	}

	//次のフレームからアニメーションが開始されキーボードのアニメーションが終了するためキーボードの終了地点を更新
	void KeyboardAnimationRefreshUpdate()
	{
		// The flag stays set on every early return here, including a negative overlap, so the
		// check repeats each frame.
		if(!TouchScreenKeyboard.visible || TouchScreenKeyboard.area.height <= 0)
			return;
		
		float realPos = TouchScreenKeyboard.area.height;
		realPos = NativePixelToCanvasPixel(realPos - SafeAreaPlugin.GetSafeArea().y);
		float newPos = realPos - m_TxtKeyboardShowPosYBottom;
		if( newPos < 0)
			return;
		// Caps the lift so the field's top stays at or below 640. With bottom 100, a keyboard of
		// 420 gives 320. For a top of 140 that is kept (460 ≤ 640); for a top of 400 it becomes
		// 240.
		if(m_TxtKeyboardShowPosYTop + newPos > 640)
			newPos = 640 - m_TxtKeyboardShowPosYTop;

		// Applied at once without animation, and the current lift is synced so a later move starts
		// from here.
		MenuManager.Instance.SetKeyboardUpSize( newPos );
		m_KeyboardMovePosCurrent = newPos;
		m_IsKeyboardAnimationRefresh = false;
	}

	private float GetMovePosY(Canvas canvas, float worldPosY, float _moveDistance)
	{
		Camera cam = canvas.worldCamera;
		Vector3 nowPos = cam.WorldToScreenPoint(new Vector3(0, worldPosY, 0));
		Vector3 margeMovePos = new Vector3(0, nowPos.y + _moveDistance, 0);
		return cam.ScreenToWorldPoint(margeMovePos).y;
	}

	private float m_KeyboardMovePosStart;
	private float m_KeyboardMovePosCurrent;
	private float m_KeyboardMovePosTarget;
	private float m_KeyboardMoveTimeCurrent;
	private float m_KeyboardMoveTimeTarget;
	void KeyboardMoveStart(float pos, float time)
	{
		// A zero or negative time jumps straight to the target. It finishes the way
		// KeyboardMoveUpdate does: it ends the lift when moving down, or requests a refresh
		// otherwise.
		if(time <= 0)
		{
			m_KeyboardMoveTimeCurrent = 0;
			m_KeyboardMoveTimeTarget = 0;
			m_IsKeyboardAnimation = false;
			m_KeyboardMovePosStart = pos;
			m_KeyboardMovePosCurrent = pos;
			m_KeyboardMovePosTarget = pos;

			if(m_IsBackInit) 
			{
				m_IsMoveCanvases = false;
			}
			else
			{
				m_IsKeyboardAnimationRefresh = true;
			}
			SingletonMonoBehaviour<MenuManager>.Instance.SetKeyboardUpSize( pos );
		}
		else
		{
			m_KeyboardMoveTimeCurrent = 0;
			m_KeyboardMoveTimeTarget = time;
			// Starts from the current value, so a move that interrupts another continues from
			// where the lift is.
			m_KeyboardMovePosStart = m_KeyboardMovePosCurrent;
			m_KeyboardMovePosTarget = pos;
		}
	}

	// 今のポジションを出す
	void KeyboardMoveUpdate()
	{
		// Elapsed time is clamped to the target so t lands exactly on 1.0, which the equality test
		// below needs. For a 0.25 s move at 0.1 s per frame, t goes 0.4, 0.8, 1.0 and ends on the
		// third frame.
		m_KeyboardMoveTimeCurrent = Mathf.Min(m_KeyboardMoveTimeCurrent + TimeManager.deltaTime, m_KeyboardMoveTimeTarget);
		float t = m_KeyboardMoveTimeCurrent / m_KeyboardMoveTimeTarget;
		m_KeyboardMovePosCurrent = Mathf.Lerp(m_KeyboardMovePosStart, m_KeyboardMovePosTarget, t);
		
        SingletonMonoBehaviour<MenuManager>.Instance.SetKeyboardUpSize( m_KeyboardMovePosCurrent );
		m_IsKeyboardAnimation = !(t == 1.0f);

		if(!m_IsKeyboardAnimation)
		{
			if(m_IsBackInit)
			{
				m_IsMoveCanvases = false;
			}
			else
			{
				m_IsKeyboardAnimationRefresh = true;		// 次のフレームでキーボードが表示されているか確認するため
			}
		}
	}
	
	private float GetMoveDistanceY(float _movePosY, float _posY, float _animTime)
	{
		return _animTime <= 0 ?  _movePosY * ( TimeManager.frameCount / TimeManager.fixedTime): 
								(_movePosY - _posY) / _animTime;
	}

	private Dictionary<Transform, float> m_DicMoveWorldPosY = new Dictionary<Transform, float>();		// アニメーションさせるトランスフォームの移動先before
	private Dictionary<Transform, float> m_DicMoveDistancePerSec = new Dictionary<Transform, float>();	// アニメーションさせるトランスフォームの移動量/秒

	/// <summary>
	/// Per-canvas world y that SetKeyboardShowObject restores before re-targeting.
	/// </summary>
	private Dictionary<Transform, float> m_DicCanvasInitPosY = new Dictionary<Transform, float>();
	private float	 	m_TxtKeyboardShowPosYBottom;	// 下
	/// <summary>
	/// Field top in the same 640-unit space: the bottom plus the rect height.
	/// </summary>
	private float		m_TxtKeyboardShowPosYTop;	
	private bool 		m_IsKeyboardAnimation = false;	// true=アニメーション中
	/// <summary>
	/// Set when an upward lift settles. It is cleared once the real keyboard height has been
	/// applied.
	/// </summary>
	private bool 		m_IsKeyboardAnimationRefresh = false;
	/// <summary>
	/// True while moving back down. It decides whether finishing clears m_IsMoveCanvases or
	/// requests a refresh.
	/// </summary>
	private bool		m_IsBackInit = false;

	/// <summary>
	/// True from KeyboardScreenUp until a downward move completes. It blocks repeated lifts.
	/// </summary>
	private bool		m_IsMoveCanvases = false;
	private RectTransform	m_TxtKeyboardShowObject = null;    // キーボードを出力している対象

	public void KeyboardScreenShowFinish()
	{
		if(m_Keyboard != null)
			m_Keyboard.text = m_Keyboard.text;
	}

	public void ChangeRenderMode(RenderMode _mode)
	{
	}

	/// <summary>
	/// nativeのピクセルからキャンバスのピクセルに変換(ネイティブと各端末の解像度が違うため)
	/// </summary>
	static private float NativePixelToCanvasPixel(float nativePixel)
	{
		float safeAreaHeight = SafeAreaPlugin.GetSafeArea().height;
		// Example: with a safe-area height of 1200 on a 1280-high screen, 600 native pixels give
		// 0.5 × (1280/1200 × 640 ≈ 682.7) ≈ 341.3. Screen.height is divided by a float, so the
		// division is not truncated.
		return (nativePixel / safeAreaHeight) * (Screen.height / safeAreaHeight * 640.0f);
	}
}
#pragma warning restore
