/*
 * Drives a display-only trolley that loads a vehicle model and up to four rider models
 * asynchronously through TorokkoResource, parents each rider under a named anchor found inside the
 * vehicle body, and plays matching vehicle and rider animations with attached effects and sound
 * effects. Awake builds the animation tables keyed by the two enums. The vehicle must finish
 * loading through Initialize before InitUnit can place a rider, because seat anchors and the seat
 * mapping come from that load. Each Update advances the animation controllers by hand, then
 * updates the running SE volume, wheel spin and travelled distance, and finally stores the current
 * position, which those three read as last frame's position. Release and OnDestroy return asset
 * bundles and destroy the instantiated models together with their materials.
 */
using ASClientOperations;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 演出で利用するトロッコツール
/// </summary>
public class AppealTorokko : MonoBehaviour
{
	// アニメーション
	public enum eAnimation
	{
		/// <summary>
		/// Keys into m_AnimationDict. Run and Run2 use the same "run" clip and differ only in
		/// VehiclePlayAnimation, where Run2 also starts a looping dust effect.
		/// </summary>
		None = 0,
		Run,
		Run2,
		Brake,
		Dash,
	}

	/// <summary>
	/// Keys into each rider's table in m_UnitAnimationDicts. Clip names get the seat number
	/// appended, so Brake for seat 2 plays "brake2".
	/// </summary>
	public enum eUnitAnimation
	{
		None = 0,
		Brake,
		Win,
		Dash,
	}

	// 最大ユニット数
	const int UNIT_MAX_NUM = 4;
	/// <summary>
	/// X rotation written back to the RectTransform when StopShakeAnim returns the shake Animator
	/// to its wait state.
	/// </summary>
	const float INIT_SHAKE_ANIM_ROT_X = -12f ;
	/// <summary>
	/// Subtracted from the Y of the brake and dash effect offsets before those effects are
	/// attached.
	/// </summary>
	const float BATTLE_TOROKKO_POSY = 0.2f ;

	/// <summary>
	/// BrakeMaskMove waits these four times in order: before the first tilt, between the tilts,
	/// while holding the deepest tilt, and before the reset. The whole swing lasts 0.05 + 0.1 +
	/// 0.45 + 0.02 = 0.62 seconds.
	/// </summary>
	const float TOROKKO_BRAKE_ROT_TIME_00 = 0.05f ;
	const float TOROKKO_BRAKE_ROT_TIME_01 = 0.1f ;
	const float TOROKKO_BRAKE_ROT_TIME_02 = 0.45f ;
	const float TOROKKO_BRAKE_ROT_TIME_03 = 0.02f ;

	// ブレーキマスクの回転
	const float TOROKKO_BRAKE_ROT_01 = -5f ;
	/// <summary>
	/// The mask's Z rotation steps 0, -5, -10, -5 and back to 0 degrees.
	/// </summary>
	const float TOROKKO_BRAKE_ROT_02 = -10f ;


	// メンバー保持用
	[SerializeField] private Transform m_Root;
	/// <summary>
	/// Parent of the disabled effect templates built by LoadEffectInternal. Clones made by
	/// PlayAttach go under m_Root instead.
	/// </summary>
	[SerializeField] private Transform m_EffectRoot = null;
	/// <summary>
	/// May be left unassigned, in which case BrakeMaskMove exits without rotating anything.
	/// </summary>
	[SerializeField] private Transform m_MaskRoot = null;
	/// <summary>
	/// Optional. ActiveModelRoot always gives it the opposite active state to m_Root.
	/// </summary>
	[SerializeField] private Transform m_Indicator = null;

	/// <summary>
	/// Id from the latest Initialize call. The load callback compares against it so that a load
	/// finishing after a newer request is dropped.
	/// </summary>
	private uint m_PreVehicleId = 0;
	
	/// <summary> 直近で確認したユニットデータ </summary>
	private UserUnitData[] m_PreUnitDatas = new UserUnitData[UNIT_MAX_NUM];

	/// <summary>最大搭乗可能人数</summary>
	private int m_RideMaxCount;


	#region 車体

	/// <summary> 車体モデル </summary>
	private GameObject m_VehicleModel;

	/// <summary> アセット名 </summary>
	private string m_AssetBundleName;

	/// <summary> 車体アニメーションのコンテナ </summary>
	private Dictionary<int, AnimationData[]> m_AnimationDict;

	/// <summary> 読み込み用のコルーチン </summary>
	private Coroutine m_LoadCoroutine;

	/// <summary> 車体アニメーションコントローラー </summary>
	private AnimationController m_AnimationController;

	/// <summary> 再生終了時に呼ばれるメソッド </summary>
	private System.Action m_OnAnimationFinished;

	/// <summary> トロッコの車輪モデル情報 </summary>
	private List<GameObject> m_Wheels = new List<GameObject>();

	/// <summary> トロッコの車輪のヒンジからの半径 </summary>
	private float m_WheelRadius;

	/// <summary> 車輪を回転させるかのフラグ </summary>
	private bool m_IsWheelRotFlag = true;

	/// <summary> 車輪を回転させるための距離 </summary>
	private float m_DistanceX;

	/// <summary> 直前の車輪位置 </summary>
	private Vector2 m_PrevWheelPosition;

	/// <summary> 直前の位置 </summary>
	private Vector2 m_PrevPosition;

	/// <summary>
	/// Reports only the Y scale of m_Root.
	/// </summary>
	public float Scale { get { return m_Root.GetScaleY() ; } }

	#endregion


	#region エフェクト

	/// <summary> オリジナルのエフェクトコンテナ </summary>
	private Dictionary<int, AbEffectInvoker> m_OriginalEffectDict = new Dictionary<int, AbEffectInvoker>();

	/// <summary> 再生リスト </summary>
	private List<AbEffectInvoker> mPlayingList = new List<AbEffectInvoker>();

	/// <summary> 再生したエフェクトの総数（エフェクトレイヤー用） </summary>
	private uint mEffectCount = 0;

	#endregion


	#region ユニット

	/// <summary> ユニットのモデル情報 </summary>
	private GameObject[] m_UnitModels = new GameObject[UNIT_MAX_NUM];

	/// <summary> ユニットアニメーションのコンテナ </summary>
	private Dictionary<int, AnimationData[]>[] m_UnitAnimationDicts = new Dictionary<int, AnimationData[]>[UNIT_MAX_NUM];

	/// <summary> ユニットアセット名 </summary>
	private string[] m_UnitAssetBundleNames = new string[UNIT_MAX_NUM];

	/// <summary> 読み込み用のコルーチン </summary>
	private Coroutine[] m_UnitLoadCoroutines = new Coroutine[UNIT_MAX_NUM];


	/// <summary> 車体アニメーション名コンテナ </summary>
	private List<string> m_AnimationNames = new List<string>();

	/// <summary> ユニットアニメーション名コンテナ </summary>
	private List<string>[] m_UnitAnimationNames = new List<string>[UNIT_MAX_NUM];

