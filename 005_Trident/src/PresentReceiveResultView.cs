using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼント受取演出の画面
/// </summary>
public class PresentReceiveResultView : BasePopupView
{
    /// <summary>
    /// 表示に使用してるGameObject
    /// </summary>
    [SerializeField]
    private GameObject m_Root;

    /// <summary>
    /// カスケードリスト中で使用するアイテムのプレハブ
    /// </summary>
    [SerializeField]
    private PresentReceiveResultItem m_ItemPrefab;

    /// <summary>
    /// 表示される前に呼ばれます。
    /// </summary>
    public override void OnPreShow()
    {
    }

    /// <summary>
    /// 表示された後に呼ばれます。
    /// </summary>
    public override void OnPostShow()
    {
    }

    /// <summary>
    /// 閉じられる前に呼ばれます。
    /// </summary>
    public override void OnPreClose()
    {
    }

    /// <summary>
    /// 閉じられたの後に呼ばれます。
    /// </summary>
    public override void OnPostClose()
    {
        // The callback from Init runs without a null check after the view closes, so it must not
        // be null.
        m_Callback();
    }

    private System.Action m_Callback;

    /// <summary>
    /// ビュー初期化
    /// </summary>
    /// <param name="_list">アイテムリスト</param>
    public void Init(List<RewardData> _list, System.Action _callback)
    {
        m_Callback = _callback;
      
        Transform parent = m_Root.transform;

        // One prefab instance is created per reward under m_Root and activated, since the prefab
        // may be inactive. Nothing is cleared first, so a second Init appends to the list.
        for(int i = 0; i < _list.Count; i++)
        {
    		var item = Instantiate(m_ItemPrefab, parent);
            item.gameObject.SetActive(true);
            item.Init(_list[i]);
        }
    }
}
