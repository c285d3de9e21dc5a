/*
 * Generic base for one entry in the left-hand item list, holding a data value of type T and its UI
 * parts. A derived Show override calls base.Show to store the data, then fills the main and sub
 * texts, the button text, the button state and the equip marker through the protected setters.
 * Initialize must be called before OnClick is useful: OnClick hands the stored data to that
 * callback and does nothing without one. OnDestroy calls the virtual Release hook.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseItemListLeftContent<T> : MonoBehaviour {

    /// <summary>
    /// Text lookup keys passed to TextGetter.Get by derived classes for the equipped, take-off and
    /// equip labels.
    /// </summary>
    static protected readonly string KEY_EQUIP_NOW = "ItemList_LeftEquipNow";
    static protected readonly string KEY_TAKE_OUT = "ItemList_TakeOut";
    static protected readonly string KEY_CHANGE = "ItemList_Change";
    static protected readonly string KEY_EQUIP = "ItemList_Equip_ButtonText";

    [SerializeField]
    protected Text m_MainText;
    [SerializeField]
    protected Text m_SubText;
    [SerializeField]
    protected TorokkoButton m_Button;

    [SerializeField]
    private Text m_ButtonText;
    [SerializeField]
    private GameObject m_RootEquip;

    /// <summary>
    /// Set only by Show; OnClick passes this value, so before any Show it is default(T).
    /// </summary>
    private T m_Data;
    private System.Action<T> m_OnClick;

    public T Data { get { return m_Data; } }

    void OnDestroy(){
        Release();
    }

    public void Initialize( System.Action< T> onClick )
    {
        m_OnClick = onClick;
    }

    public virtual void Show( T data )
    {
        m_Data = data;
    }

    protected virtual void Release(){}

    public virtual void SetActive( bool isActive ) { gameObject.SetActive( isActive ); }

    protected void SetText( string mainText, string subText )
    {
        m_MainText.text = mainText;
        m_SubText.text = subText;
    }

    protected void SetMainText( string text )
    {
        m_MainText.text = text;
    }

    protected void SetSubText( string text )
    {
        m_SubText.text = text;
    }

    protected void SetButtonText( string text )
    {
        m_ButtonText.text = text;
    }

    protected void SetButtonInteractable ( bool interactable )
    {
        m_Button.interactable = interactable;
    }

    protected void SetEquip( bool isEquip )
    {
        // The equip marker is optional: when it is not assigned, this call does nothing, unlike
        // the other setters.
        if ( m_RootEquip != null ){
            m_RootEquip.SetActive( isEquip );
        }
    }

    public virtual void OnClick()
    {
        if ( m_OnClick != null ){
            m_OnClick( m_Data );
        }
    }


}
