/*
 * Maps key 1000001 to treasure resource ID 800; RESID_TREASURE must stay declared above the table.
 */
using System.Collections.Generic;

/// <summary>
/// リソース取り扱い命名規約携帯
/// </summary>
public class ResourceConst
{
	public static readonly uint RESID_TREASURE = 800;

	public static readonly Dictionary<ulong, uint> RESID_TREASURE_DIC = 
		new Dictionary<ulong, uint>()
		{
			{1000001, RESID_TREASURE}
		};
}
