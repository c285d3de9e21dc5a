/*
 * Plays a shorter unit birth with no coin phase, driven frame by frame in SubUpdate. Startup loads
 * the model in a coroutine, hides it and enters StartWait. After START_WAIT the state machine
 * spawns a flash and whitens the outline in FadeInitialize. It then times the fade-out, shows the
 * model, waits 0.8 s and fades the outline back to its recorded colors in ModelShaderUpdate. Text
 * and glow effects and two sounds follow. FinishWait then calls EffectProductFinish itself after
 * 4.5 s. Every spawned effect has the sortingOffset from Startup added to its renderers.
 */
using UnityEngine;
using System.Collections;
using UnityUI;
using System.Collections.Generic;

public class UnitEffectBirthShort : UnitEffectProduct
{
	/// <summary>
	/// Unlike the longer birth, StartWait leads straight to BirthStart.
	/// </summary>
	public enum eState
	{
		None			= 0,
		Initialize,
		
		Start,
		StartWait,

		BirthStart,
		BirthWhiteFadeOut,
		BirthModelChange,
		BirthWhiteFadeInStartWait,
		BirthWhiteFadeIn,

		FinishBirth,
		FinishWait,
	}

	[HeaderAttribute("----- UnitEffectPowerUp -----------------")]

	[SerializeField] private Transform m_HeadEffectRoot;
	[SerializeField] private Transform m_AbsorbRoot;

	public System.Action OnFinishGetModel{ get; set; }
	public System.Action OnFinishWaitStart{ get; set; }

	protected eState m_State = eState.None;

	// 提督さんBirth関連
	GameObject 		m_FlashEffectObj;
	GameObject		m_FlashEffect;

	float 			m_Duration;
	float 			m_FinishDuration;

	Color 			m_OrgColor;
	Dictionary<Material, Color>	m_OrgColors = new Dictionary<Material, Color>();

	System.Action 	m_OnFinishWaitEnd;

	bool 			m_SkipFlag;

	// WhiteFadeをおんなじControllで行うため(PopMeidaと反しない形で)
	readonly float WHITEFADE_TIME		= 0.75f;
	readonly float WHITEWAIT_TIME		= 0.8f;

	/// <summary>
	/// Set by Startup and added to the sorting order of every effect this class spawns.
	/// </summary>
	int m_SortingOffset;

	protected override void SubStart()
	{

	}

