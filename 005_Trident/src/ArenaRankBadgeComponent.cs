/*
 * Draws an arena rank badge from several layered sprite images: a background, an optional middle
 * layer, a front, a rank-name text image, a number image and an optional text field. Each
 * Initialize variant picks sprite names for one class or rank, switches layers on or off and lays
 * them out for one place in the UI: the full badge, the small gauge icon or the friend list. Each
 * call rewrites the sprites and visibility it uses, so a component can be reused for another rank.
 * Training and gold badges given the special number from ArenaRankGaugeComponent show the text
 * field instead of the number image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class ArenaRankBadgeComponent : MonoBehaviour
{
    /// <summary>
    /// The numeric values are not contiguous and do not act as indexes; every method maps a class
    /// to a slot 0–4 through its own switch (Training 0, Rookie 1, Bronze 2, Silver 3, Gold 4).
    /// </summary>
    public enum eClass
    {
        Class_Training = 99,
        Class_Gold = 10,
        Class_Silver = 20,
        Class_Bronze = 30,
        Class_Rookie = 40,
    }

    /// <summary>
    /// Values run from 0 in steps of one, three per class from _3 up to _1, so Initialize(eRank)
    /// finds a rank's place inside its class by subtracting the class's first value; inserting a
    /// member would shift every later sprite lookup.
    /// </summary>
    public enum eRank
    {
        Rank_Training = 0,
        Rank_Rookie_3,
        Rank_Rookie_2,
        Rank_Rookie_1,
        Rank_Bronze_3,
        Rank_Bronze_2,
        Rank_Bronze_1,
        Rank_Silver_3,
        Rank_Silver_2,
        Rank_Silver_1,
        Rank_Gold_3,
        Rank_Gold_2,
        Rank_Gold_1,
    }

    [SerializeField] private AlphaSplitImage m_ImgRankingBg;           // ランキングバッジ後ろ
    [SerializeField] private AlphaSplitImage m_ImgRankingMiddle;       // ランキングバッジ真ん中（オプション）
    [SerializeField] private AlphaSplitImage m_ImgRankingFront;        // ランキングバッジ前面
    [SerializeField] private AlphaSplitImage m_ImgRankingStr;          // ランキングバッジランク文字
    [SerializeField] private AlphaSplitImage m_ImgRankingNum;          // ランキングバッジランクナンバー
    [SerializeField] private GraphicFontText m_txtSecondClass;          // ランキングバッジランクナンバー(2ndClass用)
    /// <summary>
    /// Records whether the text field's X scale has already been multiplied, so the widening in
    /// Initialize_forIcon is applied once for the life of this component.
    /// </summary>
    private bool m_isSecondClassWidened = false;

    readonly string NAME_TRAINING_BG = "BAclass00_training_BG";
    readonly string NAME_TRAINING_FRONT = "BAclass00_training";
    readonly string NAME_TRAINING_TEXT = "BAtext00_training";
    readonly string NAME_ROOKIE_BG = "BAclass01_rookie_BG";
    readonly string NAME_ROOKIE_FRONT = "BAclass01_rookie";
    readonly string NAME_ROOKIE_TEXT = "BAtext01_rookie";
    readonly string NAME_BRONZE_BG = "BAclass02_bronze_BG";
    readonly string NAME_BRONZE_FRONT = "BAclass02_bronze";
    readonly string NAME_BRONZE_TEXT = "BAtext02_bronze";
    readonly string NAME_SILVER_BG = "BAclass03_silver_BG";
    readonly string NAME_SILVER_FRONT = "BAclass03_silver";
    readonly string NAME_SILVER_TEXT = "BAtext03_silver";
    readonly string NAME_GOLD_BG = "BAclass04_gold_BG";
    readonly string NAME_GOLD_FRONT = "BAclass04_gold";
    readonly string NAME_GOLD_TEXT = "BAtext04_gold";

    /// <summary>
    /// Maps a rank's offset inside its class to the digit in the number sprite name: offset 0 (the
    /// _3 rank) gives "3" and offset 2 (the _1 rank) gives "1".
    /// </summary>
    readonly string[] FILE_INDEX = { "3", "2", "1" };
    /// <summary>
    /// Indexed by the 0–4 class slot. Slot 0 (training) reuses the rookie format because the
    /// training badge hides the number image anyway.
    /// </summary>
    public readonly string[] m_arClassNoName = { "BAnum01_rookie{0}", "BAnum01_rookie{0}", "BAnum01_bronze{0}", "BAnum01_silver{0}", "BAnum01_gold{0}" };

    /// <summary>
    /// ランキングランク一致のみ
    /// ランキングバッジランクに近いものを適用
    /// </summary>
    public void Initialize(eRank _rank)
    {
        // Turns the badge and its number image on first; only the training case turns the number
        // off again afterwards.
        gameObject.SetActive(true);
        m_ImgRankingNum.gameObject.SetActive(true);
        // The middle layer is optional on the prefab. It starts hidden here, and only the training
        // case shows it again.
        if (m_ImgRankingMiddle != null)
        {
            m_ImgRankingMiddle.gameObject.SetActive(false);
        }

        switch (_rank)
        {
            case eRank.Rank_Training:      // 見習い
                m_ImgRankingBg.SetSprite(NAME_TRAINING_BG);
                m_ImgRankingFront.SetSprite(NAME_TRAINING_FRONT);
                m_ImgRankingStr.SetSprite(NAME_TRAINING_TEXT);
                m_ImgRankingNum.gameObject.SetActive(false);

                if (m_ImgRankingMiddle != null)
                {
                    m_ImgRankingMiddle.SetSprite("BAclass00_training_middle");
                    m_ImgRankingMiddle.gameObject.SetActive(true);
                    m_ImgRankingMiddle.ShowingImage.SetNativeSize();
                }
                break;
            case eRank.Rank_Rookie_3:      // ルーキー-3
            case eRank.Rank_Rookie_2:      // ルーキー-2
            case eRank.Rank_Rookie_1:      // ルーキー-1
                m_ImgRankingBg.SetSprite(NAME_ROOKIE_BG);
                m_ImgRankingFront.SetSprite(NAME_ROOKIE_FRONT);
                m_ImgRankingStr.SetSprite(NAME_ROOKIE_TEXT);
                // Rank_Rookie_3 is 1, so the index is 0 and the sprite is "BAnum01_rookie3";
                // Rank_Rookie_1 is 3, giving "BAnum01_rookie1".
                m_ImgRankingNum.SetSprite(string.Format("BAnum01_rookie{0}", FILE_INDEX[(int)_rank - 1]));
                break;
            case eRank.Rank_Bronze_3:     // ブロンズ-3
            case eRank.Rank_Bronze_2:     // ブロンズ-2
            case eRank.Rank_Bronze_1:     // ブロンズ-1
                m_ImgRankingBg.SetSprite(NAME_BRONZE_BG);
                m_ImgRankingFront.SetSprite(NAME_BRONZE_FRONT);
                m_ImgRankingStr.SetSprite(NAME_BRONZE_TEXT);
                // Bronze starts at 4: Rank_Bronze_2 (5) gives index 1 and "BAnum01_bronze2".
                m_ImgRankingNum.SetSprite(string.Format("BAnum01_bronze{0}", FILE_INDEX[(int)_rank - 4]));
                break;
            case eRank.Rank_Silver_3:     // シルバー-3
            case eRank.Rank_Silver_2:     // シルバー-2
            case eRank.Rank_Silver_1:     // シルバー-1
                m_ImgRankingBg.SetSprite(NAME_SILVER_BG);
                m_ImgRankingFront.SetSprite(NAME_SILVER_FRONT);
                m_ImgRankingStr.SetSprite(NAME_SILVER_TEXT);
                // Silver starts at 7: Rank_Silver_1 (9) gives index 2 and "BAnum01_silver1".
                m_ImgRankingNum.SetSprite(string.Format("BAnum01_silver{0}", FILE_INDEX[(int)_rank - 7]));
                break;
            case eRank.Rank_Gold_3:      // ゴールド-3
            case eRank.Rank_Gold_2:      // ゴールド-2
            case eRank.Rank_Gold_1:      // ゴールド-1
                m_ImgRankingBg.SetSprite(NAME_GOLD_BG);
                m_ImgRankingFront.SetSprite(NAME_GOLD_FRONT);
                m_ImgRankingStr.SetSprite(NAME_GOLD_TEXT);
                // Gold starts at 10: Rank_Gold_3 (10) gives index 0 and "BAnum01_gold3".
                m_ImgRankingNum.SetSprite(string.Format("BAnum01_gold{0}", FILE_INDEX[(int)_rank - 10]));
                break;
        }

        // The sprites differ in size from class to class, so after the swap each layer is resized
        // to its new sprite's pixel size.
        m_ImgRankingBg.ShowingImage.SetNativeSize();
        m_ImgRankingFront.ShowingImage.SetNativeSize();

        if (m_ImgRankingMiddle != null)
        {
            m_ImgRankingMiddle.ShowingImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Full-size badge chosen by class plus a number instead of by eRank. The number sprite comes
    /// from m_arClassNoName, using the same 0–4 slot set in the switch.
    /// </summary>
    public void Initialize(eClass _class, uint no = 3)
    {
        uint index = 0;
        if (m_ImgRankingStr != null)
        {
            // Numbered classes put the rank text at Y -100. The training case moves it to -10,
            // since its number image is hidden.
            m_ImgRankingStr.transform.SetPosY(-100);
        }
        if (m_ImgRankingNum != null)
        {
            m_ImgRankingNum.gameObject.SetActive(true);
        }
        if (m_ImgRankingMiddle != null)
        {
            m_ImgRankingMiddle.gameObject.SetActive(false);
        }

        // An unlisted value falls to default: the slot stays 0 and the background, front and text
        // keep whatever sprites they had before.
        switch (_class)
        {
            case eClass.Class_Training:
                index = 0;

                m_ImgRankingBg.SetSprite(NAME_TRAINING_BG);
                m_ImgRankingFront.SetSprite(NAME_TRAINING_FRONT);
                m_ImgRankingStr.SetSprite(NAME_TRAINING_TEXT);

                m_ImgRankingStr.transform.SetPosY(-10);
                m_ImgRankingNum.gameObject.SetActive(false);

                if (m_ImgRankingMiddle != null)
                {
                    m_ImgRankingMiddle.SetSprite("BAclass00_training_middle");
                    m_ImgRankingMiddle.gameObject.SetActive(true);
                    m_ImgRankingMiddle.ShowingImage.SetNativeSize();
                }
                break;
            case eClass.Class_Rookie:
                index = 1;

                m_ImgRankingBg.SetSprite(NAME_ROOKIE_BG);
                m_ImgRankingFront.SetSprite(NAME_ROOKIE_FRONT);
                m_ImgRankingStr.SetSprite(NAME_ROOKIE_TEXT);
                break;
            case eClass.Class_Bronze:
                index = 2;

                m_ImgRankingBg.SetSprite(NAME_BRONZE_BG);
                m_ImgRankingFront.SetSprite(NAME_BRONZE_FRONT);
                m_ImgRankingStr.SetSprite(NAME_BRONZE_TEXT);
                break;
            case eClass.Class_Silver:
                index = 3;

                m_ImgRankingBg.SetSprite(NAME_SILVER_BG);
                m_ImgRankingFront.SetSprite(NAME_SILVER_FRONT);
                m_ImgRankingStr.SetSprite(NAME_SILVER_TEXT);
                break;
            case eClass.Class_Gold:
                index = 4;

                m_ImgRankingBg.SetSprite(NAME_GOLD_BG);
                m_ImgRankingFront.SetSprite(NAME_GOLD_FRONT);
                m_ImgRankingStr.SetSprite(NAME_GOLD_TEXT);
                break;
            default:
                break;
        }
        // For example, Class_Silver with no = 2 gives "BAnum01_silver2". Training still formats a
        // sprite name here, but that image stays hidden.
        m_ImgRankingNum.SetSprite(string.Format(m_arClassNoName[index], no));

        m_ImgRankingBg.ShowingImage.SetNativeSize();
        m_ImgRankingFront.ShowingImage.SetNativeSize();
    }

    /// <summary>
    /// Small icon form used by the rank gauge. Background and front are reset to 80×70 at the
    /// origin, and isLeft picks which way the training and gold layouts shift. With the special
    /// number, training and gold show the text field instead of a number sprite.
    /// </summary>
    public void Initialize_forIcon(eClass _class, uint no = 3, bool isUseBg = false, bool isLeft = false)
    {
        uint index = 0;
        m_ImgRankingFront.gameObject.SetActive(true);
        m_ImgRankingBg.gameObject.SetActive(true);
        if (m_ImgRankingNum != null)
        {
            m_ImgRankingNum.gameObject.SetActive(true);
        }
        if (m_txtSecondClass != null)
        {
            m_txtSecondClass.gameObject.SetActive(false);
        }

        // Without isUseBg the background is hidden, but it still receives a sprite, position and
        // size below.
        if (!isUseBg)
        {
            m_ImgRankingBg.gameObject.SetActive(false);
        }
        if (m_ImgRankingBg != null)
        {
            // Positions and sizes are reset on each call because an earlier call may have moved
            // the layers by ±24 for training or gold.
            m_ImgRankingBg.gameObject.transform.SetPos(0, 0, 0);
            m_ImgRankingBg.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 70f);
        }
        if (m_ImgRankingFront != null)
        {
            m_ImgRankingFront.gameObject.transform.SetPos(0, 0, 0);
            m_ImgRankingFront.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 70f);
        }
        if (m_ImgRankingNum != null)
        {
            m_ImgRankingNum.gameObject.transform.SetPos(0, 0, 0);
        }


        switch (_class)
        {
            case eClass.Class_Training:
                index = 0;

                m_ImgRankingBg.SetSprite("BAgaugeIcon00_training_BG");
                m_ImgRankingFront.SetSprite("BAgaugeIcon00_training");
                // Only training resizes to native sprite size, replacing the 80×70 set above.
                m_ImgRankingBg.ShowingImage.SetNativeSize();
                m_ImgRankingFront.ShowingImage.SetNativeSize();

                // 座標調整
                if (isLeft)
                {
                    m_ImgRankingBg.gameObject.transform.SetPos(24, 0, 0);
                    m_ImgRankingFront.gameObject.transform.SetPos(24, 0, 0);
                    m_ImgRankingNum.gameObject.transform.SetPos(24, 0, 0);
                }
                else
                {
                    m_ImgRankingBg.gameObject.transform.SetPos(-24, 0, 0);
                    m_ImgRankingFront.gameObject.transform.SetPos(-24, 0, 0);
                    m_ImgRankingNum.gameObject.transform.SetPos(-24, 0, 0);
                }

                // Jubeat-646追加 ランキングアイコン表示変更(見習い時)
                if (no == ArenaRankGaugeComponent.CONST_SPECIAL_NO)
                {
                    // 番号画像を非表示
                    m_ImgRankingNum.gameObject.SetActive(false);
                    if (m_txtSecondClass != null)
                    {
                        m_txtSecondClass.gameObject.SetActive(true);
                        // The scale is widened by 2.5x only once, so repeated calls with the special
                        // number keep the same width.
                        if (!m_isSecondClassWidened)
                        {
                            m_txtSecondClass.gameObject.transform.SetScaleX(m_txtSecondClass.gameObject.transform.GetScaleX() * 2.5f);
                            m_isSecondClassWidened = true;
                        }
                        // Training uses this pale colour for the text; gold uses a yellow one.
                        m_txtSecondClass.color = new Color32(255, 232, 199, 255);
                    }

                    return;
                }
                break;
            case eClass.Class_Rookie:
                index = 1;

                m_ImgRankingBg.SetSprite("BAgaugeIcon01_rookie_BG");
                m_ImgRankingFront.SetSprite("BAgaugeIcon01_rookie");

                // 座標調整
                m_ImgRankingNum.gameObject.transform.SetPos(0, 0, 0);
                break;
            case eClass.Class_Bronze:
                index = 2;

                m_ImgRankingBg.SetSprite("BAgaugeIcon02_bronze_BG");
                m_ImgRankingFront.SetSprite("BAgaugeIcon02_bronze");

                // 座標調整
                m_ImgRankingNum.gameObject.transform.SetPos(0, 0, 0);
                break;
            case eClass.Class_Silver:
                index = 3;

                m_ImgRankingBg.SetSprite("BAgaugeIcon03_silver_BG");
                m_ImgRankingFront.SetSprite("BAgaugeIcon03_silver");

                // 座標調整
                m_ImgRankingNum.gameObject.transform.SetPos(0, 0, 0);
                break;
            case eClass.Class_Gold:
                index = 4;
                m_ImgRankingBg.SetSprite("BAgaugeIcon04_gold_BG");
                m_ImgRankingFront.SetSprite("BAgaugeIcon04_gold");

                // 座標調整
                float margineX = isLeft ? 24 : -24;
                m_ImgRankingNum.gameObject.transform.SetPos(margineX, 0, 0);

                // Jubeat-646追加 ランキングアイコン表示変更(ゴールド時)
                if (no == ArenaRankGaugeComponent.CONST_SPECIAL_NO)
                {
                    // 番号画像を非表示
                    m_ImgRankingNum.gameObject.SetActive(false);
                    if (m_txtSecondClass != null)
                    {
                        m_txtSecondClass.gameObject.SetActive(true);
                        m_txtSecondClass.color = new Color32(255, 236, 95, 255);
                    }

                    return;
                }
                break;
            default:
                break;
        }
        // For example, Class_Bronze with no = 1 gives "BAnum01_bronze1". Training with any number
        // other than the special one also reaches here and uses the rookie format of slot 0.
        m_ImgRankingNum.SetSprite(string.Format(m_arClassNoName[index], no));

    }

    /// <summary>
    /// ファイルネームからクラスを設定
    /// （フレンドリスト専用）
    /// </summary>
    /// <param name="_class">Class.</param>
    public void Initialize_forFriendList(eClass _class, uint no = 3, bool iuUseBg = false)
    {
        switch (_class)
        {
            case eClass.Class_Training: // トレーニング
                m_ImgRankingBg.SetSprite("profile_class00_BG");
                m_ImgRankingFront.SetSprite("friend_class00");
                break;
            case eClass.Class_Rookie:   // ルーキー
                m_ImgRankingBg.SetSprite("profile_class01_BG");
                m_ImgRankingFront.SetSprite("friend_class01");
                break;
            case eClass.Class_Bronze:   // ブロンズ
                m_ImgRankingBg.SetSprite("profile_class02_BG");
                m_ImgRankingFront.SetSprite("friend_class02");
                break;
            case eClass.Class_Silver:   //シルバー
                m_ImgRankingBg.SetSprite("profile_class03_BG");
                m_ImgRankingFront.SetSprite("friend_class03");
                break;
            case eClass.Class_Gold:     //ゴールド
                m_ImgRankingBg.SetSprite("profile_class04_BG");
                m_ImgRankingFront.SetSprite("friend_class04");
                break;
            // An unknown class is only logged. Background and front keep their old sprites, but
            // the text below is still updated.
            default:
                Debug.Log("Unknown Class : " + _class);
                break;
        }
        if (m_txtSecondClass != null)
        {
            // The number is written as plain digits, so the special value 10000 would appear as
            // "10000".
            m_txtSecondClass.text = string.Format("{0}", no);
            // Only gold gets the yellow colour; every other class gets the pale one.
            if (_class == eClass.Class_Gold)    // ゴールドランク
            {
                m_txtSecondClass.color = new Color32(255, 236, 95, 255);
            }
            else
            {
                m_txtSecondClass.color = new Color32(255, 232, 199, 255);
            }
        }
    }

    /// <summary>
    /// Static lookup of a class's Japanese display name. An unknown value is logged and gives the
    /// "不明" label instead of throwing.
    /// </summary>
    public static string getClassName(eClass _class)
    {
        switch (_class)
        {

            case eClass.Class_Training:     // トレーニング
                return "トレーニング";
            case eClass.Class_Rookie:   // ルーキー
                return "ルーキー";
            case eClass.Class_Bronze:   // ブロンズ
                return "ブロンズ";
            case eClass.Class_Silver:   //シルバー
                return "シルバー";
            case eClass.Class_Gold:     //ゴールド
                return "ゴールド";
            default:
                Debug.Log("Unknown Class : " + _class);
                return "不明";
        }
    }
}
