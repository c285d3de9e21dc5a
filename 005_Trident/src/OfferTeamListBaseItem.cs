/*
 * One list-view row that holds a fixed array of team slots. Initialize passes the same callbacks
 * and map id to every slot. UpdateData then fills the slots in order from the list and hides any
 * slot past the list's end.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfferTeamListBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField] private OfferTeamListItem[] m_TeamListItemArray;

    public void UpdateData(List<OfferTeamListData> offerTeamListData)
    {
        for (int index = 0; index < m_TeamListItemArray.Length; ++index)
        {
            OfferTeamListItem item = m_TeamListItemArray[index];
            // Example: with three slots and two entries, slots 0 and 1 are shown and filled and
            // slot 2 is hidden. An empty list hides every slot.
            if (index < offerTeamListData.Count)
            {
                item.gameObject.SetActive(true);
                item.UpdateData(offerTeamListData[index]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // ここで描画崩れが起き、下記で1回リセットしないと、クリックした位置と、ボタン位置が変わる事があるので、リセットする
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    public void Initialize(
        System.Action onClickNewTeam,
        System.Action<OfferTeamListData> onClickFriendsOrGuild,
        uint mapId)
    {
        for (int index = 0; index < m_TeamListItemArray.Length; ++index)
        {
            m_TeamListItemArray[index].Initialize(onClickNewTeam, onClickFriendsOrGuild, mapId);
        }
    }
}
