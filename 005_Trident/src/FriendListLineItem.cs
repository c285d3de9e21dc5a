/*
 * Cell that runs the base Initialize for the common fields, then shows a friend's picture and
 * display name.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

//! フレンド一覧の各セル
public class FriendListLineItem : FriendListItem {

    [SerializeField]
    private RawImage m_LineUserIconTexture;
    [SerializeField]
    private Text m_LineUserName;

    [SerializeField]
    private Texture m_DefaultTexture;

    System.Action<object, bool> m_btnCallback = null;

    public void Init(int _index, FriendListData _data, Action<object> _callback, Action<object, bool> _btnCallback) {
        Initialize(_index,_data,_callback);
        m_btnCallback = _btnCallback;

        // The URL is checked on _data but loaded from the FriendListData property; these are the
        // same object because Initialize has just stored it. An empty URL gets the default
        // texture.
        if(!string.IsNullOrEmpty(_data.PictureUrl)) {
            ResourceManager.Instance.HttpLoadTexture(FriendListData.PictureUrl, m_LineUserIconTexture, m_DefaultTexture);
        } else {
            m_LineUserIconTexture.texture = m_DefaultTexture;
        }
        
        m_LineUserName.text = _data.DisplayName;
    }

    
}
