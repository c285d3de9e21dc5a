/*
 * A debug popup that lets a tester change account data through server calls and adjust some local
 * settings: item counts, all-unit level, player level, difficulty, owned and bought units,
 * avatars, tutorial progress, and the event system's drag threshold. OnPreShow sets up the
 * keyboard buttons and the drag-threshold slider, and OnPostShow rebuilds the three dropdowns with
 * their lookup lists. Each dropdown callback stores the chosen row in an mSelected field, and the
 * button handlers read that field later. Most button handlers show a confirmation alert, open the
 * tap guard, and run a NetworkAPI request. Its success handler updates PlayerManager or the header
 * and closes the guard, while OnErrorApiBase closes it on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// デバッグ機能関連
/// </summary>
public class DebugPopup : BasePopupView
{
    /// <summary>
    /// Pairs an item id sent to the server with the label shown in the item dropdown.
    /// </summary>
    class ItemInfo
    {
        public uint ItemId;
        public string ItemName;
    }

    /// <summary>
    /// Pairs the difficulty value sent to the server with the label shown in the difficulty
    /// dropdown.
    /// </summary>
    class DifficultyInfo
    {
        public uint DifficultyValue;
        public string DifficultyName;
    }

    /// <summary>
    /// チュートリアル進行度情報
    /// </summary>
    class TutorialStateInfo
    {
        /// <summary>
        /// Value passed to the tutorial-state change request for this row.
        /// </summary>
        public uint TutorialState;
        public string StateName;
    }

    /// <summary>
    /// Keeps a Slider and an InputField showing the same integer and reports each accepted change
    /// through one callback. The callback fires once per change, whichever control the user moved.
    /// </summary>
    [Serializable]
    public class SliderInput
    {
        /// <summary>
        /// Records which control started the change in progress, so that updates the handlers push
        /// into the other control are ignored.
        /// </summary>
        private enum eFactor
        {
            None,
            InputField,
            Slider,
        }

        [SerializeField]
        private Slider m_Slider = null;

        [SerializeField]
        private InputField m_Input = null;

        [SerializeField]
        private Button m_NativeKeyboardButton = null;

        private Action<int> m_OnChangeValue;

        /// <summary>
        /// Works as a re-entrancy guard: it is None between changes and set to the source control
        /// while one is being handled.
        /// </summary>
        private eFactor m_Factor;

        private int m_MinValue = 0;
        private int m_MaxValue = 0;

        public void Initialize(int min, int max, int current, System.Action<int> onChangeValue)
        {
            // Unity's Slider clamps its value to its range, so the range is set before the current
            // value.
            m_Slider.maxValue = max;
            m_Slider.minValue = min;
            m_MaxValue = max;
            m_MinValue = min;
            m_Slider.value = current;
            m_Input.text = current.ToString();

            // Removing before adding keeps one subscription per handler even when Initialize runs
            // on every show of the popup.
            m_Slider.onValueChanged.RemoveListener(OnChangeValueSlider);
            m_Slider.onValueChanged.AddListener(OnChangeValueSlider);

            m_Input.onEndEdit.RemoveListener(OnChangeValueInputText);
            m_Input.onEndEdit.AddListener(OnChangeValueInputText);

            m_OnChangeValue = onChangeValue;

            // Resets the guard so that a change interrupted earlier cannot block input from here
            // on.
            m_Factor = eFactor.None;

            m_NativeKeyboardButton.gameObject.SetActive(true);
        }

        private void OnChangeValueInputText(string text)
        {
            // Ignores the call if the slider handler is already running, which keeps the callback
            // from being reported twice.
            if (m_Factor != eFactor.None) return;
            m_Factor = eFactor.InputField;

            int parsed;
            // Text that does not parse as an int, such as "" or "1.5", is dropped and the guard is
            // released. The slider and callback keep their previous value.
            if (!int.TryParse(text, out parsed))
            {
                m_Factor = eFactor.None;
                return;
            }

            // Clamps to the Initialize range. With the drag-threshold range of 1 to 60, an entry
            // of 100 becomes 60 and an entry of 0 becomes 1.
            var val = Mathf.Max(m_MinValue, parsed);
            val = Mathf.Min(val, m_MaxValue);

            // Setting the slider raises onValueChanged, but OnChangeValueSlider returns early
            // because m_Factor is still InputField.
            m_Slider.value = val;
            OnCommonChangeValue(val);
        }

        private void OnChangeValueSlider(float value)
        {
            // Returns when the change came from the input field, because that path has just set
            // the slider value itself.
            if (m_Factor != eFactor.None) return;
            m_Factor = eFactor.Slider;

            // The float is truncated toward zero, so a slider value of 12.7 is reported as 12.
            var val = (int)value;
            m_Input.text = val.ToString();
            OnCommonChangeValue(val);
        }

        private void OnCommonChangeValue(int value)
        {
            if (m_OnChangeValue != null)
            {
                m_OnChangeValue(value);
            }

            // Releases the guard only after the callback has run, so any control updates made
            // inside the callback are also ignored.
            m_Factor = eFactor.None;
        }
    }

    [SerializeField]
    private Dropdown m_ItemDropdown;
    [SerializeField]
    private InputField m_ItemValue;
    [SerializeField]
    private InputField m_DragThreasInput;

    [SerializeField]
    private GameObject m_ItemObjNativeKeyboardBtn;
    [SerializeField]
    private GameObject m_DragThreasObjNativeKeyboardBtn;
    [SerializeField]
    private GameObject m_LevelobjNativeKeyboardBtn;
    [SerializeField]
    private GameObject m_PlayerLevelobjNativeKeyboardBtn;


    /// <summary>
    /// Bound in OnPreShow to EventSystem.current.pixelDragThreshold.
    /// </summary>
    [SerializeField]
    private SliderInput m_DragThresholdDebug = null;


    [SerializeField]
    private InputField m_ChangeLevelValue;
    [SerializeField]
    private InputField m_ChangePlayerLevelValue;


    [SerializeField]
    private Dropdown m_DifficultyDropdown = null;

    [SerializeField]
    private Dropdown m_TutorialStateDropdown = null;

    /// <summary> ユニットのMAXレベル </summary>
    private ushort unitMaxLevel { get { return 10; } }

    // 変更後のレベル
    ushort parseChangeLevel = 0;
    // 変更後のレベル(プレイヤー)
    ushort parseChangePlayerLevel = 0;


    /// <summary>
    /// Rebuilt on each show in OnPostShow. Its order must match the item dropdown's options,
    /// because the dropdown index is used directly as a list index.
    /// </summary>
    private List<ItemInfo> mItemList = new List<ItemInfo>();

    private List<DifficultyInfo> mDifficultyList = new List<DifficultyInfo>();

    private List<TutorialStateInfo> mTutorialStateList = new List<TutorialStateInfo>();


    /// <summary>
    /// Row used by the item request. It is set to the first row on every show, and later only by
    /// OnItemValueChanged.
    /// </summary>
    private ItemInfo mSelectedItemInfo;

    private DifficultyInfo mSelectedDifficultyInfo;

    private TutorialStateInfo mSelectedTutorialStateInfo;

    private string mAppLayerUrl;

    public override void OnPreShow()
    {
        m_ItemObjNativeKeyboardBtn.SetActive(true);
        m_LevelobjNativeKeyboardBtn.SetActive(true);
        m_DragThreasObjNativeKeyboardBtn.SetActive(true);
        m_PlayerLevelobjNativeKeyboardBtn.SetActive(true);

        // Allows a threshold from 1 to 60 pixels, starting at the event system's current value.
        // The callback writes each accepted value straight back to the global EventSystem, so the
        // change applies to all UI right away.
        m_DragThresholdDebug.Initialize(
            1
            , 60
            , EventSystem.current.pixelDragThreshold
            , (v) =>
            {
                EventSystem.current.pixelDragThreshold = v;
            }
        );
    }

    /// <summary>
    /// 表示後の処理
    /// </summary>
    public override void OnPostShow()
    {
        // Builds the lists and dropdowns here, after the popup is shown. Their mSelected fields
        // are valid only once these calls have run.
        InitCureGoldMenu();
        InitDifficultyMenu();
        InitTutorialStateMenu();
    }

    /// <summary>
    /// Close前処理.
    /// </summary>
    public override void OnPreClose()
    {
    }

    /// <summary>
    /// Close後処理.
    /// </summary>
    public override void OnPostClose()
    {
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// アイテム情報Dropdown初期か
    /// </summary>
    private void InitCureGoldMenu()
    {
        // Clearing first keeps the list from doubling each time the popup is shown again.
        mItemList.Clear();
        mItemList.Add(new ItemInfo() { ItemId = 100, ItemName = "無償ゴールド" });
        mItemList.Add(new ItemInfo() { ItemId = 102, ItemName = "有償ゴールドAndroid" });
        mItemList.Add(new ItemInfo() { ItemId = 201, ItemName = "ダンジョントロフィー" });
        mItemList.Add(new ItemInfo() { ItemId = 202, ItemName = "バトルメダル" });
        mItemList.Add(new ItemInfo() { ItemId = 211, ItemName = "初級トロフィー" });
        mItemList.Add(new ItemInfo() { ItemId = 212, ItemName = "中級トロフィー" });
        mItemList.Add(new ItemInfo() { ItemId = 213, ItemName = "上級トロフィー" });
        mItemList.Add(new ItemInfo() { ItemId = 301, ItemName = "火の魂" });
        mItemList.Add(new ItemInfo() { ItemId = 302, ItemName = "水の魂" });
        mItemList.Add(new ItemInfo() { ItemId = 303, ItemName = "木の魂" });

        // Options are added in list order, so option i shows mItemList[i]. OnItemValueChanged
        // depends on this when it indexes by the dropdown value.
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        for (int i = 0; i < mItemList.Count; i++)
        {
            options.Add(new Dropdown.OptionData(string.Format("{0}", mItemList[i].ItemName)));
        }

        // Replaces the previous options rather than adding to them, which matches the list that
        // was just cleared and refilled.
        m_ItemDropdown.ClearOptions();
        m_ItemDropdown.AddOptions(options);

        // 値に変更があった場合のイベントを登録
        m_ItemDropdown.onValueChanged.RemoveAllListeners();
        m_ItemDropdown.onValueChanged.AddListener(OnItemValueChanged);

        // 初期化時点では、0を指定
        mSelectedItemInfo = mItemList[0];
    }

    /// <summary>
    /// 難易度変更情報Dropdown初期化
    /// </summary>
    private void InitDifficultyMenu()
    {
        // Uses the same clear-refill-bind pattern as the item menu. DifficultyValue runs from 1 to
        // 4 in dropdown order.
        mDifficultyList.Clear();
        mDifficultyList.Add(new DifficultyInfo() { DifficultyValue = 1, DifficultyName = "初級" });
        mDifficultyList.Add(new DifficultyInfo() { DifficultyValue = 2, DifficultyName = "中級" });
        mDifficultyList.Add(new DifficultyInfo() { DifficultyValue = 3, DifficultyName = "上級" });
        mDifficultyList.Add(new DifficultyInfo() { DifficultyValue = 4, DifficultyName = "特級" });

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        for (int i = 0; i < mDifficultyList.Count; i++)
        {
            options.Add(new Dropdown.OptionData(string.Format("{0}", mDifficultyList[i].DifficultyName)));
        }

        m_DifficultyDropdown.ClearOptions();
        m_DifficultyDropdown.AddOptions(options);

        // 値に変更があった場合のイベントを登録
        m_DifficultyDropdown.onValueChanged.RemoveAllListeners();
        m_DifficultyDropdown.onValueChanged.AddListener(OnDifficultyValueChanged);

        // 初期化時点では、0を指定
        mSelectedDifficultyInfo = mDifficultyList[0];
    }

    /// <summary>
    /// チュートリアル進行度Dropdown初期化
    /// </summary>
    private void InitTutorialStateMenu()
    {
        // TutorialState values are not contiguous (20 to 70 in steps of 10, then 80 to 83, then
        // 100). They are sent exactly as written, so the dropdown index is never used as the state
        // value.
        mTutorialStateList.Clear();
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 20, StateName = "ダウンロード完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 30, StateName = "チュートリアルコース1完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 40, StateName = "チュートリアルコース2完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 50, StateName = "チュートリアルコース3完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 60, StateName = "チュートリアルコース4完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 70, StateName = "チュートリアルコース5完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 80, StateName = "ガチャ1回目完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 81, StateName = "ガチャ2回目完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 82, StateName = "ガチャ3回目完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 83, StateName = "ガチャ4回目完了" });
        mTutorialStateList.Add(new TutorialStateInfo() { TutorialState = 100, StateName = "チュートリアル完了" });

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        for (int i = 0; i < mTutorialStateList.Count; i++)
        {
            options.Add(new Dropdown.OptionData(string.Format("{0}", mTutorialStateList[i].StateName)));
        }

        m_TutorialStateDropdown.ClearOptions();
        m_TutorialStateDropdown.AddOptions(options);

        // 値に変更があった場合のイベントを登録
        m_TutorialStateDropdown.onValueChanged.RemoveAllListeners();
        m_TutorialStateDropdown.onValueChanged.AddListener(OnTutorialStateValueChanged);

        // 初期化時点では、0を指定
        mSelectedTutorialStateInfo = mTutorialStateList[0];
    }

    /// <summary>
    /// アイテム付与DropDown値変更
    /// </summary>
    /// <param name="index"></param>
    private void OnItemValueChanged(int index)
    {
        // The index comes from the dropdown, whose options were built from mItemList in the same
        // order, so it stays in range.
        mSelectedItemInfo = mItemList[index];
    }

    /// <summary>
    /// 難易度変更DropDown値変更
    /// </summary>
    /// <param name="index"></param>
    private void OnDifficultyValueChanged(int index)
    {
        mSelectedDifficultyInfo = mDifficultyList[index];
    }

    /// <summary>
    /// DropDown値変更
    /// </summary>
    /// <param name="index"></param>
    private void OnTutorialStateValueChanged(int index)
    {
        mSelectedTutorialStateInfo = mTutorialStateList[index];
    }
    #region  クリックイベント

    /// <summary>
    /// アイテム付与ボタンイベント
    /// </summary>
    public void OnClickCureItem()
    {
        // Whitespace-only input counts as empty. For a non-numeric value, ConnectCureItemApi still
        // runs later, and its failed parse sends 0.
        if (string.IsNullOrEmpty(TorokkoUtil.GetRemoveSpace(m_ItemValue.text)))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                "エラー"
                , "個数を入力してください"
                , "OK"
                , (alert, which) =>
                {
                    alert.Dismiss();
                }
            );
            return;
        }

        PlayerManager.Instance.GetUserCreateToken();


        // The request runs only if OK is pressed. Cancel has no handler and simply closes the
        // alert. The message shows the raw input text, not the parsed number.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "アイテム更新"
            , string.Format("以下のアイテム数を更新します\n\nItemId: {0} {1} {2}個", mSelectedItemInfo.ItemId, mSelectedItemInfo.ItemName, m_ItemValue.text)
            , "OK"
            , (alert, which) =>
            {
                alert.Dismiss();
                ConnectCureItemApi();
            }
            , "Cancel"
            , null
            );
    }

    /// <summary>
    /// レベル変更ボタンイベント
    /// </summary>
    public void OnClickLevelChange()
    {
        if (string.IsNullOrEmpty(TorokkoUtil.GetRemoveSpace(m_ChangeLevelValue.text)))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                "エラー"
                , "変更したいレベルを入力してください"
                , "OK"
                , (alert, which) =>
                {
                    alert.Dismiss();
                }
            );
            return;
        }

        // Reset first so that a failed parse leaves 0, which ConnectChangeLevelApi rejects. For
        // example, "abc" or "70000" (beyond the ushort range) both give 0.
        parseChangeLevel = 0;
        ushort.TryParse(m_ChangeLevelValue.text, out parseChangeLevel);

        // Range checking to 1 to unitMaxLevel happens inside ConnectChangeLevelApi, not here.
        ConnectChangeLevelApi();
    }

    /// <summary>
    /// プレイヤーレベル変更ボタンイベント
    /// </summary>
    public void OnClickPlayerLevelChange()
    {
        if (string.IsNullOrEmpty(TorokkoUtil.GetRemoveSpace(m_ChangePlayerLevelValue.text)))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                "エラー"
                , "変更したいプレイヤーレベルを入力してください"
                , "OK"
                , (alert, which) =>
                {
                    alert.Dismiss();
                }
            );
            return;
        }

        // Same reset-then-parse rule as the unit level: a failed or out-of-range ushort parse
        // leaves 0, which ConnectChangePlayerLevelApi rejects. No upper bound is checked on the
        // client.
        parseChangePlayerLevel = 0;
        ushort.TryParse(m_ChangePlayerLevelValue.text, out parseChangePlayerLevel);

        ConnectChangePlayerLevelApi();
    }

    /// <summary>
    /// 難易度変更ボタンイベント
    /// </summary>
    public void OnClickChangeDifficulty()
    {
        // Sends the row last chosen in the difficulty dropdown without asking for confirmation.
        // That is the first row if the dropdown was never changed after the popup was shown.
        ConnectChangeDifficultyApi();
    }

    /// <summary>
    /// ユーザーデータ保存ボタンイベント
    /// </summary>
    public void OnClickSaveButton()
    {
        // Opens a separate SavePopup and calls its Init from the open callback.
        MenuManager.OpenPopup<SavePopup>((v) =>
        {
            v.Init();
        });
    }

    /// <summary>
    /// タイトルに戻るボタンイベント
    /// </summary>
    public void OnClickTitleBackButton()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
             "タイトルに戻る"
             , "タイトルに戻りますか?"
             , "はい"
             , (alert, which) =>
             {
                 alert.Dismiss();
                 // Passing false to the title transition is handed to SceneControlManager
                 // unchanged.
                 SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false);
             }
             , "いいえ"
             , (alert, which) =>
             {
                 alert.Dismiss();
             }
         );
    }

    /// <summary>
    /// 所持ユニット初期化ボタンイベント
    /// </summary>
    public void OnClickInitHaveUnitButton()
    {
        // The reset request runs only after OK. On success, the unit list is replaced and the
        // release-unit data is rebuilt rather than updated.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "所持ハンター初期化"
            , "所持しているハンターを初期化しますか？"
            , "OK"
            , (alert, which) =>
            {
                alert.Dismiss();
                InitHaveUnitApi();
            }
            , "Cancel"
            , null
            );
    }

    /// <summary>
    /// 全ユニット付与ボタンイベント
    /// </summary>
    public void OnClickSendAllUnitButton()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "全ハンター付与"
            , "全てのハンターを付与しますか？"
            , "OK"
            , (alert, which) =>
            {
                alert.Dismiss();
                SendAllUnitApi();
            }
            , "Cancel"
            , null
            );
    }

    /// <summary>
    /// 全ユニットアバター付与ボタンイベント
    /// </summary>
    public void OnClickSendAllUnitAvatarButton()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "全ハンター付与"
            , "全てのハンターを付与しますか？"
            , "OK"
            , (alert, which) =>
            {
                alert.Dismiss();
                SendAllUnitAvatarApi();
            }
            , "Cancel"
            , null
            );
    }

    /// <summary>
    /// 購入ユニットを初期化
    /// </summary>
    public void OnClickInitBuyUnitButton()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "スカウト購入数初期化"
            , "スカウト購入数を初期化しますか？"
            , "OK"
            , (alert, which) =>
            {
                alert.Dismiss();
                InitBuyUnitApi();
            }
            , "Cancel"
            , null
            );
    }


    /// <summary>
    /// アイテム数ネイティブキーボード
    /// </summary>
    public void OnClickItemNativeKeyboard()
    {
        // All four keyboard buttons open a number-pad keyboard seeded with the field's current
        // text. Each routes its result through a callback that accepts only closed states.
        InputManager.StartOpenKeyboard(m_ItemValue.text, InputManager.eKeyboardType.NumberPad, ItemNativeKeyboardCallback, false, -1, TextGetter.Get("Keyboard_Send_Message_Default"));
    }

    /// <summary>
    /// ドラッグ閾値ネイティブキーボード
    /// </summary>
    public void OnClickDragThreasNativeKeyboard()
    {
        InputManager.StartOpenKeyboard(m_DragThreasInput.text, InputManager.eKeyboardType.NumberPad, DragThreasNativeKeyboardCallback, false, -1, TextGetter.Get("Keyboard_Send_Message_Default"));
    }

    /// <summary>
    /// レベル数ネイティブキーボード
    /// </summary>
    public void OnClickLevelNativeKeyboard()
    {
        InputManager.StartOpenKeyboard(m_ChangeLevelValue.text, InputManager.eKeyboardType.NumberPad, LevelNativeKeyboardCallback, false, -1, TextGetter.Get("Keyboard_Send_Message_Default"));
    }

    /// <summary>
    /// レベル数ネイティブキーボード(プレイヤー)
    /// </summary>
    public void OnClickPlayerLevelNativeKeyboard()
    {
        InputManager.StartOpenKeyboard(m_ChangePlayerLevelValue.text, InputManager.eKeyboardType.NumberPad, PlayerLevelNativeKeyboardCallback, false, -1, TextGetter.Get("Keyboard_Send_Message_Default"));
    }

    #endregion

    #region API接続

    /// <summary>
    /// アイテム付与API
    /// </summary>
    private void ConnectCureItemApi()
    {
        // The guard blocks taps until OnSuccessCureItemApi or OnErrorApiBase closes it.
        MenuManager.OpenTapGuard();

        // A parse failure leaves 0, so "1.5" or "" sends a count of 0. Negative numbers such as
        // "-5" parse and are sent as written.
        int value = 0;
        int.TryParse(m_ItemValue.text, out value);



        NetworkAPI_DummyCureItem api = new NetworkAPI_DummyCureItem();
        api.Run(mSelectedItemInfo.ItemId, value, OnSuccessCureItemApi, OnErrorApiBase);
    }

    /// <summary>
    /// アイテム付与API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessCureItemApi(NetworkAPI_Base api)
    {
        // Closes the guard and refreshes the header's gold before showing the server's "message"
        // string in the result alert.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderUserGold();

        Dictionary<string, object> dict = api.responce.GetResult();
        string mes = DataGetter.GetDictData<string>(dict, "message", false);

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "アイテム付与"
            , mes
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }


    /// <summary>
    /// レベル変更API
    /// </summary>
    private void ConnectChangeLevelApi()
    {
        // parseChangeLevel is a ushort, so the <= 0 test only catches 0. With unitMaxLevel at 10,
        // any value from 1 to 10 passes: 0 and 11 are rejected, and 10 goes through.
        if (parseChangeLevel <= 0 || parseChangeLevel > unitMaxLevel)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                "レベル変更"
                , String.Format("1〜{0}の数値を入力してください", unitMaxLevel)
                , "OK"
                , (alert, which) =>
                {
                    alert.Dismiss();
                }
            );
            return;
        }

        // Confirms before sending. The alert shows the raw field text, while the request uses the
        // parsed value.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                "レベル変更"
                , String.Format("所持している全てのキャラの\nレベルを{0}に変更します", m_ChangeLevelValue.text)
                , "OK"
                , (alert, which) =>
                {
                    alert.Dismiss();

                    MenuManager.OpenTapGuard();

                    // The guard is opened inside the OK handler, so Cancel leaves the screen
                    // unguarded and sends nothing.
                    NetworkAPI_DummyChangeAllUnitLevel api = new NetworkAPI_DummyChangeAllUnitLevel();
                    api.Run(parseChangeLevel, OnSuccessChangeLevelApi, OnErrorApiBase);
                }
                , "Cancel"
                , null
            );
    }

    /// <summary>
    /// プレイヤーレベル変更API
    /// </summary>
    private void ConnectChangePlayerLevelApi()
    {
        // Only 0 reaches this branch, which covers empty-after-trim, non-numeric and out-of-range
        // ushort entries.
        if (parseChangePlayerLevel <= 0)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                "プレイヤーレベル変更"
                , "正しい数値を入力してください"
                , "OK"
                , (alert, which) =>
                {
                    alert.Dismiss();
                }
            );
            return;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                "プレイヤーレベル変更"
                , String.Format("プレイヤーレベルを{0}に変更します", m_ChangePlayerLevelValue.text)
                , "OK"
                , (alert, which) =>
                {
                    alert.Dismiss();

                    MenuManager.OpenTapGuard();

                    NetworkAPI_DummyChangeUserLevel api = new NetworkAPI_DummyChangeUserLevel();
                    api.Run(parseChangePlayerLevel, OnSuccessChangePlayerLevelApi, OnErrorApiBase);
                }
                , "Cancel"
                , null
            );
    }

    /// <summary>
    /// レベル変更API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessChangeLevelApi(NetworkAPI_Base api)
    {
        // Replaces the cached unit list from the response's "userUnitList", then updates the
        // release-unit data that depends on it. The tap guard is closed only after both updates.
        PlayerManager.Instance.UpdateUserUnitList(DataGetter.GetDictData<List<object>>(api.responce.GetResult(), "userUnitList", false));
        PlayerManager.Instance.UpdateReleaseUnitDatas();
        MenuManager.CloseTapGuard();

        Dictionary<string, object> dict = api.responce.GetResult();
        string mes = DataGetter.GetDictData<string>(dict, "message", false);

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "レベル変更"
            , mes
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }

    /// <summary>
    /// プレイヤーレベル変更API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessChangePlayerLevelApi(NetworkAPI_Base api)
    {
        Dictionary<string, object> dict = api.responce.GetResult();
        // Expects a "userData" dictionary in the response and passes it to PlayerManager before
        // the header is redrawn from it.
        PlayerManager.Instance.UpdateMyData(dict["userData"] as Dictionary<string, object>);

        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();

        // Uses a fixed client message unless the server returns its own "message".
        string mes = "プレイヤーレベルを変更しました。";
        if (api.responce.GetResult().ContainsKey("message"))
        {
            mes = DataGetter.GetDictData<string>(dict, "message", false);
        }


        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "プレイヤーレベル変更"
            , mes
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }

    /// <summary>
    /// 所持ユニット初期化API
    /// </summary>
    private void InitHaveUnitApi()
    {
        MenuManager.OpenTapGuard();

        NetworkAPI_DummyInitHaveUnit api = new NetworkAPI_DummyInitHaveUnit();
        api.Run(OnSuccessInitHaveUnitApi, OnErrorApiBase);
    }

    /// <summary>
    /// 所持ユニット初期化API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessInitHaveUnitApi(NetworkAPI_Base api)
    {
        // Unlike the level and grant handlers, this calls ReCreateReleaseUnitDatas, which rebuilds
        // the release-unit data after owned units are reset.
        PlayerManager.Instance.UpdateUserUnitList(DataGetter.GetDictData<List<object>>(api.responce.GetResult(), "userUnitList", false));
        PlayerManager.Instance.ReCreateReleaseUnitDatas();
        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "所持ハンター初期化"
            , "初期化しました"
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }

    /// <summary>
    /// 全ユニット付与API
    /// </summary>
    private void SendAllUnitApi()
    {
        MenuManager.OpenTapGuard();

        NetworkAPI_DummySendAllUnit api = new NetworkAPI_DummySendAllUnit();
        api.Run(OnSuccessSendAllUnitApi, OnErrorApiBase);
    }

    /// <summary>
    /// 全ユニット付与API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessSendAllUnitApi(NetworkAPI_Base api)
    {
        // Same refresh order as the level change: unit list first, then the release-unit data,
        // then the guard is closed.
        PlayerManager.Instance.UpdateUserUnitList(DataGetter.GetDictData<List<object>>(api.responce.GetResult(), "userUnitList", false));
        PlayerManager.Instance.UpdateReleaseUnitDatas();
        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "全ハンター付与"
            , "付与しました"
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }

    /// <summary>
    /// 全ユニットアバター付与API
    /// </summary>
    private void SendAllUnitAvatarApi()
    {
        MenuManager.OpenTapGuard();

        NetworkAPI_DummySendAllUnitAvatar api = new NetworkAPI_DummySendAllUnitAvatar();
        api.Run(OnSuccessSendAllUnitAvatarApi, OnErrorApiBase);
    }

    /// <summary>
    /// 全ユニットアバター付与API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessSendAllUnitAvatarApi(NetworkAPI_Base api)
    {
        // Avatars come back in "userItemList", so the item list is refreshed instead of the unit
        // list.
        PlayerManager.Instance.UpdateUserItemList(DataGetter.GetDictData<List<object>>(api.responce.GetResult(), "userItemList", false));
        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "全アバター付与"
            , "付与しました"
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }

    /// <summary>
    /// 購入ユニットの初期化API
    /// </summary>
    private void InitBuyUnitApi()
    {
        MenuManager.OpenTapGuard();

        NetworkAPI_DummyInitBuyUnit api = new NetworkAPI_DummyInitBuyUnit();
        api.Run(OnSuccessInitBuyUnitApi, OnErrorApiBase);
    }

    /// <summary>
    /// 購入ユニットの初期化API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessInitBuyUnitApi(NetworkAPI_Base api)
    {
        // Refreshes the unit list and release-unit data from the response, although the visible
        // action resets scout purchase counts.
        PlayerManager.Instance.UpdateUserUnitList(DataGetter.GetDictData<List<object>>(api.responce.GetResult(), "userUnitList", false));
        PlayerManager.Instance.UpdateReleaseUnitDatas();

        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "スカウト購入数初期化"
            , "初期化しました"
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }


    /// <summary>
    /// 難易度変更API
    /// </summary>
    public void ConnectChangeDifficultyApi()
    {
        MenuManager.OpenTapGuard();

        NetworkAPI_DummyChangeDifficulty api = new NetworkAPI_DummyChangeDifficulty();
        // Reads mSelectedDifficultyInfo when the request is built, so it is set only after
        // OnPostShow has run.
        api.Run(mSelectedDifficultyInfo.DifficultyValue, OnSuccessChangeDifficultyApi, OnErrorApiBase);
    }

    /// <summary>
    /// 難易度変更成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessChangeDifficultyApi(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "難易度変更"
            , "変更しました"
            , "OK"
            ,
            (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }

    /// <summary>
    /// APIエラー
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorApiBase(NetworkAPI_Base api)
    {
        // Closes the guard, then reads the error popup text and button label from the request's
        // PopupData for a system alert.
        MenuManager.CloseTapGuard();
        PopupData popupData = api.GetPopupData(true);
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(
            TextGetter.Get("Popup_Head_Error")
            , popupData.message
            , popupData.leftBtnName
            , (alert, which) =>
            {
                alert.Dismiss();
            }
            , null);
    }

    #endregion

    #region ネイティブキーボード

    /// <summary>
    /// ネイティブキーボードコールバック
    /// </summary>
    /// <param name="keyboardInfo"></param>
    private void ItemNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // Only a normal close or an interrupted close copies text back. In any other keyboard
        // state the field is left as it was.
        if ((keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK) && (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption))
        {
            return;
        }

        OnInputChangeItemValue(keyboardInfo.text);
    }

    /// <summary>
    /// ネイティブキーボードコールバック
    /// </summary>
    /// <param name="keyboardInfo"></param>
    private void DragThreasNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        if ((keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK) && (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption))
        {
            return;
        }

        OnInputChangeDragThreas(keyboardInfo.text);
    }

    /// <summary>
    /// ネイティブキーボードコールバック
    /// </summary>
    /// <param name="keyboardInfo"></param>
    private void LevelNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        if ((keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK) && (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption))
        {
            return;
        }

        OnInputChangeLevelValue(keyboardInfo.text);
    }

    /// <summary>
    /// ネイティブキーボードコールバック(プレイヤー)
    /// </summary>
    /// <param name="keyboardInfo"></param>
    private void PlayerLevelNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        if ((keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK) && (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption))
        {
            return;
        }

        OnInputChangePlayerLevelValue(keyboardInfo.text);
    }

    #endregion

    /// <summary>
    /// 文字入力欄変更イベント
    /// </summary>
    /// <param name="text"></param>
    public void OnInputChangeItemValue(string text)
    {
        // Both the native keyboard and the input field's change event route text through
        // OnInputChar, so the same character filter applies to either input path.
        OnInputChar(text, m_ItemValue);
    }

    /// <summary>
    /// 文字入力欄変更イベント
    /// </summary>
    /// <param name="text"></param>
    public void OnInputChangeDragThreas(string text)
    {
        OnInputChar(text, m_DragThreasInput);
    }

    /// <summary>
    /// 文字入力欄変更イベント
    /// </summary>
    /// <param name="text"></param>
    public void OnInputChangeLevelValue(string text)
    {
        OnInputChar(text, m_ChangeLevelValue);
    }

    /// <summary>
    /// 文字入力欄変更イベント(プレイヤー)
    /// </summary>
    /// <param name="text"></param>
    public void OnInputChangePlayerLevelValue(string text)
    {
        OnInputChar(text, m_ChangePlayerLevelValue);
    }

    /// <summary>
    /// 文字入力処理
    /// </summary>
    /// <param name="text"></param>
    /// <param name="input"></param>
    private void OnInputChar(string text, InputField input)
    {
        // Stores the text after TorokkoUtil.GetRemoveEnvironmentChar has processed it, not the raw
        // input.
        input.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    /// <summary>
    /// テスト用:洞窟プレハブ削除
    /// </summary>
    public void OnClickDeleteCaveModel()
    {
        // Builds the directory path from the relative path "android/dungeon/" and deletes that
        // directory through FileManager, with no confirmation.
        string path = Util.MakeDownloadDataPath("android/dungeon/");
        FileManager.DeleteDirectory(path);
    }

    /// <summary>
    /// チュートリアル進行度初期化ボタンイベント
    /// </summary>
    public void OnClickTutorialReset()
    {
        // Resetting and setting tutorial progress both end in OnSuccessTutorialStateChangeApi,
        // which sends the player back to the title screen.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "チュートリアル進行度変更"
            , "チュートリアルの進行度をリセットしますか？\n(タイトルに戻ります)"
            , "OK"
            , (alert, which) =>
            {
                alert.Dismiss();
                MenuManager.OpenTapGuard();
                NetworkAPI_DummyInitTutorialState api = new NetworkAPI_DummyInitTutorialState();
                api.Run(OnSuccessTutorialStateChangeApi, OnErrorApiBase);
            }
            , "Cancel"
            , null
            );
    }

    /// <summary>
    /// チュートリアル進行度変更ボタンイベント
    /// </summary>
    public void OnClickChangeTutorialState()
    {
        // The confirmation text and the request both read the same selected row, so the name shown
        // matches the state that is sent.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            "チュートリアル進行度変更"
            , string.Format("チュートリアルの進行度を{0}に変更しますか？\n(タイトルに戻ります)", mSelectedTutorialStateInfo.StateName)
            , "OK"
            , (alert, which) =>
            {
                alert.Dismiss();
                MenuManager.OpenTapGuard();
                NetworkAPI_DummyChangeTutorialState api = new NetworkAPI_DummyChangeTutorialState();
                api.Run(mSelectedTutorialStateInfo.TutorialState, OnSuccessTutorialStateChangeApi, OnErrorApiBase);
            }
            , "Cancel"
            , null
            );
    }

    /// <summary>
    /// チュートリアル状態変更API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessTutorialStateChangeApi(NetworkAPI_Base api)
    {
        // Closes the guard before leaving for the title screen.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false);
    }

    /// <summary>
    /// クラッシュ
    /// </summary>
    public void OnClickCrash()
    {
        // Starts a coroutine that never ends by itself. It keeps growing a string until the
        // process can no longer allocate memory.
        StartCoroutine(Crasher());
    }

    private IEnumerator Crasher()
    {
        var cash = "crash";

        while (true)
        {
            // Doubles the string once per frame: 5 characters, then 10, then 20, so after n frames
            // the length is 5 × 2^n.
            cash += cash;
            yield return null;
        }
    }


}
