/*
 * Runs the guild competition battle result screen as a queue of steps. Initialize registers the
 * steps with AddResultStep and starts them with StartStepping, and each step advances with
 * StepNext directly, from a popup's close callback, or from a tap. The order is: a lose or normal
 * jingle, the treasure, MVP and first-point reveals, a win jingle, tap enabling, stopping sound
 * effects, an optional perfect bonus, the total reward, optional experience, optional missions,
 * and finally the guild point popup. Update shows each point image once its reward animation
 * finishes. m_SoundID tracks the current jingle so a tap can cut it. OnFinishedResult then leaves
 * for the grouping menu or the battle front top menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 集計演出.
/// </summary>
public class GuildCompetitionResult : BattleResultBase {
	// 展開後のウェイト
	private const float LOSE_START_DELAY = 0f;
	/// <summary>
	/// Passed to OpenFadeView when leaving through the grouping menu.
	/// </summary>
	private const float ANIMATION_START_TIME = 0.5f;
	// 各結果画面の演出結果表示用時間　＝　CommonResultに設定されている時間の　このウェイト倍数を採用となる。　＝　各オブジェクトの獲得のウェイト 
	private const float ANIMATION_UNIT_DELAY = 0.3f;
	/// <summary>
	/// 0.3 × 6 = 1.8 s.
	/// </summary>
	private const float TREASURE_POINT_ANIMATION_DELAY = ANIMATION_UNIT_DELAY * 6;
	private const float MVP_POINT_ANIMATION_DELAY1 = 1f;
	private const float MVP_POINT_ANIMATION_DELAY2 = 0.5f;
	private const float FIRST_POINT_ANIMATION_DELAY1 = 0.7f;
	private const float FIRST_POINT_ANIMATION_DELAY2 = 0.5f;
	private const float UNIT_ANIMATION_DELAY = 0.7f;

	[Header("----- GuildCompetitionResult -----------------")]
	[SerializeField]
	private GameObject MvpPtImage;
	[SerializeField]
	private GameObject TreasurePtImage;
	[SerializeField]
	private GameObject FirstPtImage;

	/** mvpポイント獲得点. */
	[SerializeField]
	private Text MvpPtText;
	/** 宝箱達成点. */
	[SerializeField]
	private Text TreasurePtText;
	/** 仕掛けた点. */
	[SerializeField]
	private Text FirstPtText;

	/// <summary>
	/// Stored by Initialize and used for every screen transition in OnFinishedResult.
	/// </summary>
	private BattleResultMenu m_Menu;
    /// <summary>
    /// Null when member data is missing or fails to parse; it is passed to ShowTotalReward as is.
    /// </summary>
    private ResultFriendData m_FriendData;

    /** ポイントボーナス成功有無表示フラグ. */
    [SerializeField] private UnityUI.AlphaSplitImage[] PTBonusImg;

    /// <summary>
    /// 0 means no jingle is tracked. The value is cleared by the jingle's end callback or by
    /// StopAllSE.
    /// </summary>
    private uint m_SoundID;    // 現在再生中のSoundID
    #region 自動演出

    /// <summary>
    /// 更新処理.
    /// </summary>
    private void Update()
	{
		// Does nothing until result data exists.
		if (m_ResultData == null)
		{
			return;
		}

		// Each point image appears once its reward item's animation finishes. The activeSelf check
		// stops SetActive from repeating every frame.
		if ((m_TreasureExpReward != null) && m_TreasureExpReward.IsAnimationFinished && !TreasurePtImage.activeSelf)
		{
			TreasurePtImage.SetActive(true);
		}

		if ((m_MVPRewardItem != null) && m_MVPRewardItem.IsAnimationFinished && !MvpPtImage.activeSelf)
		{
			MvpPtImage.SetActive(true);
		}

		if ((m_FirstRewardItem != null) && m_FirstRewardItem.IsAnimationFinished && !FirstPtImage.activeSelf)
		{
			FirstPtImage.SetActive(true);
		}
	}

	#endregion 自動演出

	#region ボタン投げ

	/// <summary>
	/// 終了時の処理.
	/// </summary>
	/// <param name="sendGroupingFlg">Grouping後にする画面遷移先.</param>
	protected override void OnFinishedResult(bool sendGroupingFlg)
	{
		// 共通の終了時の処理を実行
		base.OnFinishedResult(sendGroupingFlg);

		// Groupingを挟む場合はGroupingの処理を行うのみ(処理が長くなるため分離)
		if (sendGroupingFlg == true)
		{
			// Behind a fade, the transfer data tells the grouping menu to return to
			// BattleFrontTopMenu on the guild competition tab, and then the grouping menu opens.
			MenuManager.OpenFadeView(
			() => {
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu);
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.GuildCompetition, null));
                m_Menu.ScreenTransitions(eScreenId.GroupingMenu, true, false);
			},
			ANIMATION_START_TIME,
			true
			);
		}
		else
		{
			// ギルド対抗戦画面に遷移
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.GuildCompetition, null));
            // Without grouping, the screen goes straight to the battle front on the guild
            // competition tab.
            m_Menu.ScreenTransitions(eScreenId.BattleFrontTopMenu, true, false);
		}
	}
	#endregion ボタン投げ

	#region 実行処理

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="menu">親メニュー.</param>
	/// <param name="resultData">集計演出情報.</param>
	public override void Initialize(BattleResultMenu menu, Dictionary<string, object> resultData) {
		// Lowers the BGM while the result plays; the jingle end callback restores it.
		SoundManager.FadeBGMVolume(START_DELAY, TorokkoSound.GetBGMDownVolume(ANIMATION_UNIT_DELAY));
		m_Menu = menu;
		try
		{
			// Any exception while reading or building member data leaves m_FriendData null instead
			// of failing initialization.
			m_FriendData = new ResultFriendData(DataGetter.GetDictData<Dictionary<string, object>>(resultData, "memberData", false));
		}
		catch (Exception)
		{
			m_FriendData = null;
		}
		UpdateMyData(resultData);
		InitializeCommon(new BattleResultData(resultData));

		// 味方キャラを初期登録しておく
		InitChara((m_ResultData.memberUnitList) , chara => { chara.PlayAnimation(AppealUnit.eAnimation.None); } );

		// 獲得報酬の初期化
		InitReward(m_ResultData.rewardList);


		// ここで改めてウェイトをしてあげます（共通の処理に入ってまだ）
		float waitSec = START_DELAY;

		// 負けたキャラを配置する指令
		if (m_ResultData.resultKind != BattleResultData.eResultKind.Get
			&& m_ResultData.ranking != 1
			&& !m_ResultData.mvpFlag
			&& !m_ResultData.mdFlag
			&& !m_ResultData.lsFlag
			)
		{
			// This loss step runs only when nothing succeeded. The loss step and the normal step
			// below are mutually exclusive, and both clear waitSec so stepping starts at once.
			// When resultKind is Get, neither runs, and the first step waits START_DELAY.
			AddResultStep(()=>
			{
				PlayJingle(SoundConst.ResultLose);
				PlayCharaAnimation(AppealUnit.eAnimation.Lose, LOSE_START_DELAY); //LOSEにしたり少し遅らせたり
				StepNext();
			});
			waitSec = 0f;

		}
		// 成功しているものがあれば、Normal版
		if (m_ResultData.resultKind != BattleResultData.eResultKind.Get )
		{
			// A result that is not Get but has rank 1 or any MVP, md or ls flag plays the normal
			// jingle instead of the loss one.
			if( m_ResultData.ranking == 1
				|| m_ResultData.mvpFlag
				|| m_ResultData.mdFlag
				|| m_ResultData.lsFlag)
			{
				AddResultStep(() =>
				{
					PlayJingle( SoundConst.ResultNormal ); // 成功時はNormal
					StepNext();
				});
				waitSec = 0f;
			}
		}

		//BPボーナス判定
		bool _isBpBonus = m_ResultData.guildCompetitionPointData.gpBonusFlag;
		// 宝箱ポイント 文言設定
		TreasurePtText.text = string.Format("{0}",  m_ResultData.guildCompetitionPointData.treasurePoint);

		// mvpポイント 文言設定
		MvpPtText.text = string.Format("{0}", m_ResultData.guildCompetitionPointData.mvpPoint);

		// 仕掛けたポイント 文言設定
		FirstPtText.text = string.Format("{0}",  m_ResultData.guildCompetitionPointData.firstPoint);

		//BPボーナス適用有無表示
		if (_isBpBonus)
		{
			// All bonus markers are shown or hidden together according to gpBonusFlag.
			for (int i = 0; i < PTBonusImg.Length; i++)
			{
				PTBonusImg[i].gameObject.SetActive(true);
			}
		}
		else
		{
			for (int i = 0; i < PTBonusImg.Length; i++)
			{
				PTBonusImg[i].gameObject.SetActive(false);
			}
		}

		// 獲得ポイント非表示
		MvpPtImage.SetActive(false);
		// The point images stay hidden here until Update reveals each one after its reward
		// animation.
		TreasurePtImage.SetActive(false);
		FirstPtImage.SetActive(false);

        // 宝箱ポイント獲得
        AddResultStep(() =>
        {
            // The treasure, MVP and first-point reveals run as three steps in this order.
            ShowResultTreasure();
        });

		// mvpポイント獲得
		AddResultStep(() =>
		{
			ShowResultMVP();
		});

		// 仕掛けたポイント獲得
		AddResultStep(() =>
		{
			ShowResultFirst();
		});

		// 成功演出
		if (m_ResultData.resultKind == BattleResultData.eResultKind.Get)
		{
			AddResultStep(() =>
			{
				// The win jingle and win animation play only when resultKind is Get, after the
				// point reveals.
				PlayJingle( SoundConst.ResultWin );
				PlayCharaAnimation(AppealUnit.eAnimation.Win, 0f); 
				StepNext();
			});
		}
        // タップを可能にする
		AddResultStep(()=> SetTapScreenButton(true));

		// タップされた＆味方演出全終了後
		AddResultStep(() =>
		{
			// Masterから再生されるSEに関してはタップ時に止める
			Debug.Log("SetTapScreenButton の次");
			// This step is reached only when a tap calls StepNext past the tap-enabling step,
			// which does not advance by itself. It stops every sound effect, including a jingle
			// still playing.
			StopAllSE();
			StepNext();
		});
        #region パーフェクトボーナス演出
        // The perfect bonus popup is added only when a reward exists; closing it advances the
        // queue.
        if(m_ResultData.perfectBonusReward != null)
        {
            AddResultStep(OpenPerFectBonesPopup);
        }
        #endregion

        // 持ち帰りリソース表示
        AddResultStep(() =>
		{
			// Shows the mask before the total reward view, which advances through its callback.
			m_Mask.gameObject.SetActive(true);
			ShowTotalReward(m_ResultData, m_FriendData, ()=> StepNext());
		});

		// オペレーターのレベル
		if (m_ResultData.levelData != null && m_ResultData.levelData.IsExpChanged)
		{
			// The experience step is added only when level data exists and the experience actually
			// changed.
			AddResultStep(() => { ShowExperienceGauge(() => StepNext()); });
		}

		// ミッション
		if (m_ResultData.missionData.Find(m => m.clearKind == ResultMissionData.eClearKind.Clear) != null)
		{
			// Find returns null when no mission has the Clear kind, so the mission popup is
			// skipped.
			AddResultStep(ShowMissionResult);
		}

		// ギルド対抗戦ポイント
		AddResultStep(StepGuildPointPopup);
		// 何も持って帰れない時のウェイト
		StartStepping(waitSec);

		// Closes any tips once the queue has started.
		MenuManager.CloseTips();
	}

    /// <summary>
    /// ミッション結果表示.
    /// </summary>
    private void ShowMissionResult()
    {
        // Closing the mission popup advances to the next step.
        MenuManager.OpenPopup<BattleResultMissionView>(
            (view) =>
            {
                view.Initialize(m_ResultData.missionData);
            },
            0.0f,
            ( dialog ) =>
            {
                StepNext();
            });
    }
    /// <summary>
    /// ギルド対抗戦ポイント表示ステップ.
    /// </summary>
    private void StepGuildPointPopup()
    {
        // ギルド対抗戦ポイントポップアップを開く

        MenuManager.OpenPopup<GCPointResultPopup>(
            (view) =>
            {
                // Shows the before and after guild points. The popup cannot be cancelled, and
                // closing it runs StepNext.
                view.Init(m_ResultData.guildCompetitionPointData.beforePoint, m_ResultData.guildCompetitionPointData.afterPoint);
            },
            (dialog) => {
                StepNext();
            }).SetCancelable(false);
    }

    /// <summary>
    /// JINGLEの再生.
    /// </summary>
    /// <param name="name">Se name.</param>
    private void PlayJingle( string name )
	{
		// Drops the BGM immediately and keeps the jingle's ID so StopAllSE can cut it on tap.
		SoundManager.FadeBGMVolume(0f, TorokkoSound.GetBGMDownVolume(ANIMATION_UNIT_DELAY));
		m_SoundID = SoundManager.PlaySE(name, 1.0f, stopJingleCallBack);
	}

	/// <summary>
	/// ジングルエンド
	/// </summary>
	private void stopJingleCallBack()
	{
		Debug.Log("called stopJingleCallBack");
		// When the jingle ends, the BGM fades back to the master volume and the ID is cleared, so
		// StopAllSE will not stop a sound that has already finished.
		SoundManager.FadeBGMVolume(START_DELAY, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
		m_SoundID = 0;
	}
	/// <summary>
	/// サウンドを止める
	/// </summary>
	public override void StopAllSE()
	{
		base.StopAllSE();
		// Only a jingle that is still tracked is stopped, and the ID is reset so it is not stopped
		// twice.
		if (m_SoundID != 0)
		{
			Debug.Log("m_SoundID : " + m_SoundID);
			SoundManager.StopSEDirect(m_SoundID);
			m_SoundID = 0;
		}
	}


	/// <summary>
	/// 画面タップハンドルします.
	/// </summary>
	public override void OnTapScreen()
	{
		// Each tap advances the queue by one step after the base handling.
		base.OnTapScreen();
		StepNext();
	}

    /// <summary>
    /// ポイントボーナス成功時の演出.
    /// </summary>
    private void OpenPerFectBonesPopup()
    {
        // Closing the perfect bonus popup advances the queue.
        MenuManager.OpenPopup<BattleResultPerfectBonusPopup>((view) =>
        {
            view.Init(m_ResultData.perfectBonusReward);
        },
        (dialog) =>
        {
            StepNext();
        }
        );
    }
    #endregion 実行処理


}
