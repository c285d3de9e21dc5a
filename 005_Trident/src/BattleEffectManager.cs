/*
 * Keeps a table of disabled template effects keyed by integer code, and plays effects by cloning a
 * template under a shared stage object, configuring it and adding it to a playing list. Coroutines
 * fill the table over several frames, loading prefabs from Resources or from asset bundles through
 * TorokkoResource. A play call for a code whose template has not finished loading returns null, so
 * loads must complete first; the common set is requested from Start. UpdateEffects, which nothing
 * in this class calls itself, depth-sorts the playing list, hands out consecutive order-in-layer
 * values and ticks every effect. Effects leave the list through end listeners that destroy them
 * (StopEffect) or replay them (RepeatEffect), or through Clear when the manager is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトルのエフェクト再生を管理する.
/// </summary>
public class BattleEffectManager : SingletonMonoBehaviour<BattleEffectManager>
{
    /// <summary>
    /// Parent for the template copies built by the load coroutines; played clones go under mStage
    /// instead, so templates and live effects stay apart.
    /// </summary>
    [SerializeField]
    private Transform m_RootPrefabAttach;

    /// <summary>
    /// Built in OnAwake; every clone from PlayAttach and PlayDamage is parented here, so OnAwake
    /// must have run before anything plays.
    /// </summary>
    private GameObject mStage;

    /// <summary>
    /// Incremented on each play request and passed to SetIndex; PlayDamage increments it even when
    /// it then returns null, so indexes can have gaps.
    /// </summary>
    private uint mEffectCount;
    /// <summary>
    /// Maps a code to its template. The model and joint loaders store null first as a loading
    /// marker, so ContainsKey skips duplicate loads while GetInvokerAsset still returns null for
    /// that code.
    /// </summary>
    private Dictionary<int, AbEffectInvoker> mOriginalEffectDict = new Dictionary<int, AbEffectInvoker>();
    /// <summary>
    /// Live clones; SortEffects reorders this list on each UpdateEffects. Entries leave through
    /// StopEffect, StopEffectImmediate and Clear, or when SetSpeed or UpdateEffects meets a null
    /// entry.
    /// </summary>
    private List<AbEffectInvoker> mPlayingList = new List<AbEffectInvoker>();
    /// <summary>
    /// Single shared builder handed out by GetBuilder; each call clears this same object, so a
    /// builder must be consumed by a play call before the next GetBuilder.
    /// </summary>
    private AbEffectInvoker.Builder m_Builder = null;
    private JointEffectInvoker.JointBuilder m_JointBuilder = null;
    /// <summary>
    /// Last value given to SetSpeed; PlayAttach and PlayDamage apply it to each new clone so it
    /// runs at the same speed as effects already playing.
    /// </summary>
    private float mSpeed = 1f;

    /// <summary>
    /// Bundle names recorded by LoadEffectFromAssetBundle, the only place that adds to it; a name
    /// already present makes the loaders release that bundle again.
    /// </summary>
    List<string> m_LoadedAssetBundleNameList = new List<string>();

    /// <summary>
    /// PlayDamage has cases only for Attack, Guard, Heal and Regene; BreakLight and BreakNormal
    /// match no case, so PlayDamage returns null for them.
    /// </summary>
    public enum eDamageType
    {
        Attack,
        Guard,
        Heal,
        Regene,
        BreakLight,
        BreakNormal,
    }

    /// <summary>
    /// 常駐戦闘シーンのリソースの初期化。
    /// シーンロード時に呼ばれる。
    /// </summary>
    protected override void OnAwake()
    {
        // The stage is built only when mStage is not already set; it is put on the "3D" layer and
        // given a Canvas component.
        if (this.mStage == null)
        {
            this.mStage = new GameObject("Effect Stage");
            this.mStage.transform.SetLayer("3D");
            this.mStage.AddComponent<Canvas>();
        }
    }

    void Start()
    {
        // Starts the common template loads; they finish on later frames, so play calls made right
        // after Start may still get null.
        this.LoadCommonEffects();
    }

    /// <summary>
    /// 表示されるオリジナルのエフェクトオブジェクトを取得する.
    /// </summary>
    /// <typeparam name="T">欲しいエフェクトオブジェクトのクラス</typeparam>
    /// <param name="code">エフェクトを識別するコード.</param>
    /// <returns>取得したエフェクトオブジェクト.</returns>
    T GetInvokerAsset<T>(int code) where T : AbEffectInvoker
    {
        // Returns null when the code is unknown, still holds the null loading marker, or maps to
        // another invoker type; e.g. asking for JointEffectInvoker on a code loaded as
        // EffectInvoker gives null.
        T ret = null;
        AbEffectInvoker effect = null;

        mOriginalEffectDict.TryGetValue(code, out effect);

        if (effect != null && effect is T)
        {
            ret = (T)effect;
        }
        return ret;
    }

    /// <summary>
    /// Stores the speed for future clones and pushes it to live ones, walking backwards so RemoveAt
    /// cannot shift entries not yet visited; on meeting a null entry it removes it and stops, and
    /// entries before it keep their old speed until the next call.
    /// </summary>
    public void SetSpeed(float speed)
    {
        mSpeed = speed;
        for (int i = mPlayingList.Count - 1; i >= 0; --i)
        {
            AbEffectInvoker it = mPlayingList[i];
            if (it == null)
            {
                mPlayingList.RemoveAt(i);
                break;
            }
            it.SetSpeed(mSpeed);
        }
    }

    /// <summary>
    /// Sorts first, then gives each EffectInvoker its order: SetOrderInLayer receives the running
    /// value and its result plus one starts the next, so if the first returns 2 the second starts
    /// at 3. Other invoker types are ticked but take no order. A null entry is removed and ends the
    /// pass for this frame. Returns one more than the last SetOrderInLayer result, or 0 when none
    /// ran.
    /// </summary>
    public int UpdateEffects()
    {
        this.SortEffects();

        int order = 0;

        for (int i = 0; i < mPlayingList.Count; ++i)
        {
            AbEffectInvoker it = mPlayingList[i];
            if (it == null)
            {
                mPlayingList.RemoveAt(i);
                break;
            }

            EffectInvoker invoker = it as EffectInvoker;
            if (invoker != null)
            {
                order = invoker.SetOrderInLayer(order);
                order++;
            }

            it.UpdateEffect();
        }
        return order;
    }

    void SortEffects()
    {
        // Orders effects from greatest local z to smallest, so farther effects draw first; equal z
        // falls back to SortLayerOrder, then Id, ascending. Anything not an EffectInvoker goes
        // after the EffectInvokers, with no set order among those entries.
        mPlayingList.Sort((ie1, ie2) =>
        {
            EffectInvoker e1 = ie1 as EffectInvoker;
            EffectInvoker e2 = ie2 as EffectInvoker;

            if (e1 != null && e2 != null)
            {
                // A smaller z on e1 places it after e2.
                if (e1.transform.localPosition.z < e2.transform.localPosition.z)
                {
                    return 1;
                }
            }
            if (e1 != null && e2 != null)
            {
                if (e1.transform.localPosition.z == e2.transform.localPosition.z)
                {
                    if (e1.SortLayerOrder < e2.SortLayerOrder)
                    {
                        return -1;
                    }
                    else if (e1.SortLayerOrder == e2.SortLayerOrder)
                    {
                        if (e1.Id < e2.Id)
                        {
                            return -1;
                        }
                        else
                        if (e1.Id == e2.Id)
                        {
                            return 0;
                        }
                        return 1;
                    }
                    return 1;
                }
            }

            // Reached when at least one side is not an EffectInvoker: only e1 missing gives 1 - 0
            // = 1 and it sorts later, only e2 missing gives -1, both missing gives 0.
            if (e1 == null || e2 == null)
            {
                return (e1 == null ? 1 : 0) - (e2 == null ? 1 : 0);
            }
            // Only pairs of EffectInvokers with e1 at the greater z reach this, so e1 comes first.
            return -1;
        });
    }

    public void Clear()
    {
        // Walks backwards, destroying each clone at once rather than at frame end; templates in
        // mOriginalEffectDict are not touched.
        for (int i = mPlayingList.Count - 1; i >= 0; --i)
        {
            AbEffectInvoker it = mPlayingList[i];
            mPlayingList.RemoveAt(i);
            if (it != null)
            {
                UnityEngine.Object.DestroyImmediate(it.gameObject);
            }
            it = null;
        }
        mPlayingList.Clear();

        // Runs after the clones are gone so Unity can unload assets nothing references any more.
        Resources.UnloadUnusedAssets();
    }

    void OnDestroy()
    {
        // Destroys clones still in the playing list when the manager itself is destroyed.
        this.Clear();
    }

    public AbEffectInvoker.Builder GetBuilder()
    {
        // Clear runs on every call, including the first after construction.
        if (m_Builder == null)
        {
            m_Builder = new AbEffectInvoker.Builder();
        }
        m_Builder.Clear();
        return m_Builder;
    }

    public JointEffectInvoker.JointBuilder GetJointBuilder()
    {
        // Unlike GetBuilder, Clear runs only when an existing instance is reused; a new instance
        // is returned as constructed.
        if (m_JointBuilder == null)
        {
            m_JointBuilder = new JointEffectInvoker.JointBuilder();
        }
        else
        {
            m_JointBuilder.Clear();
        }
        return m_JointBuilder;
    }

    /// <summary>
    /// アタッチ用のエフェクトを生成し、
    /// 指定エフェクトを再生する.
    /// </summary>
    /// <typeparam name="T">取得するエフェクトのクラス.</typeparam>
    /// <param name="builder">エフェクトの外部情報を保持しているビルダー.</param>
    public T PlayAttach<T>(AbEffectInvoker.Builder builder) where T : AbEffectInvoker
    {
        // A missing or wrong-type template returns null before mEffectCount moves, so unlike
        // PlayDamage no index is used up.
        T effObj = this.GetInvokerAsset<T>(builder.code);
        if (effObj == null)
        {
            return null;
        }

        // Clones the disabled template; SetParent with false keeps its local transform relative to
        // the stage before scaling.
        T eff = UnityEngine.Object.Instantiate(effObj);

        ++mEffectCount;
        Transform trans = eff.transform;
        trans.SetParent(mStage.transform, false);
        trans.SetScale(builder.scale);
        // Any other target type calls neither position setter.
        if (builder.targetType == AbEffectInvoker.Builder.eTargetType.Relative)
        {
            eff.SetRelativePosition(builder.relativeObserver, builder.position, builder.offset);
        }
        else
        if (builder.targetType == AbEffectInvoker.Builder.eTargetType.Absolute)
        {
            eff.SetAbsolutePosition(builder.position, builder.offset);
        }
        eff.SetIndex(mEffectCount);
        // One-shot effects are destroyed when they end; looping ones restart through RepeatEffect
        // and stay in the list until ReserveLoopFinish swaps the listener or Clear runs.
        if (!builder.isLoop)
        {
            eff.SetOnEndListener(StopEffect);
        }
        else
        {
            eff.SetOnEndListener(RepeatEffect);
        }
        eff.SetIgnoreSlow(builder.ignoreSlow);

        eff.SetSortOrder((int)builder.sortLayer);
        eff.SetSpeed(mSpeed);

        eff.SetUvAnimation(builder.isUvAnimation);

        eff.SetOnPlayListener(builder.onPlayListener);

        eff.SetOnDestroyListener(builder.onDestroyListener);

        eff.SetOnDelayListenerList(builder.onDelayListenerList);

        // A zero rotation counts as not set, so SetRot is skipped and the clone keeps the
        // template's rotation.
        if (builder.rotation != Vector3.zero)
        {
            eff.transform.SetRot(builder.rotation);
        }

        // Added after Play, so UpdateEffects picks it up on its next pass.
        eff.Play(builder.delay, builder.delayIgnoreSlow, builder.animStartTimeRate);
        mPlayingList.Add(eff);

        return eff;
    }

    /// <summary>
    /// アタッチ用のエフェクトを生成し、
    /// 指定エフェクトを再生する.
    /// </summary>
    /// <param name="builder">エフェクトの外部情報を保持しているビルダー.</param>
    /// <returns>再生したエフェクトのオブジェクトを返す.</returns>
    public EffectInvoker PlayEffect(AbEffectInvoker.Builder builder)
    {
        // A code loaded as a different invoker type yields null here.
        return PlayAttach<EffectInvoker>(builder);
    } //_def_PlayEffect

    /// <summary>
    /// アタッチ用のアニメーションするモデルを生成し、
    /// 指定のアニメーションを再生する.
    /// </summary>
    /// <param name="builder">エフェクトの外部情報を保持しているビルダー.</param>
    /// <returns>再生したエフェクトのオブジェクトを返す.</returns>
    public EffectObjectInvoker PlayAttachModel(AbEffectInvoker.Builder builder)
    {
        // Only codes loaded through LoadEffectModel hold EffectObjectInvoker templates; anything
        // else gives null.
        return PlayAttach<EffectObjectInvoker>(builder);
    } //_def_PlayAttachMoel

    /// <summary>
    /// ジョイント用のエフェクトを生成し、指定エフェクトを再生する.
    /// </summary>
    /// <param name="builder">エフェクトジョイント情報を保持しているビルダー.</param>
    /// <returns>再生したエフェクトオブジェクト.</returns>
    public JointEffectInvoker PlayJointEffect(JointEffectInvoker.JointBuilder builder)
    {
        // PlayAttach returns null for an unknown code or a template not yet loaded, and null is
        // then returned, so the code must be loaded with LoadJointModel first.
        JointEffectInvoker eff = this.PlayAttach<JointEffectInvoker>(builder);
        if (eff == null)
        {
            return null;
        }
        // Drops the StopEffect or RepeatEffect listener PlayAttach set, so the end of the
        // animation neither destroys nor replays a joint effect; it stays until StopEffect,
        // StopEffectImmediate or Clear removes it.
        eff.SetOnEndListener(null);

        // Packs the builder's timing, scale, tiling, offset and hit settings into one JointData
        // for Set.
        JointEffectInvoker.JointData data = new JointEffectInvoker.JointData(
                builder.ExpandTime, builder.ReleaseTime,
                builder.StartScale, builder.StartExpandingTime, builder.ExpandingScale, builder.NormalScale,
                builder.IsTiling, builder.TargetOffset, builder.HitArea);

        eff.Set(builder.Target, builder.OwnTeam, data);

        // SetOnJointListener is called only when the builder carries a listener.
        if (builder.OnJointListener != null)
        {
            eff.SetOnJointListener(builder.OnJointListener);
        }
        return eff;
    } //_def_PlayJointEffect

    private BaseEffectGroupAction GetSpecialAttackEffectCdList(ulong specialAttackBitArray, int combo)
    {
        // Keeps only the low 32 bits of the flags, the same cast PlayDamage uses for its own bit
        // tests.
        uint bitArray = (uint)specialAttackBitArray;

        List<BattleTeam> teamList = SingletonMonoBehaviour<BattleManager>.Instance.teamList;

        // Scans every team, player and ability in list order and returns the first effect group
        // that claims these bits and combo, so an earlier player's ability wins over a later
        // one's; players without an ability list are skipped, and null comes back when nothing
        // matches.
        for (int i = 0; i < teamList.Count; i++)
        {
            BattleTeam team = teamList[i];
            List<BattlePlayer> playerList = team.PlayerList;
            for (int j = 0; j < playerList.Count; ++j)
            {
                BattlePlayer player = playerList[j];
                List<ASClientOperations.Room.Game.Base.AbilityData> abilityList = player.AblityList;
                if (abilityList == null)
                {
                    continue;
                }

                for (int k = 0; k < abilityList.Count; ++k)
                {
                    ASClientOperations.Room.Game.Base.AbilityData ability = abilityList[k];

                    BaseEffectGroupAction action = SingletonMonoBehaviour<BattleManager>.Instance
                                                        .effectGroupObserver.GetAbilityEffectGroupAction(ability.mAbilityId);
                    if (action != null && action.IsSetEffectFromEffectBit(bitArray, combo))
                    {
                        return action;
                    }
                }

            }
        }

        return null;
    } //_def_private GetSpecialAttackEffectCdList

    private void SetNoneEffectGroupType(eEffectCd _effectCd, Transform transform, Vector3 offset, float scale, float delay)
    {
        // Raises the hit point by a fixed Y offset and adds a fixed extra delay on top of the
        // caller's; playback and delay both ignore slow motion, in the Damage layer at the damage
        // number's scale.
        Vector3 offsetT = new Vector3(offset.x, offset.y + TorokkoConst.EFFECTIVE_ATTACK_OFFSET_Y, offset.z);
        // Takes the shared builder, which clears any settings another caller left in it.
        EffectInvoker sACE = this.PlayEffect(this.GetBuilder()
                     .SetCode((int)_effectCd)
                     .SetDelay(delay + TorokkoConst.EFFECTIVE_ATTACK_EFFECT_DELAY)
                     .SetRelativePosition(transform, offsetT)
                     .SetSortLayer(eEffectSortLayer.Damage)
                     .SetIgnoreSlow(true)
                     .SetScale(new Vector3(scale, scale, 1f))
                     .SetDelayIgnoreSlow(true));
    } //_def_private SetNoneEffectGroupType

    public EffectInvoker PlayRegene(int heal, 
                                    Transform attach, 
                                    Vector3 offset, 
                                    Action<EffectInvoker> onEndAnim, 
                                    float delay,
                                    List<AbEffectInvoker.DelayListener> _delayListenerList)
    {
        // Forwards with no flags and combo 0; in PlayDamage the Regene path uses HealRegeneCount
        // and starts no follow-up effect.
        return PlayDamage(heal,
                          eDamageType.Regene,
                          attach,
                          offset,
                          onEndAnim,
                          delay,
                          default(ulong),
                          0,
                          _delayListenerList);
    }

    public EffectInvoker PlayDamage(int damage,
                                    eDamageType damageType, Transform attach,
                                    Vector3 offset,
                                    Action<EffectInvoker> onEndAnim, 
                                    float delay = 0f,
                                    ulong specialAttackBitArray = default(ulong),
                                    int combo = 0,
                                    List<AbEffectInvoker.DelayListener> _delayListenerList = null)
    {
        // Counted before the template lookup, so a null return still uses up an index.
        ++mEffectCount;

        EffectInvoker effObj = null;
        string spriteFormat = string.Empty;
        float scale = 1f;

        // Each type picks its template code, a sprite name format for DamageCount and a scale: 1.3
        // for Attack and Guard, 1 for Heal and Regene.
        switch (damageType)
        {
        case eDamageType.Attack:
            effObj = this.GetInvokerAsset<EffectInvoker>(9);
            spriteFormat = "EF_number_R{0}";
            scale = 1.3f;
            break;
        case eDamageType.Guard:
            effObj = this.GetInvokerAsset<EffectInvoker>(10);
            spriteFormat = "EF_number_B{0}";
            scale = 1.3f;
            break;
        case eDamageType.Heal:
            effObj = this.GetInvokerAsset<EffectInvoker>(11);
            spriteFormat = "EF_number_G{0}";
            scale = 1f;
            break;
        case eDamageType.Regene:
            effObj = this.GetInvokerAsset<EffectInvoker>(12);
            spriteFormat = "font_num_{0}";
            scale = 1f;
            break;
        }
        // Reached for a type with no case or a template not loaded yet.
        if (effObj == null)
        {
            return null;
        }

        EffectInvoker eff = UnityEngine.Object.Instantiate(effObj);
        eff.transform.SetParent(mStage.transform, false);
        // Only x and y are scaled; e.g. Attack gives (1.3, 1.3, 1).
        eff.transform.SetScale(new Vector3(scale, scale, 1f));
        eff.SetIndex(mEffectCount);
        eff.SetRelativePosition(attach, offset);
        // The caller's callback runs first with the invoker still alive, then StopEffect removes
        // and destroys it, so a damage number never repeats.
        eff.SetOnEndListener(
            (inv) =>
            { 
                if (onEndAnim != null)
                {
                    onEndAnim(inv as EffectInvoker);
                }
                this.StopEffect(inv);
            }
        );
        if (_delayListenerList != null)
        {
            eff.SetOnDelayListenerList(_delayListenerList);
        }
        // Damage numbers always ignore slow motion and use the Damage sort layer, whatever the
        // caller passes.
        eff.SetIgnoreSlow(true);

        eff.SetSortOrder((int)eEffectSortLayer.Damage);
        eff.SetSpeed(mSpeed);

        // Regene needs a HealRegeneCount on the template and gets no sprite format; every other
        // type needs a DamageCount.
        if (damageType == eDamageType.Regene)
        {
            HealRegeneCount hrc = eff.GetComponent<HealRegeneCount>();
            hrc.SetDamage(damage);
        }
        else
        {
            DamageCount dc = eff.GetComponent<DamageCount>();
            dc.SetSpriteNameFormat(spriteFormat);

            // With the 2048 flag set the number shows a miss instead of the damage value.
            if (Util.IsBit((uint)specialAttackBitArray, 2048u))
            {
                dc.SetMiss();
            }
            else
            {
                dc.SetDamage(damage);
            }
        }

        eff.Play(delay, true);
        mPlayingList.Add(eff);

        // Follow-up effects run for Attack and Guard only. An ability effect group that claims the
        // flags wins; only when none does, the 512 flag plays the critical effect at the same
        // attach point, offset, scale and delay.
        if (damageType != eDamageType.Regene && damageType != eDamageType.Heal)
        {
            BaseEffectGroupAction action = this.GetSpecialAttackEffectCdList(specialAttackBitArray, combo);
            if (action != null)
            {
                // This group type also needs the combo count, set before SetAddData.
                if (action is EffectGroup300007)
                {
					((EffectGroup300007)action).SetComboNum(combo);
                }
                action.SetAddData(false, true, attach, offset, scale, delay);
            }
            else
            {
                uint bitArray = (uint)specialAttackBitArray;
                if (Util.IsBit(bitArray, 512u))
                {
                    this.SetNoneEffectGroupType(eEffectCd.SpecialAttackCritical, attach, offset, scale, delay);
                }
            }
        }
        return eff;
    } // _def_PlayDamage

    public void PlayGoalLanthanumEffect()
    {
        // Plays one looping effect on each transform FindChildren collects under the goal object
        // with a name starting with "flame"; with no match nothing plays.
        GameObject goal = SingletonMonoBehaviour<BattleManager>.Instance.Map.GetGoalObject();
        List<Transform> list = new List<Transform>();
        goal.transform.FindChildren((t) => { return t.name.StartsWith("flame"); }, ref list);

        for (int i = 0, n = list.Count; i < n; ++i)
        {
            this.PlayEffect(this.GetBuilder()
                             .SetCode((int)eEffectCd.GoalLanthanum)
                             .SetRelativePosition(list[i], Vector3.zero)
                             .SetLoop(true));
        }
    }

    public void PlayGoalEffect(BattleTeam team)
    {
        // Three looping effects on the team: confetti at z 1.15, a mirrored copy (x scale -1)
        // starting 0.1 s later at the same spot, and glitter at z -1.15. Each call takes
        // GetBuilder again, which clears the previous settings.
        this.PlayEffect(this.GetBuilder()
                         .SetCode((int)eEffectCd.SpecialAttackConfetti)
                         .SetSortLayer(eEffectSortLayer.Attach)
                         .SetRelativePosition(team.transform, new Vector3(0f, 2.2f, 1.15f))
                         .SetLoop(true));
        this.PlayEffect(this.GetBuilder()
                         .SetCode((int)eEffectCd.SpecialAttackConfetti)
                         .SetSortLayer(eEffectSortLayer.Attach)
                         .SetRelativePosition(team.transform, new Vector3(0f, 2.2f, 1.15f))
                         .SetDelay(0.1f)
                         .SetScale(new Vector3(-1f, 1f, 1f))
                         .SetLoop(true));
        this.PlayEffect(this.GetBuilder()
                         .SetCode((int)eEffectCd.SpecialAttackGlitter)
                         .SetSortLayer(eEffectSortLayer.Attach)
                         .SetRelativePosition(team.transform, new Vector3(0f, 2.2f, -1.15f))
                         .SetLoop(true));
    }

    public void StopEffect(AbEffectInvoker invoker)
    {
        // Removing from the list first keeps UpdateEffects from touching the object again; Destroy
        // itself takes effect at the end of the frame. An invoker not in the list is only
        // destroyed.
        mPlayingList.Remove(invoker);

        if (invoker != null)
        {
            GameObject go = invoker.gameObject;
            if (go != null)
            {
                UnityEngine.Object.Destroy(go);
            }
        }
        invoker = null;
    }

    /// <summary>
    /// Like StopEffect but destroys at once; invoker must not be null here.
    /// </summary>
    public void StopEffectImmediate(AbEffectInvoker invoker)
    {
        mPlayingList.Remove(invoker);
        UnityEngine.Object.DestroyImmediate(invoker.gameObject);
        invoker = null;
    }

    public void ReserveLoopFinish(AbEffectInvoker invoker, Action<AbEffectInvoker> onStopped = null)
    {
        // Does not stop the effect now: it swaps the end listener so the current loop finishes and
        // StopEffect then removes it instead of RepeatEffect replaying it, with onStopped run
        // before the destroy. A null invoker gets the callback at once, with null.
        if (invoker == null)
        {
            if (onStopped != null)
            {
                onStopped(invoker);
            }
            return;
        }

        if (onStopped == null)
        {
            invoker.SetOnEndListener(StopEffect);
        }
        else
        {
            invoker.SetOnEndListener(
            (e) =>
            {
                onStopped(e);
                StopEffect(e);
            }
            );
        }
    }

    void RepeatEffect(AbEffectInvoker invoker)
    {
        // Restarts with no delay; the clone keeps its list entry and end listener, so it loops
        // until that listener is changed.
        invoker.Play(0f);
    }

    void LoadCommonEffects()
    {
        // Three batches, each in its own coroutine so they load side by side: effects from asset
        // bundles, damage numbers and other prefabs from Resources paths, and one Mecanim effect
        // from an asset bundle. Codes already in the table are skipped.
        Dictionary<int, string> dict;

        dict = new Dictionary<int, string>()
        {
            {(int)eEffectCd.ByAttackMovementParticleSpeedUp, "ef_stateUpATK"},
            {(int)eEffectCd.ByAttackMovementParticleDefenseUp, "ef_stateUpDEF"},
            {(int)eEffectCd.ByAttackMovementParticleSpeedDown, "ef_stateDownATK"},
            {(int)eEffectCd.ByAttackMovementParticlePoison, "ef_statePoison"},
            {(int)eEffectCd.ByAttackMovementParticleSleep, "ef_stateSleep"},
            {(int)eEffectCd.ByAttackMovementParticleParalysis, "ef_stateParalysis"},
            {(int)eEffectCd.ByAttackMovementParticleFreeze, "ef_stateIce"},
            {(int)eEffectCd.ByAttackMovementParticleHeal, "ef_stateRecovery"},
            {(int)eEffectCd.SpecialAttackPoison, "ef_poisonBall_hit"},
            {(int)eEffectCd.AttackCommandCancelAttack, "uef_commandCanselBlue"},
            {(int)eEffectCd.AttackCommandCanceldef, "uef_commandCanselRed"},
            {(int)eEffectCd.SpecialAttackConfetti, "uef_cracker"},
            {(int)eEffectCd.SpecialAttackGlitter, "uef_glitter"},
            {(int)eEffectCd.SpecialAttackWeight, "ef_weight_hit"},
        };
        
        LoadSingleEffects(dict, false);

        dict = new Dictionary<int, string>()
        {           
            {(int)eEffectCd.MovementParticleAttack, "Battle/DamageCount/DamageCountAttack"},
            {(int)eEffectCd.MovementParticleDef, "Battle/DamageCount/DamageCountShield"},
            {(int)eEffectCd.MovementParticleHeal, "Battle/DamageCount/DamageCountHeal"},
            {(int)eEffectCd.MovementParticleRegene, "Battle/DamageCount/DamageCountHealS"},
            {(int)eEffectCd.SpecialAttackQuaverweapon, "Debug/Model/Weapon/wp_0600/Prefab/wp_0600"},
            {Command000107.RobberedCommandBalloonId, "Battle/RobberedCommandBalloon"},
            {(int)eEffectCd.SpecialAttackCritical, "Battle/Ability/AbilityCritical"},
        };
        LoadSingleEffects(dict, true);

        dict = new Dictionary<int, string>()
        {
            {(int)eEffectCd.GoalLanthanum, "ef_goalLanthanum"},
        };
        LoadMecanimSingleEffects(dict, false);
    }

    void LoadEffectFromAssetBundle(string assetBundleName, Action<Animator> onLoaded)
    {
        // The callback receives the bundle name and loaded asset; the asset's Animator, or null
        // when it has none, goes to onLoaded.
        this.StartCoroutine(
            TorokkoResource.LoadAssets<GameObject>
            (
            (name, asset) =>
            {
                // The first load of a bundle name is recorded; a repeat load of the same name is
                // released again.
                if (m_LoadedAssetBundleNameList.Contains(name))
                {
                    TorokkoResource.Release(name);
                }
                else
                {
                    m_LoadedAssetBundleNameList.Add(name);
                }

                if (onLoaded != null)
                {
                    onLoaded(asset.GetComponent<Animator>());
                }
            },
            eAssetType.Effect,
            gameObject,
            new object[] { assetBundleName})); //_def_TorokkoResource.LoadAssets<GameObject>
    } //_def_LoadEffectFromAssetBundle

    IEnumerator LoadEffectsCommonCoroutine(Dictionary<int, string> effectPaths, 
                                           bool fromResource,
                                           Func<Animator, AbEffectInvoker> onSettingTemplete)
    {
        /// リソースから取得するか、アセットバンドルから取得するか
        Action<string, Action<Animator>> loadAction;
        // Resources.Load is synchronous, so this path calls onLoaded before returning and the wait
        // loop below never yields.
        if (fromResource)
        {
            loadAction = (path, onLoaded) =>
            {
                Animator anim = Resources.Load<Animator>(path);

                if (onLoaded != null)
                {
                    onLoaded(anim);
                }
            };
        }
        else
        {
            loadAction = LoadEffectFromAssetBundle;
        }

        // Templates load one at a time: each waits for its callback, and the coroutine yields a
        // frame after storing each.
        foreach (KeyValuePair<int, string> kvp in effectPaths)
        {
            if (mOriginalEffectDict.ContainsKey(kvp.Key))
            {
                continue;
            }
            string path = kvp.Value;
            Animator prefab = null;
            bool isLoaded = false;
            // The callback may come at once (Resources) or on a later frame (asset bundle); the
            // two locals let the loop wait for either.
            loadAction(path, (anim) => { isLoaded = true; prefab = anim; });

            while (!isLoaded)
            {
                yield return null;
            }

            // A missing prefab is logged and left out of the table, so a later load request can
            // try the code again.
            if (prefab == null)
            {
                Debug.LogError(path + " not exists.");
                continue;
            }

            // The template is a copy under m_RootPrefabAttach on the "3D" layer;
            // AnimationUtility.AddEventOnFinished is given "OnEndEffect" and the Animator is
            // disabled so the template does not play itself.
            Animator effect = UnityEngine.Object.Instantiate(prefab);
            Transform effectTransform = effect.transform;
            effectTransform.SetParent(m_RootPrefabAttach, false);
            effectTransform.SetLayer("3D");
            AnimationUtility.AddEventOnFinished(effect, "OnEndEffect");
            effect.enabled = false;

            // The factory adds the invoker component and returns it; the table stores that
            // invoker, not the Animator.
            AbEffectInvoker invoker = onSettingTemplete(effect);

            mOriginalEffectDict[kvp.Key] = invoker;
            yield return null;
        }
    }

    public void LoadSingleEffects(Dictionary<int, string> effectPaths, bool fromResource = true)
    {
        // fromResource defaults to true, so paths are read as Resources paths unless false is
        // passed; null or empty input starts nothing.
        if (effectPaths == null || effectPaths.Count <= 0)
        {
            return;
        }
        this.StartCoroutine(this.LoadEffectsCommonCoroutine(effectPaths, fromResource, (effect) =>
        {
            effect.enabled = false;
            EffectInvoker inv = effect.gameObject.AddComponent<EffectInvoker>();
            inv.Init(effect);
            return inv;
        }));
    }

    public void LoadEffectModel(Dictionary<int, ModelEffectInitData> effectIds)
    {
        // Each entry is loaded by its model id from its own asset type and wrapped in an
        // EffectObjectInvoker; null or empty input starts nothing.
        if (effectIds == null || effectIds.Count <= 0)
        {
            return;
        }
        this.StartCoroutine(this.LoadEffectModelCoroutine(effectIds));
    }

    IEnumerator LoadEffectModelCoroutine(Dictionary<int, ModelEffectInitData> effectIds)
    {
        // Models load strictly one after another because each inner load coroutine is awaited.
        foreach (KeyValuePair<int, ModelEffectInitData> kvp in effectIds)
        {
            ModelEffectInitData effectData = kvp.Value;
            int id = kvp.Key;
            if (mOriginalEffectDict.ContainsKey(id))
            {
                continue;
            }
            // Marks the id as loading so a second request for it is skipped; the entry stays null
            // until the callback stores the template.
            mOriginalEffectDict[id] = null;

            yield return this.StartCoroutine(
                TorokkoResource.LoadAssets<GameObject>
                (
                (bundleName, prefab) =>
                {
                    // A bundle name already recorded is released and no template is built for this
                    // id.
                    if (m_LoadedAssetBundleNameList.Contains(bundleName))
                    {
                        TorokkoResource.Release(bundleName);
                        return;
                    }
                    
                    // Unlike the Animator path, nothing is disabled here; the copy is only
                    // parented under m_RootPrefabAttach and moved to the "3D" layer.
                    GameObject modelEffect = UnityEngine.Object.Instantiate(prefab);
                    Transform effectTransform = modelEffect.transform;
                    effectTransform.SetParent(m_RootPrefabAttach, false);
                    effectTransform.SetLayer("3D");

                    EffectObjectInvoker inv = modelEffect.AddComponent<EffectObjectInvoker>();
                    inv.Init(modelEffect);

                    mOriginalEffectDict[id] = inv;
                },
                effectData.assetType,
                gameObject,
                new object[] { effectData.modelId }));
        }
    }

    public void LoadMecanimSingleEffects(Dictionary<int, string> effectPaths, bool fromResource = true)
    {
        if (effectPaths == null || effectPaths.Count <= 0)
        {
            return;
        }
        // The shared coroutine has already disabled the Animator before this factory runs.
        this.StartCoroutine(this.LoadEffectsCommonCoroutine(effectPaths, fromResource, (effect) =>
        {
            MecanimEffectInvoker inv = effect.gameObject.AddComponent<MecanimEffectInvoker>();
            inv.Init(effect);
            return inv;
        }));
    }

    public void LoadJointModel(Dictionary<int, BattleJointEffectData> effectModels)
    {
        if (effectModels == null || effectModels.Count <= 0)
        {
            return;
        }
        this.StartCoroutine(this.LoadJointModelCoroutine(effectModels));
    }

    IEnumerator LoadJointModelCoroutine(Dictionary<int, BattleJointEffectData> effectModels)
    {
        // Same one-at-a-time loading and null loading marker as LoadEffectModelCoroutine, but from
        // the WeaponModel asset type.
        foreach (KeyValuePair<int, BattleJointEffectData> kvp in effectModels)
        {
            if (mOriginalEffectDict.ContainsKey(kvp.Key))
            {
                continue;
            }
            mOriginalEffectDict[kvp.Key] = null;

            yield return this.StartCoroutine(
                TorokkoResource.LoadAssets<GameObject>
                (
                (bundleName, prefab) =>
                {
                    if (m_LoadedAssetBundleNameList.Contains(bundleName))
                    {
                        TorokkoResource.Release(bundleName);
                        return;
                    }
                    
                    // An empty parent holds the model, turned so its local right axis points along
                    // the parent's forward axis; turning the parent's forward direction then also
                    // turns the model's x axis.
                    GameObject beam = new GameObject();
                    Transform beamTransform = beam.transform;
                    GameObject modelEffect = GameObject.Instantiate(prefab, beamTransform, false);
                    modelEffect.transform.right = beamTransform.forward;
                    beamTransform.SetParent(m_RootPrefabAttach, false);
                    beamTransform.SetLayer("3D");

                    JointEffectInvoker inv = beam.AddComponent<JointEffectInvoker>();
                    // Destination and tiling names come from the joint data here; PlayJointEffect
                    // later supplies target and team through Set.
                    inv.Initialize(kvp.Value.DestinationName, kvp.Value.TilingTargetName);

                    mOriginalEffectDict[kvp.Key] = inv;
                },
                eAssetType.WeaponModel,
                gameObject,
                new object[] { kvp.Value.ModelId }));
        }
    } //_def_LoadJointModelCoroutine
}
