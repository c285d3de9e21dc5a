/*
 * Left-list entry that shows a unit with its 3D model and owned count, for a unit exchange. The
 * one-argument Show loads the model and sets the count and button label; the two-argument Show
 * calls it first and then adds the cost item icon, the name and cost texts, and whether the
 * exchange is possible. SetActive hides the model with the entry, and SetActiveDetailHideObject
 * toggles every object in m_DetailHideObjects together.
 */
using System.Linq;
using UnityEngine;

public class ItemListLeftExchangeUnit : BaseItemListLeftContent<UserUnitData>
{

    [SerializeField]
    private AppealUnit m_AppealUnit;

    [SerializeField]
    private UnityEngine.UI.Text m_HaveCountText;

    [SerializeField]
    private ItemIconComponent m_ItemComponent;

    [SerializeField]
    private GameObject[] m_DetailHideObjects;

    // 交換リストに表示する場合に使用
    public void Show( UserUnitData unitData, ChangeItemData changeItemData )
    {
        // Calls the one-argument Show first so the stored data, the model and the count text are
        // set before the exchange details.
        Show( unitData );

        // アイテムの設定
        m_ItemComponent.Initialize(
            new RewardData(
                (byte)ItemId.eBigItemGroup.UNIT,
                changeItemData.itemId,
                changeItemData.count,
                string.Empty
            ),
            null,
            false,
            null
        );

        // The sub text is the exchange cost, formatted by GetSpaceFormatGold.
        SetText(
            Data.Name,
            TorokkoUtil.GetSpaceFormatGold( changeItemData.count )
        );

        // 所持アイテム数チェック
        UserItemData userItemData =
            (from v in PlayerManager.Instance.userItemList.Values
                where v.itemId == changeItemData.itemId
                select v).FirstOrDefault();

        // Enabled only when the unit is not at max level and the owned count of the cost item is
        // at least the cost; an item the player lacks counts as 0, so a cost of 5 with 3 owned
        // disables the button.
        SetButtonInteractable( !Data.isLevelMax && !((userItemData != null ? userItemData.count : 0) < changeItemData.count ) );
    }

    public override void Show( UserUnitData data )
    {
        base.Show( data );

        m_AppealUnit.Initialize( data.unitId, data.avatarNo, () =>{
            m_AppealUnit.Model.SetActive( true );
            m_AppealUnit.PlayAnimation( AppealUnit.eAnimation.None );
        });

        // 所持数
        object count = (data.isLevelMax) ? TextGetter.Get( "ItemList_HaveUnitMax" ) : data.count;
        m_HaveCountText.text = string.Format( TextGetter.Get( "ItemList_HaveUnitCount_Format" ), count );

        SetButtonText( TextGetter.Get( "ItemList_ExChange" ) );
    }

    public override void SetActive( bool isActive )
    {
        base.SetActive( isActive );
        // Model may still be null before loading finishes, so it is checked before hiding.
        if ( m_AppealUnit.Model != null && isActive == false ){
            m_AppealUnit.Model.SetActive( false );
        }
    }

    public void SetActiveDetailHideObject( bool isActive )
    {
        for ( int i = 0; i < m_DetailHideObjects.Length; ++i ){
            m_DetailHideObjects[i].SetActive( isActive );
        }
    }

    public GameObject GetModel()
    {
        return m_AppealUnit.Model;
    }

}
