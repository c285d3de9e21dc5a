/*
 * Wraps one SpriteRenderer and remembers its sorting order at construction, so later order changes
 * are offsets from that base rather than cumulative.
 */
using UnityEngine;
using System;

[Serializable]
public class RendererInfo
{
    [SerializeField]
    private SpriteRenderer mRenderer;
    [SerializeField]
    private int mOrderInLayer;

    public RendererInfo( SpriteRenderer renderer )
    {
        mRenderer = renderer;
        // Captured only once: SetOrderInLayer always adds to this base, so base 3 with 10 gives
        // 13, and a second call with 10 still gives 13.
        mOrderInLayer = mRenderer.sortingOrder;

        //初回から表示するのはおかしいので初期値では非表示にしておく
        SetEnable(false);
    }

    /// <summary>
    /// ソートレイヤー順位
    /// </summary>
    public int OrderInLayer { get { return mRenderer.sortingOrder; } }

    /// <summary>
    /// ソートレイヤーの順位を設定
    /// </summary>
    /// <param name="orderInLayer"></param>
    public void SetOrderInLayer(int orderInLayer)
    {
        mRenderer.sortingOrder = mOrderInLayer + orderInLayer;
    }

    /// <summary>
    /// ソートレイヤーのIDを設定
    /// </summary>
    /// <param name="sortingLayerId"></param>
    public void SetSortingLayerId(int sortingLayerId)
    {
        mRenderer.sortingLayerID = sortingLayerId;
    }

    /// <summary>
    /// ソートレイヤー名を設定
    /// </summary>
    /// <param name="sortingLayerName"></param>
    public void SetSortingLayerName(string sortingLayerName)
    {
        mRenderer.sortingLayerName = sortingLayerName;
    }

    /// <summary>
    /// レンダラーの非表示設定
    /// </summary>
    /// <param name="enabled"></param>
    public void SetEnable(bool enabled)
    {
        mRenderer.enabled = enabled;
    }
}
