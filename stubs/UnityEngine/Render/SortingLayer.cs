// Stands in for the Unity engine: UnityEngine.SortingLayer: layer names get stable ids on this machine ("Default" is 0).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct SortingLayer
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id))
                    s_Ids[name] = id = s_Ids.Count;
                return id;
            }
        }
    }
}
