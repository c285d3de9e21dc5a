/*
 * Lets the renderers under a GameObject be drawn behind a particular mask by setting every
 * material's render queue to 3015, and later restores the earlier values. Awake collects each
 * material from all child renderers together with its render queue at that moment, and Apply and
 * Revert walk that list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 特定のマスク背後に表示させることのできるゲームオブジェクト
/// </summary>
public class Masked3DObject : MonoBehaviour
{
    const int CONST_RENDERQUEUE = 3015;

    struct stMaterialData
    {
        public Material material;
        /// <summary>
        /// Captured once in Awake; Revert writes this value back, replacing any queue set after
        /// that point.
        /// </summary>
        public int origineRenderQueue;
        
        public stMaterialData(Material mat)
        {
            material = mat;
            origineRenderQueue = mat.renderQueue;
        }
    }

    private List<stMaterialData> m_MaterialDataList = new List<stMaterialData>();

    #region Unity Callbacks

    private void Awake()
    {
        FindMaterials();
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    #endregion

    public void Apply()
    {
        ApplyRenderQueue();
    }

    public void Revert()
    {
        RevertRenderQueue();
    }

    private void FindMaterials()
    {
        m_MaterialDataList.Clear();
        var renderers = GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            // Renderer.materials hands back this renderer's own material instances, so the queue
            // changes stay on this object's renderers.
            m_MaterialDataList.AddRange(renderer.materials.Select(m => new stMaterialData(m)));
        }
    }

    private void ApplyRenderQueue()
    {
        foreach (var m_MaterialData in m_MaterialDataList)
        {
            m_MaterialData.material.renderQueue = CONST_RENDERQUEUE;
        }
    }

    private void RevertRenderQueue()
    {
        foreach (var m_MaterialData in m_MaterialDataList)
        {
            m_MaterialData.material.renderQueue = m_MaterialData.origineRenderQueue;
        }
    }
}