	/// <summary> ユニットアニメーションコントローラー </summary>
	private AnimationController[] m_UnitAnimationControllers = new AnimationController[UNIT_MAX_NUM];

	/// <summary> アニメーション終了時に呼ばれるメソッド </summary>
	private System.Action[] m_OnUnitAnimationFinished = new System.Action[UNIT_MAX_NUM];

	/// <summary> UVアニメマテリアル </summary>
	private UVAnimController[] m_UVAnimControllers = new UVAnimController[UNIT_MAX_NUM];

	/// <summary> ユニットポジションオブジェクト </summary>
	private Dictionary<string, Transform>	mUnitParentPositionDict = new Dictionary<string, Transform>() ;
	#endregion

	/// <summary>
	/// Handle of the looping running SE, where 0 means none is playing. OnDestroy stops the sound
	/// through this handle.
	/// </summary>
	private uint m_RunningSeId = 0;
	/// <summary>
	/// Switched by SetSePlay. While it is false, UpdateRunningSe neither starts the sound nor
	/// changes its volume, so the last volume it set stays in effect.
	/// </summary>
	private bool m_IsSeFlag = true;

	private SoundJsonData	m_SoundJsonData      = null ;

	// モデルのアセットを生成しなおしたときに新たに作成したアセットを追加して解放しやすくする
	private List<string> m_AssetBundleEffectList = new List<string>();
	
	/// <summary>最大搭乗可能人数</summary>
	public int RideMaxCount
	{
		get
		{
			return this.m_RideMaxCount ;
		}
	}

	/// <summary>トロッコを強制回転させるかどうか</summary>
	public bool ForceWheelRotate { get; set; }
	/// <summary>トロッコの強制回転時間</summary>
	public float ForceWheelSpeed { get; set; }
	
	/// <summary>車体モデル情報</summary>
	public GameObject VehicleModel { get { return m_VehicleModel; } }

	/// <summary>
	/// 起動時
	/// </summary>
	private void Awake()
	{
		// アニメーション初期化
		this.m_AnimationDict = new Dictionary<int, AnimationData[]>() ;
		// The None entry (looping idle) also serves as the fallback list whenever a requested list
		// names a clip the model does not have.
		this.m_AnimationDict.Add( (int)eAnimation.None, new AnimationData[]{ new AnimationData( "idle", WrapMode.Loop, null, null ) } ) ;
		this.m_AnimationDict.Add( (int)eAnimation.Run, new AnimationData[]{ new AnimationData( "run", WrapMode.Loop, null, null ) } ) ;
		this.m_AnimationDict.Add( (int)eAnimation.Run2, new AnimationData[]{ new AnimationData( "run", WrapMode.Loop, null, null ) } ) ;
		// Brake and Dash play a one-shot clip and then loop "run". Only the one-shot clip carries
		// OnVehicleAnimationFinished, so these two are the only vehicle animations that report
		// completion.
		this.m_AnimationDict.Add( (int)eAnimation.Brake, new AnimationData[]{ new AnimationData( "brake", WrapMode.Once, null, this.OnVehicleAnimationFinished ), new AnimationData( "run", WrapMode.Loop, null, null ) } ) ;
        this.m_AnimationDict.Add((int)eAnimation.Dash, new AnimationData[]{ new AnimationData("accel", WrapMode.Once, null, this.OnVehicleAnimationFinished ), new AnimationData("run", WrapMode.Loop, null, null ) } ) ;

        // Builds one table per seat slot. Slot i uses seat number i + 1 in its clip names, so slot
        // 0 gets "set1", "brake1", "win1" and "accel1".
        for ( int i = 0 ; i < m_UnitAnimationDicts.Length ; ++i)
		{
			// Declared inside the loop, so each lambda captures its own copy. pos - 1 gives back
			// the slot index that OnUnitAnimationFinished expects.
			int		pos =  i + 1 ;
			m_UnitAnimationDicts[i] = new Dictionary<int, AnimationData[]>() ;
			m_UnitAnimationDicts[i].Add( (int)eUnitAnimation.None, new AnimationData[]{ new AnimationData( "set" + pos, WrapMode.Loop, null, null ) } ) ;
			// Only the Brake and Dash rider entries call back on finish. None and Win loop and
			// never fire m_OnUnitAnimationFinished.
			m_UnitAnimationDicts[i].Add( (int)eUnitAnimation.Brake, new AnimationData[]{ new AnimationData( "brake" + pos, WrapMode.Once, null, ( data ) => this.OnUnitAnimationFinished( pos - 1, data ) ) } ) ;
			m_UnitAnimationDicts[i].Add( (int)eUnitAnimation.Win, new AnimationData[]{ new AnimationData( "win" + pos, WrapMode.Loop, null, null ) } ) ;
			m_UnitAnimationDicts[i].Add( (int)eUnitAnimation.Dash, new AnimationData[]{ new AnimationData( "accel" + pos, WrapMode.Once, null, ( data ) => this.OnUnitAnimationFinished( pos - 1, data ) ) } ) ;
		}
		
		// Every seat gets an empty list here so InitUnit can Clear it without a null check.
		for ( int i = 0 ; i < m_UnitAnimationNames.Length ; ++i)
		{
			m_UnitAnimationNames[i] = new List<string>() ;
		}
		
		// サウンドアセットjsonを読み込んでDictionary化しておく
		string				baseDir    = Util.GetDownloadDataPath() ;
		string				jsonPath   = Path.Combine( baseDir, "Text/sound.json" ) ;
		
		FileManager.Read
		(
			jsonPath,
			( reader ) =>
			{
				string				json = reader.ReadToEnd() ;
				
				this.m_SoundJsonData = JsonUtility.FromJson<SoundJsonData>( json ) ;
			},
			null
		) ;

		// Seeds both previous positions with the spawn position, so the first Update does not
		// measure a jump from the origin.
		this.m_PrevWheelPosition = new Vector2( transform.GetPosX(), transform.GetPosY() ) ;
		this.m_PrevPosition      = new Vector2( transform.GetPosX(), transform.GetPosY() ) ;
	}

	/// <summary>
	/// 非制御時
	/// </summary>
	private void OnDestroy()
	{
		// Stops a pending vehicle load before the models are released.
		if ( this.m_LoadCoroutine != null )
		{
			StopCoroutine( this.m_LoadCoroutine ) ;

			this.m_LoadCoroutine = null ;
		}

		// 車体・ユニットの両方を破棄する
		this.Release( true) ;
		
		// The looping running SE belongs to this object, so it is stopped by handle and the handle
		// is reset to 0.
		if ( this.m_RunningSeId != 0 )
		{
			SoundManager.StopSEDirect( this.m_RunningSeId ) ;
			
			this.m_RunningSeId = 0 ;
		}
	}

