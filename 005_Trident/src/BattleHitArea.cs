/*
 * Draws a team-colored hit-area marker on the ground and keeps it in step with the battle state.
 * SetInitData stores the shape, team and IDs and fills the square texture table, so it must run
 * before the object initializes or updates. The OnResourceLoad override loads nothing and only
 * sets up the HitAreaAnimation color, speed and starting size. Each frame in Idle, UpdateObject
 * moves the marker to the position given by SetDatas. It then picks an animation direction from
 * the offset to the team position and pushes any size or aspect change to the animation. The
 * update listener runs last.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;
using Vector3 = ASClientOperations.Room.Game.Base.Vector3;


public class BattleHitArea : BattleObject
{
	[Serializable]
	public class HitAreaTexture
	{
		[SerializeField]
		private Texture m_MaskTexture;
		[SerializeField]
		private Texture m_MainTexture;
		[SerializeField]
		private Texture m_InnerTexture;

		public void SetTexture(HitAreaAnimation hitArea)
		{
			hitArea.SetTexture(m_MainTexture, m_MaskTexture, m_InnerTexture);
		}
	}

	private Byte m_GroupNumber;

	private HitShape mShape;

	private global::System.Boolean mIsMyTeam;

	private Vector3 mPosition;

	private Vector3 mScale;

	private Single mOrthographicSize;

	private Single mAspectRatio;

	private BattleTeam mTeam;

	private global::System.UInt64 m_UserId;

	private HitAreaAnimation.eDirection m_PrevDirection;

	[SerializeField]
	private Projector m_Projector;

	[SerializeField]
	private HitAreaAnimation m_HitAreaAnimation;

	[SerializeField]
	private HitAreaTexture m_CircleAnimationTexture;

	[SerializeField]
	private HitAreaTexture m_SquareScaleAnimationTexture;

	[SerializeField]
	private HitAreaTexture m_SquareBackFrontAnimationTexture;

	[SerializeField]
	private HitAreaTexture m_SquareLeftRightAnimationTexture;

	/// <summary>
	/// Maps each direction to the texture set a square marker uses, so two directions can share one
	/// set; SetInitData fills it and ChangeDirection reads it.
	/// </summary>
	private Dictionary<Int32, HitAreaTexture> m_SquareHitAreaDict = new Dictionary<Int32, HitAreaTexture>();
	[SerializeField]
	private Texture[] m_MaskTextureList = new Texture[0];
	[SerializeField]
	private Texture[] m_MainTextureList = new Texture[0];
	[SerializeField]
	private Texture[] m_InnerTextureList = new Texture[0];

	private static readonly Color OTHER_TEAM_COLOR = new Color32(0xFF, 0x00, 0x00, 0xFF);

	private static readonly Color MY_TEAM_COLOR = new Color32(0x00, 0x60, 0xFF, 0xFF);

	private static readonly Color COMMAND_DESCRIPTION_COLOR = new Color32(0x32, 0xFF, 0x32, 0xFF);

	/// <summary>
	/// Dead zone for square markers: x is compared against the offset on the X axis and y against
	/// the Z axis, measured from the team position.
	/// </summary>
	private static readonly Vector2 MOVE_ANIMATION_THRETHOLD = new Vector2(0.8f, 0.3f);

	private static readonly Single COMMAND_DESCRIPTION_SPEED_RATE = 0.25f;

	private static Single TEXTURE_BLANK_PX = 1;
	private static Single TEXTURE_SIDE_LENGTH = 128;

	public enum eType
	{
		Command,
		CommandObject,
		CommandDescription
	}

	public UInt32 Index
	{
		get;
		private set;
	}

	public Byte groupNumber
	{
		get { return m_GroupNumber; }
	}

	public eType Type
	{
		get;
		private set;
	}

	public UInt64 teamId
	{
		get { return (mTeam == null) ? 0ul : mTeam.TeamId; }
	}

	public UInt64 userId
	{
		get { return m_UserId; }
	}


	public void SetInitData(eType type, UInt32 index, Byte groupNumber, HitShape shape, BattleTeam activateTeam, UInt64 userId)
	{
		Type = type;
		Index = index;
		m_GroupNumber = groupNumber;
		mShape = shape;
		// activateTeam must be non-null, and it stays referenced because UpdateObject reads its
		// Position every frame.
		mIsMyTeam = activateTeam.IsMyTeam;
		mTeam = activateTeam;
		m_UserId = userId;
		m_SquareHitAreaDict[(Int32)HitAreaAnimation.eDirection.BackToFront] = m_SquareBackFrontAnimationTexture;
		m_SquareHitAreaDict[(Int32)HitAreaAnimation.eDirection.FrontToBack] = m_SquareBackFrontAnimationTexture;
		m_SquareHitAreaDict[(Int32)HitAreaAnimation.eDirection.LeftToRight] = m_SquareLeftRightAnimationTexture;
		m_SquareHitAreaDict[(Int32)HitAreaAnimation.eDirection.RightToLeft] = m_SquareLeftRightAnimationTexture;
		m_SquareHitAreaDict[(Int32)HitAreaAnimation.eDirection.CenterToCorner] = m_SquareScaleAnimationTexture;
		m_SquareHitAreaDict[(Int32)HitAreaAnimation.eDirection.Expand] = m_SquareScaleAnimationTexture;
	}

	/// <summary>
	/// HitAreaAnimation 側の仕様で特殊なモーションを実行中はアニメーションを変更しない
	/// </summary>
	public void FixAnimation(HitAreaAnimation.eDirection direction)
	{
		// Applies the direction once and then blocks later ChangeDirection calls, including those
		// from UpdateObject, until EnableOverwriteDirection is set true again.
		if (!m_HitAreaAnimation.EnableOverwriteDirection)
			return;

		ChangeDirection(direction);
		m_HitAreaAnimation.EnableOverwriteDirection = false;
	}

	/// <summary>
	/// Does not call the base loader, so no model is instantiated and InitObjectCoroutine skips the
	/// model steps. On a first init mOrthographicSize is still 0 here, because UpdateObject only
	/// acts in Idle, which is set after this returns.
	/// </summary>
	protected override System.Collections.IEnumerator OnResourceLoad()
	{
		m_HitAreaAnimation.gameObject.SetActive(true);
		Boolean isDescription = false;
		Single animationSpeedRate = 1f;

		Color color;
		// Description markers take priority over team color and play at a quarter of normal speed.
		if (Type == eType.CommandDescription)
		{
			color = COMMAND_DESCRIPTION_COLOR;
			isDescription = true;
			animationSpeedRate = COMMAND_DESCRIPTION_SPEED_RATE;
		}
		else if (mIsMyTeam)
		{
			color = MY_TEAM_COLOR;
		}
		else
		{
			color = OTHER_TEAM_COLOR;
		}

		this.m_HitAreaAnimation.Initialize(mOrthographicSize, isDescription);
		this.m_HitAreaAnimation.SpeedRate = animationSpeedRate;
		m_HitAreaAnimation.SetColor(color);
		yield break;
	}

	public void SetDatas(Vector3 position, Vector3 scale, Vector3 rotate)
	{
		mPosition = position;
		mScale = scale;
	}

	/// <summary>
	/// Replaces the base update, so renderer culling and animation-controller updates do not run
	/// for this object.
	/// </summary>
	public override void UpdateObject()
	{
		if (m_State == eState.Idle)
		{
			this.mCachedTransform.SetPos((float)mPosition.X, (float)mPosition.Y, (float)mPosition.Z);

			// The Z scale drives the size. A circle uses it whole, and a square uses half of it
			// with aspect X/Z; for example, scale (4, 1, 2) gives size 1 and aspect 2.
			float size = (float)mScale.Z;
			float aspectRatio = 1;

			HitAreaAnimation.eDirection direction;
			if (mShape == HitShape.Circle)
			{
				direction = HitAreaAnimation.eDirection.CenterToCorner;
			}
			else
			{
				size *= 0.5f;
				aspectRatio = (Single)mScale.X / (Single)mScale.Z;

				// Example: an offset of (1.0, 0, 0) gives LeftToRight, while (0.5, 0, -0.5) falls
				// inside the X dead zone and then passes the Z test, giving BackToFront.
				UnityEngine.Vector3 localPosition = mCachedTransform.localPosition - this.mTeam.Position;
				if (localPosition.x < -MOVE_ANIMATION_THRETHOLD.x)
				{
					direction = HitAreaAnimation.eDirection.RightToLeft;
				}
				else if (localPosition.x > MOVE_ANIMATION_THRETHOLD.x)
				{
					direction = HitAreaAnimation.eDirection.LeftToRight;
				}
				else if (localPosition.z < -MOVE_ANIMATION_THRETHOLD.y)
				{
					direction = HitAreaAnimation.eDirection.BackToFront;
				}
				else if (localPosition.z > MOVE_ANIMATION_THRETHOLD.y)
				{
					direction = HitAreaAnimation.eDirection.FrontToBack;
				}
				else
				{
					direction = HitAreaAnimation.eDirection.CenterToCorner;
				}
			}

			// unite サイズより各エフェクトが少し大きい為、セルが隣接しているように見えてしまう。
			// unite の1ピクセル分は空白、それ以外の白部分について考慮すれば空白もカバー可能。
			// なので、テクスチャをこの事情を考慮した上で作っている。
			size += ((TEXTURE_BLANK_PX * 2) / TEXTURE_SIDE_LENGTH) * size;

			// アニメーションの方向はサイズの変更と衝突しないように先に済ませる
			ChangeDirection(direction);

			// Only changes are forwarded, so the animation is retargeted just when the scale
			// actually changes.
			if (size != mOrthographicSize)
			{
				this.m_HitAreaAnimation.ChangeTargetSize(size);
				mOrthographicSize = size;
			}

			if (aspectRatio != mAspectRatio)
			{
				this.m_HitAreaAnimation.ChangeAspectRatio(aspectRatio);
				mAspectRatio = aspectRatio;
			}

			if (m_OnUpdateListener != null)
			{
				m_OnUpdateListener(this);
			}
		}
	}

	/// <summary>
	/// m_PrevDirection is updated only after both guards pass, so a direction refused while
	/// overwriting is locked is tried again on a later call.
	/// </summary>
	private void ChangeDirection(HitAreaAnimation.eDirection direction)
	{
		// 変更されていない場合は処理しない
		if (m_PrevDirection == direction)
			return;

		// HitAreaAnimation 側の仕様で特殊なモーションを実行中はアニメーションを変更しない
		if (!m_HitAreaAnimation.EnableOverwriteDirection)
			return;

		m_PrevDirection = direction;

		if (mShape == HitShape.Circle)
		{
			this.m_CircleAnimationTexture.SetTexture(this.m_HitAreaAnimation);
		}
		else
		{
			this.m_SquareHitAreaDict[(Int32)direction].SetTexture(this.m_HitAreaAnimation);
		}
		this.m_HitAreaAnimation.ChangeDirection(direction);
	}

	private CommandReservation m_CommandReservation;

	public CommandID commandId
	{
		// Returns CommandID.Null until a reservation is set.
		get { return (m_CommandReservation == null) ? CommandID.Null : m_CommandReservation.CommandId; }
	}

	public void SetCommandReservation(CommandReservation cmdRes)
	{
		this.m_CommandReservation = cmdRes;
	}

	private Action<BattleHitArea> m_OnUpdateListener;

	public void SetOnUpdateListener(Action<BattleHitArea> onUpdateListener)
	{
		m_OnUpdateListener = onUpdateListener;
	}
}
