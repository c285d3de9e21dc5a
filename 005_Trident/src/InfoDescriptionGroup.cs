/*
 * Shows one notice by copying the title and description of an InfoDescriptionData into two Text
 * fields. Awake and OnDestroy are empty.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 個別でのお知らせ
/// </summary>
public class InfoDescriptionGroup : MonoBehaviour
{
	[Header("----- InfoRewardGroup -----------------")]
	[SerializeField]
	private Text m_DescriptionTitle;
	[SerializeField]
	private Text m_DescriptionBody;

	void Awake()
	{
	}

	void OnDestroy()
	{
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_data"></param>
    public void Initialize(InfoDescriptionData _data)
	{
		m_DescriptionTitle.text = _data.Title;
		m_DescriptionBody.text = _data.Description;
	}
}
