/*
 * Holds the guild point outcome of one battle: point values read from a server dictionary plus
 * three flags that the caller supplies. Each numeric key is read only when present, so a missing
 * key leaves its field at 0, and a missing gpBonusFlag leaves that flag false. The flags are not
 * read from the dictionary; BattleResultData picks them from its icon type before calling the
 * constructor.
 */
using System.Collections.Generic;

/// <summary>
/// ギルドポイントの状態
/// </summary>
public class GuildCompetitionPointData
{
    #region Constants

    private const int GP1PT = 1;

    private const int GP2PT = 2;

    #endregion

    #region Member Valiables

    /// <summary>
    /// 追加ポイント
    /// </summary>
    public int addPoint
    {
        get;
        private set;
    }

    /// <summary>
    /// 時点ポイント
    /// </summary>
    public int beforePoint
    {
        get;
        private set;
    }

    /// <summary>
    /// 最終ポイント
    /// </summary>
    public int afterPoint
    {
        get;
        private set;
    }

    /// <summary>
    /// 設定
    /// </summary>
    public bool gpBonusFlag
    {
        get;
        private set;
    }

    /// <summary>
    /// お宝ボーナスポイント
    /// </summary>
    public int treasurePoint
    {
        get;
        private set;
    }

    /// <summary>
    /// 初達成ボーナスポイント
    /// </summary>
    public int firstPoint
    {
        get;
        private set;
    }

    /// <summary>
    /// MVPボーナスポイント
    /// </summary>
    public int mvpPoint
    {
        get;
        private set;
    }

    /// <summary>
    /// MVPを取得したかどうか
    /// </summary>
    public bool isMvp
    {
        get;
        private set;
    }

    /// <summary>
    /// 獲得ボーナスを取得したかどうか
    /// </summary>
    public bool isTreasure
    {
        get;
        private set;
    }

    /// <summary>
    /// 初達成ボーナスを取得したかどうか
    /// </summary>
    public bool isFirst
    {
        get;
        private set;
    }

    #endregion

    // インスタンス生成
    public GuildCompetitionPointData(Dictionary<string, object> _data, bool _isMvp, bool _isTreasure, bool _isFirst)
    {
        // 合計ポイント
        if (_data.ContainsKey("addPoint") == true)
        {
            // addPoint, beforePoint and afterPoint are read independently of each other; nothing
            // here ties afterPoint to beforePoint plus addPoint.
            this.addPoint = DataGetter.GetDictData<int>(_data, "addPoint");
        }

        // 時点
        if (_data.ContainsKey("beforePoint") == true)
        {
            this.beforePoint = DataGetter.GetDictData<int>(_data, "beforePoint");
        }

        // 最終ポイント
        if (_data.ContainsKey("afterPoint") == true)
        {
            this.afterPoint = DataGetter.GetDictData<int>(_data, "afterPoint");
        }

        if (_data.ContainsKey("gpBonusFlag") == true)
        {
            // True only for the value 1; 0 or any other number gives false.
            this.gpBonusFlag = DataGetter.GetDictData<int>(_data, "gpBonusFlag") == 1;
        }

        // お宝ボーナス
        if (_data.ContainsKey("treasurePoint") == true)
        {
            this.treasurePoint = DataGetter.GetDictData<int>(_data, "treasurePoint");
        }

        // 初達成ボーナス
        if (_data.ContainsKey("firstPoint") == true)
        {
            this.firstPoint = DataGetter.GetDictData<int>(_data, "firstPoint");
        }

        // MVPボーナス
        if (_data.ContainsKey("mvpPoint") == true)
        {
            this.mvpPoint = DataGetter.GetDictData<int>(_data, "mvpPoint");
        }

        // Copied from the arguments as given. With the GVG icon type they mean MVP, a Get result
        // and first place; otherwise they mean the MD flag, a Get result and the LS flag.
        this.isMvp = _isMvp;
        this.isTreasure = _isTreasure;
        this.isFirst = _isFirst;
    }
}
