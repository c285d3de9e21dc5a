/*
 * Shows a friend's icon and name and reports the friend's user id when tapped. Ininitialize must
 * run first: it resolves the icon and atlas names from the icon id, hands the caller's sprite
 * loader to the icon, and stores the callback and id that OnTapCallback uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityUI;

public class BattleCampaignFriendIcon : MonoBehaviour
{
    #region ReferenceParams
    [SerializeField] IconComponent m_FriendIcon;
    [SerializeField] Text m_txtFriendName;
    #endregion

    #region Params
    Action<ulong> m_TapCallback;
    ulong m_ulUserId;
    #endregion

    #region PublicMethod
    public void Ininitialize(FriendBattleCampaignData _friendCampaignData, Func<string, string, Sprite> _getSprite, Action<ulong> _callback)
    {
        var texName = MasterUserIcons.GetIconName(_friendCampaignData.IconId);
        var atlasName = MasterUserIcons.GetAtlasName();
        m_FriendIcon.Initialize(texName, atlasName, false, _getSprite);
        m_txtFriendName.text = _friendCampaignData.Name;
        m_TapCallback = _callback;
        m_ulUserId = _friendCampaignData.UserId;
    }

    public void OnTapCallback()
    {
        // A tap before initialization, or with a null callback, does nothing.
        if (m_TapCallback != null)
        {
            m_TapCallback(m_ulUserId);
        }
    }
    #endregion
}
