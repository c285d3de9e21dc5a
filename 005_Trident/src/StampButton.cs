using System;
using UnityEngine;
using UnityUI;

/// <summary>
/// スタンプ一覧の1つのボタン. 押すとスタンプ番号を持ったまま呼び出し元へ返す
/// </summary>
public class StampButton : MonoBehaviour
{
	/// <summary>
	/// ボタン1つ分の表示内容
	/// </summary>
	public class StampData
	{
		public int stampNo;
		public string spriteName;
		public string atlasName;
		public Action<StampButton> onClick;

		public StampData(int _stampNo, string _spriteName, string _atlasName, Action<StampButton> _onClick)
		{
			stampNo = _stampNo;
			spriteName = _spriteName;
			atlasName = _atlasName;
			onClick = _onClick;
		}
	}

	[SerializeField]
	private AlphaSplitImage m_Image = null;

	private StampData m_Data;

	public int StampNo
	{
		get { return m_Data.stampNo; }
	}

	public void Initialize(StampData _data, Func<string, AlphaSplitAtlas> _getAtlas)
	{
		m_Data = _data;
		m_Image.Atlas = _getAtlas(_data.atlasName);
		m_Image.SetSprite(_data.spriteName);
	}

	/// <summary>
	/// ボタンのOnClickから呼ばれる
	/// </summary>
	public void OnClick()
	{
		if (m_Data != null && m_Data.onClick != null)
		{
			m_Data.onClick(this);
		}
	}
}
