// Stand-in for the Unity engine: the serializer's rules. Which fields are serialized, the empty
// lists and instances it leaves on creation, Instantiate's deep copy, and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class SerializationRules
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(All))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !IsEngineType(f.DeclaringType)) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        internal static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (depth > 1) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            return t.IsSerializable || (t.IsValueType && IsEngineType(t)) || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsPlainClass(Type t)
        {
            return !t.IsValueType && !t.IsArray && !IsList(t) && t != typeof(string) && !typeof(Object).IsAssignableFrom(t);
        }

        /// <summary>Leaves no serialized list, array, string or serializable class null, as Unity's serializer does.</summary>
        internal static void FillNew(object obj, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var v = f.GetValue(obj);
                if (v != null)
                {
                    if (IsPlainClass(f.FieldType) && depth < 7) FillNew(v, depth + 1);
                    continue;
                }
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(obj, string.Empty);
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsPlainClass(t) && depth < 7)
                {
                    var inst = Activator.CreateInstance(t, true);
                    FillNew(inst, depth + 1);
                    f.SetValue(obj, inst);
                }
            }
        }

        /// <summary>Copies a serialized value: Unity objects are remapped, everything else is copied by value.</summary>
        internal static object CopyValue(object v, Func<Object, Object> remap)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return remap(o);
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Events.UnityEventBase ev) return ev.CloneWith(remap);
            if (t.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), remap), i);
                return arr;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, remap));
                return list;
            }
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, remap);
            return copy;
        }

        internal static void CopyFields(object from, object to, Func<Object, Object> remap)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), remap));
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                SerializationRules.CopyFields(so, copy, o => o);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool was = Engine.suspended;
            Engine.suspended = true;
            GameObject clone;
            try
            {
                clone = CreateStructure(source, map);
                Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out var m) ? m : o;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) SerializationRules.CopyFields(c, pair.Value, remap);
                clone.name = source.name + "(Clone)";
                clone.transform.SetParent(parent, false);
            }
            finally { Engine.suspended = was; }
            Engine.Sync(clone);
            return original is GameObject ? (Object)clone : map[original];
        }

        static GameObject CreateStructure(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { layer = src.layer, tag = src.tag, active = src.active };
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                if (copy is Behaviour b) Engine.behaviours.Add(b);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CreateStructure(child.gameObject, map);
                cc.transform._parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            var sb = new StringBuilder();
            WriteObject(sb, obj);
            if (!prettyPrint) return sb.ToString();
            using (var doc = JsonDocument.Parse(sb.ToString()))
                return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            // Any type with a constructor is created here, including MonoBehaviour and
            // ScriptableObject, which Unity's JsonUtility.FromJson refuses with an exception and
            // allows only through FromJsonOverwrite.
            var obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json)) ReadObject(doc.RootElement, objectToOverwrite);
        }

        static IEnumerable<FieldInfo> JsonFields(Type t)
        {
            // Fields holding Unity objects, arrays or lists of them, or UnityEvents are left out
            // of both writing and reading here, while Unity's JsonUtility writes object references
            // as instance IDs.
            return SerializationRules.Fields(t).Where(f => !typeof(Object).IsAssignableFrom(ElementOf(f.FieldType)) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType));
        }

        static Type ElementOf(Type t) { return t.IsArray ? t.GetElementType() : SerializationRules.IsList(t) ? t.GetGenericArguments()[0] : t; }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in JsonFields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? string.Empty); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (t.IsArray || SerializationRules.IsList(t))
            {
                sb.Append('[');
                var et = ElementOf(t);
                bool first = true;
                if (v != null)
                    foreach (var item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, item, et);
                    }
                sb.Append(']');
                return;
            }
            WriteObject(sb, v ?? Activator.CreateInstance(t, true));
        }

        static void WriteString(StringBuilder sb, string s) { sb.Append(JsonSerializer.Serialize(s)); }

        static void ReadObject(JsonElement e, object target)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in JsonFields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var p)) f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target)));
        }

        static object ReadValue(JsonElement e, Type t, object existing)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || SerializationRules.IsList(t))
            {
                var et = ElementOf(t);
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => ReadValue(x, et, null)).ToList() : new List<object>();
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            var obj = existing ?? Activator.CreateInstance(t, true);
            ReadObject(e, obj);
            return obj;
        }
    }
}
