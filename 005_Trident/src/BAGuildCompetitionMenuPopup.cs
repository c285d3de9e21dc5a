using UnityEngine;
using System;


/// <summary>
/// バトルフロント開始前メニュー
/// </summary>
public class BAGuildCompetitionMenuPopup : BasePopupView
{

    [Header("----- BAGuildCompetitionMenuPopup -----------------")]
    /// <summary>
    /// バトルフロントメニュー
    /// </summary>
    [SerializeField]
    private BaseBattleFrontSubMenu m_BattleFrontMenuList;

    /// <summary>
    /// ヘルプボタン
    /// </summary>
    [SerializeField]
    protected GameObject m_ObjHelpButton;

    [SerializeField]
    protected GameObject m_objIndicator;


    /// <summary>
    /// 戦闘画面開始までの演出処理完了後に実行する遷移先の処理
    /// </summary>
    private System.Action m_Callback;

    private void Awake()
    {
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {

        // Character selection in the submenu routes to OnCharacterTransitionCallback, which opens
        // the quest list.
        var TransitionFunction = new BAGuildCompetitionTopMenu.CharaSelectTransition(OnCharacterTransitionCallback);
        m_BattleFrontMenuList.Initialize(new BattleFrontTopMenu() , TransitionFunction);
        
    }

    /// <summary>
    /// クエスト一覧
    /// </summary>
    private void OnCharacterTransitionCallback()
    {
        //ダンジョン一覧から開く
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
        // Sets the transfer flag before the fade, so the next scene opens from the dungeon list.
        // The tap guard closes and the grouping screen opens in the fade callback.
        MenuManager.OpenFadeView(() =>
        {
            MenuManager.CloseTapGuard();
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.GroupingMenu, true, true);
        },0.5f,true);
    }

    public void OnTouchClose()
    {
        this.Dismiss();
    }

}
