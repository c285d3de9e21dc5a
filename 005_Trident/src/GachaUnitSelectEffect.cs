/*
 * Shows up to five unit icons for a list of pickup unit IDs, placing them in the fixed layout for
 * that count, and animates them through a small state machine driven by Update. Initialize builds
 * the icons or reuses them, fills in their data and fills m_TransList with the transforms that
 * will move. StartThink captures the current positions and picks the target layout. Each
 * ChangeThink drops one icon, captures the start positions again and targets the next smaller
 * layout, and IconPosUpdate moves the icons toward it each frame. The fade states only run a 0.2
 * second timer, then return to Idle and call the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaUnitSelectEffect : MonoBehaviour
{
	// Unity上で設定するよう
	[SerializeField]
	IconComponent m_IconPrefab;

	[SerializeField]
	GameObject m_IconRoot;

	// 初期の座標
	static readonly Vector3[] FIVE_ICON_POS = new Vector3[]
	{
		new Vector3(-152, 48, 0),		
		new Vector3(0,    48, 0),
		new Vector3(152,  48,  0),
		new Vector3(76,  -56,  0),
		new Vector3(-76, -56,  0),
	};

	static readonly Vector3[] FOUR_ICON_POS = new Vector3[]
	{
		new Vector3(-152, 48, 0),		
		new Vector3(0,    48, 0),
		new Vector3(152,  48,  0),
		new Vector3(-76, -56, 0),
	};

	static readonly Vector3[] THREE_ICON_POS = new Vector3[]
	{
		new Vector3(-152, 48, 0),		
		new Vector3(0,    48, 0),
		new Vector3(152,  48,  0),
	};

	static readonly Vector3[] TWO_ICON_POS = new Vector3[]
	{
		new Vector3(-152, 48, 0),		
		new Vector3(0,    48, 0),
	};

	static readonly Vector3[] ONE_ICON_POS = new Vector3[]
	{
		new Vector3(-152, 48, 0),		
	};

	List<IconComponent> m_IconList;
	/// <summary>
	/// Positions captured before a move, one per moving icon; it gets five slots at the end of
	/// Initialize, so StartThink and ChangeThink need Initialize to have run first.
	/// </summary>
	Vector3[] m_StartPos;
	/// <summary>
	/// Refers to one of the shared static layout arrays and is not a copy; index i is the target of
	/// m_TransList[i].
	/// </summary>
	Vector3[] m_EndPos;

	// 移動を終えて破棄するIconList
	List<IconComponent> m_RemIconList = new List<IconComponent>();

	// 移動するTransList
	List<Transform> m_TransList = new List<Transform>();

	enum eGachaIconStatus
	{
		Idle,				// 何もしていない
		ThinkPosMove,		// 差分やるので座標が移動する
		FifthThinkFadeOut,		// 前の５人がフェードアウトして次の3人がフェードインする
		ThreeThinkFadeIn,		// ３人がフェードインする
		ThreeThinkFadeOut,		// 前の３人がフェードアウトして結果か出る
	}

	List<uint> m_PickupList;
	List<uint> m_SelectList;
	IconResource m_IconRes;

	eGachaIconStatus m_IconStatus = eGachaIconStatus.Idle;

	// 座標を移動する時間
	static readonly float ICON_MOVE_TIME = 0.2f;
	static readonly float ICON_FADE_TIME = 0.2f;
	
	/// <summary>
	/// Seconds elapsed in the current move or fade; it is reset to zero whenever a move or fade
	/// starts.
	/// </summary>
	float m_Timer;

	System.Action m_FadeCallback;
	
	static readonly Vector3 POPUP_OFFSET = new Vector3(0.0f, 0.0f, -500.0f);


	void Start ()
	{
		
	}
	
	void Update ()
	{
		switch(m_IconStatus)
		{ 
		  case eGachaIconStatus.Idle:
		  	break;

		  case eGachaIconStatus.ThinkPosMove:
		  	IconPosUpdate();
		  	break;

		  // The five icons fade out in this state, then return to Idle.
		  case eGachaIconStatus.FifthThinkFadeOut:	  
		  	FifthThinkFadeOut ();
		  	break;

		  case eGachaIconStatus.ThreeThinkFadeIn:
		  	ThreeThinkFadeIn ();
		  	break;

		  case eGachaIconStatus.ThreeThinkFadeOut:
		  	ThreeThinkFadeOut ();
		  	break;
		  
		  default:
		  	break;
		}
	}
	
	void OnDestroy()
	{
		if(m_IconRes != null)
			m_IconRes.Release();
	}

	public void Initialize(List<uint> _pickupList)
	{
		// ReleaseしないのでAwakeではなくInitializeで生成する
		if(m_IconRes == null)
		{
			m_IconRes = new IconResource(1, this, OnIconLoaded, this.gameObject);
		}

		// 最初に呼ばれた時のみ５人分のアイコンを生成する
		if(m_IconList == null)
		{
			m_IconList = new List<IconComponent>();
		
			// The icon count is fixed at the length of the five-slot layout, and icons are only
			// moved between this list and m_RemIconList, so there are never more than five.
			for(int i = 0; i < FIVE_ICON_POS.Length; i++)
			{
				IconComponent icon = Instantiate(m_IconPrefab);
				// Texはこの後のInitTaskでセットしている
				m_IconList.Add(icon);
			}
		}

		// アイコンの数が変わると破棄したので前回消したアイコンをListに詰め直す
		for(int i = 0; i < m_RemIconList.Count; i++)
		{
			// Reused icons go back at the end of the list, so the list order can differ from the
			// order they were created in.
			m_IconList.Add(m_RemIconList[i]);
		}
		m_RemIconList.Clear();

		// 移動するたびにListを作る為、一回リセットする
		m_TransList.Clear();

		for(int i = 0; i < m_IconList.Count; i++)
		{
			IconComponent icon = m_IconList[i];

			// 移動のStartフレームはTrueになってるので第一フレームのみFalseにする処理のバグ回避のので		
			icon.SetIconActive(true);

			icon.gameObject.SetActive(true);

			icon.gameObject.transform.SetParent(m_IconRoot.transform, false);

			// Every icon starts at its five-slot position; SetPos below moves the icons in use
			// into the layout for the actual count.
			icon.gameObject.transform.SetPos(FIVE_ICON_POS[i]);

			m_TransList.Add(icon.transform);
		}
		
		// アイコン分のデータをセットする
		m_PickupList = new List<uint>(_pickupList);
		FifthIconDataSet();
		
		// アイコンの回数が５人以下の場合の座標と数をセットする
		SetPos();

		m_StartPos = new Vector3[5];
	}

	void FifthIconDataSet()
	{
		int i = 0;

		// The pickup count must not exceed the icon count, because m_IconList is indexed directly
		// by pickup position.
		for(; i < m_PickupList.Count; i++)
		{
			m_IconList[i].gameObject.SetActive(true);

			MasterUnit.MasterUnitData data = MasterUnit.Get(m_PickupList[i].ToString());

			if(data == null)
			{
				// A unit ID with no master data gets an icon initialized without an icon name or a
				// tap action.
				m_IconList[i].Initialize();
			}
			else
			{
				UserUnitData userUnit = new UserUnitData(

					m_PickupList[i],
					0,
					10,
					true,
					0							
				){ };

				// The last argument runs on tap and opens a UnitDetailView popup with no buttons
				// for a UserUnitData built from this unit ID.
				m_IconList[i].Initialize(
								data.iconName,
							    data.atlasName,
								GetAtlas,
							    () => {
									List<ButtonData> buttonDatas = new List<ButtonData>();

									MenuManager.OpenPopup<UnitDetailView>(
										(v) => {
											v.Init ( 
												userUnit, 
												PlayerManager.Instance.myData.playerId,
												PlayerManager.Instance.myData.userName,
												buttonDatas.ToArray(),
												false,
												SortingLayer.NameToID ( "Popup" ),
												1,
												false,
												false,
												false
											);
										},

										POPUP_OFFSET,
										0.8f,
										MenuManager.eAnimType.FadeOnly, 
										(d) => { }, // クローズ開始直前に呼ばれる
										null // クローズアニメが終わったときに呼ばれる
									);	
							    }
				);
				m_IconList[i].SetElementAndTypeIcon(data);
			}
			m_IconList[i].SetComponentAlpha(1);

		}
		
		for(; i < m_IconList.Count; i++)
		{
			// Icons beyond the pickup count are hidden but stay in the list.
			m_IconList[i].gameObject.SetActive(false);
		}
	}

	// 三人の時につくる
	void ThreeIconDataSet()
	{
		int i = 0;
	}

	// アイコン数が５人以下になったらセットする
	void SetPos()
	{
		Vector3[] ary;
		switch(m_PickupList.Count)
		{
		  case 1:
		  	ary = ONE_ICON_POS;
		  	break;

		  case 2:
		  	ary = TWO_ICON_POS;
		  	break;
		
		  case 3:
		  	ary = THREE_ICON_POS;
		  	break;

		  case 4:
		  	ary = FOUR_ICON_POS;
		  	break;

		  case 5:
		  	ary = FIVE_ICON_POS;
		  	break;

		  // More than five pickups fall back to the five-slot layout.
		  default:
		  	ary = FIVE_ICON_POS;
		  	break;
		}

		int i = 0;
		for(; i < ary.Length; i++)
		{
			m_IconList[i].gameObject.transform.SetPos(ary[i]);
		}

		// i(m_IconList.Count)からListが分解されているのでない分TransListから外す
		// RemoveAtはIndexOutOFRangeの例外が出るがここで生成するListは例外は発生しない
		for(int j = m_TransList.Count - 1; i <= j ; j--)
		{
			m_TransList.RemoveAt(i);
		}
	}

	void OnIconLoaded()
	{
		// Passed to IconResource as its load callback in Initialize; it applies all pickup data to
		// the icons again.
		FifthIconDataSet();
	}


	///////////////////////////////////////////////////////////////////////////////
	////////////////////////// ここからアイコン移動は ////////////////////////////
	///////////////////////////////////////////////////////////////////////////////

	protected UnityUI.AlphaSplitAtlas GetAtlas(string _atlasName)
	{
		// Given to each icon as its atlas loader and loads character icon atlases through the
		// shared m_IconRes.
		return m_IconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
	}

	// 差分やるときに呼ばれる
	public void StartThink()
	{
		m_IconStatus = eGachaIconStatus.ThinkPosMove;

		// シャッフラーの位置をセットする
		SetStartPos(-1, m_StartPos);

		// アイコン数が５人以下の場合の座標をセットする
		switch(m_PickupList.Count)
		{
		  case 1:
		  	m_EndPos = ONE_ICON_POS;
		  	break;

		  case 2:
		  	m_EndPos = TWO_ICON_POS;
		  	break;
		
		  case 3:
		  	m_EndPos = THREE_ICON_POS;
		  	break;

		  case 4:
		  	m_EndPos = FOUR_ICON_POS;
		  	break;

		  case 5:
		  	m_EndPos = FIVE_ICON_POS;
		  	break;

		  default:
		  	m_EndPos = FIVE_ICON_POS;
		  	break;
		}

		for(int i = 0; i < m_IconList.Count; i++)
		{
			// 第一フレームがTrueなので第一フレームのみFalseにする
			m_IconList[i].SetIconActive(false);

			// 以下はエフェクトがおやすみしていた時、おきて移動するようにしている
			Animator anim =  m_IconList[i].gameObject.GetComponent<Animator>();
			// Each icon enters the GachaAnim state at a random normalized time, so each icon
			// object must carry an Animator.
			anim.Play("GachaAnim", 0, Random.Range(0.0f, 1.0f));
		}
	}
	
	// 差分が終了したら止める
	public void EndThink()
	{
		m_IconStatus = eGachaIconStatus.Idle;
	}
	

	// 差分やる時に呼ばれる
	public void ChangeThink(uint _remId, System.Action _callback)
	{
		// 移動するIconの座標は切り捨てる先にセットしておく。値のみをセットする
		int remIdx = m_PickupList.IndexOf(_remId);
		switch(m_IconList.Count)
		{
		  case 1:
		  	break;

		  case 2:
		  	break;
		
		  case 3:
		  	break;

		  case 4:
		  	// With four icons, the start positions skip the removed one, leaving three, and the
		  	// target becomes the three-slot layout; with five icons, four remain and the target is
		  	// the four-slot layout. With three or fewer icons, both arrays keep their values.
		  	SetStartPos(remIdx, m_StartPos);
		  	m_EndPos = THREE_ICON_POS;
		  	break;

		  case 5:
		  	SetStartPos(remIdx, m_StartPos);
		  	m_EndPos = FOUR_ICON_POS;
		  	break;

		  default:
		  	break;
		}

		// 該当するアイコンを格納する。		
		// MonoBehavior継承していると参照は破棄しても内部から破棄されないので明示的に削除
		IconComponent icon = m_IconList[remIdx];
		
		// Kept so that the next Initialize can reuse it instead of instantiating a new icon.
		m_RemIconList.Add(m_IconList[remIdx]);

		// IconとMove両方から消す
		m_IconList.RemoveAt(remIdx);
		// Removing the same index from the icon, transform and pickup lists keeps them aligned,
		// which holds only while m_TransList matches m_IconList index for index.
		m_TransList.RemoveAt(remIdx);

		// リストからも消しておく
		m_PickupList.RemoveAt(remIdx);

		// アイコンの更新の終了時に呼ばれる
		_callback();

		// Restarting the timer makes the next ThinkPosMove frames slide the remaining icons from
		// the captured positions to the new layout.
		m_Timer = 0.0f;

		// 動き終わったら消える
		icon.gameObject.SetActive(false);
	}


	// 移動する前の座標を取得
	void SetStartPos(int _remIdx, Vector3[] _posList)
	{
		int j = 0;

		// Kept positions are written one after another, so m_StartPos[j] lines up with the j-th
		// transform that remains after the removal.
		for(int i = 0; i < m_IconList.Count; i++)
		{
			// 差分が発生したIdxは抜かして		
			if(_remIdx == i)
				continue;

			_posList[j] = m_IconList[i].gameObject.transform.localPosition;

			j++;
		}
	}

	// 移動は全体的にやる必要あり
	void IconPosUpdate()
	{
		m_Timer += Time.deltaTime;

		float pos = m_Timer;
		
		if(m_Timer >= ICON_MOVE_TIME)
		{
			// Time以上いったら次のフレームでXYが同じものになるので代入するだけにしている
			pos = ICON_MOVE_TIME;
		}
		
		for(int i = 0; i < m_TransList.Count; i++)
		{
			Vector3 setPos = m_TransList[i].transform.localPosition;
			// The position is a linear blend from start to end. At m_Timer 0.1, pos /
			// ICON_MOVE_TIME is 0.5, so an icon moving from x -152 to 0 is set to -76. From 0.2
			// on, the icon sits exactly at its end position. The z value is left unchanged.
			setPos.x = m_EndPos[i].x - (1.0f - pos / ICON_MOVE_TIME) * (m_EndPos[i].x - m_StartPos[i].x);
			setPos.y = m_EndPos[i].y - (1.0f - pos / ICON_MOVE_TIME) * (m_EndPos[i].y - m_StartPos[i].y);

			m_TransList[i].SetPos(setPos);
		}
	}


	///////////////////////////////////////////////////////////////////////////////
	////////////////////////// ここから５→３演出 ////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////

	// 五人→フェードアウトのタイミングを指定
	public void SetFifthThinkFadeOut(System.Action _callback)
	{
		m_IconStatus = eGachaIconStatus.FifthThinkFadeOut;
		m_FadeCallback = _callback;
		m_Timer = 0.0f;
	}

	void FifthThinkFadeOut()
	{
		m_Timer += Time.deltaTime;
		
		if(m_Timer >= ICON_FADE_TIME)
		{
			m_Timer = ICON_FADE_TIME;
			
			// The state goes back to Idle before the callback runs, so a callback that starts
			// another state keeps that state.
			m_IconStatus = eGachaIconStatus.Idle;

			m_FadeCallback();
		}

		float setA = 1.0f - m_Timer / ICON_FADE_TIME;
	}

	// 三人の時のフェードインのタイミングを指定
	public void SetThreeThinkFadeIn(List<uint> _selectList, System.Action _callback)
	{
		// The list is stored by reference and is not copied.
		m_SelectList = _selectList;
		
		m_IconStatus = eGachaIconStatus.ThreeThinkFadeIn;
		
		m_FadeCallback = _callback;

		ThreeIconDataSet();
		
		m_Timer = 0.0f;
	}

	// 三人の時のフェードイン
	void ThreeThinkFadeIn()
	{
		m_Timer += Time.deltaTime;
		
		if(m_Timer >= ICON_FADE_TIME)
		{
			m_Timer = ICON_FADE_TIME;
			
			m_IconStatus = eGachaIconStatus.Idle;

			m_FadeCallback();
		}
		
		float setA = m_Timer / ICON_FADE_TIME;
	}

	// 三人の時のフェードアウトのタイミングを指定
	public void SetThreeThinkFadeOut(System.Action _callback)
	{
		m_IconStatus = eGachaIconStatus.ThreeThinkFadeOut;
		m_FadeCallback = _callback;
		m_Timer = 0.0f;
	}

	// 三人のフェードアウト
	void ThreeThinkFadeOut()
	{
		m_Timer += Time.deltaTime;
		
		if(m_Timer >= ICON_FADE_TIME)
		{
			m_Timer = ICON_FADE_TIME;
			
			m_IconStatus = eGachaIconStatus.Idle;

			m_FadeCallback();
		}

		float setA = 1.0f - m_Timer / ICON_FADE_TIME;
	}

	// アトラスとかリリースするので回収する
	public IconResource GetIconRes()
	{
		// OnDestroy also calls Release on this same instance if it is set.
		return m_IconRes;
	}
}
