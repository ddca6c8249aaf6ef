// Stand-in for the Unity engine: JsonUtility (Unity's serialization rules over fields) on System.Text.Json. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Only the one-argument form exists here. Unity also offers ToJson(object, bool
        /// prettyPrint) for indented output.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || IsList(type))
                throw new ArgumentException("JSON must represent an object type.");
            object target = New(type);
            FromJsonOverwrite(json, target);
            return target;
        }

        /// <summary>
        /// This method is private here, while Unity's JsonUtility.FromJsonOverwrite is public.
        /// </summary>
        static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadInto(doc.RootElement, objectToOverwrite, 0);
            }
        }

        // Unity's rule: instance fields, public or [SerializeField], not [NonSerialized], not readonly, of a serializable type; base class first.
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType) chain.Insert(0, c);
            foreach (var c in chain)
                foreach (var fi in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsInitOnly || fi.IsDefined(typeof(NonSerializedAttribute)) || fi.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                    if (!fi.IsPublic && !fi.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializable(fi.FieldType, true)) list.Add(fi);
                }
            return fieldCache[t] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        static bool IsScalar(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (IsScalar(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) return allowCollection && IsSerializable(ElementType(t), false);
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static object Blank(Type t) => t == typeof(string) ? "" : New(t);

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var fi in Fields(obj.GetType()))
            {
                if (depth >= MaxDepth && !IsScalar(fi.FieldType)) continue;
                w.WritePropertyName(fi.Name);
                WriteValue(w, fi.FieldType, fi.GetValue(obj), depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t == typeof(float)) WriteReal(w, (float)v, ((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) WriteReal(w, (double)v, ((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t.IsEnum || t.IsPrimitive)
                w.WriteRawValue(Convert.ToString(t.IsEnum ? Convert.ChangeType(v, Enum.GetUnderlyingType(t)) : v, CultureInfo.InvariantCulture));
            else if (ElementType(t) is Type et)
            {
                w.WriteStartArray();
                if (v != null) foreach (var item in (IEnumerable)v) WriteValue(w, et, item ?? Blank(et), depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t), depth);
        }

        static void WriteReal(Utf8JsonWriter w, double d, string text)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNumberValue(0);
            else w.WriteRawValue(text);
        }

        static void ReadInto(JsonElement e, object target, int depth)
        {
            var fields = Fields(target.GetType());
            foreach (var p in e.EnumerateObject())
            {
                var fi = Array.Find(fields, f => f.Name == p.Name);
                if (fi == null) continue;
                if (TryRead(p.Value, fi.FieldType, fi.GetValue(target), depth + 1, out object v)) fi.SetValue(target, v);
            }
        }

        static bool TryRead(JsonElement e, Type t, object existing, int depth, out object value)
        {
            value = null;
            if (e.ValueKind == JsonValueKind.Null) return false;
            if (IsScalar(t)) return TryScalar(e, t, out value);
            if (depth > MaxDepth) return false;
            if (ElementType(t) is Type et)
            {
                if (e.ValueKind != JsonValueKind.Array) return false;
                var items = new List<object>();
                foreach (var item in e.EnumerateArray())
                    items.Add(TryRead(item, et, null, depth, out object iv) ? iv : Blank(et));
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    value = arr;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var item in items) list.Add(item);
                    value = list;
                }
                return true;
            }
            if (e.ValueKind != JsonValueKind.Object) return false;
            value = existing ?? New(t);
            ReadInto(e, value, depth);
            return true;
        }

        static bool TryScalar(JsonElement e, Type t, out object value)
        {
            value = null;
            string text = e.ValueKind switch
            {
                JsonValueKind.String => e.GetString(),
                JsonValueKind.Number => e.GetRawText(),
                JsonValueKind.True => "true",
                JsonValueKind.False => "false",
                _ => null
            };
            if (text == null) return false;
            if (t == typeof(string)) { value = text; return true; }
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (t == typeof(bool)) value = text == "true" || text == "1" || (text != "false" && text != "0" && bool.Parse(text));
                else if (t == typeof(float)) value = float.Parse(text, NumberStyles.Float, inv);
                else if (t == typeof(double)) value = double.Parse(text, NumberStyles.Float, inv);
                else if (t == typeof(char)) value = (char)ushort.Parse(text, inv);
                else
                {
                    Type u = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                    object n = decimal.TryParse(text, NumberStyles.Float, inv, out decimal d) && d == decimal.Truncate(d)
                        ? Convert.ChangeType(d, u, inv) : Convert.ChangeType(text, u, inv);
                    value = t.IsEnum ? Enum.ToObject(t, n) : n;
                }
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException) { return false; }
        }
    }
}
