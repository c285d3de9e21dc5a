/*
 * Drives a battle team's vehicle model: it loads the model for the avatar number, walks the
 * model's children to find wheels, status-effect objects and seat anchors, and plays actions
 * described by vehicle animation JSON data. Each UpdateObject turns the wheels by the distance the
 * team travelled, sets the run animation speed from the team's speed, and, for the player's team,
 * adjusts the running sound's volume and pitch. SetTeam has to come before GetResourceId, because
 * that method reads m_Team. Riders are placed on seat anchors by SetPosition, and frost or poison
 * objects are toggled by name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleVehicle : BattleObject
{
	private BattleTeam					m_Team;

	/// <summary>
	/// Taken from BattleManager in OnModelCreated; the animation methods read it afterward.
	/// </summary>
	private VehicleAnimationJsonData				mAnimJsonData;
	/// <summary>
	/// Maps each eTeamAnimation index to its name, which is the key into the JSON action data.
	/// </summary>
	private Dictionary<int, string>					mTeamAnimationNameDict = new Dictionary<int, string>();
	/// <summary>
	/// Slots in the argument array attached to each clip; NotifyPlayAnimation reads the same two
	/// slots back.
	/// </summary>
	private const int								ANIM_ARGUMENT_INDEX_ANIM		=	0;
	private const int								ANIM_ARGUMENT_INDEX_ACTION		=	1;

	/// <summary>
	/// Sound id of the running loop; 0 means it has not been started.
	/// </summary>
	private uint										mRunningSeId;		//	走っているときのSE

	/// <summary>
	/// Set from the team's player count in SetTeam and used by SetPosition to choose the seat
	/// layout.
	/// </summary>
	private int										mRidingCount;		//	騎乗人数
	
	private bool									mRestarting = false;	// 再スタート中
	
	private List<GameObject>						mWheels = new List<GameObject>();

	private float									mWheelRadius;

	/// <summary>
	/// Last position UpdateWheel used, already shifted by BattleManager's OffsetX.
	/// </summary>
	private Vector2									mPrevPosition;

	/// <summary>
	/// Seat anchors under the body, keyed by child names beginning with "p".
	/// </summary>
	private Dictionary<string, Transform>			mPositionDict = new Dictionary<string, Transform>();

	/// <summary>
	/// Status-effect objects under the body, keyed by names beginning with "tr_" and hidden until
	/// switched on.
	/// </summary>
	private Dictionary<string, GameObject> m_StatusObjectDict = new Dictionary<string, GameObject>();

	/// <summary>
	/// Corner points in eCornerIndex order: positive x is the front and negative z the right side.
	/// </summary>
	private static readonly Vector3[] CORNERS = new Vector3[]
	{
		new Vector3(	1.276f,	1.56f,	-1.2f	),
		new Vector3(	1.276f,	1.56f,	1.2f	),
		new Vector3(	-1.276f,	1.56f,	-1.2f	),
		new Vector3(	-1.276f,	1.56f,	1.2f	),
	};
	
	public enum eCornerIndex
	{
		FrontRight		=	0,
		FrontLeft		=	1,
		BackRight		=	2,
		BackLeft		=	3,
	}
	
	public static BattleVehicle CreateObject()
	{
		// The prefab is loaded from Resources on each call and a fresh copy is returned.
		BattleVehicle prefab	=	Resources.Load<BattleVehicle>( "Battle/Team/BattleVehicle" );
		
		return	Instantiate< BattleVehicle >( prefab );
	}

	protected	override	void	OnAwake()
	{
		// The keys run from 0 to Num - 1, so PlayVehicleAnimation throws for any action index
		// outside that range.
		for(int i = 0,max = (int)eTeamAnimation.Num;i < max;++i)
		{
			mTeamAnimationNameDict.Add(i, ((eTeamAnimation)i).ToString());
		}
	}

	public	void	SetTeam(BattleTeam team)
	{
		m_Team = team;

		// The rider count is read once here; later changes to the team's players are not picked
		// up.
		mRidingCount = m_Team.GetData().PlayerArray.Count;

		
	}

	private	ushort		m_AvatarNo;

	public void SetAvatarNo(ushort avatarNo)
	{
		m_AvatarNo = avatarNo;
	}

	protected override uint GetResourceId()
	{
		ushort	resourceNo = m_AvatarNo;
		
		// Another user's team loads the next resource number: with avatar 10, the player's team
		// and NPC teams use 10 and other users' teams use 11.
		if(m_Team.TeamType == ASClientOperations.Room.Game.Base.TeamType.USER_TEAM && !m_Team.IsMyTeam)
		{
			++resourceNo;
		}

		return	resourceNo;
	}

	protected	override IEnumerator GetResourceLoadMethod()
	{
		return TorokkoResource.LoadAssets(
			(assetBundleName, obj) =>
			{
				// Any bundle loaded earlier is released before the new name is stored, so this
				// vehicle holds one bundle at a time.
				if(!string.IsNullOrEmpty(mLoadAssetBundleName))
				{
					TorokkoResource.Release(mLoadAssetBundleName);
					mLoadAssetBundleName = null;
				}
				
				// モデルの生成
				mLoadAssetBundleName = assetBundleName;
				OnPostResourceLoad(obj);
			}
			, SingletonMonoBehaviour<BattleManager>.Instance.OnLoadResourceErrorListener
			, eAssetType.VehicleModel, gameObject, GetResourceId()
			);
	}

	protected override IEnumerator OnModelCreated()
	{
		mAnimJsonData = SingletonMonoBehaviour<BattleManager>.Instance.VehicleJsonData;
		
		mWheels.Clear();
		
		Transform	modelTransform = mModel.transform;
		for(int i = 0;i < modelTransform.childCount;++i)
		{
			Transform	child = modelTransform.GetChild(i);
			
			//	Wheelのオブジェクトを回転対象にする
			if(child.gameObject.name.IndexOf("wheel") >= 0)
			{
				// Children whose name contains "wheel" (case-sensitive) are spun;
				// UnityEngine.Random.Range with ints excludes the top value, so the starting angle
				// is 0 to 65 degrees in steps of 5.
				GameObject	go = child.gameObject;

				int	angle = UnityEngine.Random.Range(0,14) * 5;
				
				go.transform.eulerAngles = new Vector3(angle,0.0f,0.0f);
				
				MeshRenderer	mr = go.GetComponent< MeshRenderer >();
				if(mr != null)
				{
					Vector3	size = mr.bounds.size;
					
					// Adds the wheel's bounds height and depth; 861 turns the total into the size
					// used in the rotation formula.
					mWheelRadius += size.y + size.z;
				}

				mWheels.Add(go);
			}
			
			//	配下まで検索かける
			if(child.gameObject.name.IndexOf("body") >= 0)
			{
				// Only the direct children of a "body" child are scanned, not deeper levels.
				Transform	bodySearch = child;
				int	bodyChildMax = bodySearch.childCount;
				for(int j = 0; j < bodyChildMax; ++j)
				{
					Transform	bodyChild	=	bodySearch.GetChild(j);

					string	bodyChildName = bodyChild.name;

					if(bodyChildName.StartsWith("tr_"))
					{
						// Status objects are hidden when found; SetFrost and SetPoison switch them
						// on.
						m_StatusObjectDict[bodyChildName] = bodyChild.gameObject;
						bodyChild.gameObject.SetActive(false);
					}
					else if(bodyChildName.StartsWith("p"))
					{
						// Any other name starting with "p" becomes a seat anchor, such as "p21" or
						// "p43" for SetPosition.
						mPositionDict[bodyChildName] = bodyChild;
					}
				}
			}
		}

		// Two wheels whose bounds are 0.8 in y and z give (1.6 + 1.6) / (2 * 2) = 0.8. With no
		// wheels this is 0 / 0 and gives NaN, though no wheel is turned then.
		mWheelRadius /= (2 * mWheels.Count);

		// The model is turned to its starting angle only after the scan is done.
		modelTransform.SetRotY(GetModelInitRotateY());
		
		yield return null;
	}

	protected	override	AnimationData	GetDefaultAnimationData()
	{
		// The default animation is the "Run" action's default clip, with the speed rate its JSON
		// entry gives.
		VehicleAnimationJsonData.VehicleActionData	data	=	mAnimJsonData.GetActionData( "Run" );

		AnimationData	animData	=	data.defaultClip.ToAnimationData();
		animData.SpeedRate = mAnimJsonData.GetAnimationData( data.defaultClip.name ).speedRate;
		return	animData;
	}


	/// <summary>
	/// オブジェクトの更新
	/// </summary>
	public override void UpdateObject()
	{
		//	基底
		base.UpdateObject();

		//	ホイール回転
		UpdateWheel();
		//	モデルアニメーションスピード
		UpdateBodyAnimSpeed();
		//	走るSE
		UpdateRunningSe();
	}
	
	//-------------------------------------------------------------
	/// <summary>
	/// Rendererの表示状態変化の更新を行う
	/// </summary>
	/// <returns>The renderer enable.</returns>
	protected override bool IsRendererEnable()
	{
		// 画面外ならオフ
		if(IsOutside)
		{
			// A vehicle off-screen is never drawn, whichever team it belongs to.
			return	false;
		}
		// 敵NPCチームの場合、透明ならオフにする
		if(!m_Team.IsMyTeam)
		{
			// Other teams hide while invisible; the player's own team stays drawn.
			return	mIsInvisible == false;
		}
		return	true;
	}
	
	public	void	NotifyVehicleLanded(ulong teamId)
	{
		if(m_Team.IsMyTeam)
		{
			// The landing sound plays only for the player's team.
			TorokkoSound.PlayLandingSe();
		}
	}
	
	/// <summary>
	/// タイヤの回転
	/// </summary>
	private	void	UpdateWheel()
	{
		// BattleManager's moveCount sets how many update passes run in this frame.
		int	count = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
		
		for(int j = 0;j < count;++j)
		{
			// 現在の位置を取得
			Vector2	currentPosition = new Vector2(m_Team.Position.x, m_Team.Position.y);
			currentPosition.x += SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
			
			// 移動距離
			float	moveAmount = (currentPosition - mPrevPosition).magnitude;
				
			// Moving toward smaller x makes the distance negative, so the wheels roll backward.
			if(mPrevPosition.x > currentPosition.x)
			{
				moveAmount *= -1.0f;
			}
			
			// 回転量 = 移動量 / (2 * π * 半径) * 360 (度 => 角度)
			float	rotateAmount	= (float)(moveAmount / (2 * Mathf.PI * mWheelRadius)) * 360.0f;
			
			// Each wheel turns by moveAmount / (2π · mWheelRadius) · 360 degrees: a move of 0.5
			// with mWheelRadius 0.25 gives about 114.6 degrees.
			for(int i = 0;i < mWheels.Count;++i)
			{
				GameObject	go = mWheels[ i ];
				go.transform.Rotate(new Vector3(rotateAmount,0.0f,0.0f));
			}
			
			mPrevPosition = currentPosition;
		}

	}

	/// <summary>
	/// モデルアニメーションスピード
	/// </summary>
	private	void	UpdateBodyAnimSpeed()
	{
		//	ロードし始めはいない場合がある
		if(mAnimationController != null)
		{
			float speedRate = 0.0f;
			// In the air the speed stays 0, which stops the "run" animation.
			if( m_Team.IsGroundHit )
			{
				// A team speed rate of 10 gives an animation speed of 1.
				speedRate = ( m_Team.SpeedRate * 0.1f );
			}
			mAnimationController.SetSpeedRate( "run", speedRate, false );
		}
	}

	/// <summary>
	/// 走ってるSE関連
	/// </summary>
	private	void	UpdateRunningSe()
	{
		//	バトル開始まで
		if(mRunningSeId == 0 && SingletonMonoBehaviour<BattleManager>.Instance.menu.IsCountdown())
		{
			// Nothing starts during the countdown; a sound already running is still updated.
			return;
		}
		
		if(m_Team.IsMyTeam)
		{
			//	走行SE
			if(!m_Team.IsResultAnimated)
			{
				// The running loop starts once, at the first grounded update outside the result
				// animation, and is reused from then on.
				if(mRunningSeId == 0 && m_Team.IsGroundHit)
				{
					if(mRunningSeId == 0)
					{
						mRunningSeId = TorokkoSound.PlayRunningSe();
					}
				}
			}
			
			if(mRunningSeId > 0)
			{
				float	resultVolume = 0.0f;
				
				// Horizontal distance moved since the team's previous position; it sets both mute
				// and pitch below.
				float	movePower = Mathf.Abs( m_Team.Position.x - m_Team.OldPosition.x );
				
				if(mRestarting)
				{
					resultVolume = 0.0f;
				}
				else if(!m_Team.IsGroundHit)
				{
					resultVolume = 0.0f;
				}
				else if(movePower < 0.002f)
				{
					// Near-standstill movement under 0.002 is silent, as are restarting and being
					// airborne.
					resultVolume = 0.0f;
				}
				else
				{
					resultVolume = SoundManager.MasterVolumeSE;
				}
				
				SoundManager.SetVolumeSEDirect(mRunningSeId, resultVolume);
				
				float	maxPitch = 1200.0f;
				float	minPitch = -1200.0f;
				
				float	range = 0.7407f;
				
				// Pitch rises linearly with movement: 0 gives -1200, 0.37035 gives 0 and 0.7407
				// gives 1200; faster movement goes past 1200.
				float	resultPitch = ((maxPitch - minPitch) / range) * movePower + minPitch;
				
				SoundManager.PitchSEDirect(mRunningSeId, resultPitch );
			}
		}

	}

	private	void	NotifyPlayAnimation(AnimationData animData)
	{
		// Clips without the argument array built in PlayVehicleAnimation are ignored here.
		object[]	args = animData.Argument as object[];
		
		if(args == null)
		{
			return	;
		}
		VehicleAnimationJsonData.VehicleActionData	data	=	args[ 1 ] as VehicleAnimationJsonData.VehicleActionData;
		
		if(data == null)
		{
			return	;
		}
		// The first slot holds the action as an eTeamAnimation, boxed when PlayVehicleAnimation
		// stored it.
		eTeamAnimation	actionIndex	=	(eTeamAnimation)args[ 0 ];
		
		Action<AnimationData>	listener = null;
		switch(actionIndex)
		{
			case eTeamAnimation.Damage:
				// Damage tints every material red, and the stop listener set next puts the colours
				// back.
				mMaterialList.ForEach( matItem => matItem.SetColor( Color.red ) );

				listener = (a) =>
				{
					mMaterialList.ForEach( matItem => matItem.ResetColor() );
				};
				break;
		}
		
		if(listener != null)
		{
			animData.OnStop = listener;
		}
	}

	/// <summary>
	/// 自身のアニメーション再生
	/// </summary>
	/// <param name="actionIndex"></param>
	/// <param name="onAnimationEndListener"></param>
	public void	PlayVehicleAnimation(int actionIndex, Action<AnimationData> onAnimationEndListener = null)
	{
		//	ロードし始めはいない場合がある
		if(mAnimationController != null)
		{
			// Looks up the action by the name of its eTeamAnimation value; no action data means
			// nothing plays.
			VehicleAnimationJsonData.VehicleActionData	data	=	mAnimJsonData.GetActionData( mTeamAnimationNameDict[ actionIndex ] );
			
			//	主にデータ取れてない場合
			if(data == null)
			{
				return	;
			}

			// One argument array is shared by all clips of this action.
			object[]	args = new object[ 2 ];
			args[ ANIM_ARGUMENT_INDEX_ANIM ]			=	(eTeamAnimation)actionIndex;
			args[ ANIM_ARGUMENT_INDEX_ACTION ]			=	data;

			List< AnimationData >	animDataList = new List< AnimationData >();

			for(int i = 0;i < data.clipList.Length;++i)
			{
				AnimationJsonData.ActionData.ClipData	clipData = data.clipList[ i ];

				AnimationData	animData = clipData.ToAnimationData();
	
				animData.Argument			=	args;
				animData.OnPlay				=	NotifyPlayAnimation;
				animData.OnStop				=	onAnimationEndListener;
				animData.SpeedRate			=	mAnimJsonData.GetAnimationData( animData.Anim ).speedRate;
				
				animDataList.Add( animData );
			}
			
			// The whole clip list goes to the controller at once; the action's isForce flag is
			// passed along.
			mAnimationController.Play( animDataList, data.isForce );
			
			

			// After playing, the action's default clip with its JSON speed rate becomes the
			// controller's default animation.
			if(data.defaultClip != null && !string.IsNullOrEmpty(data.defaultClip.name))
			{
				AnimationData	animData = data.defaultClip.ToAnimationData();
				
				AnimationJsonData.AnimationData animDataJson = mAnimJsonData.GetAnimationData( data.defaultClip.name );
				animData.SpeedRate = animDataJson.speedRate;
				mAnimationController.DefaultAnimation 	=	animData;
			}
		}
	}


	/// <summary>
	/// 再スタート開始通知
	/// </summary>
	public	void	NotifyVehicleRestarting()
	{
		// The flag mutes the running sound until NotifyVehicleRestart clears it.
		mRestarting	=	true;
		
		//	スタートアニメーション
		PlayVehicleAnimation( (int)eTeamAnimation.Restarting );
	}
	
	/// <summary>
	/// 再スタート通知
	/// </summary>
	public	void	NotifyVehicleRestart()
	{
		mRestarting	=	false;
		
		//	再スタートアニメーション
		PlayVehicleAnimation( (int)eTeamAnimation.Restart );
	}

	protected override Dictionary<string, AnimationController.ePermission> GetPermissionDictionary()
	{
		// Dictionary.Add throws if two animation entries share a name.
		Dictionary<string, AnimationController.ePermission> dict = new Dictionary<string, AnimationController.ePermission>();

		for(int i = 0; i < mAnimJsonData.animationList.Length; ++i)
		{
			AnimationJsonData.AnimationData data = mAnimJsonData.animationList[ i ];

			dict.Add(data.name, (AnimationController.ePermission)data.permission);
		}

		return dict;
	}

	public	void	SetPosition(BattlePlayer player, int position)
	{
		// One or two riders use the two-seat layout and three or more the four-seat one: three
		// riders at position 1 give key "p41".
		int carCount = mRidingCount <= 2 ? 2 : 4;

		string	key = string.Format("p{0}{1}", carCount, position);

		// A missing anchor name makes the dictionary indexer throw.
		player.transform.SetParent( mPositionDict[ key ], false );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// The running loop, if it was ever started, is stopped so it does not outlive the vehicle.
		if(mRunningSeId != 0)
		{
			SoundManager.StopSEDirect(mRunningSeId);
		}
	}

	public Vector3[] GetCorners()
	{
		// Each caller gets the same static array.
		return CORNERS;
	}

	public void SetFrost(bool enable)
	{
		SetStatusObject("tr_0001", enable);
	}

	public void SetPoison(bool enable)
	{
		SetStatusObject("tr_0002", enable);
	}

	private void SetStatusObject(string key, bool enable)
	{
		GameObject obj = null;
		// An unknown key, or an object that has been destroyed, leaves obj null and the call does
		// nothing.
		m_StatusObjectDict.TryGetValue(key, out obj);

		if(obj == null) return;

		obj.SetActive(enable);
	}
}
