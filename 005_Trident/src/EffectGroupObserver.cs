/*
 * Keeps one registered instance per effect group type and drives separate instances of those types
 * for each effect. Each group ID maps to a class named EffectGroup plus the six-digit ID, found by
 * reflection, and registering one preloads its effect paths through BattleEffectManager. Add
 * creates a fresh instance for a registered group, fills it with the effect data, files it by team
 * and effect index and appends it to the list that UpdateEffects walks in order. Remove looks it
 * up by the same keys, hands it the removal data and drops it from that list. Both also notify the
 * target team, whether or not an action was found.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// エフェクトの情報を一時的に保存して再生処理をバンドラへ移譲する所
/// </summary>
public class EffectGroupObserver
{
    /// <summary> エフェクトアクションの情報を保管する辞書。キーはチームID。 </summary>
    private Dictionary<ulong, Dictionary<uint, BaseEffectGroupAction>> m_GroupActionInstanceDict
        = new Dictionary<ulong, Dictionary<uint, BaseEffectGroupAction>>();

    /// <summary> 再生中のアクションを順に格納するリスト。順序が早い方が先に処理される。 </summary>
    private LinkedList<BaseEffectGroupAction> m_ObservedEffectList
        = new LinkedList<BaseEffectGroupAction>();

    /// <summary> アクションのクラスのインスタンスを保管する辞書。キーはエフェクトグループID。 </summary>
    private Dictionary<uint, BaseEffectGroupAction> m_EffectGroupActionDict
        = new Dictionary<uint, BaseEffectGroupAction>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EffectGroupObserver()
    {
        // Registers the groups handled by default; a repeated ID is ignored, and IDs whose class
        // cannot be found are skipped silently.
        SetEffectGroupAction(EffectGroupID.EFG_101001);
        SetEffectGroupAction(EffectGroupID.EFG_101002);
        SetEffectGroupAction(EffectGroupID.EFG_101003);
        SetEffectGroupAction(EffectGroupID.EFG_101004);
        SetEffectGroupAction(EffectGroupID.EFG_200001);
        SetEffectGroupAction(EffectGroupID.EFG_200002);
        SetEffectGroupAction(EffectGroupID.EFG_200003);
        SetEffectGroupAction(EffectGroupID.EFG_201002);
        SetEffectGroupAction(EffectGroupID.EFG_201003);
        SetEffectGroupAction(EffectGroupID.EFG_201004);
        SetEffectGroupAction(EffectGroupID.EFG_201005);
        SetEffectGroupAction(EffectGroupID.EFG_201006);
        SetEffectGroupAction(EffectGroupID.EFG_201007);
        SetEffectGroupAction(EffectGroupID.EFG_201008);
        SetEffectGroupAction(EffectGroupID.EFG_201009);
        SetEffectGroupAction(EffectGroupID.EFG_201010);
        SetEffectGroupAction(EffectGroupID.EFG_201012);
        SetEffectGroupAction(EffectGroupID.EFG_201013);
        SetEffectGroupAction(EffectGroupID.EFG_201014);
        SetEffectGroupAction(EffectGroupID.EFG_201015);
        SetEffectGroupAction(EffectGroupID.EFG_201016);
        SetEffectGroupAction(EffectGroupID.EFG_201017);
        SetEffectGroupAction(EffectGroupID.EFG_201018);
        SetEffectGroupAction(EffectGroupID.EFG_201019);
        SetEffectGroupAction(EffectGroupID.EFG_201020);
        SetEffectGroupAction(EffectGroupID.EFG_201021);
        SetEffectGroupAction(EffectGroupID.EFG_201023);
        SetEffectGroupAction(EffectGroupID.EFG_201024);
        SetEffectGroupAction(EffectGroupID.EFG_201025);
        SetEffectGroupAction(EffectGroupID.EFG_201026);
        SetEffectGroupAction(EffectGroupID.EFG_201027);
        SetEffectGroupAction(EffectGroupID.EFG_201028);
        SetEffectGroupAction(EffectGroupID.EFG_201029);
        SetEffectGroupAction(EffectGroupID.EFG_201030);
        SetEffectGroupAction(EffectGroupID.EFG_201031);
        SetEffectGroupAction(EffectGroupID.EFG_201032);
        SetEffectGroupAction(EffectGroupID.EFG_201035);
        SetEffectGroupAction(EffectGroupID.EFG_201034);
        SetEffectGroupAction(EffectGroupID.EFG_201033);
        SetEffectGroupAction(EffectGroupID.EFG_201036);
        SetEffectGroupAction(EffectGroupID.EFG_201037);
        SetEffectGroupAction(EffectGroupID.EFG_201039);
        SetEffectGroupAction(EffectGroupID.EFG_201040);
        SetEffectGroupAction(EffectGroupID.EFG_201041);
        SetEffectGroupAction(EffectGroupID.EFG_201042);
    }

    /// <summary>
    /// エフェクトを追加する<br />
    /// エフェクトを起こしたチームが自チームか敵チームかで処理を分ける必要がある
    /// </summary>
    public void Add(ulong teamId, EffectData effectData, CommandID commandID, bool isSync)
    {
        // A new instance per call, so each active effect keeps its own state; null for groups that
        // were never registered.
        var action = GetEffectGroupAction(effectData.EffectGroupId);
        if (action != null)
        {
            // The player is looked up from the team and user that set the effect, not from teamId,
            // and stays null if that team is unknown.
            var effectTeam = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(effectData.SetTeamId);
            BattlePlayer player = null;
            if (effectTeam != null)
            {
                player = effectTeam.GetPlayerByUserId(effectData.SetUserId);
            }
            action.SetAddData(teamId, player, effectData, commandID, isSync);

            // アクションのインスタンスを保管。
            if (!m_GroupActionInstanceDict.ContainsKey(teamId))
            {
                m_GroupActionInstanceDict.Add(teamId, new Dictionary<uint, BaseEffectGroupAction>());
            }
            // A repeated EffectIndex for the same team replaces the stored entry, while the
            // earlier action remains in the observed list.
            m_GroupActionInstanceDict[teamId][effectData.EffectIndex] = action;

            // エフェクトの管理を開始する。
            m_ObservedEffectList.AddLast(action);
        }

        // 対象のチームにエフェクト追加を通知する
        var targetTeam = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(teamId);
        // The notification below runs even when the group has no registered action.
        if (targetTeam == null)
        {
            return;
        }
        targetTeam.NotifyAddEffect(teamId, effectData, isSync);
    }

    /// <summary>
    /// エフェクト削除データを<br />
    /// エフェクトを起こしたチームが自チームか敵チームかで処理を分ける必要がある
    /// </summary>
    public void Remove(ulong teamId, EffectData effectData, bool isForce, bool isBadgeForce)
    {
        Dictionary<uint, BaseEffectGroupAction> teamGroupActions;
        BaseEffectGroupAction action;
        // Both the team and the effect index must have been stored by Add; otherwise only the team
        // is notified.
        if (m_GroupActionInstanceDict.TryGetValue(teamId, out teamGroupActions) && teamGroupActions.TryGetValue(effectData.EffectIndex, out action))
        {
            // The entry stays in m_GroupActionInstanceDict until Clear; only the observed list
            // loses it.
            action.SetRemoveData(effectData, isForce, isBadgeForce);

            // エフェクトの管理から外す。
            m_ObservedEffectList.Remove(action);
        }

        // 対象のチームにエフェクト削除を通知する
        var targetTeam = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(teamId);
        if (targetTeam == null)
        {
            return;
        }
        targetTeam.NotifyRemoveEffect(teamId, effectData, isForce, isBadgeForce);
    }

    /// <summary>
    /// クリアする<br />
    /// m_ObservedEffectListとm_GroupActionInstanceDictからアイテムを削除する
    /// </summary>
    public void Clear()
    {
        // Registered group types in m_EffectGroupActionDict are kept, so they need no
        // re-registration after a clear.
        m_ObservedEffectList.Clear();

        m_GroupActionInstanceDict.Clear();
    }

    /// <summary>
    ///  エフェクトグループIDからアクションを作成する<br />
    ///  エフェクトグループが 0 の場合作成しない。
    /// </summary>
    private void SetEffectGroupAction(EffectGroupID effectGroupId)
    {
        var id = (uint)effectGroupId;
        if (m_EffectGroupActionDict.ContainsKey(id) || effectGroupId == EffectGroupID.NONE)
        {
            return;
        }

        // Example: ID 201002 gives EffectGroup201002; the 000000 format pads shorter IDs with
        // leading zeros to six digits.
        var typeString = string.Format("EffectGroup{0:000000}", id);
        // Type.GetType with a bare name searches only the calling assembly and the core library,
        // so the class must live there with no namespace.
        var type = Type.GetType(typeString);

        if (type == null)
        {
            return;
        }

        // Needs a public parameterless constructor; the cast below throws if the type does not
        // derive from BaseEffectGroupAction.
        var action = Activator.CreateInstance(type);

        if (action == null)
        {
            return;
        }

        var effectGroupAction = (BaseEffectGroupAction)action;
        // The stored instance marks the group as registered for GetEffectGroupAction and supplies
        // the effect paths to preload; it is never handed out.
        m_EffectGroupActionDict[id] = effectGroupAction;
        SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadSingleEffects(
            effectGroupAction.GetEffectPaths(), effectGroupAction.DoLoadFromResources());
    }

    public BaseEffectGroupAction GetEffectGroupAction(EffectGroupID effectGroupId)
    {
        var id = (uint)effectGroupId;
        // Only registered IDs yield an action; the type name is rebuilt the same way as in
        // SetEffectGroupAction.
        if (m_EffectGroupActionDict.ContainsKey(id))
        {
            var typeName = string.Format("EffectGroup{0:000000}", id);
            var type = Type.GetType(typeName);
            return (BaseEffectGroupAction)Activator.CreateInstance(type);
        }
        return null;
    }

    public void SetAbilityEffect(AbilityID abilityId)
    {
        // Abilities absent from TorokkoConst.ABILITY_EFFECT_DICT register nothing.
        var key = (uint)abilityId;
        if (TorokkoConst.ABILITY_EFFECT_DICT.ContainsKey(key))
        {
            SetEffectGroupAction(TorokkoConst.ABILITY_EFFECT_DICT[key]);
        }
    }

    public BaseEffectGroupAction GetAbilityEffectGroupAction(AbilityID abilityId)
    {
        var key = (uint)abilityId;
        // Null when the ability is unmapped or when its mapped group has not been registered
        // through SetAbilityEffect or the constructor.
        if (TorokkoConst.ABILITY_EFFECT_DICT.ContainsKey(key))
        {
            return GetEffectGroupAction(TorokkoConst.ABILITY_EFFECT_DICT[key]);
        }
        return null;
    }

    public void UpdateEffects()
    {
        // Actions update in the order Add appended them.
        for (var node = m_ObservedEffectList.First; node != null; node = node.Next)
        {
            var action = node.Value;
            action.UpdateEffect();
        }
    }
}
