using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 関係・フレンド追加用のリスト.
/// </summary>
public abstract class HeaderAddListComponent : BaseListComponent
{
}
