// Stands in for the Unity engine: UnityEngine.JsonUtility. Public and [SerializeField] fields, nested
// [Serializable] classes and structs, arrays and List<T>; ISerializationCallbackReceiver is called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = New(type);
            return Fill(Parse(json), obj);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            Fill(Parse(json), objectToOverwrite);
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static JsonElement Parse(string json)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                    return doc.RootElement.Clone();
                }
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        // ---- which fields ----
        static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, FieldInfo[]> s_Fields = new System.Collections.Concurrent.ConcurrentDictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type) => s_Fields.GetOrAdd(type, t => new List<FieldInfo>(FindFields(t)).ToArray());

        static IEnumerable<FieldInfo> FindFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
                        yield return f;
        }

        static bool Supported(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (IsList(t)) return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }
        static bool Element(Type t)
            => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
               || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && !IsList(t) && !t.IsInterface && !t.IsAbstract
                   && (t.Namespace == null || !t.Namespace.StartsWith("System")));
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // As the engine does, a class with no parameterless constructor is made without running one.
        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
            ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);

        // ---- reading ----
        static object Fill(JsonElement e, object target)
        {
            var fields = new Dictionary<string, FieldInfo>();
            foreach (var f in Fields(target.GetType())) fields[f.Name] = f;
            foreach (var p in e.EnumerateObject())
            {
                if (!fields.TryGetValue(p.Name, out var f)) continue;
                if (p.Value.ValueKind == JsonValueKind.Null) continue;
                var cur = f.GetValue(target);
                if (TryRead(p.Value, f.FieldType, cur, out var v)) f.SetValue(target, v);
            }
            FillNulls(target, 0);
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return target;
        }

        // As in the engine, serialized class, array and list fields are never left null (to a depth of 10).
        static void FillNulls(object o, int depth)
        {
            if (depth >= 10) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(o) != null || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                if (t.IsArray) { f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0)); continue; }
                var v = New(t);
                if (!IsList(t)) FillNulls(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        static bool TryRead(JsonElement e, Type t, object current, out object value)
        {
            value = null;
            if (t.IsArray || IsList(t))
            {
                if (e.ValueKind != JsonValueKind.Array) return false;
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var item in e.EnumerateArray())
                    items.Add(TryRead(item, et, null, out var iv) ? iv : (et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i);
                    value = a;
                }
                else
                {
                    var l = (IList)Activator.CreateInstance(t);
                    foreach (var i in items) l.Add(i);
                    value = l;
                }
                return true;
            }
            if (t == typeof(string))
            {
                value = e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Object || e.ValueKind == JsonValueKind.Array ? null : e.GetRawText();
                return value != null;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) { value = e.GetBoolean(); return true; }
                if (e.ValueKind == JsonValueKind.Number) { value = e.GetDouble() != 0; return true; }
                return false;
            }
            if (t.IsEnum || t.IsPrimitive)
            {
                string s = e.ValueKind == JsonValueKind.Number ? e.GetRawText() : e.ValueKind == JsonValueKind.String ? e.GetString() : null;
                if (s == null) return false;
                if (t.IsEnum)
                {
                    if (Enum.TryParse(t, s, true, out var ev)) { value = ev; return true; }
                    return false;
                }
                if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return false;
                try
                {
                    value = t == typeof(float) ? (float)d : t == typeof(double) ? d
                        : t == typeof(long) && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var lv) ? lv
                        : t == typeof(ulong) && ulong.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var uv) ? uv
                        : t == typeof(char) ? (char)(int)d
                        : Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (OverflowException) { return false; }
            }
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (e.ValueKind != JsonValueKind.Object) return false;
            value = Fill(e, current ?? New(t));
            return true;
        }

        // ---- writing ----
        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            if (depth < 10)
                foreach (var f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (v != null) foreach (var item in (IEnumerable)v) WriteValue(w, item, et, depth);
                w.WriteEndArray();
            }
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (v != null) WriteObject(w, v, depth);
            else if (t.IsAbstract) { w.WriteStartObject(); w.WriteEndObject(); }
            else WriteObject(w, New(t), depth);
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
