/*
 * Holds the signed-in player's own record on top of the shared UserData base. It covers profile
 * text, box capacities, icon and badge, deck and vehicle ids, difficulty, level and experience,
 * tutorial state, rename time, paid and free currency, and arena class. Server dictionaries are
 * read through DataGetter, either by the obsolete dictionary constructor or by UpdateMyUserData,
 * which first hands the dictionary to the base UpDateUserData and then overwrites only the keys
 * present. Battle campaign data comes in through the UpdateNewMyUserDataBC overloads, and
 * single-field setters apply local changes. Whenever tutorialState is read from the server,
 * TutorialController.Instance is re-initialized with it, so that singleton must exist before such
 * data is applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyUserData : UserData
{
    /// <summary>
    /// Hides the base member of the same name with the arena rank enum type; code holding the
    /// object as UserData sees the base member instead, and only this one is written here.
    /// </summary>
    public new ArenaRankBadgeComponent.eClass firstClass;

    /// <summary>
    /// Second part of the arena class; SetArenaClass sets it to 3 when no number is passed.
    /// </summary>
    public uint secondClass;

    /// <summary>
    /// Written only from the server key arenaRanking; it stays 0 in a new object when that key
    /// never arrives.
    /// </summary>
    public uint arenaRanking;

    /// <summary>
    /// Creates an empty record for the given id; every property keeps its type default until an
    /// update method fills it.
    /// </summary>
    public MyUserData( ulong userId = 0 ) : base( userId )
    {
    }

    /// <summary>
    /// Builds the record in one pass. Unlike UpdateMyUserData, missing keys fall back to defaults
    /// here: box caps become 300, 300 and 999, and a missing tutorialState counts as finished.
    /// </summary>
    [Obsolete( "This method is obsolete. If you want to update \"MyUserData\", use \"UpdateMyData\"." )]
    public MyUserData( Dictionary<string, object> data ) : base( data )
    {
        // These reads have no presence check, so a missing key yields whatever DataGetter returns
        // for it.
        profile = DataGetter.GetDictData<string>( data, "profile" , false );
        maxUnitCount = 0;
        maxEquipCount = 0;
        maxMapCount = 0;
        iconId = DataGetter.GetDictData<uint>( data, "iconId" , false );
        badgeClass = DataGetter.GetDictData<uint>( data, "badgeClass" , false );
        badgeRanking = DataGetter.GetDictData<uint>( data, "badgeRanking" , false );
        maxUnitCount = data.ContainsKey( "maxUnitCount" ) ? DataGetter.GetDictData<uint>( data, "maxUnitCount", false ) : 300;		// 過去ログインデータを持っていない場合があります。その時はデフォルトの値。
        maxEquipCount = data.ContainsKey( "maxEquipCount" ) ? DataGetter.GetDictData<uint>( data, "maxEquipCount",false ) : 300;	// 過去ログインデータを持っていない場合があります。その時はデフォルトの値。
        maxMapCount = data.ContainsKey( "maxMapCount" ) ? DataGetter.GetDictData<uint>( data, "maxMapCount",false ) : 999;		// 過去ログインデータを持っていない場合があります。その時はデフォルトの値。
        userDeckId = DataGetter.GetDictData<ulong>( data, "userDeckId" ,false );
        userVehicleId = DataGetter.GetDictData<ulong>( data, "userVehicleId" ,false );
        if ( data.ContainsKey( "difficulty" ) )
        {
            difficulty = DataGetter.GetDictData<uint> ( data, "difficulty" ,false );
        }
        if ( data.ContainsKey( "level" ) )
        {
            level = DataGetter.GetDictData<uint> ( data, "level" ,false );
        }
        if ( data.ContainsKey( "exp" ) )
        {
            exp = DataGetter.GetDictData<int> ( data, "exp" ,false );
        }
        if ( data.ContainsKey( "playerId" ) )
        {
            playerId = DataGetter.GetDictData<ulong> ( data, "playerId" ,false );
        }
        if( data.ContainsKey( "keenData" ) ){
            // Currency comes as a nested dictionary under keenData, which UpdateGold splits into
            // paid and free amounts.
            UpdateGold( data ["keenData"] as Dictionary<string,object> );
        }
        if ( data.ContainsKey ( "tutorialState" ) )
        {
            // Stored as a ushort and cast to the enum, then pushed to the tutorial controller so
            // its progress matches the server.
            tutorialState = ( eTutorialState )DataGetter.GetDictData<ushort> ( data, "tutorialState" , false);
            TutorialController.Instance.InitializeStatus (tutorialState);
        }
        else
        {
            tutorialState = eTutorialState.TutorialEnd;
        }
        if ( data.ContainsKey ( "changeNameTime" ) )
        {
            string changeName = DataGetter.GetDictData<string> ( data, "changeNameTime" ,false);
            DateTime resultTime;
            // The TryParse result is ignored; for a string it cannot parse, resultTime is
            // DateTime.MinValue, and that becomes changeNameTime.
            DateTime.TryParse (changeName, out resultTime);
            changeNameTime = resultTime;
        }
        if ( data.ContainsKey ( "firstClass" ) )
        {
            firstClass = ( ArenaRankBadgeComponent.eClass )DataGetter.GetDictData<uint> ( data, "firstClass" , false);
        }
        else
        {
            // A missing arena key only logs; the field keeps its value, which in a new object is
            // the type default.
            UnityEngine.Debug.Log("---- firstClass 情報がないよ");
        }
        if ( data.ContainsKey ( "secondClass" ) )
        {
            secondClass = DataGetter.GetDictData<uint> ( data, "secondClass" , false);
        }
        else
        {
            UnityEngine.Debug.Log("---- secondClass 情報がないよ");
        }
        if ( data.ContainsKey ( "arenaRanking" ) )
        {
            arenaRanking = DataGetter.GetDictData<uint> ( data, "arenaRanking" , false);
        }
        else
        {
            UnityEngine.Debug.Log("---- arenaRanking 情報がないよ");
        }
    }
    // ////////////////////////////////////////////////
    // getter/setter

    /// <summary>
    /// プロフィール
    /// </summary>
    /// <value>The profile.</value>
    public string profile
    {
        get;
        private set;
    }

    /// <summary>
    /// ユニットデッキ
    /// </summary>
    /// <value>The user deck id.</value>
    public ulong userDeckId
    {
        get;
        private set;
    }

    /// <summary>
    /// Box capacity for units; UpdateMaxCount changes this and the other two caps per box kind.
    /// </summary>
    public uint maxUnitCount
    {
        get;
        private set;
    }

    public uint maxEquipCount
    {
        get;  
        private set;
    }

    public uint maxMapCount
    {
        get;  
        private set;
    }

    /// <summary>
    /// アイコン
    /// </summary>
    /// <value>The userIconId.</value>
    public uint iconId
    {
        get;
        private set;
    }

    public uint badgeClass
    {
        get;
        private set;
    }

    public uint badgeRanking
    {
        get;
        private set;
    }

    public ulong userVehicleId
    {
        get;
        private set;
    }

    public uint difficulty
    {
        get;
        private set;
    }

    public uint level
    {
        get;
        private set;
    }

    public int exp
    {
        get;
        private set;
    }

    public ulong playerId
    {
        get;
        private set;
    }

    public uint maxFamePoint
    {
        get;
        private set;
    }

    public uint trophyCount
    {
        get;
        set;
    }

    /// <summary>
    /// The three per-difficulty trophy counts can be set from outside but are read only through
    /// GetTrophyCount.
    /// </summary>
    public uint basicTrophyCount
    {
        private get;
        set;
    }
    public uint mediumTrophyCount
    {
        private get;
        set;
    }
    public uint highTrophyCount
    {
        private get;
        set;
    }

    public eTutorialState tutorialState
    {
        get;
        private set;
    }

    public DateTime changeNameTime
    {
        get;
        private set;
    }

    public int paidGold
    {
        get;
        private set;
    }

    public int freeGold
    {
        get;
        private set;
    }

    /// <summary>
    /// Derived on each read and never stored, e.g. 120 paid plus 30 free gives 150.
    /// </summary>
    public int gold
    {
        get
        {
            return paidGold + freeGold;
        }
    }

    public int paidRuby
    {
        get;
        private set;
    }

    public int freeRuby 
    {
        get;
        private set;
    }
    /// <summary>
    /// Summed the same way as gold.
    /// </summary>
    public int ruby
    {
        get
        {
            return paidRuby + freeRuby;
        }
    }

	/// <summary>
	/// Treats the last row of MasterLevel as the highest level, so the table's order decides the
	/// result; an empty table makes the index -1 throw IndexOutOfRangeException.
	/// </summary>
	public uint MaxPlayerLevel () {
		MasterLevel.MasterLevelData[] list = MasterLevel.ToArray();
		return list [list.Length - 1].level;
    }

    // //////////////////////////////////////////////////
    // method

    /// <summary>
    /// ユーザデータを更新
    /// </summary>
    /// <param name="data">Data.</param>
    public void UpdateMyUserData( Dictionary<string, object> data )
    {		
		// Base fields are refreshed first; each field below changes only when its key is present,
		// so a partial response leaves the rest as they were.
		UpDateUserData( data );

		if ( data.ContainsKey( "profile" ) )
		{
			profile = DataGetter.GetDictData<string>( data, "profile" ,false );
		}
		// The box caps are cleared to 0 on every call whatever the dictionary holds; within this
		// class only UpdateMaxCount sets them again.
		maxUnitCount = 0;
		maxEquipCount = 0;
		maxMapCount = 0;

		if ( data.ContainsKey( "iconId" ) )
		{
			iconId = DataGetter.GetDictData<uint>( data, "iconId" ,false );
		}

		if ( data.ContainsKey( "badgeClass" ) )
		{
			badgeClass = DataGetter.GetDictData<uint>( data, "badgeClass" , false);
		}

		if ( data.ContainsKey( "badgeRanking" ) )
		{
			badgeRanking = DataGetter.GetDictData<uint>( data, "badgeRanking" , false);
		}

		if( data.ContainsKey( "userDeckId" ) )
		{
			userDeckId = DataGetter.GetDictData<ulong>( data, "userDeckId" , false);
		}

		if ( data.ContainsKey( "userVehicleId" ) )
		{
			userVehicleId = DataGetter.GetDictData<ulong>( data, "userVehicleId",false );
		}

		if ( data.ContainsKey( "difficulty" ) )
		{
			difficulty = DataGetter.GetDictData<uint> ( data, "difficulty"  , false);
		}

		if ( data.ContainsKey( "level" ) )
		{
			level = DataGetter.GetDictData<uint> ( data, "level" , false);
		}

		if ( data.ContainsKey( "exp" ) )
		{
			exp = DataGetter.GetDictData<int> ( data, "exp" , false);
		}

		if ( data.ContainsKey( "playerId" ) )
		{
			playerId = DataGetter.GetDictData<ulong> ( data, "playerId" , false);
		}

		if( data.ContainsKey( "keenData" ) )
		{
			UpdateGold( data["keenData"] as Dictionary<string, object> );
		}

		if ( data.ContainsKey( "tutorialState" ) )
		{
			tutorialState = ( eTutorialState )DataGetter.GetDictData<ushort> ( data, "tutorialState" , false);
			TutorialController.Instance.InitializeStatus(tutorialState);
		}

		if ( data.ContainsKey ( "changeNameTime" ) )
		{
			string changeName = DataGetter.GetDictData<string> ( data, "changeNameTime" , false);
			DateTime resultTime;
			DateTime.TryParse (changeName, out resultTime);
			changeNameTime = resultTime;
		}

		// Unlike the constructor, missing arena keys are skipped here without logging.
		if ( data.ContainsKey ( "firstClass" ) ) {
			firstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<uint> ( data, "firstClass",false );
		}
		if ( data.ContainsKey ( "secondClass" ) ) {
			secondClass = DataGetter.GetDictData<uint> ( data, "secondClass" ,false);
		}
		if ( data.ContainsKey ( "arenaRanking" ) ) {
			arenaRanking = DataGetter.GetDictData<uint> ( data, "arenaRanking",false );
		}
    }

	public void UpdateNewMyUserDataBC(BattleCampaignGetSetResultData data) {
		// Only level and exp change, and only when the result carries level data; the after-values
		// replace the current ones instead of being added to them.
		if(data.LevelData != null) {
			level = data.LevelData.AfterLevel;
			exp = data.LevelData.AfterExp;
		}
	}

	public void UpdateNewMyUserDataBC(BattleCampaignUserData userData) {
		// Copies a campaign user record field by field, including the base userId and the name via
		// UserNameSet; unlike UpdateTutorial, the new tutorialState is not passed to
		// TutorialController.
		userId = userData.UserId;
		UserNameSet(userData.UserName);
		level = userData.Level;
		iconId = userData.IconId;
		badgeClass = userData.BadgeClass;
		badgeRanking = userData.BadgeRanking;
		exp = userData.Exp;
		tutorialState = userData.TutorialState;
		userDeckId = userData.UserDeckId;
		difficulty = userData.Difficulty;
	}

	/// <summary>
    /// 勲章情報を更新
	/// </summary>
	/// <param name="data">Data.</param>
	public void UpdateGold( Dictionary<string, object> data )
	{
		// Each half updates on its own, so a dictionary holding only paidKeen leaves freeGold
		// unchanged.
		if ( data.ContainsKey ( "paidKeen" ) )
		{
			paidGold = DataGetter.GetDictData<int> ( data, "paidKeen" ,false);
		}

		if ( data.ContainsKey ( "freeKeen" ) )
		{
			freeGold = DataGetter.GetDictData<int> ( data, "freeKeen" ,false);
		}
	}

	/// <summary>
    /// 指定したゴールド値をセットする
	/// </summary>
    /// <param name="_paid">Paid ゲームが課金により取得したゴールド</param>
    /// <param name="_free">Free ゲームが無料で配布したゴールド</param>
	public void SetGold( int _paid, int _free ) {
		// A negative argument keeps the current amount, e.g. SetGold(-1, 50) changes only
		// freeGold, to 50.
		if(_paid >= 0) {
			paidGold = _paid;
		}
		if(_free >= 0) {
			freeGold = _free;
		}
	}

	/// <summary>
    /// 増減で更新する
	/// </summary>
    /// <param name="_paid">Paid.</param>
    /// <param name="_free">Free.</param>
	public void UpdateGold( int _paid, int _free ) {
		// Adds signed deltas to the current amounts, e.g. paidGold 100 with UpdateGold(-20, 0)
		// becomes 80.
		if(_paid != 0) {
			paidGold += _paid;
		}
		if(_free != 0) {
			freeGold += _free;
		}
	}

	/// <summary>
	/// 指定したコンテンツの最大数更新
	/// </summary>
	/// <param name="_kind">Kind.</param>
	/// <param name="_count">Count.</param>
	public void UpdateMaxCount( PlayerManager.eBoxKind _kind, uint _count )
	{
		// Box kinds other than Unit, Equip and Map fall through with no change.
		switch ( _kind )
		{
		case PlayerManager.eBoxKind.Unit  : maxUnitCount  = _count ; break;
		case PlayerManager.eBoxKind.Equip : maxEquipCount = _count ; break;
		case PlayerManager.eBoxKind.Map   : maxMapCount   = _count ; break;
		}
	}

	/// <summary>
	/// Special and any unlisted difficulty report 0.
	/// </summary>
	public uint GetTrophyCount( eDifficulty _difficulty )
	{
		switch ( _difficulty )
		{
		case eDifficulty.Basic   :	return basicTrophyCount;
		case eDifficulty.Medium  :	return mediumTrophyCount;
		case eDifficulty.High    :	return highTrophyCount;
		case eDifficulty.Special :	return  0;
		}

		return 0;
	}

	public void SetName( string _name )
	{
		UserNameSet(_name);
	}

	public void SetProfile( string _profile )
	{
		profile = _profile;
	}

	public void SetIconId( uint _iconId )
	{
		iconId = _iconId;
	}

	public void SetDifficulty( uint _difficulty )
	{
		difficulty = _difficulty;
	}

	public void SetUserVehicleId( ulong _userVehicleId )
	{
		userVehicleId = _userVehicleId;
	}

	/// <summary>
	/// Leaving out the ranking resets it to 0 instead of keeping the previous one.
	/// </summary>
	public void SetBadgeClass( uint _badgeClass, uint _badgeRanking = 0 )
	{
		badgeClass   = _badgeClass;
		badgeRanking = _badgeRanking;
	}

    /// <summary>
    /// Sets both arena class parts together; without a second argument secondClass becomes 3.
    /// </summary>
    public void SetArenaClass( ArenaRankBadgeComponent.eClass _class, uint no = 3)
	{
		firstClass  = _class;
        secondClass = no;
	}

	public void UpdateTutorial( eTutorialState _state )
	{
		Debug.LogError ("tutorialStateOk4: "+_state);
		tutorialState = _state;
		// The controller is re-initialized with the new state so both stay in step.
		TutorialController.Instance.InitializeStatus (tutorialState);
	}

	public void FinishTutorial()
	{
		// Marks the tutorial done locally without notifying TutorialController, unlike
		// UpdateTutorial.
		tutorialState = eTutorialState.TutorialEnd;
	}

	public void UpdateChangeNameTime( DateTime _changetime )
	{
		changeNameTime = _changetime;
	}
}
