/*
 * Routes sound calls from the game to two static Music components: one for sound effects and main
 * BGM, and one for dungeon battle BGM. Each install method creates its component's GameObject on
 * first use and then loads cue data into it, so every play, stop or query call does nothing, or
 * returns 0, 0.0f or null, until the matching install has run. The two components are installed,
 * played and stopped independently, and PlayCrossBGM splits one list between them. Uninstalling
 * leaves the component referenced, so a later install reuses the same GameObject.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;


// サウンドマネージャークラス
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	//+++++++++++++++++++++++++++++++++++++++++++++++++
	// 変数定義
	//+++++++++++++++++++++++++++++++++++++++++++++++++	
	private static Music m_CommonMusic = null;
	/// <summary>
	/// Created by the first battle install and kept after UninstallBattleMusic, so the battle
	/// methods still forward to it afterwards.
	/// </summary>
	private static Music m_BattleMusic = null;
	
	
	//+++++++++++++++++++++++++++++++++++++++++++++++++
	// プロパティ定義
	//+++++++++++++++++++++++++++++++++++++++++++++++++
	// マスター効果音SE
	public static float MasterVolumeSE
	{
		get
		{
			// Before installation there is no stored SE master volume, so full volume 1.0f is
			// reported.
			if (m_CommonMusic != null)
			{
				return m_CommonMusic.MasterVolumeSE;
			}

			return 1.0f;
		}
	}

	// マスター音量BGM
	public static float MasterVolumeBGM
	{
		// Without an installed common component the value is not stored anywhere and is lost, not
		// applied later.
		set
		{
			if (m_CommonMusic != null)
			{
				m_CommonMusic.MasterVolumeBGM = value;
			}
		}
	}

	//+++++++++++++++++++++++++++++++++++++++++++++++++
	// 関数定義
	//+++++++++++++++++++++++++++++++++++++++++++++++++
	//-------------------------------------------
	// 初期化
	//-------------------------------------------
	protected override void OnAwake()
	{
	}
	
	//-------------------------------------------
	// 事前インストール済みサウンドデータのインストール
	//-------------------------------------------
	public static void InstallPreinstallMusic()
	{
		// Always loads the bundled Sound/ files and ignores any downloaded data.
		InstallMusic("Sound/torokko.acf", "Sound/torokko.acb", "Sound/torokko.awb");
	}

	//-------------------------------------------
	// サウンドデータのインストール
	//-------------------------------------------
	public static void InstallMusic()
	{
		string acfPath = "Sound/torokko.acf";
		string acbPath = "Sound/torokko.acb";
		string awbPath = "Sound/torokko.awb";
		// Each of the three files is checked on its own in the download directory, so bundled and
		// downloaded files can be mixed.
		string dir     = Util.GetDownloadDataPath();
		if (FileManager.IsFileExists(Path.Combine(dir, "cri/torokko.acf")))
		{
			acfPath = "cri/torokko.acf";
		}

		// Example: if only cri/torokko.acb exists there, the result is Sound/torokko.acf,
		// cri/torokko.acb and Sound/torokko.awb.
		if (FileManager.IsFileExists(Path.Combine(dir, "cri/torokko.acb")))
		{
			acbPath = "cri/torokko.acb";
		}

		if (FileManager.IsFileExists(Path.Combine(dir, "cri/torokko.awb")))
		{
			awbPath = "cri/torokko.awb";
		}
		
		// The chosen paths are relative; the same private overload also serves the preinstall
		// path.
		InstallMusic(acfPath, acbPath, awbPath);
	}
	
	//-------------------------------------------
	// サウンドデータのインストール
	//-------------------------------------------
	private static void InstallMusic(string acfPath, string acbPath, string awbPath)
	{
		// The GameObject is made only once; calling this again reloads data into the existing
		// component rather than adding a second one.
		if (null == m_CommonMusic)
		{
			GameObject obj = new GameObject("Music");
			m_CommonMusic = obj.AddComponent<Music>();	
		}
		// The common set is installed under "Torokko", apart from the battle set's
		// "Torokko_Battle".
		m_CommonMusic.Install("Torokko", acfPath, acbPath, awbPath, null, null);
	}
	
	//-------------------------------------------
	// サウンドデータのアンインストール
	//-------------------------------------------
	public static void UninstallMusic()
	{
		// The field is not cleared, so after this call every method still reaches the same
		// component.
		if (null != m_CommonMusic)
		{
			m_CommonMusic.Uninstall();
		}
	}

	//-------------------------------------------
	// 戦闘中限定のサウンドデータのインストール
	//-------------------------------------------
	public static void InstallBattleMusic(uint _dungeonKind)
	{
		// The acf is always the downloaded cri/torokko.acf, with no bundled fallback or existence
		// check.
		string acfPath = "cri/torokko.acf";
		// Example: _dungeonKind 3 gives cri/dungeon3.acb and cri/dungeon3.awb.
		string acbPath = string.Format("cri/dungeon{0}.acb", _dungeonKind);
		string awbPath = string.Format("cri/dungeon{0}.awb", _dungeonKind);
		
		InstallBattleMusic(acfPath, acbPath, awbPath);
	}
	
	//-------------------------------------------
	// 戦闘中限定のサウンドデータのインストール
	//-------------------------------------------
	private static void InstallBattleMusic(string acfPath, string acbPath, string awbPath)
	{
		// As with the common component, the object is made once and reused by later battle
		// installs for other dungeon kinds.
		if (null == m_BattleMusic)
		{
			GameObject obj = new GameObject("BattleMusic");
			m_BattleMusic = obj.AddComponent<Music>();	
		}
		m_BattleMusic.Install("Torokko_Battle", acfPath, acbPath, awbPath, null, null);
	}
	
	//-------------------------------------------
	// 戦闘中限定のサウンドデータのアンインストール
	//-------------------------------------------
	public static void UninstallBattleMusic()
	{
		if (null != m_BattleMusic)
		{
			m_BattleMusic.Uninstall();
		}
	}
	
	//-------------------------------------------
	// SE再生
	//-------------------------------------------
	public static uint PlaySE(string se, float rate = 1.0f, bool isLoop = false, float delay = 0.0f)
	{
		// Forwards to the callback overload with no callback.
		return PlaySE(se, rate, null, isLoop, delay);
	}

	//-------------------------------------------
	// SE再生
	//-------------------------------------------
	public delegate void PlayEnd();
	public static uint PlaySE(string se, float rate, PlayEnd _callback, bool isLoop = false, float delay = 0.0f)
	{
		if (null == m_CommonMusic)
		{
			// 0 is returned instead of a control id when nothing is installed.
			return 0;
		}
		
		return m_CommonMusic.PlaySE(se, rate, _callback, isLoop, delay);
	}

	//-------------------------------------------
	// SE再生
	//-------------------------------------------
	public static uint PlaySEParent(Transform parent, string seName, float rate, bool isLoop = false, PlayEnd callback = null, float delay = 0.0f)
	{
		if (null == m_CommonMusic)
		{
			return 0;
		}

		// Same as PlaySE but passes a Transform, with the callback and loop arguments in a
		// different order.
		return m_CommonMusic.PlaySEParent(parent, seName, rate, isLoop, callback, delay);
	}

	//-------------------------------------------
	// 直接指定SE停止
	//-------------------------------------------
	public static void StopSEDirect(uint controlId)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.StopSEDirect(controlId);
	}

	//-------------------------------------------
	// SEグループ停止
	//-------------------------------------------
	public static void StopSEGroup(uint seId)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		// Takes a group id, not a control id returned by PlaySE.
		m_CommonMusic.StopSEGroup(seId);
	}

	//-------------------------------------------
	// 直接指定SE一時停止
	//-------------------------------------------
	public static void PauseSEDirect(uint controlId)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		// Forwards to Music.PauseSE; the member names differ on each side.
		m_CommonMusic.PauseSE(controlId);
	}

	//-------------------------------------------
	// 全SE一時停止
	//-------------------------------------------
	public static void PauseAllSE()
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.PauseAllSE();
	}

	//-------------------------------------------
	// 直接指定SE再開
	//-------------------------------------------
	public static void ResumeSEDirect(uint controlId)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.ResumeSE(controlId);
	}

	//-------------------------------------------
	// 全SE再開
	//-------------------------------------------
	public static void ResumeAllSE()
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.ResumeAllSE();
	}

	//-------------------------------------------
	// 直接指定SEピッチ設定
	//-------------------------------------------
	public static void PitchSEDirect(uint controlId, float pitch)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.PitchSEDirect(controlId, pitch);
	}

	//-------------------------------------------
	// 直接指定SEボリューム設定
	//-------------------------------------------
	public static void SetVolumeSEDirect(uint controlId, float volume)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.SetVolumeSEDirect(controlId, volume);
	}

	//-------------------------------------------
	// 直接指定SEボリューム取得
	//-------------------------------------------
	public static float GetVolumeSEDirect(uint controlId)
	{
		if (null == m_CommonMusic)
		{
			// Reports silence, 0.0f, when not installed, unlike MasterVolumeSE which reports 1.0f.
			return 0.0f;
		}

		return m_CommonMusic.GetVolumeSEDirect(controlId);
	}

	//-------------------------------------------
	// BGM再生
	//-------------------------------------------
	public static void PlayBGM (List<MusicData> bgmList)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		// Uses the fixed arguments false and 3.0f, where PlayCrossBGM passes true and its own
		// duration.
		m_CommonMusic.PlayBGM(bgmList, false, 3.0f);
	}

	//-------------------------------------------
	// BGM停止
	//-------------------------------------------
	public static void StopBGM (bool isFadeStop = false)
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		// isFadeStop is passed through unchanged; the default is false.
		m_CommonMusic.StopBGM(isFadeStop);
	}

	//-------------------------------------------
	// BGM一時停止
	//-------------------------------------------
	public static void PauseBGM ()
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.PauseBGM();
	}

	//-------------------------------------------
	// BGM再開
	//-------------------------------------------
	public static void ResumeBGM ()
	{
		if (null == m_CommonMusic)
		{
			return;
		}

		m_CommonMusic.ResumeBGM();
	}

	//-------------------------------------------
	// BGM取得
	//-------------------------------------------
	public static MusicPlayer GetBGM (string bgmName)
	{
		if (null == m_CommonMusic)
		{
			// Callers get null both before installation and whenever Music.GetBGM returns null.
			return null;
		}

		return m_CommonMusic.GetBGM(bgmName);
	}
	
	// ボリューム設定更新
	public static void SetVolume()
	{
		if (null == m_CommonMusic)
		{
			return ;
		}
		
		// 値を反映をさせたいのでこれをする
		m_CommonMusic.MasterVolumeBGM = m_CommonMusic.MasterVolumeBGM;
		// The SE master volume gets the same self-assignment, so both setters run again with their
		// current values.
		m_CommonMusic.MasterVolumeSE = m_CommonMusic.MasterVolumeSE;
		return ;
	}

	//-------------------------------------------
	// BGM再生
	//-------------------------------------------
	public static void PlayBattleBGM (List<MusicData> bgmList)
	{
		if (null == m_BattleMusic)
		{
			return;
		}

		// Same fixed arguments as PlayBGM, applied to the battle component only.
		m_BattleMusic.PlayBGM(bgmList, false, 3.0f);
	}

	//-------------------------------------------
	// BGM停止
	//-------------------------------------------
	public static void StopBattleBGM (bool isFadeStop = false)
	{
		if (null == m_BattleMusic)
		{
			return;
		}

		// Stops only battle BGM; main BGM on the common component keeps playing.
		m_BattleMusic.StopBGM(isFadeStop);
	}

	//-------------------------------------------
	// BGM一時停止
	//-------------------------------------------
	public static void PauseBattleBGM ()
	{
		if (null == m_BattleMusic)
		{
			return;
		}

		m_BattleMusic.PauseBGM();
	}

	//-------------------------------------------
	// BGM再開
	//-------------------------------------------
	public static void ResumeBattleBGM ()
	{
		if (null == m_BattleMusic)
		{
			return;
		}

		m_BattleMusic.ResumeBGM();
	}

	//-------------------------------------------
	// BGM取得
	//-------------------------------------------
	public static MusicPlayer GetBattleBGM (string bgmName)
	{
		if (null == m_BattleMusic)
		{
			return null;
		}

		// Looks names up in the battle component only, so main BGM names are not found here.
		return m_BattleMusic.GetBGM(bgmName);
	}
	
	//-------------------------------------------
	// クロスBGM再生
	//-------------------------------------------
	public static void PlayCrossBGM (List<MusicData> bgmList, float duration = 0.8f)
	{
		// A new list is built for each component even when no entry matches, so an installed
		// component is still called with an empty list.
		List<MusicData> commonBGMList = new List<MusicData>();
		List<MusicData> battleBGMList = new List<MusicData>();
		
		//リストを戦闘中か判断して、外部再生するBGMリストを生成
		for(int i = 0; i < bgmList.Count; ++i)
		{
			// A null bgmList throws here. Entries of any type other than Main or Battle are
			// dropped.
			switch(bgmList[i].bgmType)
			{
			case TorokkoConst.eBgmType.Main:
				commonBGMList.Add(bgmList[i]);
				break;
			case TorokkoConst.eBgmType.Battle:
				// Example: a list of Main A, Battle B and Main C sends A and C to the common
				// component and B to the battle component, in their original order.
				battleBGMList.Add(bgmList[i]);
				break;
			default:
				break;
			}
		}
		
		// Each component is checked on its own, so the common half still plays when no battle data
		// is installed.
		if(m_CommonMusic != null)
		{
			m_CommonMusic.PlayBGM(commonBGMList, true, duration);
		}
		if(m_BattleMusic != null)
		{
			m_BattleMusic.PlayBGM(battleBGMList, true, duration);
		}
	}

	//-------------------------------------------
	// BGM音量フェード
	//-------------------------------------------
	public static void FadeBGMVolume(float time, float targetVolume)
	{
		// Fades only the common component's BGM; battle BGM volume is not touched.
		if (m_CommonMusic != null)
		{
			m_CommonMusic.FadeBGMVolume(time, targetVolume);
		}
	}
	
}
