/*
 * Shows a battle arena final result popup: Init stores the data, hides the tap prompt and writes
 * the user's point total. The reward coroutines fill the class and ranking reward slots in list
 * order, give each a glitter effect clone moved to the Popup sorting layer, play its get animation
 * and then wait half a second. DisplayTapScreen reveals the tap object, and tapping it dismisses
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class BattleArenaFinalResultPopup : BasePopupView
{
    public override void OnPreShow()
    {
        // Puts the operator character into its talking pose before the popup appears.
        m_Operator.SetOperatorTalkPose();
    }

    public override void OnPostShow()
    {
    }

    public override void OnPreClose()
    {
    }

    public override void OnPostClose()
    {
    }

    /// <summary>
    /// Size passed to SetGlitter with every reward's glitter effect.
    /// </summary>
    private const float CONST_EFFECT_SIZE_REWARD = 90f; // レアリティでかいエフェクト
    private const string CONST_POPUP_LAYER_NAME = "Popup";// エフェクトを重ねたいレイヤー(Popup)
    [SerializeField] private NpcGirlOperator m_Operator;
    [SerializeField] private Text m_ApText;
    [SerializeField] private GameObject m_TapScreenObj;

    //報酬
    [SerializeField] private Animator m_TreasureRewardGlitter; // 報酬のキラキラエフェクト
    //クラス報酬
    [SerializeField] private Text m_ClassRewardText;//クラス報酬文字
    /// <summary>
    /// Pre-placed slots filled by index; they need at least as many entries as rankingRewardList,
    /// as the index is not bounded.
    /// </summary>
    [SerializeField] private ResultRewardItem[] m_RankingRewardItem;
    [SerializeField] private GameObject m_RankingRewardNone;
    [SerializeField] private GameObject m_SRankRankingRoot;
    [SerializeField] private GameObject m_SRankOutsideRankingRoot;
    [SerializeField] private ResultRewardItem[] m_ClassRewardItemList;

    private BattleArenaFinalResultData m_data;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data">BattleArenaFinalResultData</param>
    public void Init(BattleArenaFinalResultData data)
    {
        m_data = data;
        m_TapScreenObj.SetActive(false);
        m_ApText.text = m_data.userBattleArenaData.point.ToString();
    }

    //クラス報酬直生成
    IEnumerator SetClassReward()
    {
        // The nth reward goes into the nth slot; slots past the list count keep their current
        // active state.
        int numRewardItem = 0;
        foreach (var rewardData in m_data.classupRewardList)
        {
            m_ClassRewardItemList[numRewardItem].gameObject.SetActive(true);

            //報酬の初期化
            m_ClassRewardItemList[numRewardItem].Initialize(rewardData,null);

            // レアリティが高い報酬についてるエフェクト付ける
            m_ClassRewardItemList[numRewardItem].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);

            //get演出
            m_ClassRewardItemList[numRewardItem].PlayGetAnimation();

            numRewardItem++;
        }

        // 報酬表示終わるまで待つ
        yield return new WaitForSeconds(0.5f);
        yield break;
    }

    //順位報酬生成
    IEnumerator SetRankingReward()
    {
        int numRewardItem = 0;
        foreach (var rewardData in m_data.rankingRewardList)
        {
            m_RankingRewardItem[numRewardItem].gameObject.SetActive(true);

            //報酬の初期化
            m_RankingRewardItem[numRewardItem].Initialize(rewardData,null);

            // レアリティが高い報酬についてるエフェクト付ける
            m_RankingRewardItem[numRewardItem].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);

            //get演出
            m_RankingRewardItem[numRewardItem].PlayGetAnimation();
            numRewardItem++;
        }

        // 報酬表示終わるまで待つ
        yield return new WaitForSeconds(0.5f);
        yield break;
    }


    // とりあえずエフェクト被せたいので
    private Animator GetGlitterInstance(Animator prefab, string layer)
    {
        // Each reward gets its own clone; every renderer under it, inactive ones too, moves to the
        // named sorting layer so the effect draws there.
        Animator anim = Animator.Instantiate(prefab);

        int id = SortingLayer.NameToID(layer);
        var renders = anim.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].sortingLayerID = id;
        }
        return anim;
    }

    //タップスクリーンの表示
    IEnumerator DisplayTapScreen()
    {
        // Activates the prompt only when hidden, then yields one frame.
        if (!m_TapScreenObj.activeSelf) { m_TapScreenObj.SetActive(true); }

        yield return null;
    }


    /// <summary>
    /// タップスクリーンが押された時の処理
    /// </summary>
    public void OnTapScreen()
    {
        Dismiss();
    }
}
