// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON of an object's serialized fields, read and written by reflection over fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var seen = new List<FieldInfo>();
            for (Type b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(ScriptableObject) && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
            {
                var own = new List<FieldInfo>();
                foreach (FieldInfo f in b.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    // The field's type is never checked, so this stub reads and writes fields that
                    // Unity skips because their types are not serializable, such as dictionaries
                    // and classes without [Serializable].
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    own.Add(f);
                }
                seen.InsertRange(0, own);   // base class fields first, as Unity writes them
            }
            return seen;
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = StandIn.Serialized.New(type);
            // Malformed text throws System.Text.Json's JsonException here, where Unity throws
            // ArgumentException with a parse error.
            using (JsonDocument doc = JsonDocument.Parse(json, Options)) target = ReadInto(target, doc.RootElement);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // A null target is ignored here, whereas Unity throws ArgumentNullException for it.
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using JsonDocument doc = JsonDocument.Parse(json, Options);
            ReadInto(objectToOverwrite, doc.RootElement);
        }

        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        static object ReadInto(object target, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) return target;
            foreach (FieldInfo f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v))
                {
                    object cur = f.GetValue(target);
                    object val = Read(v, f.FieldType, cur);
                    if (val != null || !f.FieldType.IsValueType) f.SetValue(target, val);
                }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return target;
        }

        static object Read(JsonElement v, Type t, object current)
        {
            try
            {
                if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
                if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
                if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (v.ValueKind == JsonValueKind.String) return Convert.ChangeType(v.GetString(), t, CultureInfo.InvariantCulture);
                    if (v.ValueKind != JsonValueKind.Number) return Activator.CreateInstance(t);
                    if (t == typeof(float)) return (float)v.GetDouble();
                    if (t == typeof(double)) return v.GetDouble();
                    return Convert.ChangeType(v.TryGetInt64(out long l) ? l : (long)v.GetDouble(), t, CultureInfo.InvariantCulture);
                }
                if (typeof(Object).IsAssignableFrom(t)) return current;
                if (t.IsArray)
                {
                    Type et = t.GetElementType();
                    if (v.ValueKind != JsonValueKind.Array) return Array.CreateInstance(et, 0);
                    Array a = Array.CreateInstance(et, v.GetArrayLength());
                    int i = 0;
                    foreach (JsonElement x in v.EnumerateArray()) a.SetValue(Read(x, et, null), i++);
                    return a;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type et = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    if (v.ValueKind == JsonValueKind.Array) foreach (JsonElement x in v.EnumerateArray()) list.Add(Read(x, et, null));
                    return list;
                }
                if (v.ValueKind != JsonValueKind.Object) return current;
                return ReadInto(current ?? StandIn.Serialized.New(t), v);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException || ex is InvalidOperationException)
            {
                return current;
            }
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            switch (v)
            {
                case null:
                    if (t == typeof(string)) w.WriteStringValue("");
                    else if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) { w.WriteStartArray(); w.WriteEndArray(); }
                    else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", 0); w.WriteEndObject(); }
                    else if (depth < 8) WriteObject(w, StandIn.Serialized.New(t), depth);
                    else w.WriteNullValue();
                    return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); return;
            }
            if (v.GetType().IsPrimitive || v is decimal) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (v is IList list)
            {
                Type et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                w.WriteStartArray();
                foreach (object x in list) WriteValue(w, x, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            // Nesting stops at depth 8 here and writes null, while Unity's serializer allows 10
            // levels.
            if (depth < 8) WriteObject(w, v, depth); else w.WriteNullValue();
        }
    }
}
