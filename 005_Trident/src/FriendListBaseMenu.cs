/*
 * Shared base for the friend list tab menus: Awake marks the menu closed and then calls the
 * subclass's OnAwake, ChangeOpenTab and ChangeCloseTab clear and set IsClose as the owning view
 * switches tabs, and destruction runs OnDestroyMenu, which marks it closed again.
 */
using UnityEngine;

// 派生クラス用の抽象クラス
public abstract class FriendListBaseMenu : MonoBehaviour
{
    // 派生クラスの初期設定時に呼ばれる
    protected abstract void OnAwake();

    // 派生クラスの生成時に呼ばれる
    public abstract void Initialize(object _obj);

    // 終了状態を返す
    public bool IsClose { get; protected set; }


    private void Awake()
    {
        // 終了
        IsClose = true;

        // 派生クラスの初期設定
        OnAwake();
    }

    private void OnDestroy()
    {
        // 派生クラスの終了設定
        OnDestroyMenu();
    }

    // 派生クラスの終了設定
    protected virtual void OnDestroyMenu()
    {
        IsClose = true;
    }

    // タブ切り替え(開始)
    public virtual void ChangeOpenTab()
    {
        // メニュー開始
        IsClose = false;
    }

    // タブ切り替え(後始末)
    public virtual void ChangeCloseTab()
    {
        // メニュー終了
        IsClose = true;
    }
}
