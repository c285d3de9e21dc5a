/*
 * Shows the class-up effect popup. Either Init overload stores its data and starts a coroutine
 * that loads the effect prefab from Resources, parents it hidden under this popup, and fills its
 * classNow, classNow_glow and classNext sprites from a before class and an after class. The
 * point-data path reads those classes directly; the set-result path derives them from RankupFlag.
 * Both then show the effect, lower the BGM while the rank-up sound plays, wait five seconds,
 * restore the BGM and close the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クラスアップ表示
/// </summary>
public class BCClassUpPopup : BasePopupView
{
    private static readonly string EFFECT_PATH = "Effects/SingleEffects/uef_classUp/Prefab/uef_classUp";

    private const float CONST_CLOSE_POPUP_TIME = 5.0f;

    /// <summary>
    /// Indexed by class number with 5 as the cap, so each array needs at least six sprites.
    /// </summary>
    [SerializeField] private Sprite[] m_ClassImageList;
    [SerializeField] private Sprite[] m_ClassEffectImageList;

    BattleCampaignPointData m_BattleCampaignData = null;
    BattleCampaignGetSetResultData m_BattleCampaignSetResultData = null;
	
	// クラス初期化
	public void Init(BattleCampaignPointData data)
    {
        m_BattleCampaignData = data;
        StartCoroutine(SetClassUp());
    }
	
	// クラス初期化
	public void Init(BattleCampaignGetSetResultData data)
    {
        m_BattleCampaignSetResultData = data;
        StartCoroutine(SetClassUp_NewBC());
    }

    IEnumerator SetClassUp()
    {
        GameObject prefab = Resources.Load<GameObject>(EFFECT_PATH);
        GameObject effect = Instantiate(prefab);
        effect.transform.SetParent(this.transform, false);
        effect.SetActive(false);
        List<Transform> transforms = new List<Transform>();
        // Gathers only children whose names begin with classN; the three exact names below get
        // sprites and any other match is left untouched.
        effect.transform.FindChildren(t => t.name.StartsWith("classN"), ref transforms);
        foreach (Transform tf in transforms)
        {
            if (tf.name == "classNow")
            {
                SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
                // A before class of 5 or more uses sprite 5; lower values index directly, so class
                // 3 uses sprite 3.
                sr.sprite = m_BattleCampaignData.beforeClass >= 5 ? m_ClassImageList[5] : m_ClassImageList[m_BattleCampaignData.beforeClass];
            } else if (tf.name == "classNow_glow")
            {
                SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
                sr.sprite = m_BattleCampaignData.beforeClass >= 5 ? m_ClassEffectImageList[5] : m_ClassEffectImageList[m_BattleCampaignData.beforeClass];
            }else if (tf.name == "classNext")
            {
                SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
                sr.sprite = m_BattleCampaignData.afterClass >= 5 ? m_ClassImageList[5] : m_ClassImageList[m_BattleCampaignData.afterClass];
            }
        }
        effect.SetActive(true);
		// The BGM fades down over 0.2 s while the rank-up sound plays and is faded back to the
		// player's master BGM volume after CONST_CLOSE_POPUP_TIME, just before the popup closes
		// itself.
		SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.3f));
		SoundManager.PlaySE( SoundConst.RankUp, 1f );

        yield return new WaitForSeconds(CONST_CLOSE_POPUP_TIME);

        SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());

		OnClickClose();
    }
    
    /// <summary>
    /// Same flow as SetClassUp, with the classes taken from RankupFlag instead of point data.
    /// </summary>
    IEnumerator SetClassUp_NewBC()
    {
        GameObject prefab = Resources.Load<GameObject>(EFFECT_PATH);
        GameObject effect = Instantiate(prefab);
        effect.transform.SetParent(this.transform, false);
        effect.SetActive(false);
        int beforeClass = 5;
        int afterClass = 5;
        // RankupFlag 1 to 4 means moving from class flag+1 to class flag, so 2 shows class 3 then
        // class 2; any other value leaves both at 5, and both sprites use index 5.
        switch(m_BattleCampaignSetResultData.RankupFlag)
        {
            case 1:
                beforeClass = 2;
                afterClass = 1;
                break;
            case 2:
                beforeClass = 3;
                afterClass = 2;
                break;
            case 3:
                beforeClass = 4;
                afterClass = 3;
                break;
            case 4:
                beforeClass = 5;
                afterClass = 4;
                break;
        }
        List<Transform> transforms = new List<Transform>();
        effect.transform.FindChildren(t => t.name.StartsWith("classN"), ref transforms);
        foreach (Transform tf in transforms)
        {
            if (tf.name == "classNow")
            {
                SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
                sr.sprite = beforeClass >= 5 ? m_ClassImageList[5] : m_ClassImageList[beforeClass];
            } else if (tf.name == "classNow_glow")
            {
                SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
                sr.sprite = beforeClass >= 5 ? m_ClassEffectImageList[5] : m_ClassEffectImageList[beforeClass];
            }else if (tf.name == "classNext")
            {
                SpriteRenderer sr = tf.GetComponent<SpriteRenderer>();
                sr.sprite = afterClass >= 5 ? m_ClassImageList[5] : m_ClassImageList[afterClass];
            }
        }
        effect.SetActive(true);
		SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.3f));
		SoundManager.PlaySE( SoundConst.RankUp, 1f );

        yield return new WaitForSeconds(CONST_CLOSE_POPUP_TIME);

        SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());

		OnClickClose();
    }
}
