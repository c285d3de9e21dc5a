using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蛍ランタン募集可能フレンド情報
/// </summary>
public class FairyLanthanumUserData : BaseData 
{
    /// <summary>
    /// 送れない理由種別
    /// </summary>
    public enum eSendNotKind
    {
        /// <summary>
        /// 無し
        /// </summary>
        None = 0,
        /// <summary>
        /// 受取人数上限
        /// </summary>
        ReceiveUser,
        /// <summary>
        /// チーム編成済み
        /// </summary>
        TeamMember,
        /// <summary>
        /// 挑戦回数上限
        /// </summary>
        ChallengeMax,
        /// <summary>
        /// 挑戦中
        /// </summary>
        NowChallenge,
        /// <summary>
        /// 送れる(送れない理由が無い)
        /// </summary>
        Send = None,
    }

    #region Member Valiables

    /// <summary>
    /// フレンドのユーザID
    /// </summary>
    public ulong userId
    {
        // Filled from the server's userId key.
        get;
        private set;
    }

    /// <summary>
    /// フレンドの名前
    /// </summary>
    public string userName
    {
        // Read from the "name" key, not "userName".
        get;
        private set;
    }

    /// <summary>
    /// フレンドのレベル
    /// </summary>
    public uint level
    {
        get;
        private set;
    }

    /// <summary>
    /// フレンドのアイコンID
    /// </summary>
    public uint iconId
    {
        get;
        private set;
    }

    /// <summary>
    /// 送信したかどうか
    /// </summary>
    public bool isSend
    {
        // Only the TRUE flag value counts as sent; any other value, including 0 from an absent key
        // if GetDictDataIntZ defaults to 0, is false.
        get;
        private set;
    }

    /// <summary>
    /// フレンド種別
    /// </summary>
    public uint kind
    {
        // A raw server code; it is not mapped to any enum here.
        get;
        private set;
    }

    /// <summary>
    /// フレンドのギルドバッジクラス
    /// </summary>
    public uint badgeClass
    {
        get;
        private set;
    }

    /// <summary>
    /// フレンドのギルドバッジランキング
    /// </summary>
    public uint badgeRanking
    {
        get;
        private set;
    }

    /// <summary>
    /// フレンドの加盟ギルドの勢力
    /// </summary>
    public uint memberKind
    {
        // Server code for the friend's guild faction, kept as a plain uint.
        get;
        private set;
    }

    #endregion

    // インスタンス生成
    public FairyLanthanumUserData(Dictionary<string, object> data)
    {
        // フレンドのユーザID
        this.userId = DataGetter.GetDictData<ulong>(data, "userId");

        // フレンドの名前
        this.userName = DataGetter.GetDictData<string>(data, "name");

        // フレンドのレベル
        this.level = DataGetter.GetDictData<uint>(data, "level");

        // フレンドのアイコンID
        this.iconId = DataGetter.GetDictData<uint>(data, "iconId");

        // 送信したかどうか
        this.isSend = DataGetter.GetDictDataIntZ(data, "isSend") == (int)TorokkoConst.API_RESPONSE_FLAG.TRUE ? true : false;

        // フレンド種別
        this.kind = DataGetter.GetDictData<uint>(data, "kind");

        // フレンドのギルドバッジクラス
        this.badgeClass = DataGetter.GetDictData<uint>(data, "badgeClass");

        // フレンドのギルドバッジランキング
        this.badgeRanking = DataGetter.GetDictData<uint>(data, "badgeRanking");

        // フレンドの加盟ギルドの勢力
        this.memberKind = DataGetter.GetDictData<uint>(data, "memberKind");
    }
}
