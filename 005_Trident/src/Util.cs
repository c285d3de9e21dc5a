/*
 * Stateless helpers: bit tests and edits on uint masks, a platform code, paths under
 * persistentDataPath, hex formatting, reparenting, and reuse of pooled components for list data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 汎用処理(ビット操作, パス, 端末種別)
/// </summary>
public static class Util
{
	// ビット ////////////////////////////////////////

	/// <summary>
	/// bitが全て立っているか
	/// </summary>
	public static bool IsBit(uint value, uint bit)
	{
		// A bit of 0 is always true. With value 0b0110, bit 0b0100 is true but 0b1100 is false.
		return (value & bit) == bit;
	}

	/// <summary>
	/// bitのどれか一つでも立っているか
	/// </summary>
	public static bool IsAnyOneBit(uint value, uint bit)
	{
		return (value & bit) != 0;
	}

	public static uint GetBit(uint value, uint mask)
	{
		return value & mask;
	}

	public static void SetBit(ref uint value, uint bit)
	{
		value |= bit;
	}

	public static void ResetBit(ref uint value, uint bit)
	{
		value &= ~bit;
	}

	public static uint CountBit(uint value)
	{
		uint count = 0;
		// Each pass clears the lowest set bit, so the loop runs once per set bit; 0b1011 takes
		// three passes.
		for (; value != 0; value &= value - 1)
		{
			count++;
		}
		return count;
	}

	// 端末 ////////////////////////////////////////

	/// <summary>
	/// 1:iOS 2:Android
	/// </summary>
	public static int GetOSType()
	{
		// Every platform except the iPhone player, the editor included, reports 2.
		return Application.platform == RuntimePlatform.IPhonePlayer ? 1 : 2;
	}

	// パス ////////////////////////////////////////

	/// <summary>
	/// ダウンロードデータの置き場所(末尾に/)
	/// </summary>
	public static string GetDownloadDataPath()
	{
		return Application.persistentDataPath + "/";
	}

	public static string MakeDownloadDataPath(string fileName, string dirPath = null)
	{
		// A null dirPath becomes empty, which Path.Combine skips, leaving the base path plus
		// fileName.
		return Path.Combine(GetDownloadDataPath(), dirPath ?? string.Empty, fileName);
	}

	public static void CreateDownloadDataDirectory(string subPath = null)
	{
		Directory.CreateDirectory(Path.Combine(GetDownloadDataPath(), subPath ?? string.Empty));
	}

	public static string MakeDocumentPath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static void CreateDocumentDirectory()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
	}

	public static string GetFileName(string path)
	{
		return Path.GetFileName(path);
	}

	public static string GetDirectoryPath(string path)
	{
		return Path.GetDirectoryName(path);
	}

	public static string ToHexString(byte[] bytes)
	{
		StringBuilder builder = new StringBuilder(bytes.Length * 2);
		foreach (byte b in bytes)
		{
			// Two lowercase digits per byte: {0x0A, 0xFF} gives "0aff".
			builder.Append(b.ToString("x2"));
		}
		return builder.ToString();
	}

	// オブジェクト ////////////////////////////////////////

	/// <summary>
	/// childをparentの子にしてローカル座標を初期化
	/// </summary>
	public static void Attach(GameObject parent, GameObject child)
	{
		Transform transform = child.transform;
		transform.SetParent(parent.transform, false);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// datasの数だけitemsを使い回し, 足りない分はprefabから作る. 余りはonHideに渡す
	/// </summary>
	public static void InstantiateAndRecycle<T, TData>(T prefab, ref List<T> items, IList<TData> datas, Action<T, TData> onSet, Action<T> onHide) where T : Component
	{
		for (int i = 0; i < datas.Count; i++)
		{
			// items only grows. Existing entries are reused in order, and new ones are
			// instantiated with no parent.
			if (i >= items.Count)
			{
				items.Add(UnityEngine.Object.Instantiate(prefab));
			}
			onSet(items[i], datas[i]);
		}
		// Extra items stay in the list for later reuse, and onHide runs on them on every call.
		for (int i = datas.Count; i < items.Count; i++)
		{
			onHide(items[i]);
		}
	}
}
