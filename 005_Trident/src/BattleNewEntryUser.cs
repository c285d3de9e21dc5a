/*
 * Fills one user's row in the entry banner by setting the name, initializing one player slot per
 * id in order with the user's team type, and hiding the remaining slots; more ids than slots would
 * index past m_BattleEntryPlayerArray.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleNewEntryUser : MonoBehaviour {

	[SerializeField]
	private Text m_UserNameText;
	
	[SerializeField]
	private BattleNewEntryPlayer[] m_BattleEntryPlayerArray;

	public void Initialize( BattleNewEntryPlayer.NewEntryUserData playerData )
	{
        this.m_UserNameText.text = playerData.UserName;

        var playerList = playerData.PlayerList;
        var playerCount = playerList.Count;
        var i = 0;
        for (; i < playerCount; i++)
        {
            var dst = this.m_BattleEntryPlayerArray[i];
            dst.gameObject.SetActive(true);
            dst.Initialize(playerList[i], playerData.TeamType);
        }

        for (; i < this.m_BattleEntryPlayerArray.Length; i++)
        {
            this.m_BattleEntryPlayerArray[i].gameObject.SetActive(false);
        }
	}
}
