/*
 * Left-list entry that exchanges items for a unit avatar. Show looks up the owned count of the
 * cost item, shows its icon, loads the avatar's model from the avatar master record found by
 * rewardId, and allows the exchange only when enough items are held and the entry is not sold out.
 * SetActive hides the model with the entry.
 */
using System.Linq;
using UnityEngine;

public class ItemListLeftExchangeUnitAvatar : BaseItemListLeftContent<ChangeItemData>
{
    [SerializeField]
    private AppealUnit m_AppealUnit;

    [SerializeField]
    private ItemIconComponent m_Icon;

    public void Show( ChangeItemData data, bool soldOut )
    {
        base.Show( data );

        UserItemData userItemData =
            (from v in PlayerManager.Instance.userItemList.Values
                where v.itemId == data.itemId
                select v).FirstOrDefault() ?? new UserItemData(0, data.itemId, 0);

        // アイコン設定
        m_Icon.Initialize( userItemData.CastRewardData(), null, false, null);

        MasterUnitAvatar.MasterUnitAvatarData avatarMaster = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get( data.rewardId.ToString() );

        // The avatar master supplies unitId and avatarNo; the model is shown only once loading
        // calls back.
        m_AppealUnit.Initialize( avatarMaster.unitId, avatarMaster.avatarNo, () =>{
            m_AppealUnit.Model.SetActive( true );
            m_AppealUnit.PlayAnimation( AppealUnit.eAnimation.None );
        });
        MasterUnit.MasterUnitData master = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get( avatarMaster.unitId.ToString() );

        SetText( avatarMaster.name, TorokkoUtil.GetSpaceFormatGold( data.count ) );
        SetButtonText( TextGetter.Get( "ItemList_ExChange" ) );
        // For example, a cost of 10 with 10 held enables the button, 9 held does not, and soldOut
        // always disables it.
        SetButtonInteractable( userItemData.count >= data.count && !soldOut );
    }

    public override void SetActive( bool isActive )
    {
        base.SetActive( isActive );
        if ( m_AppealUnit.Model != null && isActive == false ){
            m_AppealUnit.Model.SetActive( false );
        }
    }
}
