/*
 * Chooses the atlas and sprite for a reward's icon from master data according to the reward kind,
 * then passes them to a serialized IconComponent along with a loader that fetches the atlas
 * through a single IconResource. Either Initialize overload stores the reward and both callbacks,
 * creates the IconResource on the first call only, and loads the icon at once. When the resource
 * completes, it reruns the matching loader and then fires the load-end callback. OnDestroy
 * releases the resource.
 */
using System;
using UnityEngine;

public class ItemIconComponent : MonoBehaviour
{
    /// <summary>
    /// Sprite names in the MenuManager common atlas that are shown as the default display. The
    /// character name is used for Chara and CharaAvatar rewards, and the reward name for every
    /// other kind.
    /// </summary>
    private const string DEFAULT_SPRITE_REWARD_NAME = "reward";
    private const string DEFAULT_SPRITE_CHARACTER_NAME = "no_character_icon";

    [SerializeField]
    private IconComponent m_IconComponent;
    /// <summary>
    /// Created lazily in whichever Initialize runs first and shared by both load paths. It is
    /// released in OnDestroy.
    /// </summary>
    private IconResource m_IconResource;

    /// <summary>
    /// Only the field that matches the Initialize overload used is set and read. The other stays as
    /// it was.
    /// </summary>
    private RewardData m_DisplayRewardData;
    private NewRewardData m_NewDisplayRewardData;

    /// <summary>
    /// Never invoked directly. The OnNotFoundIcon wrapper checks it for null, so a null argument is
    /// allowed.
    /// </summary>
    private Action m_OnNotFoundIcon = null;
    private Action m_OnLoadEndCallback = null;
    

    private void OnDestroy()
    {
        // Null when Initialize was never called on this component.
        if (m_IconResource != null)
        {
            m_IconResource.Release();
        }
    }

    public void Initialize(RewardData rewardData, Action onNotFoundIcon = null, bool bigIcon = false, Action _onLoadEndCallback = null)
    {
        m_DisplayRewardData = rewardData;
        m_OnNotFoundIcon = onNotFoundIcon;
        m_OnLoadEndCallback = _onLoadEndCallback;

        // The completion lambda is built only once, so it keeps the first call's bigIcon value and
        // loader even if later calls pass a different size or use the other overload.
        if (m_IconResource == null)
        {
            m_IconResource = new IconResource(eAssetType.None, this, () =>
            {
                LoadIcon(bigIcon);
                if (m_OnLoadEndCallback != null)
                {
                    m_OnLoadEndCallback();
                }
            }, OnNotFoundIcon, gameObject);
        }

        // Runs immediately as well, so the icon is set up without waiting for the resource
        // callback.
        LoadIcon(bigIcon);
    }

    /// <summary>
    /// Same flow as the RewardData overload, but it reads NewRewardData through NewLoadIcon.
    /// </summary>
    public void Initialize(NewRewardData rewardData, Action onNotFoundIcon, bool bigIcon = false, Action _onLoadEndCallback = null)
    {
        m_NewDisplayRewardData = rewardData;
        m_OnNotFoundIcon = onNotFoundIcon;
        m_OnLoadEndCallback = _onLoadEndCallback;

        if (m_IconResource == null)
        {
            m_IconResource = new IconResource(eAssetType.None, this, () =>
            {
                NewLoadIcon(bigIcon);
                if (m_OnLoadEndCallback != null)
                {
                    m_OnLoadEndCallback();
                }
            }, OnNotFoundIcon, gameObject);
        }

        NewLoadIcon(bigIcon);
    }

    /// <summary>
    /// Kinds not listed in the switch keep empty names, eAssetType.None and the reward default
    /// sprite.
    /// </summary>
    private void LoadIcon(bool bigIcon)
    {
        string icon_atlas_name = string.Empty;
        string icon_sprite_name = string.Empty;
        string default_sprite_name = DEFAULT_SPRITE_REWARD_NAME;
        eAssetType asset_type = eAssetType.None;

        switch (m_DisplayRewardData.rewardKind)
        {
            case CommonRewardType.MasterRewardKind.Chara:
                // The numeric rewardId is turned into a string key for the master lookup. If no
                // entry is found, the names stay empty, but the character default and CharaIcon
                // asset type are still set.
                MasterUnit.MasterUnitData unit_master_data = MasterUnit.Get(m_DisplayRewardData.rewardId.ToString());
                if (unit_master_data != null)
                {
                    icon_atlas_name = unit_master_data.atlasName;
                    icon_sprite_name = unit_master_data.iconName;
                }

                default_sprite_name = DEFAULT_SPRITE_CHARACTER_NAME;
                asset_type = eAssetType.CharaIcon;
                break;
            case CommonRewardType.MasterRewardKind.CharaAvatar:
                MasterUnitAvatar.MasterUnitAvatarData unit_avatar_master_data = MasterUnitAvatar.Get(m_DisplayRewardData.rewardId.ToString());
                if (unit_avatar_master_data != null)
                {
                    icon_atlas_name = unit_avatar_master_data.iconAtlasName;
                    icon_sprite_name = unit_avatar_master_data.iconSpriteName;
                }

                default_sprite_name = DEFAULT_SPRITE_CHARACTER_NAME;
                asset_type = eAssetType.CharaAvatar;
                break;
            case CommonRewardType.MasterRewardKind.Item:
            case CommonRewardType.MasterRewardKind.Stone:
                // Item and Stone rewards take the sprite name from the reward itself, and the
                // atlas is looked up from that sprite name. For example, a null image name becomes
                // an empty string and no atlas lookup is made.
                icon_sprite_name = m_DisplayRewardData.rewardImg;
                if (!string.IsNullOrEmpty(icon_sprite_name))
                {
                    icon_atlas_name = MasterItemIcons.Get(icon_sprite_name);
                }
                else
                {
                    icon_sprite_name = string.Empty;
                }
                asset_type = eAssetType.Item;
                break;

            case CommonRewardType.MasterRewardKind.Vehicle:
                MasterVehicle.MasterVehicleData vehicle_master_data = MasterVehicle.Get(m_DisplayRewardData.rewardId.ToString());

                if (vehicle_master_data != null)
                {
                    icon_atlas_name = vehicle_master_data.iconAtlasName;

                    // bigIcon only matters for vehicles. Other kinds ignore it.
                    if (bigIcon)
                    {
                        icon_sprite_name = vehicle_master_data.bigIconSpriteName;
                    }
                    else
                    {
                        icon_sprite_name = vehicle_master_data.iconSpriteName;
                    }
                }
                asset_type = eAssetType.VehicleIcon;
                break;
        }

        // The fallback display is set before Initialize, so it is already available if the named
        // sprite or atlas cannot be used.
        m_IconComponent.SetDefaultDisplay(SingletonMonoBehaviour<MenuManager>.Instance.CommonAtlas, default_sprite_name);
        // The loader lambda captures this call's asset_type, so atlases are requested from the
        // IconResource under the category chosen by the switch. Missing icons are reported through
        // the OnNotFoundIcon wrapper.
        m_IconComponent.Initialize(icon_sprite_name, icon_atlas_name, false, (s) =>
        {
            return m_IconResource.LoadAtlas(s, asset_type);
        },
        OnNotFoundIcon);
    }

