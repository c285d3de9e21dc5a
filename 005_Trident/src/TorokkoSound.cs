/*
 * Builds sound cue names from fixed strings, IDs and options, and hands them to SoundManager,
 * passing back the uint that SoundManager.PlaySE returns. Battle sounds tied to a position are
 * scaled by GetDopplerRate, which fades volume in a straight line with distance from the main
 * camera. BGM always goes through PlayCrossBGM with a list of zero or one track. The class holds
 * no state of its own, only constants.
 */
using System.Collections.Generic;
using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// ゲーム内で鳴らすサウンドの呼び出し口
/// SEのキュー名はここで組み立て、再生はSoundManagerに任せる
/// </summary>
public static class TorokkoSound
{
	/// <summary>
	/// BGMを下げる時の既定の割合
	/// </summary>
	private const float BGM_DOWN_RATE = 0.3f;

	/// <summary>
	/// この距離(カメラから)でバトルSEの音量が0になる
	/// </summary>
	private const float DOPPLER_DISTANCE = 300.0f;

	// システムSE ////////////////////////////////////////

	public static uint PlaySubmitSe()
	{
		// System sounds pass no volume, unlike the positioned battle sounds further down.
		return SoundManager.PlaySE("sysSubmit");
	}

	public static uint PlaySelectSe()
	{
		return SoundManager.PlaySE("sysSelect");
	}

	public static uint PlayCancelSe()
	{
		return SoundManager.PlaySE("sysCancel");
	}

	public static uint PlaySwipeSe()
	{
		return SoundManager.PlaySE("sysSwipe");
	}

	public static uint PlayPopSe()
	{
		return SoundManager.PlaySE("sysPop");
	}

	// BGM ////////////////////////////////////////

	/// <summary>
	/// 種類ごとのBGMをクロスフェードで再生
	/// </summary>
	public static void PlayBgm(eBgmType type)
	{
		string bgmName;
		switch (type)
		{
			case eBgmType.None:
				bgmName = null;
				break;
			case eBgmType.Town:
				bgmName = SoundConst.BgmMain;
				break;
			case eBgmType.Grouping:
				bgmName = SoundConst.BgmGrouping;
				break;
			case eBgmType.WorldMap:
				bgmName = SoundConst.BgmWorldMap;
				break;
			default:
				// Types without a case fall back to "bgm" plus the enum member name, so a member
				// named X plays cue "bgmX".
				bgmName = "bgm" + type.ToString();
				break;
		}

		// None stops the current BGM with an empty list.
		List<MusicData> bgmList = new List<MusicData>();
		if (bgmName != null)
		{
			bgmList.Add(new MusicData(bgmName));
		}
		SoundManager.PlayCrossBGM(bgmList);
	}

	/// <summary>
	/// 演出中に下げたBGMの音量(マスター音量にrateを掛けた値)
	/// </summary>
	public static float GetBGMDownVolume(float rate = BGM_DOWN_RATE)
	{
		// With a master BGM volume of 0.8 and the default rate 0.3, this returns 0.24. The result
		// is not clamped, so a rate above 1 gives more than the master volume.
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM() * rate;
	}

	/// <summary>
	/// バトルBGMの最大音量の割合. 鳴らせない曲は-1
	/// </summary>
	public static float GetMaxBgmVolumeRate(string bgmName)
	{
		if (SoundManager.GetBattleBGM(bgmName) == null)
		{
			// A negative result marks a track that GetBattleBGM does not know. Any known track
			// gets the same fixed battle rate, whatever its name.
			return -1.0f;
		}
		return SoundConst.BGM_BATTLE_RATE;
	}

	/// <summary>
	/// ダンジョン開始時の飾りSE
	/// </summary>
	public static uint PlayDocorateBgmSe(string prefix)
	{
		// A prefix of "X" gives cue "bgmXDecorate". No distance scaling is applied.
		return SoundManager.PlaySE(string.Format("bgm{0}Decorate", prefix));
	}

