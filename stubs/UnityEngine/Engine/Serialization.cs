// Stand-in for the Unity engine: the serializer's rules (which fields are saved), JsonUtility on
// System.Text.Json, and the field copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Unity saves public fields and [SerializeField] ones, not static, const, readonly or [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (!s_fields.TryGetValue(type, out FieldInfo[] list))
            {
                var all = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    all.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                            && CanSerialize(f.FieldType)));
                }
                s_fields[type] = list = all.ToArray();
            }
            return list;
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsArray)
            {
                // Arrays and lists whose elements are themselves arrays or lists pass this check
                // and are saved here, unlike Unity, which does not serialize such nested
                // collections.
                return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanSerialize(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t))
                || t.Namespace == "UnityEngine" && t.IsValueType;
        }

        internal static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static IList MakeList(Type listType, int length)
        {
            Type e = ElementType(listType);
            if (listType.IsArray)
            {
                return Array.CreateInstance(e, length);
            }
            IList list = (IList)Activator.CreateInstance(listType);
            for (int i = 0; i < length; i++)
            {
                list.Add(e.IsValueType ? Activator.CreateInstance(e) : null);
            }
            return list;
        }

        //--------------------
        // Instantiate's copy: Unity objects inside the copied tree are mapped to their copies.
        //--------------------
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            }
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v == null || type.IsPrimitive || type.IsEnum || v is string)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object c) ? c : o;
            }
            Type e = ElementType(type);
            if (e != null)
            {
                IList src = (IList)v;
                IList dst = MakeList(type, src.Count);
                for (int i = 0; i < src.Count; i++)
                {
                    dst[i] = CopyValue(src[i], e, map);
                }
                return dst;
            }
            object copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map);
            return copy;
        }

        //--------------------
        // JSON
        //--------------------
        internal static JsonNode ToNode(object v, Type type)
        {
            if (type == typeof(string))
            {
                return JsonValue.Create((string)v ?? "");
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(v));
            }
            if (type == typeof(bool))
            {
                return JsonValue.Create((bool)v);
            }
            if (type.IsPrimitive)
            {
                return type == typeof(float) || type == typeof(double) ? JsonValue.Create(Convert.ToDouble(v)) : JsonValue.Create(Convert.ToInt64(v));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return new JsonObject { ["instanceID"] = v == null ? 0 : ((Object)v).GetInstanceID() };
            }
            Type e = ElementType(type);
            if (e != null)
            {
                JsonArray a = new JsonArray();
                if (v != null)
                {
                    foreach (object x in (IList)v)
                    {
                        a.Add(ToNode(x, e));
                    }
                }
                return a;
            }
            // Nested serializable classes recurse here with no depth limit, whereas Unity stops
            // serializing them at a depth of ten levels.
            JsonObject obj = new JsonObject();
            v = v ?? Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Fields(type))
            {
                obj[f.Name] = ToNode(f.GetValue(v), f.FieldType);
            }
            return obj;
        }

        internal static object FromNode(JsonNode node, Type type, object existing)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.GetValue<long>());
            }
            if (type == typeof(bool))
            {
                return node.GetValue<bool>();
            }
            if (type == typeof(float) || type == typeof(double))
            {
                return Convert.ChangeType(node.GetValue<double>(), type);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(node.GetValue<decimal>(), type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            Type e = ElementType(type);
            if (e != null)
            {
                JsonArray a = node.AsArray();
                IList list = MakeList(type, a.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    list[i] = FromNode(a[i], e, null);
                }
                return list;
            }
            object obj = existing ?? Activator.CreateInstance(type, true);
            JsonObject o = node.AsObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (o.TryGetPropertyValue(f.Name, out JsonNode child))
                {
                    f.SetValue(obj, FromNode(child, f.FieldType, f.GetValue(obj)));
                }
            }
            return obj;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null)
            {
                return "";
            }
            // A MonoBehaviour or ScriptableObject passed here is written as only its instanceID,
            // since ToNode takes its Object branch; Unity's ToJson writes that object's serialized
            // fields instead.
            return Serialization.ToNode(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        /// <summary>
        /// A type deriving from Object gives null here, because FromNode returns the null existing
        /// value for it; Unity throws an ArgumentException for such types.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return Serialization.FromNode(JsonNode.Parse(json), type, null);
        }
    }
}
