using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マイページの運営ボード画像. キャッシュ済みの画像を一定時間ごとに切り替えて出す
/// </summary>
public class InformationMiniBoard : MonoBehaviour
{
	/// <summary>
	/// 1枚を出しておく秒数
	/// </summary>
	private const float SWITCH_SECONDS = 5.0f;

	[SerializeField]
	private WebImage m_BoardImage;

	private List<string> m_ImagePathList = new List<string>();
	private int m_Index;
	private float m_Timer;

	/// <summary>
	/// マイページ情報のboardImgPathから表示する画像を決める. "a.png?3"の?以降(バージョン)は外す
	/// </summary>
	public void Initialize(Dictionary<string, object> _result)
	{
		List<string> pathList = new List<string>();
		if (_result.ContainsKey("boardImgPath"))
		{
			foreach (object obj in DataGetter.GetDictData<List<object>>(_result, "boardImgPath"))
			{
				pathList.Add(obj.ToString().Split('?')[0]);
			}
		}
		MiniBoardUpdate(pathList);
	}

	/// <summary>
	/// 表示する画像を差し替えて先頭から出す
	/// </summary>
	public void MiniBoardUpdate(List<string> _imagePathes)
	{
		m_ImagePathList = _imagePathes;
		m_Index = 0;
		m_Timer = 0f;
		ShowImage();
	}

	void Update()
	{
		if (m_ImagePathList.Count <= 1)
		{
			return;
		}
		m_Timer += Time.deltaTime;
		if (m_Timer >= SWITCH_SECONDS)
		{
			m_Timer = 0f;
			m_Index = (m_Index + 1) % m_ImagePathList.Count;
			ShowImage();
		}
	}

	private void ShowImage()
	{
		if (m_ImagePathList.Count > 0)
		{
			m_BoardImage.LoadImage(m_ImagePathList[m_Index], (uint)m_Index);
		}
	}
}
