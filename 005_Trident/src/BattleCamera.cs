/*
 * Follows the team chosen by SetChaseTeam, driven once per frame through UpdateData. Each update
 * picks a focus: the team itself, or goal-relative points once SetPassGoalLine, SetGoalEvent and
 * StartGoalReaction have fired. Chase then eases the camera x toward that focus with inertia over
 * BattleManager.moveCount steps, or Stop coasts when the team is missing. Zoom then blends pitch
 * and field of view, and UpdateWorldPoint records the visible top edge. Positions are held in a
 * space shifted by BattleManager.OffsetX and converted back when written to the transform; Clear
 * has to run before a chase begins.
 */
using System;
using UnityEngine;

public class BattleCamera : SingletonMonoBehaviour<BattleCamera>
{
    private Transform m_CachedTransform;

    [HideInInspector]
    [SerializeField]
    private Camera m_Camera;

    /// <summary>
    /// Distance from focus to camera along the view direction: 100, or 130 on iPad.
    /// </summary>
    private float m_Distance = 100f;

    /// <summary>
    /// Pitch in degrees, kept between 12 and 24 by Zoom; a larger value raises the camera and looks
    /// down more steeply.
    /// </summary>
    private float m_DegreeX;

    private float m_FieldOfView;

    private Vector3 m_WorldPointLeftTop;

    private Vector3 m_WorldPointRightTop;

    private Vector3 m_FocusPositionWithOffsetX;

    private float m_FocusOffsetX;

    /// <summary>
    /// Camera position in the OffsetX-shifted space; the transform receives this with OffsetX
    /// subtracted from x.
    /// </summary>
    private Vector3 m_PositionWithOffsetX;

    private Vector3 m_PrevPositionWithOffsetX;

    /// <summary>
    /// X velocity per move step, carried across frames and decayed by 0.94 in Chase or by
    /// m_StopDecreeRate in Stop.
    /// </summary>
    private float m_MoveX;

    private float m_StopDecreeRate;

    private bool m_IsFirstChase;

    private ulong m_ChaseTeamId;

    private const float DEGREE_FAR = 24f;

    private const float DEGREE_NEAR = 12f;

    private const float FIELD_OF_VIEW_FAR = 7f;

    private const float FIELD_OF_VIEW_NEAR = 10f;

    private const float ZOOM_THRESHOLD_DISTANCE = 9f;

    private const float ZOOM_SPEED_NEAR = 0.33f;

    private const float ZOOM_SPEED_FAR = 2f;

    private const float ZOOM_SPEED_FAR_GOAL = 0.084f;

    /// <summary>
    /// Starts at 2; SetGoalEvent replaces it and Zoom then shrinks it by 0.92 on each update after
    /// the goal event.
    /// </summary>
    private float m_ZoomSpeedFar;

    private const float DISTANCE = 100f;

    private const float DISTANCE_IPAD = 130f;

    private const float FOCUS_OFFSETY = 2f;

    private const float FOCUS_OFFSETX_ON = 7.5f;

    private const float FOCUS_OFFSETX_OFF = 0f;

    private const float CHASE_RATE_FOWARD = 0.001f;

    private float m_ChaseRateFoward;

    private const float CHASE_RATE_BACK = 0.01f;

    private const float MOVEX_DECREE_RATE = 0.94f;

    private const float STOP_DECREE_RATE_RETIRE = 0.96f;

    private const float FOCUS_POSY_ZOOMOUT = 15f;

    private const float FOCUS_POSY_LIMIT = 30f;

    private bool m_ReceivedGoalEvent;

    private bool m_PassGoalLine;

    private bool m_StartReaction;

    public Camera Camera => m_Camera;

    public float Width => m_WorldPointRightTop.x - m_WorldPointLeftTop.x;

    public float LeftX => m_WorldPointLeftTop.x;

    public float CenterX => m_PositionWithOffsetX.x - SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;

    public float RightX => m_WorldPointRightTop.x;

    public float DegreeX => m_DegreeX;

    public ulong ChaseTeamId => m_ChaseTeamId;

