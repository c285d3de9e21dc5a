/*
 * Shows a compact unit profile inside a popup. Init fills in the level, the type and element
 * icons, four command buttons, the first ability, an optional selection number and a rental
 * countdown, then restarts the name and status animations. The 3D model is handled separately:
 * Init only records in m_IsModelReload whether the unit changed, and InitModel or
 * ModelShowInitialize build the model through m_AppealUnit afterwards. While not loading, Update
 * replays the appeal animation every five seconds and refreshes the rental countdown each frame
 * for rental units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニット詳細ポップアップ(ミニ)プロフィール
/// </summary>
public class UnitDetailProfileMini : UnitDetailProfileBase
{
    //==============================================================

    [SerializeField]
    private GameObject m_ShowRoot;

    [SerializeField]
    private Transform m_ModelParent;

    [SerializeField]
    private Text m_UnitLvTxt;

    [SerializeField]
    protected Image m_UnitType;

    [SerializeField]
    protected Image m_Element;

    [SerializeField]
    private List<UnitCommandButtonMini> m_CommandButtonMiniList;

    [SerializeField]
    protected Image m_AbilityHeadImage;

    [SerializeField]
    private Text m_AbilityTxt;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_SelectNumImage;

    [SerializeField]
    private GameObject m_RootRental;

    [SerializeField]
    private Text m_RentalLeftTimeText;

    [SerializeField]
    private GameObject m_RootRentalEnable;

    [SerializeField]
    private GameObject m_RootRentalDisable;

    [SerializeField]
    private AppealUnit m_AppealUnit;

    [SerializeField]
    private GameObject m_NameRoot = null;

    [SerializeField]
    private GameObject m_StatusRoot = null;

    [SerializeField]
    private Animator m_NameAnimator;

    [SerializeField]
    private Animator m_StatusAnimator;

    [SerializeField]
    private AnimatorControl m_NameAnimatorControl;

    [SerializeField]
    private AnimatorControl m_StatusAnimatorControl;

    /// <summary>
    /// Set by Init and called from the model load callback just before the model root is shown.
    /// </summary>
    Action m_LoadCompCharaModel;
    private bool m_IsModelReload = false;

    //==============================================================

    private GameObject m_OldNameObj = null;
    private GameObject m_OldStatusObj = null;

    /// <summary>
    /// While this is true, Update skips both the appeal replay and the rental refresh.
    /// mIntervalAnim accumulates seconds toward the next appeal replay.
    /// </summary>
    private bool mIsLoading = false;
    private float mIntervalAnim = 0f;

    //==============================================================

    // 構築時の追加処理
    void Awake()
    {
        // Each animator gets a finish event that calls OnAnimatorDisabled, and each one is skipped
        // when it is not assigned.
        if (m_NameAnimator != null)
            AnimationUtility.AddEventOnFinished(m_NameAnimator, "OnAnimatorDisabled");

        if (m_StatusAnimator != null)
            AnimationUtility.AddEventOnFinished(m_StatusAnimator, "OnAnimatorDisabled");
    }

	// 更新処理
	void Update()
	{
        if( false == mIsLoading)
        {
            mIntervalAnim += Time.deltaTime;
            // After five accumulated seconds the timer resets, and an appeal animation starts
            // unless one is already playing, judged by the current animation name starting with
            // appeal.
            if( 5.0f <= mIntervalAnim )
            {
                mIntervalAnim = 0.0f;
                AnimationData data = m_AppealUnit.NowPlayAnimationData;
                if (data == null || !data.Anim.StartsWith("appeal"))
                {
                    m_AppealUnit.PlayAnimation(AppealUnit.eAnimation.Appeal);
                }
            }

            if (m_UnitData != null && m_UnitData.rentalFlag == 1 && m_UnitData.UserUnitId != 0)
            {
                UpdateRentalTime();
            }
        }
	}

    /// <summary>
    /// Destory呼び出し時の追加処理
    /// </summary>
    protected override void OnDestroyMethod()
    {
        base.OnDestroyMethod();
    }

    //==============================================================

    /// <summary> 初期化。強化、進化、合成の時に使用 </summary>
    public void Init(UserUnitData _unitData, int _index = 0, Action _loadCompCharaModel = null)
	{
		// 同一だったら無駄なので飛ばす
		if( m_UnitData != null && m_UnitData == _unitData ){ return; }

		// オブジェクト非表示設定削除
		m_ShowRoot.SetActive(true);

        // The early return above only catches the very same object. Beyond that, the model is
        // marked for reload only when there was no previous unit or when the unit id or user unit
        // id differ, so a new UserUnitData for the same unit keeps the current model.
        m_IsModelReload = (m_UnitData != null && m_UnitData.unitId == _unitData.unitId
            && m_UnitData.UserUnitId == _unitData.UserUnitId) ? false : true;

		Initialize( _unitData );
        m_LoadCompCharaModel = _loadCompCharaModel;

		MasterUnit.MasterUnitData md_unit = MasterBase<MasterUnit,MasterUnit.MasterUnitData>.Get( m_UnitData.unitId.ToString() );

        // レベル
        m_UnitLvTxt.text = string.Format(TextGetter.Get("Common_Lv_Format2"), m_UnitData.level);

        // タイプ
        m_UnitType.gameObject.SetActive(true);
        // Sprite names use a two-digit number, so paramType 3 gives icon_type_03; the element icon
        // follows the same pattern with attrKind.
        m_UnitType.sprite = m_SourceAtlas.GetSprite( string.Format("icon_type_{0}", md_unit.paramType.ToString("00")) );

        // エレメント
        m_Element.gameObject.SetActive(true);
        m_Element.sprite = m_SourceAtlas.GetSprite( string.Format("icon_attribute_{0}", md_unit.attrKind.ToString("00")) );

        // コマンド
        SetCommands( md_unit );

        // アビリティ
        m_AbilityHeadImage.gameObject.SetActive(true);
        // Only the first ability id is shown, and the fixed fallback text is used when no master
        // entry exists for it.
        MasterAbility.MasterAbilityData md_ab = MasterBase<MasterAbility,MasterAbility.MasterAbilityData>.Get( md_unit.AbilityIdList[0].ToString() );
        m_AbilityTxt.text = (md_ab != null) ? md_ab.name : "アビリティなし" ;

        // 選択番号
        if( _index > 0 )
        {
            m_SelectNumImage.gameObject.SetActive(true);
            // An index of 2 yields select_02, and an index of 0 or less hides the number.
            m_SelectNumImage.SetSprite(string.Format("select_0{0}",_index));
        }
        else
        {
            m_SelectNumImage.gameObject.SetActive(false);
        }

        // レンタルユニットならレンタル期限表示
        if (m_UnitData.rentalFlag == 1 && m_UnitData.UserUnitId != 0)
        {
            m_RootRental.SetActive(true);
            UpdateRentalTime();
        }
        else
        {
            m_RootRental.SetActive(false);
        }

        PlayInfoAnimation();
	}

    private void UpdateRentalTime()
    {
        // The remaining time is measured against the local clock shifted by the server offset, so
        // it follows server time rather than the device clock.
        var timeSpan = m_UnitData.rentalEndTime - (DateTime.Now + NetworkAPI.GetDiffTimeFromServer());

        // Once the remaining time is negative, the expired root replaces the countdown.
        if (timeSpan.TotalMinutes < 0)
        {
            m_RootRentalDisable.SetActive(true);
            m_RootRentalEnable.SetActive(false);
        }
        else
        {
            m_RootRentalDisable.SetActive(false);
            m_RootRentalEnable.SetActive(true);
            // With at least one hour left, hours and minutes are shown: 2 h 35 min gives
            // TotalHours 2.58, cut to 2, and Minutes 35. Under an hour, only minutes are
            // formatted.
            if (timeSpan.TotalHours >= 1)
            {
                m_RentalLeftTimeText.text = string.Format(TextGetter.Get("Unit_Detail_Rental_TimeLeft_Format_Hour_Short"),
                    (int)timeSpan.TotalHours,
                    timeSpan.Minutes);
            }
            else
            {
                m_RentalLeftTimeText.text = string.Format(TextGetter.Get("Unit_Detail_Rental_TimeLeft_Format_Short"),
                    timeSpan.Minutes);
            }

            m_RentalLeftTimeText.text = UtilTime.MakeRemainingTimeString(m_UnitData.rentalEndTime);
        }
    }

    public void InitModel()
	{
        // Builds the model only when Init flagged a different unit, so reopening the popup with
        // the same unit keeps the existing model.
        if (m_IsModelReload)
        {
            ModelShowInitialize();
        }
	}

	public void ModelShowInitialize()
	{
        // The model root stays hidden while loading. The callback then runs the caller's hook,
        // shows the root, moves the effects to the Popup sorting layer and starts with no
        // animation, leaving the appeal animation to Update.
        m_AppealUnit.ActiveModelRoot(false);

        // 3Dモデル生成
        m_AppealUnit.Initialize(m_UnitData, delegate ()
        {
            // ロード完了直前に呼ばれる
            if (m_LoadCompCharaModel != null)
            {
                m_LoadCompCharaModel();
            }

            m_AppealUnit.ActiveModelRoot(true);

            m_AppealUnit.ApeealEffectSetSortingLayer("Popup");

            m_AppealUnit.PlayAnimation( AppealUnit.eAnimation.None );
        });
	}

    public void ModelHide()
    {
        m_AppealUnit.gameObject.SetActive(false);
    }

    public void OnDismissingAnimation( float value )
    {
    }

    private void PlayInfoAnimation()
    {
        if (m_NameAnimator != null)
            m_NameAnimator.enabled = true;

        if (m_StatusAnimator != null)
            m_StatusAnimator.enabled = true;

        // Deactivating and then reactivating each root restarts its animator from the default
        // state, so the info animation replays on every Init.
        if (m_NameRoot != null)
        {
            m_NameRoot.SetActive(false);
            m_NameRoot.SetActive(true);
        }

        if (m_StatusRoot != null)
        {
            m_StatusRoot.SetActive(false);
            m_StatusRoot.SetActive(true);
        }
    }

    // コマンド切替
    private void SetCommands( MasterUnit.MasterUnitData _md )
	{
		List<UnitCommandButtonData> cdList = new List<UnitCommandButtonData>();

		// Slots 0 and 1 are normal commands and slots 2 and 3 are special ones. Both
		// m_CommandButtonMiniList and commandIdList need at least four entries.
		SetCommandsListData( _md, false, 0 , ref cdList );
		SetCommandsListData( _md, false, 1 , ref cdList );
		SetCommandsListData( _md, true , 2 , ref cdList );
		SetCommandsListData( _md, true , 3 , ref cdList );

		for( int i = 0; i < cdList.Count; ++i )
		{
			m_CommandButtonMiniList[ i ].SetData( i, cdList[ i ], false );
		}
	}

	private void SetCommandsListData( MasterUnit.MasterUnitData _md, bool _isSpecial, uint _index, ref List<UnitCommandButtonData> _cList )
	{
		UnitCommandButtonData cData = new UnitCommandButtonData();
		_cList.Add( cData );

		uint commandId = _md.commandIdList[ (int)_index ];
		bool isLocked = false;
		// Only the last command slot can be locked, and only while the unit's level is below the
		// unlock level.
		if( _index == TorokkoConst.LAST_COMMAND_INDEX )
		{
			isLocked = ( m_UnitData.level < TorokkoConst.UNLOCK_LAST_COMMAND_LEVEL ) ? true : false;
		}
		byte rarity = _md.rarity;

		cData.Initialize( commandId, _isSpecial, isLocked, rarity );
	}

	public GameObject GetUnitModel()
	{
		return m_AppealUnit.Model;
	}

	public UserUnitData GetUnitData()
	{
		return m_UnitData;
	}
}
