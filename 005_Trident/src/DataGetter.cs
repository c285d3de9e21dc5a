using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Typed reads from the dictionaries the JSON parser gives (numbers come as long or double).
/// A missing key or null value gives the type's default; unless nullable is set, that is logged.
/// </summary>
public static class DataGetter
{
	public static T GetDictData<T>(this Dictionary<string, object> dict, string key, bool nullable = false)
	{
		object value;
		if (dict == null || !dict.TryGetValue(key, out value) || value == null)
		{
			if (!nullable)
			{
				Debug.LogWarning("DataGetter: no value for key " + key);
			}
			return default(T);
		}
		return Convert<T>(value);
	}

	// 無い場合は0
	public static int GetDictDataIntZ(this Dictionary<string, object> dict, string key)
	{
		return GetDictData<int>(dict, key, true);
	}

	// 文字列の辞書から型変換して取得. 無い場合はdefault
	public static T GetStringDictData<T>(Dictionary<string, string> dict, string key)
	{
		string value;
		if (dict == null || !dict.TryGetValue(key, out value) || value == null)
		{
			return default(T);
		}
		return Convert<T>(value);
	}

	// リストの各要素をcreateで変換. 無い場合はnull
	public static List<T> GetDictDataList<T>(Dictionary<string, object> dict, string key, Func<object, T> create)
	{
		List<object> list = GetDictData<List<object>>(dict, key, true);
		if (list == null)
		{
			return null;
		}
		List<T> ret = new List<T>(list.Count);
		foreach (object data in list)
		{
			ret.Add(create(data));
		}
		return ret;
	}

	private static T Convert<T>(object value)
	{
		if (value is T)
		{
			return (T)value;
		}
		return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}
}
