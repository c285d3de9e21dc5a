/*
 * Draws one team's UI overlay on top of the battle view: an HP status panel for other teams, a
 * goal-result badge and short get/goal effects. SetData must come first, since nearly every other
 * member reads m_Team. UpdateObject runs each frame: it refreshes the HP gauge when the team's HP
 * changes, projects the team's world position through the battle camera into the root UI
 * rectangle, and moves the overlay and every traced object there. The effects are created on
 * demand and destroy themselves when their animation ends, through the nested Invoker.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// チームごとの状態表示
/// </summary>
public class BattleTeamInfo : MonoBehaviour 
{
	/// <summary>
	/// 位置記録クラス
	/// </summary>
	private class PositionData
	{
		/// <summary>
		/// A traced UI object that rides along with the overlay, kept at a fixed offset from the
		/// team's projected position.
		/// </summary>
		private GameObject m_Object = null;
		private Vector2 m_Offset = Vector2.zero;
		private RectTransform m_Transform = null;

		public PositionData(GameObject obj, Vector2 offset)
		{
			m_Object = obj;
			m_Offset = offset;
			// The RectTransform is fetched once here so UpdateObject does not look it up every
			// frame.
			m_Transform = m_Object.GetRectTransform();
		}

		public GameObject gObject { get { return m_Object; } }

		public void UpdateObject(Vector2 position)
		{
			Vector2 pos = position;
			pos += m_Offset;

			m_Transform.anchoredPosition = pos;
		}

		public void Clear()
		{
			// Destroys the traced object itself; callers take the entry out of the list before
			// calling this.
			Destroy(m_Object);
			m_Object = null;
			m_Transform = null;
		}
	}
	
	private BattleTeam m_Team = null;
	public BattleTeam team { get { return m_Team; } }

	/// <summary>
	/// Returns 0 before SetData has supplied a team.
	/// </summary>
	public ulong teamId { get { if(m_Team == null) return 0; return m_Team.TeamId; } }

	/// <summary>
	/// Any team type other than USER_TEAM counts as an enemy; before SetData this is false.
	/// </summary>
	public bool isEnemy { get { if(m_Team == null) return false; return (m_Team.TeamType != TeamType.USER_TEAM); } }
	

	[SerializeField]
	private BattleTeamStatus m_TeamStatus = null;
	[SerializeField]
	private TeamGoalResult m_GoalResult = null;

	/// <summary>
	/// Starting at NONE makes the first UpdateObject treat whatever state the team is in as a
	/// change.
	/// </summary>
	private TeamState m_PrevTeamState = TeamState.NONE;

	[SerializeField]
	private RectTransform m_CachedTransform = null;

	private List< PositionData > m_PositionDataList = new List< PositionData >();

	/// <summary>
	/// Tracks the status panel's active state so SetTeamStatusEnable only calls SetActive when the
	/// value actually changes.
	/// </summary>
	private bool m_TeamStatusEnable = false;

	private void Awake()
	{
		m_TeamStatus.gameObject.SetActive(false);
		// Read back after the SetActive(false) above, so it starts out false.
		m_TeamStatusEnable = m_TeamStatus.gameObject.activeSelf;
	}


	private void	SetTeamStatusEnable( bool enable )
	{
		// The player's own team never shows the status panel, whatever the caller asks for.
		if( m_Team.IsMyTeam )
		{
			enable = false;
		}

		if( m_TeamStatusEnable != enable )
		{
			m_TeamStatusEnable = enable;

			m_TeamStatus.gameObject.SetActive( m_TeamStatusEnable );
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void SetData(BattleTeam team)
	{
		m_Team = team;
		
		// Parks the overlay far off to the left until the first UpdateObject moves it onto the
		// team.
		m_CachedTransform.anchoredPosition = new Vector2(-3000, 0);

		SetTeamStatusEnable( !team.IsMyTeam );

		if(m_TeamStatusEnable)
		{
			// The HP gauge is set up, and handed to the team, only for teams whose panel is shown.
			m_TeamStatus.transform.SetScale( 0.7f );
			m_TeamStatus.InitHpGauge(team.Hp, team.MaxHp, team.IsMyTeam);
			team.SetTeamStatus( m_TeamStatus );
		}

		m_GoalResult.gameObject.SetActive(true);
		// The result object is activated and then closed at once, so it starts hidden but ready to
		// Show.
		m_GoalResult.Close();
	}
	
	public void AddTraceObject(GameObject obj, Vector2 offset)
	{
		// Every traced object sits 170 units higher than asked: an offset of (20, 0) ends up at
		// (20, 170) from the team's projected point.
		offset.y += 170.0f;
		
		m_PositionDataList.Add( new PositionData(obj, offset) );
	}
	
	public void RemoveTraceObject(GameObject obj)
	{
		if(m_PositionDataList.Count > 0)
		{
			// Searches from the end and removes just the first match found; an object not in the
			// list is left alone.
			for(int i = m_PositionDataList.Count - 1; i >= 0; --i)
			{
				PositionData data = m_PositionDataList[ i ];
				if(data.gObject == obj)
				{
					m_PositionDataList.RemoveAt( i );
					// The entry leaves the list before its object is destroyed.
					data.Clear();
					break;
				}
			}
		}
	}

	public void SetGoalResult(ulong firstTeamId, ulong treasureTeamId, ulong mdtTeamId, ulong lstTeamId)
	{
		// The three id checks are independent, so a team matching several ids gets every matching
		// marker before the result is shown.
		if(m_Team.TeamId == treasureTeamId)
		{
			m_GoalResult.SetTreasure();
		}

		if(m_Team.TeamId == mdtTeamId)
		{
			m_GoalResult.SetMDT();
		}
		
		if(m_Team.TeamId == lstTeamId)
		{
			m_GoalResult.SetLST();
		}

		// Showing the result also hides the HP status panel for good, since
		// SetTeamStatusEnable(false) is called after it.
		m_GoalResult.Show();

		SetTeamStatusEnable( false );

		// Whether the team gets a reward is read from the result object after the markers above
		// are set.
		if(m_GoalResult.OwnReward)
		{
			m_Team.NotifyGetReward();
		}
		else
		{
			m_Team.NotifyNoneReward();
		}
	}

	public void SetSpeedRate(float speedRate)
	{
		// Effects that do not currently exist are skipped; an effect created later starts at its
		// default speed.
		m_GoalResult.SetSpeedRate(speedRate);

		if(m_GetEffect != null)
		{
			m_GetEffect.speed = speedRate;
		}

		if(m_GoalEffect != null)
		{
			m_GoalEffect.speed = speedRate;
		}
	}

	/// <summary>
	/// ステータスのHPゲージの初期化処理
	/// </summary>
	public void InitObject()
	{
		// Reinitializes the gauge from the team's current HP; SetData must have run first.
		m_TeamStatus.InitHpGauge(m_Team.Hp, m_Team.MaxHp, m_Team.IsMyTeam);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void UpdateObject()
	{
		if(m_PrevTeamState != m_Team.TeamState)
		{
			m_PrevTeamState = m_Team.TeamState;
			switch( m_PrevTeamState ) {
			// Reaching GOAL leaves the status overlay as it is, so it stays hidden once
			// SetGoalResult has hidden it.
			case TeamState.GOAL:
				break;
			}
		}
		
		


		// The gauge is rebuilt whenever the displayed HP differs from the team's HP; the trailing
		// true is passed only on this update path.
		if(m_TeamStatus.Hp != m_Team.Hp)
		{
			m_TeamStatus.InitHpGauge(m_Team.Hp, m_Team.MaxHp, m_Team.IsMyTeam, true);
		}

		Vector2 result = Vector2.zero;
		Camera uiCamera = SingletonMonoBehaviour<MenuManager>.Instance.UICamera;
		Camera battleCamera = SingletonMonoBehaviour<BattleCamera>.Instance.Camera;
		RectTransform root = MenuManager.RootUI.GetRectTransform();

		// The team's world position goes through the battle camera into screen space, then through
		// the UI camera into the root UI rectangle, giving the overlay's anchored position.
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(battleCamera, m_Team.transform.GetWorldPos());
		RectTransformUtility.ScreenPointToLocalPointInRectangle(root, pos, uiCamera, out result);
		m_CachedTransform.anchoredPosition = result;

		// Traced objects are placed from the same projected point plus their own offsets, so they
		// follow the team.
		for(int i = 0;i < m_PositionDataList.Count;++i)
		{
			PositionData data = m_PositionDataList[ i ];
			
			data.UpdateObject(result);
		}
	}

	/// <summary>
	/// 消去時の処理
	/// </summary>
	public void Clear()
	{
		if(m_PositionDataList.Count > 0)
		{
			// Removes and destroys the entries from the end of the list so the indices still to be
			// visited stay valid.
			for(int i = m_PositionDataList.Count - 1; i >= 0; --i)
			{
				PositionData data = m_PositionDataList[ i ];
				m_PositionDataList.RemoveAt( i );
				data.Clear();
			}

			m_PositionDataList.Clear();
		}
	}


	[SerializeField]
	private Animator m_PrefabGetEffect = null;
	/// <summary>
	/// At most one get effect exists at a time; null when none is playing.
	/// </summary>
	private Animator m_GetEffect = null;
	[SerializeField]
	private Transform m_RootEffect = null;

	[SerializeField]
	private Animator m_PrefabGoalEffect = null;
	private Animator m_GoalEffect = null;


	/// <summary>
	/// 特典の取得
	/// </summary>
	public void GetTreasure()
	{
		// While an earlier effect is still alive, a repeated call just reactivates it instead of
		// making a second one.
		if(m_GetEffect == null)
		{
			m_GetEffect = Instantiate< Animator >( m_PrefabGetEffect );
			
			// The Invoker sits on the effect's own GameObject and its method name matches the
			// PlayEnd event added below, so the animation's end reaches its listener.
			Invoker invoker = m_GetEffect.gameObject.AddComponent< Invoker >();
			invoker.SetListener(() => {
				m_GetEffect.gameObject.SetActive( false );
				Destroy( m_GetEffect.gameObject );
				// Clearing the field lets the next GetTreasure create a new effect.
				m_GetEffect = null;
			
			});

			AnimationUtility.AddEventOnFinished(m_GetEffect, "PlayEnd");


			// Parenting with worldPositionStays false keeps the prefab's local layout under
			// m_RootEffect.
			m_GetEffect.transform.SetParent(m_RootEffect, false);
		}

		m_GetEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// Local position of the goal effect under m_RootEffect.
	/// </summary>
	private static readonly Vector3 GOAL_EFFECT_POSITION = new Vector3(15, -180, 0);

	/// <summary>
	/// 目的地への到達
	/// </summary>
	public void ReachGoal()
	{
		if(m_GoalEffect == null)
		{
			// Created directly under m_RootEffect, then moved to its fixed local position.
			m_GoalEffect = Instantiate< Animator >( m_PrefabGoalEffect, m_RootEffect, false );
			m_GoalEffect.transform.localPosition = GOAL_EFFECT_POSITION;

			Invoker invoker = m_GoalEffect.gameObject.AddComponent< Invoker >();
			invoker.SetListener(() => {
				m_GoalEffect.gameObject.SetActive( false );
				Destroy( m_GoalEffect.gameObject );
				m_GoalEffect = null;

			});


			AnimationUtility.AddEventOnFinished(m_GoalEffect, "PlayEnd");
		}

		m_GoalEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// アニメーションの終了後に登録されたアクションを実行する
	/// </summary>
	private class Invoker : MonoBehaviour
	{
		/// <summary>
		/// The action to run when the animation's PlayEnd event fires; nothing happens if none was
		/// set.
		/// </summary>
		private System.Action m_Listener = null;

		public void SetListener(System.Action listener)
		{
			m_Listener = listener;
		}

		public void PlayEnd()
		{
			if(m_Listener != null)
			{
				m_Listener();
			}
		}
	}
}
