/*
 * Drives the login bonus popup: Init stores the bonus id and two caller callbacks, then requests
 * the bonus from the server. On success the grid of reward items is filled and, if the server
 * reports a new receipt, player data is updated and the stamp coroutine starts. The coroutine
 * waits until OnPostShow has set m_IsFindView, plays the stamp on the item at index LoginCount -
 * 1, then opens a PresentReceiveSingleView for that item's reward. A full-screen tap guard blocks
 * input while the request and the animation run, and a tap on it during the animation calls
 * LoginBonusAnimationSkip. The API flag, the view-shown flag and the coroutine handle together
 * decide which step may close the tap guard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログインボーナス画面
/// </summary>
public class LoginBonusView : BasePopupView
{
    /// <summary>
    /// スタンプアニメーション終了後の待機時間
    /// </summary>
    private const float ANIMATION_END_WAITTIME = 0.8f;

    /// <summary>
    /// スキップ後の待機時間
    /// </summary>
    private const float ANIMATION_SKIP_WAITTIME = 0.4f;

    /// <summary>
    /// スタンプアニメーション開始までの待機時間
    /// </summary>
    private const float ANIMATION_START_WAITTIME = 0.8f;

    /// <summary>
    /// ログインボーナスIcon
    /// </summary>
    [SerializeField]
    private LoginBonusGridItem[] m_LoginBonusItems;

    /// <summary>
    /// Viewが表示しされているかを判定
    /// </summary>
    private bool m_IsFindView;

    /// <summary>
    /// APIリクエスト中かを判定
    /// </summary>
    private bool m_IsAPIConnecting;

    /// <summary>
    /// スタンプアニメーション中かを判定
    /// </summary>
    private bool m_IsStampAnimation;

    /// <summary>
    /// ログインボーナスデータ
    /// </summary>
    private LoginBonusData m_LoginBonusData;

    /// <summary>
    /// ログインボーナスID
    /// </summary>
    private int m_LoginBonusId;

    /// <summary>
    /// ログインボーナス > プレゼントボックスの開封が行われたか
    /// </summary>
    private bool m_GetLoginBonusFlag;
    
    /// <summary>
    /// Caller callback run right after m_LoginBonusGetAction on a successful receipt; it is invoked
    /// without a null check, so Init must be given a non-null action.
    /// </summary>
    System.Action m_SetPresentBadge;
    /// <summary>
    /// プレゼントボックスの開封が行われたか
    /// </summary>
    private System.Action m_LoginBonusGetAction;

    /// <summary>
    /// Coroutine(スタンプアニメーション)
    /// </summary>
    private Coroutine m_LoginBonusStartAnim;

    /// <summary>
    /// 表示される時に呼ばれる
    /// </summary>
    public override void OnPreShow()
    {
        // Reset before showing so that the stamp coroutine and the skip handler wait until the
        // show transition has finished.
        m_IsFindView = false;
    }

    /// <summary>
    /// 表示された後に呼ばれる
    /// </summary>
    public override void OnPostShow()
    {
        // Once set, the stamp coroutine leaves its wait loop, and a response that arrives later
        // may close the tap guard by itself.
        m_IsFindView = true;

        // 通信もアニメーションも行われていなければ、画面操作のブロックを解除する
        if (!m_IsAPIConnecting && m_LoginBonusStartAnim == null)
        {
            // If the response came before the view was shown, the success callback left the guard
            // open; if no stamp coroutine was started, this is the only place it gets closed.
            MenuManager.CloseTapGuard();
        }
    }
    
    /// <summary>
    /// 閉じられる時に呼ばれる
    /// </summary>
    public override void OnPreClose()
    {
        // スタンプアニメーションを非表示
        if (m_LoginBonusStartAnim != null)
        {
            // Stops a stamp that has not finished so it does not keep running on a closing view;
            // m_LoginBonusStartAnim is not reset to null here.
            StopCoroutine(m_LoginBonusStartAnim);
        }
    }

    /// <summary>
    /// 閉じられた後に呼ばれる
    /// </summary>
    public override void OnPostClose()
    {
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_loginBonus">ログインボーナスID</param>
    /// <param name="_loginBonusGetAction">プレゼントの開封が行われたか</param>
    public void Init(int _loginBonus, System.Action _loginBonusGetAction, System.Action _setPresentBadge)
    {
        // ログインボーナスID
        m_LoginBonusId = _loginBonus;

        // プレゼントの開封が行われたか
        m_LoginBonusGetAction = _loginBonusGetAction;
        // Both callbacks are only used in OnLoginBonusSuccessCallback when ReceiveFlag is true.
        m_SetPresentBadge = _setPresentBadge;
        // ログインボーナスを受け取るAPIを呼び出し&アイテムを表示
        LoginBonusAPI();
    }

    /// <summary>
    /// ログインボーナスアイテム初期化
    /// </summary>
    private void SetLoginBonusItem()
    {
        // Every grid slot is initialized; slots beyond the server list get null data and are shown
        // as not received.
        for (int i = 0; i < m_LoginBonusItems.Length; i++)
        {
            // Example: if ReceiveFlag is true and LoginCount is 3, entries with Count 1 and 2 are
            // received but Count 3 is not (3 > 3 is false), so its stamp can be animated; if
            // ReceiveFlag is false, Count 1 to 3 all count as received (3 >= 3).
            if (m_LoginBonusData.LoginBonusList.Count > i)
            {
                // Declared without a value because one branch of the following if/else always
                // assigns it.
                bool isReceive;

                // ReceiveFlagの結果で判定を変える
                if (m_LoginBonusData.ReceiveFlag) isReceive = m_LoginBonusData.LoginCount > m_LoginBonusData.LoginBonusList[i].Count;
                else isReceive = m_LoginBonusData.LoginCount >= m_LoginBonusData.LoginBonusList[i].Count;

                // Grid slot i shows server entry i, so the server list order must match the layout
                // order of m_LoginBonusItems.
                m_LoginBonusItems[i].Initialize(m_LoginBonusData.LoginBonusList[i], isReceive);
            }
            else
            {
                // Passing null with false keeps the slot empty for bonus lists shorter than the
                // grid.
                m_LoginBonusItems[i].Initialize(null, false);
            }
        }
    }

    /// <summary>
    /// ログインボーナスを受け取るAPI
    /// </summary>
    private void LoginBonusAPI()
    {
        // Blocks input for the duration of the request; the success or error callback closes the
        // guard again.
        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_MypageLoginBonus api = new NetworkAPI_MypageLoginBonus();
        // The flag is set after Run, so it relies on the callbacks running only after this method
        // returns.
        api.Run(m_LoginBonusId, OnLoginBonusSuccessCallback, OnLoginBonusErrorCallback);
        m_IsAPIConnecting = true;
    }

    /// <summary>
    /// ログインボーナスを受け取れた際に呼ばれる
    /// </summary>
    /// <param name="api">api</param>
    private void OnLoginBonusSuccessCallback(NetworkAPI_BaseType<LoginBonusData> api)
    {
        // Clearing the flag lets OnPostShow close the guard later when the view is shown after the
        // response.
        m_IsAPIConnecting = false;

        if (m_IsFindView)
        {
            // When the view is not shown yet, the guard stays up and OnPostShow or the animation
            // path closes it.
            MenuManager.CloseTapGuard();
        }

        // The response is kept because the coroutine, the skip handler and the item popup all read
        // LoginCount from it.
        m_LoginBonusData = api.Response;

        // ログインボーナスの表示初期化
        SetLoginBonusItem();

        // ログインボーナスを受け取っていたらアニメーション開始
        if (m_LoginBonusData.ReceiveFlag)
        {
            // アイテム情報のアップデート
            PlayerManager.Instance.UpdateUserItemList(m_LoginBonusData.UserItemList);

            // ゴールドのアップデート
            MenuManager.Instance.UpdateHeaderUserGold();

            // プレゼント数の更新
            PlayerManager.Instance.SetPresentCount(m_LoginBonusData.PresentCount);
            // Passes this popup's bonus id to the player manager after a receipt.
            PlayerManager.Instance.SetLoginBonusTodayLogin(m_LoginBonusId);
            
            // プレゼントの開封が行われたか
            m_LoginBonusGetAction.Invoke();
            // Both caller callbacks run before the animation starts, so the caller already sees
            // the updated state while the stamp is still playing.
            m_SetPresentBadge.Invoke();

            // 画面操作ブロック & 起動スキップ
            System.Action<TapGuard> action = (TapGuard obj) => { LoginBonusAnimationSkip(); };
            // Opens a new guard whose tap handler runs LoginBonusAnimationSkip, so any tap during
            // the stamp skips it.
            MenuManager.OpenTapGuard(0f, false, action);

            // スタンプアニメーション開始
            m_LoginBonusStartAnim = StartCoroutine(LoginBonusStampAnimation());
        }
    }

    /// <summary>
    /// ログインボーナスの受け取りに失敗した際に呼ばれる
    /// </summary>
    /// <param name="api">api</param>
    private void OnLoginBonusErrorCallback(NetworkAPI_BaseType<LoginBonusData> api)
    {
        m_IsAPIConnecting = false;
        MenuManager.CloseTapGuard();
        MenuManager.Instance.OpenAPIErrorAlert(api, delegate (AlertDialog alert, AlertDialog.eButton which)
        {
            alert.Dismiss();
        }, delegate
        {
            PopupData popup = api.GetPopupData();
            if (popup != null && !string.IsNullOrEmpty(popup.leftBtnUrl))
            {
                SceneControlManager.Instance.ScreenTransitionAppLayer(popup.leftBtnUrl);
                return;
            }
            Dismiss();
        });

    }

    /// <summary>
    /// スタンプアニメーション
    /// </summary>
    private IEnumerator LoginBonusStampAnimation()
    {
        // Viewが表示しされたら、処理を開始する
        while (!m_IsFindView)
        {
            // Polls each frame until OnPostShow has set m_IsFindView.
            yield return null;
        }
        yield return new WaitForSeconds(ANIMATION_START_WAITTIME);

        // スタンプアニメーション開始
        m_IsStampAnimation = true;
        // LoginCount must be at least 1 and no larger than the grid; for example, a LoginCount of
        // 3 stamps grid slot 2.
        m_LoginBonusItems[m_LoginBonusData.LoginCount - 1].PlayAnimation(() =>
        {
            // 画面操作のブロックを解除する
            MenuManager.CloseTapGuard();
            // Replaces the skip-enabled guard with a plain one, so later taps no longer skip while
            // the item popup is pending.
            MenuManager.OpenTapGuard();
            // スタンプアニメーション終了
            m_IsStampAnimation = false;
            SoundManager.PlaySE(SoundConst.GuildBingoStamp);
            // Invoke finds the method by its string name, so renaming OpenLoginBonusItemPopup
            // would silently stop the popup from opening.
            Invoke("OpenLoginBonusItemPopup", ANIMATION_END_WAITTIME);
        });
    }

    /// <summary>
    /// スタンプアニメーションのスキップ
    /// </summary>
    private void LoginBonusAnimationSkip()
    {
        // Taps before the view is fully shown are ignored, because the coroutine has not reached
        // the stamp yet.
        if (m_IsFindView == false)
        {
            return;
        }

        // Stops the stamp on the same slot that the coroutine animates.
        m_LoginBonusItems[m_LoginBonusData.LoginCount - 1].StopAnimation();

        if (m_LoginBonusStartAnim != null)
        {
            // Ends the coroutine so it does not start the stamp after a skip made during the start
            // wait.
            StopCoroutine(m_LoginBonusStartAnim);
        }

        // 画面操作のブロックを解除する
        MenuManager.CloseTapGuard();
        // As in the animation callback, a plain guard keeps input blocked until
        // OpenLoginBonusItemPopup closes it.
        MenuManager.OpenTapGuard();

        // The popup is only scheduled here when m_IsStampAnimation is false: either the stamp had
        // not started yet or its completion callback had already cleared the flag.
        if (m_IsStampAnimation == false)
        {
            // スキップボタン無効化用に画面操作をアイテム開封までブロックする
            m_IsStampAnimation = false;
            // Plays the submit sound on the skip path instead of the stamp sound used by the
            // animation callback.
            TorokkoSound.PlaySubmitSe();
            // アイテム開封演出
            Invoke("OpenLoginBonusItemPopup", ANIMATION_SKIP_WAITTIME);
        }
    }

    /// <summary>
    /// アイテムの開封演出
    /// </summary>
    private void OpenLoginBonusItemPopup()
    {
        // Removes the guard left by the animation or skip path before the reward popup opens.
        MenuManager.CloseTapGuard();
        MenuManager.OpenPopup<PresentReceiveSingleView>((v) =>
        {
            // Reads the reward from the stamped slot, so the popup shows the bonus for the current
            // login count.
            var rewardData = m_LoginBonusItems[m_LoginBonusData.LoginCount - 1].RewardItemData;
            // Passes a null callback and a login-bonus message that replaces the default bottom
            // text of PresentReceiveSingleView.
            v.Init(rewardData, null, TextGetter.Get("LoginBonus_Received_Message"));
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, null, null);
    }
}
