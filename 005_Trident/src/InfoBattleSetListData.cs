/*
 * Holds one battle-set entry of a campaign: treasure, first and MVP flags, earned points, the
 * mdFlag and lsFlag reward flags, and an icon type. It is built either from a parsed dictionary or
 * from four numbers. LeftFlag and RightFlag then pick which stored flag each of the two icons
 * shows, based on the icon type passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ASClientOperations;

/// <summary>バトルキャンペーン交流詳細の リスト型テーブルデータ </summary>
[Serializable]
public class InfoBattleSetListData: BaseAPIDeserializeData
{
	/// <summary>トレジャー達成フラグ</summary>
	[SerializeField] private uint treasureFlag;
	/// <summary>ファースト達成フラグ</summary>
	[SerializeField] private uint firstFlag;
	/// <summary>MVP達成フラグ</summary>
	[SerializeField] private uint mvpFlag;
	/// <summary>獲得ポイント</summary>
	[SerializeField] private uint point;
	/// <summary>RecFlag用LS初回フラグ</summary>
	[SerializeField] private uint lsFlag;
	/// <summary>RecFlag用MD報酬フラグ</summary>
	[SerializeField] private uint mdFlag;
	/// <summary>トレジャーアイコンタイプ</summary>
	private const uint TREAMURE_TYPE = 2;
	/// <summary>ファーストアイコンタイプ</summary>
	private const uint FIRST_TYPE = 1;
	
	/// <summary>アイコンタイプ</summary>
	[SerializeField] private uint iconType;

	/// <summary>受信データから</summary>
	public InfoBattleSetListData( Dictionary<string, object> data )
	{
		// トレジャー : そのバトセトで 1~10じゃなく、最後の10で載ってるかどうか
		this.treasureFlag = DataGetter.GetDictData<uint>( data, "treasureFlag", false );
		// ファースト : ダンジョン内で 1階層進んだ or 特定の条件を満たした時
		this.firstFlag = DataGetter.GetDictData<uint>( data, "firstFlag", false );
		// MVP : 文言は、「ダンジョンを踏破」。画面遷移後の画面のダンジョン数をカウントして行うのでユーザー依存
		this.mvpFlag = DataGetter.GetDictData<uint>( data, "mvpFlag", false );
		// 横スクロールバーの下の数値
		this.point = DataGetter.GetDictData<uint>( data, "point", false );

		//////////////////////////////////////////
		// アイコンタイプ、及び flag に使う
		if ( data.ContainsKey("iconType"))
		{ 
			this.iconType = DataGetter.GetDictData<uint>( data, "iconType", false );
			Debug.Log( "iconType が入っているよ。 : " + this.iconType );

		}
		else
		{ 
			// When the key is missing, the fallback of 2 makes LeftFlag and RightFlag read mdFlag
			// and lsFlag for this entry's own type.
			Debug.Log( "iconType が入ってないよ。" );
			// 未設定時はトレジャータイプとして扱う
			this.iconType = TREAMURE_TYPE;
		}
		// フラグ判定ICON表示切り替え用の報酬ごとのフラグ
		this.mdFlag = DataGetter.GetDictData<uint>( data, "mdFlag", false );
		this.lsFlag = DataGetter.GetDictData<uint>( data, "lsFlag", false );
	}

	/// <summary>デバッグ用コンストラクタ</summary>
	public InfoBattleSetListData( uint uiTreasureFlag, uint uiFirstFlag, uint uiMvpFlag, uint uiPoint )
	{
		this.treasureFlag = uiTreasureFlag;
		this.firstFlag = uiFirstFlag;
		this.mvpFlag = uiMvpFlag;
		this.point = uiPoint;
		// mdFlag copies the MVP flag and lsFlag copies the first flag, so both selectors give the
		// same results for any type. With (1, 1, 0, 8), LeftFlag returns 0 and RightFlag returns 1
		// whether the type is 1 or 2.
		this.mdFlag = uiMvpFlag;
		this.lsFlag = uiFirstFlag;
		this.iconType = TREAMURE_TYPE;
		Debug.Log("コンストラクタで iconType がセットされているよ。");
	}

	/// <summary>トレジャーアイコン</summary>
	public uint TreasureFlag
	{
		get { return this.treasureFlag; }
	}
	/// <summary>ファーストアイコン</summary>
	public uint FirstFlag
	{
		get { return this.firstFlag; }
	}
	/// <summary>MVPアイコン</summary>
	public uint MvpFlag
	{
		get { return this.mvpFlag; }
	}
	/// <summary>ポイント</summary>
	public uint Point
	{
		get { return this.point; }
	}
	/// <summary>RecFlag用LS初回フラグ</summary>
	public uint LsFlag
	{
		get { return this.lsFlag; }
	}
	/// <summary>RecFlag用MD報酬フラグ</summary>
	public uint MdFlag
	{
		get { return this.mdFlag; }
	}


	/// <summary>iconType</summary>
	public uint IconType { get { return this.iconType; } }

	/// <summary>
	/// 左側アイコンのフラグ
	/// </summary>
	public uint LeftFlag( uint _iconType )
	{	// アイコンタイプ1の場合はMVPフラグ
		// Only type 1 selects the MVP flag, and 2 or any other value falls through to mdFlag. The
		// type comes from the argument, not from the stored iconType.
		if ( _iconType == FIRST_TYPE )
		{
			return this.mvpFlag;
		}
		return this.mdFlag;
	}

	/// <summary>
	/// 右側アイコンのフラグ
	/// </summary>
	public uint RightFlag( uint _iconType )
	{	// アイコンタイプ1の場合はファーストフラグ
		// This mirrors LeftFlag: type 1 returns firstFlag, and every other type returns lsFlag.
		if ( _iconType == FIRST_TYPE )
		{
			return this.firstFlag;
		}
		return this.lsFlag;
	}
}
