/*
 * Places one map object from master data into the battle scene and keeps it in place each frame.
 * SetDatas stores the parent, the resource, the data and the offsets. UpdateObject runs every
 * frame: it loads the model when the stored resource differs, resets the model's rotation,
 * reattaches the object to its parent, and moves it to the data position shifted along x by the
 * battle offset. DeleteObject clears the stored data and resource references.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// バトルのマップオブジェクト
/// </summary>
public class BattleMapObject : BattleObject
{
    /// <summary>
    /// 配置マップオブジェクトのナンバー
    /// </summary>
    public int number
    {
        get
        {
            // Returns 0 when no data is set, for example after DeleteObject.
            if (mData == null)
            {
                return 0;
            }
            return mData.number;
        }
    }

    /// <summary>
    /// 見えなくする追加距離
    /// </summary>
    protected override float InvisibleOffset
    {
        get
        {
            return mInvisibleOffset;
        }
    }


    /// <summary>
    /// 生成
    /// </summary>
    public static BattleMapObject CreateObject()
    {
        BattleMapObject original = Resources.Load<BattleMapObject>("Battle/BattleMapObject");

        return GameObject.Instantiate(original);
    }

    protected override IEnumerator OnResourceLoad()
    {
        yield return null;
    }

    protected override IEnumerator OnInit()
    {
        yield return null;
    }

    /// <summary>
    /// 毎フレーム呼ばれる更新関数.
    /// </summary>
    public override void UpdateObject()
    {
        base.UpdateObject();
     
        // A null current resource or a different resource ID counts as a model change. The reload
        // then prepares animation, layer and idle state, and each UV animation seeks to the
        // battle's elapsed time so it starts at the same point as the rest of the battle.
        if (mResource == null || mResource.GetResourceID() != mNewResource.GetResourceID())
        {
            // モデルが変わったので破棄して新しく読み直します.
            OnPostResourceLoad(mNewResource);
            PrepareAnimation();
            transform.SetLayer("3D");
            m_State = eState.Idle;
            for (int i = 0; i < mUvAnimControllers.Length; i++)
            {
                mUvAnimControllers[i].Seek(BattleManager.Instance.elapsedTime);
            }
        }

        // ダンジョンギミック等はリソース読み込みあり
        // 向き調整をモデル側に付与したため、
        // 非同期のタイミング問題で向き変更が効かない.
        // ここで毎フレーム向きを再設定する
        if (mModel != null)
        {
            mModel.transform.SetRot(0.0f, 180.0f, 0.0f);
        }

        if (transform.parent != mParent)
        {
            transform.AttachParent(mParent);
        }

        // The x position moves against the battle's scroll: with data x 10, OffsetX 4 and
        // addOffset 1, the object sits at x 7.
        Vector3 pos = mData.position;

        pos.x += (float)(-BattleManager.Instance.OffsetX + mAddOffset);

        transform.SetPos(pos);
        transform.SetScale(mData.scale);
    }

    /// <summary>
    /// Only stores the values; they take effect on the next UpdateObject.
    /// </summary>
    public void SetDatas(Transform parent, ResourceObj resource, MasterMapObjectData data, double addOffset, float invisibleOffset)
    {
        mParent = parent;
        mNewResource = resource;
        mData = data;
        mAddOffset = addOffset;
        mInvisibleOffset = invisibleOffset;
    }

    public override void DeleteObject()
    {
        base.DeleteObject();

        mData = null;
        mNewResource = null;

        // リソース参照を外す
        mResource = null;
    }

    protected override void OnReleaseModel()
    {
    }

    #region PrivateMembers
    MasterMapObjectData mData;
    Transform mParent;
    ResourceObj mNewResource;
    double mAddOffset;
    float mInvisibleOffset; // 描画制限用のオフセット値
    #endregion
}