	/// <summary>
	/// 更新時
	/// </summary>
	private void Update()
	{
		// Controllers are driven by these calls rather than by themselves, and each stays null
		// until its model has loaded.
		if ( this.m_AnimationController != null )
		{
			this.m_AnimationController.Update() ;
		}

		for ( int i = 0 ; i < this.m_UnitAnimationControllers.Length ; ++i )
		{
			if ( this.m_UnitAnimationControllers[i] != null )
			{
				this.m_UnitAnimationControllers[i].Update() ;
			}
		}

		// These three methods read m_PrevPosition, which still holds last frame's position until
		// the assignment below overwrites it, so this order must be kept.
		this.UpdateRunningSe() ;
		this.UpdateWheel() ;
		this.UpdateDistance() ;

		// 座標保持
		this.m_PrevPosition      = new Vector2( transform.GetPosX(), transform.GetPosY() ) ;
	}


	#region 車体


	/// <summary>
	/// 指定モデルを初期化
	/// </summary>
	/// <param name="_vehicleId">車両ID</param>
	public void Initialize( uint _vehicleId, int _rideMaxCount, System.Action _onLoaded)
	{
		// Stored before anything else so that GetUnitPositionNum and SetUnitPosition use the new
		// ride count for later InitUnit calls.
		this.m_RideMaxCount = _rideMaxCount;
		
		// A new Initialize cancels any earlier vehicle load that is still running.
		if (this.m_LoadCoroutine != null)
		{
			StopCoroutine(this.m_LoadCoroutine);

			this.m_LoadCoroutine = null;
		}

		// Recorded before the async load starts, so the callback of an older request can see that
		// it has been superseded.
		this.m_PreVehicleId = _vehicleId;
		MasterVehicle.MasterVehicleData masterVehicle = MasterVehicle.Get(_vehicleId.ToString());
		// An unknown id reports through the common error listener and returns without loading, and
		// any previously loaded vehicle stays in place.
		if (masterVehicle == null)
		{
			TorokkoResource.OnCommonErrorListener(string.Empty);
			return;
		}

		this.m_LoadCoroutine = this.StartCoroutine(TorokkoResource.LoadAssets(
			(assetBundleName, obj) =>
			{
				// A later Initialize changed the id, so this bundle is released at once and its
				// object is never instantiated.
				if (this.m_PreVehicleId != _vehicleId)
				{
					TorokkoResource.Release(assetBundleName);

					return;
				}

				// メモリを解放
				if (string.IsNullOrEmpty(this.m_AssetBundleName) == false)
				{
					// Frees the previous vehicle bundle before it is replaced, and clears the name
					// so the Release call below does not free it twice.
					TorokkoResource.Release(this.m_AssetBundleName);

					this.m_AssetBundleName = null;
				}

				// Release() with its defaults also releases every rider and clears the anchor and
				// wheel lists, because riders are parented under the old vehicle.
				if (this.m_VehicleModel != null)
				{
					this.Release();
				}

				this.m_AssetBundleName = assetBundleName;
				this.m_VehicleModel = GameObject.Instantiate(obj);

				// シェーダーを適用
				ApplyShader(this.m_VehicleModel, false);
				

				// === トロッコ専用の初期化 ===
				Transform tr = this.m_VehicleModel.transform;

				// Anchors, wheels and radius are rebuilt from scratch from the new model's direct
				// children.
				this.mUnitParentPositionDict.Clear();
				this.m_Wheels.Clear();
				this.m_WheelRadius = 0;
				
				for (int i = 0; i < tr.childCount; i++)
				{
					Transform child = tr.GetChild(i);
					
					// 車輪
					if (child.gameObject.name.IndexOf("wheel") >= 0)
					{
						// Any direct child whose name contains "wheel" counts as a wheel. It gets
						// a random starting X angle that is a multiple of 5 from 0 to 65 degrees,
						// because Random.Range with ints excludes its upper bound of 14.
						GameObject go = child.gameObject;
						
						int angle = UnityEngine.Random.Range(0, 14) * 5;
						go.transform.eulerAngles = new Vector3(angle, 0, 0);
						MeshRenderer mr = go.GetComponent<MeshRenderer>();
						if (mr != null)
						{
							// Adds the Y and Z extents of each wheel's world bounds, which gives
							// two measurements per wheel that are averaged below.
							Vector3 size = mr.bounds.size;
							this.m_WheelRadius += size.y + size.z;
						}

						this.m_Wheels.Add(go);
					}
					
					// ユニット
					if (child.gameObject.name.IndexOf("body") >= 0)
					{
						// Inside any child whose name contains "body", objects starting with "tr_"
						// are hidden and objects starting with "p" are stored by full name as
						// rider anchors.
						int childCount = child.childCount;
						
						for (int j = 0; j < childCount; j++)
						{
							Transform getChild = child.GetChild(j);
							string name = getChild.name;
							// エフェクト座標用オブジェクト
							if (name.StartsWith("tr_"))
							{
								getChild.gameObject.SetActive(false);
							}
							else if (name.StartsWith("p"))
							{
								// ユニットポジションオブジェクト
								this.mUnitParentPositionDict[getChild.name] = getChild;
							}
						}
					}
				}

				// Divides by two measurements per wheel. For example, two wheels whose bounds are
				// 0.5 in both Y and Z sum to 2.0, and 2.0 / 4 gives 0.5.
				this.m_WheelRadius /= (2 * this.m_Wheels.Count); // 上下左右分の平均を取る

				// The model is attached under m_Root only after its wheels and anchors have been
				// scanned, and it is then turned 90 degrees on Y.
				tr.AttachParent(this.m_Root);
				tr.SetRotY(90);

				// ==========================


				string animationName;

				// Collects every clip name on the legacy Animation component.
				this.m_AnimationNames.Clear();
				Animation anim = this.m_VehicleModel.GetComponent<Animation>();
				foreach (AnimationState state in anim)
				{
					this.m_AnimationNames.Add(state.name);
				}

				animationName = "idle";

				AnimationData data = new AnimationData(animationName, WrapMode.Loop, null, null);

				// The controller starts on the looping idle clip, and the identity name function
				// makes it use clip names exactly as given.
				this.m_AnimationController = new AnimationController(anim, data, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any, 1.0f);
				this.m_AnimationController.GetAnimationNameFunction = (n) => { return n; };
				// Advanced once right away instead of waiting for the next Update.
				this.m_AnimationController.Update();

				if (_onLoaded != null)
				{
					_onLoaded();
				}

				// Clearing the field marks that no vehicle load is pending, and it happens only
				// after the onLoaded callback has run.
				this.m_LoadCoroutine = null;
			},
			eAssetType.VehicleModel, this.gameObject, masterVehicle.avatarNo));
	}


