/*
 * Plays a unit level-up presentation as a per-frame state machine. Startup loads the character
 * model through GetModel and LoadModel, then moves to StartWait. From there SubUpdate runs a white
 * flash, reveals the model and fades its outline shader back, counts the level number up, can pop
 * a command-unlock panel when m_IsCommandUnlock is true, and spawns the closing text and glow
 * effects before a timed finish. The level count-up moves between PopLevelUp and PopLevelUpWait,
 * and iTween's completion callback PopScaleDownLvText chooses the next state. FadeInitialize must
 * run before ModelShaderUpdate, because it records each material's outline colour for the fade to
 * return to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using ASClientOperations;
using System;

/// <summary>
/// エフェクト演出
/// </summary>
public class UnitEffectJoinLevelup : UnitEffectProduct
{
	/// <summary>
	/// 状態
	/// </summary>
	public enum eState
	{
		None = 0,			// なし
		Initialize,			// 対象となる情報を取得中
		Start,				// 初期化処理
		StartWait,			// スタート待機中
		BirthStart,			// 生成演出開始
		BirthWhiteFadeOut,	// 白フェードアウト
		BirthModelChange,	// モデル切替処理
		BirthWhiteFadeInStartWait,	// 白フェードイン開始待機中
		BirthWhiteFadeIn,	// 白フェードイン
		PopLevelUp,			// レベルアップの表示の演出
		/// <summary>
		/// SubUpdate never leaves this state itself; the iTween oncomplete callback
		/// PopScaleDownLvText sets the next state.
		/// </summary>
		PopLevelUpWait,		// レベルアップ演出後の待機中
		FinishLevelUp,		// レベルアップ演出完了
		DispUnlockCommand,		// コマンド解放演出
		/// <summary>
		/// Holds for 0.4 seconds after the command icon and name have settled.
		/// </summary>
		DispFinishWait,
		FinishUnlockCommand,// コマンド解放演出
		FinishWait,			// 演出完了待機中
	}

	[Header("----- UnitEffectJoinLevelup -----------------")]

	/// <summary>
	/// 頭上データ設置ルート
	/// </summary>
	[SerializeField]
	UnityEngine.Transform m_HeadEffectRoot = null;

	/// <summary>
	/// 吸収演出配置ルート
	/// </summary>
	[SerializeField]
	UnityEngine.Transform m_AbsorbRoot = null;

	/// <summary>
	/// 「Lv +」テキスト
	/// </summary>
	[SerializeField]
	UnityEngine.UI.Text m_LevelText = null;

	/// <summary>
	/// Lv値テキスト
	/// </summary>
	[SerializeField]
	UnityEngine.UI.Text m_LevelValue = null;

	[SerializeField]
	GameObject m_UnlockCommandRoot;

	[SerializeField]
	UnityEngine.UI.Image m_CommandIcon;

	[SerializeField]
	UnityEngine.UI.Text m_CommandNameText;

	/// <summary>
	/// 状態
	/// </summary>
	protected eState m_State = eState.None;

	/// <summary>
	/// 光
	/// </summary>
	GameObject m_FlashEffectObj = null;

	/// <summary>
	/// 光のオブジェクト
	/// </summary>
	GameObject m_FlashEffect = null;

	/// <summary>
	/// 演出時間
	/// </summary>
	private readonly float WHITEFADE_TIME	= 0.75f;

	/// <summary>
	/// Seconds between the model switch and the start of the shader fade-in.
	/// </summary>
	private readonly float WHITEWAIT_TIME = 0.80f;

	/// <summary>
	/// During the command pop the icon overshoots to the large scale, then settles to the finish
	/// scale.
	/// </summary>
	private readonly float ICON_LARGE_SCALE = 1.2f;
	private readonly float ICON_FINISH_SCALE = 1.0f;

	private readonly float TEXT_FINISH_SCALE = 1f;

	/// <summary>
	/// Time in the command pop at which the icon reaches its peak scale and the name text starts
	/// opening.
	/// </summary>
	private readonly float CHECK_POINT_TIME = 0.23f;

	private readonly float COMMAND_POP_FINISH_TIME = 0.35f;

	/// <summary>
	/// m_Duration is a per-state timer that most transitions reset. m_FinishDuration is used only
	/// by FinishWait and is reset only in Startup.
	/// </summary>
	float m_Duration = 0;
	float m_FinishDuration = 0;

	/// <summary>
	/// m_DispLv counts up by one per pop, from the starting level toward m_AfterDispLv.
	/// </summary>
	int m_DispLv = 0;
	int m_AfterDispLv = 0;

	/// <summary>
	/// Holds the last outline colour captured, and is the fallback in ModelShaderUpdate for any
	/// material missing from m_OrgColors.
	/// </summary>
	Color m_OrgColor;
	Dictionary<Material, Color> m_OrgColors = new Dictionary<Material, Color>();

	private System.Action m_OnFinishWaitEnd;

	/// <summary>
	/// スキップフラグ
	/// </summary>
	private bool m_SkipFlag = false;

	/// <summary>
	/// Added to the sortingOrder of every renderer in each spawned effect.
	/// </summary>
	int m_SortingOffset;

	ResourceObj m_Res = null;

	UnityUIAtlas m_atlas = null;

	bool m_IsCommandUnlock = false;
	MasterCommand.MasterCommandData m_CommandData;

	/// <summary>
	/// Number of level pops so far in this run; it selects the level-up sound effect.
	/// </summary>
	int m_LevelUpCount = 0;

	/// <summary>
	/// モデルデータを取得する時にかかるコールバック
	/// </summary>
	public System.Action OnFinishGetModel
	{
		set;
		get;
	}

	/// <summary>
	/// すべての演出の作成が終わり待機を開始直前のコールバック
	/// </summary>
	public System.Action OnFinishWaitStart
	{
		set;
		get;
	}

	/// <summary>
	/// レベルアップ演出初期化
	/// </summary>
	protected override void SubStart()
	{

	}

	/// <summary>
	/// レベルアップ演出更新
	/// </summary>
	protected override void SubUpdate()
	{
		// States only advance while the base class reports the effect as active. eState.None has
		// no case, so nothing runs before the model has loaded.
		if( m_IsActive )
		{
			switch( m_State )
			{
			// --------------------------
			//   共通
			// --------------------------

			case eState.StartWait:
				// スタート待機
				m_Duration += Time.deltaTime;
				if( m_Duration > START_WAIT )
				{
					m_State = eState.BirthStart;
					m_Duration = 0;
				}
				break;
			// --------------------------
			//   バース	
			// --------------------------

			case eState.BirthStart:
				// 白を作成
				m_FlashEffect = GameObject.Instantiate( m_FlashEffectObj );

				// Inactive children are included so that every sprite draws on the Popup layer
				// before the sorting offset is added.
				SpriteRenderer[] renderer = m_FlashEffect.GetComponentsInChildren<SpriteRenderer>( true );
				for (int i = 0; i < renderer.Length; i++) {
					renderer[i].sortingLayerName = "Popup";
				}

				SetSortingOffset(m_FlashEffect, m_SortingOffset);

				m_FlashEffect.transform.SetParent( m_AbsorbRoot );
				m_FlashEffect.transform.SetScale( 200.0f );
				m_FlashEffect.transform.SetRot( 0.0f, 0.0f, -10.0f );
				m_FlashEffect.transform.SetPos( new Vector3( 0.0f, 0.0f, 0.0f ) );

				m_State = eState.BirthWhiteFadeOut;
				m_Duration = 0.0f;

				// SE再生(入手音のみ)
				SoundManager.PlaySE( SoundConst.HunterJoin, 1.0f, false, 0.0f );

				// Whitens the outline on the character's materials and sets _ChangeRate to 1 while
				// the model is still hidden, so it appears white when ModelSwitch reveals it.
				FadeInitialize();
				break;
				
			case eState.BirthWhiteFadeOut:
				// 白だんだん薄く
				{

					// The rate here only detects the end, so this state works as a timer of about
					// WHITEFADE_TIME (0.75 s). The switch happens on the frame after the rate
					// reaches 1, because the time is added after the check.
					float rate = m_Duration / WHITEFADE_TIME;
					if( rate >= 1.0f )
					{
						rate = 1.0f;
						m_State = eState.BirthModelChange;
					}
					m_Duration += Time.deltaTime;	
				}
				break;
				
			case eState.BirthModelChange:
				// モデル切り替え
				ModelSwitch();
				m_State = eState.BirthWhiteFadeInStartWait;
				m_Duration = 0.0f;
				break;

			case eState.BirthWhiteFadeInStartWait:
				// The increment sits inside the condition, so time accumulates on every frame this
				// state runs.
				if( (m_Duration += Time.deltaTime) > WHITEWAIT_TIME )
				{
					m_State = eState.BirthWhiteFadeIn;
					m_Duration = 0;
				}
				break;

			case eState.BirthWhiteFadeIn:
				// ホワイトフェードイン
				{
					// The rate goes from 0 to 1 over 0.75 s. For example, at 0.375 s the rate is
					// 0.5 and _ChangeRate becomes 0.5. The last frame is clamped to 1, so the
					// outline ends exactly on the saved colour with _ChangeRate at 0.
					float rate = m_Duration / WHITEFADE_TIME;
					if (rate >= 1.0f)
					{
						rate = 1.0f;
						m_Duration = 0.0f;
						m_State = eState.PopLevelUp;
						// The level labels stay hidden from Startup until the model has fully
						// faded in.
						m_LevelText.gameObject.SetActive( true );
						m_LevelValue.gameObject.SetActive( true );
					}
					ModelShaderUpdate( m_CharaObj, rate );

					m_Duration += Time.deltaTime;	
				}
				break;
				
			// --------------------------
			//   レベルアップ表示
			// --------------------------
				
			case eState.PopLevelUp:
				// Each pass adds one before display. For example, going from level 3 to level 5
				// shows 4, then 5.
				m_DispLv += 1;
				m_LevelValue.text = m_DispLv.ToString();
				PopLvAnimation();
				m_State = eState.PopLevelUpWait;
				break;
				
			case eState.PopLevelUpWait:
				break;
				
			case eState.FinishLevelUp:
				// コマンド解放をしているかどうか
				if (m_IsCommandUnlock)
				{
					m_State = eState.DispUnlockCommand;
					// 表示
					m_UnlockCommandRoot.SetActive(true);
					// 初期化
					m_CommandIcon.GetRectTransform().SetScale(0f);
					// Icon scale and name-text Y scale start at 0, so the pop grows from nothing.
					// m_Duration is still 0 here from the end of the fade-in.
					m_CommandNameText.GetRectTransform().SetScaleY(0f);
				}
				else
				{
					// そのまま終了
					m_State = eState.FinishUnlockCommand;
				}
				break;

			case eState.DispUnlockCommand:
				// The frame that passes 0.35 s snaps both scales to their final values, since
				// interpolating there would overshoot.
				if (( m_Duration += Time.deltaTime ) > COMMAND_POP_FINISH_TIME)
				{
					m_CommandIcon.GetRectTransform().SetScale(ICON_FINISH_SCALE);
					m_CommandNameText.GetRectTransform().SetScaleY(TEXT_FINISH_SCALE);
					m_State = eState.DispFinishWait;
					m_Duration = 0;
				}
				else
				{

					float scale = 0.0f;
					float textScale = 0.0f;
					if (m_Duration > CHECK_POINT_TIME)
					{
						textScale = (m_Duration - CHECK_POINT_TIME) / (COMMAND_POP_FINISH_TIME - CHECK_POINT_TIME);
					}


					if ( m_Duration < CHECK_POINT_TIME )
					{
						// The icon grows linearly from 0.1 to 1.2 over the first 0.23 s. For
						// example, at 0.115 s the scale is 0.5 * 1.1 + 0.1 = 0.65.
						scale = ((m_Duration / CHECK_POINT_TIME) * (ICON_LARGE_SCALE - 0.1f)) + 0.1f;
					}
					else
					{
						// The icon then shrinks from 1.2 to 1.0 while the text opens from 0 to 1.
						// For example, at 0.29 s the progress is 0.06 / 0.12 = 0.5, so the icon is
						// at 1.1 and the text Y scale is at 0.5.
						scale = ICON_LARGE_SCALE - ((((m_Duration - CHECK_POINT_TIME) / (COMMAND_POP_FINISH_TIME - CHECK_POINT_TIME)) * (ICON_LARGE_SCALE - ICON_FINISH_SCALE)));
					}
					m_CommandIcon.GetRectTransform().SetScale(scale);
					m_CommandNameText.GetRectTransform().SetScaleY(textScale);
				}
				break;
			case eState.DispFinishWait:
				if ((m_Duration += Time.deltaTime) > 0.4f)
				{
					m_State = eState.FinishUnlockCommand;
					m_Duration = 0;
				}
				break;
			case eState.FinishUnlockCommand:
				// テキストを作成
				if( m_TextEffect == null )
				{
					m_TextEffect = GameObject.Instantiate(m_TextEffectObj);
					SetSortingOffset(m_TextEffect, m_SortingOffset);
					m_TextEffect.transform.SetParent( m_HeadEffectRoot );
					m_TextEffect.transform.SetScale( 96.0f, 96.0f, 96.0f );
					m_TextEffect.transform.SetRot( 0.0f, 0.0f, 0.0f );
					m_TextEffect.transform.SetPos( new Vector3( 0.0f, 0.0f, 40.0f ) );
				}
				// 光を作成
				if( m_BrightEffect == null )
				{
					m_BrightEffect = GameObject.Instantiate(m_BrightEffectObj);
					SetSortingOffset(m_BrightEffect, m_SortingOffset);
					m_BrightEffect.transform.SetParent( m_AbsorbRoot );
					m_BrightEffect.transform.SetScale( 128.0f, 128.0f, 128.0f );
					m_BrightEffect.transform.SetRot( 0.0f, 0.0f, 0.0f );
					m_BrightEffect.transform.SetPos( new Vector3( 0.0f, 100.0f, 0.0f ) );
				}

				// SE再生
				SoundManager.PlaySE( SoundConst.HunterLvUp, 1.0f, false, 0.0f );

				// キャラクター喜び動作
				CharaAppeal();

				// 演出完了待機
				m_State = eState.FinishWait;

				// Runs once, after the closing effects, sound and appeal motion have started and
				// before the 4.5 s wait.
				if (OnFinishWaitStart != null)
				{
					OnFinishWaitStart();
				}
				break;
				
			case eState.FinishWait:
				// 演出完了待機中
				if( (m_FinishDuration += Time.deltaTime) > 4.5f )
				{
					// 終了
					EffectProductFinish();
					// Moving to None stops any further updates after cleanup and the base finish.
					m_State = eState.None;
				}
				break;
			}
		}
	}

	/// <summary>
	/// レベルアップ演出開始
	/// </summary>
	///  <param name="_unitId">キャラクターID</param>
	///  <param name="_lv">演出前のレベル</param>
	///  <param name="_afterLv">演出後のレベル</param>
	///  <param name="_finish">演出終了時のコールバック</param>
	///  <param name="sortingOffset">表示プライオリティオフセット</param>
	public void Startup( uint _unitId, int _lv, int _afterLv, System.Action _finish, int sortingOffset = 0 )
	{
		// Level labels and the unlock panel stay hidden until later states turn them on.
		m_ScriptActive = true;

		// ハンターレベルの表示情報は非表示
		m_LevelText.gameObject.SetActive( false );
		m_LevelValue.gameObject.SetActive( false );

		// コマンド解放演出は非表示
		m_UnlockCommandRoot.SetActive(false);

		// コマンド解放演出は必要か不要か
		m_IsCommandUnlock = false;

		m_LevelUpCount = 0;

		// Both levels are stored before the model loads, so the count-up range is fixed at this
		// point.
		m_DispLv = _lv;
		m_AfterDispLv = _afterLv;
		
		GetModel( _unitId, (obj) => 
		{
			// This callback runs only after the model coroutine completes. It passes the loaded
			// object and _finish to the three-argument Startup before the effect prefabs load.
			Startup( obj, false, _finish );

			// 演出に使用するエフェクトを取得する
			m_FlashEffectObj = LoadEffect( "Effects/CommonEffects/uef_flash/Prefab/uef_flash" );
			m_TextEffectObj = LoadEffect( "Effects/CommonEffects/uef_joinLvupText/Prefab/uef_joinLvupText" );
			m_BrightEffectObj = LoadEffect( "Effects/CommonEffects/uef_charaBright/Prefab/uef_charaBright" );

			m_SortingOffset = sortingOffset;

			// テキスト設定
			m_LevelText.text = TextGetter.Get( "Common_Lv_Type3" );
			m_LevelValue.text = m_DispLv.ToString();

			// タイマー初期化
			m_Duration = 0;
			// Both timers are reset here before StartWait begins, and the character stays hidden
			// until ModelSwitch.
			m_FinishDuration = 0;

			// 状態変更
			m_State = eState.StartWait;

			// キャラクターを非表示に
			m_CharaObj.SetActive( false );
				
		} );
	}

	private void SetSortingOffset(GameObject target, int offset)
	{
		// The offset is added rather than assigned, so calling this twice on the same object
		// doubles the shift.
		Renderer[] renderer = target.GetComponentsInChildren<Renderer>( true );
		for (int i = 0; i < renderer.Length; ++i) {
			renderer[i].sortingOrder += offset;
		}
	}

	/// <summary>
	/// 終了通知前の後片付け処理
	/// </summary>
	protected override void EffectProductFinish()
	{
		// Destroys the three spawned effects and drops the atlas and resource references before
		// the base finish notification.
		GameObject.Destroy( m_FlashEffect );
		GameObject.Destroy( m_TextEffect );
		GameObject.Destroy( m_BrightEffect );

		m_atlas = null;
		m_Res = null;

		// 終了
		base.EffectProductFinish();
	}

	/// <summary>
	/// キャラクターの喜び動作
	/// （テキスト表示時に呼ぶ）
	/// </summary>
	void CharaAppeal()
	{
		// Does nothing unless the model has a "breath" clip and an animation controller.
		if( !m_AnimationNames.Contains( "breath" ) ||
			m_AnimController == null )
		{
			return;
		}
		
		// 待機時以外は喜び動作を行わない
		if( !m_AnimController.IsPlayingDefaultAnimation() )
			return;
		
		// Plays the clip once, and only from the idle default animation, so other motions are not
		// interrupted.
		m_AnimController.Play( new AnimationData[] { new AnimationData( "breath", WrapMode.Once, null, null ) }, true );
	}

	/// <summary>
	/// モデルデータを取得する
	/// </summary>
	///  <param name="modelId">モデルID</param>
	///  <param name="gotCallback">取得終了時のコールバック</param>
	public void GetModel( uint modelId, System.Action<GameObject> gotCallback )
	{
		// A null gotCallback is allowed; the load still runs as a coroutine on this behaviour.
		StartCoroutine(LoadModel(modelId, (obj)=>
		{
			if( gotCallback != null )
			{
				gotCallback( obj );
			}
		}));
	}

	/// <summary>
	/// モデルデータを取得する
	/// </summary>
	///  <param name="modelId">モデルID</param>
	///  <param name="onFinish">取得終了時のコールバック</param>
	IEnumerator LoadModel(uint modelId, System.Action<GameObject> onFinish)
	{
		GameObject obj = null;
		// The load runs on the TorokkoManager coroutine. Its callback releases any bundle this
		// object loaded earlier before recording the new one. If the callback never runs, obj
		// stays null and onFinish still receives null.
		yield return SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( TorokkoResource.LoadAssets((assetBundleName, asset)=>
		{
			if( !string.IsNullOrEmpty(m_LoadAssetBundleName))
			{
				TorokkoResource.Release(m_LoadAssetBundleName);
				m_LoadAssetBundleName = null;
			}
			m_LoadAssetBundleName = assetBundleName;
			obj = Instantiate(asset);
			ApplyShader( obj );
		},
		eAssetType.MenuCharaModel, gameObject, modelId, SingletonMonoBehaviour<PlayerManager>.Instance.GetAvatarNo(modelId) ));

		if (onFinish != null)
		{
			onFinish(obj);
		}
	}

	/// <summary>
	/// モデルシェーダー情報初期化
	/// </summary>
	void FadeInitialize()
	{
		// Inactive renderers are included because the character is still hidden at this point.
		Renderer[] renderer = m_CharaObj.GetComponentsInChildren<Renderer>(true);
		// Cleared first so that each run records fresh colours for the current model's materials.
		m_OrgColors.Clear();
		// 分割モデルに対応
		foreach (Renderer rend in renderer)
		{
			foreach (Material mat in rend.materials)
			{
				// Each material keeps its own outline colour to fade back toward.
				m_OrgColor = mat.GetColor("_OutlineColor");
				m_OrgColors[mat] = m_OrgColor;

				mat.SetColor( "_OutlineColor", new Color( 1.0f, 1.0f, 1.0f ) );
				mat.SetFloat( "_ChangeRate", 1.0f );
				mat.SetColor( "_ChangedColor", new Color( 1.0f, 1.0f, 1.0f ) );
			}
		}
	}

	/// <summary>
	/// モデルシェーダー更新
	/// </summary>
	/// <param name="_model">モデル情報</param>
	/// <param name="rate">現在比率</param>
	void ModelShaderUpdate( GameObject _model, float rate )
	{
		Renderer[] renderer = _model.GetComponentsInChildren<Renderer>(true);
		// 分割モデルに対応
		foreach (Renderer rend in renderer)
		{
			foreach (Material mat in rend.materials)
			{
				// The current colour is read only to keep its alpha; the red, green and blue
				// channels are replaced below.
				Color color = mat.GetColor("_OutlineColor");
				Color orgColor;
				if (!m_OrgColors.TryGetValue(mat, out orgColor))
				{
					orgColor = m_OrgColor;
				}
				// With the rate going from 0 to 1, the added term shrinks to zero, so the outline
				// returns to the colour saved in FadeInitialize. Example: if the original red is
				// 0.5 and the rate is 0.5, the result is 0.5 + 0.5 * 0.5 = 0.75. A channel that was
				// 1.0 stays at 1.0.
				color.r = orgColor.r + (1.0f - rate) * (1.0f - orgColor.r);
				color.g = orgColor.g + (1.0f - rate) * (1.0f - orgColor.g);
				color.b = orgColor.b + (1.0f - rate) * (1.0f - orgColor.b);


				mat.SetColor("_OutlineColor", color );
				// _ChangeRate falls from 1 to 0 in step with the outline returning to its saved
				// colour.
				mat.SetFloat( "_ChangeRate", 1.0f - rate );
			}
		}
	}
		
	
	/// <summary>
	/// モデルの切り替え
	/// </summary>
	void ModelSwitch()
	{
		m_CharaObj.SetActive( true );
		m_AnimController.DefaultAnimation = mDefaultAnimData;
	}

	// <summary>
	// スプライトの差し替え
	// </summary>
	void SetSprite()
	{

		// Depends on m_atlas and m_CommandData both being set before the call.
		Sprite sprite = m_atlas.GetSprite(TorokkoUtil.GetCommandSpriteName((ASBattleMasterData.CommandID)m_CommandData.commandId, true));
		m_CommandIcon.SetSprite(sprite, false);
	}

	/// レベルアップのテキアップ演出
	public void PopLvAnimation()
	{
		PopLvAnimScaleDown();
	}

	/// レベルアップのテキアップ演出（Scaleを下す演出）
	void PopLvAnimScaleDown()
	{
		// The count rises before the sound plays, so the first pop uses the sound for count 1.
		++m_LevelUpCount;
		SoundManager.PlaySE( SoundConst.GetLevelUpSe(m_LevelUpCount) , 1.0f, false, 0.0f);

		// ScaleTo
		iTween.Stop(m_LevelValue.gameObject, "scale");
		
		Hashtable param = new Hashtable();
		// The value jumps to 1.5 and eases back to 1.0 over 0.3 s after a 0.01 s delay. iTween
		// then sends PopScaleDownLvText by name to this gameObject.
		m_LevelValue.transform.SetScaleX( 1.5f );
		m_LevelValue.transform.SetScaleY( 1.5f );
		param.Add("x", 1.0f);
		param.Add("y", 1.0f);
		param.Add("time", 0.3f);
		param.Add("delay", 0.01f);
		param.Add("isLocal", true);
		param.Add("easetype", iTween.EaseType.easeOutSine);
		param.Add("oncomplete", "PopScaleDownLvText");
		param.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(m_LevelValue.gameObject, param);
	}

	void PopScaleDownLvText()
	{
		// Loops back to pop again until the shown level reaches the target; otherwise it moves on
		// to the command-unlock step or the finish.
		if (m_DispLv != m_AfterDispLv)
		{
			m_State = eState.PopLevelUp;
		}
		else
		{
			m_State = eState.FinishLevelUp;
		}
	}
}
