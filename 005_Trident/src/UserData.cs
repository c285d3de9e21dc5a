/*
 * Holds a user's numeric id and name, filled by one of four constructors from raw values, a
 * string-keyed dictionary or a NewUserData. Derived classes can later replace the name from a
 * dictionary through UpDateUserData and UserNameSet.
 */
using System.Collections.Generic;

public class UserData : BaseData
{
	ulong mUserId;          //ユーザーID

	//--------------------------------------------------
	// 初期化
	//--------------------------------------------------
	public UserData( ulong userId )
	{
		mUserId = userId;
	}

	public UserData(ulong _userId, string _userName)
	{
		mUserId	= _userId;
		userName = _userName;
	}

	public UserData(Dictionary<string, object> data)
	{
		// Each key is optional: with neither "userId" nor "name" present, the id stays 0 and
		// userName stays null.
		mUserId = 0;

		if(data.ContainsKey("userId") == true)
		{		
			mUserId = DataGetter.GetDictData<ulong>( data, "userId" );
		}

		if(data.ContainsKey("name") == true)
		{			
			userName = DataGetter.GetDictData<string>( data, "name" );
		}
	}

	public UserData(NewUserData data)
	{
		mUserId = data.UserId;
		userName = data.UserName;
	}

	public ulong userId
	{
		get{return mUserId;}
		set{mUserId = value;}
	}

	public string userName { get; private set; }

	protected void UserNameSet( string _name )
	{
		userName = _name;
	}

	//--------------------------------------------------
	// プレイヤーリスト情報更新
	//--------------------------------------------------
	protected void UpDateUserData( Dictionary<string, object> data )
	{
		if(data.ContainsKey("userId") == true)
		{
			DataGetter.GetDictData<ulong>( data, "userId" );
		}

		if( data.ContainsKey("name") == true )
		{
			UserNameSet( DataGetter.GetDictData<string>( data, "name" ) );
		}
	}

}