	/// <summary>
	/// ユニット初期化
	/// </summary>
	/// <param name="_unitNum">ユニット識別（01:左２、02:左１、03:右３、04:右４）</param>
	/// <param name="_usrUnitData">ユニット情報</param>
	/// <param name="_onLoaded">読込完了後に実行する処理</param>
	public void InitUnit(int _unitNum, UserUnitData _usrUnitData, System.Action _onLoaded)
	{
		// _unitNum is a logical index from 0 to 3 that is turned into a seat from 1 to 4, and
		// arrays use seat - 1. For example, with a ride count of 3, index 0 maps to seat 2 and
		// slot 1.
		int posNum = this.GetUnitPositionNum( _unitNum, this.m_RideMaxCount ) ;
		if (this.m_UnitLoadCoroutines[posNum-1] != null)
		{
			StopCoroutine(this.m_UnitLoadCoroutines[posNum-1]);
		}

		// Stored before loading so the callback can tell whether a newer InitUnit for the same
		// seat replaced this request.
		this.m_PreUnitDatas[posNum-1] = _usrUnitData;

		this.m_UnitLoadCoroutines[posNum-1] = this.StartCoroutine(TorokkoResource.LoadAssets(
			(assetBundleName, obj) =>
			{
				// A result counts as stale when the seat now holds a different unitId or avatarNo.
				// In that case its bundle is released and nothing is instantiated.
				if ( this.m_PreUnitDatas[posNum-1].unitId   != _usrUnitData.unitId ||
				     this.m_PreUnitDatas[posNum-1].avatarNo != _usrUnitData.avatarNo )
				{
					TorokkoResource.Release(assetBundleName);

					return;
				}

				if ( string.IsNullOrEmpty(this.m_UnitAssetBundleNames[posNum-1]) == false )
				{
					TorokkoResource.Release(this.m_UnitAssetBundleNames[posNum-1]);

					this.m_UnitAssetBundleNames[posNum-1] = null;
				}

				// Release(false, slot) frees only this seat's controller, UV controller and model,
				// and leaves the vehicle untouched.
				if ( this.m_UnitModels[posNum-1] != null )
				{
					this.Release( false, posNum-1 ) ;
				}

				this.m_UnitAssetBundleNames[posNum-1] = assetBundleName;
				this.m_UnitModels[posNum-1] = GameObject.Instantiate(obj);

				GameObject		unitModel = this.m_UnitModels[posNum-1] ;
				ApplyShader( unitModel, true ) ;

				Transform		tr   = unitModel.transform ;
				// Needs the anchors gathered by the vehicle load, because the anchor name is built
				// from the ride count and seat.
				this.SetUnitPosition( tr, posNum ) ;
				tr.SetRotY( 0) ;

				// Stored even when the component is absent, so Release can simply test the slot
				// for null.
				this.m_UVAnimControllers[posNum-1] = unitModel.GetComponent<UVAnimController>();
				UVAnimController uvAnimController = this.m_UVAnimControllers[posNum-1];
				if (uvAnimController != null)
				{
					uvAnimController.LoadParameter();
				}
				
				string animationName;

				this.m_UnitAnimationNames[posNum-1].Clear();
				Animation anim = unitModel.GetComponent<Animation>();
				foreach (AnimationState state in anim)
				{
					this.m_UnitAnimationNames[posNum-1].Add(state.name);
				}

				// Starts on the looping idle clip for this seat, for example "set3" for seat 3,
				// which matches the None entry of the seat's table.
				animationName = "set" + posNum;

				AnimationData data = new AnimationData(animationName, WrapMode.Loop, null, null);

				this.m_UnitAnimationControllers[posNum-1] = new AnimationController(anim, data, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any, 1.0f);
				AnimationController animationController = this.m_UnitAnimationControllers[posNum-1];
				animationController.GetAnimationNameFunction = (n) => { return n; };
				animationController.Update();
				
				if (_onLoaded != null)
				{
					_onLoaded();
				}

				this.m_UnitLoadCoroutines[posNum-1] = null;
			},
			eAssetType.BattleCharaModel, this.gameObject, _usrUnitData.unitId, _usrUnitData.avatarNo, posNum));
	}


	/// <summary>
	/// モデルにシェーダーを設定する
	/// </summary>
	/// <param name="_model">モデル生成済みオブジェ</param>
	/// <param name="_isUnit">ユニットならtrue</param>
	private void ApplyShader(GameObject _model, bool _isUnit)
	{
		// Includes inactive children. Each material's shader is swapped for whatever ShaderConst
		// returns for its current shader name.
		Renderer[] renderers = _model.GetComponentsInChildren<Renderer>(true);

		foreach (Renderer renderer in renderers)
		{
			foreach (Material mat in renderer.materials)
			{
				mat.shader = ShaderConst.GetShader(mat.shader.name);
			}

			// Only rider models get their weapon renderers hidden.
			if (_isUnit)
			{
				this.OffWeponRender(renderer);
			}
		}
	}

	/// <summary>
	/// ユニットポジション設定
	/// </summary>
	/// <param name="_unit">ユニット</param>
	/// <param name="_posNo">ポジション番号</param>
	private void SetUnitPosition(Transform _unit, int _posNo)
	{
        // With a ride count of 4 and seat 2, the anchor name is "p42". A name not found in the
        // dictionary makes the indexer throw KeyNotFoundException, and passing false to SetParent
        // keeps the model's local transform values.
        string name = string.Format("p{0}{1}", m_RideMaxCount, _posNo);
        _unit.SetParent(this.mUnitParentPositionDict[name], false);
    }

	// 武器は一瞬だけ表示される問題対策
	/// <summary>
	/// Renderer に武器が見切れる対策
	/// </summary>
	private void OffWeponRender(Renderer renderer)
	{
		// Case-insensitive prefix test on the name of the renderer's own object.
		string name = renderer.transform.name;		// weapon3nRP (nには番号が入る)
		
		if ( name.ToLower().StartsWith("weapon") )	// 武器群か？
		{
			renderer.enabled = false ;
		}
	}

	/// <summary>
	/// ユニット位置番号を取得
	/// </summary>
	/// <returns>ユニットのポジション番号</returns>
	private int GetUnitPositionNum( int idx, int memberCount )
	{
		// Maps a logical rider index to a seat number from 1 to 4. An index outside 0 to 3 leaves
		// the result at 0.
		int		result = 0 ;

		switch( memberCount )
		{
		// With a ride count of 1, the index maps straight through, so 0 becomes seat 1 and 3
		// becomes seat 4.
		case 1:
			switch( idx )
			{
			case 0 : result = 1 ; break ;
			case 1 : result = 2 ; break ;
			case 2 : result = 3 ; break ;
			case 3 : result = 4 ; break ;
			}
			break ;
		// With a ride count of 3, both pairs swap: 0 to 2, 1 to 1, 2 to 4 and 3 to 3.
		case 3:
			switch( idx )
			{
			case 0 : result = 2 ; break ;
			case 1 : result = 1 ; break ;
			case 2 : result = 4 ; break ;
			case 3 : result = 3 ; break ;
			}
			break ;
		// With any other ride count, only the first pair swaps: 0 to 2, 1 to 1, while 2 and 3 keep
		// seats 3 and 4.
		default:
			switch( idx )
			{
			case 0 : result = 2 ; break ;
			case 1 : result = 1 ; break ;
			case 2 : result = 3 ; break ;
			case 3 : result = 4 ; break ;
			}
			break ;
		}

		return result ;
	}

