using UnityEngine;

namespace UnityUI {
    /// <summary>
    /// Lookup by sprite name; call Contains first if a missing name must be handled.
    /// </summary>
    public interface IAtlas {
        Sprite GetSprite(string spriteName);
        bool Contains(string spriteName);
    }
}
