/*
 * Plays the final battle-arena result as a timed chain of coroutines. Init resets the view and
 * starts SetClassUp, and the stages then run in order: the battle points count up, the class-up
 * rewards appear, the ranking counts up, the ranking rewards appear, an experience popup may open,
 * and a full-screen tap layer appears so the player can close the popup. Each stage starts the
 * next one either by yielding on it or from a finished callback, so removing or reordering a stage
 * breaks the chain. Both number counters share PlayTextAnimation, which drives a function that
 * maps a rate to text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Collections;



public class BAFinalResultPopup : BasePopupView
{
    private const int CONST_FIRST_BP = 0;
    private const int CONST_FIRST_RANKING = 0;
    private static readonly Vector3 READONLY_S_CLASS_ICON_POS  = new Vector3(0f, 40f, 0f);
    private static readonly Vector3 READONLY_CLASS_ICON_POS = new Vector3(0f, 90f, 0f);
    /// <summary>
    /// Length in seconds of each number count in PlayTextAnimation; the rate reaches 1 after this
    /// much TimeManager time.
    /// </summary>
    private const float ANIMATION_TIME = 0.5f;
    /// <summary>
    /// Size passed to SetGlitter for every reward item's glitter effect.
    /// </summary>
    private const float CONST_EFFECT_SIZE_REWARD = 90f;
    private const string CONST_WIN_IMAGE = "icon_BC_win";
    private const string CONST_LOSE_IMAGE = "icon_BC_lose";

    /// <summary>
    /// 各ランク　クラス変動のヒーローフレーム
    /// </summary>
    private const string CONST_CLASS_IMAGE_NAME = "class{0}_ef";
    /// <summary>
    /// Sorting layer name used for the reward glitter renderers and for the canvas of the
    /// experience popup.
    /// </summary>
    private const string CONST_POPUP_LAYER_NAME = "Popup";
    private const float CONST_CLOSE_POPUP_TIME = 5f;

    [SerializeField]
    private ArenaRankBadgeComponent m_RankBadge;

    [SerializeField]
    private NpcGirlOperator m_Operator;

    /// <summary>
    /// Sクラスする時には表示されるオブジェクト　その時にはiconMask有り
    /// </summary>
    [SerializeField]
    private GameObject m_SClassObj;

    /// <summary>
    /// Sクラス以下のクラスになった時に表示されるオブジェクト　その時にはiconMask無し
    /// </summary>
    [SerializeField]
    private GameObject m_ClassObj;

    [SerializeField]
    private Text m_ApText;
    [SerializeField]
    private Text m_RankingText;
    [SerializeField]
    private GameObject m_EnableRankingRoot;     // 順位が存在する場合
    [SerializeField]
    private GameObject m_DisableRankingRoot;    // 順位が存在しない場合
    [SerializeField]
    private AlphaSplitImage m_SClassImage;
    [SerializeField]
    private AlphaSplitImage m_ClassImage;
    [SerializeField]
    private GameObject m_ClassUpObj;
    /// <summary>
    /// Sクラスの時にでてくる演出
    /// </summary>
    [SerializeField]
    private SpriteRenderer m_NowClass;
    [SerializeField]
    private SpriteRenderer m_NowClassEffect;
    /// <summary>
    /// 画面、全体に表示するもの
    /// </summary>
    [SerializeField]
    private GameObject m_TapScreenObj;

    [SerializeField]
    private Animator m_TreasureRewardGlitter;

    [SerializeField]
    private Text m_ClassRewardText;

    [SerializeField]
    private GameObject m_ResultObj;

    [SerializeField]
    private ResultRewardItem[] m_SClassRewardItemList;

    [SerializeField]
    private ResultRewardItem[] m_RankingRewardItem;

    [SerializeField]
    private GameObject m_RankingRewardNone;


    [SerializeField]
    private ResultRewardItem[] m_ClassRewardItemList;

    /// <summary>
    /// アイコンリストの設定 順位のアイコンに利用します
    /// </summary>
    [SerializeField]
    private Sprite[] m_ClassImageList;

    /// <summary>
    /// 順位変動のヒーローフレーム
    /// </summary>
    [SerializeField]
    private Sprite[] m_ClassEffectImageList;

    /// <summary>
    /// Result data kept from Init; every later stage reads the points, ranking, reward lists and
    /// level data from it.
    /// </summary>
    private BattleArenaFinalResultData m_BCFinalResultData;

    /// <summary>
    /// Checked by PlayTextAnimation: while it is true the counter loop does not run and the text
    /// jumps to its final value. Init resets it to false.
    /// </summary>
    private bool m_SkipFlag;
    /// <summary>
    /// Guards DisplayTapScreen so the tap layer is activated only once, even when more than one
    /// path requests it.
    /// </summary>
    private bool m_IsTapScreen;


    public void Init(BattleArenaFinalResultData data)
    {
        // Lowers the BGM while the jingle plays; SetRankingReward later fades it back to the
        // master BGM volume.
        SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.3f));
        SoundManager.PlaySE(SoundConst.JingleFinalResult, 1.0f, stopJingleCallBack, false);

        m_BCFinalResultData = data;

        m_SkipFlag = false;
        m_IsTapScreen = false;
        m_ClassUpObj.SetActive(false);
        m_SClassObj.SetActive(false);
        m_ClassObj.SetActive(false);
        m_ResultObj.SetActive(false);
        m_TapScreenObj.SetActive(false);


        // Both counters start at 0, and the counting functions parse this text as their current
        // value.
        m_ApText.text = CONST_FIRST_BP.ToString();
        m_RankingText.text = CONST_FIRST_RANKING.ToString();


        m_RankBadge.Initialize(data.userBattleArenaData.firstClass, data.userBattleArenaData.secondClass);
        m_ClassRewardText.text = string.Format("ランク報酬");

        m_SClassObj.SetActive(true);

        // The "none" placeholder shows only when the ranking reward list is empty. A null list
        // counts as empty, matching the null check in SetRankingReward.
        bool enableFlag = (m_BCFinalResultData.rankingRewardList != null && 0 < m_BCFinalResultData.rankingRewardList.Count);
        m_RankingRewardNone.gameObject.SetActive(enableFlag == false);

        foreach (var rankingRewardItem in m_RankingRewardItem)
        {
            rankingRewardItem.gameObject.SetActive(enableFlag);
        }

        // A ranking of 0 or below means no rank, so the no-ranking root is shown instead of the
        // number.
        bool enableRank = 0 < m_BCFinalResultData.userBattleArenaData.ranking;

        m_EnableRankingRoot.SetActive(enableRank);
        m_DisableRankingRoot.SetActive(enableRank == false);

        // Starts the chain of stages; every later step runs from coroutines and callbacks started
        // here.
        StartCoroutine(SetClassUp());
    }


    private IEnumerator SetClassUp()
    {
        // Together with the next wait, this gives a two-second pause before the points start
        // counting.
        yield return new WaitForSeconds(1f);

        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(SetBattlePointText()); 
    }

    private IEnumerator SetBattlePointText()
    {
        yield return new WaitForSeconds(1f);
        // Maps the animation rate to the shown point count: it scales the final point value and
        // never moves back past the current text, then clamps to the final value. For a target of
        // 120, rate 0.5 gives 60, and rate 2 gives 240, which is clamped to 120. For a target of
        // -30, rate 0.5 gives -15 and rate 2 clamps to -30. If the text is not a number, the first
        // value is taken without the backwards check.
        System.Func<float, string> func = rate => {

            int point;
            int nowPoint;
            if(int.TryParse(m_ApText.text,out nowPoint))
            {
                point = (int)(rate * m_BCFinalResultData.userBattleArenaData.point);
                if(m_BCFinalResultData.userBattleArenaData.point > 0)
                {
                    if(point < nowPoint)
                    {
                        return nowPoint.ToString();
                    }
                }
                else if(point > nowPoint)
                {
                    return nowPoint.ToString();
                }
            }else
            {
                // 最初の値を入れる条件
                point = (int)(rate * m_BCFinalResultData.userBattleArenaData.point);
            }
            if(m_BCFinalResultData.userBattleArenaData.point > 0)
            {
                if(point >= m_BCFinalResultData.userBattleArenaData.point)
                {
                    point = m_BCFinalResultData.userBattleArenaData.point;
                }
            }else
            {
                if(point <= m_BCFinalResultData.userBattleArenaData.point)
                {
                    point = m_BCFinalResultData.userBattleArenaData.point;
                }
            }
            return point.ToString();
        };

        // Not yielded: this coroutine ends at once, and the next stage, SetSClassReward, starts
        // from the finished callback.
        StartCoroutine(PlayTextAnimation(
            m_ApText,
            func,
            () =>
            {
                StartCoroutine(SetSClassReward());
            },
            () =>
            {
                // Finish condition: true once the text has reached or passed the target in its
                // direction. This lets the loop end before ANIMATION_TIME.
                int bp;

                if (int.TryParse(m_ApText.text, out bp))
                {
                    if (0 < m_BCFinalResultData.userBattleArenaData.point)
                    {
                        return bp >= m_BCFinalResultData.userBattleArenaData.point;
                    }

                    return bp <= m_BCFinalResultData.userBattleArenaData.point;
                }

                return false;
            }));

    }

    private IEnumerator SetSClassReward()
    {
        yield return new WaitForSeconds(0.8f);

        // Rewards fill the slots in list order, so m_SClassRewardItemList needs at least as many
        // entries as classupRewardList. A null list fills none.
        int count = 0;
        if (m_BCFinalResultData.classupRewardList != null)
        {
            foreach (var rewarddata in m_BCFinalResultData.classupRewardList)
            {              
                m_SClassRewardItemList[count].Initialize(rewarddata, null, true);
                // Each reward gets its own glitter instance, which GetGlitterInstance moves onto
                // the popup sorting layer.
                m_SClassRewardItemList[count].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
                m_SClassRewardItemList[count].PlayGetAnimation(null);
                ++count;
            }

            
        }
      

        yield return new WaitForSeconds(1.0f);

        yield return StartCoroutine(SetRankingText());

    }

    /// <summary>
    /// 順位表示の文字をアニメーションさせる
    /// </summary>
    private IEnumerator SetRankingText()
    {
        // Same counting rule as SetBattlePointText, applied to the ranking: scaled by rate, kept
        // from moving backwards and clamped to the final ranking.
        System.Func<float, string> func = rate => {
            int rank;
            int nowRank;
            if (int.TryParse(m_RankingText.text, out nowRank))
            {
                rank = (int)(rate * m_BCFinalResultData.userBattleArenaData.ranking);
                if(m_BCFinalResultData.userBattleArenaData.ranking > 0)
                {
                    if(rank < nowRank)
                    {
                        return nowRank.ToString();
                    }
                }
                else if(rank > nowRank)
                {
                    return nowRank.ToString();
                }
            }else
            {
                rank = (int)(rate * m_BCFinalResultData.userBattleArenaData.ranking);
            }
            
            if(m_BCFinalResultData.userBattleArenaData.ranking > 0)
            {
                if(rank >= m_BCFinalResultData.userBattleArenaData.ranking)
                {
                    rank = m_BCFinalResultData.userBattleArenaData.ranking;
                }
            }else
            {
                if(rank <= m_BCFinalResultData.userBattleArenaData.ranking)
                {
                    rank = m_BCFinalResultData.userBattleArenaData.ranking;
                }
            }

            return rank.ToString();
        };

        // Not yielded, so the ranking counter runs alongside SetRankingReward. That stage's 0.8
        // second wait lasts longer than the 0.5 second count.
        StartCoroutine(PlayTextAnimation(
            m_RankingText,
            func,
            () =>
            {
            },
            () =>
            {
                int nowRank;

                if (int.TryParse(m_RankingText.text, out nowRank))
                {
                    if (0 < m_BCFinalResultData.userBattleArenaData.ranking)
                    {
                        return nowRank >= m_BCFinalResultData.userBattleArenaData.ranking;
                    }

                    return nowRank <= m_BCFinalResultData.userBattleArenaData.ranking;
                }

                return false;
            }));

        yield return StartCoroutine(SetRankingReward());
    }

    /// <summary>
    /// 順位報酬の設定
    /// </summary>
    private IEnumerator SetRankingReward()
    {
        yield return new WaitForSeconds(0.8f);

        int count = 0;

        // Slots are filled in list order, so m_RankingRewardItem needs at least as many entries as
        // rankingRewardList.
        if (m_BCFinalResultData.rankingRewardList != null)
        {
            foreach (var rewarddata in m_BCFinalResultData.rankingRewardList)
            {
                m_RankingRewardItem[count].gameObject.SetActive(true);
                m_RankingRewardItem[count].Initialize(rewarddata, null, true);
                m_RankingRewardItem[count].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
                m_RankingRewardItem[count].PlayGetAnimation(null);
                ++count;
            }
        }

        // Keeps the rewards on screen for four seconds, then restores the BGM that Init lowered,
        // before the experience stage.
        yield return new WaitForSeconds(4f);

        SoundManager.FadeBGMVolume(0.2f, PlayerManager.Instance.GetMasterVolumeBGM());
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(ExpEffect());

        // With no level data, ExpEffect only waits a frame, so the tap layer is shown here;
        // otherwise ExpEffect shows it itself.
        if (m_BCFinalResultData.levelData == null)
        {
            StartCoroutine(DisplayTapScreen());
        }
    }

    /// <summary>
    /// インスタンスとソーティングレイヤーの設定
    /// </summary>
    private Animator GetGlitterInstance(Animator prefab, string layer)
    {
        var animator = Object.Instantiate(prefab);

        int layerId = SortingLayer.NameToID(layer);
        // Inactive child renderers are included, so parts enabled later also draw on the given
        // layer.
        var renderers = animator.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].sortingLayerID = layerId;
        }

        return animator;
    }

    /// <summary>
    /// テキストのアニメを再生するコールチン
    /// </summary>
    private IEnumerator PlayTextAnimation(Text targetText, System.Func<float, string> textString, System.Action onFinished, System.Func<bool> finishCondition = null)
    {
        // Shows the rate-0 text before the first frame passes.
        targetText.text = textString(0f);

        float elapsed = 0f;

        while (elapsed < ANIMATION_TIME && m_SkipFlag == false)
        {
            yield return null;

            // The rate is taken before elapsed grows, so the first loop frame still shows rate 0
            // and the last one stays below 1.
            var rate = elapsed / ANIMATION_TIME;
            targetText.text = textString(rate);

            elapsed += TimeManager.deltaTime;

            if (finishCondition != null && finishCondition())
            {
                break;
            }
        }

        // Rate 2 lies past the end, so the counting functions clamp it to the exact final value,
        // even after a skip or an early break.
        targetText.text = textString(2f);

        if (onFinished != null)
        {
            onFinished();
        }
    }

    private IEnumerator ExpEffect()
    {
        if (m_BCFinalResultData.levelData != null)
        {
            // When the experience did not change, no popup opens and the tap layer appears right
            // away.
            if (m_BCFinalResultData.levelData.IsExpChanged == false)
            {
                StartCoroutine(DisplayTapScreen());

                yield break;
            }
            var levelData = m_BCFinalResultData.levelData;
            var canvasSetting = new BasePopupView.CanvasSetting(SortingLayer.NameToID(CONST_POPUP_LAYER_NAME), 5);
            // Opens a non-cancelable ExpEffectView on the popup layer with sorting order 5. It
            // passes the gained exp as AfterExp minus BeforeExp and shows the tap layer from its
            // finished callback.
            MenuManager.OpenPopup<ExpEffectView>(
                (v) =>
                {
                    v.Init(levelData.BeforeLevel, levelData.BeforeExp, levelData.AfterExp - levelData.BeforeExp, levelData.NormalExp, levelData.UpRate, () =>
                    {
                        StartCoroutine(DisplayTapScreen());
                    }, canvasSetting);
                },
                Vector3.zero,
                0.85f,
                MenuManager.eAnimType.FadeOnly,
                null,
                null).SetCancelable(false);
        }
        yield return null;
    }

    private IEnumerator DisplayTapScreen()
    {
        if (m_IsTapScreen == false)
        {
            m_IsTapScreen = true;
            m_TapScreenObj.SetActive(true);
        }

        yield return null;
    }


    /// <summary>
    /// 結果画面表示ボタン
    /// </summary>
    public void OnTapScreen()
    {
        Dismiss();
    }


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

    private void stopJingleCallBack()
    {
    }
}
