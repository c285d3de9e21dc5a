/*
 * Shows one panel for each battle player other than the local user, and reuses panel items across
 * calls. SetData fills items in order, creates new ones from the prefab only when the list runs
 * short, and hides those left over. The other methods forward updates, phrases, condition effects
 * and seal clearing to the items, finding them by user ID where a single player is meant.
 * SetLongTapListener reaches only items that already exist, so it has to follow SetData to cover
 * items created there.
 */
using ASClientOperations.Room.Game.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 相手プレイヤー一覧リスト
/// </summary>
public class BattleMemberList : MonoBehaviour
{
    /// <summary>
    /// 接客アイテム生成用プレハブ
    /// </summary>
    [SerializeField]
    private BattleMemberListItem m_PrefabBattleMember;

    /// <summary>
    /// プレイヤーリスト
    /// </summary>
    private List<BattleMemberListItem> m_MemberList;
    private List<Vector2> m_AnchoredPositionList;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BattleMemberList()
    {
        m_MemberList = new List<BattleMemberListItem>();
        m_AnchoredPositionList = new List<Vector2>
        {
            new Vector2(25, 0),
            new Vector2(360, 0),
        };
    }

    /// <summary>
    /// データをセットします
    /// </summary>
    public void SetData(List<BattlePlayer> playerList)
    {
        // count tracks shown panels, so with players A (local), B and C, B goes to item 0 and C to
        // item 1.
        int i = 0;
        int count = 0;
        // プレイヤー達
        for (i = 0; i < playerList.Count; i++)
        {
            BattlePlayer memberData = playerList[i];
            // The local player is skipped, and panel slots follow a packed count of the
            // remaining players.
            if (memberData.UniqueUserId == BattleManager.Instance.UserId) continue;

            BattleMemberListItem memberListItem;
            // 既存のコンポーネントがあるなら取得
            if (count < m_MemberList.Count)
            {
                memberListItem = m_MemberList[count];
            }
            // 指定されたインデックスにデータがない場合は新規生成
            else
            {
                memberListItem = Instantiate(m_PrefabBattleMember);
                RectTransform rt = memberListItem.GetRectTransform();
                // Passing false keeps the prefab's local layout instead of its world position.
                rt.SetParent(transform, false);

                m_MemberList.Add(memberListItem);
            }

            memberListItem.gameObject.SetActive(true);
            memberListItem.SetData(memberData);
            count++;
        }

        // 無い分は非表示化する
        for (int j = count; j < m_MemberList.Count; j++)
        {
            // Items beyond count stay in the list with their old data, so a later SetData with
            // more players reuses them.
            m_MemberList[j].gameObject.SetActive(false);
        }
    }

    public void SetLongTapListener(Action<BattleMemberListItem, int, bool> onLongTapListener)
    {
        foreach (var m in m_MemberList)
        {
            m.SetOnLongTapListener(onLongTapListener);
        }
    }

    public void UpdateData()
    {
        for (int i = 0; i < m_MemberList.Count; i++)
        {
            m_MemberList[i].UpdateData();
        }
    }

    public void ShowPhrase(ulong userId, string phrase, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        // Matches on UserId, while SetData skips by UniqueUserId; an unknown ID does nothing.
        var member = m_MemberList.Find(m => m.UserId == userId);
        if (member == null) return;

        member.ShowPhrase(phrase, _getAtlas);
    }

    public void SetCondtionEffect(byte skill_num, BattlePlayer player, EffectData effectData, GameObject obj)
    {
        for (int i = 0; i < m_MemberList.Count; i++)
        {
            // Only the first item whose UserId matches gets the effect.
            if (player.UserId == m_MemberList[i].UserId)
            {
                m_MemberList[i].SetCondtionEffect(skill_num, effectData, obj);
                break;
            }
        }
    }

    public void RemoveCondtionEffect(uint effectIndex)
    {
        for (int i = 0; i < m_MemberList.Count; i++)
        {
            // Each item ignores an effect index it does not hold, so the removal can be sent to
            // all of them.
            m_MemberList[i].RemoveCondtionEffect(effectIndex);
        }
    }

    public void RemoveAllCondtionEffect()
    {
        for (int i = 0; i < m_MemberList.Count; i++)
        {
            m_MemberList[i].RemoveAllCondtionEffect();
        }
    }

    public List<BattleMemberListItem.CommandStateInfo> GetUsefullCommands(ulong userId)
    {
        foreach (var m in m_MemberList)
        {
            if (m.UserId == userId)
            {
                return m.GetUsefullCommands();
            }
        }
        // null means no item has that user ID, unlike an empty list, which means the player has no
        // usable commands.
        return null;
    }

    public void ClearSealConditon()
    {
        foreach (var m in m_MemberList)
        {
            m.ClearSealCondition();
        }
    }
}
