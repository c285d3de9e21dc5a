/*
 * Plays the radiance command. Activate starts the Action1 animation and plays the activate sound
 * at once. It also spawns the effect above the player's team with no delay, loaded from a full
 * resource path.
 */
using ASBattleMasterData;

// 【000111】光彩
public class Command000111 : BaseCommandAction
{
    // テスト用エフェクトID
    private const int KEY_EFFECT_ID = 11101;

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        // Returning true goes with the full resource path returned by GetEffectPaths.
        return true;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "Effects/SingleEffects/ef_Madonna/Prefab/ef_Madonna");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);

        // The sound plays at once, not when the effect starts, since no play listener is attached.
        TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());

        // 光彩
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID).
            SetRelativePosition(m_Player.Team.CachedTransform, new UnityEngine.Vector3(0, 3.49f, -1.3f)));
    }
}
