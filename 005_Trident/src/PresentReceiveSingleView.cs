/*
 * Shows a popup for a single received reward. Init picks a layout from the reward kind, switching
 * on the hunter or item parts, then sets the icon and a bottom message that falls back to a
 * default text. OnPreShow sets the title; the close button plays a sound and dismisses, after
 * which OnPostClose runs the optional callback. LoginBonusView opens it with its own bottom
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 受け取り単体用の画面
/// </summary>
public class PresentReceiveSingleView : BasePopupView
{
    /// <summary>
    /// タイトル
    /// </summary>
    [SerializeField]
    private Text m_TitleText;

    /// <summary>
    /// アイテム名
    /// </summary>
    [SerializeField]
    private Text m_ItemName;

    /// <summary>
    /// 個数
    /// </summary>
    [SerializeField]
    private Text m_ItemValue;

    /// <summary>
    /// ハンター名
    /// </summary>
    [SerializeField]
    private Text m_HunterName;

    /// <summary>
    /// 下に表示するテキスト
    /// </summary>
    [SerializeField]
    private Text m_UnderText;

    /// <summary>
    /// アイテムアイコン
    /// </summary>
    [SerializeField]
    private ItemIconComponent m_Icon;

    /// <summary>
    /// アイテム名表示Root
    /// </summary>
    [SerializeField]
    private GameObject m_ItemRoot;

    /// <summary>
    /// ハンター名表示Root
    /// </summary>
    [SerializeField]
    private GameObject m_HunterRoot;

    /// <summary>
    /// 黄金アイテム表示CanvasImage
    /// </summary>
    [SerializeField]
    private GameObject m_GoldIcon;

    /// <summary>
    /// ハンター背景
    /// </summary>
    [SerializeField]
    private GameObject m_HunterBG;

    /// <summary>
    /// ハンターアイコン画像 ※トロッ子の場合、位置を変える
    /// </summary>
    [SerializeField]
    private GameObject m_IconImage;

    /// <summary>
    /// 閉じる際に呼ばれる関数
    /// </summary>
    private System.Action m_ClosedCallback;

    /// <summary>
    /// トロッ子の場合のアイコン画像のX座標
    /// </summary>
    private const float TOROKKO_AVATAR_POS_X = 8f;

    /// <summary>
    /// 表示された前に呼ばれます。
    /// </summary>
    public override void OnPreShow()
    {
        // The title is set on each show, independent of what Init received.
        m_TitleText.text = TextGetter.Get("Present_Receive_Title");
    }

    /// <summary>
    /// 閉じられた後に呼ばれます。
    /// </summary>
    public override void OnPostClose()
    {
        // The callback is optional because Init defaults it to null.
        if (m_ClosedCallback != null)
        {
            m_ClosedCallback();
        }
    }

    /// <summary>
    /// ビュー初期化
    /// </summary>
    /// <param name="_data">プレゼントデータ</param>
    public void Init(RewardData _data, System.Action _callback = null, string underText = null)
    {
        // Stored now and only used in OnPostClose, after the popup has closed.
        m_ClosedCallback = _callback;

        // Layouts are only ever switched on, never off, so each branch relies on the prefab
        // starting with these roots hidden. Kinds 1 and 6 share the hunter layout with background;
        // kind 7 uses it without background; kinds 3 and 8 use the item layout with a count.
        switch (_data.rewardKind)
        {
            // 1 = ハンター
            case 1:
                m_HunterRoot.SetActive(true);
                m_HunterBG.SetActive(true);
                // The hunter layout shows a name only, with no count.
                m_HunterName.text = RewardData.GetRewardNameOnly(_data.rewardKind, _data.rewardId);
                break;

            // 3 = ゴールド
            case 3:
                m_ItemRoot.SetActive(true);
                m_ItemName.text = RewardData.GetRewardNameOnly(_data.rewardKind, _data.rewardId);
                // The count is shown as a plain number, with no digit grouping.
                m_ItemValue.text = _data.rewardCount.ToString();
                // Example: a kind-3 reward whose id equals one of the three gold ids also gets the
                // gold icon; any other kind-3 id shows name and count only.
                if ((int)_data.rewardId == TorokkoConst.ITEM_FREE_GOLD_ID
                    || (int)_data.rewardId == TorokkoConst.ITEM_IOS_GOLD_ID
                    || (int)_data.rewardId == TorokkoConst.ITEM_AND_GOLD_ID)
                {
                    // Only turned on here, for the gold ids.
                    m_GoldIcon.SetActive(true);
                }
                break;

            // 8 = 武器
            case 8:
                // Same item layout as kind 3, but without the gold-icon check.
                m_ItemRoot.SetActive(true);
                m_ItemName.text = RewardData.GetRewardNameOnly(_data.rewardKind, _data.rewardId);
                m_ItemValue.text = _data.rewardCount.ToString();
                break;

            // 6 = もけ子（名称が日本語で、画像が空の為、ハンター背景を表示）
            case 6:
                // Same steps as kind 1.
                m_HunterRoot.SetActive(true);
                m_HunterBG.SetActive(true);
                m_HunterName.text = RewardData.GetRewardNameOnly(_data.rewardKind, _data.rewardId);
                break;

            // 7 = トロッ子（名称を適切に表示するため、m_IconImageの位置を調整）
            case 7:
                m_HunterRoot.SetActive(true);
                // Moves the avatar icon to x = TOROKKO_AVATAR_POS_X; nothing in this class moves
                // it back.
                m_IconImage.transform.SetPosX(TOROKKO_AVATAR_POS_X);
                m_HunterName.text = RewardData.GetRewardNameOnly(_data.rewardKind, _data.rewardId);
                break;

            // Unknown kinds only log an error; the icon and bottom text below are still set.
            default:
                Debug.LogError("想定外のrewardKindです");
                break;
        }
        // アイコンセット
        m_Icon.Initialize(_data, null);

        // アイテム（ゴールド以外）取得時 と ログインボーナス（連続ログイン）取得時で文言を変える
        if (string.IsNullOrEmpty(underText))
        {
            // 文言指定が無い場合はデフォルト文言を設定
            underText = TextGetter.Get("Present_Receive_message");
        }
        // Null or empty input has already been replaced by the default message at this point.
        m_UnderText.text = underText;
    }

    /// <summary>
    /// 閉じるボタンコールバック
    /// </summary>
    public override void OnClickClose()
    {
        // Plays the submit sound before dismissing, so it is heard as the popup starts to close.
        TorokkoSound.PlaySubmitSe();
        Dismiss();
    }
}