	protected override void SubUpdate()
	{
		if( true == m_IsActive )
		{
			float rate;
			switch( m_State )
			{
			case eState.StartWait:
				// START_WAIT comes from the base class.
				if( ( m_Duration += Time.deltaTime ) > START_WAIT )
				{
					m_State = eState.BirthStart;
					m_Duration = 0.0f;
				}
			break;

			case eState.BirthStart:
				m_FlashEffect = Instantiate( m_FlashEffectObj );
				// 特殊
				// みんなの揃いも揃ったメディア(新キャラ登場くらい)は
				// SortingLayerが「Popup」なので
				// 「CommonEffect」そのままで動かないかもしれない

				SpriteRenderer[] flashRenderers = m_FlashEffect.GetComponentsInChildren<SpriteRenderer>(true);
				for(int i = 0 ; i < flashRenderers.Length ; ++i)
				{
					flashRenderers[i].sortingLayerName = "Popup";
				}
				// The offset is added on top of the prefab's own sorting order on the Popup layer.
				SetSortingOffset( m_FlashEffect, m_SortingOffset );
				m_FlashEffect.transform.SetParent( m_AbsorbRoot.transform );
				m_FlashEffect.transform.SetScale( 200.0f );
				m_FlashEffect.transform.SetRot( 0.0f, 0.0f, -10.0f );
				m_FlashEffect.transform.SetPos( new Vector3( 0.0f, 0.0f, 0.0f ) );

				m_State = eState.BirthWhiteFadeOut;
				m_Duration = 0.0f;

				// SE　新キャラクター出現
				SoundManager.PlaySE( SoundConst.HunterJoin );

				// FadeInitialize must run before ModelShaderUpdate, because that method reads the
				// colors it records.
				FadeInitialize();
				break;

			case eState.BirthWhiteFadeOut:
				// This phase only times 0.75 s before the model switch. The materials keep the
				// white outline that FadeInitialize set.
				rate = m_Duration / WHITEFADE_TIME;
				if( rate >= 1.0f )
				{
					rate = 1.0f;
					m_State = eState.BirthModelChange;
				}
				m_Duration += Time.deltaTime;
				break;

			case eState.BirthModelChange:
				ModelSwitch();
				m_State = eState.BirthWhiteFadeInStartWait;
				m_Duration = 0.0f;
				break;

			case eState.BirthWhiteFadeInStartWait:
				if( ( m_Duration += Time.deltaTime ) > WHITEWAIT_TIME )
				{
					m_State = eState.BirthWhiteFadeIn;
					m_Duration = 0.0f;
				}
				break;
			case eState.BirthWhiteFadeIn:
				rate = m_Duration / WHITEFADE_TIME;
				if( rate >= 1.0f )
				{
					rate = 1.0f;
					m_Duration = 0.0f;
					m_State = eState.FinishBirth;
				}
				// At 0.375 s the rate is 0.5, so the outline is halfway from white back to its
				// recorded color.
				ModelShaderUpdate( m_CharaObj, rate );
				m_Duration += Time.deltaTime;
				break;

			case eState.FinishBirth:
				// The null checks keep the effects from being created twice.
				if( m_TextEffect == null )
				{
					m_TextEffect = Instantiate( m_TextEffectObj );
					SetSortingOffset( m_TextEffect, m_SortingOffset );
					m_TextEffect.transform.SetParent( m_HeadEffectRoot.transform );
					
					m_TextEffect.transform.SetScale( 96.0f, 96.0f, 96.0f );
					m_TextEffect.transform.SetRot( 0.0f, 0.0f, 0.0f );
					m_TextEffect.transform.SetPos( new Vector3( 0.0f, 0.0f, 40.0f ) );
				}

				if( m_BrightEffect == null )
				{
					m_BrightEffect = Instantiate( m_BrightEffectObj );
					SetSortingOffset( m_BrightEffect, m_SortingOffset );
					m_BrightEffect.transform.SetParent( m_AbsorbRoot.transform );

					m_BrightEffect.transform.SetScale( 128.0f, 128.0f, 128.0f );
					m_BrightEffect.transform.SetRot( 0.0f, 0.0f, 0.0f );
					m_BrightEffect.transform.SetPos( new Vector3( 0.0f, 100.0f, 0.0f ) );
				}

                // SE　新キャラクター
                SoundManager.PlaySE(SoundConst.HunterLvUp);

				CharaAppeal();

				m_State = eState.FinishWait;
				if( OnFinishWaitStart != null )
				{
					OnFinishWaitStart();
				}
				break;

			case eState.FinishWait:
				// Cleanup happens here after 4.5 s, with no skip path.
				if( ( m_FinishDuration += Time.deltaTime ) > 4.5f )
				{
					EffectProductFinish();
					m_State = eState.None;
				}
				break;
			}
		}
	}

	/// <summary>
	/// sortingOffset is kept only after the model loads, so effects spawned later all use it.
	/// </summary>
	public void Startup( uint _unitId, System.Action _finish, int sortingOffset = 0 )
	{
		m_ScriptActive = true;

		GetModel( _unitId, 
			( GameObject obj ) =>
			{
				Startup( obj, false, _finish );

				// 提督さんBirth関連
				m_FlashEffectObj = LoadEffect( "Effects/CommonEffects/uef_flash/Prefab/uef_flash");
				m_TextEffectObj = LoadEffect( "Effects/CommonEffects/uef_joinLvupText/Prefab/uef_joinText" );
				m_BrightEffectObj = LoadEffect( "Effects/CommonEffects/uef_charaBright/Prefab/uef_charaBright" );

				m_SortingOffset = sortingOffset;

				m_Duration				= 0.0f;
				m_FinishDuration		= 0.0f;

				m_State = eState.StartWait;

				// The model stays hidden until ModelSwitch after the fade-out.
				m_CharaObj.SetActive( false );
			} );
	}

	/// <summary>
	/// GameObject内に存在するすべてのRendererにオフセットを加算する
	/// </summary>
	void SetSortingOffset( GameObject target, int offset )
	{
		// The offset is added, not assigned, including on inactive children. A renderer at order 5
		// with offset 10 ends at 15, and calling this again would give 25.
		var renderers = target.GetComponentsInChildren<Renderer>( true );
		for( int i = 0; i < renderers.Length; ++i )
		{
			renderers[ i ].sortingOrder += offset;
		}
	}

