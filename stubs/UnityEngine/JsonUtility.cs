// Stand-in for UnityEngine.JsonUtility with Unity's field rules: public or [SerializeField] instance
// fields (not readonly, not [NonSerialized]), [Serializable] nested classes and structs, arrays and
// List<T>; no properties, no dictionaries; object references as {"instanceID":n}. System.Text.Json underneath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var w = new Utf8JsonWriter(ms, options)) WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{typeof(T).Name}.'");
            if (string.IsNullOrEmpty(json)) return default;
            object obj = Activator.CreateInstance(typeof(T), true);
            try
            {
                using var doc = JsonDocument.Parse(json);
                ReadObject(doc.RootElement, obj, 0);
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            return (T)obj;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType, true))
                        yield return f;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        static bool Supported(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) return allowCollection && Supported(ElementType(t), false);
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true; // Vector3, Color, ...
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float) || t == typeof(double)) w.WriteRawValue(Real(Convert.ToDouble(v)), true);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v is char c ? (int)c : v));
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, ElementType(t), depth);
                w.WriteEndArray();
            }
            else if (depth >= MaxDepth) { w.WriteStartObject(); w.WriteEndObject(); }
            else WriteObject(w, v ?? Activator.CreateInstance(t, true), depth + 1);
        }

        static string Real(double d)
        {
            string s = d.ToString("R", CultureInfo.InvariantCulture);
            return s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s;
        }

        static void ReadObject(JsonElement e, object target, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var p)) f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target), depth));
        }

        static object ReadValue(JsonElement e, Type t, object current, int depth)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String when t == typeof(string): return e.GetString();
                case JsonValueKind.True: case JsonValueKind.False: return t == typeof(bool) ? e.GetBoolean() : current;
                case JsonValueKind.Number when t.IsEnum: return Enum.ToObject(t, e.GetInt64());
                case JsonValueKind.Number when t == typeof(float): return (float)e.GetDouble();
                case JsonValueKind.Number when t == typeof(double): return e.GetDouble();
                case JsonValueKind.Number when t.IsPrimitive && t != typeof(bool):
                    object n = e.TryGetInt64(out long l) ? l : (object)Math.Truncate(e.GetDouble());
                    return t == typeof(char) ? (char)Convert.ToInt32(n) : Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
                case JsonValueKind.Array when t.IsArray || IsList(t):
                    var et = ElementType(t);
                    var items = e.EnumerateArray().Select(x => ReadValue(x, et, null, depth)).ToList();
                    if (t.IsArray)
                    {
                        var arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        return arr;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in items) list.Add(x);
                    return list;
                case JsonValueKind.Object when !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && t != typeof(string) && depth < MaxDepth:
                    object obj = current ?? Activator.CreateInstance(t, true);
                    ReadObject(e, obj, depth + 1);
                    return obj;
            }
            return current ?? (t.IsValueType ? Activator.CreateInstance(t) : null);
        }
    }
}
