/*
 * Holds one mission's difficulty, id, reward and clear state, built either from explicit values or
 * from a parsed dictionary in which clearFlag and rewardImg are optional.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ミッションのデータ管理
/// </summary>
public class MissionData : BaseData
{
  /// <summary>
  /// Takes the clear flag as given and always derives the reward image from rewardId, regardless of
  /// rewardKind.
  /// </summary>
  public MissionData(ushort _difficulty, UInt64 _missionId, byte _rewardKind, uint _rewardId, ushort _rewardCount, bool _clearFlag)
  {
    this.difficulty = _difficulty;
    this.missionId = _missionId;
    this.rewardKind = _rewardKind;
    this.rewardId = _rewardId;
    this.rewardCount = _rewardCount;
    this.rewardImg = TorokkoUtil.GetRewardItemSpriteName(this.rewardId);
    this.clearFlag = _clearFlag;
  }

  public MissionData(Dictionary<string, object> data)
  {
    //------------------
    // ミッションごとの個別難易度
    this.difficulty 				= DataGetter.GetDictData<ushort>(data, "difficulty");

    //----------------------
    // ミッション固有番号
    this.missionId				= DataGetter.GetDictData<UInt64>(data, "missionId");

    this.rewardKind				= DataGetter.GetDictData<byte>(data, "rewardKind");

    this.rewardId				= DataGetter.GetDictData<uint>(data, "rewardId");

    this.rewardCount				= DataGetter.GetDictData<ushort>(data, "rewardCount");

    // ミッションのクリアフラグ
    // E49 お知らせ一覧で取得できるデータにはこのフラグは存在しない
    if (data.ContainsKey("clearFlag")) {
      // Only the value 1 means cleared; without the key, clearFlag stays false.
      this.clearFlag				= 1 == DataGetter.GetDictData<Int32>(data, "clearFlag");
    }

    // The image name is chosen in order: an explicit rewardImg, then a name derived from rewardId
    // when rewardKind is the item kind, else an empty string. For example, an item reward without
    // rewardImg gets the derived name, while any other kind gets an empty string.
    if (data.ContainsKey("rewardImg"))
    {
        this.rewardImg = DataGetter.GetDictData<string>(data, "rewardImg");
    }
    else if (this.rewardKind == (int)TorokkoConst.eRewardType.ITEM)
    {
        // アイテムだったらアイテムIDから画像を割り当て
        this.rewardImg = TorokkoUtil.GetRewardItemSpriteName(this.rewardId);
    }
    else
    {
        // 他は空にして後ほど他の部分で入力する
        this.rewardImg = string.Empty;
    }
  }

	/// <summary>
	/// ミッションが無効かどうか
	/// </summary>
	public bool IsInvalid
	{
		get { return (this.missionId == 0);}
	}
	
  /// <summary>
  /// ミッションごとの個別難易度
  /// </summary>
  public UInt16 difficulty { get; private set; }	

  /// <summary>
	/// ミッション固有番号
	/// </summary>
  public UInt64 missionId { get; private set; }

  // クリアフラグ。
  // E49 探索終了時のリザルト表示の裏でマスターデータ取得コマンドが自動起動するが
  // マスターデータ一覧で報酬の表示を行うと、この時点では状態が更新されていないため、
  // クリアフラグで報酬の表示か「未受け取り」の変更かを判定する
  public bool clearFlag { get; private set; }

  public byte rewardKind { get; private set; }

  public uint rewardId { get; private set; }

  public ushort rewardCount { get; private set; }

  public string rewardImg { get; private set; }
}
