/*
 * Plays a unit "birth" presentation as a per-frame state machine in SubUpdate. Startup loads the
 * unit model in a coroutine. When the model arrives, it is hidden and the state becomes StartWait.
 * Coins are then spawned in timed lots and cycles, and each coin reports back through
 * UpdateStateCallback and FinishCallback. The first coin to reach MoveFade starts the flash: the
 * outline whitens, the model appears, the outline fades back, and text and glow effects spawn
 * before a timed wait ends in m_OnFinishWaitEnd. SkipAnimation can jump to FinishBirth from any
 * earlier state, and EffectProductFinish destroys everything that was spawned.
 */
using UnityEngine;
using System.Collections;
using UnityUI;
using System.Collections.Generic;

public class UnitEffectBirth : UnitEffectProduct
{
	/// <summary>
	/// The declaration order matters because SkipAnimation and UpdateStateCallback compare states
	/// as integers. Every state before FinishBirth counts as skippable, and every state up to
	/// MaterialAbsorb still lets a coin start the birth.
	/// </summary>
	public enum eState
	{
		None			= 0,
		Initialize,
		
		Start,
		StartWait,

		MaterialCreate,
		MaterialFadeWait,
		MaterialAbsorb,

		PopLevelUp,

		BirthStart,
		BirthWhiteFadeOut,
		BirthModelChange,
		BirthWhiteFadeInStartWait,
		BirthWhiteFadeIn,
		FinishBirth,
		FinishWait,
	}

	[SerializeField] private string m_SpriteName;
	[SerializeField] private Transform m_HeadEffectRoot;

	// エフェクトの元生成位置
	[SerializeField] private Transform m_AbsorbRoot;
	[SerializeField] private Transform m_CoinRoot;

	// 何個出現させるか
	// １周に何個出現させるか
	[SerializeField] private float m_MaterialCreateInterval = 1.0f;
	[SerializeField] private int m_OneLotCoin = 1;
	/// <summary>
	/// Lots per cycle. Together with m_OneLotCoin and m_TotalCycle it gives the coin total that
	/// MaterialAbsorb checks, for example 3 coins × 2 lots × 2 cycles = 12.
	/// </summary>
	[SerializeField] private int m_OneLotCycle = 1;

	/// <summary>
	/// Seconds between lots, measured with m_CoinDuration.
	/// </summary>
	[SerializeField] private float m_OneLotCycleInterval = 1.0f;
	[SerializeField] private int m_TotalCycle = 1;
	/// <summary>
	/// Pause between cycles, measured with m_CoinCicleDuration once every lot of the current cycle
	/// has been spawned.
	/// </summary>
	[SerializeField] private float m_TotalCycleInterval = 1.0f;

	[SerializeField] private UnitEffectMaterial m_MaterialObj;
	[SerializeField] private bool m_DebugAction = false;

	/// <summary>
	/// Invoked at the end of the model-load callback in Startup, after the starting state has been
	/// chosen.
	/// </summary>
	public System.Action OnFinishGetModel{ get; set; }
	public System.Action OnFinishWaitStart{ get; set; }

	protected eState m_State = eState.None;

	/// <summary>
	/// Chooses the layout case in StartAngle; Startup sets it to 5.
	/// </summary>
	int 	m_OneCircleMaterial;
	float 	m_MaterialDuration;

	List<UnitEffectMaterial> m_MaterialList;

	// 提督さんBirth関連
	GameObject 			m_FlashEffectObj;
	GameObject			m_FlashEffect;
	AnimationController m_NewAnimController;

	Color 				m_OrgColor;
	/// <summary>
	/// Outline colors recorded per material by FadeInitialize. m_OrgColor keeps the last color
	/// recorded and is the fallback for any material missing from this map.
	/// </summary>
	Dictionary<Material, Color>	m_OrgColors = new Dictionary<Material, Color>();

	List<Sprite>		m_UseMaterialList;
	string				m_MaterialAtlasName;

	int 				m_MaxCreateCoin;
	/// <summary>
	/// Compared in MaterialAbsorb against the product of lots, coins per lot and cycles.
	/// </summary>
	int 				m_CircleAbsorbCount;	//この中でインクリメント
	int 				m_TotalAbsorbCount;
	int 				m_FadeWaitCoinCount;
	float				m_Duration;
	/// <summary>
	/// Timer for FinishWait; a skip can push it forward.
	/// </summary>
	float				m_FinishDuration;
	List<string> 		m_NewAnimationNames = new List<string>();

