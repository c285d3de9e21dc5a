/*
 * Plays the ice field command, which spawns a snow field command object. Activate sets
 * m_IsCommandObject and starts the animation. When the base calls CommandObjectCreate, the ice
 * field effect is attached to the object's target with UV animation. Its invoker is handed to the
 * CommandObject000023 action so that action can manage the effect. CommandObjectEnd clears the
 * flag, so later create callbacks are ignored until the next Activate.
 */
using ASBattleMasterData;

// 【000129】氷原
public class Command000129 : BaseCommandAction
{
    // テスト用エフェクトID
    public static readonly int IceField = 12901;

    /// <summary>
    /// Gates CommandObjectCreate: true from Activate until CommandObjectEnd, false otherwise.
    /// </summary>
    private bool m_IsCommandObject = false;

    /// <summary>
    /// 出現させるコマンドオブジェクトのID
    /// </summary>
    public override CommandObjectID commandObjectId
    {
        // The base class reads this to choose which command object to spawn.
        get { return CommandObjectID.SnowField; }
    }

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        // Returning true goes with the full resource path returned by GetEffectPaths.
        return true;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(IceField, "Effects/SingleEffects/ef_iceField/Prefab/ef_iceField");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        m_IsCommandObject = true;

        // テスト用アニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);
    }

    // コマンドオブジェクトの出現
    protected override void CommandObjectCreate(UnityEngine.GameObject target, BaseCommandObjectAction commandObjectAction)
    {
        // 「氷原」ではない。
        if (!m_IsCommandObject)
            return;

        // Any other action type is ignored, even while the flag is set.
        if (commandObjectAction is CommandObject000023)
        {
            EffectInvoker invoker = null;

            invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
                SetCode(IceField).
                SetRelativePosition(target.transform, TorokkoConst.SHIELD_FREEZING_ZONE_2D_POSITION_OFFSET).
                SetUvAnimation(true));

            // The is check just above guarantees this cast is not null.
            var eventAction = commandObjectAction as CommandObject000023;
            // The invoker is handed over so the command object holds the effect it started.
            eventAction.SetActivateInvoker(invoker);
        }
    }

    // コマンドオブジェクトの終了
    protected override void CommandObjectEnd()
    {
        // Base cleanup runs before the flag is cleared.
        base.CommandObjectEnd();
        m_IsCommandObject = false;
    }
}
