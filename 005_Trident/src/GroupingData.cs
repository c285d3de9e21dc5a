/*
 * Adds nothing to BaseGroupingData; the constructor only passes the dictionary to the base.
 */
using System.Collections.Generic;

public class GroupingData : BaseGroupingData
{
	public GroupingData(Dictionary<string, object> _dicData) : base(_dicData)
	{
	}
}
