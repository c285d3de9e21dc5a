/*
 * Command IDs used in command effects, given as plain integers cast to CommandID.
 */
using ASBattleMasterData;

/// <summary>
/// コマンド演出で固定して使うコマンドID(Command{id:000000}クラスの番号)
/// </summary>
public static class CommandConst
{
	public const CommandID NARUTAKI_ID = (CommandID)29;
	public const CommandID BLANCKET_ID = (CommandID)83;
}
