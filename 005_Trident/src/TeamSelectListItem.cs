/*
 * List row for unit selection whose Initialize takes no data and does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using ASClientOperations;
using ASBattleMasterData;

/// <summary>
/// ユニット選択画面の各リスト項目
/// </summary>
public class TeamSelectListItem : MonoBehaviour, ListView.IListItem
{
	public void Initialize()
	{
	}
}