    /// <summary>
    /// 車輪の更新
    /// </summary>
    private void UpdateWheel()
    {
		// Brake clears this flag and every other vehicle animation sets it, so the wheels stop
		// turning during a brake.
		if( this.m_IsWheelRotFlag == true )
		{
			// Adds the accumulated m_DistanceX, which UpdateDistance increases either by the real
			// X movement or by ForceWheelSpeed each frame. This lets the wheels keep turning in
			// force mode while the transform stands still.
			Vector2 pos = new Vector2(transform.GetPosX(), transform.GetPosY());
			pos.x += this.m_DistanceX;

			// Straight-line distance since the last wheel update, made negative when X decreased.
			float distance = (pos - this.m_PrevWheelPosition).magnitude;
			if (this.m_PrevWheelPosition.x > pos.x)
			{
				// 後ろ向きに進むときはマイナス
				distance *= -1;
			}

			// Converts travel into degrees of rotation. With a value of 0.5 in m_WheelRadius and a
			// distance of 1, the angle is 1 / (2π × 0.5) × 360 ≈ 114.6 degrees.
			float angle = (distance / (Mathf.PI * 2 * this.m_WheelRadius)) * 360;

			for ( int i = 0 ; i < this.m_Wheels.Count ; ++i )
			{
				GameObject go = this.m_Wheels[i];
				go.transform.Rotate(new Vector3(angle, 0, 0));
			}

			this.m_PrevWheelPosition = pos;
		}
    }


	private void UpdateRunningSe()
	{
		if ( this.m_IsSeFlag )
		{
			// Starts the looping sound on the first Update while SE is enabled, and retries on
			// later frames while the handle is still 0.
			if ( this.m_RunningSeId == 0 )
			{
				this.m_RunningSeId = TorokkoSound.PlayRunningSe() ;
			}

			if ( this.m_RunningSeId > 0 )
			{
				float		val = 0.0f ;

				// The sound is muted when X moved less than 0.002 since last frame and otherwise
				// plays at the master SE volume, so it is heard only while the trolley moves
				// horizontally.
				if ( Mathf.Abs( this.transform.GetPosX() - m_PrevPosition.x ) < 0.002f )
				{
					val = 0.0f ;
				}
				else
				{
					val = SoundManager.MasterVolumeSE ;
				}

				SoundManager.SetVolumeSEDirect( this.m_RunningSeId, val ) ;
			}
		}
	}

	
	/// <summary>
	/// 走行距離更新
	/// </summary>
	private void UpdateDistance()
	{
		// 強制回転
		if (ForceWheelRotate)
			this.m_DistanceX += ForceWheelSpeed;
		else
			this.m_DistanceX += this.transform.GetPosX() - m_PrevPosition.x;
	}


	/// <summary>
	/// ＳＥ再生
	/// </summary>
	private uint PlaySE(SoundJsonData.SoundData data, bool isLoop = false, SoundManager.PlayEnd callback = null )
	{
		if ( data == null )
		{
			return 0 ;
		}
		
		var rate = data.rate;
		
		return SoundManager.PlaySEParent( this.transform, data.name, rate, isLoop, callback ) ;
	}

#endregion

#region アニメーション

		/// <summary>
	/// 車体のアニメーションを再生
	/// </summary>
	/// <param name="_anim">アニメーション名</param>
    /// <param name="_delay">遅延</param>
	/// <param name="_onFinished">再生終了後に実行したいもの</param>
	/// <returns>車体のアニメが再生できたならtrue</returns>
	public bool VehiclePlayAnimation( AppealTorokko.eAnimation _anim, float _delay, System.Action _onFinished, bool _unitsAnimPlay = true )
	{
		// The callback is replaced before the lookup, so even a call that returns false overwrites
		// the previous callback.
		this.m_OnAnimationFinished = _onFinished;

		AnimationData[] animList;
		// Returns false only for an enum value that has no table entry.
		if (this.m_AnimationDict.TryGetValue((int)_anim, out animList) == false)
		{
			return false;
		}

		// If any clip in the list is missing from the model, the whole list is replaced by the
		// idle list.
		for (int i = 0; i < animList.Length; i++)
		{
			if (this.m_AnimationController.Exists(animList[i].Anim) == false)
			{
				animList = this.m_AnimationDict[(int)eAnimation.None];
				break;
			}
		}

		// The vehicle animation starts after the delay, measured in frames. Effects and rider
		// animations below are started immediately and handle the same delay themselves.
		this.StartCoroutine( this.VehiclePlayAnimationInternal(animList, _delay));

		// Walks backward because StopEffect removes each entry from the list. This ends every
		// effect still playing, including looping dust.
		for (int i = this.mPlayingList.Count - 1; i >= 0; --i) 
		{
			this.StopEffect( this.mPlayingList[i] ) ;
		}
		
		switch ( _anim )
		{
		case AppealTorokko.eAnimation.None :
		case AppealTorokko.eAnimation.Run  :
			// 遊び時はなにもないのでOK
			this.m_IsWheelRotFlag = true;
			
			// Riders are animated only when requested, and only when they are loaded and active in
			// the hierarchy. unitNum is a logical index that both UnitModels and UnitPlayAnimation
			// map to a seat.
			if( _unitsAnimPlay == true )
			{
				for ( int unitNum = 0 ; unitNum < this.m_UnitModels.Length ; ++unitNum )
				{
					if ( this.UnitModels(unitNum) != null && this.UnitModels(unitNum).activeInHierarchy )
					{
						UnitPlayAnimation( unitNum, eUnitAnimation.None, _delay, null, 1.0f ) ;
					}
				}
			}
			break;
		case AppealTorokko.eAnimation.Run2 :
			// 遊び時はなにもないのでOK
			this.m_IsWheelRotFlag = true;
			
			EffectInvoker effect;
			// The looping dust effect is replayed by RepeatEffect until the next
			// VehiclePlayAnimation call stops it.
			effect = this.PlayAttach( (int)eEffectCd.Dust, new Vector3(0.0f, -1.0f, -1.3f), true, _delay, false, 0.6f );

			if( _unitsAnimPlay == true )
			{
				for ( int unitNum = 0 ; unitNum < this.m_UnitModels.Length ; ++unitNum )
				{
					if ( this.UnitModels(unitNum) != null && this.UnitModels(unitNum).activeInHierarchy )
					{
						UnitPlayAnimation( unitNum, eUnitAnimation.None, _delay, null, 1.0f ) ;
					}
				}
			}
			break;
		case AppealTorokko.eAnimation.Brake:
            // 遊び時はなにもないのでOK
            this.m_IsWheelRotFlag = false;

            // Copies the shared offset and lowers it by BATTLE_TOROKKO_POSY before the one-shot
            // brake trail is attached.
            Vector3 brakeEffectPos = TorokkoConst.BRAKE_2D_POSITON_OFFSET;

			// トロッコの移動距離に合わせて調整
			brakeEffectPos.y += -BATTLE_TOROKKO_POSY ;

			// これでエフェクトが鳴らないと消去
            EffectInvoker brakeInvoker = this.PlayAttach((int)eEffectCd.Trail_Break, brakeEffectPos, false, _delay, false);
			// The brake SE waits for the same delay as the animation.
			this.StartCoroutine( this.VehiclePlaySe( ASBattleMasterData.EffectGroupID.AP_TROLLEY_BREAK, _delay ) ) ;

			// The mask swing is not delayed and starts at once.
			this.StartCoroutine( this.BrakeMaskMove() ) ;

			if( _unitsAnimPlay == true )
			{
				for ( int unitNum = 0 ; unitNum < this.m_UnitModels.Length ; ++unitNum )
				{
					if ( this.UnitModels(unitNum) != null && this.UnitModels(unitNum).activeInHierarchy )
					{
						UnitPlayAnimation( unitNum, eUnitAnimation.Brake, _delay, null, 1 ) ;
					}
				}
			}
			break;
			
		case AppealTorokko.eAnimation.Dash:
			
            // 遊び時はなにもないのでOK
			this.m_IsWheelRotFlag = true;

            // ダッシュに移動距離に合わせて調整
            Vector3 dashEffect1Pos = TorokkoConst.DASH1_2D_POSITON_OFFSET;
			// Both dash trail offsets are lowered by the same amount as the brake trail.
			dashEffect1Pos.y += -BATTLE_TOROKKO_POSY ;

			Vector3 dashEffect2Pos = TorokkoConst.DASH2_2D_POSITON_OFFSET;
			dashEffect2Pos.y += -BATTLE_TOROKKO_POSY ;

            // Both dash trails are one-shot, so StopEffect destroys each one when it ends.
            EffectInvoker dashInvoker1 = this.PlayAttach( (int)eEffectCd.Trail_Dash1, dashEffect1Pos, false, _delay, false ) ;
			EffectInvoker dashInvoker2 = this.PlayAttach( (int)eEffectCd.Trail_Dash2, dashEffect2Pos, false, _delay, false ) ;
			this.StartCoroutine( this.VehiclePlaySe( ASBattleMasterData.EffectGroupID.AP_TROLLEY_DASH, _delay ) ) ;

            if( _unitsAnimPlay == true )
			{
				for ( int unitNum = 0 ; unitNum < this.m_UnitModels.Length ; ++unitNum )
				{
					if ( this.UnitModels(unitNum) != null && this.UnitModels(unitNum).activeInHierarchy )
					{
						UnitPlayAnimation( unitNum, eUnitAnimation.Dash, _delay, null, 1.0f ) ;
					}
				}
			}
			break;
		default:
			break;
		}

		// Returns true even when the requested clips were missing and idle was played instead.
		return true;
	}

