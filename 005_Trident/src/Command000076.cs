using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// 熊タックルの挙動
/// </summary>
public class Command000076 : BaseCommandAction
{
	/// <summary>
	/// コマンドオブジェクトIDを取得する
	/// </summary>
	public override ASBattleMasterData.CommandObjectID commandObjectId
	{
		get
		{
			// The tackle itself is handled by this command object; this class supplies only the
			// jump and the animation.
			return ASBattleMasterData.CommandObjectID._000020;
		}
	}

	/// <summary>
	/// ジャンプするかどうかを取得する
	/// </summary>
	protected override bool isJump
	{
		get { return true; }
	}

	/// <summary>
	/// 着地挙動の遅延時間
	/// </summary>
	protected override float landDelay
	{
		// The landing waits 0.1 s after execute.
		get { return 0.1f; }
	}

	/// <summary>
	/// コマンド発動時の初期挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	public override void Activate(BattleTeam targetTeam)
	{
		// プレイヤーアニメ起動
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false);
	}
}
