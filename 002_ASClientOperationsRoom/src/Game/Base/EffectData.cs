/*
 * Holds the state of one effect instance in a reusable object. Set fills it from an EffectSetData
 * and looks up the type, exclusive flag and parent flag in the effect master data by group and
 * effect ID. Init resets it once per reuse cycle, and GetEventData packs the stored values back
 * into a new EventEffectSync. Public fields and read-only properties expose the same values.
 */
namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	/// Effect実行データ.
	/// </summary>
	public class EffectData : ReuseObject
	{
		// Set処理で値をセットする変数
		public uint 										mEffectIndex;			//! エフェクトインデックス
		public ASBattleMasterData.EffectGroupID		mEffectGroupId;			//! エフェクトグループID
		public ASBattleMasterData.EffectID			mEffectId;				//! エフェクトID
		public ASBattleMasterData.EffectType			mEffectType;			//! エフェクトタイプ
		public int										mCountdownMs;			//! カウントダウン時間(放置時間) 0：放置時間なし -1:放置時間無限
		public ulong									mUserId;				//! このエフェクトが乗っているチームを操作しているプレイヤーのユーザーID
		public ulong									mSetTeamId;				//! エフェクトを起動したチーム(施術者)チームID
		public ulong									mSetUserId;				//! エフェクトを起動したチーム(施術者)ユーザーID
		public ulong 									mTargetTeamId;			//! エフェクト対象のチームID : 0ならEffectGroup.TargetTypeで判断する
		public byte 									mAbilityNumber;			//! どのアビリティでかけられたエフェクトなのか
		public uint 									mRefEffectIndex;		//! 参照元になっているEffectのエフェクトインデックス
		public bool 									mHideFlg;				//! 非表示フラグ(演出なしで反映する際に使用)
		public bool 									mPassiveFlg;			//! パッシブ発動フラグ
		public bool 									mExclusiveFlg;			//! 排他EF
		public bool										mParentFlg;				//! 親EF
		public float									mParam1 = 0.0f;			//! 汎用パラメータ１
		public float									mParam2 = 0.0f;			//! 汎用パラメータ２

		// プロパティ
		public uint EffectIndex														{ get { return mEffectIndex; } }
		public ASBattleMasterData.EffectGroupID EffectGroupId						{ get { return mEffectGroupId; } }
		public ASBattleMasterData.EffectID EffectId 								{ get { return mEffectId; } }
		public ASBattleMasterData.EffectType EffectType								{ get { return mEffectType;} }
		public int CountdownMs														{ get { return mCountdownMs;} }
		public ulong UserId															{ get { return mUserId; } }
		public ulong TargetTeamId													{ get { return mTargetTeamId; } }
		public ulong SetTeamId														{ get { return mSetTeamId; } }
		public ulong SetUserId														{ get { return mSetUserId; } }
		public byte AbilityNumber													{ get { return mAbilityNumber; } }
		public uint RefEffectIndex													{ get { return mRefEffectIndex; } }
		public bool IsHide															{ get { return mHideFlg; } }
		public bool PassiveFlg														{ get { return mPassiveFlg; } }
		public float Param1															{ get { return mParam1; } }
		public float Param2															{ get { return mParam2; } }
		public bool ExclusiveFlg													{ get { return mExclusiveFlg; } }
		public bool ParentFlg														{ get { return mParentFlg; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EffectData()
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			// 既に初期化済みの場合はスルー.
			if (ReuseState == ReuseState.INIT) {
				// Returning here keeps an object already in INIT from being reset again and from
				// calling base.Init a second time.
				return;
			}

			mEffectIndex = 0;
			mEffectGroupId = ASBattleMasterData.EffectGroupID.NONE;
			mEffectId = ASBattleMasterData.EffectID.NONE;
			mEffectType = ASBattleMasterData.EffectType.NONE;
			mUserId = 0;
			mTargetTeamId = 0;
			mSetTeamId = 0;
			mSetUserId = 0;
			mCountdownMs = 0;
			mRefEffectIndex = 0;
			mHideFlg = false;
			mPassiveFlg = false;
			mParam1 = 0.0f;
			mParam2 = 0.0f;
			mExclusiveFlg = false;
			mParentFlg = false;

			// 親クラスの初期化.
			base.Init();
		}

		/// <summary>
		/// 各種データの設定を行います.
		/// </summary>
		/// <param name="value">パラメータ.</param>
		/// <returns><c>true</c>, 設定処理が実行出来た場合, <c>false</c> 設定処理が実行できなかった場合.</returns>
		public override bool Set(object value = null)
		{
			// 引数のチェック
			if (value == null) {
				return false;
			}

			// キャストして設定
			EffectSetData data = (EffectSetData)value;
			// The cast throws if value is not an EffectSetData; once past the null check every
			// field is written and base.Set is called, with no further rejection path.
			mEffectIndex = data.effectIndex;
			mEffectGroupId = data.effectGroupId;
			mEffectId = data.effectId;
			mUserId = data.userId;
			mTargetTeamId = data.targetTeamId;
			mSetTeamId = data.setTeamId;
			mSetUserId = data.setUserId;
			mAbilityNumber = data.abilityNumber;
			// These three values come from the master entry for the group and effect ID pair
			// rather than from the set data, so changing the pair changes all three.
			mEffectType = ASBattleMasterData.MstEffectData.Instance.GetData(data.effectGroupId, data.effectId).EffectType;
			mCountdownMs = data.countdownMs;
			mRefEffectIndex = data.refEffectIndex;
			mHideFlg = data.hideFlg;
			mPassiveFlg = data.passiveFlg;
			mParam1 = data.param1;
			mParam2 = data.param2;
			mExclusiveFlg = ASBattleMasterData.MstEffectData.Instance.GetData(data.effectGroupId, data.effectId).ExclusiveFlg;
			mParentFlg = ASBattleMasterData.MstEffectData.Instance.GetData(data.effectGroupId, data.effectId).ParentFlg;

			// base.Set is reached only for a non-null value, and its return value becomes Set's
			// result.
			return base.Set(value);
		}

		/// <summary>
		/// オブジェクトのリリース.
		/// </summary>
		public override void Release()
		{
			base.Release();
		}

		/// <summary>
		/// イベントで保存しているデータを取得.
		/// </summary>
		/// <returns>The event data.</returns>
		public Event.EventEffectSync GetEventData()
		{
			// EffectType, ExclusiveFlg and ParentFlg are left out; in this class they come from
			// master data keyed by the group and effect IDs, which are included. A new object is
			// allocated on each call.
			return new Event.EventEffectSync
			{
				effectIndex = mEffectIndex,
				effectGroupId = mEffectGroupId,
				effectId = mEffectId,
				countdownMs = mCountdownMs,
				userId = mUserId,
				setTeamId = mSetTeamId,
				setUserId = mSetUserId,
				targetTeamId = mTargetTeamId,
				abilityNumber = mAbilityNumber,
				refEffectIndex = mRefEffectIndex,
				hideFlg = mHideFlg,
				passiveFlg = mPassiveFlg,
				param1 = mParam1,
				param2 = mParam2
			};
		}
	}
}
