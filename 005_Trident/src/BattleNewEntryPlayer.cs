/*
 * Displays one character icon in the entry banner, for either a player unit or an enemy.
 * Initialize looks up the sprite and atlas names from unit or enemy master data by team type. It
 * then hands the icon component a loader that resolves atlases through an IconResource kept per
 * team type. When an icon resource finishes loading, OnLoadedIcon re-initializes the icon with the
 * same names. Both resources are created in Awake and released in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class BattleNewEntryPlayer : MonoBehaviour 
{

	#region メンバ変数

	[SerializeField]
	private IconComponent m_CharacterIcon;

	private IconResource m_UnitIconResource;

	private Dictionary<uint, IconResource> m_IconResourceDict = new Dictionary<uint, IconResource>();

	private uint m_TeamType;

	private uint m_Id;

	private string m_AtlasName;

	private string m_SpriteName;

	#endregion


	#region ライフサイクル

	private void Awake()
	{
        // Enemy and player resources are built with different numeric arguments (20u and 1u) and
        // share the same load callback.
        this.m_IconResourceDict[(uint)ASClientOperations.Room.Game.Base.TeamType.Enemy] = new IconResource(20u, this, this.OnLoadedIcon, this.gameObject);
        this.m_IconResourceDict[(uint)ASClientOperations.Room.Game.Base.TeamType.PLAYER] = new IconResource(1u, this, this.OnLoadedIcon, this.gameObject);
	}

	private void OnDestroy()
	{
		// Releases every resource before clearing the dictionary, so none stays held after
		// destruction.
		var itr = this.m_IconResourceDict.Values.GetEnumerator();
		while( itr.MoveNext() )
		{
			var v = itr.Current;
			
			v.Release();
		}

		this.m_IconResourceDict.Clear();
	}

	#endregion

	public void Initialize( uint id, ASClientOperations.Room.Game.Base.TeamType type )
	{
		this.m_Id = id;
		// Stored as uint because it is also the key into m_IconResourceDict.
		this.m_TeamType = (uint)type;
		switch( type )
		{
			case ASClientOperations.Room.Game.Base.TeamType.PLAYER:
			{
				MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(this.m_Id.ToString());
				this.m_AtlasName = masterUnitData.atlasName;
				this.m_SpriteName = masterUnitData.iconName;
			}
			break;
		case ASClientOperations.Room.Game.Base.TeamType.Enemy:
			this.m_SpriteName = EnemyData.GetSpriteName(this.m_Id);
			this.m_AtlasName = MasterBase<MasterEnemyIcons, string>.Get(this.m_SpriteName);
            break;
		default:
			// Any other team type returns early and leaves the icon as it was.
			return;
		}

		this.m_CharacterIcon.InitUserIcon_Type_None( this.m_SpriteName, this.m_AtlasName, this.LoadAtlas, null ); 
	}
	
	private AlphaSplitAtlas LoadAtlas(string atlasName)
	{
        eAssetType assetType;

        // The asset type follows the team stored by Initialize; unknown types fall back to enemy
        // icons.
        switch( (ASClientOperations.Room.Game.Base.TeamType)this.m_TeamType )
		{
		case ASClientOperations.Room.Game.Base.TeamType.PLAYER:
                assetType = eAssetType.CharaIcon;
                break;

        case ASClientOperations.Room.Game.Base.TeamType.Enemy:
            assetType = eAssetType.EnemyIcon;
            break;

        default:
            assetType = eAssetType.EnemyIcon;
            break;
		}

		return this.m_IconResourceDict[ this.m_TeamType ].LoadAtlas( atlasName, assetType ); 
	}

	private void OnLoadedIcon()
	{
		IconResource resource;
		// Skips re-initialization if the stored team type has no resource entry.
		if( !this.m_IconResourceDict.TryGetValue( this.m_TeamType, out resource ) ) return;

		this.m_CharacterIcon.Initialize( this.m_SpriteName, this.m_AtlasName, this.LoadAtlas, null );
	}

	/// <summary>
	/// Immutable payload for one user's entry: the team, the ids of that user's units and the
	/// display name.
	/// </summary>
	public class NewEntryUserData
	{
	    public NewEntryUserData(ASClientOperations.Room.Game.Base.TeamType initTeamType, IList<uint> initPlayerList, string initUserName)
	    {
			this.TeamType = initTeamType;
			this.PlayerList = initPlayerList;
	        this.UserName = initUserName;
	    }

		public ASClientOperations.Room.Game.Base.TeamType TeamType { get; private set; }

		public IList<uint> PlayerList { get; private set; }

	    public string UserName { get; private set; }
	}
}
