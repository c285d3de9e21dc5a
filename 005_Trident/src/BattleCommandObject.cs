/*
 * Pairs a server-side CommandObject data record with a BaseCommandObjectAction behaviour and
 * drives that behaviour through the battle object lifecycle. Call order matters:
 * SetCommandObjectData supplies the ID and position, and SetPlayer must also run before
 * SetCommandObjectBehaviourData, because that call uses both to notify the player and to start the
 * behaviour's Create. OnResourceLoad loads a model chosen by the behaviour's modelId, and OnInit
 * rotates it. UpdateObject then places, scales and ticks the behaviour every frame. The Notify
 * methods pass hide, execute and remove events on to the behaviour, and removal also informs the
 * player and the destroy listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンドオブジェクトクラス
/// </summary>
public class BattleCommandObject : BattleObject
{
    #region プロパティ
    /// <summary>
    /// コマンドオブジェクトインデックス
    /// </summary>
    public uint commandObjectIndex
    {
        get
        {
            // Before any data is set, the index reads as 0.
            if (m_CommandObjectData == null)
            {
                return 0;
            }
            
            return m_CommandObjectData.CommandObjectIndex;
        }
    }
    #endregion
    #region 変数
    /// <summary>
    /// コマンドオブジェクトデータ
    /// </summary>
    private CommandObject m_CommandObjectData;

    /// <summary>
    /// コマンドオブジェクト挙動データ
    /// </summary>
    private BaseCommandObjectAction m_CommandObjectBehaviourData;
    
    /// <summary>
    /// 予約インデックスリスト
    /// </summary>
    private List<uint> m_ReservationIndexList = new List<uint>();
    
    /// <summary>
    /// コマンドオブジェクトID
    /// </summary>
    private CommandObjectID m_CommandObjectId;

    /// <summary>
    /// プレイヤー
    /// </summary>
    private BattlePlayer m_Player;

    /// <summary>
    /// 破棄時リスナー
    /// </summary>
    private Action<BattleCommandObject> m_OnDestroyListener;
    #endregion
    #region メソッド
    /// <summary>
    /// 予約インデックスを登録
    /// </summary>
    /// <param name="reservationIndex">予約インデックス</param>
    public void AddReservationIndex(uint reservationIndex)
    {
        // Duplicates are kept, and List.Remove drops only the first match, so an index added twice
        // must be removed twice before ContainsReservationIndex returns false.
        this.m_ReservationIndexList.Add(reservationIndex);
    }
    
    /// <summary>
    /// 予約インデックスを除去
    /// </summary>
    /// <param name="reservationIndex">予約インデックス</param>
    /// <returns>リストから除去できたかどうか</returns>
    public bool RemoveReservationIndex(uint reservationIndex)
    {
        return this.m_ReservationIndexList.Remove(reservationIndex);
    }
    
    /// <summary>
    /// 予約インデックス一致判定
    /// </summary>
    /// <param name="reservationIndex">予約インデックス</param>
    /// <returns>予約インデックスが一致したかどうか</returns>
    public bool ContainsReservationIndex(uint reservationIndex)
    {
        return this.m_ReservationIndexList.Contains(reservationIndex);
    }

    /// <summary>
    /// コマンドオブジェクトデータを設定
    /// </summary>
    /// <param name="commandObjectData">コマンドオブジェクトデータ</param>
    public void SetCommandObjectData(CommandObject commandObjectData)
    {
        m_CommandObjectData = commandObjectData;
        // Passing null clears the data but keeps the previously stored command object ID.
        if (m_CommandObjectData != null)
        {
            m_CommandObjectId = m_CommandObjectData.CommandObjectId;
        }
    }

    /// <summary>
    /// コマンドオブジェクト挙動データを設定
    /// </summary>
    /// <param name="commandObjectBehaviourData">コマンドオブジェクト挙動データ</param>
    public void SetCommandObjectBehaviourData(BaseCommandObjectAction commandObjectBehaviourData)
    {
        m_CommandObjectBehaviourData = commandObjectBehaviourData;
        if (m_CommandObjectBehaviourData != null)
        {
            // If no data has been set yet, the behaviour is created at the origin.
            Vector3 position = Vector3.zero;
            if (m_CommandObjectData != null)
            {
                position = TorokkoUtil.CastVector3FromASClientVector3(m_CommandObjectData.Position);
            }
            
            // The player is told about the behaviour before the behaviour gets its player and runs
            // Create, so the player sees it in its pre-create state.
            if (m_Player != null)
            {
                m_Player.NotifyCommandObjectCreate(gameObject, m_CommandObjectBehaviourData, m_CommandObjectId);
            }

            m_CommandObjectBehaviourData.SetPlayer(m_Player);
            // SetCreateData resets the behaviour's elapsed time and calls its Create, passing this
            // object as the anchor that relative effects follow.
            m_CommandObjectBehaviourData.SetCreateData(this.gameObject, position);
        }
    }

    /// <summary>
    /// プレイヤーを設定
    /// </summary>
    /// <param name="player">コマンドオブジェクトが生成されたプレイヤー
    public void SetPlayer(BattlePlayer player)
    {
        m_Player = player;
    }

    /// <summary>
    /// 破棄時リスナー
    /// </summary>
    public void SetOnDestroyListener(Action<BattleCommandObject> onDestroyListener)
    {
        m_OnDestroyListener = onDestroyListener;
    }
    #region BattleObject 実装
    /// <summary>
    /// リソースロード
    /// </summary>
    protected override IEnumerator OnResourceLoad()
    {
        // With no behaviour, or with a behaviour whose modelId is 0, no model is loaded and mModel
        // is left untouched.
        if (m_CommandObjectBehaviourData == null)
        {
            yield break;
        }

        if (m_CommandObjectBehaviourData.modelId == 0)
        {
            yield break;
        }

        yield return StartCoroutine(TorokkoResource.LoadAssets((assetBundleName, asset) =>
        {
            // The previously held bundle is released before the new name is stored, so a repeated
            // load does not keep two bundles referenced.
            if (!string.IsNullOrEmpty(this.mLoadAssetBundleName))
            {
                TorokkoResource.Release(this.mLoadAssetBundleName);
                this.mLoadAssetBundleName = null;
            }

            this.mLoadAssetBundleName = assetBundleName;

            this.OnPostResourceLoad(asset);
        }, error =>
        {
            // On a load error, reporting goes to BattleManager, and mLoadAssetBundleName and
            // mModel are not changed here.
            BattleManager.Instance.OnLoadResourceErrorListener(error);
        }, eAssetType.WeaponModel, gameObject, m_CommandObjectBehaviourData.modelId));
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override IEnumerator OnInit()
    {
        if (mModel != null)
        {
            if (m_CommandObjectBehaviourData != null)
            {
                // The behaviour's fixed rotation is applied once, for example (0, 90, 0) for
                // CommandObject000010.
                mModel.transform.SetRot(m_CommandObjectBehaviourData.modelRotation);
            }
            
            mModel.transform.SetLayer("3D");
        }

        yield return null;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void UpdateObject()
    {
        // The position is re-read from the data each frame, so the object follows changes to the
        // record. Without data it is placed at the origin.
        Vector3 position = Vector3.zero;
        if (m_CommandObjectData != null)
        {
            position = TorokkoUtil.CastVector3FromASClientVector3(m_CommandObjectData.Position);
        }
        
        transform.SetPos(position);

        if (mModel != null)
        {
            // The final scale is the behaviour scale times the per-axis data scale. For example, a
            // behaviour scale of 0.7 with data scale (2, 1, 1) gives (1.4, 0.7, 0.7).
            Vector3 scale = Vector3.one;
            if (m_CommandObjectBehaviourData != null)
            {
                scale.x *= m_CommandObjectBehaviourData.modelScale;
                scale.y *= m_CommandObjectBehaviourData.modelScale;
                scale.z *= m_CommandObjectBehaviourData.modelScale;
            }

            if (m_CommandObjectData != null)
            {
                scale.x *= (float)m_CommandObjectData.Scale.X;
                scale.y *= (float)m_CommandObjectData.Scale.Y;
                scale.z *= (float)m_CommandObjectData.Scale.Z;
            }

            mModel.transform.SetScale(scale);
        }

        if (m_CommandObjectBehaviourData != null)
        {
            // The behaviour is given the model's transform when a model exists, so spins and
            // position tracking act on the model rather than on this root object.
            if (mModel == null)
            {
                m_CommandObjectBehaviourData.SetUpdateData( transform);
            }
            else
            {
                m_CommandObjectBehaviourData.SetUpdateData( mModel.transform);
            }
        }
    }

    /// <summary>
    /// 破棄
    /// </summary>
    protected override void OnDestroy()
    {
        // The base teardown runs first, and then the behaviour gets its OnDestroy hook.
        base.OnDestroy();

        if (m_CommandObjectBehaviourData != null)
        {
            m_CommandObjectBehaviourData.NotifyObjectDestroy();
        }
    }
    #endregion
    #region 通知系
    /// <summary>
    /// 非表示通知
    /// </summary>
    private void Hide()
    {
        if (m_CommandObjectBehaviourData != null)
        {
            m_CommandObjectBehaviourData.NotifyHide();
        }
        
        // Hide and ExecuteHide differ only in which behaviour hook they call. Both deactivate the
        // model.
        if (mModel != null)
        {
            mModel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 実行非表示
    /// </summary>
    private void ExecuteHide()
    {
        if (m_CommandObjectBehaviourData != null)
        {
            m_CommandObjectBehaviourData.NotifyExecuteHide();
        }

        if (mModel != null)
        {
            mModel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 非表示通知
    /// </summary>
    public void NotifyHide()
    {
        Hide();
    }

    /// <summary>
    /// 実行通知
    /// </summary>
    public void NotifyExecute(CommandObjectExecuteData data)
    {
        // The looping visuals are hidden through the ExecuteHide hook before the execute data
        // reaches the behaviour. CommandObject000017 uses this order to stop its loop before
        // playing its hit effect.
        ExecuteHide();
        if (m_CommandObjectBehaviourData != null)
        {
            m_CommandObjectBehaviourData.SetExecuteData(data);
        }
    }
    
    /// <summary>
    /// 削除通知.
    /// </summary>
    public void NotifyRemove()
    {
        // Removal runs in this order: the behaviour's End, then the player's end notification,
        // then the destroy listener.
        if (m_CommandObjectBehaviourData != null)
        {
            m_CommandObjectBehaviourData.SetEndData();
        }
        
        if (m_Player != null)
        {
            m_Player.NotifyCommandObjectEnd(m_CommandObjectId);
        }

        if (m_OnDestroyListener != null)
        {
            m_OnDestroyListener(this);
            // The listener is cleared after it is called, so repeated NotifyRemove calls invoke it
            // at most once.
            m_OnDestroyListener = null;
        }
    }
    #endregion
    #endregion
}
