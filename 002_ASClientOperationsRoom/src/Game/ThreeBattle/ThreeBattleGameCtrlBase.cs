/*
 * Declares ThreeBattleGameCtrlBase as a subclass of NormalBattleGameCtrlBase that adds no fields,
 * methods or overrides. It therefore behaves exactly like its base, and any change in behaviour
 * has to be made in the base class.
 */
using ASBattleMasterData;

using ASClientOperations.Room.Game;
using ASClientOperations.Room.Game.Base;

using ASClientOperations.Room.RequestEvent;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.NormalBattle;

namespace ASClientOperations.Room.Game.ThreeBattle
{
	#region ThreeBattleGameCtrlBase

	public class ThreeBattleGameCtrlBase : NormalBattleGameCtrlBase
	{
		#region delegate

		#endregion

		// ==================== public変数 ====================

		// ==================== private 変数 ====================


		// ==================== delegate ====================

		#region delegate

		#endregion

		// ==================== accesser ====================
	}

	#endregion
}
