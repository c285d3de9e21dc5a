/*
 * Runs the tutorial version of the battle result screen. Initialize parses the result, may move
 * the tutorial to another step, updates player data and builds friend, unit and reward views. It
 * then queues steps that the base class runs in order, each step calling StepNext to move on. The
 * steps are treasure, jingle with unit animation, a wait for a tap, stopping sound effects, the
 * total reward, an optional experience gauge and finally StepTutorial, which fades to the battle
 * mode select menu. Skip does nothing, and after the first tap every further tap goes straight to
 * StepTutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBattleResult : BattleResultBase
{
	private const float CHARA_ANIM_DELAY = 0.3f;

	private BattleResultMenu m_Menu;
	private List<AppealUnit> m_InitializedUnitList = new List<AppealUnit>();
	private ResultFriendData m_FriendData = null;
	private eTutorialState m_PreTutorialState;
	private uint m_SoundID;
	private bool m_IsInitTap = true;

	private void Start()
	{
		// Both buttons start hidden; the tap button is shown later by its queued step.
		SetSkipButtonActive(false);
		SetTapScreenButton(false);
	}

	public override void Initialize(BattleResultMenu menu, Dictionary<string, object> resultData)
	{
		SoundManager.FadeBGMVolume(START_DELAY, TorokkoSound.GetBGMDownVolume(CHARA_ANIM_DELAY));

		this.m_Menu = menu;
		this.m_ResultData = new BattleResultData(resultData);
		// The tutorial state is captured before UpdateMyData so StepTutorial can tell whether this
		// result advanced it.
		this.m_PreTutorialState = SingletonMonoBehaviour<PlayerManager>.Instance.myData.tutorialState;

		var tutorialController = TutorialController.Instance;
		if (tutorialController.IsTutorial)
		{
			var step = tutorialController.GetCurrentStep();
			if (step == eTutorialMenuStep.FreePlay_1_5 && this.m_ResultData.mapId == TorokkoConst.TUTORIAL_5_MAP_ID)
			{
				tutorialController.StepTo(
					eTutorialMenuStep.FreePlay_2
				);
			}
		}

		this.UpdateMyData(resultData);

		// Reads the step again after the possible change above and after UpdateMyData.
		if (tutorialController.IsTutorial)
		{
			var step = tutorialController.GetCurrentStep();
			if (step == eTutorialMenuStep.DungeonListEnd)
			{
				TuneManager.PostTuneGame1();
			}
		}

		// Any failure while reading "memberData" leaves m_FriendData null instead of aborting the
		// result.
		try
		{
			var friendMemberData = DataGetter.GetDictData<Dictionary<string, object>>(resultData, "memberData", false);
			this.m_FriendData = new ResultFriendData(friendMemberData);
		}
		catch (Exception )
		{
			this.m_FriendData = null;
		}

		this.InitializeCommon(this.m_ResultData);

		this.InitializeUnit(this.m_ResultData.memberUnitList);
		this.InitReward(this.m_ResultData.rewardList);

		// 結果表示に必要な関数の登録
		this.AddResultStep(this.ShowResultTreasure);

		AppealUnit.eAnimation anim;
		string playSeKey;
		if (this.m_ResultData.resultKind == BattleResultData.eResultKind.Get)
		{
			anim = AppealUnit.eAnimation.Win;
			playSeKey = SoundConst.ResultWin;
		}
		else
		{
			anim = AppealUnit.eAnimation.Lose;
			playSeKey = SoundConst.ResultLose;
		}

		this.AddResultStep(() =>
		{
			this.PlayJingle(playSeKey, CHARA_ANIM_DELAY);
			// The empty callback and the immediate StepNext mean the queue does not wait for the
			// unit animations to finish.
			this.PlayUnitAnimation(anim, CHARA_ANIM_DELAY, _ =>
			{
			});
			this.StepNext();
		});
		// This step does not call StepNext; the queue waits here until OnTapScreen advances it.
		this.AddResultStep(() => //タップ可能
		{
			this.SetTapScreenButton(true);
		});
		this.AddResultStep(() =>
		{
			UnityEngine.Debug.Log("SetTapScreenButton の次");
			this.StopAllSE();
			this.StepNext();
		});
		this.AddResultStep(() =>
		{
			this.m_Mask.gameObject.SetActive(true);
			this.ShowTotalReward(this.m_ResultData, m_FriendData, () =>
			{
				this.StepNext();
			});
		});
		// ランクアップ演出
		if (this.m_ResultData.levelData != null && this.m_ResultData.levelData.IsExpChanged)
		{
			this.AddResultStep(() => ShowExperienceGauge(StepNext)); // 経験値ゲージ演出
		}
		this.AddResultStep(this.StepTutorial);

		this.StartStepping(START_DELAY);
		MenuManager.CloseTips();
	}

	/// <summary>
	/// キャラのアニメーションを再生する
	/// </summary>
	/// <param name="delay"></param>
	private void PlayUnitAnimation(AppealUnit.eAnimation anim, float delay, Action<AppealUnit> onFinished)
	{
		for (var i = 0; i < this.m_InitializedUnitList.Count; i++)
		{
			var unit = this.m_InitializedUnitList[i];
			unit.PlayAnimation(anim, delay, () =>
			{
				if (onFinished != null) onFinished(unit);
			});
		}
	}

	private void InitializeUnit(List<MemberUnitData> unitList)
	{
		this.InitChara(unitList, unit => this.m_InitializedUnitList.Add(unit));
	}

	public override void OnTapScreen()
	{
		// Only the first tap advances the queue; the flag is then cleared, so every later tap
		// calls StepTutorial directly and skips the queued steps still pending.
		if (this.m_IsInitTap)
		{
			this.m_Mask.gameObject.SetActive(true);
			this.m_IsInitTap = false;
			this.StepNext();
		}
		else
		{
			StepTutorial();
		}
	}

	public override void OnClickSkip()
	{
	}

	/// <summary>
	/// TutorialControllerの処理。
	/// </summary>
	private void StepTutorial()
	{
		var tutorialController = TutorialController.Instance;

		var currentState = SingletonMonoBehaviour<PlayerManager>.Instance.myData.tutorialState;
		// True when the tutorial state rose during this result, compared against the value saved
		// in Initialize.
		var isCheckState = this.m_PreTutorialState < currentState;
		var step = tutorialController.GetCurrentStep();
		if (step == eTutorialMenuStep.FreePlay_2)
		{
			if (currentState == eTutorialState.Tutorial5)
			{
				tutorialController.StepTo(
					eTutorialMenuStep.DungeonListEnd
				);
			}
			else if (this.m_ResultData.mapId == TorokkoConst.TUTORIAL_5_MAP_ID && isCheckState == false)
			{
				// Advances only for the tutorial-5 map, and only when this result did not already
				// raise the tutorial state.
				tutorialController.StepNext(false);
			}
		}

		// After a 0.5 s fade, the screen moves to the battle mode select menu and passes the
		// dungeon kind on under the world-map key.
		MenuManager.OpenFadeView(() =>
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.BattleModeSelectMenu, true, false);
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND", this.m_ResultData.dungeonKind);
			this.m_Menu.ScreenTransitions(eScreenId.BattleModeSelectMenu, true, false);
		}, 0.5f, true);
	}

	private void PlayJingle(string name, float delay)
	{
		SoundManager.FadeBGMVolume(0.0f, TorokkoSound.GetBGMDownVolume(CHARA_ANIM_DELAY));
		// The returned id is kept so StopAllSE can stop this jingle; stopJingleCallBack restores
		// the BGM when it ends.
		this.m_SoundID = SoundManager.PlaySE(name, 1.0f, stopJingleCallBack, false, delay);
	}

	/// <summary>
	/// ジングル再生が終了した際に呼ばれるコールバック
	/// </summary>
	private void stopJingleCallBack()
	{
		Debug.Log("called stopJingleCallBack");
		// BGMのベース音量に復帰
		SoundManager.FadeBGMVolume(START_DELAY, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
		// Zero marks that no jingle is playing, so StopAllSE skips the direct stop.
		this.m_SoundID = 0;
	}

	public override void StopAllSE()
	{
		base.StopAllSE();

		// 勝敗SEを止める
		if (this.m_SoundID != 0)
		{
			Debug.Log("m_SoundID : " + this.m_SoundID);
			SoundManager.StopSEDirect(this.m_SoundID);
			this.m_SoundID = 0;
		}
	}
}
