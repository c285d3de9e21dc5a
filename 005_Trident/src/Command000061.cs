/*
 * Guard command that reports CMD_GUARD as its object ID and uses a jump motion with a 0.1 s
 * landing delay. On activation it plays Unique1, passing 1f as the extra argument.
 */
using ASBattleMasterData;

/// <summary>
/// かばう
/// </summary>
public class Command000061 : BaseCommandAction
{
    public override CommandObjectID commandObjectId { get { return CommandObjectID.CMD_GUARD; } }

    protected override bool isJump { get { return true; } } // ジャンプモーション有り
    protected override float landDelay { get { return 0.1f; } } // 着地動作までのディレイ

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }
}
