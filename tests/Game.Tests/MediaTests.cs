/*
 * Checks sound, music and movie playback by stepping frames by hand with FrameDriver. Each test
 * gets its own temporary directory: the constructor points the game's path variables into it and
 * starts the frame driver without real-time pacing. Dispose uninstalls both music banks, resets
 * MenuRig, restores pacing and deletes the directory, so no bank, file or manager carries into the
 * next test. Private SoundManager and ConfigView fields are read and set by reflection to check
 * what the sound code configured. The frames collection keeps these tests from running alongside
 * other tests that drive frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Sound, music, movies. SoundManager and PlayerManager as TorokkoManager adds them, the
    // MusicPlayer prefab (a CriAtomSource and a MusicPlayer) under the resources path Music loads it from;
    // the CRIWARE stand-in plays nothing, each cue lasting one second.
    [Collection("frames")]
    public class MediaTests : IDisposable
    {
        /// <summary>
        /// The constructor sets each variable to a subfolder of m_Dir before
        /// Application.persistentDataPath is first used, so all game files go under that folder.
        /// </summary>
        static readonly string[] Folders = { "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };
        /// <summary>
        /// xUnit creates a new instance for every test, so every test gets a fresh folder name.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"));

        public MediaTests()
        {
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, Path.Combine(m_Dir, f));
            Directory.CreateDirectory(Application.persistentDataPath);
            FrameDriver.Start();
            // With pacing off, Step runs frames at once instead of waiting on the clock, so a
            // 30-frame fade finishes instantly.
            FrameDriver.PaceRealTime = false;
        }

        public void Dispose()
        {
            // SoundManager keeps its banks in static fields, as m_CommonMusic shows, so they must
            // be uninstalled here or they would outlive the test.
            SoundManager.UninstallMusic();
            SoundManager.UninstallBattleMusic();
            MenuRig.Reset();
            FrameDriver.PaceRealTime = true;
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, null);
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        static void StartManagers()
        {
            // The MusicPlayer prefab is registered before TorokkoManager adds the managers that
            // load it. The single Step runs their first frame.
            Program.MusicPlayerPrefab();
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            FrameDriver.Step();
        }

        static object Field(object target, string name)
        {
            // GetField returns null for a wrong or public name, so a misspelled field fails here
            // with a NullReferenceException.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        static Music CommonMusic()
        {
            // m_CommonMusic is static, hence the null target; InstallMusic sets the paths read
            // from it below.
            return (Music)typeof(SoundManager).GetField("m_CommonMusic", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        [Fact]
        public void DownloadedBankPlaysTheScenesBgmAndSystemSoundsAtTheSavedVolumes()
        {
            StartManagers();
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "cri"));
            // With cri/torokko.acb present in persistent data, InstallMusic takes the downloaded
            // bank's path for the acb, while the acf path still ends in Sound.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "cri/torokko.acb"), "acb");

            // As DownloadMenu does once the download is done, then MainScene's BGM.
            SoundManager.UninstallMusic();
            SoundManager.InstallMusic();
            Assert.EndsWith("cri/torokko.acb", (string)Field(CommonMusic(), "mAcbPath"));
            Assert.EndsWith("Sound/torokko.acf", (string)Field(CommonMusic(), "mAcfPath"));
            TorokkoSound.PlayBgm(eBgmType.Town);
            MusicPlayer bgm = SoundManager.GetBGM("bgmMain");
            Assert.Equal(CriAtomSource.Status.Playing, bgm.status);
            // A new BGM starts silent and fades in; 30 frames later it has reached the saved
            // volume.
            Assert.Equal(0f, bgm.GetVolume());
            FrameDriver.Step(30);
            Assert.Equal(0.5f, bgm.GetVolume(), 3);                                 // the saved BGM volume of a new user

            // The settings screen's BGM slider moved to 8 (its slider and buttons, as the prefab holds them).
            var configObject = new GameObject("ConfigView");
            // Because the object is inactive, AddComponent does not run ConfigView's Awake before
            // its fields are filled by reflection.
            configObject.SetActive(false);
            ConfigView config = configObject.AddComponent<ConfigView>();
            var slider = new GameObject("BGMSlider").AddComponent<Slider>();
            slider.maxValue = 10;
            slider.value = 8;
            typeof(ConfigView).GetField("m_BGMSlider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, slider);
            foreach (string button in new[] { "m_BGMPlusButton", "m_BGMMinusButton" })
                typeof(ConfigView).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, new GameObject(button).AddComponent<Button>());
            // A slider value of 8 out of a maximum of 10 gives 0.8. This is applied both to the
            // playing BGM and to PlayerManager's saved master BGM volume.
            config.MasterBGMVolumeAdjustment();
            Assert.Equal(0.8f, bgm.GetVolume(), 3);
            Assert.Equal(0.8f, PlayerManager.Instance.GetMasterVolumeBGM(), 3);

            // A nonzero id means the cue started; one Step later its player reports the 0.5 SE
            // volume.
            uint se = TorokkoSound.PlaySubmitSe();
            FrameDriver.Step();
            Assert.NotEqual(0u, se);
            Assert.Equal(0.5f, SoundManager.GetVolumeSEDirect(se), 3);
            FrameDriver.Step(35);                                                    // the cue has ended: the player is gone
            Assert.Equal(0f, SoundManager.GetVolumeSEDirect(se));

            // The bar's BGM crosses over the town's.
            TorokkoSound.PlayBgm(eBgmType.Pub);
            FrameDriver.Step(30);
            // Unity's == reports a destroyed object as null, which shows the crossfade removed the
            // town player within 30 frames.
            Assert.True(bgm == null);
            Assert.Null(SoundManager.GetBGM("bgmMain"));
            MusicPlayer pub = SoundManager.GetBGM("bgmPub");
            // The new track takes the 0.8 set by the slider, not the 0.5 default.
            Assert.Equal(0.8f, pub.GetVolume(), 3);

            SoundManager.StopBGM(false);                                             // as the maintenance popup stops it
            FrameDriver.Step();
            // StopBGM(false) takes effect within one frame.
            Assert.True(pub == null);
            Assert.Null(SoundManager.GetBGM("bgmPub"));
        }

        [Fact]
        public void SoundEffectsEndOnceAreCappedPerCueAndWaitWhileTheAppIsPaused()
        {
            Assert.Equal(0u, TorokkoSound.PlayCancelSe());                           // no bank yet: nothing plays
            StartManagers();
            // The preinstalled bank is enough for system sounds; no downloaded bank is needed.
            SoundManager.InstallPreinstallMusic();

            int ends = 0;
            // This PlaySE overload takes an end callback, and counting its calls shows it runs
            // exactly once.
            uint first = SoundManager.PlaySE("sysPop", 1f, () => ends++);
            var ids = new List<uint>();
            // Together with first, ten pop copies are playing; the eleventh is refused with 0,
            // while a different cue still plays.
            for (int i = 0; i < 9; i++) ids.Add(TorokkoSound.PlayPopSe());
            Assert.Equal(0u, TorokkoSound.PlayPopSe());                              // an 11th copy of one cue
            Assert.NotEqual(0u, TorokkoSound.PlaySelectSe());
            uint loop = TorokkoSound.PlayRunningSe();

            FrameDriver.Step(5);
            FrameDriver.Pause(true);
            // The one-second cue has run only 5 frames. Frames stepped while paused do not count
            // toward its length, so it has not ended.
            FrameDriver.Step(60);
            Assert.Equal(0, ends);
            Assert.NotEqual(0f, SoundManager.GetVolumeSEDirect(first));
            FrameDriver.Pause(false);
            // Forty frames after resuming, the cue has ended and its callback has run once.
            FrameDriver.Step(40);
            Assert.Equal(1, ends);
            Assert.Equal(0f, SoundManager.GetVolumeSEDirect(first));
            // The pop copies have all ended, so the per-cue cap no longer blocks a new one.
            Assert.NotEqual(0u, TorokkoSound.PlayPopSe());
            Assert.NotEqual(0f, SoundManager.GetVolumeSEDirect(loop));              // a loop stays until stopped
            SoundManager.StopSEDirect(loop);
            Assert.Equal(0f, SoundManager.GetVolumeSEDirect(loop));
        }

        [Fact]
        public void BattleBgmGoesToTheBattleBankOnlyOnceItIsInstalled()
        {
            StartManagers();
            SoundManager.InstallPreinstallMusic();
            // The promotion battle list is extended with bgmGrouping, a track from the
            // preinstalled bank, so one list mixes both banks.
            List<MusicData> list = SoundConst.GetBattleBgmList("01", eBattleKind.PromotionBattle);
            list.Add(new MusicData("bgmGrouping"));

            SoundManager.PlayCrossBGM(list);
            // Without the battle bank, the battle tracks are not played and their maximum rate
            // reads -1, while bgmGrouping still plays from the common bank.
            Assert.Equal(-1f, TorokkoSound.GetMaxBgmVolumeRate("bgm01Boss"));
            Assert.NotNull(SoundManager.GetBGM("bgmGrouping"));

            SoundManager.InstallBattleMusic(3);
            SoundManager.PlayCrossBGM(list);
            // Once installed, the same list routes battle tracks to the battle bank: bgm01Boss
            // gets BGM_BATTLE_RATE and is found only through GetBattleBGM.
            Assert.Equal(SoundConst.BGM_BATTLE_RATE, TorokkoSound.GetMaxBgmVolumeRate("bgm01Boss"));
            Assert.Equal(0f, SoundManager.GetBattleBGM("bgm01BossChacer").GetVolume());
            Assert.Null(SoundManager.GetBGM("bgm01Boss"));
            FrameDriver.Step(30);
            // The boss track fades in to 0.5 over 30 frames, while the chaser track stays silent.
            Assert.Equal(0.5f, SoundManager.GetBattleBGM("bgm01Boss").GetVolume(), 3);
            Assert.Equal(0f, SoundManager.GetBattleBGM("bgm01BossChacer").GetVolume());   // rate 0 until the battle raises it

            SoundManager.UninstallBattleMusic();
            // Uninstalling drops the battle rates back to -1 and leaves the common-bank track
            // playing.
            Assert.Equal(-1f, TorokkoSound.GetMaxBgmVolumeRate("bgm01Boss"));
            Assert.NotNull(SoundManager.GetBGM("bgmGrouping"));
        }

        // A BGM played without a crossfade (as the web view's /PlayBGM does) replaces the playing one at once.
        [Fact]
        public void BgmPlayedWithoutCrossfadeStopsTheOldOne()
        {
            StartManagers();
            SoundManager.InstallPreinstallMusic();
            SoundManager.PlayBGM(new List<MusicData> { new MusicData("bgmMain", 1.0f) });
            MusicPlayer town = SoundManager.GetBGM("bgmMain");
            SoundManager.PlayBGM(new List<MusicData> { new MusicData("bgmPub", 1.0f) });
            FrameDriver.Step();
            // After one frame the old player is destroyed and the new track is playing.
            Assert.True(town == null);
            Assert.Equal(CriAtomSource.Status.Playing, SoundManager.GetBGM("bgmPub").status);
        }

        [Fact]
        public void MovieShowsOnceItPlaysAndCallsBackOnceAtItsEnd()
        {
            string usm = Path.Combine(Application.persistentDataPath, "Movie/intro.usm");
            Directory.CreateDirectory(Path.GetDirectoryName(usm));
            // The file only has to exist at Movie/intro.usm under persistent data for the player
            // to open it.
            File.WriteAllText(usm, "usm");
            int ends = 0;
            var movie = new GameObject("Movie").AddComponent<MoviePlayer>();
            movie.Initialize(usm, () => ends++, 0.5f);
            movie.MovieStart(false);
            FrameDriver.Step();
            Assert.Equal(CriMana.Player.Status.Playing, movie.status);
            // The player reports Playing after one frame, but the RawImage stays hidden until
            // frames arrive; five frames later it shows, using the player's own material.
            Assert.False(movie.GetComponent<RawImage>().enabled);
            FrameDriver.Step(5);
            Assert.True(movie.GetComponent<RawImage>().enabled);
            Assert.Same(movie.criPlayer.material, movie.GetComponent<RawImage>().material);

            // MoviePause toggles pause: this call pauses and the next resumes. The 60 paused
            // frames do not count toward the movie's length.
            movie.MoviePause();
            FrameDriver.Step(60);
            Assert.Equal(0, ends);
            movie.MoviePause();
            FrameDriver.Step(40);
            Assert.Equal(CriMana.Player.Status.PlayEnd, movie.status);
            Assert.Equal(1, ends);
            // Releasing after the end does not run the callback a second time.
            movie.MovieRelease();
            Assert.Equal(1, ends);
        }

        // An end callback that releases its own movie is called once.
        [Fact]
        public void MovieReleasedFromItsEndCallbackCallsBackOnce()
        {
            string usm = Path.Combine(Application.persistentDataPath, "Movie/intro.usm");
            Directory.CreateDirectory(Path.GetDirectoryName(usm));
            File.WriteAllText(usm, "usm");
            int ends = 0;
            var movie = new GameObject("Movie").AddComponent<MoviePlayer>();
            // The callback releases its own movie on the first call, and the check below shows
            // this re-entry does not cause a second call.
            movie.Initialize(usm, () => { if (++ends == 1) movie.MovieRelease(); }, 0.5f);
            movie.MovieStart(false);
            FrameDriver.Step(40);
            Assert.Equal(1, ends);
        }

        [Fact]
        public void MovieInAMissingPackageEndsAtOnceAndNoMovieIsMadeWithoutALicence()
        {
            int ends = 0;
            var movie = new GameObject("Movie").AddComponent<MoviePlayer>();
            // This overload reads the movie from a package. none.cpk does not exist, so the player
            // reaches Error within three frames and still calls back once.
            movie.Initialize("intro.usm", Path.Combine(m_Dir, "none.cpk"), () => ends++);
            movie.MovieStart(false);
            FrameDriver.Step(3);
            Assert.Equal(CriMana.Player.Status.Error, movie.status);
            Assert.Equal(1, ends);

            // The engine stand-in has no Pro licence: Movie makes nothing and calls back at once.
            int licenceEnds = 0;
            var parent = new GameObject("Parent");
            // A return of 0 with the count already at 1 shows the callback ran before
            // CreateMovieInstance returned.
            Assert.Equal(0, Movie.CreateMovieInstance(string.Empty, "intro.usm", parent, null, () => licenceEnds++));
            Assert.Equal(1, licenceEnds);
            Assert.Equal(0, parent.transform.childCount);
        }
    }
}
