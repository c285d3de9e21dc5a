/*
 * Confirmation popup for a draw: Initialize multiplies fixed per-draw counts and a base price by
 * the multiplier of the chosen kind and writes them into labels. OnClickConfirm asks once more and
 * then calls the caller's callback with the kind. During matching tutorial steps, OnPostShow masks
 * the screen and points an arrow at the OK button. Initialize must run before a confirm, since it
 * stores the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaConfirmPopup : BasePopupView {

	/// <summary>
	/// These are per single draw and get multiplied by the rate; for example x5 shows 5–10 for the
	/// first row, 15–20 for the second and 25 in total.
	/// </summary>
	private const int GACHA_FIRST_BASE_MIN_COUNT		= 1;
	private const int GACHA_FIRST_BASE_MAX_COUNT		= 2;
	private const int GACHA_SECOND_BASE_MIN_COUNT		= 3;
	private const int GACHA_SECOND_BASE_MAX_COUNT		= 4;
	private const int GACHA_TOTAL_BASE_COUNT			= 5;

    /// <summary>
    /// Required gold is this times the total count: x1 gives 200 × 5 = 1000, x10 gives 200 × 50 =
    /// 10000.
    /// </summary>
    private const int GACHA_BASE_PRICE                  = 200;

	private const int GACHA_X1_RATE = 1;
	private const int GACHA_X5_RATE = 5;
	private const int GACHA_X10_RATE = 10;

	[Header("----- GachaPopup -----------------")]
	[SerializeField] private Text m_PlayerGoldText;

	[SerializeField] private Text m_GachaTitleText;
	[SerializeField] private Text m_FirstGetTitleText;
	[SerializeField] private Text m_FirstGetMinValue;
	[SerializeField] private Text m_FirstGetMaxValue;
	[SerializeField] private Text m_FirstGetKaraText;
	[SerializeField] private Text m_FirstGetSuffixText;

	[SerializeField] private Text m_SecondGetTitleText;
	[SerializeField] private Text m_SecondGetMinValue;
	[SerializeField] private Text m_SecondGetMaxValue;
	[SerializeField] private Text m_SecondGetKaraText;
	[SerializeField] private Text m_SecondGetSuffixText;

	[SerializeField] private Text m_TotalGetTitleText;
	[SerializeField] private Text m_TotalGetValue;
	[SerializeField] private Text m_TotalGetSuffixText;
	
	[SerializeField] private Text m_RequierdGoldText;
	[SerializeField] private Text m_RequierdGoldValue;

	[SerializeField] private TorokkoButton m_CancelButton;
	[SerializeField] private Text m_CancelButtonText;

	[SerializeField] private TorokkoButton m_OkButton;
	[SerializeField] private Text m_OkButtonText;

	private Action<int> m_CallbackExecuteGacha;

	/// <summary>
	/// The enum value cast to int here is what the callback receives on confirm.
	/// </summary>
	private int m_GachaKind;
	/// <summary>
	/// A field initializer, so the instance is read when this component is created, not when it is
	/// shown.
	/// </summary>
	private TutorialController m_TutorialController = TutorialController.Instance;

	public override void OnPreShow() {

	}

	public override void OnPostShow() {
		this.StepTutorial();
	}

	public override void OnPreClose() {

	}

	public override void OnPostClose() {

	}

	public void Initialize( BarMenu.eGachaKind _kind , Action<int> _callbackGacha){

		this.m_CallbackExecuteGacha = _callbackGacha;
		this.m_GachaKind = (int)_kind;

		// Starting at x1 means None and any kind not listed also show single-draw numbers.
		int rate = GACHA_X1_RATE;
		switch( _kind ){
		case BarMenu.eGachaKind.x1:
			rate = GACHA_X1_RATE;
			break;

		case BarMenu.eGachaKind.x5:
			rate = GACHA_X5_RATE;
			break;

		case BarMenu.eGachaKind.x10:
			rate = GACHA_X10_RATE;
			break;

		case BarMenu.eGachaKind.None:
			rate = GACHA_X1_RATE;
			break;
		}

		// テキスト設定
		this.m_PlayerGoldText.text	= TorokkoUtil.GetSpaceFormatGold(SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold);
		this.m_GachaTitleText.text					= string.Format(TextGetter.Get( "Bar_GachaConfirm_Title" ), rate );

		this.m_FirstGetTitleText.text				= string.Format( TextGetter.Get( "Bar_GachaConfirm_PartsPrefix" ) , GACHA_FIRST_BASE_MIN_COUNT );
		this.m_FirstGetKaraText.text				= TextGetter.Get( "Common_Kara" );
		this.m_FirstGetSuffixText.text				= TextGetter.Get( "Bar_GachaConfirm_PartsSuffix" );
		this.m_FirstGetMinValue.text				= (GACHA_FIRST_BASE_MIN_COUNT*rate).ToString();
		this.m_FirstGetMaxValue.text				= (GACHA_FIRST_BASE_MAX_COUNT*rate).ToString();
		// The row titles are formatted with 1 and 2 and are never multiplied by the rate.
		this.m_SecondGetTitleText.text				= string.Format( TextGetter.Get( "Bar_GachaConfirm_PartsPrefix" ) , 2 );
		this.m_SecondGetKaraText.text				= TextGetter.Get( "Common_Kara" );
		this.m_SecondGetSuffixText.text				= TextGetter.Get( "Bar_GachaConfirm_PartsSuffix" );
		this.m_SecondGetMinValue.text				= (GACHA_SECOND_BASE_MIN_COUNT*rate).ToString();
		this.m_SecondGetMaxValue.text				= (GACHA_SECOND_BASE_MAX_COUNT*rate).ToString();
		var totalCount = (GACHA_TOTAL_BASE_COUNT*rate);
		this.m_TotalGetTitleText.text				= TextGetter.Get( "Bar_GachaConfirm_TotalPrefix" );
		this.m_TotalGetSuffixText.text				= TextGetter.Get( "Bar_GachaConfirm_TotalSuffix" );
		this.m_TotalGetValue.text					= totalCount.ToString();
		
		this.m_RequierdGoldText.text				= TextGetter.Get( "Bar_ScoutPopup_RequierdGold" );
		// Only the label shows 0 during the tutorial; the callback receives just the kind, not a
		// price.
		if( this.m_TutorialController.IsTutorial ) {
			this.m_RequierdGoldValue.text				= "0";
		}else{
			this.m_RequierdGoldValue.text				= (GACHA_BASE_PRICE*totalCount).ToString();
		}

		this.m_OkButtonText.text					= TextGetter.Get( "Popup_Ok" );
		this.m_CancelButtonText.text				= TextGetter.Get( "Popup_Cancel_JP" );
	}

	/// <summary>
	/// The message reads the title and gold labels as Initialize wrote them, so it matches what the
	/// popup shows.
	/// </summary>
	public void OnClickConfirm(){

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			string.Empty,
			string.Format(TextGetter.Get( "Bar_Gacha_Confirm_Message" ) , this.m_GachaTitleText.text, this.m_RequierdGoldValue.text ),
			TextGetter.Get( "Popup_Yes" ),
			delegate(AlertDialog dialog, AlertDialog.eButton btn) {
				// The callback runs before either dialog is dismissed.
				this.m_CallbackExecuteGacha(this.m_GachaKind);
				dialog.Dismiss();
				this.Dismiss();
			},
			TextGetter.Get( "Popup_No" ),
			delegate(AlertDialog dialog, AlertDialog.eButton btn) {
				dialog.Dismiss();
			},
			null,
			null );
	}

	/// <summary>
	/// Each of the four listed steps masks the popup root at once. After 0.2 seconds it removes the
	/// previous step's arrow, points a new arrow at the OK button with offset (55, 5) and masks
	/// again with that button as the target; any other step does nothing.
	/// </summary>
	private void StepTutorial() {
		eTutorialMenuStep tutorialStep = this.m_TutorialController.GetCurrentStep();
		TutorialController controller = this.m_TutorialController;
		switch( tutorialStep) {
		case eTutorialMenuStep.Gacha_1_5: {
				controller.ShowMask( MenuManager.RootPopup , 0f );
				this.ExecEventDelay(
					() => {
						var target = this.m_OkButton.GetRectTransform();
						controller.DestroyArrow( eTutorialMenuStep.Gacha_1_4 );
						controller.ShowArrow( tutorialStep , target , new Vector3( 55f , 5f , 0 ) );
						controller.ShowMask( MenuManager.RootPopup , 0f , null , target );	// 再表示
					} , 0.2f );
				break;
			}
		case eTutorialMenuStep.Gacha_2_3: {
				controller.ShowMask( MenuManager.RootPopup , 0f );
				this.ExecEventDelay(
					() => {
						var target = this.m_OkButton.GetRectTransform();
						controller.DestroyArrow( eTutorialMenuStep.Gacha_2_2 );
						controller.ShowArrow( tutorialStep , target , new Vector3( 55f , 5f , 0 ) );
						controller.ShowMask( MenuManager.RootPopup , 0f , null , target );	// 再表示
					} , 0.2f );
				break;
			}
		case eTutorialMenuStep.Gacha_3_3: {
				controller.ShowMask( MenuManager.RootPopup , 0f );
				this.ExecEventDelay(
					() => {
						var target = this.m_OkButton.GetRectTransform();
						controller.DestroyArrow( eTutorialMenuStep.Gacha_3_2 );
						controller.ShowArrow( tutorialStep , target , new Vector3( 55f , 5f , 0 ) );
						controller.ShowMask( MenuManager.RootPopup , 0f , null , target );	// 再表示
					} , 0.2f );
				break;
			}
		case eTutorialMenuStep.Gacha_4_4: {
				controller.ShowMask( MenuManager.RootPopup , 0f );
				this.ExecEventDelay(
					() => {
						var target = this.m_OkButton.GetRectTransform();
						controller.DestroyArrow( eTutorialMenuStep.Gacha_4_3 );
						controller.ShowArrow( tutorialStep , target , new Vector3( 55f , 5f , 0 ) );
						controller.ShowMask( MenuManager.RootPopup , 0f , null , target );	// 再表示
					} , 0.2f );
				break;
			}
		}
	}
}
