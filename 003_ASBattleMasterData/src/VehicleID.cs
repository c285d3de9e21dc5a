/*
 * Gives vehicle kinds fixed unsigned numbers, with zero meaning none.
 */
namespace ASBattleMasterData {
	public enum VehicleID : uint {
		NONE = 0,
		TOROKKO = 1,
		MOLE_RIDER = 10001,
	}
}
