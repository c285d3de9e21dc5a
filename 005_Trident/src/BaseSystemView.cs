/*
 * System views start hidden because Awake calls each subclass's Close.
 */
using UnityEngine;

public abstract class BaseSystemView : MonoBehaviour
{
    public abstract bool isOpen
    {
        get;
    }

    public abstract void Show();
    public abstract void Close();

    private void Awake()
    {
        Close();
    }
}
