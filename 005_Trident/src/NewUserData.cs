using System;
using UnityEngine;

/// <summary>
/// ユーザー情報取得用データ
/// </summary>
[Serializable]
public class NewUserData : BaseAPIDeserializeData
{
  [SerializeField]
  private string userId;
  [SerializeField]
  private string name;

  public NewUserData() { }

  /// <summary>
  /// ユーザーID
  /// </summary>
  public UInt64 UserId
  {
      get; private set;
  }

  /// <summary>
  /// ユーザー名
  /// </summary>
  public string UserName
	{
      get { return this.name; }
  }

  /// <summary>
  /// 受信後処理
  /// </summary>
  public override void OnAfterDeserialize()
  {
    // If the ID is unparsable or null, TryParse sets rc to 0, so UserId becomes 0 instead of
    // keeping an older value.
    UInt64 rc;
    UInt64.TryParse(this.userId, out rc);

    this.UserId = rc;
  }
}
