// Stands in for the Unity engine: UnityEngine.WWWForm (fields sent as application/x-www-form-urlencoded).
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Escape(f.Key)).Append('=').Append(Escape(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        internal static string Escape(string s) => WebUtility.UrlEncode(s);
    }
}
