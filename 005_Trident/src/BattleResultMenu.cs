/*
 * Shows a battle result screen built from server data. Enabling the menu opens a tap guard and
 * starts a result request. The success callback closes the guard, stores guild bingo data, picks a
 * result prefab from the response's battle kind and instantiates it under this menu. The error
 * callback closes the guard and shows an alert that leads to another screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleResultMenu : TorokkoBaseMenu
{
    /// <summary>
    /// {0} takes a battle kind name; for example, FreeBattle gives "BattleResult/FreeBattleResult".
    /// </summary>
    private const string PREFAB_DIRECTORY_PATH_FORMAT = "BattleResult/{0}Result";

    // api取得データから取得.
    private eBattleKind m_BattleKind;

    public BattleResultMenu() {

    }

    public override bool IsAutoFadeOut
    {
        get {
            return false;
        }
    }

    // 初期化
    public override void InitializeEnable()
    {
        //	initialize
        base.InitializeEnable();
        // Input stays blocked until one of the two API callbacks closes the guard.
        MenuManager.OpenTapGuard(0.5f, false, null);

        //	api
        NetworkAPI_TeamGetResult api = new NetworkAPI_TeamGetResult();
        api.Run(OnSuccessGetResultApi, OnErrorGetResultApi);
    }

    public override void OnAwake()
    {
    }

    public override void OnStart()
    {
    }

    public override void OnUpdate()
    {
    }

    public override void OnClickBack()
    {
    }

    void OnSuccessGetResultApi( NetworkAPI_Base api ) {
        MenuManager.CloseTapGuard();

        Dictionary<string, object> result = api.responce.GetResult();
        SingletonMonoBehaviour<PlayerManager>.Instance.SetGuildBingoData(result);

        try {
            // A missing or unconvertible value lands in the catch, which logs it and falls back to
            // NormalBattle, so a prefab path is still built.
            m_BattleKind = ( eBattleKind )DataGetter.GetDictData<byte>( result, "battleKind", false );
        } catch ( Exception ex ) {
            Debug.LogError("Response \"battleKind\" is invalid. Exception:" + ex); 
            m_BattleKind = eBattleKind.NormalBattle;
        }

        // BattleKind
        string eventName;
        switch ( m_BattleKind ) {
        case eBattleKind.NormalBattle:
        case eBattleKind.PromotionBattle:
        case eBattleKind.BattleCampaign:
        case eBattleKind.GuildCompetition:
        case eBattleKind.GuildBossBattle:
        case eBattleKind.TutorialBattle:
        case eBattleKind.FreeBattle:
            eventName = string.Format(PREFAB_DIRECTORY_PATH_FORMAT, m_BattleKind.ToString());
            break;
        // Tournament battles use the BattleArena prefab, which gives
        // "BattleResult/BattleArenaResult".
        case eBattleKind.TournamentBattle:
            eventName = string.Format(PREFAB_DIRECTORY_PATH_FORMAT, "BattleArena");
            break;
        // Any other kind falls back to the NormalBattle prefab.
        default:
            eventName = string.Format(PREFAB_DIRECTORY_PATH_FORMAT, eBattleKind.NormalBattle.ToString());
            break;
        }
        BattleResultBase resource = Resources.Load<BattleResultBase>( eventName );
        // The prefab is parented to this menu with worldPositionStays false, so it keeps its local
        // layout. It then receives this menu and the full response.
        BattleResultBase batResult = Instantiate( resource, this.transform, false );
        batResult.Initialize( this, result );
    }

    void OnErrorGetResultApi( NetworkAPI_Base api ) {
        MenuManager.CloseTapGuard();

        // POPUP
        PopupData popupData = api.GetPopupData(true);
        // The first callback dismisses the alert. The second runs when the dialog closes and goes
        // to the popup's left-button URL if one is given, otherwise back toward the lobby.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (AlertDialog alert, AlertDialog.eButton which) => {
                alert.Dismiss();
        }, (Dialog d) => {
            if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl)) {
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
            } else {
                // ロビーへ
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
            }
        });
    }

    public override void ScreenOut(BaseMenu.OnComplete _callback) {
        this.CompleteScreenOutHandler(_callback);
    }
}