    /// <summary>
    /// Mirrors LoadIcon step for step, but reads RewardKind, RewardId and RewardImgName from
    /// NewRewardData. Changes to one loader usually need the same change in the other.
    /// </summary>
    private void NewLoadIcon(bool bigIcon)
    {
        string icon_atlas_name = string.Empty;
        string icon_sprite_name = string.Empty;
        string default_sprite_name = DEFAULT_SPRITE_REWARD_NAME;
        eAssetType asset_type = eAssetType.None;

        switch (m_NewDisplayRewardData.RewardKind)
        {
            case CommonRewardType.MasterRewardKind.Chara:
                MasterUnit.MasterUnitData unit_master_data = MasterUnit.Get(m_NewDisplayRewardData.RewardId.ToString());
                if (unit_master_data != null)
                {
                    icon_atlas_name = unit_master_data.atlasName;
                    icon_sprite_name = unit_master_data.iconName;
                }

                default_sprite_name = DEFAULT_SPRITE_CHARACTER_NAME;
                asset_type = eAssetType.CharaIcon;
                break;
            case CommonRewardType.MasterRewardKind.CharaAvatar:
                MasterUnitAvatar.MasterUnitAvatarData unit_avatar_master_data = MasterUnitAvatar.Get(m_NewDisplayRewardData.RewardId.ToString());
                if (unit_avatar_master_data != null)
                {
                    icon_atlas_name = unit_avatar_master_data.iconAtlasName;
                    icon_sprite_name = unit_avatar_master_data.iconSpriteName;
                }

                default_sprite_name = DEFAULT_SPRITE_CHARACTER_NAME;
                asset_type = eAssetType.CharaAvatar;
                break;
            case CommonRewardType.MasterRewardKind.Item:
            case CommonRewardType.MasterRewardKind.Stone:
                icon_sprite_name = m_NewDisplayRewardData.RewardImgName;
                if (!string.IsNullOrEmpty(icon_sprite_name))
                {
                    icon_atlas_name = MasterItemIcons.Get(icon_sprite_name);
                }
                else
                {
                    icon_sprite_name = string.Empty;
                }
                asset_type = eAssetType.Item;
                break;

            case CommonRewardType.MasterRewardKind.Vehicle:
                MasterVehicle.MasterVehicleData vehicle_master_data = MasterVehicle.Get(m_NewDisplayRewardData.RewardId.ToString());

                if (vehicle_master_data != null)
                {
                    icon_atlas_name = vehicle_master_data.iconAtlasName;

                    if (bigIcon)
                    {
                        icon_sprite_name = vehicle_master_data.bigIconSpriteName;
                    }
                    else
                    {
                        icon_sprite_name = vehicle_master_data.iconSpriteName;
                    }
                }
                asset_type = eAssetType.VehicleIcon;
                break;
        }

        m_IconComponent.SetDefaultDisplay(SingletonMonoBehaviour<MenuManager>.Instance.CommonAtlas, default_sprite_name);
        m_IconComponent.Initialize(icon_sprite_name, icon_atlas_name, false, (s) =>
        {
            return m_IconResource.LoadAtlas(s, asset_type);
        },
        OnNotFoundIcon);
    }

    /// <summary>
    /// Passed as a method group to both IconResource and IconComponent. It reads m_OnNotFoundIcon
    /// when invoked, so a callback replaced by a later Initialize is the one that runs.
    /// </summary>
    private void OnNotFoundIcon()
    {
        if (m_OnNotFoundIcon != null)
        {
            m_OnNotFoundIcon();
        }
    }

    /// <summary>
    /// Forwards to the wrapped IconComponent. SetIconDefaultColor below restores the color the same
    /// way.
    /// </summary>
    public void SetIconDisableColor()
    {
        m_IconComponent.SetIconDisableColor();
    }

    public void SetIconDefaultColor()
    {
        m_IconComponent.SetIconDefaultColor();
    }
}
