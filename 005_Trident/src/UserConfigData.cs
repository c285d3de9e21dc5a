using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class UserConfigData : BaseData
{
	////////////////////////////////////定数とデータ領域//////////////////////////////////////
	const string KEY_LOGIN_HASH = "HASH";
	const string KEY_USER_AUTH_KEY = "AUTH";
	const string KEY_UNIT_LIST_SORT_1 = "UNITLIST_SORT";
	const string KEY_UNIT_LIST_SORT_2 = "UNITLIST_SORT_2";
	const string KEY_RENTAL_LIST_SORT = "RENTALLIST_SORT";
	const string KEY_MASTER_VOLUME_BGM = "MASTER_VOLUME_BGM";
	const string KEY_MASTER_VOLUME_SE = "MASTER_VOLUME_SE";
	const string KEY_LOCAL_PUSH_VALIDITY = "LOCALPUSH_VALIDITY";
	const string KEY_START_DUNGEON_KIND = "START_DUNGEON_KIND";
	const string KEY_PLAYER_ID = "PLAYER_ID";
	const string KEY_CLEAR_CACHE = "CLEAR_CACHE";
	const string KEY_FILE_BROKEN = "FILE_BROKEN";
	const string KEY_HUNTER_COUNT = "KEY_HUNTER_COUNT";
	const string KEY_HUNTER_BADGE_FIX = "KEY_HUNTER_BADGE_FIX";
	const string KEY_ITEM_COUNT = "KEY_ITEM_COUNT";
	const string KEY_ITEM_BADGE_FIX = "KEY_ITEM_BADGE_FIX";
	const string KEY_CHECK_WEEKLY_CAMPAIGN_ID = "KEY_CHECK_WEEKLY_CAMPAIGN_ID";
	const string KEY_NEW_UNIT_AVATAR_IDS = "NEW_UNIT_AVATAR_IDS";
	const string KEY_NEW_VEHICLE_IDS = "NEW_NEW_VEHICLE_IDS";
	const string KEY_NEW_DAILYMISSION_TABS = "KEY_NEW_DAILYMISSION_TABS";
	const string KEY_CHATBALLOON_ALL_VALIDITY = "CHAT_BALLOON_ALL_VALIDITY";
	const string KEY_CHATBALLOON_GUILD_VALIDITY = "CHAT_BALLOON_GUILD_VALIDITY";

	/// <summary>ユニットのソートの種類</summary>
	public enum eSortType { TIME = 0, COST, UNIT_LEVEL, UNIT_RARITY }

	public enum eSortScene
	{
		Unit = 0,       // ユニット sortList を分割して使っているので 0 は使っていない
		Unit1 = 1,      // ユニット一覧
		Unit2 = 2,      // タクティクスユニット一覧等
		Rental = 3,     // レンタルユニット
	}

	private string mLoginHash;
	private string mUserAuthKey = string.Empty;
	private string mApiToken = string.Empty;
	public float mMasterVolumeBGM;
	public float mMasterVolumeSE;
	public int mUnitListSort1;
	public int mUnitListSort2;
	public int mRentalListSort;
	public bool mLocalPushValidity;
	public bool mChatBalloonAllValidity;
	public bool mChatBalloonGuildValidity;
	private uint mStartDungeonKind;
	System.Action mCallback;
	private uint mCheckWeeklyCampaignId;
	private ulong m_PlayerId = 0;
	private int mLocalHunterCount;			// 保持ハンター数
	private int mHunterBadgeFix;            // ハンターバッジ補正
	private int mLocalItemKindCount;		// 保持アイテム数
	private int mItemBadgeFix;              // アイテムバッジ補正
	private List<NewUnitAvatarData> m_NewUnitAvatarIds = new List<NewUnitAvatarData>();
	private List<uint> m_NewVehicleIds = new List<uint>();
	private List<byte> m_NewDailyMissionTabs = new List<byte>();

	struct NewUnitAvatarData
	{
		const char SEPARATOR = '-';
		public uint id;
		public int no;
		public NewUnitAvatarData(uint id, int no)
		{
			this.id = id;
			this.no = no;
		}

		public static NewUnitAvatarData FromString(string str)
		{
			var split = str.Split(SEPARATOR);
			return new NewUnitAvatarData
			{
				id = uint.Parse(split[0]),
				no = int.Parse(split[1])
			};
		}

		public override string ToString()
		{
			s_Builder.Length = 0;
			return s_Builder.Append(id).Append(SEPARATOR).Append(no).ToString();
		}

		static StringBuilder s_Builder = new StringBuilder();
	}
	////////////////////////////////////終わり//////////////////////////////////////////////

	////////////////////////////////////プロパティ//////////////////////////////////////////
	public UserConfigData( System.Action callback )
	{
		mCallback = callback;
		Load();
	}

	public string loginHash
	{
		get{return mLoginHash;}
		set{mLoginHash = value;}
	}

	public string AuthKey
	{
		get{return mUserAuthKey;}
		set{mUserAuthKey = value;}
	}

	public string apiToken
	{
		get {
			return mApiToken;
		}

		set {
			mApiToken = value;
		}
	}

	public ulong playerId
	{
		get { return m_PlayerId; }
	}

	public bool isClearCache
	{
		get;
		private set;
	}

	public bool isFileBroken
	{
		get;
		private set;
	}

	///////////////////////////////////終わり////////////////////////////////////////////

	////////////////////////////////////ロード・セーブ//////////////////////////////////////////
	// ローカルファイルからロード
	private void Load()
	{
		//ドキュメントディレクトリがなければ生成
		Util.CreateDocumentDirectory();
		//保存場所を取得
		string filePath = Util.MakeDocumentPath(Configuration.GetUserDataFileName(SystemManager.Mode));
		if(FileManager.IsFileExists( filePath ) == true)
		{
			FileManager.Read(filePath, LoadForUserDataCallback);
		}
		else
		{
			PlayerManager.Instance.SetMyData(0);
			mLoginHash = string.Empty;
			mApiToken = string.Empty;
		}

		//保存場所を取得
		string filePath_c = Util.MakeDocumentPath(Configuration.GetConfigFileName(SystemManager.Mode));
		if(FileManager.IsFileExists( filePath_c ) == true)
		{
			FileManager.Read(filePath_c, LoadCallback);
		}
		else
		{
			mUnitListSort1 = 0;
			mUnitListSort2 = 0;
			mRentalListSort = 0;
			mMasterVolumeBGM = 0.5f;
			mMasterVolumeSE = 0.5f;
			mLocalPushValidity = true;
			mStartDungeonKind = 0;
			m_PlayerId = 0;
			mLocalHunterCount = 0;
			mHunterBadgeFix = 0;
			mLocalItemKindCount = 0;
			mItemBadgeFix = 0;
			mCheckWeeklyCampaignId = 0;
			isClearCache = false;
			isFileBroken = false;
			m_NewUnitAvatarIds.Clear();
			m_NewVehicleIds.Clear();
			m_NewDailyMissionTabs.Clear();

			mChatBalloonAllValidity = true;
			mChatBalloonGuildValidity = true;
			if(mCallback != null)
			{
				mCallback();	// 終了通知
			}
		}
	}

	// CSV文字列を解析
	private Dictionary<string, string> ParseFromCSV( string csvText )
	{
		string[] lineFeeds = csvText.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

		Dictionary<string, string> dictCSV = new Dictionary<string, string>();

		var separator = new[] { ":" };
		foreach( var l in lineFeeds )
		{
			if (string.IsNullOrEmpty(l))
			{
				continue;
			}

			var keyValue = l.Split(separator, StringSplitOptions.None);

			dictCSV.Add(keyValue[0], keyValue[1]);
		}

		return dictCSV;
	}

	// ユーザーデータ
	private void LoadForUserDataCallback(FileIO.IFileReader reader)
	{
		// CSV文字列取得
		string csv = reader.ReadToEnd();
		Dictionary<string, string> dictCSV = ParseFromCSV(csv);

		mLoginHash = DataGetter.GetStringDictData<string>( dictCSV, KEY_LOGIN_HASH );
		mUserAuthKey = DataGetter.GetStringDictData<string>( dictCSV, KEY_USER_AUTH_KEY );
	}

	// コンフィグ
	private void LoadCallback(FileIO.IFileReader reader)
	{
		// CSV文字列取得
		string csv = reader.ReadToEnd();
		Dictionary<string, string> dictCSV = ParseFromCSV(csv);

		mUnitListSort1 = DataGetter.GetStringDictData<int>( dictCSV, KEY_UNIT_LIST_SORT_1 );
		mUnitListSort2 = DataGetter.GetStringDictData<int>( dictCSV, KEY_UNIT_LIST_SORT_2 );
		mRentalListSort = DataGetter.GetStringDictData<int>(dictCSV, KEY_RENTAL_LIST_SORT);

		if( dictCSV.ContainsKey(KEY_MASTER_VOLUME_BGM) == true )
		{
			mMasterVolumeBGM = DataGetter.GetStringDictData<float>( dictCSV, KEY_MASTER_VOLUME_BGM );
		}else{
			mMasterVolumeBGM = 0.5f;
		}

		if( dictCSV.ContainsKey(KEY_MASTER_VOLUME_SE) == true )
		{
			mMasterVolumeSE = DataGetter.GetStringDictData<float>( dictCSV, KEY_MASTER_VOLUME_SE );
		}else{
			mMasterVolumeSE = 0.6f;
		}

		if( dictCSV.ContainsKey(KEY_LOCAL_PUSH_VALIDITY) == true )
		{
			string localPushValidity = DataGetter.GetStringDictData<string>( dictCSV, KEY_LOCAL_PUSH_VALIDITY );
			mLocalPushValidity = Convert.ToBoolean(localPushValidity);
		}
		else
		{
			mLocalPushValidity = true;
		}

		if( dictCSV.ContainsKey(KEY_CHATBALLOON_ALL_VALIDITY) == true )
		{
			string _chatballoonallvaliditystr = DataGetter.GetStringDictData<string>( dictCSV, KEY_CHATBALLOON_ALL_VALIDITY );
			mChatBalloonAllValidity = Convert.ToBoolean(_chatballoonallvaliditystr);
		}
		else
		{
			mChatBalloonAllValidity = true;
		}

		if( dictCSV.ContainsKey(KEY_CHATBALLOON_GUILD_VALIDITY) == true )
		{
			string _chatballoonguildvaliditystr = DataGetter.GetStringDictData<string>( dictCSV, KEY_CHATBALLOON_GUILD_VALIDITY );
			mChatBalloonGuildValidity = Convert.ToBoolean(_chatballoonguildvaliditystr);
		}
		else
		{
			mChatBalloonGuildValidity = true;
		}

		mStartDungeonKind = DataGetter.GetStringDictData<uint>( dictCSV,KEY_START_DUNGEON_KIND );

		m_PlayerId = DataGetter.GetStringDictData<ulong>( dictCSV, KEY_PLAYER_ID );

		if( dictCSV.ContainsKey(KEY_HUNTER_COUNT) == true )
		{
			mLocalHunterCount = DataGetter.GetStringDictData<int>(dictCSV, KEY_HUNTER_COUNT);
		}
		if (dictCSV.ContainsKey(KEY_HUNTER_BADGE_FIX) == true)
		{
			mHunterBadgeFix = DataGetter.GetStringDictData<int>(dictCSV, KEY_HUNTER_BADGE_FIX);
		}
		if( dictCSV.ContainsKey(KEY_ITEM_COUNT) == true )
		{
			mLocalItemKindCount = DataGetter.GetStringDictData<int>(dictCSV, KEY_ITEM_COUNT);
		}

		if( dictCSV.ContainsKey(KEY_CHECK_WEEKLY_CAMPAIGN_ID) == true )
		{
			mCheckWeeklyCampaignId = DataGetter.GetStringDictData<uint>(dictCSV, KEY_CHECK_WEEKLY_CAMPAIGN_ID);
		}

		if (dictCSV.ContainsKey(KEY_ITEM_BADGE_FIX) == true)
		{
			mItemBadgeFix = DataGetter.GetStringDictData<int>(dictCSV, KEY_ITEM_BADGE_FIX);
		}

		isClearCache = (DataGetter.GetStringDictData<int>(dictCSV, KEY_CLEAR_CACHE) != 0);
		isFileBroken = (DataGetter.GetStringDictData<int>(dictCSV, KEY_FILE_BROKEN) != 0);

		m_NewUnitAvatarIds.Clear();
		string value_ids;
		if (dictCSV.TryGetValue(KEY_NEW_UNIT_AVATAR_IDS, out value_ids))
		{
			m_NewUnitAvatarIds.AddRange(value_ids.Split(',').Select(NewUnitAvatarData.FromString));
		}

		m_NewVehicleIds.Clear();
		string value_vehicleIds;
		if (dictCSV.TryGetValue(KEY_NEW_VEHICLE_IDS, out value_vehicleIds))
		{
			m_NewVehicleIds.AddRange(value_vehicleIds.Split(',').Select(uint.Parse));
		}

		m_NewDailyMissionTabs.Clear();
		string value_dailyMissionTabs;
		if (dictCSV.TryGetValue(KEY_NEW_DAILYMISSION_TABS, out value_dailyMissionTabs))
		{
			m_NewDailyMissionTabs.AddRange(value_dailyMissionTabs.Split(',').Select(byte.Parse));
		}

		if(mCallback != null)
		{
			mCallback();	// 終了通知
		}
	}

	// ローカルファイルにセーブ
	public void Save()
	{
		//ドキュメントディレクトリがなければ生成
		Util.CreateDocumentDirectory();
		//保存場所を取得
		string filePath_c = Util.MakeDocumentPath(Configuration.GetConfigFileName(SystemManager.Mode));
		FileManager.Write(filePath_c, SaveCallback);
	}

	// ユーザーデータ
	public void SaveUserData()
	{
		//ドキュメントディレクトリがなければ生成
		Util.CreateDocumentDirectory();
		//保存場所を取得
		string filePath = Util.MakeDocumentPath(Configuration.GetUserDataFileName(SystemManager.Mode));
		FileManager.Write(filePath, SaveCallbackForUserData);
	}

	private void SaveCallbackForUserData(FileIO.IFileWriter writer)
	{
		Dictionary<string, object> dictCSV = new Dictionary<string, object>();

		dictCSV.Add( KEY_LOGIN_HASH, loginHash );
		dictCSV.Add( KEY_USER_AUTH_KEY, mUserAuthKey );

		// データを書き込む
		WriteCSV( writer, dictCSV );
	}

	private void SaveCallback(FileIO.IFileWriter writer)
	{
		Dictionary<string, object> dictCSV = new Dictionary<string, object>();

		dictCSV.Add( KEY_UNIT_LIST_SORT_1, mUnitListSort1.ToString() );
		dictCSV.Add( KEY_UNIT_LIST_SORT_2, mUnitListSort2.ToString() );
		dictCSV.Add(KEY_RENTAL_LIST_SORT, mRentalListSort.ToString());
		dictCSV.Add( KEY_MASTER_VOLUME_BGM, mMasterVolumeBGM.ToString() );
		dictCSV.Add( KEY_MASTER_VOLUME_SE, mMasterVolumeSE.ToString() );
		dictCSV.Add( KEY_LOCAL_PUSH_VALIDITY, mLocalPushValidity.ToString() );

		dictCSV.Add( KEY_CHATBALLOON_ALL_VALIDITY, mChatBalloonAllValidity.ToString() );
		dictCSV.Add( KEY_CHATBALLOON_GUILD_VALIDITY, mChatBalloonGuildValidity.ToString() );

		dictCSV.Add( KEY_START_DUNGEON_KIND, mStartDungeonKind.ToString() );
		dictCSV.Add( KEY_PLAYER_ID, m_PlayerId );
		dictCSV.Add( KEY_HUNTER_COUNT, mLocalHunterCount );
		dictCSV.Add( KEY_HUNTER_BADGE_FIX, mHunterBadgeFix );
		dictCSV.Add( KEY_ITEM_COUNT, mLocalItemKindCount );
		dictCSV.Add( KEY_ITEM_BADGE_FIX, mItemBadgeFix );
		dictCSV.Add( KEY_CHECK_WEEKLY_CAMPAIGN_ID, mCheckWeeklyCampaignId.ToString() );

		dictCSV.Add(KEY_CLEAR_CACHE, isClearCache ? 1 : 0);
		dictCSV.Add(KEY_FILE_BROKEN, isFileBroken ? 1 : 0);

		if (0 < m_NewUnitAvatarIds.Count)
		{
			dictCSV.Add(KEY_NEW_UNIT_AVATAR_IDS, string.Join(",", m_NewUnitAvatarIds.Select(v => v.ToString()).ToArray()));
		}
		if (0 < m_NewVehicleIds.Count)
		{
			dictCSV.Add(KEY_NEW_VEHICLE_IDS, string.Join(",", m_NewVehicleIds.Select(v => string.Empty + v).ToArray()));
		}
		if(0 < m_NewDailyMissionTabs.Count)
		{
			dictCSV.Add(KEY_NEW_DAILYMISSION_TABS, string.Join(",", m_NewDailyMissionTabs.Select(v => string.Empty + v).ToArray()));
		}

		// データを書き込む
		WriteCSV( writer, dictCSV );
	}

	private void WriteCSV( FileIO.IFileWriter writer, Dictionary<string, object> data  )
	{
		foreach( KeyValuePair<string, object> KeyValue in data )
		{
			writer.Write( string.Format("{0}:{1}", KeyValue.Key, KeyValue.Value) + System.Environment.NewLine );
		}
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	////////////////////////////////////ソート共通//////////////////////////////////////
	public void SetSortParam( eSortScene _scene, int _param )
	{
		switch( _scene )
		{
			case eSortScene.Unit1:				// ユニット一覧
				mUnitListSort1 = _param;
				break;
			case eSortScene.Unit2:				// タクティクスユニット一覧等
				mUnitListSort2 = _param;
				break;
			case eSortScene.Rental:				// レンタル一覧
				mRentalListSort = _param;
				break;
		}
		Save();
	}

	public int GetSortParam( eSortScene _scene )
	{
		int param = 0;
		switch( _scene )
		{
			case eSortScene.Unit1:				// ユニット一覧
				param = mUnitListSort1;
				break;
			case eSortScene.Unit2:				// タクティクスユニット一覧等
				param = mUnitListSort2;
				break;
			case eSortScene.Rental:				// レンタル一覧
				param = mRentalListSort;
				break;
		}
		return( param );
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	////////////////////////////////////週替わりキャンペーンID//////////////////////////////////////
	public void SetCheckWeeklyCampaignId( uint _id )
	{
		mCheckWeeklyCampaignId = _id;
		Save();
	}

	public uint GetCheckWeeklyCampaignId()
	{
		return( mCheckWeeklyCampaignId );
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	////////////////////////////////////マスター音量（背景音楽）//////////////////////////////////////
	public void SetMasterVolumeBGM( float _volume )
	{
		mMasterVolumeBGM = _volume;
		Save();
	}

	public float GetMasterVolumeBGM()
	{
		return( mMasterVolumeBGM );
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	////////////////////////////////////マスター音量（効果音）//////////////////////////////////////
	public void SetMasterVolumeSE( float _volume )
	{
		mMasterVolumeSE = _volume;
		Save();
	}

	public float GetMasterVolumeSE()
	{
		return( mMasterVolumeSE );
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	////////////////////////////////////ローカルプッシュ有効チェックボックス//////////////////////////////
	public void SetLocalPushValidity(bool _flag)
	{
		mLocalPushValidity = _flag;
		Save();
	}

	public bool GetLocalPushValidity()
	{
		return( mLocalPushValidity );
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	//////////////////////////////チャットバルーンの表示ON-OFF（全体）//////////////////////////////
	public void SetChatBalloonAllValidity(bool _flag)
	{
		mChatBalloonAllValidity = _flag;
		Save();
	}

	public bool GetChatBalloonAllValidity()
	{
		return( mChatBalloonAllValidity );
	}
	////////////////////////////////////終わり////////////////////////////////////////////////

	////////////////////////////チャットバルーンの表示ON-OFF（ギルド）////////////////////////////////////
	public void SetChatBalloonGuildValidity(bool _flag)
	{
		mChatBalloonGuildValidity = _flag;
		Save();
	}

	public bool GetChatBalloonGuildValidity()
	{
		return( mChatBalloonGuildValidity );
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	////////////////////////////////最後にやったクエストの種類/////////////////////////////////////////
	public void SetStartDungeonKind(uint dungeonKind)
	{
		mStartDungeonKind = dungeonKind;
		Save();
	}

	public uint GetStartDungeonKind()
	{
		return( mStartDungeonKind );
	}

	public void SetPlayerId(ulong playerId)
	{
		if (playerId != m_PlayerId)
		{
			m_PlayerId = playerId;
			Save();
		}
	}

	// 同期対応 キャッシュクリア要求
	public void RequestClearCache()
	{
		SetClearCache(true);
	}

	public void FinishClearCache()
	{
		SetClearCache(false);
	}

	private void SetClearCache(bool newFlag)
	{
		if (isClearCache != newFlag)
		{
			isClearCache = newFlag;
			Save();
		}
	}

	// 同期対応 ファイル破損検知
	public void SetFileBroken()
	{
		SetFileBroken(true);
	}

	public void ClearFileBroken()
	{
		SetFileBroken(false);
	}

	private void SetFileBroken(bool newFlag)
	{
		if (isFileBroken != newFlag)
		{
			isFileBroken = newFlag;
			Save();
		}
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	//////////////////////////////////////////未読更新チェック（ボーカルボード）//////////////////////////////////
	public void AddNewUnitAvatar(uint id, int no)
	{
		var newData = new NewUnitAvatarData(id, no);
		m_NewUnitAvatarIds.Add(newData);
		Save();
	}

	public void RemoveNewUnitAvatar(uint id, int no)
	{
		var newData = new NewUnitAvatarData(id, no);
		m_NewUnitAvatarIds.Remove(newData);
		Save();
	}

	public bool IsNewUnitAvatar(uint id, int no)
	{
		var newData = new NewUnitAvatarData(id, no);
		return m_NewUnitAvatarIds.Contains(newData);
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	//////////////////////////////////////////未読更新チェック（スキン）////////////////////////////////////////
	public void AddNewVehicle(uint id)
	{
		m_NewVehicleIds.Add(id);
		Save();
	}

	public void RemoveNewVehicle(uint id)
	{
		m_NewVehicleIds.Remove(id);
		Save();
	}

	public bool IsNewVehicle(uint id)
	{
		return m_NewVehicleIds.Contains(id);
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	//////////////////////////////////////////未読更新チェック（デイリーミッション）////////////////////////////////////
	public void AddNewDailyMission(byte tabIndex)
	{
		m_NewDailyMissionTabs.Add(tabIndex);
		Save();
	}

	public void RemoveNewDailyMission(byte tabIndex)
	{
		m_NewDailyMissionTabs.Remove(tabIndex);
		Save();
	}

	public bool IsNewDailyMission(byte tabIndex)
	{
		return m_NewDailyMissionTabs.Contains(tabIndex);
	}
	////////////////////////////////////終わり//////////////////////////////////////////

	/// <summary>
	/// 保持ハンター数の取得
	/// </summary>
	public int GetLocalHunterCount()
	{
		return( mLocalHunterCount );
	}

	public void SetLocalHunterCount( int _count )
	{
		mLocalHunterCount = _count;
		Save();
	}

	public void SetHunterBadgeFixFlag(bool _isFix)
	{
		mHunterBadgeFix = _isFix ? 1 : 0;
		Save();
	}

	public bool GetHunterBadgeFixFlag()
	{
		return mHunterBadgeFix == 1;
	}

	/// <summary>
	/// 保持アイテム数の取得
	/// </summary>
	public int GetLocalItemKindCount()
	{
		return( mLocalItemKindCount );
	}

	public void SetLocalItemKindCount( int _count )
	{
		mLocalItemKindCount = _count;
		Save();
	}

	public void SetItemBadgeFixFlag(bool _isFix)
	{
		mItemBadgeFix = _isFix ? 1 : 0;
		Save();
	}

	public bool GetItemBadgeFixFlag()
	{
		return mItemBadgeFix == 1;
	}



	///////////////////////////////////他1//////////////////////////////////////////
	public void AddNewUserIcon(uint id)
	{
		Debug.Log("[未実装]called AddNewUserIcon : " + id);
	}
	public void RemoveNewUserIcon(uint id)
	{
		Debug.Log("[未実装]called RemoveNewUserIcon : " + id);
	}
	public bool IsNewUserIcon(uint id)
	{
		Debug.Log("[未実装]called IsNewUserIcon : " + id);
		return false;
	}
	////////////////////////////////////終わり//////////////////////////////////////////
}
