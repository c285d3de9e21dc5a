/*
 * Left-list entry that shows one reward item with its icon, name and count. Awake registers an end
 * event on the icon animator once, and each Show restarts that animator so the icon animation
 * plays again. Show also sets up the button but hides it at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemListLeftItemContent : BaseItemListLeftContent<RewardData> {

    private const string BUTTON_TEXT = "ItemList_ExChange";

    [SerializeField]
    private ItemIconComponent m_ItemIcon;
    [SerializeField]
    private Text m_ItemCountText;

    [SerializeField]
    private Animator m_IconAnimator;

    private void Awake()
    {
        if ( m_IconAnimator != null ) {
            // Uses the Animator overload that puts the event at the end of the last clip in the
            // controller; it is called from Awake so it runs once per entry.
            m_IconAnimator.AddEventOnFinished("OnAnimatorDisabled");
        }
    }

    public override void Show(RewardData data)
    {
        base.Show( data );

        SetButtonInteractable( true );

        m_ItemIcon.Initialize( Data, ()=>{}, false, null );

        MasterItem.MasterItemData itemMaster
            = MasterBase< MasterItem, MasterItem.MasterItemData>.Get( data.rewardId.ToString() );

        m_ItemCountText.text = TextGetter.Get( "Unit_List_Count_Text" );
        // The sub text is the reward count, formatted by GetSpaceFormatGold.
        SetText( itemMaster.name, TorokkoUtil.GetSpaceFormatGold( data.rewardCount ) );

        SetButtonText( TextGetter.Get( BUTTON_TEXT ) );

        if ( m_IconAnimator != null ) {
            m_IconAnimator.enabled = true;
            // Turning the object off and on again makes the Animator start over, so the icon
            // animation replays on every Show.
            m_IconAnimator.gameObject.SetActive( false );
            m_IconAnimator.gameObject.SetActive( true );
        }

        // Runs after the button text and state are set, so this entry's button stays hidden.
        m_Button.gameObject.SetActive( false );
    }

}
