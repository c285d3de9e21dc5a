/*
 * Shows one ground chip built from a single DungeonParts entry. BattleMap calls SetDatas with a
 * parent, resource and part, then UpdateObject, which applies the resource and places the chip.
 * DeleteObject clears the references before the object is destroyed.
 */
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.UI;

public class BattleMapChip : BattleObject
{
    private ASClientOperations.Room.Game.Base.DungeonParts mData;

    private Transform mParent;

    private ResourceObj mNewResource;

    /// <summary>
    /// 0 while no part is assigned, for example after DeleteObject.
    /// </summary>
    public ushort mapNumber
    {
        get
        {
            if (mData == null)
            {
                return 0;
            }
            return mData.mapNumber;
        }

    }

    /// <summary>
    /// Loads the prefab from Resources on every call and returns a new instance.
    /// </summary>
    public static BattleMapChip CreateObject()
    {
        var obj = Resources.Load<BattleMapChip>("Battle/BattleMapChip");
        return Instantiate<BattleMapChip>(obj);
    }
    protected override IEnumerator OnResourceLoad()
    {
        yield return null;//リソースロード終了
    }

    protected override IEnumerator OnInit()
    {
        yield return null;
    }

    public override void UpdateObject()
    {
        //リソース更新して出力位置等調整
        if (mResource == null || mResource.GetResourceID() != mNewResource.GetResourceID())
        {
            // Runs on the first update, or when the new resource's ID differs from the current
            // one; it then sets the layer and the idle state.
            OnPostResourceLoad(mNewResource);
            this.transform.SetLayer("BattleMap");
            m_State = eState.Idle;
        }

        if (mModel != null)
        {
            mModel.transform.SetRot(0, 180.0f, 0);
        }

        if (this.transform.parent != mParent)
        {
            this.transform.parent = mParent;
        }
        // World x minus BattleManager.OffsetX, the same offset BattleMap adds to the camera X;
        // rotate is in radians and converted to degrees.
        this.transform.SetPos(new Vector3((float)(mData.position.X - SingletonMonoBehaviour<BattleManager>.Instance.OffsetX), (float)mData.position.Y, 0.0f));
        this.transform.SetRotZ(mData.rotate * Mathf.Rad2Deg);
        this.transform.SetScale(new Vector3((float)mData.scale.X, (float)mData.scale.Y, 1.0f));
    }

    public void SetDatas(Transform parent, ResourceObj resource, DungeonParts dungeonParts)
    {
        mParent = parent;
        mNewResource = resource;
        mData = dungeonParts;
    }

    public override void DeleteObject()
    {
        base.DeleteObject();
        mData = null;
        mNewResource = null;
        mResource = null;
    }
    protected override void OnReleaseModel()
    {
    }

}
