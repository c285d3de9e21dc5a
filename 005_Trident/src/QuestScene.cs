/*
 * Root scene for the quest screens. It picks the screen to open, instantiates the menu prefab for
 * it, records the menu in m_LoadedMenuDict and switches the background music. SetTopScreen is the
 * entry point that also activates and enables the menu, and SetScreen maps a screen number to a
 * prefab index. PlayBgm keeps the last track name in m_CurrentBgmName, so it only cross-fades when
 * the track actually changes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストルートシーン
/// </summary>
public class QuestScene : BaseScene
{
    //==============================================================
    public List<BaseMenu> menuPrefabList = new List<BaseMenu>();


    string m_CurrentBgmName = string.Empty;
    //==============================================================

    // シーンの背景が透過のため、シーン間遷移時にフェードをかけるとちらつく
    // 戦闘シーンへの遷移を除き、明示的にフェードコントロールすることを優先する
    public override bool IsAutoFadeIn( int newSceneNo )
    {
        // Only the move to battle scene 6 falls back to the base behaviour. Other targets skip the
        // automatic fade.
        int battleSceneNo = (int)SceneControlManager.eSceneId.Battle;
        if (newSceneNo != battleSceneNo)
        {
            return false;
        }
        return base.IsAutoFadeIn( newSceneNo );
    }

    protected override void OnStart()
    {
    }

    protected override void OnUpdate()
    {
    }

    /// <summary>
    /// クエスト破棄時の独自処理
    /// </summary>
    protected override void OnCustomDestroy()
    {
    }

    /// <summary>
    /// トップ画面で表示するシーンを指定する
    /// </summary>
    public override void SetTopScreen( int screenNo )
    {
        // A screen number of 0 means no specific screen was requested and falls back to the
        // grouping menu.
        if( 0 == screenNo )
        {
            screenNo = (int)eScreenId.GroupingMenu;    // クエスト画面
        }

        m_CurrentMenu = SetScreen( screenNo );
        m_CurrentMenu.gameObject.SetActive( true );
        m_CurrentMenu.InitializeEnable();
    }

    protected override BaseMenu SetScreen( int screenNo )
    {
        // Only the last two digits pick the prefab. For example, 1205 gives serial 205 and number
        // 5, so menuPrefabList[5] is instantiated, and the list must have an entry at every index
        // used this way.
        int serial = screenNo % 1000;

        int channel = serial / 100;              // 百の位
        int number  = serial % 100;              // 下2桁

        var menu = CreateScreen(menuPrefabList[number]);
        m_LoadedMenuDict.Add(screenNo, menu);

        PlayBgm(screenNo);

        return menu;
    }

    #region BGM

    /// <summary>
    /// BGMを再生する。
    /// </summary>
    void PlayBgm(int screenNo)
    {
        var bgmName = string.Empty;

        // Only the dungeon list screen uses the world map track; any other screen number gets the
        // grouping track.
        switch (screenNo)
        {
            case (int)eScreenId.DungeonListMenu:
                bgmName = SoundConst.BgmWorldMap;
                break;
            default:
                bgmName = SoundConst.BgmGrouping;
                break;
        }

        if (bgmName.Equals(m_CurrentBgmName))
        {
            // 前回と同じBGMは再生しない
            return;
        }

        var BgmListdata = new List<MusicData>();
        BgmListdata.Add(new MusicData(bgmName));
        SoundManager.PlayCrossBGM(BgmListdata);

        m_CurrentBgmName = bgmName;
    }

    #endregion // BGM
}
