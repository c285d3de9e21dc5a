/*
 * Team-formation list item that shows a unit icon, its four commands and a change button. Init
 * stores the change callback and the interactable flag, sets the unable text, and then calls
 * Initialize. Initialize hides the change button for slot 0. For a null unit it clears and hides
 * everything; otherwise it runs the base initialization and then builds the command buttons from
 * m_MstData. Pressing the change button passes this item to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 編成画面で使用する変更ボタン付きのアイテムスクリプト
/// </summary>
public class SelectChangeItem : BaseUnitListItem
{
    #region 変数.
    [SerializeField]
    private GameObject m_ObjChangeBtn;

    [SerializeField]
    private GameObject m_ObjChangeBtnShadow;

    [SerializeField]
    private TorokkoButton m_BtnSelectChange;

    [SerializeField]
    private TorokkoButton m_BtnSelectChangeArrow;

    [SerializeField]
    private GameObject m_ObjCommandRoot;

    [SerializeField]
    private List<UnitCommandButton> m_CommandButtonList;

    [SerializeField]
    private Text m_TxtUnAbleSelect;

    /// <summary>
    /// Receives this item when the change button is pressed. It is called without a null check, so
    /// Init must run before any click.
    /// </summary>
    private Action<object> m_SelectChangeCallback;

    /// <summary>
    /// When true, ActiveChangeBtn hides and disables the change button whatever state was
    /// requested.
    /// </summary>
    private bool m_IsAnimation;

    /// <summary>
    /// Controls only whether the change and arrow buttons can be pressed. Visibility is decided
    /// separately from the slot index.
    /// </summary>
    private bool m_IsAbleChangeBtn = true;
    #endregion

    #region プロパティ.
    public int Index { get; private set; }

    public UserUnitData UserUnitData { get { return m_UserUnitData; } }
    #endregion

    #region 内部メソッド.
    /// <summary>
    /// The callback and flag are stored before Initialize runs, because Initialize calls
    /// ActiveChangeBtn, which reads m_IsAbleChangeBtn.
    /// </summary>
    public void Init(int _index, UserUnitData _data, bool _isAbleChangeBtn, string _unableChangeText, Func<string, AlphaSplitAtlas> _getAtlas, Action<object> _selectChangeCallback)
    {
        m_SelectChangeCallback = _selectChangeCallback;
        m_IsAbleChangeBtn = _isAbleChangeBtn;

        if (m_TxtUnAbleSelect != null)
        {
            // メニューアイテムが作られた瞬間はm_TxtUnAbleSelectがnullになるので、ここで更新
            m_TxtUnAbleSelect.text = _unableChangeText;
        }

        Initialize(_index, _data, _getAtlas);
    }

    public override void Initialize(int _index, UserUnitData _data, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        Index = _index;
        // Slot 0 never shows the change button. Any other slot shows it unless m_IsAnimation is
        // set; for example, index 2 shows it.
        ActiveChangeBtn(_index != 0);

        // A null unit leaves an empty slot: the icon and commands are hidden and the base
        // initialization is skipped.
        if (_data == null)
        {
            m_UserUnitData = null;
            m_UnitIcon.gameObject.SetActive(false);
            m_ObjCommandRoot.gameObject.SetActive(false);
            return;
        }

        m_UnitIcon.gameObject.SetActive(true);
        m_ObjCommandRoot.gameObject.SetActive(true);

        // Must run before SetCommands, which reads m_MstData and m_UserUnitData.
        base.Initialize(_index, _data, _getAtlas);
        SetIconDefaultColor();
        SetCommands(m_MstData);
    }

    private void SetCommands(MasterUnit.MasterUnitData _md)
    {
        List<UnitCommandButtonData> tmpList = new List<UnitCommandButtonData>();

        // Slots 0 and 1 are normal commands and slots 2 and 3 are special. The list always ends
        // with four entries, so both commandIdList and m_CommandButtonList need at least four
        // items.
        SetCommandsListData(_md, false, 0, ref tmpList);
        SetCommandsListData(_md, false, 1, ref tmpList);
        SetCommandsListData(_md, true, 2, ref tmpList);
        SetCommandsListData(_md, true, 3, ref tmpList);

        for (int ii = 0; ii < tmpList.Count; ++ii)
        {
            // ※編成表示では要求されていないため制限情報を渡さない
            m_CommandButtonList[ii].SetData(tmpList[ii], null);
        }
    }

    /// <summary>
    /// Appends a button-data object and then initializes it for the command at _index. Initializing
    /// after the Add still works because the list holds the same reference.
    /// </summary>
    private void SetCommandsListData(MasterUnit.MasterUnitData _md, bool _isSpecial, uint _index, ref List<UnitCommandButtonData> _cList)
    {
        UnitCommandButtonData tmpData = new UnitCommandButtonData();
        _cList.Add(tmpData);

        uint commandID = _md.commandIdList[(int)_index];
        // 英雄3（４つ目の独自コマンド）のロックフラグはユーザーデータから計算する
        bool lockFlg = (_index == TorokkoConst.LAST_COMMAND_INDEX) ? m_UserUnitData.level < TorokkoConst.UNLOCK_LAST_COMMAND_LEVEL : false;
        byte lockRarity = _md.rarity;
        tmpData.Initialize(commandID, _isSpecial, lockFlg, lockRarity);
    }

    /// <summary>
    /// 押されたときに呼び出される.
    /// </summary>
    public void OnClickSelectChange()
    {
        m_SelectChangeCallback(this);
    }

    /// <summary>
    /// 変更ボタンの非表示・表示.
    /// 内部的にボタンを有効化・無効化する.
    /// </summary>
    /// <param name="_active">true:表示 false:非表示.</param>
    private void ActiveChangeBtn(bool _active)
    {
        if (m_IsAnimation)
        {
            _active = false;
        }

        m_ObjChangeBtn.SetActive(_active);
        m_ObjChangeBtnShadow.SetActive(_active);

        m_BtnSelectChange.enabled = _active;
        // Visibility and enabled state follow _active, while interactability follows
        // m_IsAbleChangeBtn, so a visible button can still refuse presses.
        m_BtnSelectChange.interactable = m_IsAbleChangeBtn;

        if (m_BtnSelectChangeArrow != null)
        {
            m_BtnSelectChangeArrow.interactable = m_IsAbleChangeBtn;
        }
    }
    #endregion
}
