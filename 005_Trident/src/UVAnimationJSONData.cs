/*
 * Serializable description of one UV animation entry: a material-name prefix to target, a playing
 * type number and an array of frames. Each OffsetData holds a duration, a start offset, an end
 * offset read only by the smooth animator, and a key read only by the face animator to group
 * frames by face type.
 */
using UnityEngine;
using System;

[Serializable]
public class UVAnimationJSONData
{
	[Serializable]
	public class OffsetData
	{
		#region fields

		[SerializeField]
		private float time;

		[SerializeField]
		private float x;

		[SerializeField]
		private float y;

		[SerializeField]
		private string key;

		[SerializeField]
		private float endX;

		[SerializeField]
		private float endY;
		#endregion

		#region ctor

		public OffsetData()
		{
			time = 0;
			x = 0;
			y = 0;
			key = null;
			endX = 0;
			endY = 0;
		}

		#endregion

		#region property

		public float Time
		{
			get
			{
				return time;
			}
		}

		public float OffsetX
		{
			get
			{
				return x;
			}
		}

		public float OffsetY
		{
			get
			{
				return y;
			}
		}

		public Vector2 Offset
		{
			get
			{
				return new Vector2(x, y);
			}
		}

		public string Key
		{
			get
			{
				return key;
			}
		}

		public float EndOffsetX
		{
			get
			{
				return endX;
			}
		}

		public float EndOffsetY
		{
			get
			{
				return endY;
			}
		}

		public Vector2 EndOffset
		{
			get
			{
				return new Vector2(endX, endY);
			}
		}

		#endregion
	}

	#region fields

	[SerializeField]
	private string target;

	/// <summary>
	/// The controller casts this through byte to ePlayingType: 0 plays as Flip, 1 as Smooth, and
	/// any other value as Flip.
	/// </summary>
	[SerializeField]
	private int playingType;

	[SerializeField]
	private OffsetData[] data;
	#endregion

	#region ctor

	public UVAnimationJSONData()
	{
		target = null;
		data = null;
		playingType = 0;
	}

	#endregion

	#region property

	public OffsetData[] Data
	{
		get
		{
			return data;
		}
	}

	public string Target
	{
		get
		{
			return target;
		}
	}

	public int PlayingType
	{
		get
		{
			return playingType;
		}
	}

	#endregion
}
