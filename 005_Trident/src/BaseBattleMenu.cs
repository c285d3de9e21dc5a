/*
 * Drives the battle screen's per-team UI. Each added team gets a BattleTeamInfo under the tracking
 * layer, and eight BattlePositionBalloon slots, four on the left root and four on the right, mark
 * opponent teams that are far from the camera centre. CreateObjects must run before UpdateObjects,
 * because the balloon lookups index the slot list directly. Each UpdateObjects call refreshes
 * every team info. It then decides for each opponent whether it needs a balloon and on which side,
 * from its horizontal distance to the camera centre, and finally updates all balloons. Effects,
 * speed changes and goal results are forwarded to the matching team infos.
 */
using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

public abstract class BaseBattleMenu : TorokkoBaseMenu
{
    /// <summary>
    /// Slot counts per side. FindPositionBalloonByPosition treats list indices 0-3 as left and 4-7
    /// as right, which holds because CreateObjects adds the left balloons first.
    /// </summary>
    readonly int POSITION_LEFT_MAX_COUNT = 4;
    readonly int POSITION_RIGHT_MAX_COUNT = 4;

    const float CONST_DAMAGE_POSY_INIT = 80.0f;

    /// <summary>
    /// Indexed by eLayer values, so it needs an entry at each index used; AddTeam uses index 0
    /// (Tracking).
    /// </summary>
    [SerializeField] protected List<Transform> m_RootLayerList = null;

    [SerializeField] BattlePositionBalloon m_PrefabPositionBalloon = null;
    [SerializeField] Transform m_RootPositionLeft = null;
    [SerializeField] Transform m_RootPositionRight = null;

    /// <summary>
    /// Hide and show distances, set on each UpdateObjects call from the camera width. The 3-unit
    /// gap between them keeps a balloon from flickering when a team hovers near the threshold.
    /// </summary>
    float mThresholdDistanceNear = 0.0f;
    float mThresholdDistanceFar = 0.0f;

    /// <summary>
    /// One entry per AddTeam call, in insertion order; lookups by team id return the first match.
    /// </summary>
    List<BattleTeamInfo> mTeamUiInfoList = new List<BattleTeamInfo>();

    [SerializeField] UnityEngine.GameObject m_StampButton = null;

    [SerializeField] BattleTeamInfo m_PrefabTeamInfo = null;

    [SerializeField] BattleSlowEffect m_BattleSlowEffect = null;

    /// <summary>
    /// A slot is free when its TeamId is 0.
    /// </summary>
    List<BattlePositionBalloon> m_PositionBalloonList = new List<BattlePositionBalloon>();

    protected BaseBattleMenu()
      : base()
    {
    }

    public override bool IsAutoFadeOut { get { return false; } }
    public override void OnAwake()
    {
    }

    public override void OnUpdate()
    {
    }

    /// <summary>
    /// Builds a fresh info from the prefab, binds it to the team and parents it under the tracking
    /// layer without keeping world position. Adding the same team twice gives two entries.
    /// </summary>
    public void AddTeam(BattleTeam team)
    {
        BattleTeamInfo info = Instantiate(m_PrefabTeamInfo);
        info.gameObject.SetActive(true);
        info.SetData(team);
        info.transform.SetParent(m_RootLayerList[(int)eLayer.Tracking], false);
        mTeamUiInfoList.Add(info);
    }


    /// <summary>
    /// Walks backwards and stops at the first match from the end, so only one entry is removed.
    /// DestroyImmediate removes the object at once rather than at the end of the frame. An unknown
    /// id does nothing.
    /// </summary>
    public void RemoveTeam(ulong teamId)
    {
        for (int i = mTeamUiInfoList.Count - 1; i >= 0; --i)
        {
            BattleTeamInfo info = mTeamUiInfoList[i];
            if (info.teamId == teamId)
            {
                mTeamUiInfoList.RemoveAt(i);
                info.Clear();
                DestroyImmediate(info.gameObject);
                info = null;
                break;
            }
        }
    }

    /// <summary>
    /// Commands only reach teams that currently hold a position balloon; for other teams the
    /// builder is dropped.
    /// </summary>
    public void UseCommand(BaseCommandBalloon.Builder builder)
    {
        BattlePositionBalloon posBalloon = FindPositionBalloonByTeamId(builder.teamId);
        if (posBalloon == null)
        {
            return;
        }

        posBalloon.UseCommand(builder);
    }


