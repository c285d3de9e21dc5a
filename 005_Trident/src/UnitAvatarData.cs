/*
 * Holds a unit avatar's user unit id, unit id, avatar number and name, plus a local push
 * notification record. One constructor finds the avatar's name by scanning the unit avatar master
 * for the matching unit and avatar number; the others take the name directly.
 */
using System;

using UnityEngine;


using System.Linq;

/// <summary>
/// アバター情報
/// </summary>
public class UnitAvatarData : BaseData
{
    public UnitAvatarData(UInt64 _userUnitId, UInt32 _unitId, Int32 _avatarNo, string _name)
    {
        userUnitId = _userUnitId;
        unitId = _unitId;
        avatarNo = _avatarNo;
        name = _name;
    }

    public UnitAvatarData(UInt64 _userUnitId, UInt32 _unitId, Int32 _avatarNo)
    {
        userUnitId = _userUnitId;
        unitId = _unitId;
        avatarNo = _avatarNo;
        name = string.Empty;

        // Linear scan over every master entry. The first entry with the same unitId and avatarNo
        // supplies the name; with no match, the name stays empty.
        var vUnitAvatrList = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.ToArray();

        for (int i = 0; i < vUnitAvatrList.Length; ++i)
        {
            if (vUnitAvatrList[i].unitId == _unitId &&
                vUnitAvatrList[i].avatarNo == _avatarNo)
            {
                name = vUnitAvatrList[i].name;

                break;
            }
        }
    }

    /// <summary>
    /// 外部表示用コンストラクタ
    /// </summary>
    public UnitAvatarData(UInt32 _unitId, Int32 _avatarNo, string _name)
    {
        // userUnitId is fixed at 0 for these rows.
        userUnitId = 0;
        unitId = _unitId;
        avatarNo = _avatarNo;
        name = _name;
    }

    public UInt64 userUnitId { get; private set; }

    public UInt32 unitId { get; private set; }

    public Int32 avatarNo { get; private set; }

    public string name { get; private set; }
}

/// <summary>
/// ローカル通知
/// </summary>
public class LocalPushData : BaseData
{
	/// <summary>
	/// Stores the notification values exactly as given, with no validation or conversion.
	/// </summary>
	public LocalPushData(Int32 _notifyId, string _message, DateTime _fireDate, DateTime _sinceDate)
	{
		notifyId = _notifyId;
		message = _message;
		fireDate = _fireDate;
		sinceDate = _sinceDate;
	}

	/// <summary>
	/// プッシュ通知に与えるID
	/// </summary>
	public Int32 notifyId { get; private set; }

	/// <summary>
	/// プッシュ通知メッセージ
	/// </summary>
	public string message { get; private set; }

	/// <summary>
	/// プッシュ通知が起動する日時
	/// </summary>
	public DateTime fireDate { get; private set; }

	/// <summary>
	/// ゲーム本編で使用している情報と比較する用
	/// 別にこの値を保持しておかなくても破綻はしない
	/// </summary>
	public DateTime sinceDate { get; private set; }
}
