using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンドオブジェクトの挙動を定義する基底クラス
/// </summary>
public class BaseCommandObjectAction : BaseBattleEffect
{
    /// <summary>
    /// 生存有効時間
    /// </summary>
    protected float m_ElapsedTime;
    
    /// <summary>
    /// プレイヤー
    /// </summary>
    protected BattlePlayer m_Player;
    
    /// <summary>
    /// コマンドオブジェクトID
    /// </summary>
    private CommandObjectID m_CommandObjectId;
    
    #region プロパティ
    /// <summary>
    /// モデルID
    /// </summary>
    public virtual uint modelId
    {
        // 0 means no model is loaded for this object.
        get
        {
            return 0;
        }
    }
    
    /// <summary>
    /// モデル回転率
    /// </summary>
    public virtual Vector3 modelRotation
    {
        get
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// モデルスケール
    /// </summary>
    public virtual float modelScale
    {
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// 出現時オフセット
    /// </summary>
    public virtual Vector3 appearOffset
    {
        get
        {
            return Vector3.zero;
        }
    }
    #endregion #プロパティ
    #region メソッド
    /// <summary>
    /// プレイヤーを設定
    /// </summary>
    /// <param name="player">コマンドオブジェクトが生成されたプレイヤー
    public void SetPlayer(BattlePlayer player)
    {
        m_Player = player;
    }

    /// <summary>
    /// 生成時のデータを設定
    /// </summary>
    /// <param name="target">ターゲットゲームオブジェクト</param>
    /// <param name="position">基準地点</param>
    public void SetCreateData(GameObject target, Vector3 position)
    {
        // Elapsed time restarts at 0 on every create.
        m_ElapsedTime = 0.0f;
        
        Create(target, position);
    }

    /// <summary>
    /// 生成時の処理
    /// </summary>
    /// <param name="target">ターゲットゲームオブジェクト</param>
    /// <param name="position">基準地点</param>
    protected virtual void Create(GameObject target, Vector3 position)
    {
        
    }

    /// <summary>
    /// 毎フレーム更新時の値を設定
    /// </summary>
    /// <param name="transform">ビヘイビア/param>
    public void SetUpdateData(Transform transform)
    {
        // Time is scaled the same way as the action motions, so slow and speed changes pause or
        // hurry behaviour timing.
        float deltaTime = BattleManager.Instance.deltaTime;
        deltaTime *= BattleManager.Instance.MasterPlaySpeed;
        deltaTime *= BattleManager.Instance.SlowRate;
        
        m_ElapsedTime += deltaTime;
        // Elapsed time is advanced before Update, so Update sees this frame's time.
        Update(transform);
    }

    /// <summary>
    /// 毎フレーム更新時の処理
    /// </summary>
    /// <param name="transform">ビヘイビア/param>
    protected virtual void Update(Transform transform)
    {

    }

    /// <summary>
    /// 非表示通知
    /// </summary>
    public void NotifyHide()
    {
        Hide();
    }

    /// <summary>
    /// 非表示時の処理
    /// </summary>
    protected virtual void Hide()
    {
        
    }

    /// <summary>
    /// 発動時非表示通知
    /// </summary>
    public void NotifyExecuteHide()
    {
        ExecuteHide();
    }

    /// <summary>
    /// 発動時非表示時の処理
    /// </summary>
    protected virtual void ExecuteHide()
    {
        
    }

    /// <summary>
    /// 発動時のデータを設定
    /// </summary>
    /// <param name="data">発動時のデータ</param>
    public void SetExecuteData(CommandObjectExecuteData data)
    {
        // The ID is stored here so later hit and guard notices can name this object.
        m_CommandObjectId = data.commandObjectId;
        // A new ResultData is built and given the execute position before the internal execute
        // runs.
        ResultData resultData = new ResultData(data.resultData);
        resultData.SetPosition(data.position);
        this.SetExecuteInternalData(resultData);
    }

    #region BaseBattleEffect オーバーライド
    /// <summary>
    /// 命中時通知処理
    /// </summary>
    /// <param name="target">ターゲットバトルチーム</param>
    /// <param name="hitInfo">ダメージ情報</param>
    /// <param name="position">ヒット地点</param>
    protected override void BaseHit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        // The subclass effect runs before the team is notified.
        Hit(target, hitInfo, position);
        target.NotifyCommandObjectHit(m_CommandObjectId, hitInfo);
    }
    
    /// <summary>
    /// ガード時通知処理
    /// </summary>
    /// <param name="target">ターゲットバトルチーム</param>
    /// <param name="hitInfo">ダメージ情報</param>
    /// <param name="position">ガード地点</param>
    protected override void BaseGuard(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        // A guard notifies the team through the same hit call as a real hit.
        Guard(target, hitInfo, position);
        target.NotifyCommandObjectHit(m_CommandObjectId, hitInfo);
    }
    #endregion

    /// <summary>
    /// 命中時処理
    /// </summary>
    /// <param name="target">ターゲットバトルチーム</param>
    /// <param name="hitInfo">ダメージ情報</param>
    /// <param name="position">ヒット地点</param>
    protected virtual void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        
    }

    /// <summary>
    /// ガード時処理
    /// </summary>
    /// <param name="target">ターゲットバトルチーム</param>
    /// <param name="hitInfo">ダメージ情報</param>
    /// <param name="position">ヒット地点</param>
    protected virtual void Guard(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        
    }

    /// <summary>
    /// 終了時のデータを設定
    /// </summary>
    public void SetEndData()
    {
        End();
    }

    /// <summary>
    /// 終了時の処理
    /// </summary>
    protected virtual void End()
    {
        
    }

    /// <summary>
    /// 挙動データ出去性の通知
    /// </summary>
    public void NotifyObjectDestroy()
    {
        // This is the behaviour's own hook, not Unity's, and runs only when called from the owning
        // object.
        OnDestroy();
    }
    
    /// <summary>
    /// 挙動データ消滅性の処理
    /// </summary>
    protected virtual void OnDestroy()
    {
        
    }
    #endregion
}
