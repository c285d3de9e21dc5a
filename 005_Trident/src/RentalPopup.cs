/*
 * Confirms renting a unit for gold. Initialize stores the unit data and a refresh callback from
 * the caller, saves the sorting layer and order for OnPreShow, creates an IconResource whose
 * OnLoaded rebuilds the icon, then fills in the texts through DispUpdate. OK posts the rental
 * request: on success a message alert opens and the popup dismisses itself, on failure an API
 * error alert is shown. OnPostClose clears the canvas setting and releases the icon resource, so
 * Initialize must run again before the popup is reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レンタルポップクラス
/// </summary>
public class RentalPopup : BasePopupView
{
    /// <summary>
    /// Only adds a section label in the Unity inspector.
    /// </summary>
    [Header("----- RentalPopup -----------------")]
    /// <summary>
    /// プレイヤー所持ゴールド表示テキスト
    /// </summary>
    [SerializeField]
    private Text m_PlayerGoldText;
    /// <summary>
    /// レンタルユニットアイコン表示
    /// </summary>
    [SerializeField]
    private IconComponent m_UnitIcon;
    /// <summary>
    /// ユニット名表記
    /// </summary>
    [SerializeField]
    private Text m_UnitName;
    /// <summary>
    /// レベルの値　レンタル戦士レベルは固定なのでこのクラスで使用する
    /// </summary>
    [SerializeField]
    private Text m_LevelValue;
    /// <summary>
    /// レベル名表示
    /// </summary>
    [SerializeField]
    private Text m_LevelFixedText;
    /// <summary>
    /// 必要ゴールド表示
    /// </summary>
    [SerializeField]
    private Text m_RequierdGoldText;
    /// <summary>
    /// 必要ゴールド値
    /// </summary>
    [SerializeField]
    private Text m_RequierdGoldValue;
    /// <summary>
    /// キャンセルボタンテキスト
    /// </summary>
    [SerializeField]
    private Text m_BtnCancelText;
    /// <summary>
    /// OKボタンテキスト
    /// </summary>
    [SerializeField]
    private Text m_BtnOkText;
    /// <summary>
    /// ユニットアイコンのリソース
    /// </summary>
    private IconResource m_UnitIconRes;
    /// <summary>
    /// レンタルユニットデータ
    /// </summary>
    private RentalUnitData m_UnitData;
    /// <summary>
    /// 呼び出し元の外部更新を呼び出す為のコールバック
    /// </summary>
    private System.Action m_OwnerUpdateDisp;

    /// <summary>
    /// 表示される時に呼ばれる
    /// </summary>
    public override void OnPreShow()
    {
        //Root用のSortingLayer,OrderLayer決める
        if (m_CanvasSetting != null)
        {
            // Uses the values saved by Initialize; when Initialize has not run, no canvas is
            // added.
            AddCanvas(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder);
        }

    }

    /// <summary>
    /// 開かれた時に呼ばれる
    /// </summary>
    public override void OnPostShow()
    {
        
    }

    /// <summary>
    /// 閉じられる時に呼ばれる
    /// </summary>
    public override void OnPreClose()
    {
    }
    /// <summary>
    /// 閉じられた時に呼ばれる
    /// </summary>
    public override void OnPostClose()
    {
        //CanvasSettingをnull
        m_CanvasSetting = null;

        //アイコンリソースの解放
        if (m_UnitIconRes != null)
        {
            // Releases the atlases that GetUnitIconAtlas loaded through this resource.
            m_UnitIconRes.Release();
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_data">ユニットデータ</param>
    /// <param name="_callbackUpdateDisp">呼び出し元の外部更新を呼び出す為のコールバック</param>
    /// <param name="sortingLayer">SortingLayer</param>
    /// <param name="sortingOrder">SortingOrder</param>
    public void Initialize(RentalUnitData _data, System.Action _callbackUpdateDisp, int sortingLayer, int sortingOrder)
    {
        //外部更新コールバック保持
        m_OwnerUpdateDisp = _callbackUpdateDisp;

        //sortingLayerとsortingOrder保持
        m_CanvasSetting = new CanvasSetting(sortingLayer, sortingOrder);

        //ユニット保持
        m_UnitData = _data;

        //リソース取得
        m_UnitIconRes = new IconResource(1, this, OnLoaded, this.gameObject);
        //アイコン表示
        var unitMaster = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(m_UnitData.unitId.ToString());
        // GetUnitIconAtlas reads m_UnitIconRes, so the resource has to be created before this
        // call; OnLoaded repeats this call once loading has finished.
        m_UnitIcon.InitUnitIcon_Type_Click(unitMaster.iconName, unitMaster.atlasName, GetUnitIconAtlas, OnClickDetail);

        //名前
        m_UnitName.text = unitMaster.name;


        //必要ゴールド
        m_RequierdGoldText.text = TextGetter.Get("Bar_RentalPopup_RentalMessage");

        //各ボタン文章
        m_BtnOkText.text = TextGetter.Get("Popup_Ok");
        // The cancel label uses a different text key from the OK label.
        m_BtnCancelText.text = TextGetter.Get("Popup_Cancel_JP");

        //ステータス更新
        DispUpdate();
    }

    /// <summary>
    /// ステータス更新
    /// </summary>
    /// <param name="_isPlaySe">SEを鳴らすか</param>
    private void DispUpdate(bool _isPlaySe = false)
    {
        //プレイヤー所持ゴールド
        m_PlayerGoldText.text = PlayerManager.Instance.myData.gold.GetSpaceFormatGold();
        //必要ゴールド
        m_RequierdGoldValue.text = m_UnitData.price.ToString();

        // Called with no null check each time DispUpdate runs, including once during Initialize,
        // so the caller must pass a non-null callback.
        m_OwnerUpdateDisp();

    }


    /// <summary>
    /// ユニットアイコンアトラス取得関数
    /// </summary>
    /// <param name="_atlasName">アトラス名</param>
    /// <returns>UnityUI.AlphaSplitAtlas</returns>
    protected UnityUI.AlphaSplitAtlas GetUnitIconAtlas(string _atlasName)
    {
        // The atlas is always loaded as a character icon type.
        return m_UnitIconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
    }

    /// <summary>
    /// 画像ロード後に呼ばれる
    /// </summary>
    private void OnLoaded()
    {
        // Looks up the unit master again by unit id, because only the unit data is kept.
        var unitMaster = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(m_UnitData.unitId.ToString());

        //アイコン表示
        m_UnitIcon.InitUnitIcon_Type_Click(unitMaster.iconName, unitMaster.atlasName, GetUnitIconAtlas, OnClickDetail);
    }

    /// <summary>
    /// 受け取りコールバック
    /// </summary>
    public void OnClickRental()
    {
        //ポスト
        PostRentalUnit();
    }

    /// <summary>
    /// ユニット詳細表示
    /// </summary>
    public void OnClickDetail()
    {
        // An empty list opens the detail view with no action buttons.
        var buttonDatas = new List<ButtonData>();

        // Opens one sorting order above this popup so the detail view draws on top; it reads
        // m_CanvasSetting, which is only set between Initialize and OnPostClose.
        MenuManager.OpenPopup<UnitDetailView>(
            (v) => { v.Init(m_UnitData, PlayerManager.Instance.myData.playerId, PlayerManager.Instance.myData.userName, buttonDatas.ToArray(), false, m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder + 1, false, false, false); },
            POPUP_OFFSET,
            0.8f,
            MenuManager.eAnimType.FadeOnly,
            (d) => { }
            , null
        );
    }

    /// <summary>
    /// ユニットレンタルポスト
    /// </summary>
    private void PostRentalUnit()
    {
        // Blocks input while the request runs; both result callbacks close the guard.
        MenuManager.OpenTapGuard(0.5f);

        var api = new NetworkAPI_BarRentalUnit();
        // Only the unit id is sent; the price shown is not part of the request.
        api.Run(m_UnitData.unitId, OnSuccessRentalUnit, OnFailedRentalUnit);

    }

    /// <summary>
    /// レンタル成功
    /// </summary>
    /// <param name="api">api</param>
    private void OnSuccessRentalUnit(NetworkAPI_Base api)
    {
        // Closed before the alert opens so that the alert can take input.
        MenuManager.CloseTapGuard();
        // The reply is read as a dictionary of keys, not as a typed response.
        var dataDict = api.responce.GetResult();

        string tmpMessage = string.Empty;

        // 取得したレンタルユニットデータ
        Dictionary<string, object> getUnitDataDict = DataGetter.GetDictData<Dictionary<string, object>>(dataDict, "getUnitData");
        // When "getUnitData" is missing, tmpMessage stays empty and the alert opens with no text.
        if (getUnitDataDict != null)
        {
            // The unit id is read from the reply, not taken from m_UnitData.
            ulong unitId = DataGetter.GetDictData<ulong>(getUnitDataDict, "unitId");
            MasterUnit.MasterUnitData unitMaster = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(unitId.ToString());
            // Only this fixed message format is used; it is not looked up from the text table.
            tmpMessage += string.Format("{0}をレンタルしました", unitMaster.name);
        }

        //共通メッセージ
        MenuManager.Instance.OpenAlert(
            string.Empty
           ,tmpMessage
           ,TextGetter.Get("Popup_Yes")
           ,delegate (AlertDialog alert, AlertDialog.eButton which)
           {
               // The caller refreshes again when the alert button is pressed, and this popup is
               // dismissed right after the alert opens, without waiting for that button.
               m_OwnerUpdateDisp();
               alert.Dismiss();
           }
           ,null
           );

        //閉じる
        Dismiss();
    }
    /// <summary>
    /// レンタル失敗
    /// </summary>
    /// <param name="api">api</param>
    private void OnFailedRentalUnit(NetworkAPI_Base api)
    {
        // Closed before the error alert so it can take input; this popup stays open.
        MenuManager.CloseTapGuard();

        //レスポンスデータからポップアップデータを取得
        PopupData popupData = api.GetPopupData(true);

        // The button handler dismisses the alert and, if the popup data has a left-button URL,
        // moves to that screen; popupData is read before the alert opens.
        MenuManager.Instance.OpenAPIErrorAlert(
           api
           , delegate (AlertDialog alert, AlertDialog.eButton which)
           {
               alert.Dismiss();
               if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
               {
                   SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                   return;
               }
           }
           , null
           );
    }

    /// <summary>
    /// ポップアップの座標オフセット
    /// </summary>
    protected static readonly Vector3 POPUP_OFFSET = new Vector3(0f, 0f, -1000f);
}
