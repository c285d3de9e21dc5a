using UnityEngine;

/// <summary>
/// ショップ
/// </summary>
public class ShopPopup : BasePopupView
{
}
