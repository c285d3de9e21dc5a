/*
 * Builds the arena menu screen that matches a screen number and starts the background music for
 * it. SetTopScreen turns a zero screen number into 3000 and hands it to SetScreen. SetScreen picks
 * a prefab from m_ScreenPrefabList, records the new instance in m_LoadedMenuDict and calls
 * PlayBgm. PlayBgm cross-fades to the world-map track, skipping the request when that track was
 * the last one started.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleArenaMenuScene : BaseScene
{
	public List<BaseMenu> m_ScreenPrefabList = new List<BaseMenu>();

	private string m_CurrentBgmName = string.Empty;

	protected override void OnCustomDestroy()
	{
	}

	protected override void OnStart()
	{
	}

	protected override void OnUpdate()
	{
	}

	public override void SetTopScreen(int screenNo)
	{
		if(screenNo == 0)
		{
			// Zero means no screen was requested; 3000 reduces to prefab index 0 in SetScreen.
			screenNo = 3000;
		}

		m_CurrentMenu = SetScreen(screenNo);
		m_CurrentMenu.gameObject.SetActive(true);

		m_CurrentMenu.InitializeEnable();
	}

	/// <summary>
	/// 指定した画面IDの画面を設定する
	/// </summary>
	protected override BaseMenu SetScreen(int screenNo)
	{
		// The prefab index is the last two digits of the screen number: 3102 gives 3102 % 1000 =
		// 102, then 102 % 100 = 2, so m_ScreenPrefabList[2]. The list needs at least that many
		// entries or the indexer throws.
		int baseScreenNo = screenNo % 1000;
		int tailNum = baseScreenNo % 100;

		BaseMenu screenInstance = CreateScreen(m_ScreenPrefabList[tailNum]);
		// The full screen number is the key, not the reduced index, so 3002 and 4002 are stored
		// apart even though they share prefab 2.
		m_LoadedMenuDict.Add(screenNo, screenInstance);
		
		PlayBgm(screenNo);

		return screenInstance;
	}

	private void PlayBgm(int screenNo)
	{
		string bgmName = string.Empty;
		bgmName = SoundConst.BgmWorldMap;

		// m_CurrentBgmName starts empty, so the first call always plays; after that, changing
		// screens leaves the running track alone instead of restarting it.
		if (!bgmName.Equals(m_CurrentBgmName))
		{
			List<MusicData> musicDataList = new List<MusicData>();
			var musicData = new MusicData(bgmName, 1.0f);
			musicDataList.Add(musicData);

			SoundManager.PlayCrossBGM(musicDataList, 1.0f);
			m_CurrentBgmName = bgmName;
		}
	}
}
