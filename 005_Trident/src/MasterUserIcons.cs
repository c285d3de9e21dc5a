/*
 * Loads the user icon table from a downloaded per-platform file, mapping each listed name to its
 * JSON group key. It also builds user icon names with a reused StringBuilder, writing digits by
 * repeated division instead of formatting.
 */
using System.Collections.Generic;
using System;
using System.Text;

public class MasterUserIcons : MasterBase<MasterUserIcons, string>
{
	public MasterUserIcons() { }

	private static class ToStringUInt
	{
		private static readonly uint[] s_CheckValueTable = new uint[]{
			0,
			1,
			10,
			100,
			1000,
			10000,
			100000,
			1000000,
			10000000,
			100000000,
			1000000000
		};

		private static readonly StringBuilder s_Builder = new StringBuilder();

		/// <summary>
		/// Writes value as exactly length digits, highest first, using table entry 10^(length-1) as
		/// the first divisor. Convert(42, 3) starts at 100 and yields "042"; a length of 0 starts
		/// at 0 and yields an empty string.
		/// </summary>
		public static string Convert(uint value, int length)
		{
			s_Builder.Length = 0;

			for(uint Check = s_CheckValueTable[length];
				0 < Check;
				Check /= 10)
			{
				s_Builder.Append((char)('0' + value / Check));
				value %= Check;
			}

			return s_Builder.ToString();
		}
	}

	private static class ToIconName
	{
		private const string HEAD = "userIcon_";
		private const string TAIL = "_thum";
		private static readonly StringBuilder s_Builder;

		public static string Convert( uint value )
		{
			// Cutting the builder back to HEAD's length keeps the prefix set by the static
			// constructor and drops the previous digits and tail, so one builder serves every
			// call.
			s_Builder.Length = HEAD.Length;
			// Five digits from divisor 10000 down, so 123 gives userIcon_00123_thum.
			for(uint Check = 10000;
				0 < Check;
				Check /= 10)
			{
				s_Builder.Append((char)('0' + value / Check));
				value %= Check;
			}

			s_Builder.Append(TAIL);

			return s_Builder.ToString();
		}

		static ToIconName()
		{
			// Capacity is sized for the head, five digits and the tail.
			s_Builder = new StringBuilder(HEAD, HEAD.Length + 5 + TAIL.Length);
		}
	}

	/// <summary>配置しているフォルダ名</summary>
	public static int GetAtlasNum()
	{
		return 1;
	}

	public static string GetAtlasName()
	{
		return "usericon_001";
	}

	public static string GetIconName(uint _id)
	{
		return ToIconName.Convert(_id);
	}

	protected override string makeFullPath(string fileName)
	{
		return Util.GetDownloadDataPath() + AssetBundles.Utility.GetPlatformPath() + "/" + fileName;
	}

	protected override bool onParse(string strJson)
	{
		var obj = CLMiniJSON.Json.Deserialize(strJson) as Dictionary<string, object>;
		foreach( var _masterData in obj )
		{
			var list = (List<object>)_masterData.Value;

			for (int i = 0; i < list.Count; i++)
			{
				m_Dic.Add((string)list[i], _masterData.Key);
			}
		}

		return true;
	}
}
