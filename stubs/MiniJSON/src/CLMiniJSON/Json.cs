// Stands in for the CLMiniJSON copy of the MiniJSON plugin; hands every call on to MiniJSON.Json.
namespace CLMiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return MiniJSON.Json.Serialize(obj);
        }
    }
}
