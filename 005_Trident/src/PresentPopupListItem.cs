/*
 * Fills one popup row with a reward's icon, name and count. For kinds 1 and 5 it takes the sprite
 * and atlas names from the unit master, for kinds 2 to 4 it leaves both empty, and for any other
 * kind it logs an error. The icon then resolves the sprite through the getter supplied by the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼントポップアップで使用するListItemのコンポーネント
/// </summary>
public class PresentPopupListItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField]
    private IconComponent m_Icon;

    [SerializeField]
    private Text m_ItemName;

    [SerializeField]
    private Text m_ItemCount;

    protected RewardData m_RewardData;

    public void Initialize(int _index, RewardData _rewardData, System.Func<string, string, Sprite> _getSprite)
    {
        m_RewardData = _rewardData;

        string spriteName = string.Empty;
        string atlasName = string.Empty;
        switch (_rewardData.rewardKind)
        {
            case 1:
                // Kinds 1 and 5 both look up the unit master by rewardId; kind 1 uses its regular
                // icon and kind 5 its piece icon.
                var master = MasterUnit.Get(_rewardData.rewardId.ToString());
                spriteName = master.iconName;
                atlasName = master.atlasName;
                break;

            case 2:
                break;

            case 3:
                break;

            case 4:
                break;

            case 5:
                var piecemaster = MasterUnit.Get(_rewardData.rewardId.ToString());
                spriteName = piecemaster.pieceIconName;
                atlasName = piecemaster.pieceAtlasName;
                break;
            default:
                Debug.LogError("No Icon");
                break;
        }

        // For kinds other than 1 and 5, empty sprite and atlas names are passed.
        m_Icon.Initialize(spriteName, atlasName, false, _getSprite, null);

        m_ItemName.text = RewardData.GetRewardNameOnly(m_RewardData.rewardKind, m_RewardData.rewardId);
        // The count is inserted into the localized text found under the Common_Present_Count key.
        m_ItemCount.text = string.Format(TextGetter.Get("Common_Present_Count"), m_RewardData.rewardCount);
    }
}
