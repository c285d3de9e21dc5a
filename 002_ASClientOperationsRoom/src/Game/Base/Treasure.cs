namespace ASClientOperations.Room.Game.Base
{
	using System;
	using ASClientOperations.Room.Event;
	
	/// <summary>
	/// 宝オブジェクト.
	/// </summary>
	public class Treasure : ReuseObject
	{
		public int mMaxHP;					//最大体力
		public int mCurrentHP;				//現在の体力
		public UInt64 mOwnerTeamId;				//現在の保持チームID
		
		private TreasureType type;			//宝種別
		private TreasureState state;		//宝状態

		/// <summary>
		/// 最大体力 を取得する.
		/// </summary>
		public int MaxHP
		{
			get {
				return this.mMaxHP;
			}
		}

		/// <summary>
		/// 現在の体力 を取得する.
		/// </summary>
		public int CurrentHP
		{
			get {
				return this.mCurrentHP;
			}
		}
		
		/// <summary>
		/// 現在の保持チームID を取得する.
		/// </summary>
		public UInt64 OwnerTeamId
		{
			get {
				return this.mOwnerTeamId;
			}
		}
		
		/// <summary>
		/// 宝種別 を取得する.
		/// </summary>
		public TreasureType TreasureType
		{
			get {
				return this.type;
			}
		}

		/// <summary>
		/// 宝状態 を取得する.
		/// </summary>
		public TreasureState TreasureState
		{
			get {
				return this.state;
			}
		}

		/// <summary>
		/// 初期化処理を行う.
		/// </summary>
		public override void Init()
		{
			// 初期化済み
			if(this.ReuseState == ReuseState.INIT)
			{
				return;
			}
			
			this.mMaxHP = 0;
			this.mCurrentHP = 0; 
			this.mOwnerTeamId = 0;
			this.type = TreasureType.NORMAL;
			this.state = TreasureState.NONE;
			
			// 基底処理を行う
			base.Init();
		}
		
		/// <summary>
		/// 設定を行う.
		/// </summary>
		/// <param name="value">設定データ.</param>
		public override Boolean Set(object value = null)
		{
			if(value == null)
			{
				return false;
			}

			// データ取得
			TreasureSetData data = (TreasureSetData)value;
			
			// ステータスセット
			this.mMaxHP = 2;
			// A treasure always starts at full health, with MaxHP fixed at 2.
			this.mCurrentHP = this.mMaxHP;
			this.mOwnerTeamId = data.ownerTeamId;
			if(Enum.IsDefined(typeof(TreasureType), data.type))
			{
				this.type = (TreasureType)data.type;
			}
			else
			{
				// An undefined type fails before base.Set runs. HP and owner are already
				// overwritten at that point.
				return false;
			}
			this.state = TreasureState.NONE;

			// 基底での設定が失敗した場合
			return base.Set(value);
		}
		
		/// <summary>
		/// 解放処理を行う.
		/// </summary>
		public override void Release()
		{
			// 基底処理を行う
			base.Release();
		}
		
		/// <summary>
		/// 担当チーム変更を行う.
		/// </summary>
		/// <param name="teamId">チームID.</param>
		public void ChangeOwner(UInt64 teamId)
		{
			this.mOwnerTeamId = teamId;
			// Changing owner refills health to the maximum, so a captured treasure starts fresh
			// for its new team.
			this.mCurrentHP = this.mMaxHP;
		}
		
		/// <summary>
		/// 宝状態変更を行う.
		/// </summary>
		/// <param name="state">宝状態.</param>
		public void ChangeState(TreasureState state)
		{
			// Undefined state values are ignored silently.
			if(Enum.IsDefined(typeof(TreasureState), state))
			{
				this.state = state;
			}
		}

		/// <summary>
		/// 宝種別変更を行う.
		/// </summary>
		/// <param name="type">宝種別.</param>
		public Boolean ChangeType(TreasureType type)
		{
			// 待機中で、種別変更が可能
			if(this.state == TreasureState.WAIT && Enum.IsDefined(typeof(TreasureType), type)) {
				this.type = type;
				this.state = TreasureState.NONE;
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// 同期用宝イベントデータ を取得する.
		/// </summary>
		/// <returns>The event treasure sync.</returns>
		public EventTreasureSync GetEventTreasureSync()
		{
			return new EventTreasureSync()
			{
				currentHp = this.mCurrentHP,
				ownerTeamId = this.mOwnerTeamId,
			};
		}
		
		/// <summary>
		/// 宝情報同期を行う.
		/// </summary>
		/// <param name="treasureSync">同期宝データ.</param>
		public void Sync(EventTreasureSync treasureSync)
		{
			// A null sync leaves the current values untouched.
			if(treasureSync == null)
			{
				return;
			}

			// Only HP and owner are synced. Type and state stay local.
			this.mCurrentHP = treasureSync.currentHp;
			this.mOwnerTeamId = treasureSync.ownerTeamId;
		}
	}
}
