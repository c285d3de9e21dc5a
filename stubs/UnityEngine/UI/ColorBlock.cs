// Stands in for the Unity engine: UnityEngine.UI.ColorBlock (the colour fade time of a Selectable).
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public float fadeDuration { get; set; }
    }
}
