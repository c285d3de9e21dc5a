/*
 * Turns a short drag back into a tap: if a drag ends within 20 units of its start, the object hit
 * when the press began receives OnPointerClick through its ScrollTapRceiver component. The start
 * point is recorded in OnBeginDrag and compared in OnEndDrag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TorokkoScrollRect : ScrollRect
{
    /// <summary>ここまでスワイプしていればスワイプと認識させたい距離</summary>
    protected const float DISTANCE = 20;

    /// <summary>スワイプのスタート位置</summary>
    private Vector2 m_StartPos;

    // --- メンバメソッド ---------------

    //----------------------------------------------
    /// <summary>
    /// ドラッグの始点設定
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Screen-space position where the drag started.
        m_StartPos = eventData.position;
        base.OnBeginDrag(eventData);
    }

    //----------------------------------------------
    /// <summary>
    /// ドラッグの終了処理
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        // 移動距離が「DISTANCE」以下ならタップとして扱う
        var movelength = Vector2.Distance(m_StartPos, eventData.position);
        // For example, a start at (100, 200) and an end at (112, 216) are 20 apart and still count
        // as a tap.
        if (movelength <= DISTANCE)
        {
            // The component is looked up only on the object hit at press time, not on its parents.
            var comp = eventData.pointerPressRaycast.gameObject.GetComponent<ScrollTapRceiver>();
            if (comp != null)
            {
                comp.OnPointerClick(eventData);
            }
        }
    }
}
