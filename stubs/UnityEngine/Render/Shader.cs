// Stands in for the Unity engine: UnityEngine.Shader: a named holder; property names get stable ids on this machine.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id))
                    s_Ids[name] = id = s_Ids.Count + 1;
                return id;
            }
        }
    }
}
