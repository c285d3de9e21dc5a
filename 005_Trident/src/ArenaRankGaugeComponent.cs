/*
 * Drives a rank gauge made of two badge icons, gauge end images, an optional line image, a bar and
 * two point texts. Each class is first reduced to a slot 0–4, and that slot indexes the parallel
 * sprite-name arrays. One Initialize sets a single side for one class. The other shows the current
 * rank on the left and the next rank up on the right. SetGauge, SetRankPoint and DispRankPoint
 * update the bar and texts separately and can be called in any order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class ArenaRankGaugeComponent : MonoBehaviour
{
    /// <summary>
    /// Passed unchanged to ArenaRankBadgeComponent.Initialize_forIcon, where it makes the training
    /// and gold icons show their text field instead of a number sprite.
    /// </summary>
    public const uint CONST_SPECIAL_NO = 10000;			// ランキングが設定しない場合の特殊値.
    public const bool CONST_GAUGE_PATCH = true;			// 画像が切れているための補正.

    [SerializeField] private ArenaRankBadgeComponent m_RankBadgeLeft;
    [SerializeField] private ArenaRankBadgeComponent m_RankBadgeRight;

    [SerializeField] private AlphaSplitImage m_ImgGaugeTop;      // ゲージ上底
    [SerializeField] private AlphaSplitImage m_ImgGaugeUnder;    // ゲージ下底
    [SerializeField] private AlphaSplitImage m_ImgGaugeLine;     // CRIEまでの線

    [SerializeField] private StatusBar m_GaugeBar;              // ゲージ

    [SerializeField] private GraphicFontText m_TxtRankDown;    // LP/RP減少幅
    [SerializeField] private GraphicFontText m_TxtRankUp;       // LP/RP上昇幅

    /// <summary>
    /// Thirteen pairs of gauge background names. The second entry moves to the next tier in rows 3,
    /// 6 and 9 (rookie→bronze, bronze→silver, silver→gold).
    /// </summary>
    readonly string[][] m_arstrGaugeName = {
        new string[] { "BA_gaugeBG01_rookie", "BA_gaugeBG01_rookie" },
        new string[] { "BA_gaugeBG01_rookie", "BA_gaugeBG01_rookie" },
        new string[] { "BA_gaugeBG01_rookie", "BA_gaugeBG01_rookie"},
        new string[] { "BA_gaugeBG01_rookie", "BA_gaugeBG02_bronze" },
        new string[] { "BA_gaugeBG02_bronze", "BA_gaugeBG02_bronze" },
        new string[] { "BA_gaugeBG02_bronze", "BA_gaugeBG02_bronze" },
        new string[] { "BA_gaugeBG02_bronze", "BA_gaugeBG03_silver"  },
        new string[] { "BA_gaugeBG03_silver", "BA_gaugeBG03_silver" },
        new string[] { "BA_gaugeBG03_silver", "BA_gaugeBG03_silver" },
        new string[] { "BA_gaugeBG03_silver", "BA_gaugeBG04_gold" },
        new string[] { "BA_gaugeBG04_gold", "BA_gaugeBG04_gold" },
        new string[] { "BA_gaugeBG04_gold", "BA_gaugeBG04_gold" },
        new string[] { "BA_gaugeBG04_gold", "BA_gaugeBG04_gold" }
    };

    /// <summary>
    /// The three arrays below are indexed by the class slot 0–4 in the same order as m_ClassIndex.
    /// </summary>
    public readonly string[] m_arGaugeName = { "dot_441922", "dot_rookie", "dot_bronze", "dot_silver", "dot_gold" };
    public readonly string[] m_arGaugeName2 = { "BA_gaugeBG01_rookie", "BA_gaugeBG01_rookie", "BA_gaugeBG02_bronze", "BA_gaugeBG03_silver", "BA_gaugeBG04_gold" };
    public readonly string[] m_arClassNoName = { "BAnum01_rookie{0}", "BAnum01_rookie{0}", "BAnum01_bronze{0}", "BAnum01_silver{0}", "BAnum01_gold{0}" };
    /// <summary>
    /// Turns a slot back into a class; the two-sided Initialize reads slot + 1 to find the next
    /// class up.
    /// </summary>
    public readonly ArenaRankBadgeComponent.eClass[] m_ClassIndex = {
		ArenaRankBadgeComponent.eClass.Class_Training,
		ArenaRankBadgeComponent.eClass.Class_Rookie,
		ArenaRankBadgeComponent.eClass.Class_Bronze,
		ArenaRankBadgeComponent.eClass.Class_Silver,
		ArenaRankBadgeComponent.eClass.Class_Gold
	};

	#region Initialize methods

    /// <summary>
    /// Sets one side only: the left badge together with the gauge ends, or the right badge alone.
    /// </summary>
    public void Initialize(ArenaRankBadgeComponent.eClass _class, uint _no, bool _isLeftBadge = false, bool _isUseBg = false)
    {
        int index = 0;

        switch (_class)
        {
            case ArenaRankBadgeComponent.eClass.Class_Training:
                index = 0;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Rookie:
                index = 1;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Bronze:
                index = 2;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Silver:
                index = 3;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Gold:
                index = 4;
                break;
            // An unknown class is logged and replaced by training rank 3. The slot stays 0, which
            // is the training slot.
            default:
                Debug.Log("UnknownClass : " + _class);
                _class = ArenaRankBadgeComponent.eClass.Class_Training;
                _no = 3;
                break;
        }

        if (_isLeftBadge)
        {
            m_RankBadgeLeft.Initialize_forIcon(_class, _no, _isUseBg, true);
            // Only the left call changes the gauge end sprites, so a right-only call leaves them
            // as they were.
            m_ImgGaugeTop.SetSprite(m_arGaugeName[index]);
            m_ImgGaugeUnder.SetSprite(m_arGaugeName[index]);
            // When the optional line image exists, it shows the slot's background sprite and the
            // top and bottom end images are hidden.
            if (m_ImgGaugeLine != null)
            {
                m_ImgGaugeLine.SetSprite(m_arGaugeName2[index]);
                m_ImgGaugeLine.gameObject.SetActive(true);
                m_ImgGaugeTop.gameObject.SetActive(false);
                m_ImgGaugeUnder.gameObject.SetActive(false);
            }
        }
        else
        {
            m_RankBadgeRight.Initialize_forIcon(_class, _no, _isUseBg);
        }
    }

    /// <summary>
    /// Shows the current rank on the left badge and the next rank to reach on the right badge, with
    /// the gauge ends in the current class's style. No background is used on either side.
    /// </summary>
    public void Initialize(ArenaRankBadgeComponent.eClass _class, uint _no = 3)
    {
        int index = 0;
        uint classNo = 3;
        uint classNo2 = 3;
        ArenaRankBadgeComponent.eClass _class2 = _class;

        switch (_class)
        {
            case ArenaRankBadgeComponent.eClass.Class_Training:
                index = 0;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Rookie:
                index = 1;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Bronze:
                index = 2;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Silver:
                index = 3;
                break;
            case ArenaRankBadgeComponent.eClass.Class_Gold:
                index = 4;
                break;
        }

        // The left badge shows _no unchanged in both branches; when _no is 3, classNo is 3 either
        // way.
        if (_no == 3)
        {
            classNo = 3;
        }
        else
        {
            // Any other rank is shown on the left badge as given.
            classNo = _no;
        }

        // Rank 1 is the top of a class, so the next step is rank 3 of the class above. For
        // example, Bronze 1 gives Silver 3 on the right.
        if (_no == 1)
        {

            // Gold 1 has no class above it, so the right badge repeats Gold 1.
            if (_class == ArenaRankBadgeComponent.eClass.Class_Gold)
            {
                classNo2 = 1;
            }
            else
            {
                classNo2 = 3;
                // Slot 4 (gold) never reaches this line because of the check above, so slot + 1
                // stays inside the five-entry array.
                _class2 = m_ClassIndex[index + 1];
            }
        }
        else
        {
            // Inside a class the next step is one number lower. For example, Silver 2 gives Silver
            // 1 on the right.
            classNo2 = _no - 1;
        }

        m_RankBadgeLeft.Initialize_forIcon(_class, classNo, false, true);
        m_RankBadgeRight.Initialize_forIcon(_class2, classNo2, false, false);
        m_ImgGaugeTop.SetSprite(m_arGaugeName[index]);
        m_ImgGaugeUnder.SetSprite(m_arGaugeName[index]);
        m_ImgGaugeTop.SetSprite(m_arGaugeName[index]);
        m_ImgGaugeUnder.SetSprite(m_arGaugeName[index]);
    }
	#endregion

    /// <summary>
    /// ゲージの設定
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="max"></param>
    public void SetGauge(float cur, float max)
    {
        // Without a bar assigned, the call only logs and returns.
        if (m_GaugeBar == null)
        {
            Debug.Log("m_GaugeBar が設定されていません。");
            return;
        }

        // The current and maximum values go straight to the bar, with no clamping or check here.
        m_GaugeBar.SetValueFree(cur, max);
    }

    /// <summary>
    /// レート減少値と上昇値の設定
    /// </summary>
    /// <param name="downpoint"></param>
    /// <param name="uppoint"></param>
    public void SetRankPoint(int downpoint, int uppoint)
    {
        // Each text is optional and is updated only when assigned; the numbers are written as
        // plain integers.
        if (m_TxtRankDown != null)
        {
            m_TxtRankDown.text = string.Format("{0}", downpoint);
        }
        if (m_TxtRankUp != null)
        {
            m_TxtRankUp.text = string.Format("{0}", uppoint);
        }
    }

    /// <summary>
    /// レート減少値と上昇値の表示/非表示（現状はOFFのみ有効）
    /// </summary>
    /// <param name="_isRankdown"></param>
    /// <param name="_isRankup"></param>
    public void DispRankPoint(bool _isRankdown, bool _isRankup)
    {
        if (m_TxtRankDown != null)
        {
            // Each text's visibility is set from its own flag, independently of the other.
            m_TxtRankDown.gameObject.SetActive(_isRankdown);
        }
        if (m_TxtRankUp != null)
        {
            m_TxtRankUp.gameObject.SetActive(_isRankup);
        }
    }

}
