/*
 * List button for the model viewer: SetData stores a model index and label, and OnSelect passes
 * that index to the stored callback, if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModelSelectListItem : MonoBehaviour
{
	[SerializeField]
	private Text m_Text;

	private Action<int> mOnSelect;

	private int mIndex;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetData(int index, string text, Action<int> onSelect)
	{
		mIndex = index;
		m_Text.text = text;
		mOnSelect = onSelect;
	}

	public void OnSelect()
	{
		if (mOnSelect != null)
		{
			mOnSelect(mIndex);
		}
	}
}
