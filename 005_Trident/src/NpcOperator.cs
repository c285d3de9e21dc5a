/*
 * Base for operator characters. It drives a text animation with a talking pose, plus
 * sprite-swapping blink and mouth loops, while subclasses supply sprite names, poses and comments.
 * Initialize calls the abstract setup hooks in a fixed order, shows a first comment and only then
 * enables animation, which OnUpdate checks each frame. A non-fast comment sets the talk flag and
 * the talk pose, and the mouth cycles until TalkStopCallback, registered with the text animation,
 * clears the flag and restores the default pose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Collections.Generic;

/// <summary>
/// オペレーターのアニメーション処理を含んだ親
/// </summary>
public abstract class NpcOperator : MonoBehaviour {
	//まばたき秒数(目を閉じてから次に閉じるまで)
	private static readonly float EYES_BLINK_RANDOM = 2.0f; 
	//まばたき待ち秒数(元の目に戻ってから次に目を閉じ始めるまで)
	private static readonly float EYES_BLINK_IDLE_TIME = 5.0f; 
	//まばたきの時間
	private static readonly float EYES_BLINK_TIME = 0.04f; 

	//口アニメーションで使うループ時間
	private static readonly float MOUTH_TALK_TIME = 0.04f; 

	//オペレーターのメッセージ
	[Header("----- NpcOperator -----------------")]
	[SerializeField]
	protected TextAnimation m_OperaterComment = null; 

	//オペレーターの胴体Image
	[SerializeField]
	protected AlphaSplitImage m_BodyImage = null; 
	//オペレーターの頭Image
	[SerializeField]
	protected AlphaSplitImage m_HeadImage = null; 
	//オペレーターの腕Image
	[SerializeField]
	protected AlphaSplitImage m_ArmImage = null; 
	//オペレーターの目Image
	[SerializeField]
	protected AlphaSplitImage m_EyesImage = null; 
	//オペレーターの口Image
	[SerializeField]
	protected AlphaSplitImage  m_MouthImage = null;

	/// <summary>
	/// アニメーション再生可能かどうか
	/// </summary>
	public bool AnimEnable
	{
		get
		{
			return m_IsAnimEnable;
		}
		set
		{
			m_IsAnimEnable = value;
		}
	}

	//テキストを即時表示するかどうかの判定
	protected System.Func<bool> m_FastCheck;

	//オペレーターのコメント群
	protected List<string> m_CommentsList = null;
	//今回再生するオペレーターのコメントのインデックス
	private int m_CommentIndex = -1;

	//オペレーターのまばたき用目Sprite配列
	protected List<string> m_EyesAnimList = null;
	//オペレーター口(話時)アニメーション用
	protected List<string> m_MouthAnimList = null;

	//オペレーターのアニメーション再生可能かどうか
	protected bool m_IsAnimEnable = false; 

	//オペレーターのまばたき待ち時間
	private float m_BlinkIdleTime = 0; 
	//オペレーターのまばたき演出時間計算用
	private float m_BlinkCalcTime = 0; 
	//オペレーターのまばたき用目Sprite配列のインデックス
	private int m_BlinkIndex = 0; 

	//オペレーターが話しているかどうか
	private bool m_IsTalk = false; 

	//オペレーターの口演出時間計算用
	private float m_TalkCalcTime = 0; 
	//オペレーター喋り時用の口Sprite配列のインデックス
	private int m_MouthIndex = 0; 

	/// <summary> オペレーターのコメント配列を設定</summary>
	protected abstract void SetCommentsList();
	/// <summary> オペレーター通常時の立ち絵のSpritesを設定</summary>
	protected abstract void SetDefaultPose();
	/// <summary> オペレーター喋り時の立ち絵のSpritesを設定</summary>
	protected abstract void SetTalkPose();
	/// <summary> オペレーターのまばたき用目のListを設定</summary>
	protected abstract void SetEyesAnimList();
	/// <summary> オペレーター口(話時)アニメーション用のListを設定</summary>
	protected abstract void SetMouthAnimList();
	/// <summary> オペレーターが話しているかどうか </summary>
	public bool IsTalk
	{
		get
		{
			return m_IsTalk;
		}
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// Update is private, so subclasses extend OnUpdate instead.
		OnUpdate();
	}

	#region // アニメーションSpriteの設定

	/// <summary>
	/// 更新処理
	/// </summary>
	protected virtual void OnUpdate()
	{
		// Before Initialize, or while disabled through AnimEnable, no sprite changes.
		if( false == m_IsAnimEnable )
		{
			return ;
		}

		//目点滅処理
		//点滅用カウント
		m_BlinkCalcTime += Time.deltaTime;
		//目を閉じるカウント設定直前であれば
		if( m_BlinkCalcTime > m_BlinkIdleTime )
		{
			// The idle time starts at 0, so the first enabled frame advances the eyes at once.
			ChangeEyesImage();
		}

		//口点滅処理
		if( m_IsTalk ) 
		{
			//点滅用カウント
			m_TalkCalcTime += Time.deltaTime;
			// While talking, the mouth frame changes every 0.04 s.
			if( m_TalkCalcTime > MOUTH_TALK_TIME )
			{
				ChangeMouthImage();
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Initialize(System.Func<bool> _fastCheck )
	{
		// Order matters: the comments and callbacks must be set before the first comment, and the
		// eye and mouth lists before animation is enabled, since OnUpdate indexes them.
		m_FastCheck = _fastCheck; 
		SetCommentsList();
		SetCallback();

		SetDefaultPose();			//オペレーター通常時の立ち絵のSpritesを設定(共通仕様)
		SetEyesAnimList();			//オペレーターのまばたき用目のListを設定(共通仕様)
		SetMouthAnimList();			//オペレーター口(話時)アニメーション用のListを設定(共通仕様)

		NextOperatorComment();		//オペレーターのコメントを表示

		m_IsAnimEnable = true;
	}

	//===共通仕様で設定するもの===

	/// <summary> Callback登録 </summary>
	protected virtual void SetCallback(){
		// The talk-stop callback is what clears m_IsTalk; without it the mouth would keep cycling.
		m_OperaterComment.SetTalkStopCallback( TalkStopCallback );
		m_OperaterComment.SetFinishCallback( CommentFinishCallback );
	}

	/// <summary> オペレーターの次のコメントを設定 </summary>
	protected virtual void NextOperatorComment()
	{
		//コメントの数が0個だったら何もせず終了
		if( 0 == m_CommentsList.Count )
		{
			// With an empty list no comment is shown and the talk state is unchanged.
			return ;
		}
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
		// - 1, and the same comment can come up twice in a row.
		bool isFast = false;
		if(m_FastCheck!=null){
			// The fast check is asked each time a comment is chosen; a null check means the text
			// is animated.
			isFast =m_FastCheck();
		}
		//ランダムにコメントを選ぶ
		m_CommentIndex = Random.Range( 0, m_CommentsList.Count );
		//立ち絵を切り替え
		SetOperatorComment( m_CommentsList[ m_CommentIndex ],isFast );
	}
	#endregion

	#region // 外部から呼ばれる処理
	//===外部から呼ばれる処理===

	/// <summary> コメントを設定して喋らせる </summary>
	/// <param name="_comment">喋らせるオペレーターのコメント</param>
	/// <param name="_isFast">テキストアニメーションを瞬間で終わらせるか</param>
	public void SetOperatorComment( string _comment, bool _isFast = false )
	{
		// The fast path shows the text without setting the talk flag or pose, so the mouth stays
		// still.
		if( _isFast )
		{
			m_OperaterComment.SetMessageFast( _comment );		//演出なしですぐにテキストを表示
		}
		else
		{
			m_IsTalk = true;									//喋っている
			SetTalkPose();										//オペレーター喋り時の立ち絵のSpritesを設定
			m_OperaterComment.SetMessage( _comment );			//テキストアニメーションをして表示
		}
	}
	/// <summary>
	/// 指定したコメントを設定し、喋らせる
	/// <param name="_commentList">喋らせるオペレーターのコメント_親クラスで使うコメントに上書き</param>
	/// <param name="_isFast">テキストアニメーションを瞬間で終わらせるか</param>
	/// </summary>
	public void SetOperatorComment( List<string> _commentList, bool _isFast = false )
	{
		// A null or empty list leaves the current list in place.
		if( _commentList == null || _commentList.Count == 0)
		{
			return ;
		}

		//コメントを差し替える
		m_CommentsList = _commentList;
		// The passed list becomes the source for later random picks in NextOperatorComment; its
		// first entry is shown now.
		m_CommentIndex = 0;

		//コメントを表示
		SetOperatorComment( _commentList[ m_CommentIndex ], _isFast );
	}

	/// <summary>
	/// オペレーターの目アニメーション設定
	/// </summary>
	protected virtual void ChangeEyesImage()
	{
		//目を一コマずつ変更
		if( ++m_BlinkIndex >= m_EyesAnimList.Count )
		{
			// With four frames, the index runs 1, 2, 3 and then wraps to 0.
			m_BlinkIndex = 0;
		}
		m_EyesImage.SetSprite( m_EyesAnimList[ m_BlinkIndex ], false );

		//目のアニメーション設定後の次のアニメーションタイミング設定
		m_BlinkCalcTime = 0;
		if( m_BlinkIndex == 0 )
		{
			// Back at frame 0, the next blink waits 5 s plus a random -1 to +1 s, so 4 to 6 s;
			// each other frame holds 0.04 s.
			m_BlinkIdleTime = EYES_BLINK_IDLE_TIME + Random.Range( 0.0f, EYES_BLINK_RANDOM ) - ( EYES_BLINK_RANDOM / 2.0f );
		}
		else
		{
			m_BlinkIdleTime = EYES_BLINK_TIME;
		}
	}

	/// <summary>
	/// オペレーターの口
	/// </summary>
	protected virtual void ChangeMouthImage()
	{
		//口を一コマずつ変更
		if( ++m_MouthIndex >= m_MouthAnimList.Count )
		{
			// With two mouth frames, this alternates between them.
			m_MouthIndex = 0;
		}
		m_MouthImage.SetSprite( m_MouthAnimList[ m_MouthIndex ], false );

		//口のアニメーション設定後の次のアニメーションタイミング設定
		m_TalkCalcTime = 0;
	}
	#endregion


	/// <summary>
	/// Dialog外部から呼ばれる口アニメーションを手動発行する処理
	/// </summary>
	public void SetOperatorTalkPose()
	{
		// This sets only the sprites; it does not set the talk flag, so the mouth does not
		// animate.
		SetTalkPose();
	}

	/// <summary>
	/// XボタンでオペレーターのコメントのTEXTをすっ飛ばして同じ内容を表示する
	/// gauge制御があるため、シーンから切り離しました。
	/// </summary>
	public void OnClickNextMessage()
	{
		// A click while talking is ignored; otherwise a new random comment is picked.
		if( m_IsTalk ) 
		{
			//喋っていたらスルー
		}
		else
		{	//喋っていなかったら次のメッセージを表示
			NextOperatorComment();
		}
	}

	/// <summary>
	/// Callback
	/// 喋っているかのフラグを戻してオペレーターの喋り終わりアニメーションを実行
	/// </summary>
	public void TalkStopCallback()
	{
		m_IsTalk = false;
		// The default pose also resets the mouth sprite, whatever mouth frame was showing.
		SetDefaultPose();
	}

	/// <summary>
	/// コメント再生終了時に呼ばれる
	/// 各オペレーター毎に何かしたいことがあれば実装
	/// </summary>
	protected virtual void CommentFinishCallback()
	{
	}

	/// <summary>
	/// オペレーターの喋る速度を変更する
	/// </summary>
	public void SetAnimationSpeed( float _speed )
	{
		// Forwards the speed to the text animation.
		m_OperaterComment.SetAnimationSpeed( _speed );
	}
}
