/*
 * Plays the player level-up popup as a state machine driven one step per frame. Init fills in the
 * level and gold texts and lays out one icon per released unit. It also turns each travel distance
 * into a speed over m_Second and sets the first state. OnPostShow sets m_PlayFlag so that Update
 * starts stepping through eEffectStatus: SE, slide-in, level numbers, then the rising contents,
 * icon and under-text stages only when released units exist, then gold, then the tap screen.
 * Progress is carried across frames in the shared m_ProgressTime, which each stage resets when it
 * hands over. TapScreen acts only once the tap screen is visible; it hides the popup, stops the SE
 * and runs the end callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static MasterUnit;

public class PlayerLevelupEffectView : BasePopupView
{
	/// <summary>
	/// Target Y of the before and after level texts in the Levelup stage. Both texts move down and
	/// are clamped onto these values.
	/// </summary>
	private const float PLAYER_LEVEL_BEFORE_VALUE_POS_Y	= -50f;
	private const float PLAYER_LEVEL_AFTER_VALUE_POS_Y	= -4f;
	/// <summary>
	/// Target Y of m_RisingContents in the Rising stage. It is also the distance used to work out
	/// that stage's speed.
	/// </summary>
	private const float RELEASE_HUNTER_PLAYER_LEVEL_IMAGE_POS_Y = 216f;
	/// <summary>
	/// Distance the level texts travel. With m_Second = 0.5, m_LevelValueInterval = 40 / 0.5 = 80
	/// units per second.
	/// </summary>
	private const float LEVEL_VALUE_MOVE = 40f;
	private const float GOLD_CONTENTS_MOVE = 70f;
	/// <summary>
	/// X position given to a level text whose number has a single digit.
	/// </summary>
	private const float SINGEL_LEVEL_POS_X = 149.6f;
	/// <summary>
	/// Fixed gold amount written into m_GoldValue by Init.
	/// </summary>
	private const int GET_GOLD_VALUE = 5000;
	private float m_GoldContensInterval = 450;

	[SerializeField] private RectTransform m_LevelupImage;
	[SerializeField] private RectTransform m_PlayerLevel;
	[SerializeField] private RectTransform m_RisingContents;

	[SerializeField] private IconComponent m_UnitIconBase;

	[SerializeField] private Text m_PlayerLevelBeforeValue;
	[SerializeField] private Text m_PlayerLevelAfterValue;

	[SerializeField] private RectTransform m_PlayerLevelBeforeValueRect;
	[SerializeField] private RectTransform m_PlayerLevelAfterValueRect;

	[SerializeField] private Text m_UnderText;

	[SerializeField] private GameObject m_TapScreen;
	[SerializeField] private GameObject m_TapScreenButton;


	/// <summary>
	/// Duration that every slide speed is divided by in Init, so it must not be zero.
	/// </summary>
	[SerializeField] float m_Second;

	[SerializeField] float m_SlideDelay;
	[SerializeField] float m_IconEndAnimationTime;
	[SerializeField] float m_IconScaleMaxTime;
	[SerializeField] float m_LevelEndDelay;
	[SerializeField] float m_TextDelay;
	[SerializeField] float m_IconAnimationStartDelay;
	[SerializeField] float m_GoldAnimationStartDelay;
	[SerializeField] float m_LevelDelay;

	[SerializeField] float m_TapScreenDelay;

	[SerializeField] AnimationCurve m_IconAnimationCurve;
	[SerializeField] AnimationCurve m_TextAnimationCurve;

	[SerializeField] private Text m_GoldValue;
	[SerializeField] private Text m_GoldText;

	[SerializeField] private RectTransform m_GoldContents;

	[SerializeField] private Animator GoldAnimator;

	[SerializeField] private GameObject m_HunterRoot;
	private System.Action	m_EndCallback;

	private float m_ProgressTime;

	private float m_PlayerLevelInterval;
	private float m_LevelupImageInterval;
	private float m_LevelValueInterval;
	private float m_RisingContentsInterval;
	/// <summary>
	/// One clock per icon, parallel to m_UnitIconList. The starting values are negative, so later
	/// icons begin animating later.
	/// </summary>
	private List<float> m_IconProgressTimeList = new List<float>();

	private bool	m_PlayFlag;

	private eEffectStatus m_EffectStatus;

	private IconResource					m_IconResource;
	private List<UserUnitData>				m_UnitList;
	private List<MasterUnitData>			m_MstUnitData = new List<MasterUnitData>();	
	private List<IconComponent>				m_UnitIconList = new List<IconComponent>();

	/// <summary>
	/// Horizontal spacing between icon centres, used to centre the icon row.
	/// </summary>
	private float m_HunterPosXBase = 228f;

	/// <summary>
	/// SE handle from SoundManager.PlaySE. A value of 0 means no SE has been started, so TapScreen
	/// skips stopping it.
	/// </summary>
	private uint m_PlayerLevelUpSeId = 0;

	/// <summary>
	/// States change only through explicit assignments in Update. Because the first member is 1, an
	/// unset field (0) falls into the default branch.
	/// </summary>
	private enum eEffectStatus
	{
		PlaySe = 1,
		Slide,
		Levelup,
		Rising,
		Icon,
		UnderText,
		Gold,
		TapScreen,
	}
	void Update () 
	{
		// Stays false until OnPostShow, and the TapScreen stage clears it again, so the state
		// machine stops once the tap screen is shown.
		if(m_PlayFlag )
		{
			switch( m_EffectStatus )
			{
			case eEffectStatus.PlaySe:
				//SE再生
				m_PlayerLevelUpSeId = SoundManager.PlaySE( SoundConst.PlayerLvUp );
				// The SE starts exactly once, since the state moves on in the same frame.
				m_EffectStatus = eEffectStatus.Slide;
				break;
			case eEffectStatus.Slide:
				// The image starts at X ≤ 0, so its speed is negative and subtracting it moves it
				// right toward 0. For example, start at X = -300 with m_Second = 0.5: the speed is
				// -600, and a 0.1 s frame moves it to -240. The step is clamped to 0 once it would
				// pass 0.
				if(this.m_LevelupImage.GetPosX() <= 0 )
				{
					var  endPos = this.m_LevelupImage.GetPosX() - m_LevelupImageInterval * Time.deltaTime;
					if (endPos >= 0)
					{
						this.m_LevelupImage.SetPosX(0);
					}
					else
					{
						this.m_LevelupImage.SetPosX(endPos);
					}
				}
				// The player level panel starts at positive X and moves left to 0, clamped the
				// same way.
				if(this.m_PlayerLevel.GetPosX() >= 0 )
				{
					var  endPos = this.m_PlayerLevel.GetPosX() - m_PlayerLevelInterval * Time.deltaTime;
					if(endPos <= 0)
					{
						this.m_PlayerLevel.SetPosX(0);
					}
					else
					{
						this.m_PlayerLevel.SetPosX(endPos);
					}
				}

				// The wait only starts once both panels sit exactly at 0. The clamps guarantee
				// that they get there.
				if(    Mathf.Approximately(this.m_LevelupImage.GetPosX(), 0) 
				    && Mathf.Approximately(this.m_PlayerLevel.GetPosX(), 0) )
				{
					if(this.m_ProgressTime < this.m_SlideDelay)
					{
						this.m_ProgressTime += Time.deltaTime;
					}
					else 
					{
						this.m_ProgressTime = 0;
						this.m_EffectStatus = eEffectStatus.Levelup;
					}

				}
				break;
			case eEffectStatus.Levelup:
				
				// Both level texts move down at the same speed, and each is clamped onto its
				// target. Flooring these whole-number constants leaves them unchanged.
				if ( this.m_PlayerLevelBeforeValueRect.GetPosY() >= PLAYER_LEVEL_BEFORE_VALUE_POS_Y )
				{
					var  endPos = this.m_PlayerLevelBeforeValueRect.GetPosY() - m_LevelValueInterval * Time.deltaTime;
					if (endPos <= PLAYER_LEVEL_BEFORE_VALUE_POS_Y)
					{
						this.m_PlayerLevelBeforeValueRect.SetPosY( Mathf.Floor( PLAYER_LEVEL_BEFORE_VALUE_POS_Y ) );
					}
					else
					{
						this.m_PlayerLevelBeforeValueRect.SetPosY(endPos);
					}
				}
				if (this.m_PlayerLevelAfterValueRect.GetPosY() >= PLAYER_LEVEL_AFTER_VALUE_POS_Y)
				{
					var  endPos = this.m_PlayerLevelAfterValueRect.GetPosY() - m_LevelValueInterval  * Time.deltaTime;
					if(endPos <= PLAYER_LEVEL_AFTER_VALUE_POS_Y)
					{
						this.m_PlayerLevelAfterValueRect.SetPosY( Mathf.Floor(PLAYER_LEVEL_AFTER_VALUE_POS_Y));
					}
					else
					{
						this.m_PlayerLevelAfterValueRect.SetPosY(endPos);
					}
				}

				if(    Mathf.Approximately(this.m_PlayerLevelBeforeValueRect.GetPosY(), PLAYER_LEVEL_BEFORE_VALUE_POS_Y) 
				    && Mathf.Approximately(this.m_PlayerLevelAfterValueRect.GetPosY()	, PLAYER_LEVEL_AFTER_VALUE_POS_Y))
				{
					// After both texts arrive, the state waits m_LevelEndDelay. A null unit list
					// skips the icon stages and goes straight to Gold.
					if(this.m_ProgressTime >= this.m_LevelEndDelay)
					{
						this.m_ProgressTime = 0;
						if( m_UnitList != null)
						{
							this.m_EffectStatus = eEffectStatus.Rising;
						}
						else
						{
							this.m_EffectStatus = eEffectStatus.Gold;
						}

					}
					else 
					{
						this.m_ProgressTime += Time.deltaTime;
					}
				}

				break;
			case eEffectStatus.Rising:
				// Moves the contents up at m_RisingContentsInterval until they reach the target.
				// Switching to Icon happens on the frame after they arrive.
				if(this.m_RisingContents.GetPosY() < RELEASE_HUNTER_PLAYER_LEVEL_IMAGE_POS_Y )
				{
					var  endPos =this.m_RisingContents.GetPosY() + m_RisingContentsInterval * Time.deltaTime;
					if(endPos >= RELEASE_HUNTER_PLAYER_LEVEL_IMAGE_POS_Y)
					{
						this.m_RisingContents.SetPosY(RELEASE_HUNTER_PLAYER_LEVEL_IMAGE_POS_Y);
					}
					else
					{
						this.m_RisingContents.SetPosY(endPos);
					}
				}
				else
				{
					this.m_EffectStatus = eEffectStatus.Icon;
				}
				
				break;
			case eEffectStatus.Icon:
				// First waits m_IconAnimationStartDelay, then advances every icon clock together.
				// While a clock is between 0 and m_IconEndAnimationTime, the icon is shown and its
				// X and Y are scaled by m_IconAnimationCurve. After that, an active icon is held
				// at the curve's end value.
				if(this.m_ProgressTime > this.m_IconAnimationStartDelay)
				{
					for(int i = 0; i < this.m_UnitIconList.Count; i++)
					{
						this.m_IconProgressTimeList[i] += Time.deltaTime;
						if(   this.m_IconProgressTimeList[i] >= 0
						   && this.m_IconProgressTimeList[i] <= m_IconEndAnimationTime)
						{
							
							if(!this.m_UnitIconList[i].gameObject.activeSelf)
							{
								this.m_UnitIconList[i].gameObject.SetActive(true);
							}
							this.m_UnitIconList[i].gameObject.transform.localScale = new Vector3(this.m_IconAnimationCurve.Evaluate(this.m_IconProgressTimeList[i])
							                                                                     ,this.m_IconAnimationCurve.Evaluate(this.m_IconProgressTimeList[i])
							                                                                     ,1);
						}
						else
						{
							if(this.m_UnitIconList[i].gameObject.activeSelf)
							{
								this.m_UnitIconList[i].gameObject.transform.localScale = new Vector3(this.m_IconAnimationCurve.Evaluate( this.m_IconEndAnimationTime)
								                                                                     ,this.m_IconAnimationCurve.Evaluate( this.m_IconEndAnimationTime) 
								                                                                     ,1);
							}
						}
					}
					// The stage ends when the last icon's clock, the one that starts latest,
					// passes the end time. By then every earlier icon has already finished.
					if(this.m_IconProgressTimeList[this.m_UnitIconList.Count - 1] > m_IconEndAnimationTime )
					{
						this.m_ProgressTime = 0;
						this.m_EffectStatus = eEffectStatus.UnderText;
					}
				}
				else 
				{
					this.m_ProgressTime += Time.deltaTime;
				}
				break;
			case eEffectStatus.UnderText:
				this.m_ProgressTime += Time.deltaTime;
				// Stretches the under text only vertically, following m_TextAnimationCurve sampled
				// at the elapsed time, until m_TextDelay has passed.
				this.m_UnderText.gameObject.transform.localScale = new Vector3(1, this.m_TextAnimationCurve.Evaluate( this.m_ProgressTime ), 1 );
				if(this.m_ProgressTime > this.m_TextDelay)
				{
					this.m_ProgressTime = 0;
					this.m_EffectStatus = eEffectStatus.Gold;
				}
				break;
			case eEffectStatus.Gold:
				if(this.m_ProgressTime > this.m_GoldAnimationStartDelay )
				{
					// Init froze the gold Animator at speed 0. Setting speed 1 here starts its
					// animation.
					GoldAnimator.speed = 1;
					this.m_ProgressTime = 0;
					this.m_EffectStatus = eEffectStatus.TapScreen;
				}
				else 
				{
					this.m_ProgressTime += Time.deltaTime;
				}
				break;
			case eEffectStatus.TapScreen:
				this.m_ProgressTime += Time.deltaTime;
				if(this.m_ProgressTime > this.m_TapScreenDelay)
				{
					// Stops Update. Showing m_TapScreen is what allows TapScreen() to close the
					// popup.
					this.m_PlayFlag = false;
					this.m_TapScreen.SetActive(true);
				}
				break;
			default:
				Debug.LogError("The direction is not an expected value.");
				break;
			}
		}
	}

	/// <summary>
	/// m_CanvasSetting comes from Init, so Init has to run before the popup is shown.
	/// </summary>
	public override void OnPreShow()
	{
		// 親のキャンバスの設定を上書きする
		if( m_CanvasSetting != null )
		{
			AddCanvas( m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder );
			// Cleared after use, so a later show does not add the canvas a second time.
			m_CanvasSetting = null;
		}
	}

	public override void OnPostShow()
	{
		m_PlayFlag = true;
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(uint		_level,
	                 System.Action _endCallback = null
		, CanvasSetting _canvasSetting = null
		)
	{
		m_CanvasSetting = _canvasSetting;

		// Keeps the gold animation paused until the Gold stage sets its speed to 1.
		this.GoldAnimator.speed = 0;

		this.m_GoldValue.text = GET_GOLD_VALUE.ToString();
		this.m_GoldText.text = TextGetter.Get("Get_Gold_Text");
		this.m_UnderText.text = TextGetter.Get("Release_Hunter_Text");

		// A null result means no units were released at this level. No icons are made, and Update
		// skips the Rising, Icon and UnderText stages.
		m_UnitList = PlayerManager.Instance.GetReleaseUnitDatas(_level);

		if( m_UnitList != null )
		{
			m_UnitIconList = new List<IconComponent>( m_UnitList.Count );
			var firstHunterPos = 0f;
			// Centres the row around X = 0, with base = 228. An even count of 2 gives first = 0 ×
			// -228 − 114 = -114, so icons sit at -114 and 114. An odd count of 3 gives first = 1 ×
			// -228 = -228, so icons sit at -228, 0 and 228.
			if( m_UnitList.Count % 2 == 0)
			{
				firstHunterPos =  ((m_UnitList.Count / 2) -1) * -m_HunterPosXBase + -(this.m_HunterPosXBase / 2); 
			}
			else
			{
				firstHunterPos = Mathf.Floor( (m_UnitList.Count/2) ) * -m_HunterPosXBase; 
			}

			for( int i = 0; i < m_UnitList.Count; ++i)
			{
				// Each icon is a copy of the m_UnitIconBase template, parented under m_HunterRoot.
				IconComponent icon = GameObject.Instantiate( this.m_UnitIconBase );
				icon.transform.AttachParent(this.m_HunterRoot);

				icon.gameObject.transform.SetPosX(firstHunterPos +  (i * this.m_HunterPosXBase) );

				this.m_UnitIconList.Add( icon );

				// Master data is looked up by the unit id as a string. It is stored at the same
				// index as its icon so that IconLoad can pair them.
				this.m_MstUnitData.Add( MasterUnit.Get(m_UnitList[i].unitId.ToString()) );
			}
			IconLoad();
		}

		for(int i = 0; i < this.m_UnitIconList.Count; ++i)
		{
			// Icon i starts at -(m_IconScaleMaxTime × i). For example, with m_IconScaleMaxTime =
			// 0.2, three clocks start at 0, -0.2 and -0.4, so the third icon begins 0.4 s after
			// the first.
			this.m_IconProgressTimeList.Add( -(this.m_IconScaleMaxTime * i) );
		}


		// Each speed is the start offset divided by m_Second, so each slide takes m_Second
		// seconds. The sign follows the side the panel starts on.
		this.m_PlayerLevelInterval = this.m_PlayerLevel.GetPosX() / m_Second;
		this.m_LevelupImageInterval = this.m_LevelupImage.GetPosX() / m_Second;
		this.m_LevelValueInterval = LEVEL_VALUE_MOVE / m_Second;
		this.m_RisingContentsInterval = RELEASE_HUNTER_PLAYER_LEVEL_IMAGE_POS_Y / m_Second;
		
		this.m_PlayerLevelAfterValue.text = _level.ToString();
		// The previous level is _level − 1 in uint arithmetic, which needs _level ≥ 1.
		this.m_PlayerLevelBeforeValue.text = (_level - 1).ToString();
		// Single-digit numbers are moved to SINGEL_LEVEL_POS_X. Longer numbers keep their prefab
		// position.
		if(_level < 10)
		{
			this.m_PlayerLevelAfterValueRect.SetPosX(SINGEL_LEVEL_POS_X);
		}
		if(_level - 1 < 10)
		{
			this.m_PlayerLevelBeforeValueRect.SetPosX(SINGEL_LEVEL_POS_X);
		}

		m_EndCallback = _endCallback;

		// Only arms the state machine. Nothing moves until OnPostShow sets m_PlayFlag.
		m_EffectStatus = eEffectStatus.PlaySe;

	}

	public void TapScreen()
	{
		// Taps before the tap screen appears are ignored.
		if(this.m_TapScreen.activeSelf)
		{
			this.m_TapScreenButton.SetActive(false);
			this.Parent.Hide();
			// Stops the level-up SE in case it is still playing when the popup closes.
			if(m_PlayerLevelUpSeId!=0){
				SoundManager.StopSEDirect(m_PlayerLevelUpSeId);
			}
			if( m_EndCallback != null )
			{
				m_EndCallback();
			}
		}
		else
		{
		}
	}

	/// <summary>
	/// アイコン読み込み
	/// </summary>
	private void IconLoad()
	{
		// The IconResource is created once and shared. Its completion callback calls Refresh,
		// which calls IconLoad again.
		if( m_IconResource == null )
		{
			m_IconResource = new IconResource( 1, this, () =>
			                                  {
				Refresh();

			}, this.gameObject);
		}

		for(int i = 0; i < this.m_UnitList.Count; i++ )
		{
			// Each icon gets its icon and atlas names, plus a loader that routes the atlas request
			// through the shared m_IconResource as a CharaIcon asset.
			m_UnitIconList[i].InitUnitIcon_Type_None( this.m_MstUnitData[i].iconName
			                                         ,this.m_MstUnitData[i].atlasName
			                                         , (string atlasName) => m_IconResource.LoadAtlas( atlasName, eAssetType.CharaIcon)
			                                         , null);
		}
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	public void Refresh()
	{
		// Runs a full IconLoad pass once per master entry, so n released units give n passes over
		// all n icons.
		for(int i = 0; i < this.m_MstUnitData.Count; ++i)
		{
			IconLoad();
		}
	}


}
