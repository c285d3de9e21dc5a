/*
 * Makes objects seen by a second camera follow this object's on-screen movement. Awake records
 * where this object sits in the displaying camera's viewport. Each LateUpdate takes the viewport
 * offset since then, adds it to each chased object's own starting viewport position in the chasing
 * camera, and converts the result back to world space. The two lists stay index-aligned because
 * adding and removing always touch both at the same index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 空間の異なるカメラを適当に動かす
/// </summary>
public class OtherCameraObjectMover : MonoBehaviour
{
    [SerializeField]
    Camera m_ChasingCamera;//追い掛けるカメラ
    [SerializeField]
    Camera m_DisplayingCamera;//写すカメラ
    Vector3 m_StartViewPort;
    Transform m_CachedTransform;

    List<Transform> m_ChasingObjectList = new List<Transform>();
    List<Vector3> m_ChasingObjectStartViewpointList = new List<Vector3>();

    void Awake()
    {
        m_CachedTransform = transform;
        // The reference is taken once, so every later offset is measured from where this object
        // was at Awake.
        m_StartViewPort = m_DisplayingCamera.WorldToViewportPoint(m_CachedTransform.position);
    }

    void LateUpdate()
    {
        Vector3 currentViewport = m_DisplayingCamera.WorldToViewportPoint(m_CachedTransform.position);
        Vector3 diffViewport = currentViewport - m_StartViewPort;

        // Nothing moves while the offset is effectively zero; comparing the squared length avoids
        // a square root.
        if(Mathf.Approximately(diffViewport.sqrMagnitude,0f)) { return; }

        for(int i = 0,count = m_ChasingObjectList.Count;i < count;++i)
        {
            var chasingObject = m_ChasingObjectList[i];
            var chasingObjectStartViewport = m_ChasingObjectStartViewpointList[i];

            // If this object moved from viewport (0.5, 0.5, 10) to (0.6, 0.5, 10), a chased object
            // that started at (0.2, 0.3, 5) is placed at (0.3, 0.3, 5); z is distance from the
            // camera, so depth changes carry over too.
            chasingObjectStartViewport += diffViewport;
            Vector3 currentWorldPos = m_ChasingCamera.ViewportToWorldPoint(chasingObjectStartViewport);

            chasingObject.position = currentWorldPos;
        }
    }

    /// <summary>
    /// 追い掛ける対象を追加
    /// </summary>
    /// <param name="addedObject">Added object.</param>
    public void AddChasingObject(Transform addedObject)
    {
        m_ChasingObjectList.Add(addedObject);
        // The start position is captured in the chasing camera when the object is added, while the
        // offset applied to it is counted from this object's position at Awake.
        Vector3 startViewPort = m_ChasingCamera.WorldToViewportPoint(addedObject.position);
        m_ChasingObjectStartViewpointList.Add(startViewPort);
    }

    /// <summary>
    /// 追い掛ける対象から外す
    /// </summary>
    /// <param name="removedObject">Removed object.</param>
    public void RemoveChasingObject(Transform removedObject)
    {
        RemoveChasingObject(t => t == removedObject);
    }

    /// <summary>
    /// 条件に合う、最初に見つかった追い掛ける対象から外す
    /// </summary>
    /// <param name="condition">Condition.</param>
    public void RemoveChasingObject(Predicate<Transform> condition)
    {
        // FindIndex returns -1 when nothing matches, leaving both lists unchanged; only the first
        // match is removed even if the object was added twice.
        int foundIndex = m_ChasingObjectList.FindIndex(condition);
        if(foundIndex >= 0)
        {
            m_ChasingObjectList.RemoveAt(foundIndex);
            m_ChasingObjectStartViewpointList.RemoveAt(foundIndex);
        }
    }
}
