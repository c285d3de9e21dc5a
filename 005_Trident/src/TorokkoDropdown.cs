/*
 * A Dropdown that opens only when MenuManager allows input and accepts it as the active control,
 * and that raises serialized UnityEvents when its option list is built and torn down. Pointer
 * clicks and submit events pass the same gate before calling Show.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;

public class TorokkoDropdown : Dropdown
{
    //プルダウンの開閉を監視するためのコールバックです。
    [FormerlySerializedAs("onCreateDropdownListCallback")]
    [SerializeField]
    private UnityEvent m_OnCreateDropdownCallback = new UnityEvent();

    //プルダウンの開閉を監視するためのコールバックです。
    [FormerlySerializedAs("onDestroyDropdownListCallback")]
    [SerializeField]
    private UnityEvent m_OnDestroyDropdownCallback = new UnityEvent();

    /// <summary>
    /// The setters accept null, which is why the overrides check before invoking.
    /// </summary>
    public UnityEvent onCreateDropdownCallback
    {
        get { return m_OnCreateDropdownCallback; }
        set { m_OnCreateDropdownCallback = value; }
    }

    public UnityEvent onDestroyDropdownListCallback
    {
        get { return m_OnDestroyDropdownCallback; }
        set { m_OnDestroyDropdownCallback = value; }
    }

    #region Method
    /// <summary>
    /// ドロップダウンを開きます。
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerClick(PointerEventData eventData)
    {
        // システム的に操作を禁止している場合にはブロックします
        if (MenuManager.Instance.isNonEnterable)
        {
            return;
        }

        // The dropdown is passed as the second argument with no button, and Show is called only
        // when MenuManager accepts it.
        if (MenuManager.Instance.SetActiveButton(null, this))
        {
            Show();
        }
    }

    /// <summary>
    /// ドロップダウンを開きます。
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnSubmit(BaseEventData eventData)
    {
        // システム的に操作を禁止している場合にはブロックします
        if (MenuManager.Instance.isNonEnterable)
        {
            return;
        }

        if (MenuManager.Instance.SetActiveButton(null, this))
        {
            Show();
        }
    }

    //-----------------
    // プルダウンの開閉動作をハンドルするoverride
    //-----------------
    protected override GameObject CreateDropdownList(GameObject template)
    {
        // Fires before the base class builds the list from the template, so listeners run before
        // the list exists.
        if (m_OnCreateDropdownCallback != null)
        {
            m_OnCreateDropdownCallback.Invoke();
        }
        return base.CreateDropdownList(template);
    }

    protected override void DestroyDropdownList(GameObject dropdownList)
    {
        // Fires before the base class destroys the list object.
        if (m_OnDestroyDropdownCallback != null)
        {
            m_OnDestroyDropdownCallback.Invoke();
        }

        base.DestroyDropdownList(dropdownList);
    }
    #endregion

}
