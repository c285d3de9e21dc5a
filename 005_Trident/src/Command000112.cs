/*
 * Plays the pursuit command from full resource paths. Activate only starts the Action2 animation.
 * Execute spawns one impact effect by the player's team and then three copies of the main effect
 * around the resolved position, all with no delay. It plays the execute sound once, straight away.
 * Hit plays only the hit sound. The command jumps and lands after 0.3 seconds.
 */
using ASBattleMasterData;

// 【000112】追いすがる
public class Command000112 : BaseCommandAction
{
    // テスト用エフェクトID
    private const int KEY_EFFECT_ID_01 = 11201;
    private const int KEY_EFFECT_ID_02 = 11202;

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return true;
    }

    protected override bool isJump
    {
        get
        {
            return true;
        }
    }

    protected override float landDelay
    {
        get
        {
            // Overrides the base landing delay with a fixed 0.3 seconds.
            return 0.3f;
        }
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID_01, "Effects/SingleEffects/ef_keepBack/Prefab/ef_keepBack");
        dictionary.Add(KEY_EFFECT_ID_02, "Effects/SingleEffects/ef_keepBack/Prefab/ef_keepBack_impact");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action2);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The impact effect is anchored to the player's team at (-1.5, 3, -2) and does not use the
        // resolved position.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
           SetCode(KEY_EFFECT_ID_02).
           SetRelativePosition(m_Player.Team.CachedTransform, new UnityEngine.Vector3(-1.5f, 3, -2f)));

        // エフェクト再生
        var relativeOffsets = new[]
        {
            new UnityEngine.Vector3(-2f, 0f, 1.55f),
            new UnityEngine.Vector3(-2f, 0f, -1.41f),
            new UnityEngine.Vector3(-2f, 0f, -4.37f)
        };

        // ３回出現させる
        for (var i = 0; i < relativeOffsets.Length; i++)
        {
            // 結果となる位置にエフェクト再生
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
                SetCode(KEY_EFFECT_ID_01).
                SetRelativePosition(m_Player.Team.CachedTransform, resultData.position, relativeOffsets[i]));
        }

        // Played once after the loop with no listener, at GetPosition rather than at the resolved
        // position.
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // Both sounds use GetPosition rather than target.Position, so every target hit plays at
        // the same place.
        TorokkoSound.PlayCommandHitSe(m_CommandId, GetPosition());
    }
}