		/// <summary>
		/// swing マスクのアニメーション対応
		/// </summary>
		///
		private IEnumerator BrakeMaskMove()
		{
			// Swings m_MaskRoot on Z through the brake tilt sequence, then rests it at 0.
			if ( this.m_MaskRoot == null )
				yield break ;

			yield return new WaitForSeconds(TOROKKO_BRAKE_ROT_TIME_00);

			this.m_MaskRoot.SetRotZ( TOROKKO_BRAKE_ROT_01 ) ;
			yield return new WaitForSeconds(TOROKKO_BRAKE_ROT_TIME_01);
	
			this.m_MaskRoot.SetRotZ( TOROKKO_BRAKE_ROT_02 ) ;
			yield return new WaitForSeconds(TOROKKO_BRAKE_ROT_TIME_02);

			this.m_MaskRoot.SetRotZ( TOROKKO_BRAKE_ROT_01 ) ;
			yield return new WaitForSeconds(TOROKKO_BRAKE_ROT_TIME_03);

			this.m_MaskRoot.SetRotZ( 0 ) ;


		}



	/// <summary>
	/// 車体 SE 再生用
	/// </summary>
	private IEnumerator VehiclePlaySe( ASBattleMasterData.EffectGroupID _seGroup, float delay )
	{
		float			elapsedTime = 0.0f ;

		// Waits whole frames, adding Time.deltaTime, until the delay has passed. A delay of 0
		// plays on the same frame.
		while ( delay > elapsedTime )
		{
			yield return null ;
			elapsedTime += Time.deltaTime ;
		}

		string		sename = string.Empty ;
		float		rate   = 0.0f ;
		bool		loop   = false ;

		// Maps the effect group to an SE name and rate, and the sound never loops.
		switch( _seGroup )
		{
		case ASBattleMasterData.EffectGroupID.AP_TROLLEY_MINIDASH : sename = "cmdMiniDash" ; rate = 0.6f ; break ;
		case ASBattleMasterData.EffectGroupID.AP_TROLLEY_PARALYSIS : sename = "cmdParaUp" ; rate = 1.0f ; break ;

		case ASBattleMasterData.EffectGroupID.BTL_STATE_EFFECT_PARALYSIS : sename = "btlStateEffectParalysis" ; rate = 1.0f ; break ;
		case ASBattleMasterData.EffectGroupID.BTL_STATE_EFFECT_POISON :  sename = "btlStateEffectPoison" ; rate = 1.0f ; break ;
		case ASBattleMasterData.EffectGroupID.BTL_STATE_EFFECT_FREEZE :  sename = "btlStateEffectFreeze" ; rate = 1.0f ; break ;

		case ASBattleMasterData.EffectGroupID.AP_TROLLEY_BREAK : sename = "cmdBrake" ; rate = 1.0f ; break ;
		case ASBattleMasterData.EffectGroupID.AP_TROLLEY_DASH : sename = "cmdDash" ; rate = 0.8f ; break ;
		case ASBattleMasterData.EffectGroupID.AP_TROLLEY_BARRIER : sename = "cmdShield" ; rate = 1.0f ; break ;
		default : break ;
		}

		SoundManager.PlaySE( sename, rate, loop ) ;
	}


	/// <summary>
	/// A code that already has a template is not loaded again.
	/// </summary>
	public void LoadCommonEffects(eEffectCd _effectCd, string _url, bool _fromResource)
	{
		// 利用中のエフェクトがあったら即抜ける
		if (this.m_OriginalEffectDict.ContainsKey((int)_effectCd))
		{
			return;
		}

		this.StartCoroutine(this.LoadEffectInternal(_effectCd, _url, _fromResource));
	}

	/// <summary>
	/// エフェクトを呼び出して利用可能にする
	/// </summary>
	private IEnumerator LoadEffectInternal(eEffectCd _effectCd, string _url, bool _fromResource)
	{
		// The template comes either from Resources or from an asset bundle, and the bundle path
		// waits on a nested coroutine whose callback fills prefab.
		Animator prefab = null;
		if (_fromResource)
		{
			// 引数のパスから取得
			prefab = Resources.Load<Animator>(_url);
		}
		else
		{
			yield return StartCoroutine(
				TorokkoResource.LoadAssets<GameObject>(
					(assetName, effectPrefab) =>
					{
						prefab = effectPrefab.GetComponent<Animator>();
					},
					eAssetType.Effect, this.gameObject, _url));
		}
		// The template is cloned under m_EffectRoot on the Default layer. AnimationUtility adds an
		// "OnEndEffect" finish event, and the Animator is disabled so that only clones made by
		// PlayAttach play.
		Animator effect = Instantiate(prefab);
		effect.transform.SetParent(this.m_EffectRoot, false);
		effect.transform.SetLayer("Default");
		AnimationUtility.AddEventOnFinished(effect, "OnEndEffect");
		effect.enabled = false; // 手動再生用

		EffectInvoker invoker = effect.gameObject.AddComponent<EffectInvoker>();
		invoker.Init(effect);

		// エフェクトを原本コンテナに格納（コードが同じだったら差し替えになる）
		this.m_OriginalEffectDict[(int)_effectCd] = invoker;
	}

