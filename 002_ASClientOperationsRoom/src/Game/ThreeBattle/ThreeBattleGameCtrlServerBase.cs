/*
 * Declares ThreeBattleGameCtrlServerBase, a subclass of NormalBattleGameCtrlServerBase whose
 * regions are all empty, with no fields, methods or overrides. Every member and call therefore
 * resolves to the base class unchanged.
 */
using ASBattleMasterData;

using ASClientOperations.Room.Game;
using ASClientOperations.Room.Game.Base;

using ASClientOperations.Room.RequestEvent;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.NormalBattle;

namespace ASClientOperations.Room.Game.ThreeBattle
{
	#region ThreeBattleGameCtrlServerBase

	public class ThreeBattleGameCtrlServerBase : NormalBattleGameCtrlServerBase
	{

		#region delegate
		#endregion

		// ==================== public変数 ====================

		// ==================== private 変数 ====================


		// ==================== delegate ====================

		#region delegate

		#endregion

		// ==================== accesser ====================

		#region オーバーライド関数

		#endregion
	}

	#endregion
}
