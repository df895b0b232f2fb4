// Stand-in for Unity (UnityEngine): Instantiate's copy and JsonUtility, both over what Unity
// serializes: public and [SerializeField] fields of serializable types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    // UniRx's reactive properties: their value is serialized, not the property
    internal interface ISerializedValue
    {
        object SerializedValue { get; set; }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool hasParent)
        {
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, null);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = Build(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList()) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (hasParent)
            {
                root.transform.SetParent(parent, false);
            }
            else
            {
                root.transform.localPosition = source.transform.position;
                root.transform.localRotation = source.transform.rotation;
            }
            root.SetActive(source.activeSelf);
            return map[original];
        }

        // the copy's structure, built inactive so that no message runs before its fields are set
        static GameObject Build(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (parent == null) go.activeSelfField = false;
            else
            {
                go.transform.SetParentRaw(parent);
                go.activeSelfField = source.activeSelf;
            }
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform))) map[c] = go.AddRaw(c.GetType());
            foreach (Transform child in source.transform.children) Build(child.gameObject, go.transform, map);
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
                }
            }
        }

        static void CopyFields(object source, object dest, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                if (Copy(f.GetValue(source), f.GetValue(dest), map, out object value)) f.SetValue(dest, value);
            }
        }

        static bool Copy(object value, object existing, Dictionary<Object, Object> map, out object result)
        {
            result = null;
            switch (value)
            {
                case null:
                    return false;
                case Object o:
                    result = map != null && map.TryGetValue(o, out Object m) ? m : o;
                    return true;
                case ISerializedValue prop:
                    var own = existing as ISerializedValue ?? (ISerializedValue)Activator.CreateInstance(value.GetType());
                    if (Copy(prop.SerializedValue, null, map, out object inner) || prop.SerializedValue == null) own.SerializedValue = inner;
                    result = own;
                    return true;
                case string _:
                    result = value;
                    return true;
                case Array array:
                    Type element = array.GetType().GetElementType();
                    Array copy = Array.CreateInstance(element, array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (Copy(array.GetValue(i), null, map, out object e)) copy.SetValue(e, i);
                    }
                    result = copy;
                    return true;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                result = value;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Copy(item, null, map, out object e) ? e : null);
                }
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                result = Activator.CreateInstance(type, true);
                CopyFields(value, result, map);
                return true;
            }
            return false;
        }
    }

    public static class JsonUtility
    {
        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

        public static string ToJson(object obj)
        {
            var json = new JsonObject();
            // Only primitive, enum and string fields are written; Unity's JsonUtility also writes
            // arrays, lists, nested serializable classes and structs such as Vector3.
            foreach (FieldInfo f in Cloner.SerializedFields(obj.GetType()).Where(f => Plain(f.FieldType)))
            {
                json[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType);
            }
            return json.ToJsonString();
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonObject node = JsonNode.Parse(json).AsObject();
            // Only those same plain fields are read back, while Unity also overwrites nested and
            // collection fields.
            foreach (FieldInfo f in Cloner.SerializedFields(objectToOverwrite.GetType()).Where(f => Plain(f.FieldType)))
            {
                if (node.TryGetPropertyValue(f.Name, out JsonNode v)) f.SetValue(objectToOverwrite, v.Deserialize(f.FieldType));
            }
        }
    }
}
