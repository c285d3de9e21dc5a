/*
 * Draws one guild icon cell. Initialize draws the icon for an id and shows the selection marker
 * only when that id equals the selected id. CallbackClickIcon passes the stored id to the tap
 * callback.
 */
using System;
using UnityEngine;
using UnityUI;

public class GuildIconListItem : MonoBehaviour {

    [SerializeField]
    private IconComponent m_GuildIcon;

    [SerializeField]
    private GameObject m_ObjSelector;

    protected uint m_unGuildIconId;

    private System.Action<uint> m_ItemTapCallback;

    public virtual void Initialize(int _index, uint _selectIconId , uint _id, Func<string, AlphaSplitAtlas> _getAtlas, Action<uint> _itemTapCallback)
    {
        m_unGuildIconId = _id;
        m_ItemTapCallback = _itemTapCallback;

        m_GuildIcon.Initialize(MasterGuildIcons.GetIconName(m_unGuildIconId),MasterGuildIcons.GetAtlasName(),false , _getAtlas );
        if (m_ObjSelector != null)
        {
            if (m_unGuildIconId == _selectIconId)
            {
                m_ObjSelector.SetActive(true);
            }
            else
            {
                m_ObjSelector.SetActive(false);
            }
        }
    }

    public virtual void CallbackClickIcon()
    {
        if(m_ItemTapCallback != null)
        {
            // The callback receives the icon id, not this item.
            m_ItemTapCallback(m_unGuildIconId);
        }
    }
}
