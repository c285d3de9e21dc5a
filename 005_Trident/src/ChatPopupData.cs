/*
 * Deserialized chat popup settings (kind, display seconds and count) with no public accessors in
 * this class.
 */
using System;

[Serializable]
public class ChatPopupData : BaseAPIDeserializeData
{
	[UnityEngine.SerializeField]
	private uint kind;
	[UnityEngine.SerializeField]
	private uint viewTimeSec;
	[UnityEngine.SerializeField]
	private uint viewCount;

	public ChatPopupData()
	{

	}
}
