/*
 * Holds one serializable animation entry keyed by name, with a position flag, speed rate,
 * permission value and weapon visibility flag.
 */
using System;

partial class AnimationJsonData
{
	[Serializable]
	public class AnimationData
	{
		public AnimationData()
		{
			this.name = string.Empty;

			this.enablePosition = false;

			this.speedRate = 0;
			
			// permission starts at 0, which is the value of ePermission.Any.
			this.permission = 0;

			this.showWeapon = false;
		}

		public string name;

		public bool enablePosition;

		public Single speedRate;

		public Int32 permission;

		public bool showWeapon;

		/// <summary>
		/// アニメーションの再生権限
		/// </summary>
		public enum ePermission
		{
			/// <summary>
			/// オールOK
			/// </summary>
			Any,

			/// <summary>
			/// 部分的に操作OK
			/// </summary>
			Limited,

			/// <summary>
			/// 再生禁止
			/// </summary>
			Forbidden,
		}
	}
}
