/*
 * Reads JSON through JsonUtility. LoadArray reads a top-level array by wrapping it as the list
 * field of ListWrapper and returning that field.
 */
using System;
using UnityEngine;

/// <summary>
/// JsonUtilityの読み込み口. JsonUtilityが読めない配列のJSONはListWrapperで包んで読む
/// </summary>
public static class UnityJSONWrapper
{
	/// <summary>
	/// 配列を1つだけ持つ入れ物. JSONでは{"list":[...]}
	/// </summary>
	[Serializable]
	public class ListWrapper<T>
	{
		public T[] list;

		public ListWrapper()
		{
		}

		public ListWrapper(T[] initList)
		{
			list = initList;
		}
	}

	public static T Load<T>(string json)
	{
		return JsonUtility.FromJson<T>(json);
	}

	/// <summary>
	/// JSONの配列([...])を読む
	/// </summary>
	public static T[] LoadArray<T>(string json)
	{
		// "[1,2]" becomes {"list":[1,2]}, so the field name must stay list to match this key.
		return Load<ListWrapper<T>>("{\"list\":" + json + "}").list;
	}
}