    protected override void OnAwake()
    {
        m_Distance = ((!SysInfo.isIpad) ? DISTANCE : DISTANCE_IPAD);
        m_CachedTransform = base.transform;
        m_FieldOfView = m_Camera.fieldOfView;
        m_PositionWithOffsetX = Vector3.zero;
        m_MoveX = 0f;
        m_DegreeX = DEGREE_NEAR;
        m_ZoomSpeedFar = ZOOM_SPEED_FAR;
    }

    public void SetChaseTeam(ulong chaseTeamId)
    {
        m_ChaseTeamId = chaseTeamId;
    }

    public void SetGoalEvent()
    {
        m_ReceivedGoalEvent = true;
        // Linear in the current pitch: 24 degrees gives about 0.0829, while 12 degrees gives about
        // -0.0035, which Zoom's 0.007 minimum rate then overrides.
        m_ZoomSpeedFar = 0.0072f * m_DegreeX - 0.0899f;
    }

    public void StartGoalReaction()
    {
        m_StartReaction = true;
    }

    /// <summary>
    /// Until this runs, the focus lead, forward chase rate and stop decay are all zero and the
    /// first-chase placement never happens.
    /// </summary>
    public void Clear()
    {
        m_IsFirstChase = true;
        m_FocusOffsetX = FOCUS_OFFSETX_ON;
        m_StopDecreeRate = STOP_DECREE_RATE_RETIRE;
        m_ChaseRateFoward = CHASE_RATE_FOWARD;
    }

    public void UpdateData()
    {
        BattleTeam teamById = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(m_ChaseTeamId);
        if (teamById == null)
        {
            Stop();
        }
        else
        {
            Vector3 targetFocus = Vector3.zero;
            // After the goal line with the goal event received, focus x pins to goalPosition +
            // 4.5, and to goalPosition + 17.2 once the reaction starts. OffsetX is subtracted here
            // because Chase adds it back. The new forward rates persist until Clear.
            if (m_PassGoalLine && m_ReceivedGoalEvent && !m_StartReaction)
            {
                targetFocus = teamById.Position;
                targetFocus.x = SingletonMonoBehaviour<BattleManager>.Instance.goalPosition + 4.5f;
                targetFocus.x -= SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
                m_ChaseRateFoward = 0.0008f;
            }
            else if (m_PassGoalLine && m_StartReaction)
            {
                targetFocus = teamById.Position;
                targetFocus.x = SingletonMonoBehaviour<BattleManager>.Instance.goalPosition + 17.2f;
                targetFocus.x -= SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
                m_ChaseRateFoward = 0.0013f;
            }
            else
            {
                targetFocus = teamById.Position;
            }

            Chase(targetFocus);
        }

        Zoom();
        // World points refresh after Zoom, so Width, LeftX and RightX reflect this frame's field
        // of view.
        UpdateWorldPoint();
    }

    private void UpdateWorldPoint()
    {
        // Camera z is negative, behind the z = 0 plane, so its negation is a positive viewport
        // depth; the two points are the top corners at that depth.
        float z = 0f - m_PositionWithOffsetX.z;
        m_WorldPointLeftTop = m_Camera.ViewportToWorldPoint(new Vector3(0f, 1f, z));
        m_WorldPointRightTop = m_Camera.ViewportToWorldPoint(new Vector3(1f, 1f, z));
    }

    private void Stop()
    {
        int moveCount = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
        if (moveCount <= 0)
        {
            return;
        }
        // Scales the per-step velocity to this frame's step count: m_MoveX 0.05 with moveCount 2
        // moves x by 0.1 and leaves m_MoveX at 0.1 * 0.96 / 2 = 0.048.
        m_MoveX *= moveCount;
        m_PositionWithOffsetX.x += m_MoveX;
        m_MoveX *= m_StopDecreeRate;
        m_MoveX /= moveCount;
        // Y and z are rebuilt from the last focus and the current pitch, so zoom still moves the
        // camera while x only coasts.
        Vector3 cameraOffset = new Vector3(0f, (0f - m_Distance) * Mathf.Sin(0f - m_DegreeX * ((float)Math.PI / 180f)), (0f - m_Distance) * Mathf.Cos(0f - m_DegreeX * ((float)Math.PI / 180f)));
        m_PositionWithOffsetX.y = m_FocusPositionWithOffsetX.y + cameraOffset.y;
        m_PositionWithOffsetX.z = m_FocusPositionWithOffsetX.z + cameraOffset.z;
        Vector3 pos = m_PositionWithOffsetX;
        pos.x -= SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
        m_CachedTransform.SetPos(pos);
        m_CachedTransform.SetRot(m_DegreeX, 0f, 0f);
    }

