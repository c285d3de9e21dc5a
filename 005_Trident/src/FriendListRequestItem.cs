/*
 * Cell for a sent request. Besides the row callback, it stores a second one that the delete button
 * calls with this item and true.
 */
using UnityEngine;
using System;

//! フレンド一覧の各セル
public class FriendListRequestItem : FriendListItem {

    System.Action<object, bool> m_DelRequestCallback = null;

    public void Init(int _index, FriendListData _data, Action<object> _callback, Action<object, bool> _delRequest) {
        m_DelRequestCallback = _delRequest;
        Initialize(_index, _data, _callback);
    }

    //! 項目クリック時
    public void OnClickDelRequest() {
        if(m_DelRequestCallback != null) {
            m_DelRequestCallback(this, true);
        }
    }
}
