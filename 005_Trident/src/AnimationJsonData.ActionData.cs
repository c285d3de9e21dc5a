/*
 * Defines the serializable action entries of the animation JSON. Each action carries a name, a
 * force flag, a DirectionFlag bitmask stored as an Int32, and clip entries that convert into
 * global AnimationData through ToAnimationData.
 */
using System;

using UnityEngine;




partial class AnimationJsonData
{
	[Serializable]
	public class ActionData
	{
		/// <summary>
		/// Values combine with bitwise OR, and no member uses bit 5, so TriggerTeam is 64 and
		/// Left|InFront is 5.
		/// </summary>
		[Flags]
		public enum DirectionFlag
		{
			None 		= 0,
			Left		= 1 << 0,
			Right   	= 1 << 1,
			InFront 	= 1 << 2,
			Behind  	= 1 << 3,
			Smooth  	= 1 << 4,
			TriggerTeam = 1 << 6,
		}

		public ActionData()
		{
			this.name = string.Empty;
			
			this.isForce = false;

			this.directionFlag = (Int32)DirectionFlag.None;

			this.clipList = null;
		}

		public string name;

		public bool isForce;
		
		public Int32 directionFlag;
		
		public ClipData[] clipList;

		public ClipData defaultClip;

		[Serializable]
		public class ClipData
		{
			public ClipData()
			{
				this.name = string.Empty;

				this.wrapMode = string.Empty;
			}

			/// <summary>
			/// アニメーション名
			/// </summary>
			public string name;

			/// <summary>
			/// アニメーション再生時のラッピングモード
			/// </summary>
			public string wrapMode;

			private WrapMode? m_WrapMode;

			/// <summary>
			/// アニメーションデータに変換
			/// </summary>
			/// <returns></returns>
			public global::AnimationData ToAnimationData()
			{
				// The parsed mode is cached on the first call, so later edits to wrapMode are not
				// seen. A string naming no WrapMode member makes Enum.Parse throw.
				if(m_WrapMode == null)
				{
					m_WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), this.wrapMode);
				}

				return new global::AnimationData(this.name, (WrapMode)m_WrapMode, null, null);
			}
		}

		public DirectionFlag GetDirectionFlag()
		{
			return (DirectionFlag)this.directionFlag;
		}
	}
}