	float 				m_CoinDuration;
	float 				m_CoinCicleDuration;
	/// <summary>
	/// Index of the current cycle, compared with m_TotalCycle - 1 to detect the last cycle.
	/// </summary>
	int 				m_NowCicle;
	/// <summary>
	/// Lots spawned so far in the current cycle.
	/// </summary>
	int					m_NowNo;
	List<UnitEffectMaterial> m_CoinList;

	IconResource 		m_IconRes;

	MasterUnit.MasterUnitData m_MstData;

	// WhiteFadeをおんなじControllで行うため(PopMeidaと反しない形で)
	readonly float WHITEFADE_TIME		= 0.75f;
	readonly float WHITEWAIT_TIME		= 0.8f;

	/// <summary>
	/// Comes from Startup's _finishWait and is invoked when FinishWait runs out.
	/// </summary>
	System.Action 	m_OnFinishWaitEnd;

	/// <summary>
	/// Set by SkipAnimation and cleared by Startup and FinishBirth. Because FinishBirth clears it,
	/// only a skip made during FinishWait shortens that wait.
	/// </summary>
	bool 			m_SkipFlag;

	protected override void SubStart()
	{

	}

	protected override void SubUpdate()
	{
		if( true == m_IsActive )
		{
			switch( m_State )
			{
			case eState.StartWait:
				// START_WAIT comes from the base class. The timer is reset so
				// MaterialCreate-independent timers start from zero.
				if( ( m_Duration += Time.deltaTime ) > START_WAIT )
				{
					m_State = eState.MaterialCreate;
					m_Duration = 0.0f;
				}
			break;

			case eState.MaterialCreate:
				// Subtracting the interval instead of zeroing the timer keeps the overshoot. With
				// a 1.0 s interval and a frame landing at 1.02 s, the next lot is timed from 0.02
				// s.
				if( ( m_CoinDuration += Time.deltaTime ) > m_OneLotCycleInterval )
				{
					if( m_NowNo < m_OneLotCycle )
					{
						// 何枚出現させるか
						m_CoinDuration -= m_OneLotCycleInterval;
						for( int i = 0; i < m_OneLotCoin; i ++ )
						{
							UnitEffectMaterial newCoin = Instantiate( m_MaterialObj );
							m_MaterialList.Add( newCoin );
							newCoin.transform.SetParent( m_CoinRoot );
							newCoin.transform.SetScale( 1.0f );
							newCoin.transform.SetRot( 0.0f, 0.0f, 0.0f );
							newCoin.transform.SetPos( new Vector3( 0.0f, 0.0f, 40.0f ) );
							float ang = UnityEngine.Random.Range( 0.0f, 360.0f );

							AlphaSplitAtlas atlas = m_IconRes.LoadAtlas(m_MaterialAtlasName);
							// The start angle uses the list count after Add, so the first coin
							// gets StartAngle(1).
							newCoin.Initialize( m_SpriteName,
												atlas,
												new Vector2( 50.0f, 50.0f ), m_AbsorbRoot.localPosition, 
												StartAngle( m_MaterialList.Count ),
												UpdateStateCallback, FinishCallback );
							// The coin stays invisible until an atlas is available.
							// SetAtlasToMaterials later makes every listed coin visible.
							if( atlas == null )
							{
								newCoin.SetAlpha( 0.0f );
							}
						}
						m_NowNo ++;
					}
					else
					{
						// Coin終了
						// Coinは出しきる
						// 次のCycleの準備
						if( m_NowCicle == m_TotalCycle - 1 )
						{
							m_State = eState.MaterialAbsorb;
						}
						else if( ( m_CoinCicleDuration += Time.deltaTime ) > m_TotalCycleInterval )
						{
							// Cycle終了
							m_NowCicle ++;
							m_NowNo = 0;
							m_CoinCicleDuration -= m_TotalCycleInterval;
							// m_CoinDuration kept growing during the pause. With lot interval 1
							// and cycle interval 2, it is about 3 here; minus 2 it is about 1, so
							// the next cycle's first lot spawns on the next frame.
							m_CoinDuration -= m_TotalCycleInterval;
						}
					}
				}
			break;

			case eState.MaterialAbsorb:
				// The state holds here once every coin has finished. Otherwise it alternates with
				// MaterialCreate, which, with all lots and cycles spent, only sends it back. The
				// move on to BirthStart comes from UpdateStateCallback.
				if( m_CircleAbsorbCount >= m_OneLotCycle * m_OneLotCoin * m_TotalCycle )
				{
				}
				else
				{
					m_State = eState.MaterialCreate;
				}
				break;
			case eState.BirthStart:
				m_FlashEffect = Instantiate( m_FlashEffectObj );
				// Passing true includes inactive children, so every sprite in the flash is drawn
				// on the Popup layer.
				SpriteRenderer[] flashRenderers = m_FlashEffect.GetComponentsInChildren<SpriteRenderer>(true);
				for(int i = 0 ; i < flashRenderers.Length ; ++i)
				{
					flashRenderers[i].sortingLayerName = "Popup";
				}

				m_FlashEffect.transform.SetParent( m_AbsorbRoot.transform );
				m_FlashEffect.transform.SetScale( 200.0f );
				m_FlashEffect.transform.SetRot( 0.0f, 0.0f, -10.0f );
				m_FlashEffect.transform.SetPos( new Vector3( 0.0f, 0.0f, 0.0f ) );

				m_State = eState.BirthWhiteFadeOut;
				m_Duration = 0.0f;
				// FadeInitialize must run before the fade-out, because the fade reads the colors
				// it records.
				FadeInitialize();
				break;

			case eState.BirthWhiteFadeOut:
				// The timer is added after use, so the first frame uses rate 0. At 0.375 s the
				// rate is 0.5; from 0.75 s it is clamped to 1 and the model switch follows.
				float rate = m_Duration / WHITEFADE_TIME;
				if( rate >= 1.0f )
				{
					rate = 1.0f;
					m_State = eState.BirthModelChange;
				}
				OldModelShaderUpdate( m_CharaObj, rate );
				m_Duration += Time.deltaTime;
				break;

			// This state lasts one frame: it shows the model and then starts the 0.8 s wait.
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
				NewModelShaderUpdate( m_CharaObj, rate );
				m_Duration += Time.deltaTime;
				break;

			case eState.FinishBirth:
				// The null checks keep the effects from being created twice if this state is
				// reached again before EffectProductFinish.
				if( m_TextEffect == null )
				{
					m_TextEffect = Instantiate( m_TextEffectObj );
					m_TextEffect.transform.SetParent( m_HeadEffectRoot.transform );
					m_TextEffect.transform.SetScale( 96.0f, 96.0f, 96.0f );
					m_TextEffect.transform.SetRot( 0.0f, 0.0f, 0.0f );
					m_TextEffect.transform.SetPos( new Vector3( 0.0f, 0.0f, 40.0f ) );
				}

				if( m_BrightEffect == null )
				{
					m_BrightEffect = Instantiate( m_BrightEffectObj );
					m_BrightEffect.transform.SetParent( m_AbsorbRoot.transform );
					m_BrightEffect.transform.SetScale( 128.0f, 128.0f, 128.0f );
					m_BrightEffect.transform.SetRot( 0.0f, 0.0f, 0.0f );
					m_BrightEffect.transform.SetPos( new Vector3( 0.0f, 100.0f, 0.0f ) );
				}
				CharaAppeal();

				m_State = eState.FinishWait;

				// Clearing the flag here means a skip that led to this state does not also shorten
				// FinishWait.
				m_SkipFlag = false;

				if( OnFinishWaitStart != null )
				{
					OnFinishWaitStart();
				}
				break;

			case eState.FinishWait:
				// For example, a skip at 1.0 s moves the timer to 2.96 s. A 0.05 s frame then
				// passes 3.00 s, so the wait ends on that frame.
				if( m_SkipFlag == true && m_FinishDuration < 2.96f )
				{
					m_FinishDuration = 2.96f;
				}
				if( ( m_FinishDuration += Time.deltaTime ) > 3.00f )
				{
					if( m_OnFinishWaitEnd != null )
					{
						m_OnFinishWaitEnd();
					}
					// Reaching None does not destroy the effects; EffectProductFinish does that.
					m_DebugAction = false;
					m_State = eState.None;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Passed to IconResource in Startup. It makes each coin still in the list visible and gives it
	/// the sprite named m_SpriteName from the atlas loaded under m_MaterialAtlasName.
	/// </summary>
	void SetAtlasToMaterials()
	{
		for(int i = 0, imax = m_MaterialList.Count ; i < imax ; ++ i)
		{
			m_MaterialList[i].SetAlpha(1.0f);
			m_MaterialList[i].SetSprite(m_IconRes.LoadAtlas(m_MaterialAtlasName), m_SpriteName);
		}
	}

	/// <summary>
	/// m_MaterialList is created before the load starts, so SkipAnimation and the coin callbacks
	/// have a list even while the model is loading. The IconResource is created only once and
	/// reused by later calls.
	/// </summary>
	public void Startup( uint _newUnitId, string _atlasName, string _spriteName, System.Action _finish, System.Action _finishWait = null )
	{
		m_OnFinishWaitEnd = _finishWait;
		m_MaterialAtlasName = _atlasName;

		m_MaterialList = new List<UnitEffectMaterial>();

		m_ScriptActive = true;
		m_SkipFlag = false;

		if(m_IconRes == null)
		{
			m_IconRes = new IconResource(eAssetType.Item, this, SetAtlasToMaterials, () => {return;}, this.gameObject);
		}

		GetModel( _newUnitId, 
			( GameObject obj ) =>
			{
				// The base Startup runs first; this class's own state and counters are set after
				// it.
				Startup( obj, false, _finish );

				// Start is only a placeholder; StartWait replaces it below, or FinishBirth if a skip
				// came in while the model was loading.
				m_State = eState.Start;

				// Value 5 selects the five-point star order in StartAngle.
				m_OneCircleMaterial = 5;
				m_MaterialList.Clear();
				m_CircleAbsorbCount 	= 0;
				m_FadeWaitCoinCount		= 0;
				m_Duration				= 0.0f;
				m_NowNo = 0;
				m_FinishDuration = 0.0f;
				m_MaterialDuration = 0.0f;

				m_FlashEffectObj = LoadEffect( "Effects/CommonEffects/uef_flash/Prefab/uef_flash");
				m_TextEffectObj = LoadEffect( "Effects/CommonEffects/uef_joinLvupText/Prefab//uef_joinText" );
				m_BrightEffectObj = LoadEffect( "Effects/CommonEffects/uef_charaBright/Prefab/uef_charaBright" );

				// The model stays hidden until ModelSwitch runs during the birth sequence or a
				// skip.
				m_CharaObj.SetActive( false );

				m_MstData = MasterUnit.Get( _newUnitId.ToString() );
				m_SpriteName = _spriteName;

				// If a skip arrived while the model was loading, the model is shown at once and
				// the coin and flash phases are bypassed.
				if( m_SkipFlag == false )
				{
					m_State = eState.StartWait;
				}
				else
				{
					ModelSwitch();
					m_State = eState.FinishBirth;
				}

				if( OnFinishGetModel != null )
				{
					OnFinishGetModel();
				}
			} );
	}

	/// <summary>
	/// Before FinishBirth, a skip restores the outline with rate 1, shows the model, skips each
	/// coin and jumps straight to FinishBirth. The loop runs backward so indices stay valid if a
	/// coin's skip removes it from the list through FinishCallback.
	/// </summary>
	public void SkipAnimation()
	{
		m_SkipFlag = true;
		m_Duration = 0.0f;

		if( ( int ) m_State < ( int ) eState.FinishBirth )
		{
			NewModelShaderUpdate( m_CharaObj, 1.0f );
			ModelSwitch();
			for( int i = m_MaterialList.Count - 1; i >= 0; i -- )
			{
				m_MaterialList[ i ].SkipAnimation();
			}
			m_State = eState.FinishBirth;
		}
	}

	void OnIconLoaded()
	{
		SetTest();
	}

	/// <summary>
	/// Needs m_MstData, which the model-load callback in Startup sets. It takes the sprite name
	/// from the master data's piece icon and atlas.
	/// </summary>
	void SetTest()
	{
		m_SpriteName = m_IconRes.GetSprite( m_MstData.pieceIconName, m_MstData.pieceAtlasName ).name;

		if( m_SkipFlag == false )
		{
			m_State = eState.StartWait;
		}
	}

	public void OnClickNext()
	{
		EffectProductFinish();
	}

	/// <summary>
	/// Destroys the flash, text and glow effects and any coins still listed. It then releases the
	/// icon resource before the base cleanup runs.
	/// </summary>
	protected override void EffectProductFinish()
	{
		Destroy( m_FlashEffect );

		Destroy( m_TextEffect );
		Destroy( m_BrightEffect );

		for( int i = 0; i < m_MaterialList.Count; ++i )
		{
			Destroy( m_MaterialList[ i ].gameObject );
		}
		m_MaterialList.Clear();

		if(m_IconRes != null)
		{
			m_IconRes.Release();
		}

		base.EffectProductFinish();
	}

	/// <summary>
	/// Only the first coin reporting MoveFade starts the birth. After that the state is past
	/// MaterialAbsorb, so later reports do nothing, and during a skip none do.
	/// </summary>
	void UpdateStateCallback( UnitEffectMaterial _eff )
	{
		Debug.Log(string.Format("UpdateStateCallback //// eff state = {0} /// state = {1}", _eff.state, m_State));
		if( _eff.state == UnitEffectMaterial.eState.MoveFade &&
			( int ) m_State <= ( int )eState.MaterialAbsorb && m_SkipFlag == false )
		{
			Debug.Log("update state BirthStart");
			m_State = eState.BirthStart;
		}
	}

	/// <summary>
	/// Each finished coin is counted, unlisted and destroyed, which is how MaterialAbsorb sees
	/// progress.
	/// </summary>
	void FinishCallback( UnitEffectMaterial _eff )
	{
		m_CircleAbsorbCount ++;
		m_MaterialList.Remove( _eff );
		Destroy( _eff.gameObject );
	}

	/// <summary>
	/// With the value 5 from Startup, the angle is 144 × _no + 90. Coin 1 gets 234, coin 2 gets
	/// 378, which wraps to 18, coin 3 gets 162, coin 4 gets 306 and coin 5 gets 90, tracing a star.
	/// </summary>
	float StartAngle( int _no )
	{
		float ang = 0.0f;
		switch( m_OneCircleMaterial )
		{
		case 2:
			{
				float AngAdvanceNo = 180 * ( _no % 2 );
				ang = AngAdvanceNo;
				break;
			}

		case 3:
			{
				float AngAdvanceNo = 120 * ( _no % 3 );
				ang = AngAdvanceNo + 90f;
				break;
			}

		case 4:
			{
				float AngAdvanceNo = 180 * ( _no % 2 );
				float AddAngle = ( _no % 4 < 2 ) ? 0 : 90;
				ang = AngAdvanceNo + AddAngle + 90f;
				break;
			}

		case 5:
			{
				float AngAdvanceNo = 144 * _no;
				ang = AngAdvanceNo + 90f;
				break;
			}

		default:
			{
				float AngAdvanceNo = 135 * _no;
				ang = AngAdvanceNo;
				break;
			}
		}

		// Wraps into [0, 360) by removing whole turns. For example, 522 − 1 × 360 = 162.
		return ( ang * 1.0f < 360.0f ) ? ang : ( ( float )( ang - ( Mathf.FloorToInt( ang / 360.0f ) * 360 ) ) );
	}

	/// <summary>
	/// Plays "breath" once only if the model has that animation, a controller exists and the
	/// default animation is currently playing.
	/// </summary>
	void CharaAppeal()
	{
		if( m_AnimationNames.Contains( "breath" ) &&
			m_AnimController != null && true == m_AnimController.IsPlayingDefaultAnimation() )
		{
			AnimationData data = new AnimationData( "breath", WrapMode.Once, null, null );
			m_AnimController.Play( new AnimationData[] { data }, true );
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

	/// <summary>
	/// The load runs on the TorokkoManager singleton and this coroutine waits for it. obj stays
	/// null if the asset callback never ran and is still passed on. Each new bundle releases the
	/// one held before it.
	/// </summary>
	private IEnumerator LoadModel( uint modelId, System.Action<GameObject> onFinish )
	{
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
	/// <summary>
	/// Gives every material, including those on inactive children, the shader whose properties the
	/// fade methods set.
	/// </summary>
	private void ApplyShader(GameObject obj)
	{
		Renderer[] objRenderers = obj.GetComponentsInChildren<Renderer>( true );
		foreach( var objRenderer in objRenderers )
		{
			foreach( var material in objRenderer.materials )
			{
				material.shader = Shader.Find("Custom/ToonCharacterChangeableColor");
			}
		}
	}

	/// <summary>
	/// Moves the outline from the recorded color toward white as rate goes from 0 to 1, and sets
	/// _ChangeRate to the same rate. For example, a red of 0.2 at rate 0.5 becomes 0.2 + 0.5 × 0.8
	/// = 0.6.
	/// </summary>
	void OldModelShaderUpdate( GameObject _model, float rate )
	{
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
				// Fade toward white by rate: the material's original color at 0, white at 1.
				newColor.r = orgColor.r + rate * ( 1.0f - orgColor.r );
				newColor.g = orgColor.g + rate * ( 1.0f - orgColor.g );
				newColor.b = orgColor.b + rate * ( 1.0f - orgColor.b );
				material.SetColor( "_OutlineColor", newColor );
				material.SetFloat( "_ChangeRate", rate );
			}
		}
	}

	/// <summary>
	/// Each material's original outline color is kept in m_OrgColors for both fade methods.
	/// </summary>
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
	/// For example, a red of 0.2 at rate 0.25 becomes 0.2 + 0.75 × 0.8 = 0.8, and _ChangeRate
	/// becomes 0.75.
	/// </summary>
	void NewModelShaderUpdate( GameObject _model, float rate )
	{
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
				// Mirror of the old fade: at rate 0 the outline is white, and at rate 1 it
				// returns to the original color.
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
