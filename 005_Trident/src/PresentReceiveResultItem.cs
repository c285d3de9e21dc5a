/*
 * Fills one received-reward row with its icon, name from reward kind and id, and count. It then
 * turns on extras as needed: an x offset for avatar rewards, a background for kinds 1 and 6, and a
 * gold icon for any of three gold item ids. These extras are only activated here and never
 * deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

// プレゼントの内容をscrollviewに追加する
public class PresentReceiveResultItem : MonoBehaviour {

    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private Text m_Count;
    [SerializeField]
    private ItemIconComponent m_Icon;
    [SerializeField]
    private GameObject m_CharaBG;
    [SerializeField]
    private GameObject m_GoldIcon;
    [SerializeField]
    private GameObject m_IconImage;

    /// <summary>
    /// Icon x position used only for avatar rewards.
    /// </summary>
    private const float TOROKKO_AVATAR_POS_X = 3.0f;

    public void Init(RewardData _data) {

        //アイコン設定
        m_Icon.Initialize(_data, null);

        //アイテム名
        m_ItemName.text = RewardData.GetRewardNameOnly( _data.rewardKind, _data.rewardId);

        //個数
        m_Count.text = _data.rewardCount.ToString();

        // トロッ子アバターだけ位置調整
        if (_data.rewardKind == (int)TorokkoConst.eRewardType.TorokkoAvatar) {
            m_IconImage.transform.SetPosX(TOROKKO_AVATAR_POS_X);
        }
        // アイテム背景を付ける
        if (_data.rewardKind == 1 || _data.rewardKind == 6) {
            // Only reward kinds 1 and 6 get the background.
            m_CharaBG.SetActive(true);
        }
        // ゴールドアイコン表示
        if ((int)_data.rewardId == TorokkoConst.ITEM_FREE_GOLD_ID || (int)_data.rewardId == TorokkoConst.ITEM_IOS_GOLD_ID || (int)_data.rewardId == TorokkoConst.ITEM_AND_GOLD_ID) {
            // Any one of the three gold item ids turns on the gold icon.
            m_GoldIcon.SetActive(true);
        }
    }
}
