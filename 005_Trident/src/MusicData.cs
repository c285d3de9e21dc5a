/*
 * Describes one background track for Music.PlayBGM: a cue name matched against player cues, a
 * volume multiplier passed to MusicPlayer, and a bgm type that is Main unless given.
 */
using UnityEngine;

public class MusicData
{
    string mName = string.Empty;
    float mVolumeRate = 1.0f;
    TorokkoConst.eBgmType mBgmType;

    //-----------------------------
    // property
    //-----------------------------
    public string name { get { return mName; } }

    public TorokkoConst.eBgmType bgmType { get { return mBgmType; } }
    public float volumeRate { get { return mVolumeRate; } }

    public MusicData(string name, float volumeRate = 1.0f)
    {
        mName = name;
        mVolumeRate = volumeRate;

        mBgmType = TorokkoConst.eBgmType.Main;
    }

    public MusicData(string name, TorokkoConst.eBgmType _bgmType, float volumeRate = 1.0f)
    {
        mName = name;
        mVolumeRate = volumeRate;

        mBgmType = _bgmType;
    }
}
