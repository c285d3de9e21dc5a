/*
 * Auto-matching response payload; adds no members to BaseResponseData.
 */
using System;

/// <summary>
/// オートマッチングAPIデータ.
/// </summary>
[Serializable]
public class AutoMatchingData : BaseResponseData
{
	public AutoMatchingData()
	{
    }
}
