/*
 * Plays the loss power command. Activate starts the Action1 animation and, with no delay, a cast
 * effect above the player; the activate sound plays at the player's team when that effect starts.
 * Hit plays the hit effect attached to each target team it receives. No sound is played on a hit,
 * and the base Hit is not called.
 */
using ASBattleMasterData;

// 【000091】ロスパワー
public class Command000091 : BaseCommandAction
{
    // テスト用エフェクトID
    private const int KEY_EFFECT_ID1 = 9101;
    private const int KEY_EFFECT_ID2 = 9102;

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID1, "ef_lossPower");
        dictionary.Add(KEY_EFFECT_ID2, "ef_lossPower_hit");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);

        // 発動エフェクト
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
                SetCode(KEY_EFFECT_ID1).
                SetRelativePosition(m_Player.CachedTransform, new UnityEngine.Vector3(0, 1.5f, -1.3f)).
                SetOnPlayListener(() =>
                {
                    // The activate sound is placed at the player's team position rather than at
                    // GetPosition.
                    TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
                }));
    }

    /// <summary>
    /// Overrides without calling base.Hit, so the base hit handling is replaced. The effect follows
    /// target.CachedTransform at (0, 3.25, -1.6).
    /// </summary>
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // 決まったターゲットにエフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID2).
            SetRelativePosition(target.CachedTransform, new UnityEngine.Vector3(0, 3.25f, -1.6f)));
    }
}
