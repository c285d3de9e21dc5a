/*
 * Shows one randomly chosen tip from master data. SetTipsKind chooses the pool: all tips when
 * given null or an empty array, otherwise the tips of each listed kind in order. It then shows a
 * random tip from that pool, and each tap shows a different random one. Show places the loading
 * animation for the safe area before activating the root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tipsポップアップ
/// </summary>
public class TipsPopup : BaseSystemView
{
    /// <summary>
    /// 読み込みアニメーションのワールド座標の初期Y座標
    /// </summary>
    private const float LOAD_ANIM_INIT_WORLDPOS_Y = 997.2031f;

    [SerializeField]
	private Transform rootTips;

	[SerializeField]
	private Image tipsImage;

	[SerializeField]
	private Text tipsTextArea;

	private int index;
	private int oldIndex;
	private int[] m_TipsKinds;

    [SerializeField]
    private ImageAnimation imageAnimation;

    [SerializeField]
    private RectTransform rectLoadingAnimation;


    private List<MasterTips.MasterTipsData> m_TipsList = new List<MasterTips.MasterTipsData>();

	public override bool isOpen
	{
		get
		{
			return this.rootTips.gameObject.activeSelf;
		}
	}

	public override void Show()
	{
		Canvas c = MenuManager.SystemCanvasCanvasScaler.GetComponent<Canvas>();
        MenuManager.Instance.SetSafeAreaOutsideHieghtMove(rectLoadingAnimation, LOAD_ANIM_INIT_WORLDPOS_Y, c);

        this.rootTips.gameObject.SetActive(true);
	}

	public override void Close()
	{
		this.rootTips.gameObject.SetActive(false);
	}

	/// <summary>
	/// 表示するtipsの種類を設定する.
	/// </summary>
	public void SetTipsKind(int[] tipsKinds)
	{
		m_TipsKinds = tipsKinds ?? new int[0];
		Load();
    }


    private void Load()
	{
		m_TipsList.Clear();

		// A kind listed more than once adds its tips again, which raises their chance of being
		// picked.
		if (m_TipsKinds.Length == 0)
		{
			var tips = MasterTips.ToArray();
			for (int i = 0; i < tips.Length; ++i)
			{
				m_TipsList.Add(tips[i]);
			}
		}
		else
		{
			for (int i = 0; i < m_TipsKinds.Length; ++i)
			{
				var tips = MasterTips.GetByKind(m_TipsKinds[i]);
				m_TipsList.AddRange(tips);
			}
		}

		//ランダムに1件表示しておく
		index = Random.Range(0, m_TipsList.Count);
		// index comes from the integer Random.Range, whose upper bound is exclusive, so it lies in
		// the range 0 to Count - 1.
		tipsTextArea.text = m_TipsList[index].text;
		oldIndex = index;
    }

	public void OnClickDebug()
	{
        
	}

	public void OnTap()
	{
		// With one tip or none, the tap changes nothing. This also keeps the retry loop below from
		// repeating forever on a single entry.
		if (m_TipsList != null && m_TipsList.Count > 1)
		{
			do
			{
				index = Random.Range(0, m_TipsList.Count);
			}
			while (oldIndex == index);

			tipsTextArea.text = m_TipsList[index].text;
			oldIndex = index;
		}
	}
}
