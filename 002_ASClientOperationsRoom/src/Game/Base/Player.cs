/*
 * Holds one room participant's identity, stats and battle loadout in an object that is filled,
 * emptied and filled again instead of being reallocated. The constructor builds fixed-size pools
 * of command states, phrases and missions. Set fills pool slots from either an initial
 * PlayerSetData or an EventPlayerBase snapshot, and adds each filled slot to a matching List that
 * the rest of the class reads. Init resets every field and slot so the object can be filled again,
 * and Release frees the slots. Countdown advances cooldowns each tick, while GetEventPlayerBase
 * and GetEventPlayerSync copy the state out into event objects, the first in the shape Set
 * accepts.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.Base
{
	public class Player : ReuseObject
	{
		/// <summary>
		/// Sizes the command-state pool, so at most six commands can be held at once; SetCommand
		/// fails once every slot is taken.
		/// </summary>
		public static readonly byte MAX_COMMAND_COUNT = 6;
		public static readonly byte MAX_ABILITY_COUNT = 6;
		public static readonly byte MAX_PHRASE_COUNT = 20;
		public static readonly byte MAX_MISSION_COUNT = 5;//5ÂâäÈô§
		public static readonly int DISCONNECT_CHANGE_PLAYMODE_COUNT = 1;//ÂàáÊñ≠ËÄÖ 1ms
		public static readonly int FIRST_DISCONNECT_CHANGE_PLAYMODE_COUNT = 10000;//ÂàùÊúüÊé•Á∂ö 10.0s
		
		ulong mUserId;
		ulong mUniqueUserId;//ÂõΩÁµ±Âêàsqlite„Åß‰∏Ä‰Ωç„Å™ID
		uint mEnemyId;
		string mUserName;

		// player icon
		byte mIconId;
		byte mBadgeClass;
		byte mBadgeRanking;
		byte mNo;
		
		PlayerType mPlayerType;
		Playmode mPlaymode;
		
		uint mUnitId;
		ushort mAvatarNo;
		byte mLevel;

		float mHp;
		float mAtk;
		float mDef;

		AttributeKind mAttrKind;
		ParameterType mParamType;
		
		public int mMaxAllCommandReuseCounterMs;
		public int mAllCommandReuseCounterMs;
		
		/// <summary>
		/// The array is the pool allocated once in the constructor, and the list holds only the
		/// slots currently in use, in the order they were set. Every query and countdown reads the
		/// list, never the array.
		/// </summary>
		CommandState[] mCommandStateArray;
		List<CommandState> mCommandStateList;
		
		Phrase[] mPhraseArray;
		List<Phrase> mPhraseList;
		public List<AbilityData> mAbilityList;
		
		Mission[] mMissionArray;
		public List<Mission> mMissionList;
		
		/// <summary>
		/// Next automatic command number. It starts at 1 so that 0 can mean "none" in IsCommand and
		/// IsCommandIsReady, and it rises after every successful SetCommand, even one given an
		/// explicit number.
		/// </summary>
		byte mCommandNumberCount;
		
		bool mEntryFlg;
		
		public int mDisconnectCountMs;
		public int mConnectCountMsSum;
		
		public bool mConnectFlg;

		public bool invalidSlowMode;

		public ulong UserId { get { return mUserId; } }
		public ulong UniqueUserId { get { return mUniqueUserId; } }
		public uint EnemyId { get { return mEnemyId; } }
		public string UserName { get { return mUserName; } }
		public byte IconId { get { return mIconId; } }
		public byte BadgeClass { get { return mBadgeClass; } }
		public byte BadgeRanking { get { return mBadgeRanking; } }
		public byte No { get { return mNo; } }
		
		public PlayerType PlayerType { get { return mPlayerType; } }
		public Playmode Playmode { get { return mPlaymode; } }
		/// <summary>
		/// Decided by play mode alone, not by PlayerType, so a SUB player switched to AUTO also
		/// counts as an NPC here.
		/// </summary>
		public bool IsNpc { get { return (mPlaymode == Playmode.AUTO) ? true : false; } }
		
		public uint UnitId { get { return mUnitId; } }
		public ushort AvatarNo { get { return mAvatarNo; } }
		public byte Level { get { return mLevel; } }
		public float HP { get { return mHp; } }
		public float Atk { get { return mAtk; } }
		public float Def { get { return mDef; } }
		
		public AttributeKind AttrKind { get { return mAttrKind; } }
		public ParameterType ParamType { get { return mParamType; } }

		/// <summary>
		/// True once the shared gauge has counted down to zero or below, which Countdown drives.
		/// </summary>
		public bool IsAllCommandReady { get { return (mAllCommandReuseCounterMs <= 0) ? true : false; } }
		public int MaxAllCommandReuseCounterMs { get { return mMaxAllCommandReuseCounterMs; } }
		public int AllCommandReuseCounterMs { get { return mAllCommandReuseCounterMs; } }

		public bool EntryFlg { get { return mEntryFlg; } }
		
		public bool IsConnect { get { return mConnectFlg; } }
		public int DisconnectCountMs { get { return mDisconnectCountMs; } }
		public int ConnectCountMsSum { get { return mConnectCountMsSum; } }
		
		public List<CommandState> CommandStateArray { get { return mCommandStateList; } }
		
		public List<AbilityData> AbilityArray { get { return mAbilityList; } }
		
		public List<Phrase> PhraseArray { get { return mPhraseList; } }
		
		public List<Mission> MissionArray { get { return mMissionList; } }
		
		/// <summary>
		/// Allocates every pool slot up front, so Set and Init only reuse these objects; the list
		/// capacities match the pool sizes.
		/// </summary>
		public Player()
		{
			mCommandStateArray = new CommandState[MAX_COMMAND_COUNT];
			for (int i = 0; i < Player.MAX_COMMAND_COUNT; i++)
			{
				mCommandStateArray[i] = new CommandState();
			}
			mCommandStateList = new List<CommandState>(Player.MAX_COMMAND_COUNT);
			
			mPhraseArray = new Phrase[MAX_PHRASE_COUNT];
			for (int i = 0; i < Player.MAX_PHRASE_COUNT; i++)
			{
				mPhraseArray[i] = new Phrase();
			}
			mPhraseList = new List<Phrase>(Player.MAX_PHRASE_COUNT);
			
			mMissionArray = new Mission[Player.MAX_MISSION_COUNT];
			for (int i = 0; i < Player.MAX_MISSION_COUNT; i++)
			{
				mMissionArray[i] = new Mission();
			}
			mMissionList = new List<Mission>(Player.MAX_MISSION_COUNT);

			mAbilityList = new List<AbilityData>();			
		}
		
		/// <summary>
		/// Resets every field and re-initialises every pool slot, so the next Set starts from empty
		/// lists. The early return makes repeated calls while the state is already INIT do nothing.
		/// </summary>
		public override void Init()
		{
			// Â§öÈáçÂàùÊúüÂåñ„ÅØÁµÇ‰∫Ü
			if (this.ReuseState == ReuseState.INIT) return;
			
			// ÂâäÈô§„Éï„É©„Ç∞
			mEntryFlg = false;
			
			mUserId = 0L;
			mUniqueUserId = 0L;
			mEnemyId = 0;
			mUserName = string.Empty;
			
			mIconId = 0;
			mBadgeClass = 0;
			mBadgeRanking = 0;
			mNo = 0;
			
			mDisconnectCountMs = 0;
			mConnectCountMsSum = 0;
			
			mPlayerType = PlayerType.MAIN;
			mPlaymode = Playmode.MANUAL;
			
			mUnitId = 0;
			mAvatarNo = 0;
			mLevel = 0;
			
			mMaxAllCommandReuseCounterMs = 0;
			mAllCommandReuseCounterMs = 0;
			invalidSlowMode = false;

			mHp = 0.0f;
			mAtk = 0.0f;
			mDef = 0.0f;

			mAttrKind = AttributeKind.NONE;
			mParamType = ParameterType.NONE;

			mAbilityList.Clear();
			
			mCommandNumberCount = 1;
			
			for (int i = 0; i < MAX_COMMAND_COUNT; i++)
				mCommandStateArray[i].Init();
			
			mCommandStateList.Clear();
			
			for (int i = 0; i < MAX_PHRASE_COUNT; i++)
				mPhraseArray[i].Init();

			mPhraseList.Clear();
			
			for (int i = 0; i < MAX_MISSION_COUNT; i++)
				mMissionArray[i].Init();

			mMissionList.Clear();
			
			base.Init();
		}
		
		/// <summary>
		/// Accepts only an exact PlayerSetData or EventPlayerBase, because the type is compared
		/// with ==, so subclasses and any other type return false. It appends to the ability,
		/// command, phrase and mission lists without clearing them first, so Init must run before
		/// it to avoid duplicates.
		/// </summary>
		public override bool Set(object value = null)
		{
			if (value == null) return false;
			
			mEntryFlg = false;
			
			// Starts the disconnect counter at the longer first-connection value, 10000 ms,
			// instead of the 1 ms that EntryPlayer and ChangeConnectState use.
			mDisconnectCountMs = FIRST_DISCONNECT_CHANGE_PLAYMODE_COUNT;
			
			mCommandNumberCount = 1;
			
			if (value.GetType() == typeof(PlayerSetData))
			{
				//ÂàùÊúü„Çª„ÉÉ„ÉàÊôÇ
				PlayerSetData data = (PlayerSetData)value;

				ulong uniqueId = 0ul;
				ulong userId = 0ul;
				// „Éû„Çπ„Çø‰ª•Â§ñ„ÅØ„É¶„Éã„Éº„ÇØ„Å™ID„Å´Ëá™Âãï„ÅßÂ§âÊõ¥„Åô„ÇãÔºàË°ùÁ™Å„Åó„Å™„ÅÑ„Åü„ÇÅÔºâ
				switch (data.playerType)
				{
				// The MAIN and NPC cases write the forced play mode back into the caller's data
				// object before it is copied below; SUB keeps whatever mode it arrived with.
				case PlayerType.MAIN:
					uniqueId = data.userId;
					userId = data.userId;

                    data.playmode = Playmode.MANUAL;
					break;
				case PlayerType.SUB:
					// Slot number offset by 1000 (number 3 gives 1003), so since number is a byte
					// the values fall in 1000 to 1255.
					uniqueId = (ulong)(1000 + data.number);
					userId = data.userId;
					break;
				case PlayerType.NPC:
					uniqueId = (ulong)(1000 + data.number);
					userId = data.userId;
					data.playmode = Playmode.AUTO;
					break;
				default:
					return false;
				}
				mUserId = uniqueId;
				mUniqueUserId = userId;
				mEnemyId = data.enemyId;
				
				mPlayerType = data.playerType;
				mPlaymode = data.playmode;
				
				if (data.name != null)
				{
					mUserName = data.name;
				}
				else
				{
					mUserName = string.Empty;
				}
					
				mIconId = data.iconId;
				
				mBadgeClass = data.badgeClass;
				
				mBadgeRanking = data.badgeRanking;
				
				mUnitId = data.unitId;
				mAvatarNo = data.avatarNo;
				mLevel = data.level;

				mHp = data.hp;
				mAtk = data.atk;
				mDef = data.def;

				mNo = data.number;

				// An undefined attribute or parameter value is ignored, leaving whatever Init set,
				// which is NONE.
				if (System.Enum.IsDefined(typeof(AttributeKind), data.attrKind))
				{
					mAttrKind = (AttributeKind)data.attrKind;
				}
				
				if (System.Enum.IsDefined(typeof(ParameterType), data.paramType))
				{
					mParamType = (ParameterType)data.paramType;
				}
				
				if (data.abilityIdArray != null)
				{
					// Abilities are numbered from 1 by accepted position only. For ids [valid,
					// undefined, valid], the two kept abilities get numbers 1 and 2.
					byte number = 1;
					foreach (uint id in data.abilityIdArray)
					{
						if (!System.Enum.IsDefined(typeof(AbilityID), id)) continue;
						
						mAbilityList.Add( new AbilityData() { mAbilityNumber = number, mAbilityId = (AbilityID)id } );
						number = (byte)(number + 1);
					}
				}
					
				// A missing or empty command array fails the whole Set, and so does any undefined
				// command id. Either returns false after the identity and stat fields above have
				// already been written.
				if (data.commandArray != null && data.commandArray.Length != 0)
				{
					for(int i = 0; i < data.commandArray.Length; ++i)
					{
						if (!System.Enum.IsDefined(typeof(CommandID), data.commandArray[i].intCommandId))
						{
							return false;
						}
						
						data.commandArray[i].commandId = (CommandID)data.commandArray[i].intCommandId;
						data.commandArray[i].commandType = MstCommandData.Instance.GetData(data.commandArray[i].commandId).CommandType;
						// The display number records the position in the incoming array before
						// sorting, so it follows the caller's order while command numbers follow
						// the sorted order.
						data.commandArray[i].dispNum = (byte)(i + 1);
					}

					// OrderBy is stable, so commands of equal type keep their incoming order. For
					// types [2, 1], the second entry is set first, getting command number 1 and
					// display number 2.
					foreach (CommandSortInfo commandSortInfo in System.Linq.Enumerable.OrderBy(data.commandArray, (s) => s.commandType))
					{
						SetCommand(commandSortInfo.commandId,
								   MstCommandData.Instance.GetData(commandSortInfo.commandId).CoolTimeMs,
								   commandSortInfo.dispNum,
								   commandSortInfo.useFlg);
					}
				}
				else
				{
					return false;
				}
				
				if (data.phraseDataArray != null)
				{
					foreach (PhraseSetData _data in data.phraseDataArray)
					{
						ReuseObject[] objAry = mPhraseArray;
						// A phrase that finds no free slot is dropped without failing the Set;
						// only a non-negative index is listed. Missions below follow the same
						// rule.
						int index = ReuseObject.SearchAndSet(objAry, _data);
						if (index >= 0)
						{
							mPhraseList.Add(mPhraseArray[index]);
						}
					}
				}
				
				if (data.missionDataArray != null)
				{
					foreach (MissionSetData _data in data.missionDataArray)
					{
						ReuseObject[] objAry = mMissionArray;
						int index = ReuseObject.SearchAndSet(objAry, _data);
						if (index >= 0)
						{
							mMissionList.Add(mMissionArray[index]);
						}
					}
				}
			}
			else if (value.GetType() == typeof(EventPlayerBase))
			{
				// ÂÜçÊé•Á∂öÊôÇ„ÉªËå∂Âåñ„ÉªËª¢ÈÄÅÊôÇ
				EventPlayerBase data = (EventPlayerBase)value;
				
				// Restores a snapshot produced by GetEventPlayerBase, copying ids, stats, ability
				// numbers and command numbers exactly instead of deriving them.
				mNo = data.no;
				mUserId = data.userId;
				mUniqueUserId = data.uniqueUserId;
				
				mPlayerType = data.playerType;
				mPlaymode = data.playmode;
				
				mUserName = data.userName;
				
				mIconId = data.iconId;
				
				mBadgeClass = data.badgeClass;
				
				mBadgeRanking = data.badgeRanking;
				
				mUnitId = data.unitId;
				mAvatarNo = data.avatarNo;
				mLevel = data.level;
				
				mHp = data.hp;
				mAtk = data.atk;
				mDef = data.def;
				
				// AttributeKind and ParameterType are validated the same way as in the first
				// branch, and undefined values keep the reset NONE.
				if (System.Enum.IsDefined(typeof(AttributeKind), data.attrKind))
				{
					mAttrKind = data.attrKind;
				}
				
				if (System.Enum.IsDefined(typeof(ParameterType), data.paramType))
				{
					mParamType = data.paramType;
				}
				
				if (data.abilityDataArray != null)
				{
					foreach (EventAbilityData _data in data.abilityDataArray)
					{
						mAbilityList.Add(new AbilityData() { mAbilityId = _data.abilityId, mAbilityNumber = _data.abilityNumber });
					}
				}
				
				if (data.commandInfoArray != null)
				{
					foreach (EventCommandInfoBase _data in data.commandInfoArray)
					{
						// Passing the stored command number keeps numbering identical to the
						// snapshot, though each success still advances the automatic counter.
						SetCommand(_data.commandId,
								   MstCommandData.Instance.GetData(_data.commandId).CoolTimeMs, 
						   		   _data.dispNumber,
						   		   _data.useFlg,
						   		   _data.commandNumber);
					}
				}
				
				if (data.phraseArray != null)
				{
					foreach (EventPhraseBase _data in data.phraseArray)
					{
						ReuseObject[] objAry = mPhraseArray;
						int index = ReuseObject.SearchAndSet(objAry, _data);
						if (index >= 0)
						{
							mPhraseList.Add(mPhraseArray[index]);
						}
					}
				}
				
				if (data.missionArray != null)
				{
					foreach (EventMissionBase _data in data.missionArray)
					{
						ReuseObject[] objAry = mMissionArray;
						int index = ReuseObject.SearchAndSet(objAry, _data);
						if (index >= 0)
						{
							mMissionList.Add(mMissionArray[index]);
						}
					}
				}
			}
			else
			{
				return false;
			}
			
			// Reached only when one of the two branches finished without returning false.
			return base.Set(value);
		}
		
		/// <summary>
		/// Frees every pool slot and empties the command list. The ability, phrase and mission
		/// lists are left for Init to clear.
		/// </summary>
		public override void Release()
		{
			mCommandStateList.Clear();
			
			for (int i = 0; i < MAX_COMMAND_COUNT; i++)
			{
				mCommandStateArray[i].Release();
			}
			
			for (int i = 0; i < MAX_PHRASE_COUNT; i++)
			{
				mPhraseArray[i].Release();
			}
			
			for (int i = 0; i < MAX_MISSION_COUNT; i++)
			{
				mMissionArray[i].Release();
			}
			
			base.Release();
		}
		
		/// <summary>
		/// Every active command cools down by the raw elapsed time. Only the shared gauge is
		/// affected by the play rate.
		/// </summary>
		public void Countdown( int countMs, float playRate )
		{
			int count = mCommandStateList.Count;
			for (int i = 0; i < count; i++)
			{
				mCommandStateList[i].Countdown(countMs);
			}

			// {{ SLOW_MODE
			// ぜんぶゲージ
			if (mAllCommandReuseCounterMs > 0)
			{ 
				// When slow mode is flagged and the rate is below 1, the elapsed time is scaled
				// up. For example, 16 ms at rate 0.5 subtracts 32 ms, so the gauge drains in real
				// time rather than slowed time.
				if (invalidSlowMode && playRate < 1.0f ) 
				{
					mAllCommandReuseCounterMs -= (int)(countMs / playRate);
				}
				else
				{
					mAllCommandReuseCounterMs -= countMs;
				}
				// Emptying the gauge also clears the slow-mode flag.
				if (mAllCommandReuseCounterMs <= 0)
				{
					invalidSlowMode = false;
				}
			}
			// }} SLOW_MODE	
		}
		
		/// <summary>
		/// Fills a free command slot, marks it ready and appends it to the active list. It returns
		/// false when no slot is free.
		/// </summary>
		public bool SetCommand(CommandID commandId, int coolTime, byte dispNumber, bool isUse, byte commandNumber = 0)
		{
			// A commandNumber of 0 means "assign the next automatic number". After the initial Set
			// resets the counter, three commands get numbers 1, 2 and 3.
			if (commandNumber == 0)
			{
				commandNumber = mCommandNumberCount;
			}
			
			CommandStateSetData setData;
			setData.commandNumber = commandNumber;
			setData.isReady = true;
			setData.commandId = commandId;
			setData.coolTime = coolTime;
			setData.dispNumber = dispNumber;
			setData.isUse = isUse;
			int index;
			ReuseObject[] objAry = mCommandStateArray;
			index = ReuseObject.SearchAndSet(objAry, setData);
			
			if (index >= 0)
			{
				mCommandStateList.Add(mCommandStateArray[index]);
				mCommandNumberCount = (byte)(mCommandNumberCount + 1);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Numbers outside 1 to MAX_COMMAND_COUNT are ignored. If several active commands share the
		/// number, the last match in list order is the one released.
		/// </summary>
		public void RemoveCommand(byte commandNumber)
		{
			if (commandNumber <= 0 || commandNumber > MAX_COMMAND_COUNT) return;
			
			int index = -1;
			for (int i = 0; i < mCommandStateList.Count; i++)
			{
				if (mCommandStateList[i].CommandNumber == commandNumber)
				{
					index = i;
				}
			}
			
			if (index >= 0)
			{
				mCommandStateList[index].Release();
				mCommandStateList.RemoveAt(index);
			}
		}
		
		/// <summary>
		/// Unlike GetCommandId, this does no range check and returns null when no active command
		/// has the number.
		/// </summary>
		public CommandState GetCommandState(byte commandNumber)
		{
			foreach (CommandState state in CommandStateArray)
			{
				if (state.CommandNumber == commandNumber)
				{
					return state;
				}
			}
			
			return null;
		}
		
		public CommandID GetCommandId(byte commandNumber)
		{
			// Returns CommandID.NONE both for an out-of-range number and for a number that is not
			// found.
			if (commandNumber <= 0 || commandNumber > MAX_COMMAND_COUNT) return CommandID.NONE;
			
			foreach (CommandState state in mCommandStateList)
			{
				if (state.CommandNumber == commandNumber)
				{
					return state.CommandId;
				}
			}
			
			return CommandID.NONE;
		}
		
		public byte GetCommandCount()
		{
			return (byte)mCommandStateList.Count;
		}
				
		/// <summary>
		/// True when no active command is ready, which includes an empty command list.
		/// </summary>
		public bool IsCommandAllCoolTime()
		{
			for (int i = 0; i < mCommandStateList.Count; i++)
			{
				if (mCommandStateList[i].IsReady) return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Returns the number of the first active command with this id, or 0 when none matches,
		/// since valid numbers start at 1.
		/// </summary>
		public byte IsCommand(CommandID commandId)
		{
			for (int i = 0, count = mCommandStateList.Count; i < count; i++)
			{
				if (mCommandStateList[i].CommandId == commandId)
				{
					return mCommandStateList[i].CommandNumber;
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// Like IsCommand, but skips matches that are still cooling down, so 0 also means "present
		/// but not ready".
		/// </summary>
		public byte IsCommandIsReady(CommandID commandId)
		{
			for (int i = 0, count = mCommandStateList.Count; i < count; i++)
			{
				if (mCommandStateList[i].CommandId == commandId && mCommandStateList[i].IsReady)
				{
					return mCommandStateList[i].CommandNumber;
				}
			}
			
			return 0;
		}

		/// <summary>
		/// Linear search over the abilities kept by Set; returns false when the list is empty.
		/// </summary>
		public bool IsAbility(AbilityID abilityId)
		{
			for (int i = 0, count = mAbilityList.Count; i < count; i++)
			{
				if (mAbilityList[i].mAbilityId == abilityId)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Matches the 1-based ability number assigned in Set and returns AbilityID.NONE when no
		/// ability has it.
		/// </summary>
		public AbilityID GetAbilityId(byte number)
		{
			for (int i = 0, count = mAbilityList.Count; i < count; i++)
			{
				if (mAbilityList[i].mAbilityNumber == number)
				{
					return mAbilityList[i].mAbilityId;
				}
			}
			
			return AbilityID.NONE;
		}
		
		/// <summary>
		/// Marks the player as entered and connected and sets the short 1 ms disconnect value,
		/// replacing the 10000 ms set in Set.
		/// </summary>
		public void EntryPlayer()
		{
			mEntryFlg = true;
			mConnectFlg = true;
			mDisconnectCountMs = DISCONNECT_CHANGE_PLAYMODE_COUNT;
		}
		
		/// <summary>
		/// Any connection change, to connected or disconnected, sets the disconnect counter back to
		/// 1 ms.
		/// </summary>
		public void ChangeConnectState(bool flg)
		{
			mConnectFlg = flg;
			mDisconnectCountMs = DISCONNECT_CHANGE_PLAYMODE_COUNT;
		}
		
		/// <summary>
		/// Copies the state into the caller's instance or a new one, appending to its lists without
		/// clearing them. Each prefilled instance array must hold at least as many entries as the
		/// matching list here.
		/// </summary>
		public EventPlayerBase GetEventPlayerBase(EventPlayerBase instance = null)
		{
			if (instance == null)
			{
				instance = new EventPlayerBase();
			}
			
			instance.no = mNo;
			instance.unitId = mUnitId;
			instance.avatarNo = mAvatarNo;
			instance.level = mLevel;
			
			instance.uniqueUserId = mUniqueUserId;

			instance.playerType = mPlayerType;
			instance.playmode = mPlaymode;
			instance.userId = mUserId;
			
			instance.userName = mUserName;
			
			instance.iconId = mIconId;
			
			instance.badgeClass = mBadgeClass;
			
			instance.badgeRanking = mBadgeRanking;
			
			instance.hp = mHp;
			instance.atk = mAtk;
			instance.def = mDef;
			
			instance.attrKind = mAttrKind;
			instance.paramType = mParamType;
			
			if (mAbilityList.Count > 0)
			{
				int count = 0;
				foreach (AbilityData ability in mAbilityList)
				{
					EventAbilityData _data = null;
					// An empty prefilled entry gets a new object, which is appended to the data
					// list but not stored back into the instance array.
					if (instance.abilityInstanceArray[count] == null)
					{
						_data = new EventAbilityData();
					}
					else
					{
						_data = instance.abilityInstanceArray[count];
					}
					
					_data.abilityNumber = ability.mAbilityNumber;
					_data.abilityId = ability.mAbilityId;
					
					instance.abilityDataArray.Add(_data);
					count++;
				}
			}
			
			if (mCommandStateList.Count > 0)
			{
				int count = 0;
				foreach (CommandState state in mCommandStateList)
				{
					// Each command state writes into the matching prefilled entry by position and
					// returns the object to append.
					instance.commandInfoArray.Add(state.GetEventCommandStateBase(instance.commandInstanceArray[count]));
					count++;
				}
			}
			
			if (mPhraseList.Count > 0)
			{
				int count = 0;
				foreach (Phrase _data in mPhraseList)
				{
					instance.phraseArray.Add(_data.GetEventPhraseBase(instance.phraseInstanceArray[count]));
					count++;
				}
			}
			
			if (mMissionList.Count > 0)
			{
				int count = 0;
				foreach (Mission _data in mMissionList)
				{
					instance.missionArray.Add(_data.GetEventBase(instance.missionInstanceArray[count]));
					count++;
				}
			}
			
			return instance;
		}
		
		
		/// <summary>
		/// Builds the per-tick sync payload: the user id, the play mode as a byte, the shared gauge
		/// with its slow-mode flag, and one sync entry per active command.
		/// </summary>
		public EventPlayerSync GetEventPlayerSync(EventPlayerSync instance = null)
		{
			if (instance == null)
			{
				instance = new EventPlayerSync();
			}
			
			instance.userId = mUserId;
			instance.mode = (byte)this.Playmode;

			instance.allCommandReuseCounterMs = mAllCommandReuseCounterMs; 
			instance.maxAllCommandReuseCounterMs = mMaxAllCommandReuseCounterMs; 
			// {{ SLOW_MODE
			instance.invalidSlowMode = invalidSlowMode;
			// }} SLOW_MODE

			if (mCommandStateList.Count > 0)
			{
				int count = 0;
				foreach (CommandState state in mCommandStateList)
				{
					instance.commandStateArray.Add(state.GetEventCommandStateSync(instance.commandStateInstanceArray[count]));
					count++;
				}
			}
			
			return instance;
		}
		
		
		/// <summary>
		/// Returns true only when a non-NPC player actually changes mode. NONE, the current mode,
		/// or an NPC player type all return false and leave the mode unchanged.
		/// </summary>
		public bool TryChangePlaymode(Base.Playmode playmode)
		{
			if ( playmode == Base.Playmode.NONE )
			{
				return false;
			}

			if (mPlayerType != PlayerType.NPC)
			{
				if ( mPlaymode != playmode )
				{
					mPlaymode = playmode;
					return true;
				}

				return false;
			}
			
			return false;
		}
		
		public void Sync( ASClientOperations.Room.Event.EventPlayerSync eventData, bool allSyncFlg )
		{

		}
	}
}