	/// <summary>
	/// エフェクト再生
	/// </summary>
	/// <param name="code">ch の enum の値</param>
	/// <param name="_isLoop">ループならtrue</param>
	/// <param name="delay">待機秒数</param>
	/// <param name="ignoreslow">非実行中でも再生するならtrue</param>
	/// <param name="scale">大きさ</param>
	private EffectInvoker PlayAttach(int code, Vector3 position, bool _isLoop = false, float delay = 0.0f, bool ignoreslow = false, float scale = 1.0f, Vector3 rotation = default(Vector3), System.Action onPlayListener = null)
	{
		// Counts every call, including failed ones, so each spawned effect gets a rising index
		// through SetIndex. A code whose template has not finished loading makes the dictionary
		// indexer throw.
		this.mEffectCount++;

		AbEffectInvoker origineffect = this.m_OriginalEffectDict[code];
		if (origineffect == null)	return null ;
		
		// The template is cloned under m_Root with X and Y scaled and Z fixed at 1.
		EffectInvoker eff = Instantiate(origineffect as EffectInvoker);

		eff.transform.SetParent(m_Root, false);
		eff.transform.SetScale(new Vector3(scale, scale, 1.0f));
		eff.transform.SetPos(position);
		eff.SetIndex(this.mEffectCount);

		// One-shot effects remove and destroy themselves when they end, while looping ones replay
		// through RepeatEffect.
		if (!_isLoop)
		{
			// リスナーを差し替え
			eff.SetOnEndListener(this.StopEffect);
		}
		else
		{
			eff.SetOnEndListener(this.RepeatEffect);
		}

		eff.SetIgnoreSlow(ignoreslow);

		eff.SetOnPlayListener(onPlayListener);
		// A zero vector means no rotation is applied.
		if( rotation != default(Vector3) )
		{
			eff.transform.SetRot(rotation);
		}
		eff.Play(delay);

		// Tracked so VehiclePlayAnimation can stop every live effect before it starts new ones.
		this.mPlayingList.Add(eff);

		return eff;
	}


	/// <summary>
	/// エフェクトを止める
	/// </summary>
	private void StopEffect(AbEffectInvoker invoker)
	{
		// Removes the effect from the list first, then destroys its object if it still exists.
		this.mPlayingList.Remove(invoker);
		if (invoker != null && invoker.gameObject != null)
		{
			GameObject.Destroy(invoker.gameObject);
		}

		invoker = null;
	}

	/// <summary>
	/// エフェクトを繰り返し再生
	/// </summary>
	private void RepeatEffect(AbEffectInvoker invoker)
	{
		// Called at each loop end and restarts the same instance with no delay.
		invoker.Play();
	}

	/// <summary>
	/// ユニットのアニメーションを再生
	/// </summary>
	/// <param name="_unitNum">ユニット識別（01:左２、02:左１、03:右３、04:右４）</param>
	/// <param name="_anim">アニメーション名</param>
	/// <param name="_delay">遅延</param>
	/// <param name="_onFinished">再生終了後に実行したいもの</param>
	/// <param name="_speedRate">速度が遅い再生が必要？ ( 1.0f : 等速 )</param>
	/// <returns>ユニットのアニメが再生できたならtrue</returns>
	public bool UnitPlayAnimation( int _unitNum, AppealTorokko.eUnitAnimation _anim, float _delay, System.Action _onFinished, float _speedRate = 1f)
	{
		// Converts the logical index to a slot, as InitUnit does.
		int		posListNum = this.GetUnitPositionNum( _unitNum, this.m_RideMaxCount ) - 1 ;

		AnimationData[] animList;
		if (this.m_UnitAnimationDicts[posListNum].TryGetValue((int)_anim, out animList) == false)
		{
			return false;
		}

		for (int i = 0; i < animList.Length; i++)
		{
			if (this.m_UnitAnimationControllers[posListNum].Exists(animList[i].Anim) == false)
			{
				animList = this.m_UnitAnimationDicts[posListNum][(int)eUnitAnimation.None];
				break;
			}
		}

		// Saves the current speed so the finish callback can restore it. Only Brake and Dash fire
		// that callback, so after None or Win the new speed rate stays in effect.
		float preSpeedRate = this.m_UnitAnimationControllers[posListNum].MasterSpeedRate;
		this.m_UnitAnimationControllers[posListNum].SetMasterSpeedRate( _speedRate ) ;
		// Replaces any earlier finish callback still pending for this seat.
		this.m_OnUnitAnimationFinished[posListNum] = () => 
													 {
														this.m_UnitAnimationControllers[posListNum].SetMasterSpeedRate( preSpeedRate ) ;
														if ( _onFinished != null )
														{
															_onFinished() ;
														}
													 } ;
		this.StartCoroutine(this.UnitPlayAnimationInternal(posListNum, animList, _delay));

		return true;
	}

	
	/// <summary>
	/// 運搬車両のアニメーションを再生
	/// </summary>
	private IEnumerator VehiclePlayAnimationInternal(AnimationData[] animList, float delay)
	{
		float elapsedTime = 0;

		while (delay > elapsedTime)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		// The controller is cleared before the new list plays.
		this.m_AnimationController.Clear();
		this.m_AnimationController.Play(animList, true);
	}


	/// <summary>
	/// ユニットのアニメーションを再生
	/// </summary>
	private IEnumerator UnitPlayAnimationInternal(int _posListNum, AnimationData[] animList, float delay)
	{
		float elapsedTime = 0;

		while (delay > elapsedTime)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		this.m_UnitAnimationControllers[_posListNum].Clear();
		this.m_UnitAnimationControllers[_posListNum].Play(animList, true);
	}


	/// <summary>
	/// 車体のアニメーションを停止
	/// </summary>
	public void StopVehicleAnimation()
	{
		// Needs a loaded vehicle, because the controller is null before the first load and after
		// Release.
		this.m_AnimationController.Stop();
	}


	/// <summary>
	/// ユニットのアニメーションを停止
	/// </summary>
	/// <param name="_unitNum">ユニット番号</param>
	public void StopUnitAnimation( int _unitNum )
	{
		// Takes a logical index like UnitPlayAnimation, and the seat must have a loaded rider.
		int		posListNum = this.GetUnitPositionNum( _unitNum, this.m_RideMaxCount ) - 1 ;

		this.m_UnitAnimationControllers[posListNum].Stop() ;
	}


