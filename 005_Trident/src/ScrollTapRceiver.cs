/*
 * Forwards a pointer click to the assigned Button. The class is not an IPointerClickHandler, so
 * the event system won't call it on its own and the call must be wired from elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//スクロールしているものの上で使われるとタップ判定が無くなるので、このスクリプトを追加してスクロール先で判定
public class ScrollTapRceiver : MonoBehaviour
{
    [SerializeField]
    private Button m_Button;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_Button != null)
        {
            m_Button.OnPointerClick(eventData);
        }else
        {
        }
    }
}
