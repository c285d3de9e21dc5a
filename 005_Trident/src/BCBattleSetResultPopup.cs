/*
 * Plays the end-of-set result popup for a battle campaign. Init fills the three per-battle point
 * texts, their total and the coin and experience rewards, hides every animated element, then
 * starts a coroutine chain. BeforeDisplay waits 0.5 s and runs AnimationResult, which reveals the
 * title, sub-title, icons, total and reward block in frame-timed steps of 0.064 s. SetNowResult
 * then either shows a class-up popup through SetClassUp or goes straight to ExpEffect, and every
 * path ends in DisplayTapScreen. Once the tap layer is shown, OnTapScreen closes the popup and
 * OnPostClose passes the stored result data to PlayerManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// BC:セット終了時の結果ポップアップ
/// </summary>
public class BCBattleSetResultPopup : BasePopupView
{
    /// <summary>ポップアップ表示前のワンテンポディレイ</summary>
    private const float CONST_EFFECT_WAIT_TIME = 2.0f;

    [Header("----- BCBattleSetResultPopup -----------------")]
    [SerializeField] private GameObject     m_TapScreen = null;
    /// <summary>
    /// One icon per battle in the set; Init and AnimationResult index slots 0 to 2, so the array
    /// needs at least three entries.
    /// </summary>
    [SerializeField] private UnityUI.AlphaSplitImage[]   m_ResultIcon = null;

    [SerializeField] private Text m_txt1stPt;
    [SerializeField] private Text m_txt2ndPt;
    [SerializeField] private Text m_txt3rdPt;
    [SerializeField] private Text m_txtTotalPt;
    [SerializeField] private Text m_txtRewardCoin;
    [SerializeField] private Text m_txtRewardExp;

    [SerializeField] private Text m_txtRewardTitle;

    [SerializeField] private GameObject m_objReward;
    [SerializeField] private GameObject m_objTotalBP;
    [SerializeField] private GameObject m_objTitleRoot;

    [SerializeField] private Text m_TopTextJP;
    [SerializeField] private GraphicFontText m_TopLeftText;
    [SerializeField] private Image m_TitleIcon;
    [SerializeField] private GraphicFontText m_TopRightText;
    [SerializeField] private Text m_TopSubTitle;

    BattleCampaignGetSetResultData m_data;

    /// <summary>
    /// Set by DisplayTapScreen; OnTapScreen closes the popup only after it is true, and Init clears
    /// it so taps during the animation are ignored.
    /// </summary>
    private bool m_isTapOK = false;

    // 初期化
    public void Init( BattleCampaignGetSetResultData data)
    {
        // A null argument is swapped for an empty instance, so m_data is never null past this
        // point and later steps read its defaults.
        if(data == null)
        {
            data = new BattleCampaignGetSetResultData();
        }
        m_data = data;

        if(m_data == null)
        {
            Debug.Log("BCBattleSetResultPopup m_data is null");
        }
        if(m_data.BattleSetList == null)
        {
            Debug.Log("BCBattleSetResultPopup BattleSetList is null");
        }
        else
        {
            Debug.Log("BCBattleSetResultPopup BattleSetList Count" + m_data.BattleSetList.Count);
        }

        m_isTapOK = false;

        // Every animated element starts hidden; AnimationResult turns each one on in turn.
        m_TapScreen.SetActive(false);
        m_objTitleRoot.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            m_ResultIcon[i].gameObject.SetActive(false);
        }
        m_objTotalBP.SetActive(false);

        m_objReward.SetActive(false);
        m_txtRewardTitle.gameObject.SetActive(false);

        // Reads BattleSetList entries 0 to 2, so the list must hold at least three sets. Example:
        // points 10, 20 and 30 show +10, +20, +30 and a total of 60.
        m_txt1stPt.text = string.Format("+{0}", m_data.BattleSetList[0].Point);
        m_txt2ndPt.text = string.Format("+{0}", m_data.BattleSetList[1].Point);
        m_txt3rdPt.text = string.Format("+{0}", m_data.BattleSetList[2].Point);
        m_txtTotalPt.text = string.Format("{0}", m_data.BattleSetList[0].Point + m_data.BattleSetList[1].Point + m_data.BattleSetList[2].Point);

		for ( int i = 0; i < 3; i++ ) {
            m_ResultIcon[i].SetSprite(GetResultIconName(m_data.BattleSetList[i]));
		}

        // The # pattern adds no padding or group separators: 1500 prints as 1500, and a zero value
        // prints no digits.
        m_txtRewardCoin.text = string.Format("{0:#####}", m_data.RewardGold);
        m_txtRewardExp.text = string.Format("{0:#####}", m_data.RewardExp);

        // BeforeDisplay, AnimationResult and SetNowResult run as one chain; each waits for the
        // previous one through yield return StartCoroutine.
        StartCoroutine(BeforeDisplay());
    }

    // 表示前のウェイト
    IEnumerator BeforeDisplay()
    {
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(AnimationResult());
    }

    // 演出
    IEnumerator AnimationResult()
    {
        // Keeps the title's resting position so the slide-in can offset from it and then snap
        // back.
        Vector3 titleVector = new Vector3(m_objTitleRoot.transform.localPosition.x, m_objTitleRoot.transform.localPosition.y, m_objTitleRoot.transform.localPosition.z);

        float fDelayTime = 0.064f;

        m_TopSubTitle.gameObject.SetActive(false);

        // Five 0.064 s frames: alpha goes 0, 0.2, 0.4, 0.6, 0.8 while the title drops from 5 units
        // above rest to 1 above; the lines after the loop put it at rest with alpha 1.
        for (int i = 0; i < 5; i++)
        {
            float fAlpha = 0.2f * i;
            m_objTitleRoot.transform.localPosition
                                = new Vector3(titleVector.x,
                                    titleVector.y + (5 - (1 * i)),
                                    titleVector.z);
            m_TopTextJP.color = getColor(m_TopTextJP.color, fAlpha);
            m_TopLeftText.color = getColor(m_TopLeftText.color, fAlpha);
            m_TitleIcon.color = getColor(m_TitleIcon.color, fAlpha);
            m_TopRightText.color = getColor(m_TopRightText.color, fAlpha);
            m_objTitleRoot.SetActive(true);
            yield return new WaitForSeconds(fDelayTime);
        }
        m_objTitleRoot.transform.localPosition
                            = new Vector3(titleVector.x,
                                titleVector.y,
                                titleVector.z);
        m_TopTextJP.color = getColor(m_TopTextJP.color, 1f);
        m_TopLeftText.color = getColor(m_TopLeftText.color, 1f);
        m_TopLeftText.color = getColor(m_TopLeftText.color, 1f);
        m_TitleIcon.color = getColor(m_TopLeftText.color, 1f);
        m_TopRightText.color = getColor(m_TopLeftText.color, 1f);


        // The sub-title pops by scaling its starting x and y by 0.8, 1, 1.2 and back to 1, one
        // step per frame; z keeps its starting value.
        float[] fSubTitleScale = new float[]{0.8f,1f,1.2f,1f};
		Vector3 subTitleVector = new Vector3(m_TopSubTitle.transform.localScale.x, m_TopSubTitle.transform.localScale.y, m_TopSubTitle.transform.localScale.z);

        for (int i = 0; i < 4;i++)
        {
            m_TopSubTitle.transform.localScale = new Vector3(subTitleVector.x * fSubTitleScale[i], subTitleVector.y * fSubTitleScale[i], subTitleVector.z);
            m_TopSubTitle.gameObject.SetActive(true);
            yield return new WaitForSeconds(fDelayTime);
        }

        float[] fIconScale = new float[]{0.8f, 0.9f, 1.0f};
        // Each of the three icons grows 0.8, 0.9, 1.0 over three frames before the next one
        // starts, nine frames in all (about 0.58 s).
        for (int i = 0; i < 3; i++)
		{
			for ( int j = 0; j < 3; j++ )
			{
				float fScale = fIconScale[j];
				m_ResultIcon[i].transform.localScale = new Vector3( fScale, fScale, 1f );
	            m_ResultIcon[i].gameObject.SetActive(true);
	            yield return new WaitForSeconds(fDelayTime);
			}
        }
        yield return new WaitForSeconds(fDelayTime*4);

        // The total block reuses the three-step growth from fIconScale; the pauses around it are 4
        // and 6 frames (about 0.26 s and 0.38 s).
        for (int i = 0; i < 3;i++)
        {
            float fScale = fIconScale[i];
            m_objTotalBP.transform.localScale = new Vector3(fScale, fScale, 1f);
            m_objTotalBP.SetActive (true);
            yield return new WaitForSeconds(fDelayTime);
        }
        yield return new WaitForSeconds(fDelayTime*6);

        for (int i = 0; i < 3; i++)
        {
            float fScale = fIconScale[i];
            m_objReward.transform.localScale = new Vector3(fScale, fScale, 1f);
            m_objReward.gameObject.SetActive(true);
            yield return new WaitForSeconds(fDelayTime);
        }

        Vector3 rewardVector = new Vector3(m_txtRewardTitle.transform.localPosition.x, m_txtRewardTitle.transform.localPosition.y, m_txtRewardTitle.transform.localPosition.z);
        // Same fade as the title, but the reward title starts 5 units below rest and rises to it.
        for (int i = 0; i < 5; i++)
        {
            float fAlpha = 0.2f * i;
            m_txtRewardTitle.transform.localPosition
                                = new Vector3(rewardVector.x,
                                    rewardVector.y - (5 - (1 * i)),
                                    rewardVector.z);
            m_txtRewardTitle.color = getColor(m_txtRewardTitle.color, fAlpha);
            m_txtRewardTitle.gameObject.SetActive(true);
            yield return new WaitForSeconds(fDelayTime);
        }
        m_txtRewardTitle.transform.localPosition
                            = new Vector3(rewardVector.x,
                                rewardVector.y,
                                rewardVector.z);
        m_txtRewardTitle.color = getColor(m_TopTextJP.color, 1f);

        yield return new WaitForSeconds(0.8f);
        yield return StartCoroutine(SetNowResult());
    }
    private Color getColor(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

	IEnumerator SetNowResult()
    {
        // A positive RankupFlag plays the class-up popup first; any other value waits 1 s and goes
        // straight to ExpEffect.
        if(m_data.RankupFlag > 0)
        {
            Debug.Log("BCBattleSetResultPopup Next SetClassUp");
            yield return StartCoroutine(SetClassUp());
        }
        else
        {
            Debug.Log("BCBattleSetResultPopup Next ExpEffect");
            yield return new WaitForSeconds(1.0f);
            yield return StartCoroutine(ExpEffect());
        }
	}

    IEnumerator SetClassUp()
    {
        // After the 2 s lead-in the class-up popup is opened over this one; the 7 s wait outlasts
        // its 5 s self-close before the experience step runs.
        yield return new WaitForSeconds(CONST_EFFECT_WAIT_TIME);

        MenuManager.OpenPopup<BCClassUpPopup>(view => view.Init(m_data),dialog => {}).SetCancelable(false);

        yield return new WaitForSeconds(7.0f);

        yield return StartCoroutine(ExpEffect());
        if(m_data.LevelData == null)
        {
            StartCoroutine(DisplayTapScreen());
        }
    }

	/// <summary>
	/// 演出
	/// </summary>
	/// <returns>The effect.</returns>
	IEnumerator ExpEffect()
	{
		// With level data and changed experience, an ExpEffectView opens on the Popup sorting
		// layer at order 5; its gain argument is AfterExp minus BeforeExp, so 120 to 180 passes
		// 60.
		if(m_data.LevelData != null)
		{
			// Unchanged experience ends here with only the tap layer shown.
			if ( m_data.LevelData.IsExpChanged == false )
			{
				StartCoroutine(DisplayTapScreen());
				yield break;
			}

			var levelData = m_data.LevelData;
			
			var canvasSetting = new BasePopupView.CanvasSetting( SortingLayer.NameToID(CONST_POPUP_LAYER_NAME), 5 );
							//コインとレベルゲージの演出
			MenuManager.OpenPopup<ExpEffectView>( v => {
				v.Init(levelData.BeforeLevel, levelData.BeforeExp, levelData.AfterExp - levelData.BeforeExp, 
								levelData.NormalExp, levelData.UpRate, () => {
					StartCoroutine(DisplayTapScreen());
				}, canvasSetting);
			}
				, Vector3.zero
				, 0.85f
				, MenuManager.eAnimType.FadeOnly).SetCancelable(false);
		}
		// Runs when LevelData is null and also right after the exp popup is opened; since
		// DisplayTapScreen acts only once, the ExpEffectView callback later adds nothing.
		yield return StartCoroutine(DisplayTapScreen());
	}
	
    IEnumerator DisplayTapScreen()
    {
        // Only the first call activates the tap layer; calls from the other paths leave it as it
        // is.
        if( m_isTapOK == false )
        {
            m_isTapOK = true;
            m_TapScreen.SetActive (true);
        }
        yield return null;
	}

	const string CONST_POPUP_LAYER_NAME = "Popup";

	const int CONST_BATTLE_COUNT = 3;

    /// <summary>
    /// BPによって名前を返す
    /// </summary>
    private string GetResultIconName(InfoBattleSetListData data)
    {
        // Example: TreasureFlag 1, LeftFlag 0 and RightFlag 1 give 1 + 0 + 4 = 5, which together
        // with IconType picks the sprite name.
        uint iconPathNum = data.TreasureFlag + (data.LeftFlag(data.IconType) * 2) + (data.RightFlag(data.IconType) * 4);
        return BattleCampaignChallengeHistoryListItem.GetResultIconName(data.IconType, iconPathNum);
    }

    /// <summary>
    /// 画面をタップ
    /// </summary>
    public void OnTapScreen()
    {
        if (m_isTapOK)
        {
            Dismiss();
        }
    }

    /// <summary>
    /// Runs after the popup has closed and hands the whole set result to PlayerManager to update
    /// the player's data.
    /// </summary>
    public override void OnPostClose()
    {
        //ここから プレイヤー情報更新
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateBattleSetFinishUserData(m_data);
    }
}
