/*
 * Animates a coin image that appears at a point around a target and is then drawn in. Initialize
 * places it at m_MainDistance from the target along the given angle, with random jitter, and sets
 * it to Move. Each Move or MoveFade frame, MainParamUpdate sets the alpha and updates three
 * speeds, and PosCalc adds the resulting displacements. Inside m_FadeStartDistance the state
 * becomes MoveFade and the update callback runs once; inside m_FadeEndDistance it becomes End. In
 * End, Update sets m_IsDelete and calls the finish callback, so Initialize must have supplied both
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System;

public class UnitEffectMaterial : MonoBehaviour {

	//=========================================================================
	//		定義
	//=========================================================================
	public enum eState {
		/// <summary>
		/// Update acts only on Move, MoveFade and End. In any other state the coin stays still.
		/// </summary>
		Start = 0,	//初期化直後
		PopInStart,	//入場開始
		PopIn,		//入場中
		PopInEnd,	//入場終了
		PopInEndWait,//入場終了待ち
		Move,		//吸い込まれ
		MoveFadeFirst,//吸い込まれ、透明化開始直後
		MoveFade,	//吸い込まれ透明化中
		End,		//終了
	};
	//=========================================================================
	//	フィールド
	//=========================================================================
	[Header("----- 素材画像 -----------------------------")]
	[SerializeField]
	private AlphaSplitImage						m_CoinImageAplha;
	[SerializeField]
	private Image								m_CoinImage;

	[Header("----- 基礎距離(原点〜素材距離) -----------------")]
	[SerializeField]
	private float								m_MainDistance;
	
	[Header("----- 補助距離(素材〜ブレ幅距離) ---------------")]
	[SerializeField]
	private float								m_DiffDistance;

	[Header("----- ランダム方向ベクトル --------------------")]
	[SerializeField]
	private float								m_RandDistance;
	[Header("----- 透過開始〜終了距離 ---------------------")]
	[SerializeField]
	private float								m_FadeStartDistance;
	[SerializeField]
	private float								m_FadeEndDistance;

	[Header("----- 吸い込まれ速度 ------------------------")]
	[SerializeField]
	private float								m_FirstAccelDistance;
	[SerializeField]
	private float								m_FirstAccelRange;
	[SerializeField]
	private float								m_AccelDistance;
	[SerializeField]
	private float								m_MaxAccelDistance;

	[Header("----- ブレ収束速度 --------------------------")]
	[SerializeField]
	private float								m_FirstSubAccelDistance;
	[SerializeField]
	private float								m_SubAccelDistance;

	[Header("----- ランダムベクトル収束速度 -----------------")]
	[SerializeField]
	private float								m_RandAccelDistance;



	protected eState							m_State;

	private UnityEngine.Vector3					m_TargetPos;
	private System.Action<UnitEffectMaterial>	m_UpdateState;
	private System.Action<UnitEffectMaterial>	m_CallbackFinish;

	private float								m_MainDist;			//目標地点から現在地点までの距離
	private float								m_SubDist;
	private float								m_MainAng;			//目標地点から現在地点への角度
	private float								m_RandDict;			//ブレ幅ベクトル大きさ
	private float								m_RandAngle;		//ブレ幅ベクトルの角度

	private float								m_NowRandAccelDict;
	private float								m_NowRandAccelDistance;	//この回のランダムベクトル収束速度
	private float								m_NowMainAccelDist;
	private float								m_NowSubAccelDist;

	public bool									m_IsDelete;
	public bool									m_IsCalc;

	//=========================================================================
	//	プロパティ
	//=========================================================================
	public eState state { get{ return m_State; } }

	void Start() {
	}

	/// <summary>
	/// 状態ごとの更新
	/// </summary>
	void Update() {
		switch( m_State ) {
		case eState.Move:
		case eState.MoveFade:
			MainParamUpdate();
			PosCalc();
			break;
		case eState.End:
			m_MainDist	= 0.0f;
			m_IsDelete	= true;
			// Nothing here leaves End, so the finish callback runs on every frame the object stays
			// active in that state.
			m_CallbackFinish( this );
			break;
		}
	}

	//========================================================================
	//	アニメーション内容
	//========================================================================
	/// <summary>
	/// 初期化
	/// UnitEffectController,Initializeから読まれる
	/// </summary>
	public void Initialize( string _imageName, AlphaSplitAtlas _atlas, UnityEngine.Vector2 _size, UnityEngine.Vector3 _targetPos, float _angle, Action<UnitEffectMaterial> _update, Action<UnitEffectMaterial> _finish ) {
		// The atlas is assigned first, so the other overload's atlas check passes and the sprite
		// is set.
		m_CoinImageAplha.Atlas	= _atlas;
		Initialize(_imageName, _size, _targetPos, _angle, _update, _finish);
	}
	public void Initialize( string _imageName, UnityEngine.Vector2 _size, UnityEngine.Vector3 _targetPos, float _angle, Action<UnitEffectMaterial> _update, Action<UnitEffectMaterial> _finish ){
		//通知
		m_State	= eState.Start;

		//スプライトを決める
		if( m_CoinImageAplha != null && m_CoinImageAplha.Atlas != null ) {
			// The sprite is set only when the alpha-split image and its atlas are present.
			// m_CoinImage is resized without a check, so it must be assigned.
			m_CoinImageAplha.SetSprite(_imageName, false);
		}

		//サイズ変更
		m_CoinImage.rectTransform.sizeDelta	= _size;

		// 状態変更時の関数登録
		m_UpdateState		= _update;
		//状態終了時の関数登録
		m_CallbackFinish	= _finish;

		//目標地点登録
		m_TargetPos = _targetPos;
		// z is zeroed so that every distance and angle is measured in the XY plane.
		m_TargetPos.z	= 0.0f;

		//位置決め

		//目標地点からの角度決定
		m_MainAng	= _angle;

		//表示
		this.gameObject.SetActive(true);

		//目標地点から素材位置地への距離
		m_MainDist	= m_MainDistance;
		//目標地点から素材位置地への直線ベクトル
		float l_MainDictX	= m_MainDist*Mathf.Cos(m_MainAng*Mathf.Deg2Rad);
		// For example, a distance of 100 at 90° puts the coin at offset (0, 100) from the target.
		float l_MainDictY	= m_MainDist*Mathf.Sin(m_MainAng*Mathf.Deg2Rad);
		//素材位置からブレ幅の終点地へのランダムな角度
		float l_PlanAngle		= UnityEngine.Random.Range(0.0f, 360.0f);
		// Adds a jitter of random length, up to m_DiffDistance, in a random direction.
		float l_PlanDist		= UnityEngine.Random.Range(0.0f, m_DiffDistance);
		float l_PlanDictX	= l_PlanDist*Mathf.Cos(l_PlanAngle*Mathf.Deg2Rad);
		float l_PlanDictY	= l_PlanDist*Mathf.Sin(l_PlanAngle*Mathf.Deg2Rad);
		//素材位置地を決める
		Vector3 l_MoveToStart	= new Vector3(m_TargetPos.x + l_MainDictX+l_PlanDictX,m_TargetPos.y+l_MainDictY+l_PlanDictY);
		//位置変更
		gameObject.transform.localPosition	= l_MoveToStart;

		//ランダムベクトル
		m_RandDict			= m_RandDistance + UnityEngine.Random.Range(0.0f, m_RandDistance);
		// The drift has a magnitude between m_RandDistance and twice that value, and a fixed
		// random direction.
		m_RandAngle			= UnityEngine.Random.Range(0.0f, 360.0f);
		m_NowRandAccelDict	= m_RandDict;
		// Randomised within ±0.1 of the configured value, which is left unchanged, so a reused
		// instance starts each Initialize from the same spread.
		m_NowRandAccelDistance	= UnityEngine.Random.Range(m_RandAccelDistance-0.1f,m_RandAccelDistance+0.1f);

		//吸い込みベクトル
		m_SubDist	= m_FirstSubAccelDistance;
		// The initial pull speed is m_FirstAccelDistance plus or minus m_FirstAccelRange.
		m_NowMainAccelDist	= UnityEngine.Random.Range(m_FirstAccelDistance-m_FirstAccelRange,m_FirstAccelDistance+m_FirstAccelRange);

		m_MainDist	= m_MainDistance;
		// The sideways speed starts at m_FirstSubAccelDistance and only decays after that.
		m_NowSubAccelDist	= m_SubDist;

		//位置移動開始
		m_State	= eState.Move;
	}


	public void SetAlpha( float _alpha ) {
		if( m_CoinImage != null ) {
			m_CoinImage.SetAlpha(_alpha);
		}
		if( m_CoinImageAplha != null ) {
			m_CoinImageAplha.ShowingImage.SetAlpha(_alpha);
		}
	}
	
	public void SetSprite(AlphaSplitAtlas _atlas, string _spriteName) {
		if( m_CoinImageAplha != null ) {
			m_CoinImageAplha.Atlas	= _atlas;
			m_CoinImageAplha.SetSprite(_spriteName, false);
		}
	}

	/// <summary>
	/// Both this and SetMoveState only set the state. Speeds, drift and position keep their current
	/// values.
	/// </summary>
	public void StartAbsorb() {
		m_State	= eState.Move;
	}

	//================================================
	//	Move
	//================================================

	/// <summary>
	/// 基準となるパラメータの更新
	/// </summary>
	private void MainParamUpdate() {
		//リミット近くの場合は透明にしていこう
		Vector3	l_Dist	= m_TargetPos - gameObject.transform.localPosition;
		l_Dist.z	= 0.0f;

		// With a fade start of 100 and a fade end of 10, a distance of 55 gives Pred 45 and Diff
		// 90, so alpha is 0.5. m_FadeStartDistance must be larger than m_FadeEndDistance.
		if( l_Dist.magnitude > m_FadeStartDistance ) {
			Color l_Color	= m_CoinImage.color;
			l_Color.a	= 1.0f;
			m_CoinImage.color	= l_Color;
		}else{
			if( l_Dist.magnitude < m_FadeEndDistance ) {
				Color l_Color	= m_CoinImage.color;
				l_Color.a	= 0.0f;
				m_CoinImage.color	= l_Color;
				// Returns early, so the speeds are not updated on the final frame.
				m_State	= eState.End;
				return;
			}else{
				//１回目の実行で状態変更を行う
				if( m_State == eState.Move ) {
					// The first frame inside the fade band switches to MoveFade. That makes the
					// update callback fire once per approach.
					m_State = eState.MoveFade;
					//最初にパラメータの割り当てを行う
					m_UpdateState( this );
				}

				float	l_Pred	= m_FadeStartDistance-l_Dist.magnitude;
				float	l_Diff	= m_FadeStartDistance-m_FadeEndDistance;
	
				Color l_Color	= m_CoinImage.color;
				l_Color.a	= 1.0f-l_Pred/l_Diff;
				m_CoinImage.color	= l_Color;
			}
		}
	
		//ブレ／ランダムを減衰
		if( (m_NowSubAccelDist -= m_SubAccelDistance*Time.deltaTime) < 0.0f ) {
			// The sideways and drift speeds decay per second and are clamped at zero. After that,
			// only the pull remains.
			m_NowSubAccelDist = 0.0f;
		}
		if( (m_NowRandAccelDict -= m_NowRandAccelDistance*Time.deltaTime) < 0.0f ) {
			m_NowRandAccelDict = 0.0f;
		}

		//主軸は加速
		if( (m_NowMainAccelDist += m_AccelDistance*Time.deltaTime) > m_MaxAccelDistance ) {
			// The pull grows per second up to m_MaxAccelDistance. PosCalc then applies it as a
			// distance moved per frame, with no time scaling.
			m_NowMainAccelDist = m_MaxAccelDistance;
		}
	}
		
	//============================================================
	//	移動
	//============================================================
	public void PosCalc() {
		//移動座標
		Vector3	l_Pos	= gameObject.transform.localPosition;

		//現在地点と目標地点差
		Vector3 l_MainLine	= l_Pos-m_TargetPos;
		Vector3 l_MoveLine	= Vector3.zero;
		l_MainLine.z = 0.0f;
		//現在地点から目標地点の角度
		double	l_Angle		= Mathf.Atan2(l_Pos.y-m_TargetPos.y,l_Pos.x-m_TargetPos.x);
		double	l_TmpAngle	= l_Angle*Mathf.Rad2Deg;

		//*******************************************
		//	最短距離ベクトル
		//*******************************************
		//ベクトルからベクトルのX,Y成分を出す
		float	l_AccelAngle	= (float)(l_TmpAngle-180.0);
		//現在画像位置から目標地点までの任意の加速ベクトル
		float	l_MainAccelDictX	= m_NowMainAccelDist*Mathf.Cos(l_AccelAngle*Mathf.Deg2Rad);
		float	l_MainAccelDictY	= m_NowMainAccelDist*Mathf.Sin(l_AccelAngle*Mathf.Deg2Rad);

		//*******************************************
		//	ブレベクトル
		//*******************************************
		//ベクトルからベクトルのX,Y成分を出す
		float	l_SubAngle	= (float)(l_TmpAngle-90.0);
		//現在画像位置から目標地点までの任意の加速ベクトル
		float	l_SubAccelDictX	= m_NowSubAccelDist*Mathf.Cos(l_SubAngle*Mathf.Deg2Rad);
		// At the angle minus 90°, the sideways push is perpendicular to the line to the target. It
		// turns clockwise around the target while the push decays.
		float	l_SubAccelDictY	= m_NowSubAccelDist*Mathf.Sin(l_SubAngle*Mathf.Deg2Rad);

		//*******************************************
		//	ランダムベクトル
		//*******************************************
		float	l_RandAngle	= m_RandAngle;
		// The drift keeps the direction chosen in Initialize; only its length shrinks.
		float	l_RandAccelDictX	= m_NowRandAccelDict*Mathf.Cos(l_RandAngle*Mathf.Deg2Rad);
		float	l_RandAccelDictY	= m_NowRandAccelDict*Mathf.Sin(l_RandAngle*Mathf.Deg2Rad);

		//移動ベクトルとベクトルを合成
		l_MoveLine.x = l_MainAccelDictX + l_SubAccelDictX + l_RandAccelDictX;
		// The three pushes are summed. A pull of 5 plus a sideways push of 3 moves the coin 5
		// units toward the target and 3 around it in one frame.
		l_MoveLine.y = l_MainAccelDictY + l_SubAccelDictY + l_RandAccelDictY;
		l_MoveLine.z = 0.0f;
		//現在位置を目標地点から任意の場所後方に位置させて、最短距離to最大加速度の間に収まるように試算
		l_Pos.x	+= l_MoveLine.x;
		l_Pos.y	+= l_MoveLine.y;

		gameObject.transform.localPosition	= l_Pos;

	}
	//========================================================================

	private void PopScaleFinishCoin() {
		m_State	= eState.PopInEnd;
	}


	//========================================================================
	public void SetMoveState() {
		m_State	= UnitEffectMaterial.eState.Move;
	}

	/// <summary>
	/// The next Update sees End and runs the finishing steps.
	/// </summary>
	public void SkipAnimation(){
		m_State	= eState.End;
	}
}