    BattlePositionBalloon FindPositionBalloonByTeamId(ulong teamId)
    {
        for (int i = 0; i < m_PositionBalloonList.Count; ++i)
        {
            BattlePositionBalloon posBalloon = m_PositionBalloonList[i];
            if (posBalloon.TeamId == teamId)
            {
                return posBalloon;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first free slot on the requested side, or null when all four are taken, in which
    /// case that team gets no balloon this pass.
    /// </summary>
    BattlePositionBalloon FindPositionBalloonByPosition(bool isLeft)
    {
        int startIndex = isLeft ? 0 : POSITION_LEFT_MAX_COUNT;
        int endIndex = isLeft ? POSITION_LEFT_MAX_COUNT : POSITION_LEFT_MAX_COUNT + POSITION_RIGHT_MAX_COUNT;
        for (int i = startIndex; i < endIndex; ++i)
        {
            BattlePositionBalloon posBalloon = m_PositionBalloonList[i];
            if (posBalloon.TeamId == 0)
            {
                return posBalloon;
            }
        }
        return null;
    }

    public virtual void CreateObjects()
    {
        for (int i = 0; i < POSITION_LEFT_MAX_COUNT; ++i)
        {
            BattlePositionBalloon posBalloon = Instantiate(m_PrefabPositionBalloon);
            posBalloon.gameObject.SetActive( true );
            posBalloon.transform.SetParent( m_RootPositionLeft, false );
            // Slot heights are index 1 at 120, 3 at 40, 0 at -40 and 2 at -120, so the first slot
            // filled sits just below centre and the second at the top.
            float posY = 0.0f;
            switch ( i )
            {
            case 1: posY = 120.0f; break;
            case 3: posY = 40.0f; break;
            case 0: posY = -40.0f; break;
            case 2: posY = -120.0f; break;
            default: break;
            }
            posBalloon.transform.SetPosY( posY );
            // The second argument marks this balloon as a left-side slot.
            posBalloon.InitObject( i, true );

            m_PositionBalloonList.Add( posBalloon );
        }

        for (int i = 0; i < POSITION_RIGHT_MAX_COUNT; ++i)
        {
            BattlePositionBalloon posBalloon = Instantiate(m_PrefabPositionBalloon);
            posBalloon.gameObject.SetActive( true );
            posBalloon.transform.SetParent( m_RootPositionRight, false );
            float posY = 0.0f;
            switch ( i )
            {
            case 1: posY = 120.0f; break;
            case 3: posY = 40.0f; break;
            case 0: posY = -40.0f; break;
            case 2: posY = -120.0f; break;
            default: break;
            }
            posBalloon.transform.SetPosY( posY );
            posBalloon.InitObject( i, false );

            m_PositionBalloonList.Add( posBalloon );
        }

        // 4人揃ってるかつサブプレイヤー以外のプレイヤー
        if (SingletonMonoBehaviour<BattleManager>.Instance.myTeam.PlayerList.Count == 4 && SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer.PlayerType != PlayerType.WatchGame)
        {
            m_StampButton.SetActive(true);
        }
        else
        {
            m_StampButton.SetActive(false);
        }
    }

    public virtual void InitObjects()
    {
        for (int i = 0; i < mTeamUiInfoList.Count; ++i)
        {
            var info = mTeamUiInfoList[i];
            info.InitObject();
        }
    }

    public virtual void UpdateObjects()
    {
        // Example: a camera width of 20 gives near 10 and far 13.
        mThresholdDistanceNear = SingletonMonoBehaviour<BattleCamera>.Instance.Width / 2;
        mThresholdDistanceFar = mThresholdDistanceNear + 3.0f;

        for (int i = mTeamUiInfoList.Count - 1; i >= 0; --i)
        {
            var info = mTeamUiInfoList[i];
            info.UpdateObject();

            // UI系
            if (!info.team.IsMyTeam)
            {
                // Stays -9999 unless the team's state is at or past GOAL in enum order. With a
                // camera narrower than about 19992, that counts as beyond the far threshold and on
                // the left.
                float posDiff = -9999.0f;
                if (info.team.TeamState >= TeamState.GOAL)
                {
                    posDiff = info.team.Position.x - SingletonMonoBehaviour<BattleCamera>.Instance.CenterX;
                }

                bool isShow = false;
                // UIポジションが必要か
                BattlePositionBalloon posBalloon = FindPositionBalloonByTeamId(info.team.TeamId);
                if (posBalloon == null)
                {
                    isShow = false;
                }
                else
                {
                    isShow = true;
                }

                // Finishing or any later state takes priority over the distance checks and hides
                // the balloon.
                if (info.team.TeamState >= TeamState.Finishing)
                {
                    isShow = false;
                }
                else if (Mathf.Abs(posDiff) >= mThresholdDistanceFar)
                {
                    isShow = true;
                }
                else if (Mathf.Abs(posDiff) <= mThresholdDistanceNear)
                {
                    isShow = false;
                }


                if (isShow)
                {
                    // A negative difference means the team is left of the camera centre, so it
                    // belongs in a left slot.
                    if (posDiff < 0.0f)
                    {
                        if (posBalloon != null && posBalloon.IsLeft == false)
                        {
                            // Clearing a wrong-side balloon leaves posBalloon non-null, so no new
                            // slot is taken in this pass; a slot on the other side is only sought
                            // on a later call.
                            posBalloon.ClearObject();
                        }
                        if (posBalloon == null)
                        {
                            posBalloon = FindPositionBalloonByPosition(true);
                            if (posBalloon != null)
                            {
                                posBalloon.Show(info.team);
                            }
                        }
                    }
                    else
                    {
                        if (posBalloon != null && posBalloon.IsLeft == true)
                        {
                            posBalloon.ClearObject();
                        }
                        if (posBalloon == null)
                        {
                            posBalloon = FindPositionBalloonByPosition(false);
                            if (posBalloon != null)
                            {
                                posBalloon.Show(info.team);
                            }
                        }
                    }
                }
                else
                {
                    if (posBalloon != null)
                    {
                        posBalloon.ClearObject();
                    }
                }
            }
        }

        // Runs for every slot, free or taken, after the assignments above.
        for (int i = 0; i < m_PositionBalloonList.Count; ++i)
        {
            m_PositionBalloonList[i].UpdateObject();
        }
    }

    /// <summary>
    /// Team infos are cleared and dropped from the list but not destroyed here. Balloons are
    /// destroyed with Destroy, which takes effect at the end of the frame. A later CreateObjects
    /// call rebuilds the eight slots.
    /// </summary>
    public virtual void ClearObjects()
    {
        for (int i = mTeamUiInfoList.Count - 1; i >= 0; --i)
        {
            var info = mTeamUiInfoList[i];
            info.Clear();
        }
        mTeamUiInfoList.Clear();

        for (int i = m_PositionBalloonList.Count - 1; i >= 0; --i)
        {
            BattlePositionBalloon posBalloon = m_PositionBalloonList[i];
            Destroy( posBalloon.gameObject );
        }
        m_PositionBalloonList.Clear();
    }

    public override void OnClickBack()
    {
    }

    /// <summary>
    /// Every info receives all four ids and decides its own display from them.
    /// </summary>
    public void SetGoalResult(ulong firstTeamId, ulong treasureTeamId, ulong mdtTeamId, ulong lstTeamId)
    {
        for(int i = 0; i < mTeamUiInfoList.Count; ++i)
        {
            var info = mTeamUiInfoList[i];
            info.SetGoalResult(firstTeamId, treasureTeamId, mdtTeamId, lstTeamId);
        }
    }

    protected BattleTeamInfo GetTeamUiInfo(ulong teamId)
    {
        for (int i = 0; i < mTeamUiInfoList.Count; ++i)
        {
            BattleTeamInfo info = mTeamUiInfoList[i];
            if (info.teamId == teamId)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first enemy in the order the teams were added, or null.
    /// </summary>
    protected BattleTeamInfo GetTeamUiInfoByFirstEnemy()
    {
        for (int i = 0; i < mTeamUiInfoList.Count; ++i)
        {
            BattleTeamInfo info = mTeamUiInfoList[i];
            if (info.isEnemy)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// The slow effect is toggled by isSlow on its own and does not depend on speedRate.
    /// </summary>
    public virtual void SetSpeedRate(float speedRate, bool isSlow)
    {
        for (int i = 0; i < mTeamUiInfoList.Count; ++i)
        {
            BattleTeamInfo info = mTeamUiInfoList[i];
            info.SetSpeedRate(speedRate);
        }

        m_BattleSlowEffect.SetSlowAnim(isSlow);
    }
    /// <summary>
    /// Does nothing when no info exists for the id.
    /// </summary>
    public void PlayGetTreasureEffect(ulong teamId)
    {
        var info = GetTeamUiInfo(teamId);
        if (info != null)
        {
            info.GetTreasure();
        }
    }
    public void PlayTeamReachGoalEffect(ulong teamId)
    {
        var info = GetTeamUiInfo(teamId);
        if (info != null)
        {
            info.ReachGoal();
        }
    }

    /// <summary>
    /// Debug jumps to 4, so Countdown, GameResult and Replay are 5, 6 and 7. m_RootLayerList must
    /// be long enough for whichever values subclasses index.
    /// </summary>
    protected enum eLayer
    {
        Tracking = 0,
        Main,
        Debug = 4,
        Countdown,
        GameResult,
        Replay,
    }
}