	// バトルSE ////////////////////////////////////////

	/// <summary>
	/// カメラからの距離に応じた音量の割合(近いほど1)
	/// </summary>
	public static float GetDopplerRate(Vector3 position)
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			// With no main camera there is no listener position, so full volume is used instead of
			// failing.
			return 1.0f;
		}
		float distance = Vector3.Distance(camera.transform.position, position);
		// Linear falloff: distance 0 gives 1, 150 gives 0.5, and 300 or more is held at 0 by
		// Clamp01.
		return Mathf.Clamp01(1.0f - distance / DOPPLER_DISTANCE);
	}

	public static uint PlayCommandActivateSe(CommandID commandId, Vector3 position)
	{
		return PlayCommandSe(commandId, "Activate", position);
	}

	public static uint PlayCommandExecuteSe(CommandID commandId, Vector3 position)
	{
		return PlayCommandSe(commandId, "Execute", position);
	}

	public static uint PlayCommandHitSe(CommandID commandId, Vector3 position)
	{
		return PlayCommandSe(commandId, "Hit", position);
	}

	public static uint PlayCommandMissSe(CommandID commandId, Vector3 position)
	{
		return PlayCommandSe(commandId, "Miss", position);
	}

	public static uint PlayCommandRemoveSe(CommandID commandId, Vector3 position)
	{
		return PlayCommandSe(commandId, "Remove", position);
	}

	private static uint PlayCommandSe(CommandID commandId, string timing, Vector3 position)
	{
		// The command ID is zero-padded to six digits and the timing is appended, so ID 42 with
		// "Hit" gives "cmd000042Hit".
		return SoundManager.PlaySE(string.Format("cmd{0:000000}{1}", (int)commandId, timing), GetDopplerRate(position));
	}

	/// <summary>
	/// 効果のSE. optionは効果ごとの段階(数値や種類)で、キュー名の末尾に付く
	/// </summary>
	public static uint PlayEffectSe(EffectGroupID effectGroupId, Vector3 position, object option = null)
	{
		// Same six-digit padding as command cues, so effect group 7 starts as "eff000007".
		string cue = string.Format("eff{0:000000}", (int)effectGroupId);
		if (option != null)
		{
			// The option's ToString is appended with no separator, so option 2 makes "eff0000072".
			cue += option.ToString();
		}
		return SoundManager.PlaySE(cue, GetDopplerRate(position));
	}

	public static uint PlayRecoverSe(Vector3 position)
	{
		return SoundManager.PlaySE("btlRecover", GetDopplerRate(position));
	}

	public static uint PlayReturnSe(Vector3 position)
	{
		return SoundManager.PlaySE("btlReturn", GetDopplerRate(position));
	}

	public static uint PlayRetireBreakSe(Vector3 position)
	{
		return SoundManager.PlaySE("btlRetireBreak", GetDopplerRate(position));
	}

	/// <summary>
	/// カウントダウン. 0はスタートの合図
	/// </summary>
	public static uint PlayCountdownSe(int count)
	{
		// Every count other than 0, negatives included, plays the same tick cue.
		return SoundManager.PlaySE(count == 0 ? "btlCountdownStart" : "btlCountdown");
	}

	public static uint PlayRunningSe()
	{
		// Only this cue passes true as the third PlaySE argument. Its volume is fixed at 1 rather
		// than scaled by distance.
		return SoundManager.PlaySE("btlRunning", 1.0f, true);
	}

	public static uint PlayJumpSe()
	{
		return SoundManager.PlaySE("btlJump");
	}

	public static uint PlayLandingSe()
	{
		return SoundManager.PlaySE("btlLanding");
	}

	/// <summary>
	/// ゴール. お宝を持っているチームのゴールは別のSE
	/// </summary>
	public static uint PlayGoalSe(bool isTreasureOwner)
	{
		return SoundManager.PlaySE(isTreasureOwner ? "btlGoalTreasure" : "btlGoal");
	}
}
