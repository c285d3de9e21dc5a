using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// スマート入力の挙動
/// </summary>
public class Command000046 : BaseCommandAction
{
	/// <summary>
	/// コマンド発動時の初期挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	public override void Activate(BattleTeam targetTeam)
	{
		// プレイヤーアニメ起動
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false);

		// The activate sound plays at once, with no effect attached.
		TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
	}
}
