/*
 * Helpers for detail popups. One turns a scroll view on or off and resets it; the other fills a
 * reusable pool of button components from a data array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseDetailView : BasePopupView
{
    protected void SetScrollRectEnable(bool enable,
        VerticalLayoutGroup m_ContentsRoot,
        ScrollRect m_ScrollRect)
    {
        m_ScrollRect.enabled = enable;
        if (!enable)
        {
            return;
        }
        // Toggling the layout group off and on makes it recompute its children's layout before the
        // scroll is reset to the top.
        m_ContentsRoot.enabled = false;
        m_ContentsRoot.enabled = true;
        m_ScrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Reuses existing items by index and instantiates only when buttonDatas outgrows the list;
    /// surplus items are hidden, not destroyed. With 3 pooled items and 5 datas, two are created;
    /// with 5 items and 2 datas, the last three are hidden.
    /// </summary>
    protected void SetButtonList<T1, T2>(List<T1> buttonList, T1 prefab, T2[] buttonDatas, RectTransform parent, Action<T1, T2> onSet) where T1 : MonoBehaviour
    {
        int i;
        for (i = 0; i < buttonDatas.Length; i++)
        {
            T1 localTmp = default(T1);
            if (i < buttonList.Count)
            {
                localTmp = buttonList[i];
            }
            else
            {
                localTmp = UnityEngine.Object.Instantiate(prefab);
                buttonList.Add(localTmp);
            }
            localTmp.gameObject.SetActive(true);
            localTmp.transform.SetParent(parent);
            localTmp.transform.SetScale(1f);
            onSet(localTmp, buttonDatas[i]);
        }
        for (; i < buttonList.Count; i++)
        {
            buttonList[i].gameObject.SetActive(false);
        }
    }
}