    private void Chase(Vector3 targetFocus)
    {
        // Focus x leads the team by m_FocusOffsetX: 7.5 after Clear, 0 after SetPassGoalLine.
        targetFocus.z = 0f;
        targetFocus.x += m_FocusOffsetX;
        // On the first chase with a close nearest team, the camera snaps straight to the 24 degree
        // pitch and the 7 field of view instead of easing there.
        if (m_IsFirstChase)
        {
            float nearestDistance = SingletonMonoBehaviour<BattleManager>.Instance.GetNearestDistance();
            if (nearestDistance < ZOOM_THRESHOLD_DISTANCE)
            {
                m_DegreeX = DEGREE_FAR;
                m_FieldOfView = FIELD_OF_VIEW_FAR;
                m_Camera.fieldOfView = m_FieldOfView;
            }
        }

        // Offset from focus to camera: at distance 100 and 12 degrees it is y ≈ +20.8, z ≈ -97.8;
        // at 24 degrees it is y ≈ +40.7, z ≈ -91.4.
        Vector3 cameraOffset = new Vector3(0f, (0f - m_Distance) * Mathf.Sin(0f - m_DegreeX * ((float)Math.PI / 180f)), (0f - m_Distance) * Mathf.Cos(0f - m_DegreeX * ((float)Math.PI / 180f)));
        float offsetX = SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
        Vector3 pos = Vector3.zero;
        // The first placement puts the camera x on the team x with the lead removed, so it then
        // eases forward toward the lead.
        if (m_IsFirstChase)
        {
            m_IsFirstChase = false;
            m_PositionWithOffsetX = targetFocus;
            m_PositionWithOffsetX.x -= m_FocusOffsetX;
            m_PositionWithOffsetX.x += offsetX;
            m_PositionWithOffsetX.y += FOCUS_OFFSETY;
            if (m_PositionWithOffsetX.y >= FOCUS_POSY_LIMIT)
            {
                m_PositionWithOffsetX.y = FOCUS_POSY_LIMIT;
            }

            pos = m_PositionWithOffsetX;
            pos += cameraOffset;
            pos.x -= offsetX;
            m_CachedTransform.SetPos(pos);
            m_CachedTransform.SetRot(m_DegreeX, 0f, 0f);
        }

        m_FocusPositionWithOffsetX = targetFocus;
        m_FocusPositionWithOffsetX.y += FOCUS_OFFSETY;
        m_FocusPositionWithOffsetX.x += offsetX;
        if (m_FocusPositionWithOffsetX.y >= FOCUS_POSY_LIMIT)
        {
            m_FocusPositionWithOffsetX.y = FOCUS_POSY_LIMIT;
        }

        // With no steps this frame the transform keeps its old position, apart from any
        // first-chase placement just made.
        int moveCount = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
        if (moveCount <= 0)
        {
            return;
        }
        m_PrevPositionWithOffsetX = m_PositionWithOffsetX;
        for (int i = 0; i < moveCount; i++)
        {
            m_PrevPositionWithOffsetX = m_PositionWithOffsetX;
            Vector3 prevPositionWithOffsetX = m_PrevPositionWithOffsetX;
            prevPositionWithOffsetX.x += m_MoveX;
            // Y and z snap to the target on every step; only x is eased.
            Vector3 targetPos = m_FocusPositionWithOffsetX + cameraOffset;
            m_PositionWithOffsetX = targetPos;
            float stepX = targetPos.x - prevPositionWithOffsetX.x;
            // Steps in the current direction of travel, or from rest, use the slow forward rate,
            // and reversals use CHASE_RATE_BACK. For example, at rest with the target 10 ahead and
            // the forward rate at 0.001, x moves 0.01 and m_MoveX becomes 0.0094.
            if (m_MoveX >= 0f && stepX >= 0f || m_MoveX <= 0f && stepX <= 0f)
            {
                stepX *= m_ChaseRateFoward;
            }
            else
            {
                stepX *= CHASE_RATE_BACK;
            }

            m_PositionWithOffsetX.x = prevPositionWithOffsetX.x + stepX;
            m_MoveX = (m_PositionWithOffsetX.x - m_PrevPositionWithOffsetX.x) * MOVEX_DECREE_RATE;
        }

        pos = m_PositionWithOffsetX;
        pos.x -= offsetX;
        m_CachedTransform.SetPos(pos);
        m_CachedTransform.SetRot(m_DegreeX, 0f, 0f);
    }

