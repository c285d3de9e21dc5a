/*
 * Left-list entry for a unit avatar on the equip screen. Show reloads the unit model only when the
 * avatar differs from the one shown last, then decides the texts and button from whether the
 * owning unit currently wears this avatar. SetActive also hides the model root when the entry is
 * hidden.
 */
using UnityEngine;

public class ItemListLeftEquipUnitAvatarContent : BaseItemListLeftContent<UnitAvatarData>
{
    [SerializeField]
    private AppealUnit m_AppealUnit;

    private UnitAvatarData m_UnitAvatarData;

    public override void Show( UnitAvatarData data )
    {
        base.Show( data );

        // The owning unit is found by userUnitId in the player's unit list; its avatarNo is the
        // one currently worn.
        var userUnitData = PlayerManager.Instance.userUnitList[ data.userUnitId ];
        if ( m_UnitAvatarData != data ){
            // The model root stays hidden until Initialize's load callback runs, and then it is
            // shown with the None animation.
            m_AppealUnit.ActiveModelRoot( false );
            m_AppealUnit.Initialize( data.unitId, data.avatarNo, () =>{
                m_AppealUnit.ActiveModelRoot( true );
                m_AppealUnit.PlayAnimation( AppealUnit.eAnimation.None );
            });
        }else{
            // Same avatar as last time: the loaded model is reused and only shown again.
            m_AppealUnit.ActiveModelRoot( true );
        }
        m_UnitAvatarData = data;

        string subText = null;
        string buttonText = null;

        if ( userUnitData.avatarNo == data.avatarNo ){
            // 装備中のみ
            buttonText =  TextGetter.Get( KEY_TAKE_OUT );
            subText = TextGetter.Get( KEY_EQUIP_NOW );
            SetEquip( true );
            // The worn avatar can be taken off unless it is the default avatar, so the default one
            // gets a disabled button.
            SetButtonInteractable( userUnitData.avatarNo != TorokkoConst.DEFAULT_CHARA_AVATAR_NO );
        }else{
            buttonText = TextGetter.Get( KEY_EQUIP );
            SetEquip( false );
            SetButtonInteractable( true );
        }

        SetText( data.name, subText );
        SetButtonText( buttonText );
    }

    public override void SetActive( bool isActive )
    {
        base.SetActive( isActive );
        // The Model null check covers the case where the model has not been loaded yet.
        if ( !isActive && m_AppealUnit.Model != null ) m_AppealUnit.ActiveModelRoot( false );
    }

}
