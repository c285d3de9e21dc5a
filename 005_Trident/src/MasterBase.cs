/*
 * Generic base for lazily created singleton tables. Create reads a file through FileManager, or
 * CreateFromJson parses a given string; in both cases the derived onParse fills m_Dic, and the
 * static accessors then read it. Static fields belong to each closed generic type, so every
 * derived table has its own s_Instance. Loading starts only from the NONE state, and Release
 * discards the instance so that the next call loads again. A parse that fails, throws or yields no
 * entries flags ERROR_INVALID_DATA and empties the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static FileIO;

public abstract class MasterBase<T, U> where T : new()
{
	/// <summary>
	/// Bit flags combined in m_uState; ERROR_CHECK is the mask IsError tests, so any single error
	/// bit makes it report true.
	/// </summary>
	protected enum eState
	{
		NONE							= 0x00,
		ERROR_FILE_NONE					= 0x01,
		ERROR_FILE_PATH_IS_OVER_LENGTH	= 0x02,
		ERROR_INVALID_DATA				= 0x04,
		ERROR_ETC						= 0x08,
		FILE_LOADING					= 0x10,
		FILE_LOAD_COMPLEATE				= 0x20,


		ERROR_CHECK						= ERROR_FILE_NONE
										| ERROR_FILE_PATH_IS_OVER_LENGTH
										| ERROR_INVALID_DATA
										| ERROR_ETC
	}

	public string m_FileName { get; private set; }
	private uint m_uState;
	protected static MasterBase<T, U> s_Instance = null;
	protected Dictionary<string, U> m_Dic;

	public static void Create(string fileName, bool isAsync = false)
	{
		if (s_Instance == null)
		{
			s_Instance = new T() as MasterBase<T, U>;
			s_Instance.m_uState = (uint)eState.NONE;
		}

		// Once a load has started or finished, the state is no longer NONE, so repeated calls do
		// nothing until Release.
		if (s_Instance.m_uState == (uint)eState.NONE)
		{
			s_Instance.m_uState = (uint)eState.FILE_LOADING;

			var path = s_Instance.makeFullPath(fileName);
			s_Instance.m_FileName = Util.GetFileName(path);

			// The previous dictionary is emptied and replaced, so readers see no data until the
			// new parse succeeds.
			ClearDic();
			s_Instance.m_Dic = new Dictionary<string, U>();

			// Success goes to onRead and failure to onFaild. Both return early when s_Instance is
			// null, which happens if Release ran before the callback.
			FileManager.Read(
				path,
				onRead,
				onFaild,
				null,
				isAsync
			);
		}
	}
	
	public static void CreateFromJson(string json) {
		if (s_Instance == null)
		{
			s_Instance = new T() as MasterBase<T, U>;
			s_Instance.m_uState = (uint)eState.NONE;
		}

		if (s_Instance.m_uState == (uint)eState.NONE)
		{
			s_Instance.m_uState = (uint)eState.FILE_LOADING;

			ClearDic();
			s_Instance.m_Dic = new Dictionary<string, U>();

			try
			{
				// A table that parses but holds zero entries also counts as invalid.
				if (!s_Instance.onParse(json) || GetCount() <= 0)
				{
					Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);
				}
			}
			catch (Exception e)
			{
				Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);
				// The flag is set before rethrowing so that the finally block clears the partly
				// filled table instead of marking it complete.
				throw e;
			}
			finally
			{
				if (Util.IsBit(s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA))
				{
					ClearDic();
				}
				else
				{
					Util.SetBit(ref s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLEATE);
				}
			}
		}
	}

	public static void Release()
	{
		ClearDic();

		s_Instance = null;
	}

	protected static void ClearDic()
	{
		if (s_Instance != null && s_Instance.m_Dic != null)
		{
			s_Instance.m_Dic.Clear();
			s_Instance.m_Dic = null;
		}
	}

	public static U Get(string key)
	{
		// Returns default(U), which is null for these string and class tables, when there is no
		// data or the key is absent.
		if( !IsEnableData() )
		{
			return default(U);
		}

		U ret;

		if( !s_Instance.m_Dic.TryGetValue( key, out ret ) )
		{
			return default(U);
		}

		return ret;
	}

	public static int GetCount()
	{
		if( !IsEnableData() )
		{
			return 0;
		}

		return s_Instance.m_Dic.Count;
	}

	/// <summary>配置データをリストで返します</summary>
	public static U[] ToArray()
	{
		if( !IsEnableData() )
		{
			return null;
		}

		return s_Instance.m_Dic.Values.ToArray();
	}

	/// <summary>配置データのキーリストで返します</summary>
	public static string[] ToArrayKey()
	{
		if( !IsEnableData() )
		{
			return null;
		}

		return s_Instance.m_Dic.Keys.ToArray();
	}



	/// <summary>
	/// An empty dictionary counts as no data, so every accessor treats a zero-entry table like an
	/// unloaded one.
	/// </summary>
	public static bool IsEnableData()
	{
		if( s_Instance != null &&
			s_Instance.m_Dic != null )
		{
			return 0 < s_Instance.m_Dic.Count;
		}

		return false;
	}

	public static bool IsReadComplete()
	{
		if (s_Instance != null)
		{
			return Util.IsBit(s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLEATE);
		}

		return false;
	}

	public static bool IsError()
	{
		if (s_Instance != null)
		{
			return Util.IsAnyOneBit(s_Instance.m_uState, (uint)eState.ERROR_CHECK);
		}

		return false;
	}


	protected abstract string makeFullPath(string fileName);

	protected abstract bool onParse(string strJson);



	private static void onRead(IFileReader reader)
	{
		if (s_Instance == null)
		{
			return;
		}

		// Same parse and flag sequence as CreateFromJson, applied to the whole text of the file.
		try
		{
			var str = reader.ReadToEnd();

			if (!s_Instance.onParse(str) || GetCount() <= 0)
			{
				Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);
			}
		}
		catch (Exception e)
		{
			Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);
			throw e;
		}
		finally
		{
			if (Util.IsBit(s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA))
			{
				ClearDic();
			}
			else
			{
				Util.SetBit(ref s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLEATE);
			}
		}
	}

	private static void onFaild(eError error)
	{
		if (s_Instance == null)
		{
			return;
		}

		// Maps reader errors to state bits. The dictionary stays empty, so IsEnableData stays
		// false while IsError turns true.
		switch (error)
		{
			case eError.FileNotFound:
				Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_FILE_NONE);
				break;
			case eError.FilePathIsOverLength:
				Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_FILE_PATH_IS_OVER_LENGTH);
				break;
			default:
				Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_ETC);
				break;
		}
	}
}
