/*
 * Extension helpers for Unity objects and strings. They read and write a Transform's local and
 * world position, scale and rotation one component at a time, reparent objects, set layers across
 * a whole hierarchy, search child trees and run a callback after a delay through a MonoBehaviour's
 * coroutine. ToStringFields writes an indented dump of an object's fields by reflection and
 * recurses into reference-typed fields. A shared static list stops it from expanding an object
 * already on the current path. The string helpers strip bracketed codes, measure display width by
 * UTF-8 byte count and write an int in kanji numerals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

static public class ClassExtension
{
	/// <summary>
	/// Because the receiver is passed by ref, the caller's own Vector3 variable is changed. It must
	/// be called on a variable or field, not on the value returned by a property such as
	/// transform.position.
	/// </summary>
	static public void AddX( this ref Vector3 vector3 , float x )
	{
		vector3.x += x ;
	}

	static public void SetLayer( this Transform trans , string layerName )
	{
		// NameToLayer returns -1 for a name that is not defined, and that value is passed on
		// unchanged.
		int layer = LayerMask.NameToLayer ( layerName ) ;
		ClassExtension.SetLayer ( trans , layer ) ;
	}

	static public void SetLayer( this Transform trans , int layer )
	{
		// Sets this object first, then every descendant depth-first through the recursive call, so
		// the whole subtree ends up on one layer.
		trans.gameObject.layer = layer ;

		foreach( Transform child in trans )
		{
			ClassExtension.SetLayer ( child , layer ) ;
		}
	}

	static public void AttachParent( this Transform trans , GameObject parent )
	{
		AttachParent( trans , parent.transform , Vector3.zero ) ;
	}

	static public void AttachParent( this Transform trans , Transform parent )
	{
		AttachParent( trans , parent , Vector3.zero ) ;
	}


	/// <summary>
	/// SetParent is called without a second argument, so the world pose is kept while reparenting.
	/// The local position and local scale are then overwritten, and the rotation is left as the
	/// reparent made it.
	/// </summary>
	static public void AttachParent( this Transform trans , Transform parent , Vector3 localPos )
	{
		trans.SetParent ( parent ) ;
		ClassExtension.SetPos ( trans , localPos ) ;
		ClassExtension.SetScale ( trans , Vector3.one ) ;

		// Zeroing both offsets last sets sizeDelta and anchoredPosition to zero. A RectTransform
		// therefore ends with its edges on its anchors, and the x and y of localPos do not
		// survive.
		RectTransform rect = trans as RectTransform ;
		if( rect != null )
		{
			rect.offsetMin = Vector2.zero ;
			rect.offsetMax = Vector2.zero ;
		}
	}

	#region Transform拡張メソッド
	// ローカル時のアクセサ.
	static public void SetPosX( this Transform t , float x ){ var pos=t.localPosition ; pos.x=x ; t.localPosition = pos ; }
	/// <summary>
	/// localPosition returns a Vector3 copy, so each setter here reads it, changes one field and
	/// assigns it back; changing the copy alone would not move the object.
	/// </summary>
	static public float GetPosX( this Transform t ){ return t.localPosition.x ; }
	static public void AddPosX( this Transform t , float x ){ var pos=t.localPosition ; pos.x+=x ; t.localPosition = pos ; }
	static public void SetPosY( this Transform t , float y ){ var pos=t.localPosition ; pos.y=y ; t.localPosition = pos ; }
	static public void AddPosY( this Transform t , float y ){ var pos=t.localPosition ; pos.y+=y ; t.localPosition = pos ; }
	static public float GetPosY( this Transform t ){ return t.localPosition.y ; }
	static public void SetPosZ( this Transform t , float z ){ var pos=t.localPosition ; pos.z=z ; t.localPosition = pos ; }
	static public float GetPosZ( this Transform t ){ return t.localPosition.z ; }
	static public void AddPosZ( this Transform t , float z ){ var pos=t.localPosition ; pos.z+=z ; t.localPosition = pos ; }
	static public void SetPos( this Transform t , float x , float y , float z ){ var pos=t.localPosition ; pos.x = x ; pos.y = y ; pos.z = z ; t.localPosition = pos ; }
	static public void SetPos( this Transform t , Vector3 pos ){ t.localPosition = pos ; }
	static public void AddPos( this Transform t , float x , float y , float z ){ var pos=t.localPosition ; pos.x += x ; pos.y += y ; pos.z += z ; t.localPosition = pos ; }
	static public void AddPos( this Transform t , Vector3 pos ){ var p=t.localPosition ; p += pos ; t.localPosition = p ; }
	static public Vector3 GetPos( this Transform t ){ return t.localPosition ; }

	// ワールド時のアクセサ.
	static public void SetWorldPosX( this Transform t , float x ){ var pos=t.position ; pos.x=x ; t.position = pos ; }
	static public float GetWorldPosX( this Transform t ){ return t.position.x ; }
	static public void SetWorldPosY( this Transform t , float y ){ var pos=t.position ; pos.y=y ; t.position = pos ; }
	static public float GetWorldPosY( this Transform t ){ return t.position.y ; }
	static public void SetWorldPosZ( this Transform t , float z ){ var pos=t.position ; pos.z=z ; t.position = pos ; }
	static public float GetWorldPosZ( this Transform t ){ return t.position.z ; }
	static public void SetWorldPos( this Transform t , float x , float y , float z ){ var pos=t.position ; pos.x = x ; pos.y = y ; pos.z = z ; t.position = pos ; }
	static public void SetWorldPos( this Transform t , Vector3 pos ){ t.position = pos ; }
	static public Vector3 GetWorldPos( this Transform t ){ return t.position ; }

	// ローカル時のアクセサ.
	static public void SetScaleX( this Transform t , float x ){ var sc = t.localScale ; sc.x=x ; t.localScale = sc ; }
	static public float GetScaleX( this Transform t ){ return t.localScale.x ; }
	static public void SetScaleY( this Transform t , float y ){ var sc = t.localScale ; sc.y=y ; t.localScale = sc ; }
	static public float GetScaleY( this Transform t ){ return t.localScale.y ; }
	static public void SetScaleZ( this Transform t , float z ){ var sc = t.localScale ; sc.z=z ; t.localScale = sc ; }
	static public float GetScaleZ( this Transform t ){ return t.localScale.z ; }
	static public void SetScale( this Transform t , float x , float y , float z ){ var sc=t.localScale ; sc.x = x ; sc.y = y ; sc.z = z ; t.localScale = sc ; }
	/// <summary>
	/// Writes one value to all three axes, so SetScale(t, 2) gives a local scale of (2, 2, 2).
	/// </summary>
	static public void SetScale( this Transform t , float scale ){ var sc=t.localScale ; sc.x = sc.y = sc.z = scale ; t.localScale = sc ; }
	static public void SetScale( this Transform t , Vector3 scale ){ t.localScale = scale ; }
	static public Vector3 GetScale( this Transform t ){ return t.localScale ; }

	// ローカル時回転.
	static public void SetRot( this Transform t , float deg_x , float deg_y , float deg_z ){ t.localRotation = Quaternion.Euler( deg_x , deg_y , deg_z ) ; }
	static public void SetRot( this Transform t , Vector3 deg ){ t.localRotation = Quaternion.Euler( deg ) ; }
	static public void SetRotX( this Transform t , float deg ){ t.localRotation = Quaternion.Euler( deg , t.localRotation.y , t.localRotation.z ) ; }
	/// <summary>
	/// Keeps the other two axes from localEulerAngles and replaces only y.
	/// </summary>
	static public void SetRotY( this Transform t , float deg ){ t.localRotation = Quaternion.Euler( t.localEulerAngles.x , deg , t.localEulerAngles.z ) ; }
	static public void SetRotZ( this Transform t , float deg ){ t.localRotation = Quaternion.Euler( t.localEulerAngles.x , t.localEulerAngles.y , deg ) ; }
	static public void AddRot( this Transform t , float deg_x , float deg_y , float deg_z )
	{
        // The current angles are read as Euler degrees and the deltas are added, so AddRot(0, 30,
        // 0) on a rotation of (0, 350, 0) builds Euler(0, 380, 0), which is the same as 20
        // degrees.
        var quat  = t.localRotation;
		deg_x += quat.eulerAngles.x ;
		deg_y += quat.eulerAngles.y ;
		deg_z += quat.eulerAngles.z ;
		t.localRotation = Quaternion.Euler( deg_x , deg_y , deg_z ) ;
	}
	static public void AddRotX( this Transform t , float deg ){ var quat  = t.localRotation ; deg += quat.eulerAngles.x ; t.localRotation = Quaternion.Euler( deg , quat.eulerAngles.y , quat.eulerAngles.z ) ; }
	static public void AddRotY( this Transform t , float deg ){ var quat  = t.localRotation ; deg += quat.eulerAngles.y ; t.localRotation = Quaternion.Euler( quat.eulerAngles.x , deg , quat.eulerAngles.z ) ; }
	static public void AddRotZ( this Transform t , float deg ){ var quat  = t.localRotation ; deg += quat.eulerAngles.z ; t.localRotation = Quaternion.Euler( quat.eulerAngles.x , quat.eulerAngles.y , deg ) ; }
	/// <summary>
	/// eulerAngles comes back in the 0 to 360 range, so a rotation set to -30 is read as 330.
	/// </summary>
	static public Vector3 GetRotDegree( this Transform t ){ return t.localRotation.eulerAngles ; }
	#endregion

	/// <summary>
	/// Decides whether a field is expanded as a nested block. It returns false for value types such
	/// as Vector3, which are printed inline through ToString. It also returns false for string and
	/// for arrays of primitives, decimal or string, which are printed as comma-joined lists.
	/// decimal is not a primitive, so decimal[] needs its own test.
	/// </summary>
	static private bool IsCheckClassType( FieldInfo f )
	{
		if( f.FieldType.IsClass == false )
		{
			return false ;
		}

		System.Type type = f.FieldType ;

		if( type == typeof( string ) || type == typeof( string[] ) || type == typeof( int[] ) || ( type.IsArray && ( type.GetElementType().IsPrimitive || type == typeof( decimal[] ) ) ) )
		{
			return false ;
		}

		return true ;
	}

	/// <summary>
	/// Joins the elements with commas and no spaces. A null array gives "null", an empty one gives
	/// an empty string, and a null element appears as "null", so { "a", null, "b" } becomes
	/// "a,null,b".
	/// </summary>
	static private string ToStringFieldsArray<T>(  T[] values )
	{
		if( values == null )
		{
			return "null" ;
		}
		if( values.Length == 0 )
		{
			return string.Empty ;
		}

		string str = ( values[0] != null ? values[0].ToString() : "null" ) ;
		for( int i = 1 ; i < values.Length ; i++ )
		{
			str += "," ;

			if( values[i] == null )
			{
				str += "null" ;
			}
			else
			{
				str += values[i] ;
			}
		}

		return str ;
	}

	/// <summary>
	/// Holds the chain of objects ToStringFields is writing at the moment, outermost first. Each
	/// call pushes its object and pops it in the finally block, so the list is empty again once the
	/// outermost call returns, even after an exception.
	/// </summary>
	static private List<object> toStringFieldsPath = new List<object>() ;

	static public string ToStringFields<T>( this T obj , string space , string objName ) where T : class
	{
		StringBuilder str = new StringBuilder() ;
		str.Append( space + "[" + objName + "]" + System.Environment.NewLine ) ;

		// An object that is already being written further up is not expanded again.
		if( toStringFieldsPath.Exists( o => object.ReferenceEquals( o , obj ) ) )
		{
			str.Append( space + "\t[...]" + System.Environment.NewLine ) ;
			return str.ToString() ;
		}
		// The push happens only after the repeat check, so the finally block pops exactly the
		// entry this call added.
		toStringFieldsPath.Add( obj ) ;
		try
		{

		space += "\t" ;
		List<FieldInfo> classFieldList = new List<FieldInfo>() ;

		// Fields are listed on the runtime type, not on T, so the dump shows the object's real
		// fields even when it arrives typed as object.
		FieldInfo[] fields = obj.GetType().GetFields( BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public ) ;
		foreach( FieldInfo f in fields )
		{
			string name = f.Name ;
			string value = f.GetValue( obj ) != null ? f.GetValue( obj ).ToString() : "null" ;

			// クラスは後から
			if( value != "null" && IsCheckClassType( f ) )
			{
				classFieldList.Add( f ) ;
			}
			else
			{
				string valueStr = string.Empty ;

				// 配列
				if( f.FieldType.IsArray )
				{
					System.Type type = f.FieldType ;

					if( type == typeof( bool[] ) )
					{
						valueStr = ToStringFieldsArray<bool>( f.GetValue( obj ) as bool[] ) ;
					}
					else if( type == typeof( byte[] ) )
					{
						valueStr = ToStringFieldsArray<byte>( f.GetValue( obj ) as byte[] ) ;
					}
					else if( type == typeof( sbyte[] ) )
					{
						valueStr = ToStringFieldsArray<sbyte>( f.GetValue( obj ) as sbyte[] ) ;
					}
					else if( type == typeof( char[] ) )
					{
						valueStr = ToStringFieldsArray<char>( f.GetValue( obj ) as char[] ) ;
					}
					else if( type == typeof( decimal[] ) )
					{
						valueStr = ToStringFieldsArray<decimal>( f.GetValue( obj ) as decimal[] ) ;
					}
					else if( type == typeof( double[] ) )
					{
						valueStr = ToStringFieldsArray<double>( f.GetValue( obj ) as double[] ) ;
					}
					else if( type == typeof( float[] ) )
					{
						valueStr = ToStringFieldsArray<float>( f.GetValue( obj ) as float[] ) ;
					}
					else if( type == typeof( int[] ) )
					{
						valueStr = ToStringFieldsArray<int>( f.GetValue( obj ) as int[] ) ;
					}
					else if( type == typeof( uint[] ) )
					{
						valueStr = ToStringFieldsArray<uint>( f.GetValue( obj ) as uint[] ) ;
					}
					else if( type == typeof( long[] ) )
					{
						valueStr = ToStringFieldsArray<long>( f.GetValue( obj ) as long[] ) ;
					}
					else if( type == typeof( ulong[] ) )
					{
						valueStr = ToStringFieldsArray<ulong>( f.GetValue( obj ) as ulong[] ) ;
					}
					else if( type == typeof( short[] ) )
					{
						valueStr = ToStringFieldsArray<short>( f.GetValue( obj ) as short[] ) ;
					}
					else if( type == typeof( ushort[] ) )
					{
						valueStr = ToStringFieldsArray<ushort>( f.GetValue( obj ) as ushort[] ) ;
					}
					else if( type == typeof( string[] ) )
					{
						valueStr = ToStringFieldsArray<string>( f.GetValue( obj ) as string[] ) ;
					}
				}
				else
				{
					// Auto-property backing fields are named like "<Speed>k__BackingField". With
					// indexStart 0 and the last '>' at index 6, Substring(1, 5) yields "Speed".
					int indexStart = name.IndexOf('<' );
					if( indexStart >= 0 )
					{
						name = name.Substring( indexStart + 1 , name.LastIndexOf('>') - 1 ) ;
					}

					valueStr = value ;
				}

				// Each inline field becomes one line of the form "[name][value]", one tab deeper
				// than the object's own "[objName]" header.
				str.Append( space + string.Format( "[{0}][{1}]" , name , valueStr ) + System.Environment.NewLine ) ;
			}
		}

		foreach( FieldInfo f in classFieldList )
		{
			string name = f.Name ;

			int indexStart = name.IndexOf('<' ) ;
			if( indexStart >= 0 )
			{
				name = name.Substring( indexStart + 1 , name.LastIndexOf('>') - 1 ) ;
			}

			if( f.FieldType.IsArray )
			{
				str.Append( space + "[" + name + "]" + System.Environment.NewLine ) ;

				// Array elements are written as "name[i]" blocks, one tab deeper than the array's
				// own header line. A null element shows as a header followed by "[null]".
				object[] objects = f.GetValue( obj ) as object[] ;
				for( int i = 0 ; i < objects.Length ; i++ )
				{
					string childObjName = name + "[" + i + "]" ;
					if( objects[i] == null )
					{
						str.Append( space + "\t[" + childObjName + "]" + System.Environment.NewLine ) ;
						str.Append( space + "\t\t[null]" + System.Environment.NewLine ) ;
					}
					else
					{
						str.Append( ToStringFields( objects[i] , "\t" + space , childObjName ) ) ;
					}
				}
			}
			else
			{
				// Nested objects get the already deepened indent, so each nesting level adds one
				// tab.
				str.Append( ToStringFields( f.GetValue( obj ) , space , name ) ) ;
			}
		}

		return str.ToString() ;
		}
		finally
		{
			toStringFieldsPath.RemoveAt( toStringFieldsPath.Count - 1 ) ;
		}
	}

	/// <summary>
	/// Drops every character from '[' through the next ']', brackets included, so "a[ff0000]b[-]c"
	/// becomes "abc". Nesting is not counted, and an unclosed '[' drops the rest of the string.
	/// </summary>
	static public string GetWithoutColorCode( this string str )
	{
		bool isColorCodeRead = false ;
		var chars = str.ToCharArray() ;
		string ret = string.Empty ;
		for( int i = 0 ; i < chars.Length ; ++ i )
		{
			if( chars[i] == '[' )
			{
				isColorCodeRead = true ;
			}
			else if( chars[i] == ']' )
			{
				isColorCodeRead = false ;
			}
			else
			{
				if( isColorCodeRead == false )
				{
					ret += chars[i] ;
				}
			}
		}
		return ret ;
	}

	/// <summary>
	/// Counts width in half-width units, with bracketed codes removed first. Full-width characters
	/// count 2 and others 1, and the total is rounded up to whole full-width characters: "aあ" gives
	/// 1 + 2 = 3 units and 3/2 + 3%2 = 2.
	/// </summary>
	static public int GetLengthZenkau( this string str )
	{
		var withoutColorCode = GetWithoutColorCode( str ) ;
		var chars = withoutColorCode.ToCharArray() ;
		int halfWidthCount = 0 ;
		for( int i = 0 ; i < chars.Length  ; ++ i )
		{
			halfWidthCount += ( chars[i].IsZenaku() == true ) ? 2 : 1 ;
		}
		return halfWidthCount / 2 + halfWidthCount % 2;
	}
	
	/// <summary>
	/// A character is treated as full-width when its UTF-8 form takes more than two bytes, which
	/// holds for code points from U+0800 up, such as kana and kanji.
	/// </summary>
	static public bool IsZenaku( this char c )
	{
		int n = c.ToString().GetByteNum() ;
		return n > 2 ;
	}

	/// <summary>
	/// Returns the UTF-8 byte count, so "aあ" gives 1 + 3 = 4.
	/// </summary>
	static public int GetByteNum( this string str )
	{
		Encoding utf8Enc = Encoding.GetEncoding( "UTF-8" ) ; // 数を調べるには指定してください
		int byteLength = 0;
		byteLength = utf8Enc.GetByteCount( str ) ;
		return byteLength ;
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method and the evaluation of their
	/// arguments are removed unless CL_DEBUG is defined.
	/// </summary>
	[System.Diagnostics.ConditionalAttribute("CL_DEBUG")]
	static public void DebugLog< T >( this T obj) where T:class
	{
	}

	/// <summary>
	/// Only values above zero enter the loop, so a negative value returns an empty string. An int
	/// has at most ten digits, so at most the first three entries of places are reached.
	/// </summary>
	static public string ToKanjiString ( this int val )
	{
		if (val == 0) return "零" ;

		var digits = new string[] {
			string.Empty , "一" , "二" , "三" ,
			"四" , "五" , "六" , "七" , "八" , "九"
		} ;
		var subUnits = new string[] {
			string.Empty , "十" , "百" , "千"
		};
		var places = new string[] {
			string.Empty , "万" , "億" , "兆" , "京" , "垓" ,
			"□" , "穣" , "溝" , "澗" , "正" , "載" , "極" , "恒河沙" ,
			"阿僧祇" , "那由他" , "不可思議" , "無量大数"
		} ;


		var str  = string.Empty ;
		var zeroCount = 0 ;
		// Walks the digits from lowest to highest and prepends text. zeroCount is the digit's
		// position: its remainder by 4 picks the ten, hundred or thousand unit, and each group of
		// four starts with its large unit. For 1234 the loop builds 四, 三十四, 二百三十四 and then 千二百三十四.
		for (; val > 0 ; val /= 10) {
			var subUnitIndex = zeroCount % 4 ;
			var digit = val % 10 ;
			// A group unit is added only when the group's four digits are not all zero, so
			// 100000000 prints as 一億 with no 万. For 10000 the 万 is added when the loop reaches the
			// fifth digit.
			if (subUnitIndex == 0 && val % 10000 > 0) {
				str = places[zeroCount / 4] + str ;
			}
			// A 1 before ten, hundred or thousand is left out, as in 十 rather than 一十. A 1 in the
			// lowest place of a group is still written, as in 一万.
			if (subUnitIndex != 0 && digit == 1) {
				str = subUnits[subUnitIndex] + str ;
			} else if (digit != 0) {
				str = digits[digit] + subUnits[subUnitIndex] + str ;
			}
			zeroCount++ ;
		}

		return str ;
	}

	/// <summary>
	/// Searches depth-first and tries each child's subtree before the parent's direct children. A
	/// deeper descendant with the name is therefore returned before a direct child with the same
	/// name. A leaf falls through to Find, which returns null when nothing matches.
	/// </summary>
	static public Transform FindChildByName( this Transform parent , string nodeName )
	{
		int childCount = parent.childCount ;
		for( int i = 0 ; i < childCount ; i++ )
		{
			Transform found = FindChildByName( parent.GetChild(i), nodeName ) ;
			if( found != null )
			{
				return found ;
			}
		}

		return parent.Find( nodeName ) ;
	}

	/// <summary>
	/// Visits descendants in pre-order and never tests parent itself. Matches are appended to the
	/// caller's list, which must already exist and is not cleared first.
	/// </summary>
	static public void FindChildren( this Transform parent , System.Func<Transform , bool> match , ref List<Transform> matchedList )
	{
		int childCount = parent.childCount ;
		for( int i = 0 ; i < childCount ; i++ )
		{
			Transform child = parent.GetChild( i ) ;

			if( match(child) == true )
			{
				matchedList.Add( child ) ;
			}

			FindChildren( child , match , ref matchedList ) ;
		}
	}

	/// <summary>
	/// A null behaviour schedules nothing. The coroutine runs on the given behaviour, so destroying
	/// it or deactivating its GameObject before the delay ends stops the action from running.
	/// </summary>
	static public void ExecEventDelay( this MonoBehaviour behaviour , System.Action action , float delay )
	{
		if( behaviour != null )
		{
			behaviour.StartCoroutine( ExecEventDelayCoroutine( action , delay ) ) ;
		}
	}

	static private IEnumerator ExecEventDelayCoroutine( System.Action action , float delay )
	{
		// WaitForSeconds uses scaled time, so a time scale of zero holds the action back until
		// time runs again.
		yield return  new WaitForSeconds( delay ) ;

		if( action != null )
		{
			action() ;
		}
	}
}