	protected override void EffectProductFinish()
	{
		// Destroys the three effect instances before the base cleanup runs.
		Destroy( m_FlashEffect );

		Destroy( m_TextEffect );
		Destroy( m_BrightEffect );

		base.EffectProductFinish();
	}

	void CharaAppeal()
	{
		// Plays "breath" once only if the model has that animation, a controller exists and the
		// default animation is currently playing.
		if( m_AnimationNames.Contains( "breath" ) &&
			m_AnimController != null && true == m_AnimController.IsPlayingDefaultAnimation() )
		{
			m_AnimController.Play( new AnimationData[] { new AnimationData( "breath", WrapMode.Once, null, null ) }, true );
		}
	}

	public void GetModel( uint modelId, System.Action<GameObject> gotCallback )
	{
		StartCoroutine( LoadModel( modelId, obj => 
			{
				if( gotCallback != null )
				{
					gotCallback( obj );
				}
			}) );
	}

	private IEnumerator LoadModel( uint modelId, System.Action<GameObject> onFinish )
	{
		// The load runs on the TorokkoManager singleton. obj stays null if the asset callback
		// never ran. Each new bundle releases the one held before.
		GameObject obj = null;
		yield return SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( TorokkoResource.LoadAssets(
			(string assetBundleName, GameObject asset) =>
			{
				if( !string.IsNullOrEmpty( m_LoadAssetBundleName ) )
				{
					TorokkoResource.Release( m_LoadAssetBundleName );
					m_LoadAssetBundleName = null;
				}
				m_LoadAssetBundleName = assetBundleName;
				obj = Instantiate( asset );
				ApplyShader(obj);
			},
			eAssetType.MenuCharaModel,
				this.gameObject,
				 modelId,
				SingletonMonoBehaviour<PlayerManager>.Instance.GetAvatarNo( modelId ) ) );
		if( onFinish != null )
		{
			onFinish( obj );
		}
	}

	void FadeInitialize()
	{
		// Records each material's outline color, then sets its outline and changed color to white
		// and its change rate to 1.
		Renderer[] objRenderers = m_CharaObj.GetComponentsInChildren<Renderer>( true );
		m_OrgColors.Clear();
		foreach( var objRenderer in objRenderers )
		{
			foreach( var material in objRenderer.materials )
			{
				m_OrgColor = material.GetColor( "_OutlineColor" );
				m_OrgColors[ material ] = m_OrgColor;
				material.SetColor( "_OutlineColor", new Color( 1.0f, 1.0f, 1.0f ) );
				material.SetFloat( "_ChangeRate", 1.0f );
				material.SetColor( "_ChangedColor", new Color( 1.0f, 1.0f, 1.0f ) );
			}
		}
	}
	/// <summary>
	/// At rate 0 the outline is white, and at rate 1 it equals the material's original color.
	/// </summary>
	void ModelShaderUpdate( GameObject _model, float rate )
	{
		// A red of 0.2 at rate 0.25 becomes 0.2 + 0.75 × 0.8 = 0.8, and _ChangeRate becomes 0.75.
		Renderer[] objRenderers = _model.GetComponentsInChildren<Renderer>( true );
		foreach( var objRenderer in objRenderers )
		{
			foreach( var material in objRenderer.materials )
			{
				Color newColor = material.GetColor( "_OutlineColor" );
				Color orgColor;
				if( !m_OrgColors.TryGetValue( material, out orgColor ) )
				{
					orgColor = m_OrgColor;
				}
				newColor.r = orgColor.r + ( 1.0f - rate ) * ( 1.0f - orgColor.r );
				newColor.g = orgColor.g + ( 1.0f - rate ) * ( 1.0f - orgColor.g );
				newColor.b = orgColor.b + ( 1.0f - rate ) * ( 1.0f - orgColor.b );
				material.SetColor( "_OutlineColor", newColor );
				material.SetFloat( "_ChangeRate", 1.0f - rate );
			}
		}
	}

	void ModelSwitch()
	{
		// Shows the model and restores its default animation from the base class's data.
		m_CharaObj.SetActive( true );

		m_AnimController.DefaultAnimation = mDefaultAnimData;
	}
}
