/*
 * Drives the battle result screen as a queue of animated steps. A subclass queues steps with
 * AddResultStep and calls InitializeCommon, InitChara and InitReward to load the background,
 * characters and reward items. StartStepping then waits for the loading counter to reach zero,
 * closes the fade view and runs the first step. The treasure, MVP and First steps play their marks
 * and rewards and call StepNext from their finish callbacks; StepNext waits briefly, then dequeues
 * the next step or calls OnFinishedResult once the queue is empty. The shared skip flag cuts every
 * Delay short and makes the marks and items jump to their end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルリザルト画面
/// </summary>
public abstract class BattleResultBase : MonoBehaviour
{
    //--- Constant --------------------------------------
    private readonly Vector2 BACKGROUND_IMAGE_SIZE = new Vector2(1386, 640f);
    /// <summary>
    /// Anchored position of the background image when SafeAreaPlugin.GetSafeArea().y is 0 or less.
    /// </summary>
    private readonly Vector3 BACKGROUND_IMAGE_POS = new Vector3(0, 0, 670f);
    /// <summary>
    /// Same as BACKGROUND_IMAGE_POS but 18 units lower on y; InitializeCommon picks it when the
    /// safe area's y is above 0.
    /// </summary>
    private readonly Vector3 IPHONEX_BACKGROUND_IMAGE_POS = new Vector3(0, -18, 670f);
    //--- Constant --------------------------------------

    /// <summary>
    /// キャラクターアピールのスペースオブジェクトを表示するキャラ数
    /// </summary>
    private const int APPEAL_CHARACTER_SPACE_OBJECT_CONDITION = 2;

    //--- Constant --------------------------------------
    private const float DEFAULT_STEP_INTERVAL = 0.05f;
    /// <summary>
    /// Number of reward items InitReward takes from the end of the list for a normal treasure; a
    /// rare treasure takes one item instead.
    /// </summary>
    private const int NORMAl_TREASURE_REWARD_COUNT = 3;

    /// <summary>
    /// Default wait before the first step once StartStepping has closed the fade view.
    /// </summary>
    protected const float START_DELAY = 0.2f;
    /// <summary>
    /// Wait after a successful mark and its reward animation before the next step; misses advance
    /// through StepNext() with DEFAULT_STEP_INTERVAL instead.
    /// </summary>
    protected const float MARK_ANIM_INTERVAL = 0.02f;

    /// <summary>
    /// Values for m_AnimationStatus: ShowResultTreasure writes 1, ShowResultMVP 2 and
    /// ShowResultFirst 3; the remaining values are not assigned in this class.
    /// </summary>
    protected const int ANIM_NONE = 0;
    protected const int ANIM_TREASURE = 1;
    protected const int ANIM_MVP = 2;
    protected const int ANIM_FIRST = 3;
    protected const int ANIM_END = 9999;
    protected const int NONE = ANIM_NONE;
    protected const int GET_GAME_TEXT = 4;

    /// <summary>
    /// Hashed once so each SetTrigger call in PlayExpAnimation uses the int id instead of hashing
    /// the string again.
    /// </summary>
    private static readonly int EXP_ANIMATION_START_TRIGGER = Animator.StringToHash("Start");
    //--- Constant --------------------------------------
    
    /// <summary>宝箱マーク</summary>
    [SerializeField]
    protected ResultTreasureMark m_ResultTreasureMark;

    /// <summary>宝箱獲得経験値テキスト</summary>
    [SerializeField]
    protected Text m_TreasureExpText;

    /// <summary>宝箱獲得報酬</summary>
    [SerializeField]
    protected ResultRewardItem m_TreasureExpReward;

    /// <summary>MVPマーク</summary>
    [SerializeField]
    protected ResultMark m_MVPMark;

    /// <summary>MVP獲得経験値テキスト</summary>
    [SerializeField]
    protected Text m_MVPExpText;

    /// <summary>MVP獲得報酬</summary>
    [SerializeField]
    protected ResultRewardItem m_MVPExpReward;

    /// <summary>Firstマーク</summary>
    [SerializeField]
    protected ResultMark m_FirstMark;

    /// <summary>First獲得経験値テキスト</summary>
    [SerializeField]
    protected Text m_FirstExpText;

    /// <summary>First獲得報酬</summary>
    [SerializeField]
    protected ResultRewardItem m_FirstExpReward;
    
    #region 表示系Prefab
    /// <summary>キャラクターアピールが生成される親オブジェクト</summary>
    [SerializeField]
    private Transform m_RootAppealCharacter;

    /// <summary>キャラクターアピールのPrefab</summary>
    [SerializeField]
    private AppealUnit m_AppealCharacterPrefab;

    /// <summary>キャラクターアピールのスペースPrefab</summary>
    [SerializeField]
    private GameObject m_AppealCharacterSpaceObject;

    /// <summary>報酬アイテムのPrefab</summary>
    [SerializeField]
    private ResultRewardItem m_RewardListItemPrefab;

    /// <summary>報酬リストの全体が入っている親。レイアウト調整用。</summary>
    [SerializeField]
    private RectTransform m_RootRewardList;

    /// <summary>宝箱報酬が生成される親オブジェクト</summary>
    [SerializeField]
    private RectTransform m_RootTreasureReward;

    /// <summary>宝箱報酬のグリッター演出</summary>
    [SerializeField]
    private Animator m_TreasureRewardGlitter;

    /// <summary>妖精ランタンのグリッター演出</summary>
    [SerializeField]
    private Animator m_FairyLanthanumRewardGlitter;

    /// <summary>MVP報酬が生成される親オブジェクト</summary>
    [SerializeField]
    private RectTransform m_RootMVPReward;

    /// <summary>MVP報酬のグリッター演出</summary>
    [SerializeField]
    private Animator m_MVPRewardGlitter;

    /// <summary>FIRST報酬が生成される親オブジェクト</summary>
    [SerializeField]
    private RectTransform m_RootFirstReward;

    /// <summary>FIRST報酬のグリッター演出</summary>
    [SerializeField]
    private Animator m_FirstRewardGlitter;

    /// <summary>報酬なしの文字</summary>
    [SerializeField]
    private GameObject m_RootNoRewardList;
    #endregion

    #region 演出スキップ用
    /// <summary>スキップボタン</summary>
    [SerializeField]
    private TorokkoButton m_SkipButton;

    /// <summary>タップで次へボタン</summary>
    [SerializeField]
    private TorokkoButton m_TapScreenButton;

    /// <summary>演出中のタッチ無効マスク</summary>
    [SerializeField]
    protected GameObject m_Mask;
    #endregion

    #region Sprite設定
    /// <summary>
    /// Mark images whose sprites InitializeCommon replaces unless iconType is 1; any of them may be
    /// unassigned, since each use checks for null.
    /// </summary>
    [SerializeField]
    private AlphaSplitImage m_MvpMissMarkImg;
    [SerializeField]
    private AlphaSplitImage m_MvpGetMarkImg;
    [SerializeField]
    private AlphaSplitImage m_1stMissMarkImg;
    [SerializeField]
    private AlphaSplitImage m_1stGetMarkImg;
    #endregion
    //--- SerializeField --------------------------------------

    /// <summary>スキップフラグ</summary>
    protected bool m_SkipFlag;

    /// <summary>受け取ったリザルトデータの保存用 </summary>
    protected BattleResultData m_ResultData;

    /// <summary> アニメーション状態フラグ(TreasureAnimation系かMVPAnimation系か)</summary>
    protected int m_AnimationStatus;

    /// <summary>リザルト演出ステップのキュー</summary>
    private Queue<Action> m_ResultStepQueue = new Queue<Action>();

    /// <summary>キャラクターアピールのPrefab</summary>
    protected List<AppealUnit> m_AppealCharacters = new List<AppealUnit>();

    /// <summary>報酬アイテムのPrefab List</summary>
    private List<ResultRewardItem> m_RewardItemList = new List<ResultRewardItem>();

    /// <summary>宝箱報酬アイテムのPrefab List</summary>
    private List<ResultRewardItem> m_TreasureRewardItemList = new List<ResultRewardItem>();

    /// <summary>MVP報酬アイテム</summary>
    protected ResultRewardItem m_MVPRewardItem;

    /// <summary>First報酬アイテム</summary>
    protected ResultRewardItem m_FirstRewardItem;

    /// <summary>ダンジョン背景リソース</summary>
    private ResourceTextures m_BgRes;

    /// <summary>背景画像</summary>
    private RawImage m_BackgroundImage;

    /// <summary>ローディング管理カウント</summary>
    private int m_LoadingCount;

    /// <summary>
    /// Handles returned by SoundManager.PlaySE for the result announcements; 0 means nothing is
    /// held, and StopAllSE stops each nonzero handle and resets it to 0.
    /// </summary>
    private uint m_SEID_ResultLanternOpen;
    private uint m_SEID_ResultMVP;
    private uint m_SEID_Result1st;

    /// <summary>
    /// Abstract, so each subclass decides how the raw dictionary becomes result data and which
    /// steps get queued.
    /// </summary>
    public abstract void Initialize(BattleResultMenu menu, Dictionary<string, object> resultData);

    /// <summary>
    /// Releases the background resource from InitializeCommon; m_BgRes stays null when dungeonKind
    /// was 0 or the load never returned.
    /// </summary>
    void OnDestroy()
    {
        if (m_BgRes != null)
        {
            m_BgRes.Release();
        }
    }

    /// <summary>
    /// 結果演出終了時の動作
    /// </summary>
    protected virtual void OnFinishedResult(bool sendGroupingFlg)
    {

    }

    /// <summary>
    /// ローディング中の回数を追加
    /// </summary>
    protected void IncrementLoading()
    {
        // Each asynchronous load calls this before starting and DecrementLoading when done: the
        // background once, and each appeal character once.
        m_LoadingCount++;
    }

    /// <summary>
    /// ローディング中の回数を減らす
    /// </summary>
    protected void DecrementLoading()
    {
        m_LoadingCount--;
    }

    /// <summary>
    /// 表示に必要なローディングが全て終わっているか確認
    /// </summary>
    /// <returns></returns>
    protected bool IsAllLoaded()
    {
        // Uses <= so an extra decrement still reads as loaded; e.g. two increments and two
        // decrements leave 0 and return true.
        return m_LoadingCount <= 0;
    }

    /// <summary>
    /// 演出開始
    /// </summary>
    /// <param name="startDelay">開始までの遅延時間</param>
    protected void StartStepping(float startDelay = START_DELAY)
    {
        // Waits while any load is pending, then closes the fade over 0.5 and only then runs the
        // first queued step, so no step starts under the fade or before its textures and
        // characters are ready.
        StartCoroutine(UtilCoroutine.WaitWhile(() =>
        {
            return IsAllLoaded() == false;
        }, () =>
        {
            MenuManager.CloseFadeView(() =>
            {
                StepNext(startDelay);
            }, 0.5f);
        }));
    }

    /// <summary>
    /// リザルト画面初期化処理
    /// </summary>
    /// <param name="resultData"></param>
    protected void InitializeCommon(BattleResultData resultData)
    {
        // Kept for every later step, for StepNext's final OnFinishedResult call and for
        // ShowTotalReward.
        m_ResultData = resultData;
        MenuManager.SetBackground(m_ResultData.dungeonKind);

        // ダンジョンごとの背景
        if (m_ResultData.dungeonKind != 0)
        {
            // A dungeonKind of 0 loads nothing; any other kind counts as one pending load until
            // the callback below runs.
            IncrementLoading();
            // The coroutine runs on the TorokkoManager singleton, so its lifetime is tied to that
            // object rather than to this screen.
            SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(TorokkoResource.LoadDungeonBackground(m_ResultData.dungeonKind, (res) =>
            {
                // Decremented first, so the counter drops even when the texture lookup below finds
                // nothing.
                DecrementLoading();

                m_BgRes = res as ResourceTextures;
                // The texture key is built from the kind, e.g. dungeonKind 3 looks up "bg3".
                Texture2D texture = m_BgRes.GetTexture(string.Format("bg{0}", m_ResultData.dungeonKind));

                // Canvasのサイズを変更すると背景が歪むので別のCanvasで出力
                if (m_BackgroundImage == null)
                {
                    // Created only on the first load; later calls reuse this RawImage and only
                    // swap its texture.
                    GameObject obj = new GameObject();
                    m_BackgroundImage = obj.AddComponent<RawImage>();

                    RectTransform transform = m_BackgroundImage.GetRectTransform();
                    transform.SetParent(this.transform, false);
                    // As the first sibling it renders before the other children, which keeps it
                    // behind the result UI.
                    transform.SetAsFirstSibling();
                    transform.anchorMin = TorokkoConst.VECTOR2_CENTER;
                    transform.anchorMax = TorokkoConst.VECTOR2_CENTER;
                    transform.pivot = TorokkoConst.VECTOR2_CENTER;
                    // A positive safe-area y selects the position 18 units lower; otherwise the
                    // default position is used.
                    if (SafeAreaPlugin.GetSafeArea().y > 0)
                    {
                        transform.anchoredPosition3D = IPHONEX_BACKGROUND_IMAGE_POS;
                    }
                    else
                    {
                        transform.anchoredPosition3D = BACKGROUND_IMAGE_POS;
                    }
                    transform.sizeDelta = BACKGROUND_IMAGE_SIZE;
                    obj.AddComponent<iPhoneXRectTransformChanger>().SetScale(1.06f);
                }
                // A missing texture leaves the image with whatever texture it already had.
                if (texture != null)
                {
                    m_BackgroundImage.texture = texture;
                }
            }));
        }

        SetTapScreenButton(false);

        if (m_ResultTreasureMark != null)
        {
            // The mark is told whether the treasure was obtained (resultKind Get) and whether it
            // was the rare kind.
            m_ResultTreasureMark.Initialize(m_ResultData.resultKind == BattleResultData.eResultKind.Get, m_ResultData.rareTreasureFlag);
        }
        if (m_ResultData.iconType == 1)
        {
            // このアイコン種別ではマーク画像を差し替えない
        }
        else
        {
            if (m_MvpMissMarkImg != null)
            {
                m_MvpMissMarkImg.SetSprite("mark_mdt_2");
            }
            if (m_MvpGetMarkImg != null)
            {
                m_MvpGetMarkImg.SetSprite("mark_mdt_1");
            }
            if (m_1stMissMarkImg != null)
            {
                m_1stMissMarkImg.SetSprite("mark_lst_2");
            }
            if (m_1stGetMarkImg != null)
            {
                m_1stGetMarkImg.SetSprite("mark_lst_1");
            }
        }
    }

    /// <summary>
    /// 経験値増加演出
    /// 演出終了後にコールバック
    /// </summary>
    /// <param name="expText"></param>
    /// <param name="onFinish"></param>
    private void PlayExpAnimation(Text expText, Action onFinish)
    {
        // The Animator is looked up on the text's parent, so expText must sit under an object that
        // carries one.
        Animator animator = expText.transform.parent.GetComponent<Animator>();
        animator.SetTrigger(EXP_ANIMATION_START_TRIGGER);

        // When skipping, the trigger still fires but onFinish runs at once instead of waiting for
        // the clip to end.
        if (m_SkipFlag == true)
        {
            if (onFinish != null)
            {
                onFinish.Invoke();
            }
            return;
        }

        var callbackReceiver = animator.GetComponent<AnimatorCallbackReceiver>();
        // コールバックが設定されていない場合だけ登録する
        if (callbackReceiver == null && onFinish != null)
        {
            // The receiver calls onFinish when AppearExp finishes; because it is only added when
            // none exists, later calls on the same animator register no new callback.
            callbackReceiver = animator.gameObject.AddComponent<AnimatorCallbackReceiver>();
            callbackReceiver.AddCallbackOnFinished(EXP_ANIMATION_NAME, EXP_ANIMATION_KEY, onFinish);
        }
    }

    /// <summary>
    /// The same string serves as both the animation name and the callback key passed to
    /// AddCallbackOnFinished.
    /// </summary>
    private static readonly string EXP_ANIMATION_NAME = "AppearExp";
    private static readonly string EXP_ANIMATION_KEY = "AppearExp";

    /// <summary>
    /// 経験値ゲージの表示
    /// </summary>
    /// <param name="onFinish">演出終了後の動作</param>
    protected void ShowExperienceGauge(Action onFinish)
    {
        // myData.exp already includes this battle's gains, so the pre-battle value is found by
        // subtracting them.
        MyUserData myUserData = SingletonMonoBehaviour<PlayerManager>.Instance.myData;

        // 演出前の獲得経験値(全体経験値から内訳全ての合計を引く)
        int technicalExp = 0;
        if (m_ResultData.actionRewardList != null)
        {
            // Total exp from action rewards, which are counted apart from expData.total; a null
            // list adds 0.
            technicalExp = UtilList.Sum(m_ResultData.actionRewardList, e => e.exp);
        }
        // E.g. myData.exp 1500, expData.total 200 and action rewards summing to 50 give beforeExp
        // 1250, and the view is told 250 was gained.
        int beforeExp = myUserData.exp - m_ResultData.expData.total - technicalExp;

        // レベル計算表から指定した経験値になる時のレベルを算出
        MasterLevel.MasterLevelData[] masterLevelList = MasterBase<MasterLevel, MasterLevel.MasterLevelData>.ToArray();
        uint beforeLevel = 0;
        // Keeps the highest level whose required exp is at most beforeExp, so the table's order
        // does not matter; thresholds 0, 1000 and 2000 for levels 1 to 3 with beforeExp 1250 give
        // level 2, and if no row qualifies the level stays 0.
        for (int i = 0; i < masterLevelList.Length; i++)
        {
            MasterLevel.MasterLevelData data = masterLevelList[i];
            if (data.exp <= beforeExp && beforeLevel < data.level)
            {
                beforeLevel = data.level;
            }
        }

        // The popup cannot be cancelled, so onFinish, which the view receives, is the only way the
        // flow moves on from here.
        MenuManager.OpenPopup<ExpEffectView>((view) =>
        {
            view.Init(beforeLevel, beforeExp, m_ResultData.expData.total + technicalExp, m_ResultData.levelData.NormalExp, m_ResultData.levelData.UpRate, onFinish);
        }, (dialog) => { }).SetCancelable(false);
    }

    /// <summary>
    /// 宝箱に入っていたアイテムの取得演出開始
    /// </summary>
    protected void ShowResultTreasure()
    {
        // アニメーション状態更新
        m_AnimationStatus = ANIM_TREASURE;

        // Only an obtained treasure (Get) plays the open sequence; every other kind moves straight
        // to the next step.
        switch (m_ResultData.resultKind)
        {
            case BattleResultData.eResultKind.Get:
                if (m_ResultData.rareTreasureFlag)
                {
                    // The rare flag picks the lantern sound over the regular treasure sound; the
                    // handle is kept so StopAllSE can stop it.
                    m_SEID_ResultLanternOpen = SoundManager.PlaySE(SoundConst.ResultLanternOpen, 0.8f);
                }
                else
                {
                    m_SEID_ResultLanternOpen = SoundManager.PlaySE(SoundConst.ResultTreasureOpen, 0.8f);
                }
                // The mark's finish callback drives the rest: with no treasure items it advances
                // after MARK_ANIM_INTERVAL; otherwise it plays the items and advances when the
                // last one finishes.
                m_ResultTreasureMark.PlayAnimation(() =>
                {
                    if (m_TreasureRewardItemList == null || m_TreasureRewardItemList.Count <= 0)
                    {
                        StepNext(MARK_ANIM_INTERVAL);
                        return;
                    }

                    // 内包アイテムの演出再生
                    PlayTreasureReward(0, () =>
                    {
                        StepNext(MARK_ANIM_INTERVAL);
                    });
                });

                // Skip is requested right after PlayAnimation has started, so it acts on the
                // animation just begun.
                if (m_SkipFlag)
                {
                    m_ResultTreasureMark.Skip();
                }

                break;
            default:
                // 取得に失敗した場合は取得失敗アニメーションを入れずに次の演出へ
                StepNext();
                break;
        }
    }

    /// <summary>
    /// 宝箱アイテムの演出
    /// </summary>
    /// <param name="index"></param>
    /// <param name="onFinish"></param>
    private void PlayTreasureReward(int index, Action onFinish)
    {
        // 箱の中に入っていたアイテムの演出
        for (int i = 0, imax = m_TreasureRewardItemList.Count; i < imax; ++i)
        {
            // Every item starts its animation in the same frame, but only the last one gets
            // onFinish; with three items, items 0 and 1 get null, so the step waits only on item
            // 2.
            ResultRewardItem rewardItem = m_TreasureRewardItemList[i];
            Action onFinishCallback = null;
            if (i == imax - 1)
            {
                onFinishCallback = onFinish;
            }
            rewardItem.PlayGetAnimation(onFinishCallback);

            // When skipping, each item is skipped right after it starts.
            if (m_SkipFlag)
            {
                rewardItem.SkipAnimation();
            }
        }
        // 宝箱経験値の演出
        if (m_TreasureExpReward != null)
        {
            // The treasure exp item gets a null callback, so it never holds up the step.
            m_TreasureExpReward.PlayGetAnimation(null);

            if (m_SkipFlag)
            {
                m_TreasureExpReward.SkipAnimation();
            }
        }
    }

    /// <summary>
    /// MVP関連の演出開始
    /// </summary>
    protected void ShowResultMVP()
    {
        // アニメーション状態更新
        m_AnimationStatus = ANIM_MVP;

        // Success when mvpFlag or mdFlag is set, which is the same test InitReward uses to fill
        // m_MVPRewardItem.
        if (m_ResultData.mvpFlag || m_ResultData.mdFlag)
        {
            // MVPアナウンス
            m_SEID_ResultMVP = SoundManager.PlaySE(SoundConst.ResultGet1stMvp, 0.8f);

            // Once the mark's success animation ends: with no reward item it advances after
            // MARK_ANIM_INTERVAL; otherwise the reward item's own finish advances the step.
            m_MVPMark.PlaySuccessAnimation(null, () =>
            {
                if (m_MVPRewardItem == null)
                {
                    StepNext(MARK_ANIM_INTERVAL);
                    return;
                }
                // 報酬を表示
                m_MVPRewardItem.PlayGetAnimation(() =>
                {
                    StepNext(MARK_ANIM_INTERVAL);
                });
                // 経験値の表示
                if (m_MVPExpReward != null)
                {
                    // The MVP exp item plays alongside the reward item with a null callback, so it
                    // never gates the step.
                    m_MVPExpReward.PlayGetAnimation(null);

                    if (m_SkipFlag)
                    {
                        m_MVPExpReward.SkipAnimation();
                    }
                }

                // スキップ時には即時反映
                if (m_SkipFlag)
                {
                    // Skipped after PlayGetAnimation has started, so the step still advances from
                    // that item's finish callback.
                    m_MVPRewardItem.SkipAnimation();
                }
            });
        }
        else
        {
            // A miss moves on after DEFAULT_STEP_INTERVAL, through StepNext() without an argument.
            m_MVPMark.PlayMissAnimation(() =>
            {
                StepNext();
            });
        }

        if (m_SkipFlag)
        {
            // Applied after the success or miss animation has started, whichever branch ran.
            m_MVPMark.Skip();
        }
    }

    /// <summary>
    /// FIRST関連の演出開始
    /// </summary>
    protected void ShowResultFirst()
    {
        // アニメーション状態更新
        m_AnimationStatus = ANIM_FIRST;

        // Success when ranking is 1 or lsFlag is set, which is the same test InitReward uses to
        // fill m_FirstRewardItem.
        if (m_ResultData.ranking == 1 || m_ResultData.lsFlag)
        {
            // FIRSTアナウンス
            m_SEID_Result1st= SoundManager.PlaySE(SoundConst.ResultGet1stMvp, 0.8f);

            // Same flow as the MVP step: the mark's end plays the First reward item, and that
            // item's finish advances the step.
            m_FirstMark.PlaySuccessAnimation(null, () =>
            {
                if (m_FirstRewardItem == null)
                {
                    StepNext(MARK_ANIM_INTERVAL);
                    return;
                }
                // 報酬を表示
                m_FirstRewardItem.PlayGetAnimation(() =>
                {
                    StepNext(MARK_ANIM_INTERVAL);
                });
                // 経験値の表示
                if (m_FirstExpReward != null)
                {
                    m_FirstExpReward.PlayGetAnimation(null);

                    if (m_SkipFlag)
                    {
                        m_FirstExpReward.SkipAnimation();
                    }
                }

                // スキップ時には即時反映
                if (m_SkipFlag)
                {
                    m_FirstRewardItem.SkipAnimation();
                }
            });
        }
        else
        {
            // A miss moves on after DEFAULT_STEP_INTERVAL.
            m_FirstMark.PlayMissAnimation(() =>
            {
                StepNext();
            });
        }

        if (m_SkipFlag)
        {
            m_FirstMark.Skip();
        }
    }
    #region 演出ステップ汎用処理
    /// <summary>
    /// 結果画面の演出ステップ追加処理
    /// </summary>
    /// <param name="process"></param>
    protected void AddResultStep(Action process)
    {
        // Steps run first in, first out. Since StepNext reads the queue only when its delay ends,
        // a step added before that still runs.
        m_ResultStepQueue.Enqueue(process);
    }

    /// <summary>
    /// 次の演出ステップの実行
    /// </summary>
    protected void StepNext()
    {
        // Advances after 0.05 seconds.
        StepNext(DEFAULT_STEP_INTERVAL);
    }

    /// <summary>
    /// 次の演出ステップの実行
    /// </summary>
    /// <param name="delay">演出が終了してから次のステップまでの時間</param>
    protected void StepNext(float delay)
    {
        // 破棄された後のコールバックが無視されるように
        if (this == null || gameObject == null)
        {
            return;
        }

        // Each call schedules exactly one dequeue, so every step must call StepNext exactly once
        // to keep the queue in step.
        StartCoroutine(Delay(delay, () =>
        {
            // 破棄された後のコールバックが無視されるように
            if (this == null || gameObject == null)
            {
                return;
            }

            // An empty queue ends the sequence and passes the result's sendGroupingFlag to
            // OnFinishedResult; if nothing was ever queued, the first StepNext ends at once.
            if (m_ResultStepQueue.Count <= 0)
            {
                OnFinishedResult(m_ResultData.sendGroupingFlag);
                return;
            }

            // Removed before it runs, so a step that calls StepNext while skipping already sees
            // the next entry.
            Action action = m_ResultStepQueue.Dequeue();
            action.Invoke();
        }));
    }

    /// <summary>
    /// 各項目情報更新
    /// </summary>
    protected void UpdateMyData(Dictionary<string, object> data)
    {
        if (data.ContainsKey("userData"))
        {
            // The user data only updates when the key exists; gold is then read from the whole
            // response dictionary.
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(DataGetter.GetDictData<Dictionary<string, object>>(data, "userData", false));
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGold(data);
        }
        // A missing or empty list leaves the player's units untouched; the item list below follows
        // the same rule.
        List<object> userUnitList = GetListData(data, "userUnitList");
        if (userUnitList != null && userUnitList.Count > 0)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(userUnitList);
        }
        List<object> itemList = GetListData(data, "userItemList");
        if (itemList != null && itemList.Count > 0)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(itemList);
        }

        // Called whatever keys the response holds.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetPromotionExamData(data);
        if (data.ContainsKey("promotionExamMapId"))
        {
            uint mapId = DataGetter.GetDictData<uint>(data, "promotionExamMapId", false);
            // A map id of 0 stores nothing; any other id is handed to the scene manager for the
            // world map's promotion exam message.
            if (mapId != 0)
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_WORLDMAP_SHOW_PROMOTIONEXAM_MESSAGE_MAPID", mapId);
            }
        }
    }

    /// <summary>
    /// リストデータ取得
    /// </summary>
    /// <param name="data"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    private List<object> GetListData(Dictionary<string, object> data, string key)
    {
        if (!data.ContainsKey(key))
        {
            // A missing key gives null, which UpdateMyData treats like an empty list.
            return null;
        }
        return DataGetter.GetDictData<List<object>>(data, key, false);
    }

    /// <summary>
    /// 指定した時間だけ待つ
    /// </summary>
    protected IEnumerator Delay(float time, Action callback)
    {
        float elapsedTime = 0;
        // With time 0.05 and frames of about 0.0167 seconds, the loop yields 3 times. If time is 0
        // or less, or skipping is already on, the callback runs in the same frame; setting the
        // skip flag mid-wait ends the wait on the next check.
        while (elapsedTime < time && m_SkipFlag == false)
        {
            yield return null;
            // Time is read from TimeManager.deltaTime, so the wait follows whatever scaling that
            // manager applies.
            elapsedTime += TimeManager.deltaTime;
        }

        callback();
    }
    #endregion 演出ステップ汎用処理

    /// <summary>
    /// 全報酬からゴールドの合計を算出
    /// </summary>
    /// <returns></returns>
    protected uint CalculateTotalGold(IList<RewardData> rewardList)
    {
        // Only ITEM-kind entries with the free-gold id count; e.g. gold entries of 100 and 250
        // plus any other items give 350, and an empty list gives 0.
        uint totalGold = 0;
        for (int i = 0; i < rewardList.Count; i++)
        {
            RewardData data = rewardList[i];
            switch (data.rewardKind)
            {
                case (int)TorokkoConst.eRewardType.ITEM:
                    if (data.rewardId == TorokkoConst.ITEM_FREE_GOLD_ID)
                    {
                        totalGold += data.Count();
                    }
                    break;
            }
        }
        return totalGold;
    }

    /// <summary>
    /// 戦闘終了時に回収しようとしている獲得報酬の一覧
    /// </summary>
    /// <param name="resultData"></param>
    /// <param name="resultFriendData"></param>
    /// <param name="onClose"></param>
    protected void ShowTotalReward(BattleResultData resultData, ResultFriendData resultFriendData, Action onClose)
    {
        MenuManager.OpenPopup<BattleResultTotalRewardView>((view) =>
        {
            // Rewards are gathered in this order: MVP item, treasure items, First item, then
            // battle arena rewards. SummaryRewardDataList keeps that order by first appearance.
            List<RewardData> totalRewardList = new List<RewardData>();
            // MVP報酬を含める
            if (m_MVPRewardItem != null)
            {
                totalRewardList.Add(m_MVPRewardItem.Data);
            }
            // 宝箱報酬を含める
            if (m_TreasureRewardItemList != null)
            {
                for (int i = 0; i < m_TreasureRewardItemList.Count; ++i)
                {
                    totalRewardList.Add(m_TreasureRewardItemList[i].Data);
                }
            }
            // First報酬を含める
            if (m_FirstRewardItem != null)
            {
                totalRewardList.Add(m_FirstRewardItem.Data);
            }
            // バトアリポイント報酬を含める
            if (m_ResultData.battleArenaPointData != null && m_ResultData.battleArenaPointData.battleRewardList != null)
            {
                for (int i = 0; i < m_ResultData.battleArenaPointData.battleRewardList.Count; i++)
                {
                    totalRewardList.Add(m_ResultData.battleArenaPointData.battleRewardList[i]);
                }
            }

            // The merged list is built when the popup opens; onClose, if given, runs when the view
            // closes.
            view.Initialize(resultData, SummaryRewardDataList(totalRewardList, resultData), resultFriendData);
        }, 0, (view) =>
        {
            if (onClose != null)
            {
                onClose();
            }
        });
    }
    /// <summary>
    /// Appends the perfect bonus and each nonzero exp part to the caller's _rewardData, then merges
    /// entries that share RewardKind and rewardId into a new list.
    /// </summary>
    public List<RewardData> SummaryRewardDataList(List<RewardData> _rewardData,BattleResultData _resultData)
    {
        // パーフェクトボーナスの報酬追加
        if (_resultData.perfectBonusReward != null)
        {
            _rewardData.Add(_resultData.perfectBonusReward);
        }
        // 経験値取得量の項目追加
        if (_resultData.expData != null)
        {
            if (_resultData.expData.haveTreasure > 0)
            {
                // Each nonzero exp part becomes its own exp entry here; those entries merge below
                // whenever their kind and id match.
                _rewardData.Add(RewardData.MakeExpData(_resultData.expData.haveTreasure));
            }
            if (_resultData.expData.mvp > 0)
            {
                _rewardData.Add(RewardData.MakeExpData(_resultData.expData.mvp));
            }
            if (_resultData.expData.firstRanking > 0)
            {
                _rewardData.Add(RewardData.MakeExpData(_resultData.expData.firstRanking));
            }
            // 追加経験値取得量の項目追加
            if (_resultData.expData.maxDamage > 0)
            {
                _rewardData.Add(RewardData.MakeExpData(_resultData.expData.maxDamage));
            }
            if (_resultData.expData.largestShield > 0)
            {
                _rewardData.Add(RewardData.MakeExpData(_resultData.expData.largestShield));
            }
            if (_resultData.expData.battleArena > 0)
            {
                _rewardData.Add(RewardData.MakeExpData(_resultData.expData.battleArena));
            }
        }

        // 重複分のデータを合算
        List<RewardData> summarizedDataList = new List<RewardData>();
        // Linear search per entry, so the cost grows with the square of the list; e.g. gold 100, a
        // potion, then gold 50 gives two entries with gold at 150, first position kept.
        for (int i = 0; i < _rewardData.Count; ++i)
        {
            bool found = false;
            for (int j = 0; j < summarizedDataList.Count; ++j)
            {
                if (summarizedDataList[j].RewardKind == _rewardData[i].RewardKind
                    && summarizedDataList[j].rewardId == _rewardData[i].rewardId)
                {
                    // The count goes into the entry that appeared first; later duplicates are not
                    // added to the result.
                    summarizedDataList[j].AddCount(_rewardData[i].rewardCount);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                summarizedDataList.Add(_rewardData[i]);
                int lastIndex = summarizedDataList.Count - 1;

                // The large gold image is set only when the gold entry is first added; duplicates
                // merged into it later change nothing.
                if(summarizedDataList[lastIndex].RewardKind == TorokkoConst.eRewardType.Item &&
                   summarizedDataList[lastIndex].rewardId == TorokkoConst.ITEM_FREE_GOLD_ID
                )
                {
                    summarizedDataList[lastIndex].ChangerewardImg("item_gold_l");
                }                
            }
        }
        return summarizedDataList;
    }

    /// <summary>
    /// キャラクターのアピールアニメーション再生
    /// </summary>
    /// <param name="appealAnimation">再生するアニメーション</param>
    /// <param name="delay">再生までの遅延時間</param>
    protected void PlayCharaAnimation(AppealUnit.eAnimation appealAnimation, float delay = 0f)
    {
        int charaNum = m_AppealCharacters.Count;
        for (int j = 0; j < charaNum; j++)
        {
            // Every appeal character gets the same animation and delay, with no finish callback.
            m_AppealCharacters[j].PlayAnimation(appealAnimation, delay, null);
        }
    }

    /// <summary>
    /// キャラクターの表示
    /// </summary>
    /// <param name="memberUnitList">キャラアピールを表示するパーティ</param>
    /// <param name="onLoaded">ロード完了時の処理</param>
    protected void InitChara(IList<MemberUnitData> memberUnitList, Action<AppealUnit> onLoaded)
    {
        // nullの場合はダミー処理を作る
        if (onLoaded == null)
        {
            // Replaced with an empty lambda so the load callback below can always call it.
            onLoaded = (chara) => { };
        }

        // The first lambda sets up an appeal unit for a member entry, and the second hides a unit
        // by deactivating it.
        Util.InstantiateAndRecycle(m_AppealCharacterPrefab, ref m_AppealCharacters, memberUnitList,
            (chara, data) =>
            {
                // Each character counts as one pending load until its Initialize callback runs;
                // onLoaded is called before the decrement.
                IncrementLoading();
                chara.gameObject.SetActive(true);

                chara.Initialize(data.unitData, () =>
                {
                    onLoaded(chara);
                    DecrementLoading();
                });

                Transform transform = chara.transform;
                // Moved under the appeal root with position reset to zero and scale reset to one.
                transform.SetParent(m_RootAppealCharacter);
                transform.SetPos(Vector3.zero);
                transform.localScale = Vector3.one;
            },
            (chara) =>
            {
                chara.gameObject.SetActive(false);
            }
        );

        // The spacer shows only when exactly 2 members are shown; it moves to sibling index 2
        // among its parent's children.
        if (memberUnitList.Count == APPEAL_CHARACTER_SPACE_OBJECT_CONDITION)
        {
            m_AppealCharacterSpaceObject.SetActive(true);
            m_AppealCharacterSpaceObject.transform.SetSiblingIndex(2);
        }
        else
        {
            m_AppealCharacterSpaceObject.SetActive(false);
        }
    }

    /// <summary>
    /// 報酬アイテムの設定
    /// </summary>
    /// <param name="rewardList">報酬アイテム一覧</param>
    protected void InitReward(IList<RewardData> rewardList)
    {
        // A null or empty list shows the no-reward text and returns early, leaving the treasure,
        // MVP and First fields as they were.
        if (rewardList == null || rewardList.Count == 0)
        {
            m_RootRewardList.gameObject.SetActive(false);
            m_RootNoRewardList.SetActive(true);
            return;
        }

        m_RootRewardList.gameObject.SetActive(true);
        m_RootNoRewardList.SetActive(false);

        Util.InstantiateAndRecycle(m_RewardListItemPrefab, ref m_RewardItemList, rewardList,
            (rewardItem, data) =>
            {
                rewardItem.gameObject.SetActive(true);
                rewardItem.Initialize(data);
            },
            (rewardItem) =>
            {
                rewardItem.gameObject.SetActive(false);
            }
        );

        // Claims the item at index: moves it under parent and removes it from the working list so
        // no area can take it twice. An out-of-range index gives null.
        Func<List<ResultRewardItem>, int, Transform, ResultRewardItem> InstantiateItem = (list, index, parent) =>
        {
            if (index < 0 || list.Count <= index)
            {
                return null;
            }

            ResultRewardItem item = list[index];
            item.transform.AttachParent(parent);

            list.RemoveAt(index);
            return item;
        };

        // Claims remove items from this copy only; m_RewardItemList still holds every item.
        List<ResultRewardItem> rewardItemList = new List<ResultRewardItem>(m_RewardItemList);
        // Cleared on each call, so earlier treasure items do not carry over.
        m_TreasureRewardItemList.Clear();

        // 宝箱報酬の場合
        if (m_ResultData.resultKind == BattleResultData.eResultKind.Get)
        {
            Animator glitter = null;
            // 妖精ランプの場合
            if (m_ResultData.rareTreasureFlag)
            {
                glitter = m_FairyLanthanumRewardGlitter;
                // Takes the first item flagged as rare treasure; when none is flagged, the
                // treasure list stays empty.
                int index = rewardItemList.FindIndex(r => r.Data.rareTreasureFlag == true);
                if (index >= 0)
                {
                    ResultRewardItem rewardItem = InstantiateItem(rewardItemList, index, m_RootTreasureReward);
                    rewardItem.SetGlitter(Instantiate(m_FairyLanthanumRewardGlitter));
                    m_TreasureRewardItemList.Add(rewardItem);
                    glitter = m_FairyLanthanumRewardGlitter;
                }
            }
            // 通常の宝箱報酬の場合
            else
            {
                glitter = m_TreasureRewardGlitter;
                // リストの最後から指定回数複製
                for (int i = 0; i < NORMAl_TREASURE_REWARD_COUNT; ++i)
                {
                    // Claims from the end, so with six rewards a to f the treasure takes f, e and
                    // d, the MVP then takes c, the First takes b, and a stays in the general list.
                    ResultRewardItem rewardItem = InstantiateItem(rewardItemList, rewardItemList.Count - 1, m_RootTreasureReward);
                    m_TreasureRewardItemList.Add(rewardItem);
                    rewardItem.SetGlitter(Instantiate(m_TreasureRewardGlitter));
                }
            }

            // 箱経験値の追加
            if (m_ResultData.expData.haveTreasure > 0)
            {
                if (m_TreasureExpReward == null)
                {
                    // Created on first need under the treasure root and reused on later calls.
                    m_TreasureExpReward = Instantiate(m_RewardListItemPrefab, m_RootTreasureReward);
                }
                m_TreasureExpReward.Initialize(RewardData.MakeExpData(m_ResultData.expData.haveTreasure));
                // The exp item uses the same glitter kind as the treasure it belongs to, even
                // if no rare item was found.
                m_TreasureExpReward.SetGlitter(Instantiate(glitter));
            }
            else if (m_TreasureExpReward != null)
            {
                // A treasure with no exp hides the exp item; the branch below hides it as well
                // when nothing was obtained.
                m_TreasureExpReward.gameObject.SetActive(false);
            }
        }
        else if (m_TreasureExpReward != null)
        {
            m_TreasureExpReward.gameObject.SetActive(false);
        }

        // MVP報酬
        if (m_ResultData.mvpFlag || m_ResultData.mdFlag)
        {
            // The MVP item is the last one still unclaimed after the treasure claims.
            m_MVPRewardItem = InstantiateItem(rewardItemList, rewardItemList.Count - 1, m_RootMVPReward);
            m_MVPRewardItem.SetGlitter(Instantiate(m_MVPRewardGlitter));

            if (m_ResultData.expData.mvp > 0 || m_ResultData.expData.maxDamage > 0)
            {
                if (m_MVPExpReward == null)
                {
                    m_MVPExpReward = Instantiate(m_RewardListItemPrefab, m_RootMVPReward);
                }

                // MVP exp takes priority; maxDamage is shown only when mvp is 0, e.g. mvp 0 and
                // maxDamage 30 shows 30.
                if (m_ResultData.expData.mvp > 0)
                {
                    m_MVPExpReward.Initialize(RewardData.MakeExpData(m_ResultData.expData.mvp));
                }
                else if (m_ResultData.expData.maxDamage > 0)
                {
                    m_MVPExpReward.Initialize(RewardData.MakeExpData(m_ResultData.expData.maxDamage));
                }
                m_MVPExpReward.SetGlitter(Instantiate(m_MVPRewardGlitter));
            }
            else if (m_MVPExpReward != null)
            {
                m_MVPExpReward.gameObject.SetActive(false);
            }
        }
        else if (m_MVPExpReward != null)
        {
            m_MVPExpReward.gameObject.SetActive(false);
        }

        // First報酬
        if (m_ResultData.ranking == 1 || m_ResultData.lsFlag)
        {
            // The First item is the last one still unclaimed after the treasure and MVP claims.
            m_FirstRewardItem = InstantiateItem(rewardItemList, rewardItemList.Count - 1, m_RootFirstReward);
            m_FirstRewardItem.SetGlitter(Instantiate(m_FirstRewardGlitter));

            if (m_ResultData.expData.firstRanking > 0 || m_ResultData.expData.largestShield > 0)
            {
                if (m_FirstExpReward == null)
                {
                    m_FirstExpReward = Instantiate(m_RewardListItemPrefab, m_RootFirstReward);
                }

                // firstRanking exp takes priority; largestShield is shown only when firstRanking
                // is 0.
                if (m_ResultData.expData.firstRanking > 0)
                {
                    m_FirstExpReward.Initialize(RewardData.MakeExpData(m_ResultData.expData.firstRanking));
                }
                else if (m_ResultData.expData.largestShield > 0)
                {
                    m_FirstExpReward.Initialize(RewardData.MakeExpData(m_ResultData.expData.largestShield));
                }

                m_FirstExpReward.SetGlitter(Instantiate(m_FirstRewardGlitter));
            }
            else if (m_FirstExpReward != null)
            {
                m_FirstExpReward.gameObject.SetActive(false);
            }
        }
        else if (m_FirstExpReward != null)
        {
            m_FirstExpReward.gameObject.SetActive(false);
        }
    }

    #region ボタン・入力処理
    /// <summary>
    /// 「タップで次へ」ボタンを有効にするか設定
    /// 戦闘終了後にボタンを押すと演出が飛んでしまうため初期状態では非表示にしておく
    /// </summary>
    /// <param name="isActive"></param>
    protected void SetTapScreenButton(bool isActive)
    {
        // Showing the tap button hides the skip button, but hiding it leaves the skip button as it
        // is.
        m_TapScreenButton.gameObject.SetActive(isActive);

        // タップで次へボタンが出ているならスキップボタンは両方出しても仕方がないため、消しておく
        if (isActive)
        {
            m_SkipButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// スキップボタンの有効非有効設定
    /// </summary>
    protected void SetSkipButtonActive(bool isActive)
    {
        // Shows or hides the skip button, with no check on the tap button's state.
        m_SkipButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// スキップボタン押下時処理
    /// 主にUI上のボタンから呼ばれる（このメソッドを主にオーバーライドする）
    /// </summary>
    public virtual void OnClickSkip()
    {
        // Ignores SetSkip's result, so pressing skip again does nothing more.
        SetSkip();
    }

    /// <summary>
    /// スキップの設定
    /// </summary>
    protected bool SetSkip()
    {
        // Returns false when skipping is already on, so callers can tell the first request from
        // the rest.
        if (m_SkipFlag)
        {
            return false;
        }
        // From here Delay stops waiting and each step skips the animations it starts.
        m_SkipFlag = true;

        // スキップボタンは押下不可に
        SetSkipButtonActive(false);
        return true;
    }

    /// <summary>
    /// タップで次へ処理
    /// </summary>
    public virtual void OnTapScreen()
    {
        // Only hides the button here; subclasses supply what moves the screen on.
        SetTapScreenButton(false);
    }
    #endregion

    #region SE関連
    /// <summary>
    /// 再生中の演出SEの停止
    /// </summary>
    public virtual void StopAllSE()
    {
        // Each nonzero handle is stopped and reset to 0, so a second call stops nothing again.
        if (m_SEID_Result1st != 0)
        {
            SoundManager.StopSEDirect(m_SEID_Result1st);
            Debug.Log("m_SEID_Result1st : " + m_SEID_Result1st);
            m_SEID_Result1st = 0;
        }
        if (m_SEID_ResultLanternOpen != 0)
        {
            SoundManager.StopSEDirect(m_SEID_ResultLanternOpen);
			Debug.Log("m_SEID_ResultLanternOpen : " + m_SEID_ResultLanternOpen);
            m_SEID_ResultLanternOpen = 0;
        }
        if (m_SEID_ResultMVP != 0)
        {
            SoundManager.StopSEDirect(m_SEID_ResultMVP);
			Debug.Log("m_SEID_ResultMVP : " + m_SEID_ResultMVP);
            m_SEID_ResultMVP = 0;
        }
    }
    #endregion
}