    private void Zoom()
    {
        float diffDegree = 0f;
        float diffSize = 0f;
        float zoomSpeed = 0f;
        float zoomRate = 1f;
        // After the goal event, pitch always eases toward 12 and field of view toward 10, at a
        // rate scaled by play speed and floored at 0.007 per update.
        if (m_ReceivedGoalEvent)
        {
            diffDegree = -12f;
            diffSize = 3f;
            m_ZoomSpeedFar *= 0.92f;
            zoomSpeed = m_ZoomSpeedFar;
            zoomRate *= SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
            zoomRate *= zoomSpeed;
            if (zoomRate <= 0.007f)
            {
                zoomRate = 0.007f;
            }
        }
        else if (m_FocusPositionWithOffsetX.y >= FOCUS_POSY_ZOOMOUT)
        {
            // A focus at height 15 or more forces the far settings whatever the team distance.
            SetZoomFar(ref diffDegree, ref diffSize, ref zoomSpeed);
            zoomRate = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
            zoomRate *= 0.03f;
            zoomRate /= 9f;
            zoomRate *= zoomSpeed;
        }
        else
        {
            float nearestDistance = SingletonMonoBehaviour<BattleManager>.Instance.GetNearestDistance();
            if (nearestDistance < ZOOM_THRESHOLD_DISTANCE)
            {
                SetZoomNear(ref diffDegree, ref diffSize, ref zoomSpeed);
            }
            else
            {
                SetZoomFar(ref diffDegree, ref diffSize, ref zoomSpeed);
            }

            // Rate per update is moveCount * 0.03 / 9 * speed; one step at speed 2 gives about
            // 0.0067, changing pitch by -0.08 degrees and field of view by +0.02.
            zoomRate = SingletonMonoBehaviour<BattleManager>.Instance.moveCount;
            zoomRate *= 0.03f;
            zoomRate /= 9f;
            zoomRate *= zoomSpeed;
        }

        // The clamps keep pitch within 12..24 and field of view within 7..10, so each diff only
        // pushes toward one end of its range.
        m_DegreeX += diffDegree * zoomRate;
        m_DegreeX = Mathf.Clamp(m_DegreeX, DEGREE_NEAR, DEGREE_FAR);
        m_FieldOfView += diffSize * zoomRate;
        m_FieldOfView = Mathf.Clamp(m_FieldOfView, FIELD_OF_VIEW_FAR, FIELD_OF_VIEW_NEAR);
        m_Camera.fieldOfView = m_FieldOfView;
    }

    /// <summary>
    /// Pushes toward the 12 degree pitch and the 10 field of view.
    /// </summary>
    private void SetZoomFar(ref float diffDegree, ref float diffSize, ref float zoomSpeed)
    {
        diffDegree = -12f;
        diffSize = 3f;
        zoomSpeed = m_ZoomSpeedFar;
    }

    /// <summary>
    /// Pushes toward the 24 degree pitch and the 7 field of view at the fixed 0.33 speed.
    /// </summary>
    private void SetZoomNear(ref float diffDegree, ref float diffSize, ref float zoomSpeed)
    {
        diffDegree = 12f;
        diffSize = -3f;
        zoomSpeed = ZOOM_SPEED_NEAR;
    }

    /// <summary>
    /// Dropping the lead makes the camera settle on the focus itself rather than ahead of it.
    /// </summary>
    public void SetPassGoalLine()
    {
        m_PassGoalLine = true;
        m_FocusOffsetX = 0f;
    }
}
