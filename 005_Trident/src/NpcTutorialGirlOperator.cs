/*
 * Tutorial variant of the pet operator, with the same sprites and pet blink cycle plus access to
 * the mouth RectTransform. It loads one localized comment but overrides NextOperatorComment and
 * SetCallback with empty bodies. Because of that, Initialize shows no text and no talk-stop
 * callback is registered with the text animation. After an animated comment, m_IsTalk and the talk
 * pose stay until something calls the public TalkStopCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Collections.Generic;

/// <summary>
/// チュートリアル用の相棒付きオペレーターのアニメーション処理
/// </summary>

public class NpcTutorialGirlOperator : NpcOperator
{
	//相棒のまばたき秒数(目を閉じてから次に閉じるまで)
	private static readonly float PET_EYES_BLINK_RANDOM = 2.0f; 
	//相棒のまばたき待ち秒数(元の目に戻ってから次に目を閉じ始めるまで)
	private static readonly float PET_EYES_BLINK_IDLE_TIME = 3.0f; 
	//相棒のまばたきの時間
	private static readonly float PET_EYES_BLINK_TIME = 0.04f; 

	//オペレーターの胴体Sprite
	private static readonly string GIRL_BODY_IMAGE = "girl_head_body";
	//オペレーターの腕Sprite
	private static readonly string GIRL_ARM_IMAGE_01 = "girl_arm01";
	//オペレーターの腕Sprite(喋り口調)
	private static readonly string GIRL_ARM_IMAGE_02 = "girl_arm02"; 

	//オペレーターの目(通常)Sprite
	private static readonly string GIRL_EYES_IMAGE_01 = "girl_eye01_normal";
	//オペレーターの目(やや閉じ気味)Sprite
	private static readonly string GIRL_EYES_IMAGE_02 = "girl_eye02_mid"; 
	//オペレーターの目(閉じた)Sprite
	private static readonly string GIRL_EYES_IMAGE_03 = "girl_eye03_close"; 

	//オペレーターの口(通常)Sprite
	private static readonly string GIRL_MOUTH_IMAGE_01 = "girl_mouth01_normal";
	//オペレーターの口(閉じ)Sprite
	private static readonly string GIRL_MOUTH_IMAGE_02 = "girl_mouth02_close"; 
	//オペレーターの口(開き)Sprite
	private static readonly string GIRL_MOUTH_IMAGE_03 = "girl_mouth03_open"; 

	//相棒の胴体Sprite
	private static readonly string PET_BODY_IMAGE = "pet_body";
	//相棒の目(通常)Sprite
	private static readonly string PET_EYES_IMAGE_01 = "pet_eye01_normal"; 
	//相棒の目(やや閉じ気味)Sprite
	private static readonly string PET_EYES_IMAGE_02 = "pet_eye02_mid"; 
	//相棒の目(閉じた)Sprite
	private static readonly string PET_EYES_IMAGE_03 = "pet_eye03_close"; 

	//相棒の胴体Image
	[Header("----- NpcGirlOperator -----------------")]
	[SerializeField]
	protected AlphaSplitImage m_PetBodyImage = null; 
	//相棒の目Image
	[SerializeField]
	protected AlphaSplitImage m_PetEyesImage = null; 

	//相棒の目Spriteリスト
	protected List<string> m_PetEyesAnimList = null; 

	//相棒のまばたき待ち時間
	private float m_PetBlinkIdleTime = 0; 
	//相棒のまばたき演出時間計算用
	private float m_PetBlinkCalcTime = 0; 
	//相棒用のまばたき用目Sprite配列のインデックス
	private int m_PetBlinkIndex = 0; 

	/// <summary>
	/// Returns the mouth image's RectTransform.
	/// </summary>
	public RectTransform GetMouth{
		get{
			return m_MouthImage.GetRectTransform();
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void OnUpdate()
	{
		// The base runs first and has its own enable check; the pet check below mirrors it.
		base.OnUpdate();


		if( m_IsAnimEnable == false ){
			return ;
		}

		// The pet idle time starts at 0, so the first enabled frame moves the pet's eyes at once.
		m_PetBlinkCalcTime += Time.deltaTime;
		if( m_PetBlinkCalcTime > m_PetBlinkIdleTime )
		{
			ChangePetEyesImage();
		}
	}

	#region // アニメーションSpriteの設定

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_fastCheck"></param>
	public override void Initialize(System.Func<bool> _fastCheck)
	{
		// The pet list is built after the base has enabled animation; no frame runs in between.
		base.Initialize(_fastCheck);

		SetPetEyesAnimList();
	}

	//===NpcOperatorで必要な設定はここから===

	/// <summary> オペレーターのコメント配列を設定 </summary>
	protected override void SetCommentsList()
	{
		m_CommentsList = new List<string>();
		// The only entry. Initialize does not show it, because NextOperatorComment is empty, and
		// SetOperatorComment with a list replaces it.
		m_CommentsList.Add(TextGetter.Get("BattleFront_OperatorComment1"));
	}

	/// <summary> オペレーター通常時の立ち絵のSpritesを設定</summary>
	protected override void SetDefaultPose()
	{
		m_BodyImage.SetSprite( GIRL_BODY_IMAGE, false );
		m_ArmImage.SetSprite( GIRL_ARM_IMAGE_01, false );
		// Idle pose: arm frame 01 and the normal mouth, with the pet body reset too.
		m_MouthImage.SetSprite( GIRL_MOUTH_IMAGE_01, false );

		m_PetBodyImage.SetSprite( PET_BODY_IMAGE, false );
	}

	/// <summary> オペレーター喋り時の立ち絵のSpritesを設定</summary>
	protected override void SetTalkPose()
	{
		m_BodyImage.SetSprite( GIRL_BODY_IMAGE, false );
		m_ArmImage.SetSprite( GIRL_ARM_IMAGE_02, false );
		m_MouthImage.SetSprite( GIRL_MOUTH_IMAGE_01, false );
		
		m_PetBodyImage.SetSprite( PET_BODY_IMAGE, false );
	}

	/// <summary> オペレーターのまばたき用目のListを設定 </summary>
	protected override void SetEyesAnimList()
	{
		m_EyesAnimList = new List<string>();
		m_EyesAnimList.Add(GIRL_EYES_IMAGE_01);
		m_EyesAnimList.Add(GIRL_EYES_IMAGE_02);
		m_EyesAnimList.Add(GIRL_EYES_IMAGE_03);
		// Four frames, so the index cycles 1, 2, 3, 0.
		m_EyesAnimList.Add(GIRL_EYES_IMAGE_02);
	}

	/// <summary> オペレーター口(話時)アニメーション用 </summary>
	protected override void SetMouthAnimList()
	{
		m_MouthAnimList = new List<string>();
		// These two frames alternate while talking.
		m_MouthAnimList.Add(GIRL_MOUTH_IMAGE_02);
		m_MouthAnimList.Add(GIRL_MOUTH_IMAGE_03);
	}

	/// <summary> オペレーター相棒用のまばたき用目アニメーション設定 </summary>	
	private void SetPetEyesAnimList()
	{
		m_PetEyesAnimList = new List<string>();
		m_PetEyesAnimList.Add(PET_EYES_IMAGE_01);
		m_PetEyesAnimList.Add(PET_EYES_IMAGE_02);
		m_PetEyesAnimList.Add(PET_EYES_IMAGE_03);
		m_PetEyesAnimList.Add(PET_EYES_IMAGE_02);
	}

	//===NpcOperatorで必要な設定はここまで===

	/// <summary> コールバック設定 </summary>
	protected override void SetCallback()
	{
	}


	/// <summary>
	/// This empty override, together with the empty SetCallback above, means Initialize shows
	/// nothing and OnClickNextMessage does nothing.
	/// </summary>
	protected override void NextOperatorComment()
	{
	}
	#endregion

	//===相棒アニメーションの実行はここから===

	/// <summary>
	/// 相棒の目
	/// </summary>
	private void ChangePetEyesImage()
	{
		// The wrap bound comes from the operator's eye list; both lists hold four names, so the
		// index stays 0 to 3.
		if( ++m_PetBlinkIndex >= m_EyesAnimList.Count )
		{
			m_PetBlinkIndex = 0;
		}

		m_PetEyesImage.SetSprite( m_PetEyesAnimList[ m_PetBlinkIndex ], false );

		m_PetBlinkCalcTime = 0;
		if( m_PetBlinkIndex == 0 )
		{
			// After a full blink the pet waits 3 s plus a random -1 to +1 s, so 2 to 4 s; each
			// other frame holds 0.04 s.
			m_PetBlinkIdleTime = PET_EYES_BLINK_IDLE_TIME + Random.Range( 0.0f, PET_EYES_BLINK_RANDOM ) - ( PET_EYES_BLINK_RANDOM / 2.0f );
		}
		else
		{
			m_PetBlinkIdleTime = PET_EYES_BLINK_TIME;
		}
	}
}
