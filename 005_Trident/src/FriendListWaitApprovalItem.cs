/*
 * Cell for a request awaiting approval. The approve and reject buttons share one callback, called
 * with this item and true or false. The callback is stored before the base Initialize runs.
 */
using UnityEngine;
using System;

//! フレンド一覧の各セル
public class FriendListWaitApprovalItem : FriendListItem {

    System.Action<object, bool> m_ApprovalCallback = null;

    public void Init(int _index, FriendListData _data, Action<object> _callback, Action<object, bool> _approval) {
        m_ApprovalCallback = _approval;
        Initialize(_index, _data, _callback);
    }

    //! 項目クリック時
    public void OnClickApproval() {
        if(m_ApprovalCallback != null) {
            m_ApprovalCallback(this, true);
        }
    }

    public void OnClickDisapproval() {
        if(m_ApprovalCallback != null) {
            m_ApprovalCallback(this, false);
        }
    }
}
