/*
 * Fills one row of the challenge history list from a ChallengeHistoryBattleCampaignData: the
 * battle-set point total, a rank-up badge, and up to three battle slots. Initialize first resets
 * all three slots to a per-type placeholder icon with points and challenge text hidden. It then
 * fills the slots for battles already played and shows the challenge text only in the first
 * unplayed slot. Icon names come from the static GetResultIconName: with the init flag it returns
 * a placeholder per icon type, otherwise it indexes one of two eight-entry tables chosen by icon
 * type. The private overload builds that index from three per-battle flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class BattleCampaignChallengeHistoryListItem : MonoBehaviour,ListView.IListItem
{
    #region ReferenceParams
    [SerializeField] GraphicFontText m_txtBP_Result;
    [SerializeField] AlphaSplitImage m_imgRankupIcon;
    [SerializeField] AlphaSplitImage m_imgRankupText;

    [SerializeField] GameObject m_objBP_Result;
    [SerializeField] GameObject m_objRankupObjRoot;

    [SerializeField] AlphaSplitImage[] m_BattleResultGetRewardIcon;
    [SerializeField] GraphicFontText[] m_BattleResultPtTxt;

    [SerializeField] GameObject[] m_objBattleResultPt;
    [SerializeField] AlphaSplitImage[] m_BattleResultTitle;
    [SerializeField] Text[] m_BattleResultChallengeTxt;
    [SerializeField] GameObject m_objBG;
    #endregion


    #region Params
    private ChallengeHistoryBattleCampaignData m_HistoryData;
    /// <summary>
    /// Used for icon type 1 and indexed 0 to 7 by the flag sum built in the private
    /// GetResultIconName; strNewBattleResultIconName plays the same role for every other icon type.
    /// </summary>
    private static readonly string[] strBattleResultIconName = new[]
    {
        "BC_resultIcon_01","BC_resultIcon_02","BC_resultIcon_03","BC_resultIcon_05","BC_resultIcon_04","BC_resultIcon_06","BC_resultIcon_07","BC_resultIcon_08"
    };

    private static readonly string[] strNewBattleResultIconName = new string[] 
    {
        "BC_resultIcon_11", "BC_resultIcon_12", "BC_resultIcon_13", "BC_resultIcon_15", "BC_resultIcon_14", "BC_resultIcon_16", "BC_resultIcon_17", "BC_resultIcon_18" 
    };

    /// <summary>
    /// One title per battle slot, indexed by slot position 0 to 2.
    /// </summary>
    readonly string[] strBattleResultTitleName = new[] 
    {
        "BC_resultText_1_2","BC_resultText_2_2","BC_resultText_3_2"
    };
    #endregion


    #region PublicMethod


    /// <summary>外部から値をもらう(遊んだバトル数ごとに表示を変更する)</summary>
    public static string GetResultIconName(uint iconType,uint index,bool initFlag = false)
    {
        // With initFlag the index is ignored and only the icon type picks the placeholder.
        if(initFlag)
        {
            if (iconType==0x1)
            {
                return "BC_resultIcon_00";
            }
            else
            {
                return "BC_resultIcon_10";
            }
        }
        else
        {
            // Any index outside 0 to 7 throws IndexOutOfRangeException from the table lookup.
            if (iconType == 0x1)
            {
                return strBattleResultIconName[index];
            }
            else
            {
                return strNewBattleResultIconName[index];
            }
        }

    }


    /// <summary>統括から値をもらう</summary>
    public void Initialize(ChallengeHistoryBattleCampaignData _data,int index)
    {
        m_HistoryData = _data;
        // Assumes the three serialized arrays and BattleSetList each hold at least three entries,
        // since all three slots are reset even when fewer battles were played.
        for (int i=0;i<3;i++)
        {
            m_objBattleResultPt[i].SetActive(false);
            m_BattleResultChallengeTxt[i].gameObject.SetActive(false);
            m_BattleResultGetRewardIcon[i].SetSprite(GetResultIconName(_data.BattleSetList[i].IconType, 0, true), false);
        }

        // The "##" format prints nothing for zero, so a zero point total takes the "{0}" branch to
        // show "0"; for example 12 of 30 gives "12  /30", and 0 of 30 gives "0  /30".
        if(_data.BattleSetPoint!=0)
        {
            m_txtBP_Result.text = String.Format("{0:##}  /{1:##}", _data.BattleSetPoint, _data.BattleSetPointMax);
        }
        else
        {
            m_txtBP_Result.text = String.Format("{0}  /{1:##}", 0, _data.BattleSetPointMax);
        }

        // Rows with an odd index hide the background, so the list shows alternating stripes.
        if ((index&1)!=0)
        {
            m_objBG.SetActive(false);
        }
        else
        {
            m_objBG.SetActive(true);
        }

        m_objRankupObjRoot.SetActive(true);
        // RankupFlag is cast to eClassKind; S to C set the matching badge sprites, and None hides
        // the badge and moves the point text to y = 0.
        switch((eClassKind)_data.RankupFlag)
        {
            case eClassKind.S:
                m_imgRankupIcon.SetSprite("classS_mini",false);
                m_imgRankupText.SetSprite("classS_text", false);
                break;

            case eClassKind.A:
                m_imgRankupIcon.SetSprite("classA_mini", false);
                m_imgRankupText.SetSprite("classA_text", false);
                break;

            case eClassKind.B:
                m_imgRankupIcon.SetSprite("classB_mini", false);
                m_imgRankupText.SetSprite("classB_text", false);
                break;

            case eClassKind.C:
                m_imgRankupIcon.SetSprite("classC_mini", false);
                m_imgRankupText.SetSprite("classC_text", false);
                break;

            case eClassKind.None:
                m_objRankupObjRoot.SetActive(false);
                Vector3 pos0=   m_txtBP_Result.gameObject.transform.localPosition;
                m_txtBP_Result.gameObject.transform.localPosition = new Vector3(pos0.x, 0.0f, pos0.z);
                break;

            // Any other class value, D included, hides the badge and logs an error.
            default:
                m_objRankupObjRoot.SetActive(false);
                Debug.LogError("BattleCampaignChallengeHistoryListItem - ClassError");
                break;
        }

        // BattleCount must not exceed three, or the slot arrays are indexed past their end.
        for (int i = 0; i < _data.BattleCount; i++)
        {
            m_BattleResultGetRewardIcon[i].SetSprite(GetResultIconName(_data.BattleSetList[i]), false);
            m_BattleResultTitle[i].SetSprite(strBattleResultTitleName[i], false);
            m_BattleResultPtTxt[i].text = String.Format("+{0}", _data.BattleSetList[i].Point);
            m_objBattleResultPt[i].SetActive(true);
        }
        // Only the first unplayed slot gets its challenge text; for example BattleCount 1 shows
        // the text in slot 1, while BattleCount 3 shows none.
        if(_data.BattleCount<3)
        {
            m_BattleResultChallengeTxt[_data.BattleCount].gameObject.SetActive(true);
        }

    }


    #endregion


    #region PrivateMethod


    /// <summary>
    /// index = TreasureFlag + 2 × LeftFlag + 4 × RightFlag; if each flag is 0 or 1 this stays
    /// within 0 to 7, for example 1 + 0 × 2 + 1 × 4 = 5, which selects the sixth table entry.
    /// </summary>
    private string GetResultIconName(InfoBattleSetListData data)
    {
        uint index = data.TreasureFlag + (data.LeftFlag(data.IconType) * 2) + (data.RightFlag(data.IconType) * 4);

        return GetResultIconName(data.IconType,index,false);
    }
#endregion
}