	/// <summary>
	/// 車体のアニメーション終了時
	/// </summary>
	private void OnVehicleAnimationFinished(AnimationData _animData)
	{
		// Fires when the one-shot brake or accel clip ends and runs the callback stored by the
		// latest VehiclePlayAnimation.
		if (this.m_OnAnimationFinished != null)
		{
			this.m_OnAnimationFinished();
		}
	}


	/// <summary>
	/// ユニットのアニメーション終了時
	/// </summary>
	private void OnUnitAnimationFinished( int _posListNum, AnimationData _animData )
	{
		if (this.m_OnUnitAnimationFinished[_posListNum] != null)
		{
			this.m_OnUnitAnimationFinished[_posListNum]();
		}
	}

#endregion


	/// <summary>
	/// 解放
	/// </summary>
	/// <param name="_isTorokkoRelease">車体モデルも解放する？</param>
	/// <param name="_unitRelease">指定ユニットのみ解放する場合、位置番号（0 〜 3）</param>
	public void Release( bool _isTorokkoRelease=true, int _unitRelease = -1 )
	{

		// Unlike the other public methods, _unitRelease is a slot from 0 to 3, not a logical
		// index. InitUnit passes posNum - 1 here.
		if ( _unitRelease != -1 )
		{
			// アセットバンドル名所持してるかどうか
			if ( string.IsNullOrEmpty( this.m_UnitAssetBundleNames[ _unitRelease ] ) == false )
			{
				TorokkoResource.Release(this.m_UnitAssetBundleNames[ _unitRelease ]) ;
				this.m_UnitAssetBundleNames[ _unitRelease ] = null;
			}
			
			// ユニットアニメーションコントローラー
			if ( this.m_UnitAnimationControllers[ _unitRelease ] != null )
			{
				this.m_UnitAnimationControllers[ _unitRelease ].Stop();
				this.m_UnitAnimationControllers[ _unitRelease ] = null;
			}
			
			// UVアニメマテリアル
			if ( this.m_UVAnimControllers[ _unitRelease ] != null )
			{
				this.m_UVAnimControllers[ _unitRelease ].enabled = false ;
				this.m_UVAnimControllers[ _unitRelease ] = null ;
			}
			
			// モデル情報
			if ( this.m_UnitModels[ _unitRelease ] != null )
			{
				this.ReleaseModel( this.m_UnitModels[ _unitRelease ] ) ;
				this.m_UnitModels[ _unitRelease ] = null;
			}
		}
		else
		{
			// アセットバンドル名所持してるかどうか
			for ( int i = 0 ; i < UNIT_MAX_NUM ; ++i )
			{
				// アセットバンドル名所持してるかどうか
				if ( string.IsNullOrEmpty( this.m_UnitAssetBundleNames[i] ) == false )
				{
					TorokkoResource.Release(this.m_UnitAssetBundleNames[i]);
					this.m_UnitAssetBundleNames[i] = null;
				}
			
				// ユニットアニメーションコントローラー
				if ( this.m_UnitAnimationControllers[i] != null )
				{
					this.m_UnitAnimationControllers[i].Stop();
					this.m_UnitAnimationControllers[i] = null;
				}
			
				// UVアニメマテリアル
				if ( this.m_UVAnimControllers[i] != null )
				{
					this.m_UVAnimControllers[i].enabled = false ;
					this.m_UVAnimControllers[i] = null ;
				}
			
				// モデル情報
				if ( this.m_UnitModels[i] != null )
				{
					this.ReleaseModel( this.m_UnitModels[i] ) ;
					this.m_UnitModels[i] = null;
				}
			}
		}

		// The vehicle is released after its riders, and the anchor and wheel lists are cleared
		// because they point into the vehicle model.
		if ( _isTorokkoRelease )
		{
			if ( string.IsNullOrEmpty( this.m_AssetBundleName ) == false )
			{
				TorokkoResource.Release(this.m_AssetBundleName);
				this.m_AssetBundleName = null;
			}

			// 車体アニメーションコントローラー
			if ( this.m_AnimationController != null )
			{
				this.m_AnimationController.Stop();
				this.m_AnimationController = null;
			}

			// 車体モデル
			if ( this.m_VehicleModel != null )
			{
				this.ReleaseModel( this.m_VehicleModel );
				this.m_VehicleModel = null;
			}

			this.mUnitParentPositionDict.Clear();
			this.m_Wheels.Clear();
		}

		this.m_AssetBundleEffectList.ForEach( ( assetName ) =>
											  {
												  TorokkoResource.Release( assetName ) ;
											  } ) ;
	}
	
	private void ReleaseModel( GameObject _obj )
	{
		// Destroys every material of every renderer, including inactive ones, and then the object
		// itself, all immediately rather than at frame end.
		Renderer[]		renderers = _obj.GetComponentsInChildren<Renderer>(true) ;

		if ( renderers != null )
		{
			foreach( Renderer renderer in renderers )
			{
				foreach( Material mat in renderer.materials )
				{
					DestroyImmediate(mat) ;
				}
			}
		}

		DestroyImmediate( _obj ) ;
	}

	
	/// <summary>
	/// ユニットのオブジェクトを取得
	/// </summary>
	/// <param name="_unitNum">ユニット識別</param>
	/// <returns>指定のユニットオブジェクト</returns>
	public GameObject UnitModels(int _unitNum)
	{
		// Maps the logical index to a slot and returns null when that seat has no rider loaded.
		int		posListNum = this.GetUnitPositionNum( _unitNum, this.m_RideMaxCount ) ;

		return this.m_UnitModels[ posListNum - 1 ];
	}

	public void SetSePlay( bool _isPlay )
	{
		this.m_IsSeFlag = _isPlay;
	}

	public void StopShakeAnim()
	{
		// Fires the "Wait" trigger on this object's Animator and resets the X tilt.
		GetComponent<Animator>().SetTrigger("Wait");

		this.GetRectTransform().SetRotX( INIT_SHAKE_ANIM_ROT_X ) ;
	}

	public void PlayShakeAnim( uint _unitId )
	{
		Animator anim = GetComponent<Animator>();

		var state = anim.GetCurrentAnimatorStateInfo(0);
		// A new shake starts only while layer 0 is in the "Wait" state, so a shake already in
		// progress is not restarted.
		if (state.IsName("Wait"))
		{
			// Integer division keeps the leading part of the id. For example, 30012 gives 3 and
			// triggers ShakeType2, while 10005 gives 1 and triggers ShakeType1.
			var TypeValue = _unitId / 10000;

			if ( TypeValue == 3 )//--パワータイプ(HBS) = 3
				anim.SetTrigger("ShakeType2");		// ドカベン
			else
				anim.SetTrigger("ShakeType1");		// それ以外
		}
	}

	public void ActiveModelRoot(bool _isActive)
	{
		// Showing the model root hides the indicator, and hiding it shows the indicator.
		this.m_Root.gameObject.SetActive(_isActive);
		if (this.m_Indicator != null)
		{
			this.m_Indicator.gameObject.SetActive(!_isActive);
		}
	}
}
