/*
 * Plays the guild competition class-up effect as a popup. Init stores the competition data and
 * starts SetClassUp. SetClassUp loads the effect prefab from Resources, places it under the popup
 * and, while it is hidden, gives its "classNow", "classNow_glow" and "classNext" children the old
 * and new class sprites. It then shows the effect and plays the rank-up sound with the BGM
 * lowered. After CONST_CLOSE_POPUP_TIME it restores the BGM and closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BP昇格報酬ポップアップ.
/// </summary>
public class GCClassUpGuildPopup : BasePopupView {
    #region メンバー変数

    /// <summary>班昇格表示時間</summary>
    private const float CONST_CLOSE_POPUP_TIME = 5.0f;

    /// <summary>エフェクトのパス</summary>
    private const string EFFECT_PATH = "Effects/SingleEffects/uef_classUp/Prefab/uef_classUp";

    /// <summary>
    /// クラスアップイメージ
    /// </summary>
    [Header("----- GCClassUpGuildPopup -----------------")]
    [SerializeField]
    private Sprite[] m_ClassImageList = null;

    /// <summary>
    /// Glow sprites, indexed the same way as m_ClassImageList; both arrays are read at index 5, so
    /// each needs at least six entries.
    /// </summary>
    [SerializeField]
    private Sprite[] m_ClassEffectImageList = null;

    /// <summary>
    /// 相対ギルド情報取得データ
    /// </summary>
    private UserGuildCompetitionData m_UserGuildCompetitionData = null;

    #endregion

    #region 処理

    /// <summary>
    /// 相対ギルドクラスアップ表示
    /// </summary>
    /// <param name="data"></param>
    public void Init(UserGuildCompetitionData data)
    {
        this.m_UserGuildCompetitionData = data;

        // 昇格演出
        this.StartCoroutine(SetClassUp());
    }

    /// <summary>
    /// 相対ギルド昇格演出を表示
    /// </summary>
    private IEnumerator SetClassUp()
    {
        var prefab = Resources.Load<GameObject>(EFFECT_PATH);
        var effect = GameObject.Instantiate(prefab);
        effect.transform.SetParent(this.transform, false);
        // The effect stays hidden while its sprites are swapped and is switched on only once they
        // are set.
        effect.SetActive(false);

        int afterIndex = (int)this.m_UserGuildCompetitionData.Class;
        // The old class is taken to be one index above the new one; for example Class 2 gives
        // after 2 and before 3.
        int beforeIndex = afterIndex + 1;

        List<Transform> transforms = new List<Transform>();
        // Collects the children whose names start with "classN"; only the three exact names below
        // get a sprite.
        effect.transform.FindChildren(t => t.name.StartsWith("classN"), ref transforms);

        foreach (Transform tf in transforms)
        {
            if (tf.name == "classNow")
            {
                SpriteRenderer img = tf.GetComponent<SpriteRenderer>();
                // Indexes of 5 and above use sprite 5; for example after 5 gives before 6, which
                // shows sprite 5 for both old and new.
                img.sprite = (beforeIndex >= 5) ? this.m_ClassImageList[5] : this.m_ClassImageList[beforeIndex];
            }
            else if (tf.name == "classNow_glow")
            {
                SpriteRenderer img = tf.GetComponent<SpriteRenderer>();
                img.sprite = (beforeIndex >= 5) ? this.m_ClassEffectImageList[5] : this.m_ClassEffectImageList[beforeIndex];
            }
            else if (tf.name == "classNext")
            {
                SpriteRenderer img = tf.GetComponent<SpriteRenderer>();
                img.sprite = (afterIndex >= 5) ? this.m_ClassImageList[5] : this.m_ClassImageList[afterIndex];
            }
        }

        effect.SetActive(true);

		SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.3f));
		SoundManager.PlaySE(SoundConst.RankUp, 1.0f);

        // The popup closes after this fixed wait whether or not the effect has finished.
        yield return new WaitForSeconds(CONST_CLOSE_POPUP_TIME);

		// The BGM goes back to the player's master volume, not to the level it had before the
		// effect.
		SoundManager.FadeBGMVolume(0.2f, PlayerManager.Instance.GetMasterVolumeBGM());

        this.OnClickClose();
    }
    #endregion
}
