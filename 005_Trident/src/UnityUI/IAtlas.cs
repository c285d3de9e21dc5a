/*
 * A contract for a named sprite collection: replace its sprites, fetch one by name, list all of
 * them, and test whether a name is present.
 */
using UnityEngine;

namespace UnityUI
{
    /// <summary>
    /// Atlas処理
    /// UIでAtlasを使う場合はこのI/Fを継承してそのUIアトラス専用処理を作るべし
    /// </summary>
    public interface IAtlas
    {
        void SetSprites(Sprite[] sprites);
        Sprite GetSprite(string spriteName);
        Sprite[] GetAll();
        bool Contains(string spriteName);
    }
}
