/*
 * Gives a jumping command its visuals and sounds. Activate starts the player's Unique1 animation
 * and turns them to face right, and CreateHitArea makes the hit area sweep right to left. Execute
 * spawns three copies of one effect in a row, then plays the activate sound. Hit only plays the
 * hit sound. GetEffectPaths maps the single effect key to its asset name, since
 * DoLoadFromResources returns false.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンド名「荒波切りかかり」[28]用クラス
/// </summary>
public class Command000028 : BaseCommandAction
{

	private const int KEY_EFFECT_ID = 2801;

    protected override bool isJump {
        get {
            return true;
        }
    }

    protected override float landDelay {
        get {
            return 0.2f;
        }
    }

    /// <summary>
    /// リソースの読み込みの有無.
    /// </summary>
    /// <returns></returns>
    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> effectPath = new Dictionary<int, string>();
        effectPath.Add(KEY_EFFECT_ID, "ef_cleave");
        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.Right, m_Player.transform);
    }


    protected override void CreateHitArea(BattleHitArea hitArea)
    {
       hitArea.FixAnimation(HitAreaAnimation.eDirection.RightToLeft);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // offsets, scales and delays are read by the same index, so all three arrays must keep the
        // same length, because the loop runs over offsets.Length. For example, i = 0 places the
        // effect at (0, -1.4, 1.55) with scale 1.6 after 0.01 s. Each later copy sits further back
        // along z, is smaller and starts later.
        Vector3[] offsets = new[]{ new Vector3(0f, -1.4f, 1.55f), new Vector3(0f ,-1.4f, -1.41f),  new Vector3( 0f, -1.4f,-4.37f)};
        Vector3[] scales = new[]{ new Vector3(1.6f, 1.6f,1f), new Vector3(1.5f, 1.5f,1f),  new Vector3(1.4f, 1.4f,1f)};
        float[] delays = new[] { 0.01f, 0.05f, 0.1f};
        // Every copy is placed relative to the team's cached transform, with the result position
        // as the shared base point.
        Vector3 position = resultData.position;
        for (int i = 0; i < offsets.Length; ++i)
        {
            BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).SetRelativePosition(m_Player.Team.CachedTransform, position, offsets[i]).SetScale(scales[i]).SetDelay(delays[i]));
        }
        TorokkoSound.PlayCommandActivateSe(m_CommandId,GetPosition());
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        TorokkoSound.PlayCommandHitSe(m_CommandId,GetPosition());
    }

}
