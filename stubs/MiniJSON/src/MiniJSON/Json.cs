// Stands in for the MiniJSON reader and writer the game ships as a plugin: text in, Dictionary<string, object>,
// List<object>, long, double, string, bool or null out, and back. Built on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Malformed or empty text gives null; callers test the result with "as".
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dict[p.Name] = ToObject(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        static void Write(Utf8JsonWriter w, object obj)
        {
            if (obj == null)
            {
                w.WriteNullValue();
            }
            else if (obj is string || obj is char || obj is Enum)
            {
                w.WriteStringValue(obj.ToString());
            }
            else if (obj is bool)
            {
                w.WriteBooleanValue((bool)obj);
            }
            else if (obj is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (obj is IEnumerable)
            {
                // Any enumerable becomes an array here; MiniJSON makes arrays only of IList and
                // writes other values as strings.
                w.WriteStartArray();
                foreach (object item in (IEnumerable)obj)
                {
                    Write(w, item);
                }
                w.WriteEndArray();
            }
            else if (obj is float)
            {
                w.WriteRawValue(((float)obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (obj is double || obj is decimal)
            {
                w.WriteRawValue(Convert.ToDouble(obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (obj is IConvertible && obj.GetType().IsPrimitive)
            {
                w.WriteRawValue(Convert.ToString(obj, CultureInfo.InvariantCulture));
            }
            else
            {
                w.WriteStringValue(obj.ToString());
            }
        }
    }
}
