using UnityEngine;

/// <summary>
/// デバッグ描画するプリミティブの基底. DebugManagerが溜めて1フレームに1回描く
/// </summary>
abstract class DbgPrimitive
{
    public Color m_Color { get; set; }

    public abstract void Draw(Material mat);
}
