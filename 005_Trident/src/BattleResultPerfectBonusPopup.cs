/*
 * Shows the perfect-bonus reward popup after a battle. Init stores the reward, lowers the BGM,
 * plays the jingle, sets the operator's comment and starts PlayRewardAnimation. After 0.8 s that
 * coroutine shows the reward item with a glitter copy moved to the "Popup" sorting layer and sets
 * m_IsFlash. From then on Update fades in and spins the flash image every frame. After a further
 * 7.5 s the BGM is restored and the tap prompt appears, and OnTapScreen dismisses the popup only
 * from that point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// パーフェクトボーナスリザルト報酬ポップアップ.
/// </summary>
public class BattleResultPerfectBonusPopup : BasePopupView
{
    #region メンバー変数

    /// <summary>コンスト：アイテムのサイズ</summary>
    private const float CONST_EFFECT_SIZE_REWARD = 90f;
    /// <summary>コンスト：ポップアップレイヤー名</summary>
    private const string CONST_POPUP_LAYER_NAME = "Popup";

    [SerializeField]
    /// <summary>オペレーター</summary>
    private NpcGirlOperator m_Operator;
    [SerializeField]
    /// <summary>タップするまで</summary>
    private GameObject m_TapScreenObj;

    /// <summary>トレジャーのグリッター</summary>
    [SerializeField]
    private Animator m_TreasureRewardGlitter;

    /// <summary>ポップアイテム表示</summary>
    [SerializeField]
    private ResultRewardItem m_RewardItem;

    /// <summary>フラッシュ</summary>
    [SerializeField]
    private GameObject m_Flash;

    /// <summary>回転軸</summary>
    private float FlashRotationZ = 0f;

    /// <summary>報酬データ</summary>
    private RewardData m_RewardData;

    /// <summary>演出再生中?</summary>
    private bool m_IsFlash = false;

    /// <summary>
    /// Alpha of the flash image; Update raises it from 0 and it stays at 1 once reached.
    /// </summary>
    private float m_FlashAlpha = 0;

    /// <summary>タップできる?</summary>
    private bool m_IsTapScreen = false;

    #endregion

    #region 処理

    void Update()
    {
        // Update does nothing until PlayRewardAnimation sets m_IsFlash, and nothing here clears it
        // again, so the flash keeps turning until the popup is gone.
        if (!m_IsFlash)
        {
            return;
        }

        // ハーフEaseでForSpeed処理させたかったのに数うまく算出できないので強引な計算式で.......
        m_FlashAlpha += 0.033333335f;
        // The step is fixed per frame, not scaled by time, so the fade takes 30 frames: 30 ×
        // 0.033333335 just passes 1 and is clamped to 1.
        if (m_FlashAlpha > 1f)
        {
            m_FlashAlpha = 1f;
        }
        m_Flash.GetComponent<Image>().SetAlpha(m_FlashAlpha);

        // The angle drops by 2 every frame, so the flash turns at a speed tied to the frame rate
        // (60 fps gives 120 per second).
        FlashRotationZ -= 2f;
        this.m_Flash.transform.SetRotZ(FlashRotationZ);
	}

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="_data">獲得報酬</param>
    public void Init(RewardData _data)
    {
        m_RewardData = _data;
        // Taps are ignored until DisplayTapScreen sets this flag at the end of
        // PlayRewardAnimation.
        m_IsTapScreen = false;

        m_TapScreenObj.SetActive(false);

        // The BGM is ducked while the jingle plays and is brought back to the master volume near
        // the end of PlayRewardAnimation.
        SoundManager.FadeBGMVolume(0.1f, TorokkoSound.GetBGMDownVolume(0.3f));
        // The callback passed here is empty, so the jingle ending has no effect on the popup.
        SoundManager.PlaySE(SoundConst.JinglePerfectBonus, 1f, this.stopJingleCallBack);

        m_Operator.SetOperatorComment(TextGetter.Get("Battle_Result_PerfectBonus_Comment"));
        this.StartCoroutine(this.PlayRewardAnimation());
    }

    /// <summary>
    /// 報酬の演出表示
    /// </summary>
    private IEnumerator PlayRewardAnimation()
    {
        yield return new WaitForSeconds(0.8f);

        // 報酬データセット
        this.m_RewardItem.gameObject.SetActive(true);
        m_RewardItem.Initialize(m_RewardData);
        // A new glitter copy is made on every call and handed to the reward item, sized with
        // CONST_EFFECT_SIZE_REWARD.
        m_RewardItem.SetGlitter(GetGlitterInstance(this.m_TreasureRewardGlitter,  CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
        m_RewardItem.PlayGetAnimation(null);
        // From this frame Update starts fading in and rotating the flash.
        this.m_IsFlash = true;

        //演出を大体待つ
        yield return new WaitForSeconds(7.5f);

        // The BGM is returned to the player's master volume, not to the level it had before Init.
        SoundManager.FadeBGMVolume(0.2f, PlayerManager.Instance.GetMasterVolumeBGM());

        // タップするまで
        this.DisplayTapScreen();
    }

    /// <summary>
    /// グリッターのインスタンスを取得し、レイヤーをセットする
    /// </summary>
    /// <returns>The glitter instance.</returns>
    /// <param name="prefab">Prefab.</param>
    /// <param name="layer">Layer Name</param>
    private Animator GetGlitterInstance(Animator prefab, string layer)
    {
        var glitter = Object.Instantiate(prefab);
        int id = SortingLayer.NameToID(layer);
        // The true argument also collects renderers on inactive children, so parts that are turned
        // on later still draw on the popup layer.
        var renderers = glitter.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < renderers.Length; i++)
        { // Rendererのレイヤーをかえてあげる
            // Each renderer gets the layer ID looked up once from the name, so the glitter draws
            // on the same sorting layer as the popup.
            renderers[i].sortingLayerID = id;
        }

        return glitter;
    }

    /// <summary>
    /// タップ画面表示
    /// </summary>
    private void DisplayTapScreen()
    {
        // Repeat calls change nothing once the prompt is shown.
        if (!m_IsTapScreen)
        {
            m_IsTapScreen = true;
            m_TapScreenObj.SetActive(true);
        }
    }

    /// <summary>
    /// スクリーンタップ
    /// </summary>
    public void OnTapScreen()
    {
        // Taps that come before the prompt appears are ignored.
        if (m_IsTapScreen)
        {
            Dismiss();
        }
    }

    /// <summary>Call when this popup get pre.Show()</summary>
    public override void OnPreShow()
    {
        // The operator is set up with null and put in its talking pose before the popup is shown,
        // so it is ready when Init sets its comment.
        m_Operator.Initialize(null);
        m_Operator.SetOperatorTalkPose();
    }

    /// <summary>Call when this popup get post.Show()</summary>
    public override void OnPostShow()
    {
    }

    /// <summary>Call when this popup get pre.Close()</summary>
    public override void OnPreClose()
    {
    }

    /// <summary>Call when this popup get post.Close()</summary>
    public override void OnPostClose()
    {
    }

    /// <summary>
    /// ジングルストップ後やること
    /// </summary>
    private void stopJingleCallBack()
    {
    }
        #endregion
}
