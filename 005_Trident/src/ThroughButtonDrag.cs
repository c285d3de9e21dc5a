/*
 * Relays drag events received by this object to registered listeners, so dragging over a Button
 * still reaches them. Each listener goes into all three lists at once and is notified in
 * registration order. The Button on the same object is disabled from drag start to drag end, so
 * releasing after a drag does not count as a click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// 画像など、干渉ができないUIを持っている項目のドラッグ操作させるためのスクリプト
/// </summary>
public class ThroughButtonDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IEventSystemHandler
{
    /// <summary>
    /// ドラック操作が可能なButton
    /// </summary>
    private Button m_ThisButton;

    /// <summary>
    /// 通知先(ドラック開始)
    /// </summary>
    private List<IBeginDragHandler> m_BeginDragHandlerList = new List<IBeginDragHandler>();

    /// <summary>
    /// 通知先(ドラック終了)
    /// </summary>
    private List<IEndDragHandler> m_EndDragHandlerList = new List<IEndDragHandler>();

    /// <summary>
    /// 通知先(ドラック中)
    /// </summary>
    private List<IDragHandler> m_DragHandlerList = new List<IDragHandler>();


    private void Start()
    {
        // Cached once. A Button must exist on this object, because both drag start and drag end
        // toggle it.
        m_ThisButton = GetComponent<Button>();
    }

    /// <summary>
    /// このボタンを介してイベント通知を行う対象を予め登録する。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="listener"></param>
    public void AddListener<T>(T listener) where T : IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        // The same object goes into every list, so adding it twice makes it receive each event
        // twice.
        this.m_BeginDragHandlerList.Add(listener);
        this.m_DragHandlerList.Add(listener);
        this.m_EndDragHandlerList.Add(listener);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Count is read once, so listeners added during this loop are not called in this pass.
        for (int i = 0, max = this.m_BeginDragHandlerList.Count; i < max; i++)
        {
            this.m_BeginDragHandlerList[i].OnBeginDrag(eventData);
        }

        m_ThisButton.enabled = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        for (int i = 0, max = this.m_DragHandlerList.Count; i < max; i++)
        {
            this.m_DragHandlerList[i].OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        for (int i = 0, max = this.m_EndDragHandlerList.Count; i < max; i++)
        {
            this.m_EndDragHandlerList[i].OnEndDrag(eventData);
        }

        m_ThisButton.enabled = true;
    }
}
