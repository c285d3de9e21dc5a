/*
 * Base class for JSON-deserialized API records: Unity's serialization callbacks let subclasses
 * post-process fields, and the helpers convert raw values.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseAPIDeserializeData : BaseData, ISerializationCallbackReceiver
{
	public void OnBeforeSerialize()
	{
		//Serialize前の処理
	}

	public virtual void OnAfterDeserialize()
	{
		//Deserialize後の処理
	}

	protected ulong ParseToUnsignedLong( string value )
	{
		ulong val;
		var ret = ulong.TryParse( value, out val );
		if ( ret == true )
		{
			return val;
		}
		// Input that fails to parse yields 0.
		return 0;
	}

	protected bool ParseToBool( byte value )
	{
		return value != 0;
	}
}
