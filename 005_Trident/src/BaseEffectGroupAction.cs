/*
 * Base for battle effect groups: SetAddData records an effect applied to a team and, for
 * non-ability effects, calls the virtual hooks Add, EffectPlayer, EffectVehicle and EffectTeam
 * when a sync or command check lets it, then adds a team status badge. Subclasses register the
 * effect invokers they spawn, and SetVisible pushes one visibility value to all of them.
 * UpdateEffect calls SetVisible again only when IsVisible's answer differs from the last value
 * applied. SetRemoveData takes the badge away and calls the Remove hook, using the command id
 * saved when the effect was added.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class BaseEffectGroupAction : BaseBattleEffect
{
    /// <summary>
    /// Pairs the team the effect targets with its effect data; EffectTeam is later given this Data,
    /// which is the same object SetAddData received.
    /// </summary>
    protected class EffectActionResult
    {
        public EffectActionResult(ulong targetTeamId, EffectData effectData)
        {
            this.TargetTeamId = targetTeamId;
            this.Data = effectData;
        }

        public EffectData Data { get; private set; }
        public ulong TargetTeamId { get; private set; }
    }

    protected BattlePlayer m_ActivatePlayer;
    protected BattleTeam m_EffectTeam;
    protected EffectActionResult m_EffectResult;
    protected EffectGroupID m_EffectGroupId;
    private MstEffectInfo m_EffectMasterData;
    /// <summary>
    /// Last value passed to SetVisible; UpdateEffect compares against it so invokers are only
    /// touched on a change.
    /// </summary>
    private bool m_PrevIsVisible;
    private CommandID m_CommandId;

    /// <summary>
    /// Invokers spawned by subclasses; SetVisible drops null entries from this list as it walks it.
    /// </summary>
    private List<AbEffectInvoker> m_EffectInvokerList = new List<AbEffectInvoker>();

    protected bool isAbility { get; private set; }
    public EffectData Data { get; private set; }
    public virtual string iconName { get { return string.Empty; } }

    /// <summary>
    /// Main entry when an effect is applied: saves the data and command id, runs hooks for
    /// non-ability effects, and ends by applying visibility.
    /// </summary>
    public void SetAddData(ulong teamId, BattlePlayer setUser, EffectData data, CommandID commandId, bool isSync)
    {
        this.Data = data;
        this.m_CommandId = commandId;

        if (data != null)
        {
            // Any AbilityNumber above zero marks an ability effect. With null data, isAbility and
            // the master data keep their previous values, false and null on a fresh instance.
            this.isAbility = ((data.AbilityNumber > 0) ? true : false);
            this.m_EffectGroupId = data.EffectGroupId;
           
            this.m_EffectMasterData = ASBattleMasterData.MstEffectData.Instance.GetData(data.EffectGroupId, data.EffectId);
        }

        // Ability effects skip every hook and the badge; only the visibility step at the end runs
        // for them.
        if (!this.isAbility)
        {
            this.m_ActivatePlayer = setUser;
            this.m_EffectResult = new EffectActionResult(teamId, data);
            this.m_EffectTeam = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(teamId);

            // データ指定あり、隠しエフェクトではない場合にのみ有効
            if (data == null || (data != null && !data.IsHide))
            {
                // 定常エフェクトは非同期ロード完了時に再生
                // スペシャル&ジャスト&革命スペシャル時のスピードは同期時に演出
                if((!isSync && this.m_CommandId != CommandID.REFRESH) 
                    || data.EffectId == EffectID.INVALID_9_SLOW_1 ||
                data.EffectId == EffectID.SPECIAL_SPEED_UP ||
                data.EffectId == EffectID.JUST_SPEED_UP ||
                data.EffectId == EffectID.REVOLUTION_SPECIAL_SPEED_UP ||
                this.m_EffectGroupId == EffectGroupID.DASH_BOOST ||
                this.m_EffectGroupId == EffectGroupID.SPEED_EFFECT_TRAIN ||
                this.m_EffectGroupId == EffectGroupID.TENDENCY_GET_ITEM_A ||
                this.m_EffectGroupId == EffectGroupID.DASH_BOOST_KAKUHEN ||
                this.m_EffectGroupId == EffectGroupID.DASH_BOOST_ARROW ||
                this.m_EffectGroupId == EffectGroupID.DASH_BOOST_CONSTANT ||
                this.m_EffectGroupId == EffectGroupID.JUMP_ACT)
                {
                    // Reached for a non-sync, non-REFRESH add, or even during sync for the listed
                    // speed effect ids and groups. Add runs first, then each player on the team,
                    // then its vehicle. PlayDemo reaches here with null data because its first
                    // clause is already true.
                    Add(teamId, data, isSync);

                    var players = m_EffectTeam.PlayerList;

                    for (int i = 0; i < players.Count; i++)
                    {
                        this.EffectPlayer(players[i], data);
                    }

                    BattleVehicle vehicle = m_EffectTeam.Vehicle;
                    this.EffectVehicle(vehicle, data);

                    
                }
            }

            // Separate from the IsHide check above, so hidden effects in this list still get
            // EffectTeam. Its group list differs from the one above: for example,
            // ATTACK_UP_BUFF_SPEED calls EffectTeam during sync but not Add.
            if ((!isSync && this.m_CommandId != CommandID.REFRESH) || data.EffectId == EffectID.INVALID_9_SLOW_1 ||
                data.EffectId == EffectID.SPECIAL_SPEED_UP ||
                data.EffectId == EffectID.JUST_SPEED_UP ||
                data.EffectId == EffectID.REVOLUTION_SPECIAL_SPEED_UP ||
                this.m_EffectGroupId == EffectGroupID.ATTACK_UP_BUFF_SPEED ||
                this.m_EffectGroupId == EffectGroupID.TENDENCY_TRAIN ||
                this.m_EffectGroupId == EffectGroupID.TENDENCY_WALK ||
                this.m_EffectGroupId == EffectGroupID.DASH_BOOST_KAKUHEN ||
                this.m_EffectGroupId == EffectGroupID.TENDENCY_KAKUHEN ||
                this.m_EffectGroupId == EffectGroupID.TENDENCY_ARROW ||
                this.m_EffectGroupId == EffectGroupID.CONSECUTIVE_JUST_FRAME_A ||
                this.m_EffectGroupId == EffectGroupID.CONSECUTIVE_JUST_FRAME_C ||
                this.m_EffectGroupId == EffectGroupID.TENDENCY_GET_ITEM_A ||
                this.m_EffectGroupId == EffectGroupID.JUMP_ACT)
            {
                this.EffectTeam(m_EffectTeam, m_EffectResult.Data, isSync);
            }

            // チーム状態バッジの追加
            m_EffectTeam.teamStatus.AddIcon(data, this.iconName);
        }
        // Also sets m_PrevIsVisible, so the first UpdateEffect call does nothing unless visibility
        // changes later.
        this.SetVisible(this.IsVisible());
    }

    /// <summary>
    /// Overload for effects placed at a given transform: only the EffectOffset hook runs, and
    /// invokers are shown only when isEnable is true; otherwise they and m_PrevIsVisible are left
    /// as they are.
    /// </summary>
    public void SetAddData(bool isEnable, bool isAbility, Transform transform, Vector3 offset, float scale, float delay)
    {
        this.isAbility = isAbility;
        this.EffectOffset(transform, offset, scale, delay);

        if (isEnable)
        {
            this.SetVisible(true);
        }
    }

    /// <summary>
    /// Hooks here and below do nothing by default; subclasses override the ones their effect needs.
    /// </summary>
    protected virtual void Add(ulong teamId, EffectData data, bool isSync) { }

    protected virtual void EffectTeam(BattleTeam team, EffectData data, bool isSync) { }

    protected virtual void EffectPlayer(BattlePlayer player, EffectData data) { }

    protected virtual void EffectVehicle(BattleVehicle vehicle, EffectData data ) {}

    protected virtual void EffectOffset(Transform transform, Vector3 offset, float scale, float delay) { }

    /// <summary>
    /// Ability effects have no badge, so only non-ability effects with a known team remove one, and
    /// hidden effects are skipped because they never added one.
    /// </summary>
    public void SetRemoveData(EffectData data, bool isForce, bool isBadgeForce)
    {
        if (this.isAbility)
        {
            // アビリティ発動
        }
        else if (this.m_EffectTeam != null)
        {
            if (data == null || !data.IsHide)
            {
                m_EffectTeam.teamStatus.RemoveIcon(data, isBadgeForce);
            }
        }

            // m_CommandId comes from the add call, so an effect added by REFRESH only reaches
            // Remove when the data is one of these speed ids or DASH_BOOST.
            if (this.m_CommandId != CommandID.REFRESH || (data != null && (data.EffectId == EffectID.INVALID_9_SLOW_1 ||
                  data.EffectId == EffectID.SPECIAL_SPEED_UP ||
                  data.EffectId == EffectID.JUST_SPEED_UP ||
                  data.EffectId == EffectID.REVOLUTION_SPECIAL_SPEED_UP ||
                  data.EffectGroupId == EffectGroupID.DASH_BOOST)))
        {

            Remove(data, isForce);
        }

        // Visibility is refreshed only when data is given.
        if (data != null)
        {
            SetVisible(IsVisible());
        }
    }

    protected virtual void Remove(EffectData data, bool isForce) { }

    /// <summary>
    /// Plays the effect with no data or player as a non-sync DASH add, which takes the first clause
    /// of both conditions in SetAddData.
    /// </summary>
    public virtual void PlayDemo(ulong teamId)
    {
        this.SetAddData(teamId, null, null, CommandID.DASH, false);
    }

    /// <summary>
    /// Intended to be polled; cheap when nothing has changed.
    /// </summary>
    public virtual void UpdateEffect()
    {
        bool isVisible = IsVisible();

        if (isVisible != this.m_PrevIsVisible)
        {
            SetVisible(isVisible);
        }
    }

    protected virtual void SetVisible(bool isVisible)
    {
        // Walks from the end so RemoveAt on a null entry does not shift the items still to be
        // visited.
        for (int i = this.m_EffectInvokerList.Count - 1; i >= 0; --i)
        {
            AbEffectInvoker invoker = this.m_EffectInvokerList[i];

            if (invoker == null)
            {
                this.m_EffectInvokerList.RemoveAt(i);
                continue;
            }

            invoker.SetVisible(isVisible);
        }

        this.m_PrevIsVisible = isVisible;
    }

    /// <summary>
    /// Two overloads are needed because IList&lt;T&gt; is invariant, so an
    /// IList&lt;EffectInvoker&gt; cannot be passed as IList&lt;AbEffectInvoker&gt;.
    /// </summary>
    protected void AddEffectInvokerRange(IList<AbEffectInvoker> effectInvokerList)
    {
        for (int i = 0, imax = effectInvokerList.Count; i < imax; ++i)
        {
            this.AddEffectInvoker(effectInvokerList[i]);
        }
    }

    protected void AddEffectInvokerRange(IList<EffectInvoker> effectInvokerList)
    {
        for (int i = 0, imax = effectInvokerList.Count; i < imax; ++i)
        {
            this.AddEffectInvoker(effectInvokerList[i]);
        }
    }

    protected void AddEffectInvoker(AbEffectInvoker effectInvoker)
    {
        this.m_EffectInvokerList.Add(effectInvoker);
    }

    protected void RemoveEffectInvoker(AbEffectInvoker effectInvoker)
    {
        // List.Remove drops only the first matching entry and ignores an invoker that is not in
        // the list.
        this.m_EffectInvokerList.Remove(effectInvoker);
    }

    protected void ClearEffectInvoker()
    {
        this.m_EffectInvokerList.Clear();
    }

    /// <summary>
    /// Hidden data is never shown; with no team, or the player's own team, the effect is always
    /// shown.
    /// </summary>
    protected bool IsVisible()
    {
        bool IsEffective = true;

        // 発光演出は非表示フラグを考慮して表示を切る
        if (this.Data != null && this.Data.IsHide) { return false; }
        if (this.m_EffectTeam == null || this.m_EffectTeam.IsMyTeam) { return true; }

        // With IsEffective fixed at true, an invisible enemy team hides the effect only when the
        // master InvisibleFlg is true; for example, IsInvisible true with InvisibleFlg false still
        // returns true.
        return (!this.m_EffectTeam.IsInvisible || m_EffectMasterData.InvisibleFlg != IsEffective);
    }

    /// <summary>
    /// Default answer for effect bits; subclasses that read the bit array override it.
    /// </summary>
    public virtual bool IsSetEffectFromEffectBit( uint bitArray, int combo = 0 ) {

        return false;
    }
}
