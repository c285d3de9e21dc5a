/*
 * Result popup for received rewards. Init stores a close callback, widens the frame and root when
 * there are six or more rewards, clones the template item under the root once per reward, and sets
 * the bottom message, using a default text when none is given. Closing the popup runs the stored
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class PresentReceiveMultiView : BasePopupView {
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_UnderText;
    [SerializeField]
    private RectTransform m_Frame;
    [SerializeField]
    private RectTransform m_Root;
    [SerializeField]
    private GridLayoutGroup m_GridLayOutGroup;
    [SerializeField]
    private PresentReceiveResultItem m_PresentReceiveResultItem;
    
    private Action m_ClosedCallback;


    /// <summary>
    /// When the reward count reaches this threshold, the frame and root are set to the two widths
    /// below.
    /// </summary>
    private const int m_ChageSizeItemCount = 6;
    private const float m_ChageFrameSize = 910.0f;
    private const float m_ChageRootSize = 860.0f;

    public override void OnPostClose() {

        if (m_ClosedCallback != null) {
            m_ClosedCallback();
        }
    }

    public void Init(List<RewardData> _list,Action _callback, string underText = null) {
        m_ClosedCallback = _callback;

        if (_list.Count >= m_ChageSizeItemCount) {
            m_Frame.SetWidth(m_ChageFrameSize);
            m_Root.SetWidth(m_ChageRootSize);
        }

        for (int i = 0; i < _list.Count; ++i) {
            // The template is cloned under m_Root so the grid lays out each copy.
            PresentReceiveResultItem item = Instantiate(m_PresentReceiveResultItem, m_Root);
            // Each clone is activated explicitly so it shows whatever the template's active state
            // is.
            item.gameObject.SetActive(true);
            item.Init(_list[i]);
        }

        // A null or empty text falls back to the standard received message.
        if (String.IsNullOrEmpty(underText)) {
            underText = TextGetter.Get("Present_Receive_message");
        }

        m_UnderText.text = underText;
    }

    /// <summary>
    /// OKを押したとき
    /// </summary>
    public override void OnClickClose() {

        // SE鳴らす
        TorokkoSound.PlaySubmitSe();

        // 閉じる処理
        Dismiss();

        if (m_ClosedCallback != null) {
            m_ClosedCallback();
        }
    }
}
